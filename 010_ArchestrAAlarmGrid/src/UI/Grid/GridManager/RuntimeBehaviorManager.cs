/*
 * Applies the control's runtime display settings to the underlying UltraGrid and handles runtime
 * actions: unfreezing, refreshing the query, reporting errors, listing visible rows, localizing
 * decimal text and checking the filter length. ChangeGridBasic takes one RuntimeBehaviorProperties
 * value and updates only the matching grid setting, or all of them for All. UnFreezeAlarms and
 * RefreshAlarmControl call back into the control's AlarmStatusManager so the status bar follows
 * the change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;

using ArchestrA.HistClient.Database;
using ArchestrA.HistClient.UI;
using ArchestrA.AlarmGrid.Entity.Alarm;
using ArchestrA.AlarmGrid.Common.Util;

using Infragistics.Win.UltraWinGrid;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.AlarmGrid.Entity;
using Infragistics.Win;
using ArchestrA.AlarmGrid.UI.Shared;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common;
using Constants = ArchestrA.AlarmGrid.Common.Constants;
using Appearance = Infragistics.Win.Appearance;

namespace ArchestrA.AlarmGrid.UI.Grid.GridManager
{
    public class RuntimeBehaviorManager:BaseManager
    {
        #region private member
        /// <summary>
        /// Fixed en-us number format, so decimal text using '.' is parsed the same whatever the
        /// machine culture; FormatDecimalInLocal then writes the value in the current culture.
        /// </summary>
        private NumberFormatInfo numberFormatInfoUS = CultureInfo.GetCultureInfo("en-us").NumberFormat;
        #endregion private member

        #region Constructor
        private RuntimeBehaviorManager()
        { 
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="gridControl"></param>
        public RuntimeBehaviorManager(AlarmClient gridControl)
        {
            GridControl = gridControl;
        }
        #endregion Constructor

        #region public method

        /// <summary>
        /// Change property
        /// </summary>
        /// <param name="runtimeBehaviorProp"></param>
        public void ChangeGridBasic(Constants.RuntimeBehaviorProperties runtimeBehaviorProp)
        {
            // Heading visibility is set on band 0, and the grid color goes onto the override's
            // cell and row appearance border colors; both happen only for ShowHeading or All.
            if (runtimeBehaviorProp == Constants.RuntimeBehaviorProperties.ShowHeading || runtimeBehaviorProp == Constants.RuntimeBehaviorProperties.All)
            {
                GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].ColHeadersVisible = GridControl.ShowHeading;

                Appearance borderColor = new Appearance();
                borderColor = (Appearance)(GridControl.GetGridFENTEVEX().DisplayLayout.Override.CellAppearance);
                borderColor.BorderColor = GridControl.GridColor;

                Appearance headBorderColor = new Appearance();
                headBorderColor = (Appearance)(GridControl.GetGridFENTEVEX().DisplayLayout.Override.RowAppearance);                
                headBorderColor.BorderColor = GridControl.GridColor;                
            }

            if (runtimeBehaviorProp == Constants.RuntimeBehaviorProperties.ShowGrid || runtimeBehaviorProp == Constants.RuntimeBehaviorProperties.All)
            {
                if (GridControl.ShowGrid)
                {
                    GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].Override.BorderStyleCell = UIElementBorderStyle.Solid;
                    GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].Override.BorderStyleRow = UIElementBorderStyle.Solid;
                }
                else
                {
                    GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].Override.BorderStyleCell = UIElementBorderStyle.None;
                    GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].Override.BorderStyleRow = UIElementBorderStyle.None;
                }
            }

            // Row selectors are turned off on every call, whatever property was passed.
            GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].Override.RowSelectors = DefaultableBoolean.False;

            if (runtimeBehaviorProp == Constants.RuntimeBehaviorProperties.ShowGroupByHeader || runtimeBehaviorProp == Constants.RuntimeBehaviorProperties.All)
            {
                // Group-by layout changes only when IsDistributeAlarm is false. OutlookGroupBy is
                // used only if the grid has rows and ShowGroupByHeader is set; an empty grid
                // always gets Horizontal.
                if (!GridControl.IsDistributeAlarm()) 
                {
                    if (GridControl.RowCount > 0)
                    {
                        if (GridControl.ShowGroupByHeader)
                        {
                            GridControl.GetGridFENTEVEX().DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
                        }
                        else
                        {
                            GridControl.GetGridFENTEVEX().DisplayLayout.ViewStyleBand = ViewStyleBand.Horizontal;
                        }
                    }
                    else
                    {
                        GridControl.GetGridFENTEVEX().DisplayLayout.ViewStyleBand = ViewStyleBand.Horizontal;
                    }
                }
            }

            if (runtimeBehaviorProp == Constants.RuntimeBehaviorProperties.AllowColumnResize || runtimeBehaviorProp == Constants.RuntimeBehaviorProperties.All)
            {
                if (GridControl.AllowColumnResize)
                {
                    GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].Override.AllowColSizing = AllowColSizing.Default;
                }
                else
                {
                    GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].Override.AllowColSizing = AllowColSizing.None;
                }
            }

            // Change SelectType for Row selection
            if (runtimeBehaviorProp == Constants.RuntimeBehaviorProperties.RowSelection || runtimeBehaviorProp == Constants.RuntimeBehaviorProperties.All)
            {
                // RowSelection is a string: "Single" maps to SelectType.Single, "Multiple" to
                // SelectType.Default, and any other value besides "No" leaves SelectTypeRow
                // unchanged.
                if (GridControl.RowSelection != "No")
                {
                    if (GridControl.RowSelection == "Single")
                        GridControl.GetGridFENTEVEX().DisplayLayout.Override.SelectTypeRow = SelectType.Single;

                    if (GridControl.RowSelection == "Multiple")
                        GridControl.GetGridFENTEVEX().DisplayLayout.Override.SelectTypeRow = SelectType.Default;
                }
                else
                {
                    // With "No", the active row is cleared and deselected. If there was no active
                    // row the index stays 0, so row 0 is deselected when the grid has any rows.
                    int currentActiveRowIndex = 0;
                    UltraGridRow currentActiveRow = GridControl.GetGridFENTEVEX().ActiveRow;
                    if (GridControl.GetGridFENTEVEX().ActiveRow != null)
                    {
                        currentActiveRowIndex = GridControl.GetGridFENTEVEX().ActiveRow.Index;
                    }
                    //Row selection, selection change to "No" 
                    GridControl.GetGridFENTEVEX().ActiveRow = null;

                    // The row and its index are read before ActiveRow is cleared, because clearing it
                    // loses the row reference.
                    if (currentActiveRow != null)
                    {
                        currentActiveRow.Selected = false;
                    }
                    else if (currentActiveRowIndex >= 0 && GridControl.GetGridFENTEVEX().Rows.Count > 0)
                    {
                        GridControl.GetGridFENTEVEX().Rows[currentActiveRowIndex].Selected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Unfreeze
        /// </summary>
        public void UnFreezeAlarms()
        {
            // Writes the flag that AlarmStatusManager.IsFrozen reads, then stops the auto-resume
            // timer through a new TimerManager.
            GridControl.UIContext.AddParameter(Constants.ContextKey.IsFreeze.ToString(), false);

            // stop the timer
            TimerManager timerManager = new TimerManager(GridControl);
            timerManager.StopAutoResumeTimer();

            // Rebind, status update and sort run only when the context holds a List<Alarm> under
            // VisibleAlarm. The status bar is refreshed after RebindUnFrozen so its counts come
            // from the rebound grid, and sorting comes last.
            List<Alarm> alarmList = GridControl.UIContext.GetParameter(Constants.ContextKey.VisibleAlarm.ToString()) as List<Alarm>;
            if (null != alarmList)
            {                      
                GridControl.RebindUnFrozen();
                GridControl.AlarmStatusManager.SetStatusBarData();

                GridControl.SortingManager.SortColumns();
            }
        }

        /// <summary>
        /// display message
        /// </summary>
        /// <param name="message"></param>
        public void DisplayErrorMessage(string message)
        {
            // At design time the message always pops up. At runtime it is first stored as the last
            // error in UIContext, then logged when HideErrors is set or shown otherwise.
            if (GridControl.DesignTimeMode)
            {
                MessageUtil.DisplayErrorMessage(message);
            }
            else
            {
                GridControl.UIContext.SetLastError(message);

                // if GridControl.HideErrors = true
                if (GridControl.HideErrors)
                {
                    MessageUtil.LogErrorMessage(message);
                }
                else
                {
                    MessageUtil.DisplayErrorMessage(message);
                }
            }
        }

        /// <summary>
        /// Display popup message box.
        /// </summary>
        /// <param name="message"></param>
        public void ShowErrorMessage(string message)
        {
            // Unlike DisplayErrorMessage, shows the message with no design-time or HideErrors
            // check and records no last error.
            MessageUtil.ShowErrorMessage(message);
        }

        /// <summary>
        /// Refresh current alarms.
        /// </summary>
        public void RefreshAlarmControl()
        {
            // reset flag
            GridControl.SetIsClosing();
            // The timer is stopped before StartQueryAlarms is called, and the status bar is
            // refreshed last.
            GridControl.StopTimer();

            GridControl.StartQueryAlarms();

            GridControl.AlarmStatusManager.SetStatusBarData();
        }

        /// <summary>
        /// Get rows which are visible in current alarms grid.
        /// </summary>
        /// <returns></returns>
        public List<UltraGridRow> GetVisibleRows4CurrentAlarm()
        {
            // Returns null, not an empty list, when there is no scroll region, no first row or no
            // visible-row collection, so callers must check for null. Otherwise each entry's Row
            // is collected in the collection's order.
            if (GridControl.GetGridFENTEVEX().ActiveRowScrollRegion == null || GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.FirstRow == null)
            {
                return null;
            }

            List<UltraGridRow> visibleRows = new List<UltraGridRow>();

            VisibleRowsCollection gridVisibleRows = GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.VisibleRows;
            if (null == gridVisibleRows)
            {
                return null;
            }

            foreach (VisibleRow row in gridVisibleRows)
            {
                visibleRows.Add(row.Row);
            }

            return visibleRows;
        }

        /// <summary>
        /// Format the decimal value in local environment.
        /// </summary>
        /// <param name="decimalValue"></param>
        public string FormatDecimalInLocal(string decimalValue)
        {
            // Text that StringUtil.IsDecimal rejects, or that fails to convert, is returned
            // unchanged. Otherwise it is parsed with en-us rules and written with the current
            // culture: "1234.5" becomes "1234,5" under a culture whose decimal separator is a
            // comma.
            if (!StringUtil.IsDecimal(decimalValue))
            {
                return decimalValue;
            }
            try
            {
                decimal result = System.Convert.ToDecimal(decimalValue, numberFormatInfoUS);

                // Get local environment setting
                NumberFormatInfo numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;

                return result.ToString(numberFormatInfo);
            }
            catch
            {
            }
            return decimalValue;
        }
        public  bool IsFilterExceedLimit()
        {
            // True only when the runtime filter script is longer than 8000 characters; exactly
            // 8000, null or empty gives false.
            string filterScript = GridControl.GetRuntimeFilter().FilterScript;
            if (string.IsNullOrEmpty(filterScript))
            {
                return false;
            }
            if (filterScript.Length > 8000)
            {
                return true;
            }
            return false;
        }
        #endregion public method
    }
}
