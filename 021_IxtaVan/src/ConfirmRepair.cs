/*
 * Asks the user to confirm a repair of the main product, whose name is appended to the prompt text
 * loaded from resources, and reports the choice through DialogResult: Yes for Repair, Retry for
 * Back, and Cancel only after the shared cancel dialog confirms it. The shared state hash supplies
 * the options, localized strings, product name, cancel form and setup XML path. KeyDown and
 * FormClosing work as a pair so that a close started with Alt+F4 is cancelled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;

namespace IxtaVan

{
    public partial class ConfirmRepair : Form
    {
        Hashtable props;
        private CInstallOptions MyOpts;
        private LocalizedStrings lss;
        /// <summary>
        /// Set by KeyDown on Alt+F4 and read by the next FormClosing, which clears it whatever the
        /// close reason.
        /// </summary>
        private bool bFormClosing = false;

        public ConfirmRepair(Hashtable _props)
        {
            // Any failure here, such as a missing localized-strings entry, is only traced, so the
            // form may open without its title or product name.
            try
            {
                props = _props;
                MyOpts = props[StateConstants.OPTIONS] as CInstallOptions;
                InitializeComponent();
                lss = props[StateConstants.LOCALIZECLASS] as LocalizedStrings;
                this.Text = lss.LocalizedFormTitle;
                ConfirmRepairText.Text += props[StateConstants.MAINPRODUCTNAME] as string;
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception caught in ConfirmRepair constructor" + e.Message + e.StackTrace, TraceEventType.Warning.ToString());
            }
          
        }

        private void ConfirmRepairRepair_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;
        }

        private void ConfirmRepairCancel_Click(object sender, EventArgs e)
        {
            Form f = (Form)props[StateConstants.CANCELFORM];
            DialogResult r = f.ShowDialog();
            // The Cancel button's DialogResult of Cancel is already applied to the form when this
            // runs; resetting it to None keeps the form open unless the cancel form itself returns
            // Cancel.
            DialogResult = DialogResult.None;
            if (r == DialogResult.Cancel)
            {
                DialogResult = r;
            }
        }

        private void ConfirmRepair_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (bFormClosing)
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                }
                bFormClosing = false;
            }
        }

        private void ConfirmRepairBack_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Retry;
        }

        private void ConfirmRepair_Load(object sender, EventArgs e)
        {
            try
            {
                // Only a missing file is caught; in that case the install-guide button keeps its
                // designer visibility.
                Image img = CommonUtil.LoadImageFromPath(@"External\Branding\518x58 Galleto Strip.bmp");
                pictureBox1.Image = img;
                pictureBox1.InitialImage = img;
                pictureBox1.ErrorImage = img;
                ConfirmRepairViewInstallGuide.Visible = MyOpts.Contains(CInstallOptions.Options.InstallGuideButton);
            }
            catch (System.IO.FileNotFoundException fe)
            {
                Trace.WriteLine("ConfirmRepair: Branding file " + fe.Message + " not found", TraceEventType.Warning.ToString());
            }
        }

        private void ConfirmRepair_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Alt) && (e.KeyCode == Keys.F4))
            {
                bFormClosing = true;
            }
        }

        private void ConfirmRepairViewInstallGuide_Click(object sender, EventArgs e)
        {
            // Clearing TopMost lets the guide window appear above this form.
            TopMost = false;
            HelpFileNode.DisplayInstallGuide(System.IO.Path.GetDirectoryName(props[StateConstants.XMLFILE] as string), MyOpts, props);
        }

    }
}
