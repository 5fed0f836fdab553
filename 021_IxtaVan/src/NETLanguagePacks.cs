using System;
using System.Collections;

namespace IxtaVan
{
    /// <summary>
    /// A class to store the NETLanguagePacks, their location, the section it applies to and the OwnerGuid
    /// where the session properties are stored
    /// Use this class to initialize the Hashtable m_LanguagePacks.
    /// </summary>
    [Serializable]
    public class NETLanguagePacks
    {
        /// <summary>
        /// NET Language name
        /// </summary>
        private string LanguageName;

        /// <summary>
        /// MSI File location
        /// </summary>
        private string MsiLocation;

        /// <summary>
        /// Section that MSI belongs to:
        /// MessageLogger, Redistributables etc.
        /// </summary>
        private string SectionName;

        /// <summary>
        /// Owner guid where the session properties are stored
        /// </summary>
        private string OwnerGuid;

        /// <summary>
        /// This hashtable stores a list of NET Language packs.
        /// </summary>
        private Hashtable LanguagePacks = new System.Collections.Hashtable();

        /// <summary>
        /// ArrayList to hold a language name, Msi file name, Section name and owner guid.
        /// </summary>
        private System.Collections.ArrayList langinfo = new System.Collections.ArrayList();

        /// <summary>
        /// Netlanguage default constructor
        /// </summary>
        public NETLanguagePacks()
        {
        }

        /// <summary>
        /// Constructor that takes as input the NET Language, the location of the msi, the section it applies to and the
        /// OwnerGuid.
        /// </summary>
        /// <param name="NETLanguage">NET Language eg: en, ja, fr etc.</param>
        /// <param name="Location">Location of the MSI file</param>
        /// <param name="Section">Component Section that the NET Langauge applies to.</param>
        /// <param name="Guid">OwnerGuid</param>
        public NETLanguagePacks(string NETLanguage, string Location, string Section, string Guid)
        {
            LanguageName = NETLanguage;
            MsiLocation = Location;
            SectionName = Section;
            OwnerGuid = Guid;
        }

        /// <summary>
        /// Get the Languages that have been added to the Hashtable.
        /// </summary>
        public Hashtable GetLanguages()
        {
            // Returns the live table, so changes made by the caller show up here.
            return LanguagePacks;
        }

        /// <summary>
        /// Adds the language to the LanguagePacks hashtable. Each language added to the hashtable
        /// stores the Msi Location, the section that it belongs to and the OwnerGuid in a list.
        /// </summary>
       public void AddLanguage()
        {
            // Nothing is recorded unless all four values were supplied through the four-argument
            // constructor.
            if ((LanguageName != null) && (MsiLocation != null) && (SectionName != null) && (OwnerGuid != null))
            {
                // langinfo is a single list per instance. A second call appends three more items
                // to that same list, which the table already refers to.
                langinfo.Add(MsiLocation);
                langinfo.Add(SectionName);
                langinfo.Add(OwnerGuid);

                // An existing language is not replaced. The first list stored for it stays.
                if (!LanguagePacks.ContainsKey(LanguageName))
                {
                    LanguagePacks.Add(LanguageName, langinfo);
                }
            }
        }
    }
}
