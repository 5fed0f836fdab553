/*
 * Keeps the grid's list of hide rules in the grid's UI context under the HideRule key and uses it
 * to keep alarms out of view. The public hide methods build rules from grid rows (all, visible or
 * selected) or from script-style parameters. Each passes its rules to HideAlarmsByType, which adds
 * the rules not already present, caps the list at 300 and rebinds the grid. FilterHiddenAlarms,
 * IsHiddenAlarm and GetRowFilter read the stored list and apply the same four rule kinds (Record,
 * Tag, Priority, Group) to alarm lists, to single alarms or to a row filter string. UnHideAll
 * clears the stored list.
 */
#region Using directives

using System.Collections.Generic;

#endregion

namespace ArchestrA.AlarmGrid.UI.Grid.GridManager
{
    using System;
    using System.Linq;
    using System.Text;
    using Entity.Alarm;
    using Entity.Configuration;
    using Logic.RuleManager;
    using Common;
    using Common.Constants;
    using Shared.Util;
    using Infragistics.Win.UltraWinGrid;
    using System.Data;
    using System.Net;

    /// <summary>
    /// Every member works through GridControl, which only the public constructor sets.
    /// </summary>
    public class HideRuleManager : BaseManager
    {
        /// <summary>
        /// Outside code cannot call this constructor, so every manager gets a grid through the
        /// other one.
        /// </summary>
        private HideRuleManager()
        {
        }

        public HideRuleManager(AlarmClient controlGrid)
        {
            GridControl = controlGrid;
        }

        /// <summary>
        /// Hide all alarms, not hide the console alarms
        /// </summary>
        public void HideAll()
        {
            List<HideRule> hideRuleList = new List<HideRule>();

            // Builds one Record rule per row in the grid's Rows collection, so each row present is
            // hidden on its own, not by group or priority.
            foreach (UltraGridRow row in GridControl.GetGridFENTEVEX().Rows)
            {
                HideRule hideRuleTemp = GetHideRuleFromRow(row, HideRuleType.Record);
                hideRuleList.Add(hideRuleTemp);
            }

            HideAlarmsByType(HideRuleType.Record, hideRuleList);
        }

        /// <summary>
        /// Visible alarms, not hide the console alarms
        /// </summary>
        public void HideVisible()
        {
            List<HideRule> hideRuleList = new List<HideRule>();
            // Starts from the pixel height of the active scroll region and then removes the space
            // that is not used by data rows.
            int height = GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.Height;
            int count = 0;

            // Takes 26 pixels off for the heading and 16 for a horizontal scroll bar when one is
            // shown.
            if (GridControl.ShowHeading)
                height -= 26;

            if (GridControl.AlarmStatusManager.HasHorizontalScrollBar(GridControl.GetGridFENTEVEX()))
                height -= 16;

            // With no first row nothing is shown and there is no row height to divide by, so
            // nothing is hidden.
            if (GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.FirstRow == null)
                return;

            // Works out how many rows fit, counting a partly shown row only if at least 70% of it
            // fits. Example: 200 px over 18 px rows gives 11.11, so 11 rows, while 214 px gives
            // 11.89, which rounds to 12.
            double diff = height / (double)GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.FirstRow.Height;
            
            int iRet = (int)diff;
            if ((diff - iRet) >= 0.7)
                count = Convert.ToInt32(Math.Round(diff));
            else
                count = iRet;

            int i = 0;
            // The counter stops the loop after count rows, so any entries in VisibleRows beyond
            // that number are not hidden.
            foreach (VisibleRow row in GridControl.GetGridFENTEVEX().ActiveRowScrollRegion.VisibleRows)
            {
                i++;

                if (i > count)
                {
                    break;
                }

                HideRule hideRuleTemp = GetHideRuleFromRow(row.Row, HideRuleType.Record);
                hideRuleList.Add(hideRuleTemp);
            }

            HideAlarmsByType(HideRuleType.Record, hideRuleList);
        }

