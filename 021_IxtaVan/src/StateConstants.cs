/*
 * Holds the string keys under which installer code stores and reads values in one shared
 * Hashtable, along with a few fixed file names, registry paths and the InstallActions enum. A
 * writer and a reader only meet if they use equal key text. A default Hashtable compares strings
 * with case-sensitive equality, so keys that differ only in case name separate entries. Most
 * members are static fields that are not readonly, so any code can reassign one at runtime and
 * change the key for every later lookup.
 */
using System;

namespace IxtaVan
{
    /// <summary>
    /// This class defines all the string constants that are used in the Installer.
    /// The same object is passed to each form and the form gets and sets values based
    /// on these constants
    /// </summary>
    public class StateConstants
    {
        /// <summary>
        /// The name of the setup file.
        /// </summary>
        public static string XMLFILENAME = "setup.xml";
        /// <summary>
        /// ReportErrors reads this entry with an as-cast to LocalizedStrings, so only an entry of
        /// that type supplies the title for its non-silent message boxes.
        /// </summary>
        public static string LOCALIZECLASS = "localizeclass";

        /// <summary>
        /// RegistryRun takes the directory part of this path and appends setup.exe to build the
        /// command it stores under RunOnce, so the entry should be a full file path.
        /// </summary>
        public static string XMLFILE = "xmlfile";
        public static string SILENTINSTALL = "silent";
        public static string SILENTINSTALLNOREBOOT = "silentnoreboot";
        public static string FEATUREDATACOLLECTOR = "featuredatacollector";
        public static string REPORTERRORS = "reporterrors";
        /// <summary>
        /// The entry must hold an InstallActions value. Each Helper Doing* method unboxes it, so a
        /// missing entry throws there instead of returning false.
        /// </summary>
        public static string INSTALLACTION = "installaction";
        public static string XMLDOCUMENT = "xmldocument";
        public static string MINGUI = "mingui";
        public static string MAINPRODUCTNAME = "productname";
        /// <summary>
        /// ReportErrors uses this entry as a folder name under the install-info directory, and
        /// RegistryRun.DeleteRebootEntries deletes the registry subkey with that name; both read it
        /// as a string.
        /// </summary>
        public static string MAINPRODUCTGUID = "productguid";
        public static string COMPONENTPRODUCTGUID = "componentguid";
        public static string MAININSTALLFOLDER = "maininstallfolder";
        public static string PUBLISHER = "Publisher";
        public static string DISPLAYVERSION = "Displayversion";
        public static string BUILDVERSION = "buildversion";
        /// <summary>
        /// HELPLINK_ATTRIBUTE holds the same text in lower case, so under the default comparer the
        /// two are distinct keys.
        /// </summary>
        public static string HELPLINK = "Helplink";


        public static string CANCELFORM = "cancelform";
        public static string BACK = "back";
        public static string SKIPTHISFORM = "skipthisform";
        
        public static string LISTMSIS = "listmsis";
        public static string LISTMSIBRANDINFO = "listmsibrandinfo";
        public static string LISTFEATURENODES = "listfeaturenodes";
        public static string LISTMSIPRODUCTGUIDS = "listmsiproductguids";

        public static string PRESPECIFIEDFEATURES = "prespecifiedfeatures";
        public static string COPYFILES = "copyfiles";

        public static string FORMINDEX = "formindex";

        public static string USERCANCELED = "usercanceled";
        public static string REBOOTREQUIRED = "rebootrequired";
        public static string PRODUCTCHANGES = "productchanges";

