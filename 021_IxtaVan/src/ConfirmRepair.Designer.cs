namespace IxtaVan
{
    partial class ConfirmRepair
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfirmRepair));
            this.ConfirmRepairText = new System.Windows.Forms.TextBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.ConfirmRepairRepair = new System.Windows.Forms.Button();
            this.ConfirmRepairCancel = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.ConfirmRepairBack = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ConfirmRepairViewInstallGuide = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // ConfirmRepairText
            // 
            this.ConfirmRepairText.BackColor = System.Drawing.SystemColors.Control;
            this.ConfirmRepairText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.ConfirmRepairText, "ConfirmRepairText");
            this.ConfirmRepairText.Name = "ConfirmRepairText";
            this.ConfirmRepairText.ReadOnly = true;
            this.ConfirmRepairText.TabStop = false;
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.SystemColors.Control;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.TabStop = false;
            // 
            // ConfirmRepairRepair
            // 
            resources.ApplyResources(this.ConfirmRepairRepair, "ConfirmRepairRepair");
            this.ConfirmRepairRepair.Name = "ConfirmRepairRepair";
            this.ConfirmRepairRepair.UseVisualStyleBackColor = true;
            this.ConfirmRepairRepair.Click += new System.EventHandler(this.ConfirmRepairRepair_Click);
            // 
            // ConfirmRepairCancel
            // 
            this.ConfirmRepairCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.ConfirmRepairCancel, "ConfirmRepairCancel");
            this.ConfirmRepairCancel.Name = "ConfirmRepairCancel";
            this.ConfirmRepairCancel.UseVisualStyleBackColor = true;
            this.ConfirmRepairCancel.Click += new System.EventHandler(this.ConfirmRepairCancel_Click);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // ConfirmRepairBack
            // 
            resources.ApplyResources(this.ConfirmRepairBack, "ConfirmRepairBack");
            this.ConfirmRepairBack.Name = "ConfirmRepairBack";
            this.ConfirmRepairBack.UseVisualStyleBackColor = true;
            this.ConfirmRepairBack.Click += new System.EventHandler(this.ConfirmRepairBack_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.Name = "label1";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // ConfirmRepairViewInstallGuide
            // 
            resources.ApplyResources(this.ConfirmRepairViewInstallGuide, "ConfirmRepairViewInstallGuide");
            this.ConfirmRepairViewInstallGuide.Name = "ConfirmRepairViewInstallGuide";
            this.ConfirmRepairViewInstallGuide.UseVisualStyleBackColor = true;
            this.ConfirmRepairViewInstallGuide.Click += new System.EventHandler(this.ConfirmRepairViewInstallGuide_Click);
            // 
            // ConfirmRepair
            // 
            this.AcceptButton = this.ConfirmRepairRepair;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.ConfirmRepairCancel;
            this.ControlBox = false;
            this.Controls.Add(this.ConfirmRepairViewInstallGuide);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ConfirmRepairBack);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.ConfirmRepairCancel);
            this.Controls.Add(this.ConfirmRepairRepair);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.ConfirmRepairText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfirmRepair";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConfirmRepair_FormClosing);
            this.Load += new System.EventHandler(this.ConfirmRepair_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ConfirmRepair_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox ConfirmRepairText;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button ConfirmRepairRepair;
        private System.Windows.Forms.Button ConfirmRepairCancel;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button ConfirmRepairBack;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button ConfirmRepairViewInstallGuide;
    }
}
