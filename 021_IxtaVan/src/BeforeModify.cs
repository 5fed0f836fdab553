using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Security.Permissions;
using System.Security;
using System.Windows.Forms;

namespace IxtaVan
{
    public class BeforeModify
    {
        /// <summary>
        /// Shared install state; flags and feature lists are read from it and the new feature list
        /// is written back to it.
        /// </summary>
        private Hashtable props;
        private bool SilentInstall = false;

        public BeforeModify(Hashtable _props)
        {
            props = _props;

            //if this is not really modify skip this action
            if ((int)props[StateConstants.INSTALLACTION] != 1)
            {
                props[StateConstants.SKIPTHISFORM] = 1;
                return;
            }

            // Throws if SILENTINSTALL is missing or is not a bool.
            SilentInstall = (bool)props[StateConstants.SILENTINSTALL];
        }

        /// <summary>
        /// Load the current InstallFeatureList parameter and 
        /// parse the format to make sure really is a featurelist
        /// </summary>
        private void CreateAddedFeatureList()
        {
            StringBuilder newFeatures = new StringBuilder();

            //Get the nodes added during the minidom parse
            FeatureCollection featureNodes =
                            props[StateConstants.FEATURENODESADDED] as FeatureCollection;


            // Each entry has the form "ConfigParent:FeatureName", and the entries are joined with
            // commas.
            string formLoaded;
            //Create a new list for install
            foreach (FeatureNode fn in featureNodes)
            {
                if (fn.SelectedState == FeatureNode.SelectedStates.CheckedForInstall ||
                    fn.SelectedState == FeatureNode.SelectedStates.SuggestCheckForInstall)
                {
                    //skip all features that are in hidden mode
                    if (fn.ContainsFeatureState(FeatureNode.FeatureStates.HiddenInUI))
                        continue;

                    //Don't try to push a feature that doesn't have a guid parent.

                    if (fn.MSIProdGuid == null)
                        continue;

                    // Features without a product guid or hidden in the UI are left out above, so
                    // they are never stored.
                    formLoaded = fn.ConfigParent;

                    newFeatures.Append(formLoaded + ":" + fn.FeatureName);
                    newFeatures.Append(",");
                }
            }

            //Take off the last comma

            if (newFeatures.Length > 1)
            {

                // A length greater than one means at least one entry was added; the trailing comma
                // is then removed.
                newFeatures.Remove(newFeatures.Length - 1, 1);
                Trace.WriteLine("Config before modify feature list is " + newFeatures.ToString(),
                                TraceEventType.Information.ToString());

                //store the new FeatureList

                ManageInstallProperties manager = props[StateConstants.INSTALLPROPERTYMANAGER] as ManageInstallProperties;
                // Nothing is stored when no feature qualifies, so any earlier Install.FeatureList
                // value stays.
                manager.StoreInstallProperty("Install.FeatureList", newFeatures.ToString());

            }
        }


