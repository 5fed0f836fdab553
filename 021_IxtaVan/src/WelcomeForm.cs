/*
 * Shows a fixed-size welcome dialog whose picture, welcome line, version line and title come from
 * a caller-supplied Hashtable of shared state. Next closes the dialog with OK. Cancel, the Escape
 * key and a user close all lead to a confirmation form taken from the same table, and the dialog
 * ends as Cancel only if that form returns Cancel.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace IxtaVan {
	public class WelcomeForm : System.Windows.Forms.Form	{
		/// <summary>
		/// Shared state table; must hold the product name and the confirmation form, while the
		/// version entries are optional.
		/// </summary>
		Hashtable parmlist;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.TextBox WelcomeText;
        private System.Windows.Forms.Button WelcomeFormNext;
        private System.Windows.Forms.Button WelcomeFormCancel;
        private System.Windows.Forms.TextBox ClickNext;
        private System.Windows.Forms.TextBox VersionText;
		public WelcomeForm(Hashtable _somedata) {
			Trace.WriteLine("WelcomeForm ctor", TraceEventType.Information.ToString());
			parmlist = _somedata;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            
            try 
            {
                // A missing branding file is logged and the picture stays empty; other exceptions
                // propagate.
                Image img = CommonUtil.LoadImageFromPath("External\\Branding\\Welcome.bmp");
                pictureBox1.Image = img;
            }
            catch (FileNotFoundException FNFe)
            {
                Trace.WriteLine("Welcome: Branding file " + FNFe.Message + " not found", TraceEventType.Warning.ToString()); 
            }
            WelcomeText.Text = WelcomeText.Text + parmlist[StateConstants.MAINPRODUCTNAME];
            if (parmlist[StateConstants.DISPLAYVERSION] != null) {
                // A non-string value becomes null and concatenates as empty text. With display
                // "2.1" and build "417" the line gains "2.1 Build 417".
                string displayVersion = parmlist[StateConstants.DISPLAYVERSION] as string;
                this.VersionText.Text = this.VersionText.Text + displayVersion + " ";
                } // end if
            if (parmlist[StateConstants.BUILDVERSION] != null) {
                string buildVersion = parmlist[StateConstants.BUILDVERSION] as string;
                this.VersionText.Text = this.VersionText.Text + "Build " + buildVersion;
                } // end if
            // Change form title to be name of main package
            this.Text = parmlist[StateConstants.MAINPRODUCTNAME].ToString();

		}
		private void WelcomeFormNext_Click(object sender, System.EventArgs e) {
			this.DialogResult = DialogResult.OK;
		}

		private void WelcomeFormCancel_Click(object sender, System.EventArgs e) {
			Form f = (Form)(parmlist[StateConstants.CANCELFORM]);
			int x;
			int y;
			// Centres the confirmation form: a 500x400 dialog and a 300x200 form give an offset of
			// (100, 100).
			x = (this.Size.Width - f.Size.Width) / 2;
			y = (this.Size.Height - f.Size.Height) / 2;
			f.Location = new Point (this.Location.X+x, this.Location.Y+y);
			DialogResult result = f.ShowDialog();
			// The Cancel button already set this form's result to Cancel, so it is reset here to
			// keep the dialog open.
			this.DialogResult = DialogResult.None;
			
			if (result == DialogResult.Cancel) {
				this.DialogResult = result;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

        private void WelcomeForm_FormClosing(object sender, FormClosingEventArgs e) {
			// Only a user close with no result yet runs the confirmation; closes after Next or a
			// confirmed cancel skip it.
			if (e.CloseReason == CloseReason.UserClosing && this.DialogResult == DialogResult.None) {
				WelcomeFormCancel_Click(sender, e);
			}
		}
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WelcomeForm));
            this.WelcomeText = new System.Windows.Forms.TextBox();
            this.WelcomeFormNext = new System.Windows.Forms.Button();
            this.WelcomeFormCancel = new System.Windows.Forms.Button();
            this.ClickNext = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.VersionText = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // WelcomeText
            // 
            this.WelcomeText.BackColor = System.Drawing.SystemColors.Window;
            this.WelcomeText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.WelcomeText, "WelcomeText");
            this.WelcomeText.Name = "WelcomeText";
            this.WelcomeText.ReadOnly = true;
            this.WelcomeText.TabStop = false;
            // 
            // WelcomeFormNext
            // 
            resources.ApplyResources(this.WelcomeFormNext, "WelcomeFormNext");
            this.WelcomeFormNext.Name = "WelcomeFormNext";
            this.WelcomeFormNext.UseVisualStyleBackColor = true;
            this.WelcomeFormNext.Click += new System.EventHandler(this.WelcomeFormNext_Click);
            // 
            // WelcomeFormCancel
            // 
            this.WelcomeFormCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.WelcomeFormCancel, "WelcomeFormCancel");
            this.WelcomeFormCancel.Name = "WelcomeFormCancel";
            this.WelcomeFormCancel.UseVisualStyleBackColor = true;
            this.WelcomeFormCancel.Click += new System.EventHandler(this.WelcomeFormCancel_Click);
            // 
            // ClickNext
            // 
            this.ClickNext.BackColor = System.Drawing.SystemColors.Control;
            this.ClickNext.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.ClickNext, "ClickNext");
            this.ClickNext.Name = "ClickNext";
            this.ClickNext.ReadOnly = true;
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // VersionText
            // 
            this.VersionText.BackColor = System.Drawing.SystemColors.Window;
            this.VersionText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.VersionText, "VersionText");
            this.VersionText.Name = "VersionText";
            this.VersionText.ReadOnly = true;
            // 
            // WelcomeForm
            // 
            this.AcceptButton = this.WelcomeFormNext;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.WelcomeFormCancel;
            this.Controls.Add(this.VersionText);
            this.Controls.Add(this.ClickNext);
            this.Controls.Add(this.WelcomeFormCancel);
            this.Controls.Add(this.WelcomeFormNext);
            this.Controls.Add(this.WelcomeText);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WelcomeForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WelcomeForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion
	}
}
