namespace IxtaVan
{
    partial class PrerequisiteForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrerequisiteForm));
            this.PrerequisiteFormNext = new System.Windows.Forms.Button();
            this.PrerequisiteFormBack = new System.Windows.Forms.Button();
            this.PrerequisiteList = new System.Windows.Forms.ListView();
            this.Prerequisite = new System.Windows.Forms.ColumnHeader();
            this.Features = new System.Windows.Forms.ColumnHeader();
            this.Status = new System.Windows.Forms.ColumnHeader();
            this.Comment = new System.Windows.Forms.ColumnHeader();
            this.Showall = new System.Windows.Forms.CheckBox();
            this.PrerequisiteFormInstallPrerequisites = new System.Windows.Forms.Button();
            this.PrerequisiteFormCancel = new System.Windows.Forms.Button();
            this.WWStripPic = new System.Windows.Forms.PictureBox();
            this.PrerequisiteFormHeader = new System.Windows.Forms.TextBox();
            this.PrerequisiteFormViewInstallGuide = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPic)).BeginInit();
            this.SuspendLayout();
            // 
            // PrerequisiteFormNext
            // 
            resources.ApplyResources(this.PrerequisiteFormNext, "PrerequisiteFormNext");
            this.PrerequisiteFormNext.Name = "PrerequisiteFormNext";
            this.PrerequisiteFormNext.UseVisualStyleBackColor = true;
            this.PrerequisiteFormNext.Click += new System.EventHandler(this.PrerequisiteFormNext_Click);
            // 
            // PrerequisiteFormBack
            // 
            resources.ApplyResources(this.PrerequisiteFormBack, "PrerequisiteFormBack");
            this.PrerequisiteFormBack.Name = "PrerequisiteFormBack";
            this.PrerequisiteFormBack.UseVisualStyleBackColor = true;
            this.PrerequisiteFormBack.Click += new System.EventHandler(this.PrerequisiteFormBack_Click);
            // 
            // PrerequisiteList
            // 
            resources.ApplyResources(this.PrerequisiteList, "PrerequisiteList");
            this.PrerequisiteList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Prerequisite,
            this.Features,
            this.Status,
            this.Comment});
            this.PrerequisiteList.FullRowSelect = true;
            this.PrerequisiteList.GridLines = true;
            this.PrerequisiteList.Name = "PrerequisiteList";
            this.PrerequisiteList.UseCompatibleStateImageBehavior = false;
            this.PrerequisiteList.View = System.Windows.Forms.View.Details;
            this.PrerequisiteList.DoubleClick += new System.EventHandler(this.PrerequisiteList_DoubleClick);
            // 
            // Prerequisite
            // 
            resources.ApplyResources(this.Prerequisite, "Prerequisite");
            // 
            // Features
            // 
            resources.ApplyResources(this.Features, "Features");
            // 
            // Status
            // 
            resources.ApplyResources(this.Status, "Status");
            // 
            // Comment
            // 
            resources.ApplyResources(this.Comment, "Comment");
            // 
            // Showall
            // 
            resources.ApplyResources(this.Showall, "Showall");
            this.Showall.Name = "Showall";
            this.Showall.UseVisualStyleBackColor = true;
            this.Showall.CheckedChanged += new System.EventHandler(this.ShowAll_CheckedChanged);
            // 
            // PrerequisiteFormInstallPrerequisites
            // 
            resources.ApplyResources(this.PrerequisiteFormInstallPrerequisites, "PrerequisiteFormInstallPrerequisites");
            this.PrerequisiteFormInstallPrerequisites.Name = "PrerequisiteFormInstallPrerequisites";
            this.PrerequisiteFormInstallPrerequisites.UseVisualStyleBackColor = true;
            this.PrerequisiteFormInstallPrerequisites.Click += new System.EventHandler(this.PrerequisiteFormInstallPrerequisites_Click);
            // 
            // PrerequisiteFormCancel
            // 
            resources.ApplyResources(this.PrerequisiteFormCancel, "PrerequisiteFormCancel");
            this.PrerequisiteFormCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.PrerequisiteFormCancel.Name = "PrerequisiteFormCancel";
            this.PrerequisiteFormCancel.UseVisualStyleBackColor = true;
            this.PrerequisiteFormCancel.Click += new System.EventHandler(this.PrerequisiteFormCancel_Click);
            // 
            // WWStripPic
            // 
            resources.ApplyResources(this.WWStripPic, "WWStripPic");
            this.WWStripPic.BackColor = System.Drawing.SystemColors.Control;
            this.WWStripPic.Name = "WWStripPic";
            this.WWStripPic.TabStop = false;
            // 
            // PrerequisiteFormHeader
            // 
            this.PrerequisiteFormHeader.BackColor = System.Drawing.SystemColors.Window;
            this.PrerequisiteFormHeader.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.PrerequisiteFormHeader, "PrerequisiteFormHeader");
            this.PrerequisiteFormHeader.Name = "PrerequisiteFormHeader";
            this.PrerequisiteFormHeader.ReadOnly = true;
            this.PrerequisiteFormHeader.TabStop = false;
            // 
            // PrerequisiteFormViewInstallGuide
            // 
            resources.ApplyResources(this.PrerequisiteFormViewInstallGuide, "PrerequisiteFormViewInstallGuide");
            this.PrerequisiteFormViewInstallGuide.Name = "PrerequisiteFormViewInstallGuide";
            this.PrerequisiteFormViewInstallGuide.UseVisualStyleBackColor = true;
            this.PrerequisiteFormViewInstallGuide.Click += new System.EventHandler(this.PrerequisiteFormViewInstallGuide_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Red;
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Gold;
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Green;
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.SystemColors.Control;
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.SystemColors.Control;
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = System.Drawing.SystemColors.Control;
            this.label6.Name = "label6";
            // 
            // PrerequisiteForm
            // 
            this.AcceptButton = this.PrerequisiteFormNext;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.PrerequisiteFormViewInstallGuide);
            this.Controls.Add(this.PrerequisiteFormHeader);
            this.Controls.Add(this.WWStripPic);
            this.Controls.Add(this.PrerequisiteFormCancel);
            this.Controls.Add(this.PrerequisiteFormInstallPrerequisites);
            this.Controls.Add(this.Showall);
            this.Controls.Add(this.PrerequisiteList);
            this.Controls.Add(this.PrerequisiteFormBack);
            this.Controls.Add(this.PrerequisiteFormNext);
            this.DoubleBuffered = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrerequisiteForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PrerequisiteForm_FormClosing);
            this.Load += new System.EventHandler(this.PrerequisiteForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PrerequisiteForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPic)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button PrerequisiteFormNext;
        private System.Windows.Forms.Button PrerequisiteFormBack;
        private System.Windows.Forms.ListView PrerequisiteList;
        private System.Windows.Forms.ColumnHeader Prerequisite;
        private System.Windows.Forms.ColumnHeader Features;
        private System.Windows.Forms.ColumnHeader Status;
        private System.Windows.Forms.ColumnHeader Comment;
        private System.Windows.Forms.CheckBox Showall;
        private System.Windows.Forms.Button PrerequisiteFormInstallPrerequisites;
        private System.Windows.Forms.Button PrerequisiteFormCancel;
        private System.Windows.Forms.PictureBox WWStripPic;
        private System.Windows.Forms.TextBox PrerequisiteFormHeader;
        private System.Windows.Forms.Button PrerequisiteFormViewInstallGuide;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
    }
}