        public static string FEATURESADDEDPERMSI = "featuresaddedpermsi";
        public static string FEATURENODESADDED = "featurenodesadded";
        public static string FEATURESREMOVEDPERMSI = "featuresremovedpermsi";
        public static string FEATURENODESREMOVED = "featurnodesremoved";
        public static string MSIERRORS = "msierrors";
        public static string INSTALLPROPERTYMANAGER = "installpropertymanager"; // PropertyManager object with InstallDir properties
        public static string INSTALLPROPERTYINTERFACE = "installpropertyinterface"; // Property Interface object with system properties
        public static string USERPROPERTYINTERFACE = "userpropertyinterface"; // Property Interface with install info like user name
        public static string USERPROPERTYMANAGER = "userpropertymanager";
        public static string FOUNDEVENTS = "foundevents";
        public static string FOUNDINSTALLEVENTS = "foundinstallevents";
        public static string UPGRADERULES = "upgraderules";
        public static string PRODUCTSBEINGUPGRADED = "productsbeingupgraded";
        /// <summary>
        /// Written by the ReportErrors constructor with the full path of the folder that holds its
        /// ILog file, so the entry is only present once a ReportErrors has been built.
        /// </summary>
        public static string INSTALLINFODIR = "installinfodir";
        public static string OPTIONS = "options";
        public static string MAINUPGRADEGUID = "upgradeguid";
        public static string LISTMSIPROGRAMSTORUN = "listmsiprogramstorun";
        public static string CONFIGURATORWILLRUN = "configuratorwillrun";
        public static string COREPRODUCTCDLABEL = "coreproductcdlabel";
        public static string COREPRODUCTVOLUMELABEL = "coreproductvolumelabel";
        public static string COREPRODUCTXML = "coreproductxml";
        public static string COREPRODUCTGUID = "coreproductguid";
        public static string OLDPRODUCTGUID = "oldproductguid";
        public static string OLDMAINPRODUCTID = "oldmainproductid";
        public static string UNINSTALLPROGRAM = "uninstallprogram";
        public static string UNINSTALLNAMEPROGMAP = "uninstallnameprogmap";
        public static string REQUIREMSIREMOVE = "requiremsiremove";
        public static string QPSELECTMODE = "quickpickselectmode";
        public static string LISTQUICKPICKNODES = "listquickpicknodes";
        public static string PRODUCTQUICKPICKNODES = "productquickpicknodes";
        public static string SELECTEDQUICKPICKS = "selectedquickpicks";
        public static string QPSELECTED = "qpselected";
        public static string ADMINUSERNEXT = "Adminusernextclicked";
        public static string LISTPREINSTALLFEATURES = "listpreinstallfeatures";
        public static string CUSTOMINSTALLATIONCHECK = "custominstallationcheck";

        public static string DONTSHOWFEATUREFORM = "dontshowfeatureform";
        public static string DONTSHOWQPGROUPFORM = "dontshowqpqroupform";
        public static string DONTSHOWLANGUAGEFORM = "languageform";
        public static string DONTSHOWQPFORM = "dontshowqpform";
        public static string COMPONENTARPENTRYXMLFILES = "ComponentARPXMLFiles";
        public static string ARPENTRY = "ARPEntry";
        public static string MAINTMODE = "MaintMode";
        public static string ISCORESW = "IsCoreSW";
        public static string MARKINSTALLEDFEATURES = "MarkInstalledFeatures";
        public static string STEALING = "Stealing";
        public static string COMPONENTMSIGUIDS = "componentmsiguids";
        public static string COMPONENTPRODUCTNAME = "componentproductname";
        public static string PREREQUISITESECTIONS = "prerequisitesections";
        public static string PRIMARYINSTALLDIR = "primaryinstalldir";
        public static string ARPSIZEFOLDER = "arpsizefolder";
        public static string CUSTOMINSTALFOLDER = "custominstallfolder";
        public static string RESTARTEDONREBOOT = "restartedonreboot";
        public static string MINGUISETUPPATH = "minguisetuppath";
        public static string FEATURESREMOVEDURINGUPGRADE = "featuresremovedduringupgrade";
        public static string MINGUIINSTANCE = "minguiformint";
        public static string FORM_Ix = "FormIx";
        public static string FORM_TO_CALL = "FormsToCall";
        public static string XML_SERIALIZESTATE = "SerializeState";
        public static string CUSTOM_FORM_GUID = "CustomFormGuids";
        public static string FORM_SEQUENCE_TO_FOLLOW = "FormSequenceToFollow";


        public static string RESPONSE_FILE_PROPERTIES = "ResponseFileProperties";
        public static string ARPSIZEFOLDERS = "arpsizefolders";

        public static string QPGROUPS = "quickpickgroups";
        public static string SELECTEDQPGROUPS = "selectedqpgroups";
        public static string PREREQUISITESMAP = "prerequisitesmap";
        public static string SWITCHPREQISITES = "switchprerequisites";
        public static string PRODUCTSELECTIONTYPE = "productselectiontype";
        public static string USERSELECTIONS = "userselections";
        public static string REQUIREDFEATURES = "requiredfeatures";
        public static string LANGUAGECODES = "languagecodes";

       
      
        public static string ARP_ICON_PRODUCTCODE = "arpiconproductcode";
        public static string ARP_ICON_COMPONENTCODE = "arpiconcomponentcode";

