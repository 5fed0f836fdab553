using System;

namespace IxtaVan
{
    /// <summary>
    /// Compares two dotted version strings on their first fields, each as a number; a missing or
    /// non-numeric field counts as 0. Comparison() gives -1 when the first is lower, 0 when equal,
    /// 1 when higher.
    /// </summary>
    public class CompareVersionStrings
    {
        private string First;
        private string Second;
        private int Parts;

        public CompareVersionStrings(string first, string second, int parts)
        {
            First = first;
            Second = second;
            Parts = parts;
        }

        public int Comparison()
        {
            string[] a = (First ?? "").Split('.');
            string[] b = (Second ?? "").Split('.');
            for (int i = 0; i < Parts; i++)
            {
                long x = 0, y = 0;
                if (i < a.Length) long.TryParse(a[i], out x);
                if (i < b.Length) long.TryParse(b[i], out y);
                if (x != y)
                    return x < y ? -1 : 1;
            }
            return 0;
        }
    }
}
