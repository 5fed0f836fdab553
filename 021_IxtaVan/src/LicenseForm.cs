/*
 * Shows the product license as read-only RTF in a wizard-style installer page and records whether
 * the user accepted it. The constructor takes a shared state table, gives up early for repair or
 * uninstall, and otherwise loads the license file found next to the setup XML. Next, Back and
 * Cancel close the dialog through its DialogResult, and Back also sets a flag in the shared table.
 * The accept choice is kept in a static field, so a later instance of the form shows the earlier
 * choice again. The user can also print the license or open the install guide.
 */
using System;
using System.Security;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Text;

namespace IxtaVan
{
    /// <summary>
    /// This form is shown to the user so they can get and accept the license for the
    /// product they are installing.    They also get the option in here to go to the help
    /// file containing the installation guide if it is present.
    /// </summary>
    public class LicenseForm : Form
    {
        /// <summary>
        /// Relative path used when the state table names no license file or names one that does not
        /// exist; it is combined with the XML file's folder.
        /// </summary>
        public const string LICENSEFILE_PATH = @"External\Branding\license.rtf";
        private Hashtable props = null;
        /// <summary>
        /// Static, so the choice outlives this instance and StateToButton can show it again when
        /// the form is built anew.
        /// </summary>
        private static LicenseForm.LicenseState LicenseValue = LicenseForm.LicenseState.Unknown;
        private CInstallOptions MyOpts = null;
        /// <summary>
        /// Set by LicenseForm_KeyDown and cleared by the next FormClosing, so each Alt+F4 blocks
        /// only one close.
        /// </summary>
        private bool bFormClosing = false;  // ignore the form closing event raised by Alt+F4
        LocalizedStrings lss;
        /// <summary>
        /// Holds the same table as props, because the constructor assigns somedata to both.
        /// </summary>
        Hashtable parmlist = null;

        private System.ComponentModel.IContainer components = null;
        private Button LicenseFormNext;
        private RichTextBox LicenseF;
        private Button LicenseFormCancel;
        private RadioButton LicenseYes;
        private RadioButton LicenseNo;
        private GroupBox LicenseGroup;
        private Button LicenseFormPrintLicense;
        private PictureBox GalletoStrip;
        private Label LicenceAcceptLabel;
        private Panel LicensePanel;
        private Button LicenseFormBack;
        private Button LicenseViewInstallGuide;
        
        
        /// <summary>
        /// Expects the state table to hold the XML file path, the main product name, the localized
        /// strings and a boxed int form index; any exception is traced and swallowed, leaving the
        /// form partly built.
        /// </summary>
        public LicenseForm(Hashtable somedata)
        {
            try
            {
                if (null != somedata)
                {
                    props = somedata;
                    
                    // Returns before InitializeComponent, so in repair or uninstall mode no
                    // controls exist and the caller is told through SKIPTHISFORM to skip the page.
                    if(Helper.DoingRepair(somedata) == true || Helper.DoingUnInstall(somedata) == true)
                    {
                        props[StateConstants.SKIPTHISFORM] = 1;
                        return;
                    }
                    
                    MyOpts = props[StateConstants.OPTIONS] as CInstallOptions;
                    parmlist = somedata;
                    InitializeComponent();

                    // Load the RTF file
                    string xmlFile = parmlist[StateConstants.XMLFILE] as string;
                    string xmlDir = Path.GetDirectoryName(xmlFile);
                    // Example: with XMLFILE "setup\product.xml" and no usable override, this gives
                    // "setup\External\Branding\license.rtf".
                    string licfile = Path.Combine(xmlDir, GetLicenseFilePath());
                    lss = parmlist[StateConstants.LOCALIZECLASS] as LocalizedStrings;

                    if (File.Exists(licfile))
                    {
                        LicenseF.LoadFile(licfile);
                        // Stretches the branding strip to the full client width.
                        GalletoStrip.Width = this.ClientSize.Width;
                        this.Text = parmlist[StateConstants.MAINPRODUCTNAME].ToString();

                        // hide the Back button for the first form
                        int formIndex = (int)parmlist[StateConstants.FORMINDEX];

                        if (formIndex == 0)
                        {
                            LicenseFormBack.Hide(); // hide the back button since this is the first form
                        }
                        // Brings back a choice made in an earlier instance of this form.
                        StateToButton();
                        return;
                    }
                    // Without a license file the form is marked cancelled instead of being shown
                    // empty.
                    this.DialogResult = DialogResult.Cancel;

                }
            }
            catch (Exception err)
            {
                Trace.WriteLine("Exception caught in LicenseForm constructor" + err.Message + err.StackTrace, TraceEventType.Warning.ToString());
            }
        }
        
