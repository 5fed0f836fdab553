/*
 * Edits an alarm grid's alarm query and its default acknowledgement comment. LoadData takes the
 * grid and fills the fields, ValidateData checks the query, and SaveData copies the results into
 * an AlarmModeEntity. While the user types, each valid query is converted into a Filter and stored
 * in the grid's UIContext under TempDefaultFilter. GetTempQuery reads that filter back, and
 * LoadData, SaveData and the visibility handler all prefer it to the grid's own query. GridControl
 * must be set before any query handler or SaveData runs, because both temp-query helpers
 * dereference it.
 */
using System;
using System.Windows.Forms;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.AlarmGrid.Entity.Filter;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.UI.Shared;
using ArchestrA.AlarmGrid.UI.UnredoEntity;
using ArchestrA.AlarmGrid.Common.Exception;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.Common.Constants;

namespace ArchestrA.AlarmGrid.UI.PropertyControl
{
    /// <summary>
    /// Settings control for the alarm query and the default acknowledgement comment.
    /// </summary>
    internal partial class DistributeQuerySettingControl : UserControl
    {
        #region "Private Methods"

        /// <summary>
        /// Set control textbox to enable.
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void chkUserDefaultAckComment_CheckedChanged(object sender, EventArgs e)
        {
                // SaveData reads the comment box's Enabled state as UseDefault, so this checkbox
                // decides that flag.
                txtDefaultAlarmComment.Enabled = this.chkUserDefaultAckComment.Checked;
        }

        #endregion "Private Methods"



        #region Public Members

        /// <summary>
        /// Set by LoadData. Its AlarmQuery_Internal, ColumnsManager and UIContext drive every query
        /// comparison.
        /// </summary>
        public ArchestrA.AlarmGrid.UI.Grid.AlarmClient GridControl
        {
            get
            {
                return m_gridControl;
            }
            set
            {
                m_gridControl = value;
            }
        }
        #endregion
        /// <summary>
        /// Construct class DistributeQuerySettingControl.
        /// </summary>
        public DistributeQuerySettingControl()
        {
            InitializeComponent();
        }



        #region Save Data

        /// <summary>
        /// Function to store data entered.
        /// </summary>
        /// <param name="control">grid control</param>
        /// <param name="alarmModeEntity">alarm mode entity</param>
        public void SaveData(ArchestrA.AlarmGrid.UI.Grid.AlarmClient control, ref ArchestrA.AlarmGrid.UI.UnredoEntity.AlarmModeEntity alarmModeEntity)
        {
            // Starts from the grid's query so an unchanged edit keeps it. Comparisons ignore case
            // and surrounding spaces. Example: grid "A" and temp "B" gives "B". If temp is "a ",
            // the box text is used only if it differs from "A". The else binds to the inner if, so
            // an empty temp query leaves the grid's query and ignores the box.
            alarmModeEntity.AlarmQuery = GridControl.AlarmQuery_Internal;
            String tempquery = GetTempQuery();

            if (tempquery != "")
                if (tempquery.ToLower().Trim() != GridControl.AlarmQuery_Internal.ToLower().Trim())
                {
                    alarmModeEntity.AlarmQuery = tempquery;
                }
                else
                {
                    if (txtAlarmQuery.Text.Trim().ToLower() != GridControl.AlarmQuery_Internal.ToLower().Trim())
                    {
                        alarmModeEntity.AlarmQuery = this.txtAlarmQuery.Text.Trim();
                    }
                }
            // Enabled follows the checkbox, so this stores the checkbox state.
            alarmModeEntity.AckComment.UseDefault = txtDefaultAlarmComment.Enabled;
            alarmModeEntity.AckComment.DefaultValue = txtDefaultAlarmComment.Text.Trim();
        }

        #endregion

        #region Validate Data

        /// <summary>
        /// Function to validate data entered.
        /// Throws an InputException when the alarm query is empty.
        /// </summary>
        public void ValidateData()
        {
            string alarmquery = this.txtAlarmQuery.Text;
            bool isChecked = this.chkUserDefaultAckComment.Checked;
            string defaultAlarmComment = this.txtDefaultAlarmComment.Text;


            // A whitespace-only query counts as empty. The box is coloured as an error and an
            // InputException is thrown. Any other value resets the colour.
            if (alarmquery.Trim().Length == 0)
            {
                UIUtil.SetControlColor(this.txtAlarmQuery, true);
                throw new InputException(StringUtil.GetErrorMessage("Error_EmptyString",
                                                                    new object[] { "Alarm Query" }));
            }
            else UIUtil.SetControlColor(this.txtAlarmQuery, false);
           
        }
        #endregion

        #region Load Data

