/*
 * Shows the welcome page for an upgrade, with the product name and, when known, the version and
 * build being installed. The constructor fills these texts from the shared state table and loads a
 * branding bitmap. Next closes with OK. Cancel, and a user close while no result is set, both go
 * through the shared confirmation form.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Diagnostics;
using System.Drawing;
using Microsoft.Win32;

namespace IxtaVan
{
    /// <summary>
    /// Welcome form shown when upgrading the product.  It shows the product name and
    /// the version and build being installed.
    /// </summary>
    public class WelcomeUpgradeForm : Form
    {
        /// <summary>
        /// Shared installer state table; the constructor reads the product name and versions from
        /// it and Cancel reads the confirmation form.
        /// </summary>
        private Hashtable MyState;

        private System.ComponentModel.IContainer components = null;
        private Button WelcomeUpgradeFormCancel;
        private Button WelcomeUpgradeFormNext;
        private PictureBox pictureBox1;
        private TextBox WelcomeUpgradeText;
        private TextBox VersionUpgradeText;

        /// <summary>
        /// The ctor for the WelcomeUpgradeForm.
        /// </summary>
        [SecuritySafeCritical]
        public WelcomeUpgradeForm(Hashtable _state)
        {
            try
            {
                MyState = _state;
                InitializeComponent();

                // Load branding images
                try
                {
                    Image ThisImage = CommonUtil.LoadImageFromPath(@"External\Branding\Welcome.bmp");
                    this.pictureBox1.Image = ThisImage;
                }
                catch (FileNotFoundException err)
                {
                    System.Diagnostics.Trace.WriteLine("WelcomeUpgradeForm: Branding file " + err.Message + " not found", TraceEventType.Warning.ToString());
                }

                this.Text = MyState[StateConstants.MAINPRODUCTNAME].ToString();
                // Appends to the welcome text the designer resources already put in the box.
                this.WelcomeUpgradeText.Text += MyState[StateConstants.MAINPRODUCTNAME].ToString();
                                
                // Example: DISPLAYVERSION "2.1" and BUILDVERSION "340" add "2.1 Build 340"; a
                // missing entry just leaves its part out.
                if (MyState[StateConstants.DISPLAYVERSION] != null)
                {
                    string displayVersion = MyState[StateConstants.DISPLAYVERSION] as string;
                    VersionUpgradeText.Text += displayVersion + " ";
                }

                if (MyState[StateConstants.BUILDVERSION] != null)
                {
                    string buildvalue = MyState[StateConstants.BUILDVERSION] as string;
                    VersionUpgradeText.Text += "Build " + buildvalue;
                }


            }
            catch (Exception err)
            {
                Trace.WriteLine("Exception caught in WelcomeUpgradeForm constructor" + err.Message + err.StackTrace, TraceEventType.Warning.ToString());
            }
        }

        private void WelcomeUpgradeFormNext_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void WelcomeUpgradeFormCancel_Click(object sender, EventArgs e)
        {
            Form WhichForm = (Form)MyState[StateConstants.CANCELFORM];
            DialogResult TempResult = WhichForm.ShowDialog();
            // Resets the Cancel result the button itself applied, so the form closes only if the
            // confirmation returns Cancel.
            DialogResult = DialogResult.None;
            if (TempResult == DialogResult.Cancel)
            {
                DialogResult = TempResult;
            }
        }

        private void WelcomeUpgradeForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A close by the user with no result set, such as from the title bar, goes through the
            // same confirmation as the Cancel button.
            if(e.CloseReason == CloseReason.UserClosing && this.DialogResult == DialogResult.None)
            {
                WelcomeUpgradeFormCancel_Click(sender, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.TextBox ClickNext;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WelcomeUpgradeForm));
            this.WelcomeUpgradeFormCancel = new System.Windows.Forms.Button();
            this.WelcomeUpgradeFormNext = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.WelcomeUpgradeText = new System.Windows.Forms.TextBox();
            this.VersionUpgradeText = new System.Windows.Forms.TextBox();
            ClickNext = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // ClickNext
            // 
            ClickNext.BackColor = System.Drawing.SystemColors.Control;
            ClickNext.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(ClickNext, "ClickNext");
            ClickNext.Name = "ClickNext";
            ClickNext.ReadOnly = true;
            // 
            // WelcomeUpgradeFormCancel
            // 
            this.WelcomeUpgradeFormCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.WelcomeUpgradeFormCancel, "WelcomeUpgradeFormCancel");
            this.WelcomeUpgradeFormCancel.Name = "WelcomeUpgradeFormCancel";
            this.WelcomeUpgradeFormCancel.UseVisualStyleBackColor = true;
            this.WelcomeUpgradeFormCancel.Click += new System.EventHandler(this.WelcomeUpgradeFormCancel_Click);
            // 
            // WelcomeUpgradeFormNext
            // 
            resources.ApplyResources(this.WelcomeUpgradeFormNext, "WelcomeUpgradeFormNext");
            this.WelcomeUpgradeFormNext.Name = "WelcomeUpgradeFormNext";
            this.WelcomeUpgradeFormNext.UseVisualStyleBackColor = true;
            this.WelcomeUpgradeFormNext.Click += new System.EventHandler(this.WelcomeUpgradeFormNext_Click);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // WelcomeUpgradeText
            // 
            this.WelcomeUpgradeText.BackColor = System.Drawing.SystemColors.Window;
            this.WelcomeUpgradeText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.WelcomeUpgradeText, "WelcomeUpgradeText");
            this.WelcomeUpgradeText.Name = "WelcomeUpgradeText";
            this.WelcomeUpgradeText.ReadOnly = true;
            this.WelcomeUpgradeText.TabStop = false;
            // 
            // VersionUpgradeText
            // 
            this.VersionUpgradeText.BackColor = System.Drawing.SystemColors.Window;
            this.VersionUpgradeText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.VersionUpgradeText, "VersionUpgradeText");
            this.VersionUpgradeText.Name = "VersionUpgradeText";
            this.VersionUpgradeText.ReadOnly = true;
            // 
            // WelcomeUpgradeForm
            // 
            this.AcceptButton = this.WelcomeUpgradeFormNext;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.WelcomeUpgradeFormCancel;
            this.Controls.Add(this.VersionUpgradeText);
            this.Controls.Add(ClickNext);
            this.Controls.Add(this.WelcomeUpgradeText);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.WelcomeUpgradeFormNext);
            this.Controls.Add(this.WelcomeUpgradeFormCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WelcomeUpgradeForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WelcomeUpgradeForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