        public DialogResult SilentCall()
        {
            return DialogResult.OK;  // not called in this class, but it will be called in coponent class
        }


        private enum LicenseState
        {
            Unknown, Accepted, NotAccepted
        }







        #region Widget update code and event handlers


        /// <summary>
        /// Unknown clears both radio buttons; the other two cases set only one, because radio
        /// buttons in the same group box uncheck each other.
        /// </summary>
        private void StateToButton()
        {
            switch(LicenseValue)
            {
                case LicenseForm.LicenseState.Unknown:
                    LicenseYes.Checked = false;
                    LicenseNo.Checked = false;
                    break;

                case LicenseForm.LicenseState.Accepted:
                    LicenseYes.Checked = true;
                    break;

                case LicenseForm.LicenseState.NotAccepted:
                    LicenseNo.Checked = true;
                    break;
            }
        }

        private void ButtonsToState()
        {
            if (LicenseYes.Checked == true)
            {
                LicenseValue = LicenseForm.LicenseState.Accepted;
            }
            else if (LicenseNo.Checked == true)
            {
                LicenseValue = LicenseForm.LicenseState.NotAccepted;
            }
            else
            {
                LicenseValue = LicenseForm.LicenseState.Unknown;
            }
        }


        private void LicenseFormNext_Click(object sender, EventArgs e)
        {
            // The Next button is only enabled while Yes is checked, so reaching this handler means
            // the user accepted.
            LicenseValue = LicenseForm.LicenseState.Accepted;  // always accepted if get to this point
            DialogResult = DialogResult.OK;
        }

        private void LicenseFormCancel_Click(object sender, EventArgs e)
        {
            TopMost = false;
            // Cancel shows the shared confirmation form stored in the state table.
            Form WhichForm = (Form)parmlist[StateConstants.CANCELFORM];
            DialogResult TempResult = WhichForm.ShowDialog();
            // The designer gives the Cancel button DialogResult.Cancel, which WinForms applies to
            // the form before this handler runs; resetting it to None keeps the form open unless
            // the confirmation itself returns Cancel.
            DialogResult = DialogResult.None;
            if (TempResult == DialogResult.Cancel)
            {
                DialogResult = TempResult;
            }
        }

        private void LicenseFormBack_Click(object sender, EventArgs e)
        {
            // Back and Next both close with OK, so only the BACK entry in the shared table tells
            // them apart.
            parmlist[StateConstants.BACK] = "true";
            DialogResult = DialogResult.OK;
        }

