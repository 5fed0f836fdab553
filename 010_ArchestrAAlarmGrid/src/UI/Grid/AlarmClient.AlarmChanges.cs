/*
 * Keeps the alarm grid grdFENTEVEX in step with the alarm source: batches of incoming alarm
 * records are merged by ApplyAlarmChanges, and completed SQL queries replace the data through
 * alarmProvider_GetSQLDataSetCompleted. Both paths share the visible-alarm list kept in the UI
 * context under ContextKey.VisibleAlarm, and m_runtimetable, the table that holds every row.
 * ReBindData sorts m_runtimetable and then either binds all of it with a filter (distributed mode)
 * or copies one page at a time into m_bindedtable through ShowNextPageData and ShowPrevPageData.
 * While the display is frozen, only the visible-alarm list changes, and RebindUnFrozen rebuilds
 * the table later. Helpers capture and restore the row selection by unique ID, re-localize the
 * display columns from their raw "Bak" columns, and stop timers.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using ArchestrA.Visualization.GraphicLibraryPublic;
using ArchestrA.AlarmGrid.Common.Util;
using ElleLix.Common.Util;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.AlarmGrid.UI.Grid.GridManager;
using ArchestrA.AlarmGrid.Logic.AlarmManager;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.UI.Grid.Properties;
using ArchestrA.AlarmGrid.Common.Localization;
using System.Collections;
using ArchestrA.AlarmGrid.UI.Shared.Context;
using Infragistics.Win.UltraWinGrid;
using ArchestrA.AlarmGrid.Common;
using ArchestrA.Security;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Diagnostics;
using System.Linq;
using System.Data;


namespace ArchestrA.AlarmGrid.UI.Grid
{
    public partial class AlarmClient : UserControl, ArchestrA.Visualization.GraphicLibraryPublic.IWellKnownClientControl, ArchestrA.Visualization.GraphicLibraryPublic.IRuntimeEvents, ArchestrA.Visualization.GraphicLibraryPublic.IExpressionDataChangeCallback, ArchestrA.Visualization.GraphicLibraryPublic.IUndoRedo, INotifyPropertyChanged
    {
        #region Common Methods
        /// <summary>
        /// Only stores the percentage in the UI context under the Statistics key; nothing here
        /// reads it back.
        /// </summary>
        private void UpdateStatPerc(int percentQuery)
        {
            m_UIContext.AddParameter(ContextKey.Statistics.ToString(), percentQuery);
        }

        /// <summary>
        /// Walks the grid rows in display order and scrolls the first row whose AlarmID, TypeBak
        /// and StateBak all equal the alarm's values. The Bak columns are compared because
        /// LanguageChanged overwrites Type and State with localized text but leaves the Bak columns
        /// raw. If the alarm is null, the grid is empty or no row matches, nothing scrolls.
        /// </summary>
        private void ScrollToNewAlarm(Entity.Alarm.Alarm newAlarm)
        {
            if (newAlarm == null){ return; }
            if (grdFENTEVEX.Rows.Count <= 0){ return; }
            Entity.Alarm.Alarm alarm = null;
            int rowIndex = 0;
            foreach (UltraGridRow row in this.grdFENTEVEX.Rows)
            {
                // The cast expects every row to be bound to a DataRowView of the alarm table,
                // which holds the AlarmID, StateBak and TypeBak columns.
                DataRowView dataRowView = (DataRowView)row.ListObject;
                String alarmID = dataRowView["AlarmID"].ToString();
                string state = dataRowView["StateBak"].ToString();
                string type = dataRowView["TypeBak"].ToString();
                if (alarmID.Equals(newAlarm.AlarmID) && type.Equals(newAlarm.Type) && state.Equals(newAlarm.State))
                {
                    grdFENTEVEX.ActiveRowScrollRegion.ScrollRowIntoView(row);
                    break;
                }
                rowIndex++;
            }
        }

        /// <summary>
        /// Returns null when no row is selected. If an exception occurs after the list is created,
        /// the error is only logged and the list comes back empty, because AddRange runs only after
        /// the loop completes.
        /// </summary>
        protected List<String> GetAlarmIDsOfSelectedRows()
        {
            List<String> alarmIDList = null;
            int i = 0;
            int numSelectedRow = 0;
            try
            {
                numSelectedRow = this.grdFENTEVEX.Selected.Rows.Count;
                if (numSelectedRow > 0)
                {
                    alarmIDList = new List<String>();
                    // The array is sized to the selected-row count, and every slot is added to the
                    // list, so a row skipped below leaves a null entry at the end of the list.
                    string[] selectedAlarmIds = new string[numSelectedRow];
                    foreach (UltraGridRow row in this.grdFENTEVEX.Selected.Rows)
                    {
                        if (row != null && row.Selected == true)
                        {
                            DataRowView dataRowView = row.ListObject as DataRowView;
                            if (dataRowView != null)
                            {
                                // GetUniqueID is also the key that SelectAlarmRows matches on, so
                                // the IDs captured here can restore the same selection after a
                                // rebind.
                                selectedAlarmIds[i] = GetUniqueID(dataRowView);
                                i++;
                            }
                        }
                    }
                    alarmIDList.AddRange(selectedAlarmIds);
                }
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("GetAlarmIDsOfSelectedRows: " + ex.Message);
            }
            return alarmIDList;
        }
        /// <summary>
        /// Marks as selected every grid row whose GetUniqueID value appears in the list. It never
        /// clears other selections, and a null or empty list does nothing. The Contains check is a
        /// linear search, so the cost grows with rows times IDs. Exceptions are logged and
        /// swallowed.
        /// </summary>
        protected void SelectAlarmRows(List<String> alarmIDList)
        {
            try
            {
                if (alarmIDList != null && alarmIDList.Count > 0)
                {
                    UltraGridRow[] allRows = new UltraGridRow[this.grdFENTEVEX.Rows.Count];
                    // Iterates a snapshot array of the rows instead of the live collection while
                    // the Selected flags change.
                    this.grdFENTEVEX.Rows.CopyTo(allRows, 0);
                    foreach (UltraGridRow row in allRows)
                    {
                        if (row != null)
                        {
                            DataRowView dataRowView = row.ListObject as DataRowView;
                            if (dataRowView != null)
                            {
                                String uniqueID = GetUniqueID(dataRowView);
                                if (alarmIDList.Contains(uniqueID))
                                {
                                    row.Selected = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("SelectAlarmRows: " + ex.Message);
            }
        }
        #endregion

        #region Event Process
        /// <summary>
        /// Merges one batch of alarm records under a lock on m_runtimetable. Acknowledged
        /// transitions remove the matching alarm, INVALID types are ignored, and every other record
        /// either adds a new alarm or replaces the matched one. When frozen, only the visible-alarm
        /// list changes. Otherwise m_runtimetable changes too. Newly added alarms are also
        /// collected in a scratch backupTable, filtered, and used to auto-scroll and raise
        /// NewAlarm.
        /// </summary>
        private void ApplyAlarmChanges(AlarmMgrDataProviderCOM.AlarmRecord[] alarmrecs, Common.Constants.AlarmControlType alarmmode)
        {
            lock (m_runtimetable)
            {
                Entity.Alarm.Alarm newAlarm = null;
                List<Entity.Alarm.Alarm> visibleAlarm;
                Entity.Alarm.Alarm matchedAlarm = null;
                DataRow matchedRow = null;
                List<Entity.Alarm.Alarm> updatedAlarm = new List<Entity.Alarm.Alarm>();
                System.Data.DataTable backupTable = null;
                try
                {
                    // backupTable starts as an empty alarm-schema table. If creating it fails, the
                    // error is only logged and the batch still runs.
                    backupTable = ColumnsManager.InitAlarmTable();
                }
                catch (Exception ex)
                {
                    MessageUtil.LogTraceMessage("InitAlarmTable Failed : " + ex.Message);
                }
                try
                {
                    // Suspends grid painting for the whole batch. The matching EndUpdate is in the
                    // finally block, so painting resumes even when processing throws.
                    grdFENTEVEX.BeginUpdate();
                    // In frozen mode the grid's table is left untouched, so the display does not
                    // move. RebindUnFrozen later replaces m_runtimetable from
                    // ColumnsManager.ConvertVisibleAlarmTable.
                    if (AlarmStatusManager.IsFrozen())
                    {
                        visibleAlarm = (List<Entity.Alarm.Alarm>)UIContext.GetParameter(ContextKey.VisibleAlarm.ToString());
                        //(visibleAlarm is frozen list).
                        //Incoming alarms must be added at the end of the list for <recent alarms and events> mode.
                        foreach (AlarmMgrDataProviderCOM.AlarmRecord incomingAlarmRecord in alarmrecs)
                        {
                            // Matching depends on the mode. CurrentAlarms matches on AlarmID
                            // alone, and RecentAlarmsAndEvents matches on AlarmID plus time. Any
                            // other mode never matches, so every record is treated as new.
                            matchedAlarm = GetAlarmFromList(visibleAlarm, incomingAlarmRecord, alarmmode);
                            // The transition enums are compared as uint. An acknowledged alarm or
                            // event leaves the list; an acknowledgement with no match is ignored.
                            if ((uint)incomingAlarmRecord.ar_Transition == (uint)AlarmMgrDataProviderCOM.CfgAlarmTransitions.CFG_TRN_EVENTACKED
                                || (uint)incomingAlarmRecord.ar_Transition == (uint)AlarmMgrDataProviderCOM.CfgAlarmTransitions.CFG_TRN_ALARMACKED)
                            {
                                if (matchedAlarm != null)
                                {
                                    visibleAlarm.Remove(matchedAlarm);
                                }
                            }
                            else if (string.Compare(incomingAlarmRecord.ar_Type.Trim(), "invalid", true) == 0)
                            {
                                //Don't do anything
                            }
                            else
                            {
                                // new alarm which wasn't in the grid
                                if (matchedAlarm == null)
                                {
                                    Entity.Alarm.Alarm addAlarm = AlarmDataHelper.ConvertAlarmRecordToAlarm(incomingAlarmRecord);
                                    visibleAlarm.Add(addAlarm);
                                    //Keep reference for adding a new alarm to a backup table
                                    newAlarm = addAlarm;
                                }
                                else
                                {
                                    // A match is removed and a freshly converted alarm is
                                    // appended, so updated alarms move to the end of the list as
                                    // well as new ones.
                                    visibleAlarm.Remove(matchedAlarm);
                                    Entity.Alarm.Alarm matchedAlarm1 = AlarmDataHelper.ConvertAlarmRecordToAlarm(incomingAlarmRecord);
                                    visibleAlarm.Add(matchedAlarm1);
                                }
                            }
                        }
                        UIContext.AddParameter(ContextKey.VisibleAlarm.ToString(), visibleAlarm);
                    }
                    else
                    {
                        visibleAlarm = (List<Entity.Alarm.Alarm>)UIContext.GetParameter(ContextKey.VisibleAlarm.ToString());
                        foreach (AlarmMgrDataProviderCOM.AlarmRecord incomingAlarmRecord in alarmrecs)
                        {
                            matchedAlarm = GetAlarmFromList(visibleAlarm, incomingAlarmRecord, alarmmode);
                            // A table row is looked up only for a matched alarm, using the old
                            // alarm's ID and, outside CurrentAlarms mode, its old State and Type
                            // against StateBak and TypeBak.
                            matchedRow = matchedAlarm != null ? GetAlarmRow(m_runtimetable, matchedAlarm, alarmmode) : null;
                            if ((uint)incomingAlarmRecord.ar_Transition == (uint)AlarmMgrDataProviderCOM.CfgAlarmTransitions.CFG_TRN_EVENTACKED
                                || (uint)incomingAlarmRecord.ar_Transition == (uint)AlarmMgrDataProviderCOM.CfgAlarmTransitions.CFG_TRN_ALARMACKED)
                            {
                                if (matchedAlarm != null)
                                {
                                    if (matchedRow != null)
                                    {
                                        if (m_runtimetable != null)
                                        {
                                            // In paged mode the grid is bound to m_bindedtable
                                            // instead, so this removal shows only after the page
                                            // is rebuilt.
                                            m_runtimetable.Rows.Remove(matchedRow);
                                        }

                                    }

                                    visibleAlarm.Remove(matchedAlarm);
                                }

                            }
                            else if (incomingAlarmRecord.ar_Type.Equals("INVALID"))
                            {
                                //Alarms with the state INVALID are not displayed in the FENTEVEX . 
                            }
                            else
                            {
                                if (matchedAlarm == null)
                                {
                                    Entity.Alarm.Alarm addAlarm = AlarmDataHelper.ConvertAlarmRecordToAlarm(incomingAlarmRecord);
                                    // Two separate rows are built because a DataRow belongs to a
                                    // single table: one for m_runtimetable and one for
                                    // backupTable.
                                    DataRow newRow = ColumnsManager.CreateNewRowFromalarm(m_runtimetable, addAlarm);
                                    if (m_runtimetable != null)
                                    {
                                        m_runtimetable.Rows.Add(newRow);
                                    }

                                    // After the loop, backupTable holds only the alarms added in
                                    // this batch, in arrival order.
                                    backupTable.Rows.Add(ColumnsManager.CreateNewRowFromalarm(backupTable, addAlarm));
                                    visibleAlarm.Add(addAlarm);
                                    //Keep reference for adding a new alarm to a backup table
                                    newAlarm = addAlarm;
                                }
                                else
                                {
                                    visibleAlarm.Remove(matchedAlarm);
                                    Entity.Alarm.Alarm matchedAlarm1 = AlarmDataHelper.ConvertAlarmRecordToAlarm(incomingAlarmRecord);
                                    visibleAlarm.Add(matchedAlarm1);
                                    if (matchedRow != null)
                                    {
                                        // The existing row is updated in place, so it keeps its
                                        // table position until the next sort.
                                        ColumnsManager.CopyAlarmToRow(matchedRow, matchedAlarm1);
                                        updatedAlarm.Add(matchedAlarm1);
                                    }

                                }
                            }
                        } //foreach (AlarmMgrDataProviderCOM.AlarmRecord incomingAlarmRecord in alarmrecs)

                        UIContext.AddParameter(ContextKey.VisibleAlarm.ToString(), visibleAlarm);
                    }

                    // Re-sorts the grid columns once per batch rather than once per record.
                    SortingManager.SortColumns();
                    // In the frozen branch no rows go into backupTable, so even with newAlarm set
                    // the filtered table below is empty and no scroll or event happens.
                    if (newAlarm != null)
                    {
                        DataView dvCloned = new DataView(backupTable);
                        // The runtime filter is applied only if it is null or no longer than 8000
                        // characters. A longer script leaves the view unfiltered, so every new row
                        // passes.
                        string filterCondition = GetRuntimeFilter().FilterScript;
                        if (filterCondition == null || filterCondition.Length <= 8000)
                            dvCloned.RowFilter = filterCondition;
                        // ToTable copies the rows that pass the filter in insertion order, because
                        // the view has no sort. Example: if the batch adds A, B and C and the
                        // filter hides C, the last row is B, so the grid scrolls to B and NewAlarm
                        // fires.
                        backupTable = dvCloned.ToTable();

                        if (backupTable.Rows.Count > 0)
                        {
                            newAlarm = ColumnsManager.GetAlarmFromDataRow(backupTable.Rows[backupTable.Rows.Count - 1]);
                            if (m_AutoScroll)
                            {
                                ScrollToNewAlarm(newAlarm);
                            }

                            TriggerNewAlarmEvent();
                        }
                    }

                    // Clears the active row so that no row remains focused after the batch changes
                    // the rows.
                    this.grdFENTEVEX.ActiveRow = null;
                }
                catch (Exception ex)
                {
                    MessageUtil.LogTraceMessage("Get Changed Alarm error, the reason is:" + ex.Message);
                }
                finally
                {
                    // The scratch table is disposed on every path, including after errors.
                    if (backupTable != null)
                    {
                        backupTable.Dispose();
                        backupTable = null;
                    }
                    grdFENTEVEX.EndUpdate();
                }
            }

        }
        /// <summary>
        /// Raises the new alarm event according to the new alarm event mode.
        /// </summary>
        private void TriggerNewAlarmEvent()
        {
            // Nothing happens when no handler is attached. The mode is compared with each enum's
            // numeric value, taken from ToString("d"). Continue mode raises the event on every
            // call. Once mode raises it only while isNewAlarmTriggered is false and then sets the
            // flag. Any other mode value raises nothing.
            if (NewAlarm != null)
            {
                if (NewAlarmEventMode == Int32.Parse(Common.Constants.NewAlarmEventMode.ContinueTiger.ToString("d")))
                {
                    NewAlarm();
                }
                else if (NewAlarmEventMode == Int32.Parse(Common.Constants.NewAlarmEventMode.TrigerOnce.ToString("d")))
                {
                    if (!isNewAlarmTriggered)
                    {
                        isNewAlarmTriggered = true;
                        NewAlarm();
                    }
                }
            }
        }
        /// <summary>
        /// Returns the first alarm in the list that matches the record, or null. In
        /// RecentAlarmsAndEvents mode the time must match as well, through DateUtil.IsDateEqual, so
        /// two records with the same ID but different times count as separate entries.
        /// </summary>
        private Entity.Alarm.Alarm GetAlarmFromList(List<Entity.Alarm.Alarm> alarmlist, AlarmMgrDataProviderCOM.AlarmRecord alarmrec, Common.Constants.AlarmControlType alarmmode)
        {
            if (alarmmode == Common.Constants.AlarmControlType.CurrentAlarms)
            {
                foreach (Entity.Alarm.Alarm alarm in alarmlist)
                {
                    if (alarm.AlarmID == alarmrec.ar_AlarmID.ToString())
                    {
                        return alarm;
                    }
                }
            }
            else if (alarmmode == Common.Constants.AlarmControlType.RecentAlarmsAndEvents)
            {
                foreach (Entity.Alarm.Alarm alarm in alarmlist)
                {
                    if (alarm.AlarmID.Trim() == alarmrec.ar_AlarmID.ToString().Trim()
                        && DateUtil.IsDateEqual(alarm.Time, alarmrec.ar_Time))
                    {
                        return alarm;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Maps UNACK_ALM to UNACK and ACK_ALM to ACK, ignoring case and surrounding spaces.
        /// Example: " unack_alm " gives the UNACK name. Any other state comes back trimmed but
        /// otherwise unchanged.
        /// </summary>
        private string GetNewState(string currentstate)
        {
            if (currentstate.Trim().ToLower().Equals(Common.Constants.AlarmState.UNACK_ALM.ToString().ToLower())) return Common.Constants.AlarmState.UNACK.ToString();
            else if (currentstate.Trim().ToLower().Equals(Common.Constants.AlarmState.ACK_ALM.ToString().ToLower())) return Common.Constants.AlarmState.ACK.ToString();
            else return currentstate.Trim();

        }

        /// <summary>
        /// A linear scan for the first matching row, or null if none matches. Outside CurrentAlarms
        /// mode a row must also match on StateBak and TypeBak, and the comparison is exact and
        /// case-sensitive.
        /// </summary>
        private DataRow GetAlarmRow(DataTable alarmtable, Entity.Alarm.Alarm alarm, Common.Constants.AlarmControlType alarmmode)
        {
            DataRow currentrow;
            int count = alarmtable.Rows.Count;
            string idcolumn = "AlarmID";
            int i;
            if (alarmmode == Common.Constants.AlarmControlType.CurrentAlarms)
            {
                for (i = 0; i < count; i++)
                {
                    currentrow = alarmtable.Rows[i];
                    if (currentrow[idcolumn].ToString() == alarm.AlarmID.ToString())
                    {
                        return currentrow;
                    }
                }
            }
            else
            {
                string statecolumn = "StateBak";
                string typecolumn = "TypeBak";
                for (i = 0; i < count; i++)
                {
                    currentrow = alarmtable.Rows[i];
                    if ((currentrow[idcolumn].ToString() == alarm.AlarmID) && (currentrow[statecolumn].ToString() == alarm.State) && (currentrow[typecolumn].ToString() == alarm.Type))
                    {
                        return currentrow;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Runs only while a retrieve is pending and the list is not null. It publishes the list
        /// and the Connected status, rebinds the grid to m_backupTable when StartDataBind allows
        /// it, then refreshes the empty-result label, the first-row selection and the status bar.
        /// isRetrieve is reset and Requery re-enabled after the outer catch, so this also happens
        /// when an error is logged.
        /// </summary>
        private void alarmProvider_GetSQLDataSetCompleted(List<Entity.Alarm.Alarm> alarmList)
        {
            if (!isRetrieve || alarmList == null)
            {
                return;
            }
            try
            {
                //Add Current Alarm list to the context 
                UIContext.AddParameter(ContextKey.VisibleAlarm.ToString(), alarmList);
                UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), Common.Constants.ConnectStatus.Connected.ToString());
            
                if (m_ColumnsManager.StartDataBind())
                {
                    try
                    {
                        grdFENTEVEX.BeginUpdate();
                        if (alarmList == null || alarmList.Count <= 0)
                        {
                            // Group-by layout is used only when rows exist and ShowGroupByHeader
                            // is set; an empty result always gets the plain vertical layout.
                            grdFENTEVEX.DisplayLayout.ViewStyleBand = ViewStyleBand.Vertical;
                        }
                        else
                        {
                            if (ShowGroupByHeader)
                            {
                                grdFENTEVEX.DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
                            }
                            else
                            {
                                grdFENTEVEX.DisplayLayout.ViewStyleBand = ViewStyleBand.Vertical;
                            }
                        }
                        if (m_runtimetable != null)
                        {
                            m_runtimetable.Dispose();
                        }
                        // m_runtimetable briefly refers to the same object as m_backupTable.
                        // ReBindData then swaps in a sorted copy made by ToTable, so m_backupTable
                        // keeps the unsorted original.
                        m_runtimetable = m_backupTable;
                        ReBindData();
                        // Setting DataSource to null before reassigning the binding source makes
                        // the grid read the binding again.
                        this.grdFENTEVEX.DataSource = null;
                        this.grdFENTEVEX.DataSource = this.bindingSource1;
                        SortingManager.SortColumns();
                        isBinding = true;                       

                        m_ColumnsManager.AfterDataBind();

                    }
                    catch (Exception ex)
                    {
                        MessageUtil.LogTraceMessage("GetSQLDataSetCompleted : " + ex.Message);
                    }
                    finally
                    {
                        grdFENTEVEX.EndUpdate();
                    }
                }
                
                HandleNoRecordWarning();

                if (this.grdFENTEVEX.Rows.Count > 0)
                {                     
                     // Selects the first row and calls the after-scroll handler directly with null
                     // sender and args, so that handler has to accept nulls.
                     this.grdFENTEVEX.Rows[0].Selected = true;
                     grdFENTEVEX_AfterRowRegionScroll(null, null);                    
                }
                
                m_AlarmStatusManager.SetStatusBarData();

                
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("alarmProvider_GetSQLDataSetCompleted error:" + ex.Message + " Stack:" + ex.StackTrace);
            }
            isRetrieve = false;
            staAlarmStatusBar.BtnRequery.Enabled = true;
        }
                
        private void grdFENTEVEX_BeforeRowRegionScroll(object sender, BeforeRowRegionScrollEventArgs e)
        {
        }

        /// <summary>
        /// Builds alarms from the first table of the data set. Time comes from TimeLCTOAT,
        /// LastChangedTime from TimeLCT and OriginalAlarmTime from TimeOAT. String fields turn
        /// DBNull into empty text, but Convert.ToInt32, ToDecimal and ToDateTime throw on DBNull,
        /// so a null Priority, User1, User2 or time column aborts the whole conversion.
        /// </summary>
        private List<Entity.Alarm.Alarm> ConvertDatasetToAlarmList(DataSet dsResult)
        {
            List<Entity.Alarm.Alarm> retAlarmList = new List<Entity.Alarm.Alarm>();

            System.Data.DataTable dt = dsResult.Tables[0];

            foreach (DataRow dr in dt.Rows)
            {
                Entity.Alarm.Alarm alarmItem = new ArchestrA.AlarmGrid.Entity.Alarm.Alarm();
                //Original Data ,No Localization
                alarmItem.AlarmID = dr["AlarmID"].ToString();
                // AlarmDuration is converted from a millisecond string by DateUtil, while
                // UnAckDuration is copied as it is.
                alarmItem.AlarmDuration = DateUtil.ConvertMSToTimeFormat(dr["AlarmDuration"].ToString());
                alarmItem.Group = dr["Group"].ToString();
                alarmItem.Limit = dr["Limit"].ToString();
                alarmItem.Node = dr["Node"].ToString();
                alarmItem.Operator = dr["Operator"].ToString();
                alarmItem.OperatorDomain = dr["OperatorDomain"].ToString();
                alarmItem.OperatorFullName = dr["OperatorFullName"].ToString();
                alarmItem.OperatorNode = dr["OperatorNode"].ToString();
                alarmItem.Priority = Convert.ToInt32(dr["Priority"]);
                alarmItem.Provider = dr["Provider"].ToString();
                alarmItem.TagName = dr["TagName"].ToString();
                alarmItem.UnAckDuration = dr["UnAckDuration"].ToString();
                alarmItem.User1 = Convert.ToDecimal(dr["User1"]);
                alarmItem.User2 = Convert.ToDecimal(dr["User2"]);
                alarmItem.User3 = dr["User3"].ToString();
                //Added processing for UTC time to calculate alarm duration
                alarmItem.UTCTime = Convert.ToDateTime(dr["UTCTime"]);

                alarmItem.LastChangedTime = Convert.ToDateTime(dr["TimeLCT"]);
                alarmItem.Time = Convert.ToDateTime(dr["TimeLCTOAT"]);
                alarmItem.OriginalAlarmTime = Convert.ToDateTime(dr["TimeOAT"]);
                alarmItem.Value = dr["Value"].ToString();
                alarmItem.Class = dr["Class"].ToString();
                alarmItem.State = dr["State"].ToString();
                alarmItem.Type = dr["Type"].ToString();
                alarmItem.TagComment = dr["TagComment"].ToString();
                alarmItem.AlarmComment = dr["AlarmComment"].ToString();
                retAlarmList.Add(alarmItem);
            }
            return retAlarmList;
        }
        #endregion
        #region Internal Methods
        /// <summary>
        /// The label is shown only when the message is enabled and the grid has no rows. An empty
        /// message keeps the label's previous text.
        /// </summary>
        internal void HandleNoRecordWarning()
        {
            if (m_NoRecordsMessage.Enabled && this.grdFENTEVEX.Rows.Count <= 0)
            {
                if (!string.IsNullOrEmpty(m_NoRecordsMessage.Message))
                {
                    // Each "&" is doubled so that the label shows a literal ampersand instead of
                    // treating it as a mnemonic prefix.
                    lblNoRecordMessage.Text = m_NoRecordsMessage.Message.Replace("&", "&&");
                }
                lblNoRecordMessage.Visible = true;
                lblNoRecordMessage.BringToFront();
            }
            else
            {
                lblNoRecordMessage.Visible = false;
            }
        }


        
        /// <summary>
        /// Expressions are always unsubscribed. The alarm provider is unsubscribed only when it
        /// exists and is registered, and a failure is logged as a warning rather than thrown.
        /// </summary>
        internal void DeSubscribe()
        {
            UnsubscribeExpressions();
            if (alarmProvider != null && alarmProvider.IsRegistered())
            {
                bool result = alarmProvider.UnSubscribeAlarm();
                if (result == false)
                {
                    MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("Desubscribe_Error"));
                }
            }            
        }
        
        
        /// <summary>
        /// Applies only in distributed mode. Flashing starts when there are rows and
        /// m_FlashUnAckAlarms is set; otherwise the flash timer stops.
        /// </summary>
        private void HandleUnackFlashTimer()
        {
            if (!IsDistributeAlarm()) return;
            if (RowCount > 0 && m_FlashUnAckAlarms)
            {
                m_TimerManager.StartFlashUnAckTimer(1);
            }
            else
            {
                m_TimerManager.StopFlashUnAckTimer();
            }
        }

        /// <summary>
        /// Moves the page of m_bindedtable forward. m_currentposition holds the first row index of
        /// the current page, and -1 means no page has been shown yet. Example with 250 rows and a
        /// page size of 100: the first call shows rows 0–99, the next 100–199, then 200–249
        /// (clamped to the row count), and a fourth call finds start 300 ≥ 250 and returns false
        /// with the page unchanged.
        /// </summary>
        private Boolean ShowNextPageData()
        {
            if (this.m_runtimetable == null) return false;
            try
            {
                // With no page size, all rows are appended without clearing m_bindedtable, which
                // relies on ReBindData having just created an empty table.
                if (MaxDatabaseRecords <= 0)
                {
                    for (int i = 0; i < this.m_runtimetable.Rows.Count; i++)
                    {
                        this.m_bindedtable = AddNewRow(this.m_bindedtable, this.m_runtimetable.Rows[i]);
                    }
                    m_currentposition = 0;
                    return true;
                }

                int procidx = m_currentposition;
                int displayedMax = procidx + MaxDatabaseRecords;

                if (m_currentposition == -1)
                {
                    procidx = 0;
                }
                else
                {
                    procidx = m_currentposition + MaxDatabaseRecords;
                }
                displayedMax = procidx + MaxDatabaseRecords;
                if (procidx >= this.m_runtimetable.Rows.Count) return false;

                if (displayedMax > this.m_runtimetable.Rows.Count || MaxDatabaseRecords <= 0)
                {
                    displayedMax = this.m_runtimetable.Rows.Count;
                }

                // The bound table is cleared only after the range checks pass, so a false return
                // keeps the previous page.
                this.m_bindedtable.Clear();
                for (int i = procidx; i < displayedMax; i++)
                {
                    this.m_bindedtable = AddNewRow(this.m_bindedtable, this.m_runtimetable.Rows[i]);
                }

                m_currentposition = procidx;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Moves back one page from m_currentposition. It returns false when already at the first
        /// page or none is shown (position 0 or -1). Example with page size 100: position 200 shows
        /// rows 100–199. If the start would go below 0, rows 0–99 are shown instead. Exceptions
        /// return false.
        /// </summary>
        private bool ShowPrevPageData()
        {
            try
            {
                if (m_runtimetable == null) return false;
                int procidx = m_currentposition - MaxDatabaseRecords;
                int displayedMax = m_currentposition;
                if (displayedMax <= 0) return false;
                if (procidx < 0)
                {
                    procidx = 0;
                    displayedMax = MaxDatabaseRecords;
                }

                this.m_bindedtable.Clear();
                for (int i = procidx; i < displayedMax; i++)
                {
                    this.m_bindedtable = AddNewRow(this.m_bindedtable, this.m_runtimetable.Rows[i]);
                }

                m_currentposition = procidx;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Fills each column of the target from the source column of the same name, so the source
        /// needs every target column or the indexer throws. Returns the same table it was given.
        /// </summary>
        private System.Data.DataTable AddNewRow(System.Data.DataTable table, System.Data.DataRow row)
        {
            System.Data.DataRow newprocrow = table.NewRow();
            for (int j = 0; j <= table.Columns.Count - 1; j++)
            {
                newprocrow[j] = row[table.Columns[j].ColumnName];
            }
            table.Rows.Add(newprocrow);
            return table;
        }

        /// <summary>
        /// Rebuilds the grid binding from m_runtimetable. Colors are reapplied and all rows
        /// expanded in the finally block, even after an error.
        /// </summary>
        internal void ReBindData()
        {
            try
            {
                if (this.m_runtimetable == null)
                {
                    this.m_runtimetable = m_ColumnsManager.InitAlarmTable();
                }
                // ToTable materializes the sorted view as a new table, so row positions themselves
                // follow the sort order. The paging methods depend on this because they index rows
                // by position.
                this.m_runtimetable.DefaultView.Sort = SortingManager.GetDataSetSortScript();
                this.m_runtimetable.DefaultView.RowFilter = "";
                this.m_runtimetable = m_runtimetable.DefaultView.ToTable();
                if (IsDistributeAlarm())
                {
                    this.bindingSource1.DataSource = this.m_runtimetable;
                    string strfilter = GetTableFilter();
                    // The length check uses the runtime filter script, while the filter actually
                    // applied is GetTableFilter's. An over-long script leaves the previous binding
                    // filter and only logs a warning.
                    if (strfilter == null || GetRuntimeFilter().FilterScript.Length <= 8000)
                        this.bindingSource1.Filter = strfilter;
                    else
                        MessageUtil.LogWarningMessage(FENTEVEX_Error.Warning_FilterLimitExceed);
                }
                else
                {
                    // Paged mode binds a fresh empty table, resets the position to -1 so that
                    // ShowNextPageData starts at row 0, and clears the filter on both sides of the
                    // DataSource change.
                    m_bindedtable = ColumnsManager.InitAlarmTable();
                    m_currentposition = -1;
                    if (this.bindingSource1 != null)
                    {
                        this.bindingSource1.Filter = "";
                        this.bindingSource1.DataSource = this.m_bindedtable;
                        this.bindingSource1.Filter = "";
                    }
                    ShowNextPageData();
                }
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("RebindData error:" + ex.Message + " Stack:" + ex.StackTrace);
            }
            finally
            {
                this.m_ColorManager.SetGridControlColor(ColorProperties.All);
                this.grdFENTEVEX.Rows.ExpandAll(true);
            }

        }


        /// <summary>
        /// Rebuilds m_runtimetable from ColumnsManager.ConvertVisibleAlarmTable, which brings in
        /// any changes made to the visible-alarm list while frozen, and then forces the grid to
        /// bind again.
        /// </summary>
        internal void RebindUnFrozen()
        {
            this.m_runtimetable = ColumnsManager.ConvertVisibleAlarmTable();
            ReBindData();
            GetGridFENTEVEX().DataBind();
            this.grdFENTEVEX.ActiveRow = null;
        }


        /// <summary>
        /// While frozen the binding is left alone, but the active row is cleared and the status bar
        /// refreshed in either case.
        /// </summary>
        internal void RebindForHide()
        {
            bool isFrozen = AlarmStatusManager.IsFrozen();
            if (!isFrozen)
            {
                ReBindData();
            }
            this.grdFENTEVEX.ActiveRow = null;
            m_AlarmStatusManager.SetStatusBarData();
        }
        
                
        /// <summary>
        /// Does nothing once closing has started. BeginInvoke queues LanguageChanged on the
        /// control's UI thread without waiting, so it can be called from any thread. A failure to
        /// post, for example before the handle exists, is only logged.
        /// </summary>
        internal void RefreshLocalizedContent()
        {
            if (isClosing == true) return;
            try
            {
                BeginInvoke(new LanguageChangeHandler(LanguageChanged));
            }
            catch (Exception e)
            {
                MessageUtil.LogTraceMessage("RefreshLocalizedContent error: " + e.ToString());
            }          
        }
        
        /// <summary>
        /// Rewrites the display columns of both tables from their raw Bak columns, so repeated
        /// language changes always start from the original text. timer1 and timer2 are stopped
        /// during the update, and afterwards only timer1 is restarted, and only in distributed
        /// mode. One try block covers both loops, so an exception leaves the remaining rows
        /// untranslated.
        /// </summary>
        private void LanguageChanged()
        {
            if (m_runtimetable == null) return;
            this.timer2.Enabled = false;
            this.timer1.Enabled = false;
            string state = "";
            lock (m_runtimetable)
            {
                try
                {
                    foreach (DataRow row in m_runtimetable.Rows)
                    {
                        try
                        {
                            // The state text is looked up by the trimmed, upper-cased raw state,
                            // and the raw StateBak value is used when the lookup throws.
                            state = StringUtil.GetLocalizationString(
                                row["StateBak"].ToString().Trim().ToUpper());
                        }
                        catch
                        {
                            state = row["StateBak"].ToString();
                        }

                        row["Class"] = LocHelper.GetLocalizedClass(row["ClassBak"].ToString());

                        row["Type"] = LocHelper.GetLocalizedType(row["TypeBak"].ToString()); 

                        row["State"] = LocHelper.GetLocalizedState(row["StateBak"].ToString(), state);

                        row["TagComment"] = LocHelper.GetLocalizedTagComment(row["Name"].ToString(), row["TagCommentBak"].ToString());
                        row["AlarmComment"] = LocHelper.GetLocalizedAlarmComment(row["Name"].ToString(), row["Provider"].ToString(), row["Group"].ToString(), row["AlarmCommentBak"].ToString());

                    }
                    
                    // The page copy in m_bindedtable is translated separately because its rows are
                    // copies, not references to m_runtimetable rows.
                    foreach (DataRow row in m_bindedtable.Rows)
                    {
                        try
                        {
                            state = StringUtil.GetLocalizationString(
                                row["StateBak"].ToString().Trim().ToUpper());
                        }
                        catch
                        {
                            state = row["StateBak"].ToString();
                        }
                        //localize 
                        row["Class"] = LocHelper.GetLocalizedClass(row["ClassBak"].ToString());

                        row["Type"] = LocHelper.GetLocalizedType(row["TypeBak"].ToString()); 
                        
                        row["State"] = LocHelper.GetLocalizedState(row["StateBak"].ToString(), state);
                        row["TagComment"] = LocHelper.GetLocalizedTagComment(row["Name"].ToString(), row["TagCommentBak"].ToString());
                        row["AlarmComment"] = LocHelper.GetLocalizedAlarmComment(row["Name"].ToString(), row["Provider"].ToString(), row["Group"].ToString(), row["AlarmCommentBak"].ToString());
                    }
                }
                catch (Exception ex)
                {
                    MessageUtil.LogTraceMessage("LanguageChanged error: " + ex.ToString());
                }
            }

            if (IsDistributeAlarm())
            {
                this.timer1.Enabled = true;
            }

        }

        /// <summary>
        /// Disables the three form timers and every timer held by m_TimerManager; none is restarted
        /// here.
        /// </summary>
        internal void StopTimer()
        {
            this.timer1.Enabled = false;
            this.timer2.Enabled = false;          
            this.timer3.Enabled = false;
            m_TimerManager.StopAllTimer();
        }
        #endregion
        
    }
}
