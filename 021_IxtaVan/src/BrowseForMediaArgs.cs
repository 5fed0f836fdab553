/*
 * Holds the settings for a browse-for-media step. These cover product identity (name, version
 * range, product and upgrade codes, component GUID), what to search for and where, the install
 * destination, minimal-GUI options, a localizer and a free-form state table. The constructor
 * requires the localizer, which is then readable only through Localizer, and seeds a few fields.
 * Every other value is filled in by the caller through the setters.
 */
using System;
using System.Collections;

namespace IxtaVan
{
    public class BrowseForMediaArgs
    {
        private string productName;
        public string ProductName
        {
            get { return this.productName; }
            set { this.productName = value; }
        }

        private string minVersion;
        public string MinVersion
        {
            get { return this.minVersion; }
            set { this.minVersion = value; }
        }
        private string maxVersion;
        public string MaxVersion
        {
            get { return this.maxVersion; }
            set { this.maxVersion = value; }
        }

        private string searchFileName;
        public string SearchFileName
        {
            get { return this.searchFileName; }
            set { this.searchFileName = value; }
        }

        private string validateMsi;
        public string ValidateMsi
        {
            get { return this.validateMsi; }
            set { this.validateMsi = value; }
        }

        private string upgradeCode;
        public string UpgradeCode
        {
            get { return this.upgradeCode; }
            set { this.upgradeCode = value; }
        }

        private string productCode;
        public string ProductCode
        {
            get { return this.productCode; }
            set { this.productCode = value; }
        }

        private String cdVolumeLabel;
        public String CdVolumeLabel
        {
            get { return this.cdVolumeLabel; }
            set { this.cdVolumeLabel = value; }
        }

        private String xmlFile;
        public String XmlFile
        {
            get { return this.xmlFile; }
            set { this.xmlFile = value; }
        }

        private String componentGuid;
        public String ComponentGuid
        {
            get { return this.componentGuid; }
            set { this.componentGuid = value; }
        }

        private Boolean IsCoreSW;
        public Boolean IsCoreSoftware
        {
            get { return this.IsCoreSW; }
            set { this.IsCoreSW = value; }
        }
        
        /// <summary>
        /// This field is public as well as being the backing store, so code can read or write
        /// mainPrdName directly and MainProductName sees the same value.
        /// </summary>
        public string mainPrdName;
        public string MainProductName
        {
            get { return this.mainPrdName; }
            set { this.mainPrdName = value; }
        }

        /// <summary>
        /// Like mainPrdName, this field is public, so DestinationFolder and direct field access
        /// share one storage slot.
        /// </summary>
        public string destFolder;
        public string DestinationFolder
        {
            get { return destFolder; }
            set { this.destFolder = value; }
        }

        private bool minGuiMode;
        public bool MinGuiMode
        {
            get { return this.minGuiMode; }
            set { this.minGuiMode = value; }
        }

        private string minGuiXMLPath;
        public string MinGuiXMLPath
        {
            get { return this.minGuiXMLPath; }
            set { this.minGuiXMLPath = value; }
        }

        /// <summary>
        /// Set only in the constructor and with no setter, so the localizer passed in stays for the
        /// life of the object.
        /// </summary>
        private LocalizedStrings lx;
        public LocalizedStrings Localizer
        {
            get { return lx; }
        }

        /// <summary>
        /// The constructor does not assign this, so it is null until a caller stores a table.
        /// </summary>
        public Hashtable StateInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Only maxVersion, the two codes, IsCoreSoftware and exerelativepath get starting values.
        /// minVersion, the file names, the paths and the labels stay null, so anything reading them
        /// must handle null.
        /// </summary>
        public BrowseForMediaArgs(LocalizedStrings _lss)
        {
            maxVersion = string.Empty;
            // Both codes start as the same fixed brace-wrapped GUID string rather than null.
            productCode = "{00000000-0000-0000-0000-000000000000}";
            upgradeCode = "{00000000-0000-0000-0000-000000000000}";
            IsCoreSoftware = false;
            lx = _lss;
            // Starts empty rather than null, so readers of ExeRelativePath get a non-null string
            // even if it is never set.
            exerelativepath = string.Empty;
        }
        
        private String exerelativepath;
        public String ExeRelativePath
        {
            get { return exerelativepath; }
            set { this.exerelativepath = value; }
        }

        
    }      
}