        //Dialog Entry point, before display stuff goes here
        //Trust for CustomActions type to be fully trusted since its signed
        [SecuritySafeCritical]
        public DialogResult ObjectCall()
        {
            //Create the new list of added featurelists
            CreateAddedFeatureList();

            //Get the nodes removed during the minidom parse
            FeatureCollection featureNodes = props[StateConstants.FEATURENODESREMOVED] as FeatureCollection;

            // These are kept across both loops so configurator calls from removal and addition end
            // up in one combined run.
            string strProgram = null;
            string strCommandline = null;
            string consolidatedCmdLine = null;
            string progPath = null;
            string InstallActionValue = null;

            //If this is really not a remove, go look for the hook
            if (featureNodes.Count > 0)
            {
                Trace.WriteLine("Before Modify Looking for install events before feature removal",
                                 TraceEventType.Information.ToString());

                InstallEvents ip = new InstallEvents(props, InstallEvents.InstallEventType.EventFeatureRemove,
                                                     InstallEvents.InstallEventTime.BeforeEvent);
                // Removal hooks run before addition hooks.
                List<MsiProgramToRun> programList = ip.CreateProgramList();

                //need a UI before I can start this, the install events object will return a zero length list and an error if not found or trusted

                //always show the wait dialog for the user so they see something is going on
                using (GenericWaitDialog waitDialog = new GenericWaitDialog(props))
                {

                    // One wait dialog is shared by all removal programs; it is hidden after each
                    // program that runs directly.
                    if (programList != null)
                    {
                        //run the programs
                        foreach (MsiProgramToRun currentProgram in programList)
                        {
                            //If the program is not installed then skip it
                            strProgram = currentProgram.ProgramPath;
                            if (strProgram == null)
                            {
                                Trace.WriteLine("BeforeModify  Error Program " +
                                                currentProgram.Guids + " is not installed",
                                                TraceEventType.Warning.ToString());
                                continue;
                            }

                            Trace.WriteLine("BeforeModify preparing to run " + strProgram + " " +
                                            currentProgram.CommandLine, TraceEventType.Information.ToString());
                            //Program to Run
                            if (!SilentInstall)
                            {
                                if (currentProgram.ShowWait)
                                {
                                    waitDialog.Show();
                                    System.Windows.Forms.Application.DoEvents();
                                }
                            }
                            //Maintenance Wrapper which takes "Order" appended at the end and pushes the configurator no-wait
                            //this is made case in-sensitive
                            if (currentProgram.ComponentGuid == InstallEvents.ConFiguratorComponentGuid && !SilentInstall)
                            {
                                int action = (int)props[StateConstants.INSTALLACTION];
                                InstallActionValue = action.ToString();

                                strCommandline = currentProgram.CommandLine + " /InstallAction=" + InstallActionValue;
                                //Store the program path and append the commandlines
                                progPath = strProgram;
                                // Entries are joined with "&&", for example "a /InstallAction=1&&b
                                // /InstallAction=1&&", and GenerateConfiguratorCmd gets that text.
                                consolidatedCmdLine = consolidatedCmdLine + strCommandline + "&&";
                                Trace.WriteLine("BeforeModify Configurator run cmdline = " + strCommandline + " and consolidated command line is " +
                                                consolidatedCmdLine, TraceEventType.Information.ToString());
                            }
                            else
                            {
                                //get the parameters
                                strCommandline = currentProgram.CommandLine;

                                //Setup the program
                                RunProgram tinstall = new RunProgram(strProgram, strCommandline, currentProgram.WaitForIt);

                                //Run the program
                                tinstall.RunIt();
                                waitDialog.Hide();
                            }
                        }
                    }
                }
            }
            else
            {
                Trace.WriteLine("Before Modify No feature nodes were removed during this modify",
                                TraceEventType.Information.ToString());
            }

            //Get the nodes added during the minidom parse
            featureNodes = props[StateConstants.FEATURENODESADDED] as FeatureCollection;

            // Throws if FEATURENODESADDED is missing, since it is used without a null check.
            if (featureNodes.Count > 0)
            {
                Trace.WriteLine("Before Modify looking for install events before feature addition",
                                TraceEventType.Information.ToString());

                InstallEvents ip = new InstallEvents(props, InstallEvents.InstallEventType.EventFeatureAdd,
                                                     InstallEvents.InstallEventTime.BeforeEvent);

                //create the list
                List<MsiProgramToRun> programList = ip.CreateProgramList();

                //do software install in sequence with a gui this time since nothing will be cached in minidom
                if (programList != null)
                {
                    //run the programs
                    foreach (MsiProgramToRun currentProgram in programList)
                    {
                        //If the program is not installed then skip it
                        strProgram = currentProgram.ProgramPath;

                        if (strProgram == null)
                        {
                            Trace.WriteLine("Error Program " + currentProgram.Guids + " is not installed",
                                            TraceEventType.Warning.ToString());
                            continue;
                        }

                        Trace.WriteLine("Running " + strProgram + " " + currentProgram.CommandLine,
                                        TraceEventType.Information.ToString());

                        //For some strange reason its a newed object...wierd...it was done in original code and I don't
                        //want to mess with it
                        using (GenericWaitDialog waitDialog = new GenericWaitDialog(props))
                        {
                            if (!SilentInstall)
                            {
                                if (currentProgram.ShowWait)
                                {
                                    waitDialog.Show();
                                    System.Windows.Forms.Application.DoEvents();
                                }

                            }

                            //push the configurator in no wait, 
                            if (currentProgram.ComponentGuid == InstallEvents.ConFiguratorComponentGuid && !SilentInstall)
                            {
                                int action = (int)props[StateConstants.INSTALLACTION];
                                InstallActionValue = action.ToString();

                                // This adds a space before "/InstallAction=", like the removal
                                // loop.
                                strCommandline = currentProgram.CommandLine + " /InstallAction=" + InstallActionValue;

                                progPath = strProgram;
                                consolidatedCmdLine = consolidatedCmdLine + strCommandline + "&&";
                            }
                            else
                            {
                                //get the parameters
                                strCommandline = currentProgram.CommandLine;

                                //Setup the program
                                RunProgram tinstall = new RunProgram(strProgram, strCommandline, currentProgram.WaitForIt);

                                //Run the program
                                tinstall.RunIt();

                                //hide dialog
                                waitDialog.Hide();
                            }
                        }

                    }
                }

            }
            else
            {
                Trace.WriteLine("Before Modify no Feature nodes were added during modify",
                                TraceEventType.Information.ToString());
            }


            // The configurator runs once, with waiting, after all other hooks; progPath is the
            // path of the last configurator that was queued.
            if (!string.IsNullOrEmpty(consolidatedCmdLine))
            {
                string cmdLine = InstallEvents.GenerateConfiguratorCmd(consolidatedCmdLine);

                // The action is appended only if no queued command line already carried it.
                if (!cmdLine.Contains("/InstallAction="))
                {
                    cmdLine = cmdLine + " /InstallAction=" + InstallActionValue;
                }

                RunProgram Configurator = new RunProgram(progPath, cmdLine, true);
                Configurator.RunIt();
            }

            // Always OK; failures in the programs it runs are not reported back to the dialog
            // flow.
            return DialogResult.OK;

        }

        /// <summary>
        /// The silent path runs the same logic; SilentInstall, set in the constructor, decides
        /// whether dialogs appear.
        /// </summary>
        [SecuritySafeCritical]
        public DialogResult SilentCall()
        {
            return this.ObjectCall();
        }
    }
}
