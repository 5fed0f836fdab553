// Stand-in for a Windows Installer package (.msi): a plain text file of tables, read here and by
// stubs/native/msi.c. Each table starts with a line "[Name]", then a line of tab-separated column
// names, then one tab-separated line per row. Lines starting with '#' and blank lines are skipped.
// Tables used: Property (Property, Value), Feature (Feature, Feature_Parent, Title, Description,
// Display, Level, Directory_, Attributes), Upgrade (UpgradeCode, VersionMin, VersionMax, Language,
// Attributes), File (File, Feature_, FileSize), Component (ComponentId, Feature_, KeyPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace WW.MSI
{
    internal class PackageTable
    {
        public string[] Columns;
        public List<string[]> Rows = new List<string[]>();

        public int Column(string name)
        {
            for (int i = 0; i < Columns.Length; i++)
                if (string.Equals(Columns[i], name, StringComparison.OrdinalIgnoreCase))
                    return i;
            return -1;
        }

        public string Value(string[] row, string column)
        {
            int i = Column(column);
            return i >= 0 && i < row.Length ? row[i] : "";
        }
    }

    internal class PackageFile
    {
        public string Path;
        public Dictionary<string, PackageTable> Tables = new Dictionary<string, PackageTable>(StringComparer.OrdinalIgnoreCase);

        public PackageFile(string path)
        {
            Path = path;
            PackageTable table = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.TrimEnd('\r');
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    table = new PackageTable();
                    Tables[line.Substring(1, line.Length - 2)] = table;
                }
                else if (table != null && table.Columns == null)
                    table.Columns = line.Split('\t');
                else if (table != null)
                    table.Rows.Add(line.Split('\t'));
            }
        }

        public PackageTable Table(string name)
        {
            PackageTable t;
            return Tables.TryGetValue(name, out t) ? t : new PackageTable { Columns = new string[0] };
        }

        public string Property(string name)
        {
            PackageTable t = Table("Property");
            foreach (string[] row in t.Rows)
                if (t.Value(row, "Property") == name)
                    return t.Value(row, "Value");
            return null;
        }

        static readonly Regex select = new Regex(
            @"^\s*SELECT\s+(?<cols>.+?)\s+FROM\s+`?(?<table>\w+)`?(\s+WHERE\s+`?(?<wcol>\w+)`?\s*=\s*'(?<wval>[^']*)')?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>Runs "SELECT cols FROM table [WHERE col='value']": the rows, as field 1..n values.</summary>
        public List<string[]> Query(string sql)
        {
            Match m = select.Match(sql);
            if (!m.Success)
                throw new InstallerException(1615, "Bad SQL syntax: " + sql);
            PackageTable t = Table(m.Groups["table"].Value);
            List<string> cols = new List<string>();
            foreach (string c in m.Groups["cols"].Value.Split(','))
                cols.Add(c.Trim().Trim('`'));
            List<string[]> result = new List<string[]>();
            foreach (string[] row in t.Rows)
            {
                if (m.Groups["wcol"].Success && t.Value(row, m.Groups["wcol"].Value) != m.Groups["wval"].Value)
                    continue;
                string[] fields = new string[cols.Count];
                for (int i = 0; i < cols.Count; i++)
                    fields[i] = t.Value(row, cols[i]);
                result.Add(fields);
            }
            return result;
        }
    }

    /// <summary>An installer error with its Windows Installer code.</summary>
    internal class InstallerException : Exception
    {
        public int ErrorCode;
        public InstallerException(int code, string message) : base(message) { ErrorCode = code; }
    }
}
