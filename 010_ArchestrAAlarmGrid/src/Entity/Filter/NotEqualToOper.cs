/*
 * Builds the text of a "not equal" condition for one filter column in three forms: SQL, saved
 * filter text and in-grid filter text. For the state column, the SQL and in-grid forms turn the
 * chosen state description into an AlarmState. Each of the four "All_..." group values becomes
 * several "<>" tests joined by "and", and any other state becomes a single test. Other columns get
 * one comparison against a quoted value, and the private getscript helper formats each single
 * state test.
 */
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Entity.Configuration;
using System;
using Constants = ArchestrA.AlarmGrid.Common.Constants;

namespace ArchestrA.AlarmGrid.Entity.Filter
{
    /// <summary>
    /// Describe the function: Build "&lt;&gt;" for Filter Script
    /// Description: filter logic example
    /// [Tag]&lt;&gt;A
    /// </summary>
    public class NotEqualToOper : CompareOper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotEqualToOper"/> class.
        /// </summary>
        public NotEqualToOper()
            : base(Constants.FilterOperator.NotEqualTo)
        {
        }

        /// <summary>
        /// Produces the SQL condition. The state column goes through the group expansion below, and
        /// every other column compares its SQL name with the value from GetNodeValue.
        /// </summary>
        public override string GetSQLScript(Column column, string rightparam)
        {
            if (string.Compare(column.ColumnName, "state", true) == 0)
            {
                string returnString = "";
                // The description text in rightparam is mapped back to an AlarmState, so the
                // branches below compare enum members rather than display text.
                AlarmState enumValue = (AlarmState)EnumDescriptionAttribute.DescriptionToEnum(AlarmState.ACK, rightparam);
                if (enumValue == AlarmState.All_ACK_Records)
                {
                    // Example: for column "State" and All_ACK_Records the result is "(State <>
                    // 'ACK' and State <> 'ACK_ALM' and State <> 'ACK_RTN')". The parentheses keep
                    // the group together when it is combined with other conditions.
                    returnString = "(" + getscript(column.ColumnName, "<>", Constants.AlarmState.ACK.ToString()) + " and "
                        + getscript(column.ColumnName, "<>", Constants.AlarmState.ACK_ALM.ToString()) + " and "
                       + getscript(column.ColumnName, "<>", Constants.AlarmState.ACK_RTN.ToString()) + ")";
                }
                else if (enumValue == AlarmState.All_ALM_Records)
                {
                    returnString = "(" + getscript(column.ColumnName, "<>", Constants.AlarmState.ACK_ALM.ToString()) + " and "
                     + getscript(column.ColumnName, "<>", Constants.AlarmState.ACK.ToString()) + " and "
                    + getscript(column.ColumnName, "<>", Constants.AlarmState.UNACK_ALM.ToString()) + ")";
                }
                else if (enumValue == AlarmState.All_RTN_Records)
                {
                    // The RTN group excludes only two states, so its expansion has two tests
                    // instead of three.
                    returnString = "(" + getscript(column.ColumnName, "<>", Constants.AlarmState.ACK_RTN.ToString()) + " and "
                      + getscript(column.ColumnName, "<>", Constants.AlarmState.UNACK_RTN.ToString()) + ")";
                }
                else if (enumValue == AlarmState.All_UNACK_Records)
                {
                    returnString = "(" + getscript(column.ColumnName, "<>", Constants.AlarmState.UNACK_ALM.ToString()) + " and "
                       + getscript(column.ColumnName, "<>", Constants.AlarmState.UNACK.ToString()) + " and "
                      + getscript(column.ColumnName, "<>", Constants.AlarmState.UNACK_RTN.ToString()) + ")";
                }
                else
                {
                    // Any single state is written by its enum name, with the column name exactly
                    // as passed in; for example UNACK gives "State <> 'UNACK'".
                    returnString = getscript(column.ColumnName, "<>", enumValue.ToString());
                }
                return returnString;
            }
            // Single quotes are doubled so the value stays one SQL string literal, and a null
            // value becomes an empty string; for example O'Neil is written as 'O''Neil'.
            return column.GetSQlName() + " <> '" + (GetNodeValue(column, rightparam) ?? "").Replace("'", "''") + "'";
        }
        /// <summary>
        /// Gets the SAVE script.
        /// eg. tagname != '*A*'
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="rightparam">The rightparam.</param>
        public override string GetSaveScript(Column column, string rightparam)
        {
            // The saved form uses "!=" rather than "<>" and inserts the value without doubling
            // quotes, for example Tag != 'A'.
            return column.ColumnName.Trim() + " != '" + GetNodeValue(column, rightparam) + "'";
        }

        /// <summary>
        /// Expands the state column the same way as GetSQLScript, but for the in-grid filter. The
        /// group column yields an empty string, so it adds no condition.
        /// </summary>
        public override string GetScriptForFilter(Column column, string rightparam)
        {
            if (string.Compare(column.ColumnName, "state", true) == 0)
            {
                string returnString="";
                AlarmState enumValue = (AlarmState)EnumDescriptionAttribute.DescriptionToEnum(AlarmState.ACK, rightparam);
                if (enumValue == AlarmState.All_ACK_Records)
                {
                    returnString = "(" + getscript(column.ColumnName, "<>", Constants.AlarmState.ACK.ToString()) + " and "
                        + getscript(column.ColumnName, "<>", Constants.AlarmState.ACK_ALM.ToString()) + " and "
                       + getscript(column.ColumnName, "<>", Constants.AlarmState.ACK_RTN.ToString()) + ")";
                }
                else if (enumValue == AlarmState.All_ALM_Records)
                {
                    returnString = "(" + getscript(column.ColumnName, "<>", Constants.AlarmState.ACK_ALM.ToString()) + " and "
                     + getscript(column.ColumnName, "<>", Constants.AlarmState.ACK.ToString()) + " and "
                    + getscript(column.ColumnName, "<>", Constants.AlarmState.UNACK_ALM.ToString()) + ")";
                }
                else if (enumValue == AlarmState.All_RTN_Records)
                {
                    returnString = "(" + getscript(column.ColumnName, "<>", Constants.AlarmState.ACK_RTN.ToString()) + " and "
                      + getscript(column.ColumnName, "<>", Constants.AlarmState.UNACK_RTN.ToString()) + ")";
                }
                else if (enumValue == AlarmState.All_UNACK_Records)
                {
                    returnString = "(" + getscript(column.ColumnName, "<>", Constants.AlarmState.UNACK_ALM.ToString()) + " and "
                       + getscript(column.ColumnName, "<>", Constants.AlarmState.UNACK.ToString()) + " and "
                      + getscript(column.ColumnName, "<>", Constants.AlarmState.UNACK_RTN.ToString()) + ")";
                }
                else
                {
                    returnString= getscript(column.ColumnName, "<>", enumValue.ToString());
                }
                return returnString;
            }
            else if (string.Compare(column.ColumnName, "group", true) == 0)
                return "";
            // Other columns use GetActualColumnName instead of the SQL name, with the same quote
            // doubling and null-to-empty handling as the SQL form.
            return GetActualColumnName(column) + " <> '" + (rightparam ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// Joins the column, the operator and the single-quoted value with spaces; the value is
        /// inserted as given, with no escaping.
        /// </summary>
        private string getscript(string columnname, string operatorname, string valuename)
        {
            return columnname + " " + operatorname + " '" + valuename + "'";
        }
    }
}
