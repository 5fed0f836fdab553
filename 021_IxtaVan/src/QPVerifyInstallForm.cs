/*
 * Implements a wizard page that shows which features the chosen quick picks will install before
 * the user moves on. The constructor pulls shared state out of the props hashtable, waits for
 * feature data collection to finish, and copies titles from the full feature list onto the
 * quick-pick nodes. Load, or SilentCall when no window is shown, marks the child features of each
 * selected quick pick for install. Unless Load hands off at once to Next or Back, it then builds a
 * tree of the checked features, records their names in prespecs and sums their cost. Back, Next
 * and Cancel write their outcome into props and set DialogResult so the caller can move to the
 * neighbouring page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security;

namespace IxtaVan
{
    /// <summary>
    /// Summary description for QuickPickVerifyInstall.
    /// </summary>
    public class QPVerifyInstallForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared state bag passed between pages, keyed by StateConstants; this form both reads it
        /// and writes its results back into it.
        /// </summary>
        private System.Collections.Hashtable props;
        /// <summary>
        /// Quick-pick nodes from props; their SelectedState and FeatureTitle are changed in place
        /// and the collection is stored back under LISTQUICKPICKNODES by Next.
        /// </summary>
        private FeatureCollection QFeats;
        /// <summary>
        /// Quick picks chosen earlier; replaced wholesale when QuickPickList is set.
        /// </summary>
        private FeatureCollection SelectedQP;
        /// <summary>
        /// Names of features checked for install, written as "Parent.Name" or "Name" by
        /// PopulateFeatureTreePreSelected and published to props by Next.
        /// </summary>
        private PreSpecifiedFeatures prespecs;


        /// <summary>
        /// Full feature list, looked up by name and MSIProdGuid to find the node whose state and
        /// cost really matter.
        /// </summary>
        private FeatureCollection Feats;
        /// <summary>
        /// Static, so a folder chosen on one instance, including a custom one, is reused by every
        /// later instance in the same process.
        /// </summary>
        private static string m_ProgramFiles;
        private string m_TempProgramFiles;
        /// <summary>
        /// Raw comma-separated text last passed to QuickPickList.
        /// </summary>
        private string m_FeatureList;
        /// <summary>
        /// Nodes found unchecked by CheckAllChildNodes; never cleared, so repeated walks keep
        /// appending.
        /// </summary>
        private List<TreeNode> notChecked = new List<TreeNode>();
        private LocalizedStrings lss;
        CInstallOptions MyOpts;
        /// <summary>
        /// Set by Alt+F4 in KeyDown and consumed by the next FormClosing event.
        /// </summary>
        bool bFormClosing;

        /// <summary>
        /// Running byte total added to as features are placed in the tree; shown in KB by
        /// ShowQPFeatureInfo.
        /// </summary>
        long CummulativeSize;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox WWStripPic;
        private System.Windows.Forms.TextBox QPFormText;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox BrowseTextBox;
        private System.Windows.Forms.CheckBox CustomInstallCheck;
        private System.Windows.Forms.Button QPVerifyInstallFormCancel;
        private System.Windows.Forms.Button QPVerifyInstallFormBack;
        private System.Windows.Forms.Button QPVerifyInstallFormNext;


        private System.Windows.Forms.TreeView QPFeatureTree;
        private System.Windows.Forms.TextBox QPVerifyInstallFeatureText;
        private System.Windows.Forms.TextBox QPFeatureCost;
        private System.Windows.Forms.GroupBox groupBox2;
        private FeatureStates featStates;
        private System.Windows.Forms.Button QPVerifyInstallFormViewInstallGuide;

        /// <summary>
        /// Any exception is traced and swallowed, so fields assigned after the failing step stay
        /// null and later handlers will meet them that way.
        /// </summary>
        [SecuritySafeCritical]
        public QPVerifyInstallForm(Hashtable _props)
        {
            try
            {
                Trace.WriteLine("Started executing QPVerifyInstallForm constructor", TraceEventType.Information.ToString());
                props = _props;
                MyOpts = props[StateConstants.OPTIONS] as CInstallOptions;
                lss = (props[StateConstants.LOCALIZECLASS] as LocalizedStrings);

                // Controls must exist before Load runs; the field reads around this call do not
                // touch them.
                InitializeComponent();

                CollectFeatureData collector = props[StateConstants.FEATUREDATACOLLECTOR] as CollectFeatureData;
                // Feature data may still be gathered in the background; blocking here ensures
                // Feats and QFeats are complete before titles are copied.
                if (collector.NeedToWait)
                {
                    collector.EndCollectingMsiFeatureData();
                }

                prespecs = new PreSpecifiedFeatures();

                QFeats = (props[StateConstants.LISTQUICKPICKNODES] as FeatureCollection);
                SelectedQP = (props[StateConstants.SELECTEDQUICKPICKS] as FeatureCollection);
                Feats = (props[StateConstants.LISTFEATURENODES] as FeatureCollection);
                GetQPFeatureTitles();

                featStates = new FeatureStates(props);

                Trace.WriteLine("Exited from QPVerifyInstallForm constructor", TraceEventType.Information.ToString());
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception caught in QPVerifyInstallForm constructor" + e.Message + e.StackTrace, TraceEventType.Warning.ToString());
            }
        }

        /// <summary>
        /// Only quick-pick nodes with an MSIProdGuid and a match in Feats get a title; the others
        /// keep whatever title they had.
        /// </summary>
        private void GetQPFeatureTitles()
        {
            Trace.WriteLine("Entered GetQPFeatureTitles", TraceEventType.Information.ToString());
            FeatureNode fnode;

            foreach (FeatureNode qpfeat in QFeats)
            {

                if (qpfeat.MSIProdGuid != null)
                {
                    fnode = Feats.GetFeatureNode(qpfeat.FeatureName, qpfeat.MSIProdGuid);
                    if (fnode != null)
                    {
                        qpfeat.FeatureTitle = fnode.FeatureTitle;
                    }
                }
            }
            Trace.WriteLine("Exit from GetQPFeatureTitles", TraceEventType.Information.ToString());
        }


        #region QuickPick selection
        /// <summary>
        /// Applies fcheck to every quick-pick feature whose QPParent names a selected quick pick,
        /// and to its twin in Feats. Features without an MSIProdGuid are skipped on both sides.
        /// Load and SilentCall pass CheckedForInstall, Back passes NotCheckedForInstall to undo
        /// that.
        /// </summary>
        private void QPCheckChildNodes(FeatureNode.SelectedStates fcheck)
        {
            Trace.WriteLine("Entered QPCheckChildNodes", TraceEventType.Information.ToString());
            FeatureNode Parent;
            foreach (FeatureNode qpnode in SelectedQP)
            {
                foreach (FeatureNode qpfeat in QFeats)
                {
                    if (qpfeat.QPParent == qpnode.FeatureName)
                    {
                        if (qpfeat.MSIProdGuid != null)
                        {
                            Parent = Feats.GetFeatureNode(qpfeat.FeatureName, qpfeat.MSIProdGuid);
                            if (Parent != null)
                            {
                                Parent.SelectedState = fcheck;
                            }

                            qpfeat.SelectedState = fcheck;
                        }
                    }
                }
            }
            Trace.WriteLine("Exit from QPCheckChildNodes", TraceEventType.Information.ToString());

        }

        /// <summary>
        /// Builds a tree of at most two levels: a root per parent name, or per parentless feature,
        /// with child features under it. Only quick-pick nodes already in CheckedForInstall are
        /// considered. Tree keys are feature names, and Nodes.Find searches every level, so a name
        /// already present anywhere is not added again.
        /// </summary>
        private void PopulateFeatureTreePreSelected(FeatureNode.SelectedStates DefaultCheck, FeatureStates.SetCheckedFunction SetCheck)
        {
            QPFeatureTree.BeginUpdate();
            string str = "";
            TreeNode NextParent;
            FeatureNode featnode;
            foreach (FeatureNode QPnode in QFeats)
            {
                // featnode falls back to the quick-pick node itself when Feats has no match; it is
                // used only to test HiddenInUI.
                featnode = Feats.GetFeatureNode(QPnode.FeatureName, QPnode.MSIProdGuid) ?? QPnode;
                if (QPnode.SelectedState == FeatureNode.SelectedStates.CheckedForInstall)
                {
                    // Runs before the tree checks, so the name is recorded even when the node is
                    // already shown or is hidden.
                    if (!string.IsNullOrEmpty(QPnode.FeatureParent))
                    {
                        prespecs.Add(QPnode.FeatureParent + "." + QPnode.FeatureName);
                    }
                    else
                    {
                        prespecs.Add(QPnode.FeatureName);
                    }

                    // A parentless feature skips the search and goes straight to the root-level
                    // branch below.
                    TreeNode[] foundParentRoot = string.IsNullOrEmpty(QPnode.FeatureParent) ? new TreeNode[0] : QPFeatureTree.Nodes.Find(QPnode.FeatureParent, true);
                    int num = foundParentRoot.GetLength(0);
                    // No tree node carries this parent name yet: create the parent root, or the
                    // feature itself as a root when it has no parent.
                    if (num == 0)
                    {
                        if (!string.IsNullOrEmpty(QPnode.FeatureParent))
                        {
                            NextParent = QPFeatureTree.Nodes.Add(QPnode.FeatureParent, QPnode.FeatureParent);
                            TreeNode child = null;
                            // A hidden feature gets no tree node, but its cost still counts when
                            // Feats knows it.
                            if (!featnode.ContainsFeatureState(FeatureNode.FeatureStates.HiddenInUI))
                            {
                                child = NextParent.Nodes.Add(QPnode.FeatureName, QPnode.FeatureTitle);
                            }
                            FeatureNode ChildNode = Feats.GetFeatureNode(QPnode.FeatureName, QPnode.MSIProdGuid);
                            if (ChildNode != null)
                            {
                                if (child != null)
                                {
                                    child.Tag = ChildNode;
                                }
                                CummulativeSize += ChildNode.Cost;
                            }
                            QPnode.SelectedState = FeatureNode.SelectedStates.CheckedForInstall;
                            // The parent is looked up without a GUID; when nothing matches, the
                            // root's Tag is null and selecting it shows no info.
                            FeatureNode parentNode = Feats.GetFeatureNode(QPnode.FeatureParent, null);
                            NextParent.Tag = parentNode;
                            if (parentNode != null)
                            {
                                str += "  " + parentNode.FeatureComment;
                            }
                            // CheckAllChildNodes later compares these image indices with
                            // TriStateTreeView.CheckState values.
                            NextParent.ImageIndex = 2;
                            NextParent.SelectedImageIndex = 2;
                        }
                        else
                        {
                            TreeNode[] foundRoot = QPFeatureTree.Nodes.Find(QPnode.FeatureName, true);
                            int rootnum = foundRoot.GetLength(0);
                            if (rootnum == 0)
                            {
                                if (!featnode.ContainsFeatureState(FeatureNode.FeatureStates.HiddenInUI))
                                {
                                    TreeNode stnod = QPFeatureTree.Nodes.Add(QPnode.FeatureName, QPnode.FeatureTitle);
                                    stnod.Tag = QPnode;
                                }

                                // Root-level features add the quick-pick node's own Cost, while
                                // child features add the Cost of their Feats twin.
                                CummulativeSize += QPnode.Cost;

                                QPnode.SelectedState = FeatureNode.SelectedStates.CheckedForInstall;
                            }

                        }
                    }
                    else
                    {
                        // The parent root exists already; the feature goes under the first match
                        // only when its name is not yet in the tree.
                        TreeNode[] foundChild = QPFeatureTree.Nodes.Find(QPnode.FeatureName, true);
                        int childnum = foundChild.GetLength(0);
                        if (childnum == 0)
                        {
                            TreeNode childroot = null;
                            if (!featnode.ContainsFeatureState(FeatureNode.FeatureStates.HiddenInUI))
                            {
                                childroot = foundParentRoot[0].Nodes.Add(QPnode.FeatureName, QPnode.FeatureTitle);
                            }
                            FeatureNode ChildNode = Feats.GetFeatureNode(QPnode.FeatureName, QPnode.MSIProdGuid);
                            if (ChildNode != null)
                            {
                                if (childroot != null)
                                {
                                    childroot.Tag = ChildNode;
                                }
                                CummulativeSize += ChildNode.Cost;
                            }
                            foundParentRoot[0].ImageIndex = 2;
                            foundParentRoot[0].SelectedImageIndex = 2;
                            QPnode.SelectedState = FeatureNode.SelectedStates.CheckedForInstall;
                        }
                    }
                }
            }
            QPFeatureTree.EndUpdate();
            
        }

        /// <summary>
        /// Walks the tree depth first and collects each node whose image and selected image indices
        /// both differ from CheckedState. Child levels are always tested against Checked. Setting
        /// SelectedNode raises AfterSelect, so the first collected node's info is shown at once.
        /// </summary>
        private void CheckAllChildNodes(TreeNodeCollection treeNode, TriStateTreeView.CheckState CheckedState)
        {
            foreach (TreeNode node in treeNode)
            {
                Trace.WriteLine("QP Child Node checking " + node.Name + " from parent " + node.Name, TraceEventType.Information.ToString());
                if (node.ImageIndex != (int)CheckedState && node.SelectedImageIndex != (int)CheckedState) //not Checked
                {
                    notChecked.Add(node);
                }
                if (node.GetNodeCount(true) > 0)
                {
                    CheckAllChildNodes(node.Nodes, TriStateTreeView.CheckState.Checked);
                }
            }
            if (notChecked.Count > 0)
            {
                this.QPFeatureTree.SelectedNode = notChecked[0];
            }

        }


        #endregion QuickPick selection


        /// <summary>
        /// Order matters: the folder and check box are set first, then the selected quick picks'
        /// children are marked, and only then is the tree built, because
        /// PopulateFeatureTreePreSelected reads those marks.
        /// </summary>
        private void QuickPickVerifyInstall_Load(object sender, System.EventArgs e)
        {
            Trace.WriteLine("Entered QuickPickVerifyInstall_Load", TraceEventType.Information.ToString());
            try
            {
                System.Drawing.Image img = CommonUtil.LoadImageFromPath("External\\Branding\\518x58 Galleto Strip.bmp");
                WWStripPic.Image = img;
                WWStripPic.InitialImage = img;
                WWStripPic.ErrorImage = img;
                // Inside the try after the image load, so a missing branding file also skips
                // setting the button's visibility.
                QPVerifyInstallFormViewInstallGuide.Visible = MyOpts.Contains(CInstallOptions.Options.InstallGuideButton);
            }
            catch (System.IO.FileNotFoundException exp)
            {
                Trace.WriteLine("QuickPickVerifyInstall: Branding file " + exp.Message + " not found", TraceEventType.Warning.ToString());
            }
            // A non-empty custom folder wins; otherwise the Program Files path is fetched only the
            // first time and reused after that.
            if (props[StateConstants.CUSTOMINSTALFOLDER] != null && props[StateConstants.CUSTOMINSTALFOLDER].ToString().CompareTo("") != 0)
            {
                m_TempProgramFiles = props[StateConstants.CUSTOMINSTALFOLDER].ToString();
                m_ProgramFiles = m_TempProgramFiles;
            }
            else if (m_ProgramFiles == null)
            {
                m_ProgramFiles = Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
                m_TempProgramFiles = m_ProgramFiles;
            }
            else
            {
                m_TempProgramFiles = m_ProgramFiles;
            }
            BrowseTextBox.Text = m_TempProgramFiles;
            // The key only exists after a page left with the box unchecked, so its absence means
            // the box starts checked.
            if (!props.ContainsKey(StateConstants.CUSTOMINSTALLATIONCHECK))
            {
                CustomInstallCheck.Checked = true;
            }
            QPCheckChildNodes(FeatureNode.SelectedStates.CheckedForInstall);
            if (!props.ContainsKey(StateConstants.RESTARTEDONREBOOT))
            {
                // With a "Custom" quick pick, QPSELECTED not "false" and no earlier
                // DONTSHOWFEATUREFORM, the page is skipped forward by running Next at once.
                // QPSELECTED is read only when "Custom" is present, because the && stops first.
                if (SelectedQP.GetFeatureNode("Custom", null) != null && props[StateConstants.QPSELECTED].ToString().ToLower() != "false" && !props.ContainsKey(StateConstants.DONTSHOWFEATUREFORM))
                {
                    props[StateConstants.DONTSHOWFEATUREFORM] = false;
                    CustomInstallCheck.Checked = true;
                    QPVerifyInstallFormNext_Click(this, null);
                    return;
                }
                else if (SelectedQP.GetFeatureNode("Custom", null) != null && props[StateConstants.QPSELECTED].ToString().ToLower() == "false")
                {
                    // Back reads the check box before it is set, so it records the box's state
                    // from before this branch; checking it afterwards does not change props.
                    QPVerifyInstallFormBack_Click(this, null);
                    CustomInstallCheck.Checked = true;
                    return;
                }
            }

            PopulateFeatureTreePreSelected(FeatureNode.SelectedStates.CheckedForInstall, new FeatureStates.SetCheckedFunction(featStates.GetCheckedStateForInstall));
            this.QPFeatureTree.ExpandAll();
            // The walk starts from the root collection, so the first node it finds unchecked
            // becomes the selection.
            CheckAllChildNodes(this.QPFeatureTree.Nodes, TriStateTreeView.CheckState.Checked);
            if (QPFeatureTree.Nodes.Count > 0)
            {
                QPFeatureTree.Nodes[0].EnsureVisible();
            }
            else
            {
                Trace.WriteLine("QuiskPick Feature Tree nodes count is zero", TraceEventType.Information.ToString());
            }

            this.Text = lss.LocalizedFormTitle;

            Trace.WriteLine("Exit from QuickPickVerifyInstall_Load", TraceEventType.Information.ToString());
        }

        #region TreeNodeEvents

        /// <summary>
        /// Every change to a node's check state is cancelled, so the tree shows the selection but
        /// cannot edit it.
        /// </summary>
        private void OnQPFeatureTree_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            e.Cancel = true;
        }
        #endregion TreeNodeEvents

        private void QPVerifyInstallFormBack_Click(object sender, EventArgs e)
        {
            this.TopMost = false;
            // Reverses the marking done in Load, so returning and choosing other quick picks does
            // not leave stale children checked.
            QPCheckChildNodes(FeatureNode.SelectedStates.NotCheckedForInstall);
            if (CustomInstallCheck.Checked == true)
            {
                if (props.ContainsKey(StateConstants.CUSTOMINSTALLATIONCHECK))
                {
                    props.Remove(StateConstants.CUSTOMINSTALLATIONCHECK);
                }
            }
            else
            {
                props[StateConstants.CUSTOMINSTALLATIONCHECK] = "notchecked";
            }
            // Clearing DONTSHOWFEATUREFORM lets the automatic skip in Load fire again on the next
            // visit.
            props.Remove(StateConstants.DONTSHOWFEATUREFORM);
            // Back also closes with OK, so the caller has to check the BACK key to tell it apart
            // from Next.
            props[StateConstants.BACK] = "true";
            DialogResult = System.Windows.Forms.DialogResult.OK;

        }

        /// <summary>
        /// Also called directly from Load and SilentCall with a null sender and args, so it must
        /// not depend on them.
        /// </summary>
        private void QPVerifyInstallFormNext_Click(object sender, EventArgs e)
        {
            props[StateConstants.PRESPECIFIEDFEATURES] = prespecs;
            if (CustomInstallCheck.Checked == true)
            {
                if (props.ContainsKey(StateConstants.CUSTOMINSTALLATIONCHECK))
                {
                    props.Remove(StateConstants.CUSTOMINSTALLATIONCHECK);
                }
            }
            else
            {
                props[StateConstants.CUSTOMINSTALLATIONCHECK] = "notchecked";
                // Only the unchecked case drops DONTSHOWFEATUREFORM; with the box checked, a value
                // set by Load survives.
                props.Remove(StateConstants.DONTSHOWFEATUREFORM);

            }
            props[StateConstants.LISTQUICKPICKNODES] = QFeats;
            DialogResult = DialogResult.OK;

        }

        /// <summary>
        /// The Cancel button's own DialogResult would close the form, so it is reset to None and
        /// replaced only when the confirmation form returns Cancel.
        /// </summary>
        private void QPVerifyInstallFormCancel_Click(object sender, EventArgs e)
        {
            this.TopMost = false;
            Form cancelform = (Form)props[StateConstants.CANCELFORM];
            DialogResult result = cancelform.ShowDialog();
            DialogResult = DialogResult.None;
            if (result == DialogResult.Cancel)
            {
                DialogResult = result;
            }
        }

        /// <summary>
        /// Splits on commas and trims each item, so " A, B ,C" yields "A", "B" and "C". Each name
        /// is looked up in QFeats without a GUID. Unknown names and nodes marked DisallowedPrereq
        /// are traced and left out. It needs QFeats, so it must be set after a constructor that got
        /// that far.
        /// </summary>
        public string QuickPickList { set {
            SelectedQP = new FeatureCollection();
            m_FeatureList = value;
            char[] delimiterChars = { ',' };
            string[] QpItems = m_FeatureList.Split(delimiterChars);
            foreach (string feature in QpItems)
            {
                string featureName = feature.Trim();
                Trace.WriteLine("Adding pre specified feature " + featureName, TraceEventType.Information.ToString());
                FeatureNode node = QFeats.GetFeatureNode(featureName, null);
                if (node != null && !node.ContainsFeatureState(FeatureNode.FeatureStates.DisallowedPrereq))
                {
                    SelectedQP.AddFeature(node);
                }
                else
                {
                    Trace.WriteLine("Invalid/Disallowed Quick Pick ignored : " + featureName, TraceEventType.Warning.ToString());
                    if (node != null && node.ContainsFeatureState(FeatureNode.FeatureStates.DisallowedPrereq))
                    {
                        Trace.WriteLine("Disallowed reason : " + node.FeatureDisallowReason, TraceEventType.Information.ToString());
                    }
                }
            }

        }
        }

        /// <summary>
        /// Runs the page without showing it: Load never fires, so the folder and check box keep
        /// their designer state, and Next bases the custom-installation key on that. Returns OK
        /// both with no quick picks, after doing nothing, and after a full run.
        /// </summary>
        public DialogResult SilentCall()
        {
            Trace.WriteLine("started executing SilentCall of QPVerifyInstallForm", TraceEventType.Information.ToString());
            if(SelectedQP == null || SelectedQP.Count <= 0)
            {
                Trace.WriteLine("No Quick Picks are provided in response file", TraceEventType.Information.ToString());
                return DialogResult.OK;
            }
            QPCheckChildNodes(FeatureNode.SelectedStates.CheckedForInstall);
            PopulateFeatureTreePreSelected(FeatureNode.SelectedStates.CheckedForInstall, new FeatureStates.SetCheckedFunction(featStates.GetCheckedStateForInstall));
            QPVerifyInstallFormNext_Click(null, null);
            Trace.WriteLine("Exit from SilentCall", TraceEventType.Information.ToString());
            return DialogResult.OK;

        }

        private void QPFeatureTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
        }

        /// <summary>
        /// Nodes whose Tag is null are ignored outright, and the cost line is left as it was.
        /// </summary>
        private void ShowQPFeatureInfo(TreeNode Selected)
        {
            object tag = Selected.Tag;
            if (tag != null)
            {
                FeatureNode node = tag as FeatureNode;
                if (node != null)
                {
                    StringBuilder text = new StringBuilder();
                    QPVerifyInstallFeatureText.Clear();
                    string reason = null;
                    if (node.ContainsFeatureState(FeatureNode.FeatureStates.DisallowedPrereq) && node.FeatureDisallowReason != null)
                    {
                        reason = node.FeatureDisallowReason;
                    }

                    if (node.FeatureComment != null)
                    {
                        // A line break is added only when a reason will follow, so a comment on
                        // its own has no trailing newline.
                        if (reason != null)
                            text.AppendLine(node.FeatureComment);
                        else
                            text.Append(node.FeatureComment);
                    }

                    if (reason != null)
                    {
                        text.AppendFormat(reason);
                    }
                    // Nothing is written when both parts are empty, so the box stays cleared from
                    // above.
                    if (text.Length > 0)
                    {
                        QPVerifyInstallFeatureText.Text = text.ToString();
                    }
                }
                // Integer division by 1000, so 2,500,000 bytes shows as 2500 KB and any total
                // under 1000 shows as 0 KB.
                if (CummulativeSize > 0)
                {
                    long cost = CummulativeSize / 1000;
                    QPFeatureCost.Text = "All features will use " + cost.ToString() + " KB";
                    QPFeatureCost.Visible = true;
                }
                else
                {
                    QPFeatureCost.Visible = false;
                }

            }
        }

        private void QPFeatureTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ShowQPFeatureInfo(e.Node);
        }

        /// <summary>
        /// Pairs with KeyDown: after Alt+F4 the next user-initiated close is cancelled, and the
        /// flag is reset whatever the close reason.
        /// </summary>
        private void QPVerifyInstallForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (bFormClosing)
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                }
                bFormClosing = false;
            }
        }

        /// <summary>
        /// KeyPreview is on, so the form sees Alt+F4 before any focused control does.
        /// </summary>
        private void QPVerifyInstallForm_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Alt && e.KeyCode == Keys.F4)
            {
                bFormClosing = true;
            }
        }

        private void QPFormText_TextChanged(object sender, EventArgs e)
        {

        }

        private void QPVerifyInstallFeatureText_TextChanged(object sender, EventArgs e)
        {

        }

        private void QPFeatureCost_TextChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// TopMost is turned off so the guide window is not hidden behind this form; the guide is
        /// looked up from the folder that holds the XML file named in props.
        /// </summary>
        [SecurityCritical]
        private void QPVerifyInstallFormViewInstallGuide_Click(object sender, EventArgs e)
        {
            this.TopMost = false;
            HelpFileNode.DisplayInstallGuide(Path.GetDirectoryName(props[StateConstants.XMLFILE] as string), MyOpts, props);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are disposed only on an explicit Dispose, not when the finalizer
            // runs.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [SecuritySafeCritical]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QPVerifyInstallForm));
            this.WWStripPic = new System.Windows.Forms.PictureBox();
            this.QPFormText = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.BrowseTextBox = new System.Windows.Forms.TextBox();
            this.CustomInstallCheck = new System.Windows.Forms.CheckBox();
            this.QPVerifyInstallFormCancel = new System.Windows.Forms.Button();
            this.QPVerifyInstallFormBack = new System.Windows.Forms.Button();
            this.QPVerifyInstallFormNext = new System.Windows.Forms.Button();
            this.QPVerifyInstallFeatureText = new System.Windows.Forms.TextBox();
            this.QPFeatureCost = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.QPFeatureTree = new System.Windows.Forms.TreeView();
            this.QPVerifyInstallFormViewInstallGuide = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPic)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // WWStripPic
            // 
            resources.ApplyResources(this.WWStripPic, "WWStripPic");
            this.WWStripPic.Name = "WWStripPic";
            this.WWStripPic.TabStop = false;
            // 
            // QPFormText
            // 
            this.QPFormText.BackColor = System.Drawing.SystemColors.Window;
            this.QPFormText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.QPFormText, "QPFormText");
            this.QPFormText.Name = "QPFormText";
            this.QPFormText.ReadOnly = true;
            this.QPFormText.TabStop = false;
            this.QPFormText.TextChanged += new System.EventHandler(this.QPFormText_TextChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.BrowseTextBox);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // BrowseTextBox
            // 
            this.BrowseTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.BrowseTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.BrowseTextBox, "BrowseTextBox");
            this.BrowseTextBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.BrowseTextBox.HideSelection = false;
            this.BrowseTextBox.Name = "BrowseTextBox";
            this.BrowseTextBox.ReadOnly = true;
            this.BrowseTextBox.TabStop = false;
            // 
            // CustomInstallCheck
            // 
            resources.ApplyResources(this.CustomInstallCheck, "CustomInstallCheck");
            this.CustomInstallCheck.Name = "CustomInstallCheck";
            this.CustomInstallCheck.UseVisualStyleBackColor = true;
            // 
            // QPVerifyInstallFormCancel
            // 
            this.QPVerifyInstallFormCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.QPVerifyInstallFormCancel, "QPVerifyInstallFormCancel");
            this.QPVerifyInstallFormCancel.Name = "QPVerifyInstallFormCancel";
            this.QPVerifyInstallFormCancel.UseVisualStyleBackColor = true;
            this.QPVerifyInstallFormCancel.Click += new System.EventHandler(this.QPVerifyInstallFormCancel_Click);
            // 
            // QPVerifyInstallFormBack
            // 
            resources.ApplyResources(this.QPVerifyInstallFormBack, "QPVerifyInstallFormBack");
            this.QPVerifyInstallFormBack.Name = "QPVerifyInstallFormBack";
            this.QPVerifyInstallFormBack.UseVisualStyleBackColor = true;
            this.QPVerifyInstallFormBack.Click += new System.EventHandler(this.QPVerifyInstallFormBack_Click);
            // 
            // QPVerifyInstallFormNext
            // 
            resources.ApplyResources(this.QPVerifyInstallFormNext, "QPVerifyInstallFormNext");
            this.QPVerifyInstallFormNext.Name = "QPVerifyInstallFormNext";
            this.QPVerifyInstallFormNext.UseVisualStyleBackColor = true;
            this.QPVerifyInstallFormNext.Click += new System.EventHandler(this.QPVerifyInstallFormNext_Click);
            // 
            // QPVerifyInstallFeatureText
            // 
            this.QPVerifyInstallFeatureText.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.QPVerifyInstallFeatureText, "QPVerifyInstallFeatureText");
            this.QPVerifyInstallFeatureText.Name = "QPVerifyInstallFeatureText";
            this.QPVerifyInstallFeatureText.ReadOnly = true;
            this.QPVerifyInstallFeatureText.ShortcutsEnabled = false;
            this.QPVerifyInstallFeatureText.TabStop = false;
            this.QPVerifyInstallFeatureText.TextChanged += new System.EventHandler(this.QPVerifyInstallFeatureText_TextChanged);
            // 
            // QPFeatureCost
            // 
            resources.ApplyResources(this.QPFeatureCost, "QPFeatureCost");
            this.QPFeatureCost.Name = "QPFeatureCost";
            this.QPFeatureCost.ReadOnly = true;
            this.QPFeatureCost.TextChanged += new System.EventHandler(this.QPFeatureCost_TextChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.QPVerifyInstallFeatureText);
            this.groupBox2.Controls.Add(this.QPFeatureCost);
            this.groupBox2.Controls.Add(this.QPFeatureTree);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // QPFeatureTree
            // 
            resources.ApplyResources(this.QPFeatureTree, "QPFeatureTree");
            this.QPFeatureTree.Name = "QPFeatureTree";
            this.QPFeatureTree.ShowPlusMinus = false;
            this.QPFeatureTree.ShowRootLines = false;
            this.QPFeatureTree.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnQPFeatureTree_BeforeCheck);
            this.QPFeatureTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.QPFeatureTree_AfterSelect);
            this.QPFeatureTree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.QPFeatureTree_NodeMouseClick);
            // 
            // QPVerifyInstallFormViewInstallGuide
            // 
            resources.ApplyResources(this.QPVerifyInstallFormViewInstallGuide, "QPVerifyInstallFormViewInstallGuide");
            this.QPVerifyInstallFormViewInstallGuide.Name = "QPVerifyInstallFormViewInstallGuide";
            this.QPVerifyInstallFormViewInstallGuide.UseVisualStyleBackColor = true;
            this.QPVerifyInstallFormViewInstallGuide.Click += new System.EventHandler(this.QPVerifyInstallFormViewInstallGuide_Click);
            // 
            // QPVerifyInstallForm
            // 
            this.AcceptButton = this.QPVerifyInstallFormNext;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.QPVerifyInstallFormCancel;
            this.ControlBox = false;
            this.Controls.Add(this.QPVerifyInstallFormViewInstallGuide);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.QPVerifyInstallFormCancel);
            this.Controls.Add(this.QPVerifyInstallFormBack);
            this.Controls.Add(this.QPVerifyInstallFormNext);
            this.Controls.Add(this.CustomInstallCheck);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.QPFormText);
            this.Controls.Add(this.WWStripPic);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QPVerifyInstallForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.QPVerifyInstallForm_FormClosing);
            this.Load += new System.EventHandler(this.QuickPickVerifyInstall_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QPVerifyInstallForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPic)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion
    }
}
