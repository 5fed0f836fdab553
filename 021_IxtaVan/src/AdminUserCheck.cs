using System.Diagnostics;
using Microsoft.Win32;
namespace IxtaVan
{
    class AdminUserCheck
    {
        public AdminUserCheck()
        {
        }

        /// <summary>
        /// Reads the UserCreated marker that SetAdminUserCreated writes under HKEY_CLASSES_ROOT.
        /// Only the exact string "TRUE" counts; a missing key, a missing value or any other text
        /// gives false.
        /// </summary>
        public bool IsAdminUserCreated
        {
            get
            {
                RegistryKey Key = Registry.ClassesRoot.OpenSubKey("CLSID\\{B329B08A_C80E_489D_9200_EC4C794E38FF}");
                if(Key == null)
                {
                    Trace.WriteLine("No AdminUser key is present",TraceEventType.Warning.ToString());
                    return false;
                }
                object val = Key.GetValue("UserCreated");
                if (val == null)
                {
                     Trace.WriteLine("AdminUser key data UserCreated is missing", TraceEventType.Warning.ToString());
                     return false;
                }
                if (val.ToString() == "TRUE")
                {
                    Trace.WriteLine("AdminUser data is present", TraceEventType.Information.ToString());
                    return true;
                }
                return false;
            }
	    }

        /// <summary>
        /// Creates the key if needed and stores "TRUE", the exact value IsAdminUserCreated looks
        /// for.
        /// </summary>
        public void SetAdminUserCreated()
        {
            RegistryKey Key = Registry.ClassesRoot.CreateSubKey("CLSID\\{B329B08A_C80E_489D_9200_EC4C794E38FF}",RegistryKeyPermissionCheck.ReadWriteSubTree);
            using(Key)
            {
                Key.SetValue("UserCreated", "TRUE");
            }
            Trace.WriteLine("UserCreated key data written for AdminUser", TraceEventType.Information.ToString());
        }
    }
}
