/*
 * Fills the alarm grid's status bar with row ranges and totals, unacknowledged and suppressed
 * counts, freeze state, query name, server, database, connection state, time zone and query
 * progress. SetStatusBarData is the main entry: it picks the historical path (SetDBAlarmsData) or
 * the current path (SetCurrentAlarmsData) from GridControl.ClientMode, then calls BindData once.
 * SetDisconnectInfo and SetInprogressInfo instead write a fixed connection state with zeroed
 * counts, and SetPercentData refreshes only progress. Each method fetches the bar lazily into
 * m_statusBar and does nothing while GetStatusBar returns null.
 */
using System;

using ArchestrA.HistClient.Database;
using ElleLix.HistClient.Database;
using ArchestrA.AlarmGrid.Common;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Entity;
using ConfigEntity = ArchestrA.AlarmGrid.Entity.Configuration;

using Infragistics.Win.UltraWinGrid;
using Constants = ArchestrA.AlarmGrid.Common.Constants;

namespace ArchestrA.AlarmGrid.UI.Grid.GridManager
{
    /// <summary>
    /// Works entirely through GridControl, inherited from BaseManager, which supplies the grid, the
    /// status bar, UIContext parameters and connection settings.
    /// </summary>
    public class AlarmStatusManager : BaseManager
    {
        /// <summary>
        /// Cached status bar. Every method that writes to it first calls GridControl.GetStatusBar()
        /// while this is null, so a bar that is not yet available is looked up again on the next
        /// call.
        /// </summary>
        private AlarmStatusBar m_statusBar = null;
        /// <summary>
        /// Private, so other code can create an instance only through the constructor that takes
        /// the grid.
        /// </summary>
        private AlarmStatusManager()
        { 
        }

        public AlarmStatusManager(AlarmClient controlGrid)
        {
            GridControl = controlGrid;
        }

        #region public method
        public void SetStatusBarData()
        {
            if (m_statusBar == null)
                m_statusBar = GridControl.GetStatusBar();

            if (m_statusBar != null)
            {
                // The bar receives the current ClientMode and design-time flag on every call, not
                // just on the first fetch, so a change of either on the grid reaches it at the
                // next refresh.
                m_statusBar.SetStatusBarType((Constants.AlarmControlType)GridControl.ClientMode);
                m_statusBar.SetDesignTimeMode(GridControl.DesignTimeMode);

                // The three historical modes take the database path; every other mode, including
                // the current alarm and event modes, falls to SetCurrentAlarmsData.
                switch ((Constants.AlarmControlType)GridControl.ClientMode)
                {
                    case Constants.AlarmControlType.HistoricalAlarms:
                    case Constants.AlarmControlType.HistoricalEvents:
                    case Constants.AlarmControlType.HistoricalAlarmsAndEvents:
                        SetDBAlarmsData();
                        break;
                    default:
                        SetCurrentAlarmsData();
                        break;
                }
                // Neither data method calls BindData itself, so this single call follows whichever
                // branch ran.
                m_statusBar.BindData();
            }
        }

        /// <summary>
        /// query finished, set the percent data.
        /// Current alarm control will not call setting
        /// </summary>
        public void SetPercentData()
        {
            if (m_statusBar == null)
                m_statusBar = GridControl.GetStatusBar();

            if (m_statusBar != null)
            {
                // A new QueryStatisticsManager is created on each call; only QueryProgress changes
                // here, so every other value on the bar stays as the last full refresh left it.
                m_statusBar.QueryProgress = new QueryStatisticsManager(GridControl).GetQueryPerc();
                m_statusBar.BindData();
            }
        }

        /// <summary>
        /// get if is frozen
        /// </summary>
        /// <returns></returns>
        public bool IsFrozen()
        {
            // Reads the flag that UnFreezeAlarms stores as false under the same IsFreeze key. A
            // missing parameter or a value that is not a bool counts as not frozen.
            object objReturn = GridControl.UIContext.GetParameter(Constants.ContextKey.IsFreeze.ToString());
            if (objReturn == null)
            {
                return false;
            }

            if (objReturn is bool)
            {
                return (bool)objReturn;
            }
            return false;
        }
        #endregion public method