        /// <summary>
        /// Hide selected alarms, not hide the console alarms
        /// </summary>
        public void HideSelected()
        {
            List<HideRule> hideRuleList = new List<HideRule>();
            // Each selected row gives one Record rule. With no selection the list is empty, and
            // HideAlarmsByType stores the unchanged list and rebinds.
            foreach (UltraGridRow row in GridControl.GetGridFENTEVEX().Selected.Rows)
            {
                HideRule hideRuleTemp = GetHideRuleFromRow(row, HideRuleType.Record);
                hideRuleList.Add(hideRuleTemp);
            }

            HideAlarmsByType(HideRuleType.Record, hideRuleList);
        }

        /// <summary>
        /// Hide selected group
        /// </summary>
        public void HideSelectedGroup()
        {
            List<HideRule> hideRuleList = new List<HideRule>();
            // A Group rule keeps only node, provider and group, so every alarm in that group is
            // hidden.
            foreach (UltraGridRow row in GridControl.GetGridFENTEVEX().Selected.Rows)
            {
                HideRule hideRuleTemp = GetHideRuleFromRow(row, HideRuleType.Group);
                hideRuleList.Add(hideRuleTemp);
            }

            HideAlarmsByType(HideRuleType.Group, hideRuleList);
        }

        /// <summary>
        /// Hide selected priorities
        /// </summary>
        public void HideSelectedPriority()
        {
            List<HideRule> hideRuleList = new List<HideRule>();
            // A Priority rule uses the row's single priority as both bounds of the range.
            foreach (UltraGridRow row in GridControl.GetGridFENTEVEX().Selected.Rows)
            {
                HideRule hideRuleTemp = GetHideRuleFromRow(row, HideRuleType.Priority);
                hideRuleList.Add(hideRuleTemp);
            }

            HideAlarmsByType(HideRuleType.Priority, hideRuleList);
        }

        /// <summary>
        /// Hide selected Tag
        /// </summary>
        public void HideSelectedTag()
        {
            List<HideRule> hideRuleList = new List<HideRule>();
            // A Tag rule is keyed on the row's Name column plus the row's priority.
            foreach (UltraGridRow row in GridControl.GetGridFENTEVEX().Selected.Rows)
            {
                HideRule hideRuleTemp = GetHideRuleFromRow(row, HideRuleType.Tag);
                hideRuleList.Add(hideRuleTemp);
            }

            HideAlarmsByType(HideRuleType.Tag, hideRuleList);
        }

        /// <summary>
        /// Un-Hide all alarms 
        /// </summary>
        public void UnHideAll()
        {
            // Storing null makes GetHideRuleList return a new empty list and GetHideRuleCount
            // return 0, so the rebind shows everything.
            GridControl.UIContext.AddParameter(ContextKey.HideRule.ToString(), null);
            GridControl.RebindForHide();
        }

        /// <summary>
        /// Hide the group parameterized
        /// </summary>
        /// <param name="providerName">provider name</param>
        /// <param name="groupName">group name</param>
        public void HideGroup(string providerName, string groupName)
        {
            // The two helpers below split the provider string into node and provider. Priorities 0
            // and 0 and a null tag are passed because the Group checks in IsHiddenAlarm and
            // GetRowFilter never read them.
            IRuleManager ruleManager = new RuleManager();
            List<HideRule> hideRuleList = ruleManager.GetHideRuleListFromParameters(
                GetNodeFromScriptProvider(providerName),
                GetProviderFromScriptProvider(providerName),
                groupName,
                0,
                0,
                null,
                HideRuleType.Group);

            HideAlarmsByType(HideRuleType.Group, hideRuleList);
        }

