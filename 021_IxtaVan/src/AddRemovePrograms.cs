/*
 * Shows a maintenance dialog for an installed product where the user picks modify, repair or
 * remove, and records that choice in a hashtable of installer state shared with the rest of the
 * program. The constructor reads options, localized strings and product names from that table.
 * Checking any radio button enables Next. Next either sets the install action and closes with OK,
 * or hides this form and opens a confirmation dialog, showing this form again if that dialog
 * answers Retry. A repair collects MSI GUIDs from the state or from the product XML and hands them
 * to RepairMsiFiles, while Cancel shows a shared cancel form centred over this one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;
using System.IO;

namespace IxtaVan
{
    /// <summary>
    /// Summary description for AddRemovePrograms.
    /// </summary>
    public class AddRemovePrograms : System.Windows.Forms.Form
    {
        /// <summary>
        /// Installer state passed to the constructor; somedata below refers to the same table, so a
        /// write through either is visible through the other and to the dialogs this form opens
        /// with it.
        /// </summary>
        Hashtable props;
        CInstallOptions MyOpts;
        Hashtable somedata;
        LocalizedStrings lss;
        /// <summary>
        /// Set by Alt+F4 in the key handler and cleared by the next FormClosing, so only the close
        /// that follows that key press is examined.
        /// </summary>
        private bool bFormClosing;
        /// <summary>
        /// Walks mainproduct/products/product in document order and collects each product's guid
        /// attribute, keeping duplicates; element names below the root are compared in lower case,
        /// and the result is empty when there is no mainproduct root.
        /// </summary>
        private List<string> GetMsiGuids()
        {
            List<string> Guids = new List<string>();
            XmlDocument xmlDoc = somedata[StateConstants.XMLDOCUMENT] as XmlDocument;

            // XPath on the document matches only a root element named exactly "mainproduct",
            // case-sensitively, unlike the lower-cased checks below.
            XmlNode nd = xmlDoc.SelectSingleNode("mainproduct");
            if (nd != null)
            {
                XmlAttributeCollection rootNodeAttributes = nd.Attributes;
                
                foreach (XmlNode node in nd.ChildNodes)
                {

                    
                    if ( node.Name.ToLower() == "products" )
                    {   // this line will iterate through all MSI nodes in the XML file.
                        XmlNodeList nl = node.ChildNodes;
                        foreach (XmlNode tmpNode in nl)
                        {
                            if (tmpNode.Name.ToLower() == "product")
                            { 
                                string  guid = null;
                                XmlAttributeCollection nodeAttrs = tmpNode.Attributes;
                                XmlNode idNode = nodeAttrs.GetNamedItem("guid");
                                guid = idNode.Value.ToString();
                                Guids.Add(guid);

                            }
                        }
                    }


                }

            }
            return Guids;
        }
        
        private System.Windows.Forms.RadioButton ARPModifyRadioButton;
        private System.Windows.Forms.RadioButton ARPRepairRadioButton;
        private System.Windows.Forms.RadioButton ARPRemoveRadioButton;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox ModifyText;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TextBox ARPUninstallText;
        private System.Windows.Forms.Button AddRemoveProgramsNext;
        private System.Windows.Forms.Button AddRemoveProgramsCancel;
        private System.Windows.Forms.Button AddRemoveProgramsViewInstallGuide;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Shared CheckedChanged handler for all three radio buttons; nothing here disables Next
        /// again.
        /// </summary>
        void CheckedChanged( Object sender, EventArgs e )
        {
            AddRemoveProgramsNext.Enabled = true;
        }

        /// <summary>
        /// Everything runs inside one try, so a missing state entry stops setup at that point, is
        /// only traced, and leaves the form partly initialised.
        /// </summary>
        public AddRemovePrograms( Hashtable _props )
        {
           
            try
            {
                
                props = _props;
                MyOpts = props[StateConstants.OPTIONS] as CInstallOptions;
                // Same table as props; the two names are interchangeable.
                somedata = _props;
                //
                // Required for Windows Form Designer support
                //
			    
                InitializeComponent();
                // Must run after InitializeComponent and before the title is set; if the entry is
                // absent the next line throws and the catch below takes over.
                lss = somedata[StateConstants.LOCALIZECLASS] as LocalizedStrings;
                this.Text = lss.LocalizedFormTitle;


                // Appends the component product name only when a component GUID exists and differs
                // from the main GUID; for example, if both are the same GUID, the main product
                // name is used.
                if (_props[StateConstants.COMPONENTPRODUCTGUID] != null)
                {
                    if (_props[StateConstants.COMPONENTPRODUCTGUID].ToString() != _props[StateConstants.MAINPRODUCTGUID].ToString())
                        ARPUninstallText.Text += somedata[StateConstants.COMPONENTPRODUCTNAME];
                    else
                        ARPUninstallText.Text += somedata[StateConstants.MAINPRODUCTNAME];
                }
                else
                    ARPUninstallText.Text += somedata[StateConstants.MAINPRODUCTNAME];
            }
            catch( Exception e )
            {
                Trace.WriteLine( "Exception caught in AddRemovePrograms constructor. Exception -" + e.Message + " stack trace is " + e.StackTrace, TraceEventType.Warning.ToString() );
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Designer pattern: managed components are released only on explicit disposal, never
            // from a finalizer.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }



        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddRemovePrograms));
            this.ARPModifyRadioButton = new System.Windows.Forms.RadioButton();
            this.ARPRepairRadioButton = new System.Windows.Forms.RadioButton();
            this.ARPRemoveRadioButton = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.ARPUninstallText = new System.Windows.Forms.TextBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.ModifyText = new System.Windows.Forms.TextBox();
            this.AddRemoveProgramsNext = new System.Windows.Forms.Button();
            this.AddRemoveProgramsCancel = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.ARPLabelText = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.AddRemoveProgramsViewInstallGuide = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // ARPModifyRadioButton
            // 
            resources.ApplyResources(this.ARPModifyRadioButton, "ARPModifyRadioButton");
            this.ARPModifyRadioButton.Name = "ARPModifyRadioButton";
            this.ARPModifyRadioButton.UseVisualStyleBackColor = true;
            this.ARPModifyRadioButton.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // ARPRepairRadioButton
            // 
            resources.ApplyResources(this.ARPRepairRadioButton, "ARPRepairRadioButton");
            this.ARPRepairRadioButton.Name = "ARPRepairRadioButton";
            this.ARPRepairRadioButton.UseVisualStyleBackColor = true;
            this.ARPRepairRadioButton.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // ARPRemoveRadioButton
            // 
            resources.ApplyResources(this.ARPRemoveRadioButton, "ARPRemoveRadioButton");
            this.ARPRemoveRadioButton.Name = "ARPRemoveRadioButton";
            this.ARPRemoveRadioButton.UseVisualStyleBackColor = true;
            this.ARPRemoveRadioButton.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ARPRemoveRadioButton);
            this.groupBox1.Controls.Add(this.pictureBox4);
            this.groupBox1.Controls.Add(this.ARPRepairRadioButton);
            this.groupBox1.Controls.Add(this.pictureBox3);
            this.groupBox1.Controls.Add(this.ARPUninstallText);
            this.groupBox1.Controls.Add(this.ARPModifyRadioButton);
            this.groupBox1.Controls.Add(this.textBox1);
            this.groupBox1.Controls.Add(this.pictureBox2);
            this.groupBox1.Controls.Add(this.ModifyText);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = global::IxtaVan.Properties.Resources.trash;
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = global::IxtaVan.Properties.Resources.repair;
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // ARPUninstallText
            // 
            this.ARPUninstallText.BackColor = System.Drawing.SystemColors.Control;
            this.ARPUninstallText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.ARPUninstallText, "ARPUninstallText");
            this.ARPUninstallText.Name = "ARPUninstallText";
            this.ARPUninstallText.ReadOnly = true;
            this.ARPUninstallText.TabStop = false;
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
            // pictureBox2
            // 
            this.pictureBox2.Image = global::IxtaVan.Properties.Resources.custom;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // ModifyText
            // 
            this.ModifyText.BackColor = System.Drawing.SystemColors.Control;
            this.ModifyText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.ModifyText, "ModifyText");
            this.ModifyText.Name = "ModifyText";
            this.ModifyText.ReadOnly = true;
            this.ModifyText.TabStop = false;
            // 
            // AddRemoveProgramsNext
            // 
            resources.ApplyResources(this.AddRemoveProgramsNext, "AddRemoveProgramsNext");
            this.AddRemoveProgramsNext.Name = "AddRemoveProgramsNext";
            this.AddRemoveProgramsNext.UseVisualStyleBackColor = true;
            this.AddRemoveProgramsNext.Click += new System.EventHandler(this.AddRemoveProgramsNext_Click);
            // 
            // AddRemoveProgramsCancel
            // 
            this.AddRemoveProgramsCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.AddRemoveProgramsCancel, "AddRemoveProgramsCancel");
            this.AddRemoveProgramsCancel.Name = "AddRemoveProgramsCancel";
            this.AddRemoveProgramsCancel.UseVisualStyleBackColor = true;
            this.AddRemoveProgramsCancel.Click += new System.EventHandler(this.AddRemoveProgramsCancel_Click);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // ARPLabelText
            // 
            resources.ApplyResources(this.ARPLabelText, "ARPLabelText");
            this.ARPLabelText.BackColor = System.Drawing.SystemColors.Window;
            this.ARPLabelText.Name = "ARPLabelText";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // AddRemoveProgramsViewInstallGuide
            // 
            resources.ApplyResources(this.AddRemoveProgramsViewInstallGuide, "AddRemoveProgramsViewInstallGuide");
            this.AddRemoveProgramsViewInstallGuide.Name = "AddRemoveProgramsViewInstallGuide";
            this.AddRemoveProgramsViewInstallGuide.UseVisualStyleBackColor = true;
            this.AddRemoveProgramsViewInstallGuide.Click += new System.EventHandler(this.AddRemoveProgramsViewInstallGuide_Click);
            // 
            // AddRemovePrograms
            // 
            this.AcceptButton = this.AddRemoveProgramsNext;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.AddRemoveProgramsCancel;
            this.ControlBox = false;
            this.Controls.Add(this.AddRemoveProgramsViewInstallGuide);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.ARPLabelText);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.AddRemoveProgramsCancel);
            this.Controls.Add(this.AddRemoveProgramsNext);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddRemovePrograms";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddRemovePrograms_FormClosing);
            this.Load += new System.EventHandler(this.AddRemovePrograms_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AddRemovePrograms_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
 
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.PictureBox pictureBox4;

        /// <summary>
        /// Checks Remove, then Repair, then Modify; with none checked the click does nothing.
        /// </summary>
        private void AddRemoveProgramsNext_Click(object sender, EventArgs e)
        {
            if (ARPRemoveRadioButton.Checked)
            {
                
                // Set before ConfirmUninstall is built so that dialog can read the action from the
                // shared table.
                somedata[StateConstants.INSTALLACTION] = StateConstants.InstallActions.DoingUninstall;
                using (ConfirmUninstall cu = new ConfirmUninstall(somedata))
                {
                    // This form stays hidden while the modal dialog runs; Retry brings it back
                    // with DialogResult None so it stays open, Cancel passes through, and any
                    // other answer closes it with OK.
                    Hide();
                    Helper.AskBeforeCancel(cu);
                    DialogResult dr = cu.ShowDialog();
                    if (dr == DialogResult.Retry)
                    {
                        this.DialogResult = DialogResult.None;
                        this.Show();
                    }
                    else
                        if (dr == DialogResult.Cancel)
                            this.DialogResult = DialogResult.Cancel;
                        else
                            this.DialogResult = DialogResult.OK;
                }
            }
            else
                if (ARPRepairRadioButton.Checked)
                {
                    // Unlike uninstall, the repair action is written to the state only after the
                    // user answers Yes.
                    using (ConfirmRepair cr = new ConfirmRepair(somedata))
                    {
                        Hide();
                        Helper.AskBeforeCancel(cr);
                        DialogResult dr = cr.ShowDialog();
                        if (dr == DialogResult.Retry)
                        {
                            this.DialogResult = DialogResult.None;
                            this.Show();
                        }
                        else
                            if (dr == DialogResult.Yes)
                            {
                                // Chooses the MSI GUIDs to repair: core products use the component
                                // GUID map in the state, other products read them from the XML
                                // through GetMsiGuids.
                                List<string> Guids = new List<string>();
                                RepairMsiFiles rmf = new RepairMsiFiles(somedata);
                                somedata[StateConstants.INSTALLACTION] = StateConstants.InstallActions.DoingRepair;
                                // Check if we repairing a Core product.
                                if (somedata[StateConstants.ISCORESW] != null && somedata[StateConstants.ISCORESW].ToString().ToLower() != "no")
                                {
                                    string guid = "";
                                    string componentproductGuid = somedata[StateConstants.COMPONENTPRODUCTGUID] as string;
                                    SortedList<string, string> tmpGuids = new SortedList<string, string>();
                                    // Keys of this map are the MSI GUIDs that get repaired; each
                                    // value is compared against the component product GUID.
                                    tmpGuids = somedata[StateConstants.COMPONENTMSIGUIDS] as SortedList<string, string>;
                                    if (componentproductGuid != null)
                                    {
                                        // A component different from the main product repairs only
                                        // the keys whose value equals its GUID; otherwise every
                                        // key is taken, in the sorted key order.
                                        if (componentproductGuid.ToString() != somedata[StateConstants.MAINPRODUCTGUID].ToString())
                                        {
                                            foreach (KeyValuePair<string, string> de in tmpGuids)
                                            {
                                                if (de.Value.CompareTo(componentproductGuid) == 0)
                                                {
                                                    guid = de.Key;
                                                    Guids.Add(guid);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            foreach (KeyValuePair<string, string> de in tmpGuids)
                                            {
                                                guid = de.Key;
                                                Guids.Add(guid);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // With no component GUID the whole map is repaired, as in
                                        // the main-product case.
                                        foreach (KeyValuePair<string, string> de in tmpGuids)
                                        {
                                            guid = de.Key;
                                            Guids.Add(guid);
                                        }

                                    }

                                }
                                else
                                    Guids = GetMsiGuids();
                        
                                // The form is already hidden from before the dialog; the repair
                                // runs before this form reports OK.
                                Hide();
                                rmf.Repair(Guids);
                                this.DialogResult = DialogResult.OK;
                            }
                    }
                }
                else
                    if (ARPModifyRadioButton.Checked)
                    {
                        
                        // Modify needs no confirmation: the action is recorded and the form closes
                        // at once.
                        somedata[StateConstants.INSTALLACTION] = StateConstants.InstallActions.DoingModify;
                        this.DialogResult = DialogResult.OK;
                    }
        }

        /// <summary>
        /// Centres the cancel form over this form; for example a 500x400 form and a 300x150 cancel
        /// form give offsets of 100 and 125, and a larger cancel form gives negative offsets.
        /// </summary>
        private void AddRemoveProgramsCancel_Click(object sender, EventArgs e)
        {
            Form cancelForm = (Form)somedata[StateConstants.CANCELFORM];
            int newVertical;
            int newHorizontal;
            int ourWidth = this.Size.Width;
            int cancelWidth = cancelForm.Size.Width;
            newHorizontal = (ourWidth - cancelWidth) / 2;
            int ourHeight = this.Size.Height;
            int cancelHeight = cancelForm.Size.Height;
            newVertical = (ourHeight - cancelHeight) / 2;
            cancelForm.Location = new Point(Location.X + newHorizontal, Location.Y + newVertical);
            DialogResult dr = cancelForm.ShowDialog();
            // The Cancel button's own DialogResult would close this form, so it is reset here and
            // the form closes only if the cancel form returns Cancel.
            this.DialogResult = DialogResult.None;
            if (dr == DialogResult.Cancel)
            {
                this.DialogResult = dr;
            }
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label ARPLabelText;

        /// <summary>
        /// Loads the branding strip into the header picture and shows the install guide button when
        /// the option is set.
        /// </summary>
        private void AddRemovePrograms_Load(object sender, EventArgs e)
        {
            try
            {
                Image bmp = CommonUtil.LoadImageFromPath("External\\Branding\\518x58 Galleto Strip.bmp");
                pictureBox1.Image = bmp;
                pictureBox1.InitialImage = bmp;
                pictureBox1.ErrorImage = bmp;
                // Only a FileNotFoundException is caught, and it skips this line too, so a missing
                // image leaves the guide button at its designer visibility.
                AddRemoveProgramsViewInstallGuide.Visible = MyOpts.Contains(CInstallOptions.Options.InstallGuideButton);
            }
            catch (FileNotFoundException fnfe)
            {
                Trace.WriteLine(fnfe.Message, TraceEventType.Warning.ToString());
            }


        }

        /// <summary>
        /// KeyPreview is on, so this sees Alt+F4 even when a child control has focus.
        /// </summary>
        private void AddRemovePrograms_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Alt && e.KeyCode == Keys.F4)
            {
                bFormClosing = true;
            }
        }

        /// <summary>
        /// Cancels only a user-initiated close that follows Alt+F4; other close reasons proceed,
        /// and the flag is reset either way.
        /// </summary>
        private void AddRemovePrograms_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (bFormClosing)
            {
                if (e.CloseReason == CloseReason.UserClosing)
                    e.Cancel = true;
                bFormClosing = false;
            }
        }

        /// <summary>
        /// TopMost is cleared before the guide opens so this form does not stay above it; the guide
        /// gets the folder that holds the product XML file.
        /// </summary>
        private void AddRemoveProgramsViewInstallGuide_Click(object sender, EventArgs e)
        {
            TopMost = false;
            HelpFileNode.DisplayInstallGuide(Path.GetDirectoryName(props[StateConstants.XMLFILE] as string), MyOpts, props);
        }


       



    }
}