        #region private method
        /// <summary>
        /// Get visible rows.
        /// </summary>
        /// <returns></returns>
        private VisibleRowsCollection GetVisibleRows()
        {
            // Rows of the active scroll region; GetIndexOfLastVisibleRow checks the result for
            // null.
            VisibleRowsCollection visibleRows = GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.VisibleRows;

            return visibleRows;
        }
        /// <summary>
        /// Get the visible row position
        /// </summary>
        public int GetIndexOfFirstBindRow()
        {
            // Counts data rows through nested group-by rows rather than using Rows.Count, so group
            // header rows are not counted. With no data rows or a negative m_currentposition the
            // result is 0; otherwise it is m_currentposition + 1, e.g. position 99 gives 100.
            int numberOfRows = GetGridRowCount(GridControl.GetGridFENTEVEX().Rows);
            if (numberOfRows <= 0)
            {
                return 0;
            }

            // No data be returned, reset
            if (GridControl.m_currentposition < 0)
            {
                return 0;
            }

            return GridControl.m_currentposition + 1;
        }
        /// <summary>
        /// Get the visible row position
        /// </summary>
        public int GetIndexOfLastBindRow()
        {
            // Same guards as GetIndexOfFirstBindRow; the end is m_currentposition plus the
            // data-row count. Example: position 99 with 50 data rows gives 149, so the two methods
            // report rows 100 to 149.
            int numberOfRows = GetGridRowCount(GridControl.GetGridFENTEVEX().Rows);
            if (numberOfRows <= 0)
            {
                return 0;
            }

            // No data be returned, reset
            if (GridControl.m_currentposition < 0)
            {
                return 0;
            }

            return GridControl.m_currentposition + numberOfRows;
        }

        /// <summary>
        /// Gets RowsCollection list item count.
        /// </summary>
        /// <param name="gridrowlist">rows to count</param>
        /// <returns>int, indicates the list of Total count</returns>
        private int GetGridRowCount(RowsCollection gridrowlist)
        {
            // Recurses into each group-by row's child rows and counts only rows whose IsDataRow is
            // true, so group headers add nothing. Example: two groups holding 3 and 4 rows give 7.
            // A null collection counts as 0.
            if (gridrowlist == null)
                return 0;
            int gridrowcount = 0;
            foreach (UltraGridRow _gridrow in gridrowlist)
            {
                // The exact type is compared, so only UltraGridGroupByRow itself, not a subclass,
                // is descended into.
                if (_gridrow.GetType() == typeof(UltraGridGroupByRow))
                {
                    gridrowcount += this.GetGridRowCount(((UltraGridGroupByRow)_gridrow).Rows);
                }
                else if (_gridrow.IsDataRow)
                {
                    gridrowcount += 1;
                }
            }
            return gridrowcount;
        }
        /// <summary>
        /// return the first visible row index 
        /// </summary>
        /// <returns></returns>
        public int GetIndexOfFirstVisibleRow()
        {
            // Index is zero-based, so the row at index 0 is reported as 1; with no first row the
            // result is 0.
            if (GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.FirstRow == null)
                return 0;
            return GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.FirstRow.Index + 1;
        }
        /// <summary>
        /// return the last visible row index
        /// </summary>
        /// <returns></returns>
        public int GetIndexOfLastVisibleRow()
        {
            int displayIndexBegin;
            int displayIndexEnd;
            int visibleRowCountRealTime = 0;

            UltraGrid gridControl = GridControl.GetGridFENTEVEX();
            VisibleRowsCollection visibleRows = GetVisibleRows();

            // visibleRows == null, return 0
            if (visibleRows == null)
                return 0;

            // first row == null, return 0
            if (gridControl.ActiveRowScrollRegion.FirstRow == null)
                return 0;

            // 1-based start, matching GetIndexOfFirstVisibleRow.
            displayIndexBegin = gridControl.ActiveRowScrollRegion.FirstRow.Index + 1;
            // Historical modes take the end from the visible-row count: first row at index 10
            // gives begin 11, and with 20 visible rows the end is 30. Other modes compute the
            // count from the region height instead.
            switch ((Constants.AlarmControlType)GridControl.ClientMode)
            {
                case Constants.AlarmControlType.HistoricalAlarms:
                case Constants.AlarmControlType.HistoricalEvents:
                case Constants.AlarmControlType.HistoricalAlarmsAndEvents:
                    // Vertical scroll display
                    displayIndexEnd = displayIndexBegin + visibleRows.Count - 1;
                    break;

                default:
                    int gridHeight;
                    // The region height is reduced by 17, and by 25 more when ShowHeading is on,
                    // before dividing by the row height.
                    if (GridControl.ShowHeading)
                        gridHeight = gridControl.ActiveRowScrollRegion.Height - 17 - 25;
                    else
                        gridHeight = gridControl.ActiveRowScrollRegion.Height - 17 - 0;

                    // Integer division by the first row's height; a zero height skips it, leaving
                    // the count 0 and the end equal to the start. Example: region 400 with heading
                    // gives 358, row height 20 gives 17 rows, so rows 1 to 18 when starting at 1.
                    if (gridControl.ActiveRowScrollRegion.FirstRow.Height != 0)
                        visibleRowCountRealTime = gridHeight / gridControl.ActiveRowScrollRegion.FirstRow.Height;
                    displayIndexEnd = displayIndexBegin + visibleRowCountRealTime;
                    break;
            }

            // Scroll to end
            if (gridControl.Rows.Count < displayIndexEnd)
                displayIndexEnd = gridControl.Rows.Count;

            // The end is already capped at gridControl.Rows.Count, the top-level row count; e.g.
            // begin 95 plus 17 rows against 100 rows gives 100.
            return displayIndexEnd;
        }

