using System;
using System.Collections.Generic;
namespace Configurator
{
    partial class DetailView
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
            System.Windows.Forms.Label labelShort;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetailView));
            this.labelDate = new System.Windows.Forms.Label();
            this.labelTime = new System.Windows.Forms.Label();
            this.labelUserName = new System.Windows.Forms.Label();
            this.labelProductName = new System.Windows.Forms.Label();
            this.labelFeatureName = new System.Windows.Forms.Label();
            this.labelAction = new System.Windows.Forms.Label();
            labelShort = new System.Windows.Forms.Label();
            this.labelLong = new System.Windows.Forms.Label();
            this.txtMessage = new System.Windows.Forms.TextBox();
            this.DetailViewClose = new System.Windows.Forms.Button();
            this.lblDate = new System.Windows.Forms.Label();
            this.lblTime = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblProductName = new System.Windows.Forms.Label();
            this.lblFeatureName = new System.Windows.Forms.Label();
            this.DetailViewPrevious = new System.Windows.Forms.Button();
            this.DetailViewNext = new System.Windows.Forms.Button();
            this.lblShortMessage = new System.Windows.Forms.TextBox();
            this.lblAction = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelShort
            // 
            labelShort.AutoSize = true;
            labelShort.Location = new System.Drawing.Point(24, 163);
            labelShort.Name = "labelShort";
            labelShort.Size = new System.Drawing.Size(53, 13);
            labelShort.TabIndex = 14;
            labelShort.Text = "Message:";
            // 
            // labelDate
            // 
            this.labelDate.AutoSize = true;
            this.labelDate.Location = new System.Drawing.Point(24, 18);
            this.labelDate.Name = "labelDate";
            this.labelDate.Size = new System.Drawing.Size(33, 13);
            this.labelDate.TabIndex = 0;
            this.labelDate.Text = "Date:";
            // 
            // labelTime
            // 
            this.labelTime.AutoSize = true;
            this.labelTime.Location = new System.Drawing.Point(212, 17);
            this.labelTime.Name = "labelTime";
            this.labelTime.Size = new System.Drawing.Size(33, 13);
            this.labelTime.TabIndex = 2;
            this.labelTime.Text = "Time:";
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Location = new System.Drawing.Point(24, 38);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(63, 13);
            this.labelUserName.TabIndex = 4;
            this.labelUserName.Text = "User Name:";
            // 
            // labelProductName
            // 
            this.labelProductName.AutoSize = true;
            this.labelProductName.Location = new System.Drawing.Point(24, 58);
            this.labelProductName.Name = "labelProductName";
            this.labelProductName.Size = new System.Drawing.Size(78, 13);
            this.labelProductName.TabIndex = 7;
            this.labelProductName.Text = "Product Name:";
            // 
            // labelFeatureName
            // 
            this.labelFeatureName.AutoSize = true;
            this.labelFeatureName.Location = new System.Drawing.Point(24, 78);
            this.labelFeatureName.Name = "labelFeatureName";
            this.labelFeatureName.Size = new System.Drawing.Size(77, 13);
            this.labelFeatureName.TabIndex = 9;
            this.labelFeatureName.Text = "Feature Name:";
            // 
            // labelAction
            // 
            this.labelAction.AutoSize = true;
            this.labelAction.Location = new System.Drawing.Point(24, 98);
            this.labelAction.Name = "labelAction";
            this.labelAction.Size = new System.Drawing.Size(40, 13);
            this.labelAction.TabIndex = 11;
            this.labelAction.Text = "Action:";
            // 
            // labelLong
            // 
            this.labelLong.AutoSize = true;
            this.labelLong.Location = new System.Drawing.Point(24, 226);
            this.labelLong.Name = "labelLong";
            this.labelLong.Size = new System.Drawing.Size(88, 13);
            this.labelLong.TabIndex = 16;
            this.labelLong.Text = "Message Details:";
            // 
            // txtMessage
            // 
            this.txtMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMessage.BackColor = System.Drawing.SystemColors.Window;
            this.txtMessage.Location = new System.Drawing.Point(24, 251);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ReadOnly = true;
            this.txtMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtMessage.Size = new System.Drawing.Size(492, 364);
            this.txtMessage.TabIndex = 17;
            this.txtMessage.TabStop = false;
            // 
            // DetailViewClose
            // 
            this.DetailViewClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.DetailViewClose.AutoSize = true;
            this.DetailViewClose.BackColor = System.Drawing.SystemColors.Control;
            this.DetailViewClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.DetailViewClose.Location = new System.Drawing.Point(215, 621);
            this.DetailViewClose.Name = "DetailViewClose";
            this.DetailViewClose.Size = new System.Drawing.Size(82, 23);
            this.DetailViewClose.TabIndex = 18;
            this.DetailViewClose.Text = "&Close";
            this.DetailViewClose.UseVisualStyleBackColor = true;
            this.DetailViewClose.Click += new System.EventHandler(this.DetailViewClose_Click);
            // 
            // lblDate
            // 
            this.lblDate.AutoSize = true;
            this.lblDate.Location = new System.Drawing.Point(119, 18);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(0, 13);
            this.lblDate.TabIndex = 1;
            // 
            // lblTime
            // 
            this.lblTime.AutoSize = true;
            this.lblTime.Location = new System.Drawing.Point(260, 17);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(0, 13);
            this.lblTime.TabIndex = 3;
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(119, 38);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(0, 13);
            this.lblUserName.TabIndex = 5;
            // 
            // lblProductName
            // 
            this.lblProductName.AutoSize = true;
            this.lblProductName.Location = new System.Drawing.Point(119, 58);
            this.lblProductName.Name = "lblProductName";
            this.lblProductName.Size = new System.Drawing.Size(0, 13);
            this.lblProductName.TabIndex = 8;
            // 
            // lblFeatureName
            // 
            this.lblFeatureName.AutoSize = true;
            this.lblFeatureName.Location = new System.Drawing.Point(119, 78);
            this.lblFeatureName.Name = "lblFeatureName";
            this.lblFeatureName.Size = new System.Drawing.Size(0, 13);
            this.lblFeatureName.TabIndex = 10;
            // 
            // DetailViewPrevious
            // 
            this.DetailViewPrevious.BackColor = System.Drawing.SystemColors.Control;
            this.DetailViewPrevious.Image = ((System.Drawing.Image)(resources.GetObject("DetailViewPrevious.Image")));
            this.DetailViewPrevious.Location = new System.Drawing.Point(464, 38);
            this.DetailViewPrevious.Name = "DetailViewPrevious";
            this.DetailViewPrevious.Size = new System.Drawing.Size(52, 39);
            this.DetailViewPrevious.TabIndex = 6;
            this.DetailViewPrevious.UseVisualStyleBackColor = true;
            this.DetailViewPrevious.Click += new System.EventHandler(this.DetailViewPrevious_Click);
            // 
            // DetailViewNext
            // 
            this.DetailViewNext.BackColor = System.Drawing.SystemColors.Control;
            this.DetailViewNext.Image = ((System.Drawing.Image)(resources.GetObject("DetailViewNext.Image")));
            this.DetailViewNext.Location = new System.Drawing.Point(464, 83);
            this.DetailViewNext.Name = "DetailViewNext";
            this.DetailViewNext.Size = new System.Drawing.Size(52, 39);
            this.DetailViewNext.TabIndex = 13;
            this.DetailViewNext.UseVisualStyleBackColor = true;
            this.DetailViewNext.Click += new System.EventHandler(this.DetailViewNext_Click);
            // 
            // lblShortMessage
            // 
            this.lblShortMessage.BackColor = System.Drawing.Color.WhiteSmoke;
            this.lblShortMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblShortMessage.Location = new System.Drawing.Point(122, 163);
            this.lblShortMessage.Multiline = true;
            this.lblShortMessage.Name = "lblShortMessage";
            this.lblShortMessage.ReadOnly = true;
            this.lblShortMessage.Size = new System.Drawing.Size(339, 40);
            this.lblShortMessage.TabIndex = 15;
            this.lblShortMessage.TabStop = false;
            // 
            // lblAction
            // 
            this.lblAction.BackColor = System.Drawing.Color.WhiteSmoke;
            this.lblAction.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblAction.Location = new System.Drawing.Point(122, 98);
            this.lblAction.Multiline = true;
            this.lblAction.Name = "lblAction";
            this.lblAction.ReadOnly = true;
            this.lblAction.Size = new System.Drawing.Size(322, 46);
            this.lblAction.TabIndex = 12;
            // 
            // DetailView
            // 
            this.AcceptButton = this.DetailViewClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.CancelButton = this.DetailViewClose;
            this.ClientSize = new System.Drawing.Size(541, 648);
            this.Controls.Add(this.lblAction);
            this.Controls.Add(this.lblShortMessage);
            this.Controls.Add(labelShort);
            this.Controls.Add(this.DetailViewNext);
            this.Controls.Add(this.DetailViewPrevious);
            this.Controls.Add(this.lblFeatureName);
            this.Controls.Add(this.lblProductName);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.lblDate);
            this.Controls.Add(this.DetailViewClose);
            this.Controls.Add(this.txtMessage);
            this.Controls.Add(this.labelLong);
            this.Controls.Add(this.labelAction);
            this.Controls.Add(this.labelFeatureName);
            this.Controls.Add(this.labelProductName);
            this.Controls.Add(this.labelUserName);
            this.Controls.Add(this.labelTime);
            this.Controls.Add(this.labelDate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DetailView";
            this.Text = "Message Detail View";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private MessageObject CurrentMessageObject = null;
        private List<MessageObject> CurrentListCollection = null;
        private System.Windows.Forms.Form ConfiguratorForm;
        private System.Windows.Forms.Label labelDate;
        private System.Windows.Forms.Label labelTime;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.Label labelProductName;
        private System.Windows.Forms.Label labelFeatureName;
        private System.Windows.Forms.Label labelAction;
        private System.Windows.Forms.Label labelLong;
        private System.Windows.Forms.TextBox txtMessage;
        private System.Windows.Forms.Button DetailViewClose;
        private System.Windows.Forms.Label lblDate;
        private System.Windows.Forms.Label lblTime;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.Label lblProductName;
        private System.Windows.Forms.Label lblFeatureName;
        private System.Windows.Forms.Button DetailViewPrevious;
        private System.Windows.Forms.Button DetailViewNext;
        private System.Windows.Forms.TextBox lblShortMessage;
        private System.Windows.Forms.TextBox lblAction;

        private string caption="Message Detail View";
    }
}
