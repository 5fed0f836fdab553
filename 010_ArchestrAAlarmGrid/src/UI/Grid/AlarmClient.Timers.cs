/*
 * Runs the alarm grid's polling timers and the time-zone/format refresh of its tables, checks its
 * database settings, and handles the asynchronous connection checks and alarm reads. timer1 is a
 * one-shot poll: each tick switches itself off, then either subscribes, unsubscribes or sends one
 * async request. It re-arms itself only while an earlier request is still unanswered. Connection
 * checks start on a worker through delegate BeginInvoke, and their callbacks call EndInvoke and
 * marshal the result onto the UI thread. CheckHistoryBlocksConnectionCompleted then picks the
 * primary or partner historian and either requeries or, on first start, creates the data provider
 * and queries alarms. The requery button is re-enabled on each path that finishes a check, so the
 * user can retry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ArchestrA.AlarmGrid.UI.Grid;
using System.Xml.Serialization;
using System.Data;
using ArchestrA.Visualization.GraphicLibraryPublic;
using System.ComponentModel;
using System.Diagnostics;

using ArchestrA.AlarmGrid.UI.Grid.Properties;
using ArchestrA.AlarmGrid.UI.Grid.GridManager;
using ArchestrA.HistClient.Database;
using ElleLix.HistClient.Database;
using ArchestrA.AlarmGrid.Common;
using System.Threading;
using ArchestrA.AlarmGrid.Entity.Alarm;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.AlarmGrid.Common.Util;
using ElleLix.Common.Util;
using ArchestrA.AlarmGrid.UI.Shared.Context;
using ArchestrA.AlarmGrid.UI.Shared;

namespace ArchestrA.AlarmGrid.UI.Grid
{
    public partial class AlarmClient : UserControl, IWellKnownClientControl, IRuntimeEvents, INotifyPropertyChanged, IUndoRedo, IExpressionDataChangeCallback
    {
        #region Timer

        #region Timer Clicks


        /// <summary>
        /// Turns the timer off before anything else, so a return during closing or after a request
        /// leaves it stopped. The ActiveAlarm and change-polling branches turn it back on only
        /// while the previous reply is still pending.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Enabled = false;
            if (isClosing)
                return;

            // Serializes this tick against any other code that locks on this control, because the
            // handled flag and the last-access time are read and written here.
            lock (this)
            {
                // Watchdog for a provider that never answers. If a request has been outstanding
                // for more than one minute, a timeout is logged and the request is treated as
                // handled, so the next poll can send a fresh one instead of waiting forever.
                if (!isAlarmHandled)
                {
                    if (DateUtil.GetLocalCurrentTime() - dtLastAlarmAccess > TimeSpan.FromMinutes(1))
                    {
                        MessageUtil.LogErrorMessage(StringUtil.GetErrorMessage(
                            "Alarm_Provider_Timeout"
                            ));
                        isAlarmHandled = true;
                    }
                }

                if (this.requestType.Equals(RequestType.Subscribe))
                {
                    // Subscribe mode builds the query and resolves its references before
                    // subscribing. The timer was already switched off above, so it stays off after
                    // the subscription.
                    string sqlQuery = GetQuery();

                    sqlQuery = ReplaceRef(sqlQuery);

                    SubscribeAlarms(sqlQuery, 0, 999);
                }
                else if (this.requestType.Equals(RequestType.Desubscribe))
                {
                    // If unsubscribing fails, the error is only logged and the timer stays off
                    // from the first step. On success the method returns at once.
                    bool desubscribeResult = false;
                    desubscribeResult = alarmProvider.UnSubscribeAlarm();

                    if (!desubscribeResult)
                    {
                        MessageUtil.LogErrorMessage(StringUtil.GetErrorMessage(
                            "Desubscribe_Error"
                            ));
                    }
                    else
                    {
                        timer1.Enabled = false;

                        return;
                    }
                }
                else if (this.requestType.Equals(RequestType.ActiveAlarm))
                {
                    // A new active-alarm request goes out only once the previous one is handled.
                    // The flag is then cleared and the access time stamped, which arms the
                    // one-minute watchdog. Otherwise the timer is re-enabled just to poll the flag
                    // again.
                    if (isAlarmHandled)
                    {
                        alarmProvider.GetActiveAlarmsAsync();
                        timer1.Enabled = false;
                        isAlarmHandled = false;
                        dtLastAlarmAccess = DateUtil.GetLocalCurrentTime();
                    }
                    else
                    {
                        timer1.Enabled = true;
                    }
                }
                else
                {
                    // Every request type other than Subscribe, Desubscribe and ActiveAlarm lands
                    // here. It uses the same handshake as the ActiveAlarm branch but asks the
                    // provider for alarm changes rather than the full active list.
                    if (isAlarmHandled)
                    {
                        alarmProvider.GetAlarmChangesAsync();
                        timer1.Enabled = false;
                        isAlarmHandled = false;
                        dtLastAlarmAccess = DateUtil.GetLocalCurrentTime();
                    }
                    else
                    {
                        timer1.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// One-shot tick: switches itself off, resets its interval to 1000 ms for its next start,
        /// and stops timer1 before asking for the active alarms directly. It does not touch
        /// isAlarmHandled or the last-access time.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            timer2.Enabled = false;
            timer2.Interval = 1000;
            timer1.Enabled = false;
            alarmProvider.GetActiveAlarmsAsync();
        }
        #endregion

        /// <summary>
        /// Applies a time-zone change to both the runtime table and the bound table, with the same
        /// conversion for each.
        /// </summary>
        internal void RefreshTimeFormatAndZone()
        {
            RefreshTableTimeByZone(m_runtimetable);
            RefreshTableTimeByZone(m_bindedtable);
        }

        /// <summary>
        /// Applies a display-format change to both tables. At runtime only the grid column formats
        /// change.
        /// </summary>
        internal void RefreshTimeFormat()
        {
            RefreshTableTimeByFormat(m_runtimetable);
            RefreshTableTimeByFormat(m_bindedtable);
        }

        /// <summary>
        /// Design mode holds sample rows, so each time cell is rewritten as a formatted string. At
        /// runtime each DateTime cell is shifted from the old zone to the new one, and the grid's
        /// DateTime columns get the current display format.
        /// </summary>
        private void RefreshTableTimeByZone(DataTable dt)
        {
            if (DesignTimeMode)
            {
                if (dt != null)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        // A row whose time cells cannot be converted is logged at trace level and
                        // skipped, so the remaining rows are still reformatted.
                        try
                        {
                            row["TimeLCT"] = TimeFormatManager.GetTimeString(Convert.ToDateTime(row["TimeLCT"]));
                            row["TimeOAT"] = TimeFormatManager.GetTimeString(Convert.ToDateTime(row["TimeOAT"]));
                            row["TimeLCTOAT"] = TimeFormatManager.GetTimeString(Convert.ToDateTime(row["TimeLCTOAT"]));
                            // UTCTime may be DBNull, and DBNull cannot be converted to DateTime,
                            // so it is left as it is.
                            if (!(row["UTCTime"] == System.DBNull.Value))
                            {
                                row["UTCTime"] = TimeFormatManager.GetTimeString(Convert.ToDateTime(row["UTCTime"]));
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageUtil.LogTraceMessage("Message:" + ex.Message + " Stack Trace:" + ex.StackTrace);
                        }
                    }

                    // Accepting the changes marks the rewritten sample values as the rows'
                    // original values, so they are not held as pending edits.
                    dt.AcceptChanges();
                }
            }
            else
            {
                if (dt != null)
                {
                    // One server object is created per call and shared by every conversion in the
                    // loop.
                    aaServers server = new aaServers();
                  
                    foreach (DataRow row in dt.Rows)
                    {
                        // Each value is converted from m_oldtimezone to the current zone.
                        // SetTimeZone has to store the old zone before calling this, or the shift
                        // would be computed against the wrong source zone. The direct DateTime
                        // cast expects these cells to hold DateTime values.
                        row["TimeLCT"] = TimeFormatManager.GetNewTime((DateTime)row["TimeLCT"], server, m_TimeZone.m_TimeZone, m_oldtimezone);
                        row["TimeOAT"] = TimeFormatManager.GetNewTime((DateTime)row["TimeOAT"], server, m_TimeZone.m_TimeZone, m_oldtimezone);
                        row["TimeLCTOAT"] = TimeFormatManager.GetNewTime((DateTime)row["TimeLCTOAT"], server, m_TimeZone.m_TimeZone, m_oldtimezone);

                        if (!(row["UTCTime"] == System.DBNull.Value))
                        {
                            row["UTCTime"] = TimeFormatManager.GetNewTime((DateTime)row["UTCTime"], server, m_TimeZone.m_TimeZone, m_oldtimezone);
                        }
                    }
                }
                // The column formats are updated even when the table is null, because the format
                // applies to the grid's first band and not to row data.
                foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn column in this.GetGridFENTEVEX().DisplayLayout.Bands[0].Columns)
                {
                    if (column.DataType == typeof(System.DateTime))
                    {
                        column.Format = TimeFormatManager.GetShowTimeFormat();
                    }
                }
            }
        }

        /// <summary>
        /// Used when only the display format changes. Design-mode sample rows store strings, so
        /// they are rebuilt. At runtime the cells stay DateTime and only the column format needs
        /// updating.
        /// </summary>
        private void RefreshTableTimeByFormat(DataTable dt)
        {
            if (DesignTimeMode)
            {
                if (dt != null)
                {
                    // Unlike the zone refresh, there is no per-row catch here, so one cell that
                    // cannot be converted stops the loop with an exception.
                    foreach (DataRow row in dt.Rows)
                    {
                        row["TimeLCT"] = TimeFormatManager.GetTimeString(Convert.ToDateTime(row["TimeLCT"]));
                        row["TimeOAT"] = TimeFormatManager.GetTimeString(Convert.ToDateTime(row["TimeOAT"]));
                        row["TimeLCTOAT"] = TimeFormatManager.GetTimeString(Convert.ToDateTime(row["TimeLCTOAT"]));
                        if (!(row["UTCTime"] == System.DBNull.Value))
                        {
                            row["UTCTime"] = TimeFormatManager.GetTimeString(Convert.ToDateTime(row["UTCTime"]));
                        }
                    }

                    dt.AcceptChanges();
                }
            }
            else
            {
                foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn column in this.GetGridFENTEVEX().DisplayLayout.Bands[0].Columns)
                {
                    if (column.DataType == typeof(System.DateTime))
                    {
                        column.Format = TimeFormatManager.GetShowTimeFormat();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the row filter from the hide rules plus the active favourite's filter. For
        /// example, hide rules "Priority &gt; 500" and filter "State = 'UNACK'" give "Priority &gt;
        /// 500 And (State = 'UNACK')". An empty hide-rule string yields the filter script alone,
        /// and an empty or blank filter script leaves the hide rules unchanged.
        /// </summary>
        private string GetTableFilter()
        {
            string tableFilter = HideRuleManager.GetRowFilter(); //HideRules

            ArchestrA.AlarmGrid.Entity.Configuration.Filter filter = GetRuntimeFilter();

            // Called with the expression data list before FilterScript is read below, so the
            // combined string is built from the script after this call.
            filter.ReplaceSqlScript(m_ExpressionDataList);

            if (tableFilter.Trim() == "")
            {
                tableFilter = filter.FilterScript;
            }
            else
            {
                if (filter.FilterScript.Trim() != "")
                {
                    // The favourite's script is wrapped in parentheses so that an Or inside it
                    // cannot bind across the And that joins it to the hide rules.
                    tableFilter = tableFilter +
                                    " And (" + filter.FilterScript + ")";
                }
            }

            return tableFilter;
        }

        /// <summary>
        /// Variant for reference use: it returns the hide-rule filter only and ignores the
        /// favourite filter.
        /// </summary>
        private string GetTableFilter4Reference()
        {
            string tableFilter = HideRuleManager.GetRowFilter(); //HideRules
 
            return tableFilter;
        }
        
        /// <summary>
        /// The favourite name is compared case-insensitively with "Default", and the lookup is made
        /// with the lower-cased name. A name with no matching favourite falls back to the default
        /// filter, so this method always returns one of the configured filters.
        /// </summary>
        internal ArchestrA.AlarmGrid.Entity.Configuration.Filter GetRuntimeFilter()
        {
            if (this.Favorite.ToLower() == "Default".ToLower())
                return this.QueryFilters.DefaultFilter;
            else
            {
                ArchestrA.AlarmGrid.Entity.Configuration.Filter filter = this.QueryFilters.FavoriteFilters.GetFilterByName(this.Favorite.ToLower());
                if (filter == null)
                    return this.QueryFilters.DefaultFilter;
                else
                    return filter;
            }
        }

        /// <summary>
        /// Returns false and changes nothing when CheckTimeZone rejects the name. On success the
        /// old and new zone names are both stored and resolved to zone objects, the status bar is
        /// updated, and at runtime the table times are reconverted.
        /// </summary>
        internal Boolean SetTimeZone(string newtimezone)
        {
            if (TimeFormatManager.CheckTimeZone(null, newtimezone))
            {
                // The previous name must be saved before it is overwritten, because
                // RefreshTableTimeByZone converts from m_oldtimezone to m_TimeZone.
                m_oldtimezone = m_TimeZone.m_TimeZone;
                m_TimeZone.m_TimeZone = newtimezone;

                aaServers servers = new aaServers();

                // A blank zone name means the local time zone, both for the new zone and for the
                // old one.
                if (newtimezone.Trim() == "")
                    m_aaSelectedTimeZone = servers.TimeZones.LocalTimeZone;
                else
                    m_aaSelectedTimeZone = TimeFormatManager.GetTimeZone(servers, newtimezone);

                if (m_oldtimezone.Trim() == "")
                    m_aaOldTimeZone = servers.TimeZones.LocalTimeZone;
                else
                    m_aaOldTimeZone = TimeFormatManager.GetTimeZone(servers, m_oldtimezone);

                m_AlarmStatusManager.SetStatusBarData();

                // In design mode the sample rows are not reconverted here, only the stored zone
                // settings change.
                if (!DesignTimeMode)
                    RefreshTimeFormatAndZone();

                return true;
            }
            else
            {
                return false;
            }
        }

        #region Timer Callbacks for Reference
        /// <summary>
        /// Rebinds expressions on every tick, but starts the reference subscription only on the
        /// first tick, since the flag is set right after the call.
        /// </summary>
        private void timer3_Tick(object sender, EventArgs e)
        {
            BindExpression();

            if (!isReferenceSubscribed)
            {
                StartSubscribeReference();
                isReferenceSubscribed = true;
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// The checks depend on the authentication setting. A missing database name or user ID is
        /// logged as an error, while a missing server name or domain is only a warning. The result
        /// is true in every case, so problems are reported through the log, not the return value.
        /// </summary>
        bool ValidateConfigData()
        {
            if (IsDistributeAlarm())
            {

            }
            else if (Database.Authentication == "Windows Integrated")
            {
                if (String.IsNullOrEmpty(Database.Name))
                    MessageUtil.LogErrorMessage(FENTEVEX_Error.Error_NoDBName);
                if (String.IsNullOrEmpty(Database.ServerName))
                    MessageUtil.LogWarningMessage(FENTEVEX_Error.Error_NoServerName);
            }
            else
            {
                // This branch covers "Windows Account", "SQL Server" and any other value. All of
                // them require a user ID, and the domain is checked only for "Windows Account".
                if (String.IsNullOrEmpty(Database.Name))
                    MessageUtil.LogErrorMessage(FENTEVEX_Error.Error_NoDBName);
                if (String.IsNullOrEmpty(Database.ServerName))
                    MessageUtil.LogWarningMessage(FENTEVEX_Error.Error_NoServerName);
                if (String.IsNullOrEmpty(Database.UserID))
                    MessageUtil.LogErrorMessage(FENTEVEX_Error.Error_NoUserName);
                if (Database.Authentication == "Windows Account" &&
                    String.IsNullOrEmpty(Domain))
                    MessageUtil.LogWarningMessage(FENTEVEX_Error.Error_NoDomain);
            }

            if (!m_ColumnsManager.Validate())
                MessageUtil.LogErrorMessage(FENTEVEX_Error.Error_InvalidColumnSet);

            if (!SortingManager.Validate())
                MessageUtil.LogErrorMessage(FENTEVEX_Error.Error_InvalidSortSet);

            if (IsDistributeAlarm() && AutoResumeDuration < 0)
            {
            }

            return true;
        }

        #region Data Operation And UI Change
        /// <summary>
        /// 检测SQL连接，然后设置相应的标签
        /// </summary>
        /// <param name="server"></param>
        /// <param name="dbName"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public void InitCheckSQLConnAsync(string domain, string server, string dbName, string userName, string password, ArchestrA.AlarmGrid.Common.Constants.SQLServerAuthenticationMode authenticationMode)
        {
            // The status is set to in-progress before the worker starts, so the UI shows the check
            // as pending until the callback reports the result.
            UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), ArchestrA.AlarmGrid.Common.Constants.ConnectStatus.InProgress.ToString());
            m_AlarmStatusManager.SetInprogressInfo();

            CheckSQLConnectionAndViewDelegate worker = CheckSQLConnectionAndViewAsync;
            AsyncCallback complete = CheckSQLConnAndViewCallback;

            try
            {
                // The delegate runs on a thread-pool thread. The delegate is also passed as the
                // async state, so the callback can cast it back and call EndInvoke. The values
                // handed to the worker are read from m_AlarmControlGrid's settings.
                IAsyncResult ar = worker.BeginInvoke(
                    m_AlarmControlGrid.Domain,
                    m_AlarmControlGrid.Database.ServerName,
                    m_AlarmControlGrid.Database.Name,
                    m_AlarmControlGrid.Database.UserID,
                    m_AlarmControlGrid.Database.Password,
                    authenticationMode,
                    complete, worker);

                // The async result is handed to the context menu so it can track the pending
                // check.
                contextMenu.SetAsyncResult(ar);
            }
            catch (Exception myException)
            {
                MessageUtil.LogErrorMessage("InitCheckSQLConnAsync(): " + myException.Message);

                // If the worker cannot be started, no callback will arrive, so the requery button
                // is re-enabled here so the user can try again.
                staAlarmStatusBar.BtnRequery.Enabled = true;
            }
        }

        /// <summary>
        /// 检测SQL连接，然后设置相应的标签
        /// </summary>
        /// <param name="server"></param>
        /// <param name="dbName"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public void InitCheckHistoryBlocksConnAsync(string domain, string server, string dbName, string userName, string password, ArchestrA.AlarmGrid.Common.Constants.SQLServerAuthenticationMode authenticationMode)
        {
            // Same start-up sequence as the SQL check, but the worker checks the history-blocks
            // connection and CheckHistoryBlocksConnCallback handles the result.
            UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), ArchestrA.AlarmGrid.Common.Constants.ConnectStatus.InProgress.ToString());
            m_AlarmStatusManager.SetInprogressInfo();

            CheckHistoryBlocksConnectionDelegate worker = CheckHistoryBlocksConnectionAsync;
            AsyncCallback complete = CheckHistoryBlocksConnCallback;

            try
            {
                IAsyncResult ar = worker.BeginInvoke(
                    m_AlarmControlGrid.Domain,
                    m_AlarmControlGrid.Database.ServerName,
                    m_AlarmControlGrid.Database.Name,
                    m_AlarmControlGrid.Database.UserID,
                    m_AlarmControlGrid.Database.Password,
                    authenticationMode,
                    complete, worker);

                contextMenu.SetAsyncResult(ar);
            }
            catch (Exception myException)
            {
                MessageUtil.LogErrorMessage("InitCheckHistoryBlocksConnAsync(): " + myException.Message);

                staAlarmStatusBar.BtnRequery.Enabled = true;
            }
        }

        /// <summary>
        /// CheckSQLConnAndView执行结束后的回调
        /// </summary>
        /// <param name="ar"></param>
        public void CheckSQLConnAndViewCallback(IAsyncResult ar)
        {
            try
            {
                // Runs on the worker thread. EndInvoke returns the worker's result or rethrows any
                // exception it raised, which the catch below logs.
                CheckSQLConnectionAndViewDelegate worker = (CheckSQLConnectionAndViewDelegate)ar.AsyncState;

                SQLDB sqldb = worker.EndInvoke(ar);

                // The completion handler updates controls, so it is marshalled to the UI thread.
                // Invoke blocks this worker thread until the handler finishes.
                if (this.InvokeRequired)
                {
                    SetCheckSQLConnectionAndViewDelegateComplete delegateComplete =
                        new SetCheckSQLConnectionAndViewDelegateComplete(CheckSQLConnectionAndViewCompleted);

                    this.Invoke(delegateComplete, new object[] { sqldb });
                }
                else
                {
                    CheckSQLConnectionAndViewCompleted(sqldb);
                }
            }
            catch (System.Exception myException)
            {
                MessageUtil.LogErrorMessage("CheckSQLConnAndViewCallback():" + myException.Message + "Stack:" + myException.StackTrace.ToString());
                // Any failure in the check or in the completion handler ends with the requery
                // button enabled, so the user is not left without a way to retry.
                this.staAlarmStatusBar.BtnRequery.Enabled = true;
            }
        }

        /// <summary>
        /// CheckHistoryBlocksConnection Query执行结束后的回调
        /// </summary>
        /// <param name="ar"></param>
        public void CheckHistoryBlocksConnCallback(IAsyncResult ar)
        {
            try
            {
                CheckHistoryBlocksConnectionDelegate worker = (CheckHistoryBlocksConnectionDelegate)ar.AsyncState;

                // EndInvoke yields the history-blocks result, whose Error text and partner name
                // drive the failover logic in CheckHistoryBlocksConnectionCompleted.
                HistoryBlocksDB historyBlocksdb = worker.EndInvoke(ar);

                if (this.InvokeRequired)
                {
                    SetHistoryBlocksConnectionDelegateComplete delegateComplete =
                        new SetHistoryBlocksConnectionDelegateComplete(CheckHistoryBlocksConnectionCompleted);

                    this.Invoke(delegateComplete, new object[] { historyBlocksdb });
                }
                else
                {
                    CheckHistoryBlocksConnectionCompleted(historyBlocksdb);
                }
            }
            catch (Exception myException)
            {
                MessageUtil.LogErrorMessage("CheckHistoryBlocksConnCallback():" + myException.Message + "Stack:" + myException.StackTrace.ToString());
                this.staAlarmStatusBar.BtnRequery.Enabled = true;
            }
        }

        private SQLServerAuthenticationMode ParseAuthentication(string authenticationMode)
        {
            SQLServerAuthenticationMode authMode = SQLServerAuthenticationMode.WindowsIntegratedMode;
            if (this.Database.Authentication.Equals("Windows Integrated"))
            {
                authMode = SQLServerAuthenticationMode.WindowsIntegratedMode;
            }
            if (this.Database.Authentication.Equals("Windows Account"))
            {
                authMode = SQLServerAuthenticationMode.WindowsAccountMode;
            }
            if (this.Database.Authentication.Equals("SQL Server"))
            {
                authMode = SQLServerAuthenticationMode.SqlServerMode;
            }
            return authMode;
        }

        private void CheckHistoryBlocksConnectionCompleted(HistoryBlocksDB historyBlockdb)
        {
            SQLServerAuthenticationMode authenticationMode;
            // The authentication text is matched case-insensitively. An unrecognized value returns
            // at once, leaving the connect status and the requery button unchanged.
            if (0 == string.Compare(Database.Authentication, "Windows Integrated", true))
            {
                authenticationMode = SQLServerAuthenticationMode.WindowsIntegratedMode;
            }
            else if (0 == string.Compare(Database.Authentication, "Windows Account", true))
            {
                authenticationMode = SQLServerAuthenticationMode.WindowsAccountMode;
            }
            else if (0 == string.Compare(Database.Authentication, "SQL Server", true))
            {
                authenticationMode = SQLServerAuthenticationMode.SqlServerMode;
            }
            else
            {
                return;
            }

            // A non-empty Error means the primary check failed. Failover to the partner is tried
            // only if the server file exists; otherwise the grid is marked not connected and the
            // columns are still bound, so the empty grid shows its layout.
            if (!String.IsNullOrWhiteSpace(historyBlockdb.Error))
            {
                if (false == this.fentevexConfiguration.IsServerFileExists())
                {
                    this.bConnect = false;
                    m_AlarmControlGrid.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), ArchestrA.AlarmGrid.Common.Constants.ConnectStatus.NotConnected.ToString());
                    MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("Error_ServerUnreachable"));
                    m_AlarmControlGrid.AlarmStatusManager.SetDisconnectInfo();
                    m_ColumnsManager.BindColumns();
                    this.staAlarmStatusBar.BtnRequery.Enabled = true;
                    return;
                }

                string strPartnerNode = string.Empty;

                // After the swap, ConnectedServer names the partner, and the check is repeated
                // against that server.
                SwapPrimaryToPartner();

                string connSvrName = String.Empty;
                if (!this.CheckHistoryBlocksConnection(this.m_AlarmControlGrid.Domain, this.ConnectedServer, this.Database.Name, this.Database.UserID, this.Database.Password, authenticationMode, out connSvrName))
                {
                    this.bConnect = false;
                    m_AlarmControlGrid.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), ArchestrA.AlarmGrid.Common.Constants.ConnectStatus.NotConnected.ToString());
                    MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("Error_ServerUnreachable"));
                    m_AlarmControlGrid.AlarmStatusManager.SetDisconnectInfo();
                    m_ColumnsManager.BindColumns();
                    this.staAlarmStatusBar.BtnRequery.Enabled = true;
                    return;
                }

                // The partner name is recorded as whichever server is not in use. If the partner
                // is now the connected node, it is ConnectedServer; otherwise it is the server the
                // check reported.
                if (this.HistorianServerNode == FENTEVEXConfiguration.HistorianNode.Partner)
                    historyBlockdb.historianPartner = this.ConnectedServer;
                else
                    historyBlockdb.historianPartner = connSvrName;

                // Clearing the error lets the flow continue below as a successful connection
                // through the partner.
                historyBlockdb.Error = null;
            }
            else
            {
                // When connected through the primary, the partner name the primary reports is
                // saved to the configuration whenever it differs from the stored one, so a later
                // failover can find it.
                if (this.HistorianServerNode != FENTEVEXConfiguration.HistorianNode.Partner)
                {
                    if (!String.Equals(fentevexConfiguration.GetPartnerServerName(this.Database.ServerName), historyBlockdb.historianPartner))
                    {
                        fentevexConfiguration.Add(this.Database.ServerName, historyBlockdb.historianPartner);
                    }
                }
            }

            if(String.IsNullOrWhiteSpace(historyBlockdb.Error))
            {
                // With no server chosen yet, the primary from the database settings is used.
                if (String.IsNullOrEmpty(ConnectedServer))
                {
                    this.ConnectedServer = this.Database.ServerName;
                    this.HistorianServerNode = FENTEVEXConfiguration.HistorianNode.Primary;
                }

                FENTEVEXConfiguration.HistorianState connectedNodeState = FENTEVEXConfiguration.HistorianState.ShutDown;

                bool failover_to_primary = false;

                // If the connected historian is not running, CheckConnectedServerOnHistorianFailue
                // decides whether to fail over. When it returns false and asks for failover, the
                // primary and partner roles are swapped.
                if (!fentevexConfiguration.IsHistorianRunning(
                    this.m_AlarmControlGrid.Domain, this.ConnectedServer, this.Database.Name, this.Database.UserID, this.Database.Password, authenticationMode, out connectedNodeState))
                {
                    FENTEVEXConfiguration.HistorianState connectedServerResult = FENTEVEXConfiguration.HistorianState.ShutDown;

                    if (!this.CheckConnectedServerOnHistorianFailue(authenticationMode, out connectedServerResult, out failover_to_primary))
                    {
                        if (failover_to_primary)
                        {
                            SwapPrimaryToPartner();
                        }
                        else if (failover_to_primary && connectedServerResult == FENTEVEXConfiguration.HistorianState.ShutDown)
                        {
                            if (connectedNodeState == FENTEVEXConfiguration.HistorianState.ShutDown)
                            {
                                this.ConnectedServer = this.Database.ServerName;
                                this.HistorianServerNode = FENTEVEXConfiguration.HistorianNode.Primary;
                            }
                            else
                            {
                                SwapPrimaryToPartner();
                            }
                        }
                        else if (failover_to_primary && connectedServerResult == FENTEVEXConfiguration.HistorianState.ReadOnly)
                        {
                            if (connectedNodeState == FENTEVEXConfiguration.HistorianState.ReadOnly)
                            {
                                this.ConnectedServer = this.Database.ServerName;
                                this.HistorianServerNode = FENTEVEXConfiguration.HistorianNode.Primary;
                            }
                        }
                    }
                }

                // On the first start the data provider is created and alarms are queried directly,
                // then isStarting is cleared so later checks go through StartRequery.
                if (!isStarting)
                {
                    this.StartRequery();
                }
                else
                {
                    MessageUtil.LogTraceMessage("prepare CreateDataProvider");
                    CreateDataProvider();
                    MessageUtil.LogTraceMessage("after CreateDataProvider");
                    QueryAlarm();
                    isStarting = false;
                }
            }
            else
            {
                this.bConnect = false;
                m_AlarmControlGrid.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), ArchestrA.AlarmGrid.Common.Constants.ConnectStatus.NotConnected.ToString());
                m_AlarmControlGrid.AlarmStatusManager.SetDisconnectInfo();
                m_ColumnsManager.BindColumns();
                this.staAlarmStatusBar.BtnRequery.Enabled = true;
                return;
            }

            staAlarmStatusBar.BtnRequery.Enabled = true;
        }
       #endregion

        /// <summary>
        /// 获取当前的查询语句，不包括reference
        /// </summary>
        /// <returns></returns>
        internal string GetCurrentQueryWithoutReference()
        {
            // If building the query throws, the failure is logged at trace level and the empty
            // string continues into the reference replacement.
            string sqlQuery = "";
            try
            {
                sqlQuery = this.GetQuery();
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogTraceMessage("GetCurrentQueryWithoutReference get query error: " + ex.Message);
            }

            sqlQuery = this.ReplaceReferenceQuery(sqlQuery);

            return sqlQuery;
        }

        #region Alarm Get and Map
        /// <summary>
        /// Runs the query and maps each row of the first result table to an Alarm. If a table is
        /// given, the mapped alarms are then added to it as new rows. A null provider or an empty
        /// query returns an empty list. Errors are logged, and whatever was mapped before the error
        /// is returned.
        /// </summary>
        public List<ArchestrA.AlarmGrid.Entity.Alarm.Alarm> GetSQLDataSet(ISQLDataProvider sqlAlarmProvider, string sqlQuery, DataTable table)
        {
            List<ArchestrA.AlarmGrid.Entity.Alarm.Alarm> alarmList = new List<ArchestrA.AlarmGrid.Entity.Alarm.Alarm>();

            try
            {
                if (sqlAlarmProvider != null && !string.IsNullOrEmpty(sqlQuery))
                {
                    DataSet dataSet = sqlAlarmProvider.GetSQLDataSet(sqlQuery);

                    if (dataSet != null)
                    {
                        DataTable sqlTable = dataSet.Tables[0];

                        foreach (DataRow sqlRow in sqlTable.Rows)
      
                        {
                            ArchestrA.AlarmGrid.Entity.Alarm.Alarm alarm = new ArchestrA.AlarmGrid.Entity.Alarm.Alarm();

                            alarm.AlarmID = sqlRow["AlarmID"].ToString();
                            // The duration column is read as a string and passed to
                            // ConvertMSToTimeFormat, which is given the value in milliseconds.
                            alarm.AlarmDuration = DateUtil.ConvertMSToTimeFormat(sqlRow["AlarmDuration"].ToString());
                            alarm.Group = sqlRow["Group"].ToString();
                            alarm.Limit = sqlRow["Limit"].ToString();
                            alarm.Node = sqlRow["Node"].ToString();
                            alarm.Operator = sqlRow["Operator"].ToString();
                            alarm.OperatorDomain = sqlRow["OperatorDomain"].ToString();
                            alarm.OperatorFullName = sqlRow["OperatorFullName"].ToString();
                            alarm.OperatorNode = sqlRow["OperatorNode"].ToString();
                            // Convert.ToInt32, ToDecimal and ToDateTime throw on DBNull. A null in
                            // any of these columns ends the mapping, and the catch below logs the
                            // error.
                            alarm.Priority = Convert.ToInt32(sqlRow["Priority"]);
                            alarm.Provider = sqlRow["Provider"].ToString();
                            alarm.TagName = sqlRow["TagName"].ToString();
                            alarm.UnAckDuration = sqlRow["UnAckDuration"].ToString();
                            alarm.User1 = Convert.ToDecimal(sqlRow["User1"]);
                            alarm.User2 = Convert.ToDecimal(sqlRow["User2"]);
                            alarm.User3 = sqlRow["User3"].ToString();

                            alarm.UTCTime = Convert.ToDateTime(sqlRow["UTCTime"]);
                            alarm.LastChangedTime = Convert.ToDateTime(sqlRow["TimeLCT"]);
                            alarm.Time = Convert.ToDateTime(sqlRow["TimeLCTOAT"]);
                            alarm.OriginalAlarmTime = Convert.ToDateTime(sqlRow["TimeOAT"]);

                            alarm.Value = sqlRow["Value"].ToString();
                            alarm.Class = sqlRow["Class"].ToString();
                            alarm.State = sqlRow["State"].ToString();
                            alarm.Type = sqlRow["Type"].ToString();

                            alarm.TagComment = sqlRow["TagComment"].ToString();
                            alarm.AlarmComment = sqlRow["AlarmComment"].ToString();

                            alarmList.Add(alarm);
                        }
                    }

                    // Rows are added to the table only after the whole result set has been mapped.
                    // So a mapping failure leaves the table unchanged, while an error during this
                    // loop can leave some rows added.
                    if (alarmList != null && table != null)
                    {
                        foreach (Alarm alarm in alarmList)
                        {
                            DataRow tableRow = table.NewRow();

                            // CopyAlarmToRow fills the new row from the alarm according to the
                            // columns manager, and that row is what gets added to the table.
                            table.Rows.Add(m_ColumnsManager.CopyAlarmToRow(tableRow, alarm));
                        }
                    }
                }
            }
            catch (Exception myException)
            {
                MessageUtil.LogErrorMessage("AlarmListCallback:" + myException.Message + "Stack:" + myException.StackTrace.ToString());
            }

            return alarmList;
        }
        #endregion

        /// <summary>
        /// Completion callback for the async alarm read. It takes the alarm list from EndInvoke and
        /// hands it to alarmProvider_GetSQLDataSetCompleted on the UI thread.
        /// </summary>
        public void AlarmListCallback(IAsyncResult ar)
        {
            try
            {
                AlarmListDelegate del = (AlarmListDelegate)ar.AsyncState;
                List<Entity.Alarm.Alarm> alarms = del.EndInvoke(ar);
                if (InvokeRequired)
                {
                    SetAlarmListDelegate set = new SetAlarmListDelegate(alarmProvider_GetSQLDataSetCompleted);
                    // The list is passed as the single argument of the invoked delegate.
                    this.Invoke(set, alarms);
                }
                else
                {
                    this.alarmProvider_GetSQLDataSetCompleted(alarms);
                }
            }
            catch (Exception ex)
            {
                MessageUtil.LogErrorMessage("AlarmListCallback:" + ex.Message + "Stack:" + ex.StackTrace.ToString());
            }
            finally
            {
                // Cleared in finally, so the retrieve flag is reset even when EndInvoke or the
                // handler throws, and a later retrieval is not blocked by a failed one.
                this.isRetrieve = false;
            }
        }
        

    }
}