        public bool HasHorizontalScrollBar(UltraGrid UG)
        {
            ColScrollbarUIElement objScrollBarUIElement;
            // Searches the layout's UI element tree for a column scrollbar element; true only when
            // one is found.
            objScrollBarUIElement = (ColScrollbarUIElement)UG.DisplayLayout.UIElement.GetDescendant(typeof(ColScrollbarUIElement));

            return (!object.ReferenceEquals(objScrollBarUIElement, null));
        }
       


        /// <summary>
        /// set AlarmStatusBar data - CurrentAlarms,CurrentEvents,CurrentAlarmAndEventsMode
        /// </summary>
        private void SetCurrentAlarmsData()
        {
            if (m_statusBar == null)
                m_statusBar = GridControl.GetStatusBar();

            ConfigEntity.Filter filter;

            if (m_statusBar != null)
            {
                // At design time the else branch writes zeros and an empty query name instead of
                // reading grid state; the time zone is filled in both branches.
                if (!GridControl.DesignTimeMode)
                {
                    #region data

                    m_statusBar.UnackedAlarms = GridControl.UnackAlarms;

                    m_statusBar.Frozen = IsFrozen();

                    // The suppressed count comes from GridControl.HiddenAlarms.
                    m_statusBar.SuppressedAlarms = GridControl.HiddenAlarms;

                    //Current Alarm Control
                    if (GridControl.IsDistributeAlarm())
                    {
                        // Here the range follows the rows on screen; in the else branch it follows
                        // the bound page position held in m_currentposition.
                        m_statusBar.DisplayItemFrom = GetIndexOfFirstVisibleRow();
                        m_statusBar.DisplayItemTo = GetIndexOfLastVisibleRow();
                    }
                    //Alarm Database Query Control & Event Database Query Control
                    else
                    {
                        m_statusBar.DisplayItemFrom = GetIndexOfFirstBindRow();
                        m_statusBar.DisplayItemTo = GetIndexOfLastBindRow();
                    }


                    // The total is the control's TotalRowCount, taken independently of the range
                    // above.
                    m_statusBar.DisplayItemAll = GridControl.TotalRowCount;


                    // Looks up the favorite filter by FavoritesName and falls back to the default
                    // filter when no filter has that name.
                    filter = GridControl.QueryFilters.GetFilterByName(GridControl.FavoritesName);
                    if (filter == null)
                        filter = GridControl.QueryFilters.DefaultFilter;

                    m_statusBar.QueryName = filter.DisplayName;
                    m_statusBar.TimeZone = GridControl.TimeFormatManager.GetTimeZone(new aaServers(), GridControl.TimeZone.m_TimeZone);

                    // Progress is computed here as well, so a full refresh also updates what
                    // SetPercentData sets.
                    m_statusBar.QueryProgress = new QueryStatisticsManager(GridControl).GetQueryPerc();
                    #endregion
                }
                else
                {
                    m_statusBar.UnackedAlarms = 0;
                    m_statusBar.Frozen = false;
                    m_statusBar.SuppressedAlarms = 0;
                    m_statusBar.DisplayItemFrom = 0;
                    m_statusBar.DisplayItemTo = 0;
                    m_statusBar.DisplayItemAll = 0;
                    m_statusBar.QueryName = "";
                    m_statusBar.QueryProgress = 0;
                    m_statusBar.TimeZone = GridControl.TimeFormatManager.GetTimeZone(new aaServers(), GridControl.TimeZone.m_TimeZone);
                }
            }
        }

