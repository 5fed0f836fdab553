using System;
using System.Collections;
using System.Collections.Generic;

namespace IxtaVan
{
    /// <summary>
    /// Keeps the properties a setup action stores in a hashtable of its own, so writes through this
    /// class never touch the shared state passed to the constructor.
    /// </summary>
    [Serializable]
    public class ManageInstallProperties : ISINorlaTecInterface
    {
        /// <summary>
        /// Hash table to hold shared state
        /// </summary>
        private Hashtable SharedState;

        /// <summary>
        /// Hash table to hold install properties.
        /// </summary>
        private Hashtable InstallProperties;
        /// <summary>
        /// Manage Install properties Constructor
        /// </summary>
        [System.Security.SecurityCritical]
        public ManageInstallProperties(Hashtable _state)
        {
            SharedState = _state;
            InstallProperties = new Hashtable();
        }

        /// <summary>
        /// Store Install property being migrated.
        /// The properties are kept in a local hashtable so that the
        /// SharedState hashtable in the Wizard remains unaffected by any
        /// custom action that the Wizard executes.
        /// </summary>
        /// <param name="propertyname">property name being modified</param>
        /// <param name="propertyvalue">value of the property</param>
        /// <returns>true if an existing property was updated. false if it was added</returns>
        public bool StoreInstallProperty(string propertyname, string propertyvalue)
        {
            // Hashtable keys use default string equality, so property names are case-sensitive. A
            // null name makes ContainsKey throw ArgumentNullException.
            if (InstallProperties.ContainsKey(propertyname))   // found so update value
            {
                // Property values are written to the trace in plain text.
                System.Diagnostics.Trace.WriteLine("Updating  install property " + propertyname + " value is " + propertyvalue, System.Diagnostics.TraceEventType.Information.ToString());
                InstallProperties[propertyname] = propertyvalue;
                return true;
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("Storing  install property " + propertyname + " value is " + propertyvalue, System.Diagnostics.TraceEventType.Information.ToString());
                // The ContainsKey check above prevents this Add from ever throwing on a duplicate
                // name.
                InstallProperties.Add(propertyname, propertyvalue);
                return false;
            }
           
        }

        /// <summary>
        /// Gets a property from the Property store.
        /// </summary>
        /// <param name="propertyname">Property to get.</param>
        /// <returns>true if the property is available. false otherwise. </returns>
        public bool GotProperty(string propertyname)
        {
            return InstallProperties.ContainsKey(propertyname);
        }

        /// <summary>
        /// gets an install property
        /// </summary>
        /// <param name="propertyname">Name of the property</param>
        /// <returns>String containing the property if found. null otherwise</returns>
        public string GetInstallProperty(string propertyname)
        {
            // A stored value that is not a string also returns null here, the same as a missing
            // name.
            if(InstallProperties.ContainsKey(propertyname))
               return InstallProperties[propertyname] as String;
            return null;
        }

        /// <summary>
        /// Returns an array of all install properties stored.
        /// </summary>
        private string[] PropertyNames()
        {
            List<string> l = new List<string>();
            // Hashtable enumeration has no fixed order, so names come back in no particular
            // sequence. An empty store returns an empty array, never null.
            foreach(DictionaryEntry entry in InstallProperties)
            {
                l.Add(entry.Key.ToString());
            }
            return l.ToArray();
        }
        #region ISINorlaTecInterface Members
        /// <summary>
        /// The interface members are explicit, so callers reach them only through an
        /// ISINorlaTecInterface reference. Each one forwards to the public method beside it.
        /// </summary>
        [System.Security.SecurityCritical]
        string ISINorlaTecInterface.GetInstallAttribute(string AttributeName)
        {
           return GetInstallProperty(AttributeName);
        }
        [System.Security.SecurityCritical]
        bool ISINorlaTecInterface.IsAttributeSet(string AttributeName)
        {
            return GotProperty(AttributeName);
        }
        [System.Security.SecurityCritical]
        string[] ISINorlaTecInterface.EnumAttributes()
        {
            return PropertyNames();
        }
        
        #endregion

    }
}
