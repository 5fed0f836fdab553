using System;
using System.Collections;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
namespace IxtaVan
{
    /// <summary>
    /// This is a helper class to deal with the Registry entries.
    /// 1. To makek sure the setup.exe uis run again at restret
    /// 2. Delete the main product's install registry entry
    /// </summary>
    public class RegistryRun
    {
        private Hashtable props;
        public RegistryRun(Hashtable _props)
        {
            props = _props;
        }

        public void CreateEntry()
        {
            // Requires the state to hold the full path to the setup XML; the restart command is
            // setup.exe in that same folder.
            string path2setupxml = props[StateConstants.XMLFILE] as string;
            string dirName = Path.GetDirectoryName(path2setupxml);

            // RunOnce under the current user runs the command once at that user's next logon, so
            // setup restarts only if the same user logs back on. CreateSubKey opens the key if it
            // already exists.
            RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce");
            
            if (key != null)
            {
                dirName = dirName + "\\setup.exe";
                key.SetValue("NorlaTecRestart", dirName);
            }
        }

        /// <summary>
        /// After reboot, clear the registry entry so that, the setup is not repeated anymore
        /// </summary>
        public void ClearEntry()
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce");
            if (key != null)
            {
                try
                {
                    // Reads first so that DeleteValue is only called when the value exists;
                    // otherwise it would throw.
                    string setupPath = key.GetValue("NorlaTecRestart") as string;

                    if (setupPath != null)
                    {
                        key.DeleteValue("NorlaTecRestart");
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("ClearEntry error " + ex.Message + " " + ex.StackTrace,
                            TraceEventType.Warning.ToString());
                }
            }
        }
        /// <summary>
        /// Delete the two registry entries
        /// 1- Installs\GUID of the main product
        /// 2- run registry entry
        /// </summary>
        public void DeleteRebootEntries()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Galleto\\Installs", true);
            if (key != null)
            {
                try
                {
                    // DeleteSubKey throws if the GUID subkey has children or does not exist; that
                    // is logged as a warning rather than failing the caller.
                    key.DeleteSubKey(props[StateConstants.MAINPRODUCTGUID] as string);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("DeleteRebootEntries error " + ex.Message + " " + ex.StackTrace,
                        TraceEventType.Warning.ToString());
                }
                finally
                {
                    // Runs in finally, so the RunOnce value is cleared even when the product
                    // subkey cannot be deleted, but only if the Installs key opened.
                    ClearEntry();
                }
            }
        }
    }
}