        /// <summary>
        /// Writes the not-connected state and binds directly, without SetStatusBarData. The server
        /// name is ConnectedServer when the historian node is Partner, otherwise
        /// Database.ServerName; the database name is Database.Name with no RetrieveUsingREST check.
        /// Counts, freeze, query name and progress are reset.
        /// </summary>
        public void SetDisconnectInfo()
        {
            if (m_statusBar == null)
                m_statusBar = GridControl.GetStatusBar();

            if (m_statusBar != null)
            {
                if (GridControl.HistorianServerNode == FENTEVEXConfiguration.HistorianNode.Partner)
                    m_statusBar.ServerName = GridControl.ConnectedServer;
                else
                    m_statusBar.ServerName = GridControl.Database.ServerName;
                
                m_statusBar.DBName = GridControl.Database.Name;
                m_statusBar.ServerConnectionStatus = Constants.ConnectStatus.NotConnected.ToString();

                m_statusBar.TimeZone = GridControl.TimeFormatManager.GetTimeZone(new aaServers(), GridControl.TimeZone.m_TimeZone);

                #region CA&SC
                m_statusBar.UnackedAlarms = 0;
                m_statusBar.Frozen = false;
                m_statusBar.SuppressedAlarms = 0;
                m_statusBar.DisplayItemFrom = 0;
                m_statusBar.DisplayItemTo = 0;
                m_statusBar.DisplayItemAll = 0;
                m_statusBar.QueryName = "";
                #endregion

                m_statusBar.QueryProgress = 0;
                m_statusBar.BindData();
            }
        }

        /// <summary>
        /// Same as SetDisconnectInfo except that the status is InProgress and, when
        /// RetrieveUsingREST is set, a localized label replaces Database.Name.
        /// </summary>
        public void SetInprogressInfo()
        {
            if (m_statusBar == null)
                m_statusBar = GridControl.GetStatusBar();

            if (m_statusBar != null)
            {
                if (GridControl.HistorianServerNode == FENTEVEXConfiguration.HistorianNode.Partner)
                    m_statusBar.ServerName = GridControl.ConnectedServer;
                else
                    m_statusBar.ServerName = GridControl.Database.ServerName;
                if (GridControl.RetrieveUsingREST)
                {
                    //DF00001285: When query using k2 and blocks for DB the StatusBar should show blocks as Target.
                    m_statusBar.DBName = StringUtil.GetLocalizationString("HistoryBlocks");
                }
                else
                {
                    m_statusBar.DBName = GridControl.Database.Name;
                }

                m_statusBar.ServerConnectionStatus = Constants.ConnectStatus.InProgress.ToString();

                m_statusBar.TimeZone = GridControl.TimeFormatManager.GetTimeZone(new aaServers(), GridControl.TimeZone.m_TimeZone);

                #region CA&SC
                m_statusBar.UnackedAlarms = 0;
                m_statusBar.Frozen = false;
                m_statusBar.SuppressedAlarms = 0;
                m_statusBar.DisplayItemFrom = 0;
                m_statusBar.DisplayItemTo = 0;
                m_statusBar.DisplayItemAll = 0;
                m_statusBar.QueryName = "";
                #endregion

                m_statusBar.QueryProgress = 0;
                m_statusBar.BindData();
            }
        }

