using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using ArchestrA.AlarmGrid.Common;
using ArchestrA.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Util;
using ElleLix.Common.Util;
using ArchestrA.AlarmGrid.Entity.Alarm;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.Logic.AlarmManager;
using ArchestrA.AlarmGrid.UI.Action;
using ArchestrA.AlarmGrid.UI.PopupWindow;
using ArchestrA.AlarmGrid.UI.Grid.GridManager;
using ArchestrA.AlarmGrid.UI.PropertyControl;
using ArchestrA.AlarmGrid.UI.Shared.Util;


namespace ArchestrA.AlarmGrid.UI.Grid
{
    /// <summary>
    /// Runtime entry point behind the alarm grid control's scripted methods. Acknowledge, shelve
    /// and hide requests go to a new manager instance per call, while selection, scrolling,
    /// connection and time handling work directly on the wrapped UltraGrid.
    /// </summary>
    public class GridMgr : IGridMgr
    {
        private AlarmClient m_AlarmControlGrid = null;
        private Infragistics.Win.UltraWinGrid.UltraGrid m_gridFENTEVEX = null;

        #region Constructor

        /// <summary>
        /// The grid is fetched once here, so every method works on the UltraGrid instance the
        /// control returned at construction.
        /// </summary>
        public GridMgr(AlarmClient alarmControlGrid)
        {
            m_AlarmControlGrid = alarmControlGrid;
            m_gridFENTEVEX = alarmControlGrid.GetGridFENTEVEX();
        }
        #endregion

        #region Public Method
              
        /// <summary>
        /// Show the About form
        /// </summary>
        public void AboutBox()
        {
            AboutForm about = new AboutForm();
            about.ShowDialog();
        }

        /// <summary>
        /// Acknowledge all rows in the alarm grid.
        /// </summary>
        public void AckAll(string comment)
        {
            AcknowledgeManager ackManager = new AcknowledgeManager(m_AlarmControlGrid);
            ackManager.AckAll(comment);
        }

        /// <summary>
        /// Acknowledge all visible rows in the alarm grid.
        /// </summary>
        public void AckVisible(string comment)
        {
            AcknowledgeManager ackManager = new AcknowledgeManager(m_AlarmControlGrid);
            ackManager.AckVisible(comment);
        }

        /// <summary>
        /// Acknowledge all selected rows in the alarm grid.
        /// </summary>
        public void AckSelected(string comment)
        {
            AcknowledgeManager ackManager = new AcknowledgeManager(m_AlarmControlGrid);
            ackManager.AckSelected(comment);
        }

        /// <summary>
        /// Acknowledge alarms whose GroupName matched the GroupName of the selected rows.
        /// </summary>
        public void AckSelectedGroup(string comment)
        {
            AcknowledgeManager ackManager = new AcknowledgeManager(m_AlarmControlGrid);
            ackManager.AckSelectedGroup(comment);

        }

        /// <summary>
        /// Acknowledge alarms whose Priority matched the Priority of the selected rows.
        /// </summary>
        public void AckSelectedPriority(string comment)
        {
            AcknowledgeManager ackManager = new AcknowledgeManager(m_AlarmControlGrid);
            ackManager.AckSelectedPriority(comment);
        }

        /// <summary>
        /// Acknowledge alarms whose TagName matched the TagName of the selected rows.
        /// </summary>
        public void AckSelectedTag(string comment)
        {
            AcknowledgeManager ackManager = new AcknowledgeManager(m_AlarmControlGrid);
            ackManager.AckSelectedTag(comment);
        }

        /// <summary>
        /// Acknowledge alarms whose ProviderName and GroupName matched the specified provider and group,
        /// </summary>
        /// <param name="providerName">provider name part of AlarmFullName</param>
        /// <param name="groupName">group name part of AlarmFullName</param>
        public void AckGroup(string providerName, string groupName, string comment)
        {
            AcknowledgeManager ackManager = new AcknowledgeManager(m_AlarmControlGrid);
            ackManager.AckGroup(providerName, groupName, comment);
        }

        /// <summary>
        /// Acknowledge alarms whose priority within defined ranges and whose ProviderName and GroupName matched the specified provider and group,
        /// </summary>
        /// <param name="providerName"></param>
        /// <param name="groupName"></param>
        /// <param name="fromPiority"></param>
        /// <param name="toPiority"></param>
        public void AckPriority(string providerName, string groupName, string comment, int fromPiority, int toPiority)
        {
            // A range that fails validation has already shown the operator an error, so nothing is
            // acknowledged.
            if (!ValidatePriority(fromPiority, toPiority))
            {                
                return;
            }

            AcknowledgeManager ackManager = new AcknowledgeManager(m_AlarmControlGrid);
            ackManager.AckPriority(providerName, groupName, comment, fromPiority, toPiority);
        }

        /// <summary>
        /// Acknowledge alarms whose ProviderName, GroupName and TagName matched the specified provider and group
        /// </summary>
        /// <param name="providerName"></param>
        /// <param name="groupName"></param>
        /// <param name="tag"></param>
        /// <param name="fromPiority"></param>
        /// <param name="toPiority"></param>
        public void AckTag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment)
        {
            if (!ValidatePriority(fromPiority, toPiority))
            {               
                return;
            }

            AcknowledgeManager ackManager = new AcknowledgeManager(m_AlarmControlGrid);
            ackManager.AckTag(providerName, groupName, tag, fromPiority, toPiority, comment);
        }

        /// <summary>
        /// Shelve all rows in the alarm grid.
        /// </summary>
        public void ShelveAll(string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveAll(comment);
        }

