using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Security.Principal;
using System.ComponentModel;

namespace IxtaVan
{
    public partial class MinGuiForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar MinGuiProgressbar;
        private System.Windows.Forms.TextBox ProgressText;
        private System.Windows.Forms.TextBox ProdNamText;
        private System.Windows.Forms.PictureBox WWStripPic;
        private System.Windows.Forms.Label FeaturesInstallingLabel;
        private System.Windows.Forms.Label ProgressUpdatingLaabel;

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            MinGuiProgressbar.Value = 100;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
		}
        private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MinGuiForm));
            this.MinGuiProgressbar = new System.Windows.Forms.ProgressBar();
            this.ProgressText = new System.Windows.Forms.TextBox();
            this.ProdNamText = new System.Windows.Forms.TextBox();
            this.WWStripPic = new System.Windows.Forms.PictureBox();
            this.FeaturesInstallingLabel = new System.Windows.Forms.Label();
            this.ProgressUpdatingLaabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPic)).BeginInit();
            this.SuspendLayout();
            // 
            // MinGuiProgressbar
            // 
            resources.ApplyResources(this.MinGuiProgressbar, "MinGuiProgressbar");
            this.MinGuiProgressbar.Name = "MinGuiProgressbar";
            this.MinGuiProgressbar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // ProgressText
            // 
            this.ProgressText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ProgressText.CausesValidation = false;
            resources.ApplyResources(this.ProgressText, "ProgressText");
            this.ProgressText.Name = "ProgressText";
            this.ProgressText.ReadOnly = true;
            this.ProgressText.TabStop = false;
            // 
            // ProdNamText
            // 
            this.ProdNamText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.ProdNamText, "ProdNamText");
            this.ProdNamText.Name = "ProdNamText";
            this.ProdNamText.ReadOnly = true;
            this.ProdNamText.TabStop = false;
            // 
            // WWStripPic
            // 
            resources.ApplyResources(this.WWStripPic, "WWStripPic");
            this.WWStripPic.Name = "WWStripPic";
            this.WWStripPic.TabStop = false;
            // 
            // FeaturesInstallingLabel
            // 
            resources.ApplyResources(this.FeaturesInstallingLabel, "FeaturesInstallingLabel");
            this.FeaturesInstallingLabel.BackColor = System.Drawing.SystemColors.Window;
            this.FeaturesInstallingLabel.Name = "FeaturesInstallingLabel";
            // 
            // ProgressUpdatingLaabel
            // 
            resources.ApplyResources(this.ProgressUpdatingLaabel, "ProgressUpdatingLaabel");
            this.ProgressUpdatingLaabel.BackColor = System.Drawing.SystemColors.Window;
            this.ProgressUpdatingLaabel.Name = "ProgressUpdatingLaabel";
            // 
            // MinGuiForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.FeaturesInstallingLabel);
            this.Controls.Add(this.ProgressUpdatingLaabel);
            this.Controls.Add(this.WWStripPic);
            this.Controls.Add(this.ProdNamText);
            this.Controls.Add(this.ProgressText);
            this.Controls.Add(this.MinGuiProgressbar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MinGuiForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MinGuiForm_FormClosing);
            this.Load += new System.EventHandler(this.MinGuiForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MinGuiForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPic)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
        #endregion

    }
}
