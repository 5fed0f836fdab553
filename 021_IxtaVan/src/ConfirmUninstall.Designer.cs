namespace IxtaVan
{
    partial class ConfirmUninstall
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfirmUninstall));
            this.ConfirmUninstallText = new System.Windows.Forms.TextBox();
            this.ConfirmUninstallUninstall = new System.Windows.Forms.Button();
            this.ConfirmUninstallCancel = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.ConfirmUninstallBack = new System.Windows.Forms.Button();
            this.ConfirmUninstallLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.UninstallOption = new System.Windows.Forms.CheckBox();
            this.chkUninstallPrgms = new System.Windows.Forms.CheckedListBox();
            this.ConfirmUninstallViewInstallGuide = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // ConfirmUninstallText
            // 
            this.ConfirmUninstallText.BackColor = System.Drawing.SystemColors.Control;
            this.ConfirmUninstallText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.ConfirmUninstallText, "ConfirmUninstallText");
            this.ConfirmUninstallText.Name = "ConfirmUninstallText";
            this.ConfirmUninstallText.ReadOnly = true;
            this.ConfirmUninstallText.TabStop = false;
            // 
            // ConfirmUninstallUninstall
            // 
            resources.ApplyResources(this.ConfirmUninstallUninstall, "ConfirmUninstallUninstall");
            this.ConfirmUninstallUninstall.Name = "ConfirmUninstallUninstall";
            this.ConfirmUninstallUninstall.UseVisualStyleBackColor = true;
            this.ConfirmUninstallUninstall.Click += new System.EventHandler(this.ConfirmUninstallUninstall_Click);
            // 
            // ConfirmUninstallCancel
            // 
            this.ConfirmUninstallCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.ConfirmUninstallCancel, "ConfirmUninstallCancel");
            this.ConfirmUninstallCancel.Name = "ConfirmUninstallCancel";
            this.ConfirmUninstallCancel.UseVisualStyleBackColor = true;
            this.ConfirmUninstallCancel.Click += new System.EventHandler(this.ConfirmUninstallCancel_Click);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // textBox2
            // 
            this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBox2, "textBox2");
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.TabStop = false;
            // 
            // ConfirmUninstallBack
            // 
            resources.ApplyResources(this.ConfirmUninstallBack, "ConfirmUninstallBack");
            this.ConfirmUninstallBack.Name = "ConfirmUninstallBack";
            this.ConfirmUninstallBack.UseVisualStyleBackColor = true;
            this.ConfirmUninstallBack.Click += new System.EventHandler(this.ConfirmUninstallBack_Click);
            // 
            // ConfirmUninstallLabel
            // 
            resources.ApplyResources(this.ConfirmUninstallLabel, "ConfirmUninstallLabel");
            this.ConfirmUninstallLabel.BackColor = System.Drawing.SystemColors.Window;
            this.ConfirmUninstallLabel.Name = "ConfirmUninstallLabel";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // UninstallOption
            // 
            resources.ApplyResources(this.UninstallOption, "UninstallOption");
            this.UninstallOption.Name = "UninstallOption";
            this.UninstallOption.UseVisualStyleBackColor = true;
            // 
            // chkUninstallPrgms
            // 
            this.chkUninstallPrgms.BackColor = System.Drawing.SystemColors.Menu;
            this.chkUninstallPrgms.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.chkUninstallPrgms.CheckOnClick = true;
            this.chkUninstallPrgms.FormattingEnabled = true;
            resources.ApplyResources(this.chkUninstallPrgms, "chkUninstallPrgms");
            this.chkUninstallPrgms.Name = "chkUninstallPrgms";
            // 
            // ConfirmUninstallViewInstallGuide
            // 
            resources.ApplyResources(this.ConfirmUninstallViewInstallGuide, "ConfirmUninstallViewInstallGuide");
            this.ConfirmUninstallViewInstallGuide.Name = "ConfirmUninstallViewInstallGuide";
            this.ConfirmUninstallViewInstallGuide.UseVisualStyleBackColor = true;
            this.ConfirmUninstallViewInstallGuide.Click += new System.EventHandler(this.ConfirmUninstallViewInstallGuide_Click);
            // 
            // ConfirmUninstall
            // 
            this.AcceptButton = this.ConfirmUninstallUninstall;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.ConfirmUninstallCancel;
            this.ControlBox = false;
            this.Controls.Add(this.ConfirmUninstallViewInstallGuide);
            this.Controls.Add(this.chkUninstallPrgms);
            this.Controls.Add(this.UninstallOption);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.ConfirmUninstallLabel);
            this.Controls.Add(this.ConfirmUninstallBack);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.ConfirmUninstallCancel);
            this.Controls.Add(this.ConfirmUninstallUninstall);
            this.Controls.Add(this.ConfirmUninstallText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfirmUninstall";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConfirmUninstall_FormClosing);
            this.Load += new System.EventHandler(this.ConfirmUninstall_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ConfirmUninstall_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox ConfirmUninstallText;
        private System.Windows.Forms.Button ConfirmUninstallUninstall;
        private System.Windows.Forms.Button ConfirmUninstallCancel;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Button ConfirmUninstallBack;
        private System.Windows.Forms.Label ConfirmUninstallLabel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox UninstallOption;
        private System.Windows.Forms.CheckedListBox chkUninstallPrgms;
        private System.Windows.Forms.Button ConfirmUninstallViewInstallGuide;
    }
}
