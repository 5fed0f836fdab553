using System;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.Security;
using WW.MSI;
using System.Collections.Generic;

namespace IxtaVan
{ 
    /// <summary>
    /// Wizard step for a modify. It runs the follow-up programs for added and removed features,
    /// removes the menu entries of removed components, and finally runs one merged configurator
    /// command. No reboot is queued or requested here.
    /// </summary>
    public class AfterModify
    {
        private const string INSTALL_MEDIA_PATH = "MediaPath";
        private Hashtable props;
        private bool SilentInstall;

        public AfterModify(Hashtable _props)
        {
            try
            {
                // the very first thing is to check if this is modify installation, as the form
                // should be executed only for that action
                props = _props;
                // Any action other than modify marks the form to be skipped. A missing or mistyped
                // entry is traced and swallowed.
                if ((int)props[StateConstants.INSTALLACTION] != (int)QInstaller.WW_MSI_INSTALLATION.Modify)
                {
                    // yes this is not about modify, reset skip flag and return
                    props[StateConstants.SKIPTHISFORM] = (int)1;
                    return;
                }
                SilentInstall = (bool)props[StateConstants.SILENTINSTALL];
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception caught in AfterModify constructor. Exception - " + e.Message + " Stack trace is " + e.StackTrace, TraceEventType.Warning.ToString());
            }
        }

        [SecuritySafeCritical]
        public DialogResult ObjectCall()
        {
            // Throws if the main product GUID is missing from the state.
            string prodGuid = props[StateConstants.MAINPRODUCTGUID].ToString();
            //Tweaking the ARP Entries
            ArpEntries.TweakSizeOnModify(prodGuid);
            // Both feature passes share these four through ref. Added features are processed first
            // and removed ones second, and both append configurator commands to consolidateCmd, so
            // one merged run covers them. path and installAction end up from the last configurator
            // program seen.
            string cmdline = null;
            string consolidateCmd = null;
            string path = null;
            string installAction = null;

            // Process added features
            ProcessAddedFeaturesDuringModify(ref cmdline, ref consolidateCmd, ref path, ref installAction);

            // Process removed features
            ProcessRemovedFeaturesDuringModiy(ref cmdline, ref consolidateCmd, ref path, ref installAction);

            // Check to see if there is anything to execute via consolidation
            if (!string.IsNullOrEmpty(consolidateCmd))
            {
                // installAction is appended only if the generated command lacks it. The merged
                // command is always waited for.
                string theCommand = InstallEvents.GenerateConfiguratorCmd(consolidateCmd);
                if (!theCommand.Contains("/InstallAction="))
                {
                    theCommand = theCommand + " /InstallAction=" + installAction;
                }
                RunProgram theProg = new RunProgram(path, theCommand, true);
                theProg.RunIt();
            }

            return DialogResult.OK;
        }
        