        private void LicenseForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only the close that follows an Alt+F4 key press is cancelled, and the flag is then
            // reset.
            if (bFormClosing)
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                }
                bFormClosing = false;
            }
        }

        private void LicenseYes_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio handlers use the same expression, so Next follows the Yes button
            // whichever one changed.
            LicenseFormNext.Enabled = LicenseYes.Checked;
        }

        private void LicenseNo_CheckedChanged(object sender, EventArgs e)
        {
            LicenseFormNext.Enabled = LicenseYes.Checked;
        }

        [System.Security.SecuritySafeCritical]
        private void LicenseFormPrintLicense_Click(object sender, EventArgs e)
        {
            using (Process oProcess = new Process())
            {
                // Builds the argument string ` /p "<full license path>"` for write.exe; nothing
                // starts if the file is missing.
                StringBuilder sb = new StringBuilder(" /p ");
                sb.Append(@"""");
                // Load the RTF file
                string xmlFile = parmlist[StateConstants.XMLFILE] as string;
                string xmlDir = Path.GetDirectoryName(xmlFile);
                string licfile = Path.Combine(xmlDir, GetLicenseFilePath());
                if (File.Exists(licfile))
                {
                    sb.Append(licfile);
                    sb.Append(@"""");
                    ProcessStartInfo oStartInfo = new System.Diagnostics.ProcessStartInfo("write.exe", sb.ToString());
                    oProcess.StartInfo = oStartInfo;
                    oProcess.Start();
                }
            }
        }

        /// <summary>
        /// Runs after the constructor, so the localized title set here replaces the product name
        /// set there.
        /// </summary>
        private void LicenseForm_Load(object sender, EventArgs e)
        {
            try
            {
                // A missing bitmap throws FileNotFoundException, which is logged, and the
                // remaining steps of this try block are skipped.
                Image ThisImage = CommonUtil.LoadImageFromPath(@"External\Branding\518x58 Galleto Strip.bmp");
                this.GalletoStrip.Image = ThisImage;
                this.GalletoStrip.InitialImage = ThisImage;
                this.GalletoStrip.ErrorImage = ThisImage;
                this.Text = lss.LocalizedFormTitle;
                // The install-guide button is shown only when the install options include
                // InstallGuideButton.
                LicenseViewInstallGuide.Visible = MyOpts.Contains(CInstallOptions.Options.InstallGuideButton);
            }
            catch (FileNotFoundException err)
            {
                System.Diagnostics.Trace.WriteLine("LicenseForm: Branding file " + err.Message + " not found", TraceEventType.Information.ToString());
            }
        }

        private void LicenseFormBack_Click_1(object sender, EventArgs e)
        {

        }



        private void LicenseForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Works because KeyPreview is on, so the form sees the key before the focused control
            // does.
            if (e.Alt && e.KeyCode == Keys.F4)
            {
                bFormClosing = true;
            }
        }

        private void LicenseViewInstallGuide_Click(object sender, EventArgs e)
        {
            TopMost = false;
            // Drops TopMost so the guide can appear above the form.
            HelpFileNode.DisplayInstallGuide(Path.GetDirectoryName(props[StateConstants.XMLFILE] as string), MyOpts, props);
        }
        #endregion

        /// <summary>
        /// Returns a path relative to the XML file's folder: the LICENSEFILE_PATH entry of the
        /// state table if it is non-empty and the file exists there, otherwise the LICENSEFILE_PATH
        /// constant.
        /// </summary>
        private string GetLicenseFilePath()
        {
            string rtffile = string.Empty;
            rtffile = props[StateConstants.LICENSEFILE_PATH] as string;
            string xmlFile = parmlist[StateConstants.XMLFILE] as string;
            string xmlDir = Path.GetDirectoryName(xmlFile);

            if (!string.IsNullOrEmpty(rtffile) &&
                    (File.Exists(Path.Combine(xmlDir,rtffile))))
            {
                Trace.WriteLine("License File Path is " + rtffile, TraceEventType.Information.ToString());
                return rtffile;
            }
            Trace.WriteLine("License File Path is External\\Branding\\license.rtf", TraceEventType.Information.ToString());
            return rtffile = LICENSEFILE_PATH;
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseForm));
            this.GalletoStrip = new System.Windows.Forms.PictureBox();
            this.LicenseFormNext = new System.Windows.Forms.Button();
            this.LicenseFormCancel = new System.Windows.Forms.Button();
            this.LicenseYes = new System.Windows.Forms.RadioButton();
            this.LicenseNo = new System.Windows.Forms.RadioButton();
            this.LicenseGroup = new System.Windows.Forms.GroupBox();
            this.LicenseFormPrintLicense = new System.Windows.Forms.Button();
            this.LicenceAcceptLabel = new System.Windows.Forms.Label();
            this.LicenseF = new System.Windows.Forms.RichTextBox();
            this.LicensePanel = new System.Windows.Forms.Panel();
            this.LicenseFormBack = new System.Windows.Forms.Button();
            this.LicenseViewInstallGuide = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.GalletoStrip)).BeginInit();
            this.LicenseGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // GalletoStrip
            // 
            resources.ApplyResources(this.GalletoStrip, "GalletoStrip");
            this.GalletoStrip.Name = "GalletoStrip";
            this.GalletoStrip.TabStop = false;
            // 
            // LicenseFormNext
            // 
            resources.ApplyResources(this.LicenseFormNext, "LicenseFormNext");
            this.LicenseFormNext.Name = "LicenseFormNext";
            this.LicenseFormNext.UseVisualStyleBackColor = true;
            this.LicenseFormNext.Click += new System.EventHandler(this.LicenseFormNext_Click);
            // 
            // LicenseFormCancel
            // 
            resources.ApplyResources(this.LicenseFormCancel, "LicenseFormCancel");
            this.LicenseFormCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.LicenseFormCancel.Name = "LicenseFormCancel";
            this.LicenseFormCancel.UseVisualStyleBackColor = true;
            this.LicenseFormCancel.Click += new System.EventHandler(this.LicenseFormCancel_Click);
            // 
            // LicenseYes
            // 
            resources.ApplyResources(this.LicenseYes, "LicenseYes");
            this.LicenseYes.Name = "LicenseYes";
            this.LicenseYes.UseVisualStyleBackColor = true;
            this.LicenseYes.CheckedChanged += new System.EventHandler(this.LicenseYes_CheckedChanged);
            // 
            // LicenseNo
            // 
            resources.ApplyResources(this.LicenseNo, "LicenseNo");
            this.LicenseNo.Name = "LicenseNo";
            this.LicenseNo.UseVisualStyleBackColor = true;
            this.LicenseNo.CheckedChanged += new System.EventHandler(this.LicenseNo_CheckedChanged);
            // 
            // LicenseGroup
            // 
            resources.ApplyResources(this.LicenseGroup, "LicenseGroup");
            this.LicenseGroup.Controls.Add(this.LicenseNo);
            this.LicenseGroup.Controls.Add(this.LicenseYes);
            this.LicenseGroup.Name = "LicenseGroup";
            this.LicenseGroup.TabStop = false;
            // 
            // LicenseFormPrintLicense
            // 
            resources.ApplyResources(this.LicenseFormPrintLicense, "LicenseFormPrintLicense");
            this.LicenseFormPrintLicense.Name = "LicenseFormPrintLicense";
            this.LicenseFormPrintLicense.UseVisualStyleBackColor = true;
            this.LicenseFormPrintLicense.Click += new System.EventHandler(this.LicenseFormPrintLicense_Click);
            // 
            // LicenceAcceptLabel
            // 
            resources.ApplyResources(this.LicenceAcceptLabel, "LicenceAcceptLabel");
            this.LicenceAcceptLabel.BackColor = System.Drawing.SystemColors.Window;
            this.LicenceAcceptLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.LicenceAcceptLabel.Name = "LicenceAcceptLabel";
            // 
            // LicenseF
            // 
            resources.ApplyResources(this.LicenseF, "LicenseF");
            this.LicenseF.BackColor = System.Drawing.SystemColors.Window;
            this.LicenseF.Name = "LicenseF";
            this.LicenseF.ReadOnly = true;
            this.LicenseF.TabStop = false;
            // 
            // LicensePanel
            // 
            resources.ApplyResources(this.LicensePanel, "LicensePanel");
            this.LicensePanel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.LicensePanel.Name = "LicensePanel";
            // 
            // LicenseFormBack
            // 
            resources.ApplyResources(this.LicenseFormBack, "LicenseFormBack");
            this.LicenseFormBack.Name = "LicenseFormBack";
            this.LicenseFormBack.UseVisualStyleBackColor = true;
            this.LicenseFormBack.Click += new System.EventHandler(this.LicenseFormBack_Click);
            // 
            // LicenseViewInstallGuide
            // 
            resources.ApplyResources(this.LicenseViewInstallGuide, "LicenseViewInstallGuide");
            this.LicenseViewInstallGuide.Name = "LicenseViewInstallGuide";
            this.LicenseViewInstallGuide.UseVisualStyleBackColor = true;
            this.LicenseViewInstallGuide.Click += new System.EventHandler(this.LicenseViewInstallGuide_Click);
            // 
            // LicenseForm
            // 
            this.AcceptButton = this.LicenseFormNext;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.LicenseFormCancel;
            this.ControlBox = false;
            this.Controls.Add(this.LicenseViewInstallGuide);
            this.Controls.Add(this.LicenseFormBack);
            this.Controls.Add(this.LicensePanel);
            this.Controls.Add(this.LicenceAcceptLabel);
            this.Controls.Add(this.GalletoStrip);
            this.Controls.Add(this.LicenseFormPrintLicense);
            this.Controls.Add(this.LicenseFormCancel);
            this.Controls.Add(this.LicenseF);
            this.Controls.Add(this.LicenseFormNext);
            this.Controls.Add(this.LicenseGroup);
            this.DoubleBuffered = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LicenseForm_FormClosing);
            this.Load += new System.EventHandler(this.LicenseForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LicenseForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.GalletoStrip)).EndInit();
            this.LicenseGroup.ResumeLayout(false);
            this.LicenseGroup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