        /// <summary>
        /// Shelve visible alarms.
        /// </summary>
        public void ShelveVisible(string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveVisible(comment);
        }

        /// <summary>
        /// Shelve the current selected alarms.
        /// </summary>
        public void ShelveSelected(string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveSelected(comment);
        }

        /// <summary>
        /// Shelve alarms whose group name matched the GroupName of the selected rows.
        /// </summary>
        public void ShelveSelectedGroup(string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveSelectedGroup(comment);

        }

        /// <summary>
        /// Shelve alarms whose priority matched the priority of the selected rows.
        /// </summary>
        public void ShelveSelectedPriority(string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveSelectedPriority(comment);
        }

        /// <summary>
        /// Shelve alarms whose severity matched the severity of the selected rows.
        /// </summary>
        public void ShelveSelectedSeverity(string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveSelectedSeverity(comment);
        }

        /// <summary>
        /// Shelve alarms whose tag name matched the TagName of the selected rows.
        /// </summary>
        public void ShelveSelectedTag(string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveSelectedTag(comment);
        }

        /// <summary>
        /// Shelve alarms whose ProviderName and GroupName matched the specified provider and group.
        /// </summary>
        /// <param name="providerName">provider name part of AlarmFullName</param>
        /// <param name="groupName">group name part of AlarmFullName</param>
        public void ShelveGroup(string providerName, string groupName, string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveGroup(providerName, groupName, comment);
        }

        /// <summary>
        /// Shelve alarms whose priority within defined ranges and whose ProviderName and GroupName matched the specified provider and group,
        /// </summary>
        /// <param name="providerName"></param>
        /// <param name="groupName"></param>
        /// <param name="fromPiority"></param>
        /// <param name="toPiority"></param>
        public void ShelvePriority(string providerName, string groupName, string comment, int fromPiority, int toPiority)
        {
            // An invalid range shows an error and returns before any manager is created.
            if (!ValidatePriority(fromPiority, toPiority))
            {                
                return;
            }

            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelvePriority(providerName, groupName, comment, fromPiority, toPiority);
        }

        /// <summary>
        /// Shelve alarms whose severity within defined ranges and whose ProviderName and GroupName matched the specified provider and group,
        /// </summary>
        /// <param name="providerName"></param>
        /// <param name="groupName"></param>
        /// <param name="severity"></param>
        public void ShelveSeverity(string providerName, string groupName, int severity, string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveSeverity(providerName, groupName, severity, comment);
        }