        /// <summary>
        /// set AlarmStatusBar data - DBAlarms,DBEvents,DBalarmAndEvents
        /// </summary>
        private void SetDBAlarmsData()
        {
            if (m_statusBar == null)
                m_statusBar = GridControl.GetStatusBar();

            if (m_statusBar != null)
            {
                #region data

                // Only server, database, row range, total, connection state and time zone are
                // written; unacked, suppressed, frozen and query name keep whatever the bar held
                // before.
                if (!GridControl.DesignTimeMode)
                {
                    if (GridControl.HistorianServerNode == FENTEVEXConfiguration.HistorianNode.Partner)
                        m_statusBar.ServerName = GridControl.ConnectedServer;
                    else
                        m_statusBar.ServerName = GridControl.Database.ServerName;
                    if (GridControl.RetrieveUsingREST)
                    {
                        //DF00001285: When query using k2 and blocks for DB the StatusBar should show blocks as Target.
                        m_statusBar.DBName = StringUtil.GetLocalizationString("HistoryBlocks");
                    }
                    else
                    {
                        m_statusBar.DBName = GridControl.Database.Name;
                    }
                    // ConnectStatus is a string compared with the enum names. Connected fills the
                    // range from the bound page, InProgress zeroes it, and any other value,
                    // including an unrecognized one, is shown as NotConnected.
                    if (GridControl.ConnectStatus.Equals(Constants.ConnectStatus.Connected.ToString()))
                    {
                        m_statusBar.DisplayItemFrom = GetIndexOfFirstBindRow();
                        m_statusBar.DisplayItemTo = GetIndexOfLastBindRow();
                        m_statusBar.DisplayItemAll = GridControl.TotalRowCount;
                        m_statusBar.ServerConnectionStatus = Constants.ConnectStatus.Connected.ToString();
                    }
                    else if (GridControl.ConnectStatus.Equals(Constants.ConnectStatus.InProgress.ToString()))
                    {
                        //Preparing
                        m_statusBar.DisplayItemFrom = 0;
                        m_statusBar.DisplayItemTo = 0;
                        m_statusBar.DisplayItemAll = 0;
                        m_statusBar.ServerConnectionStatus = Constants.ConnectStatus.InProgress.ToString();
                    }
                    else
                    {
                        m_statusBar.DisplayItemFrom = 0;
                        m_statusBar.DisplayItemTo = 0;
                        m_statusBar.DisplayItemAll = 0;
                        m_statusBar.ServerConnectionStatus = Constants.ConnectStatus.NotConnected.ToString();
                    }

                    m_statusBar.TimeZone = GridControl.TimeFormatManager.GetTimeZone(new aaServers(), GridControl.TimeZone.m_TimeZone);
                }
                else
                {
                    // DBA & DBE
                    m_statusBar.ServerName = "";
                    // Design time: names and connection status are blank and counts zero, but the
                    // time zone is still computed.
                    m_statusBar.DBName = "";
                    m_statusBar.DisplayItemFrom = 0;
                    m_statusBar.DisplayItemTo = 0;
                    m_statusBar.DisplayItemAll = 0;
                    m_statusBar.ServerConnectionStatus = "";
                    m_statusBar.TimeZone = GridControl.TimeFormatManager.GetTimeZone(new aaServers(), GridControl.TimeZone.m_TimeZone);
                }
                #endregion
            }
        }
        #endregion private method
    }
}
