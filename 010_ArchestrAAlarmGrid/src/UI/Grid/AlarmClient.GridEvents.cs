/*
 * Handles the alarm grid's events, checks the historian database connections, builds the SQL
 * filter text and saves and loads the three-level sort. Grid input events are passed on as the
 * control's own events. When database paging is on, clicks near the top or bottom end of the
 * scroll region load the previous or next page of data. The connection checkers disable the status
 * bar's requery button on the UI thread, probe the server and report failures through
 * RuntimeBehaviorManager. For SQL they also create the initial view, trying a chain of accounts
 * that ends in a dialog, and the Async variants do the same work under lockobj and return result
 * objects. Sort settings go into child elements of a sorting element, and each level is read only
 * when the one above it loaded.
 */
using System;
using System.Windows.Forms;
using System.Net.NetworkInformation;

using ArchestrA.AlarmGrid.Entity;
using ArchestrA.Visualization.GraphicLibraryPublic;


using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System.ComponentModel;
using System.Drawing;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Entity.Configuration;
using System.Xml;
using ArchestrA.AlarmGrid.Common;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ArchestrA.Security;

namespace ArchestrA.AlarmGrid.UI.Grid
{
    public partial class AlarmClient : System.Windows.Forms.UserControl, System.ComponentModel.INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        /// <summary>
        /// Paints whole rows to match cell selection. A row with at least one selected cell gets
        /// the system highlight back colour and white text on every cell, and every other row is
        /// reset to white with black text. Example: selecting one cell in row 3 highlights all of
        /// row 3 and clears any row highlighted before.
        /// </summary>
        private void SetSelectState()
        {
            int l_Count = grdFENTEVEX.Rows.Count;
            try
            {
            	// Stops grid repainting while every cell's appearance changes. The finally block
            	// pairs this with EndUpdate, so painting resumes even if a row throws.
            	grdFENTEVEX.BeginUpdate();
                bool isSelect = false;
                foreach (UltraGridRow l_Row in grdFENTEVEX.Rows)
                {
                    // Reset for each row so that one row's selection does not carry into the next.
                    isSelect = false;
                    foreach (UltraGridCell cell in l_Row.Cells)
                    {
                        if (cell.Selected)
                        {
                            isSelect = true;
                            // One selected cell is enough to mark the row, so the remaining cells
                            // are not checked.
                            break;
                        }
                    }

                    if (isSelect)
                    {
                        foreach (UltraGridCell cell in l_Row.Cells)
                        {
                            cell.Appearance.BackColor = SystemColors.Highlight;
                            cell.Appearance.ForeColor = Color.White;
                        }
                    }
                    else
                    {
                        foreach (UltraGridCell cell in l_Row.Cells)
                        {
                            cell.Appearance.BackColor = Color.White;
                            cell.Appearance.ForeColor = Color.Black;
                        }
                    }
                } // end foreach
            }
            finally 
            {
            	grdFENTEVEX.EndUpdate();
            }
        }
        /// <summary>
        /// Pages the database result set when the user clicks at either end of the scroll region,
        /// then raises the control's own Click.
        /// </summary>
        private void grdFENTEVEX_Click(object sender, EventArgs e)
        {
            // Paging applies only at runtime, only outside distributed alarm mode, and only when
            // MaxDatabaseRecords is above zero.
            if (!IsDistributeAlarm() && !this.DesignMode)
            {
                if (MaxDatabaseRecords > 0)
                {
                    MouseEventArgs l_arg = (MouseEventArgs)e;
                    if (InUpRect(grdFENTEVEX.ActiveColScrollRegion.Rect, l_arg.Location))
                    {
                        System.Int32 l_IndexOfFirstVisibleRow = AlarmStatusManager.GetIndexOfFirstVisibleRow();
                        // A click in the top square loads the previous page only when the first
                        // visible row index is 1. Otherwise no page is loaded.
                        if (l_IndexOfFirstVisibleRow == 1)
                        {
                            if (ShowPrevPageData())
                            {
                                // After a new page loads, the grid is rebound, column settings are
                                // reapplied with AfterDataBind, the status bar is refreshed and
                                // all rows are expanded. The same sequence follows the next-page
                                // load.
                                grdFENTEVEX.DataBind();
                                ColumnsManager.AfterDataBind();
                                m_AlarmStatusManager.SetStatusBarData();
                                grdFENTEVEX.Rows.ExpandAll(true);
                            }
                        }
                    }
                    else if (InDownRect(grdFENTEVEX.ActiveColScrollRegion.Rect, l_arg.Location))
                    {
                        System.Int32 l_IndexOfLastVisibleRow = AlarmStatusManager.GetIndexOfLastVisibleRow();
                        // The next page loads only when the last visible row is the grid's final
                        // row, that is, when its index equals Rows.Count.
                        if (l_IndexOfLastVisibleRow == grdFENTEVEX.Rows.Count)
                        {
                            if (ShowNextPageData())
                            {
                                grdFENTEVEX.DataBind();
                                ColumnsManager.AfterDataBind();
                                m_AlarmStatusManager.SetStatusBarData();
                                grdFENTEVEX.Rows.ExpandAll(true);
                            }
                        }
                    }
                }
            }
            // Raised on every path, so hosts see the click whether or not a page was loaded.
            this.OnClick(e);
        }