        /// <summary>
        /// Shelve alarms whose ProviderName, GroupName and TagName matched the specified provider and group,
        /// </summary>
        /// <param name="providerName"></param>
        /// <param name="groupName"></param>
        /// <param name="tag"></param>
        /// <param name="fromPiority"></param>
        /// <param name="toPiority"></param>
        public void ShelveTag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment)
        {
            if (!ValidatePriority(fromPiority, toPiority))
            {               
                return;
            }

            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveTag(providerName, groupName, tag, fromPiority, toPiority, comment);
        }

        /// <summary>
        /// Unshelve all rows in the alarm grid.
        /// </summary>
        public void UnshelveAll(string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveAll(ShelveCommentForm.CommandString(0, comment));
        }

        /// <summary>
        /// Unshelve visible alarms.
        /// </summary>
        public void UnshelveVisible(string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveVisible(ShelveCommentForm.CommandString(0, comment));
        }

        /// <summary>
        /// Unshelve the current selected alarms.
        /// </summary>
        public void UnshelveSelected(string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveSelected(ShelveCommentForm.CommandString(0, comment));
        }

        /// <summary>
        /// Unshelve alarms whose group name matched the GroupName of the selected rows.
        /// </summary>
        public void UnshelveSelectedGroup(string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveSelectedGroup(ShelveCommentForm.CommandString(0, comment));
        }

        /// <summary>
        /// Unshelve alarms whose priority matched the priority of the selected rows.
        /// </summary>
        public void UnshelveSelectedPriority(string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveSelectedPriority(ShelveCommentForm.CommandString(0, comment));
        }

        /// <summary>
        /// Unshelve alarms whose severity matched the severity of the selected rows.
        /// </summary>
        public void UnshelveSelectedSeverity(string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveSelectedSeverity(ShelveCommentForm.CommandString(0, comment));
        }

        /// <summary>
        /// Unshelve alarms whose tag name matched the TagName of the selected rows.
        /// </summary>
        public void UnshelveSelectedTag(string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveSelectedTag(ShelveCommentForm.CommandString(0, comment));
        }

        /// <summary>
        /// Unshelve alarms whose ProviderName and GroupName matched the specified provider and group.
        /// </summary>
        /// <param name="providerName">provider name part of AlarmFullName</param>
        /// <param name="groupName">group name part of AlarmFullName</param>
        public void UnshelveGroup(string providerName, string groupName, string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveGroup(providerName, groupName, ShelveCommentForm.CommandString(0, comment));
        }

        /// <summary>
        /// Unshelve alarms whose priority within defined ranges and whose ProviderName and GroupName matched the specified provider and group,
        /// </summary>
        /// <param name="providerName"></param>
        /// <param name="groupName"></param>
        /// <param name="fromPiority"></param>
        /// <param name="toPiority"></param>
        public void UnshelvePriority(string providerName, string groupName, string comment, int fromPiority, int toPiority)
        {
            if (!ValidatePriority(fromPiority, toPiority))
            {                
                return;
            }

            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelvePriority(providerName, groupName, ShelveCommentForm.CommandString(0, comment), fromPiority, toPiority);
        }

        /// <summary>
        /// Unshelve alarms whose severity within defined ranges and whose ProviderName and GroupName matched the specified provider and group,
        /// </summary>
        /// <param name="providerName"></param>
        /// <param name="groupName"></param>
        /// <param name="severity"></param>
        public void UnshelveSeverity(string providerName, string groupName, int severity, string comment)
        {
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveSeverity(providerName, groupName, severity, ShelveCommentForm.CommandString(0, comment));
        }

        /// <summary>
        /// Unshelve alarms whose ProviderName, GroupName and TagName matched the specified provider and group,
        /// </summary>
        /// <param name="providerName"></param>
        /// <param name="groupName"></param>
        /// <param name="tag"></param>
        /// <param name="fromPiority"></param>
        /// <param name="toPiority"></param>
        public void UnshelveTag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment)
        {
            if (!ValidatePriority(fromPiority, toPiority))
            {               
                return;
            }
            
            ShelveManager ackManager = new ShelveManager(m_AlarmControlGrid);
            ackManager.ShelveTag(providerName, groupName, tag, fromPiority, toPiority, ShelveCommentForm.CommandString(0, comment));
        }        

        internal AlarmClient AlarmClientControl
        {
            get
            {
                return m_AlarmControlGrid;
            }
        }

        /// <summary>
        /// Every hide method checks this before building a HideRuleManager; as written it returns
        /// true, so the checks always pass.
        /// </summary>
        private bool isCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Hide all rows in the grid.
        /// </summary>
        public void HideAll()
        {
            if (!isCanExecute())
                return;

            HideRuleManager hideMan = new HideRuleManager(m_AlarmControlGrid);
            hideMan.HideAll();
        }

        /// <summary>
        /// Hide visible alarms.
        /// </summary>
        public void HideVisible()
        {
            if (!isCanExecute())
                return;

            HideRuleManager hideMan = new HideRuleManager(m_AlarmControlGrid);
            hideMan.HideVisible();
        }

        /// <summary>
        /// Hide the current selected alarms.
        /// </summary>
        public void HideSelected()
        {
            if (!isCanExecute())
                return;

            HideRuleManager hideMan = new HideRuleManager(m_AlarmControlGrid);
            hideMan.HideSelected();
        }

        /// <summary>
        /// Hide alarms whose group name matched the GroupName of the selected rows.
        /// </summary>
        public void HideSelectedGroup()
        {
            if (!isCanExecute())
                return;

            HideRuleManager hideMan = new HideRuleManager(m_AlarmControlGrid);
            hideMan.HideSelectedGroup();

        }

        /// <summary>
        /// Hide alarms whose priority matched the priority of the selected rows.
        /// </summary>
        public void HideSelectedPriority()
        {
            if (!isCanExecute())
                return;

            HideRuleManager hideMan = new HideRuleManager(m_AlarmControlGrid);
            hideMan.HideSelectedPriority();
        }

        /// <summary>
        /// Hide alarms whose tag name matched the TagName of the selected rows.
        /// </summary>
        public void HideSelectedTag()
        {
            if (!isCanExecute())
                return;

            HideRuleManager hideMan = new HideRuleManager(m_AlarmControlGrid);
            hideMan.HideSelectedTag();
        }

        /// <summary>
        /// UnHide All rows in the alarm grid.
        /// </summary>
        public void UnHideAll()
        {
            HideRuleManager hideMan = new HideRuleManager(m_AlarmControlGrid);
            hideMan.UnHideAll();
        }

        /// <summary>
        /// Hide alarms whose ProviderName and GroupName matched the specified provider and group.
        /// </summary>
        /// <param name="providerName">provider name part of AlarmFullName</param>
        /// <param name="groupName">group name part of AlarmFullName</param>
        public void HideGroup(string providerName, string groupName)
        {
            HideRuleManager hideMan = new HideRuleManager(m_AlarmControlGrid);
            hideMan.HideGroup(providerName, groupName);
        }

        /// <summary>
        /// Hide alarms whose priority within defined ranges and whose ProviderName and GroupName matched the specified provider and group,
        /// </summary>
        /// <param name="providerName"></param>
        /// <param name="groupName"></param>
        /// <param name="fromPiority"></param>
        /// <param name="toPiority"></param>
        public void HidePriority(string providerName, string groupName, int fromPiority, int toPiority)
        {
            if (!ValidatePriority(fromPiority, toPiority))
            {               
                return;
            }

            HideRuleManager hideMan = new HideRuleManager(m_AlarmControlGrid);
            hideMan.HidePriority(providerName, groupName, fromPiority, toPiority);
        }

        /// <summary>
        /// Hide alarms whose ProviderName, GroupName and TagName matched the specified provider and group,
        /// </summary>
        /// <param name="providerName"></param>
        /// <param name="groupName"></param>
        /// <param name="tag"></param>
        /// <param name="fromPiority"></param>
        /// <param name="toPiority"></param>
        public void HideTag(string providerName, string groupName, string tag, int fromPiority, int toPiority) 
        {
            if (!ValidatePriority(fromPiority, toPiority))
            {
                return;
            }

            HideRuleManager hideMan = new HideRuleManager(m_AlarmControlGrid);
            hideMan.HideTag(providerName, groupName, tag, fromPiority, toPiority);
        }

        public void ApplyDefaultQuery()
        {
             throw new Exception("The method or operation is not implemented.");
        }

        public void ApplyQuery(string AlarmQuery, int FromPriority, int ToPriority, string AlarmState, string QueryType)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// The freeze flag goes into the UI context before the status bar is refreshed, so the
        /// status bar reads the new state.
        /// </summary>
        public void FreezeDisplay(bool isFreeze)
        {
            // inform that UI to its action
            m_AlarmControlGrid.UIContext.AddParameter(ContextKey.IsFreeze.ToString(), isFreeze);
            m_AlarmControlGrid.AlarmStatusManager.SetStatusBarData();

            RuntimeBehaviorManager manager = new RuntimeBehaviorManager(m_AlarmControlGrid);

            // unfreeze display
            if (!isFreeze)
            {
                manager.UnFreezeAlarms();
            }

            // freeze display
            else
            {
                // Auto-resume is started only for a positive duration; with zero or less the
                // display stays frozen until FreezeDisplay(false) is called.
                if (isFreeze && m_AlarmControlGrid.AutoResumeDuration > 0)
                {
                    TimerManager loAutoResumeTimer = new TimerManager(m_AlarmControlGrid);
                    loAutoResumeTimer.StartAutoResumeTimer(m_AlarmControlGrid.AutoResumeDuration);
                }
            }
        }

        /// <summary>
        /// The row number is a zero-based index into the grid's Rows collection, and the column is
        /// looked up by its display caption rather than its internal name.
        /// </summary>
        public string GetItem(int rowNumber, string ColumnName)
        {
            if (ValidateRowNumber(rowNumber))
            {
                // A null column name is treated as empty, so the lookup below fails and the
                // operator sees the column-name error instead of an exception.
                if (ColumnName == null) ColumnName = "";

                if (m_AlarmControlGrid.ColumnsManager.HasColumnByDisplay(ColumnName))
                {
                    Column col = m_AlarmControlGrid.ColumnsManager.GetColumnByDisplay(ColumnName);
                    if (col == null)
                        return "";
                    else
                    {
                        // The display caption is mapped to the internal column key, because cells
                        // are indexed by ColumnName.
                        return Convert.ToString(m_gridFENTEVEX.Rows[rowNumber].Cells[col.ColumnName].Value);
                    }
                }
                else
                {                    
                    // An unknown caption shows an error and also returns an empty string, so
                    // callers get the same result as for an empty cell.
                    m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_GetItem_ColumnName",
                        new object[] { ColumnName }));
                    return "";
                }
            }
            else
                return "";
        }
        /// <summary>
        /// Does the same as GetItem; GetSelectedItem calls it with a row's Index, which is already
        /// zero-based.
        /// </summary>
        private string GetItemStartWithZero(int rowNumber, string ColumnName)
        {
            if (ValidateRowNumber(rowNumber))
            {
                if (ColumnName == null) ColumnName = "";

                if (m_AlarmControlGrid.ColumnsManager.HasColumnByDisplay(ColumnName))
                {
                    Column col = m_AlarmControlGrid.ColumnsManager.GetColumnByDisplay(ColumnName);
                    if (col == null)
                        return "";
                    else
                    {
                        return Convert.ToString(m_gridFENTEVEX.Rows[rowNumber].Cells[col.ColumnName].Value);
                    }
                }
                else
                {
                    m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_GetItem_ColumnName",
                        new object[] { ColumnName }));
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Scrolls the grid as if the operator pressed the named key "repeat" times. Option names
        /// are not case-sensitive.
        /// </summary>
        public void MoveWindow(string option, int repeat)
        {
            // With no rows nothing scrolls and an error naming the option and count is shown.
            if (m_gridFENTEVEX.Rows.Count == 0)
            {
                m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_MoveWindow_NoRow",
                    new object[] { option, repeat.ToString() }));    
            }
            else
            {
                if (option == null) option = "";

                // A repeat of zero or less is rejected with its own error before the option is
                // examined.
                if (repeat <= 0)
                {
                    m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_MoveWindow_WrongRepeat",
                        new object[] { option, repeat.ToString() }));
                }
                else
                {
                    RowScrollAction scrollingOption;
                    ColScrollAction colOption;
                    switch (option.ToLower())
                    {
                        case "lineup":
                            scrollingOption = RowScrollAction.LineUp;
                            break;
                        case "linedown":
                        case "linedn":             // included for backward compatibility.
                            scrollingOption = RowScrollAction.LineDown;
                            break;
                        case "pageup":
                            scrollingOption = RowScrollAction.PageUp;
                            break;
                        case "pagedown":
                        case "pagedn":             // included for backward compatibility.
                            scrollingOption = RowScrollAction.PageDown;
                            break;
                        // Top, bottom and home jump straight to an end and return, so the repeat
                        // count has no effect on them.
                        case "top":
                            m_gridFENTEVEX.ActiveRowScrollRegion.Scroll(RowScrollAction.Top);
                            return;
                        case "bottom":
                            m_gridFENTEVEX.ActiveRowScrollRegion.Scroll(RowScrollAction.Bottom);
                            return;
                        // Home resets both directions: the first row and the first column.
                        case "home":
                            m_gridFENTEVEX.ActiveRowScrollRegion.Scroll(RowScrollAction.Top);
                            m_gridFENTEVEX.ActiveColScrollRegion.Scroll(ColScrollAction.First);
                            return;
                        default:
                            // Anything that is not a row option is tried as a column option; an
                            // unknown name shows an error and scrolls nothing.
                            switch (option.ToLower())
                            {
                                case "pageleft":
                                case "pagelf":             // included for backward compatibility.
                                    colOption = ColScrollAction.PageLeft;
                                    break;
                                case "pageright":
                                case "pagert":             // included for backward compatibility.
                                    colOption = ColScrollAction.PageRight;
                                    break;
                                case "left":
                                    colOption = ColScrollAction.LineLeft;
                                    break;
                                case "right":
                                    colOption = ColScrollAction.LineRight;
                                    break;
                                default:
                                    m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_MoveWindow_WrongOption",
                                        new object[] { option, repeat.ToString() }));
                                    return;
                            }

                            // Column scrolling returns here, so it never reaches the row loop
                            // below.
                            for (int i = 0; i < repeat; i++)
                            {
                                m_gridFENTEVEX.ActiveColScrollRegion.Scroll(colOption);
                            }
                            return;
                    }

                    // Each repeat scrolls once. For example, "pagedown" with 3 moves three pages.
                    for (int i = 0; i < repeat; i++)
                    {
                        m_gridFENTEVEX.ActiveRowScrollRegion.Scroll(scrollingOption);
                    }


                }
            }
        }

        public void Requery()
        {
            m_AlarmControlGrid.StartRequery();
        }

        /// <summary>
        /// Adds every row to the selection without clearing anything first.
        /// </summary>
        public void SelectAll()
        {

            foreach (UltraGridRow row in m_gridFENTEVEX.Rows)
            {
                row.Selected = true;
            }
        }

        public void SelectGroup(string providerName, string groupName)
        {
            // A tag of "" and priorities of 0 turn off the tag and priority filters, so every row
            // in the provider and group is selected.
            SelectRows(providerName, groupName, "", 0, 0);
        }

        /// <summary>
        /// Adds one row to the selection; rows that are already selected stay selected.
        /// </summary>
        public void SelectItem(int rowNumber)
        {
            if (!ValidateRowNumber(rowNumber))
            {
                return;
            }
            m_gridFENTEVEX.Rows[rowNumber].Selected = true;
        }

        public void SelectPriority(string providerName, string groupName, int fromPiority, int toPiority)
        {
            if (!ValidatePriority(fromPiority, toPiority))
            {
                return;
            }

            SelectRows(providerName, groupName, "", fromPiority, toPiority);
        }

        public void SelectTag(string providerName, string groupName, string tag, int fromPiority, int toPiority)
        {
            if (!ValidatePriority(fromPiority, toPiority))
            {                
                return;
            }
            SelectRows(providerName, groupName, tag, fromPiority, toPiority);
        }

        /// <summary>
        /// The index is passed to SortingManager unchecked.
        /// </summary>
        public void SetSort(int ColumnIndex)
        {
            SortingManager sortMan = new SortingManager(m_AlarmControlGrid);
            sortMan.SortColumns(ColumnIndex);
        }

        /// <summary>
        /// Both bounds must pass ValidationAction.ValidatePriority, and the lower bound may not
        /// exceed the upper. For example, 500..100 is rejected even if each value is valid alone.
        /// Every failure shows the same "Error_Priority" message.
        /// </summary>
        private bool ValidatePriority(int fromPiority, int toPiority)
        {
            bool isValid = true;

            if (!ValidationAction.ValidatePriority(fromPiority))
            {
                isValid = false;
            }
            else if (!ValidationAction.ValidatePriority(toPiority))
            {
                isValid = false;
            }
            else if (fromPiority > toPiority)
            {
                isValid = false;
            }

            if (!isValid)
            {
                m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_Priority"));
            }

            return isValid;
        }

        /// <summary>
        /// Adds matching rows to the current selection and never deselects. A row must match
        /// provider and group, case-insensitively. If a tag is given it must match too. Priority
        /// must then fall within the bounds.
        /// </summary>
        private void SelectRows(string providerName, string groupName, string tag, int fromPiority, int toPiority)
        {
            bool isMatch = false;

            Alarm tmpAlarm = null;
            ColumnsManager iColumnsManager = new ColumnsManager(m_AlarmControlGrid);
            IAlarmManager iManager = new AlarmManager();

            string providerNameOfRow;
            foreach (UltraGridRow row in m_gridFENTEVEX.Rows)
            {
                isMatch = false; ;

                // Rows that do not yield an Alarm object are skipped instead of being treated as
                // non-matches.
                tmpAlarm = iColumnsManager.GetAlarmFromRow(row);
                if (tmpAlarm == null)
                {
                    continue;
                }

                // The provider name comes from the alarm through AlarmManager, because the row
                // holds only the Alarm object.
                providerNameOfRow = iManager.GetProviderName(tmpAlarm);
                //compare Provider and Group
                if (string.Compare(providerNameOfRow, providerName, true) == 0
                    && string.Compare(tmpAlarm.Group, groupName, true) == 0)
                {
                    isMatch = true;
                }

                //compare Tag
                if (isMatch)
                {
                    // An empty or null tag means the tag is not checked.
                    if (!String.IsNullOrEmpty(tag))
                    {
                        if (string.Compare(tmpAlarm.TagName, tag, true) == 0)
                        {
                            isMatch = true;
                        }
                        else
                        {
                            isMatch = false;
                        }
                    }

                }

                //compare Priority
                if (isMatch)
                {
                    // A bound of 0 or less turns off that side of the range. For example, from 0
                    // to 500 selects every priority up to 500, and from 100 to 0 selects 100 and
                    // above.
                    if (fromPiority > 0)
                    {
                        if (tmpAlarm.Priority >= fromPiority)
                        {
                            isMatch = true;
                        }
                        else
                        {
                            isMatch = false;
                        }
                    }
                }

                if (isMatch)
                {
                    if (toPiority > 0)
                    {
                        if (tmpAlarm.Priority <= toPiority)
                        {
                            isMatch = true;
                        }
                        else
                        {
                            isMatch = false;
                        }
                    }
                }

                //Select row
                if (isMatch)
                {
                    row.Selected = true;
                }
            }
        }

        public void ShowContext()
        {
            m_AlarmControlGrid.contextMenu.Show(m_AlarmControlGrid, 0, 0);
        }

        public void ShowQueryFavorites()
        {
            QueryFiltersForm qForm = new QueryFiltersForm();

            qForm.GridControl = m_AlarmControlGrid;

            qForm.ShowDialog();
            
        }

        public void ShowSort()
        {
            RuntimeSortingForm sortForm = new RuntimeSortingForm(m_AlarmControlGrid);
            DialogResult result = sortForm.ShowDialog();
        }

        public void ShowStatistics()
        {
            // The statistics form opens only for distributed alarms; otherwise the call does
            // nothing.
            if (!m_AlarmControlGrid.IsDistributeAlarm())
            {
                return;
            }

            AlarmStatisticsFrom statisticsFrom = new AlarmStatisticsFrom(m_AlarmControlGrid);
            statisticsFrom.ShowDialog();
        }

        /// <summary>
        /// Show HiddenAlarms Form
        /// </summary>
        public void ShowHidden()
        {
            HiddenAlarmsForm hiddenAlarmForm = new HiddenAlarmsForm(m_AlarmControlGrid);
            hiddenAlarmForm.ShowDialog();
        }


        /// <summary>
        /// Clears the active row as well as the selection, so no row keeps the focus highlight.
        /// </summary>
        public void UnSelectAll()
        {
            foreach (UltraGridRow row in m_gridFENTEVEX.Rows)
            {
                row.Selected = false;
            }
            m_gridFENTEVEX.ActiveRow = null;
        }

        /// <summary>
        /// Connect to the SQL Server.
        /// This method should be performed before any alarm action.      
        /// </summary>
        public void Connect()
        {
            // Only client modes above 2 connect; for lower modes this call changes nothing, not
            // even the connect flag.
            if (m_AlarmControlGrid.ClientMode > 2)
            {
                m_AlarmControlGrid.bConnect = true;

                m_AlarmControlGrid.CheckDataSource();
                // An authentication text that matches none of the names below, compared
                // case-insensitively, falls back to Windows Integrated.
                SQLServerAuthenticationMode authMode = SQLServerAuthenticationMode.WindowsIntegratedMode;
                string paramAuthentication = m_AlarmControlGrid.Database.Authentication;
                if (0 == string.Compare(paramAuthentication, "Windows Integrated", true))
                {
                    authMode = SQLServerAuthenticationMode.WindowsIntegratedMode;
                }
                else if (0 == string.Compare(paramAuthentication, "Windows Account", true))
                {
                    authMode = SQLServerAuthenticationMode.WindowsAccountMode;
                }
                else if (0 == string.Compare(paramAuthentication, "SQL Server", true))
                {
                    authMode = SQLServerAuthenticationMode.SqlServerMode;
                }
                // clear data
                m_AlarmControlGrid.ClearCurrentData();

                // create the grid band
                m_gridFENTEVEX.DisplayLayout.ViewStyleBand = ViewStyleBand.Horizontal;

                // create the grid column
                m_AlarmControlGrid.ColumnsManager.BindColumns();

                // initialize checking sql conn
                if (m_AlarmControlGrid.IsQueryOverREST())
                {
                    m_AlarmControlGrid.InitCheckHistoryBlocksConnAsync(m_AlarmControlGrid.Domain, m_AlarmControlGrid.Database.ServerName, m_AlarmControlGrid.Database.Name,
                                            m_AlarmControlGrid.Database.UserID, m_AlarmControlGrid.Database.Password, authMode);
                }
                else
                {
                    m_AlarmControlGrid.InitCheckSQLConnAsync(m_AlarmControlGrid.Domain, m_AlarmControlGrid.Database.ServerName, m_AlarmControlGrid.Database.Name,
                                            m_AlarmControlGrid.Database.UserID, m_AlarmControlGrid.Database.Password, authMode);
                }
            }
        }

        /// <summary>
        /// Disconnect from the SQL Server.
        /// This method should be performed at the end of each alarm action.      
        /// </summary>
        public void Disconnect()
        {
            // For distributed alarms disconnect does nothing, so the grid stays bound and the
            // timer keeps running.
            if (m_AlarmControlGrid.IsDistributeAlarm())
            {
                return;
            }

            // The closing flag is set and the timer stopped before the data source is detached, so
            // a timer tick after this point does not run while the grid is unbound.
            m_AlarmControlGrid.SetIsClosing();
            m_AlarmControlGrid.StopTimer();

            m_AlarmControlGrid.bConnect = false;
            m_AlarmControlGrid.GetGridFENTEVEX().DataSource = null;
            
            m_AlarmControlGrid.AlarmStatusManager.SetDisconnectInfo();

            // clear data
            m_AlarmControlGrid.ClearCurrentData();

            // create the grid band
            m_gridFENTEVEX.DisplayLayout.ViewStyleBand = ViewStyleBand.Horizontal;

            // inform that UI to its action
            m_AlarmControlGrid.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(),
                "Not Connected");
        }

        public string GetLastError()
        {
            string LastError = m_AlarmControlGrid.UIContext.GetLastError();
            return LastError;
        }

        public string GetSelectedItem(string columnName)
        {
            // A null name becomes "" so the column lookup reports a missing column instead of
            // throwing.
            if (columnName == null) columnName = "";

            // With nothing selected, an empty string is returned without any error message.
            if (m_gridFENTEVEX.Selected.Rows.Count == 0)
            {                
                return "";
            }
            // Only the first selected row is read, even when several are selected.
            return GetItemStartWithZero(m_gridFENTEVEX.Selected.Rows[0].Index, columnName);
        }

        public void Reset()
        {
            // The saved original column list is cloned before it goes back into the context, so
            // later column edits do not change the stored original. With no saved list the current
            // columns are kept.
            List<Column> originalCols = m_AlarmControlGrid.UIContext.GetParameter(ContextKey.OrigialColumnList.ToString()) as List<Column>;
            if (originalCols != null && originalCols.Count > 0)
            {
                m_AlarmControlGrid.ColumnsManager.AddColumnListToContext(
                            m_AlarmControlGrid.ColumnsManager.CloneColumnList(originalCols));                
            }
            // If another favorite is active, switching to "Default" and requerying rebuilds the
            // grid. If "Default" is already active, the grid is rebound in place instead.
            if (string.Compare(m_AlarmControlGrid.FavoritesName, "Default", true) != 0)
            {
                // The property runs the default filter's query (subscribed again) and requeries.
                m_AlarmControlGrid.FavoritesName = "Default";
            }
            else
            {
                // Setting the data source to null before reassigning it makes the grid rebind even
                // though the binding source object is the same.
                m_gridFENTEVEX.DataSource = null;
                m_gridFENTEVEX.DataSource = m_AlarmControlGrid.bindingSource1;
                m_AlarmControlGrid.ReBindData();
                m_AlarmControlGrid.ColumnsManager.BindHeader();
                m_AlarmControlGrid.RefreshTimeFormat();
                m_gridFENTEVEX.DataBind();
            }

            // The status bar is refreshed on both paths.
            m_AlarmControlGrid.AlarmStatusManager.SetStatusBarData();

        }

        /// <summary>
        /// A name that no filter has, or a missing filter set, is ignored with no error.
        /// </summary>
        public void SelectFilter(string filtername)
        {
            if (m_AlarmControlGrid.QueryFilters != null)
            {
                if (m_AlarmControlGrid.QueryFilters.GetFilterByName(filtername) != null)
                    m_AlarmControlGrid.FavoritesName = filtername;
            }
        }

        public void SelectDefaultFilter()
        {
            SelectFilter("Default");
        }

        public void SortOnCol(string columnName, int sortOrder)
        {
            if (!m_AlarmControlGrid.ColumnsManager.HasColumn(columnName))
            {
                m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SortColumn_ColumnNotFound",
                    new object[] { columnName }));
                return;
            }
            SortingManager sortManager = new SortingManager(m_AlarmControlGrid);
            if (sortOrder >= 1)
            {
                sortManager.SortOnCol(columnName, true);
            }
            else
            {
                sortManager.SortOnCol(columnName, false);
            }
        }

        private static readonly string Separator = System.IO.Path.DirectorySeparatorChar.ToString();

        /// <summary>
        /// Joins path and file name with exactly one directory separator (a backslash on Windows). For example,
        /// "C:\f" with "\a.xml" gives "C:\f\a.xml". When the file name starts with the separator, every separator
        /// in it is removed, so "\s\a.xml" becomes "sa.xml".
        /// </summary>
        public void ImportFavorites(string FilePath, string FileName, string ImportType)
        {
            // combine filepath and filename to be used to import the file
            string FilePathName;
            if (!FilePath.EndsWith(Separator))
                FilePathName = FilePath + Separator;
            else
                FilePathName = FilePath;

            if (FileName.StartsWith(Separator))
                FilePathName += FileName.Replace(Separator, "");
            else
                FilePathName += FileName;

            // valid the import file type.
            FilterImportType type = FilterImportType.Cancel;
            // The import type is matched case-insensitively against "Overwrite" or "Append". Any
            // other value leaves Cancel, and nothing is read.
            if (string.Compare(ImportType, FilterImportType.Overwrite.ToString(), true) == 0)
                type = FilterImportType.Overwrite; 
            else if (string.Compare(ImportType, FilterImportType.Append.ToString(), true) == 0)
                type = FilterImportType.Append; 

            // do not use this default setting
            if (type == FilterImportType.Cancel)
                return;
            
            FilterList newFilterList = m_AlarmControlGrid.QueryFilters.GetAllFilters();
            // The import starts from the current filter list, and the result is handed to Save
            // together with the chosen mode.
            newFilterList = newFilterList.Import(FilePathName);
            
            // remove default (over a copy of the list, which the loop changes)
            foreach (Filter filter in newFilterList.ToArray())
            {
                // Imported filters named "Default", in any case, are left out of the saved list.
                if (string.Compare(filter.FilterName, "Default", true) == 0)
                    newFilterList.Remove(filter);
            }

            m_AlarmControlGrid.QueryFilters.Save(newFilterList, type);
        }

        public void ExportFavorites(string FilePath, string FileName)
        {
            string FilePathName;
            if (!FilePath.EndsWith(Separator))
                FilePathName = FilePath + Separator;
            else
                FilePathName = FilePath;

            if (FileName.StartsWith(Separator))
                FilePathName += FileName.Replace(Separator, "");
            else
                FilePathName += FileName;

            FilterList list = m_AlarmControlGrid.QueryFilters.FavoriteFilters;
            list.Export(FilePathName);
        }

        /// <summary>
        /// Both times are returned as TimeSelector's string values without reformatting.
        /// </summary>
        public void GetStartAndEndTimes(ref string StartTime, ref string EndTime)
        {
            // get start and end times
            StartTime = m_AlarmControlGrid.TimeSelector.StartDate.ToString();
            EndTime = m_AlarmControlGrid.TimeSelector.EndDate.ToString();
        }

        public void RefreshTimes(bool refreshTimes)
        {
            // Nothing happens while the grid follows current time or shows distributed alarms.
            if (m_AlarmControlGrid.UpdateToCurrentTime == true)
                return;

            if (m_AlarmControlGrid.IsDistributeAlarm())
            {
                return;
            }

            // convert to local time
            System.IFormatProvider format = System.Globalization.CultureInfo.CurrentUICulture;
            // The parse, the comparison and the new end time all use the current UI culture and
            // the same local "now".
            DateTime localTime = DateUtil.GetLocalCurrentTime();

            if (refreshTimes == true)
            {
                try
                {
                    // Times are compared to the millisecond. The change event fires only when the
                    // grid's end time differs from now.
                    string cmpFormat = "yyyy-MM-dd HH:mm:ss.fff";
                    DateTime endtimeInGrid = DateTime.Parse(m_AlarmControlGrid.TimeSelector.EndDate, format);
                    if (String.Compare(localTime.ToString(cmpFormat), endtimeInGrid.ToString(cmpFormat), true) != 0)
                    {
                        m_AlarmControlGrid.CallOnChangeEvent();
                    }
                }
                catch (Exception ex)
                {
                    MessageUtil.LogTraceMessage("RefreshTimes: Convert EndDate to Datetime error: "
                        + ex.Message);
                    m_AlarmControlGrid.CallOnChangeEvent();
                }
            }
            // The end time moves to now with an empty start and the duration kept, so the window
            // slides forward. The grid then requeries.
            m_AlarmControlGrid.TimeSelector.SetStartAndEndTimes("", localTime.ToString(format), m_AlarmControlGrid.TimeSelector.TimeDuration);
            m_AlarmControlGrid.StartRequery();
        }

        /// <summary>
        /// Inverts each row's selection and clears the active row.
        /// </summary>
        public void ToggleAll()
        {
            foreach (UltraGridRow row in m_gridFENTEVEX.Rows)
            {
                row.Selected = !row.Selected;
            }
            m_gridFENTEVEX.ActiveRow = null;
        }

        public void ToggleItem(int rowNumber)
        {
            if (!ValidateRowNumber(rowNumber))
            {
                return;
            }
            m_gridFENTEVEX.Rows[rowNumber].Selected = !m_gridFENTEVEX.Rows[rowNumber].Selected;
            m_gridFENTEVEX.ActiveRow = null;
        }

        /// <summary>
        /// Valid indexes run from 0 to Count-1. With 5 rows, 0 to 4 pass, while 5 and -1 each show
        /// their own error.
        /// </summary>
        private bool ValidateRowNumber(int rowNumber)
        {
            int rowCount = m_gridFENTEVEX.Rows.Count;
            if (rowNumber >= rowCount)
            { 
                m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_GetItem_RowNumber",
                    new object[] { rowNumber }));
                return  false;
            }
            else if (rowNumber < 0)
            {
                m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_RowNumber_Cannot_Negative", new object[] { rowNumber }));
                return false;
            }
            return true;
        }

        public string GetTimeFormat()
        {
            // A null format is reported as "".
            if (m_AlarmControlGrid.m_TimeFormat_Format == null)
            {
                return "";
            }

            return m_AlarmControlGrid.m_TimeFormat_Format;

        }

        public void SetTimeFormat(string timeformat)
        {
            m_AlarmControlGrid.m_TimeFormat_Format = timeformat;
            m_AlarmControlGrid.RefreshTimeFormat();
        }

        /// <summary>
        /// Only DotNet2 maps to false; every other format type reads as true.
        /// </summary>
        public bool GetTimeType()
        {
            if (m_AlarmControlGrid.m_TimeFormatType == TimeFormatType.DotNet2)
            {
                return false; //(if 0, show false)
            }

            return true; //The value >0 return True (show true)
        }

        /// <summary>
        /// The type changes only if it differs from the current one. Switching to UserDefined
        /// converts the current format and refreshes the grid. Switching to DotNet2 writes the
        /// default format straight to the field.
        /// </summary>
        public void SetTimeType(bool timetype)
        {
            if (timetype == true)
            {
                if (m_AlarmControlGrid.m_TimeFormatType != TimeFormatType.UserDefined)
                {
                    m_AlarmControlGrid.m_TimeFormatType = TimeFormatType.UserDefined;
                    // The current format is read before SetTimeFormat replaces it, so the
                    // conversion starts from the old string.
                    SetTimeFormat(TimeFormatAndZoneControl.ReformatTimeFormat(GetTimeFormat(), m_AlarmControlGrid.m_TimeFormatType));
                }                
            }
            else
            {
                if (m_AlarmControlGrid.m_TimeFormatType != TimeFormatType.DotNet2)
                {
                    m_AlarmControlGrid.m_TimeFormatType = TimeFormatType.DotNet2;
                    m_AlarmControlGrid.m_TimeFormat_Format = FENTEVEX.DefaultTimeFormat;
                 }
            }
        }
        #endregion
}
}
