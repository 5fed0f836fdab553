using System;
using System.IO;
using System.Windows.Forms;

namespace Configurator
{
    partial class MessageLists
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageLists));
            this.MessageListView = new System.Windows.Forms.ListView();
            this.MessageListClose = new System.Windows.Forms.Button();
            this.MessageListExportToFile = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // MessageListView
            // 
            this.MessageListView.AllowColumnReorder = true;
            this.MessageListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MessageListView.FullRowSelect = true;
            this.MessageListView.GridLines = true;
            this.MessageListView.Location = new System.Drawing.Point(1, 0);
            this.MessageListView.Margin = new System.Windows.Forms.Padding(2);
            this.MessageListView.MultiSelect = false;
            this.MessageListView.Name = "MessageListView";
            this.MessageListView.Size = new System.Drawing.Size(498, 201);
            this.MessageListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.MessageListView.TabIndex = 0;
            this.MessageListView.UseCompatibleStateImageBehavior = false;
            this.MessageListView.View = System.Windows.Forms.View.Details;
            this.MessageListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.MessageListView_ColumnClick);
            this.MessageListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.MessageListView_MouseDoubleClick);
            // 
            // MessageListClose
            // 
            this.MessageListClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.MessageListClose.AutoSize = true;
            this.MessageListClose.BackColor = System.Drawing.SystemColors.Control;
            this.MessageListClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.MessageListClose.Location = new System.Drawing.Point(296, 218);
            this.MessageListClose.Margin = new System.Windows.Forms.Padding(2);
            this.MessageListClose.Name = "MessageListClose";
            this.MessageListClose.Size = new System.Drawing.Size(82, 23);
            this.MessageListClose.TabIndex = 2;
            this.MessageListClose.Text = "&Close";
            this.MessageListClose.UseVisualStyleBackColor = true;
            this.MessageListClose.Click += new System.EventHandler(this.MessageListClose_Click);
            // 
            // MessageListExportToFile
            // 
            this.MessageListExportToFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.MessageListExportToFile.AutoSize = true;
            this.MessageListExportToFile.BackColor = System.Drawing.SystemColors.Control;
            this.MessageListExportToFile.Location = new System.Drawing.Point(127, 218);
            this.MessageListExportToFile.Margin = new System.Windows.Forms.Padding(2);
            this.MessageListExportToFile.Name = "MessageListExportToFile";
            this.MessageListExportToFile.Size = new System.Drawing.Size(82, 23);
            this.MessageListExportToFile.TabIndex = 1;
            this.MessageListExportToFile.Text = "&Export to file";
            this.MessageListExportToFile.UseVisualStyleBackColor = true;
            this.MessageListExportToFile.Click += new System.EventHandler(this.MessageListExportToFile_Click);
            // 
            // MessageLists
            // 
            this.AcceptButton = this.MessageListClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.CancelButton = this.MessageListClose;
            this.ClientSize = new System.Drawing.Size(497, 258);
            this.Controls.Add(this.MessageListExportToFile);
            this.Controls.Add(this.MessageListClose);
            this.Controls.Add(this.MessageListView);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "MessageLists";
            this.Text = "Configurator Message Lists";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public ListView MessageListView;

        #region Event Handlers
        private Form ConfiguratorForm;
        private Button MessageListClose;
        private Button MessageListExportToFile;
        private void MessageListClose_Click(object sender, EventArgs e)
        {
            Close();
        }


        private void MessageListExportToFile_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
                sfd.RestoreDirectory = true;
                sfd.DefaultExt = "txt";
                sfd.AddExtension = true;
                sfd.CheckPathExists = true;
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    string fileSelected = sfd.FileName; // contains full path.
                    using (StreamWriter sw = new StreamWriter(fileSelected, true))
                    {
                        ListViewItem item = new ListViewItem();
                        MessageObject messageItem = new MessageObject();
                        int count = MessageListView.Items.Count;
                        for (int i = 0; i < count; i++)
                        {
                            item = MessageListView.Items[i];
                            messageItem = (MessageObject)item.Tag;
                            sw.Write("Product Name: " + messageItem.ProductName);
                            sw.WriteLine("    " + messageItem.Time.ToLongTimeString());
                            sw.WriteLine("Feature Name: " + messageItem.FeatureName);
                            sw.WriteLine("User Name: " + messageItem.UserName);
                            sw.WriteLine("Action: " + messageItem.Action);

                            if (messageItem.MessageType.ToLower() == "warning")
                            {
                                sw.WriteLine("Warning message: ");
                            }
                            else if (messageItem.MessageType.ToLower() == "error")
                            {
                                sw.WriteLine("Error message: ");
                            }
                            else
                            {
                                sw.WriteLine("Info message: ");
                            }
                            sw.WriteLine("Short Message: " + messageItem.ShortMessage);
                            sw.WriteLine("Long Message: " + messageItem.LongMessage);
                            sw.WriteLine();
                        }
                        sw.WriteLine();
                    }
                }
            }
        }

        private void MessageListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Set the ListViewItemSorter property to a new ListViewItemComparer 
            // object. 
            this.MessageListView.ListViewItemSorter = new ListViewItemComparer(e.Column); 
        }

        private void MessageListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            using (DetailView detailView = new DetailView(this.ConfiguratorForm))
            {

                if (MessageListView.SelectedItems.Count > 0)
                {
                    MessageObject mo = (MessageObject)MessageListView.SelectedItems[0].Tag;
                    detailView.FillTheForm(mo);
                    detailView.GetCurrentMessageObjectList(mo);
                    detailView.ShowDialog();
                }
            }

        }

        #endregion
    }
}
