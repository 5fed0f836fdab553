/*
 * Shows one wizard page where the user picks Quick Pick Groups in a two-level tri-state tree
 * (group nodes with quick-pick children), then closes with DialogResult.OK. All input and output
 * goes through the shared props hashtable: the constructor reads the options, groups, localized
 * strings and feature list from it, and Next writes the selection back under SELECTEDQPGROUPS
 * while Back sets BACK. A node's check state is its ImageIndex compared with
 * TriStateTreeView.CheckBoxStates, not TreeNode.Checked, so every reader and writer here uses
 * ImageIndex. When the selection type is not the user-selection one, Load closes the page at once,
 * alternating between Next and Back through the DONTSHOWQPGROUPFORM key.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Security;

using System.Xml.Serialization;

using System.Collections.Generic;

namespace IxtaVan
{
    /// <summary>
    /// Wizard form that lets the user select the Quick Pick Groups to install.
    /// </summary>
    public class ProductGroupForm : Form
    {
        #region Class-scope declarations

        // your hashtable to pass and return values
        Hashtable props;

        /// <summary>
        /// Group definitions, each with a name, a description and a list of quick-pick strings; the
        /// constructor replaces this list with the one from props.
        /// </summary>
        private  List<QPGroups> QPGrps = new List<QPGroups>();

        /// <summary>
        /// Searched by ShowQPGroupInfo for a description when the selected node's text matches no
        /// group name.
        /// </summary>
        FeatureCollection QPicks;

        LocalizedStrings lss;

        CInstallOptions MyOpts;

        /// <summary>
        /// Set by an Alt+F4 key press and cleared again by the next FormClosing event.
        /// </summary>
        private bool bFormClosing;

        /// <summary>
        /// True only when the stored selection type equals the localized "UserSelection" text; it
        /// decides whether the page is shown or skipped.
        /// </summary>
        bool ProductSelection;

        /// <summary>
        /// Sorted List that holds the names of the Products and their Quick Picks
        /// </summary>
        SortedList<string, ArrayList> QuickPicks = new SortedList<string, ArrayList>();
        #endregion

        #region Windows Form Controls

        // required designer variable
        private System.ComponentModel.IContainer components = null;
        
        private TriStateTreeView QPGroupTree;
        private Button ProductGroupFormNext;
        private Button ProductGroupFormCancel;
        private TextBox QPGroupText;
        private PictureBox WWStripPic;

        private Button ProductGroupFormBack;

        private Panel FeaturePanel;

        private TextBox QuickPickGroupDesc;

        private GroupBox groupBox1;
        private Button ProductGroupFormViewInstallGuide;

        #endregion

        #region Form Initialization

        /// <summary>
        /// Product Group Form constructor
        /// </summary>
        /// <param name="_props">Hashtable that contains the wizard state and options</param>
        [SecuritySafeCritical]
        public ProductGroupForm( Hashtable _props)
        {
            // InitializeComponent is the last statement in this try, so it runs only if every
            // lookup before it succeeds.
            try
            {
                props = _props;

                // Each "as" cast yields null when the key is absent or holds another type.
                MyOpts = props[StateConstants.OPTIONS] as CInstallOptions;

                QPGrps = props[StateConstants.QPGROUPS] as List<QPGroups>;
                lss = props[StateConstants.LOCALIZECLASS] as LocalizedStrings;
                QPicks = props[StateConstants.LISTQUICKPICKNODES] as FeatureCollection;

                string str = props[StateConstants.PRODUCTSELECTIONTYPE] as string;
                if ( str != null )
                {
                    string UserSel = lss.GetLocalizedTextFor("UserSelection");
                    // CompareTo returning 0 means an exact match, so any other stored value leaves
                    // ProductSelection false.
                    if (str.CompareTo(UserSel)==0)
                    {
                       ProductSelection = true;
                    }
                }
                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Exception caught in ProductGroupForm constructor" + e.Message + e.StackTrace, TraceEventType.Warning.ToString());
            }
        }

        /// <summary>
        /// Call for the SilentMode of this form
        /// </summary>
        public DialogResult SilentCall()
        {
            // Silent mode accepts the page as is and writes nothing to props.
            DialogResult dr = DialogResult.OK;

            return dr;
        }

        /// <summary>
        /// Called when the form is loaded
        /// </summary>
        /// <param name="sender">Object that called the form load event</param>
        /// <param name="e">Event Arguments for the form load event</param>
        private void ProductGroupForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Only FileNotFoundException is caught, so any other image-loading failure leaves
                // this method.
                Image bm = CommonUtil.LoadImageFromPath(@"External\Branding\518x58 Galleto Strip.bmp");
                WWStripPic.Image = bm;
                WWStripPic.InitialImage = bm;
                WWStripPic.ErrorImage = bm;
            }
            catch (FileNotFoundException fnf)
            {
                System.Diagnostics.Trace.WriteLine("ProductGroupForm: Branding file " + fnf.Message + " not found", TraceEventType.Warning.ToString());
            }
            this.Text = lss.LocalizedFormTitle;

            Trace.WriteLine("Quick Pick Group Form: Loading all the Quick Pick Groups.");
            // Skip path: the first Load sets the flag and moves forward, and the next Load removes
            // it and moves back. This way an unused page is passed over in both directions.
            if (!ProductSelection)
            {
                if (props.ContainsKey(StateConstants.DONTSHOWQPGROUPFORM))
                {
                    props.Remove(StateConstants.DONTSHOWQPGROUPFORM);
                    ProductGroupFormBack_Click(sender, e);
                }
                else
                {
                    props[StateConstants.DONTSHOWQPGROUPFORM] = "true";
                    ProductGroupFormNext_Click(sender, e);

                }
            }
            else
            {
                // The tree is filled only when Helper.DoingInstall reports an install, so
                // otherwise it stays empty.
                if (Helper.DoingInstall(props))
                {
                    PopulateQPGroups();     

                    // Restores an earlier choice saved by Next. Next is enabled only if at least
                    // one saved group name matched a top-level node.
                    if (props.ContainsKey(StateConstants.SELECTEDQPGROUPS))
                    {
                        QuickPicks = props[StateConstants.SELECTEDQPGROUPS] as SortedList<string, ArrayList>;

                        ProductGroupFormNext.Enabled = MarkSelectedQPGroupsAsChecked();
                    }
                }
            }

            // The guide button is visible only when the options include InstallGuideButton.
            ProductGroupFormViewInstallGuide.Visible = MyOpts.Contains(CInstallOptions.Options.InstallGuideButton);
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// If tn is itself a leaf, only its own text is compared. Otherwise its children are
        /// scanned: the first child whose text matches is marked and the loop ends for that level,
        /// and non-matching children that have children are searched recursively. ImageIndex and
        /// SelectedImageIndex are both set, so the checked icon stays when the node is selected.
        /// </summary>
        private void MarkSelectedQPAsChecked(string SelectedQP, TreeNode tn)
        {
            if (tn.Nodes.Count == 0)
            {
                if (tn.Text.CompareTo(SelectedQP) == 0)
                {                    
                    tn.SelectedImageIndex = (int)TriStateTreeView.CheckBoxStates.Checked;
                    tn.ImageIndex = (int)TriStateTreeView.CheckBoxStates.Checked;

                }
                return;
            }
            foreach (TreeNode rNode in tn.Nodes)
            {
                if (rNode.Text.CompareTo(SelectedQP) == 0)
                {
                    rNode.SelectedImageIndex = (int)TriStateTreeView.CheckBoxStates.Checked;
                    rNode.ImageIndex = (int)TriStateTreeView.CheckBoxStates.Checked;

                    break;
                }
                if (rNode.Nodes.Count > 0)
                {
                    //Recursive Call
                    MarkSelectedQPAsChecked(SelectedQP, rNode);
                }
            }
        }

        /// <summary>
        /// For each saved group key, finds the top-level node with the same text, marks each saved
        /// quick pick under it, then lets SetParentChecked recompute that node's state from its
        /// children. Example: saved {"A": ["x"]} against a tree A→{x, y} marks x and returns true.
        /// A saved key with no matching node is ignored.
        /// </summary>
        private bool MarkSelectedQPGroupsAsChecked()
        {
            bool Success = false;

            // Null when the value stored in props was not a SortedList<string, ArrayList>.
            if (QuickPicks == null)
                return Success;

            foreach (KeyValuePair<string, ArrayList> kvp in QuickPicks)
            {
                foreach (TreeNode tn in QPGroupTree.Nodes)
                {
                    if (tn.Text.CompareTo(kvp.Key) == 0)
                    {
                        foreach (string SelQP in kvp.Value)
                        {
                            MarkSelectedQPAsChecked(SelQP, tn);
                        }
                        Success = true;
                        QPGroupTree.SetParentChecked(tn);
                        break;
                    }
                }
            }

            return Success;
        }

        /// <summary>
        /// Adds one top-level node per group and one child per quick-pick string, in list order.
        /// </summary>
        private void PopulateQPGroups()
        {
            foreach (QPGroups Grp in QPGrps)
            {

                Trace.WriteLine("Quick Pick Group Form: Add QP Group" + Grp.QPGroupName, TraceEventType.Information.ToString());
                TreeNode Nd = this.QPGroupTree.Nodes.Add(Grp.QPGroupName);

                ArrayList QPGroup = Grp.QPGroupList;

                foreach (object obj in QPGroup)
                {
                    Trace.WriteLine("Quick Pick Group Form: Add Quick Pick Group QP's", TraceEventType.Information.ToString());
                    string QuickPick = obj as string;
                    Nd.Nodes.Add(QuickPick);
                }
            }
            // Evaluated only after the whole tree is built, so the button reflects whatever state
            // the new nodes start in.
            ProductGroupFormNext.Enabled = AnyCheckedQPGroup(this.QPGroupTree.Nodes);
            this.QPGroupTree.ExpandAll();
            if (this.QPGroupTree.Nodes.Count > 0)
                this.QPGroupTree.Nodes[0].EnsureVisible();
        }

        /// <summary>
        /// Any check change re-evaluates the whole tree, so Next stays disabled while nothing is
        /// checked or partly checked.
        /// </summary>
        private void ProductGroupForm_AfterCheck(object sender, TreeViewEventArgs e)
        {
            ProductGroupFormNext.Enabled = AnyCheckedQPGroup(this.QPGroupTree.Nodes);
        }

        #endregion

        #region User Events
        /// <summary>
        /// Triggered when the Back button is clicked 
        /// </summary>
        /// <param name="sender">object indicating the sender of the event</param>
        /// <param name="e">event arguments of the sender</param>
        private void ProductGroupFormBack_Click(object sender, EventArgs e)
        {
            // The page closes with OK like Next does, so the BACK key is the only thing that tells
            // the caller to go backwards.
            this.TopMost = false;
            props[StateConstants.BACK] = "true";
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Requires QuickPicks to already hold a key equal to tn.Text, which Next adds just before
        /// calling; otherwise the indexer throws. Only direct children are read, so deeper levels
        /// are not collected. A checked leaf passed directly is stored under its own name.
        /// </summary>
        private void GetSelectedQPGroups(TreeNode tn)
        {
            if (tn.Nodes.Count == 0)
            {
                if (tn.ImageIndex == (int)TriStateTreeView.CheckBoxStates.Checked)
                {
                    QuickPicks[tn.Text].Add(tn.Text);
                    Trace.WriteLine(string.Format("Quick Pick Group Form: Added {0} to the QP Group List", tn.Text), TraceEventType.Information.ToString());
                }
                return;
            }

            foreach (TreeNode rNode in tn.Nodes)
            {
                if (rNode.ImageIndex == (int)TriStateTreeView.CheckBoxStates.Checked)
                {
                    QuickPicks[tn.Text].Add(rNode.Text);
                    Trace.WriteLine(string.Format("Quick Pick Group Form: Added {0} to the QP Group List", rNode.Text), TraceEventType.Information.ToString());
                }
            }
        }

        /// <summary>
        /// Depth-first search that returns true at the first node that is Checked or Indeterminate;
        /// unchecked nodes with descendants are searched further.
        /// </summary>
        private bool AnyCheckedQPGroup(TreeNodeCollection Coll)
        {
            foreach (TreeNode rNode in Coll)
            {
                if (rNode.ImageIndex == (int)TriStateTreeView.CheckBoxStates.Checked || rNode.ImageIndex == (int)TriStateTreeView.CheckBoxStates.Indeterminate)
                {
                    return true;
                }
                else
                {
                    if ( rNode.GetNodeCount(true)>0 && AnyCheckedQPGroup(rNode.Nodes))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Called when the next button is clicked 
        /// </summary>
        /// <param name="sender">object indicating the sender of the event</param>
        /// <param name="e">event arguments of the sender</param>
        private void ProductGroupFormNext_Click(object sender, EventArgs e)
        {
            Trace.WriteLine("Quick Pick Group Form: Retrieving the selected QP Group.", TraceEventType.Information.ToString());
            if (ProductSelection)
            {
                // Load may have assigned QuickPicks the very list stored in props, so clearing it
                // also empties that stored entry before it is rebuilt.
                QuickPicks.Clear();
                foreach (TreeNode rNode in QPGroupTree.Nodes)
                {
                    // Indeterminate groups are included because at least some of their children
                    // are checked; fully unchecked groups get no entry.
                    if ( rNode.ImageIndex == (int)TriStateTreeView.CheckBoxStates.Checked || rNode.ImageIndex == (int)TriStateTreeView.CheckBoxStates.Indeterminate )
                    {
                        QuickPicks.Add(rNode.Text, new ArrayList());
                        GetSelectedQPGroups(rNode);
                    }
                }

                // When nothing is selected, the props entry is left as it was.
                if (QuickPicks != null && QuickPicks.Count > 0)
                {
                    props[StateConstants.SELECTEDQPGROUPS] = QuickPicks;
                }
            }
            else
            {
                // Outside user selection, any earlier selection is dropped so later pages do not
                // act on it.
                props.Remove(StateConstants.SELECTEDQPGROUPS);
            }
            
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Called when the cancel button is clicked 
        /// </summary>
        /// <param name="sender">object indicating the sender of the event</param>
        /// <param name="e">event arguments of the sender</param>
        private void ProductGroupFormCancel_Click(object sender, EventArgs e)
        {
            // The Cancel button's designer DialogResult closes the form before this runs.
            // Resetting to None keeps the page open unless the confirmation form itself returns
            // Cancel.
            this.TopMost = false;
            Form form = (Form)props[StateConstants.CANCELFORM];
            DialogResult CancelResult = form.ShowDialog();
            this.DialogResult = DialogResult.None;
            if (CancelResult == DialogResult.Cancel)
                this.DialogResult = CancelResult;

        }

        /// <summary>
        /// Group nodes show their group description; other nodes fall back to the feature node's
        /// comment, or empty text when it has none. When neither lookup matches, the previous text
        /// stays.
        /// </summary>
        private void ShowQPGroupInfo(TreeNode Selected)
        {
            object strQPGroupName = Selected.Text;

            bool foundDesc = false;
            
            foreach (QPGroups Grp in QPGrps)
            {
                if (Grp.QPGroupName == strQPGroupName.ToString())
                {
                    QPGroupText.Text = Grp.QPGroupDescription;
                    foundDesc = true;
                    break;
                }
            }

            if (!foundDesc)
            {
                FeatureNode qpnode = QPicks.GetFeatureNode(strQPGroupName.ToString(), null);
                if (qpnode != null)
                {
                    if ((qpnode).FeatureComment != null)
                        QPGroupText.Text = qpnode.FeatureComment;
                    else
                        QPGroupText.Text = "";
                }

            }
        }

        /// <summary>
        /// Cancels only a user close that follows an Alt+F4 press, because the control box is
        /// hidden. Other close reasons go through but still reset the flag.
        /// </summary>
        private void ProductGroupForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.bFormClosing)
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                }
                this.bFormClosing = false;
            }
        }

        private void QPGroupTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ShowQPGroupInfo(e.Node);
        }

        private void ProductGroupForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so the form sees this key press before the focused control does.
            if (e.Alt && e.KeyCode == Keys.F4)
            {
                this.bFormClosing = true;
            }
        }

        private void QPGroupText_TextChanged(object sender, EventArgs e)
        {

        }

        [SecurityCritical]
        private void ProductGroupFormViewInstallGuide_Click(object sender, EventArgs e)
        {
            this.TopMost = false;
            // The guide is looked up in the folder that holds the configured XML file.
            HelpFileNode.DisplayInstallGuide(System.IO.Path.GetDirectoryName(props[StateConstants.XMLFILE] as string),MyOpts,props);
        }

     
        #endregion

      

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not change
        /// the contents of this method with the code editor
        /// </summary>
        [SecuritySafeCritical]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductGroupForm));
            this.ProductGroupFormBack = new System.Windows.Forms.Button();
            this.ProductGroupFormNext = new System.Windows.Forms.Button();
            this.ProductGroupFormCancel = new System.Windows.Forms.Button();
            this.QPGroupText = new System.Windows.Forms.TextBox();
            this.FeaturePanel = new System.Windows.Forms.Panel();
            this.WWStripPic = new System.Windows.Forms.PictureBox();
            this.QuickPickGroupDesc = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.QPGroupTree = new IxtaVan.TriStateTreeView();
            this.ProductGroupFormViewInstallGuide = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPic)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ProductGroupFormBack
            // 
            resources.ApplyResources(this.ProductGroupFormBack, "ProductGroupFormBack");
            this.ProductGroupFormBack.Name = "ProductGroupFormBack";
            this.ProductGroupFormBack.UseVisualStyleBackColor = true;
            this.ProductGroupFormBack.Click += new System.EventHandler(this.ProductGroupFormBack_Click);
            // 
            // ProductGroupFormNext
            // 
            resources.ApplyResources(this.ProductGroupFormNext, "ProductGroupFormNext");
            this.ProductGroupFormNext.Name = "ProductGroupFormNext";
            this.ProductGroupFormNext.UseVisualStyleBackColor = true;
            this.ProductGroupFormNext.Click += new System.EventHandler(this.ProductGroupFormNext_Click);
            // 
            // ProductGroupFormCancel
            // 
            this.ProductGroupFormCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.ProductGroupFormCancel, "ProductGroupFormCancel");
            this.ProductGroupFormCancel.Name = "ProductGroupFormCancel";
            this.ProductGroupFormCancel.UseVisualStyleBackColor = true;
            this.ProductGroupFormCancel.Click += new System.EventHandler(this.ProductGroupFormCancel_Click);
            // 
            // QPGroupText
            // 
            this.QPGroupText.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.QPGroupText, "QPGroupText");
            this.QPGroupText.Name = "QPGroupText";
            this.QPGroupText.ReadOnly = true;
            this.QPGroupText.ShortcutsEnabled = false;
            this.QPGroupText.TabStop = false;
            this.QPGroupText.TextChanged += new System.EventHandler(this.QPGroupText_TextChanged);
            // 
            // FeaturePanel
            // 
            this.FeaturePanel.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.FeaturePanel, "FeaturePanel");
            this.FeaturePanel.Name = "FeaturePanel";
            // 
            // WWStripPic
            // 
            resources.ApplyResources(this.WWStripPic, "WWStripPic");
            this.WWStripPic.Name = "WWStripPic";
            this.WWStripPic.TabStop = false;
            // 
            // QuickPickGroupDesc
            // 
            this.QuickPickGroupDesc.BackColor = System.Drawing.SystemColors.Window;
            this.QuickPickGroupDesc.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.QuickPickGroupDesc, "QuickPickGroupDesc");
            this.QuickPickGroupDesc.Name = "QuickPickGroupDesc";
            this.QuickPickGroupDesc.ReadOnly = true;
            this.QuickPickGroupDesc.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.QPGroupTree);
            this.groupBox1.Controls.Add(this.QPGroupText);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // QPGroupTree
            // 
            resources.ApplyResources(this.QPGroupTree, "QPGroupTree");
            this.QPGroupTree.ItemHeight = 15;
            this.QPGroupTree.Name = "QPGroupTree";
            this.QPGroupTree.ShowPlusMinus = false;
            this.QPGroupTree.ShowRootLines = false;
            this.QPGroupTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.ProductGroupForm_AfterCheck);
            this.QPGroupTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.QPGroupTree_AfterSelect);
            // 
            // ProductGroupFormViewInstallGuide
            // 
            resources.ApplyResources(this.ProductGroupFormViewInstallGuide, "ProductGroupFormViewInstallGuide");
            this.ProductGroupFormViewInstallGuide.Name = "ProductGroupFormViewInstallGuide";
            this.ProductGroupFormViewInstallGuide.UseVisualStyleBackColor = true;
            this.ProductGroupFormViewInstallGuide.Click += new System.EventHandler(this.ProductGroupFormViewInstallGuide_Click);
            // 
            // ProductGroupForm
            // 
            this.AcceptButton = this.ProductGroupFormNext;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.ProductGroupFormCancel;
            this.ControlBox = false;
            this.Controls.Add(this.ProductGroupFormViewInstallGuide);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.QuickPickGroupDesc);
            this.Controls.Add(this.FeaturePanel);
            this.Controls.Add(this.WWStripPic);
            this.Controls.Add(this.ProductGroupFormCancel);
            this.Controls.Add(this.ProductGroupFormBack);
            this.Controls.Add(this.ProductGroupFormNext);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProductGroupForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProductGroupForm_FormClosing);
            this.Load += new System.EventHandler(this.ProductGroupForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ProductGroupForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPic)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