        /// <summary>
        /// Hide the priority parameterized
        /// </summary>
        /// <param name="providerName">provider name</param>
        /// <param name="groupName">group name</param>
        /// <param name="fromPiority">from priority</param>
        /// <param name="toPiority">to priority</param>
        public void HidePriority(string providerName, string groupName, int fromPiority, int toPiority)
        {
            // Same as HideGroup, but it passes a priority range; the tag stays null.
            IRuleManager ruleManager = new RuleManager();
            List<HideRule> hideRuleList = ruleManager.GetHideRuleListFromParameters(
                GetNodeFromScriptProvider(providerName),
                GetProviderFromScriptProvider(providerName),
                groupName,
                fromPiority,
                toPiority,
                null,
                HideRuleType.Priority);

            HideAlarmsByType(HideRuleType.Priority, hideRuleList);
        }

        /// <summary>
        /// Hide the Tag parameterized
        /// </summary>
        /// <param name="providerName">provider name</param>
        /// <param name="groupName">group name</param>
        /// <param name="tag">Tag name</param>
        /// <param name="fromPiority">from priority</param>
        /// <param name="toPiority">to priority</param>
        public void HideTag(string providerName, string groupName, string tag, int fromPiority, int toPiority)
        {
            // The Tag form passes both the priority range and the tag name.
            IRuleManager ruleManager = new RuleManager();
            List<HideRule> hideRuleList = ruleManager.GetHideRuleListFromParameters(
                GetNodeFromScriptProvider(providerName),
                 GetProviderFromScriptProvider(providerName),
                 groupName,
                 fromPiority,
                 toPiority,
                 tag,
                 HideRuleType.Tag);

            HideAlarmsByType(HideRuleType.Tag, hideRuleList);
        }

        /// <summary>
        /// Get HideRule from a row
        /// </summary>
        /// <param name="row">row</param>
        /// <param name="hideRuleType">hide rule type</param>
        /// <returns>hide rule list</returns>
        public HideRule GetHideRuleFromRow(UltraGridRow row, HideRuleType hideRuleType)
        {
            // ListObject is cast to DataRowView, so the cast throws unless the grid is bound to a
            // DataView-backed source. Every column read below must exist in that source.
            DataRowView hiddleRow = (DataRowView)row.ListObject;
            HideRule hr = new HideRule();
            // Node is set for every kind. A kind not matched below leaves all the other fields
            // unset, including Item.
            hr.Node = hiddleRow["Node"].ToString();
            if (hideRuleType == HideRuleType.Record)
            {
                hr.Item = HideRuleType.Record.ToString();
                hr.Provider = hiddleRow["Provider"].ToString();
                hr.Group = hiddleRow["Group"].ToString();
                // int.Parse throws on priority text that is not an integer. FromPriority and
                // ToPriority both take the row's value, so the rule covers exactly that priority.
                hr.FromPriority = int.Parse(hiddleRow["Priority"].ToString());
                hr.ToPriority = int.Parse(hiddleRow["Priority"].ToString());
                hr.Name = hiddleRow["Name"].ToString();
                // Class and Type come from the ClassBak and TypeBak columns, which GetRowFilter
                // also tests.
                hr.Class = hiddleRow["ClassBak"].ToString();
                hr.Type = hiddleRow["TypeBak"].ToString();
            }
            else if (hideRuleType == HideRuleType.Tag)
            {
                hr.Item = HideRuleType.Tag.ToString();
                hr.Provider = hiddleRow["Provider"].ToString();
                hr.Group = hiddleRow["Group"].ToString();
                hr.FromPriority = int.Parse(hiddleRow["Priority"].ToString());
                hr.ToPriority = int.Parse(hiddleRow["Priority"].ToString());
                hr.Name = hiddleRow["Name"].ToString();
            }
            else if (hideRuleType == HideRuleType.Priority)
            {
                hr.Item = HideRuleType.Priority.ToString();
                hr.Provider = hiddleRow["Provider"].ToString();
                hr.Group = hiddleRow["Group"].ToString();
                hr.FromPriority = int.Parse(hiddleRow["Priority"].ToString());
                hr.ToPriority = int.Parse(hiddleRow["Priority"].ToString());
            }
            else if (hideRuleType == HideRuleType.Group)
            {
                hr.Item = HideRuleType.Group.ToString();
                hr.Provider = hiddleRow["Provider"].ToString();
                hr.Group = hiddleRow["Group"].ToString();
            }

            return hr;
        }

