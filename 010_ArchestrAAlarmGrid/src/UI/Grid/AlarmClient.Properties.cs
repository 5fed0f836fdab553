using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Entity.Alarm;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.UI.Grid.GridManager;
using ArchestrA.AlarmGrid.UI.Grid.Properties;
using ArchestrA.AlarmGrid.UI.Shared.Context;

namespace ArchestrA.AlarmGrid.UI.Grid
{
    /// <summary>
    /// The control's properties over the fields of AlarmClient.cs: settings, the managers, the
    /// counts the status bar and the context menu read, and the default column list.
    /// </summary>
    public partial class AlarmClient
    {
        #region Managers and parts
        internal IContext UIContext { get { return m_UIContext; } }
        internal ColumnsManager ColumnsManager { get { return m_ColumnsManager; } }
        internal SortingManager SortingManager { get { return m_SortingManager; } }
        internal TimeFormatManager TimeFormatManager { get { return m_TimeFormatManager; } }
        internal RuntimeBehaviorManager RuntimeBehaviorManager { get { return m_RuntimeBehaviorManager; } }
        internal AlarmStatusManager AlarmStatusManager { get { return m_AlarmStatusManager; } }
        internal HideRuleManager HideRuleManager { get { return m_HideRuleManager; } }
        internal ColorManager ColorManager { get { return m_ColorManager; } }
        internal IGridMgr GridManager { get { return gridMgr; } }

        internal FENTEVEXGrid GetGridFENTEVEX()
        {
            return grdFENTEVEX;
        }

        internal AlarmStatusBar GetStatusBar()
        {
            return staAlarmStatusBar;
        }
        #endregion

        #region Settings
        [Browsable(false)]
        public FilterProperty QueryFilters
        {
            get { return m_QueryFilters; }
            set { m_QueryFilters = value; }
        }

        [Browsable(false)]
        public ArchestrA.AlarmGrid.UI.Grid.Properties.Database Database
        {
            get { return m_Database; }
            set { m_Database = value; }
        }

        /// <summary>The client mode as a number (AlarmControlType).</summary>
        [Browsable(false)]
        public int ClientMode
        {
            get { return (int)m_ClientMode; }
            set { m_ClientMode = (AlarmControlType)value; }
        }

        /// <summary>True when the alarms come from the alarm manager (current and recent modes).</summary>
        internal bool IsDistributeAlarm()
        {
            return m_ClientMode == AlarmControlType.CurrentAlarms || m_ClientMode == AlarmControlType.RecentAlarmsAndEvents;
        }

        [Browsable(false)]
        public string Domain
        {
            get { return m_Domain; }
            set { m_Domain = value; }
        }

        [Browsable(false)]
        public int MaxDatabaseRecords
        {
            get { return m_MaxDatabaseRecords; }
            set { m_MaxDatabaseRecords = value; }
        }

        [Browsable(false)]
        public bool UpdateToCurrentTime
        {
            get { return m_UpdateToCurrentTime; }
            set { m_UpdateToCurrentTime = value; }
        }

        /// <summary>The alarm manager query; a new query is run at once when the control runs (its callers assign it only when it changes).</summary>
        internal string AlarmQuery_Internal
        {
            get { return m_AlarmQuery; }
            set
            {
                m_AlarmQuery = value;
                RunNewQuery();
            }
        }

        /// <summary>The alarm manager query; a new query is run at once when the control runs.</summary>
        [Browsable(false)]
        public string AlarmQuery
        {
            get { return m_AlarmQuery; }
            set
            {
                m_AlarmQuery = value;
                RunNewQuery();
            }
        }

        /// <summary>At run time current alarms are subscribed again for the new query, then queried.</summary>
        private void RunNewQuery()
        {
            if (DesignTimeMode || isLoading || gridMgr == null)
                return;
            if (IsDistributeAlarm() && alarmProvider != null)
                CreateDataProvider();
            gridMgr.Requery();
        }

        /// <summary>The query filter in use; the query of a new one is run at once when the control runs.</summary>
        [Browsable(false)]
        public string FavoritesName
        {
            get { return m_FavoritesName; }
            set
            {
                bool changed = m_FavoritesName != value;
                m_FavoritesName = value;
                if (changed)
                    RunNewQuery();
            }
        }

        /// <summary>The name of the query filter in use.</summary>
        [Browsable(false)]
        public string Favorite
        {
            get { return m_FavoritesName; }
        }

