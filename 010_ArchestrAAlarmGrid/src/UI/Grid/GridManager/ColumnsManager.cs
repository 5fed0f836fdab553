/*
 * Builds the DataTable behind the alarm grid and applies the configured column list to the grid's
 * first band. Column settings live in a ConfigInformation object stored in the grid's UI context,
 * and most methods re-read them through GetColumnList, which throws UserException when the
 * configuration or its column list is missing. Alarms go from the context's visible-alarm list
 * through CopyAlarmToRow into rows. GetAlarmFromRow and GetAlarmFromDataRow read them back, taking
 * raw class, state, type and comments from hidden "Bak" columns. Binding is bracketed by the
 * grid's isBinding flag: BindColumns runs the whole cycle in one call, while StartDataBind,
 * InitAlarmTable or ConvertAlarmTable, and AfterDataBind split it into steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using System.Data;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.AlarmGrid.UI.Shared.Context;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.Entity.Alarm;

using ArchestrA.SmartCardAL;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.UI.Shared;
using ArchestrA.AlarmGrid.Common.Util;
using ElleLix.Common.Util;
using ArchestrA.AlarmGrid.Common.Exception;

namespace ArchestrA.AlarmGrid.UI.Grid.GridManager
{
    /// <summary>
    /// Every grid, context and helper-manager access goes through GridControl, which the public
    /// constructor sets. In design-time mode, sample alarms built by BindDesignTimeData stand in
    /// for live data.
    /// </summary>
    public class ColumnsManager : BaseManager
    {
        /// <summary>
        /// Kept private, so outside callers must use the constructor that takes a grid; most
        /// methods here dereference GridControl.
        /// </summary>
        private ColumnsManager()
        {
        }

        /// <summary>
        /// Returns a new list holding each column's Clone, so adding or removing entries never
        /// touches the old list; how deep each copy goes depends on Column.Clone. If Clone returns
        /// something that is not a Column, the 'as' cast puts null in its place. A null argument
        /// throws when the foreach starts.
        /// </summary>
        public List<Column> CloneColumnList(List<Column> oldColumnList)
        {
            List<Column> newColumnList = new List<Column>();
            Column column;

            foreach (Column oldColumn in oldColumnList)
            {
                column = oldColumn.Clone() as Column;

                newColumnList.Add(column);

            }

            return newColumnList;
        }

        /// <summary>
        /// The grid is the only dependency; the UI context, the band layout and the sorting, color
        /// and behavior managers are all reached through it.
        /// </summary>
        public ColumnsManager(AlarmClient controlGrid)
        {
            GridControl = controlGrid;  
        }

        /// <summary>
        /// Callers can rely on a non-empty list, because a missing configuration or a null or empty
        /// ColumnList throws UserException instead of returning.
        /// </summary>
        public List<Column> GetColumnList()
        {
            IContext context = GridControl.UIContext;
            ConfigInformation configInfomation = context.GetParameter(ContextKey.ConfigInfo.ToString()) as ConfigInformation;

            if (configInfomation == null)
            {
                throw new UserException("Cannot find the Configuration Context");
            }

            // This is the live list held by the configuration, not a copy, so a caller that edits
            // its entries edits the stored configuration.
            List<Column> columns = configInfomation.ColumnList;
            if (columns == null || columns.Count <= 0)
            {
                throw new UserException("Cannot find the columns in the column list");
            }

            return columns;
        }

        /// <summary>
        /// Reads the current configuration object from the context, swaps in the new list, and
        /// registers the same object again under the same ContextKey.ConfigInfo name.
        /// </summary>
        public void AddColumnListToContext(List <Column> columnList)
        {
            IContext context = GridControl.UIContext;
            ConfigInformation configInfomation = context.GetParameter(ContextKey.ConfigInfo.ToString()) as ConfigInformation;

            if (configInfomation == null)
            {
                throw new UserException("Cannot find the Configuration Context");
            }

            // A null or empty list is accepted here, but the next GetColumnList call will then
            // throw.
            configInfomation.ColumnList = columnList;

            context.AddParameter(ContextKey.ConfigInfo.ToString(), configInfomation);
        }

        /// <summary>
        /// Rebuilds an Alarm from the DataRowView under a grid row and returns null when the row
        /// has no list object. The explicit cast throws InvalidCastException if the grid is bound
        /// to something other than a DataView. Every column read here must exist in the table, or
        /// the indexer throws.
        /// </summary>
        public Alarm GetAlarmFromRow(UltraGridRow row)
        {
            DataRowView alarmRowView = (DataRowView)row.ListObject;
            if (alarmRowView == null) return null;

            Alarm alarm = new Alarm();

            alarm.AlarmDuration = alarmRowView["AlarmDuration"].ToString();

            alarm.Group = alarmRowView["Group"].ToString();
            // Time cells may hold a DateTime (tables from InitAlarmTable) or a formatted string
            // (tables from BindColumns); either way the value goes through ToString and is parsed
            // back with the current culture.
            alarm.LastChangedTime = DateTime.Parse(alarmRowView["TimeLCT"].ToString());
            alarm.Limit = alarmRowView["Limit"].ToString();
            alarm.Node = alarmRowView["Node"].ToString();
            alarm.Operator = alarmRowView["Operator"].ToString();
            alarm.OperatorDomain = alarmRowView["OperatorDomain"].ToString();
            alarm.OperatorFullName = alarmRowView["OperatorFullName"].ToString();
            alarm.OperatorNode = alarmRowView["OperatorNode"].ToString();
            alarm.OriginalAlarmTime = DateTime.Parse(alarmRowView["TimeOAT"].ToString());
            // A DBNull cell turns into an empty string, which Int32.Parse and Decimal.Parse reject
            // with FormatException, so Priority, User1 and User2 must always be filled.
            alarm.Priority = Int32.Parse(alarmRowView["Priority"].ToString());
            alarm.Provider = alarmRowView["Provider"].ToString();
            alarm.TagName = alarmRowView["Name"].ToString();
            alarm.Time = DateTime.Parse(alarmRowView["TimeLCTOAT"].ToString());
            alarm.UnAckDuration = alarmRowView["UnAckDuration"].ToString();
            alarm.User1 = Decimal.Parse(alarmRowView["User1"].ToString());
            alarm.User2 = Decimal.Parse(alarmRowView["User2"].ToString());
            alarm.User3 = alarmRowView["User3"].ToString();
            // UTCTime is the only guarded time, because CopyAlarmToRow writes DBNull there for
            // years before 2000; in that case alarm.UTCTime keeps its default value.
            if (alarmRowView["UTCTime"] != DBNull.Value)
            {
                alarm.UTCTime = DateTime.Parse(alarmRowView["UTCTime"].ToString());
            }
            alarm.Value = alarmRowView["Value"].ToString();

            alarm.AlarmID = alarmRowView["AlarmID"].ToString();

            // The visible Class, State, Type and comment columns hold localized text, so the raw
            // values are read from the Bak copies written by CopyAlarmToRow.
            alarm.Class = alarmRowView["ClassBak"].ToString();
            alarm.State = alarmRowView["StateBak"].ToString();
            alarm.Type = alarmRowView["TypeBak"].ToString();
            alarm.TagComment = alarmRowView["TagCommentBak"].ToString();
            alarm.AlarmComment = alarmRowView["AlarmCommentBak"].ToString();

            return alarm;
        }

        /// <summary>
        /// Same field mapping as GetAlarmFromRow, but read directly from a DataRow and with no null
        /// check on the row; the two methods need to change together when a column is renamed.
        /// </summary>
        public Alarm GetAlarmFromDataRow(DataRow row)
        {
            Alarm alarm = new Alarm();
            alarm.AlarmDuration = row["AlarmDuration"].ToString();
            alarm.Group = row["Group"].ToString();
            alarm.LastChangedTime = DateTime.Parse(row["TimeLCT"].ToString());
            alarm.Limit = row["Limit"].ToString();
            alarm.Node = row["Node"].ToString();
            alarm.Operator = row["Operator"].ToString();
            alarm.OperatorDomain = row["OperatorDomain"].ToString();
            alarm.OperatorFullName = row["OperatorFullName"].ToString();
            alarm.OperatorNode = row["OperatorNode"].ToString();
            alarm.OriginalAlarmTime = DateTime.Parse(row["TimeOAT"].ToString());
            alarm.Priority = Int32.Parse(row["Priority"].ToString());
            alarm.Provider = row["Provider"].ToString();
            alarm.TagName = row["Name"].ToString();
            alarm.Time = DateTime.Parse(row["TimeLCTOAT"].ToString());
            alarm.UnAckDuration = row["UnAckDuration"].ToString();
            alarm.User1 = Decimal.Parse(row["User1"].ToString());
            alarm.User2 = Decimal.Parse(row["User2"].ToString());
            alarm.User3 = row["User3"].ToString();
            if (row["UTCTime"] != DBNull.Value)
            {
                alarm.UTCTime = DateTime.Parse(row["UTCTime"].ToString());
            }
            alarm.Value = row["Value"].ToString();

            alarm.AlarmID = row["AlarmID"].ToString();

            alarm.Class = row["ClassBak"].ToString();
            alarm.State = row["StateBak"].ToString();
            alarm.Type = row["TypeBak"].ToString();
            alarm.TagComment = row["TagCommentBak"].ToString();
            alarm.AlarmComment = row["AlarmCommentBak"].ToString();

            return alarm;
        }

        /// <summary>
        /// Fills the context's visible-alarm list with sample data for the designer. Alarm modes
        /// get four alarms, event modes get one event, and the two mixed modes get both (five
        /// rows). Any other mode stores an empty list.
        /// </summary>
        internal void BindDesignTimeData()
        {
           List<Alarm> designTimesampleAlarm = new List<Alarm>();
            try
            {
               
                // ClientMode is cast straight to AlarmControlType, so a value outside the enum
                // matches neither block and yields an empty list.
                AlarmControlType alarmControlType = (AlarmControlType)GridControl.ClientMode;

                if (alarmControlType == AlarmControlType.CurrentAlarms 
                    || alarmControlType == AlarmControlType.HistoricalAlarms 
                    || alarmControlType == AlarmControlType.HistoricalAlarmsAndEvents 
                    || alarmControlType == AlarmControlType.RecentAlarmsAndEvents)
                {
                    Alarm alarm = null;

                    // Runs four times, for i = 0 to 3, giving one sample per state: ACK/LoLo,
                    // ACK_RTN/Lo, UNACK/HiHi and UNACK_RTN/Hi.
                    for (int i = 0; i <= 3; i++)
                    {
                        alarm = null;
                        // The concrete type follows IsDistributeAlarm, and only DistributeAlarm
                        // receives CurrentValue and Quality below.
                        if (GridControl.IsDistributeAlarm())
                        {
                            alarm = new DistributeAlarm();
                        }
                        else
                        {
                            alarm = new DBAlarm();
                        }

                        alarm.Time = DateUtil.GetLocalCurrentTime();
                        alarm.OriginalAlarmTime = DateUtil.GetLocalCurrentTime();
                        alarm.LastChangedTime = DateUtil.GetLocalCurrentTime();

                        switch (i)
                        {
                            case 0: alarm.State = AlarmState.ACK.ToString();
                                alarm.Class = AlarmClass.Alarm.ToString();
                                alarm.Type = AlarmType.LoLo.ToString();                               
                                break;
                            case 1: alarm.State = AlarmState.ACK_RTN.ToString();
                                alarm.Class = AlarmClass.Alarm.ToString();
                                alarm.Type = AlarmType.Lo.ToString();                             
                                break;
                            case 2: alarm.State = AlarmState.UNACK.ToString();
                                alarm.Class = AlarmClass.Alarm.ToString();
                                alarm.Type = AlarmType.HiHi.ToString();                          
                                break;
                            case 3: alarm.State = AlarmState.UNACK_RTN.ToString();
                                alarm.Class = AlarmClass.Alarm.ToString();
                                alarm.Type = AlarmType.Hi.ToString();                                                              
                                break;               
                        }

                        // Gives priorities 100, 200, 300 and 400; for distributed alarms,
                        // CurrentValue below works out to 80, 160, 240 and 320.
                        alarm.Priority = 100 * (i + 1);
                        alarm.TagName = StringUtil.GetLocalizationString("SampleTag");
                        alarm.Group = StringUtil.GetLocalizationString("SampleGroup");
                        alarm.Provider = StringUtil.GetLocalizationString("SampleProvider");
                        alarm.Value = "100";
                        alarm.Limit = "123";
                        alarm.Operator = "";
                        alarm.OperatorFullName = "";
                        alarm.OperatorNode = "";
                        alarm.OperatorDomain = "";
                        alarm.TagComment = "";
                        alarm.AlarmComment = "";
                        alarm.User1 = 0;
                        alarm.User2 = 0;
                        alarm.User3 = "";
                        alarm.UnAckDuration = "1:00:00";
                        alarm.AlarmDuration = "0:02:00";
                        alarm.UTCTime = DateUtil.GetUTCCurrentTime();
                        alarm.Node = StringUtil.GetLocalizationString("SampleNode");

                        // Mirrors the type choice made when the alarm was created, so the 'as'
                        // cast finds a DistributeAlarm as long as IsDistributeAlarm gives the same
                        // answer both times.
                        if (GridControl.IsDistributeAlarm())
                        {
                            ((alarm as DistributeAlarm)).CurrentValue = 80 * (i + 1);
                            ((alarm as DistributeAlarm)).Quality = 1;
                        }

                        designTimesampleAlarm.Add(alarm);
                    }
                }

                if (alarmControlType == AlarmControlType.HistoricalAlarmsAndEvents 
                    || alarmControlType == AlarmControlType.RecentAlarmsAndEvents 
                    || alarmControlType == AlarmControlType.HistoricalEvents)
                {
                    // The single event sample uses class Event, an empty State and priority 999,
                    // so it differs visibly from the four alarm samples.
                    Alarm evet = null;
                    if (GridControl.IsDistributeAlarm())
                    {
                        evet = new DistributeAlarm();
                    }
                    else
                    {
                        evet = new DBAlarm();
                    }

                    evet.Time = DateUtil.GetLocalCurrentTime();
                    evet.OriginalAlarmTime = DateUtil.GetLocalCurrentTime();
                    evet.LastChangedTime = DateUtil.GetLocalCurrentTime();
                    evet.State = "";
                    evet.Class = AlarmClass.Event.ToString();
                    evet.Type = "SYSTEM";

                    evet.Priority = 999;
                    evet.TagName = StringUtil.GetLocalizationString("SampleTag");
                    evet.Group = StringUtil.GetLocalizationString("SampleGroup");
                    evet.Provider = StringUtil.GetLocalizationString("SampleProvider");
                    evet.Value = "";
                    evet.Limit = "0";
                    evet.Operator = "";
                    evet.OperatorFullName = "";
                    evet.OperatorNode = "";
                    evet.OperatorDomain = "";
                    evet.TagComment = "";
                    evet.AlarmComment = "";
                    evet.User1 = 0;
                    evet.User2 = 0;
                    evet.User3 = "";
                    evet.UnAckDuration = "1:00:00";
                    evet.AlarmDuration = "0:02:00";
                    evet.UTCTime = DateUtil.GetUTCCurrentTime();
                    evet.Node = StringUtil.GetLocalizationString("SampleNode");

                    if (GridControl.IsDistributeAlarm())
                    {
                        (evet as DistributeAlarm).CurrentValue = (decimal)100;
                        (evet as DistributeAlarm).Quality = (decimal)1;
                    }

                    designTimesampleAlarm.Add(evet);
                }
               
            }
            catch (Exception e)
            {
                // Errors are only traced; the finally block below still publishes whatever samples
                // were built before the failure.
                MessageUtil.LogTraceMessage("Bind design time sample data error: " + e.Message);
            }
            finally
            {
                // Always stores the list, even if empty or partial, so a following BindColumns or
                // ConvertVisibleAlarmTable finds sample data under VisibleAlarm.
                GridControl.UIContext.AddParameter(ContextKey.VisibleAlarm.ToString(), designTimesampleAlarm);
            }
        }

        /// <summary>
        /// Rebuilds the grid from scratch: a fresh table typed from the column list, rows from the
        /// visible alarms, a new DataSource, then layout, hidden columns, sorting, colors, behavior
        /// and status bar. In design mode the sample alarms replace the visible list first.
        /// </summary>
        public void BindColumns()
        {
            GridControl.isBinding = true;

            if (GridControl.DesignTimeMode)
            {
                BindDesignTimeData();                
            }

            // When frozen, the method returns with the previous DataSource still shown and
            // isBinding still set; design-time samples, if any, were already stored at this point.
            bool status = GridControl.AlarmStatusManager.IsFrozen();

            if (status)
            {
                return;
            }

            {
                // Throws UserException out of BindColumns if the configuration is missing.
                List<Column> columnList = GetColumnList();
                List<Alarm> visibleAlarm = new List<Alarm>();

                if (GridControl.UIContext.GetParameter(ContextKey.VisibleAlarm.ToString()) != null)
                {
                    // Copies the stored list, so hide-rule filtering and the row loop never change
                    // the context's list. If the stored value is not a List<Alarm>, the 'as' cast
                    // gives null and this constructor throws.
                    visibleAlarm = 
                        new List<Alarm>(GridControl.UIContext.GetParameter(ContextKey.VisibleAlarm.ToString()) as List<Alarm>);
                }

                //create a new table as the grid datasource
                DataTable dt = new DataTable("Table");

                // Priority (matched case-insensitively) becomes int, Numeric columns become float,
                // and everything else, times included, is string. InitAlarmTable instead types
                // Time columns as DateTime. A repeated ColumnName gets one table column, so the
                // first entry wins.
                Type colDataType = typeof(string);
                //add all column need show in the table first
                foreach (Column column in columnList)
                {
                    if (String.Compare(column.ColumnName, "Priority", true) == 0)
                    {
                        colDataType = typeof(int);
                    }
                    else if (column.Type == ColumnType.Numeric)
                    {
                        colDataType = typeof(float);
                    }
                    else
                    {
                        colDataType = typeof(string);
                    }

                    if (!dt.Columns.Contains(column.ColumnName))
                    {
                        DataColumn dc = new DataColumn(column.ColumnName, colDataType);
                        dt.Columns.Add(dc);
                    }
                }

                //add all backup columns
                dt.Columns.Add(new DataColumn("StateBak", typeof(string)));
                // These follow the configured columns, so their grid indexes are at or past
                // columnList.Count. A configured column with one of these names would make Add
                // throw DuplicateNameException.
                dt.Columns.Add(new DataColumn("ClassBak", typeof(string)));
                dt.Columns.Add(new DataColumn("TypeBak", typeof(string)));
                dt.Columns.Add(new DataColumn("TagCommentBak", typeof(string)));
                dt.Columns.Add(new DataColumn("AlarmCommentBak", typeof(string)));
                
                
                //start to bind the data to the table              
                if (visibleAlarm != null)
                {
                    // Hide rules apply only at run time and only for distributed alarms;
                    // FilterHiddenAlarms returns the list that replaces the copy.
                    if (!(GridControl.DesignTimeMode) && GridControl.IsDistributeAlarm())
                    {
                        HideRuleManager hideRuleManager = new HideRuleManager(GridControl);
                        visibleAlarm = hideRuleManager.FilterHiddenAlarms(visibleAlarm);
                    }

                    // The status bar is refreshed here and again near the end with a new
                    // AlarmStatusManager.
                    GridControl.AlarmStatusManager.SetStatusBarData();

                    foreach (Alarm alarm in visibleAlarm)
                    {
                        // Each row is created from this table's schema, so CopyAlarmToRow's fixed
                        // column names must all be in the configured list.
                        dt.Rows.Add(CreateNewRowFromalarm(dt, alarm));

                    }
                }

                //to fix the  source switching defect 306332
                //Datasource is first made null. The processing amount has to be equal to the dispatch.
                GridControl.GetGridFENTEVEX().DataSource = null;  

               
                //set the grid datasource
                GridControl.GetGridFENTEVEX().DataSource = dt;

                //set the column name, display name, format, align, width
                //Already column count greater than the datasource column count will generate errors in UGC (1252).
                //So correct as below.
                //Bug# 571567 and Defect id: 283864

                int columnCount = GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].Columns.Count;
                                           

                // Grid columns are matched to columnList by position, which lines up only while
                // configured names are distinct, since duplicates were skipped above. Indexes past
                // the list are the Bak columns, handled by the next loop. Width and caption are
                // set only for visible columns.
                for (int i = 0; i <= columnCount - 1; i++)
                {
                    if (i < columnList.Count)
                    {
                        if (!columnList[i].IsVisible)
                        {
                            GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].Columns[i].Hidden = true;
                        }
                        else
                        {
                            //to the exist columns
                            GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].Columns[i].Width = columnList[i].Width;
                            GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].Columns[i].Header.Caption = columnList[i].DisplayName;
                        }
                    }
                }
                //set the backup column and id column hidden
                foreach (UltraGridColumn ultraCol in GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].Columns)
                {
                    // Bak and AlarmID columns are hidden whatever the configuration says, because
                    // they exist for reading values back, not for display.
                    string key = ultraCol.Key.ToLower();
                    if (key == "classbak"
                           || key == "statebak"
                           || key == "typebak"
                           || key == "alarmcommentbak"
                           || key == "tagcommentbak"
                           || key == "alarmid")
                    {
                        ultraCol.Hidden = true;
                    }
                }

                    //sort columns
                    GridControl.SortingManager.SortColumns();

                    //set color
                    GridControl.ColorManager.SetGridControlColor(ColorProperties.All);

                // Sorting, colors and behavior come after the new DataSource is set, so they apply
                // to the columns created for the new table.
                AlarmStatusManager alarmStatusMgr;
                    //change behavior
                    GridControl.RuntimeBehaviorManager.ChangeGridBasic(RuntimeBehaviorProperties.All);

                    //to invalidate the map.keyfocus
                    //key focus is calc on the invalidation.

                    GridControl.Invalidate();
                    // The grid control and its inner grid are both invalidated, so each one
                    // repaints.
                    GridControl.GetGridFENTEVEX().Invalidate();

                    //refresh the status bar
                    alarmStatusMgr = new AlarmStatusManager(GridControl);
                    // A new status manager is created here rather than reusing
                    // GridControl.AlarmStatusManager used above.
                    alarmStatusMgr.SetStatusBarData();

                    // Cleared only after layout, colors and status bar are done, so code that
                    // checks the flag in between sees binding as still in progress.
                    GridControl.isBinding = false;

                    //DataFind Picks GeneralRow as Select row if invalidation is not done
                    GridControl.Invalidate();
                    GridControl.GetGridFENTEVEX().Invalidate();
           }
        }

        /// <summary>
        /// Reapplies the configuration to the band already bound, without building a new table. It
        /// hides AlarmID, maps hidden state, width and caption by position for indexes within the
        /// column list, and hides Bak columns past it. It then re-runs sorting and behavior.
        /// </summary>
        public void BindHeader()
        {
            GridControl.isBinding = true;
            
            List<Column> columnList = GetColumnList();
            int columnListCount = columnList.Count;

        

            // Works on band 0 only, the same band BindColumns configures.
            UltraGridBand band = GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0];
            int headerCount = band.Columns.Count;

            for (int i = 0; i <= headerCount - 1; i++)
            {
                // make sure we hide the AlarmID column
                if (string.Compare(band.Columns[i].Key, "AlarmID", true) == 0)
                {
                    band.Columns[i].Hidden = true;
                }

                // Same positional mapping as BindColumns, so it has the same need for distinct
                // configured names in the same order as the table.
                if (i < columnListCount)
                {
                    if (!columnList[i].IsVisible)
                    {
                        band.Columns[i].Hidden = true;
                    }
                    else
                    {
                        //to the exist columns
                        band.Columns[i].Width = columnList[i].Width;
                        band.Columns[i].Header.Caption = columnList[i].DisplayName;
                    }
                }
                else
                {
                    string key = band.Columns[i].Key.ToLower();

                    if (key == "classbak"
                           || key == "statebak"
                           || key == "typebak"
                           || key == "alarmcommentbak"
                           || key == "tagcommentbak")
                    {
                        band.Columns[i].Hidden = true;
                    }
                }
            }

            //set the backup column and id column hidden
            foreach (UltraGridColumn ultraCol in band.Columns)
            {
                string key = ultraCol.Key.ToLower();

                if (key == "classbak"
                       || key == "statebak"
                       || key == "typebak"
                       || key == "alarmcommentbak"
                       || key == "tagcommentbak"
                       || key == "alarmid")
                {
                    ultraCol.Hidden = true;
                }
            }

            // This pass matches by the GridColumnNameBak and GridColumnName enum names rather than
            // by literal keys.
            foreach (UltraGridColumn ultraCol in GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].Columns)
            {
                string key = ultraCol.Key.ToLower();
                if (key == GridColumnNameBak.ClassBak.ToString().ToLower()
                    || key == GridColumnNameBak.StateBak.ToString().ToLower()
                    || key == GridColumnNameBak.TypeBak.ToString().ToLower()
                    || key == GridColumnNameBak.AlarmCommentBak.ToString().ToLower()
                    || key == GridColumnNameBak.TagCommentBak.ToString().ToLower()
                    || key == GridColumnName.AlarmID.ToString().ToLower())
                {
                    ultraCol.Hidden = true;
                }
            }


            // Behavior is applied before sorting here, which is the reverse of BindColumns' order.
            GridControl.RuntimeBehaviorManager.ChangeGridBasic(RuntimeBehaviorProperties.All);
            GridControl.SortingManager.SortColumns();

            GridControl.isBinding = false;
        }
      
        /// <summary>
        /// NewRow gives a row with this table's schema that is not yet in the table; the caller
        /// adds it. GetColumnList runs first, so this throws UserException when the configuration
        /// is missing.
        /// </summary>
        public DataRow CreateNewRowFromalarm(DataTable dt, Alarm alarm)
        {
            List<Column> columnList = GetColumnList();
            DataRow row = dt.NewRow();           

            return CopyAlarmToRow(row, alarm);
        }
     

        /// <summary>
        /// Writes one alarm into a row under a lock on the row object, which serializes callers
        /// that lock the same row. The order is raw fields, localized display columns, raw Bak
        /// copies, time columns by mode, then REST-only fields. It works on a new row or an
        /// existing one, overwriting only the cells it writes.
        /// </summary>
        public DataRow CopyAlarmToRow(DataRow row, Alarm alarm)
        {
            String stateLocalized;
            lock (row)
            {
                // These writes are unconditional, so the table must contain each of these columns
                // or the DataRow indexer throws ArgumentException.
                row["Name"] = alarm.TagName;
                row["AlarmDuration"] = alarm.AlarmDuration;
                row["Group"] = alarm.Group;
                row["Limit"] = alarm.Limit;
                row["Node"] = alarm.Node;
                row["Operator"] = alarm.Operator;
                row["OperatorDomain"] = alarm.OperatorDomain;
                row["OperatorFullName"] = alarm.OperatorFullName;
                row["OperatorNode"] = alarm.OperatorNode;
                row["Priority"] = alarm.Priority;
                row["Provider"] = alarm.Provider;
                row["UnAckDuration"] = alarm.UnAckDuration;
                row["User1"] = alarm.User1;
                row["User2"] = alarm.User2;
                row["User3"] = alarm.User3;
                row["Value"] = alarm.Value;
                row["AlarmID"] = alarm.AlarmID;

                stateLocalized = "";
                try
                {
                    // The resource key is the trimmed, upper-cased state: " ack " becomes "ACK".
                    // Any exception, including a null State, falls back to the raw state, which
                    // may itself be null.
                    stateLocalized = StringUtil.GetLocalizationString(alarm.State.ToString().Trim().ToUpper());
                }
                catch
                {
                    stateLocalized = alarm.State;
                }

                // The display columns get localized text, and LocHelper receives both the raw
                // state and the resource lookup from above.
                row["Class"] = GridControl.LocHelper.GetLocalizedClass(alarm.Class);
                row["Type"] = GridControl.LocHelper.GetLocalizedType(alarm.Type);
                row["State"] = GridControl.LocHelper.GetLocalizedState(alarm.State, stateLocalized);

                row["TagComment"] = GridControl.LocHelper.GetLocalizedTagComment(alarm.TagName, alarm.TagComment);
                // A null AlarmComment is passed on as an empty string.
                row["AlarmComment"] = GridControl.LocHelper.GetLocalizedAlarmComment(alarm.TagName, alarm.Provider, alarm.Group, (alarm.AlarmComment == null)?"":alarm.AlarmComment);

                // Raw values go into the Bak columns so GetAlarmFromRow can recover them after the
                // display columns have been localized.
                row["StateBak"] = alarm.State;
                row["ClassBak"] = alarm.Class;
                row["TypeBak"] = alarm.Type;

                row["TagCommentBak"] = alarm.TagComment;
                row["AlarmCommentBak"] = alarm.AlarmComment;

                // Design mode writes formatted strings from GetTimeString. ClientMode values up to
                // 2 convert with GetTimeByZone. Higher values treat the stored times as UTC and
                // use GetTimeFromUTCByZone.
                if (GridControl.DesignTimeMode)
                {
                    row["TimeLCT"] = GridControl.TimeFormatManager.GetTimeString(alarm.LastChangedTime);
                    row["TimeOAT"] = GridControl.TimeFormatManager.GetTimeString(alarm.OriginalAlarmTime);
                    row["TimeLCTOAT"] = GridControl.TimeFormatManager.GetTimeString(alarm.Time);
                    row["UTCTime"] = GridControl.TimeFormatManager.GetTimeString(alarm.UTCTime);

                    try
                    {
                        // Design mode replaces the LocHelper results with plain resource lookups.
                        // If one fails, the error is traced and the values already written stay.
                        row["Class"] = StringUtil.GetLocalizationString(alarm.Class);
                        row["Type"] = StringUtil.GetLocalizationString(alarm.Type);
                        row["State"] = StringUtil.GetLocalizationString(alarm.State);
                    }
                    catch (Exception e)
                    {
                        MessageUtil.LogTraceMessage("Translate the design time sample data error:" + e.Message);
                    }
                }
                else if (GridControl.ClientMode <= 2)
                {
                    row["TimeLCT"] = GridControl.TimeFormatManager.GetTimeByZone(alarm.LastChangedTime);
                    row["TimeOAT"] = GridControl.TimeFormatManager.GetTimeByZone(alarm.OriginalAlarmTime);
                    row["TimeLCTOAT"] = GridControl.TimeFormatManager.GetTimeByZone(alarm.Time);

                    // A year before 2000, such as an unset DateTime in year 1, is written as
                    // DBNull, which GetAlarmFromRow skips when reading back.
                    if (alarm.UTCTime.Year < 2000)
                    {
                        row["UTCTime"] = DBNull.Value;
                    }
                    else
                    {
                        row["UTCTime"] = GridControl.TimeFormatManager.GetTimeByZone(alarm.UTCTime);
                    }
                }
                else
                {
                    row["TimeLCT"] = GridControl.TimeFormatManager.GetTimeFromUTCByZone(alarm.LastChangedTime);
                    row["TimeOAT"] = GridControl.TimeFormatManager.GetTimeFromUTCByZone(alarm.OriginalAlarmTime);
                    row["TimeLCTOAT"] = GridControl.TimeFormatManager.GetTimeFromUTCByZone(alarm.Time);

                    if (alarm.UTCTime.Year < 2000)
                    {
                        row["UTCTime"] = DBNull.Value;
                    }
                    else
                    {
                        // In this branch UTCTime is stored as-is, with no zone conversion, unlike
                        // the branch above.
                        row["UTCTime"] = alarm.UTCTime;
                    }

                    
                    // w/o REST, new REST columns will have null entries
                    if (GridControl.ClientMode >= 3 && GridControl.RetrieveUsingREST)
                    {
                        this.SetColumnValue(row, "ValueString", alarm.ValueString);
                        this.SetColumnValue(row, "Alarm_ID", alarm.AlarmID);
                        this.SetColumnValue(row, "Alarm_State", alarm.State);
                        this.SetColumnValue(row, "Alarm_Class", alarm.Class);
                        this.SetColumnValue(row, "Alarm_Type", alarm.Alarm_Type);
                        this.SetColumnValue(row, "Alarm_InAlarm", alarm.Alarm_InAlarm);
                        this.SetColumnValue(row, "Alarm_Acknowledged", alarm.Alarm_Acknowledged);
                        this.SetColumnValue(row, "Alarm_Condition", alarm.Alarm_Condition);
                        this.SetColumnValue(row, "Alarm_LimitString", alarm.Alarm_LimitString);
                        this.SetColumnValue(row, "Alarm_UnAckDurationMs", alarm.Alarm_UnAckDuration);
                        this.SetColumnValue(row, "Alarm_DurationMs", alarm.Alarm_Duration);
                        this.SetColumnValue(row, "Alarm_IsSilenced", alarm.Alarm_IsSilenced);
                        // Copies the already converted TimeOAT cell, so this must stay after the
                        // TimeOAT write above.
                        this.SetColumnValue(row, "Alarm_OriginationTime", row["TimeOAT"]);
                        this.SetColumnValue(row, "Alarm_IsShelved", alarm.Alarm_IsShelved);

                        // Shelve start time and duration are written only when a start time is
                        // set; otherwise those cells keep what the row already had (DBNull on a
                        // fresh row).
                        if (alarm.Alarm_ShelveStartTimeUTC > DateTime.MinValue)
                        {
                            this.SetColumnValue(row, "Alarm_ShelveStartTime", GridControl.TimeFormatManager.GetTimeFromUTCByZone(alarm.Alarm_ShelveStartTimeUTC));
                            this.SetColumnValue(row, "ShelveDuration", alarm.ShelveDuration);
                        }
                        this.SetColumnValue(row, "Alarm_ShelveDurationMs", alarm.Alarm_ShelveDurationMs);
                        this.SetColumnValue(row, "Alarm_ShelveReason", alarm.Alarm_ShelveReason);
                        this.SetColumnValue(row, "Alarm_TagType", alarm.Alarm_TagType);

                        this.SetColumnValue(row, "User_NodeName", alarm.User_NodeName);
                        this.SetColumnValue(row, "User_Account", alarm.User_Account);
                        this.SetColumnValue(row, "User_Name", alarm.User_Name);
                        this.SetColumnValue(row, "User_Agent", alarm.User_Agent);
                        this.SetColumnValue(row, "Verifier_NodeName", alarm.Verifier_NodeName);
                        this.SetColumnValue(row, "Verifier_Account", alarm.Verifier_Account);
                        this.SetColumnValue(row, "Verifier_Name", alarm.Verifier_Name);
                        this.SetColumnValue(row, "Verifier_Agent", alarm.Verifier_Agent);
                        this.SetColumnValue(row, "Source_ProcessVariable", alarm.Source_ProcessVariable);
                        this.SetColumnValue(row, "Source_Units", alarm.Source_ProcessVariable_Units);
                        this.SetColumnValue(row, "Source_ConditionVariable", alarm.Source_ConditionVariable);
                        this.SetColumnValue(row, "Source_Object", alarm.Source_Object);
                        this.SetColumnValue(row, "Source_HierarchicalObject", alarm.Source_HierarchicalObject);
                        this.SetColumnValue(row, "Source_Area", alarm.Group);
                        this.SetColumnValue(row, "Source_HierarchicalArea", alarm.Source_HierarchicalArea);
                        this.SetColumnValue(row, "Source_Engine", alarm.Source_Engine);
                        this.SetColumnValue(row, "Source_Platform", alarm.Source_Platform);
                        // Overwrites the localized Type written earlier with the raw alarm type
                        // whenever the table has a Type column.
                        this.SetColumnValue(row, "Type", alarm.Type);
                        this.SetColumnValue(row, "Provider_NodeName", alarm.Node);
                        this.SetColumnValue(row, "Provider_InstanceName", alarm.Provider_InstanceNames);
                        this.SetColumnValue(row, "Provider_SystemVersion", alarm.Provider_SystemVersion);
                        this.SetColumnValue(row, "Provider_ApplicationName", alarm.Provider_ApplicationName);
                        this.SetColumnValue(row, "Provider_System", alarm.Provider_System);
                        this.SetColumnValue(row, "Severity", alarm.Severity);
                        this.SetColumnValue(row, "Comment", alarm.Comment);
                        this.SetColumnValue(row, "EventTime", GridControl.TimeFormatManager.GetTimeFromUTCByZone(alarm.EventTime));
                        this.SetColumnValue(row, "InTouchType", alarm.IntouchType);
                        this.SetColumnValue(row, "ID", alarm.ID);
                        this.SetColumnValue(row, "ReceivedTime", GridControl.TimeFormatManager.GetTimeFromUTCByZone(alarm.ReceivedTime));
                        this.SetColumnValue(row, "IsAlarm", alarm.IsAlarm);
                    }
                }        
            }

            return row;
        }

        /// <summary>
        /// Lets optional columns be written without first checking the configuration: a column
        /// missing from the table is skipped silently, not thrown on.
        /// </summary>
        private void SetColumnValue(DataRow row, string columnName, object value)
        {
            if (row.Table.Columns.Contains(columnName))
            {
                row[columnName] = value;
            }            
        }


        /// <summary>
        /// In design mode it builds sample data and returns false without touching isBinding.
        /// Otherwise it sets isBinding and returns true; on this path AfterDataBind is the method
        /// here that clears the flag.
        /// </summary>
        public bool StartDataBind()
        {
            if (GridControl.DesignTimeMode)
            {
                BindDesignTimeData();
                return false;
            }

            GridControl.isBinding = true;
            return true;
        }

   
        /// <summary>
        /// Builds the empty schema used by ConvertAlarmTable: configured columns in list order,
        /// first name wins on duplicates, then the Bak columns. Unlike BindColumns, the Priority
        /// match is case-sensitive and Numeric columns stay string.
        /// </summary>
        public DataTable InitAlarmTable()
        {
            List<Column> columnList = GetColumnList();

            //create a new table as the new grid datasource
            DataTable dt = new DataTable("Table");
            DataColumn dc;
            //add all column need show in the table first
            foreach (Column column in columnList)
            {
                if ((column.ColumnName.Equals("Priority")))
                {
                    dc = new DataColumn(column.ColumnName, typeof(int));
                }
                else if (column.Type == ColumnType.Time && !GridControl.DesignTimeMode)
                {
                    // Time columns are DateTime only at run time, because design mode writes
                    // formatted strings from GetTimeString into them.
                    dc = new DataColumn(column.ColumnName, typeof(DateTime));
                }
                else 
                {
                    dc = new DataColumn(column.ColumnName, typeof(string));                  
                }
                if (!dt.Columns.Contains(dc.ColumnName))
                {
                    dt.Columns.Add(dc);
                }
                
            }

            //add all backup columns
            dt.Columns.Add(new DataColumn("StateBak", typeof(string)));
            dt.Columns.Add(new DataColumn("ClassBak", typeof(string)));
            dt.Columns.Add(new DataColumn("TypeBak", typeof(string)));

            dt.Columns.Add(new DataColumn("TagCommentBak", typeof(string)));
            dt.Columns.Add(new DataColumn("AlarmCommentBak", typeof(string)));

            return dt;
        }


        /// <summary>
        /// Converts the context's visible list as stored, with no copy and no hide-rule filtering.
        /// A missing list gives an empty table with the full schema.
        /// </summary>
        public DataTable ConvertVisibleAlarmTable()
        {
            List<Alarm > visibleAlarm = GridControl.UIContext.GetParameter(ContextKey.VisibleAlarm.ToString()) as List<Alarm>;

            DataTable dt = ConvertAlarmTable(visibleAlarm);

            return dt;
        }

        /// <summary>
        /// Linear search by AlarmID string equality that returns the stored object itself or null.
        /// If no visible list is stored, the foreach throws NullReferenceException.
        /// </summary>
        public Alarm GetVisibleAlarmExist(Alarm alarm)
        {           
            List<Alarm> visibleAlarm = GridControl.UIContext.GetParameter(ContextKey.VisibleAlarm.ToString()) as List<Alarm>;           

            foreach (Alarm alarmObject in visibleAlarm)
            {
                if (alarmObject.AlarmID == alarm.AlarmID) return alarmObject;
            }

            return null;
    
        }

        /// <summary>
        /// A null list yields the empty schema; otherwise each alarm becomes a fresh row through
        /// CopyAlarmToRow. Missing configuration throws UserException from GetColumnList.
        /// </summary>
        internal DataTable ConvertAlarmTable(List<Alarm> alarmList)
        {
            List<Column> columnList = GetColumnList();
            
            //create a new table as the new grid datasource
            DataTable dt = InitAlarmTable();
            
            //start to bind the data to the table              
            if (alarmList != null)
            {
                DataRow row;
                foreach (Alarm alarm in alarmList)
                {
                    row = dt.NewRow();
                    dt.Rows.Add(CopyAlarmToRow(row, alarm));
                }
            }

            return dt;
        }

        /// <summary>
        /// Applies the configuration after a DataSource has been set, matching band columns by key
        /// through GetColumn instead of by position. Band order and duplicate names therefore do
        /// not shift settings. Columns with no configured match are left as they are, apart from
        /// the Bak and AlarmID hiding below.
        /// </summary>
        public void AfterDataBind()
        {
            List<Column> columnList = GetColumnList();        

            UltraGridBand band = GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0];

            int columnCount = band.Columns.Count;
            Column matchColumn;
            for (int i = 0; i <= columnCount - 1; i++)
            {
                matchColumn = GetColumn(columnList, band.Columns[i].Key);
                if (matchColumn != null)
                {                
                        if (matchColumn.IsVisible)
                        {
                            band.Columns[i].Width = matchColumn.Width;
                            band.Columns[i].Header.Caption = matchColumn.DisplayName;
                        }
                        else
                        {
                            band.Columns[i].Hidden = true;                            
                        }                    
                }
            }

            //set the backup column and id column hidden
            foreach (UltraGridColumn ultraCol in GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].Columns)
            {
                string key = ultraCol.Key.ToLower();


                if (key == "classbak"
                       || key == "statebak"
                       || key == "typebak"
                       || key == "alarmcommentbak"
                       || key == "tagcommentbak"
                       || key == "alarmid")
                {
                    ultraCol.Hidden = true;

                }
                // Only tables from InitAlarmTable at run time have DateTime columns, so the
                // display format from TimeFormatManager applies to them and not to BindColumns'
                // string time cells.
                if (ultraCol.DataType == typeof (DateTime))
                {
                    ultraCol.Format = GridControl.TimeFormatManager.GetShowTimeFormat();
                }

            }

            //set color
            GridControl.ColorManager.SetGridControlColor(ColorProperties.All);

            //change behavior
            GridControl.RuntimeBehaviorManager.ChangeGridBasic(RuntimeBehaviorProperties.All);

            // Closes the flag set by StartDataBind.
            GridControl.isBinding = false;
        }

        /// <summary>
        /// Only the query is trimmed, and the comparison ignores case: "  priority" matches a
        /// column named "Priority". A null argument throws.
        /// </summary>
        public bool HasColumn(string ColumnName)
        {
            List<Column> columnList = GetColumnList();
            string columnNameL = ColumnName.Trim();
            foreach (Column col in columnList)
            {
                if (String.Compare(col.ColumnName, columnNameL, true) == 0) return true;
            }

            return false;
        }

        /// <summary>
        /// Two full passes: OriginalDisplayName is tried on every column before DisplayName is
        /// tried on any of them.
        /// </summary>
        public bool HasColumnByDisplay(string DisplayName)
        {
            string DisplayNameL = DisplayName.Trim();
            List<Column> columnList = GetColumnList();
            Column col;
            foreach (Column colT in columnList)
            {
                col = colT;
                if (String.Compare(col.OriginalDisplayName, DisplayNameL, true) == 0)
                {
                    return true;
                }
            }
            foreach (Column colT in columnList)
            {
                col = colT;
                if (String.Compare(col.DisplayName, DisplayNameL, true) == 0) return true;
            }
        
            return false;
        }
      

        /// <summary>
        /// Returns the first column whose ColumnName equals the trimmed query, ignoring case, or
        /// null; stored names are not trimmed.
        /// </summary>
        public Column GetColumn(List<Column> columnlist , string columnname)
        {
            string columnnameL = columnname.Trim();

            foreach (Column col in columnlist)
            {
                if (String.Compare(col.ColumnName, columnnameL, true) == 0)
                    return col;
            }

            return null;
           
        }

        /// <summary>
        /// Goes in configuration order and skips null entries, returning null when no column is
        /// visible.
        /// </summary>
        public Column GetFirstVisibleColumn()
        {
            List<Column> columnlist = GetColumnList();
            foreach (Column column in columnlist)
            {
                if (column != null && column.IsVisible)
                {
                    return column;
                }
            }
            return null;
        }
        

        public Column GetColumnByName(string columnname)
        {          
            List<Column> columnlist = GetColumnList();
            return GetColumn(columnlist, columnname);

        }

        public Column GetColumnByDisplay(string displayname)
        {
            List<Column> columnlist = GetColumnList(); 
            return GetColumnByDisplay(columnlist, displayname);
        }

        /// <summary>
        /// Because the OriginalDisplayName pass runs first, a later column whose
        /// OriginalDisplayName is "Tag" wins over an earlier column whose DisplayName is "Tag".
        /// </summary>
        public Column GetColumnByDisplay(List <Column> columnlist,string displayname)
        {
            string displaynameL = displayname.Trim();

            Column col;
            foreach (Column colT in columnlist)
            {
                col = colT;
                if (String.Compare(col.OriginalDisplayName, displaynameL, true) == 0)
                {
                    return col;
                }
            }
            foreach (Column colT in columnlist)
            {
                col = colT;
                if (String.Compare(col.DisplayName, displaynameL, true) == 0)
                {
                    return col;
                }
            }

            return null;

        }
        /// <summary>
        /// Always false for non-distributed alarms; otherwise true when any visible column is named
        /// "currentvalue" or "quality", ignoring case.
        /// </summary>
        public bool IsCurrentValueOrQualityVisible()
        {
            if (!GridControl.IsDistributeAlarm() ) return false;

            List<Column> columnList = GetColumnList();      
                      

                foreach (Column column in columnList)
                {
                    if (string.Compare(column.ColumnName, "currentvalue", true) == 0 || string.Compare(column.ColumnName, "quality", true) == 0)
                    {
                        if (column.IsVisible)
                        {
                            return true;
                        }
                    }

                }
            
            

            return false;
        }


        /// <summary>
        /// Returns false when any DisplayName is blank after trimming, or when no column is
        /// visible; a missing or empty configuration throws from GetColumnList instead of returning
        /// false.
        /// </summary>
        internal bool Validate()
        {
            bool hadVisibleColumn = false;

            List<Column> columnList = GetColumnList();

            foreach (Column column in columnList)
            {
                
                // A blank name fails at once, before the visibility check: a list with one visible
                // column captioned "  " returns false. A null DisplayName throws.
                if (column.DisplayName.Trim() == "") return false;

                if (column.IsVisible) hadVisibleColumn = true;
            }

            if (!hadVisibleColumn) return false;

            return true;
        }
    }
}
