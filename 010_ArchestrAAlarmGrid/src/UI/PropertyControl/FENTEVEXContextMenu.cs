/*
 * A right-click menu for an alarm grid, whose items acknowledge, shelve, unshelve, hide, unhide,
 * sort, freeze, requery and otherwise act on the rows of the AlarmClient it is bound to. Which
 * items are visible comes from the grid's ContextMenu configuration through SetItem. Which items
 * are enabled is recomputed each time the menu opens, from row counts, the selection, an in-flight
 * query, the client mode, the frozen state, the hidden count and a cap on hide rules. Every leaf
 * item's click goes through one shared handler, which matches the sender to a field and calls the
 * matching RuntimeAction method. The grid must be set and ShowContextMenu must be true before the
 * menu will show.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.Logic.RuleManager;
using ArchestrA.AlarmGrid.UI.Action;
using ArchestrA.AlarmGrid.UI.Grid;

namespace ArchestrA.AlarmGrid.UI.PropertyControl
{
    /// <summary>
    /// Every item is created once in InitializeComponent and reused across openings, so values
    /// written to Visible, Enabled and Checked persist until the next SetItem or Opening pass
    /// overwrites them.
    /// </summary>
    internal class FENTEVEXContextMenu : ContextMenuStrip
    {
        /// <summary>
        /// The grid whose configuration drives visibility and whose counts and rule manager drive
        /// enablement; when null, the menu hides itself and cancels opening.
        /// </summary>
        private AlarmClient m_ControlGrid;
        private ToolStripMenuItem HideSelected;
        private ToolStripMenuItem AckOthers;
        private ToolStripMenuItem HideOthers;        
        private ToolStripMenuItem AckSelected;   
        private ToolStripMenuItem AckAll;
        private ToolStripMenuItem AckVisible;
        private ToolStripMenuItem AckSelectedGroups;
        private ToolStripMenuItem AckSelectedTags;
        private ToolStripMenuItem AckSelectedPriorities;
        private ToolStripMenuItem HideAll;
        private ToolStripMenuItem HideVisible;
        private ToolStripMenuItem ShowHidden;
        private ToolStripMenuItem HideSelectedGroups;
        private ToolStripMenuItem HideSelectedTags;
        private ToolStripMenuItem HideSelectedPriorities;       
        private ToolStripMenuItem UnhideAll;
        private ToolStripMenuItem Sort;
        private ToolStripMenuItem QueryFilters;
        private ToolStripMenuItem Freeze;        
        private ToolStripMenuItem Statistics;
        private ToolStripMenuItem Refresh;
        private ToolStripMenuItem ResetWidths;
        private ToolStripMenuItem ShelveSelected;
        private ToolStripMenuItem ShelveOthers;
        private ToolStripMenuItem ShelveAll;
        private ToolStripMenuItem ShelveVisible;
        private ToolStripMenuItem ShelveSelectedGroups;
        private ToolStripMenuItem ShelveSelectedTags;
        private ToolStripMenuItem ShelveSelectedPriorities;
        private ToolStripMenuItem ShelveSelectedSeverities;
        private ToolStripMenuItem UnshelveSelected;
        private ToolStripMenuItem UnshelveOthers;
        private ToolStripMenuItem UnshelveAll;
        private ToolStripMenuItem UnshelveVisible;
        private ToolStripMenuItem UnshelveSelectedGroups;
        private ToolStripMenuItem UnshelveSelectedTags;
        private ToolStripMenuItem UnshelveSelectedPriorities;
        private ToolStripMenuItem UnshelveSelectedSeverities;    

        public AlarmClient ControlGrid
        {
            get
            {
                return m_ControlGrid;
            }
            set
            {
                m_ControlGrid = value;
            }
        }
        /// <summary>
        /// Handle of a query started elsewhere, set through SetAsyncResult; while it is non-null
        /// and not completed, opening disables Refresh, ResetWidths and QueryFilters.
        /// </summary>
        IAsyncResult QueryExecutingNow = null;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the items only; no visibility is applied until ControlGrid is set and SetItem or
        /// an opening runs.
        /// </summary>
        public FENTEVEXContextMenu()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so every item exists before SetItem reads
        /// the configuration and writes the items' Visible flags.
        /// </summary>
        public FENTEVEXContextMenu(AlarmClient grid)
            : this()
        {
            m_ControlGrid = grid;
            SetItem();
        }

        /// <summary>
        /// Re-applies visibility, for use after the grid's ContextMenu configuration changes,
        /// without waiting for the next opening.
        /// </summary>
        public void ResetItems()
        {
            SetItem();
        }

        /// <summary>
        /// Set the query progress to cancel refresh and reset buttons
        /// </summary>
        public void SetAsyncResult(IAsyncResult ar)
        {
            // Passing null, or a result that is already completed, lets Refresh, ResetWidths and
            // QueryFilters be enabled at the next opening.
            QueryExecutingNow = ar;
        }

        /// <summary>
        /// Copies visibility flags from ControlGrid.ContextMenu onto the items. Each submenu parent
        /// (acknowledge, hide, shelve, unshelve "others") is shown only when its own flag is on and
        /// at least one of its children is configured, so an empty submenu never appears. When a
        /// parent flag is off, its children are left untouched but stay unreachable because the
        /// parent is hidden.
        /// </summary>
        public void SetItem()
        {
            // Same guard as in Opening: no grid, no configuration or ShowContextMenu false hides
            // the strip and leaves every item flag unchanged.
            if (ControlGrid == null || ControlGrid.ContextMenu == null || !ControlGrid.ShowContextMenu)
            {
                this.Visible = false;
                return;
            }

            // When IsDistributeAlarm returns false, the row-level acknowledge, hide, shelve,
            // unshelve, show-hidden, freeze and statistics entries are forced hidden whatever the
            // configuration says; sort, favorites, requery and reset still follow the
            // configuration below.
            if (!m_ControlGrid.IsDistributeAlarm())
            {
                // handle context menu action for historical events            
                AckSelected.Visible = false;
                AckOthers.Visible = false;
                HideSelected.Visible = false;
                HideOthers.Visible = false;
                ShowHidden.Visible = false;
                Freeze.Visible = false;
                Statistics.Visible = false;
                ShelveSelected.Visible = false;
                ShelveOthers.Visible = false;
                UnshelveSelected.Visible = false;
                UnshelveOthers.Visible = false;

            }
            else
            {
                AckSelected.Visible = ControlGrid.ContextMenu.AckSelected;

                if (ControlGrid.ContextMenu.AckOthers)
                {
                    // Example: AckOthers true but AckAll, AckVisible and the three selected-by
                    // options all false yields a hidden parent, since it would open an empty
                    // submenu.
                    AckOthers.Visible =
                        (ControlGrid.ContextMenu.AckAll ||
                         ControlGrid.ContextMenu.AckVisible ||
                         ControlGrid.ContextMenu.AckSelectedGroups ||
                         ControlGrid.ContextMenu.AckSelectedTags
                         || ControlGrid.ContextMenu.AckSelectedPriorities
                        );

                    AckAll.Visible = ControlGrid.ContextMenu.AckAll;
                    AckVisible.Visible = ControlGrid.ContextMenu.AckVisible;
                    AckSelectedGroups.Visible = ControlGrid.ContextMenu.AckSelectedGroups;
                    AckSelectedTags.Visible = ControlGrid.ContextMenu.AckSelectedTags;
                    AckSelectedPriorities.Visible = ControlGrid.ContextMenu.AckSelectedPriorities;
                }
                else
                    AckOthers.Visible = false;

                // Shelve and unshelve follow the same parent-and-children pattern, with severities
                // as an extra child option.
                SetShelveUnShelveItmes();

                HideSelected.Visible = ControlGrid.ContextMenu.HideSelected;
                if (ControlGrid.ContextMenu.HideOthers)
                {
                    // Unlike the acknowledge parent, the hide parent is also shown when only
                    // UnhideAll is configured, because UnhideAll sits in the same submenu.
                    HideOthers.Visible =
                        (ControlGrid.ContextMenu.HideAll ||
                         ControlGrid.ContextMenu.HideVisible ||
                         ControlGrid.ContextMenu.HideSelectedGroups || 
                         ControlGrid.ContextMenu.HideSelectedTags  || 
                         ControlGrid.ContextMenu.HideSelectedPriorities)
                        || ControlGrid.ContextMenu.UnhideAll;

                    HideAll.Visible = ControlGrid.ContextMenu.HideAll;
                    HideVisible.Visible = ControlGrid.ContextMenu.HideVisible;
                    HideSelectedGroups.Visible = ControlGrid.ContextMenu.HideSelectedGroups;
                    HideSelectedTags.Visible = ControlGrid.ContextMenu.HideSelectedTags;
                    HideSelectedPriorities.Visible = ControlGrid.ContextMenu.HideSelectedPriorities;                    
                    UnhideAll.Visible = ControlGrid.ContextMenu.UnhideAll;
                }
                else
                    HideOthers.Visible = false;

                // ShowHidden reads the Hidden flag and QueryFilters below reads Favorites, so
                // configuration names and item names differ here.
                ShowHidden.Visible = ControlGrid.ContextMenu.Hidden;
                Freeze.Visible = ControlGrid.ContextMenu.Freeze;              
                Statistics.Visible = ControlGrid.ContextMenu.Statistics;
                
            }
            // These four are set on both branches, for every grid that passes the guard.
            Sort.Visible = ControlGrid.ContextMenu.Sort;
            QueryFilters.Visible = ControlGrid.ContextMenu.Favorites;
            Refresh.Visible = ControlGrid.ContextMenu.Requery;
            ResetWidths.Visible = ControlGrid.ContextMenu.Reset;
        }

        /// <summary>
        /// Applies the shelve and unshelve flags; it is called only from the branch of SetItem
        /// where IsDistributeAlarm is true.
        /// </summary>
        private void SetShelveUnShelveItmes()
        {
            ShelveSelected.Visible = ControlGrid.ContextMenu.ShelveSelected;

            if (ControlGrid.ContextMenu.ShelveOthers)
            {
                ShelveOthers.Visible =
                    (ControlGrid.ContextMenu.ShelveAll ||
                     ControlGrid.ContextMenu.ShelveVisible ||
                     ControlGrid.ContextMenu.ShelveSelectedGroups ||
                     ControlGrid.ContextMenu.ShelveSelectedTags ||
                     ControlGrid.ContextMenu.ShelveSelectedPriorities
                     || ControlGrid.ContextMenu.ShelveSelectedSeverities
                    );

                ShelveAll.Visible = ControlGrid.ContextMenu.ShelveAll;
                ShelveVisible.Visible = ControlGrid.ContextMenu.ShelveVisible;
                ShelveSelectedGroups.Visible = ControlGrid.ContextMenu.ShelveSelectedGroups;
                ShelveSelectedTags.Visible = ControlGrid.ContextMenu.ShelveSelectedTags;
                ShelveSelectedPriorities.Visible = ControlGrid.ContextMenu.ShelveSelectedPriorities;
                ShelveSelectedSeverities.Visible = ControlGrid.ContextMenu.ShelveSelectedSeverities;
            }
            else
            {
                ShelveOthers.Visible = false;
            }

            UnshelveSelected.Visible = ControlGrid.ContextMenu.UnshelveSelected;
            if (ControlGrid.ContextMenu.UnshelveOthers)
            {
                UnshelveOthers.Visible =(
                    ControlGrid.ContextMenu.UnshelveAll ||
                    ControlGrid.ContextMenu.UnshelveVisible ||
                    ControlGrid.ContextMenu.UnshelveSelectedGroups ||
                    ControlGrid.ContextMenu.UnshelveSelectedTags ||
                    ControlGrid.ContextMenu.UnshelveSelectedPriorities
                    || ControlGrid.ContextMenu.UnshelveSelectedSeverities
                   );

                UnshelveAll.Visible = ControlGrid.ContextMenu.UnshelveAll;
                UnshelveVisible.Visible = ControlGrid.ContextMenu.UnshelveVisible;
                UnshelveSelectedGroups.Visible = ControlGrid.ContextMenu.UnshelveSelectedGroups;
                UnshelveSelectedTags.Visible = ControlGrid.ContextMenu.UnshelveSelectedTags;
                UnshelveSelectedPriorities.Visible = ControlGrid.ContextMenu.UnshelveSelectedPriorities;
                UnshelveSelectedSeverities.Visible = ControlGrid.ContextMenu.UnshelveSelectedSeverities;
            }
            else
            {
                UnshelveOthers.Visible = false;
            }
        }


        /// <summary>
        /// A fresh RuntimeAction bound to the current grid is made per click. Submenu parents have
        /// no Click handler wired, so only leaf items arrive here; the sender is matched by
        /// reference, and a sender matching no field does nothing.
        /// </summary>
        private void MenuItem_Click(object sender, EventArgs e)
        {
            RuntimeAction action = new RuntimeAction(ControlGrid);

            var item = sender as ToolStripMenuItem;
            if (item == AckAll) action.AckAll();
            else if (item == AckSelected) action.AckSelected();
            else if (item == AckSelectedGroups) action.AckSelectedGroups();
            else if (item == AckSelectedPriorities) action.AckSelectedPriorities();
            else if (item == AckSelectedTags) action.AckSelectedTags();
            else if (item == AckVisible) action.AckVisible();        
            else if (item == Freeze)
            {
                // toggle it's value    
                Freeze.Checked = !Freeze.Checked;
                // The check mark is flipped before the action runs; the next opening overwrites it
                // from AlarmStatusManager.IsFrozen, so the mark follows the grid's real frozen
                // state.
                action.Freeze();
            }
            else if (item == HideAll) action.HideAll();
            else if (item == HideSelected) action.HideSelected();
            else if (item == HideSelectedGroups) action.HideSelectedGroups();
            else if (item == HideSelectedPriorities) action.HideSelectedPriorities();
            else if (item == HideSelectedTags) action.HideSelectedTags();
            else if (item == HideVisible) action.HideVisible();
            else if (item == QueryFilters) action.QueryFilters();
            else if (item == Refresh) action.Requery();
            else if (item == ResetWidths) action.ResetWidths();
            else if (item == ShowHidden) action.ShowHidden();
            else if (item == Sort) action.Sort();
            else if (item == Statistics) action.Statistics();
            else if (item == UnhideAll) action.UnhideAll();
            else if (item == ShelveAll) action.ShelveAll();
            else if (item == ShelveSelected) action.ShelveSelected();
            else if (item == ShelveSelectedGroups) action.ShelveSelectedGroups();
            else if (item == ShelveSelectedPriorities) action.ShelveSelectedPriorities();
            else if (item == ShelveSelectedTags) action.ShelveSelectedTags();
            else if (item == ShelveVisible) action.ShelveVisible();
            else if (item == ShelveSelectedSeverities) action.ShelveSelectedSeverities();
            else if (item == UnshelveAll) action.UnshelveAll();
            else if (item == UnshelveSelected) action.UnshelveSelected();
            else if (item == UnshelveSelectedGroups) action.UnshelveSelectedGroups();
            else if (item == UnshelveSelectedPriorities) action.UnshelveSelectedPriorities();
            else if (item == UnshelveSelectedTags) action.UnshelveSelectedTags();
            else if (item == UnshelveVisible) action.UnshelveVisible();
            else if (item == UnshelveSelectedSeverities) action.UnshelveSelectedSeverities();
        }

        /// <summary>
        /// Check the grid status and enable the menu items
        /// </summary>
        private void FENTEVEXContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {           
            // reset all items - Visible              
            SetItem();                

            // SetItem has just refreshed visibility, and this guard then cancels the opening so an
            // unconfigured grid shows no menu at all. From here on, every item starts enabled and
            // each later rule only switches items off, so the rules combine as an AND. The Shelve
            // and Unshelve re-evaluation and the early return on the hide cap are the places where
            // order matters.
            if (ControlGrid == null || ControlGrid.ContextMenu == null || !ControlGrid.ShowContextMenu)
            {
                e.Cancel = true;
                return;
            }

            // reset all items - Enabled
            // reset 2nd level item's
            foreach (ToolStripMenuItem item in Items)
            {
                // Enable it 
                item.Enabled = true;

                // check later levels
                if (item.HasDropDownItems)
                {                   
                    // Only one level below the top is reset, which covers every submenu built in
                    // InitializeComponent since none nests deeper.
                    foreach (ToolStripMenuItem subItem in item.DropDownItems)
                    {                      
                        subItem.Enabled = true;
                    }
                }
            }

            // Snapshots of TotalRowCount and SelectedCount, taken once; a zero or negative count
            // leaves its flag false and disables the whole-grid or selection-based items below.
            bool AckHideAllHasTotalRows = false;  // the Ack other all, Hide other all will affect total rows. They should be disable when total rows less or equal 0
            bool AckHideSelectionHasSelectedRow = false; // the Ack selection will affect selected rows. It should be disable when selected rows less or equal 0
            // enable all
            if (0 < m_ControlGrid.TotalRowCount)
                AckHideAllHasTotalRows = true;

            if (0 < m_ControlGrid.SelectedCount)
                AckHideSelectionHasSelectedRow = true;

            // Check for asynch query, As we use same grid for showing both configured and executed query in split view
            // we need to stick to single button. Hence disable based on execution
            if (QueryExecutingNow != null && !QueryExecutingNow.IsCompleted)
            {
                // IsCompleted is polled only at opening, so if the query finishes while the menu
                // is open these items stay disabled until the menu is opened again.
                Refresh.Enabled = false; // for filter change we disable refresh.//Or if actual query execution in progress
                ResetWidths.Enabled = false;  // same behaivour as refresh
                QueryFilters.Enabled = false;
            }

            // Disable menu action which has been displayed to historical clients            
            if (m_ControlGrid.ClientMode != 1)
            {
                // Any ClientMode other than 1 disables every acknowledge, shelve and unshelve
                // item, both top level and in submenus, while leaving them visible.
                AckSelected.Enabled = false;
                AckOthers.Enabled = false;
                AckAll.Enabled = false;
                AckVisible.Enabled = false;           
                AckSelectedGroups.Enabled = false;
                AckSelectedTags.Enabled = false;
                AckSelectedPriorities.Enabled = false;

                ShelveSelected.Enabled = false;
                ShelveOthers.Enabled = false;
                ShelveVisible.Enabled = false;
                ShelveAll.Enabled = false;
                ShelveSelectedGroups.Enabled = false;
                ShelveSelectedPriorities.Enabled = false;
                ShelveSelectedTags.Enabled = false;
                ShelveSelectedSeverities.Enabled = false;

                UnshelveSelected.Enabled = false;
                UnshelveOthers.Enabled = false;
                UnshelveVisible.Enabled = false;
                UnshelveAll.Enabled = false;
                UnshelveSelectedGroups.Enabled = false;
                UnshelveSelectedPriorities.Enabled = false;
                UnshelveSelectedTags.Enabled = false;
                UnshelveSelectedSeverities.Enabled = false;				
            }
            // if no selected 

            if (!AckHideSelectionHasSelectedRow)
            {
                // With nothing selected, every item that acts on the selection, or on the groups,
                // tags, priorities or severities drawn from it, is disabled.
                HideSelected.Enabled = false;
                AckSelected.Enabled = false;
                AckSelectedGroups.Enabled = false;
                AckSelectedPriorities.Enabled = false;
                AckSelectedTags.Enabled = false;

                ShelveSelected.Enabled = false;
                ShelveSelectedGroups.Enabled = false;
                ShelveSelectedPriorities.Enabled = false;
                ShelveSelectedTags.Enabled = false;
                ShelveSelectedSeverities.Enabled = false;

                UnshelveSelected.Enabled = false;
                UnshelveSelectedGroups.Enabled = false;
                UnshelveSelectedPriorities.Enabled = false;
                UnshelveSelectedTags.Enabled = false;
                UnshelveSelectedSeverities.Enabled = false;                

                HideSelectedGroups.Enabled = false;
                HideSelectedTags.Enabled = false;
                HideSelectedPriorities.Enabled = false;
            }

            // With no rows at all, the whole-grid and visible-row actions, their submenu parents,
            // Sort and Freeze are disabled; HideOthers stays enabled so that UnhideAll inside it
            // can still be reached.
            if (!AckHideAllHasTotalRows)
            {
                AckAll.Enabled = false;
                HideAll.Enabled = false;
                HideVisible.Enabled = false;
                AckVisible.Enabled = false;

                ShelveAll.Enabled = false;
                ShelveOthers.Enabled = false;
                ShelveVisible.Enabled = false;

                UnshelveAll.Enabled = false;
                UnshelveOthers.Enabled = false;
                UnshelveVisible.Enabled = false;
                
                Sort.Enabled = false;
                Freeze.Enabled = false;
                AckOthers.Enabled = false;
            }
            
            if (ShelveSelected.Enabled || UnshelveSelected.Enabled)
            {
                // Every earlier rule switches these two off together, so reaching here means both
                // are enabled; each is then decided separately by HasShelveAlarm and
                // HasUnshelveAlarm.
                RuntimeAction action = new RuntimeAction(ControlGrid);
                this.ShelveSelected.Enabled = action.HasShelveAlarm();
                this.UnshelveSelected.Enabled = action.HasUnshelveAlarm();
            }

            // modify menu action state based on grid status
            //If total hidden is 0 then disable unhide all and show hidden, as this would confuse the user
            Freeze.Checked = ControlGrid.AlarmStatusManager.IsFrozen();
            //If frozen,then disable show hidden, so that it keeps the list of alarm intact
            if (ControlGrid.AlarmStatusManager.IsFrozen())
            {
                // Freezing blocks ShowHidden independently of the hidden-count check that follows;
                // either one is enough to disable it.
                ShowHidden.Enabled = false;
            }
            // A hidden count of zero or less disables both ShowHidden and UnhideAll.
            if (ControlGrid.HiddenAlarms <= 0)
            {
                ShowHidden.Enabled = false;
                UnhideAll.Enabled = false;
            }          

            // Each hide check below adds the rules a hide would create to the existing rule count,
            // and disables the item when the sum is strictly greater than this cap.
            const int TotalHideRuleLimit = 300;    // Limit the hide rule count to 300

            int HideRuleCount = m_ControlGrid.HideRuleManager.GetHideRuleCount();
            // Being already over the cap disables all six hide actions and returns, skipping the
            // per-action checks. At exactly 300 this return is not taken, but any check below that
            // adds at least one rule then disables its item.
            if (HideRuleCount > TotalHideRuleLimit)
            {
                HideAll.Enabled = false;
                HideSelected.Enabled = false;
                HideSelectedGroups.Enabled = false;
                HideSelectedPriorities.Enabled = false;
                HideSelectedTags.Enabled = false;
                HideVisible.Enabled = false;
                return;
            }

            // if the visible alarm rows will over limit of hide rules
            if (HideAll.Enabled)
            {
                // One rule per row is counted. Example: 280 existing rules and a RowCount of 25
                // give 305, which is over 300, so HideAll is disabled; a RowCount of 20 gives
                // exactly 300 and keeps it enabled.
                if (m_ControlGrid.RowCount + HideRuleCount > TotalHideRuleLimit)
                    HideAll.Enabled = false;
            }
           
            // if the selected alarm rows will over limit of hide rules
            if (HideSelected.Enabled)
            {
                if (m_ControlGrid.SelectedCount + HideRuleCount > TotalHideRuleLimit)
                    HideSelected.Enabled = false;
            }
           
            if (HideVisible.Enabled)
            {
                // Counts only the rows in the grid's active scroll region, rather than all rows.
                if (m_ControlGrid.GetGridFENTEVEX().ActiveRowScrollRegion.VisibleRows.Count + HideRuleCount > TotalHideRuleLimit)
                    HideVisible.Enabled = false;
            }
            
            // check to ensure the hide rule after hided would not be over the limit 
            List<HideRule> rawHideRuleList = new List<HideRule>();
            // The selection is read once and reused for the group, priority and tag passes below;
            // each pass turns every selected row into one candidate rule.
            SelectedRowsCollection selectedRows = m_ControlGrid.GetGridFENTEVEX().Selected.Rows;
            // Holds the distinct rules for the current pass; both lists are cleared before the
            // priority and tag passes, so counts never carry over from one pass to the next.
            List<HideRule> NewHideRuleList = new List<HideRule>();
            // Used only for its duplicate test among the candidate rules.
            IRuleManager ruleManager = new RuleManager();

            if (HideSelectedGroups.Enabled)
            {   
                foreach (UltraGridRow row in selectedRows)
                {
                    HideRule hideRule = m_ControlGrid.HideRuleManager.GetHideRuleFromRow(row, HideRuleType.Group);
                    rawHideRuleList.Add(hideRule);
                }

                foreach (HideRule hideRule in rawHideRuleList)
                {
                    // Rows sharing a group yield matching rules, so only distinct ones are
                    // counted. Example: 12 selected rows across 3 groups give 12 raw rules but 3
                    // new ones. With 297 existing rules the sum is 300 and the item stays enabled,
                    // while 298 gives 301 and disables it.
                    bool isDuplicate = ruleManager.HideRuleInHideRuleList(hideRule, NewHideRuleList);
                    if (!isDuplicate)
                    {
                        NewHideRuleList.Add(hideRule);
                    }
                }
                if (NewHideRuleList.Count + HideRuleCount > TotalHideRuleLimit)
                {
                    HideSelectedGroups.Enabled = false;
                }
            }

            // Same counting as for groups, but each row yields a rule of the Priority type.
            if (HideSelectedPriorities.Enabled)
            {
                rawHideRuleList.Clear();
                NewHideRuleList.Clear();

                foreach (UltraGridRow row in selectedRows)
                {
                    HideRule hideRule = m_ControlGrid.HideRuleManager.GetHideRuleFromRow(row, HideRuleType.Priority);
                    rawHideRuleList.Add(hideRule);
                }

                foreach (HideRule hideRule in rawHideRuleList)
                {
                    bool isDuplicate = ruleManager.HideRuleInHideRuleList(hideRule, NewHideRuleList);
                    if (!isDuplicate)
                    {
                        NewHideRuleList.Add(hideRule);
                    }
                }
                if (NewHideRuleList.Count + HideRuleCount > TotalHideRuleLimit)
                {
                    HideSelectedPriorities.Enabled = false;
                }
            }

            // Same counting again for tags; this is the last rule, so the menu opens with whatever
            // state the passes above leave.
            if (HideSelectedTags.Enabled)
            {
                rawHideRuleList.Clear();
                NewHideRuleList.Clear();

                foreach (UltraGridRow row in selectedRows)
                {
                    HideRule hideRule = m_ControlGrid.HideRuleManager.GetHideRuleFromRow(row, HideRuleType.Tag);
                    rawHideRuleList.Add(hideRule);
                }

                foreach (HideRule hideRule in rawHideRuleList)
                {
                    bool isDuplicate = ruleManager.HideRuleInHideRuleList(hideRule, NewHideRuleList);
                    if (!isDuplicate)
                    {
                        NewHideRuleList.Add(hideRule);
                    }
                }
                if (NewHideRuleList.Count + HideRuleCount > TotalHideRuleLimit)
                {
                    HideSelectedTags.Enabled = false;
                }
            }
        }

        /// <summary>
        /// When called from code, disposes the container if one was set, then lets the base strip
        /// dispose its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every item and applies text and other properties from the class's resources,
        /// keyed by each item's Name. Every leaf item's Click is wired to MenuItem_Click, and the
        /// whole-grid, visible, group, tag, priority and severity items are nested under the four
        /// "Others" parents. The top-level items are added in display order and the Opening handler
        /// is attached, with SuspendLayout and ResumeLayout holding layout until all items are in
        /// place.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new
            System.ComponentModel.ComponentResourceManager(typeof(FENTEVEXContextMenu));
            this.HideSelected = new System.Windows.Forms.ToolStripMenuItem();
            this.AckOthers = new System.Windows.Forms.ToolStripMenuItem();
            this.AckAll = new System.Windows.Forms.ToolStripMenuItem();
            this.AckVisible = new System.Windows.Forms.ToolStripMenuItem();
            this.AckSelectedGroups = new System.Windows.Forms.ToolStripMenuItem();
            this.AckSelectedTags = new System.Windows.Forms.ToolStripMenuItem();
            this.AckSelectedPriorities = new System.Windows.Forms.ToolStripMenuItem();
            this.HideOthers = new System.Windows.Forms.ToolStripMenuItem();
            this.HideAll = new System.Windows.Forms.ToolStripMenuItem();
            this.HideVisible = new System.Windows.Forms.ToolStripMenuItem();
            this.HideSelectedGroups = new System.Windows.Forms.ToolStripMenuItem();
            this.HideSelectedTags = new System.Windows.Forms.ToolStripMenuItem();
            this.HideSelectedPriorities = new System.Windows.Forms.ToolStripMenuItem();
            this.UnhideAll = new System.Windows.Forms.ToolStripMenuItem();
            this.AckSelected = new System.Windows.Forms.ToolStripMenuItem();
            this.ShowHidden = new System.Windows.Forms.ToolStripMenuItem();
            this.Sort = new System.Windows.Forms.ToolStripMenuItem();
            this.QueryFilters = new System.Windows.Forms.ToolStripMenuItem();
            this.Freeze = new System.Windows.Forms.ToolStripMenuItem();
            this.Statistics = new System.Windows.Forms.ToolStripMenuItem();
            this.Refresh = new System.Windows.Forms.ToolStripMenuItem();
            this.ResetWidths = new System.Windows.Forms.ToolStripMenuItem();
            this.ShelveSelected = new System.Windows.Forms.ToolStripMenuItem();
            this.ShelveOthers = new System.Windows.Forms.ToolStripMenuItem();
            this.ShelveAll = new System.Windows.Forms.ToolStripMenuItem();
            this.ShelveVisible = new System.Windows.Forms.ToolStripMenuItem();
            this.ShelveSelectedGroups = new System.Windows.Forms.ToolStripMenuItem();
            this.ShelveSelectedTags = new System.Windows.Forms.ToolStripMenuItem();
            this.ShelveSelectedPriorities = new System.Windows.Forms.ToolStripMenuItem();
            this.ShelveSelectedSeverities = new System.Windows.Forms.ToolStripMenuItem();
            this.UnshelveSelected = new System.Windows.Forms.ToolStripMenuItem();
            this.UnshelveOthers = new System.Windows.Forms.ToolStripMenuItem();
            this.UnshelveAll = new System.Windows.Forms.ToolStripMenuItem();
            this.UnshelveVisible = new System.Windows.Forms.ToolStripMenuItem();
            this.UnshelveSelectedGroups = new System.Windows.Forms.ToolStripMenuItem();
            this.UnshelveSelectedTags = new System.Windows.Forms.ToolStripMenuItem();
            this.UnshelveSelectedPriorities = new System.Windows.Forms.ToolStripMenuItem();
            this.UnshelveSelectedSeverities = new System.Windows.Forms.ToolStripMenuItem();
            this.SuspendLayout();
            // 
            // HideSelected
            // 
            this.HideSelected.Name = "HideSelected";
            resources.ApplyResources(this.HideSelected, "HideSelected");
            this.HideSelected.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // AckOthers
            // 
            this.AckOthers.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AckAll,
            this.AckVisible,
            this.AckSelectedGroups,
            this.AckSelectedTags,
            this.AckSelectedPriorities});
            this.AckOthers.Name = "AckOthers";
            resources.ApplyResources(this.AckOthers, "AckOthers");
            // 
            // AckAll
            // 
            this.AckAll.Name = "AckAll";
            resources.ApplyResources(this.AckAll, "AckAll");
            this.AckAll.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // AckVisible
            // 
            this.AckVisible.Name = "AckVisible";
            resources.ApplyResources(this.AckVisible, "AckVisible");
            this.AckVisible.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // AckSelectedGroups
            // 
            this.AckSelectedGroups.Name = "AckSelectedGroups";
            resources.ApplyResources(this.AckSelectedGroups, "AckSelectedGroups");
            this.AckSelectedGroups.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // AckSelectedTags
            // 
            this.AckSelectedTags.Name = "AckSelectedTags";
            resources.ApplyResources(this.AckSelectedTags, "AckSelectedTags");
            this.AckSelectedTags.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // AckSelectedPriorities
            // 
            this.AckSelectedPriorities.Name = "AckSelectedPriorities";
            resources.ApplyResources(this.AckSelectedPriorities, "AckSelectedPriorities");
            this.AckSelectedPriorities.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // ShelveAll
            // 
            this.ShelveAll.Name = "ShelveAll";
            resources.ApplyResources(this.ShelveAll, "ShelveAll");
            this.ShelveAll.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // ShelveVisible
            // 
            this.ShelveVisible.Name = "ShelveVisible";
            resources.ApplyResources(this.ShelveVisible, "ShelveVisible");
            this.ShelveVisible.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // ShelveSelectedGroups
            // 
            this.ShelveSelectedGroups.Name = "ShelveSelectedGroups";
            resources.ApplyResources(this.ShelveSelectedGroups, "ShelveSelectedGroups");
            this.ShelveSelectedGroups.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // ShelveSelectedTags
            // 
            this.ShelveSelectedTags.Name = "ShelveSelectedTags";
            resources.ApplyResources(this.ShelveSelectedTags, "ShelveSelectedTags");
            this.ShelveSelectedTags.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // ShelveSelectedPriorities
            // 
            this.ShelveSelectedPriorities.Name = "ShelveSelectedPriorities";
            resources.ApplyResources(this.ShelveSelectedPriorities, "ShelveSelectedPriorities");
            this.ShelveSelectedPriorities.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // ShelveSelectedSeverities
            // 
            this.ShelveSelectedSeverities.Name = "ShelveSelectedSeverities";
            resources.ApplyResources(this.ShelveSelectedSeverities, "ShelveSelectedSeverities");
            this.ShelveSelectedSeverities.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // ShelveSelected
            // 
            this.ShelveSelected.Name = "ShelveSelected";
            resources.ApplyResources(this.ShelveSelected, "ShelveSelected");
            this.ShelveSelected.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // ShelveOthers
            // 
            this.ShelveOthers.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ShelveAll,
            this.ShelveVisible,
            this.ShelveSelectedGroups,
            this.ShelveSelectedTags,
            this.ShelveSelectedPriorities,
            this.ShelveSelectedSeverities});
            this.ShelveOthers.Name = "ShelveOthers";
            resources.ApplyResources(this.ShelveOthers, "ShelveOthers");
            // 
            // UnshelveAll
            // 
            this.UnshelveAll.Name = "UnshelveAll";
            resources.ApplyResources(this.UnshelveAll, "UnshelveAll");
            this.UnshelveAll.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // UnshelveVisible
            // 
            this.UnshelveVisible.Name = "UnshelveVisible";
            resources.ApplyResources(this.UnshelveVisible, "UnshelveVisible");
            this.UnshelveVisible.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // UnshelveSelectedGroups
            // 
            this.UnshelveSelectedGroups.Name = "UnshelveSelectedGroups";
            resources.ApplyResources(this.UnshelveSelectedGroups, "UnshelveSelectedGroups");
            this.UnshelveSelectedGroups.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // UnshelveSelectedTags
            // 
            this.UnshelveSelectedTags.Name = "UnshelveSelectedTags";
            resources.ApplyResources(this.UnshelveSelectedTags, "UnshelveSelectedTags");
            this.UnshelveSelectedTags.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // UnshelveSelectedPriorities
            // 
            this.UnshelveSelectedPriorities.Name = "UnshelveSelectedPriorities";
            resources.ApplyResources(this.UnshelveSelectedPriorities, "UnshelveSelectedPriorities");
            this.UnshelveSelectedPriorities.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // UnshelveSelectedSeverities
            // 
            this.UnshelveSelectedSeverities.Name = "UnshelveSelectedSeverities";
            resources.ApplyResources(this.UnshelveSelectedSeverities, "UnshelveSelectedSeverities");
            this.UnshelveSelectedSeverities.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // UnshelveSelected
            // 
            this.UnshelveSelected.Name = "UnshelveSelected";
            resources.ApplyResources(this.UnshelveSelected, "UnshelveSelected");
            this.UnshelveSelected.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // UnshelveOthers
            // 
            this.UnshelveOthers.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.UnshelveAll,
            this.UnshelveVisible,
            this.UnshelveSelectedGroups,
            this.UnshelveSelectedTags,
            this.UnshelveSelectedPriorities,
            this.UnshelveSelectedSeverities});
            this.UnshelveOthers.Name = "UnshelveOthers";
            resources.ApplyResources(this.UnshelveOthers, "UnshelveOthers");

            // 
            // HideOthers
            // 
            this.HideOthers.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.HideAll,
            this.HideVisible,
            this.HideSelectedGroups,
            this.HideSelectedTags,
            this.HideSelectedPriorities,
            this.UnhideAll});
            this.HideOthers.Name = "HideOthers";
            resources.ApplyResources(this.HideOthers, "HideOthers");
            // 
            // HideAll
            // 
            this.HideAll.Name = "HideAll";
            resources.ApplyResources(this.HideAll, "HideAll");
            this.HideAll.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // HideVisible
            // 
            this.HideVisible.Name = "HideVisible";
            resources.ApplyResources(this.HideVisible, "HideVisible");
            this.HideVisible.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // HideSelectedGroups
            // 
            this.HideSelectedGroups.Name = "HideSelectedGroups";
            resources.ApplyResources(this.HideSelectedGroups, "HideSelectedGroups");
            this.HideSelectedGroups.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // HideSelectedTags
            // 
            this.HideSelectedTags.Name = "HideSelectedTags";
            resources.ApplyResources(this.HideSelectedTags, "HideSelectedTags");
            this.HideSelectedTags.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // HideSelectedPriorities
            // 
            this.HideSelectedPriorities.Name = "HideSelectedPriorities";
            resources.ApplyResources(this.HideSelectedPriorities, "HideSelectedPriorities");
            this.HideSelectedPriorities.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // UnhideAll
            // 
            this.UnhideAll.Name = "UnhideAll";
            resources.ApplyResources(this.UnhideAll, "UnhideAll");
            this.UnhideAll.Click += new System.EventHandler(this.MenuItem_Click);

            // 
            //AckSelected
            // 
            this.AckSelected.Name = "AckSelected";
            resources.ApplyResources(this.AckSelected, "AckSelected");
            this.AckSelected.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // ShowHidden
            // 
            this.ShowHidden.Name = "ShowHidden";
            resources.ApplyResources(this.ShowHidden, "ShowHidden");
            this.ShowHidden.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // Sort
            // 
            this.Sort.Name = "Sort";
            resources.ApplyResources(this.Sort, "Sort");
            this.Sort.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // QueryFilters
            // 
            this.QueryFilters.Name = "QueryFilters";
            resources.ApplyResources(this.QueryFilters, "QueryFilters");
            this.QueryFilters.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // Freeze
            // 
            this.Freeze.Name = "Freeze";
            resources.ApplyResources(this.Freeze, "Freeze");
            this.Freeze.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // Statistics
            // 
            this.Statistics.Name = "Statistics";
            resources.ApplyResources(this.Statistics, "Statistics");
            this.Statistics.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // Refresh
            // 
            this.Refresh.Name = "Refresh";
            resources.ApplyResources(this.Refresh, "Refresh");
            this.Refresh.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // ResetWidths
            // 
            this.ResetWidths.Name = "ResetWidths";
            resources.ApplyResources(this.ResetWidths, "ResetWidths");
            this.ResetWidths.Click += new System.EventHandler(this.MenuItem_Click);
            // 
            // this
            // 
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AckSelected,
            this.AckOthers,
            this.ShelveSelected,
            this.ShelveOthers,
            this.UnshelveSelected,
            this.UnshelveOthers,
            this.HideSelected,
            this.HideOthers,
            this.ShowHidden,
            this.Sort,
            this.QueryFilters,
            this.Freeze,
            this.Statistics,
            this.Refresh,
            this.ResetWidths});
            resources.ApplyResources(this, "$this");
            this.Opening += new System.ComponentModel.CancelEventHandler(this.FENTEVEXContextMenu_Opening);
            this.ResumeLayout(false);

        }
    }
}
