/*
 * Shows the confirmation step before installation. The constructor reads the shared state
 * Hashtable, ends feature data collection if it is still pending, and fills a tree with the
 * visible features marked for install. Each button only sets DialogResult, and Back also writes a
 * flag into that same Hashtable for the caller to read. Cancel defers to a separate confirmation
 * form kept in the state. An Alt+F4 press is noted by KeyDown so that FormClosing can veto it, and
 * SilentCall gives the same OK answer without showing anything.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Diagnostics;

namespace IxtaVan
{
    public class ReadyToInstallForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared installer state; paramlist below refers to the same Hashtable, so a write through
        /// either name lands in the object the caller passed in.
        /// </summary>
        private Hashtable    props;
        private CInstallOptions MyOpts;
        private Hashtable paramlist;
        private LocalizedStrings lss;
        /// <summary>
        /// Set by KeyDown on Alt+F4 and consumed by the next FormClosing, which cancels a user
        /// close and clears it.
        /// </summary>
        private bool bFormClosing = false;
        private System.ComponentModel.IContainer components = null;
		private Button ReadyToInstallFormBack;
		private Button ReadyToInstallFormInstall;
		private Button ReadyToInstallFormCancel;
		protected internal System.Windows.Forms.TreeView ReadyFormFeatureList;
        private System.Windows.Forms.PictureBox WWStripPic;
        private System.Windows.Forms.Label ReadyToInstallLabel;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Panel panel1;
        private Button ReadyToInstallFormViewInstallGuide;
		public ReadyToInstallForm(Hashtable somedata)
		{
            try
            {
                props = somedata;
                MyOpts = props[StateConstants.OPTIONS] as CInstallOptions;
                Trace.WriteLine("Entering ReadyToInstall ctor", TraceEventType.Information.ToString());
                this.paramlist = somedata;

                lss = this.paramlist[StateConstants.LOCALIZECLASS] as LocalizedStrings;
                this.InitializeComponent();
                CollectFeatureData cfd = this.paramlist[StateConstants.FEATUREDATACOLLECTOR] as CollectFeatureData;
                // Ended before LISTFEATURENODES is read, so the tree is built from the collector's
                // completed work.
                if (cfd.NeedToWait)
                {
                    cfd.EndCollectingMsiFeatureData();
                }
                this.Text = lss.LocalizedFormTitle;
                FeatureCollection fc = this.paramlist[StateConstants.LISTFEATURENODES] as FeatureCollection;
                Trace.WriteLine("Total feature = " + Convert.ToString(fc.Count), TraceEventType.Information.ToString());
                ReadyFormFeatureList.BeginUpdate();
                // Only features marked CheckedForInstall, not HiddenInUI and with an MSI product
                // GUID are shown. For A (no parent), then B and C (both parent P): A becomes a
                // root. B finds no P, so a root keyed and titled P is made with B under it. C
                // finds P and goes beneath it unless a node keyed C already exists.
                foreach (FeatureNode tempNode in fc)
                {
                    if (tempNode.SelectedState.Equals(FeatureNode.SelectedStates.CheckedForInstall))
                    {
                        Trace.WriteLine("Ready To Install Feature name " + tempNode.FeatureName + " with Guid  " + tempNode.MSIProdGuid, TraceEventType.Information.ToString());
                        if (!tempNode.ContainsFeatureState(FeatureNode.FeatureStates.HiddenInUI))
                        {
                            if (tempNode.MSIProdGuid != null)
                            {
                                // A feature with no parent gets an empty array, which routes it to
                                // the root branch below, where it is added without a duplicate
                                // check.
                                TreeNode[] tnodes = tempNode.FeatureParent == null ? new TreeNode[0] : ReadyFormFeatureList.Nodes.Find(tempNode.FeatureParent, true);
                                int searchcount = tnodes.GetLength(0);
                                if (searchcount == 0)
                                {
                                    //Add Parent node to the Readytoinstall list
                                    if (tempNode.FeatureParent != null)
                                    {
                                        // The parent is not looked up among the features, so its
                                        // node shows the raw parent name as both key and text.
                                        ReadyFormFeatureList.Nodes.Add(tempNode.FeatureParent, tempNode.FeatureParent);
                                        TreeNode[] tparentnodes = ReadyFormFeatureList.Nodes.Find(tempNode.FeatureParent, true);
                                        tparentnodes[0].Nodes.Add(tempNode.FeatureName, tempNode.FeatureTitle);
                                    }
                                    else
                                    {
                                        ReadyFormFeatureList.Nodes.Add(tempNode.FeatureName, tempNode.FeatureTitle);
                                    }
                                }
                                else
                                {
                                    // Now we should add the Child Node for the corresponding parent Node
                                    TreeNode[] tfeat = ReadyFormFeatureList.Nodes.Find(tempNode.FeatureName, true);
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
                ReadyFormFeatureList.ExpandAll();
                ReadyFormFeatureList.EndUpdate();

                Trace.WriteLine("Exited from ReadytoInstallForm C'tor", TraceEventType.Information.ToString());
            }
            catch (Exception ex)
            {
                // A failure is only traced; the form still opens with whatever the tree held when
                // it stopped.
                Trace.WriteLine("Exception caught in ReadyToInstallForm constructor" + ex.Message + ex.StackTrace, TraceEventType.Warning.ToString());
            }

		}

        /// <summary>
        /// Answers OK without showing the form, the same result as pressing Install.
        /// </summary>
        public DialogResult SilentCall()
        {
            Trace.WriteLine("SilentCall of ReadyToInstallForm completed", TraceEventType.Information.ToString());
            return DialogResult.OK;
        }

        private void ReadyToInstallFormBack_Click(object sender, System.EventArgs e)
		{
            Trace.WriteLine("User clicked to Back Button", TraceEventType.Information.ToString());
			// Back also closes with OK; the caller tells it apart from Install only by this string
			// flag in the shared state.
			this.paramlist[StateConstants.BACK] = "true";
			this.DialogResult = DialogResult.OK;
		}

		private void ReadyToInstallFormInstall_Click(object sender, System.EventArgs e)
		{
            Trace.WriteLine("User  clicked to install", TraceEventType.Information.ToString());
			this.DialogResult = DialogResult.OK;
		}

		private void ReadyToInstallFormCancel_Click(object sender, System.EventArgs e)
		{
            Trace.WriteLine("User clicked to Cancel button in readyToInstallForm", TraceEventType.Information.ToString());
			Form CancelForm = (Form)this.paramlist[StateConstants.CANCELFORM];
			// Shown modally; Escape reaches this handler too, because this button is the form's
			// CancelButton.
			DialogResult res =	CancelForm.ShowDialog();
			// The button's own DialogResult of Cancel is applied to the form before this Click
			// handler runs, so it is reset to None here to keep the form open unless the
			// confirmation form also returned Cancel.
			this.DialogResult  = DialogResult.None;

			//Cancel the form only if the user clicked yes in the cancel  megbox
			if (res == DialogResult.Cancel)
			{
				this.DialogResult  = res;
			}				
		}

        /// <summary>
        /// With ControlBox off there is no close box, so Alt+F4 is the user's close path. A close
        /// flagged by KeyDown is cancelled only when the reason is UserClosing, and the flag is
        /// cleared either way so that later closes go through.
        /// </summary>
        private void ReadyToInstallForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (bFormClosing)
            {
                if (e.CloseReason == CloseReason.UserClosing)
                    e.Cancel = true;
                bFormClosing = false;
            }
        }
        private void ReadyToInstallForm_Load(object sender, System.EventArgs e)
        {
            try
            {
                // A missing branding file raises FileNotFoundException, caught below, which also
                // skips the guide button line so that it keeps its designer visibility.
                System.Drawing.Image img = CommonUtil.LoadImageFromPath(@"External\Branding\518x58 Galleto Strip.bmp");
                WWStripPic.Image = img;
                WWStripPic.InitialImage = img;
                WWStripPic.ErrorImage = img;
                ReadyToInstallFormViewInstallGuide.Visible = MyOpts.Contains(CInstallOptions.Options.InstallGuideButton);
            }
            catch (System.IO.FileNotFoundException ex)
            {
                Trace.WriteLine("ReadyToInstallForm: Branding file " + ex.Message + " not found", TraceEventType.Warning.ToString());
            }
        }
        private void ReadyToInstallForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyPreview is on, so the form sees Alt+F4 even when a child control has focus.
            if (e.Alt == true && e.KeyCode == Keys.F4)
            {
                bFormClosing = true;
            }
        }

        private void ReadyToInstallFormViewInstallGuide_Click(object sender, EventArgs e)
        {
            // Dropping TopMost lets the guide window opened next appear above this form.
            this.TopMost = false;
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
        /// Designer layout, with texts and positions taken from the form's resources. The Cancel
        /// button is also the form's CancelButton and carries DialogResult.Cancel, which the Cancel
        /// handler overrides.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReadyToInstallForm));
            this.ReadyToInstallFormBack = new System.Windows.Forms.Button();
            this.ReadyToInstallFormInstall = new System.Windows.Forms.Button();
            this.ReadyToInstallFormCancel = new System.Windows.Forms.Button();
            this.ReadyFormFeatureList = new System.Windows.Forms.TreeView();
            this.ReadyToInstallLabel = new System.Windows.Forms.Label();
            this.WWStripPic = new System.Windows.Forms.PictureBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ReadyToInstallFormViewInstallGuide = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPic)).BeginInit();
            this.SuspendLayout();
            // 
            // ReadyToInstallFormBack
            // 
            resources.ApplyResources(this.ReadyToInstallFormBack, "ReadyToInstallFormBack");
            this.ReadyToInstallFormBack.Name = "ReadyToInstallFormBack";
            this.ReadyToInstallFormBack.UseVisualStyleBackColor = true;
            this.ReadyToInstallFormBack.Click += new System.EventHandler(this.ReadyToInstallFormBack_Click);
            // 
            // ReadyToInstallFormInstall
            // 
            resources.ApplyResources(this.ReadyToInstallFormInstall, "ReadyToInstallFormInstall");
            this.ReadyToInstallFormInstall.Name = "ReadyToInstallFormInstall";
            this.ReadyToInstallFormInstall.UseVisualStyleBackColor = true;
            this.ReadyToInstallFormInstall.Click += new System.EventHandler(this.ReadyToInstallFormInstall_Click);
            // 
            // ReadyToInstallFormCancel
            // 
            this.ReadyToInstallFormCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.ReadyToInstallFormCancel, "ReadyToInstallFormCancel");
            this.ReadyToInstallFormCancel.Name = "ReadyToInstallFormCancel";
            this.ReadyToInstallFormCancel.UseVisualStyleBackColor = true;
            this.ReadyToInstallFormCancel.Click += new System.EventHandler(this.ReadyToInstallFormCancel_Click);
            // 
            // ReadyFormFeatureList
            // 
            this.ReadyFormFeatureList.BackColor = System.Drawing.SystemColors.Window;
            this.ReadyFormFeatureList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.ReadyFormFeatureList, "ReadyFormFeatureList");
            this.ReadyFormFeatureList.Name = "ReadyFormFeatureList";
            this.ReadyFormFeatureList.ShowPlusMinus = false;
            // 
            // ReadyToInstallLabel
            // 
            resources.ApplyResources(this.ReadyToInstallLabel, "ReadyToInstallLabel");
            this.ReadyToInstallLabel.BackColor = System.Drawing.SystemColors.Window;
            this.ReadyToInstallLabel.Name = "ReadyToInstallLabel";
            // 
            // WWStripPic
            // 
            resources.ApplyResources(this.WWStripPic, "WWStripPic");
            this.WWStripPic.Name = "WWStripPic";
            this.WWStripPic.TabStop = false;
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
            // ReadyToInstallFormViewInstallGuide
            // 
            resources.ApplyResources(this.ReadyToInstallFormViewInstallGuide, "ReadyToInstallFormViewInstallGuide");
            this.ReadyToInstallFormViewInstallGuide.Name = "ReadyToInstallFormViewInstallGuide";
            this.ReadyToInstallFormViewInstallGuide.UseVisualStyleBackColor = true;
            this.ReadyToInstallFormViewInstallGuide.Click += new System.EventHandler(this.ReadyToInstallFormViewInstallGuide_Click);
            // 
            // ReadyToInstallForm
            // 
            this.AcceptButton = this.ReadyToInstallFormInstall;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.ReadyToInstallFormCancel;
            this.ControlBox = false;
            this.Controls.Add(this.ReadyToInstallFormViewInstallGuide);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.ReadyToInstallLabel);
            this.Controls.Add(this.WWStripPic);
            this.Controls.Add(this.ReadyFormFeatureList);
            this.Controls.Add(this.ReadyToInstallFormCancel);
            this.Controls.Add(this.ReadyToInstallFormInstall);
            this.Controls.Add(this.ReadyToInstallFormBack);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReadyToInstallForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ReadyToInstallForm_FormClosing);
            this.Load += new System.EventHandler(this.ReadyToInstallForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ReadyToInstallForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPic)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
	}
}
