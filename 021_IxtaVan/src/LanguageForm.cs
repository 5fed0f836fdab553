/*
 * Runs one setup-wizard step that picks the language for a localized product, reading and writing
 * its choices in the shared props Hashtable. The constructor scans the features checked for
 * install to find the affected localized product, sets bSkip to say whether the user must choose,
 * and records an SQL prerequisite variant for the Galaxy Repository product in the install
 * property manager. During an upgrade it can mark the whole step as skipped before any controls
 * exist. On Load the form either passes straight through by calling the Next or Back handler, or
 * builds one radio button per language inside the owner-drawn list box. Next, Back and Cancel end
 * the dialog by setting DialogResult and leave flags in props for the wizard that shows the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Collections;
using WW.MSI;

namespace IxtaVan
{
    public partial class LanguageForm : Form
    {
        /// <summary>
        /// Language name used when an installed product's language code cannot be mapped, and the
        /// entry PopulateLanguageList checks first.
        /// </summary>
        private const string sDefLang = "English";
        /// <summary>
        /// Wizard state shared with the other steps, keyed by StateConstants; this form both reads
        /// its inputs from it and writes its result back into it.
        /// </summary>
        private Hashtable props;
        /// <summary>
        /// Key into lstLanguages for the product whose languages are offered; stays empty unless
        /// the constructor matches a selected feature to a localized product ID.
        /// </summary>
        string sProdSelected = string.Empty;
        /// <summary>
        /// Left null when props has no LOCALIZEDLANGUAGES entry, which turns off the language
        /// matching in the constructor.
        /// </summary>
        private SortedDictionary<String, LocalizedLanguages> lstLanguages;
        private SortedDictionary<String, String> lstLanguageDesc;
        /// <summary>
        /// Counts the radio buttons added by PopulateLanguageList.
        /// </summary>
        private int langCount;
        /// <summary>
        /// Replaced in the constructor by the props entry, which is null if that entry is missing
        /// or has another type.
        /// </summary>
        MsiCollection ListMsis = new MsiCollection();
        /// <summary>
        /// Filled in the enumeration order of lstLanguageDesc, so index k in the restore loop of
        /// PopulateLanguageList lines up with the same dictionary entry.
        /// </summary>
        private RadioButton[] langRadButtons;
        /// <summary>
        /// Install options passed on to the install guide viewer.
        /// </summary>
        private CInstallOptions MyOpts;       
        /// <summary>
        /// Null until a language button is clicked or restored from props; LanguageFormNext_Click
        /// reads its Text when bSkip is false.
        /// </summary>
        private RadioButton selectedLang = null;
        /// <summary>
        /// Starts true, so the form auto-advances unless the constructor finds a visible selected
        /// feature whose product matches a localized product before any installed localized product
        /// is seen.
        /// </summary>
        private bool bSkip = true;
        /// <summary>
        /// Supplies the localized window title set in Language_Load.
        /// </summary>
        private LocalizedStrings lss;

        public LanguageForm(Hashtable _props)
        {
            // Any exception, including one caused by a missing props entry, is logged and
            // swallowed, so the caller still gets a form even if InitializeComponent never ran.
            try
            {
                System.Diagnostics.Trace.WriteLine("Entered InTouchLangauge Constructor",
                        TraceEventType.Information.ToString());
                props = _props;
                // These as casts give null when the key is absent or holds another type; a null FC
                // makes the feature loop throw, which the catch below absorbs.
                MyOpts = props[StateConstants.OPTIONS] as CInstallOptions;
                FeatureCollection FC = props[StateConstants.LISTFEATURENODES] as FeatureCollection;
                ListMsis = props[StateConstants.LISTMSIS] as MsiCollection;
                lss = props[StateConstants.LOCALIZECLASS] as LocalizedStrings;
                // The Contains check keeps lstLanguages null when the key is missing, so the
                // matching loop below is skipped instead of throwing.
                if (props.Contains(StateConstants.LOCALIZEDLANGUAGES))
                {
                    lstLanguages = props[StateConstants.LOCALIZEDLANGUAGES] as SortedDictionary<String, LocalizedLanguages>;
                }

                // bCheckLaguage is never reset, so once any localized product is found already
                // installed, every later match leaves bSkip true.
                bool bGRSelected = false, bCheckLaguage = false;
                string GRProductGuid = null;
                bool bInTouchLableDisplay = false;
                bool bInTouchUpgrading = false, bGRUpgrading = false;

                //Find Feature
                foreach (FeatureNode fn in FC)
                {
                    // Only features checked for install matter; features in other states are
                    // ignored for both the language and the Galaxy Repository checks.
                    if (fn.SelectedState == FeatureNode.SelectedStates.CheckedForInstall)
                    {
                        Trace.WriteLine("Selected for Install: " + fn.FeatureName, TraceEventType.Information.ToString());

                        // Features hidden in the UI take no part in language matching but can
                        // still be recognised as the Galaxy Repository below.
                        if (!fn.ContainsFeatureState(FeatureNode.FeatureStates.HiddenInUI) &&
                            lstLanguages != null)
                        {
                            foreach (KeyValuePair<string, LocalizedLanguages> item in lstLanguages)
                            {
                                // A localized product whose state query returns
                                // InstallState.Default already fixes the language, so the form
                                // will not ask; in modify mode that language is written to props
                                // here.
                                LocalizedLanguages localizedLang = item.Value;
                                //Find the language of the product being installed
                                if (Installer.QueryProductState("{" + localizedLang.LocalizedProductID + "}")
                                        == InstallState.Default)
                                {
                                    // In modify mode the installed product's Language property is
                                    // looked up in the LANGUAGECODES map; a code missing from the
                                    // map, or no map at all, falls back to English.
                                    if (Helper.DoingModify(props))
                                    {
                                        System.Diagnostics.Trace.WriteLine("Maintenance mode: Setting the Language code.",
                                                       TraceEventType.Information.ToString());

                                        Dictionary<string, string> langCodes
                                            = props[StateConstants.LANGUAGECODES] as Dictionary<string,string>;
                                        int languagelength = 0;
                                        string strLang = Installer.GetProductInfo("{" + localizedLang.LocalizedProductID + "}",
                                            Installer.INSTALLPROPERTY_LANGUAGE, ref languagelength);

                                        if (langCodes != null)
                                        {
                                            if (langCodes.ContainsKey(strLang))
                                            {
                                                System.Diagnostics.Trace.WriteLine("Maintenance mode: Language code = " + strLang,
                                                    TraceEventType.Information.ToString());
                                                System.Diagnostics.Trace.WriteLine("Maintenance mode: Actual Language = " + langCodes[strLang],
                                                    TraceEventType.Information.ToString());
                                                props[StateConstants.SELECTEDLOCALIZEDLANGUAGE] = langCodes[strLang];
                                            }
                                            else
                                            {
                                                props[StateConstants.SELECTEDLOCALIZEDLANGUAGE] = sDefLang;
                                            }
                                        }
                                        else
                                        {
                                            props[StateConstants.SELECTEDLOCALIZEDLANGUAGE] = sDefLang;
                                        }
                                    }
                                    // Marks the step as not needing user input and remembers this
                                    // for the remaining iterations.
                                    bSkip = true;
                                    bCheckLaguage = true;
                                }
                                // A substring test, so an MSIProdGuid that holds the ID along with
                                // other text, such as braces, still matches.
                                if (fn.MSIProdGuid != null && fn.MSIProdGuid.Contains(localizedLang.LocalizedProductID))
                                {
                                    // Records whether the matched feature is InTouch development
                                    // and whether it is being upgraded;
                                    // ShowProductSelectionPrerequisites uses both flags.
                                    if( fn.FeatureName.CompareTo("InTouchDevelopment") == 0 )
                                    {
                                        bInTouchLableDisplay = true;
                                        System.Diagnostics.Trace.WriteLine("InTouch Development is selected for Installation.",TraceEventType.Information.ToString());
                                        if (fn.ContainsFeatureState(FeatureNode.FeatureStates.MsiRequiredForUpgrade))
                                        {
                                            System.Diagnostics.Trace.WriteLine("InTouchDevelopment is going to upgrade",TraceEventType.Information.ToString());
                                            bInTouchUpgrading = true;
                                        }
                                    }
                                    // Set even when the form will be skipped; a later matching
                                    // feature overwrites it, so the last match wins.
                                    sProdSelected = item.Key.ToString();
                                    // Either way the inner loop stops at the first matching entry
                                    // in the sorted key order; bSkip is cleared only if no
                                    // installed product has been seen so far.
                                    if (bCheckLaguage)
                                    {
                                        break;
                                    }	
                                    bSkip = false;
                                    break;
                                }
                            }
                        }
                        //Special check for GR. there is no Lang object for this Product
                        if (fn.FeatureName.CompareTo("Galaxy_Repository") == 0)
                        {
                            // The Galaxy Repository has no localized-language entry, so it is
                            // found by feature name; if several match, the last one sets
                            // GRProductGuid.
                            if (fn.ContainsFeatureState(FeatureNode.FeatureStates.MsiRequiredForUpgrade))
                            {
                                Trace.WriteLine("Galaxy Repository is going to upgrade.", TraceEventType.Information.ToString());
                                bGRUpgrading = true;
                            }
                            System.Diagnostics.Trace.WriteLine("Galaxy Repository is selected for Installation.",TraceEventType.Information.ToString());
                            bGRSelected = true;
                            GRProductGuid = fn.MSIProdGuid;
                        }
                    }
                }
                
                // Without a CUSTOMINSTALLATIONCHECK key, only the GR case is handled and it gets
                // the default prerequisite variant; with the key, the role-based rules in
                // ShowProductSelectionPrerequisites decide.
                if (!props.ContainsKey(StateConstants.CUSTOMINSTALLATIONCHECK))
                {
                    System.Diagnostics.Trace.WriteLine("Customized installation checked. Checking for GR feature selection",
                                   TraceEventType.Information.ToString());

                    if (bGRSelected)
                    {
                        System.Diagnostics.Trace.WriteLine(
                            "GR Feature is selected. Now, SQL Standard will be asked for installation.",
                            TraceEventType.Information.ToString());

                        // If GRProductGuid is still null, string.Format turns it into an empty
                        // string, so the stored value is just ".default".
                        ManageInstallProperties objInstallPropMgr = props[StateConstants.INSTALLPROPERTYMANAGER]
                                                            as ManageInstallProperties;
                        /* Switching SQL selection to standard. */
                        objInstallPropMgr.StoreInstallProperty("Install.ChangeFeaturePrereq",
                            string.Format("{0}.default", GRProductGuid));
                    }
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("Customized installation is not checked. "
                        + "Checking for which product roles selected.", TraceEventType.Information.ToString());
                    // Gets the upgrade and selection flags collected by the feature loop above.
                    ShowProductSelectionPrerequisites
                        (GRProductGuid, bGRUpgrading, bInTouchUpgrading, bGRSelected, bInTouchLableDisplay);
                }

                // Returning here leaves the form without controls; the SKIPTHISFORM entry set by
                // the check tells the wizard not to show it.
                if (SkipInTouchLanguageForm()) return;

                InitializeComponent();

                System.Diagnostics.Trace.WriteLine("Exit from InTouchLanguage Constructor",
                        TraceEventType.Information.ToString());
            }
            catch (Exception err)
            {
                // The exception is only traced as a warning and not rethrown.
                System.Diagnostics.Trace.WriteLine("Exception caught in AdminUserForm constructor"
                    + err.Message + err.StackTrace,
                    TraceEventType.Warning.ToString());
            }
        }
        
        /// <summary>
        /// Only during an upgrade: it takes the first product being upgraded whose name contains
        /// "InTouch", copies its installed language into props through the LANGUAGECODES map, and
        /// flags the step as skipped.
        /// </summary>
        private bool SkipInTouchLanguageForm()
        {
            ManageInstallProperties InstallPropMgr = props[StateConstants.INSTALLPROPERTYMANAGER]
                                                                as ManageInstallProperties;
            // The flag is stored as text, so only the exact string "true" counts as upgrading.
            string bUpgrading = InstallPropMgr.GetInstallProperty("Install.Upgrading");
            if (bUpgrading != null
                    && bUpgrading == "true")
            {
                List<AnInstalledProduct> productsBeingUpgraded = props[StateConstants.PRODUCTSBEINGUPGRADED]
                                                            as List<AnInstalledProduct>;
                foreach (AnInstalledProduct product in productsBeingUpgraded)
                {
                    string productName = product.IPName;
                    if (productName.Contains("InTouch"))
                    {
                        Dictionary<string, string> langCodes
                            = props[StateConstants.LANGUAGECODES] as Dictionary<string, string>;
                        // With no code map the selected language already in props stays unchanged,
                        // but the form is still skipped.
                        if (langCodes != null)
                        {
                            if (langCodes.ContainsKey(product.InstalledLanguage))
                            {
                                props[StateConstants.SELECTEDLOCALIZEDLANGUAGE]
                                    = langCodes[product.InstalledLanguage];
                            }
                            else
                            {
                                props[StateConstants.SELECTEDLOCALIZEDLANGUAGE] = sDefLang;
                            }
                        }
                        // Read by the wizard to pass over this step; the method returns at the
                        // first InTouch product, so later products are not examined.
                        props[StateConstants.SKIPTHISFORM] = 1;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// To show the dialogue to user for selecting SQL 
        /// standard / SQL express on server installation.
        /// SA needs to perform following tasks:
        /// 1. If Describe differences generates, check if SQL Standard 
        /// can be installed on Same machine or not.
        /// 2. Check InTouch Development and Application Server Galaxy Repository
        /// product roles are selected or not.
        /// 3. alternate SQL selection for minimum hardware requirement
        /// </summary>
        /// <param name="GRProductGuid">Galaxy Repositor ProductGuid</param>
        private void ShowProductSelectionPrerequisites(string GRProductGuid, 
            bool bGRUpgrading, bool bInTouchUpgrading, bool GRSelected, bool InTouchDevSelected)
        {
            // Each branch below overwrites the same Install.ChangeFeaturePrereq property, so the
            // last write that applies wins; the trace messages describe ".default" as SQL Standard
            // and ".Alternate1" as SQL Express.
            bool bAppGalaxyAndInTouchDevRole = false;
            bool bInTouchDevAndRuntime = false;
            bool bMinHardware = false;
            ManageInstallProperties InstallPropMgr = props[StateConstants.INSTALLPROPERTYMANAGER]
                                                            as ManageInstallProperties;
            // Writes the default variant first, so it stays in place when no later rule applies.
            InstallPropMgr.StoreInstallProperty("Install.ChangeFeaturePrereq",
                string.Format("{0}.default", GRProductGuid));

            /* Check modify mode or not */
            if (Helper.DoingModify(props))
            {
                // In modify mode only the combined GR plus InTouch development selection changes
                // the variant; the role and upgrade checks below are not reached.
                if (GRSelected && InTouchDevSelected)
                {
                    System.Diagnostics.Trace.WriteLine("Maintenance mode. Both InTouch Development and GR features are selected. Switching to SQL Express.",
                          TraceEventType.Information.ToString());

                    InstallPropMgr.StoreInstallProperty("Install.ChangeFeaturePrereq",
                        string.Format("{0}.Alternate1", GRProductGuid));

                    return;
                }
                else
                {
                    return;
                }
            }

            /* Checking if System Platform Development Server is selected or not */
            bMinHardware = this.IsSystemPlatformServerSelected();

            // Checking if InTouch Development and Runtime or Application Server GR Roles are selected.
            IsAppGRAndInTouchDevSelected(out bInTouchDevAndRuntime, out bAppGalaxyAndInTouchDevRole);

            // This branch writes the same default value already stored above, so it matters only
            // in that the later branches can still replace it.
            if (bGRUpgrading)
            {
                if (!bInTouchUpgrading)
                {
                    System.Diagnostics.Trace.WriteLine("Upgrade mode. Only GR feature is upgrading. Switching to SQL Standard.",
                       TraceEventType.Information.ToString());

                    InstallPropMgr.StoreInstallProperty("Install.ChangeFeaturePrereq",
                        string.Format("{0}.default", GRProductGuid));
                }
            }
            // Example: InTouch development upgrading and GR not upgrading gives ".Alternate1" even
            // though ".default" was written first.
            if (bInTouchUpgrading)
            {
                if (!bGRUpgrading)
                {
                    System.Diagnostics.Trace.WriteLine("Upgrade mode. Only InTouch Development feature is upgrading and GR is upgrading as part of this. Switching to SQL Express.",
                        TraceEventType.Information.ToString());

                    /* Switching SQL selection to express if updating InTouch Development Role and 
                       GR product is upgrading */
                    InstallPropMgr.StoreInstallProperty("Install.ChangeFeaturePrereq",
                        string.Format("{0}.Alternate1", GRProductGuid));
                }
            }
            // On a fresh install, an InTouch Development and Runtime role without an Application
            // Server Galaxy Repository role moves to ".Alternate1" unless the System Platform
            // Development Server quick pick is selected; this runs after the upgrade checks, so it
            // can override them.
            if (bInTouchDevAndRuntime && !bAppGalaxyAndInTouchDevRole)
            {
                if (!bMinHardware)
                {
                    System.Diagnostics.Trace.WriteLine("Fresh Installation mode. InTouch Development product role is seleged. Switching to SQL Express.",
                        TraceEventType.Information.ToString());

                    /* Switching SQL selection to express if user selects InTouch Development role. */
                    InstallPropMgr.StoreInstallProperty("Install.ChangeFeaturePrereq",
                        string.Format("{0}.Alternate1", GRProductGuid));
                }
            }
        }


        /// <summary>
        /// Checks whether System Platform Development Server is among the
        /// selected quick picks.
        /// </summary>
        /// <returns>True if System Platform Development Server is selected.</returns>
        private bool IsSystemPlatformServerSelected()
        {
            // Looks for an exact name match in the SELECTEDQUICKPICKS collection; a missing key or
            // a value of another type counts as not selected.
            System.Diagnostics.Trace.WriteLine("Checking if System Platform Development Server is selected from ArchestrA Roles based installation.",
                        TraceEventType.Information.ToString());
            FeatureCollection FC = null;

            if (props.ContainsKey(StateConstants.SELECTEDQUICKPICKS))
            {
                FC = props[StateConstants.SELECTEDQUICKPICKS] as FeatureCollection;
            }
            if (FC != null)
            {
                foreach (FeatureNode fn in FC)
                {
                    if (fn.FeatureName == "System Platform Development Server")
                    {
                        System.Diagnostics.Trace.WriteLine("System Platform Development Server is selected from ArchestrA Roles.",
                            TraceEventType.Information.ToString());
                        return true;
                    }
                }
            }
            System.Diagnostics.Trace.WriteLine("System Platform Development Server is not selected from ArchestrA Roles.",
                        TraceEventType.Information.ToString());
            return false;
        }

        /// <summary>
        /// Check if both InTouch Development Product role and  Application Server Galaxy Repository
        /// Product Role is selected or not.
        /// </summary>
        /// <param name="bInTouchDevAndRuntime">If InTouch Development and Runtime Product role is selected.</param>
        /// <param name="bAppGR">If Application Server Galaxy Repository
        /// Product Role is selected.</param>
        /// <returns>True if both InTouch Development Product role and  Application Server Galaxy Repository
        /// Product Role is selected.</returns>
        private bool IsAppGRAndInTouchDevSelected(out bool bInTouchDevAndRuntime, out bool bAppGR)
        {
            System.Diagnostics.Trace.WriteLine("Checking if InTouch Development,RunTime or Application Server Galaxy Repository Product roles is selected or not.",
                       TraceEventType.Information.ToString());
            // Both out values are reset to false before scanning, so callers get defined results
            // even when no role groups are stored.
            SortedList<string, ArrayList> QPRoles = null;
            bInTouchDevAndRuntime = false;
            bAppGR = false;
            if (props.ContainsKey(StateConstants.SELECTEDQPGROUPS))
            {
                // Role names are matched as substrings across every group, so a role whose name
                // contains the phrase anywhere counts as selected.
                QPRoles = props[StateConstants.SELECTEDQPGROUPS] as SortedList<string, ArrayList>;
            }
            if (QPRoles != null)
            {
                foreach (KeyValuePair<string, ArrayList> Pair in QPRoles)
                {
                    ArrayList arrQPRoles = Pair.Value;
                    foreach (string roleName in arrQPRoles)
                    {
                        if (roleName.Contains("InTouch Development and Runtime"))
                        {
                            System.Diagnostics.Trace.WriteLine("InTouch Development and Runtime Product role is selected.",
                                      TraceEventType.Information.ToString());
                            bInTouchDevAndRuntime = true;
                        }
                        if (roleName.Contains("Application Server Galaxy Repository"))
                        {
                            System.Diagnostics.Trace.WriteLine("Application Server Galaxy Repository Product role is selected.",
                                     TraceEventType.Information.ToString());
                            bAppGR = true;
                        }
                    }
                }
            }
            // The return value is true only when both roles are found;
            // ShowProductSelectionPrerequisites ignores it and uses the out values instead.
            if (bInTouchDevAndRuntime && bAppGR)
            {
                System.Diagnostics.Trace.WriteLine("Both InTouch Development and Application Server Galaxy Repository Product roles are selected.",
                        TraceEventType.Information.ToString());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Populate the installed launguages
        /// </summary>
        private void PopulateLanguageList()
        {
            // Runs only from Language_Load when bSkip is false, a state the constructor sets only
            // after assigning sProdSelected, so the indexer below can find its entry.
            System.Diagnostics.Trace.WriteLine("Entered PopulateLanguageList", TraceEventType.Information.ToString());
            int iCount = 0;
            lstLanguageDesc = (lstLanguages[sProdSelected] as LocalizedLanguages).LangDictDesc;
            const int LANGUAGE_RADIO_BUTTON_WIDTH = 150;
            if (lstLanguageDesc != null)
            {
                // One radio button per language description, sized to one list-box row.
                langRadButtons = new RadioButton[lstLanguageDesc.Count];

                foreach (KeyValuePair<string, string> item in lstLanguageDesc)
                {
                    langRadButtons[iCount] = new RadioButton();
                    langRadButtons[iCount].Text = item.Key;
                    langRadButtons[iCount].Height = LanguageListBox.ItemHeight;
                    langRadButtons[iCount].Width = LANGUAGE_RADIO_BUTTON_WIDTH;
                    // Buttons are stacked inside the list box one row apart; with an ItemHeight of
                    // 16, the third button (iCount 2) sits at y = 32.
                    langRadButtons[iCount].Location = new Point(4, LanguageListBox.ItemHeight * iCount);
                    langRadButtons[iCount].FlatStyle = FlatStyle.System;
                    LanguageListBox.Controls.Add(langRadButtons[iCount]);
                    // Adds a matching item so the owner-drawn list box gets one row behind each
                    // button.
                    LanguageListBox.Items.Add(item);
                    langRadButtons[iCount].Click += new EventHandler(Language_Click);
                    // English is preselected and its click handler is run directly, which enables
                    // Next and shows its description.
                    if (item.Key == sDefLang)
                    {
                        EventArgs beep = null;

                        langRadButtons[iCount].Checked = true;
                        Language_Click(langRadButtons[iCount], beep);
                    }
                    else
                    {
                        langRadButtons[iCount].Checked = false;
                    }
                    iCount++;

                    langCount++;
                }
                // Walks the whole Hashtable looking for a previously chosen language, for example
                // one stored by an earlier visit or by maintenance mode, and re-selects that
                // button.
                IDictionaryEnumerator enumerator = props.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    string key = enumerator.Key.ToString();
                    if (key == StateConstants.SELECTEDLOCALIZEDLANGUAGE)
                    {
                        string val = enumerator.Value.ToString();
                        int k = 0;

                        foreach (KeyValuePair<string, string> item in lstLanguageDesc)
                        {
                            langRadButtons[k].Text = item.Key;
                            // Only an exact text match restores the selection; a stored name not
                            // in the list leaves the English default in place.
                            if (val == langRadButtons[k].Text)
                            {
                                langRadButtons[k].Checked = true;
                                LanguageFormNext.Enabled = true;
                                FeatureText.Visible = true;
                                FeatureText.Text = item.Value;
                                selectedLang = langRadButtons[k];
                                break;
                            }
                            k++;
                        }
                    }
                }
            }
            System.Diagnostics.Trace.WriteLine("Exit from PopulateLanguageList", TraceEventType.Information.ToString());
        }

        /// <summary>
        /// Shared by every language button; it records which button was clicked and shows the
        /// description stored for that language name.
        /// </summary>
        private void Language_Click(object sender, EventArgs e)
        {
            selectedLang = (RadioButton)sender;
            LanguageFormNext.Enabled = true;
            foreach (KeyValuePair<string, string> item in lstLanguageDesc)
            {
                if (item.Key == selectedLang.Text)
                {
                    FeatureText.Text = item.Value;
                }
            }
        }

        private void LanguageFormBack_Click(object sender, EventArgs e)
        {
            // The wizard tells Back from Next by the BACK entry, since both close the dialog with
            // OK.
            props[StateConstants.BACK] = "true";
            this.DialogResult = DialogResult.OK;
        }

        private void LanguageFormCancel_Click(object sender, EventArgs e)
        {
            // Shows the shared cancel-confirmation form from props; only a Cancel result from it
            // closes this form, while any other result sets None and keeps this form open.
            Form customCancelForm = (Form) (props[StateConstants.CANCELFORM]);
            DialogResult ok = customCancelForm.ShowDialog(); 
            this.DialogResult = DialogResult.None;
            if (ok == DialogResult.Cancel)
            {
                this.DialogResult = ok;
            }
        }

        private void LanguageFormNext_Click(object sender, EventArgs e)
        {
            // When the step is skipped, the language already in props is kept instead of being
            // overwritten from a button.
            if (!bSkip) 
            {
                props[StateConstants.SELECTEDLOCALIZEDLANGUAGE] = selectedLang.Text;
            }
            this.DialogResult = DialogResult.OK;
        }

        private void Language_Load(object sender, EventArgs e)
        {
            try
            {
                // A missing branding image is logged and skipped, but because the title is set
                // inside the same try, that case also leaves the localized title unset.
                Image galaxyWWStrip = CommonUtil.LoadImageFromPath(@"External\Branding\518x58 Galleto Strip.bmp");
                WWStripPic.Image = galaxyWWStrip;
                WWStripPic.InitialImage = galaxyWWStrip;
                WWStripPic.ErrorImage = galaxyWWStrip;

                //Replace the Title Text with Localized Text
                this.Text = lss.LocalizedFormTitle;
            }
            catch (FileNotFoundException FNFEx)
            {
                Trace.WriteLine("Branding file " + FNFEx.Message + " not found",
                                TraceEventType.Warning.ToString());
            }
            // A skipped step passes control straight on, alternating direction through the
            // DONTSHOWLANGUAGEFORM flag: one load sets the flag and calls Next, and the following
            // load clears it and calls Back.
            if (bSkip)
            {
                if (props.ContainsKey(StateConstants.DONTSHOWLANGUAGEFORM))
                {
                    props.Remove(StateConstants.DONTSHOWLANGUAGEFORM);
                    LanguageFormBack_Click(sender, e);
                }
                else
                {
                    props[StateConstants.DONTSHOWLANGUAGEFORM] = "true";
                    LanguageFormNext_Click(sender, e);
                }
                
                return;
            }
            /* populating language list for other language strings of 
             * Galleto Products */
		    PopulateLanguageList();
        }
        private void LanguageFormViewInstallGuide_Click(object sender, EventArgs e)
        {
            // Clearing TopMost lets the guide window appear above this form.
            TopMost = false;
            // The guide is looked up in the folder of the XML file named in props.
            HelpFileNode.DisplayInstallGuide(Path.GetDirectoryName(props[StateConstants.XMLFILE] as string), MyOpts, props);
        }

        /// <summary>
        /// Wired to the group box's Enter event in InitializeComponent but does nothing.
        /// </summary>
        private void groupBox1_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Wired to the list box's SelectedIndexChanged event but does nothing; the language choice
        /// comes from the radio buttons instead.
        /// </summary>
        private void LanguageListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

		#region Silent Install Customization
		/// <summary>
		/// This Dialog is used for Normal install. For the Silent Install (without UI), can be 
		/// customized by overwriting this method.
		/// </summary>
		/// <returns>Dialog Result Indicating if user selected Next or Back</returns>
		public DialogResult SilentCall()
		{
		    // Returns OK without touching props, so a silent run keeps whatever language the
		    // constructor or earlier steps stored.
		    return System.Windows.Forms.DialogResult.OK;
		}
		#endregion
    }
}
