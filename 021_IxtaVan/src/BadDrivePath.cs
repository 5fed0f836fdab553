/*
 * Shows a fixed-size warning dialog with a picture, read-only text and an OK button, with layout
 * and text taken from the form's resources. Exceptions during setup are traced as warnings, not
 * rethrown.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace IxtaVan
{
    public class BadDrivePath : Form
    {
        private System.ComponentModel.IContainer components = null;
        private PictureBox WarningPic;
        private TextBox CanceledText;
        private Button BadDrivePathOK;

        public BadDrivePath()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception exception)
            {
                // Category is the string "Warning"; the form may then be only partly built.
                Trace.WriteLine(@" Exception caught in BadDrivePath constructor. Exception: " + exception.Message + " Stack trace is " + exception.StackTrace, TraceEventType.Warning.ToString());
            }
        }

        private void BadDrivePathOK_Click(object sender, EventArgs e)
        {
            // On a form opened with ShowDialog, this closes it and returns OK.
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BadDrivePath));
            CanceledText = new TextBox();
            BadDrivePathOK = new Button();
            WarningPic = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(WarningPic)).BeginInit();
            SuspendLayout();
            // 
            // CanceledText
            // 
            CanceledText.BackColor = SystemColors.Control;
            CanceledText.BorderStyle = BorderStyle.None;
            resources.ApplyResources(CanceledText, "CanceledText");
            CanceledText.Name = "CanceledText";
            CanceledText.ReadOnly = true;
            CanceledText.TabStop = false;
            // 
            // BadDrivePathOK
            // 
            resources.ApplyResources(BadDrivePathOK, "BadDrivePathOK");
            BadDrivePathOK.Name = "BadDrivePathOK";
            BadDrivePathOK.UseVisualStyleBackColor = true;
            BadDrivePathOK.Click += new EventHandler(BadDrivePathOK_Click);
            // 
            // WarningPic
            // 
            WarningPic.Image = Properties.Resources.warning;
            resources.ApplyResources(WarningPic, "WarningPic");
            WarningPic.Name = "WarningPic";
            WarningPic.TabStop = false;
            // 
            // BadDrivePath
            // 
            AcceptButton = BadDrivePathOK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            ControlBox = false;
            Controls.Add(BadDrivePathOK);
            Controls.Add(CanceledText);
            Controls.Add(WarningPic);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BadDrivePath";
            ((System.ComponentModel.ISupportInitialize)(WarningPic)).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

    }
}