        /// <summary>
        /// Clone a hide rule
        /// </summary>
        /// <param name="hideRuleList">hide rule list</param>
        /// <returns>hide rule list</returns>
        private List<HideRule> CloneHideRuleList(List<HideRule> hideRuleList)
        {
            // Only the list is new; the HideRule objects in it are the same instances, so a change
            // to one shows in both lists.
            List<HideRule> hideRules = new List<HideRule>();

            foreach (HideRule hideRuleTemp in hideRuleList)
            {
                hideRules.Add(hideRuleTemp);
            }

            return hideRules;
        }

        /// <summary>
        /// Hide the alarms by type
        /// </summary>
        /// <param name="hideRuleType">hide rule type</param>
        /// <param name="selectedHideRuleList">selected hide rule list</param>
        private void HideAlarmsByType(HideRuleType hideRuleType, List<HideRule> selectedHideRuleList)
        {
            // get hide rule list from the context
            List<HideRule> hideRuleList = GetHideRuleList();

            // get clone
            List<HideRule> hideRuleListClone = CloneHideRuleList(hideRuleList);
            
            // The clone holds the rules as they were before this call, so they can be put back
            // when the limit is passed.
            IRuleManager ruleManager = new RuleManager();

            bool isExisted = false;
            // A selected rule is added only if HideRuleInHideRuleList does not find it in the
            // stored list. That check runs against the list that already holds the rules added
            // earlier in this loop.
            foreach (HideRule hideRuleTemp in selectedHideRuleList)
            {
                // judge whether the hide rule is in the hide rule list
                isExisted = ruleManager.HideRuleInHideRuleList(hideRuleTemp, hideRuleList);

                if (!isExisted)
                {
                    hideRuleList.Add(hideRuleTemp);
                }
            }

            // With more than 300 rules, the clone without this call's new rules is stored, an
            // error is logged and the grid is not rebound. At 300 or fewer, the grown list is
            // stored and the grid rebound. Example: 298 stored plus 3 new makes 301, so none of
            // the 3 take effect.
            if (hideRuleList != null && hideRuleList.Count > 300)
            {
                GridControl.UIContext.AddParameter(ContextKey.HideRule.ToString(), hideRuleListClone);

                MessageUtil.LogErrorMessage(FENTEVEX_Error.Error_HideAlarm);
            }
            else
            {
                GridControl.UIContext.AddParameter(ContextKey.HideRule.ToString(), hideRuleList);
                GridControl.RebindForHide();
            }
        }

        /// <summary>
        /// Get hide rule list
        /// </summary>
        /// <returns>hide rule list</returns>
        private List<HideRule> GetHideRuleList()
        {
            // The as-cast yields null both when nothing is stored and when another type is stored.
            // In either case callers get an empty list, never null.
            List<HideRule> hideRuleList = GridControl.UIContext.GetParameter(ContextKey.HideRule.ToString()) as List<HideRule>;

            if (hideRuleList == null)
            {
                hideRuleList = new List<HideRule>();
            }
            
            return hideRuleList;
        }

