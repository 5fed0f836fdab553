/*
 * Wizard page that lists the prerequisite packages needed by the features checked for install,
 * shows whether each one is already present, and lets the user install the missing ones from their
 * media. The constructor collects prerequisite names from the shared state table into
 * preInstallFeature. Load either skips the page when that list is empty or fills the list view
 * through ShowPreInstallFeatures, which queries installer state and rebuilds
 * strMinRequiredPreInst. Install Components runs startInstalls, which maps features to custom
 * directories, groups prerequisites by DVD, writes a response file for each DVD and launches that
 * media's setup in min-GUI mode, refreshing the list after each run. Next stays disabled, and
 * refuses to advance, while any prerequisite is unmet.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using WW.MSI;
using System.Security;
using System.Security.Permissions;

namespace IxtaVan
{
    public class PreInstallFeatureForm : Form
    {
        #region Variable and Data Members

        /// <summary>
        /// Shared wizard state table; ParamList refers to the same object once the constructor has
        /// passed the uninstall/repair check.
        /// </summary>
        private Hashtable props;
        /// <summary>
        /// Maps each prerequisite name to the comma-joined titles of the checked features that need
        /// it; its keys decide both what the list view shows and which nodes get installed.
        /// </summary>
        SortedList<string, string> preInstallFeature = new SortedList<string, string>();
        /// <summary>
        /// Maps a feature entry to its install directory; it is built before installing and passed
        /// into every generated response file.
        /// </summary>
        public SortedList<string, string> featureAndCustomDir = new SortedList<string, string>();
        /// <summary>
        /// Maps a product id to the first custom directory recorded for it, so later features of
        /// the same product reuse that directory.
        /// </summary>
        Dictionary<string, string> m_ProdidAndCustomPath = new Dictionary<string, string>();
        /// <summary>
        /// Maps a DVD name to the node that represents that media during one install run; it is
        /// emptied after each run.
        /// </summary>
        SortedList<string, PreInstallFeatureNode> DVDPreInstFeats = new SortedList<string, PreInstallFeatureNode>();
        CInstallOptions MyOpts;
        /// <summary>
        /// Set by Alt+F4 so that the next user-initiated close is cancelled once.
        /// </summary>
        bool bFormClosing;
        Hashtable ParamList;
        LocalizedStrings lss;
        /// <summary>
        /// Newline-separated names of prerequisites not yet installed, or null when every listed
        /// one is met; it gates the Next button.
        /// </summary>
        string strMinRequiredPreInst;
        /// <summary>
        /// False while installs are running; the closing handler refuses to close the form in that
        /// state.
        /// </summary>
        bool bThreadCompleted = true;
        /// <summary>
        /// Localized title, kept for the message box shown when Next is refused.
        /// </summary>
        string TitleText;

        #endregion //Variable and Data Members

        #region Initialisation

        public PreInstallFeatureForm(Hashtable _props)
        {
            try
            {
                this.props = _props;
                this.MyOpts = props[StateConstants.OPTIONS] as CInstallOptions;
                // Uninstall and repair skip this page: the flag is set and the constructor returns
                // before any control is created.
                if (Helper.DoingUnInstall(this.props) || Helper.DoingRepair(this.props))
                {
                    this.props[StateConstants.SKIPTHISFORM] = 1;
                    return;
                }
                InitializeComponent();
                this.ParamList = props;
                FeatureCollection allnodes = ParamList[StateConstants.LISTFEATURENODES] as FeatureCollection;
                foreach (FeatureNode fn in allnodes)
                {
                    // Only features checked for install that carry a prerequisite string add names
                    // to the list.
                    if ((fn.SelectedState == FeatureNode.SelectedStates.CheckedForInstall) && (fn.preinstallfeatures != null))
                    {
                        // add preinstallfeature to preInstallFeature list
                        this.addToPreInstallFeatueList(fn.preinstallfeatures, fn);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are only traced; if the list stays empty, Load treats the page as
                // having nothing to show.
                System.Diagnostics.Trace.WriteLine("Exception caught in PreInstallFeatureForm constructor" + e.Message + e.StackTrace, TraceEventType.Warning.ToString());
            }
        }
        /// <summary>
        /// This method is used in creation of selected features along with
        /// the directory mentioned, whenever user has custom install dir.
        /// for dependent packages installation.
        /// </summary>
        private void GetFeatureAndCustomInstallDir(string preInstallFeatures, FeatureNode fn)
        {
            List<PreInstallFeatureNode> listPreInstFeatures = null;
            if (preInstallFeatures != null)
            {
                // preInstallFeatures is a comma-separated list of prerequisite names, and each one
                // is matched by exact name against the nodes in LISTPREINSTALLFEATURES.
                string[] listInstFeatures = preInstallFeatures.Split(new char[] { ',' });
                foreach (string preinstFeat in listInstFeatures)
                {
                    if (ParamList.ContainsKey(StateConstants.LISTPREINSTALLFEATURES))
                    {
                        listPreInstFeatures = ParamList[StateConstants.LISTPREINSTALLFEATURES] as List<PreInstallFeatureNode>;
                        if (listPreInstFeatures != null)
                        {
                            foreach (PreInstallFeatureNode preinstFeatNode in listPreInstFeatures)
                            {
                                if (preinstFeat == preinstFeatNode.name)
                                {
                                    string featureList = preinstFeatNode.GetFeatureList();
                                    string featureGuid = preinstFeatNode.productId;
                                    if (featureList != null)
                                    {
                                        // The feature list of every matching node is mapped to
                                        // this feature's custom directory, keyed by the node's
                                        // product id.
                                        GetFeaturesAlongWithCustomInstallDirectory(featureList, fn.CustomLocalDirectory, featureGuid);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Assigns custom install directory for dependent features
        /// </summary>
        private void GetFeaturesAlongWithCustomInstallDirectory(string featureList, string customLocalDirectory, string featureGuid)
        {
            // Example: with featureList "P.A,P.B" and product id G seen for the first time, G is
            // stored with directory D, then "P.A" and "P.B" both map to D; a later call for G with
            // directory E still maps new entries to D, and entries already present keep their
            // first directory.
            string[] features = featureList.Split(new char[] { ',' });
            string parentInstallDir = string.Empty;
            foreach (string feature in features)
            {
                string[] feat = feature.Split(new char[] { '.' });
                // The inner loop repeats once per dot-separated part, but after the first pass the
                // ContainsKey check makes it a no-op, so each entry is added once.
                foreach (string f in feat)
                {
                    if (!featureAndCustomDir.ContainsKey(feature))
                    {
                        if (!m_ProdidAndCustomPath.ContainsKey(featureGuid))
                        {
                            m_ProdidAndCustomPath.Add(featureGuid, customLocalDirectory);
                        }
                        else
                        {
                            parentInstallDir = m_ProdidAndCustomPath[featureGuid];
                            featureAndCustomDir.Add(feature, parentInstallDir);
                        }
                        if (!featureAndCustomDir.ContainsKey(feature))
                        {
                            featureAndCustomDir.Add(feature, customLocalDirectory);
                        }
                    }
                }
            }
        }
        private void PreinstFeatureForm_load(object sender, System.EventArgs e)
        {
            // With nothing to show, the page is skipped: when BACK is unset it acts like Back, and
            // when BACK is "false" it advances with OK; any other BACK value leaves the form open
            // with an empty list.
            if (!(preInstallFeature.Count > 0))
            {
                if (ParamList[StateConstants.BACK] == null)
                {
                    PreInstallFeatureFormBack_Click(this, null);
                }
                else if (ParamList[StateConstants.BACK] != null && ParamList[StateConstants.BACK].ToString().CompareTo("false") == 0)
                {
                    this.DialogResult = DialogResult.OK;
                }
                return;
            }
            // lss must be set before ShowPreInstallFeatures, which reads the localized status text
            // from it.
            lss = ParamList[StateConstants.LOCALIZECLASS] as LocalizedStrings;
            ShowPreInstallFeatures(preInstallFeature, Showall.Checked);
            /* Assign logo Picture */
            try
            {
                // Only a missing branding bitmap is caught, traced and ignored; other load errors
                // propagate.
                Image resizedImage = CommonUtil.LoadImageFromPath(@"External\Branding\518x58 Galleto Strip.bmp");
                WWStripPic.Image = resizedImage;
                WWStripPic.InitialImage = resizedImage;
                WWStripPic.ErrorImage = resizedImage;
            }
            catch (FileNotFoundException e1)
            {
                System.Diagnostics.Trace.WriteLine("PreInstallFeatureForm: Branding file " + e1.Message + " not found", TraceEventType.Warning.ToString());
            }
            // The title is cached in TitleText for the message box shown by Next.
            TitleText = this.Text = lss.LocalizedFormTitle;
            // This must run after the list is filled, because strMinRequiredPreInst is only
            // computed there.
            EnableDisableNextButton();

            PreInstallFeatureFormsViewInstallGuide.Visible = MyOpts.Contains(CInstallOptions.Options.InstallGuideButton);
        }

        /// <summary>
        /// Next is enabled only when the last ShowPreInstallFeatures pass found no unmet
        /// prerequisite.
        /// </summary>
        private void EnableDisableNextButton()
        {
            PreInstallFeatureFormNext.Enabled = null != strMinRequiredPreInst ? false : true;
        }

        /// <summary>
        /// Display all the features that are available as prerequisites.
        /// This also checks for the final status of the feature and prints msg of corresponding status
        /// </summary>
        [SecuritySafeCritical]
        private void ShowPreInstallFeatures(SortedList<string, string> preInstallFeats, bool showAll)
        {
            MsiCollection msiFeatList = new MsiCollection();
            // The list, the unmet names and the Install Components button are reset on every call,
            // so each refresh reflects the current installer state.
            PreInstFeatList.Items.Clear();
            strMinRequiredPreInst = null;
            PreInstallFeatureFormInstallComponents.Enabled = false;
            foreach (KeyValuePair<string, string> pfn in preInstallFeats)
            {
                if (!string.IsNullOrEmpty(pfn.Key))
                {
                    // The columns are the prerequisite name (subitem 0, set by the constructor),
                    // the titles of the requesting features, and the met/not-met text; the two
                    // Inserts place the last two at indexes 1 and 2.
                    ListViewItem lvif = new ListViewItem(pfn.Key, 0);
                    ListViewItem.ListViewSubItem lvisSub1 = new ListViewItem.ListViewSubItem(lvif, pfn.Value);
                    string mefeats = lss.GetLocalizedTextFor("IsNotMet");
                    string meispres = lss.GetLocalizedTextFor("IsMet");
                    ListViewItem.ListViewSubItem lvisSub2 = new ListViewItem.ListViewSubItem(lvif, mefeats);
                    // Met prerequisites are listed only when showAll is set, while unmet ones are
                    // always listed.
                    if (this.GetFeatureInstallStatus(pfn.Key))
                    {
                        lvisSub2.Text = meispres;
                        if (showAll == true)
                        {
                            // Show all packages irrespective of whether it is installed or not.
                            PreInstFeatList.Items.Add(lvif);
                            lvif.SubItems.Insert(1, lvisSub1);
                            lvif.SubItems.Insert(2, lvisSub2);
                        }
                    }
                    else
                    {
                        // Each name is appended once, one per line; for example, unmet A and C
                        // give "A", newline, "C", newline.
                        if (strMinRequiredPreInst == null || !strMinRequiredPreInst.Contains(pfn.Key))
                        {
                            strMinRequiredPreInst += pfn.Key;
                            strMinRequiredPreInst += Environment.NewLine;
                        }
                        // A single unmet prerequisite is enough to enable installing.
                        PreInstallFeatureFormInstallComponents.Enabled = true;
                        // Show only required packages, if the installer does not have it already.
                        PreInstFeatList.Items.Add(lvif);
                        lvif.SubItems.Insert(1, lvisSub1);
                        lvif.SubItems.Insert(2, lvisSub2);
                    }
                }
            }
        }

        private void addToPreInstallFeatueList(string preInstallFeatures, FeatureNode fn)
        {
            if (preInstallFeatures != null)
            {
                // Example: features titled Alpha and Beta that both list "X" leave X mapped to
                // "Alpha,Beta"; names are used exactly as split, spaces included.
                string[] listInstFeatures = preInstallFeatures.Split(new char[] { ',' });
                foreach (string preinstFeat in listInstFeatures)
                {
                    if (!preInstallFeature.ContainsKey(preinstFeat))
                    {
                        preInstallFeature.Add(preinstFeat, fn.FeatureTitle);
                    }
                    else
                    {
                        string temp = preInstallFeature[preinstFeat];
                        temp = temp + "," + fn.FeatureTitle;
                        preInstallFeature[preinstFeat] = temp;
                    }
                }
            }
        }

        /// <summary>
        /// Controls are disabled first, so bThreadCompleted is false and closing is refused. Under
        /// a debugger or for a silent install the installs run inline, so a silent caller waits
        /// for them to finish. Otherwise they run on an STA thread, because the
        /// media browse dialog is Windows Forms UI.
        /// </summary>
        private void PreInstallFeatureFormInstallComponents_Click(object sender, EventArgs e)
        {
            ShowButtons(false);
            PreInstallFeatureFormInstallComponents.Enabled = false;
            // SILENTINSTALL must be stored as a boxed bool, because the cast is unchecked.
            if (Debugger.IsAttached || (bool)ParamList[StateConstants.SILENTINSTALL])
            {
                this.startInstalls();
            }
            else
            {
                ThreadStart mythreadstart = new ThreadStart(this.startInstalls);
                Thread mythread = new Thread(mythreadstart);
                mythread.SetApartmentState(ApartmentState.STA);
                mythread.Start();
            }
        }

        private void startInstalls()
        {
            this.Cursor = Cursors.WaitCursor;
            FeatureCollection allnodes = ParamList[StateConstants.LISTFEATURENODES] as FeatureCollection;
            // featureAndCustomDir is built before any response file is generated, because
            // GenerateResponseFile reads it.
            foreach (FeatureNode fn in allnodes)
            {
                if (fn.CustomLocalDirectory != null)
                {
                    // to be used for dependent package installation
                    this.GetFeatureAndCustomInstallDir(fn.preinstallfeatures, fn);
                }
            }
            this.StartPreInstFeatsInstallation();
            this.Cursor = Cursors.Arrow;
            // Re-enabling the buttons also sets bThreadCompleted, which allows the form to close
            // again.
            ShowButtons(true);
        }

        /// <summary>
        /// Back, Cancel and the show-all check box are toggled together with bThreadCompleted; Next
        /// and Install Components are set elsewhere.
        /// </summary>
        private void ShowButtons(bool bState)
        {
            PreInstallFeatureFormBack.Enabled = bState;
            PreInstallFeatureFormCancel.Enabled = bState;
            Showall.Enabled = bState;
            bThreadCompleted = bState;
        }

        private void PreInstallFeatureFormBack_Click(object sender, EventArgs e)
        {
            // Marks the wizard as moving back and closes with OK, so the caller tells the
            // direction apart by BACK.
            ParamList[StateConstants.BACK] = "true";
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Query the installer to check whether the feature exists already
        /// </summary>
        [SecurityCritical]
        private bool GetFeatureInstallStatus(string preInstFeat)
        {
            List<PreInstallFeatureNode> listPreInstFeatures;
            string[] InsFeatArray = null;
            PreInstallFeatureNode preinstnode = null;
            // Starts true, so a name with no matching node, or a node with no feature list, counts
            // as installed.
            bool bStatus = true;
            string id = null;
            if (ParamList.ContainsKey(StateConstants.LISTPREINSTALLFEATURES))
            {
                listPreInstFeatures = ParamList[StateConstants.LISTPREINSTALLFEATURES] as List<PreInstallFeatureNode>;
                foreach (PreInstallFeatureNode preinfeat in listPreInstFeatures)
                {
                    if (preinfeat.name == preInstFeat)
                    {
                        if (preinfeat.featList != null)
                        {
                            InsFeatArray = preinfeat.featList.Split(new char[] { ',' });
                        }
                        preinstnode = preinfeat;
                        id = preinfeat.productId;
                        break;
                    }
                }
            }
            if (InsFeatArray != null)
            {
                foreach (string instFeat in InsFeatArray)
                {
                    string tempStr = instFeat;
                    // Only the text after the first dot is queried; for example, "Main.Core" is
                    // queried as "Core" under the node's productId, while its status is recorded
                    // under the full "Main.Core".
                    if (tempStr.Contains("."))
                    {
                        int index = tempStr.IndexOf('.');
                        tempStr = tempStr.Substring(index + 1);
                    }
                    InstallState feat = Installer.QueryFeatureState(id, tempStr);
                    // Local and Default both count as installed; any other state marks that
                    // feature false and makes the whole prerequisite unmet, though the remaining
                    // features are still queried and recorded.
                    if (feat == WW.MSI.InstallState.Local || feat == WW.MSI.InstallState.Default)
                    {
                        if (bStatus == true)
                        {
                            bStatus = true;
                        }
                        preinstnode.setFeatureStatus(instFeat, true);
                    }
                    else
                    {
                        preinstnode.setFeatureStatus(instFeat, false);
                        bStatus = false;
                    }
                }
            }
            return bStatus;
        }

        private void StartPreInstFeatsInstallation()
        {
            List<PreInstallFeatureNode> listPreInstFeatures = null;
            if (ParamList.ContainsKey(StateConstants.LISTPREINSTALLFEATURES))
            {
                listPreInstFeatures = ParamList[StateConstants.LISTPREINSTALLFEATURES] as List<PreInstallFeatureNode>;
                foreach (PreInstallFeatureNode preinfeat in listPreInstFeatures)
                {
                    // Only prerequisites collected for the checked features are grouped; the first
                    // node seen for a DVD name represents it, and SetDVDFeatures receives every
                    // member's feature list, including its own.
                    if (preInstallFeature.ContainsKey(preinfeat.name))
                    {
                        if (!DVDPreInstFeats.ContainsKey(preinfeat.DVDname))
                        {
                            DVDPreInstFeats.Add(preinfeat.DVDname, preinfeat);
                        }
                        if (DVDPreInstFeats.ContainsKey(preinfeat.DVDname))
                        {
                            PreInstallFeatureNode tempPreInsFeatureNode = DVDPreInstFeats[preinfeat.DVDname];
                            if (tempPreInsFeatureNode != null)
                            {
                                if (preinfeat.GetFeatureList() != null)
                                {
                                    tempPreInsFeatureNode.SetDVDFeatures(preinfeat.GetFeatureList());
                                }
                            }
                        }
                    }
                }
            }
            // Each DVD is handled in sorted name order: its setup runs, then the list and the Next
            // button are refreshed so that newly installed items show as met.
            foreach (KeyValuePair<string, PreInstallFeatureNode> pair in DVDPreInstFeats)
            {
                PreInstallFeatureNode pfn = pair.Value;
                this.LocateInstallFiles(pfn);
                ShowPreInstallFeatures(preInstallFeature, Showall.Checked);
                EnableDisableNextButton();
                // Clearing DVDFeatures and the map lets a later click regroup from scratch.
                pfn.DVDFeatures = string.Empty;
            }
            DVDPreInstFeats.Clear();
        }

        /// <summary>
        /// Call setup.exe with features list to be installed from /0 for DVD location.
        /// </summary>
        [SecuritySafeCritical]
        private void LocateInstallFiles(PreInstallFeatureNode pfn)
        {
            int count = 0;
            string dvdRespFilePath = pfn.responseFilePath;
            bool bMultiCapable = false;
            // Multi-directory mode is on only when MULTIDIRFEATUREFORMCREATED reads "true" in any
            // letter case.
            if (null != props[StateConstants.MULTIDIRFEATUREFORMCREATED] && string.Compare(props[StateConstants.MULTIDIRFEATUREFORMCREATED].ToString(), "true", StringComparison.OrdinalIgnoreCase) == 0)
            {
                bMultiCapable = true;
            }
            SetupResponses setResponse = new SetupResponses(dvdRespFilePath);
            // The grouped DVD feature list is preferred; a node that never received SetDVDFeatures
            // falls back to its own list.
            if (string.IsNullOrEmpty(pfn.DVDFeatures))
            {
                count = setResponse.GenerateResponseFile(ParamList[StateConstants.INSTALLINFODIR] as string, pfn.GetFeatureList(), pfn, featureAndCustomDir, bMultiCapable);
            }
            else
            {
                count = setResponse.GenerateResponseFile(ParamList[StateConstants.INSTALLINFODIR] as string, pfn.DVDFeatures, pfn, featureAndCustomDir, bMultiCapable);
            }
            // A count of zero means no response file was written, so setup is not launched and
            // only an error is traced.
            if (count > 0)
            {
                LaunchMEminguiMode(pfn, setResponse.tempreponsefile);
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("Response file doesn't exists. Hence, MINGUI installation cannot proceed.", TraceEventType.Error.ToString());
            }
            // The temporary response file is removed whether or not setup ran.
            setResponse.RemoveTempResponseFile();
        }

        [SecuritySafeCritical]
        private void LaunchMEminguiMode(PreInstallFeatureNode pfn, string respFile)
        {
            string exe = string.Empty;
            string args = string.Empty;
            // The browse dialog looks for setup.exe on media that matches this node's product code
            // and exact version, with the folder of the main XML file as its destination.
            using (BrowseForMedia bfm = new BrowseForMedia(new BrowseForMediaArgs(lss)
            {
                XmlFile = "setup.xml",
                ProductName = pfn.DVDDescription,
                ProductCode = pfn.mainproductid,
                MinVersion = pfn.DVDVersion,
                MaxVersion = pfn.DVDVersion,
                MainProductName = ParamList[StateConstants.MAINPRODUCTNAME].ToString(),
                SearchFileName = "setup.exe",
                DestinationFolder = Path.GetDirectoryName(ParamList[StateConstants.XMLFILE].ToString()),
                StateInfo = ParamList,
                MinGuiMode = true
            }))
            {
                // Nothing is launched if the user cancels the browse dialog.
                if (bfm.ShowDialog(this) == DialogResult.OK)
                {
                    exe = bfm.RetPath;
                    args = "/mingui ";
                    if (exe[0] != 0)
                    {
                        // The response file path is quoted so that a path with spaces stays one
                        // argument.
                        args += "\"" + respFile + "\"";
                    }
                    System.Diagnostics.Trace.WriteLine("Launching min gui path " + exe + " Args " + args, TraceEventType.Information.ToString());
                    RunProgram rp = new RunProgram(exe, args, true);
                    rp.RunIt();
                    // The min-GUI entries in the shared table are reset after the run.
                    ParamList[StateConstants.MINGUI] = false;
                    ParamList[StateConstants.MINGUIINSTANCE] = null;
                }
            }
            EnableDisableNextButton();
        }


        private void PreInstallFeatureFormNext_Click(object sender, EventArgs e)
        {
            // Lists the unmet names in an error box and keeps the form open.
            if (null != strMinRequiredPreInst)
            {
                MessageBox.Show(lss.GetLocalizedTextFor("InstDepComps") + Environment.NewLine + Environment.NewLine + strMinRequiredPreInst, TitleText, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.DialogResult = DialogResult.None; // Don't progress on clicking Next.
            }
            else
            {
                this.DialogResult = DialogResult.OK; // Progress on clicking Next only if it is enabled.
            }
        }

        private void PreinstallfeatureForm_Closing(object sender, FormClosingEventArgs e)
        {
            // After Alt+F4, a user-initiated close is cancelled, and the flag is cleared either
            // way so the next close is judged normally.
            if (this.bFormClosing == true)
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                }
                this.bFormClosing = false;
            }
            else
            {
                if (this.bThreadCompleted == false)
                {
                    // There is a thread running
                    e.Cancel = true;
                    return;
                }
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Triggers the method when check box 'Show items already installed'is clicked.
        /// </summary>
        private void ShowallFeatures_Check(object sender, EventArgs e)
        {
            ShowPreInstallFeatures(preInstallFeature, Showall.Checked);
        }

        private void PreInstallFeatureFormCancel_Click(object sender, EventArgs e)
        {
            // TopMost is cleared before the CANCELFORM form is shown modally over this one.
            this.TopMost = false;
            DialogResult dr; //DialogResult Variable
            Form childForm = (Form)ParamList[StateConstants.CANCELFORM];
            dr = childForm.ShowDialog();
            // The Cancel button's designer DialogResult would close the form; resetting it to None
            // keeps the form open unless the confirmation returns Cancel.
            this.DialogResult = DialogResult.None;
            if (dr == DialogResult.Cancel)
            {
                this.DialogResult = dr;
            }
        }

        /// <summary>
        /// KeyPreview is on, so Alt+F4 reaches this handler before any control and flags the next
        /// close for cancellation.
        /// </summary>
        private void PreInstallFeatureForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Alt && (e.KeyCode == Keys.F4))
            {
                bFormClosing = true;
            }
        }

        private void PreInstallFeatureFormsViewInstallGuide_Click(object sender, EventArgs e)
        {
            TopMost = false;
            // Opens the install guide from the directory that holds the main XML file.
            HelpFileNode.DisplayInstallGuide(Path.GetDirectoryName(props[StateConstants.XMLFILE] as string), MyOpts, props);
        }

        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreInstallFeatureForm));
            this.PreInstFeatList = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.PreInstallFeatureFormHeader = new System.Windows.Forms.TextBox();
            this.WWStripPic = new System.Windows.Forms.PictureBox();
            this.PreInstallFeatureFormCancel = new System.Windows.Forms.Button();
            this.PreInstallFeatureFormInstallComponents = new System.Windows.Forms.Button();
            this.Showall = new System.Windows.Forms.CheckBox();
            this.PreInstallFeatureFormBack = new System.Windows.Forms.Button();
            this.PreInstallFeatureFormNext = new System.Windows.Forms.Button();
            this.PreInstallFeatureFormsViewInstallGuide = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPic)).BeginInit();
            this.SuspendLayout();
            // 
            // PreInstFeatList
            // 
            resources.ApplyResources(this.PreInstFeatList, "PreInstFeatList");
            this.PreInstFeatList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader5});
            this.PreInstFeatList.FullRowSelect = true;
            this.PreInstFeatList.GridLines = true;
            this.PreInstFeatList.Name = "PreInstFeatList";
            this.PreInstFeatList.UseCompatibleStateImageBehavior = false;
            this.PreInstFeatList.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader5
            // 
            resources.ApplyResources(this.columnHeader5, "columnHeader5");
            // 
            // PreInstallFeatureFormHeader
            // 
            this.PreInstallFeatureFormHeader.BackColor = System.Drawing.SystemColors.Window;
            this.PreInstallFeatureFormHeader.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.PreInstallFeatureFormHeader, "PreInstallFeatureFormHeader");
            this.PreInstallFeatureFormHeader.Name = "PreInstallFeatureFormHeader";
            this.PreInstallFeatureFormHeader.ReadOnly = true;
            // 
            // WWStripPic
            // 
            resources.ApplyResources(this.WWStripPic, "WWStripPic");
            this.WWStripPic.BackColor = System.Drawing.SystemColors.Control;
            this.WWStripPic.Name = "WWStripPic";
            this.WWStripPic.TabStop = false;
            // 
            // PreInstallFeatureFormCancel
            // 
            resources.ApplyResources(this.PreInstallFeatureFormCancel, "PreInstallFeatureFormCancel");
            this.PreInstallFeatureFormCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.PreInstallFeatureFormCancel.Name = "PreInstallFeatureFormCancel";
            this.PreInstallFeatureFormCancel.UseVisualStyleBackColor = true;
            this.PreInstallFeatureFormCancel.Click += new System.EventHandler(this.PreInstallFeatureFormCancel_Click);
            // 
            // PreInstallFeatureFormInstallComponents
            // 
            resources.ApplyResources(this.PreInstallFeatureFormInstallComponents, "PreInstallFeatureFormInstallComponents");
            this.PreInstallFeatureFormInstallComponents.Name = "PreInstallFeatureFormInstallComponents";
            this.PreInstallFeatureFormInstallComponents.UseVisualStyleBackColor = true;
            this.PreInstallFeatureFormInstallComponents.Click += new System.EventHandler(this.PreInstallFeatureFormInstallComponents_Click);
            // 
            // Showall
            // 
            resources.ApplyResources(this.Showall, "Showall");
            this.Showall.Checked = true;
            this.Showall.CheckState = System.Windows.Forms.CheckState.Checked;
            this.Showall.Name = "Showall";
            this.Showall.UseVisualStyleBackColor = true;
            this.Showall.CheckedChanged += new System.EventHandler(this.ShowallFeatures_Check);
            // 
            // PreInstallFeatureFormBack
            // 
            resources.ApplyResources(this.PreInstallFeatureFormBack, "PreInstallFeatureFormBack");
            this.PreInstallFeatureFormBack.Name = "PreInstallFeatureFormBack";
            this.PreInstallFeatureFormBack.UseVisualStyleBackColor = true;
            this.PreInstallFeatureFormBack.Click += new System.EventHandler(this.PreInstallFeatureFormBack_Click);
            // 
            // PreInstallFeatureFormNext
            // 
            resources.ApplyResources(this.PreInstallFeatureFormNext, "PreInstallFeatureFormNext");
            this.PreInstallFeatureFormNext.Name = "PreInstallFeatureFormNext";
            this.PreInstallFeatureFormNext.UseVisualStyleBackColor = true;
            this.PreInstallFeatureFormNext.Click += new System.EventHandler(this.PreInstallFeatureFormNext_Click);
            // 
            // PreInstallFeatureFormsViewInstallGuide
            // 
            resources.ApplyResources(this.PreInstallFeatureFormsViewInstallGuide, "PreInstallFeatureFormsViewInstallGuide");
            this.PreInstallFeatureFormsViewInstallGuide.Name = "PreInstallFeatureFormsViewInstallGuide";
            this.PreInstallFeatureFormsViewInstallGuide.UseVisualStyleBackColor = true;
            this.PreInstallFeatureFormsViewInstallGuide.Click += new System.EventHandler(this.PreInstallFeatureFormsViewInstallGuide_Click);
            // 
            // PreInstallFeatureForm
            // 
            this.AcceptButton = this.PreInstallFeatureFormNext;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.PreInstallFeatureFormCancel;
            this.ControlBox = false;
            this.Controls.Add(this.PreInstallFeatureFormsViewInstallGuide);
            this.Controls.Add(this.PreInstFeatList);
            this.Controls.Add(this.PreInstallFeatureFormHeader);
            this.Controls.Add(this.WWStripPic);
            this.Controls.Add(this.PreInstallFeatureFormCancel);
            this.Controls.Add(this.PreInstallFeatureFormInstallComponents);
            this.Controls.Add(this.Showall);
            this.Controls.Add(this.PreInstallFeatureFormBack);
            this.Controls.Add(this.PreInstallFeatureFormNext);
            this.DoubleBuffered = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreInstallFeatureForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PreinstallfeatureForm_Closing);
            this.Load += new System.EventHandler(this.PreinstFeatureForm_load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PreInstallFeatureForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPic)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #region Controls
        private System.ComponentModel.IContainer components;
        private ListView PreInstFeatList;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader5;
        private System.Windows.Forms.TextBox PreInstallFeatureFormHeader;
        private System.Windows.Forms.PictureBox WWStripPic;
        private System.Windows.Forms.Button PreInstallFeatureFormCancel;
        private System.Windows.Forms.Button PreInstallFeatureFormInstallComponents;
        /// <summary>
        /// Starts checked, so met prerequisites are listed by default; toggling it rebuilds the
        /// list.
        /// </summary>
        private System.Windows.Forms.CheckBox Showall;
        private System.Windows.Forms.Button PreInstallFeatureFormBack;
        private System.Windows.Forms.Button PreInstallFeatureFormNext;
        private System.Windows.Forms.Button PreInstallFeatureFormsViewInstallGuide;
        #endregion Controls
        #endregion Initialisation
    }
}
