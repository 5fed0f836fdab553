/*
 * Runs the prerequisite step of the setup wizard. The constructor walks the selected, visible
 * feature nodes and resolves each prerequisite name through the prerequisites map, including
 * localized, switch and architecture variants. It checks each resolved section through
 * CheckPrereqIniFile and records which features need which section. On load the form fills the
 * list view from those tables, decides whether the step is skipped, and sets the Next and Install
 * buttons. The Install button runs startInstalls, usually on a separate STA thread, which launches
 * each unmet prerequisite, handles reboot exit codes and re-checks status to refresh the list.
 * Next then blocks, warns or proceeds depending on what is still unmet, and all wizard state is
 * exchanged through the shared ParamList hashtable.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Xml;
using System.Text;
using System.Security;
using System.Security.Permissions;
using System.Threading;

namespace IxtaVan
{
    /// <summary>
    /// Summary description for PrerequisiteForm.
    /// </summary>
    public partial class PrerequisiteForm : Form
    {
        /// <summary>
        /// Holds the -2 that LaunchPreRequisites returns when the user answers No to the cancel
        /// prompt. It is kept apart from the -1 that the launch helpers return on failure, and
        /// startInstalls stops its loop as soon as it sees it.
        /// </summary>
        private enum InstallationStatus
        {
            //Exit with error if user opted not to install
            InstallationCannotProceed = -2
        }
        /// <summary>
        /// Value name passed to ArpEntries.GetInstallFolder together with the main product GUID, to
        /// find the folder the product was installed from during modify, uninstall and maintenance
        /// launches.
        /// </summary>
        private const string INSTALL_MEDIA_PATH = "MediaPath";
        //Properties Hashtable passed on from the installer
        private System.Collections.Hashtable props;

        /// <summary>
        /// Options object read from props in the constructor. Load uses it to decide whether the
        /// install guide button is visible, and the guide button passes it on to HelpFileNode.
        /// </summary>
        CInstallOptions MyOpts;
		/// <summary>
		/// The dictionary passed from the caller.
		/// </summary>
		private Hashtable ParamList;

        //Prerequisites class, ini parser
        private CheckPrereqIniFile m_checkPreqs;

        //Feature drilldown
        private SortedList<string, ArrayList> m_SelFeatures = new SortedList<string, ArrayList>();

        //Used to store the mapping of feature(s) to preqs and preqs to PREINFO
        private System.Collections.Hashtable preqSect_Feature = new System.Collections.Hashtable();
        /// <summary>
        /// Maps a section name to its PREREQINFO. It is replaced as a whole by GetSectionPrereqMap
        /// at the end of the constructor. Afterwards UpdatePreqStatus overwrites single entries
        /// after re-checks, so later list rebuilds and the details popup see the fresh status.
        /// </summary>
        private System.Collections.Hashtable sect_prereq = new System.Collections.Hashtable();

        //The entire prereqs to be checked, based on the selected features
        private List<CheckPrereqIniFile.PREREQINFO> preqsNotMet = new List<CheckPrereqIniFile.PREREQINFO>();
        /// <summary>
        /// Ordered list of resolved section names that the constructor checked, with architecture
        /// parents expanded into their subsections and duplicates skipped. Its order sets the row
        /// order in ShowPreRequisites, and an empty list makes Load skip the form.
        /// </summary>
        private List<String> dynamicPrereqSections = new List<String>();

        //Check whether update of UI is required
        private string[] strdynamicPrereqSections;

        /// <summary>
        /// Program started for msi packages. LaunchInstall passes it "/i", the quoted package path
        /// and the msi arguments.
        /// </summary>
        private string g_strMsiCmdLine = "Msiexec";
        /// <summary>
        /// Set from Helper.DoingModify in the constructor. It only feeds the removal-only test
        /// below it.
        /// </summary>
        private bool bMaintMode = false;
        /// <summary>
        /// True only in modify mode when at least one feature is being removed and the added
        /// collection exists but is empty. Load then skips the form as if there were no
        /// prerequisites.
        /// </summary>
        private bool bMaintModeOnlyRemove = false;

        /// <summary>
        /// Title text.
        /// </summary>
        private string TitleText;
        /// <summary>
        /// Localized string source. The status texts written into the list are later compared
        /// against fresh lookups of the same keys, in SetPrerequisteStatus and
        /// showPrerequisiteDetails, so both sides must use identical keys.
        /// </summary>
        private LocalizedStrings lss;
        /// <summary>
        /// Set by the Alt+F4 key handler. PrerequisiteForm_FormClosing consumes it once and resets
        /// it.
        /// </summary>
        private bool bFormClosing = false;

        /// <summary>
        /// Mirrors the last ShowButtons state. It is false while installs are running, and
        /// FormClosing then refuses to close the form.
        /// </summary>
        private bool bThreadCompleted = true;
        /// <summary>
        /// Subsections returned by the most recent GetAllSubSection call. The constructor fills it
        /// just before it calls FeatureBasedPrerequisites, which reads it for Architecture
        /// sections, so those two calls must stay in that order.
        /// </summary>
        private List<String> strArchitectureSectionList = new List<string>(20);

        /// <summary>
        /// Builds the prerequisite tables. Uninstall and repair set SKIPTHISFORM and return before
        /// InitializeComponent, so no controls exist in that case. Any exception is logged and
        /// swallowed, which can leave the tables partly filled.
        /// </summary>
        [SecurityCritical]
        public PrerequisiteForm(System.Collections.Hashtable _props)
        {
            // The whole build is guarded so that a bad map entry or ini problem only leaves fewer
            // rows, not a failed wizard.
            try
            {
                props = _props;

                //Required for localization
                MyOpts = props[(object)StateConstants.OPTIONS] as CInstallOptions;

                // This return happens before InitializeComponent and before ParamList and lss are
                // assigned, so the wizard must honour SKIPTHISFORM and not show or load this
                // instance.
                if (Helper.DoingUnInstall(_props) || Helper.DoingRepair(_props))
                {
                    _props[StateConstants.SKIPTHISFORM] = 1;
                    return;
                }

                // Controls must exist before the rest runs, because nothing below may assume an
                // uninitialised form.
                InitializeComponent();

                ParamList = _props;
                lss = ParamList[StateConstants.LOCALIZECLASS] as LocalizedStrings;

                // Each entry links a prerequisite name to a section name, an ini path, a location,
                // an owner GUID and a localized flag. The lookups below match on PrerequisiteName.
                List<PrerequisitesMap> _prereqMap = ParamList[StateConstants.PREREQUISITESMAP] as System.Collections.Generic.List<PrerequisitesMap>;

                #region MaintenancePreprocessing

                // Maintenance preprocessing only decides bMaintModeOnlyRemove. The checks below
                // still run for modify through the Helper tests.
                bMaintMode = Helper.DoingModify(ParamList);
                if (bMaintMode)
                {
                    // In maintenance mode, this form is only useful when there is something to install.
                    FeatureCollection featnodesadded = new FeatureCollection();
                    featnodesadded = ParamList[StateConstants.FEATURENODESADDED] as FeatureCollection;

                    FeatureCollection featnodesremoved = new FeatureCollection();
                    featnodesremoved = ParamList[StateConstants.FEATURENODESREMOVED] as FeatureCollection;

                    // Example: removed has 2 nodes and added is non-null with 0 nodes, so the flag
                    // becomes true. If added is null, the flag stays false even though features
                    // are being removed.
                    if ((featnodesremoved != null) && (featnodesremoved.Count > 0))
                    {
                        if ((featnodesadded != null) && (featnodesadded.Count <= 0))
                        {
                            //user is just removing the features
                            bMaintModeOnlyRemove = true;
                        }
                    }

                }
                #endregion MaintenancePreprocessing

                // MsiDirectory is the folder of the product XML file. The checker is built against
                // it, and fresh-install ini paths are resolved from it too.
                string MsiDirectory = Path.GetDirectoryName(ParamList[StateConstants.XMLFILE] as string);
                string extpath = ParamList[StateConstants.INSTALLINFODIR] as string;
                
                //Instantiate our prerequisites object with the ini files
                m_checkPreqs = new CheckPrereqIniFile(MsiDirectory, Helper.DoingModify(ParamList));

                bool bIsCoreSW = false;
                // Any ISCORESW value other than "no", compared case-insensitively, marks core
                // software. For example "NO" gives false and "yes" gives true, and a missing key
                // gives false. In core mode, a feature with its own IniFilePath has its
                // non-architecture sections checked against that file and relative path.
                if ((ParamList[StateConstants.ISCORESW]!= null) && (ParamList[StateConstants.ISCORESW].ToString().ToLower() != "no")) 
                {
                    bIsCoreSW = true;
                }
                
                //Now that the prereq object has mas constructed the PREINFO object, update the gui
                FeatureCollection featureCollection = _props[StateConstants.LISTFEATURENODES] as FeatureCollection;

                // Only features checked for install or installed previously, not hidden in the UI,
                // and with a non-empty Prerequisite string contribute sections.
                foreach (FeatureNode featnode in featureCollection)
                {
                    //Update grid if the feature is selected
                    if (featnode.SelectedState == FeatureNode.SelectedStates.CheckedForInstall || featnode.SelectedState == FeatureNode.SelectedStates.InstalledPreviously)
                    {
                        if (!featnode.ContainsFeatureState(FeatureNode.FeatureStates.HiddenInUI))
                        {
                            if (!String.IsNullOrEmpty(featnode.Prerequisite))
                            {
                                // The Prerequisite string is a comma list. For example "A,B" gives
                                // two names, and "A,,B" gives an empty entry that the test at 379
                                // skips.
                                strdynamicPrereqSections = featnode.Prerequisite.Split(',');
                                if (strdynamicPrereqSections != null)
                                {
                                    foreach (string prereqsectn in strdynamicPrereqSections)
                                    {
                                        // ActualSectionToSearch starts as the raw prerequisite
                                        // name and is rewritten step by step by the map, the
                                        // localized and the switch lookups.
                                        string ActualSectionToSearch = prereqsectn;
                                        if (!String.IsNullOrEmpty(ActualSectionToSearch))
                                        {
                                            string PrerequisiteName = null;
                                            bool bLocalizedPrereq = false;
                                            string ownerGuid = null;
                                            Trace.WriteLine("Prerequisite to search in Map: " + ActualSectionToSearch, TraceEventType.Information.ToString());
                                            // The first map entry whose name compares equal wins.
                                            // With no match, the raw name itself is used as the
                                            // section name and the localized flag stays false.
                                            foreach (PrerequisitesMap _prereqObj in _prereqMap)
                                            {
                                                if (_prereqObj.PrerequisiteName.CompareTo(ActualSectionToSearch) == 0)
                                                {
                                                    Trace.WriteLine("Prerequisite found. Prerequisite name = " + _prereqObj.PrerequisiteSectionName, TraceEventType.Information.ToString());
                                                    PrerequisiteName = _prereqObj.PrerequisiteName;
                                                    ActualSectionToSearch = _prereqObj.PrerequisiteSectionName;
                                                    bLocalizedPrereq = _prereqObj.IsLocalizedPrereq;
                                                    ownerGuid = _prereqObj.PrereqOwnerGuid;
                                                    break;
                                                }
                                            }
                                            // For a localized prerequisite, GetLocalizedPrereq may
                                            // also rewrite featnode.IniFilePath and RelativePath.
                                            // An empty result keeps the section name from the map.
                                            if (bLocalizedPrereq)
                                            {
                                                Trace.WriteLine("Localized Prerequisite found. Prerequisite name = " + PrerequisiteName, TraceEventType.Information.ToString());
                                                string localizedactualsection;
                                                localizedactualsection = GetLocalizedPrereq(ownerGuid, PrerequisiteName, featnode);
                                                if (!String.IsNullOrEmpty(localizedactualsection))
                                                {
                                                    ActualSectionToSearch = localizedactualsection;
                                                }
                                            }
                                            // Any section containing "switch" in its lowercase
                                            // form is redirected. A null result skips the check
                                            // and the recording guarded at 413.
                                            if (ActualSectionToSearch.ToLower().Contains("switch"))
                                            {
                                                Trace.WriteLine("Searching switch pre-requisite: "+ActualSectionToSearch, TraceEventType.Information.ToString());
                                                ActualSectionToSearch = GetSwitchPrerequisiteInformation(ActualSectionToSearch, featnode);
                                            }
                                            // retcode stays 0 when no check ran, for example
                                            // outside install, upgrade and modify. The section is
                                            // then still tied to the feature at 520.
                                            int retcode = 0;
                                            if (!String.IsNullOrEmpty(ActualSectionToSearch))
                                            {
                                                // Core software with a feature-specific ini file
                                                // checks against that file. Everything else uses the
                                                // checker's current default file.
                                                if ((bIsCoreSW) && (!String.IsNullOrEmpty(featnode.IniFilePath)))
                                                {
                                                    // An Architecture section is expanded into
                                                    // subsections and each one is checked. retcode keeps
                                                    // only the last subsection's result.
                                                    if (ActualSectionToSearch.Contains("Architecture"))
                                                    {
                                                        if (bLocalizedPrereq)
                                                        {
                                                            // The localized variant reads the subsections from
                                                            // the feature's own ini file and checks each there
                                                            // with the feature's relative path.
                                                            strArchitectureSectionList = m_checkPreqs.GetAllSubSection(ActualSectionToSearch, featnode.IniFilePath);
                                                            foreach (string strSection in strArchitectureSectionList)
                                                            {
                                                                if (!String.IsNullOrEmpty(strSection))
                                                                {
                                                                    // Checks run only during install, upgrade or modify.
                                                                    if (Helper.DoingInstall(ParamList) || Helper.DoingUpgrade(ParamList) || Helper.DoingModify(ParamList))
                                                                    {
                                                                        retcode = m_checkPreqs.CheckSection(featnode.IniFilePath, strSection, featnode.RelativePath);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            //non localized architecture-neutral version

                                                            strArchitectureSectionList = m_checkPreqs.GetAllSubSection(ActualSectionToSearch);
                                                            // The subsections are checked against the default
                                                            // file.
                                                            foreach (string rsectn2 in strArchitectureSectionList)
                                                            {
                                                                if (!String.IsNullOrEmpty(rsectn2))
                                                                {
                                                                    if (Helper.DoingInstall(ParamList) || Helper.DoingUpgrade(ParamList) || Helper.DoingModify(ParamList))
                                                                    {
                                                                        // The non-localized subsections are checked against
                                                                        // the checker's default file, with no feature path.
                                                                        retcode = m_checkPreqs.CheckSection(rsectn2);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A plain section in core mode is checked in the
                                                        // feature's ini file.
                                                        if (Helper.DoingInstall(ParamList) || Helper.DoingUpgrade(ParamList) || Helper.DoingModify(ParamList))
                                                        {
                                                            retcode = m_checkPreqs.CheckSection(featnode.IniFilePath, ActualSectionToSearch, featnode.RelativePath);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // The non-core branch repeats the architecture
                                                    // handling of the core branch.
                                                    if (ActualSectionToSearch.Contains("Architecture"))
                                                    {
                                                        if (bLocalizedPrereq)
                                                        {
                                                            strArchitectureSectionList = m_checkPreqs.GetAllSubSection(ActualSectionToSearch, featnode.IniFilePath);
                                                            foreach (string strSection in strArchitectureSectionList)
                                                            {
                                                                if (!String.IsNullOrEmpty(strSection))
                                                                {
                                                                    if (Helper.DoingInstall(ParamList) || Helper.DoingUpgrade(ParamList) || Helper.DoingModify(ParamList))
                                                                    {
                                                                        retcode = m_checkPreqs.CheckSection(featnode.IniFilePath, strSection, featnode.RelativePath);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            //non localized architecture-neutral version

                                                            strArchitectureSectionList = m_checkPreqs.GetAllSubSection(ActualSectionToSearch);
                                                            foreach (string rsectn2 in strArchitectureSectionList)
                                                            {
                                                                if (!String.IsNullOrEmpty(rsectn2))
                                                                {
                                                                    if (Helper.DoingInstall(ParamList) || Helper.DoingUpgrade(ParamList) || Helper.DoingModify(ParamList))
                                                                    {
                                                                        retcode = m_checkPreqs.CheckSection(rsectn2);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }//End Of Architecture Standalone
                                                    else
                                                    {
                                                        // SetIniFilePath only acts when the feature has no
                                                        // ini path. It then points the checker at
                                                        // prerequisites.ini in INSTALLINFODIR before the
                                                        // section is checked.
                                                        SetIniFilePath(featnode.IniFilePath);
                                                        retcode = m_checkPreqs.CheckSection(ActualSectionToSearch);
                                                    }
                                                }
                                            
                                                // Recording skips names already present. For an
                                                // Architecture section, each non-empty subsection
                                                // that is not yet listed is added, not the parent
                                                // name, so the list only holds names that
                                                // GetSectionPrereqMap can resolve.
                                                if (!this.dynamicPrereqSections.Contains(ActualSectionToSearch))
                                                {
                                                    if (ActualSectionToSearch.Contains("Architecture"))
                                                    {
                                                        foreach (string archsection in strArchitectureSectionList)
                                                        {
                                                            if ((!String.IsNullOrEmpty(archsection)) &&
                                                                (!this.dynamicPrereqSections.Contains(archsection)))
                                                            {
                                                                this.dynamicPrereqSections.Add(archsection);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        this.dynamicPrereqSections.Add(ActualSectionToSearch);
                                                    }
                                                }
                                                // A -1 from CheckSection keeps the feature mapping
                                                // out. The section may still sit in
                                                // dynamicPrereqSections, but without a
                                                // preqSect_Feature key ShowPreRequisites never lists
                                                // it.
                                                if (retcode != -1)
                                                {
                                                    FeatureBasedPrerequisites(featnode, ActualSectionToSearch); //ties together prereqs and features, fills hashtable
                                                }
                                            }
                                        }//End of If !String.IsNullOrEmpty(ActualSectionToSearch)
                                    }
                                }
                            }
                        }
                    }
                }//End of Loop where each featurenode is checked to see if section is empty

                //fills the hash list that maps all the prerequisites to their respective sections to make ui updation easier
                sect_prereq = m_checkPreqs.GetSectionPrereqMap();
            }
            catch (Exception ex)
            {
                // The trace joins the message and stack trace with no separator.
                Trace.WriteLine("Exception caught in PrerequisiteForm constructor" + ex.Message + ex.StackTrace, TraceEventType.Warning.ToString());
            }
        }//End of the constructor

        //Attempts to tie features to the prereq sections required, parameter sectn
        private void FeatureBasedPrerequisites(FeatureNode fn, string ActualSection)
        {
            // Builds comma-separated feature titles per section. For example, section X first seen
            // for Core gives "Core", and then for Tools gives "Core,Tools".
            if (preqSect_Feature.ContainsKey(ActualSection)) //if section has already been added
            {
                String temp = preqSect_Feature[ActualSection].ToString();
                temp = temp + "," + fn.FeatureTitle;
                preqSect_Feature[ActualSection] = temp; //update string value of feature list
            }
            else //if we should add this prereqsection as a new mapping
            {
                // An Architecture parent is never stored as a key. Each subsection from the list
                // filled just before this call gets the feature title appended, or set when it is
                // new.
                if (ActualSection.Contains("Architecture"))
                {
                    foreach (string archsection in strArchitectureSectionList)
                    {
                        if (!String.IsNullOrEmpty(archsection) && preqSect_Feature.ContainsKey(archsection))
                        {
                            String temp = preqSect_Feature[archsection].ToString();
                            temp = temp + "," + fn.FeatureTitle;
                            preqSect_Feature[archsection] = temp;
                        }
                        else
                        {
                            preqSect_Feature[archsection] = fn.FeatureTitle; //add new mapping
                        }
                    }
                }
                else
                {
                    preqSect_Feature[ActualSection] = fn.FeatureTitle; //add new mapping
                }
            }
        }

        /// <summary>
        /// Reads the Install.ChangeFeaturePrereq install property, splits it on '.', and only
        /// proceeds when the first part equals the feature's product GUID. Example: "G.P" with G
        /// equal to featNode.MSIProdGuid passes P to GetSwitchPrerequisiteName. The resulting name
        /// is looked up in the prerequisites map, and the feature's ini path and relative path are
        /// rewritten from the matching entry. It returns null when the property is empty, the GUID
        /// differs or nothing matches.
        /// </summary>
        string GetSwitchPrerequisiteInformation(string ActualSection, FeatureNode featNode)
        {
            string ActualSectionName = null;
            List<PrerequisitesMap> _prereqMap = ParamList[StateConstants.PREREQUISITESMAP] as System.Collections.Generic.List<PrerequisitesMap>;
            ManageInstallProperties mgr = ParamList[StateConstants.INSTALLPROPERTYMANAGER] as ManageInstallProperties;
            string switchprereqstr = mgr.GetInstallProperty("Install.ChangeFeaturePrereq");
            if (!String.IsNullOrEmpty(switchprereqstr))
            {
                Trace.WriteLine("ChangeFeature Prereq list contains" + switchprereqstr, TraceEventType.Information.ToString());
                string[] strprereq = switchprereqstr.Split('.');

                if (featNode.MSIProdGuid.CompareTo(strprereq[0]) == 0)
                {
                    string prereqname = GetSwitchPrerequisiteName(ActualSection, strprereq[1]);
                    Trace.WriteLine("Checking the prerequisite map for : " + prereqname, TraceEventType.Information.ToString());

                    foreach (PrerequisitesMap _prereqObj in _prereqMap)
                    {
                        if (_prereqObj.PrerequisiteName.CompareTo(prereqname) == 0)
                        {
                            string IniFilePath = _prereqObj.PrereqIniFilePath;
                            ActualSectionName = _prereqObj.PrerequisiteSectionName;
                            Trace.WriteLine("Found the prerequisite name " + prereqname + " in the Prerequisite Map and the Section name: " + ActualSectionName, TraceEventType.Information.ToString());
                            // These writes change the feature node itself, so the later checks and
                            // any later reads of IniFilePath use the switched file.
                            featNode.IniFilePath = IniFilePath;
                            featNode.RelativePath = _prereqObj.PrereqLocation;
                            break;
                        }

                    }
                }
            }
            return ActualSectionName;
        }

        /// <summary>
        /// Finds the SWITCHPREQISITES entry whose key equals the switch section. Its value is a
        /// comma list of "from.to" pairs, and the result is the "to" part of the first pair whose
        /// "from" equals prereq. Example: value "P.Q,R.S" with prereq R gives "S". It returns null
        /// when there is no such pair.
        /// </summary>
        string GetSwitchPrerequisiteName(string switchprereq, string prereq)
        {
            Trace.WriteLine("Checking all the Switch prerequisites ....", TraceEventType.Information.ToString());
            Dictionary<string, string> dict = ParamList[StateConstants.SWITCHPREQISITES] as Dictionary<string, string>;
            foreach (KeyValuePair<string, string> entry in dict)
            {
                Trace.WriteLine("Checking the Switch prerequisites map for ." + switchprereq, TraceEventType.Information.ToString());
                string switchprerequisite = entry.Key;

                if (switchprerequisite.CompareTo(switchprereq) == 0)
                {
                    string switchprerequisitevalue = entry.Value;
                    //now break the string on the basis of ',' and look for correct prerequisite
                    Trace.WriteLine("Switch prerequisite map for prereq = " + prereq, TraceEventType.Information.ToString());

                    string[] prereqstr = switchprerequisitevalue.Split(',');
                    foreach (string str in prereqstr)
                    {
                        if (!String.IsNullOrEmpty(str))
                        {
                            // Pieces without a '.' give a single element and are skipped by the
                            // length test.
                            string[] strprereq = str.Split('.');
                            if ((strprereq.Length > 1) && (prereq.CompareTo(strprereq[0]) == 0))
                            {
                                Trace.WriteLine("Found matching switch prerequisite map." + strprereq[0] + " and actual Prerequisite to search in prerequisite map = " + strprereq[1], TraceEventType.Information.ToString());
                                string actualprereq;
                                actualprereq = strprereq[1];
                                //Here you just need to search the right map
                                return actualprereq;
                            }
                        }

                    }
                }
            }
            Trace.WriteLine("No Switch prerequisite found for " + switchprereq + "  prereq " + prereq, TraceEventType.Information.ToString());
            return null;
        }

        /// <summary>
        /// Returns where a prerequisite's Prerequisites.ini is expected. On a fresh install this is
        /// XML folder\location\Prerequisites.ini, for example "C:\Setup\Data" with "Redist" gives
        /// "C:\Setup\Data\Redist\Prerequisites.ini".
        /// </summary>
        [SecurityCritical]
        private string GetPrereqIniFilePath(string location, string ownerguid)
        {
            string MsiDirectory = Path.GetDirectoryName(ParamList[StateConstants.XMLFILE] as string);
            string iniPath = null;
            string tempPath = null;
            // In modify or uninstall the installed media folder is tried first. If that file is
            // absent, the owner-GUID folder under the parent of the XML folder is returned without
            // checking that it exists. An empty media folder lookup returns null.
            if (Helper.DoingModify(ParamList) || Helper.DoingUnInstall(ParamList))
            {
                // We need MSI's directory to continue - so we should look it up
                string strPath = ArpEntries.GetInstallFolder(ParamList[StateConstants.MAINPRODUCTGUID] as string, INSTALL_MEDIA_PATH);

                if (!String.IsNullOrEmpty(strPath))
                {
                    tempPath = Path.Combine(strPath, location);
                    iniPath = Path.Combine(tempPath, "Prerequisites.ini");
                    if (System.IO.File.Exists(iniPath))
                    {
                        return iniPath;
                    }
                    else
                    {
                        //Now try looking in the owner GUID folder
                        string SetupDir = Path.GetDirectoryName(MsiDirectory);
                        tempPath = Path.Combine(SetupDir, ownerguid);
                        iniPath = Path.Combine(tempPath, "Prerequisites.ini");
                        return iniPath;
                    }
                }
            }
            else //Fresh install just look for the ini file in the setup directory
            {
                tempPath = Path.Combine(MsiDirectory, location);
                iniPath = Path.Combine(tempPath, "Prerequisites.ini");
            }
            return iniPath;
        }

        /// <summary>
        /// Resolves a localized prerequisite for the selected language. It only runs when
        /// SELECTEDLOCALIZEDLANGUAGE is set, and it uses the first LOCALIZEDLANGUAGES entry whose
        /// product ID occurs inside the feature's product GUID. The result is the section attribute
        /// of the matching XML node, or null when nothing matches.
        /// </summary>
        [SecurityCritical]
        string GetLocalizedPrereq(string OwnerGuid, string PrereqName, FeatureNode fn)
        {
            string ActualSectionName = null;
            string CurrentLanguage = null;
            SortedDictionary<string, LocalizedLanguages> localizedprereqLanguages = null;
            Trace.WriteLine("Retrieving Localized Prerequisite information for " + PrereqName, TraceEventType.Information.ToString());
            if (ParamList.ContainsKey(StateConstants.SELECTEDLOCALIZEDLANGUAGE))
            {
                localizedprereqLanguages = ParamList[StateConstants.LOCALIZEDLANGUAGES] as SortedDictionary<string, LocalizedLanguages>;
                foreach (KeyValuePair<string, LocalizedLanguages> entry in localizedprereqLanguages)
                {
                    LocalizedLanguages localizedlang = entry.Value;
                    if (fn.MSIProdGuid.Contains(localizedlang.LocalizedProductID))
                    {
                        Trace.WriteLine("Selected Localized Product Guid = "+localizedlang.LocalizedProductID, TraceEventType.Information.ToString());
                        // The XPath is built from the prerequisite name and the language. Example:
                        // name P1 and language L give "//mainproduct/prerequisitesmap/P1/L".
                        StringBuilder xmlparsestr = new StringBuilder("//mainproduct/prerequisitesmap/");
                        xmlparsestr.Append(PrereqName);
                        xmlparsestr.Append("/");
                        if (ParamList.ContainsKey(StateConstants.SELECTEDLOCALIZEDLANGUAGE))
                        {
                            CurrentLanguage = ParamList[StateConstants.SELECTEDLOCALIZEDLANGUAGE].ToString();
                        }
                        Trace.WriteLine("Newly selected language = "+CurrentLanguage, TraceEventType.Information.ToString());
                        xmlparsestr.Append(CurrentLanguage);
                        //Read the XML file to populate the PrereqMap Dictionary by the name of the prereq
                        try
                        {
                            Trace.WriteLine("Reading PrerequisiteMap section to get the Localized prerequisite information.", TraceEventType.Information.ToString());
                            XmlDocument prereqxmlTree = new XmlDocument();
                            // A null XmlResolver stops Load from fetching external DTDs or
                            // entities referenced by the file.
                            prereqxmlTree.XmlResolver = null;

                            prereqxmlTree.Load(ParamList[StateConstants.XMLFILE] as string);
                            XmlNode _prerequisitenode = (XmlNode)prereqxmlTree.SelectSingleNode(xmlparsestr.ToString());
                            if (_prerequisitenode != null)
                            {
                                XmlAttributeCollection _prerequisiteattributes = _prerequisitenode.Attributes;

                                if (_prerequisiteattributes != null)
                                {
                                    ActualSectionName = _prerequisiteattributes.GetNamedItem("section").Value.ToString();
                                    string location = _prerequisiteattributes.GetNamedItem("location").Value.ToString();
                                    Trace.WriteLine("Localized Prerequisite section name = " + ActualSectionName, TraceEventType.Information.ToString());
                                    // The location attribute is also used as the feature's
                                    // relative path, so later checks resolve files under it.
                                    string inipath = GetPrereqIniFilePath(location, OwnerGuid);
                                    if (!String.IsNullOrEmpty(inipath))
                                    {
                                        Trace.WriteLine("Localized Ini file path location = " + inipath, TraceEventType.Information.ToString());
                                        fn.IniFilePath = inipath;
                                        fn.RelativePath = location;
                                    }
                                }
                            }
                            // Both the success path and the catch leave the loop after the first
                            // matching language, so at most one language entry is read.
                            break;
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("PrerequisiteForm: Failed to read the Localized prerequisite information." + ex.Message + ex.StackTrace, TraceEventType.Warning.ToString());
                            break;
                        }
                    }
                }
                
            }
            return ActualSectionName;
        }

        //Loads the local folder to not met prereqs that partcipate in the current installation
        private void PrerequisiteForm_Load(object sender, System.EventArgs e)
        {
            // startInstalls normally runs on a worker thread and sets control properties directly.
            // This turns off the WinForms check that would otherwise throw on those cross-thread
            // calls.
            Control.CheckForIllegalCrossThreadCalls = false;

            bool b = false; //Check if the showall button should be enabled
            // When everything is already met, Install is disabled and Show all is ticked. Ticking
            // raises CheckedChanged when the state changes, which fills the list with every row.
            if (m_checkPreqs.MeetsAllPrereq) //no work to be done, we keep going and to InstallationForm
            {
                PrerequisiteFormInstallPrerequisites.Enabled = false;
                //fill out the listview just to show them all prereqs met, and then click next prompty
                b = true;
                Showall.Checked = b;
            }
            else
            {
                Showall.Checked = b;
                // With unmet prerequisites the buttons are enabled, and the list is filled below
                // from the unmet rows only.
                ShowButtons(true);
            }

            // There is nothing to show, either because no sections were recorded or because
            // features are only being removed. On a first arrival, with BACK null, the Back
            // handler runs. When BACK is "false", meaning moving forward, the form returns OK.
            // Setting DialogResult on a modal form closes it once Load returns.
            if ((dynamicPrereqSections.Count <= 0) || bMaintModeOnlyRemove)
            {
                if (ParamList[StateConstants.BACK] == null)
                {
                    PrerequisiteFormBack_Click(this, null);
                }
                else
                {
                    if (ParamList[StateConstants.BACK] != null && ParamList[StateConstants.BACK].ToString().CompareTo("false") == 0)
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                }
                return;
            }
            else
            {
                // ShowPreRequisites rebuilds preqsNotMet as a side effect, so it must run before
                // EnableDisableNextButton reads that list.
                ShowPreRequisites(b);

                EnableDisableNextButton(preqsNotMet);
            }
			try
			{
				// The branding strip is loaded from a path relative to the working folder. A
				// missing file is only traced and the picture box stays empty.
				Image bitmap = CommonUtil.LoadImageFromPath(@"External\Branding\518x58 Galleto Strip.bmp");

				WWStripPic.Image = bitmap;
				WWStripPic.InitialImage = bitmap;
				WWStripPic.ErrorImage = bitmap;
			}
			catch (FileNotFoundException ex)
			{
				Trace.WriteLine("PrerequisiteForm: Branding file " + ex.Message + " not found", TraceEventType.Warning.ToString());
			}
            
            // Title and guide visibility are set only on the path that actually shows the form.
            TitleText = this.Text = lss.LocalizedFormTitle;
            //Enable/disable product info content button
            PrerequisiteFormViewInstallGuide.Visible = MyOpts.Contains(CInstallOptions.Options.InstallGuideButton);
        }

        //Pass prereq found in ini file, the features that requires it and the checkbox to display/show all results
        private void ShowPreRequisites(CheckPrereqIniFile.PREREQINFO preq, string DependentFeature, bool bOnlyNotMet)
        {
            // Adds one row. The columns are name, dependent features, status and comment.
            DependentFeature.Trim();
            if (DependentFeature.EndsWith(",")) //cleans string for proper viewing
            {
                // Trailing comma removal for display: for example "Core,Tools," becomes
                // "Core,Tools".
                DependentFeature = DependentFeature.Remove(DependentFeature.LastIndexOf(','));
            }
            
            ListViewItem item = new ListViewItem(preq.Name, 0);
            // Per-cell colours only take effect when the row style is not applied to all subitems.
            item.UseItemStyleForSubItems = false; //We hav to do this as we want to set the color of just one subitem
            ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem(item, DependentFeature);
            PrerequisiteList.Items.Add(item);

            // A new item holds only its name subitem at index 0, so inserting at 1, 2 and 3 in
            // turn appends the features, status and comment columns.
            item.SubItems.Insert(1, subItem);

            // A met prerequisite is shown as met only in show-all mode. Callers pass true only for
            // unmet prerequisites, so those fall through to the branches below.
            if (PrereqMet(preq) && !bOnlyNotMet)
            {

                subItem = new ListViewItem.ListViewSubItem(item, lss.GetLocalizedTextFor("IsMet"));
                subItem.BackColor = Color.Empty;
                item.SubItems.Insert(2, subItem);
            }
            else if(preq.ExceedRequirement == 1)
            {
                if (preq.MinRequired == 1)
                {
                    subItem = new ListViewItem.ListViewSubItem(item, lss.GetLocalizedTextFor("IsNotMet"));
                    subItem.BackColor = Color.Red;
                    preqsNotMet.Add(preq);
                }
                else
                {
                    subItem = new ListViewItem.ListViewSubItem(item, lss.GetLocalizedTextFor("IsExceeded"));
                }
                item.SubItems.Insert(2, subItem);
            }
            else
            {
                subItem = new ListViewItem.ListViewSubItem(item, lss.GetLocalizedTextFor("IsNotMet"));
                item.SubItems.Insert(2, subItem);
                subItem.BackColor = Color.Red;
                // Every row shown red as not met is added to preqsNotMet, which later drives the
                // Next and Install buttons and startInstalls.
                preqsNotMet.Add(preq);
            }
            subItem = new ListViewItem.ListViewSubItem(item, preq.Comment);
            item.SubItems.Insert(3, subItem);
        }

        //Checks if all prerequisites were met
        private void EnableDisableNextButton(List<CheckPrereqIniFile.PREREQINFO> prereqs)
        {
            // Next stays enabled only when no entry has MinRequired 1. Install is disabled when
            // every entry has all five install fields empty, which includes an empty list because
            // 0 equals 0, or when any entry has MinRequired 1 and Type 1.
            bool bEnabled = true;
            bool bFoundType = false;
            int _count = 0;
            foreach (CheckPrereqIniFile.PREREQINFO preq in prereqs)
            {
                Trace.WriteLine(string.Format("MINREQUIRED PROPERTY OF {0} is {1}", preq.Name, preq.MinRequired.ToString()),
                    TraceEventType.Information.ToString());
                if (preq.MinRequired == 1)
                {
                    bEnabled = false;
                    if (preq.Type == 1) // Required
                    {
                        if (bFoundType == false)
                        {
                            bFoundType = true;
                        }
                    }
                }
                // An entry with no exe command, silent command, msi, silent msi or CD flag cannot
                // be installed from here, so it counts toward disabling Install.
                if ((preq.InstallCmd.CompareTo("") == 0) && (preq.SilentInstallCmd.CompareTo("") == 0) && (preq.InstallMsi.CompareTo("") == 0) && (preq.SilentCommandMsi.CompareTo("") == 0) && (preq.InstallfromCD.CompareTo("") == 0))
                {
                    _count++;
                }
            }

            PrerequisiteFormNext.Enabled = bEnabled;

            // Example: two entries, one with an InstallMsi value and neither with MinRequired 1,
            // give _count 1 of 2, so Install is enabled and Next is enabled.
            if ((prereqs.Count == _count) || (bFoundType))
            {
                PrerequisiteFormInstallPrerequisites.Enabled = false;
            }
            else
            {
                PrerequisiteFormInstallPrerequisites.Enabled = true;
            }
        }

        //Pass prereq found in ini file, the features that requires it and the checkbox to display/show all results
        private void ShowPreRequisites(bool bShowAll)
        {
            // Rebuilds the list from current state. Called from Load, from the Show all toggle and
            // from SilentCall.
            try
            {

                // The unmet list is rebuilt from scratch together with the rows, so each toggle of
                // Show all recomputes it from the latest sect_prereq entries.
                PrerequisiteList.Items.Clear();
                preqsNotMet.Clear();

                foreach (string strprereq in dynamicPrereqSections)
                {
                    // Rows follow the order of dynamicPrereqSections. Only sections that also have
                    // a feature mapping are shown, once each.
                    foreach (object preqsectn in preqSect_Feature.Keys)
                    {
                        string prereqSectionName = preqsectn.ToString();
                        if (strprereq.CompareTo(prereqSectionName) == 0)
                        {
                            CheckPrereqIniFile.PREREQINFO preq = (CheckPrereqIniFile.PREREQINFO)sect_prereq[strprereq];
                            //if showall then simply add to list
                            if (bShowAll)
                            {
                                ShowPreRequisites(preq, preqSect_Feature[strprereq].ToString(), false);
                            }
                            else if (!bShowAll && !PrereqMet(preq))
                            {
                                ShowPreRequisites(preq, preqSect_Feature[strprereq].ToString(), true);
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception showing Prerequisites " + e.Message, TraceEventType.Warning.ToString());
            }
        }

        [SecurityCritical]
        private int LaunchInstall(string installFullPathFile, bool bMsi, string strCmdArgs, string strMsiCmdArgs)
        {
            // Runs one installer and waits for it. It returns the process exit code, or -1 when
            // the file is missing, which is reported through ReportErrors, or when starting fails.
            int retcode = -1;
            ProcessStartInfo psi = null;
            Process process = null;
            try
            {
                if (!System.IO.File.Exists(installFullPathFile))
                {
                    ReportErrors reportErrors = props[StateConstants.REPORTERRORS] as ReportErrors;
                    string strError = lss.GetLocalizedTextFor("NoPrereqFile") + installFullPathFile;
                    reportErrors.ReportAnError(strError);
                    return retcode;
                }
                //if it's not an msi file
                if (!bMsi)
                {
                    psi = new System.Diagnostics.ProcessStartInfo(installFullPathFile);
                    psi.Arguments = strCmdArgs;
                    psi.UseShellExecute = false;  
                }
                else //if its an msi file
                {
                    psi = new System.Diagnostics.ProcessStartInfo(g_strMsiCmdLine);
                    // Example: path C:\R\a.msi with msi arguments "/qn" gives the arguments  /i
                    // "C:\R\a.msi" /qn.
                    psi.Arguments = " /i \"" + installFullPathFile + "\" " + strMsiCmdArgs;
                    psi.UseShellExecute = false;
                }

                try
                {
                    process = System.Diagnostics.Process.Start(psi);
                    // DoEvents runs once after start. WaitForExit then blocks the calling thread,
                    // which is the worker thread except under the debugger.
                    System.Windows.Forms.Application.DoEvents();

                    process.WaitForExit();
                    retcode = process.ExitCode;
                }
                catch (Exception)
                {
                    return retcode;
                }
            }
            finally
            {
                // The process handle is closed on every exit path, including the early returns.
                if (process != null)
                {
                    process.Close();
                }
            }
            return retcode;
        }

        //Constructs the cmndline for any exe files that need to be launched 
        [SecurityCritical]
        private int LaunchInstallCmd(string currentDirectory, string strInstallCmd)
        {
            // Launches an exe command line. The command is split at its first space into the
            // executable part and the arguments. For example "setup.exe /q" gives the arguments
            // "/q", and a command without spaces has no arguments.
            Trace.WriteLine("In LaunchInstallCmd currentDirectory is " + currentDirectory, TraceEventType.Information.ToString());
            int retcode = -1;
            string strCmdArgs = "";
            string strExe = strInstallCmd;

            int i = strInstallCmd.IndexOf(' '); 

            if (i != -1)
            {
                strCmdArgs = strInstallCmd.Substring(i + 1);
                strExe = strInstallCmd.Substring(0, i + 1);
            }
            // When the file is not found under the given folder, the stored
            // INSTALLFILESDIRECTORYPATH is tried. Failing that, the path is cleared and the user
            // is asked to browse to the main setup media. Cancelling returns -1 without launching.
            strInstallCmd = GetCorrectPath(currentDirectory,strExe);
            //launch the installer
            if (!System.IO.File.Exists(strInstallCmd))
            {
                if (!CheckInNewLocation(strExe))
                {
                    props[StateConstants.INSTALLFILESDIRECTORYPATH] = string.Empty;
                    BrowseForMediaArgs bmsiMediaArgs = ConstructMainSIBrowseMediaArgs();
                    using (BrowseForMedia bmdlg = new BrowseForMedia(bmsiMediaArgs))
                    {
                        if (DialogResult.OK == bmdlg.InternalShowDialog(this))
                        {
                            currentDirectory = bmsiMediaArgs.StateInfo[StateConstants.INSTALLFILESDIRECTORYPATH] as string;
                        }
                        else
                        {
                            return retcode;
                        }
                    }

                }
                else
                {
                    currentDirectory = props[StateConstants.INSTALLFILESDIRECTORYPATH] as string;
                }
            }
            
            // The path is rebuilt from the folder that may have changed above, then launched with
            // the split arguments.
            strInstallCmd = GetCorrectPath(currentDirectory, strExe);

            Trace.WriteLine("In LaunchInstallCmd,launching the prereq, strInstallCmd is " + strInstallCmd, TraceEventType.Information.ToString());
            retcode = LaunchInstall(strInstallCmd, false, strCmdArgs, "");
            return retcode;
        }

        /// <summary>
        /// Tests whether the file exists under the stored install-files folder. The folder and name
        /// are joined as plain text, so the stored path must end with a separator to match.
        /// </summary>
        private bool CheckInNewLocation(string strInstallFileName)
        {
            string strInstallCmd = string.Empty;
            bool bFileExists = false;
            Trace.WriteLine("In CheckInNewLocation ", TraceEventType.Information.ToString());
            if (!string.IsNullOrEmpty(props[StateConstants.INSTALLFILESDIRECTORYPATH] as string))
            {
                strInstallCmd = (props[StateConstants.INSTALLFILESDIRECTORYPATH] as string) + strInstallFileName;
                Trace.WriteLine("Checking whether installcmd file exists or not", TraceEventType.Information.ToString());
                if (File.Exists(strInstallCmd))
                {
                    bFileExists = true;                 
                }
            }
            return bFileExists;
        }
        //Constructs the cmndline for any silent exe files that need to be launched 
        [SecurityCritical]
        private int LaunchSilentInstallCmd(string currentDirectory, string strSilentInstallCmd)
        {
            // Same split as LaunchInstallCmd but with no existence check or browse fallback. A
            // missing file reaches LaunchInstall, which reports it and returns -1.
            int retcode = -1;
            string strCmdArgs = "";
            string strExe = strSilentInstallCmd;

            int i = strSilentInstallCmd.IndexOf(' ');

            if (i != -1)
            {
                strCmdArgs = strSilentInstallCmd.Substring(i + 1);
                strExe = strSilentInstallCmd.Substring(0, i + 1);
            }
            // if its a full path dont do anything.
            // we are only concerned in case whre only filename along with the parameters(if any) is given.
            strSilentInstallCmd = GetCorrectPath(currentDirectory, strExe);

            retcode = LaunchInstall(strSilentInstallCmd, false, strCmdArgs, "");
            return retcode;
        }

        //Constructs the cmndline for any msi files that need to be launched 
        [SecurityCritical]
        private int LaunchMSIInstall(string currentDirectory, string strInstallMsi, string commandMsi)
        {
            // Msi counterpart of LaunchInstallCmd. The whole string is the package name, and the
            // arguments come from commandMsi. It uses the same stored-folder and browse fallback
            // when the package is not found.
            Trace.WriteLine("In LaunchMSIInstall currentDirectory is " + currentDirectory, TraceEventType.Information.ToString());
            int retcode = -1;
            //save in temp for later
            string strMsi = strInstallMsi;
            // if its a full path dont do anything.
            // we are only concerned in case whre only filename is given

            strInstallMsi = GetCorrectPath(currentDirectory, strInstallMsi);
            //launch the Msi
            if (!System.IO.File.Exists(strInstallMsi))
            {
                if (!CheckInNewLocation(strMsi))
                {
                    props[StateConstants.INSTALLFILESDIRECTORYPATH] = string.Empty;
                    BrowseForMediaArgs bmsiMediaArgs = ConstructMainSIBrowseMediaArgs();
                    using (BrowseForMedia bmdlg = new BrowseForMedia(bmsiMediaArgs))
                    {
                        if (DialogResult.OK == bmdlg.InternalShowDialog(this))
                        {
                            currentDirectory = bmsiMediaArgs.StateInfo[StateConstants.INSTALLFILESDIRECTORYPATH] as string;
                        }
                        else
                        {
                            return retcode;
                        }
                    }
                }
                else
                {
                    currentDirectory = props[StateConstants.INSTALLFILESDIRECTORYPATH] as string;
                }
            }

            strInstallMsi = GetCorrectPath(currentDirectory, strMsi);
            Trace.WriteLine("In LaunchMSIInstall,launching msi strInstallMsi is " + strInstallMsi, TraceEventType.Information.ToString());
            retcode = LaunchInstall(strInstallMsi, true, "", commandMsi);


            return retcode;
        }

        /// <summary>
        /// A relative name with a directory is combined and normalised. Example: "C:\Setup" and
        /// "..\Redist\a.msi" give "C:\Redist\a.msi". A full path is returned unchanged. Otherwise
        /// both are joined as plain text, which returns the name unchanged when the directory is
        /// empty.
        /// </summary>
        private string GetCorrectPath(string currentDirectory, string strInstallMsi)
        {
            string _strInstallMsi = string.Empty;
            if (!Path.IsPathRooted(strInstallMsi) && (!string.IsNullOrEmpty(currentDirectory)))
            {
                _strInstallMsi = Path.GetFullPath(Path.Combine(currentDirectory, strInstallMsi));
            }
            else
            {
                _strInstallMsi = Path.IsPathRooted(strInstallMsi) ? strInstallMsi : currentDirectory + strInstallMsi;
            }
            return _strInstallMsi;
        }

        //Constructs the cmndline for any silent msi files that need to be launched 
        [SecurityCritical]
        private int LaunchSilentMSIInstall(string currentDirectory, string strSilentMsiCmd, string commandMsi)
        {
            // No fallback here. The path is resolved once and handed to LaunchInstall as an msi.
            strSilentMsiCmd = GetCorrectPath(currentDirectory, strSilentMsiCmd);

            int retcode = LaunchInstall(strSilentMsiCmd, true, "", commandMsi);

            return retcode;
        }


        /// <summary>
        /// Asks for removable media holding the prerequisite. The search file is InstallFileName,
        /// or InstallMsi when that is empty. Silent installs probe with CheckCD and show no UI,
        /// while interactive installs show the dialog. On failure the path is cleared, an
        /// InvalidCDPath error naming the file and prerequisite is reported, and Cancel is
        /// returned.
        /// </summary>
        private System.Windows.Forms.DialogResult ShowCDInstallDialog(CheckPrereqIniFile.PREREQINFO preq, ref string sRetFullPathFileName)
        {
            //Ensure other thread is given a chance to execute
            Application.DoEvents();

            BrowseForMediaArgs bmArgs = new BrowseForMediaArgs(lss);
            bmArgs.MinVersion = preq.MinVer;
            if (!preq.MaxVer.StartsWith("9999")) // This is a magic value indicating no max
                bmArgs.MaxVersion = preq.MaxVer;
            bmArgs.UpgradeCode = preq.UpgradeCode;
            bmArgs.ProductCode = preq.ProductCode;
            bmArgs.ProductName = preq.Name;
            bmArgs.CdVolumeLabel = preq.CDVolumeLabel;
            bmArgs.MainProductName = ParamList[StateConstants.MAINPRODUCTNAME] as string;
            bmArgs.DestinationFolder = System.IO.Path.GetDirectoryName(ParamList[StateConstants.XMLFILE].ToString());
            bmArgs.StateInfo = ParamList;
            // Only copies ExeRelativePath into the dialog arguments when it is set. The
            // prerequisite passed in is returned as received.
            preq = UpdateRelativePath(preq, bmArgs);

            if (!string.IsNullOrEmpty(preq.InstallFileName))
                bmArgs.SearchFileName = preq.InstallFileName;
            else
                if (!string.IsNullOrEmpty(preq.InstallMsi))
                    bmArgs.SearchFileName = preq.InstallMsi;

            if (!string.IsNullOrEmpty(preq.InstallMsi))
                bmArgs.ValidateMsi = preq.InstallMsi;

            using (BrowseForMedia informationDialog = new BrowseForMedia(bmArgs))
            {
                // SILENTINSTALL must hold a boxed bool, because this cast has no null check.
                bool bSilentInstall = (bool)ParamList[StateConstants.SILENTINSTALL];
                if (bSilentInstall)
                {
                    if (informationDialog.CheckCD())
                    {
                        sRetFullPathFileName = informationDialog.RetPath;
                        return System.Windows.Forms.DialogResult.OK;
                    }
                }
                else
                {
                    if (informationDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        sRetFullPathFileName = informationDialog.RetPath;
                        return System.Windows.Forms.DialogResult.OK;
                    }
                }

                sRetFullPathFileName = string.Empty;
                ReportErrors reportErrors = props[StateConstants.REPORTERRORS] as ReportErrors;
                if (bmArgs.SearchFileName == null)
                {
                    bmArgs.SearchFileName = string.Empty;
                }
                string strError = String.Format(lss.GetLocalizedTextFor("InvalidCDPath"), bmArgs.SearchFileName, preq.Name);
                reportErrors.ReportAnError(strError);

                return DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Copies a non-empty ExeRelativePath into the browse arguments. Nothing else is read or
        /// written.
        /// </summary>
        private static CheckPrereqIniFile.PREREQINFO UpdateRelativePath(CheckPrereqIniFile.PREREQINFO preq, BrowseForMediaArgs bmArgs)
        {
            if (!String.IsNullOrEmpty(preq.ExeRelativePath))
            {
                bmArgs.ExeRelativePath = preq.ExeRelativePath;        
            }
            return preq;
        }

        //If autogen control returns the full path of the file to install, launch that
        [SecurityCritical]
        private int LaunchInstallFromCD(CheckPrereqIniFile.PREREQINFO preq)
        {
            // The chosen file's extension decides the launch. A name ending in exe uses CmdArgs, a
            // name ending in msi uses CommandMsi, and any other ending, or a cancelled dialog,
            // returns -1.
            int retcode = -1;

            string sRetFullPathFileName = "";
            DialogResult res = ShowCDInstallDialog(preq, ref sRetFullPathFileName);

            if (res == System.Windows.Forms.DialogResult.OK)
            {
                if (sRetFullPathFileName.EndsWith("exe", StringComparison.OrdinalIgnoreCase))
                {
                    string CmdArgs = preq.CmdArgs;
                    // A "{0}" marker means the arguments hold install-property placeholders, which
                    // ReturnSubstitutedString resolves first.
                    if (CmdArgs.Contains("{0}"))
                    {
                        CmdArgs = ReturnSubstitutedString(CmdArgs);
                    }
                    retcode = LaunchInstall(sRetFullPathFileName, false, CmdArgs, "");                   
                }
                else if (sRetFullPathFileName.EndsWith("msi", StringComparison.OrdinalIgnoreCase))
                {
                    string commandmsi = preq.CommandMsi;
                    if (commandmsi.Contains("{0}"))
                    {
                        commandmsi = ReturnSubstitutedString(commandmsi);
                    }
                    retcode = LaunchInstall(sRetFullPathFileName, true, "", commandmsi);
                }
            }

            return retcode;
        }

        //Calls LaunchInstall with the right arguments for exe and Msi installers
        [SecurityCritical]
        private int LaunchPreRequisites(CheckPrereqIniFile.PREREQINFO PreRequisiteInfo)
        {
            // Picks how to install one prerequisite and returns the installer's exit code. It
            // returns -1 when nothing was launched and -2 when the user declines to continue.
            int retcode = -1;

            string strInstallCmd = PreRequisiteInfo.InstallCmd;
            string strSilentInstallCmd = PreRequisiteInfo.SilentInstallCmd;
            string strInstallMsi = PreRequisiteInfo.InstallMsi;
            string strSilentCommandMsi = PreRequisiteInfo.SilentCommandMsi;
            string strInstallfromCD = PreRequisiteInfo.InstallfromCD;
            string strReferencedPath = PreRequisiteInfo.mRelPath;

            strInstallCmd = strInstallCmd.Trim();
            strSilentInstallCmd = strSilentInstallCmd.Trim();
            strInstallMsi = strInstallMsi.Trim();
            strSilentCommandMsi = strSilentCommandMsi.Trim();
            strInstallfromCD = strInstallfromCD.Trim();

            bool bReferedPathValid = false;
            bool bInstallationAccion = false;

            // INSTALLACTION must hold a boxed int. A value of 1 selects the installed-folder
            // lookup below instead of the XML folder.
            if ((int)ParamList[StateConstants.INSTALLACTION] == 1)
            {
                bInstallationAccion = true;
            }

            // When there are no install means at all, an interactive run asks whether to continue.
            // No returns -2, which stops startInstalls, and Yes or a silent run returns -1.
            if (strInstallCmd.CompareTo("") == 0 &&
                strSilentInstallCmd.CompareTo("") == 0 &&
                strInstallMsi.CompareTo("") == 0 &&
                strSilentCommandMsi.CompareTo("") == 0 &&
                strInstallfromCD.CompareTo("") == 0)
            {
                if (!(bool)ParamList[StateConstants.SILENTINSTALL])
                {
                    Trace.WriteLine(PreRequisiteInfo.Name + " component doesn't meet the required minimum environment.", TraceEventType.Warning.ToString());

                    StringBuilder text = new StringBuilder(PreRequisiteInfo.Comment);
                    text.Append(Environment.NewLine);
                    text.Append(Environment.NewLine);
                    text.Append(lss.GetLocalizedTextFor("CancelPrerequisites"));
                    DialogResult res = MessageBox.Show(text.ToString(),
                        lss.LocalizedFormTitle,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                    if (res == DialogResult.No)
                    {
                        Trace.WriteLine("LaunchPrerequisites: Installation is cancelled.", TraceEventType.Error.ToString());
                        return (int)InstallationStatus.InstallationCannotProceed;
                    }
                }
                return retcode;
            }

            // An InstallfromCD value of "yes", in any case, skips the folder logic and goes to the
            // media dialog.
            if (strInstallfromCD.ToLower().CompareTo("yes") == 0)
            {
                bReferedPathValid = true;
            }

            if (!bReferedPathValid)
            {

                // Cancelling the browse dialog clears DoNextStep, so nothing is launched and -1 is
                // returned.
                bool DoNextStep = true;
                string currentDirectory = string.Empty;
                //construct a ScanAddInstall path for current directory
                if (bInstallationAccion)
                {
                    //update the current directory to the directory where the previously run msi exists
                    //first checking in installfiles directory  path

                    if (!string.IsNullOrEmpty(props[StateConstants.INSTALLFILESDIRECTORYPATH] as string))
                    {
                        currentDirectory = props[StateConstants.INSTALLFILESDIRECTORYPATH] as string;
                        Trace.WriteLine("In maint mode currentDirectory is " + currentDirectory + "got it from installfiles directory path", TraceEventType.Information.ToString());
                    }
                    else
                    {
                        //getting from meda path
                        currentDirectory = ArpEntries.GetInstallFolder(ParamList[StateConstants.MAINPRODUCTGUID] as string, INSTALL_MEDIA_PATH);
                        Trace.WriteLine("In maint mode currentDirectory is " + currentDirectory + "got it from meda path", TraceEventType.Information.ToString());
                    }
                    Trace.WriteLine("In maint mode currentDirectory is " + currentDirectory, TraceEventType.Information.ToString());
                    //if the directory doesn't exist prompt the user for the media path
                    if (!System.IO.Directory.Exists(currentDirectory))
                    {
                        Trace.WriteLine("currentDirectory doesn't exist", TraceEventType.Information.ToString());
                        BrowseForMediaArgs bmsiMediaArgs = ConstructMainSIBrowseMediaArgs();
                        using (BrowseForMedia bmdlg = new BrowseForMedia(bmsiMediaArgs))
                        {
                            if (DialogResult.OK == bmdlg.InternalShowDialog(this))
                            {
                                currentDirectory = bmsiMediaArgs.StateInfo[StateConstants.INSTALLFILESDIRECTORYPATH] as string;
                            }
                            else
                            {
                                DoNextStep = false;
                            }
                        }
                    }
                }
                else
                {
                    currentDirectory = ParamList[StateConstants.XMLFILE].ToString();
                    currentDirectory = Path.GetDirectoryName(currentDirectory);
                    Trace.WriteLine("In installation mode " + currentDirectory, TraceEventType.Information.ToString());
                }

                // A folder that still does not exist falls back to the process's current
                // directory.
                if (!System.IO.Directory.Exists(currentDirectory))
                {
                    currentDirectory = Directory.GetCurrentDirectory();
                    Trace.WriteLine("currentDirectory is " + currentDirectory, TraceEventType.Information.ToString());
                }

                if (DoNextStep)
                {
                    // Priority order is silent exe command, exe command, silent msi and then msi.
                    // Only the first non-empty field is used, and the referenced relative path is
                    // appended to the folder before launch.
                    if (!string.IsNullOrEmpty(strSilentInstallCmd))
                    {
                        if (!string.IsNullOrEmpty(strReferencedPath))
                        {
                            currentDirectory = Path.Combine(currentDirectory, strReferencedPath);
                        }
                        if (strSilentInstallCmd.Contains("{0}"))
                        {
                            strSilentInstallCmd = ReturnSubstitutedString(strSilentInstallCmd);
                        }
                        retcode = LaunchSilentInstallCmd(currentDirectory,strSilentInstallCmd); 
                    }
                    else if (!string.IsNullOrEmpty(strInstallCmd))
                    {
                        if (!string.IsNullOrEmpty(strReferencedPath))
                        {
                            currentDirectory = Path.Combine(currentDirectory, strReferencedPath);
                        }
                        if (strInstallCmd.Contains("{0}"))
                        {
                            strInstallCmd = ReturnSubstitutedString(strInstallCmd);
                        }
                        retcode = LaunchInstallCmd(currentDirectory, strInstallCmd);                   
                    }
                    else if (!String.IsNullOrEmpty(strSilentCommandMsi))
                    {
                        if (!string.IsNullOrEmpty(strReferencedPath))
                        {
                            currentDirectory = Path.Combine(currentDirectory, strReferencedPath);
                        }

                        // Both msi branches take their arguments from CommandMsi, not from the
                        // silent or install field itself.
                        string commandMsi = PreRequisiteInfo.CommandMsi;
                        if (commandMsi.Contains("{0}"))
                        {
                            commandMsi = ReturnSubstitutedString(commandMsi);
                        }

                        retcode = LaunchSilentMSIInstall(currentDirectory, strSilentCommandMsi, commandMsi);

                    }
                    else if (!String.IsNullOrEmpty(strInstallMsi)) // if it's a MSI package without cmd line options
                    {
                        if (!string.IsNullOrEmpty(strReferencedPath))
                        {
                            currentDirectory = Path.Combine(currentDirectory, strReferencedPath);
                            // Only the plain msi branch normalises the combined folder, so ".."
                            // segments in the relative path are collapsed here.
                            currentDirectory = Path.GetFullPath(currentDirectory);
                        }
                        string commandMsi = PreRequisiteInfo.CommandMsi;
                        if (commandMsi.Contains("{0}"))
                        {
                            commandMsi = ReturnSubstitutedString(commandMsi);
                        }
                        retcode = LaunchMSIInstall(currentDirectory, strInstallMsi, commandMsi);

                    }
                }
            }
            else //if its a msi package that exists on another CD, get it 
            {
                retcode = LaunchInstallFromCD(PreRequisiteInfo);
               
            }

            return retcode;
        }

        [SecuritySafeCritical]
        private string ReturnSubstitutedString(string inString)
        {
            // Resolves placeholders in the string against the install properties held in
            // ParamList.
            PropertyTemplating propResolver = new PropertyTemplating(ParamList,
                                                                        PropertyTemplating.PropertyType.InstallProperties);
            string outString = propResolver.ResolveString(inString, null);
            Trace.WriteLine("Prereq form resolved " + inString + " as " + outString, TraceEventType.Information.ToString());
            return outString;
        }

        /// <summary>
        /// Construct Browse For Media argument for the main product setup.exe
        /// </summary>
        /// <returns>BrowseForMediaArgs variable has all the required information.</returns>
        private BrowseForMediaArgs ConstructMainSIBrowseMediaArgs()
        {
            // Describes the main product's setup.exe for the browse dialog. Min and max version
            // are both set to the current display version. All keys read with ToString must be
            // present, except the volume label, which is optional.
            BrowseForMediaArgs bmArgs = new BrowseForMediaArgs(lss);
            bmArgs.XmlFile = ParamList[StateConstants.XMLFILE].ToString();
            bmArgs.ProductName = ParamList[StateConstants.MAINPRODUCTNAME].ToString();
            bmArgs.MainProductName = ParamList[StateConstants.MAINPRODUCTNAME].ToString();
            if (ParamList[StateConstants.COREPRODUCTVOLUMELABEL] != null)
            {
                bmArgs.CdVolumeLabel = ParamList[StateConstants.COREPRODUCTVOLUMELABEL].ToString();
            }
            bmArgs.ProductCode = ParamList[StateConstants.MAINPRODUCTGUID].ToString();
            bmArgs.MinVersion = ParamList[StateConstants.DISPLAYVERSION].ToString();
            bmArgs.MaxVersion = ParamList[StateConstants.DISPLAYVERSION].ToString();
            bmArgs.SearchFileName = "setup.exe";
            bmArgs.DestinationFolder = Path.GetDirectoryName(ParamList[StateConstants.XMLFILE].ToString());
            bmArgs.StateInfo = ParamList;
            return bmArgs;
        }

        //Continue with the install
        [SecurityCritical]
        private void startInstalls()
        {
            // Installs every unmet prerequisite in list order, refreshing each row's status around
            // its launch. It then handles reboots, prunes preqsNotMet and re-derives the button
            // states.
            this.Cursor = Cursors.WaitCursor;

            // Exit code 3010 together with REBOOTSTATUS 1 only sets this flag, so several such
            // installs lead to a single reboot prompt after the loop.
            bool doReboot = false;   // Resdist installs combined - kicks off one reboot

            int retcode = -1;
            
            List<CheckPrereqIniFile.PREREQINFO> newUpdateList = new List<CheckPrereqIniFile.PREREQINFO>();

            foreach (CheckPrereqIniFile.PREREQINFO preq in preqsNotMet)
            {
                bool inProgress = false;
                bool _isInstalled = false;
                Application.DoEvents();
                
                // RUNPROGRAM entries get no status updates and no launch.
                if (preq.PreReqType.CompareTo("RUNPROGRAM") == 0)
                {
                    inProgress = true;                     
                }
                
                if (!inProgress)
                {
                    // The row shows "Installing..." before launch. The status check runs first and
                    // is not added to newUpdateList.
                    UpdatePreqStatus(preq.ReferencedIniFiles, preq.Section, true, ref newUpdateList, _isInstalled, preq.mRelPath);
                }

                if (!inProgress)
                {
                    retcode = LaunchPreRequisites(preq);
                }
                
                // The code treats exit code 3010 as installed but needing a reboot. REBOOTSTATUS 0
                // prompts at once and shuts down on OK, 1 defers to the combined prompt, 2 records
                // REBOOTREQUIRED as "true", and other values do nothing.
                if (retcode == 3010) 
                {
                    string MessageUpdated;
                    MessageUpdated = preq.Name + " installed, but requires reboot";
                    Trace.WriteLine(MessageUpdated, TraceEventType.Information.ToString());
                    // _isInstalled makes the following status update show the row as met even if
                    // the re-check does not yet see it.
                    _isInstalled = true;
                    //switch on rebootprompt
                    switch(preq.REBOOTSTATUS)
                    {
                        case 0:
                            RebootForm rebootform = new RebootForm(ParamList);
                            try
                            {
                                DialogResult res = rebootform.ShowDialog();
                                if (res == DialogResult.OK)
                                {
                                    CommonUtil.ShutDown(ParamList[StateConstants.MAINPRODUCTNAME] as string, true);
                                }
                            }
                            finally
                            {
                                if (rebootform != null)
                                {
                                    rebootform.Dispose();
                                }
                            }
                            break;
                        case 1:
                            doReboot = true;
                            break;
                        case 2:
                            ParamList[StateConstants.REBOOTREQUIRED] = "true";
                            break;
                        default:
                            break;
                    }
                    
                }
                else
                {
                    string MessageUpdated;
                    MessageUpdated = preq.Name + " installation is complete. Installation has returned code - " + retcode.ToString(); 
                    Trace.WriteLine(MessageUpdated, TraceEventType.Information.ToString());
                }
                if (!inProgress)
                {
                    // Re-checks the section after the install. The fresh PREREQINFO goes into
                    // sect_prereq and newUpdateList, and the row text and colour are updated.
                    UpdatePreqStatus(preq.ReferencedIniFiles, preq.Section, false, ref newUpdateList, _isInstalled, preq.mRelPath);
                }
                
                // A -2 from the cancel prompt ends the loop, so later prerequisites are not
                // attempted.
                if (retcode == (int)InstallationStatus.InstallationCannotProceed)
                {
                    Trace.WriteLine("User selected to cancel the installation. Installation cannot proceed.", TraceEventType.Error.ToString());
                    break;
                }
            }

            this.Cursor = Cursors.Arrow;

            if (doReboot) // Combine multiple reboot requests into one for us.
            {
                RebootForm rebootform = new RebootForm(ParamList);
                try
                {
                    DialogResult res = rebootform.ShowDialog();
                    if (res == DialogResult.OK)
                    {
                        CommonUtil.ShutDown(ParamList[StateConstants.MAINPRODUCTNAME] as string, true);
                    }
                }
                finally
                {
                    if (rebootform != null)
                    {
                        rebootform.Dispose();
                    }
                }

            }
            //handle successful installs, remove them form preqsnotmet and update the list
            foreach (CheckPrereqIniFile.PREREQINFO preq in newUpdateList)
            {
                //delete
                foreach (CheckPrereqIniFile.PREREQINFO preq2 in preqsNotMet)
                {
                    // Removes the first unmet entry whose name matches a re-checked prerequisite
                    // that PrereqMet now accepts. The break matters because the list cannot change
                    // while it is being enumerated.
                    if (PrereqMet(preq) && preq.Name.CompareTo(preq2.Name) == 0)
                    {
                        preqsNotMet.Remove(preq2);
                        break;
                    }
                }
                // Entries still unmet with ExceedRequirement 1 are replaced by their re-checked
                // data, so the Next test sees the current MinRequired.
                UpdateNotMetPrerequisiteInfo(preq);
                
                
            }

            newUpdateList.Clear();
            
            // Install follows whether anything is left, but EnableDisableNextButton right after
            // can disable it again.
            if (preqsNotMet.Count > 0)
            {
                PrerequisiteFormInstallPrerequisites.Enabled = true;
            }
            else
            {
                PrerequisiteFormInstallPrerequisites.Enabled = false;
            }
            Trace.WriteLine("Calling EnableDisable Next Button after processing all the prerequisites.", TraceEventType.Information.ToString());
            EnableDisableNextButton(preqsNotMet);
            // Re-enables the buttons and sets bThreadCompleted, which lets the form close again.
            ShowButtons(true);
        }


        ///Updating the datastructure that keeps track of the not met prerequsites
        private void UpdateNotMetPrerequisiteInfo(CheckPrereqIniFile.PREREQINFO Updatedpreq)
        {
            // Every entry with the same name is replaced, but only when the new data has
            // ExceedRequirement 1.
            for (int i = 0; i < preqsNotMet.Count; ++i)
            {
                if ((Updatedpreq.Name.CompareTo(preqsNotMet[i].Name) == 0) &&(Updatedpreq.ExceedRequirement == 1))
                {
                    preqsNotMet[i]= Updatedpreq;
                }
            }  
        }

        ///Checks that the prereq meets the requirements in the ini file
        private bool PrereqMet(CheckPrereqIniFile.PREREQINFO p)
        {
            // Type 0 is met when MetLastRequirement is above 0, and Type 1 when it is 0 or below.
            // Example: Type 1 with MetLastRequirement 0 is met. Any other Type is never met.
            if ((p.MetLastRequirement > 0 && p.Type == 0) || (p.MetLastRequirement <= 0 && p.Type == 1))
            {
                return true;
            }
            return false;
        }

        private void SetIniFilePath(string iniFilePath)
        {
            // With an empty feature path the checker falls back to prerequisites.ini in
            // INSTALLINFODIR. A non-empty path leaves the checker as it is.
            if (String.IsNullOrEmpty(iniFilePath))
            {
                string prereqpath = ParamList[StateConstants.INSTALLINFODIR] as string;
                prereqpath = Path.Combine(prereqpath,"prerequisites.ini");
                m_checkPreqs.SetGuidFolder(prereqpath); 
               
            }
        }

        //checks the status of the prerequisite and calls SetPrerquisteStatus to update the ui, param bInstalling is false during the initial check
        //bInstalling is true only when the second instance of the method is being executed to update the list and can be called from PerformInstallOnSimpleModel>InstallPrerequisites() in SetupIDE.cs
        //so it switches the parameter gets passed accordingly
        [SecurityCritical]
        private void UpdatePreqStatus(string iniFilePath, string section, Boolean bInstalling, ref List<CheckPrereqIniFile.PREREQINFO> newUpdateList, bool bInstalled, string RelativePath)
        {
            // Re-checks one section into a new PREREQINFO. A result of -1 leaves everything
            // unchanged, including the row.
            CheckPrereqIniFile.PREREQINFO prereqinfo = new CheckPrereqIniFile.PREREQINFO();
            SetIniFilePath(iniFilePath);
            if (m_checkPreqs.CheckSection(iniFilePath, section, RelativePath,ref prereqinfo)!=-1)
            {
                sect_prereq[prereqinfo.Section] = prereqinfo;
                string statusToUpdate = "";
                // bInstalling writes the literal "Installing..." and does not add to
                // newUpdateList. Only the post-install call adds an entry.
                if (bInstalling)
                {
                    statusToUpdate = "Installing...";
                }
                else
                {
                    //following code added to update the prereq list.
                    //means either the prereq is choosen to be installed(bInstall) or user attempted to install and was returned success 
                    if ((PrereqMet(prereqinfo)) || (bInstalled == true))
                    {
                        statusToUpdate = lss.GetLocalizedTextFor("IsMet");
                    }
                    else if (prereqinfo.ExceedRequirement == 1)
                    {
                        if ((prereqinfo.MinRequired == 2) || (prereqinfo.MinRequired == 0))
                        {
                            statusToUpdate = lss.GetLocalizedTextFor("IsExceeded");
                        }
                        else
                        {
                            statusToUpdate = lss.GetLocalizedTextFor("IsNotMet");
                        }
                    }
                    else if ((bInstalling == false) && (PrereqMet(prereqinfo) == false))
                    {
                        statusToUpdate = lss.GetLocalizedTextFor("IsNotMet");
                    }
                    newUpdateList.Add(prereqinfo);
                }

                // Silent installs skip list updates, but sect_prereq and newUpdateList are still
                // updated.
                bool bSilentInstall = (bool)ParamList[StateConstants.SILENTINSTALL];
                if (!bSilentInstall)
                {
                    SetPrerequisteStatus(prereqinfo, statusToUpdate);
                }
            }//end of  if (m_checkPreqs.CheckSection(section) != -1)
        }

        //Pass prereq and string to update so we can update the listview
        private void SetPrerequisteStatus(CheckPrereqIniFile.PREREQINFO preq, string statusToUpdate)
        {
            // Updates every row whose name equals the prerequisite name. Subitem 2 is the status
            // column. Not met turns red, and exceeded or met clears the colour, while
            // "Installing..." keeps whatever colour the cell had.
            int currentIndex = -1;
            foreach (ListViewItem row in PrerequisiteList.Items) //loop through list of prerequisites in the listview
            {
                if (row.Text.CompareTo(preq.Name) == 0) //if we've found a match
                {
                    currentIndex = row.Index; //save the index
                    PrerequisiteList.Items[currentIndex].SubItems[2].Text = statusToUpdate; //update the item in the list
                    row.UseItemStyleForSubItems = false; //We have to do this as we want to set the color of just one subitem
                    if (statusToUpdate == lss.GetLocalizedTextFor("IsNotMet"))
                    {
                        PrerequisiteList.Items[currentIndex].SubItems[2].BackColor = Color.Red; //Make that item red
                    }
                    else if (statusToUpdate == lss.GetLocalizedTextFor("IsExceeded"))
                    {
                        PrerequisiteList.Items[currentIndex].SubItems[2].BackColor = Color.Empty;
                    }
                    else if (statusToUpdate == lss.GetLocalizedTextFor("IsMet"))
                    {
                        PrerequisiteList.Items[currentIndex].SubItems[2].BackColor = Color.Empty;
                    }
                    // Refresh repaints the list at once, since the installs keep the UI thread's
                    // message loop from doing so promptly.
                    PrerequisiteList.Refresh();
                }//End of if (row.Text.CompareTo(preq.Name) == 0)
            }//End of  foreach (ListViewItem row in PrerequisiteList.Items)
        }
        //Install button clicked, disable this and call method to update and call install
        [SecuritySafeCritical]
        private void PrerequisiteFormInstallPrerequisites_Click(object sender, System.EventArgs e)
        {
            // Disables the buttons before starting so the user cannot go back, cancel or toggle
            // the list mid-install.
            ShowButtons(false);
            PrerequisiteFormInstallPrerequisites.Enabled = false;
            // Under a debugger the installs run on the UI thread. Otherwise they run on a new STA
            // thread so dialogs shown from startInstalls, such as browse and reboot forms, get a
            // single-threaded apartment.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                startInstalls();
            }
            else
            {
                ThreadStart ts = new ThreadStart(startInstalls);
                Thread t = new Thread(ts);
                t.SetApartmentState(ApartmentState.STA);
                t.Start();

                // In silent mode the click waits for the thread, so SilentCall's following Next
                // step sees the results of the installs.
                if ((bool)ParamList[StateConstants.SILENTINSTALL])
                {
                    t.Join();
                }
            }
        }

        #region methods for thread performance counter

        private void ShowButtons(bool bState)
        {
            // One switch for every control that must be locked during installs. It also sets
            // bThreadCompleted for FormClosing.
            PrerequisiteFormBack.Enabled = bState;
            PrerequisiteFormViewInstallGuide.Enabled = bState;
            PrerequisiteFormCancel.Enabled = bState;
            PrerequisiteList.Enabled = bState;
            Showall.Enabled = bState;
            bThreadCompleted = bState;
        }


        #endregion

        //When this checkbox is selected, display all prereqs even ones that are met
        private void ShowAll_CheckedChanged(object sender, System.EventArgs e)
        {
            // Unticking shows only unmet prerequisites. Both states rebuild preqsNotMet.
            if (Showall.CheckState == CheckState.Checked)
            {
                ShowPreRequisites(true);
            }
            else
            {
                ShowPreRequisites(false);
            }
        }

        //Go backwards on the installshield wizard
        private void PrerequisiteFormBack_Click(object sender, System.EventArgs e)
        {
            // Records the backward move in BACK for whoever reads ParamList, then closes the modal
            // form with OK.
            ParamList[StateConstants.BACK] = "true";
            this.DialogResult = DialogResult.OK;
        }

        //Validate prerequisite and check on the status displayed on the statusbar
        private void PrerequisiteFormNext_Click(object sender, System.EventArgs e)
        {
            // Sorts unmet prerequisites by MinRequired. A value of 1 goes to the required text, 2
            // with an exceeded requirement to the exceeded text, and 2 otherwise or 0 to the
            // recommended text. Other values join no group.
            if (preqsNotMet.Count > 0)
            {
                string strRequiredTypeText = null;
                string strRecommendedTypeText = null;
                string strRequiredWithExceedTypeText = null;

                foreach (CheckPrereqIniFile.PREREQINFO preq in preqsNotMet)
                {
                    if (preq.MinRequired == 1)
                    {
                        strRequiredTypeText += preq.Name;
                        strRequiredTypeText += Environment.NewLine;
                    }
                    else if (preq.MinRequired == 2)
                    {
                        if (preq.ExceedRequirement == 1)
                        {
                            strRequiredWithExceedTypeText += preq.Name;
                            strRequiredWithExceedTypeText += Environment.NewLine;
                        }
                        else
                        {
                            strRecommendedTypeText += preq.Name;
                            strRecommendedTypeText += Environment.NewLine;
                        }
                    }
                    else if (preq.MinRequired == 0)
                    {
                        strRecommendedTypeText += preq.Name;
                        strRecommendedTypeText += Environment.NewLine;
                    }
                }

                // Any required entry blocks the step. The error box lists them when not silent,
                // and DialogResult None keeps the form open.
                if (strRequiredTypeText != null)//if we have required type MinReq values, we cant proceed, query the message
                {
                    Trace.WriteLine("Following Prerequisites are not met. Installation cannot proceed further. Install the prerequisites and start the installation again.", TraceEventType.Error.ToString());
                    Trace.WriteLine(strRequiredTypeText, TraceEventType.Error.ToString());

                    if (!(bool)ParamList[StateConstants.SILENTINSTALL])
                    {
                        MessageBox.Show(lss.GetLocalizedTextFor("FollPrereqInst") + Environment.NewLine + Environment.NewLine + strRequiredTypeText,
                            TitleText, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    DialogResult = DialogResult.None; //ensures their still stuck on the page and cannot move past it
                }
                else if (strRecommendedTypeText != null || strRequiredWithExceedTypeText != null) //if we have any min reqs for recommended and required if they have exceeded the recommend version, prompt
                {
                    // Silent runs accept recommended or exceeded gaps without asking.
                    if ((bool)ParamList[StateConstants.SILENTINSTALL])
                    {
                        DialogResult = DialogResult.OK;
                        return;
                    }
                    else
                    {
                        string message = string.Empty;

                        if (strRecommendedTypeText != null)
                        {
                            message = lss.GetLocalizedTextFor("FollPrereqForFeatures") + Environment.NewLine + Environment.NewLine + strRecommendedTypeText;
                            message = message + Environment.NewLine + Environment.NewLine;
                        }

                        if (strRequiredWithExceedTypeText != null)
                        {
                            message += lss.GetLocalizedTextFor("FollPrereqFeaturesExceed") + Environment.NewLine + Environment.NewLine + strRequiredWithExceedTypeText;
                            message = message + Environment.NewLine + Environment.NewLine;
                        }

                        message += lss.GetLocalizedTextFor("ClickOK");

                        // OK proceeds and Cancel keeps the form open. The message joins whichever
                        // of the two lists is non-empty, followed by the ClickOK text.
                        DialogResult msgBoxResult = MessageBox.Show(message, TitleText, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation); //ask to continue anway

                        if (msgBoxResult == DialogResult.OK)
                        {
                            this.DialogResult = DialogResult.OK;
                        }
                        else if (msgBoxResult == DialogResult.Cancel)
                        {
                            this.DialogResult = DialogResult.None; //once again, ensures their still stuck on the page and cannot move past it
                        }
                    }
                }
            }
            else
            {
                // With nothing unmet the step is done.
                this.DialogResult = DialogResult.OK;
            }
        }
       
        // Allows the user to navigate to the cancel form
        private void PrerequisiteFormCancel_Click(object sender, System.EventArgs e)
        {
            // TopMost is cleared so the cancel form can come to the front. Only a Cancel answer
            // from it closes this form with Cancel, and any other answer keeps the form open.
            this.TopMost = false;
            Form cancelForm = (Form)ParamList[StateConstants.CANCELFORM];
            DialogResult res = cancelForm.ShowDialog();
            this.DialogResult = DialogResult.None;
            if (res == DialogResult.Cancel)
            {
                this.DialogResult = res;
            }
        }

        private void PrerequisiteList_DoubleClick(object sender, System.EventArgs e)
        {
            // Double-clicking a row opens its details.
            showPrerequisiteDetails();
        }

        /// <summary>
        /// Show the prerequisite details
        /// </summary>
        private void showPrerequisiteDetails()
        {
            // Uses the first selected row's name and its status column. An exceeded status gets
            // the exceeded warning text appended.
            if (PrerequisiteList.SelectedIndices.Count > 0)
            {
                string selectedPrereqName = null;
                string selectedPrereqStatus = null;
                selectedPrereqName = PrerequisiteList.Items[PrerequisiteList.SelectedIndices[0]].Text;
                selectedPrereqStatus = PrerequisiteList.Items[PrerequisiteList.SelectedIndices[0]].SubItems[2].Text;
                if (selectedPrereqStatus == lss.GetLocalizedTextFor("IsExceeded"))
                {
                    selectedPrereqStatus += lss.GetLocalizedTextFor("Exceededwarning");
                }
                // Only sections that also have a feature mapping are searched. A message box is
                // shown for each such section whose prerequisite name matches the row.
                foreach (object sectn in sect_prereq.Keys)
                {
                    // Get the appropriate prereq to display
                    string strprereq = sectn.ToString();
                    foreach (object preqsectn in preqSect_Feature.Keys)
                    {
                        string prereqSectionName = preqsectn.ToString();
                        if (strprereq.CompareTo(prereqSectionName) == 0)
                        {
                            CheckPrereqIniFile.PREREQINFO preq = (CheckPrereqIniFile.PREREQINFO)sect_prereq[strprereq];

                            if (selectedPrereqName.CompareTo(preq.Name) == 0)
                            {
                                string strPrereqName = lss.GetLocalizedTextFor("PrereqName");
                                string strPrereqStatus = lss.GetLocalizedTextFor("PrereqStatus");
                                string strPrereqComment = lss.GetLocalizedTextFor("PrereqComment");
                                string strPrereqDetail = lss.GetLocalizedTextFor("PrereqDetail");
                                string strPrereqAddl = lss.GetLocalizedTextFor("PrereqAddl");

                                // The box shows name, status, comment, extra information and the
                                // info link, each with its localized label.
                                System.Windows.Forms.MessageBox.Show(
                                    strPrereqName + " " + preq.Name + Environment.NewLine + Environment.NewLine +
                                    strPrereqStatus + " " + selectedPrereqStatus + Environment.NewLine + Environment.NewLine +
                                    strPrereqComment + " " + preq.Comment + Environment.NewLine + Environment.NewLine + Environment.NewLine +
                                    strPrereqDetail + " " + preq.XtraInfo + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine +
                                    strPrereqAddl + " " + preq.InfoURL + Environment.NewLine + Environment.NewLine,
                                    TitleText);
                            }
                        }
                    }
                }
            }
        }

        private void PrerequisiteForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The first close after Alt+F4 is cancelled when the user started it, and the flag is
            // reset either way. Other closes are cancelled only while installs are running.
            if (bFormClosing) // reset
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                }

                bFormClosing = false;
            }
            else
            {
                if (!bThreadCompleted) //user clicks the 'x' on form while updatelistview thread hasn't completed
                {
                    e.Cancel = true;
                    // to proceed this form has to be unblocked, the updatelistview thread is still running
                }
                else
                {
                    e.Cancel = false; //escape this form "gracefully"
                }
            }
        }

        /// <summary>
        /// Runs the step without user input. Unmet rows and preqsNotMet are built first, then every
        /// unmet prerequisite is installed, then the Next logic decides the result. In silent mode
        /// the install click joins its thread, so Next sees the post-install list.
        /// </summary>
        public DialogResult SilentCall()
        {
            ShowPreRequisites(false);//show all prereqs
            PrerequisiteFormInstallPrerequisites_Click(null, null); //install all prereqs
            PrerequisiteFormNext_Click(null, null);//check prereqs were installed, move onto next form
            return this.DialogResult;
        }

        private void PrerequisiteForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so the form sees Alt+F4 before any control does.
            if(e.Alt && e.KeyCode == Keys.F4)
            {
                bFormClosing = true; // enable the public method executed in OnFormClosing to intercept the close event
                                     // found in: setupide.cs
            }
        }

        private void PrerequisiteFormViewInstallGuide_Click(object sender, EventArgs e)
        {
            TopMost = false;   // Need to do this so other form below will activate correctly
            // The guide is looked up from the product XML file's folder, using the options and the
            // shared state.
            HelpFileNode.DisplayInstallGuide(Path.GetDirectoryName(props[StateConstants.XMLFILE] as string), MyOpts, props);
        }
    }
}
