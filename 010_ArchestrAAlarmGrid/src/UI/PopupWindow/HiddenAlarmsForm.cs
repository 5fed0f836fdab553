/*
 * Lists the hide rules stored in GridControl.UIContext under ContextKey.HideRule and lets the user
 * remove selected ones. On Load, BindHiddenAlarms turns each rule into a list row, keeping the raw
 * rule type in the row's Tag and showing a type name taken from a label's text. Unhide rebuilds a
 * HideRule from each selected row's cells, removes the first matching stored rule for each, writes
 * the list back to the context, asks the grid to rebind through RebindForHide, and then rebuilds
 * the rows. The cell order written in BindHiddenAlarms and the indexes read in
 * DeleteSelectedHideRules must both follow the column order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.AlarmGrid.Common.Constants;

namespace ArchestrA.AlarmGrid.UI.PopupWindow
{
    /// <summary>
    /// Hidden items management
    /// </summary>
    public partial class HiddenAlarmsForm : BaseForm
    {
        /// <summary>
        /// Constuctor
        /// </summary>
        private HiddenAlarmsForm()
        {
            // Leaves GridControl unset, while the Load handler reads GridControl.UIContext.
            InitializeComponent();
        }

        #region Event Handlers

        /// <summary>
        /// Constuctor
        /// </summary>
        /// <param name="controlGrid"></param>
        public HiddenAlarmsForm(AlarmClient controlGrid)
        {
            InitializeComponent();
            // Only stored here; the rules are read in the Load handler, so the grid is needed
            // before the form is shown.
            GridControl = controlGrid;
        }
        /// <summary>
        /// Load event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void HiddenAlarmsForm_Load(object sender, EventArgs e)
        {
            BindHiddenAlarms();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Bind Data
        /// </summary>
        private void BindHiddenAlarms()
        {
            // Cleared first because this also runs after each Unhide; without it the rows would be
            // appended again.
            lvHiden.Items.Clear();

            List<HideRule> rules = GridControl.UIContext.GetParameter(ContextKey.HideRule.ToString()) as List<HideRule>;

            // With no rules stored the list stays empty and btnUnhide keeps its current Enabled
            // state.
            if (rules == null)
            {
                return;
            }

            foreach (HideRule rule in rules)
            {
                ListViewItem viewItem = new ListViewItem(rule.Item, 0);

                // Text is replaced just below by the displayed type name, so Tag keeps the raw
                // rule.Item that DeleteSelectedHideRules reads back.
                viewItem.Tag = rule.Item;
                viewItem.Text = GetHideType(rule.Item);
                // Cells go in column order: 1 node, 2 provider, 3 group, 4 from-priority, 5
                // to-priority, 6 name, 7 class, 8 type, 9 alarm ID; DeleteSelectedHideRules reads
                // them back by these indexes.
                viewItem.SubItems.Add(rule.Node);
                viewItem.SubItems.Add(rule.Provider);
                viewItem.SubItems.Add(rule.Group);
                // Rules whose Item equals "Group" get blank priority cells, which
                // DeleteSelectedHideRules reads back as 0.
                if (!rule.Item.Equals(HideRuleType.Group.ToString()))
                {
                    viewItem.SubItems.Add(rule.FromPriority.ToString());
                    viewItem.SubItems.Add(rule.ToPriority.ToString());
                }
                else
                {
                    viewItem.SubItems.Add("");
                    viewItem.SubItems.Add("");
                }

                viewItem.SubItems.Add(rule.Name);
                viewItem.SubItems.Add(rule.Class);
                viewItem.SubItems.Add(rule.Type);
                viewItem.SubItems.Add(rule.AlarmID);
                lvHiden.Items.Add(viewItem);
            }

            if (lvHiden.Items.Count == 0)
            {
                this.btnUnhide.Enabled = false;
            }
            else
            {
                this.btnUnhide.Enabled = true;
                // Focuses the list and selects the first row so Unhide has a target without a
                // click.
                lvHiden.Select();
                lvHiden.Items[0].Selected = true;
            }

        }

        /// <summary>
        /// Convert local filter type to type depends on the UI language.
        /// </summary>
        /// <param name="type">type string.</param>
        private string GetHideType(string type)
        {
            string strType = "";
            // Compared in lower case, so "tag" and "Tag" both map to the tag label; an unknown
            // type yields an empty string and the row's first cell shows blank.
            type = type.ToLower();
            if (type == HideRuleType.Group.ToString().ToLower())
            {
                strType = this.lblGroup.Text;
            }
            else if (type == HideRuleType.Priority.ToString().ToLower())
            {
                strType = this.lblPriority.Text;;
            }
            else if (type == HideRuleType.Record.ToString().ToLower())
            {
                strType = this.lblRecord.Text;
            }
            else if (type == HideRuleType.Tag.ToString().ToLower())
            {
                strType = this.lblTag.Text;
            }
            
            return strType;
        }

        /// <summary>
        /// Item change event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">ListViewItemSelectionChangedEventArgs</param>
        private void lvHiden_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {

            // Keeps Unhide enabled only while at least one row is selected; the event fires for
            // each row that gains or loses selection.
            if (lvHiden.SelectedItems.Count == 0)
            {
                btnUnhide.Enabled = false;
            }
            else
            {
                btnUnhide.Enabled = true;
            }

        }

        /// <summary>
        /// Close button click.
        /// </summary>
        /// <param name="sender">object.</param>
        /// <param name="e">EventArgs.</param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Unhide button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUnhide_Click(object sender, EventArgs e)
        {
            // Order matters: rules leave the context before RebindForHide so the grid rebinds with
            // the shorter list, and the rows are rebuilt last from that same context.
            if (!BeginHidingProcess())
            {
                return;
            }

            //Delete selected hide rules
            DeleteSelectedHideRules();

            //Re-bind data for hide
            GridControl.RebindForHide();

            BindHiddenAlarms();
        }

        /// <summary>
        /// delete Selected HideRules
        /// </summary>
        private void DeleteSelectedHideRules()
        {
            List<HideRule> selectedHideRuleList = new List<HideRule>();
            foreach (ListViewItem item in lvHiden.SelectedItems)
            {
                HideRule rule = new HideRule();

                rule.Item = item.Tag.ToString();
                rule.Node = item.SubItems[1].Text;
                rule.Provider = item.SubItems[2].Text;
                rule.Group = item.SubItems[3].Text;
                // A blank priority cell, as shown for group rules, becomes 0; any other text is
                // parsed as an integer.
                rule.FromPriority = item.SubItems[4].Text.Equals("") ? 0 : int.Parse(item.SubItems[4].Text);
                rule.ToPriority = item.SubItems[5].Text.Equals("") ? 0 : int.Parse(item.SubItems[5].Text);
                rule.Name = item.SubItems[6].Text;
                rule.Class = item.SubItems[7].Text;
                rule.Type = item.SubItems[8].Text;
                rule.AlarmID = item.SubItems[9].Text;

                selectedHideRuleList.Add(rule);
            }

            // With no stored list an empty one is used, so nothing matches and an empty list is
            // stored back.
            List<HideRule> hideRuleList = GridControl.UIContext.GetParameter(ContextKey.HideRule.ToString()) as List<HideRule>;
            if (hideRuleList == null)
            {
                hideRuleList = new List<HideRule>();
            }
            
            ExcludeSelectedHideRules(selectedHideRuleList, hideRuleList);
            // Stores the list back under the same key; when a list already existed,
            // ExcludeSelectedHideRules changed it in place.
            GridControl.UIContext.AddParameter(ContextKey.HideRule.ToString(), hideRuleList);
        }

        /// <summary>
        /// Before begin hide process, do some validations
        /// </summary>
        /// <returns>success or not</returns>
        private bool BeginHidingProcess()
        {
            if (lvHiden.SelectedItems.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Find items in selected item list from the hide rule list and delete them.
        /// </summary>
        /// <param name="selectedHideRuleList"></param>
        /// <param name="hideRuleList"></param>
        private void ExcludeSelectedHideRules(List<HideRule> selectedHideRuleList, List<HideRule> hideRuleList)
        {
            List<HideRule> deleteRuleList = new List<HideRule>();
            HideRule ruleInList;

            foreach (HideRule selectedRule in selectedHideRuleList)
            {
                foreach (HideRule rule in hideRuleList)
                {
                    ruleInList = rule;

                    // String fields are compared case-insensitively and priorities exactly; the
                    // break means each selected row adds at most one stored rule to remove, even
                    // when several stored rules match.
                    if (ruleInList.Item.ToLower().Equals(selectedRule.Item.ToLower())
                        && ruleInList.Provider.ToLower().Equals(selectedRule.Provider.ToLower())
                        && ruleInList.Group.ToLower().Equals(selectedRule.Group.ToLower())
                        && ruleInList.FromPriority == selectedRule.FromPriority
                        && ruleInList.ToPriority == selectedRule.ToPriority
                        && ruleInList.Name.ToLower().Equals(selectedRule.Name.ToLower())
                        && ruleInList.Class.ToLower().Equals(selectedRule.Class.ToLower())
                        && ruleInList.Type.ToLower().Equals(selectedRule.Type.ToLower())
                        && ruleInList.AlarmID.ToLower().Equals(selectedRule.AlarmID.ToLower())
                        && ruleInList.Node.ToLower().Equals(selectedRule.Node.ToLower()))
                    {
                        deleteRuleList.Add(ruleInList);
                        break;
                    }
                }

            }
            // Removal runs after the scan because removing from hideRuleList while enumerating it
            // would throw InvalidOperationException.
            foreach (HideRule rule in deleteRuleList)
            {
                ruleInList = rule;
                hideRuleList.Remove(ruleInList);
            }

        }

        #endregion
    }
}
