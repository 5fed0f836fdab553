using System;
using System.Collections.Generic;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Entity.Configuration;

namespace ArchestrA.AlarmGrid.Entity.Filter
{
    /// <summary>
    /// Node of a filter tree: the root (the filter), And/Or groups and column comparisons. Each node gives
    /// the filter as SQL, as shown text, as saved criteria, as OData and as a row filter.
    /// </summary>
    public abstract class FilterNode : ICloneable
    {
        private string m_NodeName;
        private Oper m_Oper;
        private FilterNode m_ParentNode;

        public virtual string NodeName
        {
            get { return m_NodeName; }
            set { m_NodeName = value; }
        }

        public virtual Oper Oper
        {
            get { return m_Oper; }
            set { m_Oper = value; }
        }

        public FilterNode ParentNode
        {
            get { return m_ParentNode; }
            set { m_ParentNode = value; }
        }

        public abstract string GetSQLScript();
        public abstract string GetScriptForShow();
        public abstract string GetScriptForSave();
        public abstract string GetODATAScriptForSave();
        public abstract string GetScriptForFilter();

        /// <summary>Number of levels from this node down to its deepest comparison.</summary>
        public virtual int Depth()
        {
            return 1;
        }

        public virtual void RemoveChild(FilterNode node)
        {
        }

        public virtual void ReplaceChildWith(FilterNode oldNode, FilterNode newNode)
        {
        }

        /// <summary>
        /// Joins the nodes to this one with And: an And group takes them as children; any other node is
        /// replaced in its parent by a new And group of itself and the nodes.
        /// </summary>
        public virtual void AddMergeNode(List<FilterNode> nodes)
        {
            FilterAndOrNode and = new FilterAndOrNode();
            FilterNode parent = ParentNode;
            if (parent != null)
                parent.ReplaceChildWith(this, and);
            and.AddChild(this);
            foreach (FilterNode node in nodes)
                and.AddChild(node);
        }

        public abstract object Clone();
    }

    /// <summary>The root of a filter tree: the filter itself (NodeName is the filter's name) over one child.</summary>
    public class FilterRootNode : FilterNode
    {
        private FilterNode m_ChildNode;

        public FilterNode ChildNode
        {
            get { return m_ChildNode; }
            set
            {
                m_ChildNode = value;
                if (value != null)
                    value.ParentNode = this;
            }
        }

        public void AddChild(FilterNode node)
        {
            ChildNode = node;
        }

        public override void RemoveChild(FilterNode node)
        {
            if (m_ChildNode == node)
                m_ChildNode = null;
        }

        public override void ReplaceChildWith(FilterNode oldNode, FilterNode newNode)
        {
            if (m_ChildNode == oldNode)
                ChildNode = newNode;
        }

        public override int Depth()
        {
            return m_ChildNode == null ? 0 : m_ChildNode.Depth();
        }

        public override string GetSQLScript()
        {
            return m_ChildNode == null ? "" : m_ChildNode.GetSQLScript();
        }

        public override string GetScriptForShow()
        {
            return m_ChildNode == null ? "" : m_ChildNode.GetScriptForShow();
        }

        public override string GetScriptForSave()
        {
            return m_ChildNode == null ? "" : m_ChildNode.GetScriptForSave();
        }

        public override string GetODATAScriptForSave()
        {
            return m_ChildNode == null ? "" : m_ChildNode.GetODATAScriptForSave();
        }

        /// <summary>The row filter in parentheses; "()" for a filter without conditions.</summary>
        public override string GetScriptForFilter()
        {
            if (m_ChildNode == null)
                return "()";
            string script = m_ChildNode.GetScriptForFilter();
            return script.StartsWith("(") ? script : "(" + script + ")";
        }

        /// <summary>True when every comparison of the tree has a column, an operator and a value its column accepts.</summary>
        public bool Validate()
        {
            return Validate(m_ChildNode);
        }

        private static bool Validate(FilterNode node)
        {
            if (node is FilterCompareNode)
                return ((FilterCompareNode)node).Validate();
            if (node is FilterAndOrNode)
                foreach (FilterNode child in ((FilterAndOrNode)node).ChildNodes)
                    if (!Validate(child))
                        return false;
            return true;
        }

        public override object Clone()
        {
            FilterRootNode root = new FilterRootNode();
            root.NodeName = NodeName;
            if (m_ChildNode != null)
                root.ChildNode = (FilterNode)m_ChildNode.Clone();
            return root;
        }
    }

    /// <summary>A group of nodes joined by And or Or (And when new).</summary>
    public class FilterAndOrNode : FilterNode
    {
        private List<FilterNode> m_ChildNodes = new List<FilterNode>();

        public FilterAndOrNode()
        {
            Oper = new AndOrOper(FilterOperator.And);
        }

        public List<FilterNode> ChildNodes
        {
            get { return m_ChildNodes; }
        }

        private AndOrOper AndOr
        {
            get { return (AndOrOper)Oper; }
        }

        public void AddChild(FilterNode node)
        {
            node.ParentNode = this;
            m_ChildNodes.Add(node);
        }

