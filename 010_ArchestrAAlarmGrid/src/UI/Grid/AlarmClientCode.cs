namespace ArchestrA.AlarmGrid.UI.Grid
{
    #region Using_Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Windows.Forms;

    using ArchestrA.AlarmGrid.Common;
    using ArchestrA.AlarmGrid.Common.Constants;
    using ArchestrA.AlarmGrid.Entity.Alarm;
    using ArchestrA.AlarmGrid.Entity.Configuration;
    using ArchestrA.AlarmGrid.Logic.AlarmManager;
    using ArchestrA.AlarmGrid.UI.Shared;
    using ArchestrA.AlarmGrid.UI.Shared.Util;
    using ArchestrA.Visualization.GraphicLibraryPublic;

    using ArchestrA.AlarmGrid.Common.Util;
    using System.Security.Cryptography;
    #endregion

    /// <summary>
    /// The client control for the Alarm and Event grid.
    /// </summary>
    public partial class AlarmClient : UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        /// <summary>
        /// This query timeout is in seconds.
        /// </summary>
        public static readonly int QUERY_TIMEOUT = 120;

        /// <summary>
        /// Event that occurs when a current alarm has been fetched.
        /// </summary>
        /// <param name="alarmList">The alarm list.</param>
        public delegate void GetAlarmsCompleteDelegate(List<Alarm> alarmList);


        /// <summary>
        /// The delegate to get the current alarms.
        /// </summary>
        /// <param name="sqlAlarmProvider">The SQL data provider.</param>
        /// <param name="sqlQuery">The SQL query.</param>
        /// <param name="backupTable">The backup table.</param>
        /// <returns>The list of active alarm.</returns>
        public delegate List<Alarm> AlarmListDelegate(ArchestrA.HistClient.Database.ISQLDataProvider sqlAlarmProvider, string sqlQuery, DataTable backupTable);
        public delegate List<Alarm> CurrentAlarmsListDelegate(AlarmMgrDataProviderCOM.AlarmRecord[] alarms, int percentQuery);
        public delegate void SetAlarmListDelegate(List<Alarm> alarmList);

        /// <summary>
        /// The kind of request made to the alarm provider.
        /// </summary>
        private enum RequestType
        {
            Subscribe,
            Desubscribe,
            ActiveAlarm,
            AlarmChange
        }

        /// <summary>
        /// Delegate definition for the watcher changed event.
        /// </summary>
        /// <param name="alarms">The changed alarms.</param>
        /// <param name="percent">The query percentage.</param>
        /// <param name="error">The error, if any.</param>
        private delegate void WatcherChangedEventHandler(AlarmMgrDataProviderCOM.AlarmRecord[] alarms, int percent, Exception error);

        /// <summary>
        /// Delegate definition for the Filling the grid for History Events event.
        /// </summary>
        /// <param name="alarmList">List of alarms to be filled</param>
        /// <param name="statusCode">The status of the query response.</param>
        private delegate void FillRESTAlarmInGridDelegate(ReadOnlyCollection<SlimEvent> alarmList, ConnectStatus statusCode);

        /// <summary>
        /// Delegate definition for the retrieving alarm events using REST event.
        /// </summary>
        /// <param name="statusCode">The status of the data retrieval operation.</param>
        /// <returns>List of alarms retrieved from the REST source.</returns>
        private delegate ReadOnlyCollection<SlimEvent> RetrieveAlarmEventsUsingRESTDelegate(ref ConnectStatus statusCode);

        /// <summary>
        /// Check Database connection and create view
        /// </summary>
        /// <param name="domain">historian server's domain</param>
        /// <param name="server">historian server</param>
        /// <param name="dbName">database name</param>
        /// <param name="userName">Username to connect</param>
        /// <param name="password">password to connect</param>
        /// <param name="authenticationMode">mode to connect</param>		
        /// <returns>Result of Async call</returns>
        private delegate SQLDB CheckSQLConnectionAndViewDelegate(string domain, string server, string dbName, string userName, string password, SQLServerAuthenticationMode authenticationMode);

        /// <summary>
        /// Check History blocks connection delegate
        /// </summary>
        /// <param name="domain">historian server's domain</param>
        /// <param name="server">historian server</param>
        /// <param name="dbName">database name</param>
        /// <param name="userName">Username to connect</param>
        /// <param name="password">password to connect</param>
        /// <param name="authenticationMode">mode to connect</param>
        /// <returns>Result of Async call</returns>
        private delegate HistoryBlocksDB CheckHistoryBlocksConnectionDelegate(string domain, string server, string dbName, string userName, string password, SQLServerAuthenticationMode authenticationMode);

        /// <summary>
        /// set CheckSQLConnectionAndView delegate
        /// </summary>
        /// <param name="sqlDB">sqldb</param>
        private delegate void SetCheckSQLConnectionAndViewDelegateComplete(SQLDB sqlDB);

        /// <summary>
        /// Set HistoryBlocksConnection delegate
        /// </summary>
        /// <param name="sqlDB">sqldb</param>
        private delegate void SetHistoryBlocksConnectionDelegateComplete(HistoryBlocksDB sqlDB);

        /// <summary>
        /// the delegate to handle the language change event
        /// </summary>
        private delegate void LanguageChangeHandler();

        /// <summary>
        /// Type of SQLDB
        /// </summary>    
        public struct SQLDB
        {
            /// <summary>
            /// This holds the outcome of one database and view check. historianPartner is the
            /// partner name reported by or chosen for the server.
            /// </summary>
            public SQLMode sqlMode;
            public bool IsDbExist;
            public bool IsCreateViewSuccess;
            public string historianPartner;            
        }

        /// <summary>
        /// HistoryBlocks' Database
        /// </summary>    
        public struct HistoryBlocksDB
        {
            public string historianPartner;
            public string Error;
        }

        #region Private Methods

        /// <summary>
        /// Check for the connection status for sql database and view
        /// </summary>
        /// <param name="sqldb">sqldb </param>        
        private void CheckSQLConnectionAndViewCompleted(SQLDB sqldb)
        {
            SQLServerAuthenticationMode authenticationMode;
            // The configured authentication text is compared without regard to case. Any other
            // value leaves the method with no status change and with the requery button left as it
            // was.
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
            else return;

            // The database was not reached on the current server. A partner switch is tried only
            // when partner information is stored.
            if (!sqldb.IsDbExist)
            {
                if (!fentevexConfiguration.IsServerFileExists())
                {
                    // No partner information is stored, so switching to a partner is not possible.
                    bConnect = false;
                    m_AlarmControlGrid.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), Common.Constants.ConnectStatus.NotConnected.ToString());
                    MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("Error_ServerUnreachable"));
                    m_AlarmControlGrid.AlarmStatusManager.SetDisconnectInfo();
                    m_ColumnsManager.BindColumns();
                    staAlarmStatusBar.BtnRequery.Enabled = true;
                    return;
                }

                // This toggles to the other node before it is checked again. A failed check leaves
                // ConnectedServer on the node that was just tried.
                SwapPrimaryToPartner();

                #region checkPartner
                SQLMode sqlMode = SQLMode.Detailed;
                bool isDbExistCurrentIteration = false;
                bool isViewCompletedCurrentIteration = false;
                string partnerCurrentStatus = string.Empty;

                if (!CheckSQLConnectionAndView(m_AlarmControlGrid.Domain, ConnectedServer,
                                                    Database.Name, Database.UserID, Database.Password,
                                                    authenticationMode,
                                                    out sqlMode, out isDbExistCurrentIteration, out isViewCompletedCurrentIteration, out partnerCurrentStatus))
                {
                    bConnect = false;
                    m_AlarmControlGrid.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), Common.Constants.ConnectStatus.NotConnected.ToString());
                    MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("Error_ServerUnreachable"));
                    m_AlarmControlGrid.AlarmStatusManager.SetDisconnectInfo();
                    m_ColumnsManager.BindColumns();
                    staAlarmStatusBar.BtnRequery.Enabled = true;
                    return;
                }

                // While on the partner, the connected server itself counts as the partner name.
                // Otherwise the partner name comes from the check.
                if (HistorianServerNode == FENTEVEXConfiguration.HistorianNode.Partner)
                    sqldb.historianPartner = ConnectedServer;
                else
                    sqldb.historianPartner = partnerCurrentStatus;

                sqldb.IsCreateViewSuccess = isViewCompletedCurrentIteration;
                #endregion
            }

            if (sqldb.IsCreateViewSuccess)
            {
                // An empty ConnectedServer falls back to the primary server.
                if (string.IsNullOrEmpty(ConnectedServer))
                {
                    ConnectedServer = Database.ServerName;
                    HistorianServerNode = FENTEVEXConfiguration.HistorianNode.Primary;
                }

                //Check if connectedServer is Unified Historian:
                if (fentevexConfiguration.IsUnifiedHistorian(m_AlarmControlGrid.Domain, ConnectedServer, Database.Name, Database.UserID, Database.Password, authenticationMode))
                {
                    //update the config file to reflect the parter information if it is a UH or store-and-forward blocks. this part will not be executed for short term history
                    if (HistorianServerNode != FENTEVEXConfiguration.HistorianNode.Partner)
                    {
                        // The stored partner name is rewritten only when the primary reports a
                        // different one, so the file is not written on every connect.
                        if (!string.Equals(fentevexConfiguration.GetPartnerServerName(Database.ServerName), sqldb.historianPartner))
                        {
                            fentevexConfiguration.Add(Database.ServerName, sqldb.historianPartner);
                        }
                    }
                    

                    //check if the Connected server is running
                    FENTEVEXConfiguration.HistorianState stateOfServer = FENTEVEXConfiguration.HistorianState.ShutDown;

                    bool isHistorianConfigured;
                    bool shouldUpdatePartnerConnection;
                    if (!fentevexConfiguration.IsHistorianRunning(m_AlarmControlGrid.Domain, ConnectedServer, Database.Name, Database.UserID, Database.Password, authenticationMode, out stateOfServer))
                    {
                        FENTEVEXConfiguration.HistorianState partnerState;

                        // The historian on the connected server is not running. The other node is
                        // probed, and that probe already swaps ConnectedServer.
                        if (!CheckConnectedServerOnHistorianFailue(authenticationMode, out partnerState, out isHistorianConfigured, out shouldUpdatePartnerConnection))
                        {
                            // This branch is for when the other node could not be confirmed as
                            // running. The probe's swap is undone or kept depending on which node
                            // is configured and which states are down.
                            if (shouldUpdatePartnerConnection && !isHistorianConfigured)
                            {
                                //Secondary is configured and Primary isn't. Stick with Secondary
                                SwapPrimaryToPartner();
                            }
                            else if (shouldUpdatePartnerConnection && isHistorianConfigured
                                && (partnerState == FENTEVEXConfiguration.HistorianState.ShutDown))
                            {
                                //The connectedServer is the one that is down, so we need to swap servers.
                                if (stateOfServer == FENTEVEXConfiguration.HistorianState.ShutDown)
                                {
                                    //both servers is down, so use the primary.
                                    ConnectedServer = Database.ServerName;
                                    HistorianServerNode = FENTEVEXConfiguration.HistorianNode.Primary;
                                }
                                else //otherwise stick with the running server. 
                                {
                                    SwapPrimaryToPartner();
                                }
                            }
                            else if (shouldUpdatePartnerConnection && isHistorianConfigured
                                && (partnerState == FENTEVEXConfiguration.HistorianState.ReadOnly))
                            {
                                // When both nodes are read-only, the primary is used. When only
                                // the partner is read-only, the probe's swap is kept.
                                if (stateOfServer == FENTEVEXConfiguration.HistorianState.ReadOnly)
                                {
                                    ConnectedServer = Database.ServerName;
                                    HistorianServerNode = FENTEVEXConfiguration.HistorianNode.Primary;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A server that is not a Unified Historian never uses a partner.
                    ConnectedServer = Database.ServerName;
                    HistorianServerNode = FENTEVEXConfiguration.HistorianNode.Primary;
                }
                // On the first connect, the data provider is created and the first query is run.
                // Later connects only start a requery.
                if (!isStarting)
                {
                    StartRequery();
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
                bConnect = false;
                m_AlarmControlGrid.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), Common.Constants.ConnectStatus.NotConnected.ToString());
                m_AlarmControlGrid.AlarmStatusManager.SetDisconnectInfo();
                m_ColumnsManager.BindColumns();
                staAlarmStatusBar.BtnRequery.Enabled = true;
                return;
            }

            // The requery button is turned on again at the end of every path, so the user can
            // always retry.
            staAlarmStatusBar.BtnRequery.Enabled = true;
        }

        /// <summary>
        /// Swap Primary to Partner
        /// </summary>        
        private void SwapPrimaryToPartner()
        {
            // This toggles between the primary and the partner. The partner name may be empty when
            // none is stored, and callers check for that.
            if (HistorianServerNode == FENTEVEXConfiguration.HistorianNode.Partner)
            {
                ConnectedServer = Database.ServerName;
                HistorianServerNode = FENTEVEXConfiguration.HistorianNode.Primary;
            }
            else
            {
                ConnectedServer = fentevexConfiguration.GetPartnerServerName(Database.ServerName);
                HistorianServerNode = FENTEVEXConfiguration.HistorianNode.Partner;
            }
        }


        /// <summary>
        /// Check HistoryBlocks Connection
        /// </summary>
        /// <param name="authenticationMode">authentication type</param>
        /// <param name="historianState">historian state</param>
        /// <param name="isHistorianConfigured">indicates if another secondary is configured</param>
        /// <returns>the value indicating if the swapped server is running</returns>
        private bool CheckConnectedServerOnHistorianFailue(SQLServerAuthenticationMode authenticationMode, out FENTEVEXConfiguration.HistorianState historianState, out bool isHistorianConfigured)
        {
            // The swap happens at the start. When the partner name is empty, the code goes back to
            // the primary and reports it as not configured.
            SwapPrimaryToPartner();//if we are here, either of the servers is down

            if (HistorianServerNode == FENTEVEXConfiguration.HistorianNode.Partner)
            {
                if (string.IsNullOrEmpty(ConnectedServer))
                {
                    ConnectedServer = Database.ServerName;
                    HistorianServerNode = FENTEVEXConfiguration.HistorianNode.Primary;
                    historianState = FENTEVEXConfiguration.HistorianState.ShutDown;
                    isHistorianConfigured = false;                    
                    return false;
                }
            }
            string error = string.Empty;
            if (!CheckHistoryBlocksConnection(m_AlarmControlGrid.Domain, ConnectedServer, Database.Name, Database.UserID, Database.Password, authenticationMode, out error))
            {
                historianState = FENTEVEXConfiguration.HistorianState.ShutDown;
                isHistorianConfigured = true;                
                return false;
            }
            else
            {
                // Here the running state is checked against a database named "Runtime", not
                // Database.Name.
                if (!fentevexConfiguration.IsHistorianRunning(m_AlarmControlGrid.Domain, ConnectedServer, "Runtime", Database.UserID, Database.Password, authenticationMode, out historianState))
                {
                    isHistorianConfigured = true;                    
                    return false;
                }
                else
                {
                    isHistorianConfigured = true;                    
                    return true;
                }
            }
        }

        /// <summary>
        /// Check Connected Server On Historian Failue
        /// </summary>
        /// <param name="authenticationMode">authentication mode</param>
        /// <param name="historianState">historian state</param>
        /// <param name="isDBExists">is db exists</param>
        /// <param name="isHistorianConfigured">is historian configured</param>
        /// <returns>the value indicating if the swapped server is running</returns>
        private bool CheckConnectedServerOnHistorianFailue(SQLServerAuthenticationMode authenticationMode, out FENTEVEXConfiguration.HistorianState historianState, out bool isDBExists, out bool isHistorianConfigured)
        {
            SwapPrimaryToPartner();//if we are here, either of the servers is down

            if (HistorianServerNode == FENTEVEXConfiguration.HistorianNode.Partner)
            {
                if (string.IsNullOrEmpty(ConnectedServer))
                {
                    ConnectedServer = Database.ServerName;
                    HistorianServerNode = FENTEVEXConfiguration.HistorianNode.Primary;
                    historianState = FENTEVEXConfiguration.HistorianState.ShutDown;
                    isDBExists = false;
                    isHistorianConfigured = false;                    
                    return false;
                }
            }

            SQLMode sqlMode = SQLMode.Detailed;
            bool isDbExistCurrentIteration = false;
            bool isViewCompletedCurrentIteration = false;
            string partnerCurrentStatus = string.Empty;

            // A failed connection reports the swapped node as shut down but configured. Callers
            // use this to choose which node to keep.
            if (!CheckSQLConnectionAndView(m_AlarmControlGrid.Domain, ConnectedServer,
                                                Database.Name, Database.UserID, Database.Password,
                                                authenticationMode,
                                                out sqlMode, out isDbExistCurrentIteration, out isViewCompletedCurrentIteration, out partnerCurrentStatus))
            {
                historianState = FENTEVEXConfiguration.HistorianState.ShutDown;
                isDBExists = false;
                isHistorianConfigured = true;                
                return false;
            }
            else
            {
                if (!fentevexConfiguration.IsHistorianRunning(m_AlarmControlGrid.Domain, ConnectedServer, "Runtime", Database.UserID, Database.Password, authenticationMode, out historianState))
                {
                    // The database is reachable but the historian is not running. historianState
                    // holds the state that was reported.
                    isDBExists = true;
                    isHistorianConfigured = true;                    
                    return false;
                }
                else
                {
                    isDBExists = true;
                    isHistorianConfigured = true;                    
                    return true;
                }
            }
        }
        /// <summary>
        /// Call back to get the alarm data from the sql history blocks.
        /// </summary>
        /// <param name="alarms">alarm data</param>
        private void OnAlarmChanged(AlarmMgrDataProviderCOM.AlarmRecord[] alarms, int percentQuery, Exception error)
        {
            // Only an error of exactly type ApplicationException, and not a subclass, switches the
            // next request to a full active-alarm query. Other errors go on to the checks below.
            if (error != null && error.GetType() == typeof(ApplicationException))
            {
                isAlarmHandled = true;
                requestType = RequestType.ActiveAlarm;
                timer1.Enabled = true;
            }
            else if (alarms == null)
            {
                timer1.Enabled = true;
                isAlarmHandled = true;
                m_iPercentQuery = percentQuery;
                UpdateStatPerc(percentQuery);
                m_AlarmStatusManager.SetPercentData();
            }
            else
            {
                // The timer is stopped while the worker runs, so change batches do not overlap.
                // The completion handler turns it on again.
                timer1.Enabled = false;
                if (alarms.Length > 0)
                {
                    m_iPercentQuery = percentQuery;
                    InitAlarmChangesAsyncCall(alarms, percentQuery);
                }
                else
                {
                    m_iPercentQuery = percentQuery;
                    UpdateStatPerc(percentQuery);
                    m_AlarmStatusManager.SetStatusBarData();
                    timer1.Enabled = true;
                    isAlarmHandled = true;
                }
            }
        }

        /// <summary>
        /// Call back to get the active alarm data from the sql history blocks.
        /// </summary>
        /// <param name="alarms">alarm data</param>
        /// <param name="percentQuery">percent query</param>
        private void OnAlarmActive(AlarmMgrDataProviderCOM.AlarmRecord[] alarms, int percentQuery)
        {
            try
            {
                // A null active-alarm result moves on to change polling and leaves the grid as it
                // was.
                if (alarms == null)
                {
                    requestType = RequestType.AlarmChange;                        
                    timer1.Enabled = true;
                    isAlarmHandled = true;
                    return;
                }
                timer1.Enabled = false;
                m_iPercentQuery = percentQuery;
                InitActiveAlarmsListAsyncCall(alarms, percentQuery);
            }
            catch (Exception e)
            {
                // Only the trace log records this. The timer may stay off if the async call failed
                // before starting.
                MessageUtil.LogTraceMessage("GetActiveAlarm:" + e.Message + "Stack:" + e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Applies the changed alarm records to the backup table
        /// and to the list of visible alarms.
        /// </summary>
        /// <param name="alarmrecs">The changed alarm records.</param>
        /// <param name="percentQuery">percent query</param>
        /// <returns>The updated list of visible alarms.</returns>
        private List<Alarm> ApplyAlarmChangesAsync(AlarmMgrDataProviderCOM.AlarmRecord[] alarmrecs, int percentQuery)
        {
            //convert the data into a temporary list.
            Alarm newAlarmFromDataBase = null;
            Alarm newAlarm = null;
            DataRow newAlarmRow;
            DataTable tempTemplate = null;
            AlarmControlType controlClientMode = (AlarmControlType)ClientMode;

            #region tempTable
            if (m_runtimetable != null)
            {
                // Copies every row, not only the ones that pass the user filter, through a
                // separate unfiltered view, so the bound default view is left untouched. Without
                // this the backup table would lose hidden alarms and they would never come back
                // when the filter changes.
                m_backupTable = new DataView(m_runtimetable).ToTable();
            }
            else
            {
                m_backupTable = ColumnsManager.InitAlarmTable();
            }
            #endregion tempTable

            // This is the same list object that is stored in the UI context. The worker thread
            // changes it in place, before ApplyAlarmChangesCompleted stores it again on the UI
            // thread.
            List<Alarm> tempAlarmList = (List<Alarm>)UIContext.GetParameter(ContextKey.VisibleAlarm.ToString());

            try
            {
                tempTemplate = ColumnsManager.InitAlarmTable();

                // While the grid is frozen, only the visible alarm list is changed. The backup
                // table copied above is left as it was, so the frozen grid does not move.
                if (AlarmStatusManager.IsFrozen())
                {
                    foreach (AlarmMgrDataProviderCOM.AlarmRecord alarmrec in alarmrecs)
                    {
                        newAlarm = GetAlarmFromList(tempAlarmList, alarmrec, controlClientMode);
                        #region Check If ONSCAN Event
                        //ONSCAN means remove the old alarm, as it will be added as the new alarm later
                        if ((int)alarmrec.ar_Transition == 128 || (int)alarmrec.ar_Transition == 256)
                        {
                            if (newAlarm != null)
                            {
                                tempAlarmList.Remove(newAlarm);
                            }
                        }
                        #endregion Check If ONSCAN Event
                        else
                        {
                            #region Handle Alarm Adding
                            // Here the type test ignores case and surrounding spaces. The unfrozen
                            // branch below compares exactly with "INVALID".
                            if (string.Compare(alarmrec.ar_Type.Trim(), "invalid", true) == 0)
                            {
                                continue;
                            }
                            if (newAlarm == null)
                            {
                                //add from the historian
                                newAlarm = AlarmDataHelper.ConvertAlarmRecordToAlarm(alarmrec);
                                tempAlarmList.Add(newAlarm);
                                newAlarmFromDataBase = newAlarm;
                            }
                            else
                            {
                                //when an alarm is removed from the list, the counter of Transition goes bad. Hence remove it from the list that is used to view alarms and add new altered alarm in the list. Both the lists are synchronized. Assumption: Only one alarm with a given id and transition is present thru the whole time.                            
                                tempAlarmList.Remove(newAlarm);
                                newAlarm = AlarmDataHelper.ConvertAlarmRecordToAlarm(alarmrec);
                                tempAlarmList.Add(newAlarm);
                            }
                            #endregion Add one or Replace one
                        }
                    }
                }
                else
                {
                    foreach (AlarmMgrDataProviderCOM.AlarmRecord alarmrec in alarmrecs)
                    {
                        newAlarm = GetAlarmFromList(tempAlarmList, alarmrec, controlClientMode);
                        #region Check If ONSCAN Event
                        //ONSCAN means remove the old alarm, as it will be added as the new alarm later                        
                        if ((int)alarmrec.ar_Transition == 128 || (int)alarmrec.ar_Transition == 256)
                        {
                            if (newAlarm != null)
                            {
                                newAlarmRow = GetAlarmRow(m_backupTable, newAlarm, controlClientMode);
                                if (newAlarmRow != null) 
                                {
                                    m_backupTable.Rows.Remove(newAlarmRow);
                                }
                                
                                tempAlarmList.Remove(newAlarm);
                            }
                        }
                        #endregion Check If ONSCAN Event
                        else
                        {
                            #region Handle Alarm addition
                            if (alarmrec.ar_Type.Equals("INVALID"))
                            {
                                continue;
                            }
                            if (newAlarm == null)
                            {
                                //add from the Server
                                newAlarm = AlarmDataHelper.ConvertAlarmRecordToAlarm(alarmrec);
                                newAlarmRow = ColumnsManager.CreateNewRowFromalarm(m_backupTable, newAlarm);
                                m_backupTable.Rows.Add(newAlarmRow);
                                // Only newly added alarms go into tempTemplate. It is used just to
                                // choose which new alarm to scroll to and raise an event for.
                                tempTemplate.Rows.Add(ColumnsManager.CreateNewRowFromalarm(tempTemplate, newAlarm));
                                tempAlarmList.Add(newAlarm);
                                newAlarmFromDataBase = newAlarm;
                            }
                            else
                            {
                                // replace
                                //when an alarm is removed from the list, the counter of Transition goes bad. Hence remove it from the list that is used to view alarms and add new altered alarm in the list. Both the lists are synchronized. Assumption: Only one alarm with a given id and transition is present thru the whole time.                                
                                newAlarmRow = GetAlarmRow(m_backupTable, newAlarm, controlClientMode);
                                tempAlarmList.Remove(newAlarm);
                                newAlarm = AlarmDataHelper.ConvertAlarmRecordToAlarm(alarmrec);
                                tempAlarmList.Add(newAlarm);
                                if (newAlarmRow != null)
                                {
                                    // When the list has the alarm but the backup table has no row
                                    // for it, only the list is updated. The grid then shows the
                                    // old row until the next full rebuild.
                                    ColumnsManager.CopyAlarmToRow(newAlarmRow, newAlarm);
                                }
                            }
                            #endregion Add
                        }
                    }
                    // to avoid filter and sort, just copy them from backupTable
                    m_backupTable.DefaultView.Sort = SortingManager.GetDataSetSortScript();
                    m_backupTable.DefaultView.RowFilter = string.Empty;
                    // ToTable on a sorted, unfiltered view makes a new table already in grid sort
                    // order. The grid then shows the rows sorted without sorting them again, and
                    // m_backupTable becomes that new table.
                    m_backupTable = m_backupTable.DefaultView.ToTable();
                }
                //if new Alarm exist, then set the new alarm parameters
                if (newAlarmFromDataBase != null)
                {
                    DataView tempView = new DataView(tempTemplate);
                    string runtimeFilter = GetRuntimeFilter().FilterScript;
                    // A runtime filter longer than 8000 characters is not applied here. The
                    // new-alarm pick then runs on all new rows, not just the filtered ones.
                    if (runtimeFilter == null || runtimeFilter.Length <= 8000)
                    {
                        tempView.RowFilter = runtimeFilter;
                    }
                    tempTemplate = tempView.ToTable();
                    if (tempTemplate.Rows.Count > 0)
                    {
                        // The last row of the filtered template is taken as the newest new alarm.
                        // When the filter removes every new row, m_newAlarm stays null, so no
                        // scroll and no new-alarm event follow.
                        m_newAlarm = ColumnsManager.GetAlarmFromDataRow(tempTemplate.Rows[tempTemplate.Rows.Count - 1]);
                    }
                    else
                    {
                        m_newAlarm = null;
                    }

                }
            }
            catch (Exception e)
            {
                MessageUtil.LogTraceMessage(
                    "Get Changed Alarm error, the reason is:" + e.Message);
            }
            finally
            {
                if (tempTemplate != null)
                {
                    tempTemplate.Dispose();
                    tempTemplate = null;
                }
            }

            // On an exception the partly changed list is still returned, and the callback binds
            // it.
            return tempAlarmList;
        }

        /// <summary>
        /// Starts the asynchronous processing of the changed alarms.
        /// </summary>
        /// <param name="alarms">alarms</param>           
        /// <param name="percentQuery">percent query</param>           
        private void InitAlarmChangesAsyncCall(AlarmMgrDataProviderCOM.AlarmRecord[] alarms, int percentQuery)
        {
            CurrentAlarmsListDelegate dlgtGetAlarms = new CurrentAlarmsListDelegate(ApplyAlarmChangesAsync);
            AsyncCallback getAlarmsCallback = new AsyncCallback(AlarmChangesListCallback);
            try
            {
                IAsyncResult ar = dlgtGetAlarms.BeginInvoke(alarms, percentQuery, getAlarmsCallback, dlgtGetAlarms);
                contextMenu.SetAsyncResult(ar);
            }
            catch (Exception e)
            {
                MessageUtil.LogErrorMessage("InitAlarmChangesAsyncCall(): " + e.Message);
            }
        }

        /// <summary>
        /// This method will be called when the all of the filtering
        /// sorting is done. 
        /// To update the UI and the data set, call this method.
        /// </summary>
        /// <param name="alarmList">Given the alarmList to refresh the grid</param>        
        private void ApplyAlarmChangesCompleted(List<Alarm> alarmList)
        {
            try
            { 
                grdFENTEVEX.BeginUpdate();
                if (m_runtimetable != null)
                {
                    m_runtimetable.Dispose();
                }                
                // Ownership of m_backupTable moves to m_runtimetable. The old runtime table is
                // disposed first, so the two fields now point at the same table until the next
                // change batch copies it.
                m_runtimetable = m_backupTable;                
                if (ColumnsManager.StartDataBind())
                {
                    UIContext.AddParameter(ContextKey.VisibleAlarm.ToString(), alarmList);

                    // The selected alarm IDs are saved before the data source is swapped.
                    // Rebinding clears the grid selection, and the IDs are used to select the rows
                    // again afterwards.
                    List<string> selectedAlarmIDList = GetAlarmIDsOfSelectedRows();
                    // The filter is cleared before the new source is bound, so the old filter is
                    // not applied to the new table. The real filter is set again after the
                    // selection has been restored.
                    bindingSource1.Filter = "";
                    bindingSource1.DataSource = m_runtimetable;
                    grdFENTEVEX.DataSource = bindingSource1;

                    if (selectedAlarmIDList != null)
                    {
                        SelectAlarmRows(selectedAlarmIDList);
                        selectedAlarmIDList.Clear();
                        selectedAlarmIDList = null;
                    }

                    string filter = GetTableFilter();
                    // The length check is made on GetRuntimeFilter().FilterScript, not on the
                    // filter returned by GetTableFilter().
                    if (filter == null || GetRuntimeFilter().FilterScript.Length <= 8000)
                    {
                        bindingSource1.Filter = filter;
                    }
                    else
                    {
                        MessageUtil.LogWarningMessage(FENTEVEX_Error.Warning_FilterLimitExceed);
                    }
                    m_ColorManager.SetGridControlColor(ColorProperties.All);
                    grdFENTEVEX.Rows.ExpandAll(true);
                    SortingManager.SortColumns();
                    //AutoScroll when new events are added
                    if (m_newAlarm != null)
                    {
                        if (m_AutoScroll == true)
                        {
                            ScrollToNewAlarm(m_newAlarm);
                        }
                        TriggerNewAlarmEvent();
                        // m_newAlarm is reset so the same alarm does not trigger a scroll or event
                        // again on the next batch.
                        m_newAlarm = null; //set back to null for next alarm
                    }
                    grdFENTEVEX.ActiveRow = null;
                    ColumnsManager.AfterDataBind();                    
                }
                HandleNoRecordWarning();
                grdFENTEVEX.ActiveRow = null;
            }
            catch (Exception e)
            {
                MessageUtil.LogTraceMessage("Get Changed Alarm error, the reason is:" + e.Message);
            }
            finally
            {
                grdFENTEVEX.EndUpdate();
            }
            UpdateStatPerc(m_iPercentQuery);
            AlarmStatusManager.SetStatusBarData();
            HandleUnackFlashTimer();
            // The poll timer is turned on again only at the end, so a new request cannot start
            // while this batch is still being bound.
            timer1.Enabled = true;
            isAlarmHandled = true;
        }

        /// <summary>
        /// Call back to get the alarm data from the CurrentAlarms.
        /// </summary>
        /// <param name="ar">IAsyncResult</param>
        public void AlarmChangesListCallback(IAsyncResult ar)
        {
            // After closing starts, EndInvoke is not called and the result is dropped, so the
            // control is not touched while it is being torn down.
            if (isClosing) return;

            try
            {
                CurrentAlarmsListDelegate dlgtGetAlarms = (CurrentAlarmsListDelegate)ar.AsyncState;
                List<Alarm> alarmList = dlgtGetAlarms.EndInvoke(ar);
                if (this.InvokeRequired)
                {
                    GetAlarmsCompleteDelegate getAlarms = new GetAlarmsCompleteDelegate(ApplyAlarmChangesCompleted);
                    // The worker thread hands the result to the UI thread with Invoke, because the
                    // grid and the binding source may only be touched there. Invoke blocks this
                    // worker until the grid is updated.
                    this.Invoke(getAlarms, alarmList);
                }
                else
                {
                    ApplyAlarmChangesCompleted(alarmList);
                }
            }
            catch (Exception e)
            {
                MessageUtil.LogErrorMessage("AlarmChangesListCallback:" + e.Message + "Stack:" + e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// This method will be called when the all of the filtering
        /// sorting is done. 
        /// To update the UI and the data set, call this method.
        /// </summary>
        /// <param name="alarmList">Given the alarmList to refresh the grid</param>        
        private void GetActiveAlarmsListCompleted(List<Alarm> alarmList)
        {
            try
            {
                m_UIContext.AddParameter(ContextKey.VisibleAlarm.ToString(), alarmList);
                if (!m_AlarmStatusManager.IsFrozen())
                {
                    if(ColumnsManager.StartDataBind())
                    {
                        if (m_runtimetable != null)
                        {
                            m_runtimetable.Dispose();
                        }
                        m_runtimetable = m_backupTable;
                        try
                        {
                            grdFENTEVEX.BeginUpdate();
                            bindingSource1.Filter = "";
                            bindingSource1.DataSource = m_runtimetable;
                            grdFENTEVEX.DataSource = bindingSource1;
                            string filter = GetTableFilter();
                            if (filter == null || GetRuntimeFilter().FilterScript.Length <= 8000)
                            {
                                bindingSource1.Filter = filter;
                            }
                            else
                            {
                                MessageUtil.LogWarningMessage(FENTEVEX_Error.Warning_FilterLimitExceed);
                            }
                            m_ColorManager.SetGridControlColor(ColorProperties.All);
                            grdFENTEVEX.Rows.ExpandAll(true);
                            SortingManager.SortColumns();
                        }
                        catch (Exception e)
                        {
                            MessageUtil.LogTraceMessage("Filtering or Sorting Problem : " + e.Message);
                        }
                        finally
                        {
                            grdFENTEVEX.EndUpdate();
                        }
                        ColumnsManager.AfterDataBind();
                    }
                    HandleNoRecordWarning();
                }
                grdFENTEVEX.ActiveRow = null;
            }

            catch (Exception e)
            {
                MessageUtil.LogTraceMessage("GetActiveAlarm:" + e.Message + "Stack:" + e.StackTrace.ToString());
            }
            finally
            {
                // timer3 is first turned on after the first active-alarm load, even when that load
                // failed.
                if (!timer3.Enabled)
                {
                    timer3.Enabled = true;
                }
            }

            UpdateStatPerc(m_iPercentQuery);
            AlarmStatusManager.SetStatusBarData();
            HandleUnackFlashTimer();
            // After the first full active-alarm load, later ticks ask only for changes.
            requestType = RequestType.AlarmChange;
            timer1.Enabled = true;
            isAlarmHandled = true;
        }

        /// <summary>
        /// This method creates a new list using the given alarm records.
        /// every record will be copied into a new alarm, and put into the return list
        /// </summary>
        /// <param name="alarmrecs">Given the alarm records to convert</param>        
        /// <param name="percentQuery">percent query</param>
        private List<Alarm> GetActiveAlarmsListAsync(AlarmMgrDataProviderCOM.AlarmRecord[] alarmrecs, int percentQuery)
        {
            List<Alarm> alarmList = new List<Alarm>();
            try
            {
                alarmList = AlarmDataHelper.ConvertAlarmRecordToAlarm(alarmrecs);
                if (!m_AlarmStatusManager.IsFrozen())
                {
                    // A frozen grid keeps its old backup table. The visible list in the context is
                    // still replaced by the caller.
                    m_backupTable = ColumnsManager.InitAlarmTable();
                    if (alarmList != null && m_backupTable != null)
                    {
                        DataRow newTableRow;
                        foreach (Alarm anAlarm in alarmList)
                        {
                            newTableRow = m_backupTable.NewRow();
                            m_backupTable.Rows.Add(ColumnsManager.CopyAlarmToRow(newTableRow, anAlarm));
                        }
                        m_backupTable.DefaultView.Sort = SortingManager.GetDataSetSortScript();
                        m_backupTable.DefaultView.RowFilter = "";
                        // This gives a sorted, unfiltered copy, the same as in
                        // ApplyAlarmChangesAsync.
                        m_backupTable = m_backupTable.DefaultView.ToTable();
                    }
                }
            }
            catch (Exception exception)
            {
                m_RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_ConvertAlarmList", exception.Message));
            }
            return alarmList;
        }

        /// <summary>
        /// Starts the asynchronous retrieval of the list of active alarms.
        /// </summary>
        /// <param name="alarms">alarms</param>           
        /// <param name="percentQuery">percent query</param>           
        private void InitActiveAlarmsListAsyncCall(AlarmMgrDataProviderCOM.AlarmRecord[] alarms, int percentQuery)
        {
            CurrentAlarmsListDelegate dlgtGetAlarms = new CurrentAlarmsListDelegate(GetActiveAlarmsListAsync);
            AsyncCallback getAlarmsCallback = new AsyncCallback(GetActiveAlarmsListCallback);
            try
            {
                IAsyncResult ar = dlgtGetAlarms.BeginInvoke(alarms, percentQuery, getAlarmsCallback, dlgtGetAlarms);
                contextMenu.SetAsyncResult(ar);
            }
            catch (Exception e)
            {
                MessageUtil.LogErrorMessage("InitActiveAlarmsListAsyncCall: " + e.Message);
            }
        }

        /// <summary>
        /// Call back to get the alarm data from the CurrentAlarms.
        /// </summary>
        /// <param name="ar">IAsyncResult</param>
        public void GetActiveAlarmsListCallback(IAsyncResult ar)
        {
            if (isClosing) return;

            try
            {
                CurrentAlarmsListDelegate dlgtGetAlarms = (CurrentAlarmsListDelegate)ar.AsyncState;
                List<Alarm> alarmList = dlgtGetAlarms.EndInvoke(ar);
                if (this.InvokeRequired)
                {
                    GetAlarmsCompleteDelegate getAlarms = new GetAlarmsCompleteDelegate(GetActiveAlarmsListCompleted);
                    this.Invoke(getAlarms, alarmList);
                }
                else
                {
                    GetActiveAlarmsListCompleted(alarmList);
                }
            }
            catch (Exception e)
            {
                MessageUtil.LogErrorMessage("GetActiveAlarmsListCallback:" + e.Message + "Stack:" + e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Get Unique Id for a Row in the Grid
        /// </summary>
        /// <param name="datarow">data row view</param>
        /// <returns>unique id</returns>
        public string GetUniqueID(DataRowView datarow)
        {
            string uniqueId = string.Empty;
            // The key is AlarmID, then state and type, joined with no separator. For example "42",
            // "ACK" and "HI" give "42ACKHI". Different values could give the same key.
            uniqueId = datarow[GridColumnName.AlarmID.ToString()].ToString();
            uniqueId += datarow[GridColumnNameBak.StateBak.ToString()].ToString();
            uniqueId += datarow[GridColumnNameBak.TypeBak.ToString()].ToString();
            return uniqueId;
        }

        #endregion
    }
}
