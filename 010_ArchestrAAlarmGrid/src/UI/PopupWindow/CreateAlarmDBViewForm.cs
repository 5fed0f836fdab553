/*
 * Collects SQL Server connection settings for an alarm database and, on OK, checks the connection
 * and asks NetworkUtil to create the initial view there. The constructor copies the AlarmClient's
 * database settings into the m_ fields through SetData, which also picks the authentication combo
 * entry and fills the text boxes through BindData. Picking a combo entry raises
 * cmbAuthenticationMode_SelectedIndexChanged, which sets m_authenticationMode and enables only the
 * fields that mode uses. OK runs ValidateData, then CheckSQLConnection, then CreateInitView, and
 * IsSuccess becomes true only when the view was created and the form closes.
 */
using System;
using System.Windows.Forms;

using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.AlarmGrid.Common.Exception;
using ArchestrA.AlarmGrid.UI.Grid;

namespace ArchestrA.AlarmGrid.UI.PopupWindow
{
    public partial class CreateAlarmDBViewForm : BaseForm
    {
        /// <summary>
        /// The error empty string key
        /// </summary>
        private const string ERROR_EMPTY_STRING_KEY = "Error_EmptyString";
        #region Param
        /// <summary>
        /// New Alarm DB SQL auth
        /// </summary>
        private SQLServerAuthenticationMode m_authenticationMode;
        /// <summary>
        /// New Alarm DB SQL Domain
        /// </summary>
        private string m_domain;
        /// <summary>
        /// New Alarm DB SQL Server
        /// </summary>
        private string m_server;
        /// <summary>
        /// New Alarm DB SQL DB name
        /// </summary>
        private string m_dbName;
        /// <summary>
        /// New Alarm DB SQL user name
        /// </summary>
        private string m_userName;
        /// <summary>
        /// New Alarm DB SQL password
        /// </summary>
        private string m_password;

        /// <summary>
        /// SQL mode
        /// </summary>
        private SQLMode m_sqlMode = SQLMode.Detailed;

        /// <summary>
        /// Whether the view was created
        /// </summary>
        private bool m_CreateSuccess = false;

        /// <summary>
        /// Return whether is success.
        /// </summary>
        public bool IsSuccess
        {
            // Set to true by btnOK_Click only after CreateInitView succeeds; a caller reads it
            // after the form closes to learn whether the view was created.
            get { return m_CreateSuccess; }
            set { m_CreateSuccess = value; }
        }
        #endregion
        public CreateAlarmDBViewForm(AlarmClient gridcontrol)
        {
            GridControl = gridcontrol;
            // SetData must run after InitializeComponent, because it sets the combo's
            // SelectedIndex and writes the text boxes that InitializeComponent creates.
            InitializeComponent();
            SetData(gridcontrol);
        }
        /// <summary>
        /// Set alarm DB data.
        /// </summary>
        /// <param name="control"></param>
        private void SetData(AlarmClient control)
        {
            // Always passes SQLMode.Detailed; btnOK_Click later overwrites m_sqlMode with the mode
            // reported by CheckSQLConnection.
            SetData(control.Database.Authentication, control.Domain, control.Database.ServerName, control.Database.Name,
                control.Database.UserID, control.Database.Password, SQLMode.Detailed);
        }
        /// <summary>
        /// Set database data
        /// </summary>
        /// <param name="authentication"></param>
        /// <param name="domain"></param>
        /// <param name="server"></param>
        /// <param name="dbName"></param>
        /// <param name="userName"></param>
        /// <param name="passWord"></param>
        /// <param name="sqlMode"></param>
        public void SetData(string authentication, string domain, string server, string dbName, string userName, string passWord, SQLMode sqlMode)
        {
            // Matching is case-insensitive, so "windows integrated" also selects index 0; any
            // other text, a null included, falls to SQL Server mode at index 2. These indexes must
            // match the order the switch in cmbAuthenticationMode_SelectedIndexChanged expects: 0
            // integrated, 1 Windows account, 2 SQL Server.
            if (0 == String.Compare(authentication, "Windows Integrated", true))
            {
                m_authenticationMode = SQLServerAuthenticationMode.WindowsIntegratedMode;
                // Changing SelectedIndex raises SelectedIndexChanged, which also enables or
                // disables the user, password and domain boxes for this mode; the combo starts at
                // -1, so the first call always raises it.
                this.cmbAuthenticationMode.SelectedIndex = 0;
            }
            else if (0 == String.Compare(authentication, "Windows Account", true))
            {
                m_authenticationMode = SQLServerAuthenticationMode.WindowsAccountMode;
                this.cmbAuthenticationMode.SelectedIndex = 1;
            }
            else
            {
                m_authenticationMode = SQLServerAuthenticationMode.SqlServerMode;
                this.cmbAuthenticationMode.SelectedIndex = 2;
            }
            m_domain = domain;
            m_server = server;
            m_dbName = dbName;
            m_userName = userName;
            m_password = passWord;
            m_sqlMode = sqlMode;
            
            // Pushes the stored values into the text boxes; m_dbName has no control of its own and
            // is kept only in the field.
            BindData();
        }
        /// <summary>
        /// hanle Ok button event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Copies the trimmed domain, user and password text into the fields and throws
                // InputException at the first missing value, so the message is shown and nothing
                // is sent to the server.
                ValidateData();

            }
            catch (InputException ie)
            {
                MessageUtil.DisplayErrorMessage(ie.Message);
                return;
            }

