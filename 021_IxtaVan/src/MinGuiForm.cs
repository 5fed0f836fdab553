/*
 * Shows a small fixed dialog with a progress bar, a product-name box, a status box and a branding
 * strip image, and lets callers push text and progress values into them. Load sets a wait cursor,
 * resets the bar to the 0..100 range, loads the strip image and applies the title. KeyDown and
 * FormClosing work as a pair: Alt+F4 sets a flag, and the close that follows is cancelled if it is
 * user-initiated.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxtaVan
{
    /// <summary>
    /// Minimal progress window shown during installation.
    /// </summary>
    public partial class MinGuiForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Set only by Alt+F4 in KeyDown and cleared by the next FormClosing, so it covers one
        /// close attempt.
        /// </summary>
        private bool bFormClosing = false;
        /// <summary>
        /// Default title; the string constructor replaces it, and Load copies it to Text.
        /// </summary>
        private string strTitleText = "Installation ";

        public MinGuiForm()
        {
            try
            {
                System.Diagnostics.Trace.WriteLine("Entered MinGuiForm constructor", System.Diagnostics.TraceEventType.Information.ToString());
                //
                // Required for Win Form Designer support
                //
                InitializeComponent();

                System.Windows.Forms.Application.EnableVisualStyles();
            }
            catch (Exception e)
            {

                System.Diagnostics.Trace.WriteLine("Exception caught in MinGuiForm constructor" + e.Message + e.StackTrace, System.Diagnostics.TraceEventType.Warning.ToString());
            }
		}
        /// <summary>
        /// Unlike the parameterless constructor, exceptions from InitializeComponent are not caught
        /// here and reach the caller.
        /// </summary>
        public MinGuiForm(String strTitle)
        {
            System.Diagnostics.Trace.WriteLine("Entered MinGuiForm constructor", System.Diagnostics.TraceEventType.Information.ToString());
            //
            // Required for Win Form Designer support
            //
            InitializeComponent();

            strTitleText = strTitle;
            System.Windows.Forms.Application.EnableVisualStyles();
        }

        private void MinGuiForm_Load(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            // CheckForIllegalCrossThreadCalls is static on Control, so this setting applies to
            // every control in the process from this point on.
            MinGuiForm.CheckForIllegalCrossThreadCalls = false;   //turn off this exception
            MinGuiProgressbar.Show();
            MinGuiProgressbar.Style = ProgressBarStyle.Continuous;
            MinGuiProgressbar.Value = 0;
            MinGuiProgressbar.Maximum = 100;

            try
            {
                
               // Only a missing file is caught and logged, leaving the picture box unchanged.
               System.Drawing.Image b = CommonUtil.LoadImageFromPath(@"External\Branding\518x58 Galleto Strip.bmp");
                WWStripPic.Image =  b;
                WWStripPic.InitialImage =  b;
                WWStripPic.ErrorImage =  b;
            }
            catch (FileNotFoundException te)
            {
                System.Diagnostics.Trace.WriteLine("MinGuiForm: Branding file " + te.Message + " not found", System.Diagnostics.TraceEventType.Warning.ToString());
            }

            this.Text = strTitleText;
            
        }

        public void WriteMinGuiText(string Textmsg)
        {
        }
        /// <summary>
        /// A null name leaves the previous text in place.
        /// </summary>
        public void UpdateLabel(string strProdName)
        {
            if (strProdName != null)
            {
                ProdNamText.Text = strProdName;
            }
        }
        public void UpdateProgressLabel(string strStatus)
        {
            ProgressText.Text = strStatus;
        }
        /// <summary>
        /// ProgressBar throws ArgumentOutOfRangeException outside Minimum..Maximum, so after Load a
        /// value of 101 or -1 fails.
        /// </summary>
        public void UpdateProgressBar(int nProgressStatus)
        {
            MinGuiProgressbar.Value = nProgressStatus;
            
        }

        private void MinGuiForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
            // The flag is cleared whether or not the close was cancelled, so a later close without
            // Alt+F4 goes through.
            if (bFormClosing)
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                }
                bFormClosing = false;
            }
        }

        private void MinGuiForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in the designer, so the form sees Alt+F4 before any focused child
            // control.
            if (e.Alt && e.KeyCode == Keys.F4)
            {
                bFormClosing = true;
            }
        }

       
	}

}
