/*
 * Renders an "Is Null" test on a single column and ignores the right-hand value in every form. The
 * SQL, display and save forms use the column's SQL name, display name and column name. The filter
 * form maps the name through GetActualColumnName and returns "" for the group column, which
 * AndOrOper.GetScriptForFilter then leaves out.
 */
using System;
using ArchestrA.AlarmGrid.Common.Constants;

namespace ArchestrA.AlarmGrid.Entity.Filter
{
    public class IsNullOper : Oper
    {
        public IsNullOper()
            : base(FilterOperator.IsNull)
        {
        }

        public override string GetSQLScript(Configuration.Column column, string rightparam)
        {
            return column.GetSQlName() + " Is Null";
        }

        public override string GetShowScript(Configuration.Column column, string rightparam)
        {
            return column.DisplayName.Trim() + " Is Null";
        }

        public override string GetSaveScript(Configuration.Column column, string rightparam)
        {
            return column.ColumnName.Trim() + " Is Null";

        }

        //this column has special conversion when used to make filter script.
        public override string GetScriptForFilter(Entity.Configuration.Column column, string rightparam)
        {
            if (String.Compare(column.ColumnName, "group", true) == 0)
                return "";

            return GetActualColumnName(column) + " Is Null";
        }
    }
}
