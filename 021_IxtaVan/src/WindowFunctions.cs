using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace IxtaVan
{
    /// <summary>
    /// The Windows calls of the account pages and the install run: network management (netapi32),
    /// account lookup (advapi32), message box (user32), events (kernel32), and the product's own
    /// account check.
    /// </summary>
    public static class WindowFunctions
    {
        /// <summary>Level-1 user data, in the fields the account code fills.</summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct USER_INFO_1
        {
            public string sUsername;
            public string sPassword;
            public int uiPriv;
            public string sHome_Dir;
            public string sComment;
            public int uiFlags;
            public string sScript_Path;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SERVER_INFO_101
        {
            public int sv101_platform_id;
            public string sv101_name;
            public int sv101_version_major;
            public int sv101_version_minor;
            public int sv101_type;
            public string sv101_comment;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct LOCALGROUP_MEMBERS_INFO_3
        {
            public string lgrmi3_domainandname;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct LOCALGROUP_INFO_1
        {
            public string lgrpi1_name;
            public string lgrpi1_comment;
        }

        public enum SID_NAME_USE
        {
            SidTypeUser = 1,
            SidTypeGroup,
            SidTypeDomain,
            SidTypeAlias,
            SidTypeWellKnownGroup,
            SidTypeDeletedAccount,
            SidTypeInvalid,
            SidTypeUnknown,
            SidTypeComputer,
        }

        [Flags]
        public enum NetUserFlags
        {
            UF_SCRIPT = 0x000001,
            UF_PASSWD_CANT_CHANGE = 0x000040,
            UF_DONT_EXPIRE_PASSWD = 0x010000,
        }

        public enum NetUserPrivs
        {
            USER_PRIV_USER = 1,
        }

        [Flags]
        public enum SV_101_TYPES : uint
        {
            SV_TYPE_DOMAIN_ENUM = 0x80000000,
        }

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int NetLocalGroupAddMembers(string servername, string groupname, uint level, ref LOCALGROUP_MEMBERS_INFO_3 buf, uint totalentries);

        [DllImport("netapi32.dll")]
        public static extern int NetApiBufferFree(IntPtr buffer);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int NetUserAdd(string servername, int level, ref USER_INFO_1 buf, int parm_err);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool LookupAccountSid(string lpSystemName, byte[] Sid, StringBuilder lpName, ref uint cchName,
            StringBuilder ReferencedDomainName, ref uint cchReferencedDomainName, out SID_NAME_USE peUse);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int NetUserGetInfo(string servername, string username, int level, out IntPtr bufptr);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int NetServerEnum(string servername, int level, out IntPtr bufptr, int prefmaxlen,
            ref int entriesread, ref int totalentries, SV_101_TYPES servertype, string domain, int resume_handle);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int NetLocalGroupAdd(IntPtr servername, int level, ref LOCALGROUP_INFO_1 buf, out int parm_err);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int NetGetDCName(string servername, string domainname, out IntPtr bufptr);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int MessageBox(IntPtr hWnd, string text, string caption, uint type);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        [DllImport("UserCheck.dll", EntryPoint = "CheckUser", CharSet = CharSet.Unicode)]
        private static extern int CheckUserNative(string user, string password, string domain);

        /// <summary>
        /// Checks the account's name and password (on the domain, or locally for a null domain)
        /// through the product's account-check DLL: 0 or less valid, 1 and 3 refused.
        /// </summary>
        [SecurityCritical]
        public static int CheckUser(string user, SecureString password, string domain)
        {
            IntPtr bstr = Marshal.SecureStringToBSTR(password);
            try
            {
                return CheckUserNative(user, Marshal.PtrToStringBSTR(bstr), domain);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(bstr);
            }
        }
    }
}
