/*
 * Represents one comparison operator and renders a "column operator value" clause in several
 * forms: SQL, display, save, OData and filter script. Setting Operator also looks up its name and
 * description into m_NameDesc, which the SQL, display, save and filter forms print, so the two
 * change together. A null column yields an empty string, and a NotSet operator generally yields
 * just the column name. The OData form converts names, operators and values per column type and
 * treats Alarm_Class specially; subclasses such as IsNullOper override the virtual forms.
 */
using System;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Common.Log;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.Common.HotBackUp;

namespace ArchestrA.AlarmGrid.Entity.Filter
{    
    public class Oper : ICloneable
    {
        protected EnumDescriptionAttribute.NameDesc m_NameDesc;

        FilterOperator m_Operator;
        public FilterOperator Operator
        {
            get { return m_Operator; }
            set
            {
                m_Operator = value;
                // GetEnumNameValue supplies the Description text printed between column and value.
                m_NameDesc = EnumDescriptionAttribute.GetEnumNameValue(value);
            }
        }

        public Oper(FilterOperator inOperator)
        {
            // Assigns through the property so m_NameDesc is filled before any script method reads
            // it.
            Operator = inOperator;
        }

        public virtual string GetSQLScript(Column column, string rightparam)
        {
            if (column == null)
                return "";

            if (Operator == FilterOperator.NotSet)
            {
                return column.GetSQlName();
            }

            // The value is quoted and its single quotes doubled, e.g. rightparam it's becomes
            // 'it''s'.
            return column.GetSQlName() +
                " " + m_NameDesc.Description +
                " '" + EscapeQuotes(rightparam) + "'";
        }

        private static string EscapeQuotes(string value)
        {
            // Null passes through unchanged; otherwise each ' becomes '' so the value cannot end
            // the quoted literal early.
            return value == null ? value : value.Replace("'", "''");
        }

        public virtual string GetShowScript(Column column, string rightparam)
        {
            if (column == null)
                return "";

            if (Operator == FilterOperator.NotSet)
            {
                return column.DisplayName.Trim();
            }

            return column.DisplayName.Trim() +
                " " + m_NameDesc.Description +
                " '" + rightparam + "'";
        }

        public virtual string GetSaveScript(Column column, string rightparam)
        {
            if (column == null)
                return "";

            if (Operator == FilterOperator.NotSet)
            {
                return column.ColumnName.Trim();
            }

            return column.ColumnName.Trim() +
                " " + m_NameDesc.Description +
                " '" + rightparam + "'";
        }

        public virtual string GetSaveODataScript(Column column, string rightparam)
        {
            if (column == null)
                return "";

            if (Operator == FilterOperator.NotSet)
            {
                return column.ColumnName.Trim();
            }

            // The column name is first mapped to its OData property name, and Alarm_Class is
            // compared case-insensitively after that mapping.
            string columnName = column.GetODataColumnName(column.ColumnName.Trim());
            if (String.Compare(columnName, "Alarm_Class", true) == 0)
            {
                return GetSpecialODataScriptForAlarmClassFilter(rightparam, Operator);
            }

            // Other columns become "property op value", e.g. a Numeric column with LargeThan and
            // "500" gives "Prop gt 500", while a column of an unlisted type has both the property
            // name and the value quoted.
            return ConvertToODataPropertyName(column.Type, columnName) +
                " " + ToODATAOperator(Operator) +
                " " + ConvertToODataValue(column.Type, rightparam);
        }