        /// <summary>
        /// Tests a 17 by 17 square at the top-right corner of rect. Example: rect (0,0,400,300)
        /// gives the square (383,0,17,17), so the point (390,5) is inside it and (390,20) is not.
        /// </summary>
        private bool InUpRect(System.Drawing.Rectangle rect, System.Drawing.Point point)
        {
            System.Drawing.Rectangle l_rect = new System.Drawing.Rectangle(rect.X + rect.Width - 17, rect.Y, 17, 17);
            return l_rect.Contains(point);
        }

        /// <summary>
        /// Uses the same width and right edge as InUpRect, but the square's top is 34 above rect's
        /// bottom. Example: rect (0,0,400,300) gives (383,266,17,17), which covers y from 266 to
        /// 282.
        /// </summary>
        private bool InDownRect(System.Drawing.Rectangle rect, System.Drawing.Point point)
        {
            System.Drawing.Rectangle l_rect = new System.Drawing.Rectangle(rect.X + rect.Width - 17, rect.Y + rect.Height - 34, 17, 17);
            return l_rect.Contains(point);
        }

        private void grdFENTEVEX_FontChanged(object sender, EventArgs e)
        {
            // A font change reuses the resize handler to lay the control out again.
            AlarmControlGrid_Resize(sender, e);
        }

        /// <summary>
        /// Verifies the history blocks connection and shows an error on failure. It returns true
        /// only when NetworkUtil succeeds, with the partner name it found placed in
        /// historianPartner.
        /// </summary>
        internal bool CheckHistoryBlocksConnection(string domain, string server, string dbName, string userName, string password, SQLServerAuthenticationMode authenticationMode, out string historianPartner)
        {
            bool isSuccess;
            string resultMessage;
            historianPartner = string.Empty;

            // The requery button must be changed on the UI thread, so calls from another thread go
            // through Invoke. The button is left disabled by this method.
            if (this.InvokeRequired)
            {
                System.Action showConnectAction = () =>
                {
                    staAlarmStatusBar.BtnRequery.Enabled = false;
                };
                this.Invoke(showConnectAction);
            }
            else
            {
                staAlarmStatusBar.BtnRequery.Enabled = false;
            }

            MessageUtil.LogTraceMessage("prepare CheckHistoryBlocksConnection");

            // Without a connected partner server, fall back to the primary node
            if ((HistorianServerNode == FENTEVEXConfiguration.HistorianNode.Partner))
            {
                // With no connected partner, the method switches to the primary database server
                // and returns false without trying a connection. Because HistorianServerNode is
                // now Primary, a later call no longer substitutes the partner.
                if (string.IsNullOrEmpty(ConnectedServer))
                {
                    ConnectedServer = Database.ServerName;
                    HistorianServerNode = FENTEVEXConfiguration.HistorianNode.Primary;
                    return false;
                }
            }

            // While the partner node is active, the server argument is ignored and ConnectedServer
            // is used instead.
            if ((HistorianServerNode == FENTEVEXConfiguration.HistorianNode.Partner))
                server = ConnectedServer;

            isSuccess = NetworkUtil.CheckHistoryBlocksConnection(domain, server, dbName, userName, password, authenticationMode, out historianPartner);
            if (!isSuccess)
            {
                // The message names the server that failed, which is the partner when it was
                // substituted.
                resultMessage = string.Format(FENTEVEX_Error.Error_HistoryBlocksConnection, server);
                RuntimeBehaviorManager.DisplayErrorMessage(resultMessage);
                return false;
            }
            MessageUtil.LogTraceMessage("after CheckSQLConnection");
            return true;
        }

