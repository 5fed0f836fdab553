using System;
using System.Collections;

#pragma warning disable 0436
namespace IxtaVan
{
    /// <summary>
    /// Same store pattern as ManageInstallProperties, but for user properties. Values live in a
    /// local hashtable, not in the shared state.
    /// </summary>
    [Serializable()]
    public class ManageUserProperties : ISIWWUserInterface
    {
        /// <summary>
        /// Hash table to hold shared state
        /// </summary>
        private Hashtable m_shared;

        /// <summary>
        /// Hash table to hold user properties.
        /// </summary>
        private Hashtable UserProperties;

        /// <summary>
        /// Manage user Properties Constructor.
        /// </summary>
        /// <param name="_state">Takes in a shared state that was initialized by the caller.</param>
        [System.Security.SecurityCritical]
        public ManageUserProperties(Hashtable _state)
        {
            m_shared = _state;
            UserProperties = new Hashtable();
        }

        /// <summary>
        /// Store User property being migrated.
        /// The properties are kept in a local hashtable so that the
        /// SharedState hashtable in the Wizard remains unaffected by any
        /// custom action that the Wizard executes.
        /// </summary>
        /// <param name="propertyname">property name being modified</param>
        /// <param name="propertyvalue">value of the property</param>
        /// <returns>true if an existing property was updated. false if it was added</returns>
        public bool StoreUserProperty(string propertyname, string propertyvalue)
        {
            // Names are case-sensitive, and a null name throws ArgumentNullException.
            if (UserProperties.ContainsKey(propertyname))   // found so update value
            {
                System.Diagnostics.Trace.WriteLine("Updating user property " + propertyname + " value is " + propertyvalue, System.Diagnostics.TraceEventType.Information.ToString());
                UserProperties[propertyname] = propertyvalue;
                return true;
            }
            else
            {
                // Property values are written to the trace in plain text.
                System.Diagnostics.Trace.WriteLine("Storing user property " + propertyname + " value is " + propertyvalue, System.Diagnostics.TraceEventType.Information.ToString());
                // The ContainsKey check prevents Add from throwing on a duplicate name.
                UserProperties.Add(propertyname, propertyvalue);
                return false;
            }

        }
        /// <summary>
        /// gets an user property
        /// </summary>
        /// <param name="keyname">Name of the property</param>
        /// <returns>String containing the property if found. null otherwise</returns>
        public string GetUserProperty(string keyname)
        {
            // There is no ContainsKey check, but the Hashtable indexer returns null for a missing
            // key. A missing name and a non-string value therefore both give null. A null key
            // throws.
            return UserProperties[keyname] as String;
        }

        /// <summary>
        /// Gets a property from the property store.
        /// </summary>
        /// <param name="keyname">Property to get.</param>
        /// <returns>true if the property is available. false otherwise. </returns>
        public bool GotProperty(string keyname)
        {
            return UserProperties.ContainsKey(keyname);
        }
       
        #region ISIWWUserInterface Members
        [System.Security.SecurityCritical]
        string ISIWWUserInterface.GetUserAttribute(string AttributeName)
        {
            return GetUserProperty(AttributeName);
        }
        [System.Security.SecurityCritical]
        bool ISIWWUserInterface.SetUserAttribute(string AttributeName, string AttributeValue)
        {
            // Returns true when an existing value was overwritten and false when the name was new.
            return StoreUserProperty(AttributeName, AttributeValue);
        }
        [System.Security.SecurityCritical]
        bool ISIWWUserInterface.IsAttributeSet(string AttributeName)
        {
            return GotProperty(AttributeName);
        }
        #endregion
    }
}
#pragma warning restore 0436
