using Microsoft.Win32;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;

using System.Windows;
using System.Windows.Interop;
using System.Xml.XPath;

namespace IxtaVan
{
  public partial class MultiLicenseForm : System.Windows.Forms.Form
  {


// Begin WinForms Designer support code
 
 // NOTE: The following procedure is required by the Windows Form Designer
 // It can be modified using the Windows Form Designer.  
 // Do not modify it using the code editor.
 	private System.ComponentModel.IContainer components;
 	private System.Windows.Forms.CheckBox AgreeLicenseCheck;
 	private System.Windows.Forms.Label LicenceAcceptLabel;
 	private System.Windows.Forms.PictureBox GalletoStrip;
 	private System.Windows.Forms.Button LicenseFormExit;
 	/// <summary>
 	/// This button starts disabled, and only AgreeLicenseCheck_Click enables it, so Enter through
 	/// AcceptButton does nothing until acceptance is ticked.
 	/// </summary>
 	private System.Windows.Forms.Button LicenseFormAgree;
 	private System.Windows.Forms.TabPage General;
 	private System.Windows.Forms.Integration.ElementHost DocumentViewerHost;
 	/// <summary>
 	/// Tabs sit on the left and are drawn by LicenseTabControl_DrawItem at a fixed 30 by 105 size.
 	/// </summary>
 	private System.Windows.Forms.TabControl LicenseTabControl;