        /// <summary>
        /// Filter the visible alarms
        /// </summary>
        /// <param name="visibleAlarmList">visible alarm list</param>
        /// <returns>filtered visible alarm list</returns>
        public List<Alarm> FilterHiddenAlarms(List<Alarm> visibleAlarmList)
        {
            // FilterByHideRuleList returns the alarms that remain, so the hidden alarms are the
            // input minus that result.
            IRuleManager ruleManager = new RuleManager();

            List<Alarm> visibleAlarmList1 = ruleManager.FilterByHideRuleList(visibleAlarmList, GetHideRuleList());
            List<Alarm> hiddenAlarms = new List<Alarm>();
            // Equal counts mean nothing was filtered, so an empty hidden list is stored without
            // comparing any alarms.
            if (visibleAlarmList1.Count != visibleAlarmList.Count)
            {
                // Starts from all input alarms and removes each one also found in the result.
                // Contains and Remove use the alarm's equality, and each Remove takes out one
                // occurrence.
                hiddenAlarms.AddRange(visibleAlarmList);
                foreach (Alarm alarm1 in visibleAlarmList)
                {
                    if (visibleAlarmList1.Contains(alarm1))
                    {
                        hiddenAlarms.Remove(alarm1);
                    }
                }
            }
            // The list under the HiddenAlarm key is replaced on every call, even when it is empty.
            GridControl.UIContext.AddParameter(ContextKey.HiddenAlarm.ToString(), hiddenAlarms);
            return visibleAlarmList1;
        }

        /// <summary>
        /// Judge whether it is a hidden alarm
        /// </summary>
        /// <param name="alarm">alarm</param>
        /// <returns>is hidden</returns>
        public bool IsHiddenAlarm(Alarm alarm)
        {
            List<HideRule> hideRuleList = GetHideRuleList();

            // The first matching rule decides. Every string comparison lowercases both sides, so
            // case does not matter, and a rule whose Item is none of the four kinds is skipped.
            foreach (HideRule hideRuleTemp in hideRuleList)
            {
                // A Record rule needs every field to match: provider, group, node, tag name
                // against Name, class and type, with the priority inside the range.
                if (hideRuleTemp.Item.ToLower().Equals(HideRuleType.Record.ToString().ToLower()))
                {
                    if ((alarm.Provider.ToLower().Equals(hideRuleTemp.Provider.ToLower()))
                        && (alarm.Group.ToLower().Equals(hideRuleTemp.Group.ToLower()))
                        && (alarm.Priority >= hideRuleTemp.FromPriority)
                        && (alarm.Priority <= hideRuleTemp.ToPriority)
                        && (alarm.TagName.ToLower().Equals(hideRuleTemp.Name.ToLower()))
                        && (alarm.Class.ToLower().Equals(hideRuleTemp.Class.ToLower()))
                        && (alarm.Type.ToLower().Equals(hideRuleTemp.Type.ToLower()))
                        && (alarm.Node.ToLower().Equals(hideRuleTemp.Node.ToLower())))
                    {
                        return true;
                    }
                }
                else if (hideRuleTemp.Item.ToLower().Equals(HideRuleType.Tag.ToString().ToLower()))
                {
                    // A Tag rule drops the class and type tests.
                    if ((alarm.Provider.ToLower().Equals(hideRuleTemp.Provider.ToLower()))
                        && (alarm.Group.ToLower().Equals(hideRuleTemp.Group.ToLower()))
                        && (alarm.Priority >= hideRuleTemp.FromPriority)
                        && (alarm.Priority <= hideRuleTemp.ToPriority)
                        && (alarm.TagName.ToLower().Equals(hideRuleTemp.Name.ToLower()))
                        && (alarm.Node.ToLower().Equals(hideRuleTemp.Node.ToLower())))
                    {
                        return true;
                    }
                }
                else if (hideRuleTemp.Item.ToLower().Equals(HideRuleType.Priority.ToString().ToLower()))
                {
                    // A Priority rule also drops the tag name test.
                    if ((alarm.Provider.ToLower().Equals(hideRuleTemp.Provider.ToLower()))
                        && (alarm.Group.ToLower().Equals(hideRuleTemp.Group.ToLower()))
                        && (alarm.Priority >= hideRuleTemp.FromPriority)
                        && (alarm.Priority <= hideRuleTemp.ToPriority)
                        && (alarm.Node.ToLower().Equals(hideRuleTemp.Node.ToLower())))
                    {
                        return true;
                    }
                }
                else if (hideRuleTemp.Item.ToLower().Equals(HideRuleType.Group.ToString().ToLower()))
                {
                    // A Group rule checks only provider, group and node.
                    if ((alarm.Provider.ToLower().Equals(hideRuleTemp.Provider.ToLower()))
                        && (alarm.Group.ToLower().Equals(hideRuleTemp.Group.ToLower()))
                        && (alarm.Node.ToLower().Equals(hideRuleTemp.Node.ToLower())))
                    {
                        return true;
                    }
                }
            }

            // Reached only when no stored rule matches the alarm.
            return false;
        }

