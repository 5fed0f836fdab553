/*
 * Collects a reason and an hour count for shelving or unshelving alarms. In secured mode it also
 * signs the action by logging a user in, either with a user name and password or with a smart-card
 * certificate and PIN. The secured constructor chooses the smart-card or the password layout from
 * the number of connected readers. Shown then shrinks the dialog to fit the mode and fills the
 * certificate list. btnOK_Click validates the entries and authenticates the user, and only after
 * both succeed does it store Reason, Duration and the signer's names and set DialogResult.OK.
 * Smart-card insert and remove notices arrive as a registered window message, which WndProc turns
 * into changes to the certificate list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Globalization;

using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.AlarmGrid.UI.CommonControl;
using ArchestrA.Security;

namespace ArchestrA.AlarmGrid.UI.PopupWindow
{
  public class ShelveCommentForm : Form
  {
    #region Constants
    /// <summary>
    /// Flag values passed to ChangeSmartCardEventHandelState: 1 tells the wrapper to start
    /// notifying this window's handle, and 0 tells it to stop.
    /// </summary>
    private const int m_RegisterWindow = 1;
    private const int m_ReleaseWindow = 0;
    /// <summary>
    /// Kept as strings because cbDuration_TextChanged writes them straight back into the combo box
    /// text when the typed value falls out of range.
    /// </summary>
    private const string MAX_SHELVE_DURATION = "12"; // 12 hours
    private const string MIN_SHELVE_DURATION = "1";  // 1 hour
    #endregion

    #region Private Members

    /// <summary>
    /// Results read by the caller; btnOK_Click sets them only after every check and the login pass,
    /// and unsecured Cancel resets them to an empty reason and zero hours.
    /// </summary>
    private string m_Reason;
    private double m_Duration;

    private bool m_bIsSmartCard = false;
    private string m_strUserName = string.Empty;
    private string m_strDomainName = string.Empty;

    /// <summary>
    /// Setting the reason also puts it in the text box, which runs txtReason_TextChanged and so
    /// enables OK in shelve mode when the text is not blank.
    /// </summary>
    public string Reason
    {
      get
      {
        return m_Reason;
      }
      set
      {
        m_Reason = value;
        txtReason.Text = m_Reason;
      }
    }

    public double Duration
    {
      get
      {
        return m_Duration;
      }
    }

    /// <summary>
    /// Built from the stored values, not the controls, so it shows the entries only after OK has
    /// copied them. For example, 4 hours with reason Maint gives Duration=4.00; Reason="Maint"; in
    /// a culture that formats F with two decimals and a dot.
    /// </summary>
    public string  ShelveCommandString
    {
      get
      {
        return CommandString(Duration, Reason);
      }
    }

    /// <summary>The shelve command the alarm manager reads from the comment; a duration of 0 unshelves.</summary>
    internal static string CommandString(double duration, string reason)
    {
        return string.Format("Duration={0}; Reason=\"{1}\";",
                        duration.ToString("F"),
                        reason);
    }

    /// <summary>
    /// m_CertificateArray receives the certificate names from GetAllCertificates. m_bDialogOpen
    /// makes FormClosing cancel the next close once. m_nReadersCount is the reader count from the
    /// latest check; zero leads to the password layout.
    /// </summary>
    object[] m_CertificateArray = null;
    object[] m_CredentialsArray = null;
    ushort m_comboIndex = 0;
    bool m_bDialogOpen = false;
    int m_nReadersCount = 0;
    Logic.AlarmManager.SmartCardWrapper m_SmartCardWrapper = null;

    #endregion

    #region Construction

    /// <summary>
    /// Base setup shared by both constructors: unsecured, shelve mode, one hour and an empty
    /// reason. Setting cbDuration.Text here runs cbDuration_TextChanged while ShelveMode is still
    /// false, so that handler returns at once.
    /// </summary>
    public ShelveCommentForm()
    {
      InitializeComponent();

      cbDuration.MaxDropDownItems = 5;
      // Five presets, so MaxDropDownItems of 5 shows every choice without scrolling.
      cbDuration.Items.AddRange(new string[]{"1", "2", "4", "8", MAX_SHELVE_DURATION});
      
      m_Reason = "";
      m_Duration = 1;
      cbDuration.Text = "1";
      ShelveMode = true;
      SecuredMode = false;

    }

    /// <summary>
    /// Read by Shown, txtReason_TextChanged, cbDuration_TextChanged and btnOK_Click. When false,
    /// Shown forces the duration to 0 and hides its row, and OK accepts an empty reason.
    /// </summary>
    public bool ShelveMode
    {
      get;
      set;

    }

    /// <summary>
    /// True only through the security constructor. It switches btnOK_Click, btnCancel_Click, Shown
    /// and WndProc onto their login and smart-card paths.
    /// </summary>
    public bool SecuredMode
    {
      get;
      set;

    }

      /// <summary>
      /// Together with LoggedUserName and DomainName, this lets the password layout prefill the
      /// logged-on user and lets Shown preselect that user's certificate.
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
    /// Constructor will be called for with Security information.
    /// </summary>
    public ShelveCommentForm(bool bIsSmartCard, bool bMultipleAlarmsSelect, EAUTHMODE securityMode)
      : this()
    {
      // When smart card is configured, a wrapper is created and the window is registered for card
      // notices; reading Handle inside RegisterWindowMessage creates the window handle early for
      // this. If the reader cannot be set up, no reader is found, or anything throws,
      // m_nReadersCount stays 0 and the password layout is used instead.
      SecuredMode = true;

      this.SuspendLayout();

      m_bIsSmartCard = bIsSmartCard;

      string strErrorMessage = string.Empty;
      if (IsSmartCardConfigured)
      {
        try
        {
          m_SmartCardWrapper = new Logic.AlarmManager.SmartCardWrapper();
          if (null != m_SmartCardWrapper)
          {
            RegisterWindowMessage();

            if (m_SmartCardWrapper.InitSmartCardReader(out strErrorMessage))
            {
              if (m_SmartCardWrapper.CheckConnectedSmartCardReaders(out m_nReadersCount, out strErrorMessage))
              {
                if (0 < m_nReadersCount)
                {
                  LayoutForSmartCardConfigured();
                }
              }
            }
          }
        }
        catch (Exception ex)
        {
          MessageUtil.LogErrorMessage("ShelveCommentForm of Shelving Signature Dialog. Error:" + ex.ToString());
        }
        
        if (0 == m_nReadersCount)
        {
          LayoutForUsePasswordConfigured();
        }
      }

      // The title set here holds only until Shown, which replaces it with the shelve or unshelve
      // title.
      if (bMultipleAlarmsSelect)
      {
        this.Text = StringUtil.GetErrorMessage("SHELVE_ALARMS");
      }
      else
      {
        this.Text = StringUtil.GetErrorMessage("SHELVE_ALARM");
      }

        // Runs after the layout calls, because LayoutForUsePasswordConfigured enables the domain
        // box and would otherwise undo this for trusted mode.
        if (securityMode == EAUTHMODE.AUTHENTICATE_TRUST)
        {        
          this.txtbDomain.Enabled = false;
      }
 
    // Stored last, so the layout calls above still see the default OS mode; neither layout reads
    // it.
    m_eACKAuthenticateMode = securityMode;

      this.ResumeLayout(false);

    }
    #endregion


    #region Private Method

    private void txtReason_KeyDown(object sender, KeyEventArgs e)
    {

    }
    /// <summary>
    /// Blocks new characters once the text reaches 131, measured by GetDoubleByteLength, while
    /// still allowing backspace (character 8). The check runs before the character is added, so
    /// TextChanged trims whatever gets past it.
    /// </summary>
    private void txtReason_KeyPress(object sender, KeyPressEventArgs e)
    {
      if (e.KeyChar == 8)
      {//allow for backspace
        return;
      }
      int len = StringUtil.GetDoubleByteLength(txtReason.Text);
      if (len >= 131)
      {
        e.Handled = true;
      }
    }
    /// <summary>
    /// Also catches text that arrives without a key press, such as a paste or the Reason setter.
    /// Setting Text to the trimmed value raises this handler again, and that second pass is already
    /// within the limit.
    /// </summary>
    private void txtReason_TextChanged(object sender, EventArgs e)
    {
      if (StringUtil.GetDoubleByteLength(txtReason.Text) > 131)
      {
        txtReason.Text = StringUtil.GetDoubleByteStringLeft(txtReason.Text, 
                                              131);
      }
      if (ShelveMode)
      {
        if (string.IsNullOrWhiteSpace(txtReason.Text))
        {
          btnOK.Enabled = false;
        }
        else
        {
          btnOK.Enabled = true;
        }
      }
    }

    /// <summary>
    /// NumberStyles.None accepts digits only, with no sign, spaces or decimal point. So "1.5", "-3"
    /// and an empty box all become "1", "0" becomes "1", "20" becomes "12", and "8" is kept. Each
    /// correction raises this handler again, and the rewritten value then passes, so the recursion
    /// stops after one step.
    /// </summary>
    private void cbDuration_TextChanged(object sender, EventArgs e)
    {
      if (ShelveMode == false)
        return;

      int iVal;
      if (int.TryParse(cbDuration.Text,
        NumberStyles.None,
        null,
        out iVal) == false)
      {
        cbDuration.Text = MIN_SHELVE_DURATION;
        return;
      }

      if (iVal > Convert.ToDouble(MAX_SHELVE_DURATION))
      {
        cbDuration.Text = MAX_SHELVE_DURATION;
        return;
      }
      if (iVal < 1)
      {
        cbDuration.Text = MIN_SHELVE_DURATION;
        return;
      }

    }

    #region SmartCard
    private ArchestrA.Security.UserAuthenticatorClass m_userAuthClass = null;
    /// <summary>
    /// Created on first use and reused for both the smart-card and the password login.
    /// </summary>
    private ArchestrA.Security.UserAuthenticatorClass UserAuthenticator
    {
      get
      {
        if (null == m_userAuthClass)
        {
          m_userAuthClass = new ArchestrA.Security.UserAuthenticatorClass();
        }
        return m_userAuthClass;
      }
    }

    private EAUTHMODE m_eACKAuthenticateMode = EAUTHMODE.AUTHENTICATE_OS;
    private EAUTHMODE GalaxySecurityAuthenticateMode
    {
      get
      {
        return m_eACKAuthenticateMode;
      }
    }
    /// <summary>
    /// In smart-card mode m_strUserName holds the certificate chosen in combUserList and passed to
    /// GetCredentialOfUserCertificate. After a successful OK it holds the signer's user name.
    /// </summary>
    public string UserName
    {
      get
      {
        return m_strUserName;
      }
      set
      {
        m_strUserName = value;
        txtbUser.Text = m_strUserName;
      }

    }
    public string LoggedUserName
    {
        get { 
            return m_LoggedUserName; 
        }
        set { 
            m_LoggedUserName = value; 
        }
    }

    /// <summary>
    /// Normalises the value before showing it: any casing of archestra becomes "ArchestrA", and
    /// anything else is upper-cased, so "corp" becomes "CORP". The domain box is enabled only when
    /// neither a smart card with readers nor trusted mode applies.
    /// </summary>
    public string DomainName
    {
      get
      {
        return m_strDomainName;
      }
      set
      {
        m_strDomainName = value;
        StringComparer xComparer = StringComparer.OrdinalIgnoreCase;
        if (0 == xComparer.Compare(m_strDomainName, "archestra"))
        {
          m_strDomainName = "ArchestrA";
        }
        else
        {
          m_strDomainName = m_strDomainName.ToUpper();
        }
        txtbDomain.Text = m_strDomainName;
        if ((IsSmartCardConfigured) && (0 < m_nReadersCount))
        {
          txtbDomain.Enabled = false;
        }
        else
        {
          if (EAUTHMODE.AUTHENTICATE_TRUST == GalaxySecurityAuthenticateMode)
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

    bool m_IsUserLoggedIn = false;
    string m_LoggedUserName = string.Empty;


    /// <summary>
    /// Starts as the constructor argument, and the two switch buttons then flip it. It does not by
    /// itself mean that readers are connected; the smart-card paths also test m_nReadersCount and a
    /// disabled domain box.
    /// </summary>
    public bool IsSmartCardConfigured
    {
      get
      {
        return m_bIsSmartCard;
      }
    }

    /// <summary>
    /// The domain box is disabled here on purpose: the other methods treat "smart card configured,
    /// domain disabled, readers present" as the test for the certificate-and-PIN path. The password
    /// box is cleared so a password is not reused as a PIN.
    /// </summary>
    private void LayoutForSmartCardConfigured()
    {   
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

      txtbDomain.Text = "ArchestrA";
      txtbDomain.Enabled = false;
      txtbDomain.Visible = false;
      lblDomain.Visible = false;
      txtbPassword.Clear();
    }

    /// <summary>
    /// The prefill below only takes effect when this runs after the caller has set IsUserLogged,
    /// LoggedUserName and DomainName, as from btnUsePassword_Click. During the constructor these
    /// still hold their defaults, so the boxes are cleared.
    /// </summary>
    private void LayoutForUsePasswordConfigured()
    {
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
      if (IsUserLogged)
      {
        txtbDomain.Text = DomainName;
        txtbUser.Clear();
        txtbUser.Text = LoggedUserName;
      }
      else
      {
        txtbDomain.Clear();
        txtbUser.Clear();
      }
    }

    /// <summary>
    /// Layout is suspended so the many control changes apply in one pass, then Invalidate repaints
    /// the form.
    /// </summary>
    private void btnUseSmartCard_Click(object sender, EventArgs e)
    {
      this.SuspendLayout();

      m_bIsSmartCard = true;
      LayoutForSmartCardConfigured();

      this.ResumeLayout(false);
      this.Invalidate();
    }

    private void btnUsePassword_Click(object sender, EventArgs e)
    {
      this.SuspendLayout();

      m_bIsSmartCard = false;
      LayoutForUsePasswordConfigured();

      this.ResumeLayout(false);
      this.Invalidate();
    }

    /// <summary>
    /// Checks only that a signer was given: a certificate list with at least one entry on the
    /// smart-card path, or a non-empty enabled user box otherwise. Password and PIN are left for
    /// the login call to reject.
    /// </summary>
    private bool ValidateControlsData()
    {
      bool bRval = true;

      if (IsSmartCardConfigured && !(txtbDomain.Enabled) && (0 < m_nReadersCount))
      {
        if (0 == combUserList.Items.Count)
        {
          bRval = false;
          MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("ACK_User_Empty"));
          MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ACK_No_Smart_Card"));

          combUserList.Focus();
        }

      }
      else
      {
        if ((true == txtbUser.Enabled) && 
            (string.Empty == txtbUser.Text))
        {
          bRval = false;
          MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("ACK_User_Empty"));
          MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ACK_User_Empty"));

          txtbUser.Focus();
        }
      }

      return bRval;
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      try
      {
        // Covers OK reached through the Enter key (AcceptButton) too, since Shown and TextChanged
        // only disable the button.
        if ((ShelveMode) && string.IsNullOrWhiteSpace(txtReason.Text))
        {
          MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("SHELVE_REASON_EMPTY"));
          MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("SHELVE_REASON_EMPTY"));
          txtReason.Focus();
          // This flag makes FormClosing cancel a close meanwhile.
          m_bDialogOpen = true;
          return;
        }

        // Unsecured: the duration text is already an integer string, because
        // cbDuration_TextChanged keeps it within 1 to 12 in shelve mode and Shown sets "0" in
        // unshelve mode.
        if(!SecuredMode)
        {
          m_Reason = txtReason.Text;
          m_Duration = System.Convert.ToDouble(cbDuration.Text);

          m_bDialogOpen = false;

          DialogResult = System.Windows.Forms.DialogResult.OK;

        }
        else
        {

          if (true == ValidateControlsData())
          {
            ELOGIN eLoginResult = new ELOGIN();
            string strErrorMessage = null;
            string strComment = string.Empty;
            ISecurityToken aISecurityTokenCredentials = null;
            string strDomainUserName = string.Empty;
            bool bOk = false;
            string strToCompareUserName = string.Empty;
            string strToCompareDomainUserName = string.Empty;

            // The certificate name is first resolved to a domain and user through the wrapper;
            // only if that succeeds is the PIN from the password box checked by SmartCardLogIn. A
            // failure here leaves the token null, which is handled below as a failed login.
            if (IsSmartCardConfigured && !(txtbDomain.Enabled) && (0 < m_nReadersCount))
            {
              if (null != m_SmartCardWrapper)
              {
                try
                {
                  bOk = m_SmartCardWrapper.GetCredentialOfUserCertificate(m_strUserName, out strToCompareDomainUserName, out strToCompareUserName);
                  if (true == bOk)
                  {
                    aISecurityTokenCredentials = UserAuthenticator.SmartCardLogIn("",
                                                                                  "",
                                                                                  m_strUserName,
                                                                                  strToCompareDomainUserName,
                                                                                  txtbPassword.Text,
                                                                                  out eLoginResult,
                                                                                  out strErrorMessage,
                                                                                  out strComment);
                  }
                }
                catch (Exception ex)
                {
                  MessageUtil.LogWarningMessage("Get Credential Of UserCertificate Error:" + ex.ToString());
                  bOk = false;
                }
              }
            }
            else
            {
              strDomainUserName = txtbUser.Text;
              if ((EAUTHMODE.AUTHENTICATE_SECURITYGROUP == GalaxySecurityAuthenticateMode) ||
                (EAUTHMODE.AUTHENTICATE_SECURITYGROUPANDWINDOWS == GalaxySecurityAuthenticateMode))
              {
                if ((false == txtbUser.Text.Contains("\\")) && 
                    (string.Empty != txtbDomain.Text))
                {
                  strDomainUserName = txtbDomain.Text + "\\" + txtbUser.Text;
                }
              }

              aISecurityTokenCredentials = UserAuthenticator.ChangeLogin("",
                                                                         "",
                                                                         strDomainUserName,
                                                                         txtbPassword.Text,
                                                                         null,
                                                                         null,
                                                                         out eLoginResult,
                                                                         out strErrorMessage);
            }
            // A null token is the only failure signal checked here. The password is cleared and
            // the dialog stays open so the user can try again.
            if (null == aISecurityTokenCredentials)
            {
              MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("ACK_Login_Fail"));
              MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ACK_Login_Fail"));

              txtbPassword.Text = string.Empty;

              txtbPassword.Focus();
              m_bDialogOpen = true;
            }
            else
            {
              m_Reason = txtReason.Text;
              m_Duration = System.Convert.ToDouble(cbDuration.Text);

              //Return the user name and the domain name of the signing user.
              if (IsSmartCardConfigured)
              {
                // On the certificate path the domain box is disabled, so the selected certificate
                // name stays in m_strUserName. A smart-card setup with no readers signs by
                // password, and that path takes the name straight from the box.
                if (txtbDomain.Enabled)
                {
                  m_strUserName = txtbUser.Text;
                }

                m_strDomainName = txtbDomain.Text;

                bOk = false;
                if (null != m_SmartCardWrapper)
                {
                  // The form is about to close, so the wrapper stops sending card notices to this
                  // handle.
                  bOk = m_SmartCardWrapper.ChangeSmartCardEventHandelState(this.Handle, m_ReleaseWindow);
                  if (false == bOk)
                  {
                    MessageUtil.LogWarningMessage("Change Smart Card Event Handle for Unregistering Error");
                  }
                }
              }
              else
              {
                // Splits the combined name used for login back into its parts: CORP\jdoe gives
                // domain CORP and user jdoe. A name with two or more backslashes splits into more
                // than two parts and leaves both fields unchanged.
                if (string.Empty != strDomainUserName && strDomainUserName.Contains("\\"))
                {
                  string[] values = strDomainUserName.Split(new char[] { '\\' });
                  if (2 == values.Length)
                  {
                    m_strDomainName = values[0];
                    m_strUserName = values[1];
                  }
                }
                else
                {
                  m_strDomainName = txtbDomain.Text;
                  m_strUserName = txtbUser.Text;
                }
              }


              m_bDialogOpen = false;

              DialogResult = System.Windows.Forms.DialogResult.OK;
            }
          }
          else
          {
            txtbPassword.Focus();
            m_bDialogOpen = true;
          }
        }
      }
      catch (Exception ex)
      {
        MessageUtil.LogErrorMessage("btnOK_Click of Shelving Signature Dialog. Error: " + ex.ToString());
        DialogResult = System.Windows.Forms.DialogResult.Cancel;
      }
    }

    /// <summary>
    /// In secured mode the stored reason and duration are left as they were. On the smart-card path
    /// the handle is released before closing; if that throws, the handler returns before setting
    /// DialogResult.
    /// </summary>
    private void btnCancel_Click(object sender, EventArgs e)
    {
      if (!SecuredMode)
      {
        m_Reason = "";
        m_Duration = 0.0;
        DialogResult = System.Windows.Forms.DialogResult.Cancel;

      }
      else
      {
        if (IsSmartCardConfigured)
        {
          try
          {
            bool bOk = false;
            if (null != m_SmartCardWrapper)
            {
              bOk = m_SmartCardWrapper.ChangeSmartCardEventHandelState(this.Handle, m_ReleaseWindow);
              if (false == bOk)
              {
                MessageUtil.LogWarningMessage("Change Smart Card Event Handle for Unregistering Error");
              }
            }
          }
          catch (Exception ex)
          {
            MessageUtil.LogErrorMessage("btnCancel_Click of ACK Signature Dialog. Error:" + ex.ToString());
            return;
          }
        }
        DialogResult = System.Windows.Forms.DialogResult.Cancel;
      }
    }

    /// <summary>
    /// Refreshes the reader count, adds every certificate name to the list and selects the first
    /// one. Selecting it raises SelectedIndexChanged, which copies the name into m_strUserName.
    /// Failures are logged, and a failed reader check is also shown to the user.
    /// </summary>
    private void GetSmartCardDetails()
    {
      try
      {
        string strErrorMessage = string.Empty;
        int nNoOfConnectedReaders = 0;

        if (null != m_CertificateArray)
        {
          m_CertificateArray = null;
        }

        if (null != m_SmartCardWrapper)
        {
          if (m_SmartCardWrapper.CheckConnectedSmartCardReaders(out nNoOfConnectedReaders, out strErrorMessage))
          {
            m_nReadersCount = nNoOfConnectedReaders;
            if (0 < nNoOfConnectedReaders)
            {
              bool bOk = m_SmartCardWrapper.GetAllCertificates(out m_CertificateArray, out strErrorMessage);
              if (true == bOk)
              {
                if (null != m_CertificateArray)
                {
                  foreach (string strUser in m_CertificateArray)
                  {
                    combUserList.Items.Add(strUser);
                  }
                  if (1 < combUserList.Items.Count)
                  {
                    // ArrayList.Adapter wraps the combo's item collection through IList, so Sort
                    // reorders the list in place.
                    ArrayList myAL = ArrayList.Adapter(combUserList.Items);
                    myAL.Sort();
                  }
                  if (0 < combUserList.Items.Count)
                  {
                    combUserList.SelectedIndex = 0;
                    m_comboIndex = 0;
                  }
                }
                else
                {
                  MessageUtil.LogWarningMessage(strErrorMessage);
                }
              }
            }
          }
          else
          {
            MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("ACK_No_Smart_Card_Readers"));
            MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ACK_No_Smart_Card_Readers"));
          }
        }
      }
      catch (Exception ex)
      {
        MessageUtil.LogErrorMessage("GetSmartCardDetails error: " + ex.ToString());
      }
    }

    /// <summary>
    /// Keeps m_strUserName in step with the chosen certificate; btnOK_Click resolves that
    /// certificate and logs the user in with it.
    /// </summary>
    private void combUserList_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (0 < combUserList.Items.Count)
      {
        m_strUserName = combUserList.SelectedItem.ToString();
        m_comboIndex = (ushort)combUserList.SelectedIndex;
      }
    }


    /// <summary>
    /// One-shot: the first close after a failed OK is cancelled, and the flag is cleared at once so
    /// the next close goes through.
    /// </summary>
    private void ShelveCommentForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      e.Cancel = m_bDialogOpen;
      m_bDialogOpen = false;
    }

    private void ShelveCommentForm_Shown(object sender, EventArgs e)
    {
      int offset = 0;

      // Offset is the amount of vertical space that will be taken off
      // the dialog, changes the size, positions, and visibility to 
      // support the Unshelving Comment dialog.
      if (!ShelveMode)
      {
        // Unshelve mode removes the 40-pixel duration row, and the duration becomes 0 so the
        // command string unshelves.
        offset = -40;

        m_Duration = 0;
        cbDuration.Text = "0";
        cbDuration.Visible = false;
        lblHours.Visible = false;
        lblDuration.Visible = false;

        this.Text = FENTEVEX.ShelveCommentForm_UnShelveTitle;
      }
      else
      {
        cbDuration.Visible = true;
        lblHours.Visible = true;
        lblDuration.Visible = true;

        btnOK.Enabled = false;

        this.Text = FENTEVEX.ShelveCommentForm_ShelveTitle;
      }

      //No Security: adjust the window down to fit just the comment controls
      //Security: move all controls by the offset
      if (!SecuredMode)
      {
        // Unsecured mode keeps only the reason and buttons: the form height is 151 (111 when
        // unshelving), and the buttons sit at y 92 (52 when unshelving).
        this.Height = 151 + offset;
        
        btnOK.Location = new Point(btnOK.Location.X,
                                   92 + offset);
        btnCancel.Location = new Point(btnCancel.Location.X,
                                       92 + offset);
        txtReason.Location = new Point(txtReason.Location.X,
                                       txtReason.Location.Y + offset);
        lblReason.Location = new Point(lblReason.Location.X,
                                       lblReason.Location.Y + offset);

        btnUsePassword.Visible = false;
        btnUseSmartCard.Visible = false;
        txtbDomain.Visible = false;
        txtbPassword.Visible = false;
        txtbUser.Visible = false;
        groupBox1.Visible = false;
        lblDomain.Visible = false;
        lblPassword.Visible = false;
        lblUser.Visible = false;
      }
      else
      {
        // Secured mode keeps the sign-in controls, so every control moves up by the same offset,
        // which is 0 when shelving.
        this.Height += offset;
        btnOK.Location = new Point(btnOK.Location.X,
                                   btnOK.Location.Y + offset);
        btnCancel.Location = new Point(btnCancel.Location.X,
                                       btnCancel.Location.Y + offset);
        txtReason.Location = new Point(txtReason.Location.X,
                                       txtReason.Location.Y + offset);
        lblReason.Location = new Point(lblReason.Location.X,
                                       lblReason.Location.Y + offset);
        
        txtbDomain.Location = new Point(txtbDomain.Location.X,
                                txtbDomain.Location.Y + offset);

        txtbPassword.Location = new Point(txtbPassword.Location.X,
                                txtbPassword.Location.Y + offset);

        txtbUser.Location = new Point(txtbUser.Location.X,
                                      txtbUser.Location.Y + offset);

        groupBox1.Location = new Point(groupBox1.Location.X,
                                       groupBox1.Location.Y + offset);

        lblDomain.Location = new Point(lblDomain.Location.X,
                                       lblDomain.Location.Y + offset);

        lblPassword.Location = new Point(lblPassword.Location.X,
                                       lblPassword.Location.Y + offset);

        lblUser.Location = new Point(lblUser.Location.X,
                                       lblUser.Location.Y + offset);

        if (IsSmartCardConfigured && 
           !(txtbDomain.Enabled) && 
           0 < m_nReadersCount)			   
        {
          GetSmartCardDetails();
          if (LoggedUserName != string.Empty && DomainName != string.Empty)
          {
            if (0 < combUserList.Items.Count)
            {
              StringComparer xComparer = StringComparer.OrdinalIgnoreCase;
              int xIndex = -1;
              foreach (string strUser in combUserList.Items)
              {
                string[] values = strUser.Split(new char[] { '\\' });
                if (2 == values.Length)
                {
                  if (0 == xComparer.Compare(DomainName, values[0]))
                  {
                    if (0 == xComparer.Compare(LoggedUserName, values[1]))
                    {
                      xIndex++;
                      break;
                    }
                  }
                }
                xIndex++;
              }
              if (-1 != xIndex)
              {
                combUserList.SelectedIndex = xIndex;
              }
            }
          }
        }
      }

    }
    #endregion

    #region Change WindowsDefault to OS according to Galaxy security change

    /// <summary>
    /// textBox control changes when Username contains the \. Domain set to disabled.
    /// </summary>
    private void txtbUser_TextChanged(object sender, EventArgs e)
    {
      if (!IsSmartCardConfigured)
      {
        string strUser = txtbUser.Text;
        if (strUser.Contains("\\"))
        {
          if ((EAUTHMODE.AUTHENTICATE_SECURITYGROUP == GalaxySecurityAuthenticateMode) ||
              (EAUTHMODE.AUTHENTICATE_SECURITYGROUPANDWINDOWS == GalaxySecurityAuthenticateMode))
          {
            txtbDomain.Enabled = false;
          }
          else
          {
            MessageUtil.DisplayErrorDialog("Invalid character in configured authentication mode");
            txtbUser.Focus();
          }
        }
        else
        {
          // Without a backslash the domain box is enabled again, except in trusted mode, where it
          // stays disabled.
          if (EAUTHMODE.AUTHENTICATE_TRUST != GalaxySecurityAuthenticateMode)
          {
            txtbDomain.Enabled = true;
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// The Win32 RegisterWindowMessage call returns the same nonzero id for the same string in
    /// every process, and 0 on failure. WndProc compares incoming messages against this id.
    /// </summary>
    private uint m_SmartCardRegMessageId = 0;
    /// <summary>
    /// RegisterWindowMessage
    /// </summary>
    private void RegisterWindowMessage()
    {
      string strErrorMessage = string.Empty;
      try
      {
       // Register the window message with the Message Id
       m_SmartCardRegMessageId = Win32.RegisterWindowMessage("Smartcard.Insert.Or.Remove");
       if (0 == m_SmartCardRegMessageId)
       {
         MessageUtil.LogWarningMessage("Unable to Register Smart Card Window Message");
       }
       else
       {
         try
         {
           IntPtr hWnd = IntPtr.Zero;
           hWnd = this.Handle;
           bool bOk = false;
           bOk = m_SmartCardWrapper.ChangeSmartCardEventHandelState(hWnd, m_RegisterWindow);
           if (false == bOk)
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
        MessageUtil.LogWarningMessage(ex.ToString());
      }
    }
    
    /// <summary>
    /// Messages other than the registered id, and every message in unsecured mode, go straight to
    /// the base handler. Card messages are also passed on after the list is updated.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      if (!SecuredMode)
      {
        base.WndProc(ref m);
        return;
      }
      else
      {
        if (m.Msg == m_SmartCardRegMessageId)
        {
          // LParam carries the event code and WParam points at the certificate name. 0 removes
          // that name from the list, ignoring case; 1 adds it and selects the first entry; 2
          // empties the list.
          switch ((int)m.LParam)
          {
            case 0:
              StringComparer comparer = StringComparer.OrdinalIgnoreCase;

              string strSmartCardData = Marshal.PtrToStringAuto(m.WParam);//SmartCard Certificate
              foreach (string strUser in combUserList.Items)
              {
                if (0 == comparer.Compare(strSmartCardData, strUser))
                {
                  combUserList.Enabled = false;

                  //Update the combo box list as the Smart Card is removed
                  combUserList.Items.Remove(strUser);
                  combUserList.Invalidate();

                  combUserList.Enabled = true;
                  // The loop stops right after the removal, because continuing to enumerate a
                  // collection that was just changed would throw.
                  break;

                }
              }              
              break;
            case 1:
              strSmartCardData = Marshal.PtrToStringAuto(m.WParam); //SmartCard Certificate
              combUserList.Items.Add(strSmartCardData);
              
              if (0 < combUserList.Items.Count)
              {
                combUserList.SelectedIndex = 0;
                m_comboIndex = 0;
              }
              break;
            case 2:
              combUserList.Items.Clear();
              break;
          }
        }
        base.WndProc(ref m);
      }
    }
    #endregion

    #region Public Funcs

    internal void UpdateComment(string comment)
    {
      txtReason.Text = m_Reason;
      txtReason.Enabled = true;
    }

    #endregion

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Disposes the designer container along with the form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
#region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShelveCommentForm));
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOK = new System.Windows.Forms.Button();
      this.txtReason = new System.Windows.Forms.TextBox();
      this.lblReason = new System.Windows.Forms.Label();
      this.cbDuration = new System.Windows.Forms.ComboBox();
      this.lblDuration = new System.Windows.Forms.Label();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.label1 = new System.Windows.Forms.Label();
      this.btnUseSmartCard = new System.Windows.Forms.Button();
      this.btnUsePassword = new System.Windows.Forms.Button();
      this.combUserList = new System.Windows.Forms.ComboBox();
      this.txtbPassword = new System.Windows.Forms.TextBox();
      this.txtbDomain = new System.Windows.Forms.TextBox();
      this.txtbUser = new System.Windows.Forms.TextBox();
      this.lblPassword = new System.Windows.Forms.Label();
      this.lblDomain = new System.Windows.Forms.Label();
      this.lblUser = new System.Windows.Forms.Label();
      this.lblHours = new System.Windows.Forms.Label();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // btnOK
      // 
      // OK closes the form through btnOK_Click alone (DialogResult.OK once the entries are good): a button's own
      // DialogResult closes the form under Mono before its Click handler has checked them.
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.None;
      resources.ApplyResources(this.btnOK, "btnOK");
      this.btnOK.Name = "btnOK";
      this.btnOK.UseVisualStyleBackColor = true;
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // txtReason
      // 
      resources.ApplyResources(this.txtReason, "txtReason");
      this.txtReason.Name = "txtReason";
      this.txtReason.TextChanged += new System.EventHandler(this.txtReason_TextChanged);
      this.txtReason.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtReason_KeyDown);
      this.txtReason.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtReason_KeyPress);
      // 
      // lblReason
      // 
      resources.ApplyResources(this.lblReason, "lblReason");
      this.lblReason.Name = "lblReason";
      // 
      // cbDuration
      // 
      this.cbDuration.FormattingEnabled = true;
      resources.ApplyResources(this.cbDuration, "cbDuration");
      this.cbDuration.Name = "cbDuration";
      this.cbDuration.TextChanged += new System.EventHandler(this.cbDuration_TextChanged);
      // 
      // lblDuration
      // 
      resources.ApplyResources(this.lblDuration, "lblDuration");
      this.lblDuration.Name = "lblDuration";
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
      // btnUseSmartCard
      // 
      resources.ApplyResources(this.btnUseSmartCard, "btnUseSmartCard");
      this.btnUseSmartCard.Image = global::ArchestrA.AlarmGrid.Properties.Resources.smartcard_disabled;
      this.btnUseSmartCard.Name = "btnUseSmartCard";
      this.btnUseSmartCard.UseVisualStyleBackColor = true;
      this.btnUseSmartCard.Click += new System.EventHandler(this.btnUseSmartCard_Click);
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
      // combUserList
      // 
      this.combUserList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.combUserList.FormattingEnabled = true;
      resources.ApplyResources(this.combUserList, "combUserList");
      this.combUserList.Name = "combUserList";
      this.combUserList.SelectedIndexChanged += new System.EventHandler(this.combUserList_SelectedIndexChanged);
      // 
      // txtbPassword
      // 
      resources.ApplyResources(this.txtbPassword, "txtbPassword");
      this.txtbPassword.Name = "txtbPassword";
      // 
      // txtbDomain
      // 
      resources.ApplyResources(this.txtbDomain, "txtbDomain");
      this.txtbDomain.Name = "txtbDomain";
      // 
      // txtbUser
      // 
      resources.ApplyResources(this.txtbUser, "txtbUser");
      this.txtbUser.Name = "txtbUser";
      // 
      // lblPassword
      // 
      resources.ApplyResources(this.lblPassword, "lblPassword");
      this.lblPassword.Name = "lblPassword";
      // 
      // lblDomain
      // 
      resources.ApplyResources(this.lblDomain, "lblDomain");
      this.lblDomain.Name = "lblDomain";
      // 
      // lblUser
      // 
      resources.ApplyResources(this.lblUser, "lblUser");
      this.lblUser.Name = "lblUser";
      // 
      // lblHours
      // 
      resources.ApplyResources(this.lblHours, "lblHours");
      this.lblHours.Name = "lblHours";
      // 
      // ShelveCommentForm
      // 
      this.AcceptButton = this.btnOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.combUserList);
      this.Controls.Add(this.txtbPassword);
      this.Controls.Add(this.txtbDomain);
      this.Controls.Add(this.txtbUser);
      this.Controls.Add(this.lblPassword);
      this.Controls.Add(this.lblDomain);
      this.Controls.Add(this.lblUser);
      this.Controls.Add(this.lblDuration);
      this.Controls.Add(this.cbDuration);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.txtReason);
      this.Controls.Add(this.lblReason);
      this.Controls.Add(this.lblHours);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ShelveCommentForm";
      this.ShowIcon = false;
      this.TopMost = true;
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ShelveCommentForm_FormClosing);
      this.Shown += new System.EventHandler(this.ShelveCommentForm_Shown);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }



#endregion

    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.TextBox txtReason;
    private System.Windows.Forms.Label lblReason;
    private System.Windows.Forms.ComboBox cbDuration;
    private System.Windows.Forms.Label lblDuration;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button btnUseSmartCard;
    private System.Windows.Forms.Button btnUsePassword;
    private System.Windows.Forms.ComboBox combUserList;
    private System.Windows.Forms.TextBox txtbPassword;
    /// <summary>
    /// Besides holding the domain, txtbDomain.Enabled acts as a mode switch: when smart card is
    /// configured and readers are present, a disabled domain box sends ValidateControlsData,
    /// btnOK_Click and Shown down the certificate path.
    /// </summary>
    private System.Windows.Forms.TextBox txtbDomain;
    private System.Windows.Forms.TextBox txtbUser;
    private System.Windows.Forms.Label lblPassword;
    private System.Windows.Forms.Label lblDomain;
    private System.Windows.Forms.Label lblUser;
    private System.Windows.Forms.Label lblHours;

  }
}
