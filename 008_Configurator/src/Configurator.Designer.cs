namespace Configurator
{
    partial class Configurator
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
            this.FeatureTree = new System.Windows.Forms.TreeView();
            this.StatusList = new System.Windows.Forms.ListBox();
            this.ConfigureButton = new System.Windows.Forms.Button();
            this.MessagesButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // FeatureTree
            // 
            this.FeatureTree.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FeatureTree.CheckBoxes = true;
            this.FeatureTree.Location = new System.Drawing.Point(12, 12);
            this.FeatureTree.Name = "FeatureTree";
            this.FeatureTree.Size = new System.Drawing.Size(560, 200);
            this.FeatureTree.TabIndex = 0;
            // 
            // StatusList
            // 
            this.StatusList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.StatusList.HorizontalScrollbar = true;
            this.StatusList.IntegralHeight = false;
            this.StatusList.Location = new System.Drawing.Point(12, 220);
            this.StatusList.Name = "StatusList";
            this.StatusList.Size = new System.Drawing.Size(560, 160);
            this.StatusList.TabIndex = 1;
            // 
            // ConfigureButton
            // 
            this.ConfigureButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ConfigureButton.Location = new System.Drawing.Point(406, 390);
            this.ConfigureButton.Name = "ConfigureButton";
            this.ConfigureButton.Size = new System.Drawing.Size(80, 25);
            this.ConfigureButton.TabIndex = 2;
            this.ConfigureButton.Text = "&Configure";
            this.ConfigureButton.UseVisualStyleBackColor = true;
            this.ConfigureButton.Click += new System.EventHandler(this.ConfigureButton_Click);
            // 
            // MessagesButton
            // 
            this.MessagesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.MessagesButton.Location = new System.Drawing.Point(492, 390);
            this.MessagesButton.Name = "MessagesButton";
            this.MessagesButton.Size = new System.Drawing.Size(80, 25);
            this.MessagesButton.TabIndex = 3;
            this.MessagesButton.Text = "&Messages";
            this.MessagesButton.UseVisualStyleBackColor = true;
            this.MessagesButton.Click += new System.EventHandler(this.MessagesButton_Click);
            // 
            // Configurator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 427);
            this.Controls.Add(this.MessagesButton);
            this.Controls.Add(this.ConfigureButton);
            this.Controls.Add(this.StatusList);
            this.Controls.Add(this.FeatureTree);
            this.Name = "Configurator";
            this.Text = "Configurator";
            this.Shown += new System.EventHandler(this.Configurator_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Configurator_FormClosed);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TreeView FeatureTree;
        private System.Windows.Forms.ListBox StatusList;
        private System.Windows.Forms.Button ConfigureButton;
        private System.Windows.Forms.Button MessagesButton;
    }
}