        /// <summary>
        /// Checks the SQL connection and makes sure the initial view can be created.
        /// isCreateViewSuccess is set true only on the paths that return true.
        /// </summary>
        internal bool CheckSQLConnectionAndView(string domain, string server, string dbName, string userName, string password, SQLServerAuthenticationMode authenticationMode,
            out SQLMode sqlMode, out bool isDbExist, out bool isCreateViewSuccess, out string historianPartner)
        {
            isCreateViewSuccess = false;
            MessageUtil.LogTraceMessage("prepare CheckSQLConnection");
            historianPartner = string.Empty;

            // Two quick tests run before the fuller check, the second passing an extra argument of
            // 10. If both fail, every out value gets a fallback and false is returned without
            // showing a message.
            if (!fentevexConfiguration.TestConnection(domain, server, dbName, userName, password, authenticationMode))
            {
                if (!fentevexConfiguration.TestConnection(domain, server, dbName, userName, password, authenticationMode, 10))
                {
                    isCreateViewSuccess = false;
                    historianPartner = string.Empty;
                    isDbExist = false;
                    sqlMode = SQLMode.Detailed;
                    return false;
                }
            }

            // Fills sqlMode, isDbExist and historianPartner, which pick the error message below
            // and the view text.
            bool isSuccess = NetworkUtil.CheckSQLConnection(domain, server, dbName, userName, password, authenticationMode, out sqlMode, out isDbExist, out historianPartner);
            MessageUtil.LogTraceMessage("after CheckSQLConnection");

            if (!isSuccess)
            {
                // The message is chosen in priority order: Windows integrated mode first, then a
                // missing database, then SQLMode.Error, and otherwise a generic failure that names
                // the user.
                if (authenticationMode == SQLServerAuthenticationMode.WindowsIntegratedMode)
                {
                    RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnectionWindowsIntergation"));
                }
                else if (!isDbExist)
                {
                    RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_DBNotExist", dbName));
                }
                else if (sqlMode == SQLMode.Error)
                {
                    RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_DBFormat"));
                }
                else
                {
                    RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnection", userName));
                }
                return false;
            }
            else
            {
                string systemMessage = "";
                // The view description depends on the detected mode, with a select-privilege note
                // added. The same text is passed to every CreateInitView attempt.
                if (sqlMode == SQLMode.Detailed)
                    systemMessage = StringUtil.GetErrorMessage("SqlNewAlarmEventHistoryDetail");
                else
                    systemMessage = StringUtil.GetErrorMessage("SqlNewAlarmEventHistoryConsolidate");
                systemMessage = systemMessage + " " + StringUtil.GetErrorMessage("SqlAddPrivilageSelect");

                try
                {
                    MessageUtil.LogTraceMessage("prepare CreateInitView");
                    bool bSuccess = NetworkUtil.CreateInitView(domain, server, dbName, userName, password, authenticationMode, systemMessage);
                    if (!bSuccess)
                    {
                        // When the caller's account cannot create the view, the method tries one
                        // fixed SQL Server account, then a second, then a dialog where the user
                        // enters the details. Each retry runs CheckSQLConnection again, which
                        // overwrites sqlMode, isDbExist and historianPartner.
                        MessageUtil.LogTraceMessage("after CreateInitView, return false");
                        //now use wwAdmin to check again
                        isSuccess = NetworkUtil.CheckSQLConnection(domain, server, dbName, "wwAdmin", "wwadmin", SQLServerAuthenticationMode.SqlServerMode, out sqlMode, out isDbExist, out historianPartner);
                        if (!isSuccess)
                        {
                            // The error is shown but the chain moves on to the next account, so a
                            // message can appear even when a later step succeeds.
                            RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnection", "wwAdmin"));
                        }
                        if (!isSuccess || !NetworkUtil.CreateInitView(domain, server, dbName, "wwAdmin", "wwadmin", SQLServerAuthenticationMode.SqlServerMode, systemMessage))
                        {
                            isSuccess = NetworkUtil.CheckSQLConnection(domain, server, dbName, "wwuser", "wwuser", SQLServerAuthenticationMode.SqlServerMode, out sqlMode, out isDbExist, out historianPartner);
                            if (!isSuccess)
                            {
                                RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnection", "wwuser"));
                            }

                            // The || short-circuits, so CreateInitView is skipped for an account
                            // whose connection check failed.
                            if (!isSuccess || !NetworkUtil.CreateInitView(domain, server, dbName, "wwuser", "wwuser", SQLServerAuthenticationMode.SqlServerMode, systemMessage))
                            {
                                PopupWindow.CreateAlarmDBViewForm form = new PopupWindow.CreateAlarmDBViewForm(this);
                                form.SetData(authenticationMode.ToString(), domain, server, dbName, userName, password, sqlMode);
                                form.ShowDialog();
                                // Only a failed dialog ends with false. A successful dialog falls
                                // through to return true.
                                if (!form.IsSuccess)
                                {
                                    isCreateViewSuccess = false;
                                    return false;
                                }
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Any exception from view creation or the dialog is shown as its message and
                    // counts as failure.
                    RuntimeBehaviorManager.DisplayErrorMessage(ex.Message);
                    isCreateViewSuccess = false;
                    return false;
                }
                isCreateViewSuccess = true;
                return true;
            }
        }

        /// <summary>
        /// Convert the selected Filter on the alarm grid into Sql Query.
        /// </summary>
        /// <returns></returns>
        internal string GetConvertQuery()
        {
            // Uses the default filter, unless at runtime a favourite named FavoritesName exists;
            // in design-time mode the default is used. Returns the converted text, or "" when
            // there are no filters or the conversion comes out blank.
            if (QueryFilters != null)
            {
                Entity.Configuration.Filter activeFilter = null;
                activeFilter = QueryFilters.DefaultFilter;
                if (!DesignTimeMode)
                {
                    Entity.Configuration.Filter targetFilter = QueryFilters.FavoriteFilters.GetFilterByName(FavoritesName);
                    if (targetFilter != null)
                        activeFilter = targetFilter;
                }

                // The converter gets the current column list, so the query reflects the grid's
                // present columns.
                Entity.Filter.QueryFilterConverter filterConverter = new Entity.Filter.QueryFilterConverter(ColumnsManager.GetColumnList());
                string fillText = filterConverter.ConvertFilter(activeFilter);
                
                // Whitespace-only output counts as no filter, while non-blank text is returned
                // untrimmed.
                if (fillText.Trim() != "")
                    return fillText;
            }
            return "";
        }
        /// <summary>
        /// This handler and the ones below re-raise the grid's focus, key and mouse events as the
        /// control's own. Code subscribed to the control then sees input aimed at the inner grid.
        /// </summary>
        private void grdFENTEVEX_LostFocus(object sender, EventArgs e)
        {
            this.OnLostFocus(e);
        }

        private void grdFENTEVEX_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            this.OnKeyUp(e);
        }
        private void grdFENTEVEX_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }
        private void grdFENTEVEX_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.OnMouseDoubleClick(e);
        }
        private void grdFENTEVEX_Enter(object sender, EventArgs e)
        {
            this.OnEnter(e);
        }
        private void grdFENTEVEX_Leave(object sender, EventArgs e)
        {
            this.OnLeave(e);
        }
        private void grdFENTEVEX_MouseEnter(object sender, EventArgs e)
        {
            this.OnMouseEnter(e);
        }
        private void grdFENTEVEX_MouseLeave(object sender, EventArgs e)
        {
            this.OnMouseLeave(e);
        }
        private void grdFENTEVEX_DoubleClick(object sender, EventArgs e)
        {
            this.OnDoubleClick(e);
        }