            bool indb;
            string serverVer;
            // Tests the stored settings; it also overwrites m_sqlMode with the mode it detects and
            // reports through indb whether the database was found, and the branches below use both
            // to choose a message.
            bool serverconn = NetworkUtil.CheckSQLConnection(m_domain, m_server, m_dbName, m_userName, m_password, 
                m_authenticationMode, out m_sqlMode, out indb, out serverVer);
            if (!serverconn)
            {                
                // Integrated mode gets one message for every failure; the other modes narrow the
                // cause in this order: database not found, database format wrong (SQLMode.Error),
                // otherwise the user's login.
                if (m_authenticationMode == SQLServerAuthenticationMode.WindowsIntegratedMode)
                {
                    MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnectionWindowsIntergation"));
                }
                else
                {
                    if (!indb)
                    {
                        MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_DBNotExist", m_dbName));
                        return;
                    }
                    else if (m_sqlMode == SQLMode.Error)
                    {
                        MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_DBFormat"));
                        return;
                    }
                    else
                    {
                        MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnection", m_userName));
                        return;
                    }
                }
            }
            else
            {
                string tips = "";
                // The tip passed to CreateInitView follows the detected mode: Detailed gets the
                // detail text, any other mode the consolidated text, and both are followed by the
                // privilege text.
                if (m_sqlMode == SQLMode.Detailed)
                {
                    tips = StringUtil.GetErrorMessage("SqlNewAlarmEventHistoryDetail");
                }
                else
                {
                    tips = StringUtil.GetErrorMessage("SqlNewAlarmEventHistoryConsolidate");
                }
                tips += " " + StringUtil.GetErrorMessage("SqlAddPrivilageSelect");
                bool seuccess = NetworkUtil.CreateInitView(m_domain, m_server, m_dbName, m_userName, m_password, m_authenticationMode, tips);
                // A false result is reported as missing privilege and the form stays open for
                // another try.
                if (!seuccess)
                {
                    MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("NoAddViewSufficientPriviledge"));
                }
                else
                {
                    // Set before Close so a caller reading IsSuccess after the dialog returns sees
                    // true.
                    m_CreateSuccess = true;
                    this.Close();
                    return;
                }
            }
        }
        /// <summary>
        /// handle Cancle button event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// bind data to control
        /// </summary>
        private void BindData()
        {
            this.txtDomain.Text = this.m_domain;
            this.txtUserName.Text = this.m_userName;
            this.txtPassword.Text = this.m_password;

            this.txtServer.Text = m_server;
            if (!String.IsNullOrEmpty(m_server.Trim()) || String.IsNullOrEmpty(m_dbName.Trim()))
                this.btnOK.Enabled = true;


        }
        /// <summary>
        /// Validate data
        /// </summary>
        /// <returns></returns>
        private bool ValidateData()
        {
            this.m_domain = this.txtDomain.Text.Trim();
            this.m_userName = this.txtUserName.Text.Trim();
            // Trimming here means a value of only spaces counts as empty in the checks below and
            // is passed on trimmed.
            this.m_password = this.txtPassword.Text.Trim();

            // Checks stop at the first gap, in this order: database name, server name, then
            // outside integrated mode the user name, and in Windows account mode also the domain.
            // The password may be empty in every mode.
            if (m_authenticationMode == SQLServerAuthenticationMode.WindowsIntegratedMode)
            {
                if (string.IsNullOrEmpty(m_dbName))
                {
                    throw new InputException(StringUtil.GetErrorMessage(ERROR_EMPTY_STRING_KEY, "Database Name"));
                }
                if (string.IsNullOrEmpty(m_server))
                {
                    throw new InputException(StringUtil.GetErrorMessage(ERROR_EMPTY_STRING_KEY, "Server Name"));
                }
            }
            else
            {
                if (string.IsNullOrEmpty(m_dbName))
                {
                    throw new InputException(StringUtil.GetErrorMessage(ERROR_EMPTY_STRING_KEY, "Database Name"));
                }
                if (string.IsNullOrEmpty(m_server))
                {
                    throw new InputException(StringUtil.GetErrorMessage(ERROR_EMPTY_STRING_KEY, "Server Name"));
                }

                if (string.IsNullOrEmpty(m_userName))
                {
                    throw new InputException(StringUtil.GetErrorMessage(ERROR_EMPTY_STRING_KEY, "User Name"));
                }

                if (m_authenticationMode == SQLServerAuthenticationMode.WindowsAccountMode && string.IsNullOrEmpty(m_domain))
                {
                    throw new InputException(StringUtil.GetErrorMessage(ERROR_EMPTY_STRING_KEY, "Domain"));
                }
            }

            // Reached only when every check passed; failures come out only as InputException,
            // which btnOK_Click catches.
            return true;
        }
        /// <summary>
        /// SelectedIndexChanged event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbAuthenticationMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 needs no credentials, so all three boxes are disabled; index 1 needs user,
            // password and domain; index 2 and any other index use a SQL Server login with user
            // and password but no domain.
            switch (this.cmbAuthenticationMode.SelectedIndex)
            {
                case 0:  //Windows Integrated Authentication Mode
                    m_authenticationMode = SQLServerAuthenticationMode.WindowsIntegratedMode;
                    txtUserName.Enabled = false;
                    txtPassword.Enabled = false;
                    txtDomain.Enabled = false;
                    break;
                case 1:  //Windows account
                    m_authenticationMode = SQLServerAuthenticationMode.WindowsAccountMode;
                    txtUserName.Enabled = true;
                    txtPassword.Enabled = true;
                    txtDomain.Enabled = true;
                    break;
                case 2: //Sql server
                    m_authenticationMode = SQLServerAuthenticationMode.SqlServerMode;
                    txtUserName.Enabled = true;
                    txtPassword.Enabled = true;
                    txtDomain.Enabled = false;
                    break;
                default:
                    m_authenticationMode = SQLServerAuthenticationMode.SqlServerMode;
                    txtUserName.Enabled = true;
                    txtPassword.Enabled = true;
                    txtDomain.Enabled = false;
                    break;
            }
        }
    }
}