        /// <summary>
        /// Runs the after-removal events, then deletes the ARP entries and files of removed
        /// component MSIs. Does nothing except trace when no feature nodes were removed.
        /// </summary>
        private void ProcessRemovedFeaturesDuringModiy(ref string cmdline, ref string consolidateCmd, ref string path, ref string installAction)
        {
            FeatureCollection featureNodes = props[StateConstants.FEATURENODESREMOVED] as FeatureCollection;
            if (featureNodes.Count > 0)
            {
                // We don't want install events of products uninstalled prior to this modify
                Trace.WriteLine("After Modify Looking for install events after feature removal", TraceEventType.Information.ToString());
                // Collects only events tied to feature removal and set to run after it.
                InstallEvents events = new InstallEvents(props, InstallEvents.InstallEventType.EventFeatureRemove, InstallEvents.InstallEventTime.AfterEvent);
                List<MsiProgramToRun> progList = events.CreateProgramList();
                if (progList != null)
                {
                    foreach (MsiProgramToRun prog in progList)
                    {
                        string pth = prog.ProgramPath;
                        if (pth == null)
                        {
                            // prog is not installed
                            Trace.WriteLine("After Modify Error Program " + prog.Guids + " is not installed", TraceEventType.Warning.ToString());
                            continue;
                        }
                        // Check if install state of msi is InstallState.Default or InstallState.Local
                        InstallState state = Installer.QueryProductState(prog.ProductGuid);
                        if (state == InstallState.Default || state == InstallState.Local)
                        {
                            Trace.WriteLine("After Modify preparing to run  " + pth + " " + prog.CommandLine, TraceEventType.Information.ToString());
                            // Each program gets a fresh wait dialog, which is disposed at the end
                            // of its pass, including on continue.
                            using (GenericWaitDialog m_dlg = new GenericWaitDialog(props))
                            {
                                if (!SilentInstall && prog.ShowWait)
                                {
                                    m_dlg.Show();
                                    Application.DoEvents();
                                }
                                // Unlike the add path, configurator commands are merged here in
                                // silent runs too.
                                if (prog.ComponentGuid == InstallEvents.ConFiguratorComponentGuid)
                                {
                                    // Prepare the cmd line for execution in a loop
                                    installAction = ((int)props[StateConstants.INSTALLACTION]).ToString();
                                    cmdline = prog.CommandLine + " /InstallAction=" + installAction;
                                    path = pth;
                                    consolidateCmd = consolidateCmd + cmdline + "&&";
                                    continue;
                                }
                                
                                // Prepare the cmd line and execute
                                cmdline = prog.CommandLine;
                                RunProgram theProg = new RunProgram(pth, cmdline, prog.WaitForIt);
                                theProg.RunIt();
                                m_dlg.Hide();
                            }
                        }
                    }
                }
                # region Remove Menu items of components during modify
                SortedList<string, string> componentMsiGuids = props[StateConstants.COMPONENTMSIGUIDS] as SortedList<string, string>;
                List<string> guidsToBeRemoved = props[StateConstants.COMPONENTMSIGUIDSTOBEREMOVED] as List<string>;

                // Menu entries are removed only when both the GUID map and the removal list are
                // present in the state.
                if ((componentMsiGuids != null) && (guidsToBeRemoved != null))
                {
                    // Delete the arp entries (menu items) of the removed guids
                    UninstallMsiFiles theFiles = new UninstallMsiFiles(props);
                    foreach (string guid in guidsToBeRemoved)
                    {
                        foreach (KeyValuePair<string, string> kvp in componentMsiGuids)
                        {
                            string msiGuid = kvp.Value;
                            // The comparison is case-sensitive, and only the first map entry with
                            // this MSI GUID is handled.
                            if (string.Compare(msiGuid, guid) == 0)
                            {
                                string upgradeId = theFiles.GetUpgradeId(msiGuid);
                                theFiles.DeleteARPEntriesAndFiles(msiGuid, upgradeId, false);
                                break;
                            }
                        }
                    }
                }
                #endregion

            }
            else
                Trace.WriteLine("After Modify No Feature nodes were removed during modify", TraceEventType.Information.ToString());
        }

