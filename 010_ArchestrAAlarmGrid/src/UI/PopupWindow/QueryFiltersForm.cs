/*
 * Dialog for choosing and saving query filters for an AlarmClient grid. Assigning GridControl
 * binds the embedded QueryFiltersControl, subscribes to its selection changes and loads its data;
 * the handlers below rely on that grid. OK saves all filters, applies the selected filter as the
 * grid's favorite and closes. FormClosed then requeries the grid only when the result is OK.
 */
using System;
using System.Windows.Forms;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Entity.Filter;

namespace ArchestrA.AlarmGrid.UI.PopupWindow
{
    public partial class QueryFiltersForm : BaseForm
    {
        ArchestrA.AlarmGrid.UI.Grid.AlarmClient m_gridControl = null;

        public QueryFiltersForm()
        {
            InitializeComponent();
        }

        public ArchestrA.AlarmGrid.UI.Grid.AlarmClient GridControl
        {
            get { return m_gridControl; }
            set 
            {
                m_gridControl = value;
                queryFiltersControl1.GridControl = value;      
                LoadControl();
            }
        }

        private void LoadControl()
        {
            queryFiltersControl1.GridControl = GridControl;
            queryFiltersControl1.DoSelectedChangedEvent += new UI.PropertyControl.QueryFiltersControl.DoSelectedChanged(SelectedChanged);
            queryFiltersControl1.LoadData();
        }

        private void SelectedChanged(bool hasSelected)
        {
            // OK stays enabled only while the control reports a selected filter.
            this.btnOK.Enabled = hasSelected;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Saving comes first. If it throws, the message is shown and the dialog stays open
            // with the favorite unchanged.
            try
            {
                queryFiltersControl1.SaveData();
                GridControl.QueryFilters.Save(GridControl);
            }
            catch (Exception exp)
            {                
                GridControl.RuntimeBehaviorManager.DisplayErrorMessage(exp.Message);                
                return;
            }

            Filter filter = queryFiltersControl1.GetSelectedFilter();   
            if (filter != null)
            {                
                // At runtime with distributed alarms, the filter is checked against the grid's
                // column list first. An invalid filter is reported, but the dialog still closes
                // with OK.
                if (GridControl.IsDistributeAlarm()&& !GridControl.DesignTimeMode)
                {                    
                    QueryFilterConverter queryFilterConverter = new QueryFilterConverter(GridControl.ColumnsManager.GetColumnList());
                    if (!queryFilterConverter.ValidateFilter(filter))
                    {
                        GridControl.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_ConvertFilter_Default"));
                    }
                    else
                    {
                        // Clears the IsFreeze flag in the grid's UI context before switching
                        // favorites.
                        GridControl.UIContext.AddParameter(ArchestrA.AlarmGrid.Common.Constants.ContextKey.IsFreeze.ToString(), false);
                        // As Favorite.Select does: the chosen filter's query is subscribed, the configured alarm query stays.
                        GridControl.FavoritesName = filter.FilterName;
                    }

                }
                else
                {
                    // In design time, or without distributed alarms, only the backing field is
                    // written, bypassing the FavoritesName property setter.
                    GridControl.m_FavoritesName = filter.FilterName;   
                }
            }         

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void QueryFiltersForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Requeries only after OK; Cancel and the window's close box leave the grid untouched.
            if(DialogResult == DialogResult.OK)
                GridControl.StartRequery();
        }
    }
}