        /// <summary>
        /// Get the row filter by hide rule
        /// </summary>
        /// <returns>row filter</returns>
        public string GetRowFilter()
        {
            // Starting with (1=1) lets every rule be appended with " AND". An empty rule list
            // gives a filter that keeps every row.
            StringBuilder rowFilter = new StringBuilder("(1=1)");

            // get hide rule list from the context
            List<HideRule> hideRuleList = GetHideRuleList();
            foreach (HideRule hideRule in hideRuleList)
            {
                // Unlike IsHiddenAlarm, this compares Item ordinally and with case, so only the
                // exact texts Record, Tag, Priority and Group add a clause.
                if (string.CompareOrdinal(hideRule.Item, "Record") == 0)
                {
                    // Each rule adds AND (NOT (...)), which keeps the rows that fail at least one
                    // of the rule's tests. Example: a Group rule with provider P, node N and group
                    // G appends " AND (NOT (Provider='P' AND Node='N' AND Group='G'))".
                    rowFilter.AppendFormat(" AND (NOT (Provider='{0}'", EscapeFilterValue(hideRule.Provider));
                    rowFilter.AppendFormat(" AND Group='{0}'", EscapeFilterValue(hideRule.Group));
                    rowFilter.AppendFormat(" AND Node='{0}'", EscapeFilterValue(hideRule.Node));
                    // Priorities are inserted as plain numbers, without quotes.
                    rowFilter.AppendFormat(" AND Priority>={0}", hideRule.FromPriority);
                    rowFilter.AppendFormat(" AND Priority<={0}", hideRule.ToPriority);
                    rowFilter.AppendFormat(" AND Name='{0}'", EscapeFilterValue(hideRule.Name));
                    rowFilter.AppendFormat(" AND ClassBak='{0}'", EscapeFilterValue(hideRule.Class));
                    rowFilter.AppendFormat(" AND TypeBak='{0}'))", EscapeFilterValue(hideRule.Type));
                }
                else if (string.CompareOrdinal(hideRule.Item, "Tag") == 0)
                {
                    rowFilter.AppendFormat(" AND (NOT (Provider='{0}'", EscapeFilterValue(hideRule.Provider));
                    rowFilter.AppendFormat(" AND Node='{0}'", EscapeFilterValue(hideRule.Node));
                    rowFilter.AppendFormat(" AND Group='{0}'", EscapeFilterValue(hideRule.Group));
                    rowFilter.AppendFormat(" AND Priority>={0}", hideRule.FromPriority);
                    rowFilter.AppendFormat(" AND Priority<={0}", hideRule.ToPriority);
                    rowFilter.AppendFormat(" AND Name='{0}'))", EscapeFilterValue(hideRule.Name));
                }
                else if (string.CompareOrdinal(hideRule.Item, "Priority") == 0)
                {
                    rowFilter.AppendFormat(" AND (NOT (Provider='{0}'", EscapeFilterValue(hideRule.Provider));
                    rowFilter.AppendFormat(" AND Node='{0}'", EscapeFilterValue(hideRule.Node));
                    rowFilter.AppendFormat(" AND Group='{0}'", EscapeFilterValue(hideRule.Group));
                    rowFilter.AppendFormat(" AND Priority>={0}", hideRule.FromPriority);
                    rowFilter.AppendFormat(" AND Priority<={0}))", hideRule.ToPriority);
                }
                else if (string.CompareOrdinal(hideRule.Item, "Group") == 0)
                {
                    rowFilter.AppendFormat(" AND (NOT (Provider='{0}'", EscapeFilterValue(hideRule.Provider));
                    rowFilter.AppendFormat(" AND Node='{0}'", EscapeFilterValue(hideRule.Node));
                    rowFilter.AppendFormat(" AND Group='{0}'))", EscapeFilterValue(hideRule.Group));
                }
            }
            return rowFilter.ToString();
        }

