using System;
using System.Text;
using System.Security;
using System.Runtime.InteropServices;
using IxtaVan;

namespace IxtaVan
{
    public class UserManagement
    {
        /// <summary>
        /// Returns the raw NetUserGetInfo status: zero means the account was found on
        /// strMachineName, and any other value is the API's error code.
        /// </summary>
        [SecuritySafeCritical]
        public static int DoesUserAlreadyExist(string strMachineName, string strUserName)
        {
            IntPtr pBuff;
            int uiResult = WindowFunctions.NetUserGetInfo(strMachineName, strUserName, 1, out pBuff);
            WindowFunctions.NetApiBufferFree(pBuff);
            pBuff = IntPtr.Zero;
            return uiResult;
        }

        /// <summary>
        /// Writes a REG_DWORD of 0, named after the account, under Winlogon
        /// SpecialAccounts\UserList. Windows reads that list to keep the account off the logon
        /// screen. Needs write access to HKEY_LOCAL_MACHINE.
        /// </summary>
        public static void SetSpecialAccount(string username)
        {
            Microsoft.Win32.RegistryKey myKey = Microsoft.Win32.Registry.LocalMachine;
            myKey = myKey.CreateSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon\\SpecialAccounts\\UserList", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
            using (myKey)
            {
                myKey.SetValue(username, 0);
            }
        }

        /// <summary>
        /// Creates the group on the local machine (null server) from level 1 data, which is the
        /// name and comment. Returns the NetLocalGroupAdd status, zero on success.
        /// </summary>
        [SecuritySafeCritical]
        public static int CreateLocalGroup(string GroupName, string GroupComment)
        {
            WindowFunctions.LOCALGROUP_INFO_1 localGroupInfo;
            localGroupInfo.lgrpi1_name = GroupName;
            localGroupInfo.lgrpi1_comment = GroupComment;
            int parmErr = 0;
            int intResult = WindowFunctions.NetLocalGroupAdd(IntPtr.Zero, 1, ref localGroupInfo, out parmErr);

            return intResult;
        }

        /// <summary>
        /// Returns the NetLocalGroupAddMembers status for adding one member, at level 3, to a group
        /// on the local machine.
        /// </summary>
        [SecuritySafeCritical]
        public static int AddUserToLocalGroup(string DomainName, string UserName, string GroupName)
        {
            WindowFunctions.LOCALGROUP_MEMBERS_INFO_3 localMembersInfo3;
            if (DomainName != Environment.MachineName)
            {
                localMembersInfo3.lgrmi3_domainandname = DomainName + System.IO.Path.DirectorySeparatorChar + UserName;
            }
            else
            {
                localMembersInfo3.lgrmi3_domainandname = UserName;
            }
            int intResult = WindowFunctions.NetLocalGroupAddMembers(null, GroupName,
                                            (uint)3, ref localMembersInfo3, (uint)1);
  
            return intResult;
        }

        /// <summary>
        /// Adds a local user with normal privileges from level 1 data. Returns the NetUserAdd
        /// status, zero on success.
        /// </summary>
        [SecuritySafeCritical]
        public static int CreateLocalUser(String strUser, SecureString strPass)
        {
            int retVal = 0;
            WindowFunctions.USER_INFO_1 objInfo;
            objInfo.sUsername = strUser;
            IntPtr ptharr = IntPtr.Zero;
            // The password is unpacked to a BSTR just long enough to copy it into the structure,
            // and the BSTR is then zeroed and freed.
            ptharr = Marshal.SecureStringToBSTR(strPass);
            objInfo.sPassword = Marshal.PtrToStringBSTR(ptharr);
            Marshal.ZeroFreeBSTR(ptharr);
            objInfo.uiPriv = (int)WindowFunctions.NetUserPrivs.USER_PRIV_USER;
            objInfo.sHome_Dir = null;
            objInfo.sComment = null;
            objInfo.sScript_Path = null;
            // The user cannot change the password, and it never expires.
            objInfo.uiFlags = (int)WindowFunctions.NetUserFlags.UF_SCRIPT |
                                (int)WindowFunctions.NetUserFlags.UF_PASSWD_CANT_CHANGE |
                                (int)WindowFunctions.NetUserFlags.UF_DONT_EXPIRE_PASSWD;  /// UFSCRIPT must always be set*/
            retVal = WindowFunctions.NetUserAdd(null, 1, ref objInfo, 0);	// 1 indicates level being used    

            return retVal;
        }

