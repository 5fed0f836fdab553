/*
 * Describes one alarm grid column: its internal name, display label, type, visibility, width and
 * position. Instances sort by Order through CompareTo and clone field by field. The same column
 * name is translated two ways: GetSQlName turns it into a SQL select expression, and
 * GetODataColumnName maps it to an OData field name through a fixed table.
 */
using System;
using System.Collections.Generic;
using ArchestrA.AlarmGrid.Common.Constants;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace ArchestrA.AlarmGrid.Entity.Configuration
{
    [Serializable]
    public class Column : ICloneable, IComparable
    {
        private string m_ColumnName;
        private int m_Width;
        private string m_DisplayName;
        private int m_Order;
        private bool m_IsVisible;
		private ColumnType m_Type;
        /// <summary>
        /// Set to the constructor's displayName and not touched by the DisplayName setter, so it
        /// keeps the first label after the column is renamed.
        /// </summary>
        private string m_OriginalDisplayName;

        public Column(
            string columnName, 
            string displayName, 
            ColumnType type, 
            bool isVisible, 
            int width, 
            int order)
        {
            m_ColumnName = columnName;
            m_Width = width;
            m_DisplayName = displayName;
            m_Order = order;
            m_IsVisible = isVisible;
            m_Type = type;
            this.m_OriginalDisplayName = displayName;
        }

        /// <summary>
        /// Leaves strings null, numbers zero and IsVisible false; Clone uses it and then sets every
        /// property.
        /// </summary>
        public Column()
        {
        }

        public string ColumnName
        {
            get { return m_ColumnName; }
            set { m_ColumnName = value; }
        }

        public string DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; }
        }

        public int Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public int Order
        {
            get { return m_Order; }
            set { m_Order = value; }
        }

        public bool IsVisible
        {
            get { return m_IsVisible; }
            set { m_IsVisible = value; }
        }

		public ColumnType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public string OriginalDisplayName
        {
            get { return m_OriginalDisplayName; }
            set { m_OriginalDisplayName = value; }
        }

        #region ICloneable Members


        public object Clone()
        {
            Column column = new Column();
            column.ColumnName = this.ColumnName;
            column.DisplayName = this.DisplayName;
            column.Type = this.Type;
            column.Width = this.Width;
            column.Order = this.Order;
            column.OriginalDisplayName = this.OriginalDisplayName;
            column.IsVisible = this.IsVisible;

            return column;
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders columns by Order ascending, so List.Sort arranges them by display position; for
        /// example Order 2 against Order 5 gives -1, and equal orders give 0. The argument must be
        /// a Column.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (this.Order > (obj as Column).Order)
            {
                return 1;
            }
            else if (this.Order == (obj as Column).Order)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        #endregion

        /// <summary>
        /// Name and Group are matched ignoring case and are checked before the type, so a Time
        /// column called "name" still yields TagName. Group is bracketed because GROUP is a SQL
        /// keyword. Any other non-Time name is returned unchanged.
        /// </summary>
        public string GetSQlName()
        {
            if (ColumnName.ToLower() == "name")
                return "TagName";
            else if (ColumnName.ToLower() == "group")
                return "[Group]";
            else if (Type == ColumnType.Time)
            {
                // SQL Server style 120 renders yyyy-mm-dd hh:mi:ss, exactly 19 characters; a Time
                // column named EventStamp gives "Convert(varchar(19), EventStamp, 120)".
                return "Convert(varchar(19), " + ColumnName + ", 120)";
            }
            else
                return ColumnName;
        }

        /// <summary>
        /// Several grid names share one OData field: Time, TimeLCT, TimeLCTOAT and UTCTime all map
        /// to EventTime, and TagComment and AlarmComment both map to Comment.
        /// </summary>
        static readonly Dictionary<string, string> m_ODataColumnMap = new Dictionary<string, string>
            {
                {"AlarmID", "ID"},
                {"Group", "Source_Area"},
                {"Provider", "Provider_System"},
                {"TagName", "Source_ProcessVariable"},
                {"TagComment", "Comment"},
                {"AlarmComment", "Comment"},
                {"Time", "EventTime"},
                {"User1", "Severity"},
                {"Class", "Alarm_Class"},
                {"State", "Alarm_State"},
                {"Name", "Source_ProcessVariable"},
                {"Node", "Provider_NodeName"},
                {"Limit", "Alarm_LimitString"},
                {"Value", "ValueString"},
                {"OperatorNode", "User_NodeName"},
                {"Operator", "User_Name"},
                {"OperatorFullName", "User_Account"},
                {"OperatorDomain", "User_Account"},
                {"TimeLCTOAT", "EventTime"},
                {"TimeLCT", "EventTime"},
                {"TimeOAT", "Alarm_OriginationTime"},
                {"UTCTime", "EventTime"},
                {"AlarmDuration", "Alarm_DurationMs"},
                {"UnAckDuration", "Alarm_UnAckDurationMs"},
                {"ShelveDuration", "Alarm_ShelveDurationMs"}
            };
        /// <summary>
        /// The lookup is case-sensitive because the dictionary uses the default comparer, so "time"
        /// passes through unchanged while "Time" becomes EventTime. It uses only the static table
        /// and its argument, not this column's own fields.
        /// </summary>
        public string GetODataColumnName(string columnName)
        {
            if (m_ODataColumnMap.ContainsKey(columnName))
            {
                return m_ODataColumnMap[columnName];
            }
            else
                return columnName;
        }
    }
}
