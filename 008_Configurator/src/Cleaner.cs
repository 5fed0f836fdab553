/*
 * Deletes two registry values under the current user's hive: WWConfiguratorRestart from the
 * RunOnce key and ConfiguratorCmd from Software\Galleto. Each key is opened writable or created
 * when absent, so a missing key raises no error, and each value is deleted only when present.
 */
namespace Configurator
{
    public class Cleaner
    {
        public static void DeleteEntries()
        {
            Microsoft.Win32.RegistryKey rkApp = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Galleto", true);

            // Registry key names are case-insensitive, so this creates the same key OpenSubKey
            // looked for.
            if (rkApp == null)
                rkApp = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Galleto");


            Microsoft.Win32.RegistryKey rkApp1 = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce");



            using (rkApp1)
            {
               if (rkApp1.ValueCount != 0)
                   if (rkApp1.GetValue("WWConfiguratorRestart") != null)
                {
                    rkApp1.DeleteValue("WWConfiguratorRestart");
                }
            }




            if (rkApp != null)
            {
                if (rkApp.GetValue("ConfiguratorCmd") != null)
                {
                    rkApp.DeleteValue("ConfiguratorCmd");
                }

            }
        }

         
    }
}