        /// <summary>
        /// This function internally calls LookupAccountSid function to get the local admin group name
        /// </summary>
        /// <param name="GroupName"></param>
        /// <returns></returns>
        [SecuritySafeCritical]
        public static int GetLocalAdminGroupName(out StringBuilder GroupName)
        {
            // The group is resolved from its SID, so the name returned is whatever the system
            // reports. On success returns zero with the name; on failure returns the Win32 error
            // with GroupName null.
            StringBuilder lpName = new StringBuilder();
            // A new StringBuilder has capacity 16. A name longer than that makes the first call
            // fail with error 122, and cchName then holds the size needed.
            UInt32 cchName = (UInt32)lpName.Capacity;
            StringBuilder referencedDomainName = new StringBuilder();
            UInt32 cchReferencedDomainName = (uint)referencedDomainName.Capacity;
            WindowFunctions.SID_NAME_USE sidUse;

            byte[] strSid = new byte[] { 0x01, 0x02, /* revision, num of sub-authorities */
                                     0x00, 0x00, 0x00, 0x00, 0x00, 0x05, /* SID_IDENTIFIER_AUTHORITY (5) */
                                     /* sub authorities */
                                    0x20, 0x00, 0x00, 0x00, /* SECURITY_BUILTIN_DOMAIN_RID (32) */

                                    0x20, 0x02, 0x00, 0x00  /* DOMAIN_ALIAS_RID_ADMINS (544) */
                         };

            int error = 0;

            if (!WindowFunctions.LookupAccountSid(null, strSid, lpName, ref cchName,
                              referencedDomainName, ref cchReferencedDomainName,
                              out sidUse))
            {
                error = Marshal.GetLastWin32Error();

                if (error == 122) // ERROR_INSUFFICIENT_BUFFER
                {
                    // Both buffers are grown to the sizes the failed call reported, then the
                    // lookup is tried once more. A second failure returns its own error code.
                    lpName.EnsureCapacity((Int32)cchName);
                    referencedDomainName.EnsureCapacity((Int32)cchReferencedDomainName);
                    error = 0;  // reset the error and retry the lookup
                    if (!WindowFunctions.LookupAccountSid(null, strSid, lpName, ref cchName,
                                   referencedDomainName, ref cchReferencedDomainName,
                                   out sidUse))
                        error = Marshal.GetLastWin32Error();

                }
            }

            if (error == 0)
            {
                GroupName = lpName;
                return 0;
            }
            else
            {
                GroupName = null;
                return error;
            }
        }

        [SecuritySafeCritical]
        public static int MakeUserLocalAdministrator(string AdminGroup, string strUserName, string strDomainName)
        {
            WindowFunctions.LOCALGROUP_MEMBERS_INFO_3 localMembersInfo3;
            if (strDomainName != Environment.MachineName)
            {
                localMembersInfo3.lgrmi3_domainandname = strDomainName + System.IO.Path.DirectorySeparatorChar + strUserName;
            }
            else
            {
                localMembersInfo3.lgrmi3_domainandname = strUserName;
            }

            int intResult = WindowFunctions.NetLocalGroupAddMembers(null, AdminGroup,
                                            (uint)3, ref localMembersInfo3, (uint)1);
            return intResult;
        }

        [SecuritySafeCritical]
        public static int AddRequiredPrivilege(string PrivName, string DomainName, string UserName)
        {
            // Code for the user privileges
            using (LsaWrapper lsaWrapper = new LsaWrapper(DomainName))
            {
                // A nonzero Initialize status is returned at once and no privilege is added. The
                // wrapper is disposed on either path.
                int result = lsaWrapper.Initialize(Environment.MachineName);
                if (result != 0)
                    return result;
                result = lsaWrapper.AddPrivileges(UserName, PrivName);
                return result;
            }
        }
    }
}