        /// <summary>
        /// Escape a value for use inside a quoted row filter literal
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>escaped value</returns>
        private static string EscapeFilterValue(string value)
        {
            // Doubling each single quote keeps the value inside its quoted literal, so a'b becomes
            // a''b. Null passes through, and AppendFormat prints it as empty, which gives ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Get the provider from the script provider, for example: drive4/site4_ab1slc500/plc1, return site4_ab1slc500/plc1
        /// </summary>
        /// <param name="scriptProvider">script provider</param>
        /// <returns>provider</returns>
        private string GetProviderFromScriptProvider(string scriptProvider)
        {
            string providerName = "";
            // The two-backslash test comes first because such a string also starts with one
            // backslash. Example: \\node\prov\plc loses the leading pair, splits into node, prov
            // and plc, and returns prov\plc. With only one segment, as in \\node, that segment is
            // returned.
            if (scriptProvider.IndexOf("\\\\") == 0)
            {
                providerName = scriptProvider.Substring(2);
                string[] providers = providerName.Split(new string[] { "\\" }, StringSplitOptions.None);
                if (providers.Length >= 2)
                {
                    // Everything after the node segment is kept, including any further
                    // backslash-separated parts.
                    providerName = string.Join("\\", providers, 1, providers.Length - 1);
                }
            }
            else if (scriptProvider.IndexOf("\\") == 0)
            {
                // A single leading backslash is just removed, so \Galaxy gives Galaxy. Without a
                // leading backslash the result is empty.
                providerName = scriptProvider.Substring(1);
            }

            return providerName;
        }

        /// <summary>
        /// Get the Node
        /// </summary>
        /// <param name="scriptProvider">script provider</param>
        /// <returns>provider</returns>
        private string GetNodeFromScriptProvider(string scriptProvider)
        {
            string nodeName = "";
            string temp = string.Empty;
            // \\node\prov gives node, but \\node alone gives an empty node.
            if (scriptProvider.IndexOf("\\\\") == 0)
            {
                temp = scriptProvider.Substring(2);
                string[] nodes = temp.Split(new string[] { "\\" }, StringSplitOptions.None);
                if (nodes.Length >= 2)
                {
                    nodeName = nodes[0];
                }
            }
            else
            {
                // Only a leading single backslash fills temp. Otherwise temp stays empty, and the
                // check below sees an empty string.
                if (scriptProvider.IndexOf("\\") == 0)
                {
                    temp = scriptProvider.Substring(1);
                }
                // Any provider other than Galaxy, compared without case, gets the local host name
                // as its node; Galaxy gets an empty node. Example: \Foo gives the host name,
                // \GALAXY gives an empty string.
                if (temp.ToLower() != "galaxy")
                {
                    nodeName = Dns.GetHostName();
                }
                else
                {
                    nodeName = "";
                }

            }
            
            return nodeName;
        }

        /// <summary>
        /// Get the count of hide rule
        /// </summary>
        /// <returns>Int value</returns>
        public int GetHideRuleCount()
        {
            // Reads the stored value directly, so a missing or non-list value counts as 0.
            List<HideRule> hideRuleList = GridControl.UIContext.GetParameter(ContextKey.HideRule.ToString()) as List<HideRule>;
            if (hideRuleList == null)
            {
                return 0;
            }
            else
            {
                return hideRuleList.Count;
            }
        }
    }
}
