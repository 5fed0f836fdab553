/*
 * A fixed-size dialog with three check boxes (step program, aliases, settings) and OK/Cancel
 * buttons. The constructor builds the controls, sets the caption, then swaps each label for
 * localized text from the editor form's dictionary. OK and Cancel set DialogResult and are the
 * Accept and Cancel buttons, so Enter and Escape also close the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ArchestraEditorFramework;

namespace SequencerEditor
{
	public class SelectData : System.Windows.Forms.Form
    {
		/// <summary>
		/// These are public, so the caller can read their Checked state after the dialog closes.
		/// </summary>
		public CheckBox chkStepProgram;
		public CheckBox chkInputsOutputs;
		public CheckBox chkConfiguration;

        private Button btnOK;
        private Button btnCancel;

		private System.ComponentModel.Container components = null;

        public SelectData(aaBaseEditorForm seqForm, string caption)
        {
            // Required for Windows Form Designer support
            InitializeComponent();

            this.Text = caption;

            // Convert.ToString turns a null result into an empty string; in either case the
            // designer label stays.
            string s = System.Convert.ToString(seqForm.GetLocalizedText("GeneralTab", seqForm.Dictionary));
            if (s != null && s != "")
            {
                this.chkStepProgram.Text = s;
            }

            s = System.Convert.ToString(seqForm.GetLocalizedText("AliasTab", seqForm.Dictionary));
            if (s != null && s != "")
            {
                this.chkInputsOutputs.Text = s;
            }

            s = System.Convert.ToString(seqForm.GetLocalizedText("SettingsTab", seqForm.Dictionary));
            if (s != null && s != "")
            {
                this.chkConfiguration.Text = s;
            }

            s = System.Convert.ToString(seqForm.GetLocalizedText("aaOKPrompt", seqForm.Dictionary));
            if (s != null && s != "")
            {
                this.btnOK.Text = s;
            }

            s = System.Convert.ToString(seqForm.GetLocalizedText("aaCancelPrompt", seqForm.Dictionary));
            if (s != null && s != "")
            {
                this.btnCancel.Text = s;
            }
            else
            {
                this.btnCancel.Text = "Cancel2";
            }

            seqForm = null;
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only designer components are disposed here; the controls are disposed by the base
			// Form.
			if (disposing)
			{
				if(components != null)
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
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelectData));
			this.chkStepProgram = new System.Windows.Forms.CheckBox();
			this.chkInputsOutputs = new System.Windows.Forms.CheckBox();
			this.chkConfiguration = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// chkStepProgram
			// 
			this.chkStepProgram.BackColor = System.Drawing.SystemColors.Control;
			this.chkStepProgram.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkStepProgram.Location = new System.Drawing.Point(24, 24);
			this.chkStepProgram.Name = "chkStepProgram";
			this.chkStepProgram.Size = new System.Drawing.Size(144, 16);
			this.chkStepProgram.TabIndex = 0;
			this.chkStepProgram.Text = "Step Program";
			// 
			// chkInputsOutputs
			// 
			this.chkInputsOutputs.BackColor = System.Drawing.SystemColors.Control;
			this.chkInputsOutputs.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkInputsOutputs.Location = new System.Drawing.Point(24, 56);
			this.chkInputsOutputs.Name = "chkInputsOutputs";
			this.chkInputsOutputs.Size = new System.Drawing.Size(144, 16);
			this.chkInputsOutputs.TabIndex = 1;
			this.chkInputsOutputs.Text = "Aliases";
			// 
			// chkConfiguration
			// 
			this.chkConfiguration.BackColor = System.Drawing.SystemColors.Control;
			this.chkConfiguration.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkConfiguration.Location = new System.Drawing.Point(24, 88);
			this.chkConfiguration.Name = "chkConfiguration";
			this.chkConfiguration.Size = new System.Drawing.Size(144, 16);
			this.chkConfiguration.TabIndex = 2;
			this.chkConfiguration.Text = "Settings";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(192, 16);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 24);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(192, 48);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 24);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			// 
			// SelectData
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(292, 134);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.chkConfiguration);
			this.Controls.Add(this.chkInputsOutputs);
			this.Controls.Add(this.chkStepProgram);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "SelectData";
			this.Text = "Select Data";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
