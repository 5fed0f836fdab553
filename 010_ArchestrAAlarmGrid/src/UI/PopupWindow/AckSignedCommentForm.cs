/*
 * Shows a modal dialog that collects an acknowledgement comment and checks who the user is. The
 * user signs in either with user name, domain and password, or with a smart-card certificate and
 * PIN. The constructor picks the starting layout from whether smart card use is configured and
 * whether any reader is found, and the two mode buttons switch layouts by flipping m_bIsSmartCard.
 * When the form is shown in smart card mode it loads certificate names into the drop-down, and
 * WndProc keeps that list current from a registered window message sent on card insertion and
 * removal. OK validates the input and signs in through UserAuthenticatorClass; only on success
 * does it store the comment, user and domain and set DialogResult.OK, while a failure sets
 * m_bDialogOpen so FormClosing keeps the form open.
 */
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Logic.AlarmManager;
using ArchestrA.AlarmGrid.Properties;
using ArchestrA.AlarmGrid.UI.CommonControl;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.Security;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ArchestrA.AlarmGrid.UI.PopupWindow
{
    /// <summary>
    /// This class implements the UI for prompting the user to enter ACK signature
    /// Comment with authentication
    /// </summary>
    public class AckSignedCommentForm : Form
    {
        #region fields

        //Registering for smart card event 
        private const Int32 m_RegisterWindow = 1;

        //Releasing the Registered smart card event
        private const Int32 m_ReleaseWindow = 0;

        private Label lblComment;
        private Label lblUser;
        private Label lblDomain;
        private Label lblPassword;
        private TextBox txtbComment;
        private TextBox txtbUser;
        private TextBox txtbDomain;
        private TextBox txtbPassword;
        private Button btnOK;
        private Button btnCancel;
        private ComboBox combUserList;
        private Button btnUsePassword;
        private Button btnUseSmartCard;
        private GroupBox groupBox1;
        private Label label1;

        /// <summary>
        /// Current sign-in mode: seeded by the constructor and flipped by the Use Smart Card and
        /// Use Password buttons. IsSmartCardConfigured reads it, so that property reports the live
        /// mode, not only the initial setting.
        /// </summary>
        private bool m_bIsSmartCard = false;
        private string m_strComment = string.Empty;
        private string m_strUserName = string.Empty;
        private string m_strDomainName = string.Empty;
        private object[] m_CertificateArray = null;
        private object[] m_CredentialsArray = null;
        /// <summary>
        /// Mirror of the drop-down's selected index, updated on selection changes and whenever the
        /// code forces the first entry to be selected.
        /// </summary>
        private ushort m_comboIndex = 0;
        private bool m_bDialogOpen = false;
        /// <summary>
        /// Number of connected smart card readers as last reported by the wrapper. Zero sends the
        /// form down the user name and password path in the constructor and in every smart card
        /// mode test.
        /// </summary>
        private int m_nReadersCount = 0;
        /// <summary>
        /// Created only when smart card use is configured, so every use of it is guarded by a null
        /// check or by the smart card mode test.
        /// </summary>
        private SmartCardWrapper m_SmartCardWrapper = null;
        private string m_LoggedUserName = string.Empty;
        private bool m_IsUserLoggedIn = false;
        /// <summary>
        /// Created on first use by the UserAuthenticator property, so a dialog that is cancelled
        /// never builds an authenticator.
        /// </summary>
        private UserAuthenticatorClass m_userAuthClass = null;
        /// <summary>
        /// Holds AM_TRUSTED until the second constructor stores the caller's mode. With the
        /// parameterless constructor it stays at that value.
        /// </summary>
        private EAUTHMODE m_eACKAuthenticateMode = EAUTHMODE.AM_TRUSTED;
        private System.ComponentModel.IContainer components = null;
        // this is the unique message for smartcard insertion and removal from MSCSC
        private uint m_SmartCardRegMessageId = 0;

        #endregion

        #region Constructor
        /// <summary>
        /// Contructor
        /// </summary>
        public AckSignedCommentForm()
        {
            // Builds the controls only; the sign-in layout, title and authentication mode stay at
            // their designer and field defaults.
            InitializeComponent();
        }

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="bIsSmartCard"></param>
        /// <param name="bMultipleAlarmsSelect"></param>
        /// <param name="securityMode"></param>
        public AckSignedCommentForm(bool bIsSmartCard, bool bMultipleAlarmsSelect, ArchestrA.Security.EAUTHMODE securityMode)
        {
            InitializeComponent();
            // Layout is suspended while several controls change visibility, text and images, then
            // resumed once at the end of the constructor.
            this.SuspendLayout();
            m_bIsSmartCard = bIsSmartCard;
            string strErrorMsg = string.Empty;

            // Smart card setup runs only when the caller asked for it. Otherwise neither layout
            // method runs here and the designer layout is used as built.
            if (IsSmartCardConfigured)
            {
                try
                {

                    m_SmartCardWrapper = new SmartCardWrapper();
                    if (null != m_SmartCardWrapper)
                    {
                        // Registration comes before reader setup so the window handle is
                        // subscribed to card events even if reader initialisation later fails.
                        RegisterWindowMessage();

                        if (m_SmartCardWrapper.InitSmartCardReader(out strErrorMsg))
                        {
                            // The smart card layout is applied only when initialisation succeeds,
                            // the reader query succeeds and at least one reader answers.
                            if (m_SmartCardWrapper.CheckConnectedSmartCardReaders(out m_nReadersCount, out strErrorMsg))
                            {
                                if (m_nReadersCount > 0)
                                {
                                    LayoutForSmartCardConfigured();
                                }

                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Setup errors are logged and swallowed so the dialog still opens; the reader
                    // count check below then falls back to the password layout.
                    MessageUtil.LogErrorMessage("AckSignedCommentForm of ACK Signature Dialog. Error:" + ex.ToString());
                }
                // m_nReadersCount is still zero after any failure in the try block, as well as
                // when no reader is connected. In both cases the form falls back to the password
                // layout although smart card use was requested.
                if (m_nReadersCount == 0)
                {
                    LayoutForUsePasswordConfigured();
                } 
            }

            if (bMultipleAlarmsSelect)
            {
                // The caption comes from the string table, with a plural key when several alarms
                // are being acknowledged at once.
                this.Text = StringUtil.GetErrorMessage("ACK_ALARMS");
            }
            else
            {
                this.Text = StringUtil.GetErrorMessage("ACK_ALARM");
            }

            // Disable Domain name for EGALXAUTH_PURE_NT
            if (EAUTHMODE.AM_PURE_NT == securityMode)
            {
                txtbDomain.Enabled = false;
            }
            m_eACKAuthenticateMode = securityMode;
            this.ResumeLayout(false);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Read by LayoutForUsePasswordConfigured to decide whether the user and domain boxes are
        /// pre-filled with LoggedUserName and DomainName or cleared.
        /// </summary>
        public bool IsUserLogged
        {
            get
            {
                return m_IsUserLoggedIn;
            }
            set
            {
                m_IsUserLoggedIn = value;
            }
        }

        /// <summary>
        /// Lazily creates one authenticator per form and reuses it for every OK attempt.
        /// </summary>
        private UserAuthenticatorClass UserAuthenticator
        {
            get
            {
                if (null == m_userAuthClass)
                {
                    m_userAuthClass = new UserAuthenticatorClass();
                }
                return m_userAuthClass;
            }
        }

        private EAUTHMODE GalaxySecurityAuthenticateMode
        {
            get
            {
                return m_eACKAuthenticateMode;
            }
        }

        /// <summary>
        /// Property of Comment
        /// </summary>
        public string Comment
        {
            // Holds the value set by the caller until a successful OK copies the comment box text
            // into it.
            get { return m_strComment; }
            set
            {
                // Setting the comment from code also locks the comment box; UpdateComment is the
                // way to set text and leave it editable.
                m_strComment = value;
                txtbComment.Text = m_strComment;
                txtbComment.Enabled = false;
            }
        }

        /// <summary>
        /// Property of User Name
        /// </summary>
        public string UserName
        {
            // Before OK this holds the name the caller set, or the certificate picked in the
            // drop-down. After a successful password sign-in it holds the user part of the name
            // entered.
            get { return m_strUserName; }
            set
            {
                // Writing the field directly means a value set here is also the certificate name
                // handed to the smart card wrapper on OK, until a drop-down selection replaces it.
                m_strUserName = value;
                txtbUser.Text = m_strUserName;
            }
        }

        /// <summary>
        /// Plain stored value, used to pre-fill the password layout and to pick the matching
        /// certificate when the form is shown.
        /// </summary>
        public string LoggedUserName
        {
            get { return m_LoggedUserName; }
            set { m_LoggedUserName = value; }
        }

        /// <summary>
        /// Property of Domain Name
        /// </summary>
        public string DomainName
        {
            get { return m_strDomainName; }
            set
            {
                // The value must not be null: a null fails the case-insensitive compare and then
                // throws at ToUpper.
                m_strDomainName = value;
                StringComparer comparer = StringComparer.OrdinalIgnoreCase;

                // Normalises case: any casing of "archestra" becomes "ArchestrA", and every other
                // domain is upper-cased, so "corp" is shown as "CORP".
                if (comparer.Compare(m_strDomainName, "archestra") == 0)
                {
                    m_strDomainName = "ArchestrA";
                }
                else
                {
                    m_strDomainName = m_strDomainName.ToUpper();
                }
                txtbDomain.Text = m_strDomainName;

                // With smart card mode and at least one reader the domain box stays disabled. That
                // disabled state is part of the test that OK, validation and Shown use to choose
                // the smart card path.
                if (IsSmartCardConfigured && m_nReadersCount > 0)
                {
                    //Diabling the domain name since the User name login is extracted from the
                    //smart card itself which is
                    //stored in the form of and X509CERT where the domain name is
                    //stored in the SUBJECT parameter C= ArchestrA, along with the Version
                    //number of the X509CERT in the SUBJECT parameter V= 1.0.
                    txtbDomain.Enabled = false;
                }
                else
                {
                    //Diabling the domain name when the Galaxy Security is 
                    // EGALXAUTH_PURE_NT;
                    if (GalaxySecurityAuthenticateMode == EAUTHMODE.AM_PURE_NT)
                    {
                        txtbDomain.Enabled = false;
                    }
                    else
                    {
                        txtbDomain.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reflects the current mode, since the mode buttons overwrite m_bIsSmartCard, not just the
        /// value passed to the constructor.
        /// </summary>
        public bool IsSmartCardConfigured
        {
            get { return m_bIsSmartCard; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Layout the Form for the Smart Card Authentication.
        /// </summary>
        private void LayoutForSmartCardConfigured()
        {
            // Swaps the user name box for the certificate drop-down and relabels the password box
            // as the PIN. The Use Smart Card button is disabled so only Use Password can switch
            // back.
            txtbUser.Enabled = false;
            txtbUser.Visible = false;
            btnUseSmartCard.Image = global::ArchestrA.AlarmGrid.Properties.Resources.smartcard_disabled;
            btnUseSmartCard.Enabled = false;
            lblUser.Text = "Certificate";
            lblPassword.Text = "PIN";
            combUserList.Visible = true;
            combUserList.Enabled = true;
            btnUsePassword.Visible = true;
            btnUsePassword.Enabled = true;
            btnUsePassword.Image = global::ArchestrA.AlarmGrid.Properties.Resources.Generic_Person_Logon;
            // The domain is fixed and hidden, and its disabled state is what the smart card mode
            // tests elsewhere rely on.
            txtbDomain.Text = "ArchestrA";
            txtbDomain.Enabled = false;
            txtbDomain.Visible = false;
            lblDomain.Visible = false;
            // The secret box is cleared on every mode switch, so a PIN typed in one mode is not
            // sent as a password in the other.
            txtbPassword.Clear();
        }

        /// <summary>
        /// Layout the Form for the User Name/Password Authentication.
        /// </summary>
        private void LayoutForUsePasswordConfigured()
        {
            // Reverses the smart card layout: the certificate drop-down is hidden, the user and
            // domain boxes are shown and enabled, and only Use Smart Card stays clickable.
            combUserList.Enabled = false;
            combUserList.Visible = false;
            btnUsePassword.Image = global::ArchestrA.AlarmGrid.Properties.Resources.Generic_Person_Logon_Disabled;
            btnUsePassword.Enabled = false;
            lblPassword.Text = "Password";
            lblUser.Text = "Username";
            txtbUser.Visible = true;
            txtbUser.Enabled = true;
            btnUseSmartCard.Visible = true;
            btnUseSmartCard.Enabled = true;
            btnUseSmartCard.Image = global::ArchestrA.AlarmGrid.Properties.Resources.smartcard;
            txtbDomain.Visible = true;
            txtbDomain.Enabled = true;
            lblDomain.Visible = true;
            txtbPassword.Clear();
            // When called from the constructor IsUserLogged still holds its false default, so the
            // boxes are cleared. Pre-filling happens when the Use Password button runs this after
            // the caller has set the properties.
            if (IsUserLogged)
            {
                txtbDomain.Text = DomainName;
                txtbUser.Clear();
                // The text change fires txtbUser_TextChanged, which may disable the domain box
                // again if the logged name contains a backslash.
                txtbUser.Text = LoggedUserName;
            }
            else
            {
                txtbDomain.Clear();
                txtbUser.Clear();
            }
        }

        /// <summary>
        /// Event handler for Use Smart Card button.
        /// This function is to layout the form for the smart card authentication, after 
        /// clicking the Use Smart Card button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUseSmartCard_Click(object sender, EventArgs e)
        {
            this.SuspendLayout();
            
            // Flips the mode before the layout runs, so IsSmartCardConfigured reports smart card
            // mode to every later check.
            m_bIsSmartCard = true;
            LayoutForSmartCardConfigured();
            
            this.ResumeLayout(false);
            // Layout was suspended around the control changes; Invalidate forces a repaint once
            // they are all applied.
            this.Invalidate();
        }

        /// <summary>
        /// Event handler for Use Password button.
        /// This function is to layout the form for the User Name/Password login, after 
        /// clicking the Use Password button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUsePassword_Click(object sender, EventArgs e)
        {
            this.SuspendLayout();
            // Clears the mode flag so later OK and Cancel clicks skip smart card unregistration
            // and use the password path.
            m_bIsSmartCard = false;
            LayoutForUsePasswordConfigured();
            this.ResumeLayout(false);
            this.Invalidate();
        }

        /// <summary>
        /// Function to validate the data input by the user.
        /// </summary>
        /// <returns></returns>
        private bool ValidateControlsData()
        {
            // Only the user or certificate entry is checked; an empty password or PIN is passed on
            // to the sign-in call, which decides.
            bool retValue = true;

            // The same three-part smart card test is used in btnOK_Click and the Shown handler. A
            // disabled domain box alone is not enough, because pure NT mode also disables it.
            if (IsSmartCardConfigured && !txtbDomain.Enabled && m_nReadersCount > 0)
            {
                //Check for the User name/Certificate Input
                if (combUserList.Items.Count == 0)
                {
                    retValue = false;
                    MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("ACK_User_Empty"));
                    MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ACK_No_Smart_Card"));
                    combUserList.Focus();
                }
            }
            else
            {
                //Check for the User name/Certificate Input

                if (txtbUser.Enabled && txtbUser.Text == string.Empty)
                {
                    retValue = false;
                    MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("ACK_User_Empty"));
                    MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ACK_User_Empty"));
                    txtbUser.Focus();
                }
            }
            return retValue;
        }

        /// <summary>
        /// Event handler for OK button.
        /// This function validates the user input, if the the input is invalid, show an error
        /// Message Box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Starts at a non-success code; after validation passes it is reset and then
            // overwritten by the out parameter of whichever sign-in call runs.
            ArchestrA.Security.ELOGIN eErrorCode = ArchestrA.Security.ELOGIN.LOGIN_ERROR_LIMIT;
            string strSecurityError = null;
            string strAuthBrowseName = string.Empty;

            ArchestrA.Security.ISecurityToken securityToken = null;
            string strLoginUserName = string.Empty;
            bool bSmartCardCredentials = false;
            string strUserName = string.Empty;
            string strPassword = string.Empty;

            try
            {
                // Every local is reset here so a second OK click after a failed attempt starts
                // from clean values.
                if (ValidateControlsData())
                {
                    //Authenticating the User.
                    eErrorCode = new ELOGIN();
                    strSecurityError = null;
                    strAuthBrowseName = string.Empty;
                    securityToken = null;
                    strLoginUserName = string.Empty;
                    bSmartCardCredentials = false;
                    strUserName = string.Empty;
                    strPassword = string.Empty;

                    // Authenticate with Smart card.
                    if (IsSmartCardConfigured && !txtbDomain.Enabled && m_nReadersCount > 0)
                    {
                        if (m_SmartCardWrapper != null)
                        {
                            try
                            {
                                // Maps the selected certificate name to a sign-in user name; the
                                // password out value is not used afterwards. If the lookup returns
                                // false, securityToken stays null and the login failure message
                                // below is shown.
                                bSmartCardCredentials = m_SmartCardWrapper.GetCredentialOfUserCertificate(m_strUserName, out strUserName, out strPassword);

                                if (bSmartCardCredentials)
                                {
                                    // The text box, relabelled PIN in this layout, supplies the
                                    // secret; the certificate name and the mapped user name are
                                    // both passed in.
                                    securityToken = UserAuthenticator.SmartCardLogIn("", "", m_strUserName, strUserName, txtbPassword.Text, out eErrorCode, out strSecurityError, out strAuthBrowseName);
                                }
                            }
                            catch (Exception exp)
                            {
                                MessageUtil.LogWarningMessage("Get Credential Of UserCertificate Error:" + exp.ToString());
                                bSmartCardCredentials = false;
                            }
                        }
                    }
                    //Authenticate with user name and password.
                    else
                    {
                        strLoginUserName = txtbUser.Text;
                        if ((EAUTHMODE.AM_ACTIVE_DIRECTORY == GalaxySecurityAuthenticateMode) ||
                            (EAUTHMODE.AM_MIXED_MODE == GalaxySecurityAuthenticateMode))
                        {
                            // In Active Directory or mixed mode a bare name is qualified with the
                            // domain box. For example, domain "CORP" and user "operator1" give
                            // "CORP\operator1". A name that already holds a backslash, or an empty
                            // domain, is sent as typed.
                            if (!txtbUser.Text.Contains("\\"))
                            {
                                //If both Galaxy Security authentication modes are mixed mode or Active Directory.
                                //Append domain and user name.
                                if (txtbDomain.Text != string.Empty)
                                {
                                    strLoginUserName = txtbDomain.Text + "\\" + txtbUser.Text;
                                }
                            }
                        }

                        // In every other authentication mode the user box text is sent unchanged.
                        securityToken = UserAuthenticator.ChangeLogin("", "", strLoginUserName, txtbPassword.Text, null, null, out eErrorCode, out strSecurityError);
                    }

                    // A null token is the only failure signal tested; the error code and security
                    // message from the sign-in call are not shown to the user.
                    if (null == securityToken)
                    {
                        MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("ACK_Login_Fail"));
                        MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ACK_Login_Fail"));
                        // On failure only the password is cleared and focused, so the user and
                        // domain stay filled for a retry. The flag cancels the next close attempt.
                        txtbPassword.Text = string.Empty;
                        txtbPassword.Focus();
                        m_bDialogOpen = true;
                    }
                    else
                    {
                        m_strComment = txtbComment.Text;
                        if (IsSmartCardConfigured)
                        {
                            // In smart card layout the domain box is disabled, so m_strUserName
                            // keeps the certificate name from the drop-down; in the password
                            // layout it takes the typed name.
                            if (txtbDomain.Enabled)
                            {
                                m_strUserName = txtbUser.Text;
                            }

                            m_strDomainName = txtbDomain.Text;

                            //Unregistering for Smart Card Event
                            bSmartCardCredentials = false;
                            if (m_SmartCardWrapper != null)
                            {
                                // Releases this window's registration for card insertion and
                                // removal messages before the dialog closes. A failure is only
                                // logged and does not block the close.
                                bSmartCardCredentials = m_SmartCardWrapper.ChangeSmartCardEventHandelState(this.Handle, AckSignedCommentForm.m_ReleaseWindow);

                                if (!bSmartCardCredentials)
                                {
                                    MessageUtil.LogWarningMessage("Change Smart Card Event Handle for Unregistering Error");
                                }
                            }
                        }
                        else
                        {
                            // Splits a qualified name back into its parts, so "CORP\operator1"
                            // gives domain "CORP" and user "operator1". If the split does not give
                            // exactly two parts, both fields keep their previous values.
                            if (strLoginUserName != string.Empty && strLoginUserName.Contains("\\"))
                            {
                                string[] strNameArray = strLoginUserName.Split('\\');
                                if (strNameArray.Length == 2)
                                {
                                    m_strDomainName = strNameArray[0];
                                    m_strUserName = strNameArray[1];
                                }
                            }
                            else
                            {
                                m_strDomainName = txtbDomain.Text;
                                m_strUserName = txtbUser.Text;
                            }
                        }
                        m_bDialogOpen = false;
                        // Setting DialogResult on the modal form is what closes it on success,
                        // since the OK button's own DialogResult is None.
                        this.DialogResult = DialogResult.OK;
                    }
                }
                else
                {
                    // Validation already showed its message and focused the offending control;
                    // focus moves to the password box and the flag blocks the pending close.
                    txtbPassword.Focus();
                    m_bDialogOpen = true;
                }
            }
            catch (Exception exp)
            {
                MessageUtil.LogErrorMessage("btnOK_Click of ACK Signature Dialog. Error: " + exp.ToString());
                // An unexpected error is logged and the dialog ends as cancelled, so the caller
                // never receives OK without a successful sign-in.
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Event handler for Cancel button.
        /// This function is closing the dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Only a form in smart card mode unregisters its window handle. On an exception here
            // the handler returns before setting DialogResult itself.
            if (IsSmartCardConfigured)
            {
                try
                {
                    //Unregistering for Smart Card Event
                    bool bSmartCardCredentials = false;
                    if (m_SmartCardWrapper != null)
                    {
                        bSmartCardCredentials = m_SmartCardWrapper.ChangeSmartCardEventHandelState(this.Handle, AckSignedCommentForm.m_ReleaseWindow);

                        if (!bSmartCardCredentials)
                        {
                            MessageUtil.LogWarningMessage("Change Smart Card Event Handle for Unregistering Error");
                        }
                    }
                }
                catch (Exception exp)
                {
                    MessageUtil.LogErrorMessage("btnCancel_Click of ACK Signature Dialog. Error:" + exp.ToString());
                    return;
                }
            }
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Get SmartCard Certificates from the SmartCard wrapper and Display in the ComboBox.
        /// </summary>
        private void GetSmartCardDetails()
        {
            try
            {
                string strErrorMsg = string.Empty;
                int nReadersCount = 0;

                // Drops any earlier certificate array before asking the wrapper for a new one.
                if (null != m_CertificateArray)
                {
                    m_CertificateArray = null;
                }
                if (null != m_SmartCardWrapper)
                {

                    // The reader count is refreshed from this call and stored back, which changes
                    // the result of the smart card mode test used by OK and validation.
                    if (m_SmartCardWrapper.CheckConnectedSmartCardReaders(out nReadersCount, out strErrorMsg))
                    {
                        m_nReadersCount = nReadersCount;
                        if (nReadersCount > 0)
                        {
                            bool bReturnValue = m_SmartCardWrapper.GetAllCertificates(out m_CertificateArray, out strErrorMsg);
                            if (bReturnValue)
                            {
                                if (null != m_CertificateArray)
                                {
                                    //fill the combo box based on the retrieved certificate information.
                                    foreach (string strCertificateUser in m_CertificateArray)
                                    {
                                        combUserList.Items.Add(strCertificateUser);
                                    }

                                    // Sort the items in the combo
                                    if (combUserList.Items.Count > 1)
                                    {
                                        // ArrayList.Adapter wraps the drop-down's item collection
                                        // without copying, so Sort reorders the items in place.
                                        ArrayList items = ArrayList.Adapter(combUserList.Items);
                                        items.Sort();
                                    }
                                    if (combUserList.Items.Count > 0)
                                    {
                                        // Selecting the first entry raises SelectedIndexChanged,
                                        // which copies that certificate name into m_strUserName.
                                        combUserList.SelectedIndex = 0;
                                        m_comboIndex = 0;
                                    }
                                }
                                else
                                {
                                    // A successful call with a null array is logged using the
                                    // wrapper's error text and leaves the drop-down unchanged.
                                    MessageUtil.LogWarningMessage(strErrorMsg);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Only a failed reader query shows a dialog; a successful query with zero
                        // readers adds no items and reports nothing.
                        MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("ACK_No_Smart_Card_Readers"));
                        MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ACK_No_Smart_Card_Readers"));
                    }
                }
            }
            catch (Exception exp)
            {
                MessageUtil.LogErrorMessage("GetSmartCardDetails error: " + exp.ToString());
            }
        }

        /// <summary>
        /// Event handler for combUserList, the drop down list containing Certificates.
        /// This function sets the UserName property to the selected Certificate values.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void combUserList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Guards against events raised while the list is empty, for example after a clear on
            // reader removal.
            if (combUserList.Items.Count > 0)
            {
                m_strUserName = combUserList.SelectedItem.ToString();
                // A ushort cast is safe here because this branch only runs with items present, so
                // the selected index is not the -1 of an empty list.
                m_comboIndex = (ushort)combUserList.SelectedIndex;
            }
        }

        /// <summary>
        /// Decides whether a close request proceeds, using the one-shot flag set by btnOK_Click.
        /// </summary>
        private void AckSignedCommentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // btnOK_Click sets m_bDialogOpen after a failed validation or login to cancel a close
            // meanwhile, and it is cleared here so the next close request, such as Cancel or a later
            // successful OK, goes through.
            e.Cancel = m_bDialogOpen;
            m_bDialogOpen = false;
        }

        /// <summary>
        /// Certificates load only after the form is visible, and only in smart card mode with
        /// readers present.
        /// </summary>
        private void AckSignedCommentForm_Shown(object sender, EventArgs e)
        {
            if (IsSmartCardConfigured && !txtbDomain.Enabled && m_nReadersCount > 0)
            {
                GetSmartCardDetails();
                if (LoggedUserName != string.Empty && DomainName != string.Empty)
                {
                    // Select the specified Certificate.
                    if (combUserList.Items.Count > 0)
                    {
                        StringComparer comparer = StringComparer.OrdinalIgnoreCase;
                        int Index = -1;

                        // Index counts entries passed over, and a match adds one more before
                        // breaking. With a match at the third entry, Index goes from -1 to 0 to 1,
                        // and the match raises it to 2.
                        foreach (string strCertUser in combUserList.Items)
                        {
                            string[] strNameArray = strCertUser.Split('\\');

                            if (strNameArray.Length == 2)
                            {
                                // Both halves are compared ignoring case, so "corp\Operator1"
                                // matches domain "CORP" and user "operator1".
                                if (comparer.Compare(DomainName, strNameArray[0]) == 0)
                                {
                                    if (comparer.Compare(LoggedUserName, strNameArray[1]) == 0)
                                    {
                                        Index++;
                                        break;
                                    }
                                }
                            }
                            Index++;
                        }

                        if (-1 != Index)
                        {
                            // Changing the selection raises SelectedIndexChanged, which makes this
                            // certificate the one used on OK.
                            combUserList.SelectedIndex = Index;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// If the User Name contains a "\" then disable the Domain.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbUser_TextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke but only in password mode; in smart card layout the user box
            // is hidden.
            if (!IsSmartCardConfigured)
            {
                string strUserName = txtbUser.Text;
                if (strUserName.Contains("\\"))
                {
                    //If both Galaxy Security authentication mode and the ACK Validate signature's authentication mode are set to contain
                    //domain info; then contineu to enter user name and password
                    if ((EAUTHMODE.AM_ACTIVE_DIRECTORY == GalaxySecurityAuthenticateMode) ||
                        (EAUTHMODE.AM_MIXED_MODE == GalaxySecurityAuthenticateMode))
                    {
                        // In Active Directory or mixed mode the domain box is locked because the
                        // domain is already part of the typed name. btnOK_Click then sends the
                        // name without adding the domain.
                        txtbDomain.Enabled = false;
                    }
                    else
                    {
                        //Display error message indicating user has invalid setting.
                        MessageUtil.DisplayErrorDialog("Invalid character in configured authentication mode");
                        // In other modes a backslash is rejected with a dialog. Because this runs
                        // on each change, the dialog appears for each edit while the backslash
                        // remains.
                        txtbUser.Focus();
                    }
                }
                else
                {
                    // Enable Domain Name when Galaxy Security authentication mode is not "Pure Windows NT security" 
                    if (!(EAUTHMODE.AM_PURE_NT == GalaxySecurityAuthenticateMode))
                    {
                        txtbDomain.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Register a window message to receive the instance of
        /// the smartcard's insertion and removal
        /// </summary>
        private void RegisterWindowMessage()
        {
            // Registers a window message for card insertion and removal, then subscribes this
            // form's handle with the smart card wrapper.
            string strErrorMsg = string.Empty;

            try
            {
                // Win32 RegisterWindowMessage returns the same message number for the same string
                // across processes, and zero on failure. WndProc compares each incoming message
                // against this stored number.
                m_SmartCardRegMessageId = CommonControl.Win32.RegisterWindowMessage("Smartcard.Insert.Or.Remove");
                if (m_SmartCardRegMessageId == 0)
                {
                    MessageUtil.LogWarningMessage("Unable to Register Smart Card Window Message");
                }
                else
                {
                    try
                    {
                        IntPtr winHandle = System.IntPtr.Zero;
                        // Reading Handle creates the native window if it does not exist yet, so
                        // the handle can be registered while the constructor is still running.
                        winHandle = this.Handle;
                        bool bChangeSmartCardEventHandleStatus = false;
                        // Passing 1 subscribes this handle for card events; btnOK_Click and
                        // btnCancel_Click pass 0 to release it.
                        bChangeSmartCardEventHandleStatus = m_SmartCardWrapper.ChangeSmartCardEventHandelState(winHandle, AckSignedCommentForm.m_RegisterWindow);

                        if (!bChangeSmartCardEventHandleStatus)
                        {
                            MessageUtil.LogWarningMessage("Change Smart Card Event Handle State Error");
                        }

                    }
                    catch (Exception ex)
                    {
                        MessageUtil.LogWarningMessage(ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged as warnings and not rethrown, so a registration failure leaves
                // the form usable with password sign-in.
                MessageUtil.LogWarningMessage(ex.ToString());
            }
        }

        /// <summary>
        /// Override of WndProc as the
        /// We want to be notified when a smart card has been removed or plugged in
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // The registered message's LParam tells what happened, and WParam points to a string
            // naming the certificate, read with Marshal.PtrToStringAuto.
            if (m.Msg == m_SmartCardRegMessageId)
            {
                switch (m.LParam.ToInt32())
                {
                    case 0: // Smart Card getting removed
                        StringComparer comparer = StringComparer.OrdinalIgnoreCase;
                        string sSmartcard = Marshal.PtrToStringAuto(m.WParam);
                        // Removal drops the first entry whose name matches ignoring case. The
                        // break right after Remove ends the loop before the enumerator is used
                        // again on the changed list.
                        foreach (string sItem in combUserList.Items)
                        {
                            if (comparer.Compare(sSmartcard, sItem) == 0)
                            {
                                combUserList.Enabled = false;
                                combUserList.Items.Remove(sItem);
                                combUserList.Invalidate();
                                combUserList.Enabled = true;
                                break;
                            }
                        }
                        break;
                    case 1: // Smart card insertion
                        string sSmartCard = Marshal.PtrToStringAuto(m.WParam);

                        // The inserted card's name is appended, then the first entry is selected,
                        // which raises SelectedIndexChanged and updates m_strUserName.
                        combUserList.Items.Add(sSmartCard);

                        if (combUserList.Items.Count > 0)
                        {
                            combUserList.SelectedIndex = 0;
                            m_comboIndex = 0;
                        }
                        break;
                    // in the scenario that all readers are removed - we will get a 2 with WParam = 0
                    case 2: //  no more readers subscribe 
                        // When no readers remain, every certificate entry is removed. The empty
                        // list then fails validation on OK in smart card mode.
                        combUserList.Items.Clear();
                        break;

                }
            }
            // Every message, the registered one included, still reaches the base form so normal
            // window handling continues.
            base.WndProc(ref m);
        }
        #endregion


        /// <summary>
        /// Enable and user provided CMment to the comment string for ACK
        /// </summary>
        /// <param name="comment"></param>
        internal void UpdateComment(string comment)
        {
            // Unlike the Comment setter, this leaves the comment box editable. The text is read
            // back into Comment only on a successful OK.
            txtbComment.Text = comment;
            txtbComment.Enabled = true;
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds only designer-created non-control components; the controls
            // themselves are disposed by the base Form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls from the form's resources and wires every event handler used above:
        /// text change, OK and Cancel clicks, mode buttons, drop-down selection, Shown and
        /// FormClosing. Cancel is both the CancelButton and a DialogResult.Cancel button, while OK
        /// is the AcceptButton, so the Enter key also runs btnOK_Click.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AckSignedCommentForm));
            this.lblComment = new System.Windows.Forms.Label();
            this.lblUser = new System.Windows.Forms.Label();
            this.lblDomain = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtbComment = new System.Windows.Forms.TextBox();
            this.txtbUser = new System.Windows.Forms.TextBox();
            this.txtbDomain = new System.Windows.Forms.TextBox();
            this.txtbPassword = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.combUserList = new System.Windows.Forms.ComboBox();
            this.btnUsePassword = new System.Windows.Forms.Button();
            this.btnUseSmartCard = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblComment
            // 
            resources.ApplyResources(this.lblComment, "lblComment");
            this.lblComment.Name = "lblComment";
            // 
            // lblUser
            // 
            resources.ApplyResources(this.lblUser, "lblUser");
            this.lblUser.Name = "lblUser";
            // 
            // lblDomain
            // 
            resources.ApplyResources(this.lblDomain, "lblDomain");
            this.lblDomain.Name = "lblDomain";
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // txtbComment
            // 
            resources.ApplyResources(this.txtbComment, "txtbComment");
            this.txtbComment.Name = "txtbComment";
            // 
            // txtbUser
            // 
            resources.ApplyResources(this.txtbUser, "txtbUser");
            this.txtbUser.Name = "txtbUser";
            this.txtbUser.TextChanged += new System.EventHandler(this.txtbUser_TextChanged);
            // 
            // txtbDomain
            // 
            resources.ApplyResources(this.txtbDomain, "txtbDomain");
            this.txtbDomain.Name = "txtbDomain";
            // 
            // txtbPassword
            // 
            resources.ApplyResources(this.txtbPassword, "txtbPassword");
            this.txtbPassword.Name = "txtbPassword";
            // 
            // btnOK
            // 
            // OK closes the form through btnOK_Click alone (DialogResult.OK after a good sign-in): a button's own
            // DialogResult closes the form under Mono before its Click handler has checked the sign-in.
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // combUserList
            // 
            this.combUserList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combUserList.FormattingEnabled = true;
            resources.ApplyResources(this.combUserList, "combUserList");
            this.combUserList.Name = "combUserList";
            this.combUserList.SelectedIndexChanged += new System.EventHandler(this.combUserList_SelectedIndexChanged);
            // 
            // btnUsePassword
            // 
            this.btnUsePassword.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.btnUsePassword, "btnUsePassword");
            this.btnUsePassword.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnUsePassword.Image = global::ArchestrA.AlarmGrid.Properties.Resources.Generic_Person_Logon_Disabled;
            this.btnUsePassword.Name = "btnUsePassword";
            this.btnUsePassword.UseVisualStyleBackColor = false;
            this.btnUsePassword.Click += new System.EventHandler(this.btnUsePassword_Click);
            // 
            // btnUseSmartCard
            // 
            resources.ApplyResources(this.btnUseSmartCard, "btnUseSmartCard");
            this.btnUseSmartCard.Image = global::ArchestrA.AlarmGrid.Properties.Resources.smartcard_disabled;
            this.btnUseSmartCard.Name = "btnUseSmartCard";
            this.btnUseSmartCard.UseVisualStyleBackColor = true;
            this.btnUseSmartCard.Click += new System.EventHandler(this.btnUseSmartCard_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.btnUseSmartCard);
            this.groupBox1.Controls.Add(this.btnUsePassword);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // AckSignedCommentForm
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.combUserList);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtbPassword);
            this.Controls.Add(this.txtbDomain);
            this.Controls.Add(this.txtbUser);
            this.Controls.Add(this.txtbComment);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblDomain);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.lblComment);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AckSignedCommentForm";
            this.ShowIcon = false;
            this.TopMost = true;
            this.Shown += new System.EventHandler(this.AckSignedCommentForm_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AckSignedCommentForm_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
