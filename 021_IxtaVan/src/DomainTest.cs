using System;
using System.Diagnostics;
using System.Security;

namespace IxtaVan
{
    public class DomainTest
    {
        public DomainTest()
        {
        }

        /// <summary>
        /// True only when the join status is a domain. A workgroup, an unknown status or a failed
        /// call all return false, and a failure is traced with its code.
        /// </summary>
        [SecuritySafeCritical]
        public bool IsInDomain()
        {
            Win32.NetJoinStatus joinStatus = Win32.NetJoinStatus.NetSetupUnknownStatus;
            IntPtr pDomain = IntPtr.Zero;
            int result = Win32.NetGetJoinInformation(null, out pDomain, out joinStatus);
            // The buffer is freed before the result is checked, because only joinStatus is used
            // afterwards.
            if (pDomain != IntPtr.Zero)
                Win32.NetApiBufferFree(pDomain);

            if (result == 0)
            {
                if (joinStatus == Win32.NetJoinStatus.NetSetupDomainName)
                {
                    Trace.WriteLine("Computer is in a domain", TraceEventType.Information.ToString());
                    return true;
                }
                Trace.WriteLine("Computer is in a workgroup", TraceEventType.Information.ToString());
                return false;
            }
            Trace.WriteLine("Domain Info Get Failed error " + result.ToString(), TraceEventType.Information.ToString());
            return false;
        }
    }
}