        /// <summary>
        /// Runs the same check as CheckHistoryBlocksConnection, but it holds lockobj and returns a
        /// HistoryBlocksDB. Its Error is null on success and holds the shown message on failure.
        /// ConnectedServer replaces server whenever the partner node is active, with no switch to
        /// the primary when the name is empty.
        /// </summary>
        private HistoryBlocksDB CheckHistoryBlocksConnectionAsync(string domain, string server, string dbName, string userName, string password, SQLServerAuthenticationMode authenticationMode)
        {
            // Calls that take lockobj run one at a time, so overlapping checks cannot interleave
            // their button and connection work.
            lock (lockobj)
            {
                string resultMessage;
                bool isSuccess;

                HistoryBlocksDB history = new HistoryBlocksDB();
                history.historianPartner = string.Empty;

                if (this.InvokeRequired)
                {
                    System.Action showConnectAction = () =>
                    {
                        staAlarmStatusBar.BtnRequery.Enabled = false;
                    };
                    this.Invoke(showConnectAction);
                }
                else
                {
                    staAlarmStatusBar.BtnRequery.Enabled = false;
                }

                MessageUtil.LogTraceMessage("prepare CheckHistoryBlocksConnection");

                // The substitution happens before the connection call, so historianPartner and any
                // error refer to the substituted server.
                if ((HistorianServerNode == FENTEVEXConfiguration.HistorianNode.Partner))
                    server = ConnectedServer;

                isSuccess = NetworkUtil.CheckHistoryBlocksConnection(domain, server, dbName, userName, password, authenticationMode, out history.historianPartner);
                if (!isSuccess)
                {
                    resultMessage = string.Format(FENTEVEX_Error.Error_HistoryBlocksConnection, server);
                    RuntimeBehaviorManager.DisplayErrorMessage(resultMessage);
                    history.Error = resultMessage;
                    return history;
                }
                MessageUtil.LogTraceMessage("after CheckHistoryBlocksConnection");
                history.Error = null;
                return history;
            }
        }
        