        [Browsable(false)]
        public AckComment AckComment
        {
            get { return m_AckComment; }
            set { m_AckComment = value; }
        }

        [Browsable(false)]
        public AckSignature AckSignature
        {
            get { return m_AckSignature; }
            set { m_AckSignature = value; }
        }

        [Browsable(false)]
        public NoRecordsMessage NoRecordsMessage
        {
            get { return m_NoRecordsMessage; }
            set { m_NoRecordsMessage = value; }
        }

        internal bool IsSignatureComment
        {
            get { return m_IsSignatureComment; }
            set { m_IsSignatureComment = value; }
        }

        internal string SigLoginOperatorName
        {
            get { return m_SigLoginOperatorName; }
            set { m_SigLoginOperatorName = value; }
        }

        internal string SigLoginOpeatorDomain
        {
            get { return m_SigLoginOpeatorDomain; }
            set { m_SigLoginOpeatorDomain = value; }
        }

        internal bool IsSmartCardLogin
        {
            get { return m_IsSmartCardLogin; }
            set { m_IsSmartCardLogin = value; }
        }

        [Browsable(false)]
        public bool RequiresShelveSignature
        {
            get { return m_ShelveSignature; }
            set { m_ShelveSignature = value; }
        }

        /// <summary>The connection state the queries keep in the UI context (ContextKey.ConnectStatus).</summary>
        [Browsable(false)]
        public string ConnectStatus
        {
            get { return Convert.ToString(m_UIContext.GetParameter(ContextKey.ConnectStatus.ToString()) ?? m_ConnectStatus); }
            set { m_UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), value); }
        }

        /// <summary>The time format methods of the script object model (format and format kind).</summary>
        [Browsable(false)]
        public ArchestrA.AlarmGrid.UI.Grid.Methods.TimeFormat Time
        {
            get { return m_TimeFormat; }
        }

        [Browsable(false)]
        public TimeZone1 TimeZone
        {
            get { return m_TimeZone; }
            set { m_TimeZone = value; }
        }

        [Browsable(false)]
        public ArchestrA.AlarmGrid.UI.Grid.Properties.TimeRangePicker TimeSelector
        {
            get { return m_TimeRangePicker; }
            set { m_TimeRangePicker = value; }
        }

        internal ArchestrA.AlarmGrid.UI.Grid.Properties.SortColumn SortColumn_Internal
        {
            get { return m_SortColumn_Internal; }
            set { m_SortColumn_Internal = value; }
        }

        [Browsable(false)]
        public ArchestrA.AlarmGrid.UI.Grid.Properties.SortOrder SortOrder
        {
            get { return m_SortOrder; }
            set { m_SortOrder = value; }
        }

        /// <summary>The context menu's switches (this control's, not Control.ContextMenu).</summary>
        [Browsable(false)]
        public new ArchestrA.AlarmGrid.UI.Grid.Properties.ContextMenu ContextMenu
        {
            get { return m_ContextMenu; }
            set { m_ContextMenu = value; }
        }

        /// <summary>The font name of the grid (the control's Font is set from it).</summary>
        [Browsable(false)]
        public new string Font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        /// <summary>Scroll to a new alarm at run time (this control's, not ScrollableControl.AutoScroll).</summary>
        [Browsable(false)]
        public new bool AutoScroll
        {
            get { return m_AutoScroll; }
            set { m_AutoScroll = value; }
        }
        #endregion

        #region Run-time behaviour
        [Browsable(false)]
        public bool ShowHeading
        {
            get { return m_ShowHeading; }
            set { m_ShowHeading = value; ChangeGridBasic(RuntimeBehaviorProperties.ShowHeading); }
        }

        [Browsable(false)]
        public bool ShowGrid
        {
            get { return m_ShowGrid; }
            set { m_ShowGrid = value; ChangeGridBasic(RuntimeBehaviorProperties.ShowGrid); }
        }

        [Browsable(false)]
        public bool ShowGroupByHeader
        {
            get { return m_ShowGroupByHeader; }
            set { m_ShowGroupByHeader = value; ChangeGridBasic(RuntimeBehaviorProperties.ShowGroupByHeader); }
        }

        [Browsable(false)]
        public bool AllowColumnResize
        {
            get { return m_AllowColumnResize; }
            set { m_AllowColumnResize = value; ChangeGridBasic(RuntimeBehaviorProperties.AllowColumnResize); }
        }

        /// <summary>"Multiple", "Single" or "No".</summary>
        [Browsable(false)]
        public string RowSelection
        {
            get { return m_RowSelection; }
            set { m_RowSelection = value; ChangeGridBasic(RuntimeBehaviorProperties.RowSelection); }
        }

        private void ChangeGridBasic(RuntimeBehaviorProperties property)
        {
            if (m_RuntimeBehaviorManager != null && grdFENTEVEX != null)
                m_RuntimeBehaviorManager.ChangeGridBasic(property);
        }

        [Browsable(false)]
        public bool ShowStatusBar
        {
            get { return m_ShowStatusBar; }
            set
            {
                m_ShowStatusBar = value;
                if (staAlarmStatusBar != null)
                    staAlarmStatusBar.Visible = value;
            }
        }

        [Browsable(false)]
        public bool ShowContextMenu
        {
            get { return m_ShowContextMenu; }
            set { m_ShowContextMenu = value; }
        }

        [Browsable(false)]
        public bool HideErrors
        {
            get { return m_HideErrors; }
            set { m_HideErrors = value; }
        }

        [Browsable(false)]
        public bool RetainHidden
        {
            get { return m_RetainHidden; }
            set { m_RetainHidden = value; }
        }

        [Browsable(false)]
        public bool QueryStartup
        {
            get { return m_QueryStartup; }
            set { m_QueryStartup = value; }
        }

        [Browsable(false)]
        public int NewAlarmEventMode
        {
            get { return m_NewAlarmEventMode; }
            set { m_NewAlarmEventMode = value; }
        }

        /// <summary>Minutes after which a frozen grid resumes; 0: never.</summary>
        [Browsable(false)]
        public int AutoResumeDuration
        {
            get { return m_AutoResumeDuration; }
            set { m_AutoResumeDuration = value; }
        }

        /// <summary>The auto-resume duration as entered on the page: -1 while the entry is not a valid number.</summary>
        internal int AutoResumeDurationInternal
        {
            get { return m_AutoResumeDurationInternal; }
            set { m_AutoResumeDurationInternal = value; }
        }
        private int m_AutoResumeDurationInternal = 0;
        #endregion

        #region Counts
        internal int RowCount
        {
            get { return grdFENTEVEX.Rows.Count; }
        }

        /// <summary>Current alarms: the rows the binding source passes; a database query: every record fetched (shown a page at a time).</summary>
        internal int TotalRowCount
        {
            get { return CountedRows().Count; }
        }

        private List<DataRow> CountedRows()
        {
            List<DataRow> rows = new List<DataRow>();
            if (IsDistributeAlarm())
            {
                foreach (object item in bindingSource1)
                    if (item is DataRowView)
                        rows.Add(((DataRowView)item).Row);
            }
            else if (m_runtimetable != null)
                foreach (DataRow row in m_runtimetable.Rows)
                    rows.Add(row);
            return rows;
        }

        internal int SelectedCount
        {
            get { return grdFENTEVEX.Selected.Rows.Count; }
        }

        internal int HiddenAlarms
        {
            get
            {
                // Current alarms are hidden by the hide rules' row filter: the rows it leaves out.
                if (IsDistributeAlarm() && m_runtimetable != null)
                    return m_runtimetable.Rows.Count - m_runtimetable.Select(HideRuleManager.GetRowFilter()).Length;
                List<Alarm> hidden = m_UIContext.GetParameter(ContextKey.HiddenAlarm.ToString()) as List<Alarm>;
                return hidden == null ? 0 : hidden.Count;
            }
        }

        /// <summary>Rows whose state is unacknowledged.</summary>
        internal int UnackAlarms
        {
            get
            {
                int count = 0;
                foreach (DataRow row in CountedRows())
                    if (row.Table.Columns.Contains("State") && row["State"].ToString().StartsWith("UNACK", StringComparison.OrdinalIgnoreCase))
                        count++;
                return count;
            }
        }
        #endregion

        #region Columns
        /// <summary>The default columns, kept as the column list of this control.</summary>
        internal List<Column> GetDefaultColumnList()
        {
            m_DefaultColumnList = BuildDefaultColumnList();
            m_ColumnsManager.AddColumnListToContext(m_DefaultColumnList);
            return m_DefaultColumnList;
        }

        /// <summary>Brings the column list up to date with the data source: the REST columns only while REST is used.</summary>
        internal void UpdateColumnList()
        {
            List<Column> columns = m_ColumnsManager.GetColumnList();
            bool hasRest = columns.Exists(c => c.ColumnName == RESTColumns[0].ColumnName);
            if (bRetrieveUsingREST && !hasRest)
                columns.AddRange(RESTColumns);
            else if (!bRetrieveUsingREST && hasRest)
                columns.RemoveAll(c => RESTColumns.Exists(r => r.ColumnName == c.ColumnName));
        }

        /// <summary>The grid's default columns, in their default order; the visible ones first.</summary>
        internal List<Column> BuildDefaultColumnList()
        {
            string[] visible = { "TimeLCT", "State", "Class", "Type", "Priority", "Name", "Group", "Value", "Limit", "Operator", "AlarmComment" };
            string[] hidden = { "TimeOAT", "TimeLCTOAT", "UTCTime", "Node", "Provider", "AlarmDuration", "UnAckDuration", "OperatorNode", "OperatorDomain", "OperatorFullName", "TagComment", "User1", "User2", "User3", "CurrentValue", "Quality", "AlarmID" };
            List<Column> columns = new List<Column>();
            foreach (string name in visible)
                columns.Add(new Column(name, Common.Util.StringUtil.GetLocalizationString(name), DefaultColumnType(name), true, 100, columns.Count));
            foreach (string name in hidden)
                columns.Add(new Column(name, Common.Util.StringUtil.GetLocalizationString(name), DefaultColumnType(name), false, 100, columns.Count));
            return columns;
        }

        private static ColumnType DefaultColumnType(string name)
        {
            switch (name)
            {
                case "TimeLCT":
                case "TimeOAT":
                case "TimeLCTOAT":
                case "UTCTime":
                    return ColumnType.Time;
                case "Priority":
                    return ColumnType.Range;
                case "AlarmDuration":
                case "UnAckDuration":
                    return ColumnType.Duration;
                case "State":
                    return ColumnType.AlarmState;
                case "AlarmID":
                    return ColumnType.Guid;
                default:
                    return ColumnType.String;
            }
        }

        /// <summary>The columns that only the History Blocks (REST) events have.</summary>
        internal List<Column> RESTColumns
        {
            get
            {
                string[] names = { "ValueString", "Alarm_ID", "Alarm_State", "Alarm_Class", "Alarm_Type", "Alarm_Condition", "Alarm_LimitString",
                    "Alarm_OriginationTime", "Alarm_DurationMs", "Alarm_UnAckDurationMs", "Alarm_IsShelved", "Alarm_ShelveReason", "Alarm_ShelveStartTime",
                    "Alarm_ShelveDurationMs", "Alarm_TagType", "Alarm_Acknowledged", "Alarm_InAlarm", "Alarm_IsSilenced", "Severity", "IsAlarm",
                    "Provider_System", "Provider_NodeName", "Provider_ApplicationName", "Provider_InstanceName", "Provider_SystemVersion",
                    "Source_Area", "Source_Object", "Source_ProcessVariable", "Source_ConditionVariable", "Source_Engine", "Source_Platform",
                    "Source_HierarchicalArea", "Source_HierarchicalObject", "Source_Units", "User_Name", "User_Account", "User_NodeName", "User_Agent",
                    "Verifier_Name", "Verifier_Account", "Verifier_NodeName", "Verifier_Agent", "ReceivedTime", "EventTime", "Comment", "InstanceName", "ServerName" };
                List<Column> columns = new List<Column>();
                foreach (string name in names)
                    columns.Add(new Column(name, name, name.EndsWith("Time") ? ColumnType.Time : ColumnType.String, false, 100, 100 + columns.Count));
                return columns;
            }
        }
        #endregion

        /// <summary>Replaces the references of the query (&lt;tag&gt;) that have no value yet with "nodata".</summary>
        internal string ReplaceReferenceQuery(string query)
        {
            return ReferenceManager.ReplaceRefString(query, m_ExpressionDataList);
        }

        internal void UnSelectAll()
        {
            gridMgr.UnSelectAll();
        }

        /// <summary>The legacy "AlarmControlGrid.Database" setting.</summary>
        private object LoadDataBase(XmlElement element)
        {
            LoadDataBaseXML(element);
            return Database;
        }
    }
}
