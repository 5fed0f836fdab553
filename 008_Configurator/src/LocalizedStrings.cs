using System.Reflection;
using System.Resources;

namespace Configurator
{
    /// <summary>
    /// This is the primary class for holding
    /// the Localized strings for this project only, not for
    /// use by FeatureConfigurationLib
    /// </summary>
    public class LocalizedStrings
    {
        /// <summary>
        /// The Resource Manager from which the localized strings are loaded
        /// </summary>
        private ResourceManager rm = null;

        ///  Constructor
        public LocalizedStrings()
        {
            // Strings come from the "ConfiguratorStringMessages" resources embedded in the entry
            // assembly. They are looked up for the current UI culture, with the neutral resources
            // as fallback.
            rm = new ResourceManager(
                                     "Configurator.ConfiguratorStringMessages",
                                     Assembly.GetEntryAssembly());
        }


        #region dependent plugins localized string

        public const string DependentPlugins = "DependentPlugins";
        #endregion

        // These are used to get the localized (for the current user) strings for output
        public string GetLocalizedTextFor(string keyname)
        {
            string returnvalue = null;
            // A missing key returns null, which is turned into an ApplicationException naming the
            // key.
            returnvalue = this.rm.GetString(keyname);
            if (returnvalue == null)
                throw new System.ApplicationException("No localized text string for item " + keyname);
            return returnvalue;
        }

        // Checks that every message key has a localized string
        public void TestMessages()
        {
            // Looking up each key here surfaces a missing resource at once instead of at first
            // use.
            string strTemp =
                GetLocalizedTextFor(LocalizedStrings.DependentPlugins);
        }
    }
}