        /// <summary>
        /// Follows the same flow as CheckSQLConnectionAndView, under lockobj and with the results
        /// in an SQLDB. Here ConnectedServer replaces server for the partner node, and the second
        /// TestConnection argument is 5. IsDbExist is forced false on connection failures and true
        /// on every path after a successful check.
        /// </summary>
        private SQLDB CheckSQLConnectionAndViewAsync(string domain, string server, string dbName, string userName, string password, SQLServerAuthenticationMode authenticationMode)
        {
            lock (lockobj)
            {
                SQLDB sql = new SQLDB();
                sql.IsCreateViewSuccess = false;
                sql.IsDbExist = false;
                sql.historianPartner = string.Empty;

                if (this.InvokeRequired)
                {
                    System.Action showConnectAction = () =>
                    {
                        staAlarmStatusBar.BtnRequery.Enabled = false;
                    };
                    this.Invoke(showConnectAction);
                }
                else
                {
                    staAlarmStatusBar.BtnRequery.Enabled = false;
                }

                MessageUtil.LogTraceMessage("prepare CheckSQLConnection");

                if ((HistorianServerNode == FENTEVEXConfiguration.HistorianNode.Partner))
                    server = ConnectedServer;
                
                if (!fentevexConfiguration.TestConnection(domain, server, dbName, userName, password, authenticationMode))
                {
                    if (!fentevexConfiguration.TestConnection(domain, server, dbName, userName, password, authenticationMode, 5))
                    {
                        // Both tests failed; sqlMode is not set on this path.
                        sql.IsCreateViewSuccess = false;
                        sql.historianPartner = string.Empty;
                        sql.IsDbExist = false;
                        return sql;                          
                    }
                }

                bool isSuccess = NetworkUtil.CheckSQLConnection(domain, server, dbName, userName, password, authenticationMode, out sql.sqlMode, out sql.IsDbExist, out sql.historianPartner);
                MessageUtil.LogTraceMessage("after CheckSQLConnection");

                if (!isSuccess)
                {
                    if (authenticationMode == SQLServerAuthenticationMode.WindowsIntegratedMode)
                    {
                        RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnectionWindowsIntergation"));
                    }
                    else if (!sql.IsDbExist)
                    {
                        RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_DBNotExist", dbName));
                    }
                    else if (sql.sqlMode == SQLMode.Error)
                    {
                        RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_DBFormat"));
                    }
                    else
                    {
                        RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnection", userName));
                    }
                    // IsDbExist is cleared after it was used to pick the message, even if
                    // CheckSQLConnection had reported that the database exists.
                    sql.IsCreateViewSuccess = false;
                    sql.IsDbExist = false;
                    return sql;
                }
                else
                {
                    string systemMessage = "";
                    if (sql.sqlMode == SQLMode.Detailed)
                        systemMessage = StringUtil.GetErrorMessage("SqlNewAlarmEventHistoryDetail");
                    else
                        systemMessage = StringUtil.GetErrorMessage("SqlNewAlarmEventHistoryConsolidate");
                    systemMessage = systemMessage + " " + StringUtil.GetErrorMessage("SqlAddPrivilageSelect");

                    try
                    {
                        MessageUtil.LogTraceMessage("prepare CreateInitView");
                        bool bSuccess = NetworkUtil.CreateInitView(domain, server, dbName, userName, password, authenticationMode, systemMessage);
                        if (!bSuccess)
                        {
                            MessageUtil.LogTraceMessage("after CreateInitView, return false");
                            //now use wwAdmin to check again
                            isSuccess = NetworkUtil.CheckSQLConnection(domain, server, dbName, "wwAdmin", "wwadmin", SQLServerAuthenticationMode.SqlServerMode, out sql.sqlMode, out sql.IsDbExist, out sql.historianPartner);
                            if (!isSuccess)
                            {
                                RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnection", "wwAdmin"));
                            }
                            if (!isSuccess || !NetworkUtil.CreateInitView(domain, server, dbName, "wwAdmin", "wwadmin", SQLServerAuthenticationMode.SqlServerMode, systemMessage))
                            {
                                isSuccess = NetworkUtil.CheckSQLConnection(domain, server, dbName, "wwuser", "wwuser", SQLServerAuthenticationMode.SqlServerMode, out sql.sqlMode, out sql.IsDbExist, out sql.historianPartner);
                                if (!isSuccess)
                                {
                                    RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnection", "wwuser"));
                                }
                                if (!isSuccess || !NetworkUtil.CreateInitView(domain, server, dbName, "wwuser", "wwuser", SQLServerAuthenticationMode.SqlServerMode, systemMessage))
                                {
                                    PopupWindow.CreateAlarmDBViewForm form = new PopupWindow.CreateAlarmDBViewForm(this);
                                    form.SetData(authenticationMode.ToString(), domain, server, dbName, userName, password, sql.sqlMode);
                                    form.ShowDialog();
                                    if (!form.IsSuccess)
                                    {
                                        sql.IsCreateViewSuccess = false;
                                        // From here on IsDbExist is reported true, because the
                                        // first connection check passed.
                                        sql.IsDbExist = true;
                                        return sql;                                        
                                    }
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are shown and reported as a failed view creation, with the
                        // database still marked as existing.
                        RuntimeBehaviorManager.DisplayErrorMessage(ex.Message);
                        sql.IsCreateViewSuccess = false;
                        sql.IsDbExist = true;
                        return sql;
                    }
                    sql.IsCreateViewSuccess = true;
                    sql.IsDbExist = true;
                    return sql;
                }
            }
        }

        #region panel subject and event
        /// <summary>
        /// Retrieves Third Sort Column
        /// </summary>
        private void LoadThirdSortColumn(XmlNode sortNode)
        {
            // Takes the third sort column only if it exists, is visible and differs
            // case-insensitively from the first and the second. Otherwise a warning is logged and
            // Third is left unchanged. The direction is read in either case.
            if (sortNode != null)
            {
                XmlNode l_sortColumnNode = sortNode.Attributes.GetNamedItem(XMLColumn);
                if (l_sortColumnNode != null)
                {
                    Column col = m_ColumnsManager.GetColumnByName(l_sortColumnNode.Value);
                    if ((col != null) && col.IsVisible
                        && (string.Compare(SortColumn_Internal.First, l_sortColumnNode.Value, true, System.Globalization.CultureInfo.CurrentCulture) != 0)
                        && (string.Compare(SortColumn_Internal.Second, l_sortColumnNode.Value, true, System.Globalization.CultureInfo.CurrentCulture) != 0))
                    {
                        SortColumn_Internal.Third = l_sortColumnNode.Value;
                    }
                    else
                    {
                        // column is not visible, so skip
                        MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ColumnDetails_SortColumns", sortNode.Name));
                    }
                }
                l_sortColumnNode = sortNode.Attributes.GetNamedItem(XMLAttributeSort);
                if (l_sortColumnNode != null)
                {
                    // The direction only switches to descending here. These loaders never set it
                    // back to false, so an ascending value leaves the earlier flag as it was.
                    if (string.Compare(l_sortColumnNode.Value, SortOrderDescending, true, System.Globalization.CultureInfo.CurrentCulture) == 0)
                    {
                        SortOrder.Third = true;
                    }
                }
            }
        }
        /// <summary>
        /// Retrieves Second Sort Column
        /// </summary>
        private bool LoadSecondSortColumn(XmlNode sortNode)
        {
            if (sortNode != null)
            {
                // The second column must exist, be visible and differ from First. A rejected value
                // returns false, and then the third level is not loaded.
                XmlNode l_sortColumnNode = sortNode.Attributes.GetNamedItem(XMLColumn);
                if (l_sortColumnNode != null)
                {
                    Column col = m_ColumnsManager.GetColumnByName(l_sortColumnNode.Value);
                    if ((col != null) && col.IsVisible
                        && (string.Compare(SortColumn_Internal.First, l_sortColumnNode.Value, true, System.Globalization.CultureInfo.CurrentCulture) != 0))
                    {
                        SortColumn_Internal.Second = l_sortColumnNode.Value;
                    }
                    else
                    {
                        // column is not visible, so skip
                        MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ColumnDetails_SortColumns", sortNode.Name));
                        return false;
                    }
                }
                // With no column attribute the method still reads the direction and returns true.
                l_sortColumnNode = sortNode.Attributes.GetNamedItem(XMLAttributeSort);
                if (l_sortColumnNode != null)
                {
                    if (string.Compare(l_sortColumnNode.Value, SortOrderDescending, true, System.Globalization.CultureInfo.CurrentCulture) == 0)
                    {
                        SortOrder.Second = true;
                    }
                }
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Retrieves First Sort Column
        /// </summary>
        private bool LoadFirstSortColumn(XmlNode sortNode)
        {
            if (sortNode != null)
            {
                // Unlike the lower levels, a missing or hidden first column is replaced by the
                // first visible column's OriginalDisplayName. It returns false only when no column
                // is visible. Example: if the saved column is hidden and column A is the first
                // visible one, First becomes A's original display name.
                XmlNode l_sortColumnNode = sortNode.Attributes.GetNamedItem(XMLColumn);
                if (l_sortColumnNode != null)
                {
                    Column col = m_ColumnsManager.GetColumnByName(l_sortColumnNode.Value);
                    if ((col != null) && col.IsVisible)
                    {
                        SortColumn_Internal.First = l_sortColumnNode.Value;
                    }
                    else
                    {
                        // column is not visible, so select the first visible column as sorted.
                        col = m_ColumnsManager.GetFirstVisibleColumn();
                        if (col != null)
                        {
                            SortColumn_Internal.First = col.OriginalDisplayName;
                        }
                        else
                        {
                            MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ColumnDetails_SortColumns", sortNode.Name));
                            return false;
                        }
                    }
                }
                l_sortColumnNode = sortNode.Attributes.GetNamedItem(XMLAttributeSort);
                if (l_sortColumnNode != null)
                {
                    if (string.Compare(l_sortColumnNode.Value, SortOrderDescending, true, System.Globalization.CultureInfo.CurrentCulture) == 0)
                    {
                        SortOrder.First = true;
                    }
                }
                return true;
            }
            else
                return false;

        }
        /// <summary>
        /// Load Xml Column Sort
        /// </summary>
        private void LoadXMLSortColumns(XmlNode node)
        {
            // Loads the levels in order, each only if the one before returned true. A null node
            // returns false, so a missing first or second element, or a rejected second column,
            // also drops the lower levels.
            if (node != null)
            {
                //Sort info
                XmlNode l_sortNode = node.SelectSingleNode(XMLElementSorting); ;
                if (l_sortNode != null)
                {
                    if (LoadFirstSortColumn(l_sortNode.SelectSingleNode(XMLElementFirstSort)))
                    {
                        if (LoadSecondSortColumn(l_sortNode.SelectSingleNode(XMLElementSecondSort)))
                        {
                            LoadThirdSortColumn(l_sortNode.SelectSingleNode(XMLElementThirdSort));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Save Data into pXML
        /// </summary>
        private void SaveXMLSortColumns(XmlDocument doc, XmlNode node)
        {
            // Always appends a sorting element, even when no sort column is set, and skips empty
            // levels. Each level written holds the column name and the descending or ascending
            // value that the loaders compare against. A third level written without a second is
            // not read back, because loading stops when the second element is absent.
            XmlNode l_Node = node.AppendChild(doc.CreateElement(XMLElementSorting));
            XmlNode l_childNode = null;
            XmlAttribute l_attr = null;

            if (!string.IsNullOrEmpty(SortColumn_Internal.First))
            {
                l_childNode = l_Node.AppendChild(doc.CreateElement(XMLElementFirstSort));
                l_attr = doc.CreateAttribute(XMLColumn);
                l_attr.Value = SortColumn_Internal.First;
                l_childNode.Attributes.SetNamedItem(l_attr);
                l_attr = doc.CreateAttribute(XMLAttributeSort);
                l_attr.Value = SortOrder.First ? SortOrderDescending : SortOrderAscending;
                l_childNode.Attributes.SetNamedItem(l_attr);
            }
            if (!string.IsNullOrEmpty(SortColumn_Internal.Second))
            {
                l_childNode = l_Node.AppendChild(doc.CreateElement(XMLElementSecondSort));
                l_attr = doc.CreateAttribute(XMLColumn);
                l_attr.Value = SortColumn_Internal.Second;
                l_childNode.Attributes.SetNamedItem(l_attr);
                l_attr = doc.CreateAttribute(XMLAttributeSort);
                l_attr.Value = SortOrder.Second ? SortOrderDescending : SortOrderAscending;
                l_childNode.Attributes.SetNamedItem(l_attr);
            }
            if (!string.IsNullOrEmpty(SortColumn_Internal.Third))
            {
                l_childNode = l_Node.AppendChild(doc.CreateElement(XMLElementThirdSort));
                l_attr = doc.CreateAttribute(XMLColumn);
                l_attr.Value = SortColumn_Internal.Third;
                l_childNode.Attributes.SetNamedItem(l_attr);
                l_attr = doc.CreateAttribute(XMLAttributeSort);
                l_attr.Value = SortOrder.Third ? SortOrderDescending : SortOrderAscending;
                l_childNode.Attributes.SetNamedItem(l_attr);
            }
        }
        #endregion
    }
}
