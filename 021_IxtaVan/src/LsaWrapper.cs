using System;
using System.Runtime.InteropServices;
using System.Security;

namespace IxtaVan
{
    /// <summary>
    /// Grants account rights (for example SeServiceLogonRight) through the local security
    /// authority policy (advapi32).
    /// </summary>
    public class LsaWrapper : IDisposable
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct LSA_UNICODE_STRING
        {
            public ushort Length;
            public ushort MaximumLength;
            public string Buffer;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct LSA_OBJECT_ATTRIBUTES
        {
            public int Length;
            public IntPtr RootDirectory;
            public IntPtr ObjectName;
            public int Attributes;
            public IntPtr SecurityDescriptor;
            public IntPtr SecurityQualityOfService;
        }

        private const int POLICY_ALL_ACCESS = 0x00F0FFF;

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
        private static extern uint LsaOpenPolicy(ref LSA_UNICODE_STRING SystemName, ref LSA_OBJECT_ATTRIBUTES ObjectAttributes, int DesiredAccess, out IntPtr PolicyHandle);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
        private static extern uint LsaAddAccountRights(IntPtr PolicyHandle, byte[] AccountSid, LSA_UNICODE_STRING[] UserRights, int CountOfRights);

        [DllImport("advapi32.dll")]
        private static extern uint LsaClose(IntPtr PolicyHandle);

        [DllImport("advapi32.dll")]
        private static extern int LsaNtStatusToWinError(uint status);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool LookupAccountName(string lpSystemName, string lpAccountName, byte[] Sid, ref uint cbSid,
            System.Text.StringBuilder ReferencedDomainName, ref uint cchReferencedDomainName, out WindowFunctions.SID_NAME_USE peUse);

        private string Domain;
        private IntPtr Policy = IntPtr.Zero;

        public LsaWrapper(string domain)
        {
            Domain = domain;
        }

        /// <summary>Opens the policy of the machine; 0 or a Windows error code.</summary>
        [SecuritySafeCritical]
        public int Initialize(string machine)
        {
            LSA_UNICODE_STRING system = Unicode(machine);
            LSA_OBJECT_ATTRIBUTES attributes = new LSA_OBJECT_ATTRIBUTES();
            attributes.Length = Marshal.SizeOf(typeof(LSA_OBJECT_ATTRIBUTES));
            return LsaNtStatusToWinError(LsaOpenPolicy(ref system, ref attributes, POLICY_ALL_ACCESS, out Policy));
        }

        /// <summary>Grants the right to the user (of the domain given at construction); 0 or a Windows error code.</summary>
        [SecuritySafeCritical]
        public int AddPrivileges(string user, string privilege)
        {
            string account = string.IsNullOrEmpty(Domain) ? user : Domain + "\\" + user;
            byte[] sid = new byte[256];
            uint sidSize = (uint)sid.Length;
            System.Text.StringBuilder domain = new System.Text.StringBuilder(256);
            uint domainSize = (uint)domain.Capacity;
            WindowFunctions.SID_NAME_USE use;
            if (!LookupAccountName(null, account, sid, ref sidSize, domain, ref domainSize, out use))
                return Marshal.GetLastWin32Error();
            LSA_UNICODE_STRING[] rights = { Unicode(privilege) };
            return LsaNtStatusToWinError(LsaAddAccountRights(Policy, sid, rights, 1));
        }

        private static LSA_UNICODE_STRING Unicode(string s)
        {
            LSA_UNICODE_STRING u = new LSA_UNICODE_STRING();
            u.Buffer = s;
            u.Length = (ushort)((s ?? "").Length * 2);
            u.MaximumLength = (ushort)(u.Length + 2);
            return u;
        }

        [SecuritySafeCritical]
        public void Dispose()
        {
            if (Policy != IntPtr.Zero)
            {
                LsaClose(Policy);
                Policy = IntPtr.Zero;
            }
        }
    }
}
