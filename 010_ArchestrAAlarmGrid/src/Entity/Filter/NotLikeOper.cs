using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Entity.Configuration;
using Constants = ArchestrA.AlarmGrid.Common.Constants;

namespace ArchestrA.AlarmGrid.Entity.Filter
{
    /// <summary>
    /// Describe the function: Build "NotLike" for Filter Script
    /// Description: filter logic example
    /// [Tag] notlike A
    /// </summary>
    public class NotLikeOper : CompareOper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotLikeOper"/> class.
        /// </summary>
        public NotLikeOper()
            : base(Constants.FilterOperator.NotLike)
        {
        }

        /// <summary>
        /// Negation goes in front of the whole LIKE, for example Not Tag Like 'A%', with null read
        /// as empty and quotes doubled.
        /// </summary>
        public override string GetSQLScript(Column column, string rightparam)
        {
            return " Not " + column.GetSQlName() + " Like '" + (rightparam ?? "").Replace("'", "''") + "'";

        }
        /// <summary>
        /// Gets the SAVE script.
        /// eg. tagname not like '*A*'
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="rightparam">The rightparam.</param>
        public override string GetSaveScript(Column column, string rightparam)
        {
            // Saved form, for example tagname Not Like '*A*'.
            return column.ColumnName.Trim() + " Not Like '" + rightparam + "'";
        }

        /// <summary>
        /// Gets the filter script.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="rightparam">The rightparam.</param>
        /// <returns>return the filter script</returns>
        public override string GetScriptForFilter(Column column, string rightparam)
        {
            // Group columns are left out of the filter, the same as for LIKE.
            if (string.Compare(column.ColumnName, "group", true) == 0)
                return "";
            return GetActualColumnName(column) + " Not Like '" + (rightparam ?? "").Replace("'", "''") + "'";
        }

        
    }
}
