using System;
using System.Collections.Generic;
using System.IO;

namespace ArchestrA.AlarmGrid.Common.Util
{
    /// <summary>One "key=value" line of an .ini section.</summary>
    public class KeyValueItem
    {
        public KeyValueItem(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }
        public string Value { get; set; }
    }

    /// <summary>Reads an .ini file: [section] lines, key=value lines, ';' comments.</summary>
    public class IniHelper
    {
        private readonly string m_Path;

        public IniHelper(string path)
        {
            m_Path = path;
        }

        private IEnumerable<KeyValuePair<string, string>> Lines()
        {
            string section = null;
            foreach (string raw in File.ReadAllLines(m_Path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2).Trim();
                    yield return new KeyValuePair<string, string>(section, null);
                }
                else if (section != null)
                {
                    yield return new KeyValuePair<string, string>(section, line);
                }
            }
        }

        public string[] GetSectionNames()
        {
            List<string> names = new List<string>();
            foreach (KeyValuePair<string, string> line in Lines())
                if (line.Value == null)
                    names.Add(line.Key);
            return names.ToArray();
        }

        public List<KeyValueItem> GetSectionValuesAsList(string section)
        {
            List<KeyValueItem> items = new List<KeyValueItem>();
            foreach (KeyValuePair<string, string> line in Lines())
            {
                if (line.Value == null || string.Compare(line.Key, section, true) != 0)
                    continue;
                int equal = line.Value.IndexOf('=');
                if (equal < 0)
                    items.Add(new KeyValueItem(line.Value, string.Empty));
                else
                    items.Add(new KeyValueItem(line.Value.Substring(0, equal).Trim(), line.Value.Substring(equal + 1).Trim()));
            }
            return items;
        }

        public int GetInt32(string section, string key, int defaultValue)
        {
            foreach (KeyValueItem item in GetSectionValuesAsList(section))
            {
                int value;
                if (string.Compare(item.Key, key, true) == 0)
                    return int.TryParse(item.Value, out value) ? value : defaultValue;
            }
            return defaultValue;
        }
    }
}
