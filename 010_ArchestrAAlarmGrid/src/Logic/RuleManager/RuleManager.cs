/*
 * Decides which alarms hide rules hide. A rule's kind sets which fields must match. Group compares
 * provider, group and node; Priority adds an inclusive priority range; Tag adds the tag name;
 * Record also adds class and type. FilterByHideRuleList takes each rule's kind from its Item text
 * and returns the alarms that no rule matches. AlarmInHideRuleList tests one alarm using a kind
 * the caller chooses, and HideRuleInHideRuleList asks whether a stored rule already covers a new
 * one. GetHideRuleListFromParameters builds a one-rule list from separate values.
 */
using System;
using System.Collections.Generic;
using ArchestrA.AlarmGrid.Entity.Alarm;
using ArchestrA.AlarmGrid.Common;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Util;
namespace ArchestrA.AlarmGrid.Logic.RuleManager
{
    public class RuleManager: IRuleManager
    {

        /// <summary>
        /// Works on a copy, so removing hidden alarms never changes the caller's list or the loop
        /// running over the original; an empty rule list returns a copy equal to the input.
        /// </summary>
        public List<Alarm> FilterByHideRuleList(List<Alarm> alarmList, List<HideRule> hideRuleList)
        {

            List<Alarm> resultAlarmList = new List<Alarm>();
            resultAlarmList.AddRange(alarmList);
            foreach (Alarm alarm in alarmList)
            {
                foreach (HideRule hideRule in hideRuleList)
                {

                    // Item is compared ordinally and case-sensitively, so only the exact texts
                    // Record, Tag, Priority and Group take effect; a rule whose Item is tag in
                    // lowercase hides nothing here. Field comparisons ignore case, and
                    // string.Compare treats two nulls as equal.
                    if (string.CompareOrdinal(hideRule.Item, "Record") == 0)
                    {
                        // A Record rule must match every field. Priority bounds are inclusive, so
                        // a rule for 1 to 500 hides an alarm of priority 500 but not one of 501.
                        if (string.Compare(alarm.Provider, hideRule.Provider, true) == 0
                            && string.Compare(alarm.Group, hideRule.Group, true) == 0
                            && (alarm.Priority >= hideRule.FromPriority && alarm.Priority <= hideRule.ToPriority)
                            && string.Compare(alarm.TagName, hideRule.Name, true) == 0
                            && string.Compare(alarm.Class, hideRule.Class, true) == 0
                            && string.Compare(alarm.Type, hideRule.Type, true) == 0
                            && string.Compare(alarm.Node, hideRule.Node, true) == 0)
                        {
                            // Remove drops the first equal entry from the copy, and the break
                            // moves on to the next alarm once one rule has hidden it.
                            resultAlarmList.Remove(alarm);
                            break;
                        }
                    }
                    else if (string.CompareOrdinal(hideRule.Item, "Tag") == 0)
                    {
                        // Tag rules do not compare class and type.
                        if (string.Compare(alarm.Provider, hideRule.Provider, true) == 0
                            && string.Compare(alarm.Group, hideRule.Group, true) == 0
                            && (alarm.Priority >= hideRule.FromPriority && alarm.Priority <= hideRule.ToPriority)
                            && string.Compare(alarm.TagName, hideRule.Name, true) == 0
                            && string.Compare(alarm.Node, hideRule.Node, true) == 0
                            )
                        {
                            resultAlarmList.Remove(alarm);
                            break;
                        }
                    }
                    else if (string.CompareOrdinal(hideRule.Item, "Priority") == 0)
                    {
                        // Priority rules also ignore the tag name.
                        if (string.Compare(alarm.Provider, hideRule.Provider, true) == 0
                            && string.Compare(alarm.Group, hideRule.Group, true) == 0
                            && (alarm.Priority >= hideRule.FromPriority && alarm.Priority <= hideRule.ToPriority) 
                            && string.Compare(alarm.Node, hideRule.Node, true) == 0
                            )
                        {
                            resultAlarmList.Remove(alarm);
                            break;
                        }
                    }
                    else if (string.CompareOrdinal(hideRule.Item, "Group") == 0)
                    {
                        // Group rules ignore priority entirely, so every priority within that
                        // provider, group and node is hidden.
                        if (string.Compare(alarm.Provider, hideRule.Provider, true) == 0
                            && string.Compare(alarm.Group, hideRule.Group, true) == 0
                            && string.Compare(alarm.Node, hideRule.Node, true) == 0
                            )
                        {
                            resultAlarmList.Remove(alarm);
                            break;
                        }
                    }
                }
            }

            return resultAlarmList;

        }



