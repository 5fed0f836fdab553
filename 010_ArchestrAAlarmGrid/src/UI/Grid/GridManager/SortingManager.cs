/*
 * Applies up to three sort slots (GridControl.SortColumn_Internal First/Second/Third, each paired
 * with a SortOrder flag) to band 0 of the grid from GetGridFENTEVEX. It also renders the same
 * slots as comma-separated sort expression strings. Each grid-sorting method first clears the
 * band's SortedColumns, so a call replaces the current sort rather than adding to it. SortColumns
 * and SortColumns(int) raise GridControl.isBinding while they work and lower it again in finally.
 * The single-column methods leave that flag alone.
 */
using System;
using System.Linq;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.AlarmGrid.Common.Util;

namespace ArchestrA.AlarmGrid.UI.Grid.GridManager
{
    /// <summary>
    /// Keeps no sort state of its own. Everything it reads or changes lives on the AlarmClient
    /// given to the constructor and kept in GridControl.
    /// </summary>
    public class SortingManager : BaseManager
    {
        /// <summary>
        /// Resource key passed, together with the unknown column name, to
        /// StringUtil.GetErrorMessage.
        /// </summary>
        private const string ERROR_SORT_COLUMN_COLUMN_NOT_FOUND = "Error_SortColumn_ColumnNotFound";

        /// <summary>
        /// Blocks construction from outside without an AlarmClient; every method dereferences
        /// GridControl, which only the public constructor sets.
        /// </summary>
        private SortingManager()
        { }

        /// <summary>
        /// Sort columns given the information already stored
        /// in the member variables
        /// </summary>
        public void SortColumnsInScript()
        {
            // Does nothing at design time or when GridControl is null. Sorting also waits until
            // the alarm status manager reports the grid is not frozen, so a frozen view is not
            // re-sorted by this call.
            if (GridControl != null && !GridControl.DesignTimeMode)
            {
                if (!GridControl.AlarmStatusManager.IsFrozen())
                {
                    SortColumns();
                }
            }
        }

