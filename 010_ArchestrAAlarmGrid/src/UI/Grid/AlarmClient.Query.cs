/*
 * Drives how the alarm grid gets its rows, by one of three routes: a live subscription to an alarm
 * manager data provider in distributed alarm mode, a SQL query against a historian alarm view run
 * on a background delegate, or a REST call to the historian. StartQueryAlarms wires the timers
 * once and validates the configuration. For historical data it then starts an asynchronous
 * connection check; for distributed alarms it creates and subscribes the provider and calls
 * QueryAlarm. REST results and provider completion events are marshalled onto the UI thread with
 * Invoke before the grid is touched. Shared flags coordinate the work: isClosing drops one pending
 * provider result, isRetrieve stops overlapping SQL fetches, and m_ReSubscribeAlarms drives
 * timer4's subscription retries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using ArchestrA.Visualization.GraphicLibraryPublic;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Win32;
using ArchestrA.AlarmGrid.Common;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Log;
using ArchestrA.AlarmGrid.Common.Util;
using ElleLix.Common.Util;
using ArchestrA.AlarmGrid.Entity.Alarm;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.Entity.Filter;
using ArchestrA.AlarmGrid.Logic.RestAccessManager;
using ArchestrA.AlarmGrid.UI.Grid.GridManager;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.HistClient.Database;
using ArchestrA.HistClient.UI;

namespace ArchestrA.AlarmGrid.UI.Grid
{
    public partial class AlarmClient : UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        #region Properties

        /// <summary>
        ///  Gets or sets the name of the server connecting to.
        /// </summary>
        public string ConnectedServer
        {
            // When HistorianServerNode is Partner, both the REST and SQL paths connect to this
            // value instead of Database.ServerName; after a Normal REST result against the primary
            // node it is overwritten with Database.ServerName.
            get { return _serverConnected; }
            set { _serverConnected = value; }
        }

        /// <summary>
        ///  Gets or sets HistorianServerNode.
        /// </summary>
        public FENTEVEXConfiguration.HistorianNode HistorianServerNode
        {
            // Chooses the target server: Partner makes the REST client and the SQL provider use
            // ConnectedServer, while any other value makes them use Database.ServerName.
            get { return _historianNode; }
            set { _historianNode = value; }
        }


        /// <summary>
        /// Gets if the alarm datasource is subscribed for any shelved alarms.
        /// </summary>
        public bool IsAlarmProviderSubscribedForShelvedAlarms
        {
            get
            {
                // Recomputed on every SubscribeAlarms call, so a later subscription without the
                // shelve filter, or one that fails, sets it back to false.
                return this.isAlarmProviderSubscribedForShelvedAlarms;
            }

        }


        #endregion Properties

        /// <summary>
        /// if the grid is closing or the alarm parameters are changed
        /// </summary>
        internal void SetIsClosing()
        {
            // Both provider completion handlers check this flag, discard one result while it is
            // set and then clear it; QueryAlarm also clears it when a new query starts.
            this.isClosing = true;

        }

        /// <summary>
        /// Start to query alarms.
        /// </summary>
        internal void StartQueryAlarms()
        {
            // Tick handlers are attached only on the first call, so calling this again does not
            // add duplicate handlers that would each run on every tick. timer1 and timer3 use the
            // registry scan period, which is at least 1000 ms; timer2 runs at 100 ms and timer4 at
            // 500 ms, and each starts disabled.
            if (false == isTimerCreated)
            {
                int interval = this.GetAlarmScanPeriod();
                timer1.Interval = interval;
                timer1.Tick += new EventHandler(timer1_Tick);

                timer2.Interval = 100;
                timer2.Enabled = false;
                timer2.Tick += new EventHandler(timer2_Tick);

                timer3.Interval = interval;
                timer3.Enabled = false;
                timer3.Tick += new EventHandler(timer3_Tick);

                timer4.Interval = 500;
                timer4.Enabled = false;
                timer4.Tick += new EventHandler(timer4_Tick);

                isTimerCreated = true;
            }

            // Stops the periodic timer while the data source is re-evaluated; StartRequery turns
            // it back on in distributed mode.
            timer1.Enabled = false;

            // With invalid configuration the grid shows design-time sample data and columns, and
            // nothing is queried.
            if (!ValidateConfigData())
            {
                MessageUtil.LogTraceMessage("Invalid config data.");

                m_ColumnsManager.BindDesignTimeData();
                m_ColumnsManager.BindColumns();
                
                return;
            }
            else
            {
                MessageUtil.LogTraceMessage("Valid config data.");
            }

            // Historical branch: old rows are cleared and row filtering is allowed. The method
            // returns as soon as the connection check has started, so no query is issued from here
            // in this branch.
            if (false == IsDistributeAlarm())
            {
                ClearCurrentData();
             
                grdFENTEVEX.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;

                SQLServerAuthenticationMode AuthMode;

                // The authentication text is compared case-insensitively, so "sql server" matches
                // as well. Text that matches none of the three modes makes the method return
                // without starting any check.
                if (0 == string.Compare(Database.Authentication, "Windows Integrated", true))
                {
                    AuthMode = SQLServerAuthenticationMode.WindowsIntegratedMode;
                }
                else if (0 == string.Compare(Database.Authentication, "Windows Account", true))
                {
                    AuthMode = SQLServerAuthenticationMode.WindowsAccountMode;
                }
                else if (0 == string.Compare(Database.Authentication, "SQL Server", true))
                {
                    AuthMode = SQLServerAuthenticationMode.SqlServerMode;
                }
                else
                {
                    // shouldn't goto here
                    return;
                }

                // Query against SQL
                if (IsQueryOverREST())
                {
                    // Both checks get the same domain and credentials. REST mode checks the
                    // history blocks connection and SQL mode checks the SQL connection.
                    m_AlarmControlGrid.InitCheckHistoryBlocksConnAsync(
                        Domain,
                        Database.ServerName,
                        Database.Name,
                        Database.UserID,
                        Database.Password,
                        AuthMode);
                }
                else
                {
                    m_AlarmControlGrid.InitCheckSQLConnAsync(
                        Domain,
                        Database.ServerName,
                        Database.Name,
                        Database.UserID,
                        Database.Password,
                        AuthMode);
                }                                       
                
                return;
            }
            else
            {
                // Distributed branch: horizontal band layout and no row filtering. The provider is
                // created and subscribed before QueryAlarm runs, because QueryAlarm relies on that
                // subscription being in place.
                grdFENTEVEX.DisplayLayout.ViewStyleBand = ViewStyleBand.Horizontal;
                grdFENTEVEX.DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.False;

                MessageUtil.LogTraceMessage("prepare CreateDataProvider");

                CreateDataProvider();

                MessageUtil.LogTraceMessage("after CreateDataProvider");

                QueryAlarm();

                // QueryAlarm checks "m_QueryStartup || !isStarting". On the first start with
                // m_QueryStartup false, no request is armed; clearing isStarting here lets every
                // later call query.
                if (true == isStarting)
                {
                    isStarting = false;
                }
            }
        }

        /// <summary>
        /// Requery the alarm data with the REST client    
        /// </summary>
        public void GetAlarmsEventsDataUsingRestClient()
        {
            // The Requery button stays disabled until FillRESTAlarmInGrid re-enables it after the
            // results are shown.
            this.staAlarmStatusBar.BtnRequery.Enabled = false;

            this.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), Common.Constants.ConnectStatus.InProgress.ToString());
            this.m_AlarmStatusManager.SetInprogressInfo();

            ConnectStatus statusCode = Common.Constants.ConnectStatus.InProgress;

            AsyncCallback callBack = new AsyncCallback(this.CallBackGetAlarmsEvents);
            // BeginInvoke runs RetrieveAlarmEventsThroughREST on a thread-pool thread and passes
            // the delegate itself as state so the callback can call EndInvoke on it. The local
            // statusCode only seeds the call; the real status comes back through EndInvoke in
            // CallBackGetAlarmsEvents.
            RetrieveAlarmEventsUsingRESTDelegate alarmDelegate = new RetrieveAlarmEventsUsingRESTDelegate(
                this.RetrieveAlarmEventsThroughREST);

            // Call async method for alarms using the REST client
            IAsyncResult asyncResult = alarmDelegate.BeginInvoke(
                ref statusCode,
                callBack,
                alarmDelegate);
        }

        /// <summary>
        /// Gets the authentication mode.
        /// </summary>
        /// <returns>the authentication setting</returns>
        private SQLServerAuthenticationMode GetAuthenticationMode()
        {
            // Falls back to WindowsIntegratedMode for unrecognised authentication text.
            // StartQueryAlarms does its own mapping instead and returns in that case.
            SQLServerAuthenticationMode AuthMode = SQLServerAuthenticationMode.WindowsIntegratedMode;

            if (0 == string.Compare(Database.Authentication, "Windows Integrated", true))
            {
                AuthMode = SQLServerAuthenticationMode.WindowsIntegratedMode;
            }
            else if (0 == string.Compare(Database.Authentication, "Windows Account", true))
            {
                AuthMode = SQLServerAuthenticationMode.WindowsAccountMode;
            }
            else if (0 == string.Compare(Database.Authentication, "SQL Server", true))
            {
                AuthMode = SQLServerAuthenticationMode.SqlServerMode;
            }

            return AuthMode;
        }

        /// <summary>
        /// Callback method for retrieving alarm events using REST client
        /// </summary>
        /// <param name="alarms">The alarms.</param>
        private void CallBackGetAlarmsEvents(IAsyncResult alarms)
        {
            // Since the async methods will have returned immediately, we need a manner to delegate actions to the UI thread.
            ConnectStatus statusCode = Common.Constants.ConnectStatus.InProgress;

            // Casting to AsyncResult allows us to use the .AsyncDeletegate
            AsyncResult asyncResult = (AsyncResult)alarms;

            // The delegate passed in as state when the call was started.
            RetrieveAlarmEventsUsingRESTDelegate alarmDelegate = (RetrieveAlarmEventsUsingRESTDelegate)asyncResult.AsyncDelegate;

            // Retrieve the result of the async call together with the status code.
            ReadOnlyCollection<SlimEvent> slimEvents = alarmDelegate.EndInvoke(ref statusCode, alarms);

            // Since we can't add the control for contextmenu till the call returns, retrieve it and update it here.
            this.contextMenu.SetAsyncResult(alarms);

            // Check if we need to call drawing method.
            if (this.InvokeRequired)
            {
                // EndInvoke ran on the thread-pool thread, so the grid fill is sent to the UI
                // thread. Invoke is synchronous, so this callback waits until the fill completes.
                FillRESTAlarmInGridDelegate drawDelegate = new FillRESTAlarmInGridDelegate(this.FillRESTAlarmInGrid);
                this.Invoke(drawDelegate, new object[] { slimEvents, statusCode });
            }
            else
            {
                this.FillRESTAlarmInGrid(slimEvents, statusCode);
            }
        }


        /// <summary>
        /// Builds a fresh table from the REST events and binds it to the grid. If converting one
        /// event throws, the error is logged and the rows converted so far are still bound. A null
        /// list leaves the grid unchanged and reports zero visible alarms. In both cases the status
        /// bar and the Requery button are updated.
        /// </summary>
        private void FillRESTAlarmInGrid(ReadOnlyCollection<SlimEvent> alarmList, ConnectStatus statusCode)
        {
            

            // A new table on each call, so nothing from the previous result set survives once it
            // replaces the runtime and backup tables below.
            DataTable dt = ColumnsManager.InitAlarmTable();
            int rec_counter;
            try
            {
                if (alarmList != null)
                {
                    rec_counter = 0;

                    try
                    {
                        foreach (SlimEvent slimEvent in alarmList)
                        {
                            RestClient.ConvertToDataRow(ref dt, TimeFormatManager, LocHelper, slimEvent);
                            // Counts header entries, not SlimEvent objects: two events with 3 and
                            // 5 headers give a VisibleAlarm count of 8.
                            rec_counter = slimEvent.header.Count + rec_counter;
                        }
                    }
                    catch (Exception ee)
                    {
                        MessageUtil.LogCustom(m_logFlagAlarmQuery,"Exception 1 " + ee.Message);
                        MessageUtil.LogCustom(m_logFlagAlarmQuery,"Inneer Exception  1" + ee.StackTrace);
                    }
                    finally
                    {
                        MessageUtil.LogCustom(m_logFlagAlarmQuery,"Done Table Creation");
                    }     

                    //Setup column header. It can be considered as a workaround to Infra grid.
                    this.m_ColumnsManager.StartDataBind();
                    // -1 marks no current row; the position moves to the first row only when the
                    // new table has data.
                    if(m_currentposition == -1 && dt.Rows.Count > 0)
                    {
                        m_currentposition = 0;
                    }

                    
                    UltraGrid grid = this.m_AlarmControlGrid.GetGridFENTEVEX();
                    grid.DataSource = this.bindingSource1;

                    // Both fields refer to the same DataTable instance; ReBindData then rebinds
                    // the grid from it.
                    this.m_runtimetable = this.m_backupTable = dt;
                    this.ReBindData();

                    this.UIContext.AddParameter(ContextKey.VisibleAlarm.ToString(), rec_counter);
                    grid.Invalidate();
                    this.m_ColumnsManager.AfterDataBind();
                    // Sorting runs after AfterDataBind so it applies to the columns as rebuilt by
                    // the bind.
                    this.SortingManager.SortColumns();
                }
                else
                {
                    this.UIContext.AddParameter(ContextKey.VisibleAlarm.ToString(), 0);
                }

                // Reports the status returned by the REST call even when the list was null.
                this.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), statusCode.ToString());
                this.m_AlarmStatusManager.SetStatusBarData();
                this.staAlarmStatusBar.BtnRequery.Enabled = true;
            }
            catch (Exception e)
            {
                MessageUtil.LogCustom(m_logFlagAlarmQuery,"Exception 2" + e.Message);
                MessageUtil.LogCustom(m_logFlagAlarmQuery,"Inneer Exception 2" + e.StackTrace);
            }
        }

        /// <summary>
        /// Gets the slim events from REST.     
        /// </summary>
        /// <param name="statusCode">The status code.</param>
        /// <returns>ReadOnlyCollection of slim event</returns>
        private ReadOnlyCollection<SlimEvent> RetrieveAlarmEventsThroughREST(ref ConnectStatus statusCode)
        {
            // The picker strings are parsed with the current culture. They are converted to UTC
            // below and sent in the round-trip "O" format.
            DateTime startTime = Convert.ToDateTime(this.m_TimeRangePicker.StartDate);
            DateTime endTime = Convert.ToDateTime(this.m_TimeRangePicker.EndDate);

            // Check if query required on primary or default
            RestClient client;

            // Partner queries go to ConnectedServer; any other node goes to the configured
            // database server.
            if (HistorianServerNode == FENTEVEXConfiguration.HistorianNode.Partner)
            {
                client = new RestClient(ConnectedServer);
            }
            else
            {
                client = new RestClient(Database.ServerName);
            }

            // Uses the favourite filter with the current name, or the default filter when no
            // filter has that name.
            Filter filter = this.m_QueryFilters.GetAllFilters().GetFilterByName(FavoritesName);

            if (filter == null)
                filter = QueryFilters.DefaultFilter;

            // Gets the data
            ReadOnlyCollection<SlimEvent> slimEvents = client.GetAlarms(
                startTime.ToUniversalTime().ToString("O", CultureInfo.CurrentCulture),
                endTime.ToUniversalTime().ToString("O", CultureInfo.CurrentCulture),
                filter,
                out statusCode,
                this.GetAuthenticationMode(),
                this.m_Domain,
                this.m_Database.UserID,
                this.m_Database.Password,
                this.m_ColumnsManager,
                this.ClientMode);

            // Set the server the query is connected to
            if (statusCode == Common.Constants.ConnectStatus.Normal && HistorianServerNode == FENTEVEXConfiguration.HistorianNode.Primary)
                ConnectedServer = Database.ServerName;
            
            // The status code out of GetAlarms travels back to the callback through EndInvoke.
            // ConnectedServer is updated only for a Normal result on the primary node.
            return slimEvents;
        }

               /// <summary>
        /// Check if the alarm query is over the REST protocol.
        /// </summary>
        /// <returns>True if the query is over the REST protocol, false otherwise.</returns>
        public bool IsQueryOverREST()
        {
            // REST mode is a stored setting and is not decided per call.
            return RetrieveUsingREST;
        }

        /// <summary>
        /// Runs as a one-shot retry for distributed subscriptions. It disables itself first and
        /// turns itself back on only when the provider reports that it could not lock its alarm
        /// list, so it retries every 500 ms until the subscription succeeds, the flag is cleared,
        /// or an error occurs.
        /// </summary>
        private void timer4_Tick(object sender, EventArgs e)
        {
            // Disabling before the work means a slow subscribe cannot overlap with the next tick.
            this.timer4.Enabled = false;

            if (isClosing)
                return;

            try
            {
                // Locks on the control instance, so it does not run at the same time as other code
                // that locks the control.
                lock (this)
                {
                    // If need to resubscribe, subscribe again.
                    if (this.m_ReSubscribeAlarms && this.IsDistributeAlarm())
                    {
                        string qry = GetQuery();
                        qry = this.ReplaceReferenceQuery(qry);
                        this.SubscribeAlarms(qry, 0, 999);
                        if (this.alarmProvider != null && this.alarmProvider.IsSubscriptionFailedDueToFailureToLockAlarmList())
                        {
                            // Keeping m_ReSubscribeAlarms true is what makes the next tick try
                            // again.
                            this.timer4.Enabled = true;
                            this.m_ReSubscribeAlarms = true;
                        }
                        else
                        {
                            this.timer4.Enabled = false;    
                            this.m_ReSubscribeAlarms = false;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                this.timer4.Enabled = false;
                this.m_ReSubscribeAlarms = false;
                MessageUtil.LogTraceMessage("timer4_Tick error: " + err.Message);
                return;
            }
        }

        /// <summary>
        /// Clears the current data.
        /// </summary>
        internal void ClearCurrentData()
        {
            // Clears rows but keeps the column schema of both tables, so later binds can reuse
            // them.
            if (null != this.m_runtimetable)
            {
                this.m_runtimetable.Rows.Clear();
            }

            if (null != this.m_bindedtable)
            {
                this.m_bindedtable.Rows.Clear();
            }

            // Removing VisibleAlarm lets QueryAlarm seed it again with an empty list.
            this.m_UIContext.DeleteParameter(ContextKey.VisibleAlarm.ToString());
        }

        /// <summary>
        /// Query alarm
        /// </summary>
        private void QueryAlarm()
        {
            // Seeds VisibleAlarm only when it is absent, so an existing value is kept.
            object alarmsObj = m_UIContext.GetParameter(ContextKey.VisibleAlarm.ToString());
            if (alarmsObj == null)
            {
                this.m_UIContext.AddParameter(ContextKey.VisibleAlarm.ToString(), new List<Alarm>());
            }

            m_ColumnsManager.BindColumns();

            // Distributed mode does not fetch here: it sets the request type to ActiveAlarm and
            // arms the 100 ms timer2, whose tick handler acts on it.
            if (this.IsDistributeAlarm())
            {
                if (m_QueryStartup || !this.isStarting)
                {
                    this.requestType = RequestType.ActiveAlarm;
                    this.timer2.Enabled = true;
                }
                       
                isClosing = false;
                
            }
            else
            {
                // Clears any leftover close flag so the next provider result is not dropped.
                isClosing = false;

                // Rebuilds the SQL provider with fresh timeout, server and credential settings
                // before any fetch starts.
                SetConnectionParameter();

                if (m_QueryStartup || !this.isStarting)
                {                    
                    if (bConnect)
                    {
                        if (IsQueryOverREST())
                        {
                            GetAlarmsEventsDataUsingRestClient();
                        }
                        else
                        {
                            InitAsyncCall();
                        }
                    }
                    else
                    {
                        this.m_AlarmStatusManager.SetDisconnectInfo();
                    }
                }
            }
        }

        /// <summary>
        /// initialize asynchronous
        /// </summary>
        private void InitAsyncCall()
        {
            // The status turns to in-progress even when a fetch is already running, in which case
            // no second fetch is started.
            this.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), Common.Constants.ConnectStatus.InProgress.ToString());
            this.m_AlarmStatusManager.SetInprogressInfo();

            // isRetrieve stops overlapping SQL fetches; it is set here before the delegate starts.
            if (false == isRetrieve)
            {
                isRetrieve = true;

                this.staAlarmStatusBar.BtnRequery.Enabled = false;

                AlarmListDelegate AlarmListDelegate = new AlarmListDelegate(this.GetSQLDataSet);
                AsyncCallback CallBackGetAlarmListData = new AsyncCallback(AlarmListCallback);

                // The background fetch fills this empty table, so m_backupTable holds only the
                // rows of the current query.
                this.m_backupTable = m_ColumnsManager.InitAlarmTable();

                try
                {
                    // The SQL text is built here on the UI thread, then GetSQLDataSet runs on a
                    // thread-pool thread and AlarmListCallback receives the result. If BeginInvoke
                    // throws, the error is only logged.
                    IAsyncResult currentRetrieve = AlarmListDelegate.BeginInvoke(this.sqlAlarmProvider, this.CreateDBQueryScript(), this.m_backupTable, CallBackGetAlarmListData, AlarmListDelegate);

                    this.contextMenu.SetAsyncResult(currentRetrieve);
                }
                catch (Exception e)
                {
                    MessageUtil.LogErrorMessage("InitAsyncCall(): " + e.Message);
                }
            }

            // Runs whether or not a new fetch was started.
            this.CheckReferenceInHistoricalMode();
        }

        private void CheckReferenceInHistoricalMode()
        {
            Filter filter = this.QueryFilters.GetAllFilters().GetFilterByName(FavoritesName);
            if (filter == null)
                filter = this.QueryFilters.DefaultFilter;

            // A filter with relative references needs a reference subscription, so that the
            // referenced values can be resolved in historical mode.
            if (filter.IsRelativeReference())
            {
                this.StartSubscribeReference();
            }
        }

        /// <summary>
        /// Creates the database query script.
        /// </summary>
        /// <returns></returns>
        private string CreateDBQueryScript()
        {
            // Builds the SQL in stages: UTC time range, alarm/event class condition, the filter's
            // own text, default priority bounds and sort order. Every part is appended with "and",
            // so the WHERE clause is always led by the time range.
            string qry = "select * from v_NewAlarmEventHistoryInternal";

            DateTime EndTime = DateTime.Parse(this.TimeSelector.EndDate);
            DateTime StartTime = DateTime.Parse(this.TimeSelector.StartDate);

            // For the rolling presets (last 8 or 12 hours, today, this week, this month),
            // SetDuration recomputes the picker range so it ends at the present, and then the
            // local times are converted to UTC.
            if (this.m_TimeRangePicker.TimeDuration == int.Parse(aaTimeRangeEnumeration.e_Last_08_Hours.ToString("d")) ||
                this.m_TimeRangePicker.TimeDuration == int.Parse(aaTimeRangeEnumeration.e_Last_12_Hours.ToString("d")) ||
                this.m_TimeRangePicker.TimeDuration == int.Parse(aaTimeRangeEnumeration.e_Today.ToString("d")) ||
                this.m_TimeRangePicker.TimeDuration == int.Parse(aaTimeRangeEnumeration.e_This_Weeke.ToString("d")) ||
                this.m_TimeRangePicker.TimeDuration == int.Parse(aaTimeRangeEnumeration.e_This_Month.ToString("d")))
            {
                this.m_TimeRangePicker.SetDuration(this.m_TimeRangePicker.TimeDuration);
                EndTime = this.TimeFormatManager.GetUTCTimeFromLocal(Convert.ToDateTime(this.m_TimeRangePicker.EndDate));
                StartTime = this.TimeFormatManager.GetUTCTimeFromLocal(Convert.ToDateTime(this.m_TimeRangePicker.StartDate));
            }
            else
            {
                // For other durations with UpdateToCurrentTime, the window ends now in UTC. A
                // DurationMS of 3,600,000 gives a start exactly one hour earlier. Otherwise the
                // parsed picker times are converted from local time to UTC.
                if(UpdateToCurrentTime)
                {
                    EndTime = DateUtil.GetUTCCurrentTime();
                    StartTime = EndTime.AddMilliseconds(-1.0 * TimeSelector.DurationMS);
                }
                else
                {
                    EndTime = TimeFormatManager.GetUTCTimeFromLocal(EndTime);
                    StartTime = TimeFormatManager.GetUTCTimeFromLocal(StartTime);
                }
            }

            // The start second gets ".000" and the end second ".999", so rows from anywhere inside
            // the final second are included.
            string TimeRange = " UTCTime >= '" + StartTime.ToString("yyyyMMdd HH:mm:ss") + ".000'" + " And UTCTime <= '" + EndTime.ToString("yyyyMMdd HH:mm:ss") + ".999'";

            // append time ramge condition
            qry = qry + " Where " + TimeRange;
           
            // Mode "only events" keeps Class 'event' and "only alarms" excludes it, compared in
            // lower case; any other mode adds no class condition.
            string eventCondition = "";

            //Alarm, Event or Both
            if (ClientMode == (int)ClientShowType.CLIENT_SHOW_ONLY_EVENTS)
                eventCondition = "LOWER(Class) = 'event'";
            else if(ClientMode == (int)ClientShowType.CLIENT_SHOW_ONLY_ALARMS)
                eventCondition = "LOWER(Class) <> 'event'";

             // An empty condition is skipped so no dangling "and" is appended.
             if (eventCondition.Trim() != "")
                qry = qry + " and " + eventCondition;


            // Get query condition
            Filter currentFilter = this.QueryFilters.GetAllFilters().GetFilterByName(FavoritesName);

            if (currentFilter == null)
                currentFilter = QueryFilters.DefaultFilter;

            // Runs before FilterValue is read, passing in the current expression data list.
            currentFilter.ReplaceSqlScript(this.m_ExpressionDataList);

            // append condition to query
            if (currentFilter.FilterValue.Trim() != "")
                qry = qry + " and (" + currentFilter.FilterValue.Trim() + ")";

            //add priority from and to
            if (!currentFilter.FilterCriteria.Contains("Priority")
                && !currentFilter.FilterScript.Contains("Priority")
                && !currentFilter.FilterValue.Contains("Priority")
                && !qry.Contains("Priority"))
            {
                // Default bounds apply only when "Priority" appears nowhere in the filter or the
                // query, and the check is case-sensitive. 1 and 999 are treated as open ends: a
                // range from 1 to 999 adds nothing, while a range from 100 to 500 adds both
                // clauses.
                if (this.m_nFromPriority > 1)
                    qry = qry + " And (Priority >=" + this.m_nFromPriority + ")";

                if (this.m_nToPriority < 999)
                    qry = qry + " And (Priority <=" + this.m_nToPriority + ")";
            }           

            //add sort string in query
            string strSort = this.SortingManager.GetSortScript();

            // No ORDER BY is added when the sorting manager returns an empty script.
            if (strSort != "")
            {
                qry = qry + " order by " + strSort;
            }

            return qry;
        }

        /// <summary>
        /// Create Data Provider
        /// </summary>
        private void CreateDataProvider()
        {
            // Distributed mode creates the alarm manager provider only once; on later calls it
            // unsubscribes the existing one and subscribes again with the current query.
            // Historical mode only makes sure a SQL provider exists. Both modes then rebind the
            // grid to bindingSource1.
            if (this.IsDistributeAlarm())
            {
                if (this.alarmProvider == null)
                {
                    this.alarmProvider = new AlarmMgrDataProviderCOM.AlarmMgrDataProvider();
                }
                else
                {
                    // Unsubscribing first means the provider is never left holding both the old
                    // and the new subscription.
                    this.alarmProvider.UnSubscribeAlarm();
                }

                string Query = this.GetQuery();

                // To resolve the references, replace the reference to "nodata()"
                Query = this.ReplaceReferenceQuery(Query);

                Logger.GetLog().Trace("CreateDataProvider: Alarm Query = " + Query);

                this.SubscribeAlarms(Query, 0, 999);
            }
            else
            {
                // The SQL provider's server and credentials are set separately by
                // SetConnectionParameter.
                if (sqlAlarmProvider == null)
                {
                    this.sqlAlarmProvider = new aaSQLDataProvider();
                }
            }

            // The DataSource assignment is placed between StartDataBind and AfterDataBind so the
            // columns manager can prepare and restore the column layout around the bind.
            ColumnsManager.StartDataBind();
            grdFENTEVEX.DataSource = bindingSource1;
            ColumnsManager.AfterDataBind();
        }

        /// <summary>
        /// Gets the query filter
        /// </summary>
        /// <returns>query filter</returns>
        private string GetQuery()
        {
            #region Generate query on the fly

            // The converted query wins. When it is empty, the stored m_AlarmQuery is returned as
            // it is.
            string strQuery = this.GetConvertQuery();
            if (strQuery.Trim() == "")
            {
                strQuery = m_AlarmQuery;
                
                // SortByColumn and/or OrderByColumn has values, which could only happened from upgrage
                // we convert it to the FilterCriteria
                QueryFilterConverter currentConverter = new QueryFilterConverter(ColumnsManager.GetColumnList());
                // In distributed mode, a valid stored query is also converted into the default
                // filter's criteria, so later filter lookups see it.
                if (IsDistributeAlarm() && currentConverter.ValidateQueries(m_AlarmQuery))
                {
                    QueryFilters.DefaultFilter.FilterCriteria = currentConverter.ConvertQuery(m_AlarmQuery).GetScriptForSave();
                }
            }
            return strQuery;

            #endregion
        }

        /// <summary>
        /// Start to query the alarm again
        /// </summary>
        internal void StartRequery()
        {
            // Unlike StartQueryAlarms there is no asynchronous connection check: a missing
            // provider is created, then distributed mode restarts timer1 with an ActiveAlarm
            // request and historical mode queries at once.
            if (!ValidateConfigData())
            {
                MessageUtil.LogTraceMessage("Invalid config data.");

                m_ColumnsManager.BindDesignTimeData();
                m_ColumnsManager.BindColumns();

                return;
            }
            else
            {
                MessageUtil.LogTraceMessage("Valid config data.");
            }

            if (timer1.Enabled)
            {
                timer1.Enabled = false;
            }

            // A provider is created only when the one required by the current mode is missing.
            if ((this.IsDistributeAlarm() && this.alarmProvider == null) ||                 
                (!this.IsDistributeAlarm() && this.sqlAlarmProvider == null))
            {
                this.CreateDataProvider();
            }

            if (this.IsDistributeAlarm())
            {
                this.requestType = RequestType.ActiveAlarm;
                this.timer1.Enabled = true;
            }
            else
            {
                // Clears the old rows and rebinds the columns before new data arrives, so the grid
                // never mixes old and new results.
                this.m_AlarmControlGrid.ClearCurrentData();
                grdFENTEVEX.DisplayLayout.ViewStyleBand = ViewStyleBand.Horizontal;

                this.m_AlarmControlGrid.ColumnsManager.BindColumns();
                SetConnectionParameter();
                                                               
                if (bConnect)
                {
                    if (IsQueryOverREST())
                    {
                        GetAlarmsEventsDataUsingRestClient();
                    }
                    else
                    {
                        InitAsyncCall();

                    }
                }
                else
                {
                    // If the connection is not available, the error is logged and the columns are
                    // rebound with no rows.
                    Shared.Util.MessageUtil.LogErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnectionWindowsIntergation"));
                    this.m_ColumnsManager.BindColumns();                   
                }
            }
        }

        /// <summary>
        /// Set connection parameter to DataProvider.
        /// </summary>
        internal void SetConnectionParameter()
        {
            // Configures the SQL provider from scratch. A timeout of zero, a negative timeout or a
            // missing registry value falls back to QUERY_TIMEOUT; the same value is used for both
            // the login and the query timeout.
            int queryTimeoutPeriod = this.GetQueryTimeoutPeriod();
            if (queryTimeoutPeriod <= 0)
            {
                // We didn't get a valid value from regitry, so use default.            
                queryTimeoutPeriod = QUERY_TIMEOUT;
            }

            // Disposing and dropping the old provider forces CreateDataProvider to build a new
            // one, so stale server or credential settings are not reused.
            if( sqlAlarmProvider != null)
                {
                    ((IDisposable)sqlAlarmProvider).Dispose();
                    sqlAlarmProvider = null;
                }

            this.CreateDataProvider();    
            if (this.bConnect)
            {
                this.sqlAlarmProvider.LoginTimeout = queryTimeoutPeriod;
                this.sqlAlarmProvider.QueryTimeout = queryTimeoutPeriod;

                if (HistorianServerNode == FENTEVEXConfiguration.HistorianNode.Partner)
                    sqlAlarmProvider.ServerName = ConnectedServer;
                else
                    sqlAlarmProvider.ServerName = this.Database.ServerName;

                this.sqlAlarmProvider.DBName = this.Database.Name;
                // "Windows Integrated" uses integrated security only. "Windows Account" adds
                // impersonation with the domain, user and password. Any other text uses a SQL
                // login with the configured user and password.
                if (0 == string.Compare(this.Database.Authentication, "Windows Integrated", true))
                {
                    this.sqlAlarmProvider.IntegratedSecurity = true;
                }
                else if (0 == string.Compare(this.Database.Authentication, "Windows Account", true))
                {
                    this.sqlAlarmProvider.IntegratedSecurity = true;
                    this.sqlAlarmProvider.ImpersonateDomainName = this.m_Domain;
                    this.sqlAlarmProvider.ImpersonateUserName = this.Database.UserID;
                    this.sqlAlarmProvider.ImpersonatePassword = this.Database.Password;
                }
                else
                {
                    this.sqlAlarmProvider.IntegratedSecurity = false;
                    this.sqlAlarmProvider.UserName = this.Database.UserID;
                    this.sqlAlarmProvider.Password = this.Database.Password;
                }
            }
            else
            {
                // When not connected, the provider still gets the timeouts, server and database,
                // but with SQL authentication and empty credentials.
                this.sqlAlarmProvider.LoginTimeout = queryTimeoutPeriod;
                this.sqlAlarmProvider.QueryTimeout = queryTimeoutPeriod;

                if (HistorianServerNode == FENTEVEXConfiguration.HistorianNode.Partner)
                    sqlAlarmProvider.ServerName = ConnectedServer;
                else
                    sqlAlarmProvider.ServerName = this.Database.ServerName;

                this.sqlAlarmProvider.DBName = this.Database.Name;
                this.sqlAlarmProvider.IntegratedSecurity = false;
                this.sqlAlarmProvider.UserName = "";
                this.sqlAlarmProvider.Password = "";
            }
        }

        /// <summary>
        /// Gets query timeout from register.
        /// </summary>
        /// <returns>Registry timeout value - return the value from registry, successful.
        ///                            -1 - failed</returns>
        protected int GetQueryTimeoutPeriod()
        {
            // Returns -1 when the key or the value is missing or when reading throws. A value not
            // stored as an integer fails the unboxing cast and also gives -1.
            int fetchTimeOut = -1;
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Galleto\\AlarmDBView\\Database");

                if (key != null)
                {
                    Object valueTimeOut = key.GetValue("FetchTimeOut");
                    key.Close();

                    if (valueTimeOut != null)
                    {
                        // Unboxing needs the registry value to be stored as an integer (DWORD).
                        fetchTimeOut = (int)valueTimeOut;
                    }
                }
            }
            catch
            {
                fetchTimeOut = -1;
            }

            return fetchTimeOut;
        }

        /// <summary>
        /// Gets the alarm scan period.
        /// </summary>
        /// <returns>the alarm scan period</returns>
        protected int GetAlarmScanPeriod()
        {
            // Defaults to 1000 ms. Registry values below 1000 are raised to it, so 250 becomes
            // 1000 while 2000 is kept.
            int result = 1000;
            try
            {
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Galleto\\AlarmClient");

                if (regKey != null)
                {
                    Object valueAlarmScanPeriod = regKey.GetValue("AlarmScanPeriod");
                    regKey.Close();

                    if (valueAlarmScanPeriod != null)
                    {
                        result = (int)valueAlarmScanPeriod;

                        // The raised value is logged, so the log shows both the configured and the
                        // effective period.
                        if (result < 1000)
                        {
                            MessageUtil.LogInfoMessage(string.Format("Registry key AlarmScanPeriod is set to: {0}ms. Resetting the value to minimum limil 1000ms. ", result));
                            result = 1000;
                        }
                        else
                        {
                            MessageUtil.LogInfoMessage(string.Format("Registry key AlarmScanPeriod is set to: {0}ms", result));
                        }
                    }
                }
            }
            catch (SystemException e)
            {
                // InvalidCastException and security exceptions both derive from SystemException,
                // so a wrongly typed value or a denied read leaves the 1000 ms default in place.
                MessageUtil.LogInfoMessage(string.Format("Error reading registry key AlarmScanPeriod: {0}", e.Message));               
            }

            return result;
        }

        /// <summary>
        /// Gets the data provider.
        /// </summary>
        /// <returns></returns>
        internal AlarmMgrDataProviderCOM.AlarmMgrDataProvider GetDataProvider()
        {
            // Creates the provider on first use. In non-distributed mode CreateDataProvider only
            // builds the SQL provider, so the returned value can still be null.
            if (this.alarmProvider == null)
            {
                this.CreateDataProvider();
            }

            return this.alarmProvider;
        }

        /// <summary>
        /// Subscribe alarms
        /// </summary>
        /// <param name="alarmQuery">alarm query</param>
        /// <param name="fromPriority">from priority</param>
        /// <param name="toPriority">to priority</param>
        private void SubscribeAlarms(string alarmQuery, int fromPriority, int toPriority)
        {
            // Skips the subscription while the query still contains references, or when the
            // previous subscribed query had references and this one carries the "nodata"
            // placeholder. In either case the provider keeps its current subscription.
            if ( ReferenceManager.IsStringContainRef(alarmQuery) ||
                (!string.IsNullOrEmpty(this.m_SubscribeAlarmQuery) &&
                ReferenceManager.IsStringContainRef(this.m_SubscribeAlarmQuery) &&
                alarmQuery.Contains("nodata")))
            {
                string strMessage = string.Format("Alarm Query contains un resolved references. Ignore submitting Alarm Query: {0}", alarmQuery);
                Shared.Util.MessageUtil.LogCustom(m_logFlagAlarmQuery,strMessage);
                return;
            }

            // Commas are not resolved by the provider, replace them with spaces
            alarmQuery = alarmQuery.Replace(",", " ");

            AlarmMgrDataProviderCOM.eQueryType eAlarmQueryType;
            // Recent-events mode asks for event history only; every other mode asks for active and
            // historical alarms.
            if (this.ClientMode == (int)ClientShowType.CLIENT_SHOW_RECENT_EVENTS)
            {
                eAlarmQueryType = AlarmMgrDataProviderCOM.eQueryType.eQueryEventHistory;
            }
            else
            {
                eAlarmQueryType = AlarmMgrDataProviderCOM.eQueryType.eQueryActiveAndHistory;
            }

            AlarmMgrDataProviderCOM.eSortFlags lSortType = AlarmMgrDataProviderCOM.eSortFlags.eSortPriority;

            // If we have filter as "Show shelved alarms" then pass the filter to Alarm Data Provider.
            AlarmMgrDataProviderCOM.eAlarmFilterState alarmFilterState = AlarmMgrDataProviderCOM.eAlarmFilterState.eFilterDisplayEverything;
            
            // Only the favourite filter that is a shelve filter switches the provider to showing
            // shelved alarms; all others display everything.
            if (QueryFilters.IsShelveFilter(m_FavoritesName))
            {
                alarmFilterState = AlarmMgrDataProviderCOM.eAlarmFilterState.eFilterShowShelvedAlarms;
            }
                        
            // Subscribe alarms
            // Note the AlarmDataProvider has a fix to deal fromPriority >= 0 || <= 999
            bool bReturn = alarmProvider.SubscribeAlarm(0, "FENTEVEX", alarmQuery, (short)fromPriority, (short)toPriority, eAlarmQueryType, lSortType, alarmFilterState, RetainHidden);

            // Need to consider qcase where there is a shelved alarm query and then multiple configuration changes on it.
            this.isAlarmProviderSubscribedForShelvedAlarms = bReturn && (alarmFilterState == AlarmMgrDataProviderCOM.eAlarmFilterState.eFilterShowShelvedAlarms);

            // The completion handlers are attached once per control, so resubscribing does not
            // deliver each result twice.
            if (false == this.isAlarmProviderSubscribed)
            {
                this.alarmProvider.GetActiveAlarmsCompleted += new AlarmMgrDataProviderCOM.GetActiveAlarmsCompletedEventHandler(this.alarmProvider_GetActiveAlarmsCompleted);
                this.alarmProvider.GetAlarmChangesCompleted += new AlarmMgrDataProviderCOM.GetAlarmChangesCompletedEventHandler(this.alarmProvider_GetAlarmChangesCompleted);
                this.isAlarmProviderSubscribed = true;
            }

            // A failed subscription is only logged as a warning. timer4 is what retries it, when
            // the lock-failure case sets m_ReSubscribeAlarms.
            if (false == bReturn)
            {
                MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("Subscribe_Alarm_Error"));
            }
        }

        private void alarmProvider_GetAlarmChangesCompleted(Object sender, AlarmMgrDataProviderCOM.GetAlarmChangesCompletedEventArgs e)
        {
            // The first change result after SetIsClosing is dropped and the flag reset, so later
            // results are processed again.
            if (this.isClosing)
            {
                this.isClosing = false;
                return;
            }

            try
            {
                if (this.grdFENTEVEX.Created)
                {
                    WatcherChangedEventHandler d = new WatcherChangedEventHandler(OnAlarmChanged);
                    // The provider may raise this event off the UI thread, so the change is handed
                    // to OnAlarmChanged through the grid's Invoke, but only after the grid handle
                    // exists. Exceptions are logged and not rethrown.
                    grdFENTEVEX.Invoke(d, new object[] { e.almRec, e.percentQuery, e.Error });
                }
            }
            catch (Exception err)
            {
                Logger.GetLog().Trace(string.Format("Exception in function alarmProvider_GetAlarmChangesCompleted: {0}", err.Message));
                Logger.GetLog().Error(string.Format("Exception in function alarmProvider_GetAlarmChangesCompleted: {0}", err.Message));
            }
        }

        private void alarmProvider_GetActiveAlarmsCompleted(Object sender, AlarmMgrDataProviderCOM.GetAlarmsCompletedEventArgs e)
        {
            // Same single-result drop as the change handler. Active-alarm results go to
            // OnAlarmActive on the grid's thread.
            if (this.isClosing)
            {
                this.isClosing = false;
                return;
            }

            try
            {
                if (this.grdFENTEVEX.Created)
                {
                    WatcherChangedEventHandler2 d = new WatcherChangedEventHandler2(OnAlarmActive);
                    this.grdFENTEVEX.Invoke(d, new object[] { e.almRec, e.percentQuery });
                }
            }
            catch (Exception err)
            {
                Logger.GetLog().Trace(string.Format("Exception in function alarmProvider_GetActiveAlarmsCompleted: {0}", err.Message));
                Logger.GetLog().Error(string.Format("Exception in function alarmProvider_GetActiveAlarmsCompleted: {0}", err.Message));
            }
        }
    }
}