        /// <summary>Takes the children of a group with the same operator in place of that group.</summary>
        public void AddMergeChild(FilterNode node)
        {
            int index = m_ChildNodes.IndexOf(node);
            if (index < 0)
                return;
            m_ChildNodes.RemoveAt(index);
            foreach (FilterNode child in ((FilterAndOrNode)node).ChildNodes)
            {
                child.ParentNode = this;
                m_ChildNodes.Insert(index++, child);
            }
        }

        public override void AddMergeNode(List<FilterNode> nodes)
        {
            if (Oper.Operator == FilterOperator.And)
            {
                foreach (FilterNode node in nodes)
                    AddChild(node);
            }
            else
            {
                base.AddMergeNode(nodes);
            }
        }

        public override void RemoveChild(FilterNode node)
        {
            m_ChildNodes.Remove(node);
        }

        public override void ReplaceChildWith(FilterNode oldNode, FilterNode newNode)
        {
            int index = m_ChildNodes.IndexOf(oldNode);
            if (index >= 0)
            {
                m_ChildNodes[index] = newNode;
                newNode.ParentNode = this;
            }
        }

        public override int Depth()
        {
            int depth = 0;
            foreach (FilterNode child in m_ChildNodes)
                depth = Math.Max(depth, child.Depth());
            return depth + 1;
        }

        public override string GetSQLScript()
        {
            return AndOr.GetSQLScript(m_ChildNodes);
        }

        public override string GetScriptForShow()
        {
            return AndOr.GetShowScript(m_ChildNodes);
        }

        public override string GetScriptForSave()
        {
            return AndOr.GetSaveScript(m_ChildNodes);
        }

        public override string GetODATAScriptForSave()
        {
            return AndOr.GetSaveODATAScript(m_ChildNodes);
        }

        public override string GetScriptForFilter()
        {
            return AndOr.GetScriptForFilter(m_ChildNodes);
        }

        public override object Clone()
        {
            FilterAndOrNode node = new FilterAndOrNode();
            node.NodeName = NodeName;
            node.Oper = new AndOrOper(Oper.Operator);
            foreach (FilterNode child in m_ChildNodes)
                node.AddChild((FilterNode)child.Clone());
            return node;
        }
    }

    /// <summary>A comparison of a column with a value.</summary>
    public class FilterCompareNode : FilterNode
    {
        private Column m_NodeColumn;
        private string m_NodeValue;

        public FilterCompareNode()
        {
            Oper = new Oper(FilterOperator.NotSet);
        }

        public FilterCompareNode(Column column)
            : this()
        {
            m_NodeColumn = column;
        }

        public Column NodeColumn
        {
            get { return m_NodeColumn; }
            set { m_NodeColumn = value; }
        }

        public string NodeValue
        {
            get { return m_NodeValue; }
            set { m_NodeValue = value; }
        }

        /// <summary>The comparison as saved ("Column op 'value'"); it names the node.</summary>
        public override string NodeName
        {
            get { return base.NodeName ?? GetScriptForSave(); }
            set { base.NodeName = value; }
        }

        /// <summary>Checks column, operator and value with the validation of the column's type.</summary>
        public bool Validate()
        {
            return GetValidation(m_NodeColumn == null ? ColumnType.String : m_NodeColumn.Type).Validate(this);
        }

        private static FilterNodeValidation GetValidation(ColumnType type)
        {
            switch (type)
            {
                case ColumnType.Numeric:
                    return new FilterNodeNumericValidation();
                case ColumnType.Time:
                    return new FilterNodeTimeValidation();
                case ColumnType.Duration:
                    return new FilterNodeDurationValidation();
                case ColumnType.Guid:
                    return new FilterNodeGuidValidation();
                case ColumnType.AlarmState:
                    return new FilterNodeStateValidation();
                case ColumnType.Range:
                    return new FilterNodeInRangeValidation();
                default:
                    return new FilterNodeValidation();
            }
        }

        public override string GetSQLScript()
        {
            return Oper.GetSQLScript(m_NodeColumn, m_NodeValue);
        }

        public override string GetScriptForShow()
        {
            return Oper.GetShowScript(m_NodeColumn, m_NodeValue);
        }

        public override string GetScriptForSave()
        {
            return Oper.GetSaveScript(m_NodeColumn, m_NodeValue);
        }

        public override string GetODATAScriptForSave()
        {
            return Oper.GetSaveODataScript(m_NodeColumn, m_NodeValue);
        }

        public override string GetScriptForFilter()
        {
            return Oper.GetScriptForFilter(m_NodeColumn, m_NodeValue);
        }

        public override object Clone()
        {
            FilterCompareNode node = new FilterCompareNode(m_NodeColumn);
            node.NodeValue = m_NodeValue;
            // Oper.Clone gives a plain Oper; the comparisons that write their own scripts are made anew.
            node.Oper = Oper.GetType() == typeof(Oper) ? (Oper)Oper.Clone() : (Oper)Activator.CreateInstance(Oper.GetType());
            return node;
        }
    }

    /// <summary>Base of the comparisons that write their own scripts (LIKE, NOT LIKE, not equal).</summary>
    public class CompareOper : Oper
    {
        public CompareOper(FilterOperator inOperator)
            : base(inOperator)
        {
        }

        /// <summary>The value the comparison is written with.</summary>
        protected string GetNodeValue(Column column, string rightparam)
        {
            return rightparam;
        }
    }
}
