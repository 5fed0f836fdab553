using ElleLix.HistClient.UI;

namespace ArchestrA.HistClient.UI
{
    internal partial class TagBrowserForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private aaTagPicker aaTagPicker1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;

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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagBrowserForm));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.aaTagPicker1 = new aaTagPicker(true);
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.aaTagPicker1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // aaTagPicker1
            // 
            this.aaTagPicker1.CurrentServer = null;
            this.aaTagPicker1.DescriptionFilter = "";
            resources.ApplyResources(this.aaTagPicker1, "aaTagPicker1");
            this.aaTagPicker1.ExactMatchFilter = false;
            this.aaTagPicker1.FilterVisible = false;
            this.aaTagPicker1.HideCaption = false;
            this.aaTagPicker1.HideFilterCaption = false;
            this.aaTagPicker1.HideServersCaption = false;
            this.aaTagPicker1.HideTagsCaption = false;
            this.aaTagPicker1.IOAddressFilter = "";
            this.aaTagPicker1.Name = "aaTagPicker1";
            this.aaTagPicker1.SelectedPath = "";
            this.aaTagPicker1.SingleSelectMode = true;
            this.aaTagPicker1.SplitterOrientation = aaTagPickerSplitterOrientation.Vertical;
            this.aaTagPicker1.TagNameFilter = "";
            this.aaTagPicker1.TreeVisible = true;
            this.aaTagPicker1.TreeWidth = 232;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOk);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // TagBrowserForm
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "TagBrowserForm";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
