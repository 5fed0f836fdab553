/*
 * Shows a fixed-size information dialog with an icon, one of two read-only messages and a single
 * OK button that closes it. The title comes from the shared property table. A caller may set
 * NoFeatureSelected before showing the form, and Load then hides the first message and shows the
 * second.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace IxtaVan
{
    /************************************************************
     * Display the NoFeaturesChangedMaint Form whenever the feature tree window has no features to change.
     ***********************************************************/
    public class NoFeaturesChangedMaint : Form
    {
        /// <summary>
        /// Written only through NoFeatureSelected and read once in Load, so it must be assigned
        /// before the form is shown to have any effect.
        /// </summary>
        private bool NoFeatureSelect;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button NoFeaturesChangedMaintOk;
        private System.Windows.Forms.PictureBox pictureBox1;
        private TextBox textBox2;

        public NoFeaturesChangedMaint(Hashtable props)
        {
            try
            {
                InitializeComponent();
                // If the table holds no MAINPRODUCTNAME string, the cast yields null and the title
                // becomes just " Installation".
                this.Text = (props[StateConstants.MAINPRODUCTNAME] as string) + " Installation";
            }
            catch (Exception e)
            {
                // Failures are only traced as warnings, so the form can still be shown partly
                // built.
                System.Diagnostics.Trace.WriteLine("Exception caught in NoFeaturesChangedMaint constructor" + e.Message + e.StackTrace, TraceEventType.Warning.ToString());
            }
        }

        private void NoFeaturesChangedMaintOk_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        public bool NoFeatureSelected
        {
            set 
            { 
                this.NoFeatureSelect = value;
            }
        }

        private void NoFeaturesChangedMaint_Load(object sender, EventArgs e)
        {
            // Toggle the text shown if the user cannot change the selection.
            if (NoFeatureSelect)
            {
                this.textBox1.Visible = false;
                this.textBox2.Visible = true;
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NoFeaturesChangedMaint));
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.NoFeaturesChangedMaintOk = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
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
            // NoFeaturesChangedMaintOk
            // 
            resources.ApplyResources(this.NoFeaturesChangedMaintOk, "NoFeaturesChangedMaintOk");
            this.NoFeaturesChangedMaintOk.Name = "NoFeaturesChangedMaintOk";
            this.NoFeaturesChangedMaintOk.UseVisualStyleBackColor = true;
            this.NoFeaturesChangedMaintOk.Click += new System.EventHandler(this.NoFeaturesChangedMaintOk_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::IxtaVan.Properties.Resources.information;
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
            // NoFeaturesChangedMaint
            // 
            this.AcceptButton = this.NoFeaturesChangedMaintOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.NoFeaturesChangedMaintOk);
            this.Controls.Add(this.textBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NoFeaturesChangedMaint";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.NoFeaturesChangedMaint_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
