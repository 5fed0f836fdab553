/*
 * Shows the installer's license step: a form whose General tab shows a default license XPS file
 * and whose extra tabs each show one more XPS license picked from the features selected for
 * install. The constructor reads shared installer state from the hashtable it is given and can
 * return before any control exists when the step is to be skipped. On Load,
 * CheckForProductsTodisplayLicense fills SelectedFeatureLicenseDictionary with file locations
 * mapped to display names, first from default EULA entries and then from checked features.
 * AddLicenseTabs then turns each entry whose file exists into an owner-drawn tab. The Agree button
 * follows the checkbox, and Exit defers to a separate confirmation form.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.IO;

using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;

namespace IxtaVan
{
    public partial class MultiLicenseForm : Form
    {
        /// <summary>
        /// Maps a license file location to the display name used for its tab; filled during Load by
        /// CheckForProductsTodisplayLicense and read by AddLicenseTabs. The first entry for a
        /// location wins, and later entries with the same location are skipped.
        /// </summary>
        public Dictionary<string,string> SelectedFeatureLicenseDictionary = new Dictionary<string,string>();
        /// <summary>
        /// Maximum number of characters of a display name shown as tab text; a 23-character name
        /// such as "Redistributable Runtime" becomes "Redistributa".
        /// </summary>
        public const int LICENSETABNAMELENGTH = 12;
        /// <summary>
        /// The installer state hashtable passed to the constructor; parmlist holds the same
        /// reference, so writes through either one are seen through both.
        /// </summary>
        Hashtable props; // shortform
        /// <summary>
        /// Selected UI language; it stays empty when the state has none, and both empty and English
        /// lead to the non-localized license paths.
        /// </summary>
        private string localizedLanguage = string.Empty;

        CInstallOptions MyOpts; // Options
        Hashtable parmlist;
        /// <summary>
        /// Set by Alt+F4 in MultiLicenseForm_KeyDown and cleared by the next
        /// MultiLicenseForm_FormClosing, which cancels that one user close.
        /// </summary>
        bool bFormClosing;

        LocalizedStrings lss;
        FeatureCollection featureCollection;


        /// <summary>
        /// Outer key is a product GUID, and the inner map goes from a language key to a value. The
        /// selected-language value is compared with an EULA owner GUID, and the ENGLISH value is
        /// used as the base folder of a localized license path.
        /// </summary>
        SortedDictionary<string, SortedDictionary<string, string>> LocalizedProdGuidVsLanguagesDict;

        public MultiLicenseForm(Hashtable somedata)
        {
            try
            {
                props = somedata;
                // Repair and uninstall skip the license step; returning here leaves every control
                // uncreated, so the caller has to honor SKIPTHISFORM and not show this instance.
                if (Helper.DoingRepair(somedata) || Helper.DoingUnInstall(somedata))
                {
                    props[StateConstants.SKIPTHISFORM] = 1;
                    return;
                }

                // Do the stuff that makes the license form, when this is a proper place.
                featureCollection = props[StateConstants.LISTFEATURENODES] as FeatureCollection;
                LocalizedProdGuidVsLanguagesDict = props[StateConstants.LANGUAGE_OWNERGUID_DICTIONARY] as SortedDictionary<string, SortedDictionary<string, string>>;
                if (props[StateConstants.SELECTEDLOCALIZEDLANGUAGE] != null)
                {
                    localizedLanguage = props[StateConstants.SELECTEDLOCALIZEDLANGUAGE] as string;
                }
                MyOpts = props[StateConstants.OPTIONS] as CInstallOptions;
                parmlist = somedata;





                // This entry alternates between constructions. The first one sets it and builds
                // the form; the next one removes it and, when FORMINDEX is above zero, requests a
                // one-time skip and returns before InitializeComponent; a third sets it again.
                // FORMINDEX must hold a boxed int here, or the cast throws and the catch below
                // traces it.
                string formcreated = props["multilicensefromcreated"] as string;
                if (string.IsNullOrEmpty(formcreated))
                {
                    parmlist["multilicensefromcreated"] = "multilicensefromcreated";
                }
                else
                {
                    parmlist.Remove("multilicensefromcreated");
                    int indexOfThisForm = (int)parmlist[StateConstants.FORMINDEX];
                    if (indexOfThisForm > 0)
                    {
                        parmlist["skipthisformonce"] = "true";
                        return;

                    }

                }

                // The draw and resize handlers are attached only after InitializeComponent,
                // because the designer code is what creates LicenseTabControl.
                InitializeComponent();
                LicenseTabControl.DrawItem += new DrawItemEventHandler(LicenseTabControl_DrawItem);
                LicenseTabControl.Resize += new System.EventHandler(LicenseTabControl_Resize);



                // lss is read only after the skip checks, so skipped instances have no localized
                // strings; MultiLicenseForm_Load uses it for the title.
                lss = parmlist[StateConstants.LOCALIZECLASS] as LocalizedStrings;
            }
            catch (Exception e)
            {
                // Any failure above is only traced, so construction succeeds and the form is left
                // partly initialized.
                Trace.WriteLine("Exception caught in LicenseForm constructor" + e.Message + e.StackTrace, TraceEventType.Warning.ToString());
            }

        }

        /// <summary>
        /// Returns OK without touching any control, so it works even on an instance that returned
        /// early from the constructor.
        /// </summary>
        public DialogResult SilentCall()
        {
            return DialogResult.OK; ;
        }
        /// <summary>
        /// Keeps every license document fitted to the page width when the tab control resizes. Each
        /// tab page must have an ElementHost as its first control, which the designer's General
        /// page and AddLicenseTabs both provide. A host whose Child is not a DocumentViewer, such
        /// as General before Load assigns one, is passed over.
        /// </summary>
        private void LicenseTabControl_Resize(object sender, EventArgs e)
        {
            DocumentViewer viewer;

            foreach (TabPage tabPage in LicenseTabControl.TabPages)
            {
                viewer = ((tabPage.Controls[0] as System.Windows.Forms.Integration.ElementHost).Child) as System.Windows.Controls.DocumentViewer;
                if (viewer != null)
                {
                    viewer.FitToWidth();
                }
            }

        }

        /// <summary>
        /// Adds one tab per dictionary entry whose key and value are both non-empty; the value, cut
        /// to LICENSETABNAMELENGTH characters, becomes the tab text and name, and the key names the
        /// XPS file. Entries with missing data or a missing file are traced and produce no tab.
        /// </summary>
        private void AddLicenseTabs(Dictionary<string,string> licenseDictionary)
        {

            //
            // Multilicense tab add
            //
            if (licenseDictionary != null)
            {
                if (props[StateConstants.LANGUAGE_OWNERGUID_DICTIONARY] != null)
                {
                    SortedDictionary<string,SortedDictionary<string,string>> ownerInfo = props[StateConstants.LANGUAGE_OWNERGUID_DICTIONARY] as SortedDictionary<string,SortedDictionary<string,string>>;
                }
               
                string strTabName, tabFileLocation, strExecutingAssemblyPath,strRootPath;
                foreach (string key in licenseDictionary.Keys)
                {
                    if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(licenseDictionary[key]))
                    {
                        strTabName = string.Empty;
                        if (licenseDictionary[key].Length > LICENSETABNAMELENGTH)
                        {
                            strTabName = licenseDictionary[key].Substring(0, LICENSETABNAMELENGTH);
                        }
                        else
                        {
                            strTabName = licenseDictionary[key];
                        }

                       
                        
                        tabFileLocation = key;
                        string fileName = Path.GetFileName(key);
                        {
                            
                            // The key is resolved against the parent of the executing assembly's
                            // folder. With the assembly in C:\Setup\bin and the key
                            // G1\External\Branding\eula.xps, the file read is
                            // C:\Setup\G1\External\Branding\eula.xps. Path.Combine returns a
                            // rooted key unchanged.
                            strExecutingAssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                            strRootPath = Path.GetDirectoryName(strExecutingAssemblyPath);
                            tabFileLocation = Path.Combine(strRootPath, key);
                        }


                        if (File.Exists(tabFileLocation))
                        {


                            TabPage newTabPage = new TabPage();
                            newTabPage.Name = strTabName;
                            newTabPage.Text = strTabName;

                            System.Windows.Forms.Integration.ElementHost DocumentViewerHost = new System.Windows.Forms.Integration.ElementHost();
                            DocumentViewerHost.Dock = System.Windows.Forms.DockStyle.Fill;
                            DocumentViewer viewer2 = new DocumentViewer();



                            // The tab joins LicenseTabControl only after the document loads, so a
                            // file that throws FileFormatException leaves a trace line and no tab;
                            // other exceptions are not caught here.
                            try
                            {
                                XpsDocument doc = new XpsDocument(tabFileLocation, System.IO.FileAccess.Read);
                                viewer2.Document = doc.GetFixedDocumentSequence();
                                DocumentViewerHost.Child = viewer2;
                                newTabPage.Controls.Add(DocumentViewerHost);
                                LicenseTabControl.Controls.Add(newTabPage);

                                // Fits the new document once at creation; later size changes are
                                // handled by LicenseTabControl_Resize.
                                viewer2.FitToWidth();

                            }
                            catch (FileFormatException fe)
                            {
                                Trace.WriteLine("Exception occured in loading file - " + tabFileLocation + "- With - " + fe.StackTrace, TraceEventType.Error.ToString());
                            }
                        }
                        else
                        {
                            Trace.WriteLine("file - " + tabFileLocation + "- Does not exist ", TraceEventType.Error.ToString());
                        }

                    }
                    else
                    {
                        Trace.WriteLine("Missing Displayname or Filelocation information", TraceEventType.Error.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Needed because DrawMode is OwnerDrawFixed: each call repaints one tab header, filling it
        /// with the form's back color and centering the page text in black.
        /// </summary>
        void LicenseTabControl_DrawItem(object sender, DrawItemEventArgs e)
        {
            Graphics g = e.Graphics;
            Brush _textBrush;
            // Get the item from the collection.
            TabPage _tabPage = LicenseTabControl.TabPages[e.Index];

            // Get the real bounds for the tab rectangle.
            Rectangle _tabBounds = LicenseTabControl.GetTabRect(e.Index);
            //special rectangle for rectangle 2
            Rectangle _tabBounds2 = LicenseTabControl.GetTabRect(LicenseTabControl.SelectedIndex);
            // The selected tab's rectangle is grown by one pixel each way and outlined with a
            // 2-pixel black pen. This happens on every call, whichever tab is being painted, so
            // the outline survives any header repaint.
            _tabBounds2.Height += 1;
            _tabBounds2.Width += 1;
            Color colorFontColor = Color.FromArgb(0x00, 0x00, 0x00); //color editor
            _textBrush = new SolidBrush(colorFontColor);

            e.DrawBackground();
            Brush background = new SolidBrush(this.BackColor);
            // The fill covers e.Bounds and replaces the default background drawn just before.
            g.FillRectangle(background, e.Bounds);

            //Border Bounds 2 tab control
            Color colorFontColor2 = Color.FromArgb(0x00, 0x00, 0x00); //color editor
            Brush _textBrush2 = new SolidBrush(colorFontColor2);
            Pen p = new Pen(_textBrush2, 2);
            g.DrawRectangle(p, _tabBounds2);
            System.Drawing.Font currFont;
            // Bold is chosen only when e.State equals Selected alone; a state that combines
            // Selected with another flag such as Focus gets the regular font.
            if (e.State == DrawItemState.Selected)
            {
                currFont = new Font("Tahoma", (float)8.25, FontStyle.Bold, GraphicsUnit.Point);
            }
            else
            {
                currFont = new Font("Tahoma", (float)8.25, FontStyle.Regular, GraphicsUnit.Point);
            }

            // Draw string. Center the text.
            StringFormat _stringFlags = new StringFormat();
            _stringFlags.Alignment = StringAlignment.Center;
            _stringFlags.LineAlignment = StringAlignment.Center;
            // The text is centered in the tab rectangle from GetTabRect rather than in e.Bounds.
            g.DrawString(_tabPage.Text, currFont,
             _textBrush, _tabBounds,   new StringFormat(_stringFlags));
        }

        /// <summary>
        /// Builds the content in this order: branding strip, title, license dictionary, the General
        /// tab's default license, then the extra tabs. AddLicenseTabs must come after
        /// CheckForProductsTodisplayLicense, because it reads the dictionary that call fills.
        /// </summary>
        private void MultiLicenseForm_Load(object sender, EventArgs e)
        {
            try
            {
                System.Drawing.Image bmp = CommonUtil.LoadImageFromPath(@"External\Branding\518x58 Galleto Strip.bmp");
                GalletoStrip.Image = bmp;
                GalletoStrip.InitialImage = bmp;
                GalletoStrip.ErrorImage = bmp;

                this.Text = lss.LocalizedFormTitle;

                CheckForProductsTodisplayLicense();

                



                
                // The General tab's viewer is created here, because the designer leaves
                // DocumentViewerHost.Child null.
                System.Windows.Controls.DocumentViewer viewer = new System.Windows.Controls.DocumentViewer();
                viewer.FitToWidth();
                DocumentViewerHost.Child = viewer;
                DocumentViewerHost.Dock = System.Windows.Forms.DockStyle.Fill;

                string strExecutingAssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // The default license is read from External\Branding under the assembly's own
                // folder. Feature licenses in AddLicenseTabs are resolved against the parent
                // folder instead.
                string fileToRead = Path.Combine(strExecutingAssemblyPath, @"External\Branding\license.xps");
                if (File.Exists(fileToRead))
                {



                    try
                    {

                        XpsDocument doc = new XpsDocument(fileToRead, System.IO.FileAccess.Read);
                        viewer.Document = doc.GetFixedDocumentSequence();

                    }
                    catch (FileFormatException fe)
                    {
                        Trace.WriteLine("Exception occured in loading file - " + fileToRead + "- With - " + fe.StackTrace, TraceEventType.Error.ToString());
                        // Only AgreeLicenseCheck_Click enables the Agree button, so once the
                        // checkbox is disabled the user can only exit.
                        AgreeLicenseCheck.Enabled = false;
                    }
                }
                else
                {
                    Trace.WriteLine("file - " + fileToRead + "- Does not exist ", TraceEventType.Error.ToString());
                    AgreeLicenseCheck.Enabled = false;
                }





                AddLicenseTabs(SelectedFeatureLicenseDictionary);

            }
            catch (FileNotFoundException fnfe)
            {
                // A FileNotFoundException from any step in the block, including the branding
                // image, skips every later step: the title, the license dictionary and the extra
                // tabs. It is traced only as information.
                Trace.WriteLine("LicenseForm: Branding file " + fnfe.Message + " not found", TraceEventType.Information.ToString());
            }

        }

        /// <summary>
        /// Exit asks for confirmation through the form stored under CANCELFORM; TopMost is cleared
        /// first so that form can appear above this one.
        /// </summary>
        private void LicenseFormExit_Click(object sender, EventArgs e)
        {
            TopMost = false; // I want the check form on top.
            Form CheckForm = (Form)parmlist[StateConstants.CANCELFORM];
            DialogResult dr = CheckForm.ShowDialog();
            // The button's own DialogResult of Cancel is applied to the form before Click handlers
            // run. It is reset to None here to keep the form open, and Cancel is restored only
            // when the confirmation form returns Cancel. Escape takes the same path because
            // LicenseFormExit is the CancelButton.
            DialogResult = DialogResult.None;

            if (dr == DialogResult.Cancel) // we'll set it back, after it comes back.
            {
                DialogResult = dr;
            }


        }

        private void LicenseFormAgree_Click(object sender, EventArgs e)
        {
            // Setting OK ends the dialog when the form is shown modally; the button can only be
            // clicked while AgreeLicenseCheck is checked.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Cancels the one user-initiated close that follows Alt+F4, so that key cannot dismiss the
        /// form. The flag is cleared in either case, and closes with other reasons, such as setting
        /// DialogResult, are not cancelled.
        /// </summary>
        private void MultiLicenseForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (bFormClosing) //The Alt + F4 has closed the form so cancel it and don't handle Alt + F4 on form close.
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                }

                bFormClosing = false;
            }
        }

        private void MultiLicenseForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Only records the keystroke; MultiLicenseForm_FormClosing then blocks the close it
            // triggers.
            if (e.Alt && e.KeyCode == Keys.F4)		//Closing the form with Alt + F4.
            {
                bFormClosing = true;
            }
        }

        /// <summary>
        /// Default licenses are added first, so when a feature's license resolves to the same
        /// location, the default entry's display name is kept.
        /// </summary>
        private void CheckForProductsTodisplayLicense()
        {
            // if License is not bundled with any product show default license as this license corresponds to parent most MSi or all products
           UpdateDefaultEULAToProductList();

            // if license is bundled with a product/features then include that product in the list
            if (featureCollection != null)
            {
                // Each node is paired with every EULA entry; UpdateProductListForLicense filters
                // out hidden and unchecked nodes.
                foreach (FeatureNode featureNode in featureCollection)
                {
                    UpdateProductListForLicense(featureNode);
                }
            }
        }

        /// <summary>
        /// Adds each EULA entry marked DefaultShowEULA that has a file name and an owner GUID,
        /// whatever features are selected. An entry whose location comes back blank, because a
        /// localized match was expected and not found, is skipped.
        /// </summary>
        private void UpdateDefaultEULAToProductList()
        {
            List<EULAInfo> listOfLicenseInfo = props[StateConstants.EULAINFO] as List<EULAInfo>;
            if (listOfLicenseInfo != null)
            {
                string location;

                foreach (EULAInfo info in listOfLicenseInfo)
                {
                    if (info != null && info.DefaultShowEULA == true && !string.IsNullOrEmpty(info.Filename) && !string.IsNullOrEmpty(info.OwnerGuid))
                    {
                        location = string.Empty;
                        location = PrepareLocationForDefaultEULA(info, location);


                        if (!string.IsNullOrWhiteSpace(location))
                        {
                            

                            if (!SelectedFeatureLicenseDictionary.ContainsKey(location))
                            {
                                SelectedFeatureLicenseDictionary.Add(location, info.DisplayName);
                                Trace.WriteLine("default product selected for license file is " + info.DisplayName + " location is " + location, TraceEventType.Information.ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the path of a default license. For a non-English language, it looks through
        /// every product's language map for an entry keyed by that language whose value is this
        /// owner GUID, in a map that also has ENGLISH. Example: map {ENGLISH: D, L: G2}, language
        /// L, owner G2, file eula.xps gives D\External\Branding\G2\eula.xps. Otherwise it falls
        /// back to owner GUID\External\Branding\file name.
        /// </summary>
        private string PrepareLocationForDefaultEULA(EULAInfo info, string location )
        {
            if (!string.IsNullOrWhiteSpace(localizedLanguage) && string.Compare(localizedLanguage, StateConstants.ENGLISH, StringComparison.OrdinalIgnoreCase) != 0)
            {
                if (LocalizedProdGuidVsLanguagesDict != null && LocalizedProdGuidVsLanguagesDict.Count > 0)
                {
                    SortedDictionary<string, string> LanguagesVsPathDict;
                    foreach (string prodGuid in LocalizedProdGuidVsLanguagesDict.Keys)
                    {
                        LanguagesVsPathDict = LocalizedProdGuidVsLanguagesDict[prodGuid];
                        foreach (string Language in LanguagesVsPathDict.Keys)
                        {
                            if (string.Compare(LanguagesVsPathDict[Language], info.OwnerGuid, StringComparison.OrdinalIgnoreCase) == 0 && string.Compare(Language, localizedLanguage, StringComparison.OrdinalIgnoreCase) == 0 && LanguagesVsPathDict.ContainsKey(StateConstants.ENGLISH))
                            {
                                location = Path.Combine(LanguagesVsPathDict[StateConstants.ENGLISH], @"External\Branding");
                                location = Path.Combine(location, info.OwnerGuid);
                                location = Path.Combine(location, info.Filename);
                                // This break only leaves the language loop; the check below ends
                                // the product loop once a location is set.
                                break;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(location))
                            break;
                    }

                    // An owner GUID that appears in the map but did not match for this language
                    // gets no fallback, so the empty location is returned.
                    if (string.IsNullOrWhiteSpace(location) && !IsOwnerGUIDPresnt(info.OwnerGuid, LocalizedProdGuidVsLanguagesDict))
                    {
                        location = Path.Combine(Path.Combine(info.OwnerGuid, @"External\Branding"), info.Filename);
                    }

                }
                else
                {
                    location = Path.Combine(Path.Combine(info.OwnerGuid, @"External\Branding"), info.Filename);
                }
            }
            else
            {
                location = Path.Combine(Path.Combine(info.OwnerGuid, @"External\Branding"), info.Filename);
            }
            return location;

        }

        /// <summary>
        /// Compares the GUID, ignoring case, with every value of every inner map and returns true
        /// on the first match; keys are never compared.
        /// </summary>
        private bool IsOwnerGUIDPresnt(string ownderGUID, SortedDictionary<string, SortedDictionary<string, string>> LocalizedProdGuidVsLanguagesDict)
        {
            bool IsPresent = false;
            SortedDictionary<string, string> LanguagesVsPathDict;
            foreach (string prodGuid in LocalizedProdGuidVsLanguagesDict.Keys)
            {
                LanguagesVsPathDict = LocalizedProdGuidVsLanguagesDict[prodGuid];
                foreach (string Language in LanguagesVsPathDict.Keys)
                {
                    if (string.Compare(ownderGUID, LanguagesVsPathDict[Language], StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        IsPresent = true;
                        return IsPresent;
                    }
                }
            }
            return IsPresent;
        }


        /// <summary>
        /// Adds licenses for one feature that is not HiddenInUI and is checked or implicitly
        /// checked for install. An EULA entry with a FeatureList is matched against this feature.
        /// An entry without one is matched through FeatureParentList against the feature's parent.
        /// </summary>
        private void UpdateProductListForLicense(FeatureNode featureNode)
        {
            List<EULAInfo> listOfLicenseInfo = props[StateConstants.EULAINFO] as List<EULAInfo>;
            if (listOfLicenseInfo != null)
            {
                if (!featureNode.ContainsFeatureState(FeatureNode.FeatureStates.HiddenInUI))
                {
                    if (featureNode.SelectedState == FeatureNode.SelectedStates.CheckedForInstall || featureNode.SelectedState == IxtaVan.FeatureNode.SelectedStates.ImplicitlyCheckedForInstall)
                    {
                        string featurelist, parentfeaturelist;
                        FeatureNode searchFeaturenode;
                        foreach (EULAInfo info in listOfLicenseInfo)
                        {
                            if (info != null)
                            {
                                featurelist = info.FeatureList;
                                parentfeaturelist = info.FeatureParentList;
                                if (!string.IsNullOrEmpty(featurelist))
                                {
                                    UpdateProductListBasedOnFeatureCheckState(featureNode, info, featurelist);
                                }
                                else
                                {
                                    // A missing parent, or an empty FeatureParentList, means this
                                    // entry adds nothing for the feature.
                                    searchFeaturenode = FindParent(featureNode);
                                    if (searchFeaturenode != null)
                                        UpdateProductListBasedOnFeatureCheckState(searchFeaturenode, info, parentfeaturelist);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear search for the first node whose FeatureName equals this node's FeatureParent,
        /// ignoring case; null when there is none or no collection.
        /// </summary>
        private FeatureNode FindParent(FeatureNode featureNode)
        {
            if (featureCollection != null)
            {
                foreach (FeatureNode node in featureCollection)
                {
                    if (string.Compare(node.FeatureName, featureNode.FeatureParent,StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Adds one entry when the feature's name is in the comma-separated list, compared after
        /// upper-casing both sides. Items are not trimmed, so with the list "A, B" a feature named
        /// B does not match. Only the first matching item is acted on: a missing display name or
        /// owner GUID, or a location already present, ends the search.
        /// </summary>
        private void UpdateProductListBasedOnFeatureCheckState(FeatureNode featureNode, EULAInfo eulainfo, string list)
        {
            if (!string.IsNullOrEmpty(list))
            {
                string[] featureNameList = list.Split(',');
                foreach (string featurename in featureNameList)
                {
                    if (!string.IsNullOrEmpty(featurename) && !string.IsNullOrEmpty(featureNode.FeatureName) && string.Compare(featurename.ToUpperInvariant(), featureNode.FeatureName.ToUpperInvariant()) == 0)
                    {
                        if (string.IsNullOrEmpty(eulainfo.DisplayName) || string.IsNullOrEmpty(eulainfo.OwnerGuid))
                            break;
                        string location = string.Empty;
                        // A feature without its own MSI product GUID uses those of its
                        // descendants; if none has one, location stays empty.
                        if (string.IsNullOrWhiteSpace(featureNode.MSIProdGuid))
                        {
                            List<string> prodGuidList = new List<string>();
                            findChildsProdMsiGuid(featureNode, prodGuidList);
                            if (prodGuidList.Count > 0)
                            {
                                location = PrepareLocation(featureNode, eulainfo, location, prodGuidList);
                            }
                        }

                        else
                        {
                            location = PrepareLocation(featureNode, eulainfo, location);
                        }
                        if (SelectedFeatureLicenseDictionary.ContainsKey(location))
                            break;
                        // A blank location is added too; AddLicenseTabs later skips empty keys
                        // with a trace line.
                        SelectedFeatureLicenseDictionary.Add(location, eulainfo.DisplayName);
                        Trace.WriteLine("product selected for license file is " + eulainfo.DisplayName + " location is " + location, TraceEventType.Information.ToString());
                        return;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Depth-first walk over featureCollection. Each direct child of featureNode adds its MSI
        /// product GUID once, and a child without one is searched for children of its own. GUIDs
        /// are listed in collection order, which decides which one PrepareLocation tries first.
        /// </summary>
        private void findChildsProdMsiGuid(FeatureNode featureNode, List<string> MsiGuids)
        {
            foreach (FeatureNode node in featureCollection)
            {
                if (string.Compare(node.FeatureParent, featureNode.FeatureName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (string.IsNullOrWhiteSpace(node.MSIProdGuid))
                    {
                        findChildsProdMsiGuid(node, MsiGuids);
                    }

                    else if (!MsiGuids.Contains(node.MSIProdGuid))
                        MsiGuids.Add(node.MSIProdGuid);
                }
            }
        }

        /// <summary>
        /// Resolves a feature license path. For a non-English language with a map, it uses the
        /// node's own product GUID, or else the first GUID from prodGuidList that is a key of the
        /// map. When that product's map has the language and ENGLISH, and the language value equals
        /// the owner GUID, the result is ENGLISH value\External\Branding\owner GUID\file name. A
        /// product absent from the map, no listed GUID in the map, English or no language all fall
        /// back to owner GUID\External\Branding\file name.
        /// </summary>
        private string PrepareLocation(FeatureNode featureNode, EULAInfo eulainfo, string location, List<string> prodGuidList = null )
        {
            if (!String.IsNullOrWhiteSpace(localizedLanguage) && LocalizedProdGuidVsLanguagesDict != null && string.Compare(localizedLanguage, StateConstants.ENGLISH, StringComparison.OrdinalIgnoreCase) != 0)
            {
                string prodGuidAvailableInDictionary = string.Empty;
                // prodGuidList is read only when the node has no GUID of its own, which is the
                // only case where the caller passes a list.
                if (string.IsNullOrWhiteSpace(featureNode.MSIProdGuid))
                {
                    foreach (string prodguid in prodGuidList)
                    {
                        if (LocalizedProdGuidVsLanguagesDict.ContainsKey(prodguid))
                        {
                            prodGuidAvailableInDictionary = prodguid;
                            break;
                        }
                    }
                }
                else
                {
                    prodGuidAvailableInDictionary = featureNode.MSIProdGuid;
                }

                if (!string.IsNullOrWhiteSpace(prodGuidAvailableInDictionary))
                {
                    // A product present in the map that lacks the language or ENGLISH, or whose
                    // language value differs from the owner GUID, returns the location unchanged.
                    if (LocalizedProdGuidVsLanguagesDict.ContainsKey(prodGuidAvailableInDictionary) && LocalizedProdGuidVsLanguagesDict[prodGuidAvailableInDictionary].ContainsKey(localizedLanguage) && LocalizedProdGuidVsLanguagesDict[prodGuidAvailableInDictionary].ContainsKey(StateConstants.ENGLISH))
                    {
                        string EnglishLanguagePath = LocalizedProdGuidVsLanguagesDict[prodGuidAvailableInDictionary][StateConstants.ENGLISH];
                        string selectedLanguageOwnerGuid = LocalizedProdGuidVsLanguagesDict[prodGuidAvailableInDictionary][localizedLanguage];
                        if (string.Compare(selectedLanguageOwnerGuid, eulainfo.OwnerGuid, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            location = Path.Combine(EnglishLanguagePath, @"External\Branding");
                            location = Path.Combine(location, selectedLanguageOwnerGuid);
                            location = Path.Combine(location, eulainfo.Filename);
                        }
                    }
                    else if (!LocalizedProdGuidVsLanguagesDict.ContainsKey(prodGuidAvailableInDictionary))
                    {
                        location = Path.Combine(Path.Combine(eulainfo.OwnerGuid, @"External\Branding"), eulainfo.Filename);
                    }

                }
                else
                {   
                    location = Path.Combine(Path.Combine(eulainfo.OwnerGuid, @"External\Branding"), eulainfo.Filename);
                }
            }
            else
            {
                location = Path.Combine(Path.Combine(eulainfo.OwnerGuid, @"External\Branding"), eulainfo.Filename);
            }
            return location;
        }

        /// <summary>
        /// Copies the checkbox state to the Agree button, which the designer creates disabled.
        /// </summary>
        private void AgreeLicenseCheck_Click(object sender, EventArgs e)
        {
            LicenseFormAgree.Enabled = AgreeLicenseCheck.Checked;
        }
    }
}
