namespace UpgradeDialog
{
	partial class UpgradeInformationForm
	{
		private System.ComponentModel.IContainer components = null;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpgradeInformationForm));
			this.UpgradeInformationFormNext = new System.Windows.Forms.Button();
			this.UpgradeInformationFormCancel = new System.Windows.Forms.Button();
			this.lbl_FormHeading = new System.Windows.Forms.Label();
			this.lbl_FormHeader = new System.Windows.Forms.Label();
			this.lbl_DASEngineHeading = new System.Windows.Forms.Label();
			this.lbl_CurDASEngineVer = new System.Windows.Forms.Label();
			this.lbl_NewDASEngineVer = new System.Windows.Forms.Label();
			this.cur_DASEngineVer = new System.Windows.Forms.Label();
			this.new_DASEngineVer = new System.Windows.Forms.Label();
			this.lbl_DASMgrHeading = new System.Windows.Forms.Label();
			this.lbl_CurDDESLVer = new System.Windows.Forms.Label();
			this.lbl_NewDDESLVer = new System.Windows.Forms.Label();
			this.cur_DDESLVersion = new System.Windows.Forms.Label();
			this.new_DDESLVersion = new System.Windows.Forms.Label();
			this.lbl_CurDASMgrVer = new System.Windows.Forms.Label();
			this.lbl_NewDASMgrVer = new System.Windows.Forms.Label();
			this.cur_DASMgrVersion = new System.Windows.Forms.Label();
			this.new_DASMgrVersion = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.UpgradeInformationFormBack = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// UpgradeInformationFormNext
			// 
			this.UpgradeInformationFormNext.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.UpgradeInformationFormNext.Location = new System.Drawing.Point(325, 371);
			this.UpgradeInformationFormNext.Name = "UpgradeInformationFormNext";
			this.UpgradeInformationFormNext.Size = new System.Drawing.Size(75, 23);
			this.UpgradeInformationFormNext.TabIndex = 1;
			this.UpgradeInformationFormNext.Text = "Next >";
			this.UpgradeInformationFormNext.UseVisualStyleBackColor = true;
			this.UpgradeInformationFormNext.Click += new System.EventHandler(this.UpgradeInformationFormNext_Click);
			// 
			// UpgradeInformationFormCancel
			// 
			this.UpgradeInformationFormCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.UpgradeInformationFormCancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.UpgradeInformationFormCancel.Location = new System.Drawing.Point(412, 371);
			this.UpgradeInformationFormCancel.Name = "UpgradeInformationFormCancel";
			this.UpgradeInformationFormCancel.Size = new System.Drawing.Size(75, 23);
			this.UpgradeInformationFormCancel.TabIndex = 3;
			this.UpgradeInformationFormCancel.Text = "Cancel";
			this.UpgradeInformationFormCancel.UseVisualStyleBackColor = true;
			this.UpgradeInformationFormCancel.Click += new System.EventHandler(this.UpgradeInformationFormCancel_Click);
			// 
			// lbl_FormHeading
			// 
			this.lbl_FormHeading.BackColor = System.Drawing.Color.White;
			this.lbl_FormHeading.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.lbl_FormHeading.Location = new System.Drawing.Point(46, 21);
			this.lbl_FormHeading.Name = "lbl_FormHeading";
			this.lbl_FormHeading.Size = new System.Drawing.Size(328, 34);
			this.lbl_FormHeading.TabIndex = 5;
			this.lbl_FormHeading.Text = "A Prior Version of DAServer Manager and/or DAS Engine and/or DDESL Plugin was detected";
			// 
			// lbl_FormHeader
			// 
			this.lbl_FormHeader.AutoSize = true;
			this.lbl_FormHeader.BackColor = System.Drawing.Color.White;
			this.lbl_FormHeader.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lbl_FormHeader.Location = new System.Drawing.Point(5, 3);
			this.lbl_FormHeader.Name = "lbl_FormHeader";
			this.lbl_FormHeader.Size = new System.Drawing.Size(142, 16);
			this.lbl_FormHeader.TabIndex = 6;
			this.lbl_FormHeader.Text = "Upgrade Information";
			// 
			// lbl_DASEngineHeading
			// 
			this.lbl_DASEngineHeading.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.lbl_DASEngineHeading.Location = new System.Drawing.Point(15, 191);
			this.lbl_DASEngineHeading.Name = "lbl_DASEngineHeading";
			this.lbl_DASEngineHeading.Size = new System.Drawing.Size(451, 52);
			this.lbl_DASEngineHeading.TabIndex = 7;
			this.lbl_DASEngineHeading.Text = resources.GetString("lbl_DASEngineHeading.Text");
			// 
			// lbl_CurDASEngineVer
			// 
			this.lbl_CurDASEngineVer.AutoSize = true;
			this.lbl_CurDASEngineVer.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.lbl_CurDASEngineVer.Location = new System.Drawing.Point(15, 249);
			this.lbl_CurDASEngineVer.Name = "lbl_CurDASEngineVer";
			this.lbl_CurDASEngineVer.Size = new System.Drawing.Size(151, 13);
			this.lbl_CurDASEngineVer.TabIndex = 8;
			this.lbl_CurDASEngineVer.Text = "Installed DASEngine Version : ";
			// 
			// lbl_NewDASEngineVer
			// 
			this.lbl_NewDASEngineVer.AutoSize = true;
			this.lbl_NewDASEngineVer.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.lbl_NewDASEngineVer.Location = new System.Drawing.Point(15, 269);
			this.lbl_NewDASEngineVer.Name = "lbl_NewDASEngineVer";
			this.lbl_NewDASEngineVer.Size = new System.Drawing.Size(148, 13);
			this.lbl_NewDASEngineVer.TabIndex = 9;
			this.lbl_NewDASEngineVer.Text = "Included DASEngine Version :";
			// 
			// cur_DASEngineVer
			// 
			this.cur_DASEngineVer.AutoSize = true;
			this.cur_DASEngineVer.Location = new System.Drawing.Point(194, 249);
			this.cur_DASEngineVer.Name = "old_version";
			this.cur_DASEngineVer.Size = new System.Drawing.Size(0, 13);
			this.cur_DASEngineVer.TabIndex = 10;
			// 
			// new_DASEngineVer
			// 
			this.new_DASEngineVer.AutoSize = true;
			this.new_DASEngineVer.Location = new System.Drawing.Point(194, 269);
			this.new_DASEngineVer.Name = "new_version";
			this.new_DASEngineVer.Size = new System.Drawing.Size(0, 13);
			this.new_DASEngineVer.TabIndex = 11;
			// 
			// lbl_DASMgrHeading
			// 
			this.lbl_DASMgrHeading.Location = new System.Drawing.Point(15, 88);
			this.lbl_DASMgrHeading.Name = "lbl_DASMgrHeading";
			this.lbl_DASMgrHeading.Size = new System.Drawing.Size(466, 35);
			this.lbl_DASMgrHeading.TabIndex = 12;
			this.lbl_DASMgrHeading.Text = "An instance of the DAServerManager is already installed. If the version being installed is newer, then the DAServerManager will be upgraded for all currently installed DAServers.";
			// 
			// lbl_CurDDESLVer
			// 
			this.lbl_CurDDESLVer.AutoSize = true;
			this.lbl_CurDDESLVer.Location = new System.Drawing.Point(15, 296);
			this.lbl_CurDDESLVer.Name = "lbl_CurDDESLVer";
			this.lbl_CurDDESLVer.Size = new System.Drawing.Size(198, 13);
			this.lbl_CurDDESLVer.TabIndex = 13;
			this.lbl_CurDDESLVer.Text = "Installed DDE/SuiteLink PlugIn Version :";
			// 
			// lbl_NewDDESLVer
			// 
			this.lbl_NewDDESLVer.AutoSize = true;
			this.lbl_NewDDESLVer.Location = new System.Drawing.Point(15, 318);
			this.lbl_NewDDESLVer.Name = "lbl_NewDDESLVer";
			this.lbl_NewDDESLVer.Size = new System.Drawing.Size(200, 13);
			this.lbl_NewDDESLVer.TabIndex = 14;
			this.lbl_NewDDESLVer.Text = "Included DDE/SuiteLink PlugIn Version :";
			// 
			// cur_DDESLVersion
			// 
			this.cur_DDESLVersion.AutoSize = true;
			this.cur_DDESLVersion.Location = new System.Drawing.Point(225, 295);
			this.cur_DDESLVersion.Name = "old_ddesl";
			this.cur_DDESLVersion.Size = new System.Drawing.Size(0, 13);
			this.cur_DDESLVersion.TabIndex = 15;
			// 
			// new_DDESLVersion
			// 
			this.new_DDESLVersion.AutoSize = true;
			this.new_DDESLVersion.Location = new System.Drawing.Point(225, 318);
			this.new_DDESLVersion.Name = "cur_ddesl";
			this.new_DDESLVersion.Size = new System.Drawing.Size(0, 13);
			this.new_DDESLVersion.TabIndex = 16;
			// 
			// lbl_CurDASMgrVer
			// 
			this.lbl_CurDASMgrVer.AutoSize = true;
			this.lbl_CurDASMgrVer.Location = new System.Drawing.Point(15, 127);
			this.lbl_CurDASMgrVer.Name = "lbl_CurDASMgrVer";
			this.lbl_CurDASMgrVer.Size = new System.Drawing.Size(181, 13);
			this.lbl_CurDASMgrVer.TabIndex = 17;
			this.lbl_CurDASMgrVer.Text = "Installed DAServerManager Version :";
			// 
			// lbl_NewDASMgrVer
			// 
			this.lbl_NewDASMgrVer.AutoSize = true;
			this.lbl_NewDASMgrVer.Location = new System.Drawing.Point(15, 146);
			this.lbl_NewDASMgrVer.Name = "lbl_NewDASMgrVer";
			this.lbl_NewDASMgrVer.Size = new System.Drawing.Size(183, 13);
			this.lbl_NewDASMgrVer.TabIndex = 18;
			this.lbl_NewDASMgrVer.Text = "Included DAServerManager Version :";
			// 
			// cur_DASMgrVersion
			// 
			this.cur_DASMgrVersion.AutoSize = true;
			this.cur_DASMgrVersion.Location = new System.Drawing.Point(220, 127);
			this.cur_DASMgrVersion.Name = "old_das";
			this.cur_DASMgrVersion.Size = new System.Drawing.Size(0, 13);
			this.cur_DASMgrVersion.TabIndex = 19;
			// 
			// new_DASMgrVersion
			// 
			this.new_DASMgrVersion.AutoSize = true;
			this.new_DASMgrVersion.Location = new System.Drawing.Point(220, 146);
			this.new_DASMgrVersion.Name = "cur_das";
			this.new_DASMgrVersion.Size = new System.Drawing.Size(0, 13);
			this.new_DASMgrVersion.TabIndex = 20;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(518, 58);
			this.pictureBox1.TabIndex = 21;
			this.pictureBox1.TabStop = false;
			// 
			// UpgradeInformationFormBack
			// 
			this.UpgradeInformationFormBack.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.UpgradeInformationFormBack.Location = new System.Drawing.Point(250, 371);
			this.UpgradeInformationFormBack.Name = "UpgradeInformationFormBack";
			this.UpgradeInformationFormBack.Size = new System.Drawing.Size(75, 23);
			this.UpgradeInformationFormBack.TabIndex = 22;
			this.UpgradeInformationFormBack.Text = "< Back";
			this.UpgradeInformationFormBack.UseVisualStyleBackColor = true;
			this.UpgradeInformationFormBack.Click += new System.EventHandler(this.UpgradeInformationFormBack_Click);
			// 
			// UpgradeInformationForm
			// 
			this.AcceptButton = this.UpgradeInformationFormNext;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.UpgradeInformationFormCancel;
			this.ClientSize = new System.Drawing.Size(513, 401);
			this.Controls.Add(this.UpgradeInformationFormBack);
			this.Controls.Add(this.new_DASMgrVersion);
			this.Controls.Add(this.cur_DASMgrVersion);
			this.Controls.Add(this.lbl_NewDASMgrVer);
			this.Controls.Add(this.lbl_CurDASMgrVer);
			this.Controls.Add(this.new_DDESLVersion);
			this.Controls.Add(this.cur_DDESLVersion);
			this.Controls.Add(this.lbl_NewDDESLVer);
			this.Controls.Add(this.lbl_CurDDESLVer);
			this.Controls.Add(this.lbl_DASMgrHeading);
			this.Controls.Add(this.new_DASEngineVer);
			this.Controls.Add(this.cur_DASEngineVer);
			this.Controls.Add(this.lbl_NewDASEngineVer);
			this.Controls.Add(this.lbl_CurDASEngineVer);
			this.Controls.Add(this.lbl_DASEngineHeading);
			this.Controls.Add(this.lbl_FormHeader);
			this.Controls.Add(this.lbl_FormHeading);
			this.Controls.Add(this.UpgradeInformationFormCancel);
			this.Controls.Add(this.UpgradeInformationFormNext);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "UpgradeInformationForm";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "DAS Upgrade Information";
			this.Shown += new System.EventHandler(this.UpgradeInformationForm_Shown);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Button UpgradeInformationFormNext;
		private System.Windows.Forms.Button UpgradeInformationFormCancel;
		private System.Windows.Forms.Label lbl_FormHeading;
		private System.Windows.Forms.Label lbl_FormHeader;
		private System.Windows.Forms.Label lbl_DASEngineHeading;
		private System.Windows.Forms.Label lbl_CurDASEngineVer;
		private System.Windows.Forms.Label lbl_NewDASEngineVer;
		private System.Windows.Forms.Label cur_DASEngineVer;
		private System.Windows.Forms.Label new_DASEngineVer;
		private System.Windows.Forms.Label lbl_DASMgrHeading;
		private System.Windows.Forms.Label lbl_CurDDESLVer;
		private System.Windows.Forms.Label lbl_NewDDESLVer;
		private System.Windows.Forms.Label cur_DDESLVersion;
		private System.Windows.Forms.Label new_DDESLVersion;
		private System.Windows.Forms.Label lbl_CurDASMgrVer;
		private System.Windows.Forms.Label lbl_NewDASMgrVer;
		private System.Windows.Forms.Label cur_DASMgrVersion;
		private System.Windows.Forms.Label new_DASMgrVersion;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Button UpgradeInformationFormBack;
	}
}
