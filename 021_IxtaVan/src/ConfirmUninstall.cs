/*
 * Asks the user to confirm an uninstall and to pick which extra uninstall programs to run. During
 * construction it reads the UninstallOptions of the loaded setup document. Each option becomes a
 * checked-list entry plus a parallel CheckBox, and in uninstall mode each optionref pulls in the
 * options of another setup.xml whose products are installed. UninstallPrgList maps "name:program"
 * keys to the XML file that declared them. The Uninstall click prunes the keys of unchecked
 * entries and publishes the rest in the shared state hash before returning Yes; Back returns
 * Retry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using WW.MSI;
using System.Xml;
using System.IO;
using System.Security;
using System.Security.Permissions;

namespace IxtaVan
{
    public partial class ConfirmUninstall : Form
    {
        private CInstallOptions MyOpts;
        private Hashtable props;
        LocalizedStrings lss;
        /// <summary>
        /// Raised by KeyDown on Alt+F4 and cleared by the next FormClosing, which cancels that
        /// close when the user started it.
        /// </summary>
        private bool bFormClosing = false;
        /// <summary>
        /// Key is "name:program" and value is the path of the setup XML that declared it;
        /// Hashtable.Add throws on a repeated key, which ends the caller's loop in its catch.
        /// </summary>
        Hashtable UninstallPrgList = new Hashtable();

        [SecuritySafeCritical]
        public ConfirmUninstall(Hashtable _props)
        {
            // Failures are only traced, so the form can still open with part of its list, its
            // title or its product name missing.
            try
            {
                props = _props;
                InitializeComponent();
                MyOpts = props[StateConstants.OPTIONS] as CInstallOptions;
                lss = props[StateConstants.LOCALIZECLASS] as LocalizedStrings;
                this.Text = lss.LocalizedFormTitle;
                // Items and Controls must be cleared together, because the Uninstall click pairs
                // the CheckBox at Controls index j with item j.
                chkUninstallPrgms.Items.Clear();
                chkUninstallPrgms.Controls.Clear();
                CheckUninsall_Option();
                // The product name is chosen as follows. No ARPENTRY gives the main name. ARPENTRY
                // "yes" (in any case) in uninstall mode gives the main name, unless a component
                // GUID is set and differs from the main GUID. Every other case gives the component
                // name.
                if (props[StateConstants.ARPENTRY] != null)
                {
                    string arpEntry = props[StateConstants.ARPENTRY].ToString();
                    if ((arpEntry.ToLower() == "yes") && Helper.DoingUnInstall(props))
                    {
                        if (_props[StateConstants.COMPONENTPRODUCTGUID] == null || _props[StateConstants.COMPONENTPRODUCTGUID].ToString() == _props[StateConstants.MAINPRODUCTGUID].ToString())
                        {
                            ConfirmUninstallText.Text += props[StateConstants.MAINPRODUCTNAME];
                        }
                        else
                        {
                            ConfirmUninstallText.Text += props[StateConstants.COMPONENTPRODUCTNAME];
                        }
                    }
                    else
                    {
                        ConfirmUninstallText.Text += props[StateConstants.COMPONENTPRODUCTNAME];
                    }

                }
                else
                {
                    ConfirmUninstallText.Text += props[StateConstants.MAINPRODUCTNAME];
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception caught in ConfirmUninstall constructor" + e.Message + e.StackTrace, TraceEventType.Warning.ToString());
            }
  
        }


        /// <summary>
        /// Called once for each child of an UninstallOptions element; a node without a name
        /// attribute is ignored.
        /// </summary>
        public void StoreUninstallPrograms(XmlNode option, string xmlFilePath)
        {
            XmlAttributeCollection oAttr = option.Attributes;
            if (oAttr != null)
            {
                XmlNode oName = oAttr.GetNamedItem("name");
                if (oName != null)
                {
                    // This CheckBox only carries the name text for the Uninstall click; the
                    // visible check state lives in the list item added alongside it.
                    CheckBox chkOption = new CheckBox();
                    {
                        chkOption.Text = oName.Value;
                        chkOption.Height = 16;
                        chkOption.Width = 2;
                        chkUninstallPrgms.Items.Add(oName.Value);
                        chkUninstallPrgms.Controls.Add(chkOption);
                    }
                    XmlNode oProgram = oAttr.GetNamedItem("program");
                    // An option with no program attribute, or with an empty name, still appears in
                    // the list but adds nothing to the map. For name="Tools" and
                    // program="tools.exe" the key is "Tools:tools.exe".
                    if (oProgram != null && !String.IsNullOrEmpty(oName.Value))
                    {
                        string path = oName.Value + ":" + oProgram.Value;
                        UninstallPrgList.Add(path, xmlFilePath);
                    }
                }
            }
        }

        [SecuritySafeCritical]
        public void GetReferenceUninstallOptions(string xmlFilePath)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver stops the load from fetching external entities or DTDs.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(xmlFilePath);
                XmlNode n = xmlDoc.SelectSingleNode("mainproduct/products");
                bool MsiInstalled = false;
                if (n != null)
                {
                    XmlNodeList li = n.ChildNodes;
                    // Stops at the first product GUID reported as installed; if none is installed,
                    // the file's uninstall options are ignored.
                    foreach (XmlNode node in li)
                    {
                        XmlAttributeCollection nodeAttr = node.Attributes;
                        XmlNode msiPath = nodeAttr.GetNamedItem("guid");
                        if (msiPath != null)
                        {
                            string msiGuid = msiPath.Value;
                            MsiInstalled = CheckAnyMsiInstalled(msiGuid);
                            if (MsiInstalled)
                            {
                                break;
                            }
                        }
                    }
                }
                if (MsiInstalled)
                {
                    XmlNode uninstallnode = xmlDoc.SelectSingleNode("mainproduct/UninstallOptions");
                    if (uninstallnode == null)
                        return;
                    XmlNodeList ulist = uninstallnode.ChildNodes;
                    // Unlike CheckUninsall_Option, this stores every child whatever its element
                    // name.
                    foreach (XmlNode option in ulist)
                    {
                        StoreUninstallPrograms(option, xmlFilePath);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception occurred in GetReferenceUninstallOptions " + e.Message + e.StackTrace, TraceEventType.Warning.ToString());
            }

        }

        [SecuritySafeCritical]
        private void CheckUninsall_Option()
        {
            try
            {
                string xmlFileName = props[StateConstants.XMLFILENAME] as string;
                string componentGuid = props[StateConstants.COMPONENTPRODUCTGUID] as string;
                XmlDocument xmlDoc = props[StateConstants.XMLDOCUMENT] as XmlDocument;

                // Uses the document already held in the shared state instead of loading the file
                // again.
                XmlNode optionsRoot = xmlDoc.SelectSingleNode("mainproduct/UninstallOptions");
                if (optionsRoot != null)
                {
                    XmlNodeList childList = optionsRoot.ChildNodes;
                    foreach (XmlNode node in childList)
                    {
                        if (node.Name.ToLower() == "option")
                        {
                            // Local options are tagged with XMLFILENAME, while referenced options
                            // carry the full path of their own file.
                            StoreUninstallPrograms(node, xmlFileName);
                        }
                        else if (node.Name.ToLower() == "optionref")
                        {
                            XmlAttributeCollection nameAttr = node.Attributes;
                            XmlAttribute locAttr = nameAttr["location"];
                            XmlAttribute gidAttr = nameAttr["ownerguid"];
                            // Only the ownerguid value builds the path; location must be present
                            // but is not read here.
                            if (locAttr != null && gidAttr != null)
                            {
                                string UninstallXmlPath = props[StateConstants.XMLFILE] as string;
                                string modifyInstallXmlPath = string.Empty;
                                // A referenced path is built only in uninstall mode; otherwise
                                // modifyInstallXmlPath stays empty and the reference is skipped.
                                if (Helper.DoingUnInstall(props))
                                {
                                    Trace.WriteLine("Constructing xml path in modify mode", TraceEventType.Information.ToString());
                                    modifyInstallXmlPath = Path.GetDirectoryName(UninstallXmlPath);
                                    if (!String.IsNullOrEmpty(modifyInstallXmlPath))
                                    {
                                        // Goes up one folder from the setup XML's folder. For
                                        // C:\Cache\A\setup.xml and ownerguid B, the result is
                                        // C:\Cache\B\setup.xml.
                                        modifyInstallXmlPath = Directory.GetParent(modifyInstallXmlPath).FullName;
                                        modifyInstallXmlPath = modifyInstallXmlPath + @"\" + gidAttr.Value.ToString() + @"\setup.xml";
                                    }
                                    Trace.WriteLine("xml path for modify mode: " + modifyInstallXmlPath, TraceEventType.Information.ToString());
                                }
                                if (!string.IsNullOrEmpty(modifyInstallXmlPath))
                                {
                                    // When uninstalling a component other than the main product,
                                    // only a reference whose path contains that component's GUID
                                    // is followed; otherwise every reference is followed.
                                    if (componentGuid != null && componentGuid != props[StateConstants.MAINPRODUCTGUID].ToString())
                                    {
                                        if (modifyInstallXmlPath.Contains(componentGuid))
                                        {
                                            GetReferenceUninstallOptions(modifyInstallXmlPath);
                                        }
                                    }
                                    else
                                    {
                                        GetReferenceUninstallOptions(modifyInstallXmlPath);
                                    }
                                }
                            }
                        }                        
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception occurred in CheckUninstall_Option " + e.Message + e.StackTrace, TraceEventType.Warning.ToString());
            }

        }

        private void ConfirmUninstallUninstall_Click(object sender, EventArgs e)
        {
            int j = 0;
            // StoreUninstallPrograms fills Controls and Items in the same order, so j indexes the
            // item that matches chk.
            foreach (CheckBox chk in chkUninstallPrgms.Controls)
            {
                if (!chkUninstallPrgms.GetItemChecked(j))
                {
                    // The keys are copied first because removing from a Hashtable while
                    // enumerating its Keys throws.
                    foreach (string key in new ArrayList(UninstallPrgList.Keys))
                    {
                        // The trailing colon stops "Tools" from also removing "ToolsPro:..." keys.
                        if (key.StartsWith(chk.Text + ":", StringComparison.Ordinal))
                        {
                            UninstallPrgList.Remove(key);
                        }
                    }
                }
                j++;
            }

            // An empty map is published as null rather than as an empty table.
            if (UninstallPrgList.Count == 0)
            {
                props[StateConstants.UNINSTALLNAMEPROGMAP] = null;
            }
            else
            {
                props[StateConstants.UNINSTALLNAMEPROGMAP] = UninstallPrgList;
            }
            DialogResult = DialogResult.Yes;
        }

        private void ConfirmUninstallCancel_Click(object sender, EventArgs e)
        {
            Form f = (Form)props[StateConstants.CANCELFORM];
            // Centres the cancel form over this one: with widths 500 and 300 the offset is 100,
            // which puts it at this form's X plus 100.
            int formXloc = (this.Size.Width - f.Size.Width) / 2;
            int formYloc = (this.Size.Height - f.Size.Height) / 2;
            f.Location = new Point(this.Location.X + formXloc, this.Location.Y + formYloc);
            DialogResult r = f.ShowDialog();
            // The Cancel button's DialogResult is already applied to the form; resetting it to
            // None keeps this form open unless the cancel form returns Cancel.
            DialogResult = DialogResult.None;
            if (r == DialogResult.Cancel)
            {
                DialogResult = r;
            }
        }

        private void ConfirmUninstall_FormClosing(object sender, FormClosingEventArgs e)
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

        private void ConfirmUninstallBack_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Retry;
        }

        private void ConfirmUninstall_Load(object sender, EventArgs e)
        {
            try
            {
                // Only a missing branding file is caught; in that case the list colour and the
                // guide button keep their designer values.
                Image img = CommonUtil.LoadImageFromPath(@"External\Branding\518x58 Galleto Strip.bmp");
                pictureBox1.Image = img;
                pictureBox1.InitialImage = img;
                pictureBox1.ErrorImage = img;
                // Giving the borderless list the form's colour makes it blend into the background.
                chkUninstallPrgms.BackColor = this.BackColor;
                ConfirmUninstallViewInstallGuide.Visible = MyOpts.Contains(CInstallOptions.Options.InstallGuideButton);
            }
            catch (System.IO.FileNotFoundException fe)
            {
                Trace.WriteLine("ConfirmUninstall: Branding file " + fe.Message + " not found", TraceEventType.Warning.ToString());
            }
        }

        [SecuritySafeCritical]
        bool CheckAnyMsiInstalled(string msiGuid)
        {
            bool isMsiInstalled = false;
            // Only the Default state counts as installed; every other state returns false.
            if (WW.MSI.Installer.QueryProductState(msiGuid) == InstallState.Default)
            {
                isMsiInstalled = true;
            }
            return isMsiInstalled;
        }

        private void chkUninstallPrgms_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            chkUninstallPrgms.SelectedItem = null;
        }

        private void ConfirmUninstall_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Alt) && (e.KeyCode == Keys.F4))
            {
                bFormClosing = true;
            }
        }

        private void ConfirmUninstallViewInstallGuide_Click(object sender, EventArgs e)
        {
            // Clearing TopMost lets the guide window come up above this form.
            TopMost = false;
            HelpFileNode.DisplayInstallGuide(System.IO.Path.GetDirectoryName(props[StateConstants.XMLFILE] as string), MyOpts, props);
        }

    }
}
