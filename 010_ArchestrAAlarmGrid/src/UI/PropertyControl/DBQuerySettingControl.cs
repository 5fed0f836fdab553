/*
 * Lets the user edit and test the database connection, record limit and time range of an alarm
 * client, holding them in the controls until they are written back. LoadData must run first: it
 * stores the AlarmClient in m_control, which the text and selection handlers use, then fills the
 * controls from the client's settings. Edits fire ValidateForKeyPress, which re-runs ValidateData
 * only to refresh the red highlighting, so a failed check marks a field without showing a message.
 * The test button and the database drop-down contact the server with the current values. SaveData
 * copies the values into an AlarmModeEntity and maps the authentication choice back to the strings
 * LoadData reads.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ArchestrA.AlarmGrid.Common.Exception;
using ArchestrA.AlarmGrid.Common.Util;
using ElleLix.Common.Util;
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.AlarmGrid.UI.UnredoEntity;
using ArchestrA.AlarmGrid.Logic.RestAccessManager;
using Constants = ArchestrA.AlarmGrid.Common.Constants;

namespace ArchestrA.AlarmGrid.UI.PropertyControl
{
    internal partial class DBQuerySettingControl : UserControl
    {
        /// <summary>
        /// Resource key passed to StringUtil.GetErrorMessage, with the localized field name,
        /// whenever a required connection field is empty after trimming.
        /// </summary>
        private const string ERROR_EMPTY_STRING_KEY = "Error_EmptyString";

        /// <summary>
        /// Written only by CheckSQLConnectionAndView in btnTestConnection_Click; its name also
        /// builds the "SQLMode_" resource key used in the success message.
        /// </summary>
        private Constants.SQLMode m_sqlMode = Constants.SQLMode.Detailed;
        /// <summary>
        /// Mirrors cmbAuthenticationMode and is kept in step by SetEnableByAuthentication;
        /// validation, the connection test and SaveData all branch on it instead of on the combo
        /// box.
        /// </summary>
        private Constants.SQLServerAuthenticationMode m_authenticationMode;

        /// <summary>
        /// Set by the SQL connection test; when false, the failure message reports that the
        /// database is missing rather than a login error.
        /// </summary>
        private bool m_isDbExist = true;
        private bool m_isViewCreateSuccess = true;
        /// <summary>
        /// The database name in force before the latest drop-down or selection, used to restore the
        /// name when the user declines a change to or from "History Blocks".
        /// </summary>
        private string previousTableName = string.Empty;

        /// <summary>
        /// Null until LoadData runs; the text-change and leave handlers use it directly, so they
        /// must not fire before LoadData.
        /// </summary>
        private AlarmClient m_control;

        #region Constructor

        public DBQuerySettingControl()
        {
            InitializeComponent();
        }

        #endregion

        #region public

        /// <summary>
        /// Copies the controls into alarmModeEntity without validating them, so ValidateData should
        /// pass first or int.Parse can throw on the record count.
        /// </summary>
        public void SaveData(AlarmClient control, ref AlarmModeEntity alarmModeEntity)
        {
            alarmModeEntity.Domain = txtDomain.Text;
            alarmModeEntity.Database.ServerName = cmbServerName.Text;
            alarmModeEntity.Database.UserID = txtUserName.Text;
            alarmModeEntity.Database.Password = txtPassword.Text;
            alarmModeEntity.Database.Name = cmbTableName.Text;

            // A blank record count is saved as 0; for example "  " gives 0 and "250" gives 250.
            if (txtMaxRecords.Text.Trim() == "")
                alarmModeEntity.MaxDatabaseRecords = 0;
            else
                alarmModeEntity.MaxDatabaseRecords = int.Parse(txtMaxRecords.Text);

            alarmModeEntity.UpdateToCurrentTime = this.chkUpdatToCurrentTime.Checked;
            // Start and end are stored as the strings produced by DateTime.ToString, and LoadData
            // later reads them back with DateTime.Parse.
            alarmModeEntity.TimeRangePicker.SetStartTime(ctlTimeRangePicker.StartDate.ToString());
            alarmModeEntity.TimeRangePicker.SetEndTime(ctlTimeRangePicker.EndDate.ToString());
            // Stores the integer value of the picker's duration enumeration; LoadData treats a
            // stored value of 0 as "use DurationMS" and casts any other value back to the
            // enumeration.
            alarmModeEntity.TimeRangePicker.SetDuration(int.Parse(Convert.ToInt32(ctlTimeRangePicker.TimeDuration).ToString("d")));
            alarmModeEntity.TimeRangePicker.m_DurationMS = ctlTimeRangePicker.DurationMS;

            // These three strings are the ones LoadData matches case-insensitively; any other
            // stored value is loaded as SQL Server mode.
            if (m_authenticationMode == Constants.SQLServerAuthenticationMode.WindowsIntegratedMode)
            {
                alarmModeEntity.Database.Authentication = "Windows Integrated";
            }
            else if (m_authenticationMode == Constants.SQLServerAuthenticationMode.WindowsAccountMode)
            {
                alarmModeEntity.Database.Authentication = "Windows Account";
            }
            else
            {
                alarmModeEntity.Database.Authentication = "SQL Server";
            }
        }

        /// <summary>
        /// This method updates the Column information for all the modes
        /// </summary>
        /// <param name="control"></param>
        private void UpdateCloumnDetails(AlarmClient control)
        {
            control.UpdateColumnList();
        }

        #endregion

        #region private
        /// <summary>
        /// Checks the connection fields for the current authentication mode, marks the first empty
        /// one and throws InputException with its localized name; it never returns false.
        /// </summary>
        private bool ValidateConnectionData()
        {
            // Trimming is written back into the controls, so whitespace-only input counts as empty
            // and later reads see the trimmed text.
            this.txtDomain.Text = this.txtDomain.Text.Trim();
            this.cmbServerName.Text = this.cmbServerName.Text.Trim();
            this.txtUserName.Text = this.txtUserName.Text.Trim();
            this.txtPassword.Text = this.txtPassword.Text.Trim();
            this.cmbTableName.Text = this.cmbTableName.Text.Trim();

            // Integrated mode needs only the database and server names, because the user, password
            // and domain boxes are disabled in that mode.
            if (m_authenticationMode == Constants.SQLServerAuthenticationMode.WindowsIntegratedMode)
            {
                if (String.IsNullOrEmpty(this.cmbTableName.Text))
                {
                    UIUtil.SetControlColor(this.cmbTableName, true);
                    string errorString = ERROR_EMPTY_STRING_KEY;
                    throw new InputException(StringUtil.GetErrorMessage(errorString, StringUtil.GetLocalizationString("DBSetting_DBName")));
                }

                if (String.IsNullOrEmpty(this.cmbServerName.Text))
                {
                    UIUtil.SetControlColor(this.cmbServerName, true);
                    string errorString = ERROR_EMPTY_STRING_KEY;
                    throw new InputException(StringUtil.GetErrorMessage(errorString, StringUtil.GetLocalizationString("DBSetting_ServerName")));
                }
            }
            else
            {
                // Windows Account and SQL Server modes also need a user name; only Windows Account
                // also needs a password and a domain.
                if (String.IsNullOrEmpty(this.cmbTableName.Text))
                {
                    UIUtil.SetControlColor(this.cmbTableName, true);
                    string errorString = ERROR_EMPTY_STRING_KEY;
                    throw new InputException(StringUtil.GetErrorMessage(errorString, StringUtil.GetLocalizationString("DBSetting_DBName")));
                }

                if (String.IsNullOrEmpty(this.cmbServerName.Text))
                {
                    UIUtil.SetControlColor(this.cmbServerName, true);
                    string errorString = ERROR_EMPTY_STRING_KEY;
                    throw new InputException(StringUtil.GetErrorMessage(errorString, StringUtil.GetLocalizationString("DBSetting_ServerName")));
                }

                if (String.IsNullOrEmpty(this.txtUserName.Text))
                {
                    UIUtil.SetControlColor(this.txtUserName, true);
                    string errorString = ERROR_EMPTY_STRING_KEY;
                    throw new InputException(StringUtil.GetErrorMessage(errorString, StringUtil.GetLocalizationString("DBSetting_UserName")));
                }

                if ((m_authenticationMode == Constants.SQLServerAuthenticationMode.WindowsAccountMode) &&
                    String.IsNullOrEmpty(this.txtPassword.Text))
                {
                    UIUtil.SetControlColor(this.txtPassword, true);
                    string errorString = ERROR_EMPTY_STRING_KEY;
                    throw new InputException(StringUtil.GetErrorMessage(errorString, StringUtil.GetLocalizationString("DBSetting_Password")));
                }

                if ((m_authenticationMode == Constants.SQLServerAuthenticationMode.WindowsAccountMode) && String.IsNullOrEmpty(this.txtDomain.Text))
                {
                    UIUtil.SetControlColor(this.txtDomain, true);
                    string errorString = ERROR_EMPTY_STRING_KEY;
                    throw new InputException(StringUtil.GetErrorMessage(errorString, StringUtil.GetLocalizationString("DBSetting_Domain")));
                }
            }

            // Reached only when every required field for the mode is filled.
            return true;
        }

        /// <summary>
        /// Checks only the record count, without clearing earlier highlights; cmbTableName_DropDown
        /// calls it before listing databases.
        /// </summary>
        public bool ValidateDataForSelDB()
        {
            // Empty text or a negative number gives the positive-integer error; text int.Parse
            // cannot read raises its own exception instead.
            if (txtMaxRecords.Text.Length == 0 || int.Parse(txtMaxRecords.Text) < 0)
            {
                UIUtil.SetControlColor(this.txtMaxRecords, true);
                string errorString = "Error_PositiveInteger";
                throw new InputException(StringUtil.GetErrorMessage(errorString, StringUtil.GetLocalizationString("DBSetting_MaxRecords")));
            }

            // The upper bound is exclusive: 32766 passes, while 32767 or 40000 give the
            // "Error_Less" message with 32767 as the limit.
            if (int.Parse(txtMaxRecords.Text) >= short.MaxValue)
            {
                UIUtil.SetControlColor(this.txtMaxRecords, true);
                string errorString = "Error_Less";
                throw new InputException(StringUtil.GetErrorMessage(errorString, StringUtil.GetLocalizationString("DBSetting_MaxRecords"), short.MaxValue.ToString()));
            }

            return true;
        }

        /// <summary>
        /// Full check used by ValidateForKeyPress: record count first, then the connection fields,
        /// stopping at the first failure.
        /// </summary>
        public bool ValidateData()
        {
            // Every highlight is cleared first, so after the checks at most one field, the first
            // failing one, is marked.
            UIUtil.SetControlColor(this.txtMaxRecords, false);
            UIUtil.SetControlColor(this.cmbTableName, false);
            UIUtil.SetControlColor(this.cmbServerName, false);
            UIUtil.SetControlColor(this.txtDomain, false);
            UIUtil.SetControlColor(this.txtUserName, false);
            // Refreshes m_authenticationMode from the combo box so the connection checks use the
            // mode that is shown.
            SetEnableByAuthentication();

            if (txtMaxRecords.Text.Length == 0 || int.Parse(txtMaxRecords.Text) < 0)
            {
                UIUtil.SetControlColor(this.txtMaxRecords, true);
                string errorString = "Error_PositiveInteger";
                throw new InputException(StringUtil.GetErrorMessage(errorString, StringUtil.GetLocalizationString("DBSetting_MaxRecords")));
            }

            if (int.Parse(txtMaxRecords.Text) >= short.MaxValue)
            {
                UIUtil.SetControlColor(this.txtMaxRecords, true);
                string errorString = "Error_Less";
                throw new InputException(StringUtil.GetErrorMessage(errorString, StringUtil.GetLocalizationString("DBSetting_MaxRecords"), short.MaxValue.ToString()));
            }

            // Its result or exception passes straight to the caller.
            return ValidateConnectionData();
        }

        /// <summary>
        /// Tests the entered connection: a web probe for the "History Blocks" entry or REST
        /// retrieval, otherwise a SQL check that also sets m_sqlMode, m_isDbExist and
        /// m_isViewCreateSuccess.
        /// </summary>
        private void btnTestConnection_Click(object sender, EventArgs e)
        {
            Cursor cursor = this.Cursor;     //save current mouse pointer style
            this.Cursor = Cursors.WaitCursor; //Change the mouse pointer style to BusyCursor before entering

            UIUtil.SetControlColor(this.cmbTableName, false);
            UIUtil.SetControlColor(this.cmbServerName, false);
            UIUtil.SetControlColor(this.txtDomain, false);
            UIUtil.SetControlColor(this.txtUserName, false);
            // Resets highlights and the mode before validating, as ValidateData does, but skips
            // the record count, which plays no part in the connection test.
            SetEnableByAuthentication();

            try
            {
                ValidateConnectionData();
            }
            catch (InputException ex)
            {
                this.Cursor = cursor; //recover the cursor when input exception is capture
                MessageUtil.DisplayErrorMessage(ex.Message);
                return;
            }

            // Index 0 is the "History Blocks" entry that cmbTableName_DropDown always adds first;
            // a typed name has index -1 and takes the SQL path unless REST retrieval is already
            // on.
            if (((cmbTableName.SelectedIndex == 0) || (m_control.RetrieveUsingREST)))
            {
                try
                {
                    // The probe takes the server name and the credentials; exceptions from it are
                    // shown as the error message and the cursor is restored before returning.
                    RestClient webRequest = new RestClient(this.cmbServerName.Text);
                    if (webRequest.GetConnectionStatus(m_authenticationMode, txtUserName.Text, txtPassword.Text, txtDomain.Text))
                    {
                        MessageUtil.DisplayInfoMessage("Connection to History Blocks Data Storage succeeded on server " + cmbServerName.Text );
                    }
                    else
                    {
                        MessageUtil.DisplayErrorMessage("Connection to History Blocks Data Storage failed on server " + cmbServerName.Text);
                    }
                }
                catch (Exception exp)
                {
                    this.Cursor = cursor; //recover the cursor when input exception is capture
                    MessageUtil.DisplayErrorMessage(exp.Message);
                    return;
                }
            }
            else
            {
                string reason = string.Empty;
                // Passes the current mode and credentials; the out values decide which message is
                // shown when the check fails.
                if (m_control.CheckSQLConnectionAndView(
                    txtDomain.Text.Trim(),
                    cmbServerName.Text,
                    cmbTableName.Text,
                    txtUserName.Text,
                    txtPassword.Text,
                    m_authenticationMode,
                    out m_sqlMode,
                    out m_isDbExist,
                    out m_isViewCreateSuccess,
                    out reason))
                {
                    MessageUtil.DisplayInfoMessage(StringUtil.GetErrorMessage("OK_SqlConnection",
                        cmbServerName.Text, StringUtil.GetLocalizationString("SQLMode_" + m_sqlMode.ToString())));
                }
                else
                {
                    // Failure messages are chosen in order: integrated mode first, then a missing
                    // database, then an Error SQL mode, and otherwise a login failure naming the
                    // user.
                    if (m_authenticationMode == Constants.SQLServerAuthenticationMode.WindowsIntegratedMode)
                    {
                        MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnectionWindowsIntergation"));
                    }
                    else if (!m_isDbExist)
                    {
                        MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_DBNotExist", cmbTableName.Text));
                    }
                    else if (m_sqlMode == Constants.SQLMode.Error)
                    {
                        MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_DBFormat"));
                    }
                    else
                    {
                        MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnection", txtUserName.Text));
                    }
                }
            }

            this.Cursor = cursor; //recover the cursor after button click
        }

        /// <summary>
        /// Wrapper over NetworkUtil that supplies the server names shown in the server drop-down.
        /// </summary>
        private static List<string> GetAvailableSqlServerNameList()
        {
            return NetworkUtil.GetSQLServerList();
        }

        /// <summary>
        /// Wrapper over NetworkUtil listing the databases on the given server with the given
        /// credentials and mode.
        /// </summary>
        private static List<string> GetAvailableDBNameList(string domainName, string serverName, string userName, string password, Constants.SQLServerAuthenticationMode authenticationMode)
        {
            return NetworkUtil.GetDBNameList(domainName, serverName, userName, password, authenticationMode);
        }

        /// <summary>
        /// SelectedIndexChanged of the Authentication mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbAuthenticationMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs validation before SetEnableByAuthentication, so the highlighting uses the mode
            // already stored in m_authenticationMode, which ValidateData itself refreshes.
            ValidateForKeyPress();
            SetEnableByAuthentication();
        }

        /// <summary>
        /// Maps the combo box index to m_authenticationMode and enables only the credential boxes
        /// that mode uses.
        /// </summary>
        private void SetEnableByAuthentication()
        {
            // Index order matches the three resource items in the designer: 0 integrated, 1
            // Windows Account, 2 SQL Server.
            switch (cmbAuthenticationMode.SelectedIndex)
            {
                case 0: //Windows Authentication
                    m_authenticationMode = Constants.SQLServerAuthenticationMode.WindowsIntegratedMode;
                    SetControlBackColor(txtUserName, false);
                    SetControlBackColor(txtPassword, false);
                    SetControlBackColor(txtDomain, false);
                    break;
                case 1: //Windows Account
                    m_authenticationMode = Constants.SQLServerAuthenticationMode.WindowsAccountMode;
                    SetControlBackColor(txtUserName, true);
                    SetControlBackColor(txtPassword, true);
                    SetControlBackColor(txtDomain, true);
                    break; ;
                case 2: //SQL Server
                    m_authenticationMode = Constants.SQLServerAuthenticationMode.SqlServerMode;
                    SetControlBackColor(txtUserName, true);
                    SetControlBackColor(txtPassword, true);
                    SetControlBackColor(txtDomain, false);
                    break; ;
                // An index of -1, when nothing is selected, is treated as SQL Server mode.
                default:
                    m_authenticationMode = Constants.SQLServerAuthenticationMode.SqlServerMode;
                    SetControlBackColor(txtUserName, true);
                    SetControlBackColor(txtPassword, true);
                    SetControlBackColor(txtDomain, false);
                    break;
            }
        }

        /// <summary>
        /// Disabling also greys the background so the box reads as unused; enabling restores a
        /// white background.
        /// </summary>
        private void SetControlBackColor(Control control, bool enabled)
        {
            control.Enabled = enabled;
            if (enabled)
                control.BackColor = System.Drawing.Color.White;
            else
                control.BackColor = System.Drawing.Color.FromArgb(192, 192, 192);
        }

        /// <summary>
        /// Fills the server list by network lookup on the first drop-down only; later drop-downs
        /// reuse the items, and null entries are skipped.
        /// </summary>
        private void cmbServerName_DropDown(object sender, EventArgs e)
        {
            Cursor cursor = this.Cursor;     //save current mouse pointer style
            this.Cursor = Cursors.WaitCursor; //Change the mouse pointer style to BusyCursor before entering

            // A non-empty list is never refreshed, so servers that appear later are not listed.
            if (cmbServerName.Items.Count == 0)
            {
                List<string> list = GetAvailableSqlServerNameList();
                if (list != null)
                {
                    foreach (string item in list)
                    {
                        if (item != null)
                            cmbServerName.Items.Add(item.ToString());
                    }
                }
            }

            this.Cursor = cursor; //recover the cursor
        }

        /// <summary>
        /// Stores the client and copies its saved settings into the controls; setting the texts
        /// fires the change handlers, which read m_control.
        /// </summary>
        public void LoadData(AlarmClient control)
        {
            // Must come first because the TextChanged handlers triggered below dereference
            // m_control.
            m_control = control;
            // The field is set explicitly because assigning an unchanged SelectedIndex raises no
            // SelectedIndexChanged, so SetEnableByAuthentication would not run.
            if (String.Compare(control.Database.Authentication, "Windows Integrated", true) == 0)
            {
                m_authenticationMode = Constants.SQLServerAuthenticationMode.WindowsIntegratedMode;
                cmbAuthenticationMode.SelectedIndex = 0;
            }
            else if (String.Compare(control.Database.Authentication, "Windows Account", true) == 0)
            {
                m_authenticationMode = Constants.SQLServerAuthenticationMode.WindowsAccountMode;
                cmbAuthenticationMode.SelectedIndex = 1;
            }
            else
            {
                m_authenticationMode = Constants.SQLServerAuthenticationMode.SqlServerMode;
                cmbAuthenticationMode.SelectedIndex = 2;
            }
            this.txtDomain.Text = control.Domain;
            this.cmbServerName.Text = control.Database.ServerName;
            this.txtUserName.Text = control.Database.UserID;
            this.txtPassword.Text = control.Database.Password;
            this.cmbTableName.Text = control.Database.Name;

            // REST retrieval is on only when the saved name is "History Blocks" (any case) and the
            // client mode is at least the DeprecatedHistoricalREST value; any other name turns it
            // off.
            if (this.cmbTableName.Text.Equals("History Blocks", StringComparison.CurrentCultureIgnoreCase) && 
                control.ClientMode >= (int)Constants.ClientMode.DeprecatedHistoricalREST )
            {
                control.RetrieveUsingREST = true;
            }
            else
            {
                control.RetrieveUsingREST = false;
            }
            this.txtMaxRecords.Text = control.MaxDatabaseRecords.ToString();
            ctlTimeRangePicker.SetAbsoluteDateMode();
            // Absolute mode with duration 0 sets the explicit range first; the next step then
            // applies the stored duration.
            ctlTimeRangePicker.SetStartAndEndTimes(
                DateTime.Parse(control.TimeSelector.StartDate),
                DateTime.Parse(control.TimeSelector.EndDate), 0);
            // A stored duration of 0 means a custom span in milliseconds; any other value is a
            // picker enumeration member.
            if (control.TimeSelector.TimeDuration == 0)
            {
                ctlTimeRangePicker.DurationMS = (long)control.TimeSelector.DurationMS;
            }
            else
            {
                ctlTimeRangePicker.TimeDuration = (ArchestrA.HistClient.UI.aaTimeRangeEnumeration)control.TimeSelector.TimeDuration;
            }
            this.chkUpdatToCurrentTime.Checked = control.UpdateToCurrentTime;
            // Applies the loaded check box state to the picker's start and end fields.
            SetEditControlState();

            // The button is only enabled here, never disabled; with an empty server name it keeps
            // whatever state it had.
            if (!string.IsNullOrEmpty(this.cmbServerName.Text.Trim()))
            {
                this.btnTestConnection.Enabled = true;
            }
        }
        #endregion

        /// <summary>
        /// Keeps the client's current server name and the test button in step with the text; the
        /// button is enabled only for a non-blank server name.
        /// </summary>
        private void cmbServerName_TextChanged(object sender, EventArgs e)
        {
            ValidateForKeyPress();
            // The trimmed name is pushed on every keystroke, before any validation succeeds.
            m_control.CurrentServerName = cmbServerName.Text.Trim();
            if (!String.IsNullOrEmpty(this.cmbServerName.Text.Trim()))
            {
                this.btnTestConnection.Enabled = true;

            }
            else this.btnTestConnection.Enabled = false;
        }

        private void chkUpdatToCurrentTime_CheckedChanged(object sender, EventArgs e)
        {
            SetEditControlState();
        }

        /// <summary>
        /// Enables or disables the picker's start and end fields to match the check box; when
        /// checked they are locked because the range follows the current time.
        /// </summary>
        private void SetEditControlState()
        {
            if (this.chkUpdatToCurrentTime.Checked)//If update to curren time checkbox is checked then start and end date has to be disabled
            {
                // Relies on the picker's child layout: its first child must hold the start and end
                // pickers at indexes 0 and 2.
                ctlTimeRangePicker.Controls[0].Controls[0].Enabled = false;// disable start and end date time picker
                ctlTimeRangePicker.Controls[0].Controls[2].Enabled = false;
            }
            else
            {
                ctlTimeRangePicker.Controls[0].Controls[0].Enabled = true;// enable start and end date time picker
                ctlTimeRangePicker.Controls[0].Controls[2].Enabled = true;
            }
        }

        /// <summary>
        /// Clear the data of the DBConnection Pane
        /// </summary>
        public void Clear()
        {
            // Resets to integrated mode; like LoadData, the field is set directly in case the
            // index is already 0.
            this.m_authenticationMode = Constants.SQLServerAuthenticationMode.WindowsIntegratedMode;
            cmbAuthenticationMode.SelectedIndex = 0;
            this.txtDomain.Text = "";
            this.cmbServerName.Text = "";
            this.txtUserName.Text = "";
            this.txtPassword.Text = "";
            this.cmbTableName.Text = "WWAlmDb";// Database name is WWAlmDb by default, do not use rest mode by default
            this.txtMaxRecords.Text = "100";
            ctlTimeRangePicker.SetAbsoluteDateMode();// Set absolute date mode by default,
            ctlTimeRangePicker.SetStartAndEndTimes(DateUtil.GetLocalCurrentTime().AddHours(-1), DateUtil.GetLocalCurrentTime(),
                (int)ArchestrA.HistClient.UI.aaTimeRangeEnumeration.aaTimeRangeLast1Hour);// Set start and end date and the duration by default
            this.chkUpdatToCurrentTime.Checked = false;
            SetEditControlState();

            // Because the server name was just cleared, this check never enables the button here.
            if (!string.IsNullOrEmpty(this.cmbServerName.Text.Trim()))
            {
                this.btnTestConnection.Enabled = true;
            }
        }

        /// <summary>
        /// Fills the database name list with "History Blocks" and the databases found on the server
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbTableName_DropDown(object sender, System.EventArgs e)
        {
           
            // Remembers the name in force before the list is rebuilt so
            // cmbTableName_SelectedIndexChanged can restore it.
            previousTableName = cmbTableName.Text;
            // The list is emptied before validation, so a bad record count leaves it empty and
            // shows only the error.
            cmbTableName.Items.Clear();
            try
            {
                // A failed record-count check shows its message and stops before any server
                // lookup, so the cursor is still unchanged.
                ValidateDataForSelDB();
            }
            catch (Exception ex)
            {
                MessageUtil.DisplayErrorMessage(ex.Message);
                return;
            }

            Cursor OrigCursor = this.Cursor;     //save current mouse pointer style
            this.Cursor = Cursors.WaitCursor; //Change the mouse pointer style to BusyCursor before entering
            
            this.txtDomain.Text = this.txtDomain.Text.Trim();
            this.cmbServerName.Text = this.cmbServerName.Text.Trim();
            this.txtUserName.Text = this.txtUserName.Text.Trim();
            this.txtPassword.Text = this.txtPassword.Text.Trim();

            // Added first on every drop-down so that index 0 always means "History Blocks", which
            // the selection, text and test handlers depend on.
            cmbTableName.Items.Add("History Blocks");
            
            // Uses the trimmed credentials and current mode; a null result leaves only "History
            // Blocks" in the list.
            List<string> list = GetAvailableDBNameList(this.txtDomain.Text, this.cmbServerName.Text, this.txtUserName.Text, this.txtPassword.Text,
                                                        this.m_authenticationMode);
            if (list != null)
            {
                foreach (string item in list)
                {
                    if (item != null)
                        cmbTableName.Items.Add(item.ToString());
                }
            }
            this.Cursor = OrigCursor; //recover the cursor
            
        }

        /// <summary>
        /// Keeps the two bordered panels at the control's full width plus one pixel whenever it is
        /// resized.
        /// </summary>
        private void DBQuerySettingControl_Resize(object sender, EventArgs e)
        {
            panel2.Width = this.Width + 1;
            panel3.Width = this.Width + 1;
        }

        private void txtDomain_KeyPress(object sender, KeyPressEventArgs e)
        {
            ValidateForKeyPress();
        }

        private void txtUserName_KeyPress(object sender, KeyPressEventArgs e)
        {
            ValidateForKeyPress();
        }

        private void txtPassword_KeyPress(object sender, KeyPressEventArgs e)
        {
            ValidateForKeyPress();
        }

        private void txtMaxRecords_KeyPress(object sender, KeyPressEventArgs e)
        {
            ValidateForKeyPress();
        }

        /// <summary>
        /// Runs ValidateData only for its highlighting side effect and discards any exception, so
        /// typing never raises a message box.
        /// </summary>
        private void ValidateForKeyPress()
        {
            try
            {
                ValidateData();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Syncs the client's REST flag with the chosen database and rebuilds the default columns
        /// when the data source switches.
        /// </summary>
        private void cmbTableName_TextChanged(object sender, EventArgs e)
        {
            ValidateForKeyPress();

            // Choosing "History Blocks" turns REST on; columns are rebuilt and IsRESTflagChanged
            // set only if REST was off, and the stored alarm query is always cleared.
            if (cmbTableName.SelectedIndex == 0)
            {
                if (!m_control.RetrieveUsingREST)
                {
                    m_control.RetrieveUsingREST = true;
                    m_control.IsRESTflagChanged = true;
                    m_control.BuildDefaultColumnList(); 
                }
                else
                {
                    m_control.IsRESTflagChanged = false;
                }
                m_control.AlarmModeEntity.AlarmQuery = string.Empty;
            }
            else
            {
                // With REST on, a saved database name other than "History Blocks" marks a change
                // and rebuilds the columns; with the saved name "History Blocks", only a real list
                // selection (index above 0) does so and typed text (index -1) does not.
                if (m_control.RetrieveUsingREST)
                {
                    if (!m_control.Database.Name.Equals("History Blocks", StringComparison.CurrentCultureIgnoreCase))
                    {
                        m_control.IsRESTflagChanged = true;
                        m_control.BuildDefaultColumnList(); 
                    }
                    else
                    {
                        if (cmbTableName.SelectedIndex > 0)
                        {
                            m_control.IsRESTflagChanged = true;
                            m_control.BuildDefaultColumnList(); 
                        }
                        else 
                        {
                            m_control.IsRESTflagChanged = false;
                        }
                    }
                }
                else
                {
                    m_control.IsRESTflagChanged = false;
                }

                // Only a selected list entry turns REST off; typed text leaves the REST flag as it
                // was.
                if ( cmbTableName.SelectedIndex > 0)
                {
                    m_control.RetrieveUsingREST = false;
                }
            }
            // The server name is pushed again so the client sees it even if only the database
            // changed.
            m_control.CurrentServerName = cmbServerName.Text.Trim();
            
        }

        private void txtDomain_TextChanged(object sender, EventArgs e)
        {
            ValidateForKeyPress();
        }

        private void txtUserName_TextChanged(object sender, EventArgs e)
        {
            ValidateForKeyPress();
        }

        private void txtPassword_TextChanged(object sender, EventArgs e)
        {
            ValidateForKeyPress();
        }

        private void txtMaxRecords_TextChanged(object sender, EventArgs e)
        {
            ValidateForKeyPress();
        }

        /// <summary>
        /// Rebuilds the default columns whenever focus leaves the server box, whether or not the
        /// name changed.
        /// </summary>
        private void cmbServerName_Leave(object sender, EventArgs e)
        {
            m_control.BuildDefaultColumnList();
        }

        /// <summary>
        /// Returns true only when the name differs from previousTableName, one of the two is
        /// "History Blocks", and the user answers Yes.
        /// </summary>
        private bool HistoryBlocksChangedWarning(string tableName)
        {
            // An unchanged name returns false without prompting.
            if (previousTableName != tableName)
            {
                // Comparison ignores case, so "history blocks" also triggers the warning.
                if (String.Compare(previousTableName, "History Blocks", StringComparison.OrdinalIgnoreCase) == 0 ||
                    String.Compare(tableName, "History Blocks", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    string warnMsg = String.Format("Changing the configuration from {0} to {1}, will loose the configuration. Do you want to continue?", previousTableName, tableName);
                    DialogResult result = MessageUtil.DisplayYesNoMessage(warnMsg, "Configuration Warning");
                    if (result == DialogResult.Yes)
                    {
                        return true;
                    }
                }
                else
                {
                    // A change between two ordinary databases is accepted at once by recording the
                    // new name.
                    previousTableName = tableName;
                }
            }

            // Reached on No, on an unchanged name, and after recording an ordinary change.
            return false;
        }

        /// <summary>
        /// Applies HistoryBlocksChangedWarning to list selections and puts the previous name back
        /// when the change is not confirmed.
        /// </summary>
        private void cmbTableName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing or rebuilding the items can raise this event with no selection; that case
            // is ignored.
            if (((ComboBox)sender).SelectedItem == null)
                return;
            string selectedTableName = ((ComboBox)sender).SelectedItem.ToString();
            // A false result restores previousTableName: on No this undoes the switch, and for an
            // ordinary change previousTableName already holds the new name, so the text stays;
            // with no previous name the selection is simply recorded.
            if (!string.IsNullOrEmpty(previousTableName) && !HistoryBlocksChangedWarning(selectedTableName))
            {
                ((ComboBox)sender).Text = previousTableName;
            }
            else
                previousTableName = selectedTableName;
        }
    }
}
