using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace FormLib
{
    /// <summary>
    /// Saves the setup state to an XML file before each page, so a setup resumed after a restart
    /// can rebuild it: every entry whose value is a string, number, bool, enum or list of strings,
    /// as &lt;state&gt;&lt;entry key=".." type=".." value=".."&gt;[&lt;item&gt;..&lt;/item&gt;]&lt;/entry&gt;&lt;/state&gt;.
    /// Entries of other types (pages, managers, documents) are left out.
    /// </summary>
    public class XMLHashSerialization
    {
        private string FileName;

        public XMLHashSerialization(string fileName)
        {
            FileName = fileName;
        }

        /// <summary>Writes the state's plain entries to the file; returns the state to go on with.</summary>
        public Hashtable SerializeHashTable(Hashtable state)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("state");
            doc.AppendChild(root);
            foreach (DictionaryEntry de in state)
            {
                object value = de.Value;
                if (value == null || !(value is string || value is bool || value is Enum || value.GetType().IsPrimitive || value is List<string>))
                    continue;
                XmlElement entry = doc.CreateElement("entry");
                entry.SetAttribute("key", de.Key.ToString());
                entry.SetAttribute("type", value.GetType().FullName);
                if (value is List<string>)
                {
                    foreach (string item in (List<string>)value)
                        entry.AppendChild(doc.CreateElement("item")).InnerText = item;
                }
                else
                {
                    entry.SetAttribute("value", Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                }
                root.AppendChild(entry);
            }
            try
            {
                doc.Save(FileName);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Saving the setup state to " + FileName + " failed: " + e.Message, TraceEventType.Warning.ToString());
            }
            return state;
        }
    }
}
