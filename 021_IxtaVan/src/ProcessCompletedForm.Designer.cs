namespace IxtaVan
{
    partial class ProcessCompletedForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessCompletedForm));
            this.ProcessCompletedFormFinish = new System.Windows.Forms.Button();
            this.CompletedText = new System.Windows.Forms.TextBox();
            this.MsiErrMsg = new System.Windows.Forms.TextBox();
            this.CompletedPic = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.CompletedPic)).BeginInit();
            this.SuspendLayout();
            // 
            // ProcessCompletedFormFinish
            // 
            resources.ApplyResources(this.ProcessCompletedFormFinish, "ProcessCompletedFormFinish");
            this.ProcessCompletedFormFinish.Name = "ProcessCompletedFormFinish";
            this.ProcessCompletedFormFinish.UseVisualStyleBackColor = true;
            this.ProcessCompletedFormFinish.Click += new System.EventHandler(this.ProcessCompletedFormFinish_Click);
            // 
            // CompletedText
            // 
            this.CompletedText.BackColor = System.Drawing.SystemColors.Window;
            this.CompletedText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.CompletedText.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.CompletedText, "CompletedText");
            this.CompletedText.Name = "CompletedText";
            this.CompletedText.ReadOnly = true;
            this.CompletedText.TabStop = false;
            // 
            // MsiErrMsg
            // 
            this.MsiErrMsg.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.MsiErrMsg, "MsiErrMsg");
            this.MsiErrMsg.Name = "MsiErrMsg";
            // 
            // CompletedPic
            // 
            resources.ApplyResources(this.CompletedPic, "CompletedPic");
            this.CompletedPic.Name = "CompletedPic";
            this.CompletedPic.TabStop = false;
            // 
            // ProcessCompletedForm
            // 
            this.AcceptButton = this.ProcessCompletedFormFinish;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.MsiErrMsg);
            this.Controls.Add(this.CompletedText);
            this.Controls.Add(this.ProcessCompletedFormFinish);
            this.Controls.Add(this.CompletedPic);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProcessCompletedForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProcessCompletedForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ProcessCompletedForm_FormClosed);
            this.Load += new System.EventHandler(this.ProcessCompletedForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ProcessCompletedForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.CompletedPic)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button ProcessCompletedFormFinish;
        private System.Windows.Forms.TextBox CompletedText;
        private System.Windows.Forms.TextBox MsiErrMsg;
        private System.Windows.Forms.PictureBox CompletedPic;
    }
}
