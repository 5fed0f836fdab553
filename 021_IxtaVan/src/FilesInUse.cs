/*
 * Shows a top-most dialog that lists the file names passed in and lets the user pick Retry, Ignore
 * or Cancel, which the caller reads back as the form's DialogResult. The constructor pulls options
 * and localized strings from the shared property table. Load adds branding and shows the
 * install-guide button only when the options ask for it. KeyDown and FormClosing work together to
 * block a close by Alt+F4.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

namespace IxtaVan
{
    /// <summary>
    /// Dialog that asks user what to do after finding files in use.
    /// </summary>
    public class FilesInUse : Form
    {
        /// <summary>
        /// Taken from the property table; Load checks it for InstallGuideButton, and the guide
        /// handler passes it on.
        /// </summary>
        private CInstallOptions MyOpts;

        private List<string> FileList;

        /// <summary>
        /// Caller's shared table, also the source of the XML file path used by the install-guide
        /// handler.
        /// </summary>
        private System.Collections.Hashtable props;
        private LocalizedStrings lss;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button FilesInUseTryAgain;
        private System.Windows.Forms.Button FilesInUseNext;
        private System.Windows.Forms.Button FilesInUseCancel;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.ListBox FileListBox;
        private System.Windows.Forms.PictureBox WWStripPic;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button FilesInUseViewInstallGuide;
        /// <summary>
        /// Set by KeyDown on Alt+F4 and cleared by the next FormClosing, so it affects only the
        /// close that key press starts.
        /// </summary>
        private bool bFormClosing = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public FilesInUse(List<string> _files,
                    System.Collections.Hashtable _props)
        {
            // Any exception, such as a missing table entry, is traced and swallowed, so
            // construction itself never throws.
            try
            {
                InitializeComponent();
                props = _props;
                MyOpts = props[StateConstants.OPTIONS] as CInstallOptions;
                lss = props[StateConstants.LOCALIZECLASS] as LocalizedStrings;
                this.Text = lss.LocalizedFormTitle;
                FileList = _files;
                foreach (string s in FileList)
                {
                    FileListBox.Items.Add(s);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Exception caught in FilesInUse constructor" + ex.Message + ex.StackTrace, TraceEventType.Warning.ToString());
            }

        }

        # region event handlers

        /// <summary>
        /// Each button handler sets DialogResult, which closes the form and becomes the caller's
        /// result; it replaces the Cancel that the designer gives every button.
        /// </summary>
        private void FilesInUseTryAgain_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Retry;
        }

        private void FilesInUseNext_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Ignore;
        }


        private void FilesInUseCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void FilesInUse_Load(object sender, EventArgs e)
        {
            try
            {
                // load branding pictures
                System.Drawing.Image img =
                    CommonUtil.LoadImageFromPath(@"External\Branding\518x58 Galleto Strip.bmp");
                // The same image is used as the normal, initial and error image.
                WWStripPic.Image = img;
                WWStripPic.InitialImage = img;
                WWStripPic.ErrorImage = img;

                FilesInUseViewInstallGuide.Visible
                    = this.MyOpts.Contains(CInstallOptions.Options.InstallGuideButton);
                
            }
            catch (System.IO.FileNotFoundException ex)
            {
                // Only a missing file is handled here; any other exception leaves Load.
                System.Diagnostics.Trace.WriteLine("FilesInUse: Branding file " + ex.Message + " not found",
                                                   TraceEventType.Information.ToString());
            }
        }

        private void FilesInUse_FormClosing(object sender, FormClosingEventArgs e)
        {
            // If the user has pressed Alt+F4, do not allow them to cancel
            // setup by closing the dialog!.
            if (bFormClosing)
            {
                // Only a UserClosing close is cancelled; the flag is then cleared either way so
                // later closes are not blocked.
                if (e.CloseReason == CloseReason.UserClosing)
                    e.Cancel = true;
                bFormClosing = false;
            }
        }

        private void FilesInUse_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so the form sees these keys before the focused control.
            if (e.Alt == true && e.KeyCode == Keys.F4)
                bFormClosing = true;
        }
        #endregion

        /// <summary>
        /// Returns OK without showing the form or looking at the files.
        /// </summary>
        public DialogResult SilentCall()
        {
           return DialogResult.OK;
        }

        private void FilesInUseViewInstallGuide_Click(object sender, EventArgs e)
	    {
            // Drops TopMost so the guide window is not kept behind this dialog.
            this.TopMost = false;
            HelpFileNode.DisplayInstallGuide(
                System.IO.Path.GetDirectoryName(props[StateConstants.XMLFILE] as string),
                MyOpts, props);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton is Next, so Enter gives Ignore; CancelButton makes Esc give Cancel;
        /// ControlBox false removes the title-bar close box.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilesInUse));
            this.FilesInUseTryAgain = new System.Windows.Forms.Button();
            this.FilesInUseNext = new System.Windows.Forms.Button();
            this.FilesInUseCancel = new System.Windows.Forms.Button();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.FileListBox = new System.Windows.Forms.ListBox();
            this.WWStripPic = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.FilesInUseViewInstallGuide = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPic)).BeginInit();
            this.SuspendLayout();
            // 
            // FilesInUseTryAgain
            // 
            resources.ApplyResources(this.FilesInUseTryAgain, "FilesInUseTryAgain");
            this.FilesInUseTryAgain.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.FilesInUseTryAgain.Name = "FilesInUseTryAgain";
            this.FilesInUseTryAgain.UseVisualStyleBackColor = true;
            this.FilesInUseTryAgain.Click += new System.EventHandler(this.FilesInUseTryAgain_Click);
            // 
            // FilesInUseNext
            // 
            resources.ApplyResources(this.FilesInUseNext, "FilesInUseNext");
            this.FilesInUseNext.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.FilesInUseNext.Name = "FilesInUseNext";
            this.FilesInUseNext.UseVisualStyleBackColor = true;
            this.FilesInUseNext.Click += new System.EventHandler(this.FilesInUseNext_Click);
            // 
            // FilesInUseCancel
            // 
            resources.ApplyResources(this.FilesInUseCancel, "FilesInUseCancel");
            this.FilesInUseCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.FilesInUseCancel.Name = "FilesInUseCancel";
            this.FilesInUseCancel.UseVisualStyleBackColor = true;
            this.FilesInUseCancel.Click += new System.EventHandler(this.FilesInUseCancel_Click);
            // 
            // textBox2
            // 
            this.textBox2.BackColor = System.Drawing.SystemColors.Control;
            this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBox2, "textBox2");
            this.textBox2.Name = "textBox2";
            this.textBox2.TabStop = false;
            // 
            // FileListBox
            // 
            resources.ApplyResources(this.FileListBox, "FileListBox");
            this.FileListBox.FormattingEnabled = true;
            this.FileListBox.Name = "FileListBox";
            this.FileListBox.SelectionMode = System.Windows.Forms.SelectionMode.None;
            // 
            // WWStripPic
            // 
            resources.ApplyResources(this.WWStripPic, "WWStripPic");
            this.WWStripPic.Name = "WWStripPic";
            this.WWStripPic.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Name = "label2";
            // 
            // FilesInUseViewInstallGuide
            // 
            resources.ApplyResources(this.FilesInUseViewInstallGuide, "FilesInUseViewInstallGuide");
            this.FilesInUseViewInstallGuide.Name = "FilesInUseViewInstallGuide";
            this.FilesInUseViewInstallGuide.UseVisualStyleBackColor = true;
            this.FilesInUseViewInstallGuide.Click += new System.EventHandler(this.FilesInUseViewInstallGuide_Click);
            // 
            // FilesInUse
            // 
            this.AcceptButton = this.FilesInUseNext;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.FilesInUseCancel;
            this.ControlBox = false;
            this.Controls.Add(this.FilesInUseViewInstallGuide);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.WWStripPic);
            this.Controls.Add(this.FileListBox);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.FilesInUseCancel);
            this.Controls.Add(this.FilesInUseNext);
            this.Controls.Add(this.FilesInUseTryAgain);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FilesInUse";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FilesInUse_FormClosing);
            this.Load += new System.EventHandler(this.FilesInUse_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FilesInUse_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPic)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
     }
}
