using System.Collections.Generic;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Entity.Alarm;
using ArchestrA.AlarmGrid.Entity.Configuration;

namespace ArchestrA.AlarmGrid.Logic.RuleManager
{
    /// <summary>Hide rules: which alarms they hide.</summary>
    public interface IRuleManager
    {
        List<Alarm> FilterByHideRuleList(List<Alarm> alarmList, List<HideRule> hideRuleList);
        bool HideRuleInHideRuleList(HideRule hideRule, List<HideRule> hideRuleList);
        List<HideRule> GetHideRuleListFromParameters(string node, string providerName, string groupName, int fromPiority, int toPiority, string tag, HideRuleType hideRuleType);
    }
}