        /// <summary>
        /// An unknown column name is reported and false is returned. For a known name, it is
        /// compared, ignoring case, against the other two slots, and the "cannot equal" message is
        /// shown on a match.
        /// </summary>
        public bool IsValidSortColumn(SortColumnIndex sortColumnIndex, string columnName)
        {
            string errorMessage = "";
            if (!GridControl.ColumnsManager.HasColumn(columnName))
            {
                errorMessage = StringUtil.GetErrorMessage(ERROR_SORT_COLUMN_COLUMN_NOT_FOUND, columnName);
                // Which error display is used depends only on DesignTimeMode: the runtime behavior
                // manager at run time, MessageUtil otherwise.
                if (!GridControl.DesignTimeMode)
                {
                    GridControl.RuntimeBehaviorManager.DisplayErrorMessage(errorMessage);
                }
                else
                {
                    MessageUtil.DisplayErrorMessage(errorMessage);
                }
                return false;
            }
            else
            {
                // Sort column added and present in the column collection
                bool isValid = true;
                errorMessage = StringUtil.GetErrorMessage("Error_SortColumnCannotEqual");
                // The First slot has no empty-name shortcut. Second and Third return true at once
                // for an empty name, which matches SortColumns skipping empty slots.
                if (sortColumnIndex == SortColumnIndex.First)
                {
                    // ToLower is called on the other slots, so Second and Third must be non-null
                    // here. Lowercasing makes "Priority" and "priority" count as the same column.
                    if (columnName.ToLower() == GridControl.SortColumn_Internal.Second.ToLower() ||
                        columnName.ToLower() == GridControl.SortColumn_Internal.Third.ToLower())
                    {
                        DisplayErrorMessage(errorMessage);
                    }
                }
                else if (sortColumnIndex == SortColumnIndex.Second)
                {
                    if (string.IsNullOrEmpty(columnName))
                    {
                        return true;
                    }
                    if (columnName.ToLower() == GridControl.SortColumn_Internal.First.ToLower() ||
                        columnName.ToLower() == GridControl.SortColumn_Internal.Third.ToLower())
                    {
                        DisplayErrorMessage(errorMessage);
                    }
                }
                else if (sortColumnIndex == SortColumnIndex.Third)
                {
                    if (string.IsNullOrEmpty(columnName))
                    {
                        return true;
                    }
                    if (columnName.ToLower() == GridControl.SortColumn_Internal.First.ToLower() ||
                        columnName.ToLower() == GridControl.SortColumn_Internal.Second.ToLower())
                    {
                        DisplayErrorMessage(errorMessage);
                    }
                }
                return isValid;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SortingManager"/> class.
        /// </summary>
        /// <param name="controlGrid">The control grid.</param>
        public SortingManager(AlarmClient controlGrid)
        {
            this.GridControl = controlGrid;
        }

        /// <summary>
        /// Sorts the columns.
        /// </summary>
        public void SortColumns()
        {
            try
            {
                //stop binding when sortting columns
                this.GridControl.isBinding = true;

                // After clearing, the band holds exactly the non-empty slots in First, Second,
                // Third order. For example, First="Time", Second="", Third="Priority" gives two
                // sort keys, Time then Priority, each with its own SortOrder flag passed as-is.
                this.GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].SortedColumns.Clear();
                if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.First))
                {
                    // Validation already done during setting the property for each data

                    this.GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].SortedColumns.Add(
                        GridControl.SortColumn_Internal.First, this.GridControl.SortOrder.First);
                }
                if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.Second))
                {
                    // Validation already done during setting the property for each data

                    this.GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].SortedColumns.Add(
                        GridControl.SortColumn_Internal.Second, this.GridControl.SortOrder.Second);
                }
                if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.Third))
                {
                    // Validation already done during setting the property for each data

                    this.GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].SortedColumns.Add(
                        GridControl.SortColumn_Internal.Third, this.GridControl.SortOrder.Third);
                }
            }
            catch (Exception exc)
            {
                // Any exception from the grid is only traced. Slots added before the failure stay
                // on the band, and the finally block still resets isBinding.
                MessageUtil.LogTraceMessage("Sort Columns Error, the reason is:" + exc.Message);
            }
            finally
            {
                this.GridControl.isBinding = false;
            }
        }

        /// <summary>
        /// Applies only the first columnIndex slots: 1 uses First, 2 uses First and Second, and 3
        /// uses all three, giving the same result as SortColumns(). Empty slots inside that range
        /// are skipped, so index 2 with Second empty sorts by First alone.
        /// </summary>
        public void SortColumns(int columnIndex)
        {
            // Values outside 1..3, such as 0 or 4, return before the grid or isBinding is touched,
            // so the existing sort stays in place.
            if (columnIndex > 3 || columnIndex <= 0)
            {
                return;
            }
            try
            {
                //stop binding when sortting columns
                this.GridControl.isBinding = true;

                this.GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].SortedColumns.Clear();
                if (columnIndex == 1)
                {
                    if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.First))
                    {
                        // Validation already done during setting the property for each data
                        this.GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].SortedColumns.Add(
                            GridControl.SortColumn_Internal.First, this.GridControl.SortOrder.First);
                    }
                }
                else if (columnIndex == 2)
                {
                    if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.First))
                    {
                        // Validation already done during setting the property for each data

                        this.GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].SortedColumns.Add(
                            GridControl.SortColumn_Internal.First, this.GridControl.SortOrder.First);
                    }
                    if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.Second))
                    {
                        // Validation already done during setting the property for each data

                        this.GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].SortedColumns.Add(
                            GridControl.SortColumn_Internal.Second, this.GridControl.SortOrder.Second);
                    }
                }
                else if (columnIndex == 3)
                {
                    if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.First))
                    {
                        // Validation already done during setting the property for each data

                        this.GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].SortedColumns.Add(
                            GridControl.SortColumn_Internal.First, this.GridControl.SortOrder.First);
                    }
                    if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.Second))
                    {
                        // Validation already done during setting the property for each data

                        this.GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].SortedColumns.Add(
                            GridControl.SortColumn_Internal.Second, this.GridControl.SortOrder.Second);
                    }
                    if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.Third))
                    {
                        // Validation already done during setting the property for each data

                        this.GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].SortedColumns.Add(
                            GridControl.SortColumn_Internal.Third, this.GridControl.SortOrder.Third);
                    }
                }
            }
            catch (Exception exc)
            {
                // Same handling as the parameterless overload: the failure is traced, and keys
                // added before it remain.
                MessageUtil.LogTraceMessage("Sort Columns Error, the reason is:" + exc.Message);
            }
            finally
            {
                this.GridControl.isBinding = false;
            }
        }

        /// <summary>
        /// Sorts the specified column.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="asc">if set to <c>true</c> [asc].</param>
        public void SortOnCol(string columnName, bool asc)
        {
            try
            {
                // Replaces all sort keys with the one given column. An empty name leaves band 0
                // with no sort at all. The slot settings on GridControl are not changed, so a
                // later SortColumns call restores the configured sort.
                this.GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].SortedColumns.Clear();
                if (!string.IsNullOrEmpty(columnName))
                {
                    this.GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].SortedColumns.Add(
                        columnName, asc);
                }
            }
            catch (Exception exc)
            {
                MessageUtil.LogTraceMessage("Sort Columns Error, the reason is:" + exc.Message);
            }
        }

        /// <summary>
        /// Works like SortOnCol, but the caller passes a display name, which is mapped to the
        /// column name through ColumnsManager.GetColumnByDisplay.
        /// </summary>
        public void SortOnColDisplayName(string displayName, bool asc)
        {
            try
            {
                this.GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].SortedColumns.Clear();
                if (!string.IsNullOrEmpty(displayName))
                {
                    Column col = GridControl.ColumnsManager.GetColumnByDisplay(displayName);
                    // When no column matches the display name, the band has already been cleared
                    // and ends up unsorted.
                    if (col != null)
                    {
                        this.GridControl.GetGridFENTEVEX().DisplayLayout.Bands[0].SortedColumns.Add(
                        col.ColumnName, asc);
                    }
                }
            }
            catch (Exception exc)
            {
                MessageUtil.LogTraceMessage("Sort Columns Error, the reason is:" + exc.Message);
            }
        }

        /// <summary>
        /// Builds "name Dir" terms joined by commas, using "Desc" when a slot's SortOrder flag is
        /// true and "Asc" otherwise. Example: First="Group" (true), Second="", Third="Priority"
        /// (false) gives "[Group] Desc" then ",Priority Asc", returning "[Group] Desc,Priority
        /// Asc". With all slots empty the result is an empty string.
        /// </summary>
        public string GetSortScript()
        {
            string sortscript = "";
            if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.First))
            {
                sortscript += GetScriptName(GridControl.SortColumn_Internal.First) + " ";
                if (GridControl.SortOrder.First)
                    sortscript += "Desc";
                else
                    sortscript += "Asc";
            }
            if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.Second))
            {
                // The leading comma assumes First is set; if only Second is set, the leading ","
                // is removed on return.
                sortscript += "," + GetScriptName(GridControl.SortColumn_Internal.Second) + " ";
                if (GridControl.SortOrder.Second)
                    sortscript += "Desc";
                else
                    sortscript += "Asc";
            }
            if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.Third))
            {
                sortscript += "," + GetScriptName(GridControl.SortColumn_Internal.Third) + " ";
                if (GridControl.SortOrder.Third)
                    sortscript += "Desc";
                else
                    sortscript += "Asc";
            }

            // TrimStart drops every leading comma, including the case where only Third is set:
            // ",Priority Asc" becomes "Priority Asc".
            return sortscript.Trim().TrimStart(',');
        }

        /// <summary>
        /// Same layout and ordering as GetSortScript, but names go through GetDataSetScriptName, so
        /// "name" stays "name" instead of possibly becoming "tagname".
        /// </summary>
        public string GetDataSetSortScript()
        {
            string sortscript = "";
            if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.First))
            {
                sortscript += GetDataSetScriptName(GridControl.SortColumn_Internal.First) + " ";
                if (GridControl.SortOrder.First)
                    sortscript += "Desc";
                else
                    sortscript += "Asc";
            }
            if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.Second))
            {
                sortscript += "," + GetDataSetScriptName(GridControl.SortColumn_Internal.Second) + " ";
                if (GridControl.SortOrder.Second)
                    sortscript += "Desc";
                else
                    sortscript += "Asc";
            }
            if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.Third))
            {
                sortscript += "," + GetDataSetScriptName(GridControl.SortColumn_Internal.Third) + " ";
                if (GridControl.SortOrder.Third)
                    sortscript += "Desc";
                else
                    sortscript += "Asc";
            }

            return sortscript.Trim().TrimStart(',');
        }

        /// <summary>
        /// Gets the name of the script.
        /// </summary>
        /// <param name="columnname">The columnname.</param>
        /// <returns></returns>
        private string GetScriptName(string columnname)
        {
            // The match trims and lowercases, so " Group " becomes "[Group]" with its own casing
            // kept. "name" maps to "tagname" only when IsDistributeAlarm() is false. Any other
            // name is returned trimmed.
            if (columnname.Trim().ToLower() == "group")
                return "[" + columnname.Trim() + "]";
            else if (!GridControl.IsDistributeAlarm() && columnname.Trim().ToLower() == "name")
                return "tagname";
            else
                return columnname.Trim();
        }

        /// <summary>
        /// Gets the name of the script for DataSet, it will filter some column not in the dataset
        /// </summary>
        /// <param name="columnname">The columnname.</param>
        /// <returns></returns>
        private string GetDataSetScriptName(string columnname)
        {
            // Only the "group" bracketing is applied here; every other name, including "name", is
            // returned trimmed and unchanged.
            if (columnname.Trim().ToLower() == "group")
                return "[" + columnname.Trim() + "]";
            else
                return columnname.Trim();
        }

        #region Column Column Sorting

        /// <summary>
        /// Case-sensitive check that no two non-empty slots hold the same name. Second is checked
        /// only when First is set, and Third only when First and Second are both set, so First="",
        /// Second="A", Third="A" returns true. Unlike IsValidSortColumn, "Time" and "time" pass
        /// here.
        /// </summary>
        internal bool Validate()
        {
            if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.First))
            {
                if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.Second))
                {
                    // Plain string equality is used, so names that differ only in case or
                    // surrounding spaces are treated as different columns.
                    if (GridControl.SortColumn_Internal.First == GridControl.SortColumn_Internal.Second)
                        return false;
                    if (!string.IsNullOrEmpty(GridControl.SortColumn_Internal.Third))
                    {
                        if (GridControl.SortColumn_Internal.First == GridControl.SortColumn_Internal.Third ||
                            GridControl.SortColumn_Internal.Second == GridControl.SortColumn_Internal.Third)
                        {
                            return false;
                        }
                    }
                }
            }

            // Reached when no duplicate was found among the slots that were compared, including
            // when every slot is empty.
            return true;
        }

        #endregion
    }
}
