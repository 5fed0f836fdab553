using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace IxtaVan
{
    /// <summary>
    /// Keeps the service account chosen on the account page for the products' services: the
    /// user name and the password, encrypted for this machine, under
    /// HKLM\SOFTWARE\Galleto\ServiceAccount.
    /// </summary>
    public class StoreAccount
    {
        private const string KEY = @"SOFTWARE\Galleto\ServiceAccount";
        private string DomainUser;
        private SecureString Password;

        public StoreAccount(string domainUser, SecureString password)
        {
            DomainUser = domainUser;
            Password = password;
        }

        /// <summary>0 when stored, else a Windows error code (5 access denied).</summary>
        [SecuritySafeCritical]
        public int WriteToRegistry()
        {
            IntPtr bstr = Marshal.SecureStringToBSTR(Password);
            byte[] plain = Encoding.Unicode.GetBytes(Marshal.PtrToStringBSTR(bstr));
            Marshal.ZeroFreeBSTR(bstr);
            try
            {
                byte[] secret = ProtectedData.Protect(plain, null, DataProtectionScope.LocalMachine);
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KEY))
                {
                    key.SetValue("User", DomainUser);
                    key.SetValue("Password", secret, RegistryValueKind.Binary);
                }
                return NativeErrors.NERR_Success;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Storing the account failed: " + e.Message, System.Diagnostics.TraceEventType.Error.ToString());
                return 5;
            }
            finally
            {
                Array.Clear(plain, 0, plain.Length);
            }
        }
    }
}
