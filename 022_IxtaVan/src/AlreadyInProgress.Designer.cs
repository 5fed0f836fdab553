using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxtaVan
{
	partial class AlreadyInProgress
	{
		private IContainer components;
		private Button AlreadyInProgressOK;
		private TextBox InProgressText;
		private PictureBox pictureBox1;

		protected override void Dispose(bool disposing)
		{
			// The designer container is released only on explicit disposal, not from the
			// finalizer.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AlreadyInProgress));
			this.AlreadyInProgressOK = new Button();
			this.InProgressText = new TextBox();
			this.pictureBox1 = new PictureBox();
			((ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// AlreadyInProgressOK
			// 
			this.AlreadyInProgressOK.Location = new Point(162, 78);
			this.AlreadyInProgressOK.Name = "AlreadyInProgressOK";
			this.AlreadyInProgressOK.Size = new Size(75, 23);
			this.AlreadyInProgressOK.TabIndex = 1;
			this.AlreadyInProgressOK.Text = "OK";
			this.AlreadyInProgressOK.UseVisualStyleBackColor = true;
			this.AlreadyInProgressOK.Click += new EventHandler(this.AlreadyInProgressOK_Click);
			// 
			// InProgressText
			// 
			this.InProgressText.BackColor = SystemColors.Control;
			this.InProgressText.BorderStyle = BorderStyle.None;
			this.InProgressText.Location = new Point(90, 12);
			this.InProgressText.Multiline = true;
			this.InProgressText.Name = "InProgressText";
			this.InProgressText.ReadOnly = true;
			this.InProgressText.Size = new Size(295, 60);
			this.InProgressText.TabIndex = 0;
			this.InProgressText.TabStop = false;
			this.InProgressText.Text = "Another version of setup is already running. \r\nOnly one version of this application can run at a single time.";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::IxtaVan.Properties.Resources.warning;
			this.pictureBox1.ImeMode = ImeMode.NoControl;
			this.pictureBox1.Location = new Point(12, 12);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(60, 53);
			this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;
			// 
			// AlreadyInProgress
			// 
			this.AcceptButton = this.AlreadyInProgressOK;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(398, 130);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.InProgressText);
			this.Controls.Add(this.AlreadyInProgressOK);
			this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "AlreadyInProgress";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Install in Progress";
			((ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