 		protected override void Dispose(bool disposing)
 		{
 			if (disposing && components != null)
 			{
 				components.Dispose();
 			}
 			base.Dispose(disposing);
 		}
		
 		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiLicenseForm));
  			this.AgreeLicenseCheck = new System.Windows.Forms.CheckBox();
 			this.LicenceAcceptLabel = new System.Windows.Forms.Label();
  			this.GalletoStrip = new System.Windows.Forms.PictureBox();
  			this.LicenseFormExit = new System.Windows.Forms.Button();
  			this.LicenseFormAgree = new System.Windows.Forms.Button();
  			this.General = new System.Windows.Forms.TabPage();
  			this.DocumentViewerHost = new System.Windows.Forms.Integration.ElementHost();
   			this.LicenseTabControl = new System.Windows.Forms.TabControl();
			((System.ComponentModel.ISupportInitialize)(this.GalletoStrip)).BeginInit();
			this.General.SuspendLayout();
			this.LicenseTabControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// AgreeLicenseCheck
			// 
 			this.AgreeLicenseCheck.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
  			| System.Windows.Forms.AnchorStyles.Right)));
 			this.AgreeLicenseCheck.AutoSize = true;
 			this.AgreeLicenseCheck.Location = new System.Drawing.Point(116, 338);
 			this.AgreeLicenseCheck.Name = "AgreeLicenseCheck";
 			this.AgreeLicenseCheck.Size = new System.Drawing.Size(313, 17);
  			this.AgreeLicenseCheck.TabIndex = 22;
  			this.AgreeLicenseCheck.Text = "I &have read and accept the terms of the license agreement(s)";
  			this.AgreeLicenseCheck.UseVisualStyleBackColor = true;
 			this.AgreeLicenseCheck.Click += new System.EventHandler(this.AgreeLicenseCheck_Click);
 			// 
 			// LicenceAcceptLabel
 			// 
 			this.LicenceAcceptLabel.AutoSize = true;
 			this.LicenceAcceptLabel.BackColor = System.Drawing.SystemColors.Window;
 			this.LicenceAcceptLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
 			this.LicenceAcceptLabel.ForeColor = System.Drawing.SystemColors.ControlText;
 			this.LicenceAcceptLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
 			this.LicenceAcceptLabel.Location = new System.Drawing.Point(9, 25);
  			this.LicenceAcceptLabel.Name = "LicenceAcceptLabel";
  			this.LicenceAcceptLabel.RightToLeft = System.Windows.Forms.RightToLeft.No;
  			this.LicenceAcceptLabel.Size = new System.Drawing.Size(247, 13);
  			this.LicenceAcceptLabel.TabIndex = 20;
  			this.LicenceAcceptLabel.Text = "Read the following license agreement(s) carefully.";
  			this.LicenceAcceptLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
 			// 
 			// GalletoStrip
 			// 
 			this.GalletoStrip.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
  			| System.Windows.Forms.AnchorStyles.Right)));
			this.GalletoStrip.ErrorImage = null;
  			this.GalletoStrip.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.GalletoStrip.InitialImage = null;
 			this.GalletoStrip.Location = new System.Drawing.Point(-3, 0);
  			this.GalletoStrip.Name = "GalletoStrip";
  			this.GalletoStrip.Size = new System.Drawing.Size(518, 58);
  			this.GalletoStrip.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
  			this.GalletoStrip.TabIndex = 24;
  			this.GalletoStrip.TabStop = false;
  			this.GalletoStrip.WaitOnLoad = true;
 			// 
 			// LicenseFormExit
 			// 
 			this.LicenseFormExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
 			this.LicenseFormExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
 			this.LicenseFormExit.Font = new System.Drawing.Font("Tahoma", 8.25F);
 			this.LicenseFormExit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
 			this.LicenseFormExit.Location = new System.Drawing.Point(424, 357);
 			this.LicenseFormExit.Name = "LicenseFormExit";
  			this.LicenseFormExit.Size = new System.Drawing.Size(75, 23);
  			this.LicenseFormExit.TabIndex = 24;
  			this.LicenseFormExit.Text = "E&xit";
  			this.LicenseFormExit.UseVisualStyleBackColor = true;
 			this.LicenseFormExit.Click += new System.EventHandler(this.LicenseFormExit_Click);
 			// 
 			// LicenseFormAgree
 			// 
 			this.LicenseFormAgree.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
 			this.LicenseFormAgree.Enabled = false;
 			this.LicenseFormAgree.Font = new System.Drawing.Font("Tahoma", 8.25F);
 			this.LicenseFormAgree.ImeMode = System.Windows.Forms.ImeMode.NoControl;
 			this.LicenseFormAgree.Location = new System.Drawing.Point(330, 357);
 			this.LicenseFormAgree.Name = "LicenseFormAgree";
  			this.LicenseFormAgree.Size = new System.Drawing.Size(75, 23);
  			this.LicenseFormAgree.TabIndex = 23;
  			this.LicenseFormAgree.Text = "&Agree";
  			this.LicenseFormAgree.UseVisualStyleBackColor = true;
 			this.LicenseFormAgree.Click += new System.EventHandler(this.LicenseFormAgree_Click);
 			// 
 			// General
 			// 
 			this.General.Controls.Add(this.DocumentViewerHost);
 			this.General.Location = new System.Drawing.Point(109, 4);
 			this.General.Margin = new System.Windows.Forms.Padding(0);
 			this.General.Name = "General";
  			this.General.Size = new System.Drawing.Size(394, 263);
  			this.General.TabIndex = 0;
  			this.General.Text = "General";
  			this.General.UseVisualStyleBackColor = true;
			// 
			// DocumentViewerHost
			// 
 			this.DocumentViewerHost.Dock = System.Windows.Forms.DockStyle.Fill;
 			this.DocumentViewerHost.Location = new System.Drawing.Point(0, 0);
 			this.DocumentViewerHost.Name = "DocumentViewerHost";
  			this.DocumentViewerHost.Size = new System.Drawing.Size(394, 263);
  			this.DocumentViewerHost.TabIndex = 0;
  			this.DocumentViewerHost.Text = "DocumentViewerHost";
 			this.DocumentViewerHost.Child = null;
 			// 
 			// LicenseTabControl
 			// 
 			this.LicenseTabControl.Alignment = System.Windows.Forms.TabAlignment.Left;
 			this.LicenseTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
  			| System.Windows.Forms.AnchorStyles.Left) 
  			| System.Windows.Forms.AnchorStyles.Right)));
 			this.LicenseTabControl.Controls.Add(this.General);
 			this.LicenseTabControl.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
 			this.LicenseTabControl.ItemSize = new System.Drawing.Size(30, 105);
 			this.LicenseTabControl.Location = new System.Drawing.Point(8, 61);
 			this.LicenseTabControl.Multiline = true;
 			this.LicenseTabControl.Name = "LicenseTabControl";
 			this.LicenseTabControl.SelectedIndex = 0;
  			this.LicenseTabControl.Size = new System.Drawing.Size(507, 271);
 			this.LicenseTabControl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
  			this.LicenseTabControl.TabIndex = 21;
			// 
			// MultiLicenseForm
			// 
 			this.AcceptButton = this.LicenseFormAgree;
 			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
 			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
 			this.CancelButton = this.LicenseFormExit;
  			this.ClientSize = new System.Drawing.Size(511, 399);
 			this.ControlBox = false;
 			this.Controls.Add(this.LicenseTabControl);
 			this.Controls.Add(this.AgreeLicenseCheck);
 			this.Controls.Add(this.LicenceAcceptLabel);
 			this.Controls.Add(this.GalletoStrip);
 			this.Controls.Add(this.LicenseFormExit);
 			this.Controls.Add(this.LicenseFormAgree);
 			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
 			this.MinimumSize = new System.Drawing.Size(519, 410);
 			this.Name = "MultiLicenseForm";
 			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
  			this.Text = "End User License Agreement";
 			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MultiLicenseForm_FormClosing);
 			this.Load += new System.EventHandler(this.MultiLicenseForm_Load);
 			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MultiLicenseForm_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.GalletoStrip)).EndInit();
			this.General.ResumeLayout(false);
			this.LicenseTabControl.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	
// End WinForms Designer support code
  }
}
