using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace IxtaVan
{
    /// <summary>
    /// Small helpers shared by the pages: images from the setup folder, quoting, and restarting
    /// the machine at the end of a setup.
    /// </summary>
    public static class CommonUtil
    {
        /// <summary>
        /// Loads an image given relative to the setup program's folder (e.g.
        /// External\Branding\strip.bmp); throws FileNotFoundException when it is missing.
        /// </summary>
        public static Image LoadImageFromPath(string relativePath)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relativePath.Replace('\\', Path.DirectorySeparatorChar));
            if (!File.Exists(path))
                throw new FileNotFoundException(path, path);
            return Image.FromFile(path);
        }

        /// <summary>Puts the path in double quotes unless it already is.</summary>
        public static string EnsureQuoted(string path)
        {
            if (path.StartsWith("\"") && path.EndsWith("\"") && path.Length > 1)
                return path;
            return "\"" + path + "\"";
        }

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool InitiateSystemShutdownEx(string lpMachineName, string lpMessage, uint dwTimeout,
            bool bForceAppsClosed, bool bRebootAfterShutdown, uint dwReason);

        // SHTDN_REASON_MAJOR_APPLICATION | SHTDN_REASON_MINOR_INSTALLATION | SHTDN_REASON_FLAG_PLANNED
        private const uint REASON_INSTALLATION = 0x00040000 | 0x00000002 | 0x80000000;

        /// <summary>Restarts the machine to finish the product's setup.</summary>
        public static void ShutDown(string productName)
        {
            ShutDown(productName, false);
        }

        /// <summary>Restarts the machine; force closes running programs without asking them.</summary>
        public static void ShutDown(string productName, bool force)
        {
            string message = "Restarting to complete the setup of " + productName;
            Trace.WriteLine(message, TraceEventType.Information.ToString());
            if (!InitiateSystemShutdownEx(null, message, 0, force, true, REASON_INSTALLATION))
                Trace.WriteLine("Restart failed with error " + Marshal.GetLastWin32Error().ToString(), TraceEventType.Error.ToString());
        }
    }
}
