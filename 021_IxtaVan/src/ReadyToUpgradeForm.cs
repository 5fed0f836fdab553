/*
 * Shows the confirmation step before an upgrade and, as part of construction, registers which
 * features each MSI should upgrade. The constructor finishes feature data collection and builds a
 * tree of features to install, plus a grouped branch for features the upgrade removes. It then
 * parses the user attribute User.UpgradeFeatureList and passes matching feature names to their MSI
 * entries in the shared state. The buttons only set DialogResult; Back also writes a flag into
 * that Hashtable, and Cancel defers to a confirmation form. Alt+F4 is noted by KeyDown and vetoed
 * in FormClosing, and the tree is kept permanently expanded.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Security;
using System.Text;

namespace IxtaVan
{
    public class ReadyToUpgradeForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Same Hashtable as MyState; different members read it under either name.
        /// </summary>
        private Hashtable props;
        private CInstallOptions MyOpts;
        private Hashtable MyState = null;
        private LocalizedStrings lss;
        /// <summary>
        /// Raised by KeyDown on Alt+F4 and cleared by the next FormClosing after it cancels a user
        /// close.
        /// </summary>
        private bool bFormClosing = false;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Button ReadyToUpgradeFormCancel;
        private Button ReadyToUpgradeFormUpgrade;
        private Button ReadyToUpgradeFormBack;
        private Label ReadyToUpgradeLabel;
        protected internal System.Windows.Forms.TreeView ReadyUpgradeFeatureList;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Panel panel1;
        private Button ReadyToUpgradeFormViewInstallGuide;

        [SecuritySafeCritical]
        public ReadyToUpgradeForm(Hashtable _state)
        {
            try
            {
                props = _state;
                MyOpts = props[StateConstants.OPTIONS] as CInstallOptions;
                Trace.WriteLine("Entering ReadyToUpgrade ctor",TraceEventType.Information.ToString());
                this.MyState = _state;
                lss = this.MyState[StateConstants.LOCALIZECLASS] as LocalizedStrings;
                CollectFeatureData collectfd;
                collectfd = this.MyState[StateConstants.FEATUREDATACOLLECTOR] as CollectFeatureData;
                // Ended here, before InitializeComponent and before the feature list is read.
                if (collectfd.NeedToWait)
                {
                    collectfd.EndCollectingMsiFeatureData();
                }
                this.InitializeComponent();

                ISIWWUserInterface il = this.MyState[StateConstants.USERPROPERTYINTERFACE] as ISIWWUserInterface;
                // Read now but used only after the tree is built; a null value there skips upgrade
                // registration entirely.
                string featureList = il.GetUserAttribute("User.UpgradeFeatureList");
                FeatureCollection fc = this.MyState[StateConstants.LISTFEATURENODES] as FeatureCollection;
                this.ReadyUpgradeFeatureList.BeginUpdate();
                foreach (FeatureNode tempNode in fc)
                {
                    Trace.WriteLine("ReadyToUpgrade: Feature name = " + tempNode.FeatureName + " has Installation state of " + tempNode.SelectedState + " and feature state of " + tempNode.CurrentFeatureState, TraceEventType.Information.ToString());
                    // Besides features checked for install, unselected ones and any whose current
                    // state is MsiRequiredForInstall are listed too. Each must still have an MSI
                    // GUID and not be HiddenInUI.
                    if((tempNode.SelectedState == FeatureNode.SelectedStates.CheckedForInstall)||(tempNode.SelectedState == FeatureNode.SelectedStates.Unselected)||(tempNode.CurrentFeatureState == FeatureNode.FeatureStates.MsiRequiredForInstall))
                    {
                        if (tempNode.MSIProdGuid != null)
                        {
                            if (!tempNode.ContainsFeatureState(FeatureNode.FeatureStates.HiddenInUI))
                            {
                                // Parent lookup is by node key at any depth. For X (no parent),
                                // then Y and Z (both parent P): X becomes a root, Y creates root P
                                // and sits under it, and Z is added under the existing P unless a
                                // node keyed Z is already present.
                                TreeNode[] tnodes = (tempNode.FeatureParent == null) ? new TreeNode[0] : ReadyUpgradeFeatureList.Nodes.Find(tempNode.FeatureParent, true);
                                int searchcount = tnodes.GetLength(0);
                                if (searchcount == 0)
                                {
                                    //Add Parent node to the Readytoinstall list
                                    if (tempNode.FeatureParent != null)
                                    {
                                        // No node for the parent exists yet, so one is made with
                                        // the raw parent name as key and text.
                                        ReadyUpgradeFeatureList.Nodes.Add(tempNode.FeatureParent, tempNode.FeatureParent);
                                        TreeNode[] tparentnodes = ReadyUpgradeFeatureList.Nodes.Find(tempNode.FeatureParent, true);
                                        tparentnodes[0].Nodes.Add(tempNode.FeatureName, tempNode.FeatureTitle);
                                    }
                                    else
                                    {
                                        ReadyUpgradeFeatureList.Nodes.Add(tempNode.FeatureName, tempNode.FeatureTitle);
                                    }
                                }
                                else
                                {
                                    // Now we should add the Child Node for the corresponding parent Node
                                    TreeNode[] tfeat = ReadyUpgradeFeatureList.Nodes.Find(tempNode.FeatureName, true);
                                    int searchcount1 = tfeat.GetLength(0);
                                    if (searchcount1 == 0)
                                    {
                                        tnodes[0].Nodes.Add(tempNode.FeatureName, tempNode.FeatureTitle);
                                    }
                                }
                            }
                        }
                    }
                }
                FeatureCollection removedFC = this.MyState[StateConstants.FEATURESREMOVEDURINGUPGRADE] as FeatureCollection;
                if (removedFC != null)
                {
                    // The header node is created only on the first visible removed feature, so the
                    // removed branch appears only when it has at least one child.
                    TreeNode removedTN = null;
                    foreach (FeatureNode tempNode in removedFC)
                    {
                        Trace.WriteLine("ReadyToUpgrade: Removed Feature name = " + tempNode.FeatureName + " feature state is " + tempNode.CurrentFeatureState, TraceEventType.Information.ToString());
                        if(tempNode.MSIProdGuid != null)
                        {
                            if (!tempNode.ContainsFeatureState(FeatureNode.FeatureStates.HiddenInUI))
                            {
                                if(removedTN == null)
                                {
                                    removedTN = new System.Windows.Forms.TreeNode(lss.GetLocalizedTextFor("FeatsRemovedByUpgrade"));
                                    ReadyUpgradeFeatureList.Nodes.Add(removedTN);
                                }
                                // Created without a key, so these nodes cannot be matched by a key
                                // lookup.
                                TreeNode removedTN2 = new System.Windows.Forms.TreeNode(tempNode.FeatureTitle);
                                removedTN.Nodes.Add(removedTN2);
                            }
                        }
                    }
                }
                this.ReadyUpgradeFeatureList.ExpandAll();
                // The cast needs a bool stored under SILENTINSTALL. When not silent and the tree
                // has nodes, the first node is scrolled into view after ExpandAll.
                if (!(bool)this.MyState[StateConstants.SILENTINSTALL] && this.ReadyUpgradeFeatureList.Nodes.Count > 0)
                    this.ReadyUpgradeFeatureList.Nodes[0].EnsureVisible();
                this.ReadyUpgradeFeatureList.EndUpdate();

                // With no attribute, no upgrade features are registered; the tree above is already
                // complete.
                if (featureList == null)
                {
                    return;
                }

                MsiCollection allMSIs = this.MyState[StateConstants.LISTMSIS] as MsiCollection;
                PreSpecifiedFeatures ps = new PreSpecifiedFeatures();
                char[] delimitedString = {','};
                // For "Core.Docs, Tools" the split gives "Core.Docs" and " Tools", and the second
                // is trimmed to "Tools" before it is added. An empty attribute yields a single
                // empty entry.
                string[] paramNames = featureList.Split(delimitedString);

                foreach (string str in paramNames)
                {
                    string tstr = str.Trim();
                    ps.Add(tstr);
                    Trace.WriteLine("Adding upgrade  feature " + tstr, TraceEventType.Information.ToString());
                }
                // Every feature in the collection is checked here, including those hidden or left
                // out of the tree.
                foreach (FeatureNode tempFn in fc)
                {
                    
                    // Builds the dotted path matched against the list: parent "Core" and name
                    // "Docs" give "Core.Docs". A null or empty parent leaves the builder empty, so
                    // the name stands alone, as in "Tools".
                    StringBuilder toSearch = new StringBuilder(tempFn.FeatureParent);
                    if (toSearch.Length > 0)
                    {
                        toSearch.Append(".");
                    }
                    toSearch.Append(tempFn.FeatureName);
                    //Search within specified features
                    if (ps.ContainsFeature(toSearch.ToString()))
                    {
                        Trace.WriteLine("Upgrade specified and found " + toSearch.ToString(), TraceEventType.Information.ToString());
                        if (tempFn.MSIProdGuid != null)
                        {
                            //Get the right MSI and add to upgrade features
                            MsiForInstall msi = allMSIs.GetMsiByGuid(tempFn.MSIProdGuid);
                            // Only the bare feature name is registered on the MSI, not the dotted
                            // path used for matching.
                            msi.AddUpgradeFeature(tempFn.FeatureName);
                        }
                    }
                }
                
                
            }
            catch (Exception ex)
            {
                // A failure is only traced, so tree building or upgrade registration can stop
                // partway with nothing shown to the user.
                Trace.WriteLine("Exception caught in ReadyToUpgradeForm constructor" + ex.Message + ex.StackTrace, TraceEventType.Warning.ToString());
            }
        }

        private void ReadyToUpgradeFormBack_Click(object sender, EventArgs e)
        {
            // Back closes with OK too; the caller tells it apart from Upgrade only by this flag in
            // shared state.
            this.MyState[StateConstants.BACK] = "true";
            this.DialogResult = DialogResult.OK;
        }

		private void ReadyToUpgradeFormUpgrade_Click(object sender, System.EventArgs e)
		{
            this.DialogResult = DialogResult.OK;
		}

		private void ReadyToUpgradeFormCancel_Click(object sender, System.EventArgs e)
		{
			Form CancelForm = (Form)this.MyState[StateConstants.CANCELFORM];
			DialogResult res =	CancelForm.ShowDialog();
			// The button's own DialogResult of Cancel is applied before this Click handler runs,
			// so resetting to None keeps the form open unless the confirmation form returned
			// Cancel. Escape takes the same path through CancelButton.
			this.DialogResult  = DialogResult.None;

			//Cancel the form only if the user clicked yes in the cancel  megbox
			if (res == DialogResult.Cancel)
			{
				this.DialogResult  = res;
			}				
		}

        /// <summary>
        /// A close flagged by KeyDown is cancelled only when the reason is UserClosing. The flag is
        /// cleared either way, so the next close, such as one from a button's DialogResult, goes
        /// through.
        /// </summary>
        private void ReadyToUpgradeForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (bFormClosing)
            {
                if (e.CloseReason == CloseReason.UserClosing)
                    e.Cancel = true;
                bFormClosing = false;
            }
        }

        private void ReadyToUpgradeForm_Load(object sender, System.EventArgs e)
        {
            // The title is set before the try block, so a missing branding file cannot leave it
            // unset.
            this.Text = lss.LocalizedFormTitle;
            try
            {
                // A missing branding file jumps to the catch below, skipping the guide button
                // visibility line.
                System.Drawing.Image img = CommonUtil.LoadImageFromPath(@"External\Branding\518x58 Galleto Strip.bmp");
                pictureBox1.Image = img;
                pictureBox1.InitialImage = img;
                pictureBox1.ErrorImage = img;
                ReadyToUpgradeFormViewInstallGuide.Visible = MyOpts.Contains(CInstallOptions.Options.InstallGuideButton);
            }
            catch (System.IO.FileNotFoundException ex)
            {
                Trace.WriteLine("ReadyToUpgradeForm: Branding file " + ex.Message + " not found", TraceEventType.Warning.ToString());
            }
        }

        private void ReadyUpgradeFeatureList_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            // Blocks every collapse so the tree stays as ExpandAll left it; with ShowPlusMinus off
            // there is no expander glyph either.
            e.Cancel = true;
        }

        /// <summary>
        /// Answers OK without showing the form; upgrade features were already registered when the
        /// constructor ran.
        /// </summary>
        public DialogResult SilentCall()
        {

            return DialogResult.OK;
        }

        private void ReadyToUpgradeForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyPreview is on, so the form sees Alt+F4 even when a child control has focus.
            if (e.Alt == true && e.KeyCode == Keys.F4)
            {
                bFormClosing = true;
            }
        }

        private void ReadyToUpgradeFormViewInstallGuide_Click(object sender, EventArgs e)
        {
            // Dropping TopMost lets the guide window opened next appear above this form.
            this.TopMost = false;
            // The guide is located from the folder of the XML file path held in shared state.
            HelpFileNode.DisplayInstallGuide(Path.GetDirectoryName(props[StateConstants.XMLFILE] as string), MyOpts, props);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout from the form's resources. The feature list takes no tab stop and has
        /// BeforeCollapse wired to keep it expanded, and the Cancel button's DialogResult is the
        /// value the Cancel handler overrides.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReadyToUpgradeForm));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.ReadyToUpgradeFormCancel = new System.Windows.Forms.Button();
            this.ReadyToUpgradeFormUpgrade = new System.Windows.Forms.Button();
            this.ReadyToUpgradeFormBack = new System.Windows.Forms.Button();
            this.ReadyToUpgradeLabel = new System.Windows.Forms.Label();
            this.ReadyUpgradeFeatureList = new System.Windows.Forms.TreeView();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ReadyToUpgradeFormViewInstallGuide = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // ReadyToUpgradeFormCancel
            // 
            this.ReadyToUpgradeFormCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.ReadyToUpgradeFormCancel, "ReadyToUpgradeFormCancel");
            this.ReadyToUpgradeFormCancel.Name = "ReadyToUpgradeFormCancel";
            this.ReadyToUpgradeFormCancel.UseVisualStyleBackColor = true;
            this.ReadyToUpgradeFormCancel.Click += new System.EventHandler(this.ReadyToUpgradeFormCancel_Click);
            // 
            // ReadyToUpgradeFormUpgrade
            // 
            resources.ApplyResources(this.ReadyToUpgradeFormUpgrade, "ReadyToUpgradeFormUpgrade");
            this.ReadyToUpgradeFormUpgrade.Name = "ReadyToUpgradeFormUpgrade";
            this.ReadyToUpgradeFormUpgrade.UseVisualStyleBackColor = true;
            this.ReadyToUpgradeFormUpgrade.Click += new System.EventHandler(this.ReadyToUpgradeFormUpgrade_Click);
            // 
            // ReadyToUpgradeFormBack
            // 
            resources.ApplyResources(this.ReadyToUpgradeFormBack, "ReadyToUpgradeFormBack");
            this.ReadyToUpgradeFormBack.Name = "ReadyToUpgradeFormBack";
            this.ReadyToUpgradeFormBack.UseVisualStyleBackColor = true;
            this.ReadyToUpgradeFormBack.Click += new System.EventHandler(this.ReadyToUpgradeFormBack_Click);
            // 
            // ReadyToUpgradeLabel
            // 
            resources.ApplyResources(this.ReadyToUpgradeLabel, "ReadyToUpgradeLabel");
            this.ReadyToUpgradeLabel.BackColor = System.Drawing.SystemColors.Window;
            this.ReadyToUpgradeLabel.Name = "ReadyToUpgradeLabel";
            // 
            // ReadyUpgradeFeatureList
            // 
            this.ReadyUpgradeFeatureList.BackColor = System.Drawing.SystemColors.Window;
            this.ReadyUpgradeFeatureList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.ReadyUpgradeFeatureList, "ReadyUpgradeFeatureList");
            this.ReadyUpgradeFeatureList.Name = "ReadyUpgradeFeatureList";
            this.ReadyUpgradeFeatureList.ShowPlusMinus = false;
            this.ReadyUpgradeFeatureList.TabStop = false;
            this.ReadyUpgradeFeatureList.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.ReadyUpgradeFeatureList_BeforeCollapse);
            // 
            // textBox2
            // 
            this.textBox2.BackColor = System.Drawing.SystemColors.Control;
            this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBox2, "textBox2");
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // ReadyToUpgradeFormViewInstallGuide
            // 
            resources.ApplyResources(this.ReadyToUpgradeFormViewInstallGuide, "ReadyToUpgradeFormViewInstallGuide");
            this.ReadyToUpgradeFormViewInstallGuide.Name = "ReadyToUpgradeFormViewInstallGuide";
            this.ReadyToUpgradeFormViewInstallGuide.UseVisualStyleBackColor = true;
            this.ReadyToUpgradeFormViewInstallGuide.Click += new System.EventHandler(this.ReadyToUpgradeFormViewInstallGuide_Click);
            // 
            // ReadyToUpgradeForm
            // 
            this.AcceptButton = this.ReadyToUpgradeFormUpgrade;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.ReadyToUpgradeFormCancel;
            this.ControlBox = false;
            this.Controls.Add(this.ReadyToUpgradeFormViewInstallGuide);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.ReadyUpgradeFeatureList);
            this.Controls.Add(this.ReadyToUpgradeLabel);
            this.Controls.Add(this.ReadyToUpgradeFormBack);
            this.Controls.Add(this.ReadyToUpgradeFormUpgrade);
            this.Controls.Add(this.ReadyToUpgradeFormCancel);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReadyToUpgradeForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ReadyToUpgradeForm_FormClosing);
            this.Load += new System.EventHandler(this.ReadyToUpgradeForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ReadyToUpgradeForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        
    }
}