        public static string INSTALLFILESDIRECTORYPATH = "installFilesDirectoryPath";
        public static string MSIBRANDING_PATH = "msibrandingpath";
        public static string LICENSEFILE_PATH = "licensefilepath";


       
        /// <summary>
        /// Unlike the keys above, these four each hold a name and a value joined by "=" in one
        /// string.
        /// </summary>
        public static string SILENT_INSTALL_TRUE = "silent=true";
        public static string SILENT_INSTALL_FALSE = "silent=false";
        public static string MAINPRODUCT_ID_TRUE = "mainproductid=true";
        public static string MAINPRODUCT_ID_FALSE = "mainproductid=false";
        public static string LOCALIZEDPRODUCTID = "Install.LocalizedProductID";
        public static string LOCALIZEDLANGUAGES  = "Install.LocalizedLanguageList";
        public static string LOCALIZEDLANGUAGEDESC  = "Install.LocalizedLanguageDesc";
        public static string LOCALIZEDLANGUAGELOCS = "Install.LocalizedLanguagesLoc";
        public static string SELECTEDLOCALIZEDLANGUAGE = "Install.SelectedLocalizedLanguage";
        public static string CLEANER = "Cleaner";
        public static string HELPLINK_ATTRIBUTE = "helplink";

        public static string INSTALLSOURCE = "InstallSource";
        /// <summary>
        /// Equal to the literal that RegistryRun appends when it builds the restart command.
        /// RegistryRun uses its own literal, so changing this value does not change that command.
        /// </summary>
        public static string SETUPEXENAME = "setup.exe";

        // EULAInfo
        public static string EULAINFO = "eulainfo";
         // license file information of all INSTALL components
        public static string LICENSEFILES = "licensefiles";
        
        public static string COMPONENTMSIGUIDSTOBEREMOVED = "componentmsiguidstoberemoved";
        /// <summary>
        /// Members take 0 through 4 in declaration order: DoingInstall 0, DoingModify 1,
        /// DoingUninstall 2, DoingRepair 3, DoingUpgrade 4. Reordering or inserting members changes
        /// these numbers.
        /// </summary>
        public enum InstallActions { DoingInstall, DoingModify, DoingUninstall, DoingRepair, DoingUpgrade };

        /// <summary>
        /// Relative path with backslash separators, so it must be combined with a base folder
        /// before the file can be opened.
        /// </summary>
        public static string BRANDINFO_XMLPATH = "External\\Branding\\BrandInfo.xml";
        /// <summary>
        /// Holds the same text as UNINSTALL_REGSITRY_PATH, so editing one leaves the other pointing
        /// at the old key.
        /// </summary>
        public static string MAINGUID_REGISTRY_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        public static string MEDIA_PATH = "MediaPath";
        /// <summary>
        /// Differs from DISPLAYVERSION only in case, so under the default comparer the two name
        /// separate entries.
        /// </summary>
        public static string DISPLAY_VERSION = "displayversion";
        public static string ID = "id";
        public static string DISPLAY_NAME = "DisplayName";
        public static string MAIN_PRODUCT = "mainproduct";
        public static string EXTERNAL_FOLDER = "External";
        public static string CUSTOMDESTINATIONFORMDETAILS = "customdestinationformdetails";
        public static string FEATUREFORMCUSTOMDESTINATIONCHECK = "featureformcustomdestinationcheck"; // To check whether we need to skip feature form or not for custom install path
        public static string DONTSHOWCUSTOMDESTINATIONFORM = "CustomDestinationForm";
        /// <summary>
        /// A relative path of two element names separated by a slash, in XPath form.
        /// </summary>
        public static string INSTALL_DIRECTORIES_NODE = "responsefile/installdirectories";
        public static string FEATURE_INSTALL_DIRECTORIES = "MultiDirFeatureForm.SFeatureInstallDir";
        public static string NAME="name";
        public static string LOCATION = "location";
        public static string CUSTOMDESTINATIONFORMCUSTOMIDS = "customdestinationformcustomids";
        public static string ENGLISH = "English";
        public static string OWNERGUID = "ownerguid";
        public static string LANGUAGE_OWNERGUID_DICTIONARY = "languageownerguiddictionary"; // Key - language code; value - Owner GUID (Main product Guid/Component Guid)
        
        /*Tells whether multidirfeatureform is created or not*/
        public static string MULTIDIRFEATUREFORMCREATED = "multidirfeatureformcreated"; 
        
        /// <summary>
        /// From here on the members are const, so they cannot be reassigned at runtime. The
        /// compiler copies each value into every place that uses it, so code built against an older
        /// value keeps that value until it is rebuilt.
        /// </summary>
        public const string MULTILICENSEFILE_PATH = "External\\Branding\\license.xps";
        
        /// <summary>
        /// Equal to the folder part of MULTILICENSEFILE_PATH, so the two must change together.
        /// </summary>
        public const string MULTILICENSEFOLDER_PATH = "External\\Branding";
        public const string MULTILICENSEFROMCREATED = "multilicensefromcreated";
        public const string SKIPTHISFORMONCE="skipthisformonce";

        public const string SYSTEMBASEINSTALLATION = "System Base Installation";
        public const string ISCORESWNO = "no";
        public const string UNINSTALL_REGSITRY_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
    }
} // namespace IxtaVan
