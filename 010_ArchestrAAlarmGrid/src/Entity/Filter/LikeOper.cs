using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Entity.Configuration;
using System;
using Constants = ArchestrA.AlarmGrid.Common.Constants;

namespace ArchestrA.AlarmGrid.Entity.Filter
{
    /// <summary>
    /// Contrust LikeOperation
    /// </summary>
    public class LikeOper : CompareOper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LikeOper"/> class.
        /// </summary>
        public LikeOper()
            : base(Constants.FilterOperator.Like)
        {

        }
        
        /// <summary>
        /// Builds the query form of the LIKE condition from the column's SQL name; a null pattern
        /// becomes an empty pattern, and each single quote is doubled so the value cannot end the
        /// quoted literal early.
        /// </summary>
        public override string GetSQLScript(Column column, string rightparam)
        {
            return column.GetSQlName() + " " + m_NameDesc.Description + " '" + (rightparam ?? "").Replace("'", "''") + "'";
        }
        
        /// <summary>
        /// Display form shown to the user, built from the trimmed display name; the value is put in
        /// unchanged, so quotes are not doubled here.
        /// </summary>
        public override string GetShowScript(Column column, string rightparam)
        {
            return column.DisplayName.Trim() + " " + m_NameDesc.Description + " '" + rightparam + "'";
        }
        /// <summary>
        /// Gets the SAVE script.
        /// eg. tagname like '*A*'
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="rightparam">The rightparam.</param>
        /// <returns>return the save script</returns>
        public override string GetSaveScript(Column column, string rightparam)
        {
            // Saved form keyed by the raw column name, for example tagname like '*A*'; the value
            // is stored as typed.
            return column.ColumnName.Trim() + " " + m_NameDesc.Description + " '" + rightparam + "'";
            
        }

        /// <summary>
        /// Gets the filter script.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="rightparam">The rightparam.</param>
        /// <returns>return the filter script</returns>
        public override string GetScriptForFilter(Column column, string rightparam)
        {
            // The group column never takes part in the filter expression, so it yields an empty
            // condition that callers must expect.
            if ( string.Compare(column.ColumnName, "group", true) ==0)
                return "";
            return GetActualColumnName(column) + " " + m_NameDesc.Description + " '" + (rightparam ?? "").Replace("'", "''") + "'";
        }

        
    }
}
