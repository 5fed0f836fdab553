/*
 * Shows a wait form whose title comes from localized strings, in one of three set-ups chosen by
 * which constructor is used. Load switches to the wait cursor and FormClosing restores the arrow,
 * so the cursor change lasts as long as the form is open.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;

namespace IxtaVan
{
    /// <summary>
    /// Class for generic wait dialog.
    /// </summary>
	public class GenericWaitDialog : Form
	{
        /// <summary>
        /// Set only by the table-based constructor; holds the localized strings and product name.
        /// </summary>
        private Hashtable MyState;						// state variable
        LocalizedStrings lss;                           // to get localized strings
        System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox PleaseWaitBox;
        private System.Windows.Forms.Label PleaseWaitBox1;
        private System.Windows.Forms.TextBox AdminUserFormWait;


        /// <summary>
        /// Constructor
        /// </summary>
		public GenericWaitDialog(Hashtable _state)
		{
            // Failures such as missing entries are traced and swallowed; the form is still
            // created, possibly without a title.
            try
            {
                MyState = _state;        // save state info

                InitializeComponent();

                lss = MyState[StateConstants.LOCALIZECLASS] as LocalizedStrings;
                // For a product name of Foo and "Installation" localized as Setup, the title
                // becomes "Foo Setup".
                this.Text = (MyState[StateConstants.MAINPRODUCTNAME] as String) 
                    + " " + lss.GetLocalizedTextFor("Installation"); ;
                // Hides the label so only the default wait text shows.
                this.PleaseWaitBox1.Visible = false;

            }
            catch (Exception ex)
            {
                Trace.WriteLine("Exception caught in GenericWaitDialog constructor" + ex.Message + ex.StackTrace, TraceEventType.Warning.ToString());
            }
        }

        /// <summary>
        /// Constructor for OU Admin Control Client dialog
        /// </summary>
        public GenericWaitDialog(string PleaseWaitText, LocalizedStrings LocalLs)
        {
            InitializeComponent();

            // Only the title is set; the controls keep their designer state.
            this.Text = LocalLs.GetLocalizedTextFor("SetupInit");
        }
        /// <summary>
        /// Wait form for admin user dialog
        /// </summary>
        public GenericWaitDialog(LocalizedStrings LocalLs)
        {
            InitializeComponent();

            this.Text = LocalLs.GetLocalizedTextFor("WaitForAdminUserForm");
            // Swaps the default wait text for the admin-user text.
            this.PleaseWaitBox.Visible = false;
            this.AdminUserFormWait.Visible = true;
        }

#region event handlers

        private void GenericWaitDialog_Load ( object sender, EventArgs e )
        {
            this.Cursor = Cursors.WaitCursor;
        }

        private void GenericWaitDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

#endregion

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

        /// <summary>
        /// ControlBox false and a FixedSingle border give the form no close box and a fixed size.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericWaitDialog));
            this.PleaseWaitBox = new System.Windows.Forms.TextBox();
            this.PleaseWaitBox1 = new System.Windows.Forms.Label();
            this.AdminUserFormWait = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // PleaseWaitBox
            // 
            this.PleaseWaitBox.BackColor = System.Drawing.SystemColors.Control;
            this.PleaseWaitBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.PleaseWaitBox, "PleaseWaitBox");
            this.PleaseWaitBox.Name = "PleaseWaitBox";
            this.PleaseWaitBox.ReadOnly = true;
            this.PleaseWaitBox.TabStop = false;
            // 
            // PleaseWaitBox1
            // 
            resources.ApplyResources(this.PleaseWaitBox1, "PleaseWaitBox1");
            this.PleaseWaitBox1.Name = "PleaseWaitBox1";
            // 
            // AdminUserFormWait
            // 
            this.AdminUserFormWait.BackColor = System.Drawing.SystemColors.Control;
            this.AdminUserFormWait.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.AdminUserFormWait, "AdminUserFormWait");
            this.AdminUserFormWait.ForeColor = System.Drawing.SystemColors.WindowText;
            this.AdminUserFormWait.HideSelection = false;
            this.AdminUserFormWait.Name = "AdminUserFormWait";
            this.AdminUserFormWait.ReadOnly = true;
            this.AdminUserFormWait.TabStop = false;
            // 
            // GenericWaitDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.AdminUserFormWait);
            this.Controls.Add(this.PleaseWaitBox1);
            this.Controls.Add(this.PleaseWaitBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "GenericWaitDialog";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GenericWaitDialog_FormClosing);
            this.Load += new System.EventHandler(this.GenericWaitDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
}


}
