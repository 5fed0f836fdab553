using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace IxtaVan
{
    /// <summary>
    /// Final form of the installer UI: shows completion or localized install errors.
    /// </summary>
    public partial class ProcessCompletedForm : Form
    {
        private Hashtable props;
        private LocalizedStrings lss;

        /// <summary>
        /// Set by KeyDown on Alt+F4 and read by FormClosing. KeyPreview lets the form see the key
        /// before its controls do.
        /// </summary>
        private bool bFormClosing; // signal to Alt F4 handler

        public ProcessCompletedForm(Hashtable _props)
        {
            try
            {
                props = _props;
                lss = props[StateConstants.LOCALIZECLASS] as LocalizedStrings;

                InitializeComponent();

                this.Text = lss.LocalizedFormTitle;

                if (props[StateConstants.MSIERRORS] != null)
                {
                    List<MsiResult> errs = props[StateConstants.MSIERRORS] as List<MsiResult>;
                    foreach (MsiResult err in errs)
                    {
                        string failinst = lss.GetLocalizedTextFor("FailInst");
                        // Used only to get the system message for the result code for the trace
                        // line.
                        var ex = new System.ComponentModel.Win32Exception((int)err.Result);
                        Trace.WriteLine("Install MSI failure " + err.Result.ToString() + " " + ex.Message, TraceEventType.Error.ToString());
                        // Each failure overwrites the text, so only the last one is shown. Every
                        // failure is still traced above.
                        this.MsiErrMsg.Text = string.Format(failinst, err.Result);
                        CompletedText.Hide();
                    }
                    MsiErrMsg.Visible = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure here is logged and swallowed, and the form is shown with whatever
                // was already set.
                Trace.WriteLine("Exception caught in ProcessCompletedForm constructor" + ex.Message + ex.StackTrace, TraceEventType.Warning.ToString());
            }
        }

        /// <summary>
        /// Cleanup registry run key entries used through installation
        /// </summary>
        private void ProcessCompletedFormFinish_Click(object sender, EventArgs e)
        {
            RegistryRun reg = new RegistryRun(props);
            Trace.WriteLine("Deleting reboot entries ... Finish button click.", TraceEventType.Information.ToString());
            // Clear the restart entries before setting DialogResult, which closes the modal form.
            reg.DeleteRebootEntries();
            DialogResult = DialogResult.OK;
        }

        private void ProcessCompletedForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Every close, however it starts, reports OK.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Load the installer picture banner
        /// </summary>
        private void ProcessCompletedForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Load Installer logo
                Image image = CommonUtil.LoadImageFromPath("External\\Branding\\CompletedNew.bmp");
                CompletedPic.Image = image;
                CompletedPic.InitialImage = image;
                CompletedPic.ErrorImage = image;
            }
            catch (FileNotFoundException ex)
            {
                // A missing banner is only logged, and the form is shown without it.
                Trace.WriteLine("ProcessCompletedForm: Branding file " + ex.Message + " not found", TraceEventType.Information.ToString());
            }

        }
        private void ProcessCompletedForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Prevent Alt F4 from aborting installation, but allow it to finish installation
            if (bFormClosing)
            {
                // Prevent if user is the one trying to close
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    // Cancel only a user close that follows Alt+F4. Closes the code starts itself
                    // still go through.
                    e.Cancel = true;
                }
                // Clear the flag so it affects just the one close attempt that follows the key
                // press.
                bFormClosing = false;
            }
        }

        private void ProcessCompletedForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Prevent Alt F4 from aborting installation, but allow it to finish installation
            // Flag for prevent logic
            if (e.Alt && e.KeyCode == Keys.F4)
            {
                bFormClosing = true;
            }
        }

    }
}
