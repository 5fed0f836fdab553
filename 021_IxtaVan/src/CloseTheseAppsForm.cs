/*
 * Shows which processes named in the installer's XML setup data are running, so the user can close
 * them before going on. The constructor gathers process names from the mainproduct/exitprocesslist
 * section into ProcessesToStop. It reads "proc" children directly, and for "procref" children it
 * loads a second setup.xml whose path depends on the install mode. SomethingToShow then matches
 * those names against running processes and fills the list view, and when nothing matches the form
 * writes SKIPTHISFORM into the shared state hashtable. Try Again repeats the match and enables
 * Next once no listed process runs.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Diagnostics;

namespace IxtaVan
{
    public class CloseTheseAppsForm : Form
    {
        /// <summary>
        /// Keys are process names exactly as written in the XML, later passed to
        /// Process.GetProcessesByName. Values are the description string, or null when the node has
        /// no description attribute.
        /// </summary>
        private Hashtable ProcessesToStop = new Hashtable();

        /// <summary>
        /// Nodes without a name attribute are ignored, including text or comment nodes whose
        /// Attributes is null. For a duplicate name the first description is kept: two nodes
        /// name="foo" with descriptions A then B leave foo mapped to A.
        /// </summary>
        public void AddToProcessList(System.Xml.XmlNode xn)
        {
            XmlAttributeCollection atts = xn.Attributes;

            XmlAttribute attProc = atts == null ? null : atts["name"];
            if (attProc == null)
            {
                return;
            }

            String procName = attProc.Value;

            String procDesc = null;

            XmlAttribute attDesc = atts["description"];
            if (attDesc != null)
            {
                procDesc = attDesc.Value;
            }

            // The Contains check is needed because Hashtable.Add throws ArgumentException when the
            // key already exists.
            if (ProcessesToStop.Contains(procName) == false)
            {
                ProcessesToStop.Add(procName, procDesc);
            }

        }


        /// <summary>
        /// Every child of the referenced file's exitprocesslist goes through AddToProcessList
        /// without the element-name filter the constructor applies, so any child with a name
        /// attribute counts and procref nodes there are not followed. Load throws on a missing or
        /// malformed file, and that exception reaches the constructor's catch.
        /// </summary>
        public void GetReferenceExitProcessInfo(string xmlFilePath)
        {
            System.Xml.XmlDocument refxmldoc = new System.Xml.XmlDocument();
            refxmldoc.Load(xmlFilePath);


            // A referenced file without this section adds nothing.
            XmlNode nodeExitProcess = refxmldoc.SelectSingleNode("mainproduct/exitprocesslist");
            if (nodeExitProcess == null)
            {
                return;
            }


            XmlNodeList nl = nodeExitProcess.ChildNodes;
            foreach (XmlNode xn in nl)
            {
                AddToProcessList(xn);
            }


        }


        //Used to call this dialog silently. It doesn't show and then immediately gets closed through
        // SanityManagerSuite code
        public System.Windows.Forms.DialogResult SilentCall()
        {
            return (System.Windows.Forms.DialogResult.OK);
        }


        /// <summary>
        /// Runs the whole process-list build before the form is shown. SKIPTHISFORM is set to 1
        /// when the main document has no exitprocesslist or when no listed process is running. Any
        /// exception is only traced, so the form stays as far as it got, and Next keeps its
        /// designer state if the failure came before it was disabled.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public CloseTheseAppsForm(Hashtable _state)
        {
            try
            {
                props = _state;


                // props and State hold the same hashtable; both names are used below.
                MyOpts = props[StateConstants.OPTIONS] as CInstallOptions;

                State = _state;
                InitializeComponent();

                lss = State[StateConstants.LOCALIZECLASS] as LocalizedStrings;


                XmlDocument xmldoc = State[StateConstants.XMLDOCUMENT] as XmlDocument;
                // If the state has no XmlDocument, the as-cast yields null and the call throws
                // into the catch below.
                XmlNode nodeExitProcess = xmldoc.SelectSingleNode("mainproduct/exitprocesslist");

                if (nodeExitProcess == null)
                {
                    State[StateConstants.SKIPTHISFORM] = 1;
                    return;
                }


                XmlNodeList nl = nodeExitProcess.ChildNodes;

                if (nl == null)
                {
                    return;
                }

                Trace.WriteLine("Enumerating processes to see if they in the ExitProcessList", TraceEventType.Information.ToString());


                foreach (XmlNode xn in nl)
                {
                    // ToLower makes the match case-insensitive, so "Proc" or "PROC" also count;
                    // children with other names are skipped.
                    if (xn.Name.ToLower() == "proc")
                    {
                        AddToProcessList(xn);
                        continue;
                    }

                    if (xn.Name.ToLower() == "procref")
                    {
                        // For the key, get location in the refxml file
                        //  and load that and enumerate install products 
                        XmlAttributeCollection xac = xn.Attributes;
                        XmlAttribute xaRefLocation = xac["location"];
                        XmlAttribute xaRefGuid = xac["ownerguid"];

                        // Both attributes must exist even though each mode below uses only one of
                        // them.
                        if (xaRefLocation != null && xaRefGuid != null)
                        {
                            string xmlFilePath = State[StateConstants.XMLFILE] as string;
                            string relativeLocation = string.Empty;

                            //For modify, uninstall operations Refxml file would be located in 
                            //2 folder levels deep. Since Refxml tag might not be present
                            //for fresh install, so checking for modify scenario

                            if (Helper.DoingModify(State) || Helper.DoingUnInstall(State))
                            {
                                Trace.WriteLine("Constructing xml path modify mode", TraceEventType.Information.ToString());
                                // Example: a main XML at C:\A\B\setup.xml gives C:\A\B, then its
                                // parent C:\A, then C:\A\<ownerguid>\setup.xml.
                                relativeLocation = System.IO.Path.GetDirectoryName(xmlFilePath);

                                relativeLocation = System.IO.Directory.GetParent(relativeLocation).FullName;

                                if (!string.IsNullOrEmpty(relativeLocation))
                                {
                                    relativeLocation = relativeLocation + "\\" + (xaRefGuid.Value).ToString() + "\\setup.xml";
                                }

                                Trace.WriteLine("xml path modify mode: " + relativeLocation, TraceEventType.Information.ToString());
                            }
                            else if (Helper.DoingInstall(State) || Helper.DoingUpgrade(State))
                            {
                                //In Fresh from install, the <Ref> tag will not be present.
                                //So we will have to localte the refxml on the basis of the 
                                //location supplied i.e; AwSsetup/setup.xml

                                Trace.WriteLine("Constructing xml path fresh install mode", TraceEventType.Information.ToString());
                                // Example: C:\A\B\setup.xml with location sub\setup.xml gives
                                // C:\A\B\sub\setup.xml. If none of the four mode checks is true,
                                // relativeLocation stays empty and the reference is skipped.
                                relativeLocation = System.IO.Path.GetDirectoryName(xmlFilePath);

                                relativeLocation = relativeLocation + "\\" + (xaRefLocation.Value).ToString();

                                Trace.WriteLine("xml path fresh install  mode: " + relativeLocation, TraceEventType.Information.ToString());

                            }


                            if (!string.IsNullOrEmpty(relativeLocation))
                            {
                                GetReferenceExitProcessInfo(relativeLocation);
                            }

                        }

                    }


                }

                   

                // SomethingToShow also adds the columns and rows, so this call fills the list seen
                // when the form opens.
                if (!SomethingToShow())
                {
                    State[StateConstants.SKIPTHISFORM] = 1;
                    Trace.WriteLine("Skipping CloseTheseProcesses because nothing to be shown", TraceEventType.Information.ToString());
                    return;
                }
             

                // Next stays disabled until Try Again finds none of the listed processes running.
                CloseTheseAppsFormNext.Enabled = false;

            }
            catch (System.Exception ee)
            {
                Trace.WriteLine("Exception caught in CloseTheseAppsForm constructor. Exception - " + ee.Message + " Stack trace is " + ee.StackTrace, TraceEventType.Warning.ToString());
            }

        }

        /// <summary>
        /// For each collected name, every running instance becomes one row of name, description and
        /// id. Two instances of one name give two rows with the same description. Columns are added
        /// on every call that finds something, so a caller that repeats the call must clear them
        /// first, as Try Again does. Returns true when at least one listed process is running.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public bool SomethingToShow()
        {
            List<string> procNameList = new List<string>();
            List<string> procDescList = new List<string>();
            List<string> procIdList = new List<string>();

            bool bShow = false; //assuming nothing to show
            Process[] runningProcs;

            foreach (DictionaryEntry de in ProcessesToStop)
            {
                runningProcs = Process.GetProcessesByName(de.Key.ToString());

                if (runningProcs.Length > 0)  // if non zero...add it to the running list
                {
                    foreach (Process p in runningProcs)
                    {
                        // The row shows the name the system reports for the process, not the key
                        // from the XML.
                        procNameList.Add(p.ProcessName);
                        // A missing description appears as an empty cell.
                        procDescList.Add(de.Value == null ? string.Empty : de.Value.ToString());
                        procIdList.Add(p.Id.ToString());
                    }

                    bShow = true;
                }

            }


            if (bShow)
            {
                columnheader1 = new ColumnHeader();
                columnheader1.Text = lss.GetLocalizedTextFor("CTAProcessName");
                columnheader1.Width = 180;
                columnheader1.TextAlign = HorizontalAlignment.Left;

                columnheader2 = new ColumnHeader();
                columnheader2.Text = lss.GetLocalizedTextFor("CTADesc");
                columnheader2.Width = 180;
                columnheader2.TextAlign = HorizontalAlignment.Left;


                columnheader3 = new ColumnHeader();
                columnheader3.Text = lss.GetLocalizedTextFor("CTAId");
                columnheader3.Width = 70;
                columnheader3.TextAlign = HorizontalAlignment.Left;

                ClistView.Columns.Add(columnheader1);
                ClistView.Columns.Add(columnheader2);
                ClistView.Columns.Add(columnheader3);

                for (int i = 0; i < procIdList.Count; i++)
                {
                    ListViewItem lvi = new ListViewItem(procNameList[i]);
                    lvi.SubItems.Add(procDescList[i]);
                    lvi.SubItems.Add(procIdList[i]);
                    ClistView.Items.Add(lvi);
                }


            }



            return bShow;

        }

        /// <summary>
        /// Set by Alt+F4 in KeyDown, which sees the key because KeyPreview is on. FormClosing uses
        /// it to cancel that one user close and then clears it.
        /// </summary>
        private bool bFormClosing = false;

        /// <summary>
        /// Centres the shared cancel form over this one. Example: a 500-wide form and a 300-wide
        /// cancel form give an x offset of 100. The button's own DialogResult of Cancel has already
        /// been applied, so resetting it to None keeps this form open unless the cancel dialog
        /// itself returned Cancel.
        /// </summary>
        private void CloseTheseAppsFormCancel_Click(object sender, System.EventArgs e)
        {
            // show the cancel dialog
            Form cancelForm = (Form)State[StateConstants.CANCELFORM];
            int x;
            int y;
            x = (this.Size.Width - cancelForm.Size.Width) / 2;
            y = (this.Size.Height - cancelForm.Size.Height) / 2;
            cancelForm.Location = new Point(this.Location.X + x, this.Location.Y + y);

            DialogResult dr = cancelForm.ShowDialog();

            DialogResult = DialogResult.None;
            if (dr == DialogResult.Cancel)
            {
                // then acknowledged
                DialogResult = dr;
            }
        }

        /// <summary>
        /// Going back is signalled through the state's BACK entry; OK only closes the form.
        /// </summary>
        private void CloseTheseAppsFormBack_Click(object sender, System.EventArgs e)
        {
            State[StateConstants.BACK] = "true";
            DialogResult = DialogResult.OK;
        }

        private void CloseTheseAppsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // do not close the form when the user closes it
            if (bFormClosing == true)
            {
                // Only a user-initiated close is blocked; closes from code still proceed, and the
                // flag is reset either way.
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                }

                bFormClosing = false;
            }
        }

        [System.Security.SecuritySafeCritical]
        private void CloseTheseAppsFormTryAgain_Click(object sender, System.EventArgs e)
        {
            // Both items and columns are cleared because SomethingToShow adds its three columns
            // again.
            ClistView.Items.Clear();
            ClistView.Columns.Clear();

            if (!SomethingToShow())
            {
                CloseTheseAppsFormNext.Enabled = true;
            }
        }

        private void CloseTheseAppsForm_Load(object sender, System.EventArgs e)
        {
            // FORMINDEX must be present as a boxed int, or the cast throws here.
            int formindex = (int)State[StateConstants.FORMINDEX];

            // do specific stuff based on form index


            // similar to main form
            if (formindex == 0)
            {
                // first form
                CloseTheseAppsFormBack.Hide();
            }
            else
            {
                // set custom title
                this.Text = lss.LocalizedFormTitle;
            }

            try
            {

                // Only a missing file is caught; other load failures propagate out of Load.
                Image TopBannerImage = CommonUtil.LoadImageFromPath(@"External\Branding\518x58 Galleto Strip.bmp");
                WWStripPC.Image = TopBannerImage;
                WWStripPC.InitialImage = TopBannerImage;
                WWStripPC.ErrorImage = TopBannerImage;
            }
            catch (System.IO.FileNotFoundException ee)
            {
                Trace.WriteLine(ee.Message, TraceEventType.Warning.ToString());
            }

            // The install guide button is visible only when the install options include
            // InstallGuideButton.
            CloseTheseAppsViewInstallGuide.Visible = MyOpts.Contains(CInstallOptions.Options.InstallGuideButton);
        }

        private void CloseTheseAppsFormNext_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void CloseTheseAppsForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.Alt == true && e.KeyCode == Keys.F4)
            {
                bFormClosing = true;
            }
        }

        private void CloseTheseAppsViewInstallGuide_Click(object sender, EventArgs e)
        {
            // TopMost is turned off so the guide window is not kept behind this form.
            TopMost = false;
            HelpFileNode.DisplayInstallGuide(System.IO.Path.GetDirectoryName(props[StateConstants.XMLFILE] as string), MyOpts, props);
        }

        #region Generated Code
		/// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components=null;
		private System.Windows.Forms.PictureBox WWStripPC;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
        
		#region Implementation of the form
        [System.Security.SecuritySafeCritical]
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CloseTheseAppsForm));
            this.CloseTheseAppsFormCancel = new System.Windows.Forms.Button();
            this.CloseTheseAppsFormNext = new System.Windows.Forms.Button();
            this.CloseTheseAppsFormBack = new System.Windows.Forms.Button();
            this.WWStripPC = new System.Windows.Forms.PictureBox();
            this.CloseAppsLabel = new System.Windows.Forms.Label();
            this.CloseTheseAppsFormTryAgain = new System.Windows.Forms.Button();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ClistView = new System.Windows.Forms.ListView();
            this.CloseTheseAppsViewInstallGuide = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPC)).BeginInit();
            this.SuspendLayout();
            // 
            // CloseTheseAppsFormCancel
            // 
            resources.ApplyResources(this.CloseTheseAppsFormCancel, "CloseTheseAppsFormCancel");
            this.CloseTheseAppsFormCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseTheseAppsFormCancel.Name = "CloseTheseAppsFormCancel";
            this.CloseTheseAppsFormCancel.UseVisualStyleBackColor = true;
            this.CloseTheseAppsFormCancel.Click += new System.EventHandler(this.CloseTheseAppsFormCancel_Click);
            // 
            // CloseTheseAppsFormNext
            // 
            resources.ApplyResources(this.CloseTheseAppsFormNext, "CloseTheseAppsFormNext");
            this.CloseTheseAppsFormNext.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseTheseAppsFormNext.Name = "CloseTheseAppsFormNext";
            this.CloseTheseAppsFormNext.UseVisualStyleBackColor = true;
            this.CloseTheseAppsFormNext.Click += new System.EventHandler(this.CloseTheseAppsFormNext_Click);
            // 
            // CloseTheseAppsFormBack
            // 
            resources.ApplyResources(this.CloseTheseAppsFormBack, "CloseTheseAppsFormBack");
            this.CloseTheseAppsFormBack.Name = "CloseTheseAppsFormBack";
            this.CloseTheseAppsFormBack.UseVisualStyleBackColor = true;
            this.CloseTheseAppsFormBack.Click += new System.EventHandler(this.CloseTheseAppsFormBack_Click);
            // 
            // WWStripPC
            // 
            resources.ApplyResources(this.WWStripPC, "WWStripPC");
            this.WWStripPC.Name = "WWStripPC";
            this.WWStripPC.TabStop = false;
            // 
            // CloseAppsLabel
            // 
            resources.ApplyResources(this.CloseAppsLabel, "CloseAppsLabel");
            this.CloseAppsLabel.BackColor = System.Drawing.SystemColors.Window;
            this.CloseAppsLabel.Name = "CloseAppsLabel";
            // 
            // CloseTheseAppsFormTryAgain
            // 
            resources.ApplyResources(this.CloseTheseAppsFormTryAgain, "CloseTheseAppsFormTryAgain");
            this.CloseTheseAppsFormTryAgain.Name = "CloseTheseAppsFormTryAgain";
            this.CloseTheseAppsFormTryAgain.UseVisualStyleBackColor = true;
            this.CloseTheseAppsFormTryAgain.Click += new System.EventHandler(this.CloseTheseAppsFormTryAgain_Click);
            // 
            // textBox2
            // 
            this.textBox2.BackColor = System.Drawing.SystemColors.Control;
            this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBox2, "textBox2");
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // ClistView
            // 
            resources.ApplyResources(this.ClistView, "ClistView");
            this.ClistView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.ClistView.Name = "ClistView";
            this.ClistView.UseCompatibleStateImageBehavior = false;
            this.ClistView.View = System.Windows.Forms.View.Details;
            // 
            // CloseTheseAppsViewInstallGuide
            // 
            resources.ApplyResources(this.CloseTheseAppsViewInstallGuide, "CloseTheseAppsViewInstallGuide");
            this.CloseTheseAppsViewInstallGuide.Name = "CloseTheseAppsViewInstallGuide";
            this.CloseTheseAppsViewInstallGuide.UseVisualStyleBackColor = true;
            this.CloseTheseAppsViewInstallGuide.Click += new System.EventHandler(this.CloseTheseAppsViewInstallGuide_Click);
            // 
            // CloseTheseAppsForm
            // 
            this.AcceptButton = this.CloseTheseAppsFormNext;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.CloseTheseAppsViewInstallGuide);
            this.Controls.Add(this.ClistView);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.CloseTheseAppsFormTryAgain);
            this.Controls.Add(this.CloseAppsLabel);
            this.Controls.Add(this.CloseTheseAppsFormBack);
            this.Controls.Add(this.CloseTheseAppsFormNext);
            this.Controls.Add(this.CloseTheseAppsFormCancel);
            this.Controls.Add(this.WWStripPC);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CloseTheseAppsForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CloseTheseAppsForm_FormClosing);
            this.Load += new System.EventHandler(this.CloseTheseAppsForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CloseTheseAppsForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.WWStripPC)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        #region Class Members
        private Hashtable props = null;
        private CInstallOptions MyOpts = null;

        private Hashtable State;
        private LocalizedStrings lss;
        private System.Windows.Forms.ColumnHeader columnheader1;
        private System.Windows.Forms.ColumnHeader columnheader2;
        private System.Windows.Forms.ColumnHeader columnheader3;
        private System.Windows.Forms.Button CloseTheseAppsFormCancel;
        private System.Windows.Forms.Button CloseTheseAppsFormNext;
        private System.Windows.Forms.Button CloseTheseAppsFormBack;
        private System.Windows.Forms.Label CloseAppsLabel;
        private System.Windows.Forms.Button CloseTheseAppsFormTryAgain;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ListView ClistView;
        private System.Windows.Forms.Button CloseTheseAppsViewInstallGuide;
        #endregion
    }

    /// <summary>
    /// Pairs a delegate that takes a DoingModify flag with a slot for the IAsyncResult of an
    /// asynchronous call. iarsfc stays null until a caller stores one.
    /// </summary>
    public class Async_SetFeatureCosts
    {
        public DelSetFeaturesAndCosts SetFC = null;
        public IAsyncResult iarsfc = null;

        public Async_SetFeatureCosts(DelSetFeaturesAndCosts _sfc)
        {
            SetFC = _sfc;
        }

        public delegate void DelSetFeaturesAndCosts(bool DoingModify);
    }
}
