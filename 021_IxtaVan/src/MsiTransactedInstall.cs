/*
 * Wraps Windows Installer transactions: a static version check decides whether they are available,
 * and an instance begins one under a name and later ends it with a given state. BeginTransaction
 * must run before EndTransaction, and it fills the handle and event fields. Installer return codes
 * are only traced, and both methods return 0.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Security;
using System.Runtime.CompilerServices;

using WW.MSI;

namespace IxtaVan
{
    public class MsiTransactedInstall
    {
        /// <summary>
        /// Event handle passed to the installer on begin. It starts as zero and is replaced on each
        /// BeginTransaction.
        /// </summary>
        IntPtr ChangeEvent = IntPtr.Zero;
        uint TransactionHandle;

        [System.Security.SecuritySafeCritical]
        private IntPtr GetChangeEvent()
        {
            // Creates an auto-reset, initially unsignaled, unnamed event.
            IntPtr MyChangeEvent = WindowFunctions.CreateEvent(IntPtr.Zero, false, false, null);
            return MyChangeEvent;
        }

        [System.Security.SecuritySafeCritical]
        public static bool SupportsTransacted()
        {
            //  See if we have a high enough Dll/Windows Installer version
            WW.MSI.Installer.DllVersionInfo Version = new WW.MSI.Installer.DllVersionInfo();
            // The struct size must be set before DllGetVersion so the call knows which layout it
            // is filling.
            Version.cbsize = System.Runtime.InteropServices.Marshal.SizeOf(Version);
            WW.MSI.Installer.DllGetVersion(ref Version);

            // Version rule: 5.x and later yes, 3.x and lower no, 4.x only from minor 5 up. For
            // example, 4.5 returns true and 4.0 returns false.
            if (Version.MajorVersion >= 5)
                return true;             // 5 and up always support transactions

            if (Version.MajorVersion <= 3)
                return false;           // Force no transaction if 3 and less

            if ((Version.MajorVersion == 4) && (Version.MinorVersion >= 5))
                return true;

            return false;
        }

        [System.Security.SecuritySafeCritical]
        public int BeginTransaction(String Name)
        {
            ChangeEvent = GetChangeEvent();

            // The handle and event are passed by reference, so the installer may overwrite both
            // fields.
            uint hr = WW.MSI.Installer.MsiBeginTransactionW(Name, WW.MSI.Installer.MsiTransactionAttributes.None, ref TransactionHandle, ref ChangeEvent);

            Trace.WriteLine("Transaction begun for " + Name + " and returned " + hr.ToString(), TraceEventType.Information.ToString());

            // hr is only traced, so callers always get 0.
            return (0);
        }


        [System.Security.SecuritySafeCritical]
        public int EndTransaction(WW.MSI.Installer.MsiTransactionState val)
        {
            Trace.WriteLine("Calling End Transaction called with " + val.ToString(), TraceEventType.Information.ToString());
            // Ends the transaction with the given state. The stored TransactionHandle is not
            // passed here.
            uint hr = WW.MSI.Installer.MsiEndTransaction(val);
            Trace.WriteLine("End Transaction  returned " + hr.ToString(), TraceEventType.Information.ToString());
            return (0);
        }
    }
}
