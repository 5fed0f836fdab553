// Stand-in for the Windows Installer's record of installed products: the plain text store that the
// msi.dll stand-in (stubs/native/msi.c) also reads. Format at the top of msi.c.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace WW.MSI
{
    /// <summary>One installed product: its code and its "Key=Value" lines in store order.</summary>
    internal class StoredProduct
    {
        public string Code;
        public List<KeyValuePair<string, string>> Lines = new List<KeyValuePair<string, string>>();

        public string Get(string key)
        {
            foreach (KeyValuePair<string, string> kv in Lines)
                if (string.Equals(kv.Key, key, StringComparison.OrdinalIgnoreCase))
                    return kv.Value;
            return null;
        }

        public void Set(string key, string value)
        {
            for (int i = 0; i < Lines.Count; i++)
                if (string.Equals(Lines[i].Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    Lines[i] = new KeyValuePair<string, string>(Lines[i].Key, value);
                    return;
                }
            Lines.Add(new KeyValuePair<string, string>(key, value));
        }

        public List<string> GetAll(string key)
        {
            List<string> all = new List<string>();
            foreach (KeyValuePair<string, string> kv in Lines)
                if (string.Equals(kv.Key, key, StringComparison.OrdinalIgnoreCase))
                    all.Add(kv.Value);
            return all;
        }

        public void SetAll(string key, List<string> values)
        {
            Lines.RemoveAll(kv => string.Equals(kv.Key, key, StringComparison.OrdinalIgnoreCase));
            foreach (string v in values)
                Lines.Add(new KeyValuePair<string, string>(key, v));
        }

        /// <summary>Feature lines as [name, parent, state].</summary>
        public List<string[]> Features
        {
            get
            {
                List<string[]> list = new List<string[]>();
                foreach (string f in GetAll("Feature"))
                {
                    string[] parts = f.Split(';');
                    list.Add(new string[] { parts[0], parts.Length > 1 ? parts[1] : "", parts.Length > 2 ? parts[2] : "3" });
                }
                return list;
            }
            set
            {
                List<string> lines = new List<string>();
                foreach (string[] f in value)
                    lines.Add(f[0] + ";" + f[1] + ";" + f[2]);
                SetAll("Feature", lines);
            }
        }
    }

    /// <summary>Reads and writes the store file (MSI_STORE, else $HOME/.msi-store).</summary>
    internal static class Store
    {
        public static string PathOfStore
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("MSI_STORE");
                if (!string.IsNullOrEmpty(env))
                    return env;
                string home = Environment.GetEnvironmentVariable("HOME");
                return Path.Combine(string.IsNullOrEmpty(home) ? "." : home, ".msi-store");
            }
        }

        public static List<StoredProduct> Load()
        {
            List<StoredProduct> products = new List<StoredProduct>();
            if (!File.Exists(PathOfStore))
                return products;
            StoredProduct current = null;
            foreach (string raw in File.ReadAllLines(PathOfStore))
            {
                string line = raw.TrimEnd('\r', ' ');
                if (line.StartsWith("["))
                {
                    int end = line.IndexOf(']');
                    current = new StoredProduct { Code = line.Substring(1, (end < 0 ? line.Length : end) - 1) };
                    products.Add(current);
                }
                else if (current != null && line.IndexOf('=') > 0)
                {
                    int eq = line.IndexOf('=');
                    current.Lines.Add(new KeyValuePair<string, string>(line.Substring(0, eq), line.Substring(eq + 1)));
                }
            }
            return products;
        }

        public static void Save(List<StoredProduct> products)
        {
            StringBuilder sb = new StringBuilder();
            foreach (StoredProduct p in products)
            {
                sb.Append('[').Append(p.Code).Append("]\n");
                foreach (KeyValuePair<string, string> kv in p.Lines)
                    sb.Append(kv.Key).Append('=').Append(kv.Value).Append('\n');
            }
            File.WriteAllText(PathOfStore, sb.ToString());
        }

        public static StoredProduct Find(List<StoredProduct> products, string code)
        {
            if (code == null)
                return null;
            foreach (StoredProduct p in products)
                if (string.Equals(p.Code, code, StringComparison.OrdinalIgnoreCase))
                    return p;
            return null;
        }

        public static StoredProduct Find(string code)
        {
            return Find(Load(), code);
        }
    }
}