        string GetSpecialODataScriptForAlarmClassFilter(string queryValue, FilterOperator op)
        {
            // Compares the raw value with "Event" case-insensitively before escaping it. Events
            // are expressed as IsAlarm eq false and placed where "EVENT" would sort, so each
            // operator ORs them in when that position satisfies it; any operator outside the six
            // comparisons yields an empty string.
            int ret = String.Compare(queryValue, "Event", true);
            queryValue = EscapeQuotes(queryValue);
            if (ret == 0)
            {
                // When the value equals Event, eq and ne become pure IsAlarm tests, while the
                // others compare Alarm_Class to 'EVENT' and add events for le and ge.
                switch (op)
                {
                    case FilterOperator.EqualTo:
                        return "IsAlarm eq false";
                    case FilterOperator.NotEqualTo:
                        return "IsAlarm eq true";
                    case FilterOperator.SmallThan:
                        return "'Alarm_Class' lt 'EVENT'";
                    case FilterOperator.SmallOrEqualTo:
                        return "('Alarm_Class' lt 'EVENT' or IsAlarm eq false)";
                    case FilterOperator.LargeThan:
                        return "'Alarm_Class' gt 'EVENT'";
                    case FilterOperator.LargeOrEqualTo:
                        return "('Alarm_Class' gt 'EVENT' or IsAlarm eq false)";
                    default:
                        return String.Empty;
                }
            }
            else if (ret < 0)
            {
                switch (op)
                {
                    case FilterOperator.EqualTo:
                        return "'Alarm_Class' eq '" + queryValue + "'";
                    case FilterOperator.NotEqualTo:
                        return "('Alarm_Class' ne '" + queryValue + "' or IsAlarm eq false)";
                    case FilterOperator.SmallThan:
                        return "'Alarm_Class' lt '" + queryValue + "'";
                    case FilterOperator.SmallOrEqualTo:
                        return "'Alarm_Class' le '" + queryValue + "'";
                    case FilterOperator.LargeThan:
                        // The value sorts before "Event", so events count as greater and are OR-ed
                        // in for gt and ge.
                        return "('Alarm_Class' gt '" + queryValue + "' or IsAlarm eq false)";
                    case FilterOperator.LargeOrEqualTo:
                        return "('Alarm_Class' ge '" + queryValue + "' or IsAlarm eq false)";
                    default:
                        return String.Empty;
                }
            }
            else
            {
                // When the value sorts after "Event", events satisfy lt and le, e.g. "Value" with
                // SmallThan gives "('Alarm_Class' lt 'Value' or IsAlarm eq false)".
                switch (op)
                {
                    case FilterOperator.EqualTo:
                        return "'Alarm_Class' eq '" + queryValue + "'";
                    case FilterOperator.NotEqualTo:
                        return "('Alarm_Class' ne '" + queryValue + "' or IsAlarm eq false)";
                    case FilterOperator.SmallThan:
                        return "('Alarm_Class' lt '" + queryValue + "' or IsAlarm eq false)";
                    case FilterOperator.SmallOrEqualTo:
                        return "('Alarm_Class' le '" + queryValue + "' or IsAlarm eq false)";
                    case FilterOperator.LargeThan:
                        return "'Alarm_Class' gt '" + queryValue + "'";
                    case FilterOperator.LargeOrEqualTo:
                        return "'Alarm_Class' ge '" + queryValue + "'";
                    default:
                        return String.Empty;
                }

            }
        }

        string ConvertToODataValue(ColumnType columnType, string value)
        {
            switch (columnType)
            {
                case ColumnType.Time:
                    string prefix = "datetimeoffset'";
                    // Time values are parsed with the current culture, converted to UTC and
                    // written in round-trip "O" format inside datetimeoffset'...'; ToUniversalTime
                    // treats a value of Unspecified kind as local time.
                    DateTime dtime = Convert.ToDateTime(value.Trim());
                    dtime = dtime.ToUniversalTime();
                    return prefix + dtime.ToString("O", System.Globalization.CultureInfo.CurrentCulture)+ "'";
                // Numeric and Range values go out unquoted and unescaped, exactly as given.
                case ColumnType.Numeric:
                case ColumnType.Range:
                    return value;
                case ColumnType.Duration:
                    return ConvertTimeSpanToMs(value).ToString();
                case ColumnType.Guid:
                    return "guid'" + EscapeQuotes(value) + "'";
                default:
                    return "'" + EscapeQuotes(value) + "'";
            }
        }

        string ConvertToODataPropertyName(ColumnType columnType, string value)
        {
            // Typed columns keep a bare property name, and every other type gets the name in
            // single quotes, matching the quoted value from ConvertToODataValue.
            switch (columnType)
            {
                case ColumnType.Numeric:
                case ColumnType.Range:
                case ColumnType.Time:
                case ColumnType.Duration:
                case ColumnType.Guid:
                    return value;
                default:
                    return "'" + value + "'";
            }
        }

