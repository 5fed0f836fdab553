/*
 * Lets a user list, add, edit, delete, import and export the named query filters of an AlarmClient
 * grid, shown in a data grid bound through filterListBindingSource to a FilterList. Assigning
 * GridControl calls LoadData, which reads the grid's FilterProperty, copies its filters into
 * m_Filters and rebinds; button and cell handlers then change m_Filters in place, mostly through
 * the modal EditFilterForm opened by AddUpdateFilter. Nothing reaches the grid until SaveData,
 * called by Commit, builds a new FilterProperty. At design time, a default filter held in the
 * grid's UIContext under TempDefaultFilter replaces the list default's criteria whenever the two
 * differ.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Common.Exception;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.Visualization.GraphicLibraryPublic;
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.AlarmGrid.Entity.Filter;
using ArchestrA.AlarmGrid.UI.CommonControl;
using ArchestrA.AlarmGrid.UI.PopupWindow;
using ElleLix.Common.Util;

namespace ArchestrA.AlarmGrid.UI.PropertyControl
{
    internal partial class QueryFiltersControl : System.Windows.Forms.UserControl, IBaseControl, ICustomConfigurationControl
    {
        #region Event

        /// <summary>
        /// Raised by enableDelete with true when the grid has a current row and false when it has
        /// none, and only when the grid is not in design-time mode.
        /// </summary>
        public delegate void DoSelectedChanged(bool hasSelected);
        public event DoSelectedChanged DoSelectedChangedEvent;

        #endregion

        #region member properties

        private FilterList m_Filters;   // filter list on the UI control
        private FilterProperty m_QueryFiltersProperty;
        /// <summary>
        /// Filter just accepted in the Add editor; filterListBindingSource_AddingNew hands it to
        /// the binding source, so AddNew appends this object rather than a blank one.
        /// </summary>
        private Filter m_newfilter;
        /// <summary>
        /// Name of the row to select on the next paint: LoadData sets it to the grid's
        /// FavoritesName, and RowPostPaint clears it once that row is found, so the selection
        /// happens only once per load.
        /// </summary>
        private string m_currentfilter = "";
        private AlarmClient m_gridControl = null;

        public FilterProperty QueryFiltersProperty
        {
            get { return m_QueryFiltersProperty; }
            set
            {
                m_QueryFiltersProperty = value;
                // A null assignment does not leave the control empty: when a grid is attached, its
                // own QueryFilters replaces the null; with no grid, m_Filters and the binding keep
                // their old contents.
                if (value == null)    
                {
                    WTSUtil.WriteLog(DateUtil.GetLocalCurrentTime().ToString() + " QueryFiltersControl.Set_QueryFiltersProperty Set null value");
                    if (GridControl != null)
                    {
                        
                        WTSUtil.WriteLog(DateUtil.GetLocalCurrentTime().ToString() + " QueryFiltersControl.Set_QueryFiltersProperty GridControl is not null");
                        m_QueryFiltersProperty = GridControl.QueryFilters;
                        m_Filters = m_QueryFiltersProperty.GetAllFilters();
                        WTSUtil.WriteLog(DateUtil.GetLocalCurrentTime().ToString() + " Total Filter count:" + m_Filters.Count.ToString());
                        BindData();
                    }
                    else
                        WTSUtil.WriteLog(DateUtil.GetLocalCurrentTime().ToString() + " QueryFiltersControl.Set_QueryFiltersProperty GridControl is null");
                }
                else
                {
                    m_Filters = m_QueryFiltersProperty.GetAllFilters();
                    WTSUtil.WriteLog(DateUtil.GetLocalCurrentTime().ToString() + " Total Filter count:" + m_Filters.Count.ToString());
                    BindData();
                }
            }
        }

        /// <summary>
        /// Result of the last Validate call, reported through HasErrors; it stays false until
        /// Validate runs.
        /// </summary>
        bool m_haserror = false;

        #endregion

        public QueryFiltersControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bind data to th UI control
        /// </summary>
        private void BindData()
        {
            // Rebinding the grid to m_Filters can change or remove the current row, so the Delete
            // button state and the selection event are refreshed afterwards.
            filterListBindingSource.DataSource = m_Filters;
            dgQueryFilters.Refresh();
            if (m_Filters != null)
                ArchestrA.AlarmGrid.Common.Util.WTSUtil.WriteLog(ElleLix.Common.Util.DateUtil.GetLocalCurrentTime().ToString() + " Bind Query Filter Count=" + m_Filters.Count.ToString());
            enableDelete();
        }

        private void enableDelete()
        {
            // No current row, as with an empty list or right after a rebind, disables Delete; any
            // row, including the protected Default filter, enables it, and btnDelete_Click refuses
            // Default separately.
            if (dgQueryFilters.CurrentRow == null)
            {
                btnDelete.Enabled = false;
                if (GridControl != null)
                {
                    if (!GridControl.DesignTimeMode)
                    {
                        if (DoSelectedChangedEvent != null)
                        {
                            DoSelectedChangedEvent(false);
                        }
                    }

                }
            }
            else
            {
                btnDelete.Enabled = true;
                if (GridControl != null)
                {
                    if (!GridControl.DesignTimeMode)
                    {
                        if (DoSelectedChangedEvent != null)
                            DoSelectedChangedEvent(true);
                    }
                }
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Starts from an empty name and empty criteria built against the grid's current column
            // list; the filter is added to the list only if the editor returns OK.
            Filter filter = new Filter("", "", GridControl.ColumnsManager.GetColumnList());

            if (AddUpdateFilter(m_Filters, filter))
            {
                m_newfilter = filter;
                // AddNew raises AddingNew, whose handler supplies m_newfilter, so the filter just
                // edited becomes the new row.
                filterListBindingSource.AddNew();
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (dgQueryFilters.CurrentCell == null)
                return;

            Filter filter;
            DataGridViewRow row = dgQueryFilters.Rows[dgQueryFilters.CurrentCell.RowIndex];
            filter = (Filter)row.DataBoundItem;
            // The filter named Default, in any letter case, cannot be deleted; an error is shown
            // instead of the confirmation prompt.
            if (filter.FilterName.ToLower() == "Default".ToLower())
            {
                GridControl.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_DefaultFilterCantDelete"));
                return;
            }
            if (MessageUtil.DisplayYesNoMessage(StringUtil.GetErrorMessage("Message_ConfirmDeleteFilter", filter.FilterName), StringUtil.GetErrorMessage("Message_ConfirmDeleteFilterCaption")) == DialogResult.Yes)
                filterListBindingSource.Remove(filter);
            // Rebinds whether or not the user confirmed, so the Delete button state matches the
            // resulting current row.
            BindData();
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            try
            {
                CustomOpenFileDialog odlg = new CustomOpenFileDialog();
                odlg.OpenDialog.DefaultExt = "Xml";
                odlg.OpenDialog.Filter = StringUtil.GetLocalizationString("QueryFilter_SaveType");
                odlg.OpenDialog.InitialDirectory = "C:\\";
                DialogResult result = odlg.ShowDialog(this);
                // The import mode is read from the dialog before it is disposed below; the chosen
                // file name is kept only when the result is OK.
                FilterImportType type = odlg.ImportOption;
                string fileName = "";
                if (result == DialogResult.OK)
                    fileName = odlg.OpenDialog.FileName;
                odlg.Dispose();

                if (result == DialogResult.OK)
                {
                    FilterList filters = m_Filters.Import(fileName);
                    if (type == FilterImportType.Append)
                    {

                        // Append merges by name: a new name is added; a clash asks Yes to replace
                        // the stored filter, No to keep it and skip the import, Cancel to stop.
                        foreach (Filter filter in filters)
                        {
                            Filter savefilter = m_Filters.GetFilterByName(filter.FilterName);
                            if (savefilter == null)
                                m_Filters.AddFilter(filter);
                            else
                            {
                                result = MessageUtil.DisplayYesNoCancelMessage(this, StringUtil.GetErrorMessage("Message_ImportFilterYesNo", filter.FilterName), "");
                                if (result == System.Windows.Forms.DialogResult.Yes)
                                {

                                    m_Filters.Remove(savefilter);
                                    m_Filters.AddFilter(filter);
                                }

                                else if (result == System.Windows.Forms.DialogResult.Cancel)
                                {
                                    // Cancel returns at once, so filters merged before it remain
                                    // in m_Filters but the rebind, success message and context
                                    // update below are skipped.
                                    return;
                                }
                            }
                        }
                        // m_Filters is the same list object that is already bound; clearing
                        // DataSource first makes BindData's assignment a change rather than a
                        // repeat of the same value.
                        filterListBindingSource.DataSource = null;
                        BindData();
                        MessageBox.Show(this, StringUtil.GetErrorMessage("Message_SuccessImport"));
                    }
                    else if (type == FilterImportType.Overwrite)
                    {
                        // Overwrite replaces the whole list. An imported list without a default
                        // filter gets the current default added; otherwise the imported default
                        // becomes the property's default.
                        if (filters.GetDefaultFilter() == null)
                        {
                            filters.Add(m_QueryFiltersProperty.DefaultFilter);
                        }
                        else
                        {
                            m_QueryFiltersProperty.DefaultFilter = filters.GetDefaultFilter();
                        }
                        m_Filters = filters;
                        BindData();
                        MessageBox.Show(this, StringUtil.GetErrorMessage("Message_SuccessImport"));
                    }
                    // Records the resulting default filter as TempDefaultFilter, which
                    // GetTempFilter and SaveData read back at design time.
                    GridControl.UIContext.AddParameter(ContextKey.TempDefaultFilter.ToString(), m_Filters.GetDefaultFilter());    // save the changes in context
                }
            }
            catch (Exception ex)
            {
                GridControl.RuntimeBehaviorManager.DisplayErrorMessage(ex.Message);
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.DefaultExt = "xml";
            sfd.Filter = StringUtil.GetLocalizationString("QueryFilter_SaveType");
            sfd.InitialDirectory = "c:\\";
            sfd.AutoUpgradeEnabled = false;
            try
            {
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    // Export reports success as a bool; a false result shows a failure message,
                    // while an exception shows an error naming the chosen file.
                    if (m_Filters.Export(sfd.FileName))
                        System.Windows.Forms.MessageBox.Show(StringUtil.GetErrorMessage("Message_SuccessExport"));
                    else
                        System.Windows.Forms.MessageBox.Show(StringUtil.GetErrorMessage("Message_FailExport"));
                }
            }
            catch (Exception)
            {
                GridControl.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_ExportToFile", sfd.FileName));
            }
        }

        private void dgQueryFilters_SelectionChanged(object sender, EventArgs e)
        {
            enableDelete();
        }

        private void dgQueryFilters_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            enableDelete();
            // A row or column index of -1 means a header cell was clicked, which has no bound
            // filter.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            DataGridViewCell cell = dgQueryFilters.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // Only the detail button column opens the editor. A button that RowPostPaint disabled
            // is ignored, and outside design time the Default filter is never edited here.
            if (cell.GetType() == typeof(DataGridViewDisableButtonCell))
            {
                if (!((DataGridViewDisableButtonCell)cell).Enabled)
                    return;
                Filter filter = (Filter)dgQueryFilters.Rows[e.RowIndex].DataBoundItem;
                if (!GridControl.DesignTimeMode)
                    if (filter.FilterName.ToLower() == "Default".ToLower())
                        return;
                // The editor changes the bound Filter object in place, so on OK a rebind alone
                // shows the new name and criteria.
                if (AddUpdateFilter(m_Filters, filter))
                    BindData();

            }

        }

        private bool AddUpdateFilter(FilterList filters, Filter filter)
        {
            if (filter != null)
            {
                // Builds the editable condition tree from the filter's stored criteria, using the
                // grid's current column list.
                FilterRootNode root = filter.GetFilterTree(GridControl.ColumnsManager.GetColumnList());

                EditFilterForm form = new EditFilterForm();
                form.GridControl = m_gridControl;
                form.Filter = filter;
                form.Filters = filters;
                form.Root = root;
                form.StartPosition = FormStartPosition.CenterParent;
                DialogResult result = form.ShowDialog();
                if (result == DialogResult.OK)
                {
                    try
                    {
                        // The criteria are written before the name, so a script error leaves both
                        // unchanged, shows the message and returns false as if the editor had been
                        // cancelled.
                        filter.FilterCriteria = form.Root.GetScriptForSave();
                    }
                    catch (Exception ex)
                    {
                        GridControl.RuntimeBehaviorManager.DisplayErrorMessage(ex.Message);
                        return false;
                    }                    
                    // The name is taken from the root node of the edited tree, not from any field
                    // of the filter itself.
                    filter.FilterName = form.Root.NodeName;
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        private void dgQueryFilters_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            // Cells[0] is the name column and Cells[2] is the detail button column, following the
            // column order that InitializeComponent adds.
            DataGridViewCell nameCell = dgQueryFilters.Rows[e.RowIndex].Cells[0];
            DataGridViewCell flagCell = dgQueryFilters.Rows[e.RowIndex].Cells[2];
            Filter filter = (Filter)dgQueryFilters.Rows[e.RowIndex].DataBoundItem;

            if (!GridControl.DesignTimeMode)
            {
                // Outside design time, the Default filter's detail button is disabled when the row
                // is painted, which CellClick then respects; here the name is also trimmed before
                // comparison.
                if (filter.FilterName.ToLower().Trim() == "Default".ToLower())
                {
                    if (flagCell.GetType() == typeof(DataGridViewDisableButtonCell))
                    {
                        DataGridViewDisableButtonCell btncell = (DataGridViewDisableButtonCell)flagCell;
                        btncell.Enabled = false;
                    }

                }
            }
            foreach (DataGridViewCell cell in dgQueryFilters.Rows[e.RowIndex].Cells)
            {
                if (nameCell.GetType() == typeof(DataGridViewTextBoxCell))
                    nameCell.ReadOnly = true;
            }
            if (!GridControl.DesignTimeMode)
            {

                if (GridControl != null)
                {
                    // Painting the row whose filter name matches the grid's FavoritesName moves
                    // the current cell there; clearing m_currentfilter stops later paints from
                    // stealing the selection back.
                    if (m_currentfilter != "")
                    {
                        DataGridViewRow row = dgQueryFilters.Rows[e.RowIndex];
                        if (row.DataBoundItem.GetType() == typeof(Filter))
                        {
                            if (filter.FilterName.ToLower() == GridControl.FavoritesName.ToLower())
                            {
                                dgQueryFilters.CurrentCell = row.Cells[0];
                                m_currentfilter = "";
                            }
                        }
                    }

                }

            }
        }

        private void filterListBindingSource_AddingNew(object sender, AddingNewEventArgs e)
        {
            // With no filter pending, e.NewObject is left unset and the binding source creates the
            // new item itself.
            if (m_newfilter != null)
                e.NewObject = m_newfilter;
        }

        #region IBaseControl Members

        public void LoadData()
        {
            // Both LoadData and SaveData require an attached grid and throw a UserException
            // without one.
            if (m_gridControl == null)
                throw new UserException(StringUtil.GetErrorMessage("Error_NullGrid"));

            // Goes through the QueryFiltersProperty setter, which reloads m_Filters and rebinds
            // the grid.
            QueryFiltersProperty = m_gridControl.QueryFilters;

            if (m_gridControl != null)
            {
                m_currentfilter = m_gridControl.FavoritesName;
            }
        }

        public void SaveData()
        {
            if (m_gridControl == null)
                throw new UserException(StringUtil.GetErrorMessage("Error_NullGrid"));

            // Nothing is saved while any filter fails validation; the grid keeps its previous
            // FilterProperty.
            if (m_Filters.Validate())
            {         
                string oldCriteria = GridControl.QueryFilters.DefaultFilter.FilterCriteria;
                FilterProperty fp = new FilterProperty(m_gridControl.ColumnsManager.GetColumnList());

                // to avoid edit the original model when runing
                Filter tempFilter = GetTempFilter();
                if (tempFilter != null)
                    fp.DefaultFilter = tempFilter;
                else
                    fp.DefaultFilter = m_Filters.GetDefaultFilter();

                fp.FavoriteFilters = m_Filters;
                // Copies the chosen default's criteria into the list's default filter, so the
                // default and the favorites list stored below agree.
                if (fp.DefaultFilter != null && m_Filters.GetDefaultFilter() != null
                    && fp.DefaultFilter.FilterCriteria != m_Filters.GetDefaultFilter().FilterCriteria)
                {
                    m_Filters.GetDefaultFilter().FilterCriteria = fp.DefaultFilter.FilterCriteria;
                }

                // Assigns a newly built FilterProperty instead of editing the grid's existing one.
                m_gridControl.QueryFiltersEntity = fp;
            }
        }

        public Filter GetSelectedFilter()
        {
            // MultiSelect is off in the grid, so at most one row is selected; null means no
            // selection.
            if (dgQueryFilters.SelectedRows.Count > 0)
                return (Filter)dgQueryFilters.SelectedRows[0].DataBoundItem;
            else
                return null;
        }

        public AlarmClient GridControl
        {
            get
            {
                return m_gridControl;
            }
            set
            {
                m_gridControl = value;
                // Attaching a non-null grid loads its filters at once; assigning null only clears
                // the reference.
                if (value != null)
                {
                    LoadData();
                }
            }
        }

        #endregion

        #region ICustomConfigurationControl Members

        public void Cancel()
        {
            GridControl.UIContext.DeleteParameter(ContextKey.TempDefaultFilter.ToString());
        }

        /// <summary>
        /// Discards the temporary default, reloads the grid's saved filters, then stores the
        /// reloaded default as the new temporary default, so later design-time reads match the
        /// saved state.
        /// </summary>
        public void Clear()
        {
            GridControl.UIContext.DeleteParameter(ContextKey.TempDefaultFilter.ToString());
            LoadData();
            Filter tempFilter = m_Filters.GetDefaultFilter();
            GridControl.UIContext.AddParameter(ContextKey.TempDefaultFilter.ToString(), tempFilter);
        }

        public void Commit()
        {
            // Saves first and removes the temporary default afterwards, because SaveData reads it
            // through GetTempFilter.
            SaveData();
            GridControl.UIContext.DeleteParameter(ContextKey.TempDefaultFilter.ToString());
        }

        public bool HasErrors
        {
            get { return m_haserror; }
        }

        public void Initialize(ICustomConfigurationSite editorSite)
        {
            // to get temp save from client mode
            object obj = GridControl.UIContext.GetParameter(ContextKey.TempClientModeEntity.ToString());
            if (obj == null)
            {
                GridControl.UIContext.DeleteParameter(ContextKey.TempDefaultFilter.ToString());
            }
            LoadData();
            // Applies any surviving temporary default as if the control had just become visible.
            QueryFiltersControl_VisibleChanged(null, null);
        }

        public void UpdateThemeColors()
        {
        }

        public void Validate()
        {
            m_haserror = !m_Filters.Validate();
        }

        private void QueryFiltersControl_VisibleChanged(object sender, EventArgs e)
        {
            // At design time, each time the control becomes visible, the list's default filter
            // takes the temporary criteria. For example, list default criteria A and context
            // criteria B leave the default with B, shown after the rebind.
            if (this.Visible && GridControl.DesignTimeMode)
            {
                Filter tempFilter = GetTempFilter();
                if (tempFilter != null)
                {
                    m_Filters.GetDefaultFilter().FilterCriteria = tempFilter.FilterCriteria;
                    BindData();
                }
            }
        }
        private Filter GetTempFilter()
        {
            // Returns the context's TempDefaultFilter only at design time, and only when both it
            // and the list's default exist and their criteria differ; in every other case it
            // returns null.
            if (GridControl.DesignTimeMode)
            {
                if (GridControl.UIContext.GetParameter(ContextKey.TempDefaultFilter.ToString()) != null)
                {
                    Filter tempFilter = (Filter)GridControl.UIContext.GetParameter(ContextKey.TempDefaultFilter.ToString());
                    Filter defaultFilter = m_Filters.GetDefaultFilter();
                    if (defaultFilter != null && tempFilter != null && defaultFilter.FilterCriteria != tempFilter.FilterCriteria)
                    {
                        return tempFilter;
                    }
                }

            }
            return null;
        }
        #endregion
    }
}
