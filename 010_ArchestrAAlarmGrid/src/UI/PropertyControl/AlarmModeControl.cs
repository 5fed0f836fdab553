/*
 * Lets the user pick one of five alarm client modes in a configuration page and keeps the page's
 * two query panels and the grid control in step with that choice. Changing the combo box checks
 * the current filter, records the pending mode as a temporary entity in the grid's UI context, and
 * may toggle REST retrieval and rebuild the default column list. LoadData reads the mode from the
 * grid, SaveData writes both query panels back into a new mode entity, and Cancel restores the
 * REST flag and column list captured when the grid control was assigned. Commit, Cancel and Clear
 * each remove the temporary mode entity from the context.
 */
namespace ArchestrA.AlarmGrid.UI.PropertyControl
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    using ArchestrA.AlarmGrid.Common.Constants;
    using ArchestrA.AlarmGrid.Entity.Configuration;
    using ArchestrA.AlarmGrid.Entity.Filter;
    using ArchestrA.AlarmGrid.UI.Grid;
    using ArchestrA.AlarmGrid.UI.Shared.Util;
    using ArchestrA.AlarmGrid.UI.UnredoEntity;
    using ArchestrA.AlarmGrid.Common.Util;

    using Infragistics.Win.UltraWinGrid;
    using ArchestrA.Visualization.GraphicLibraryPublic;

    /// <summary>
    /// class to control the mode setting in the client configuration UI section
    /// </summary>
    internal class AlarmModeControl : UserControl, IBaseControl, ICustomConfigurationControl
    {
        /// <summary>
        /// Mode in effect on this page; the selection handler compares it with the newly chosen
        /// mode before overwriting it, so during validation it still holds the previous mode.
        /// </summary>
        private AlarmControlType m_AlarmControlType;
        private System.Windows.Forms.ComboBox cmbClientMode;
        private DistributeQuerySettingControl ctlDistributeQuerySettingControl;
        private DBQuerySettingControl ctlDBQuerySettingControl;
        private System.Windows.Forms.Panel panel1;
        public System.Windows.Forms.Label lblClientMode;
        /// <summary>
        /// Set only by Validate and exposed through HasErrors.
        /// </summary>
        private bool m_haserror = false;
        private System.ComponentModel.IContainer components = null;

        private AlarmModeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent runs first, so the selection handler is already wired when the
        /// GridControl setter calls LoadData and changes the combo selection.
        /// </summary>
        public AlarmModeControl(AlarmClient alarmControlGrid)
        {
            InitializeComponent();
            this.GridControl = alarmControlGrid;
        }

        /// <summary>
        ///  switch client mode
        /// </summary>
        private void cmbClientMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            AlarmControlType type;
            // Combo indices 0 to 4 follow the item order in InitializeComponent; any other index,
            // such as -1 with nothing selected, falls back to CurrentAlarms.
            switch (cmbClientMode.SelectedIndex)
            {
                case 0:
                    type = AlarmControlType.CurrentAlarms;
                    break;
                case 1:
                    type = AlarmControlType.RecentAlarmsAndEvents;
                    break;
                case 2:
                    type = AlarmControlType.HistoricalAlarms;
                    break;
                case 3:
                    type = AlarmControlType.HistoricalEvents;
                    break;
                case 4:
                    type = AlarmControlType.HistoricalAlarmsAndEvents;
                    break;
                default:
                    type = AlarmControlType.CurrentAlarms;
                    break;
            }

            // Obtain the currently applied Filter Set for validating it
            Filter userFilter;
            // A temporary default filter in the context means the user has an unsaved filter edit,
            // so that filter is checked instead of the saved one.
            if (GridControl.UIContext.GetParameter(ContextKey.TempDefaultFilter.ToString()) == null)
            {
                userFilter = GridControl.QueryFilters.DefaultFilter;
            }
            else
            {
                userFilter = (Filter)GridControl.UIContext.GetParameter(ContextKey.TempDefaultFilter.ToString());
            }

            // Only a switch from a historical mode to CurrentAlarms or RecentAlarmsAndEvents
            // validates the filter against the current column list; a failing filter whose
            // criteria are blank still lets the switch go ahead.
            if (((type.Equals(AlarmControlType.CurrentAlarms) || type.Equals(AlarmControlType.RecentAlarmsAndEvents))
                && (this.m_AlarmControlType == AlarmControlType.HistoricalAlarms || this.m_AlarmControlType == AlarmControlType.HistoricalEvents
                 || this.m_AlarmControlType == AlarmControlType.HistoricalAlarmsAndEvents)))
            {
                QueryFilterConverter filterConverter = new QueryFilterConverter(GridControl.ColumnsManager.GetColumnList());
                if (!filterConverter.ValidateFilter(userFilter))
                {
                    if (userFilter.FilterCriteria.Trim() != "")
                    {
                        MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_UnableToSwitchAlarmMode", type.ToString()));
                        // Reselects the entry for the previous mode, treating the enum value minus
                        // one as its combo index; the return leaves m_AlarmControlType and the
                        // REST flag unchanged.
                        cmbClientMode.SelectedIndex = (int)this.m_AlarmControlType - 1;
                        return;
                    }
                }
            }
            else
            {
                // Going from a live mode to a historical one discards the temporary filter instead
                // of validating it.
                if ((this.m_AlarmControlType == AlarmControlType.CurrentAlarms || this.m_AlarmControlType == AlarmControlType.RecentAlarmsAndEvents)
                    && (type.Equals(AlarmControlType.HistoricalAlarms) || type.Equals(AlarmControlType.HistoricalEvents) ||
                      type.Equals(AlarmControlType.HistoricalAlarmsAndEvents)))
                {
                    // Clear the Temp Filter parameter in the Context
                    GridControl.UIContext.DeleteParameter(ContextKey.TempDefaultFilter.ToString());
                }
            }
            
            this.m_AlarmControlType = type;
            ChangeMode(type);

            // Publishes the pending mode so other parts of the UI can see it before Commit or
            // Cancel.
            AlarmModeEntity entity = new AlarmModeEntity(GridControl);
            entity.ClientMode = (Int32)this.m_AlarmControlType;
            GridControl.UIContext.AddParameter(ContextKey.TempClientModeEntity.ToString(), entity);
            if (this.m_AlarmControlType == AlarmControlType.CurrentAlarms || this.m_AlarmControlType == AlarmControlType.RecentAlarmsAndEvents)
            {
                // When user switches from database client to distributed, data here is reset to default.
                if (GridControl.RetrieveUsingREST)
                {
                    // Marks the provider switch so SaveData rebuilds the column details, and
                    // resets the columns to the defaults at once.
                    GridControl.IsRESTflagChanged = true;
                    GridControl.BuildDefaultColumnList();
                }
                GridControl.RetrieveUsingREST = false;
            }
            else
            {
                // Historical modes switch to REST retrieval only when the grid's database is named
                // "History Blocks" (case-insensitive) and REST is not already on; any other
                // database leaves the flag as it is.
                if (GridControl.Database.Name.Equals("History Blocks", StringComparison.CurrentCultureIgnoreCase)
                    && !GridControl.RetrieveUsingREST)
                {
                    GridControl.RetrieveUsingREST = true;
                    GridControl.IsRESTflagChanged = true;
                }
            }

        }

        private void ChangeMode(AlarmControlType type)
        {
            // Indices 0 and 1 show the distributed query panel and indices 2 to 4 show the
            // database query panel, so exactly one panel is visible for any valid selection.
            ctlDistributeQuerySettingControl.Visible = (this.cmbClientMode.SelectedIndex < 2);
            ctlDBQuerySettingControl.Visible = (this.cmbClientMode.SelectedIndex > 1);
        }

        /// <summary>
        /// Load Data from GridControl to the settings UI section
        /// </summary>
        public void LoadData()
        {
            // Both query panels are loaded whatever the mode, so each holds current values if the
            // user switches later.
            m_AlarmControlType = (AlarmControlType)GridControl.ClientMode;
            ctlDistributeQuerySettingControl.LoadData(GridControl);
            ctlDBQuerySettingControl.LoadData(GridControl);
            if (m_AlarmControlType == AlarmControlType.CurrentAlarms) cmbClientMode.SelectedIndex = 0;
            if (m_AlarmControlType == AlarmControlType.RecentAlarmsAndEvents) cmbClientMode.SelectedIndex = 1;
            if (m_AlarmControlType == AlarmControlType.HistoricalAlarms) cmbClientMode.SelectedIndex = 2;
            if (m_AlarmControlType == AlarmControlType.HistoricalEvents) cmbClientMode.SelectedIndex = 3;
            if (m_AlarmControlType == AlarmControlType.HistoricalAlarmsAndEvents) cmbClientMode.SelectedIndex = 4;

            AlarmModeEntity entity = new AlarmModeEntity(GridControl);
            // Uses the combo index here, whereas the selection handler and SaveData store the enum
            // value cast to an integer.
            entity.ClientMode = this.cmbClientMode.SelectedIndex;
            GridControl.UIContext.AddParameter(ContextKey.TempClientModeEntity.ToString(), entity);
        }

        /// <summary>
        /// Save Data from UI section to GridControl
        /// </summary>
        public void SaveData()
        {
            AlarmModeEntity entity = new AlarmModeEntity(GridControl);
            entity.ClientMode = (Int32)this.m_AlarmControlType;
            // An exception from the distributed panel is swallowed, so the database panel save and
            // the entity assignment below still run.
            try
            {
                ctlDistributeQuerySettingControl.SaveData(GridControl, ref entity);
                // Filter conversion runs only when the query text differs from the saved entity or
                // REST retrieval is on.
                if (entity.AlarmQuery != GridControl.AlarmModeEntity.AlarmQuery || GridControl.RetrieveUsingREST)
                {
                    // User has likely changed queries
                    System.Collections.Generic.List<Column> displayColumns = GridControl.ColumnsManager.GetColumnList();
                    //display columns does not have the required columns in REST queries
                    if (GridControl.RetrieveUsingREST && displayColumns.Count < GridControl.BuildDefaultColumnList().Count)
                    {
                        displayColumns.AddRange(GridControl.RESTColumns);
                        GridControl.ColumnsManager.AddColumnListToContext(displayColumns);
                    }
                    QueryFilterConverter conv = new QueryFilterConverter(GridControl.ColumnsManager.GetColumnList());
                    // Validate new number of UserDefined Parameters against the current filter
                    if (conv.ValidateQueries(entity.AlarmQuery))
                    {
                        // The query is turned into a filter tree and saved as the default filter's
                        // script only for non-REST retrieval.
                        if (!GridControl.RetrieveUsingREST)
                        {
                            FilterRootNode rootNode = conv.ConvertQuery(entity.AlarmQuery);
                            GridControl.QueryFilters.DefaultFilter.FilterCriteria = rootNode.GetScriptForSave();
                        }
                        // Keeps the favorite filters' default entry in step with the default
                        // filter after any change above.
                        if (m_gridControl.QueryFilters.DefaultFilter.FilterCriteria != m_gridControl.QueryFilters.FavoriteFilters.GetDefaultFilter().FilterCriteria)
                        {
                            m_gridControl.QueryFilters.FavoriteFilters.GetDefaultFilter().FilterCriteria = m_gridControl.QueryFilters.DefaultFilter.FilterCriteria;
                        }
                    }
                }
            }
            catch { }

            try
            {
                ctlDBQuerySettingControl.SaveData(GridControl, ref entity);
            }
            catch { }

            // The entity replaces the grid's mode entity even if either panel save threw part way
            // through.
            GridControl.AlarmModeEntity = entity;

            // USER switched between data providers
            if (GridControl.IsRESTflagChanged)
            {
                ColumnsDetailEntity entity1 = new ColumnsDetailEntity();
                entity1.ColumnList = GridControl.BuildDefaultColumnList();
                entity1.SortColumn = GridControl.ColumnsDetailEntity.SortColumn;
                entity1.SortOrder = GridControl.ColumnsDetailEntity.SortOrder;
                GridControl.ColumnsDetailEntity = entity1;
                // Display new colums in catcollpane
                GridControl.ColumnsManager.BindColumns();
            }
            
            GridControl.UIContext.DeleteParameter(ContextKey.TempClientModeEntity.ToString());
        }

        private AlarmClient m_gridControl = null;

        public AlarmClient GridControl
        {
            get { return m_gridControl; }
            // Assigning the grid loads the page and records the REST flag and, only if none is
            // stored yet, the column list that Cancel restores.
            set
            {
                m_gridControl = value;
                this.LoadData();
#region code from ColumnSettingControl for StoreDefault
                this.GridControl.LastSavedRetrieveUsingREST = m_gridControl.RetrieveUsingREST;
                if (this.GridControl.LastSavedValues == null || this.GridControl.LastSavedValues.Count == 0)
                {
                    this.GridControl.LastSavedValues = m_gridControl.ColumnsManager.GetColumnList();
                }
#endregion
            }
        }


        /// <summary>
        /// Restores the REST flag and column list from the values recorded by the GridControl
        /// setter, then drops both temporary context entries.
        /// </summary>
        public void Cancel()
        {
            if (this.GridControl.LastSavedValues != null)
            {
                this.GridControl.RetrieveUsingREST = this.GridControl.LastSavedRetrieveUsingREST;
                this.GridControl.ColumnsManager.AddColumnListToContext(this.GridControl.LastSavedValues);
            }

            GridControl.UIContext.DeleteParameter(ContextKey.TempClientModeEntity.ToString());
            GridControl.UIContext.DeleteParameter(ContextKey.TempDefaultFilter.ToString());
        }

        /// <summary>
        /// Drops the pending mode and reloads from the grid; in the live modes it also runs the
        /// distributed panel's query leave handler.
        /// </summary>
        public void Clear()
        {
            GridControl.UIContext.DeleteParameter(ContextKey.TempClientModeEntity.ToString());
            LoadData();
            if (m_AlarmControlType == AlarmControlType.CurrentAlarms || m_AlarmControlType == AlarmControlType.RecentAlarmsAndEvents)
            {
                ctlDistributeQuerySettingControl.txtAlarmQuery_Leave(null, null);
            }
        }

        public void Commit()
        {
            SaveData();
            GridControl.UIContext.DeleteParameter(ContextKey.TempClientModeEntity.ToString());
        }

        public bool HasErrors
        {
            get { return m_haserror; }
        }

        /// <summary>
        /// Loads the page and then runs the visibility handler as if the control had just been
        /// shown.
        /// </summary>
        public void Initialize(ICustomConfigurationSite editorSite)
        {
            LoadData();
            AlarmModeControl_VisibleChanged(null, null);
        }

        public void UpdateThemeColors()
        {
        }

        /// <summary>
        /// The panel matching the current mode is validated; any exception it throws sets the error
        /// flag, and a clean pass clears it.
        /// </summary>
        public void Validate()
        {
            try
            {
                if (m_AlarmControlType == AlarmControlType.CurrentAlarms || m_AlarmControlType == AlarmControlType.RecentAlarmsAndEvents)
                    ctlDistributeQuerySettingControl.ValidateData();
                else ctlDBQuerySettingControl.ValidateData();
                m_haserror = false;
            }
            catch (Exception)
            {
                m_haserror = true;
            }
        }

        /// <summary>
        /// Forwards only to the distributed panel's visibility handler, and only while this control
        /// is visible in a live mode.
        /// </summary>
        private void AlarmModeControl_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                if (m_AlarmControlType == AlarmControlType.CurrentAlarms || m_AlarmControlType == AlarmControlType.RecentAlarmsAndEvents)
                {
                    ctlDistributeQuerySettingControl.DistributeQuerySettingControl_VisibleChanged(sender, e);
                }
            }
        }

        /// <summary>
        /// The five combo entries come from resources in the order the selection handler's switch
        /// expects, and DropDownList stops the user typing a value outside them.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmModeControl));
            this.lblClientMode = new System.Windows.Forms.Label();
            this.cmbClientMode = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ctlDistributeQuerySettingControl = new DistributeQuerySettingControl();
            this.ctlDBQuerySettingControl = new DBQuerySettingControl();
            this.SuspendLayout();
            // 
            // lblClientMode
            // 
            resources.ApplyResources(this.lblClientMode, "lblClientMode");
            this.lblClientMode.Name = "lblClientMode";
            // 
            // cmbClientMode
            // 
            this.cmbClientMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbClientMode.FormattingEnabled = true;
            this.cmbClientMode.Items.AddRange(new object[] {
            resources.GetString("cmbClientMode.Items"),
            resources.GetString("cmbClientMode.Items1"),
            resources.GetString("cmbClientMode.Items2"),
            resources.GetString("cmbClientMode.Items3"),
            resources.GetString("cmbClientMode.Items4")});
            resources.ApplyResources(this.cmbClientMode, "cmbClientMode");
            this.cmbClientMode.Name = "cmbClientMode";
            this.cmbClientMode.SelectedIndexChanged += new System.EventHandler(this.cmbClientMode_SelectedIndexChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // ctlDistributeQuerySettingControl
            // 
            resources.ApplyResources(this.ctlDistributeQuerySettingControl, "ctlDistributeQuerySettingControl");
            this.ctlDistributeQuerySettingControl.Name = "ctlDistributeQuerySettingControl";
            // 
            // ctlDBQuerySettingControl
            // 
            resources.ApplyResources(this.ctlDBQuerySettingControl, "ctlDBQuerySettingControl");
            this.ctlDBQuerySettingControl.Name = "ctlDBQuerySettingControl";
            // 
            // AlarmModeControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.cmbClientMode);
            this.Controls.Add(this.lblClientMode);
            this.Controls.Add(this.ctlDBQuerySettingControl);
            this.Controls.Add(this.ctlDistributeQuerySettingControl);
            this.Controls.Add(this.panel1);
            this.Name = "AlarmModeControl";
            this.VisibleChanged += new System.EventHandler(this.AlarmModeControl_VisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
