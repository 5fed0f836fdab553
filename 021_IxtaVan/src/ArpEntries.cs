using System;
using Microsoft.Win32;

namespace IxtaVan
{
    /// <summary>
    /// Reads and adjusts the product's Add/Remove Programs entry (the Uninstall key).
    /// </summary>
    public static class ArpEntries
    {
        /// <summary>A folder value (e.g. MediaPath) of the product's Uninstall entry; null if absent.</summary>
        public static string GetInstallFolder(string productGuid, string valueName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(StateConstants.MAINGUID_REGISTRY_PATH + "\\" + productGuid))
            {
                return key == null ? null : key.GetValue(valueName) as string;
            }
        }

        /// <summary>
        /// After a change, sets the product's EstimatedSize to the sum of the sizes of the entries
        /// that name it as their parent (ParentKeyName), that is, of its installed components.
        /// </summary>
        public static void TweakSizeOnModify(string productGuid)
        {
            using (RegistryKey uninstall = Registry.LocalMachine.OpenSubKey(StateConstants.MAINGUID_REGISTRY_PATH))
            {
                if (uninstall == null)
                    return;
                int size = 0;
                foreach (string name in uninstall.GetSubKeyNames())
                {
                    using (RegistryKey entry = uninstall.OpenSubKey(name))
                    {
                        if (entry != null && string.Equals(entry.GetValue("ParentKeyName") as string, productGuid, StringComparison.OrdinalIgnoreCase))
                            size += Convert.ToInt32(entry.GetValue("EstimatedSize", 0));
                    }
                }
                using (RegistryKey main = Registry.LocalMachine.OpenSubKey(StateConstants.MAINGUID_REGISTRY_PATH + "\\" + productGuid, true))
                {
                    if (main != null)
                        main.SetValue("EstimatedSize", size, RegistryValueKind.DWord);
                }
            }
        }
    }
}
