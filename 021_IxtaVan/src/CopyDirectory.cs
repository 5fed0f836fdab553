using System;
using System.IO;

namespace IxtaVan
{
    /// <summary>
    /// Copies a folder with its files and subfolders.
    /// </summary>
    public static class CopyDirectory
    {
        public static void Copy(string source, string destination)
        {
            Directory.CreateDirectory(destination);
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(destination, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(source))
                Copy(dir, Path.Combine(destination, Path.GetFileName(dir)));
        }
    }
}
