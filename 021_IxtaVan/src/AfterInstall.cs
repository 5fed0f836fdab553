using System;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.Resources;
using Microsoft.Win32;
using System.Security.Permissions;
using System.Security;
using WW.MSI;
using System.Collections.Generic;

namespace IxtaVan
{
    /// <summary>
    /// Wizard step that runs the programs tied to installed products, or merges them or queues them
    /// for the next logon, and then asks for or performs a reboot.
    /// </summary>
    public class AfterInstall
    {
        private Hashtable m_state;
        private bool SilentInstall;
        private bool SilentInstallNoReboot;

        public AfterInstall(Hashtable _state)
        {
            try
            {
                m_state = _state;
                // Only install and upgrade are handled; any other action marks the form to be
                // skipped. A missing or mistyped state entry is traced and swallowed, leaving both
                // silent flags false.
                switch ((int)m_state[StateConstants.INSTALLACTION])
                {
                    case (int)QInstaller.WW_MSI_INSTALLATION.Install:
                    case (int)QInstaller.WW_MSI_INSTALLATION.Upgrade:
                        SilentInstall = (bool)m_state[StateConstants.SILENTINSTALL];
                        // The no-reboot flag is optional; when it is absent, a silent run may
                        // reboot.
                        if (m_state.ContainsKey(StateConstants.SILENTINSTALLNOREBOOT))
                            SilentInstallNoReboot = (bool)m_state[StateConstants.SILENTINSTALLNOREBOOT];
                        break;
                    default:
                        Trace.WriteLine("Skipping AfterInstall because this is not an install or an upgrade", TraceEventType.Information.ToString());
                        m_state[StateConstants.SKIPTHISFORM] = (int)1;
                        break;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("AfterInstall constructor fault. Exception - " + e.Message + " Stack trace is " + e.StackTrace, TraceEventType.Warning.ToString());
            }
        }

        /// <summary>
        /// Queues a command in the current user's RunOnce key under "Program" plus the counter; for
        /// example, count 2 gives "Program2". The path is quoted and the command line follows after
        /// a space. Reusing a count overwrites the earlier entry.
        /// </summary>
        public void WriteToRunOnceKey(string path, string commandline, int nProgRebootCount)
        {
            string programIndex = "Program";
            programIndex += nProgRebootCount.ToString();
            string ProgramToBeAdded = CommonUtil.EnsureQuoted(path);

            RegistryKey myKeyCU = Registry.CurrentUser;
            myKeyCU = myKeyCU.CreateSubKey("Software\\\\Microsoft\\\\Windows\\\\CurrentVersion\\\\RunOnce");
            string completePath = ProgramToBeAdded + " " + commandline;
            Trace.WriteLine("WriteToRunOnceKey creating " + programIndex.ToString() + " with command " + completePath, TraceEventType.Information.ToString());
            myKeyCU.SetValue(programIndex, completePath);
            myKeyCU.Close();
        }

        [SecuritySafeCritical]
        public DialogResult ObjectCall()
        {
            Trace.WriteLine("After install", TraceEventType.Information.ToString());

            if (m_state.ContainsKey(StateConstants.USERCANCELED))
                return DialogResult.Cancel;

            // delete reboot entries
            RegistryRun runProg = new RegistryRun(m_state);
            // Called before anything is queued further down in this call.
            runProg.DeleteRebootEntries();

            string cmdline = null;
            string consolidateCmd = null;
            string path = null;
            string installAction = null;
            bool needToReboot = false;
            bool configuratorRebootRequired = false;
            bool RebootIsRequired = false;
            int nProgramRebootCount = 0;

            // Only the exact lower-case text "true" in the state entry lets programs be deferred
            // until after the reboot.
            if (m_state.ContainsKey(StateConstants.REBOOTREQUIRED) && m_state[StateConstants.REBOOTREQUIRED].ToString().CompareTo("true") == 0)
                RebootIsRequired = true;

            // List of programs for install
            List<MsiProgramToRun> progList = m_state[StateConstants.LISTMSIPROGRAMSTORUN] as List<MsiProgramToRun>;
            if ((progList != null) && (progList.Count > 0))
            {
                using (GenericWaitDialog m_dlg = new GenericWaitDialog(m_state))
                {
                    foreach (MsiProgramToRun prog in progList)
                    {
                        string pth = prog.ProgramPath;
                        if (pth == null)
                        {
                            // prog is not installed
                            Trace.WriteLine("Error Program " + prog.Guids + " is not installed", TraceEventType.Warning.ToString());
                            continue;
                        }
                        Trace.WriteLine(" AfterInstall preparing to run " + pth + " " + prog.CommandLine, TraceEventType.Information.ToString());
                        // Check if install state of msi is InstallState.Default or InstallState.Local
                        InstallState state = Installer.QueryProductState(prog.ProductGuid);
                        // Products in any other state are skipped without a trace.
                        if (state == InstallState.Default || state == InstallState.Local)
                        {
                            if (!SilentInstall && prog.ShowWait)
                            {
                                m_dlg.Show();
                                Application.DoEvents();
                            }
                            // In interactive runs, configurator commands are not started one at a
                            // time. They are joined with "&&", for example "A /InstallAction=1&&B
                            // /InstallAction=1&&", and the path of the last one seen is used for
                            // the merged run. In silent runs they run like any other program.
                            if (prog.ComponentGuid == InstallEvents.ConFiguratorComponentGuid && (!SilentInstall))
                            {
                                // Prepare the cmd line for execution in a loop
                                installAction = ((int)m_state[StateConstants.INSTALLACTION]).ToString();
                                // /InstallAction= carries the numeric value of the install action
                                // from the state.
                                cmdline = prog.CommandLine + " /InstallAction=" + installAction;

                                if (prog.IsRebootRequired)
                                {
                                    if (RebootIsRequired)
                                    {
                                        needToReboot = true;
                                        // Force a configurator execution for the reboot
                                        // the reason is local server installation could
                                        // have requested for a reboot and some of the configurator
                                        // settings could have been deferred to post reboot
                                        // hence the force for conguration after that reboot
                                        configuratorRebootRequired = true;
                                    }
                                }
                                path = pth;
                                consolidateCmd = consolidateCmd + cmdline + "&&";
                                Trace.WriteLine("Consolidated command is " + consolidateCmd, TraceEventType.Information.ToString());
                                continue;
                            }
                            
                            // Prepare the cmd line and execute
                            cmdline = prog.CommandLine;

                            // A program that needs a reboot is queued for the next logon only when
                            // the state asks for a reboot; otherwise it runs now.
                            if (prog.IsRebootRequired && RebootIsRequired != false)
                            {
                                needToReboot = true;
                                // Numbering starts at 1 on each call, so every deferred program
                                // gets its own value name.
                                nProgramRebootCount = nProgramRebootCount + 1;
                                WriteToRunOnceKey(pth, cmdline, nProgramRebootCount);
                            }
                            else
                            {
                                RunProgram theProg = new RunProgram(pth, cmdline, prog.WaitForIt);
                                theProg.RunIt();
                                // The wait dialog is hidden only after a direct run; queuing a
                                // program leaves it as it was.
                                m_dlg.Hide();
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(consolidateCmd))
                    {
                        Trace.WriteLine("Final consolidated command before consolidation is " + consolidateCmd, TraceEventType.Information.ToString());
                        // installAction is appended only if the generated command lacks it, and it
                        // holds the action from the last configurator entry.
                        string theCommand = InstallEvents.GenerateConfiguratorCmd(consolidateCmd);
                        if (!theCommand.Contains("/InstallAction="))
                        {
                            theCommand = theCommand + " /InstallAction=" + installAction;
                        }
                        if (configuratorRebootRequired)
                        {
                            // The merged configurator command takes the next number after the
                            // programs already queued, so it does not overwrite them.
                            ++nProgramRebootCount;
                            // A "/" is put in front of the command line that
                            // BuildandWriteConfigRebootCommandLine returns.
                            string finalCmdline = "/" + InstallEvents.BuildandWriteConfigRebootCommandLine(theCommand);
                            WriteToRunOnceKey(path, finalCmdline, nProgramRebootCount);
                        }
                        else
                        {
                            RunProgram theProg = new RunProgram(path, theCommand, true);
                            theProg.RunIt();
                            m_dlg.Hide();
                        }
                    }
                    if (needToReboot)
                    {
                        // Prompt the user for reboot
                        RebootForm form = new RebootForm(m_state);
                        try
                        {
                            LocalizedStrings strings = null;
                            strings = (m_state[StateConstants.LOCALIZECLASS] as LocalizedStrings);

                            // Only the reboot-now button is offered, moved 40 pixels to the right.
                            form.RebootFormRebootLater.Hide();
                            form.RebootFormRebootNow.Location = new System.Drawing.Point(form.RebootFormRebootNow.Left + 40, form.RebootFormRebootNow.Top);
                            if (m_state.ContainsKey(StateConstants.REBOOTREQUIRED))
                            {
                                m_state.Remove(StateConstants.REBOOTREQUIRED);
                            }
                            form.textBox2.Text = "";
                            form.textBox2.Text = strings.GetLocalizedTextFor("RebootIfRequired");
                            if (!SilentInstall)
                            {
                                Trace.WriteLine("Reboot Dialog is shown for user acceptance", TraceEventType.Information.ToString());
                                DialogResult res = form.ShowDialog();
                                // Only OK shuts the machine down. Closing the dialog any other way
                                // leaves it running, with the RunOnce entries waiting.
                                if (res == DialogResult.OK)
                                {
                                    CommonUtil.ShutDown(m_state[StateConstants.MAINPRODUCTNAME] as string);
                                }
                            }
                            else
                            {
                                RebootInSilent();
                            }
                        }
                        finally
                        {
                            if (form != null)
                                form.Dispose();
                        }
                    }
                }
            }
            // OK is returned whether or not anything ran; only an earlier user cancel returns
            // Cancel.
            return DialogResult.OK;
        }

        /// <summary>
        /// Silent runs reboot without asking unless the no-reboot flag was set.
        /// </summary>
        private void RebootInSilent()
        {
            if (!SilentInstallNoReboot)
            {
                Trace.WriteLine("Rebooting the machine in silentmode", TraceEventType.Information.ToString());
                CommonUtil.ShutDown(m_state[StateConstants.MAINPRODUCTNAME] as string);
            }
            else
                Trace.WriteLine("Supressing reboot as no reboot is requested in silentmode", TraceEventType.Information.ToString());
        }

        [SecuritySafeCritical]
        public DialogResult SilentCall()
        {
            return ObjectCall();
        }
    }
}
