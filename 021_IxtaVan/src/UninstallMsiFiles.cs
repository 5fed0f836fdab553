using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace IxtaVan
{
    /// <summary>
    /// Removes what a removed component leaves in Add/Remove Programs: its entry (kept under its
    /// product code or upgrade code) and, when asked, the setup files kept for maintenance.
    /// </summary>
    public class UninstallMsiFiles
    {
        private Hashtable props;

        public UninstallMsiFiles(Hashtable _props)
        {
            props = _props;
        }

        /// <summary>The upgrade code of an installed package, or null when unknown.</summary>
        public string GetUpgradeId(string msiGuid)
        {
            int status = 0;
            string code = WW.MSI.Installer.GetProductInfo(msiGuid, "UpgradeCode", ref status);
            return status == 0 && code.Length > 0 ? code : null;
        }

        /// <summary>Deletes the entries of the package; with deleteFiles also their MediaPath folder.</summary>
        public void DeleteARPEntriesAndFiles(string msiGuid, string upgradeId, bool deleteFiles)
        {
            foreach (string id in new string[] { msiGuid, upgradeId })
            {
                if (string.IsNullOrEmpty(id))
                    continue;
                string keyPath = StateConstants.MAINGUID_REGISTRY_PATH + "\\" + id;
                string media = ArpEntries.GetInstallFolder(id, StateConstants.MEDIA_PATH);
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
                {
                    if (key == null)
                        continue;
                }
                Trace.WriteLine("Removing the Add/Remove Programs entry " + id, TraceEventType.Information.ToString());
                Registry.LocalMachine.DeleteSubKeyTree(keyPath);
                if (deleteFiles && !string.IsNullOrEmpty(media) && Directory.Exists(media))
                    Directory.Delete(media, true);
            }
        }
    }
}
