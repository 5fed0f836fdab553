/*
 * Implements one installer wizard page that sets up an administrator account, through the dialog
 * or through a silent path. Both paths share a Hashtable of installer state, which supplies
 * options, the user property store, error reporting, the cancel form and the form index, and also
 * receives skip, back and next flags. The interactive path runs AdminUserNext_Click: it validates
 * the entered name and password, then either creates a new local user or checks an existing
 * account's credentials. The silent path runs SilentCall with values from the S-prefixed setters.
 * Both then reach AddUserPrivileges, which adds the user to the local administrators group, grants
 * logon rights and writes the account through StoreAccount, in that order. Any failure is reported
 * and returns DialogResult.None, which keeps the modal page open.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Security;
using System.Security.Principal;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using IxtaVan;

namespace IxtaVan
{
   //IFS1FAIL35 Add new dilaog for admin user account
   public class AdminUserForm : Form
   {
      #region members

      //service function object.
      Hashtable props;
      /// <summary>
      /// Options read from the shared state; Load uses them to decide whether the install guide
      /// button is shown.
      /// </summary>
      CInstallOptions MyOpts;
      /// <summary>
      /// Tracks whether the admin account was already set up. The constructor reads it to skip the
      /// page, and AddRegistryEntries marks it once the account is stored.
      /// </summary>
      AdminUserCheck m_AdminUserCheck;
      //manage user property access here.
      Hashtable m_StateValues;
      /// <summary>
      /// User property store taken from the shared state; the SUserName setter writes the user name
      /// into it under "AdminUser.UserName".
      /// </summary>
      ManageUserProperties mup;
      // Localized string class.
      LocalizedStrings lss;
      //i18n
      string IDS_PASSWORDMISMATCH = "The Password was not correctly confirmed.\nPlease ensure that the Password and Confirmation match exactly.";
      /// <summary>
      /// These messages are fixed English text used directly in message boxes; only the dialog
      /// caption comes from the localized strings.
      /// </summary>
      string IDS_PASSWORDEMPTY = "Password cannot be empty. Please enter a valid password.";
      /// <summary>
      /// Shown as a Yes/No prompt when the credential check reports a password policy result;
      /// answering Yes lets the account be used anyway.
      /// </summary>
      string IDS_PASSWORDPOLICY = "The password policy for this account allows the password to expire and to be changed.\nHowever the password must not expire or should not be changed for the ArchestrA products to function properly.\nDo you want to use this account?";
      string IDS_USERNAMEERROR = "User name cannot contain these characters: \" / \\\\ [ ] : ; | , + * ? < >  Please enter a valid user name.";
      string IDS_USERNAMEONLYWITHSPACESPERIODS = "User name cannot consist solely of periods [.]";
      string IDS_USERNAMEEMPTY = "User name cannot be empty. Please enter a valid user name.";
      string IDS_USERNAMEMATCHERROR = "User name cannot be the same as the local machine name.";
      //bool value indicates whether to create local account
      Boolean CreateLocalAccount;
      /// <summary>
      /// Name and domain are plain strings, while both passwords are SecureStrings created in the
      /// constructor, so the setters and the Next handler can append to them.
      /// </summary>
      string m_UserName;
      SecureString m_Password;
      SecureString m_PasswordVerify;
      /// <summary>
      /// Null when nothing has set it, which AddUserPrivileges treats the same as the local machine
      /// name.
      /// </summary>
      string m_DomainName;

      /// <summary>
      /// Set by Alt+F4 in KeyDown and consumed by the next FormClosing event, which cancels a
      /// user-initiated close and then resets the flag.
      /// </summary>
      bool bFormClosing;

      #endregion

      #region Silent parameter setters

      /// <summary>
      /// Stores the name in the field and also in the shared user property store, so other pages
      /// can read it; the Next handler uses this setter too.
      /// </summary>
      public string SUserName
      {
         set
         {
            m_UserName = value;
            mup.StoreUserProperty("AdminUser.UserName", value);
         }
      }

      public string SDomainName
      {
         set
         {
            m_DomainName = value;
         }
      }

      /// <summary>
      /// Only a value equal to "true" in any letter case turns local account creation on; any other
      /// value leaves the flag unchanged, and a null value throws in ToLower.
      /// </summary>
      public string SCreateLocal
      {
         set
         {
            String lowervalue = value.ToLower();
            if (lowervalue == "true")
               CreateLocalAccount = true;
         }
      }

      /// <summary>
      /// Appends to the existing password instead of replacing it, so setting it twice concatenates
      /// both values; m_Password must already exist, which the constructor ensures.
      /// </summary>
      public string SPassword
      {
         set
         {
            foreach (char c in value)
            {
               m_Password.AppendChar(c);
            }
         }
      }
      #endregion

      /// <summary>
      /// // Implement silent install
      /// </summary>
      [SecuritySafeCritical]
      public DialogResult SilentCall()
      {
         // The local-account step creates the user only when the existence check does not return
         // success; an existing user is kept and just marked special.
         DialogResult result = System.Windows.Forms.DialogResult.OK;

         //Create Local Account if requsted
         if (CreateLocalAccount)
         {
            // The check is made against m_DomainName, while creation always targets the local
            // machine.
            int createUserResult = UserManagement.DoesUserAlreadyExist(m_DomainName, m_UserName);
            if (createUserResult != NativeErrors.NERR_Success)
               createUserResult = UserManagement.CreateLocalUser(m_UserName, m_Password);
            else
               createUserResult = NativeErrors.NERR_Success;
            if (createUserResult == NativeErrors.NERR_Success)
            {
               UserManagement.SetSpecialAccount(m_UserName);
            }
         }

         // The privilege, group and registry steps run whether or not a local account was
         // requested.
         result = AddUserPrivileges();

         return result;
      }		
      [SecuritySafeCritical]
      private DialogResult AddUserPrivileges()
      {
         StringBuilder LocalGroupName = null;
         int getLocalAdminGroupNameResult = UserManagement.GetLocalAdminGroupName(out LocalGroupName);
         if (getLocalAdminGroupNameResult != NativeErrors.NERR_Success)
         {
            return ReportError(getLocalAdminGroupNameResult);
         }
         int result = UserManagement.MakeUserLocalAdministrator(LocalGroupName.ToString(), m_UserName, m_DomainName);
         if (result == NativeErrors.NERR_Success || result == NativeErrors.ERROR_MEMBER_IN_ALIAS)
         {
            string domainUserName = null;
            string domainName = null;
            if (m_DomainName == null || m_DomainName.ToUpper() == Environment.MachineName.ToUpper())
            {
               domainUserName = m_UserName;
               domainName = null;
            }
            else
            {
               domainUserName = m_DomainName + "\\" + m_UserName;
               domainName = m_DomainName;
            }

            // The group result passed in is overwritten inside SetPrivileges, so the switch sees
            // only the privilege outcome.
            result = this.SetPrivileges(result, domainName);
            switch(result)
            {
               case NativeErrors.NERR_Success:
               case NativeErrors.ERROR_MEMBER_IN_ALIAS:
                  // Registry entries are written only after group membership and rights have both
                  // been set.
                  return AddRegistryEntries(domainUserName);
               default:
               return ReportError(result);
            }
         }
         else
         {
            return ReportError(result);
         }
      }
      /// <summary>
      /// A newly created local account gets the service and batch logon rights plus the two
      /// deny-interactive rights, so it cannot log on at the console or remotely. An existing
      /// account gets only the service and batch rights. Each right is added in turn, and the
      /// returned code is the one from the last call.
      /// </summary>
      private int SetPrivileges(int result, String domainName)
      {
         String privileges;
         String[] privilegeList;
         if (CreateLocalAccount)
         {
            privileges = "SeServiceLogonRight;SeBatchLogonRight;SeDenyInteractiveLogonRight;SeDenyRemoteInteractiveLogonRight";
            privilegeList = privileges.Split(new[] { ';' });
         }
         else
         {
            privileges = "SeServiceLogonRight;SeBatchLogonRight";
            privilegeList = privileges.Split(new[] { ';' });
         }
         foreach (string privilege in privilegeList)
         {
            result = UserManagement.AddRequiredPrivilege(privilege, domainName, m_UserName);
         }
         return result;
      }
      
      /// <summary>
      /// Persists the account name and password through StoreAccount. Only when that succeeds is
      /// the admin user marked as created, which makes the constructor skip this page on later
      /// runs.
      /// </summary>
      private DialogResult AddRegistryEntries(String DomainUserName)
      {
         StoreAccount store = new StoreAccount(DomainUserName, m_Password);
         int WriteToRegResult = store.WriteToRegistry();
         if (WriteToRegResult != NativeErrors.NERR_Success)
         {
            return ReportError(WriteToRegResult);
         }
         m_AdminUserCheck.SetAdminUserCreated();
         return DialogResult.OK;
      }
      
      /// <summary>
      /// Reports the Win32 code through the shared ReportErrors object and returns None, so a modal
      /// caller keeps the page open.
      /// </summary>
      private DialogResult ReportError(int result)
      {
          ReportErrors report = m_StateValues[StateConstants.REPORTERRORS] as ReportErrors;
         report.ReportWin32Error(result);
         return DialogResult.None;
      }
      
      //c-tor
      [SecuritySafeCritical]
      public AdminUserForm(Hashtable somedata)
      {
         // The whole constructor is wrapped so that a failure is only traced. In that case the
         // form may be left without its controls or state.
         try
         {
            props = somedata;
            MyOpts = props[StateConstants.OPTIONS] as CInstallOptions; 
            m_StateValues = somedata;
            mup = m_StateValues[StateConstants.USERPROPERTYMANAGER] as ManageUserProperties;
            m_AdminUserCheck = new AdminUserCheck();

            // The password buffers are created before the skip check, so the silent setters and
            // SilentCall still work when the page is skipped.
            m_Password = new SecureString();
            m_PasswordVerify = new SecureString();
            
            //If adminuser is already created or uninstalling
            //skip this form.
            if (m_AdminUserCheck.IsAdminUserCreated || Helper.DoingUnInstall(somedata))
            {
               // The return comes before InitializeComponent, so on this path the designer
               // controls are never created.
               m_StateValues[StateConstants.SKIPTHISFORM] = 1;
               return;
            }
            
            InitializeComponent();

            // Index 0 means this is the first page, so there is nothing to go back to and the Back
            // button is hidden.
            int index = (int)m_StateValues[StateConstants.FORMINDEX];
            if (index == 0)
            {
               AdminUserBack.Hide();
            }
            //To stretch the banner image to the width of the form
            AdminUserWWStrip.Width = this.ClientSize.Width;
            
         }
         catch (Exception e)
         {
            Trace.WriteLine("Exception caught in AdminUserForm constructor. Exception -" + e.Message +
                       " stack trace is " + e.StackTrace, System.Diagnostics.TraceEventType.Warning.ToString());
         }
      }

      //I18N
      [SecuritySafeCritical]
      private void AdminUserForm_Load(object sender, EventArgs e)
      {
         // The localized strings object must be in the shared state before the form loads; the
         // title and every message box caption depend on it.
         lss = m_StateValues[StateConstants.LOCALIZECLASS] as LocalizedStrings;
         Text = lss.LocalizedFormTitle;
         
         DomainServerList DSL = new DomainServerList();
         DomainTest dt = new DomainTest();

         bool InaDomain = dt.IsInDomain();
         cmbMachineName.BeginUpdate();
         foreach (string servername in DSL.ServerNames)
         {
            cmbMachineName.Items.Add(servername);
         }
         cmbMachineName.EndUpdate();
         // FindString is a case-insensitive prefix match that returns -1 when nothing matches, and
         // setting SelectedIndex to -1 clears the selection.
         int findItem = cmbMachineName.FindString(Environment.MachineName);
         cmbMachineName.SelectedIndex = findItem;

         // Local mode is the default, so the server list is locked to this machine until the check
         // box is cleared.
         cmbMachineName.Enabled = false;
         chkLocalAccount.Checked = true;

         //Banner Image
         try
         {
            // Only a missing file is caught here; the designer has already assigned a fallback
            // ErrorImage from resources.
            Image x = CommonUtil.LoadImageFromPath("External\\Branding\\518x58 Galleto Strip.bmp");
            AdminUserWWStrip.Image = x;
            AdminUserWWStrip.InitialImage = x;
            AdminUserWWStrip.ErrorImage = x;
         }
         catch (FileNotFoundException fe)
         {
            Trace.WriteLine(fe.Message , TraceEventType.Warning.ToString());
         }
         AdminUserViewInstallGuide.Visible = MyOpts.Contains(CInstallOptions.Options.InstallGuideButton);
      }
      
      private void AdminUserBack_Click(object sender, EventArgs e)
      {
         //Do not force topmost property
         //Release Form's topmost property
         this.TopMost = false;
         // Back is signalled through the shared state while the dialog itself closes with OK, so
         // the caller must check the BACK key to tell Back from Next.
         m_StateValues[StateConstants.BACK] = "true";
         DialogResult = System.Windows.Forms.DialogResult.OK;
      }

      [SecuritySafeCritical]
      private void AdminUserNext_Click(object sender, EventArgs e)
      {
         //Do not force topmost property
         //Release Form's topmost property
         this.TopMost = false;
         try
         {
            // The finally block restores the cursor on every return path, including the early
            // returns after failed checks.
            Cursor.Current = Cursors.WaitCursor;
            
            //store the username
            SUserName = txtUserName.Text;
            //store the password and confirm password
            m_Password.Clear();
            // Both buffers are cleared before being refilled, because Next can be clicked again
            // after a failed check and AppendChar would otherwise add to the old text.
            m_PasswordVerify.Clear();
            
            //password
            string pwordstring = txtPassword1.Text;
            foreach (char c in pwordstring)
            {
               m_Password.AppendChar(c);
            }

            //confirm password
            string pword2 = txtConfirmPassword.Text;
            foreach (char c in pword2)
            {
               m_PasswordVerify.AppendChar(c);
            }

            //store the domain name
            SDomainName = cmbMachineName.Text;
            //store the create local account or not
            CreateLocalAccount = chkLocalAccount.Checked;
            //store the state into hash so that prereq form can uptake it
            m_StateValues[StateConstants.ADMINUSERNEXT] = true;
            // The result is set at the end (AddUserPrivileges); every failing check below sets None,
            // which keeps the modal form open.

            if (!ValidateUserName(m_UserName))
            {
               DialogResult = System.Windows.Forms.DialogResult.None;
               return;
            }
            if (!ValidatePassword(m_Password, m_PasswordVerify))
            {
               DialogResult = System.Windows.Forms.DialogResult.None;
               return;
            }
            // IsUserNameMatchComputer returns true when the name equals the domain or machine
            // text, in any letter case, which is a rejection.
            if (IsUserNameMatchComputer(m_UserName, m_DomainName))
            {
               DialogResult = System.Windows.Forms.DialogResult.None;
               return;
            }
            //if creating a local user account, that is it, new account only, add privileges and ACLS if needed
            if (CreateLocalAccount)
            {
               //does the user already exist?
               int userExists = UserManagement.DoesUserAlreadyExist(m_DomainName, m_UserName);
               // Success from the existence check means the account is already there, which is not
               // allowed when a new local account is requested.
               if (userExists == NativeErrors.NERR_Success)
               {
                  ReportErrors report = m_StateValues[StateConstants.REPORTERRORS] as ReportErrors;
                  report.ReportWin32Error(NativeErrors.NERR_UserExists);
                  DialogResult = System.Windows.Forms.DialogResult.None;
                  return;
               }
               //any result other than NERR_UserNotFound is an error
               if (userExists != 2221)
               {
                  ReportErrors r = m_StateValues[StateConstants.REPORTERRORS] as ReportErrors;
                  r.ReportWin32Error(userExists);
                  DialogResult = System.Windows.Forms.DialogResult.None;
                  return;
               }

               //no matching user on local machine or domain, create it
               int CreateResult = UserManagement.CreateLocalUser(m_UserName, m_Password);
               if (CreateResult != NativeErrors.NERR_Success)
               {
                  ReportErrors report = m_StateValues[StateConstants.REPORTERRORS] as ReportErrors;
                  report.ReportWin32Error(CreateResult);
                  DialogResult = System.Windows.Forms.DialogResult.None;
                  return;
               }
               UserManagement.SetSpecialAccount(m_UserName);
            }
            else
            {
               //test the admin user credentials, if the account does not exist, return bad username/password
               int result = 0;
               string machineName = Environment.MachineName;
               string domainName = null;
               // When the selected name is this machine, a null domain is passed so the
               // credentials are checked against local accounts; any other name is passed as the
               // domain.
               if (machineName.ToLowerInvariant() == m_DomainName.ToLowerInvariant())
               {
                  Trace.WriteLine("Local machine account check on user " + m_UserName, System.Diagnostics.TraceEventType.Information.ToString());
               }
               else
               {
                  domainName = m_DomainName;
               }
               try
               {
                  result = WindowFunctions.CheckUser(m_UserName, m_Password, domainName);
               }
               catch (System.DllNotFoundException ex)
               {
                  // A missing native library is shown in a message box and not reported as a Win32
                  // error.
                  MessageBox.Show(ex.Message, lss.LocalizedFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                  DialogResult = System.Windows.Forms.DialogResult.None;
                  return;
               }
               // A result of zero or below skips this block and goes on to the privilege steps.
               // Results 1 and 3 are mapped to fixed Win32 codes and reported. Any other positive
               // value is treated as a password policy problem and offered to the user as a Yes/No
               // choice.
               if (result > 0)
               {
                  ReportErrors report = m_StateValues[StateConstants.REPORTERRORS] as ReportErrors;
                  if (result == 1)
                  {
                     //The user name or password is incorrect. LOGON_FAILURE
                     report.ReportWin32Error(1326);
                     DialogResult = System.Windows.Forms.DialogResult.None;
                     return;
                  }
                  else if (result == 3)
                  {
                    report.ReportWin32Error(1355);
                    DialogResult = System.Windows.Forms.DialogResult.None;
                    return;
                  }
                  else
                  {
                     //Display the password policy warning Yes/No.
                     Trace.WriteLine("User " + m_UserName + " password policy failure", System.Diagnostics.TraceEventType.Warning.ToString());
                     DialogResult r = MessageBox.Show(this.IDS_PASSWORDPOLICY, lss.LocalizedFormTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                     if (r == System.Windows.Forms.DialogResult.Yes)
                        DialogResult = System.Windows.Forms.DialogResult.OK;
                     else
                     {
                        DialogResult = System.Windows.Forms.DialogResult.None;
                        return;
                     }
                  }
               }
            }
            //Add Account to the Administrators local group
            DialogResult = AddUserPrivileges();
         }
         finally
         {
            // Runs after every path, including the early returns.
            Cursor.Current = Cursors.Default;
         }
      }

      private void AdminUserCancel_Click(object sender, EventArgs e)
      {
         //Do not force topmost property
         //Release Form's topmost property
         this.TopMost = false;
         // The cancel confirmation form comes from the shared state. The Cancel button's own
         // DialogResult is applied before this handler runs, so the assignment here overrides it,
         // and this page closes only when the confirmation form returns Cancel.
         Form f = (Form)m_StateValues[StateConstants.CANCELFORM];
         DialogResult r = f.ShowDialog();
         DialogResult = System.Windows.Forms.DialogResult.None;
         if (r == System.Windows.Forms.DialogResult.Cancel)
            DialogResult = r;
      }
      
      #region Closing events
      /// <summary>
      /// Because ControlBox is off, the remaining user close route is Alt+F4, which KeyDown flags
      /// just before this event. A close that follows the flag and comes from the user is
      /// cancelled. The flag is reset in every case, so it affects only one closing attempt.
      /// </summary>
      private void AdminUserForm_FormClosing(object sender, FormClosingEventArgs e)
      {
         if (bFormClosing)
         {
            if (e.CloseReason == CloseReason.UserClosing)
            {
               e.Cancel = true;
            }
         }
         bFormClosing = false;
      }
      #endregion


      /// <summary>
      /// Checking the box selects this machine and locks the list; clearing it selects the user's
      /// domain and unlocks it. The prefix search may return -1, which leaves nothing selected.
      /// </summary>
      private void chkLocalAccount_CheckedChanged(object sender, EventArgs e)
      {
         int findItem;
         if (chkLocalAccount.Checked)
         {
            findItem = cmbMachineName.FindString(System.Environment.MachineName);
            //chkLocalAccount.Checked == true
            cmbMachineName.Enabled = false;
         }
         else
         {
            findItem = cmbMachineName.FindString(System.Environment.UserDomainName);
            //chkLocalAccount.Checked == false
            cmbMachineName.Enabled = true;
         }
         cmbMachineName.SelectedIndex = findItem;
      }

      #region validate username and password
      /// <summary>
      /// Checks run in order and stop at the first failure: empty, then made only of periods, then
      /// containing a forbidden character. Each failure shows its own message box.
      /// </summary>
      bool ValidateUserName(string username)
      {
         bool Validname = true;

         if (String.IsNullOrEmpty(username))//user name is empty
         {
            MessageBox.Show(IDS_USERNAMEEMPTY, lss.LocalizedFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            Validname = false;
         }
         else if (IsUserNameOnlyWithSpacesOrPeriods(username))//user name is done with spaces and periods
         {
            MessageBox.Show(IDS_USERNAMEONLYWITHSPACESPERIODS, lss.LocalizedFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            Validname = false;
         }
         else if (!IsValidUserName(username))//user name has invalid char
         {
            MessageBox.Show(IDS_USERNAMEERROR, lss.LocalizedFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            Validname = false;
         }
         return Validname;
      }

      /// <summary>
      /// Checks if the password and confirm password are same and valid to be used
      /// </summary>
      /// <param name="password">secure string which contains password</param>
      /// <param name="confirmpassword">secure string which contains confirmation password</param>
      /// <returns>true if password and confirm passwords are same, validate returns true, else returns false</returns>
      bool ValidatePassword(SecureString password, SecureString confirmpassword)
      {	
         // Empty and length checks come first, so the plain-text comparison below is only reached
         // for two non-empty passwords of equal length.
         bool matched = true;
         IntPtr bufptr = IntPtr.Zero;
         IntPtr pwordptr = IntPtr.Zero;
         //check if the password has 0 char
         if (password.Length <= 0)
         {
            MessageBox.Show(this.IDS_PASSWORDEMPTY, lss.LocalizedFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error); 
            return false;
         }
         //check the password and confirm password length
         if (password.Length != confirmpassword.Length)
         {
            MessageBox.Show(this.IDS_PASSWORDMISMATCH, lss.LocalizedFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
         }
         //check the password and confirm password content
         try
         {
            // The BSTR copies hold the passwords in unmanaged memory. The finally block zeroes and
            // frees each one that was allocated, even when the comparison throws.
            bufptr = Marshal.SecureStringToBSTR(password);
            pwordptr = Marshal.SecureStringToBSTR(confirmpassword);

            if (string.Equals(Marshal.PtrToStringBSTR(bufptr), Marshal.PtrToStringBSTR(pwordptr)) == false)
            {
               MessageBox.Show(this.IDS_PASSWORDMISMATCH, lss.LocalizedFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
               matched = false;
            }
           
         }
         catch (Exception e)
         {
            Trace.WriteLine("Error in reading password/confirm password from secure string" + e.StackTrace + " " + e.Message,
                            System.Diagnostics.TraceEventType.Warning.ToString());
         }
         finally
         {
            //clean the copy of the password and confirm password in the memory
            if (bufptr != IntPtr.Zero)
            {
               Marshal.ZeroFreeBSTR(bufptr);
            }
            if (pwordptr != IntPtr.Zero)
            {
               Marshal.ZeroFreeBSTR(pwordptr);
            }
         }
         return matched;
      }

      /// <summary>
      /// Returns true when every character is a period, and also for an empty string; the caller
      /// has already ruled out empty names.
      /// </summary>
      bool IsUserNameOnlyWithSpacesOrPeriods(string username)
      {
         for (int i = 0; i < username.Length; i++)
         {
            if ((username[i]).CompareTo('.') != 0)
               return false;
         }
         return true;
      }
      /// <summary>
      /// Searches the passed username string for the characters which cannot be used in a username
      /// If any are found, it returns false.
      /// </summary>
      /// <returns>false or true</returns>
      bool IsValidUserName(string username)
      {
         //search the invalid characters, if present then return false
         if (username.Contains("/") || username.Contains("\\") || username.Contains("[") ||
             username.Contains("]") || username.Contains(":") || username.Contains(";") ||
             username.Contains("|") || username.Contains("=") || username.Contains(",") ||
             username.Contains("+") || username.Contains("*") || username.Contains("?") ||
             username.Contains("<") || username.Contains(">"))
         {
            return false;
         }
         return true;
      }

      /// <summary>
      /// The comparison is case-insensitive, so "HOST1" and "host1" match. computername must not be
      /// null, because ToUpper is called on it.
      /// </summary>
      bool IsUserNameMatchComputer(string username, string computername)
      {
         bool IsPass = false;
         if (username.ToUpper() == computername.ToUpper())
         {
            MessageBox.Show(this.IDS_USERNAMEMATCHERROR, lss.LocalizedFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            IsPass = true;
         }
         return IsPass;
      }
      #endregion

      //not used at this time.
      [SecuritySafeCritical]
      private bool IsValidDomainName()
      {
         // Asks for a domain controller of the selected name; any status other than success counts
         // as invalid. The returned buffer is freed in finally whether or not the call succeeded.
         string Servername = cmbMachineName.SelectedItem.ToString();
         IntPtr pbuf = IntPtr.Zero;
         bool valay = true;
         try
         {
            int retval = WindowFunctions.NetGetDCName(null, Servername, out pbuf);
            if (retval != NativeErrors.NERR_Success)
            {
               valay = false;
            }
         }
         finally
         {
            WindowFunctions.NetApiBufferFree(pbuf);
         }
         return valay;
      }
      
      [SecuritySafeCritical]
      private int CreateLocalUser()
      {
         int retval = NativeErrors.NERR_Success;
         
         WindowFunctions.USER_INFO_1 userinfo = new WindowFunctions.USER_INFO_1();
         userinfo.sUsername = txtUserName.Text;
         userinfo.sPassword = txtPassword1.Text; 
         userinfo.uiPriv = 1;
         userinfo.sComment = null;
         userinfo.sScript_Path = null;
         userinfo.sHome_Dir = null;
         userinfo.uiFlags = 0x010000 | 0x000040 | 0x000001; //dont expire and can't change password.
         
         retval = WindowFunctions.NetUserAdd(null, 1, ref userinfo, 0);
                           
         return retval;

      }

      /// <summary>
      /// This function assigns the user to the Administrator group
      /// on the local computer. 
      /// </summary>
      /// <param name="AdminGroup">Group name</param>
      /// <param name="strUserName">User to add</param>
      /// <param name="strDomainName">Domain the user belongs to</param>
      /// <returns>the result code of adding the member</returns>
      [SecuritySafeCritical]
      private int MakeUserLocalAdministrator(String AdminGroup, string strUserName, string strDomainName)
      {  
         
         WindowFunctions.LOCALGROUP_MEMBERS_INFO_3 lmi;

         if (strDomainName != Environment.MachineName)
            lmi.lgrmi3_domainandname = strDomainName + "\\" + strUserName;
         else
            lmi.lgrmi3_domainandname = strUserName;

         // Level 3 takes the member as a "domain\name" string, and the count of 1 matches the
         // single record passed.
         int retval = WindowFunctions.NetLocalGroupAddMembers(null, AdminGroup, 3, ref lmi, 1);
         if (retval != NativeErrors.NERR_Success)
            return retval; 
                        
         return retval;
      }

      [SecuritySafeCritical]
      private void DisplayErrorMessage(int ErrorCode)
      {
         // Win32Exception supplies the system's message text for the code, which is shown after
         // the localized error label and the numeric code.
         Win32Exception ex = new Win32Exception(ErrorCode);
         String errormessage = ex.Message;
         MessageBox.Show(this.lss.
            GetLocalizedTextFor("TextError")
               + " " + ErrorCode.ToString() + ": " 
               + errormessage,
            lss.LocalizedFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
         
      }
      /// <summary>
      /// To catch the topmost button click and dont force the form to be topmost
      /// </summary>
      private void AdminUserForm_MouseMove(object sender, MouseEventArgs e)
      {
         // The form starts TopMost from the designer; any mouse movement over it drops that, so
         // other windows can come in front.
         this.TopMost = false;
      }
      /// <summary>
      /// To close the install form via Keyboard controls
      /// </summary>	
      private void AdminUserForm_KeyDown(object sender, KeyEventArgs e)
      {
         // KeyPreview is enabled in the designer, so the form sees Alt+F4 before any control and
         // can flag the coming close for FormClosing.
         if (e.Alt && e.KeyCode == Keys.F4)
         {
            bFormClosing = true;
         }
      }

      private void AdminUserViewInstallGuide_Click(object sender, EventArgs e)
      {
         // Do not force topmost property
         // Release Form's topmost property
         this.TopMost = false;

         // The guide is looked up relative to the folder of the XML file path held in the shared
         // state.
         HelpFileNode.DisplayInstallGuide(Path.GetDirectoryName(props[StateConstants.XMLFILE] as String), MyOpts, props);
      }

      #region Designer

      private System.ComponentModel.IContainer components = null;
      private System.Windows.Forms.TextBox txtUserName;
      private System.Windows.Forms.TextBox txtPassword1;
      private System.Windows.Forms.TextBox txtConfirmPassword;
      private System.Windows.Forms.CheckBox chkLocalAccount;
      private System.Windows.Forms.ComboBox cmbMachineName;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.Label label3;
      private System.Windows.Forms.Label label4;
      private System.Windows.Forms.Button AdminUserBack;
      private System.Windows.Forms.Button AdminUserCancel;
      private System.Windows.Forms.Button AdminUserNext;
      private System.Windows.Forms.TextBox textBox1;
      private System.Windows.Forms.PictureBox AdminUserWWStrip;
      private System.Windows.Forms.Panel panel1;
      private System.Windows.Forms.Button AdminUserViewInstallGuide;

      /// <summary>
      /// Releases designer components; the controls are released by base.Dispose through the form's
      /// Controls collection.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Designer layout. Enter triggers Next through AcceptButton, and Escape triggers Cancel
      /// through CancelButton. The form starts TopMost with no control box, and the event hooks
      /// wired at the end connect the handlers above.
      /// </summary>
      [SecuritySafeCritical]
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdminUserForm));
         this.AdminUserWWStrip = new System.Windows.Forms.PictureBox();
         this.txtUserName = new System.Windows.Forms.TextBox();
         this.txtPassword1 = new System.Windows.Forms.TextBox();
         this.txtConfirmPassword = new System.Windows.Forms.TextBox();
         this.chkLocalAccount = new System.Windows.Forms.CheckBox();
         this.cmbMachineName = new System.Windows.Forms.ComboBox();
         this.label1 = new System.Windows.Forms.Label();
         this.label2 = new System.Windows.Forms.Label();
         this.label3 = new System.Windows.Forms.Label();
         this.label4 = new System.Windows.Forms.Label();
         this.AdminUserBack = new System.Windows.Forms.Button();
         this.AdminUserCancel = new System.Windows.Forms.Button();
         this.AdminUserNext = new System.Windows.Forms.Button();
         this.textBox1 = new System.Windows.Forms.TextBox();
         this.panel1 = new System.Windows.Forms.Panel();
         this.AdminUserViewInstallGuide = new System.Windows.Forms.Button();
         ((System.ComponentModel.ISupportInitialize)(this.AdminUserWWStrip)).BeginInit();
         this.SuspendLayout();
         // 
         // AdminUserWWStrip
         // 
         this.AdminUserWWStrip.ErrorImage = global::IxtaVan.Properties.Resources._518x58_Galleto_Strip;
         resources.ApplyResources(this.AdminUserWWStrip, "AdminUserWWStrip");
         this.AdminUserWWStrip.Name = "AdminUserWWStrip";
         this.AdminUserWWStrip.TabStop = false;
         // 
         // txtUserName
         // 
         resources.ApplyResources(this.txtUserName, "txtUserName");
         this.txtUserName.Name = "txtUserName";
         // 
         // txtPassword1
         // 
         resources.ApplyResources(this.txtPassword1, "txtPassword1");
         this.txtPassword1.Name = "txtPassword1";
         this.txtPassword1.UseSystemPasswordChar = true;
         // 
         // txtConfirmPassword
         // 
         resources.ApplyResources(this.txtConfirmPassword, "txtConfirmPassword");
         this.txtConfirmPassword.Name = "txtConfirmPassword";
         this.txtConfirmPassword.UseSystemPasswordChar = true;
         // 
         // chkLocalAccount
         // 
         resources.ApplyResources(this.chkLocalAccount, "chkLocalAccount");
         this.chkLocalAccount.Name = "chkLocalAccount";
         this.chkLocalAccount.UseVisualStyleBackColor = true;
         this.chkLocalAccount.CheckedChanged += new System.EventHandler(this.chkLocalAccount_CheckedChanged);
         // 
         // cmbMachineName
         // 
         resources.ApplyResources(this.cmbMachineName, "cmbMachineName");
         this.cmbMachineName.FormattingEnabled = true;
         this.cmbMachineName.Name = "cmbMachineName";
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         // 
         // label2
         // 
         resources.ApplyResources(this.label2, "label2");
         this.label2.Name = "label2";
         // 
         // label3
         // 
         resources.ApplyResources(this.label3, "label3");
         this.label3.Name = "label3";
         // 
         // label4
         // 
         resources.ApplyResources(this.label4, "label4");
         this.label4.Name = "label4";
         // 
         // AdminUserBack
         // 
         resources.ApplyResources(this.AdminUserBack, "AdminUserBack");
         this.AdminUserBack.Name = "AdminUserBack";
         this.AdminUserBack.UseVisualStyleBackColor = true;
         this.AdminUserBack.Click += new System.EventHandler(this.AdminUserBack_Click);
         // 
         // AdminUserCancel
         // 
         this.AdminUserCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         resources.ApplyResources(this.AdminUserCancel, "AdminUserCancel");
         this.AdminUserCancel.Name = "AdminUserCancel";
         this.AdminUserCancel.UseVisualStyleBackColor = true;
         this.AdminUserCancel.Click += new System.EventHandler(this.AdminUserCancel_Click);
         // 
         // AdminUserNext
         // 
         resources.ApplyResources(this.AdminUserNext, "AdminUserNext");
         this.AdminUserNext.Name = "AdminUserNext";
         this.AdminUserNext.UseVisualStyleBackColor = true;
         this.AdminUserNext.Click += new System.EventHandler(this.AdminUserNext_Click);
         // 
         // textBox1
         // 
         this.textBox1.BackColor = System.Drawing.SystemColors.Window;
         this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
         resources.ApplyResources(this.textBox1, "textBox1");
         this.textBox1.Name = "textBox1";
         this.textBox1.ReadOnly = true;
         this.textBox1.TabStop = false;
         // 
         // panel1
         // 
         this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
         resources.ApplyResources(this.panel1, "panel1");
         this.panel1.Name = "panel1";
         // 
         // AdminUserViewInstallGuide
         // 
         resources.ApplyResources(this.AdminUserViewInstallGuide, "AdminUserViewInstallGuide");
         this.AdminUserViewInstallGuide.Name = "AdminUserViewInstallGuide";
         this.AdminUserViewInstallGuide.UseVisualStyleBackColor = true;
         this.AdminUserViewInstallGuide.Click += new System.EventHandler(this.AdminUserViewInstallGuide_Click);
         // 
         // AdminUserForm
         // 
         this.AcceptButton = this.AdminUserNext;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.CancelButton = this.AdminUserCancel;
         this.ControlBox = false;
         this.Controls.Add(this.AdminUserViewInstallGuide);
         this.Controls.Add(this.panel1);
         this.Controls.Add(this.textBox1);
         this.Controls.Add(this.AdminUserWWStrip);
         this.Controls.Add(this.AdminUserNext);
         this.Controls.Add(this.AdminUserCancel);
         this.Controls.Add(this.AdminUserBack);
         this.Controls.Add(this.label4);
         this.Controls.Add(this.label3);
         this.Controls.Add(this.label2);
         this.Controls.Add(this.label1);
         this.Controls.Add(this.cmbMachineName);
         this.Controls.Add(this.chkLocalAccount);
         this.Controls.Add(this.txtConfirmPassword);
         this.Controls.Add(this.txtPassword1);
         this.Controls.Add(this.txtUserName);
         this.DoubleBuffered = true;
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
         this.KeyPreview = true;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "AdminUserForm";
         this.TopMost = true;
         this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AdminUserForm_FormClosing);
         this.Load += new System.EventHandler(this.AdminUserForm_Load);
         this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AdminUserForm_KeyDown);
         this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.AdminUserForm_MouseMove);
         ((System.ComponentModel.ISupportInitialize)(this.AdminUserWWStrip)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #endregion
	}
}