        /// <summary>
        /// Function to load data entered.
        /// </summary>
        /// <param name="control">grid control</param>
        public void LoadData(ArchestrA.AlarmGrid.UI.Grid.AlarmClient control)
        {
          
            GridControl = control;
            string tempquery = GetTempQuery();
            // A stored temp query wins, so edits not yet applied to the grid survive reloading.
            if (tempquery.Trim() != "")
                this.txtAlarmQuery.Text = tempquery;
            else
                this.txtAlarmQuery.Text =  control.AlarmQuery_Internal;

            // Checking the box fires CheckedChanged, which sets Enabled again to the same value.
            txtDefaultAlarmComment.Enabled = control.AckComment.UseDefault;
            txtDefaultAlarmComment.Text = control.AckComment.DefaultValue;
            chkUserDefaultAckComment.Checked = control.AckComment.UseDefault;
        }

        public void Clear()
        {
           
            // Setting Text fires TextChanged and thus SaveTempQuery, so GridControl must already
            // be set.
            txtAlarmQuery.Text = "\\InTouch!$System";
            txtDefaultAlarmComment.Enabled = false;
            txtDefaultAlarmComment.Text = "";
            chkUserDefaultAckComment.Checked = false;
        }
        #endregion
    

        #region TextboxEvents
        void txtDefaultAlarmComment_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Backspace is always allowed. Other keys are dropped once the length reported by
            // GetDoubleByteLength reaches 131. Pasted text is not limited here.
            if (e.KeyChar != (char)Keys.Back)
            {
                if (StringUtil.GetDoubleByteLength(txtDefaultAlarmComment.Text) >= 131)
                {
                    e.Handled = true;
                }
            }
        }

        void txtDefaultAlarmComment_TextChanged(object sender, EventArgs e)
        {
            // Catches text that bypassed KeyPress, such as pasted text. It cuts the text to 131
            // with GetDoubleByteStringLeft and puts the caret at the end.
            if (StringUtil.GetDoubleByteLength(txtDefaultAlarmComment.Text) > 131)
            {
                String text = StringUtil.GetDoubleByteStringLeft(txtDefaultAlarmComment.Text, 131);
                this.txtDefaultAlarmComment.Text = text;
                txtDefaultAlarmComment.SelectionStart = txtDefaultAlarmComment.Text.Length;

            }
        }

        internal void DistributeQuerySettingControl_VisibleChanged(object sender, EventArgs e)
        {
            // On becoming visible, any temp query replaces the box text. ValidateData runs only to
            // refresh the error colour, and its exception is swallowed.
            if (this.Visible)
            {
                String tempquery = GetTempQuery();
                if (tempquery.Trim() != "")
                {
                    txtAlarmQuery.Text = tempquery;
                    try
                    {
                        ValidateData();
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion

        internal void txtAlarmQuery_Leave(object sender, EventArgs e)
        {
            SaveTempQuery();
        }
        private void SaveTempQuery()
        {
            // The typed query is compared with the temp query, or with the grid's query when no
            // temp query exists. Nothing is stored when they match or ValidateQueries rejects the
            // text, so the earlier temp filter remains.
            QueryFilterConverter converter = new QueryFilterConverter(GridControl.ColumnsManager.GetColumnList());
            string query = GetTempQuery();
            if (query == "") query = GridControl.AlarmQuery_Internal;
            if (txtAlarmQuery.Text.Trim().ToLower() != query.ToLower().Trim())
            {
                if (converter.ValidateQueries(txtAlarmQuery.Text.Trim()))
                {
                    string querystring = "";
                    // An empty query is stored as an empty script, but only if ValidateQueries
                    // accepted it.
                    if (txtAlarmQuery.Text.Trim() == "") querystring = "";
                    else querystring = converter.ConvertQuery(txtAlarmQuery.Text.Trim()).GetScriptForSave();
                    Filter tempfilter = new Filter("Default", querystring, GridControl.ColumnsManager.GetColumnList());
                    GridControl.UIContext.AddParameter(ContextKey.TempDefaultFilter.ToString(), tempfilter);
                }
            }
        }
        private string GetTempQuery()
        {
            // A missing filter or one that fails ValidateFilter yields an empty string, which
            // callers treat as no temp query.
            Filter tempfilter = (Filter)GridControl.UIContext.GetParameter(ContextKey.TempDefaultFilter.ToString());
            if (tempfilter != null)
            {
                QueryFilterConverter converter = new QueryFilterConverter(GridControl.ColumnsManager.GetColumnList());
                if (converter.ValidateFilter(tempfilter))
                {
                    string text = converter.ConvertFilter(tempfilter);
                    return text.Trim();
                }
            }
            return "";
        }

        private void txtDefaultAlarmComment_KeyDown(object sender, KeyEventArgs e)
        {

        }



        private void txtDefaultAlarmComment_ModifiedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs on every keystroke, so the context keeps the latest valid query the user has typed.
        /// </summary>
        private void txtAlarmQuery_TextChanged(object sender, EventArgs e)
        {
            SaveTempQuery();

        }
    }
}
