namespace IxtaVan
{
    partial class LanguageForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LanguageForm));
            this.LanguageFormBack = new System.Windows.Forms.Button();
            this.LanguageFormNext = new System.Windows.Forms.Button();
            this.LanguageFormCancel = new System.Windows.Forms.Button();
            this.WWStripPic = new System.Windows.Forms.PictureBox();
            this.LanguageTextForm = new System.Windows.Forms.TextBox();
            this.LanguageListBox = new CQPCheckListBox();
            this.FeatureText = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.LanguageFormViewInstallGuide = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPic)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // LanguageFormBack
            // 
            resources.ApplyResources(this.LanguageFormBack, "LanguageFormBack");
            this.LanguageFormBack.Name = "LanguageFormBack";
            this.LanguageFormBack.UseVisualStyleBackColor = true;
            this.LanguageFormBack.Click += new System.EventHandler(this.LanguageFormBack_Click);
            // 
            // LanguageFormNext
            // 
            resources.ApplyResources(this.LanguageFormNext, "LanguageFormNext");
            this.LanguageFormNext.Name = "LanguageFormNext";
            this.LanguageFormNext.UseVisualStyleBackColor = true;
            this.LanguageFormNext.Click += new System.EventHandler(this.LanguageFormNext_Click);
            // 
            // LanguageFormCancel
            // 
            resources.ApplyResources(this.LanguageFormCancel, "LanguageFormCancel");
            this.LanguageFormCancel.Name = "LanguageFormCancel";
            this.LanguageFormCancel.UseVisualStyleBackColor = true;
            this.LanguageFormCancel.Click += new System.EventHandler(this.LanguageFormCancel_Click);
            // 
            // WWStripPic
            // 
            resources.ApplyResources(this.WWStripPic, "WWStripPic");
            this.WWStripPic.BackColor = System.Drawing.SystemColors.Control;
            this.WWStripPic.Name = "WWStripPic";
            this.WWStripPic.TabStop = false;
            // 
            // LanguageTextForm
            // 
            this.LanguageTextForm.BackColor = System.Drawing.SystemColors.Window;
            this.LanguageTextForm.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.LanguageTextForm, "LanguageTextForm");
            this.LanguageTextForm.Name = "LanguageTextForm";
            this.LanguageTextForm.ReadOnly = true;
            this.LanguageTextForm.TabStop = false;
            // 
            // LanguageListBox
            // 
            this.LanguageListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.LanguageListBox.FormattingEnabled = true;
            resources.ApplyResources(this.LanguageListBox, "LanguageListBox");
            this.LanguageListBox.Name = "LanguageListBox";
            this.LanguageListBox.SelectedIndexChanged += new System.EventHandler(this.LanguageListBox_SelectedIndexChanged);
            // 
            // FeatureText
            // 
            this.FeatureText.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.FeatureText, "FeatureText");
            this.FeatureText.Name = "FeatureText";
            this.FeatureText.ReadOnly = true;
            this.FeatureText.ShortcutsEnabled = false;
            this.FeatureText.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.LanguageListBox);
            this.groupBox1.Controls.Add(this.FeatureText);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.groupBox1.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // LanguageFormViewInstallGuide
            // 
            resources.ApplyResources(this.LanguageFormViewInstallGuide, "LanguageFormViewInstallGuide");
            this.LanguageFormViewInstallGuide.Name = "LanguageFormViewInstallGuide";
            this.LanguageFormViewInstallGuide.UseVisualStyleBackColor = true;
            this.LanguageFormViewInstallGuide.Click += new System.EventHandler(this.LanguageFormViewInstallGuide_Click);
            // 
            // LanguageForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.LanguageFormViewInstallGuide);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.LanguageTextForm);
            this.Controls.Add(this.WWStripPic);
            this.Controls.Add(this.LanguageFormCancel);
            this.Controls.Add(this.LanguageFormNext);
            this.Controls.Add(this.LanguageFormBack);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LanguageForm";
            this.Load += new System.EventHandler(this.Language_Load);
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPic)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private CQPCheckListBox LanguageListBox;
        private System.Windows.Forms.Button LanguageFormBack;
        private System.Windows.Forms.Button LanguageFormNext;
        private System.Windows.Forms.Button LanguageFormCancel;
        private System.Windows.Forms.PictureBox WWStripPic;
        private System.Windows.Forms.TextBox LanguageTextForm;
        private System.Windows.Forms.TextBox FeatureText;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button LanguageFormViewInstallGuide;
    }
}
