/*
 * Reads the query percentage kept in the grid's UI context under the Statistics key and returns it
 * as an int. It gives 0 when the value is missing or is not integer text.
 */
#region Using directives

using Infragistics.Win.UltraWinGrid;
using ArchestrA.AlarmGrid.Common;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Entity.Alarm;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.Logic.RuleManager;
using ArchestrA.AlarmGrid.UI.Shared;
using ArchestrA.AlarmGrid.UI.Shared.Util;

#endregion

namespace ArchestrA.AlarmGrid.UI.Grid.GridManager
{
    public class QueryStatisticsManager : BaseManager
    {

        public QueryStatisticsManager(AlarmClient controlGrid)
        {
            GridControl = controlGrid;
        }

        /// <summary>
        /// Get the query percentage
        /// </summary>
        /// <returns>query percentage</returns>
        public int GetQueryPerc()
        {
            object getValue = GridControl.UIContext.GetParameter(ContextKey.Statistics.ToString());
            if (getValue==null)
            {
                return 0;
            }
            else if (StringUtil.IsInteger(getValue.ToString()))
            {   
                return int.Parse(getValue.ToString());
            }
            return 0;
        }
    }
}
