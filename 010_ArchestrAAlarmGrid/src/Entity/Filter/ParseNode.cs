/*
 * Holds one node of a parsed filter expression (its column, operator text, value and child nodes)
 * and converts it recursively into a FilterNode tree. And/or nodes become FilterAndOrNode objects
 * built from their children. Every other node becomes a FilterCompareNode bound to a column from
 * the supplied list and validated before it is returned.
 */
using System;
using System.Collections.Generic;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Exception;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Entity.Configuration;

namespace ArchestrA.AlarmGrid.Entity.Filter
{
    /// <summary>
    /// Node of a parsed filter expression, turned into a filter node on demand
    /// </summary>
    public class ParseNode
    {
        private string m_NodeString;
        private string m_column;
        private string m_oper;
        private string m_value;
        private List<ParseNode> m_ChildNodes = new List<ParseNode>();

        public string NodeString
        {
            get { return m_NodeString; }
            set { m_NodeString = value; }
        }

        public List<ParseNode> ChildNodes
        {
            get { return m_ChildNodes; }
            set { m_ChildNodes = value; }
        }

        public string Column
        {
            get { return m_column; }
            set { m_column = value; }
        }

        public string Oper
        {
            get { return m_oper; }
            set { m_oper = value; }
        }

        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParseNode"/> class.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="oper">The operator.</param>
        /// <param name="value">The value.</param>
        public ParseNode(string column, string oper, string value)
        {
            m_column = column;
            m_oper = oper;
            m_value = value;
        }

        /// <summary>
        /// Builds the filter node.
        /// </summary>
        /// <param name="columns">The columns.</param>
        /// <returns>the filter node</returns>
        public FilterNode BuildFilterNode(List<Column> columns)
        {
            Oper oper = FilterNodeFactory.CreateInstance().BuildOper(this.Oper);
            // The exact type test means only an operator whose runtime type is AndOrOper makes a
            // branch node. Its Column and Value are ignored, and each child is converted in list
            // order.
            if (oper != null && oper.GetType() == typeof(AndOrOper))
            {
                FilterAndOrNode andOrNode = new FilterAndOrNode();
                andOrNode.Oper = oper;
                foreach (ParseNode child in ChildNodes)
                {
                    andOrNode.AddChild(child.BuildFilterNode(columns));
                }
                return andOrNode;
            }

            FilterCompareNode compareNode = new FilterCompareNode();
            Column nodeColumn = FilterNodeFactory.CreateInstance().GetColumn(columns, Column);
            // A column name missing from the list stops the whole build with
            // InvalidColumnException, even when it is reached through a parent and/or node.
            if (nodeColumn == null)
                throw new InvalidColumnException(Column);
            compareNode.NodeColumn = nodeColumn;
            if (Value != null)
            {
                if (nodeColumn.Type == ColumnType.Time)
                {
                    // Time values must match yyyy-MM-dd HH:mm:ss exactly once quotes and
                    // surrounding spaces are removed, or ParseExact throws FormatException. The
                    // parsed time is stored through ToString(), so it uses the current culture's
                    // default format.
                    DateTime time = DateTime.ParseExact(Value.Replace("'", "").Trim(), "yyyy-MM-dd HH:mm:ss",
                        Util.GetDefaultCultureInfo().DateTimeFormat);
                    compareNode.NodeValue = time.ToString();
                }
                else
                {
                    // Example: a value of " 'Tank1' " is stored as "Tank1". A null Value leaves
                    // NodeValue unset.
                    compareNode.NodeValue = Value.Replace("'", "").Trim();
                }
            }
            compareNode.Oper = oper;
            // Validate runs last, after the column, the value and the operator are all set.
            compareNode.Validate();
            return compareNode;
        }
    }
}