        /// <summary>
        /// Runs the after-addition events; programs other than merged configurator commands get the
        /// install media folder added to their command lines. Does nothing except trace when no
        /// feature nodes were added.
        /// </summary>
        private void ProcessAddedFeaturesDuringModify(ref string cmdline,ref string consolidateCmd,ref string path,ref string installAction)
        {
            FeatureCollection featureNodes = props[StateConstants.FEATURENODESADDED] as FeatureCollection;
            if (featureNodes.Count > 0)
            {
                Trace.WriteLine("After Modify looking for install events after feature addition", TraceEventType.Information.ToString());
                // Find any events that are to be executed after this modify operation
                InstallEvents events = new InstallEvents(props, InstallEvents.InstallEventType.EventFeatureAdd, InstallEvents.InstallEventTime.AfterEvent);
                List<MsiProgramToRun> progList = events.CreateProgramList();
                if (progList != null)
                {
                    foreach (MsiProgramToRun prog in progList)
                    {
                        string pth = prog.ProgramPath;
                        if (pth == null)
                        {
                            // prog is not installed
                            Trace.WriteLine("After Modify Error Program " + prog.Guids + " is not installed", TraceEventType.Warning.ToString());
                            continue;
                        }
                        // Check if install state of msi is InstallState.Default or InstallState.Local
                        InstallState state = Installer.QueryProductState(prog.ProductGuid);
                        if (state == InstallState.Default || state == InstallState.Local)
                        {
                            // Prepare the cmd line and execute
                            Trace.WriteLine("After Modify preparing to run " + pth + " " + prog.CommandLine, TraceEventType.Information.ToString());
                            using (GenericWaitDialog m_dlg = new GenericWaitDialog(props))
                            {

                                if (!SilentInstall && prog.ShowWait)
                                {
                                    m_dlg.Show();
                                    Application.DoEvents();
                                }
                                // In silent runs the configurator is started on its own, with the
                                // media path, like any other program.
                                if (prog.ComponentGuid == InstallEvents.ConFiguratorComponentGuid && !SilentInstall)
                                {
                                    // Prepare the cmd line for execution in a loop
                                    installAction = ((int)props[StateConstants.INSTALLACTION]).ToString();
                                    cmdline = prog.CommandLine + " /InstallAction=" + installAction;
                                    path = pth;
                                    consolidateCmd = consolidateCmd + cmdline + "&&";
                                    continue;
                                }

                                // Prepare the cmd line and execute
                                cmdline = prog.CommandLine;
                                // Try to build the alternate installation path
                                cmdline = UpdateCmdLineWithInstallMediaPath(cmdline,prog,pth);                                
                                RunProgram theProg = new RunProgram(pth, cmdline, prog.WaitForIt);
                                theProg.RunIt();
                                m_dlg.Hide();
                            }
                        }
                    }
                }
            }
            else
                Trace.WriteLine("After Modify No feature nodes were added during this modify", TraceEventType.Information.ToString());
        }

        /// <summary>
        /// Appends /alternatefolder with the quoted media root. For example, for a core software
        /// install, root "D:\Media" and refPathTo "Disk1\Setup\a.msi" give
        /// /alternatefolder="D:\Media\Disk1".
        /// </summary>
        private string UpdateCmdLineWithInstallMediaPath(string cmdline,MsiProgramToRun prog,string pth)
        {
            string rootMediaPath = string.Empty;
            // Get the root installation path
            string res = ArpEntries.GetInstallFolder(props[StateConstants.MAINPRODUCTGUID] as string, INSTALL_MEDIA_PATH);
            // Calculate the root media path
            rootMediaPath = res;

            // we have only the root media path in the string, we now need to build the rest of the media path
            // append the media path from the previously created collection
            // check for core software install
            if (props[StateConstants.ISCORESW] != null && props[StateConstants.ISCORESW].ToString().ToLower() != "no")
            {
                // Reached only when ISCORESW is present and is not "no" in any letter case; the
                // MSI list must then be present in the state.
                MsiCollection msiCol = null;
                msiCol = props[StateConstants.LISTMSIS] as MsiCollection;

                MsiForInstall msi = msiCol.GetFirstMsi();
                while (msi != null)
                {
                    // GUIDs are compared case-insensitively. With no match, msi ends up null and
                    // the root stays as read.
                    if (prog.ProductGuid.ToLower() == msi.MSIProductGuid.ToLower())
                    {                       
                        break;
                    }
                    msi = msiCol.GetNextMsi(msi);
                }
                string path = string.Empty;
                if (msi != null)
                {
                    path = msi.refPathTo;
                }
                if (!string.IsNullOrEmpty(path))
                {            
                    int indx = path.IndexOf(System.IO.Path.DirectorySeparatorChar);
                    // Only the first folder of refPathTo is kept. A path with no separator, or one
                    // starting with a separator (index 0), is used whole.
                    if (indx > 0)
                    {
                        path = path.Substring(0, indx);
                    }
                    rootMediaPath = System.IO.Path.Combine(rootMediaPath, path);
                }
            }
         
            // Once quoted, the value is never empty, so the switch is always added; an empty root
            // gives /alternatefolder="".
            rootMediaPath = "\"" + rootMediaPath + "\"";
            if (!string.IsNullOrEmpty(rootMediaPath))
            {
                cmdline = cmdline + " /alternatefolder=" + rootMediaPath;
            }
            Trace.WriteLine("After Modify preparing to run " + pth + " " + cmdline, TraceEventType.Information.ToString());
            return cmdline;
        }

        [SecuritySafeCritical]
        public DialogResult SilentCall()
        {
            return ObjectCall();
        }
    }
}
