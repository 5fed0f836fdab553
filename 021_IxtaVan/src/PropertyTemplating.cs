using System;
using System.Collections;
using System.Text;

namespace IxtaVan
{
    /// <summary>
    /// Fills property templates in command lines: each name written between two "{0}" markers,
    /// e.g. "/dir={0}Install.InstallDir{0}", becomes that property's value.
    /// </summary>
    public class PropertyTemplating
    {
        public enum PropertyType
        {
            InstallProperties,
        }

        private const string MARKER = "{0}";
        private Hashtable State;
        private PropertyType Type;

        public PropertyTemplating(Hashtable _state, PropertyType _type)
        {
            State = _state;
            Type = _type;
        }

        /// <summary>
        /// Replaces every {0}Name{0}; a name without a value becomes missingValue, or stays as
        /// written when missingValue is null.
        /// </summary>
        public string ResolveString(string template, string missingValue)
        {
            ManageInstallProperties mip = State[StateConstants.INSTALLPROPERTYMANAGER] as ManageInstallProperties;
            StringBuilder result = new StringBuilder();
            int pos = 0;
            while (true)
            {
                int start = template.IndexOf(MARKER, pos, StringComparison.Ordinal);
                int end = start < 0 ? -1 : template.IndexOf(MARKER, start + MARKER.Length, StringComparison.Ordinal);
                if (end < 0)
                    break;
                result.Append(template, pos, start - pos);
                string name = template.Substring(start + MARKER.Length, end - start - MARKER.Length);
                string value = mip != null && mip.GotProperty(name) ? mip.GetInstallProperty(name) : missingValue;
                result.Append(value ?? template.Substring(start, end + MARKER.Length - start));
                pos = end + MARKER.Length;
            }
            result.Append(template, pos, template.Length - pos);
            return result.ToString();
        }
    }
}