        /// <summary>
        /// Checks whether the alarm is available in the passed hide rule list.
        /// </summary>
        public bool AlarmInHideRuleList(Alarm alarm, List<HideRule> hideRuleList, HideRuleType hideRuleType)
        {
            // The caller's hideRuleType decides the comparison for every rule, and each rule's own
            // Item is not consulted. The first match returns true, and an empty list gives false.
            // ToLower is called on both sides, so none of the compared alarm or rule fields may be
            // null.
            foreach (HideRule hideRule in hideRuleList)
            {
                if (hideRuleType == HideRuleType.Group)
                {
                    if (alarm.Provider.ToLower().Equals(hideRule.Provider.ToLower())
                        && alarm.Group.ToLower().Equals(hideRule.Group.ToLower()) 
                        && alarm.Node.ToLower().Equals(hideRule.Node.ToLower()))
                    {
                        return true;
                    }
                }
                else if (hideRuleType == HideRuleType.Priority)
                {
                    // The range is inclusive: with From 100 and To 300, priorities 100 and 300
                    // match but 99 does not.
                    if (alarm.Provider.ToLower().Equals(hideRule.Provider.ToLower())
                        && alarm.Group.ToLower().Equals(hideRule.Group.ToLower()) 
                        && alarm.Priority >= hideRule.FromPriority
                        && alarm.Priority <= hideRule.ToPriority
                        && alarm.Node.ToLower().Equals(hideRule.Node.ToLower()))
                    {
                        return true;
                    }

                }
                else if (hideRuleType == HideRuleType.Tag)
                {
                    if (alarm.Provider.ToLower().Equals(hideRule.Provider.ToLower())
                        && alarm.Group.ToLower().Equals(hideRule.Group.ToLower()) 
                        && alarm.Priority >= hideRule.FromPriority 
                        && alarm.Priority <= hideRule.ToPriority
                        && alarm.TagName.ToLower().Equals(hideRule.Name.ToLower()) 
                        && alarm.Node.ToLower().Equals(hideRule.Node.ToLower()))
                    {
                        return true;
                    }

                }
                else if (hideRuleType == HideRuleType.Record)
                {
                    if (alarm.Provider.ToLower().Equals(hideRule.Provider.ToLower())
                        && alarm.Group.ToLower().Equals(hideRule.Group.ToLower()) 
                        && alarm.Priority >= hideRule.FromPriority 
                        && alarm.Priority <= hideRule.ToPriority
                        && alarm.TagName.ToLower().Equals(hideRule.Name.ToLower()) 
                        && alarm.Class.ToLower().Equals(hideRule.Class.ToLower())
                        && alarm.Type.ToLower().Equals(hideRule.Type.ToLower()) 
                        && alarm.Node.ToLower().Equals(hideRule.Node.ToLower()))
                    {
                        return true;
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether the hideRule is available in the passed hide rule list.
        /// </summary>
        public bool HideRuleInHideRuleList(HideRule hideRule, List<HideRule> hideRuleList)
        {
            foreach (HideRule heRule in hideRuleList)
            {
                // Only stored rules of the same kind are compared, with Item matched ignoring
                // case; an Item outside the four kinds never matches.
                if (hideRule.Item.ToLower().Equals(heRule.Item.ToLower()))
                {
                    if (hideRule.Item.ToLower().Equals(HideRuleType.Group.ToString().ToLower()))
                    {
                        if (hideRule.Provider.ToLower().Equals(heRule.Provider.ToLower())
                            && hideRule.Group.ToLower().Equals(heRule.Group.ToLower()) 
                            && hideRule.Node.ToLower().Equals(heRule.Node.ToLower()))
                        {
                            return true;
                        }
                    }
                    else if (hideRule.Item.ToLower().Equals(HideRuleType.Priority.ToString().ToLower()))
                    {
                        // Coverage means the new range lies inside the stored one: a stored rule
                        // for 1 to 500 covers 100 to 200, but not 100 to 600 or 0 to 50.
                        if (hideRule.Provider.ToLower().Equals(heRule.Provider.ToLower())
                            && hideRule.Group.ToLower().Equals(heRule.Group.ToLower()) 
                            && hideRule.FromPriority >= heRule.FromPriority 
                            && hideRule.ToPriority <= heRule.ToPriority
                            && hideRule.Node.ToLower().Equals(heRule.Node.ToLower()))
                        {
                            return true;
                        }

                    }
                    else if (hideRule.Item.ToLower().Equals(HideRuleType.Tag.ToString().ToLower()))
                    {
                        // Tag coverage also needs the same tag name, compared ignoring case.
                        if (hideRule.Provider.ToLower().Equals(heRule.Provider.ToLower())
                            && hideRule.Group.ToLower().Equals(heRule.Group.ToLower()) 
                            && hideRule.FromPriority >= heRule.FromPriority 
                            && hideRule.ToPriority <= heRule.ToPriority
                            && hideRule.Name.ToLower().Equals(heRule.Name.ToLower()) 
                            && hideRule.Node.ToLower().Equals(heRule.Node.ToLower()))
                        {
                            return true;
                        }

                    }
                    else if (hideRule.Item.ToLower().Equals(HideRuleType.Record.ToString().ToLower()))
                    {
                        // Record coverage requires every text field to match, as well as the
                        // contained range.
                        if (hideRule.Provider.ToLower().Equals(heRule.Provider.ToLower()) 
                            && hideRule.Group.ToLower().Equals(heRule.Group.ToLower()) 
                            && hideRule.FromPriority >= heRule.FromPriority 
                            && hideRule.ToPriority <= heRule.ToPriority
                            && hideRule.Name.ToLower().Equals(heRule.Name.ToLower()) 
                            && hideRule.Class.ToLower().Equals(heRule.Class.ToLower())
                            && hideRule.Type.ToLower().Equals(heRule.Type.ToLower()) 
                            && hideRule.Node.ToLower().Equals(heRule.Node.ToLower()))
                        {
                            return true;
                        }

                    }
                }
            }
            return false;

        }

        /// <summary>
        /// Maps the row alarm, provider name and group name to a hideRule and add to a hide rule list.
        /// </summary>
        public List<HideRule> GetHideRuleListFromParameters(string node, string providerName, string groupName, int fromPiority, int toPiority, string tag, HideRuleType hideRuleType)
        {
            // Holds at most one rule; a Record type, or any other value, returns an empty list.
            List<HideRule> hideRuleList = new List<HideRule>();
            HideRule hideRule = new HideRule();
            if (hideRuleType == HideRuleType.Tag)
            {
                // Item is set to the enum name, which gives exactly the texts FilterByHideRuleList
                // compares ordinally.
                hideRule.Item = HideRuleType.Tag.ToString();
                hideRule.Provider = providerName;
                hideRule.Group = groupName;
                hideRule.FromPriority = fromPiority;
                hideRule.ToPriority = toPiority;
                hideRule.Name = tag;
                hideRule.Node = node;
                hideRuleList.Add(hideRule);
            }
            else if (hideRuleType == HideRuleType.Priority)
            {
                // Priority rules carry the range but no tag name.
                hideRule.Item = HideRuleType.Priority.ToString();
                hideRule.Provider = providerName;
                hideRule.Group = groupName;
                hideRule.FromPriority = fromPiority;
                hideRule.ToPriority = toPiority;
                hideRule.Node = node;
                hideRuleList.Add(hideRule);
            }
            else if (hideRuleType == HideRuleType.Group)
            {
                // Group rules get no priority values, so FromPriority and ToPriority keep whatever
                // values HideRule starts them with.
                hideRule.Item = HideRuleType.Group.ToString();
                hideRule.Provider = providerName;
                hideRule.Group = groupName;
                hideRule.Node = node;
                hideRuleList.Add(hideRule);
            }

            return hideRuleList;
        }
    }
}