        /// <summary>
        /// All arithmetic is Int32, so a day count of 25 or more (25 × 86,400,000 = 2,160,000,000)
        /// exceeds Int32.MaxValue.
        /// </summary>
        public int ConvertTimeSpanToMs(string timeFormat)
        {
            // Splits "ddd HH:mm:ss fff" on spaces and colons into five fields; e.g. "001 02:03:04
            // 005" gives 86,400,000 + 7,200,000 + 180,000 + 4,000 + 5 = 93,784,005. Fewer than
            // five fields throws IndexOutOfRangeException.
            string[] items = timeFormat.Split(new char[] { ' ', ':' });
            
            //Day will be converted to milliseconds
            int day = Convert.ToInt32(items[0]) * 24 * 60 * 60 * 1000;
            //Hour will be converted to milliseconds
            int hour = Convert.ToInt32(items[1]) * 60 * 60 * 1000;
            //Minute will be converted to milliseconds
            int minute = Convert.ToInt32(items[2]) * 60 * 1000;
            //Second will be converted to milliseconds
            int second = Convert.ToInt32(items[3]) * 1000;
            //The remained is milliseconds
            int ms = Convert.ToInt32(items[4]);

            //Return the duration in milliseconds
            return day + hour + minute + second + ms;
        }

        protected string ToODATAOperator(FilterOperator fOperator)
        {
            // Maps the six comparisons and And/Or to OData keywords; any other operator, such as
            // IsNull or NotSet, falls back to its description text.
            switch (fOperator)
            {
                case FilterOperator.EqualTo:
                    return "eq";
                case FilterOperator.LargeOrEqualTo:
                    return "ge";
                case FilterOperator.LargeThan:
                    return "gt";
                case FilterOperator.NotEqualTo:
                    return "ne";
                case FilterOperator.SmallOrEqualTo:
                    return "le";
                case FilterOperator.SmallThan:
                    return "lt";
                case FilterOperator.Or:
                    return "or";
                case FilterOperator.And:
                    return "and";
                default:
                    return m_NameDesc.Description;
            }
        }

        //this column has special conversion when used to make filter script.
        public virtual string GetScriptForFilter(Column column, string rightparam)
        {
            if (column == null)
                return "";

            //can't use 'group' to filter, it is invisible.
            if (String.Compare(column.ColumnName.ToString(), "group", true) == 0)
                return "";


            //Provider needs extra check, wheather in a hot backup mode.
            if (String.Compare(column.ColumnName.ToString(), "provider", true) == 0)
            {
                try
                {
                    HotBackupHelper hotBackupHelper = new HotBackupHelper();
                    // A non-null HotBackupItem for the given provider value drops the clause
                    // entirely by returning ""; if the lookup throws, the clause is built as
                    // usual.
                    HotBackupItem hotBackup = hotBackupHelper.GetHotBackup(rightparam);

                    if (hotBackup != null)
                    {
                        return "";
                    }

                    return
                        GetActualColumnName(column) +
                        " " + m_NameDesc.Description +
                        " '" + EscapeQuotes(rightparam) + "'";
                }
                catch
                {
                    return
                        GetActualColumnName(column) +
                        " " + m_NameDesc.Description +
                        " '" + EscapeQuotes(rightparam) + "'";
                }
            }


            // Only non-group, non-provider columns reach this check, so the provider branch above
            // builds a full comparison even for NotSet.
            if (Operator == FilterOperator.NotSet)
            {
                return GetActualColumnName(column);
            }

            return GetActualColumnName(column) +
                " " + m_NameDesc.Description +
                " '" + EscapeQuotes(rightparam) + "'";
        }

        protected string GetActualColumnName(Column column) 
        {          
            string actualName = column.ColumnName;

            // The comparisons ignore case, so "Class" or "STATE" map to ClassBak or StateBak; only
            // names that match none of the five are trimmed.
            if (String.Compare(actualName, "class", true) == 0)
                return "ClassBak";
            else if (String.Compare(actualName, "state", true) == 0)
                return "StateBak";
            else if (String.Compare(actualName, "type", true) == 0)
                return "TypeBak";
            else if (String.Compare(actualName, "alarmcomment", true) == 0)
                return "AlarmCommentBak";
            else if (String.Compare(actualName, "tagcomment", true) == 0)
                return "TagCommentBak";
            else
            return column.ColumnName.Trim();
        }

        public virtual object Clone()
        {
            // Builds a new Oper through the constructor, so only the operator is carried over and
            // m_NameDesc is looked up again.
            Oper oper = new Oper(Operator);
            return oper;
        }
    }
}
