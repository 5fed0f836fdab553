/*
 * Edits the column set of an alarm grid through a list with a visibility checkbox, an editable
 * display name and width, a read-only original name and a hidden column key, alongside a preview
 * grid and a sort chooser. LoadData, Initialize, Clear and the Load event read the column list
 * from the grid control's column manager, bind it to the list, hand it to the sort chooser,
 * rebuild the preview and apply the sort to it. List edits, row moves and Reset rebuild the
 * preview, and a preview rebuild pushes the current list into the manager's context; dragging or
 * sorting preview columns flows back into the list and the sort chooser. The isLoading, isMoving,
 * isPreviewedGridIsChanged and isPreviewDataBinding flags stop these handlers from re-entering one
 * another. Commit writes the list and sort settings to the grid control, while Cancel restores the
 * snapshot taken when GridControl is first set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.ComponentModel;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.AlarmGrid.UI.Grid.Properties;
using ArchestrA.AlarmGrid.UI.UnredoEntity;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Common.Exception;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Log;
using ArchestrA.AlarmGrid.UI.CommonControl;
using SortColumn = ArchestrA.AlarmGrid.UI.Grid.Properties.SortColumn;

namespace ArchestrA.AlarmGrid.UI.PropertyControl
{
    internal partial class ColumnsDetailControl : UserControl, IBaseControl, Visualization.GraphicLibraryPublic.ICustomConfigurationControl
    {
        /// <summary>
        /// Cell indexes in dgColumns: the unbound checkbox column from the designer sits at 0, and
        /// the four DataTable columns bound by BindColumnsList follow at 1 to 4 in the order they
        /// are added to the table.
        /// </summary>
        private const int CHECKBOX_CELL_INDEX = 0;
        private const int DISPLAY_NAME_CELL_INDEX = 1;
        private const int WIDTH_CELL_INDEX = 2;
        private const int ORIGINAL_NAME_CELL_INDEX = 3;
        private const int COLUMN_NAME_CELL_INDEX = 4;
        /// <summary>
        /// Names of the DataTable columns built in BindColumnsList; COLUMN_ORIGINAL_NAME is also
        /// used directly as a cell key in GetColumnList.
        /// </summary>
        private const string COLUMN_DISPLAY_NAME = "DisplayName";
        private const string COLUMN_WIDTH = "Width";
        private const string COLUMN_ORIGINAL_NAME = "OriginalName";
        private const string COLUMN_NAME = "ColumnName";
        /// <summary>
        /// The preview sort and the sort chooser both hold at most three sort columns: First,
        /// Second and Third.
        /// </summary>
        private const int SORT_COLUMNS_COUNT = 3;

        /// <summary>
        /// Starts true so that change and validation events raised while the first binding runs are
        /// ignored; LoadData, MyHandler and Reset set it again for the span of their rebinds.
        /// </summary>
        private bool isLoading = true;
        /// <summary>
        /// True while ExchangeDataRow swaps cell values, so each per-cell CellValueChanged does not
        /// rebuild the preview; the move handlers rebuild once afterwards.
        /// </summary>
        private bool isMoving = false;
        /// <summary>
        /// True while a preview column drag is copied back into the list, so the resulting cell
        /// changes do not rebuild the preview that started them.
        /// </summary>
        private bool isPreviewedGridIsChanged = false;
        /// <summary>
        /// True while the preview is rebound or re-sorted in code, so AfterColPosChanged and
        /// AfterSortChange ignore changes they did not get from the user.
        /// </summary>
        private bool isPreviewDataBinding = false;
        /// <summary>
        /// Switched by mouse enter and leave handlers; when false, dgColumns_CellValidating skips
        /// its checks, so moving onto Reset or out of the control does not raise validation
        /// messages.
        /// </summary>
        private bool isNeedValidate = true;
        private AlarmClient m_gridControl = null;
        /// <summary>
        /// Makes the GridControl setter subscribe to PropertyChanged and take the Cancel snapshot
        /// only once, even if the property is assigned again.
        /// </summary>
        private bool eventHandlerSet = false;
        /// <summary>
        /// Result of the last Validate run, exposed through HasErrors.
        /// </summary>
        private bool m_haserror = false;

        #region Methods
        /// <summary>
        /// Builds the designer controls and subscribes to the sort chooser, so every sort change
        /// made there is reapplied to the preview grid.
        /// </summary>
        public ColumnsDetailControl()
        {
            InitializeComponent();
            this.ctlSorting.DoSortChangedEvent += new SortingControl.DoSortChanged(ctlSorting_DoSortChangedEvent);
        }

        //event handler taking column updated from Meta.
        public void MyHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Runs when the grid control raises PropertyChanged: reconciles the current columns
            // with a fresh default list, then rebinds the list, sort chooser and preview the same
            // way LoadData does.
            isLoading = true;
            List<Column> existingList = this.GridControl.ColumnsManager.GetColumnList();
            // The sender is cast to AlarmClient, so this handler expects to be raised only by the
            // grid control it was attached to in the GridControl setter.
            List<Column> newColumnList = ((AlarmClient)sender).BuildDefaultColumnList();

            // Collects current columns whose name is not in the new default list; for example, if
            // the current list has A, B and C and the defaults are A, C and D, B is removed here
            // and D is appended by the next loop.
            List<Column> UnavailableColumnsList = existingList.FindAll(myColumn =>
                              {
                                  if (!IsColumnExists(newColumnList, myColumn.ColumnName))
                                      return true;
                                  else return false;
                              });
            foreach (Column myColumn in UnavailableColumnsList)
            {
                if (!existingList.Contains(myColumn))
                {
                    myColumn.Order = 0;
                }
                existingList.Remove(myColumn);
            }
            // Appends default columns not yet present, after the existing ones, so kept columns
            // keep their current order.
            foreach (Column myColumn in newColumnList)
            {
                if (!IsColumnExists(existingList, myColumn.ColumnName))
                    existingList.Add(myColumn);
            }
            BindColumnsList(existingList);
            // The sort chooser gets clones of the columns without AlarmID, so AlarmID cannot be
            // chosen as a sort key.
            this.ctlSorting.ColumnList = RemoveColumns4His(existingList);
            // Clones are handed over so edits in the sort chooser do not change the grid control's
            // own sort settings until SaveData.
            this.ctlSorting.SortColumn = (SortColumn)this.GridControl.SortColumn_Internal.Clone();
            this.ctlSorting.SortOrder = (Grid.Properties.SortOrder)this.GridControl.SortOrder.Clone();
            BindPreviewColumns();
            ctlSorting_DoSortChangedEvent();
            isLoading = false;
             }
        /// <summary>
        /// Exact, case-sensitive match on ColumnName; the lookups in GetColumnType and
        /// GetPreviewColumns compare case-insensitively instead.
        /// </summary>
        private bool IsColumnExists(List<Column> columnList, string columnName)
        {
            foreach (Column column in columnList)
            {
                if (column.ColumnName == columnName) return true;
            }
            return false;
        }
        /// <summary>
        /// Rebuilds the preview band's sort from the sort chooser: empty slots are skipped, and
        /// each non-empty slot is added in order with its ascending flag.
        /// </summary>
        public void ctlSorting_DoSortChangedEvent()
        {
            try
            {
                // Set first so grdPreview_AfterSortChange ignores the sort changes this method
                // makes and does not write them back into the sort chooser.
                isPreviewDataBinding = true;
                // Clearing first means a slot emptied in the sort chooser also drops its sort in
                // the preview.
                this.grdPreview.DisplayLayout.Bands[0].SortedColumns.Clear();
                if (!String.IsNullOrEmpty(this.ctlSorting.SortColumn.First))
                {
                    this.grdPreview.DisplayLayout.Bands[0].SortedColumns.Add(this.ctlSorting.SortColumn.First, this.ctlSorting.SortOrder.First);
                }
                if (!String.IsNullOrEmpty(this.ctlSorting.SortColumn.Second))
                {
                    this.grdPreview.DisplayLayout.Bands[0].SortedColumns.Add(this.ctlSorting.SortColumn.Second, this.ctlSorting.SortOrder.Second);
                }
                if (!String.IsNullOrEmpty(this.ctlSorting.SortColumn.Third))
                {
                    this.grdPreview.DisplayLayout.Bands[0].SortedColumns.Add(this.ctlSorting.SortColumn.Third, this.ctlSorting.SortOrder.Third);
                }
                // Any exception from adding sort columns is swallowed, for example a key not
                // present in the preview band.
                isPreviewDataBinding = false;
            }
            catch { }
        }

        /// <summary>
        /// Resets columns to defaults.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event args.</param>
        private void btnReset_Click(object sender, EventArgs e)
        {
            // Suppresses preview rebuilds and cell validation from the cell changes made while the
            // defaults are rebound.
            isLoading = true;

            // Starts from the default columns and then matches the REST columns to the current
            // RetrieveUsingREST setting; the presence test uses the first REST column only, so
            // RESTColumns must not be empty.
            List<Column> columnList = GridControl.BuildDefaultColumnList();

            // Check if REST type columns should be part of this list
            if(GridControl.RetrieveUsingREST && !IsColumnExists(columnList, GridControl.RESTColumns[0].ColumnName))
            {
                foreach(Column column in GridControl.RESTColumns)
                {
                    columnList.Add(column as Column);
                }
            }
            else if(!GridControl.RetrieveUsingREST && IsColumnExists(columnList, GridControl.RESTColumns[0].ColumnName))
            {
                foreach (Column column in GridControl.RESTColumns)
                {
                    columnList.Remove(column as Column);
                }
            }

            BindColumnsList(columnList);
            // Unlike LoadData, Reset leaves the sort columns and order in the sort chooser as they
            // are and only replaces the list of columns it offers.
            this.ctlSorting.ColumnList = RemoveColumns4His(columnList);
            BindPreviewColumns();
            ctlSorting_DoSortChangedEvent();
            isLoading = false;
        }

        /// <summary>
        /// Removes columns corresponding to history events.
        /// </summary>
        /// <param name="columnList">Columns.</param>
        /// <returns>Updated columns.</returns>
        private List<Column> RemoveColumns4His(List<Column> columnList)
        {
            List<Column> newcolumnList = new List<Column>();
            Column newCol;
            if (!GridControl.IsDistributeAlarm())
            {
                foreach (Column column in columnList)
                {
                    newCol = column;
                    if (!newCol.ColumnName.Equals("AlarmID"))
                    {
                        newcolumnList.Add(newCol.Clone() as Column);
                    }
                }
            }
            else
            {
                foreach (Column column in columnList)
                {
                    newCol = column;
                    if (!newCol.ColumnName.Equals("AlarmID"))
                    {
                        newcolumnList.Add(newCol.Clone() as Column);
                    }
                }
            }
            return newcolumnList;
        }

        /// <summary>
        /// Swaps the current row with the one above it, rebuilds the preview, and moves focus and
        /// selection with the row; row 0 cannot move up.
        /// </summary>
        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            // CurrentRow must not be null here, since its Index is read without a check.
            int foucsRowIndex = dgColumns.CurrentRow.Index;

            if (foucsRowIndex <= 0)
            {
                return;
            }

            //Exchange data rows in the dataSource
            ExchangeDataRow(foucsRowIndex, foucsRowIndex - 1);

            //sync the dgcolumns data to preview grid
            this.BindPreviewColumns();

            //show focus rectangle
            this.dgColumns.CurrentCell = this.dgColumns[0, foucsRowIndex - 1];

            //change the selected rows
            this.dgColumns.Rows[foucsRowIndex].Selected = false;
            this.dgColumns.Rows[foucsRowIndex - 1].Selected = true;
        }

        /// <summary>
        /// Swaps the current row with the one below, unless it is the last visible row; the hidden
        /// AlarmID row that BindColumnsList puts at the end therefore never changes position.
        /// </summary>
        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            int foucsRowIndex = this.dgColumns.CurrentRow.Index;
            if (foucsRowIndex < 0)
            {
                return;
            }
            // Example: with six rows where the sixth is the hidden AlarmID row, the visible count
            // is 5, so the row at index 4 cannot move down.
            if (foucsRowIndex == GetVisibleRowCount() - 1)
            {
                //the last line is Alarmid row, can't exchange Alarmid row with other rows
                return;
            }

            //Exchange data rows in the dataSource
            ExchangeDataRow(foucsRowIndex, foucsRowIndex + 1);

            //sync the dgcolumns data to preview grid
            this.BindPreviewColumns();

            //show focus rectangle
            this.dgColumns.CurrentCell = this.dgColumns[0, foucsRowIndex + 1];

            //change the selected rows
            this.dgColumns.Rows[foucsRowIndex].Selected = false;
            this.dgColumns.Rows[foucsRowIndex + 1].Selected = true;
        }

        /// <summary>
        /// Counts only visible rows, which leaves out the hidden AlarmID row.
        /// </summary>
        private int GetVisibleRowCount()
        {
            int rowCount = 0;
            foreach (DataGridViewRow dataRow in dgColumns.Rows)
            {
                if (dataRow.Visible)
                {
                    rowCount++;
                }
            }
            return rowCount;
        }

        /// <summary>
        /// Loads and binds data.
        /// </summary>
        public void LoadData()
        {
            isLoading = true;

            List<Column> columnList = GridControl.ColumnsManager.GetColumnList();
            // Check if REST type columns should be part of this list
            if (GridControl.RetrieveUsingREST && !IsColumnExists(columnList, GridControl.RESTColumns[0].ColumnName))
            {
                foreach (Column column in GridControl.RESTColumns)
                {
                    columnList.Add(column);
                }
            }
            else
            {
                // Unlike MyHandler, default columns missing from the current list are not added
                // here.
                List<Column> newColumnList = GridControl.BuildDefaultColumnList();
                List<Column> UnavailableColumnsList = columnList.FindAll(myColumn =>
                {
                    if (!IsColumnExists(newColumnList, myColumn.ColumnName))
                        return true;
                    else return false;
                });
                foreach (Column myColumn in UnavailableColumnsList)
                {
                    if (!columnList.Contains(myColumn))
                    {
                        myColumn.Order = 0;
                    }
                    columnList.Remove(myColumn);
                }
            }
            BindColumnsList(columnList);
            // The sort chooser gets the column list without AlarmID and then clones of the grid's
            // saved sort columns and order.
            this.ctlSorting.ColumnList = RemoveColumns4His(columnList);
            this.ctlSorting.SortColumn = (SortColumn)this.GridControl.SortColumn_Internal.Clone();
            this.ctlSorting.SortOrder = (Grid.Properties.SortOrder)this.GridControl.SortOrder.Clone();
            BindPreviewColumns();
            // Applies the sort just loaded into the chooser to the freshly bound preview.
            ctlSorting_DoSortChangedEvent();

            isLoading = false;
        }

        /// <summary>
        /// Builds a DataTable with display name, width, original name and column key for each
        /// column, binds it, sets the column layout, and then fills the unbound checkbox cells from
        /// each column's IsVisible.
        /// </summary>
        private void BindColumnsList(List<Column> columnList)
        {
            DataTable dt = new DataTable("tab");

            DataColumn column1 = new DataColumn(COLUMN_DISPLAY_NAME);
            DataColumn column2 = new DataColumn(COLUMN_WIDTH);
            DataColumn column3 = new DataColumn(COLUMN_ORIGINAL_NAME);
            DataColumn column4 = new DataColumn(COLUMN_NAME);

            dt.Columns.Add(column1);
            dt.Columns.Add(column2);
            dt.Columns.Add(column3);
            dt.Columns.Add(column4);
            // The AlarmID column, if present, is held back and added after all the others, so it
            // is always the last row.
            DataRow alarmIDRow = null;

            foreach (Column column in columnList)
            {
                if (column.ColumnName.Equals("AlarmID"))
                {
                    alarmIDRow = dt.NewRow();
                    alarmIDRow[COLUMN_DISPLAY_NAME] = column.DisplayName;
                    alarmIDRow[COLUMN_WIDTH] = column.Width;
                    alarmIDRow[COLUMN_ORIGINAL_NAME] = column.OriginalDisplayName;
                    alarmIDRow[COLUMN_NAME] = column.ColumnName;
                }
                else
                {
                    DataRow row = dt.NewRow();
                    row[COLUMN_DISPLAY_NAME] = column.DisplayName;
                    row[COLUMN_WIDTH] = column.Width;
                    row[COLUMN_ORIGINAL_NAME] = column.OriginalDisplayName;
                    row[COLUMN_NAME] = column.ColumnName;
                    dt.Rows.Add(row);
                }
            }
            //Add AlarmID Column to the end of the DataTable.
            if (alarmIDRow != null)
            {
                // DataRowCollection.InsertAt adds the row at the end when the position is greater
                // than the row count, as Count + 1 always is.
                dt.Rows.InsertAt(alarmIDRow, dt.Rows.Count + 1);
            }
            
            // Rebinding replaces all rows, so the values in the unbound checkbox column are set
            // again in the loop below.
            this.dgColumns.DataSource = dt;
            this.dgColumns.Columns[CHECKBOX_CELL_INDEX].Width = 30;
            this.dgColumns.Columns[CHECKBOX_CELL_INDEX].SortMode = DataGridViewColumnSortMode.NotSortable;

            this.dgColumns.Columns[DISPLAY_NAME_CELL_INDEX].Width = 100;
            this.dgColumns.Columns[DISPLAY_NAME_CELL_INDEX].HeaderText = DisplayName.Text;
            this.dgColumns.Columns[DISPLAY_NAME_CELL_INDEX].SortMode = DataGridViewColumnSortMode.NotSortable;
            (this.dgColumns.Columns[DISPLAY_NAME_CELL_INDEX] as DataGridViewTextBoxColumn).MaxInputLength = 32;

            this.dgColumns.Columns[WIDTH_CELL_INDEX].Width = 40;
            this.dgColumns.Columns[WIDTH_CELL_INDEX].HeaderText = WidthName.Text;
            // Width cells hold integers and take at most three digits when typed, which together
            // with WidthColumn_KeyPress keeps typed widths between 0 and 999.
            this.dgColumns.Columns[WIDTH_CELL_INDEX].ValueType = typeof(int);
            this.dgColumns.Columns[WIDTH_CELL_INDEX].SortMode = DataGridViewColumnSortMode.NotSortable;
            (this.dgColumns.Columns[WIDTH_CELL_INDEX] as DataGridViewTextBoxColumn).MaxInputLength = 3;

            this.dgColumns.Columns[ORIGINAL_NAME_CELL_INDEX].Width = 100;
            this.dgColumns.Columns[ORIGINAL_NAME_CELL_INDEX].HeaderText = OriginalDisplayName.Text;
            this.dgColumns.Columns[ORIGINAL_NAME_CELL_INDEX].ReadOnly = true;
            this.dgColumns.Columns[ORIGINAL_NAME_CELL_INDEX].SortMode = DataGridViewColumnSortMode.NotSortable;;

            // The checkbox column is added only if the designer has not already added it, so it
            // appears once.
            if (!this.dgColumns.Columns.Contains(this.ColumnName))
            {
                this.dgColumns.Columns.AddRange(new DataGridViewColumn[] { this.ColumnName });
            }
            // The column key is kept only for lookups and is not shown.
            this.dgColumns.Columns[COLUMN_NAME_CELL_INDEX].Visible = false;

            // Empty string value for checkBox which is Null value will cause the default value getting cleard even though
            // the checkbox value will be false here.This issue will introduce unwanted PropertyChanged
            //need to set Null value explicitly.
            int rowCount = this.dgColumns.Rows.Count;
            for (int index = 0; index <= rowCount - 1; index++)
            {
                // Each row's checkbox is taken from the column whose name matches the row's key,
                // not from the list position, because AlarmID was moved to the end.
                if (index < columnList.Count)
                {
                    string rowColumnName = this.dgColumns.Rows[index].Cells[COLUMN_NAME_CELL_INDEX].Value.ToString();
                    // Find returns null when no column has the row's key; the rows come from
                    // columnList, so a match exists.
                    Column rowColumn = columnList.Find(c => c.ColumnName.Equals(rowColumnName));
                    WTSUtil.WriteLog(rowColumn.ColumnName + ":" + rowColumn.IsVisible.ToString());
                    if (rowColumn.IsVisible)
                    {
                        this.dgColumns.Rows[index].Cells[CHECKBOX_CELL_INDEX].Value = true;
                    }
                    else
                    {
                        this.dgColumns.Rows[index].Cells[CHECKBOX_CELL_INDEX].Value = false;
                    }

                    // The AlarmID row stays in the table but is hidden, so it is still read back
                    // by GetColumnList.
                    if (this.dgColumns.Rows[index].Cells[COLUMN_NAME_CELL_INDEX].Value.Equals("AlarmID"))
                    {
                        this.dgColumns.Rows[index].Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Saves the data to the grid control.
        /// </summary>
        public void SaveData()
        {
            try
            {
                this.ctlSorting.SaveSortOrder();
            }
            catch (UserException ex)
            {
                MessageUtil.DisplayErrorMessage(ex.Message);
                throw ex;
            }

            // The list is read from the rows in their shown order, hidden AlarmID row included.
            List<Column> columnList = GetColumnList();

            ColumnsDetailEntity columnsDetail = new ColumnsDetailEntity();
            columnsDetail.ColumnList = columnList;
            columnsDetail.SortColumn = this.ctlSorting.SortColumn;
            columnsDetail.SortOrder = this.ctlSorting.SortOrder;

            // The preview put the edited list in the context; the list the page started from goes
            // back first, so the setter records it as the state before the edit.
            this.GridControl.ColumnsManager.AddColumnListToContext(this.GridControl.LastSavedValues);
            this.GridControl.ColumnsDetailEntity = columnsDetail;

            // Reapplies the saved columns to the grid control.
            this.GridControl.ColumnsManager.BindColumns();
        }

        /// <summary>
        /// Reads every row of dgColumns back into new Column objects in row order; the width is
        /// copied only when it is a positive integer, otherwise the Column keeps its default width.
        /// </summary>
        private List<Column> GetColumnList()
        {
            List<Column> columnList = new List<Column>();
            Column column;

            foreach (DataGridViewRow dr in dgColumns.Rows)
            {
                column = new Column();

                if (dr.Cells[CHECKBOX_CELL_INDEX].Value != null)
                {
                    // The checkbox cells hold bools, which both .NET and Mono draw; a click stores a bool under
                    // Mono and the column's TrueValue or FalseValue string ("true", "false") under .NET.
                    column.IsVisible = Convert.ToBoolean(dr.Cells[CHECKBOX_CELL_INDEX].Value);
                }
                else
                {
                    // An empty checkbox cell counts as not visible.
                    column.IsVisible = false;
                }
                column.DisplayName = dr.Cells[DISPLAY_NAME_CELL_INDEX].Value.ToString();
                if (StringUtil.IsPositiveInteger(dr.Cells[WIDTH_CELL_INDEX].Value.ToString()))
                {
                    column.Width = Int32.Parse(dr.Cells[WIDTH_CELL_INDEX].Value.ToString());
                }
                column.ColumnName = dr.Cells[COLUMN_NAME_CELL_INDEX].Value.ToString();
                // The type is not stored in the list, so it is looked up by name in the grid
                // control's current columns.
                column.Type = GetColumnType(column.ColumnName);
                column.OriginalDisplayName = dr.Cells[COLUMN_ORIGINAL_NAME].Value.ToString();
                // AlarmID is always written back as not visible, whatever its checkbox holds.
                if (column.ColumnName.Equals("AlarmID"))
                {
                    column.IsVisible = false;
                }
                columnList.Add(column);
            }

            return columnList;
        }

        /// <summary>
        /// Recreates the preview grid with one string column per distinct column key, in list
        /// order, and copies visibility, width and caption onto those columns.
        /// </summary>
        private void BindPreviewColumns()
        {
            isPreviewDataBinding = true;

            List<Column> columnList = GetColumnList();
            
            // With no rows there is nothing to preview, and the preview and the context keep their
            // previous state.
            if (columnList.Count == 0)
            {
                return;
            }

            DataTable dt = new DataTable("Table");
            foreach (Column column in columnList)
            {
                if (!dt.Columns.Contains(column.ColumnName))
                {
                    DataColumn dtColumn = new DataColumn(column.ColumnName, typeof(string));
                    dt.Columns.Add(dtColumn);
                }
            }
            // The data source is set to null before the new table so the grid rebuilds its band
            // from the new columns.
            this.grdPreview.DisplayLayout.Bands[0].Columns.ClearUnbound();
            this.grdPreview.DataSource = null;
            this.grdPreview.DataSource = dt;

            int rowCount = this.grdPreview.DisplayLayout.Bands[0].Columns.Count;
            // Preview column i is matched to columnList[i]; this holds while column keys are
            // distinct, because duplicates add no table column and would shift the positions.
            for (int index = 0; index <= rowCount - 1; index++)
            {
                if (!columnList[index].IsVisible)
                {
                    this.grdPreview.DisplayLayout.Bands[0].Columns[index].Hidden = true;
                }
                this.grdPreview.DisplayLayout.Bands[0].Columns[index].Width = columnList[index].Width;
                this.grdPreview.DisplayLayout.Bands[0].Columns[index].Header.Caption = columnList[index].DisplayName;
            }
            // AlarmID is hidden in the preview whatever its visibility, matched case-insensitively
            // on the key.
            foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn aColumn in this.grdPreview.DisplayLayout.Bands[0].Columns)
            {
                if (aColumn.Key.ToLower().Equals("alarmid"))
                {
                    aColumn.Hidden = true;
                }
            }

            // The edited list is placed in the manager's context on every rebuild, which is why
            // SaveData and Cancel put a saved list back into it.
            GridControl.ColumnsManager.AddColumnListToContext(columnList);
            isPreviewDataBinding = false;
        }

        /// <summary>
        /// Swaps two rows cell by cell through their values, so bound and unbound cells, including
        /// the checkbox, move together.
        /// </summary>
        private void ExchangeDataRow(int fisrtRowIndex, int secondRowIndex)
        {
            isMoving = true;

            string[] tempString = new string[dgColumns.ColumnCount];
            for (int cellIndex = 0; cellIndex < dgColumns.ColumnCount; cellIndex++)
            {
                // The first row's values are kept as strings, so after a swap the second row's
                // cells hold text such as the width written as a string.
                tempString[cellIndex] = dgColumns[cellIndex, fisrtRowIndex].Value.ToString();
                dgColumns[cellIndex, fisrtRowIndex].Value = dgColumns[cellIndex, secondRowIndex].Value;
                dgColumns[cellIndex, secondRowIndex].Value = tempString[cellIndex];
            }

            isMoving = false;
        }

        /// <summary>
        /// A user edit in the list rebuilds the preview, refreshes the sort chooser's columns and
        /// revalidates; changes made while loading, while copying from the preview, or while
        /// swapping rows are skipped.
        /// </summary>
        private void dgColumns_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            //if cell is changed for the preview grid, it is no need to bind again.
            //it is no need to bind preview when Moving row as it will bind again after the move operation finished.
            if (!isLoading && !isPreviewedGridIsChanged && !isMoving)
            {
                BindPreviewColumns();
                ctlSorting.ColumnList = RemoveColumns4His(GetColumnList());
                Validate();
            }
        }

        /// <summary>
        /// Validates data according to following rules:
        /// 1, 0 < Width <= 1000
        /// 2, Display name must not be empty.
        /// 3, Display name must not be used by another column.
        /// Implements the cell validation event of the data grid.
        /// </summary>
        private void dgColumns_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (!isNeedValidate)
            {
                return;
            }

            if (isLoading)
            {
                return;
            }
            //Width must be a positive integer
            if (e.ColumnIndex == WIDTH_CELL_INDEX)
            {
                int width = 0;
                // Example: "0", "-5" and "abc" fail the first test, "1200" fails the second, and
                // "150" is accepted.
                if (!Int32.TryParse(e.FormattedValue.ToString(), out width) || (width <= 0))
                {
                    // Cancelling keeps the edit open in the cell until a valid value is entered.
                    e.Cancel = true;

                    MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_PositiveInteger", dgColumns.Columns[WIDTH_CELL_INDEX].HeaderText));
                }
                else if (Int32.Parse(e.FormattedValue.ToString()) > 1000)
                {
                    e.Cancel = true;

                    MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_Less", dgColumns.Columns[WIDTH_CELL_INDEX].HeaderText, 1000));
                }
                else
                {

                }
            }
            //Display Name must not be empty or already used.
            else if (e.ColumnIndex == DISPLAY_NAME_CELL_INDEX)
            {
                // The new text in FormattedValue is checked, so an all-space name is refused.
                if (e.FormattedValue.ToString().Trim().Length == 0)
                {
                    e.Cancel = true;

                    MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_EmptyString", dgColumns.Columns[DISPLAY_NAME_CELL_INDEX].HeaderText));
                }
                else if (IsDisplayNameExists(dgColumns.Rows[e.RowIndex].Cells[COLUMN_NAME_CELL_INDEX].Value.ToString(), e.FormattedValue.ToString()))
                {
                    e.Cancel = true;

                    MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_ColumnNameExists"));
                }
                else
                {

                }
            }
        }

        /// <summary>
        /// Check if the checkbox in data grid view is clicked.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        private void dgColumns_CellContentClick(Object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == CHECKBOX_CELL_INDEX)
            {
                this.grdPreview.Focus();
                this.dgColumns.Focus();
            }
        }

        /// <summary>
        /// Gets the column list according to the Preview Grid.
        /// </summary>
        /// <returns>Column List according to the Preview Grid.</returns>
        private List<Column> GetPreviewColumns()
        {
            List<Column> columns = GetColumnList();
            foreach (Column column in columns)
            {
                foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn uColumn in this.grdPreview.DisplayLayout.Bands[0].Columns)
                {
                    if (uColumn.Key.ToLower().Equals(column.ColumnName.ToLower()))
                    {
                        if (column.IsVisible)
                        {
                            // Hidden preview columns keep the width from the list, since their
                            // preview width is not seen by the user.
                            column.Width = uColumn.Width;
                        }
                        column.Order = uColumn.Header.VisiblePosition;
                        break;
                    }
                }
            }

            // The final order comes from Column's own default comparison.
            columns.Sort();
            return columns;
        }

        /// <summary>
        /// Copies a user's column drag or resize in the preview back into the list; cell changes
        /// from that rebind do not rebuild the preview, because isPreviewedGridIsChanged is set
        /// around it.
        /// </summary>
        private void grdPreview_AfterColPosChanged(object sender, Infragistics.Win.UltraWinGrid.AfterColPosChangedEventArgs e)
        {
            if (!isLoading && !isPreviewDataBinding)
            {
                isPreviewedGridIsChanged = true;
                List<Column> columns = GetPreviewColumns();
                BindColumnsList(columns);
                isPreviewedGridIsChanged = false;
            }
        }

        /// <summary>
        /// Gets the column type according the colum name from Column Category.
        /// </summary>
        /// <param name="columnName">The name of the column to get.</param>
        /// <returns>Column Type</returns>
        private ColumnType GetColumnType(string columnName)
        {
            List<Column> columnList = this.GridControl.ColumnsManager.GetColumnList();
            if (columnList == null)
            {
                return ColumnType.String;
            }
            foreach (Column column in columnList)
            {
                if (column.ColumnName.ToLower().Equals(columnName.ToLower()))
                {
                    return column.Type;
                }
            }
            return ColumnType.String;
        }

        /// <summary>
        /// Copies a sort made by clicking preview headers into the sort chooser; only the first
        /// three sorted columns are kept, in their sort order, with true for ascending.
        /// </summary>
        private void grdPreview_AfterSortChange(object sender, Infragistics.Win.UltraWinGrid.BandEventArgs e)
        {
            if (isLoading || isPreviewDataBinding)
            {
                return;
            }

            // Example: sorting by A descending then by B ascending gives First = A with false and
            // Second = B with true, leaving Third empty.
            int columnCount = e.Band.SortedColumns.Count;
            SortColumn sortColumn = new SortColumn(this.GridControl);
            Grid.Properties.SortOrder sortOrder = new Grid.Properties.SortOrder();

            for (int index = 0; index < columnCount; index++)
            {
                if (index >= SORT_COLUMNS_COUNT)
                {
                    //Max Sort Columns count is 3.
                    break;
                }

                Infragistics.Win.UltraWinGrid.UltraGridColumn column = e.Band.SortedColumns[index];
                if (column != null)
                {
                    switch (index)
                    {
                        case 0:
                            sortColumn.First = column.Key;
                            sortOrder.First = column.SortIndicator.Equals(Infragistics.Win.UltraWinGrid.SortIndicator.Ascending);
                            break;
                        case 1:
                            sortColumn.Second = column.Key;
                            sortOrder.Second = column.SortIndicator.Equals(Infragistics.Win.UltraWinGrid.SortIndicator.Ascending);
                            break;
                        case 2:
                            sortColumn.Third = column.Key;
                            sortOrder.Third = column.SortIndicator.Equals(Infragistics.Win.UltraWinGrid.SortIndicator.Ascending);
                            break;
                    }
                }
            }

            this.ctlSorting.SortColumn = sortColumn;
            this.ctlSorting.SortOrder = sortOrder;
        }

        /// <summary>
        /// Only visible rows count, so the hidden AlarmID row cannot satisfy the rule that one
        /// column must be shown.
        /// </summary>
        private bool IsAtLeastOneColumnChecked()
        {
            foreach (DataGridViewRow row in dgColumns.Rows)
            {
                if (row.Visible)
                {
                    if (Convert.ToBoolean(row.Cells[CHECKBOX_CELL_INDEX].Value))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compares display names without regard to case, skipping the column with the given key;
        /// the other names are read from the committed cell values.
        /// </summary>
        private bool IsDisplayNameExists(string currentColumnName, string displayName)
        {
            List<Column> columns = GetColumnList();

            foreach (Column column in columns)
            {
                if (!column.ColumnName.Equals(currentColumnName))
                {
                    if (column.DisplayName.ToLower().Equals(displayName.ToLower()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Attaches the digit filter to every editing control the list shows; the filter itself
        /// checks that the current cell is a width cell.
        /// </summary>
        private void dgColumns_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            Control control = e.Control as Control;
            control.KeyPress += new KeyPressEventHandler(WidthColumn_KeyPress);
        }

        private void WidthColumn_KeyPress(object sender, KeyPressEventArgs e)
        {
            if ((dgColumns.CurrentRow.Index >=0) && (dgColumns.CurrentCell.ColumnIndex == WIDTH_CELL_INDEX))
            {
                // Only digits and Backspace are let through in width cells; other keys are
                // swallowed.
                if (!char.IsNumber(e.KeyChar) && e.KeyChar != (char)8)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Gets and sets the alarm grid control being configured.
        /// </summary>
        public AlarmClient GridControl
        {
            get { return m_gridControl; }
            set
            {
                m_gridControl = value;
                if (!(value == null) && eventHandlerSet == false)
                {
                    m_gridControl.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(MyHandler);
                    eventHandlerSet = true;
                    GridControl.LastSavedRetrieveUsingREST = GridControl.RetrieveUsingREST;
                    GridControl.LastSavedValues = (List<Column>)GridControl.ColumnsManager.GetColumnList();
                }
            }
        }

        /// <summary>
        /// Cancels any changes being done in the UI.
        /// </summary>
        public void Cancel()
        {
            // Puts back the REST setting and the column list that were current when GridControl
            // was first set, undoing the preview's writes to the context.
            if (GridControl.LastSavedValues != null)
            {
                GridControl.RetrieveUsingREST = GridControl.LastSavedRetrieveUsingREST;
                GridControl.ColumnsManager.AddColumnListToContext(GridControl.LastSavedValues);
            }
        }

        /// <summary>
        /// Reset
        /// </summary>
        public void Clear()
        {
            LoadData();
        }

        ///<summary>
        ///Commits the changes the user has made.
        ///</summary>
        public void Commit()
        {
            SaveData();
        }

        ///<summary>
        ///Returns true if any of the editors have any validation errors.
        ///</summary>
        public bool HasErrors
        {
            get { return m_haserror; }
        }

        ///<summary>
        ///Initializes this editor with the data it has to edit.
        ///</summary>
        ///<param name="editorSite">The site that hosts this editor, so that we can perform resizing, or get other contextual information.</param>
        public void Initialize(Visualization.GraphicLibraryPublic.ICustomConfigurationSite editorSite)
        {
            LoadData();
        }

        /// <summary>
        /// UpdateThemeColors
        /// </summary>
        public void UpdateThemeColors()
        {  
        }

        /// <summary>
        /// Resets the highlight colours, then checks in turn that a visible column is checked, that
        /// the sort chooser reports no problem, and that each row has a name and width; each check
        /// runs only when the previous ones passed.
        /// </summary>
        public void Validate()
        {
            this.ctlSorting.InitControlColor();
            foreach (DataGridViewRow row in dgColumns.Rows)
            {
                row.Cells[DISPLAY_NAME_CELL_INDEX].Style.SelectionBackColor = Color.Blue;
                row.Cells[DISPLAY_NAME_CELL_INDEX].Style.BackColor = Color.White;
                row.Cells[WIDTH_CELL_INDEX].Style.SelectionBackColor = Color.Blue;
                row.Cells[WIDTH_CELL_INDEX].Style.BackColor = Color.White;
            }

            m_haserror = !IsAtLeastOneColumnChecked();
            if (m_haserror)
            {
                // A red grid line marks the list when no visible column is checked.
                dgColumns.GridColor = Color.Red;
            }
            else
            {
                dgColumns.GridColor = Color.FromArgb(192, 192, 192);
            }

            if (!m_haserror)
            {
                // The sort chooser returns an empty string when its settings are valid.
                string sortOrder = this.ctlSorting.ValidateSortOrder();
                if (String.IsNullOrEmpty(sortOrder))
                {
                    m_haserror = false;
                }
                else
                {
                    m_haserror = true;
                }
            }
            if (!m_haserror)
            {
                m_haserror = !ValidateColumnDetails();
            }
        }

        /// <summary>
        /// Loading the data before the resize handler matters, since the resize handler only
        /// adjusts column widths once the list has its columns.
        /// </summary>
        private void ColumnsDetailControl_Load(object sender, EventArgs e)
        {
            LoadData();
            ColumnsDetailControl_Resize(sender, e);
        }

        private void btnReset_MouseEnter(object sender, EventArgs e)
        {
            isNeedValidate = false;
        }

        private void ColumnsDetailControl_MouseLeave(object sender, EventArgs e)
        {
            isNeedValidate = false;
        }

        private void dgColumns_MouseEnter(object sender, EventArgs e)
        {
            isNeedValidate = true;
        }

        /// <summary>
        /// Checks rows in order and stops at the first problem, marking it red: an empty display
        /// name, a display name used by another column (whose first clashing row is also marked),
        /// or a width that is not a positive integer.
        /// </summary>
        private bool ValidateColumnDetails()
        {
            string displayName = "";
            foreach (DataGridViewRow row in dgColumns.Rows)
            {
                displayName = row.Cells[DISPLAY_NAME_CELL_INDEX].Value.ToString();
                if (displayName.Trim().Length == 0)
                {
                    row.Cells[DISPLAY_NAME_CELL_INDEX].Style.SelectionBackColor = Color.Red;
                    row.Cells[DISPLAY_NAME_CELL_INDEX].Style.BackColor = Color.Red;
                    return false;
                }
                if (this.IsDisplayNameExists(row.Cells[COLUMN_NAME_CELL_INDEX].Value.ToString(), displayName))
                {
                    row.Cells[DISPLAY_NAME_CELL_INDEX].Style.SelectionBackColor = Color.Red;
                    row.Cells[DISPLAY_NAME_CELL_INDEX].Style.BackColor = Color.Red;
                    foreach (DataGridViewRow compareRow in dgColumns.Rows)
                    {
                        if(compareRow.Cells[COLUMN_NAME_CELL_INDEX].Value.ToString().ToLower() != row.Cells[COLUMN_NAME_CELL_INDEX].Value.ToString().ToLower() && 
                            compareRow.Cells[DISPLAY_NAME_CELL_INDEX].Value.ToString().ToLower() == displayName.ToLower())
                        {
                            compareRow.Cells[DISPLAY_NAME_CELL_INDEX].Style.SelectionBackColor = Color.Red;
                            compareRow.Cells[DISPLAY_NAME_CELL_INDEX].Style.BackColor = Color.Red;
                            break;
                        }
                    }
                    return false;
                }
                string width = row.Cells[WIDTH_CELL_INDEX].Value.ToString();
                if ((width.Trim().Length == 0) || (!StringUtil.IsPositiveInteger(width)))
                {
                    row.Cells[WIDTH_CELL_INDEX].Style.SelectionBackColor = Color.Red;
                    row.Cells[WIDTH_CELL_INDEX].Style.BackColor = Color.Red;
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// The list gets the width left of the buttons, and the height above the sort chooser, which
        /// sits over the preview at the bottom. Any width beyond 238 is shared among the
        /// four columns by tenths: 1, 3, 2 and 4. Example: a list 338 wide has 100 extra, giving
        /// 40, 130, 60 and 140.
        /// </summary>
        private void ColumnsDetailControl_Resize(object sender, EventArgs e)
        {
            // Runs only once the list has been bound, since the layout below sets widths on column
            // indexes up to ORIGINAL_NAME_CELL_INDEX.
            if (dgColumns.Columns.Count > ORIGINAL_NAME_CELL_INDEX)
            {
                int iColumnWidthMin = 238;
                int iWidth0 = 30;
                int iWidth1 = 100;
                int iWidth2 = 40;
                int iWidth3 = 100;

                // The preview spans the control; the buttons line up on its right edge, the list
                // fills the width left of them, and the sort chooser and list stack upward from
                // the preview with 4-pixel gaps.
                grdPreview.Width = this.Width - 6;
                btnReset.Left = grdPreview.Width - btnReset.Width;
                btnMoveDown.Left = btnReset.Left;
                btnMoveUp.Left = btnMoveDown.Left;
                dgColumns.Width = btnReset.Left - 6;
                grdPreview.Top = this.Height - grdPreview.Height - 4;
                ctlSorting.Top = grdPreview.Top - ctlSorting.Height - 4;
                dgColumns.Height = ctlSorting.Top - dgColumns.Top - 4;

                if (dgColumns.Width > iColumnWidthMin)
                {
                    // Integer division truncates each share: for a list 243 wide the extra 5 gives
                    // 0, 1, 1 and 2, so widths of 30, 101, 41 and 102.
                    dgColumns.Columns[CHECKBOX_CELL_INDEX].Width = iWidth0 + (dgColumns.Width - iColumnWidthMin) / 10;
                    dgColumns.Columns[DISPLAY_NAME_CELL_INDEX].Width = iWidth1 + (dgColumns.Width - iColumnWidthMin) * 3 / 10;
                    dgColumns.Columns[WIDTH_CELL_INDEX].Width = iWidth2 + (dgColumns.Width - iColumnWidthMin) * 2 / 10;
                    dgColumns.Columns[ORIGINAL_NAME_CELL_INDEX].Width = iWidth3 + (dgColumns.Width - iColumnWidthMin) * 4 / 10;
                }
            }
        }
        #endregion
    }
}
