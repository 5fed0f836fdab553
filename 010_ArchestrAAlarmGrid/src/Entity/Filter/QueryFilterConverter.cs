using System;
using System.Collections.Generic;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Util;


namespace ArchestrA.AlarmGrid.Entity.Filter
{
    /// <summary>
    /// this class is to convert Query <--> FilterTree
    /// </summary>
    public class QueryFilterConverter
    {
        List<Column> m_columnlist;

        public QueryFilterConverter(List<Column> columnlist)
        {
            m_columnlist = columnlist;
        }

        #region convert Query to tree
        /// <summary>
        /// convet queries string to a filter tree,
        /// the root of the tree is a FilterRootNode;
        /// the first Child of root is FilterAndOrNode whose Oper is Or;
        /// there is only one query in the querys string;
        /// </summary>
        /// <param name="querys"></param>
        /// <returns></returns>
        public FilterRootNode ConvertQuery(string querys)
        {
            // Queries are written as \\node\provider!group!name, where node and name are optional,
            // or as a bare provider name. For example, \\N1\P1!G1!T1 gives Node N1, Provider P1,
            // Group G1 and Name T1.
            string [] queryarray = StringUtil.SplitQuerys(querys);

            FilterRootNode ret = new FilterRootNode();

            // A single entry goes straight under the root, with no Or node and no blank check. An
            // empty string here becomes a Provider compare with an empty value.
            if (queryarray.Length == 1)
            {
                ret.AddChild(ConvertOneQuery(queryarray[0]));
            }
            else
            {
                FilterAndOrNode and = new FilterAndOrNode();
                and.Oper = new AndOrOper(FilterOperator.Or);

                // Blank entries are skipped. If every entry is blank, the Or node is still added,
                // with no children.
                for (int i = 0; i < queryarray.Length; i++)
                {
                    if (queryarray[i].Trim() != "")
                    {
                        and.AddChild(ConvertOneQuery(queryarray[i]));
                    }
                }

                ret.AddChild(and);
            }

            return ret;
        }

        /// <summary>
        /// validate queries string
        /// </summary>
        /// <param name="querys"></param>
        /// <returns></returns>
        public bool ValidateQueries(string querys)
        {
            string[] queryarray = StringUtil.SplitQuerys(querys);

            // Blank entries are skipped, so a string whose entries are all blank counts as valid.
            for (int i = 0; i < queryarray.Length; i++)
            {
                if (queryarray[i].Trim() != "")
                {
                    if (!ValidateQuery(queryarray[i]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// This follows the parsing in ConvertOneQuery step for step, so any change to the query
        /// syntax has to be made in both places.
        /// </summary>
        private bool ValidateQuery(string query)
        {
            string qnode = "";
            string qprovider = "";
            string qgroup = "";
            string qname = "";

            string remainquery = query;

            // A query with neither separator is taken as a bare provider name and accepted as it
            // is. ConvertOneQuery turns it into a single Provider compare.
            if (remainquery.IndexOf("\\") < 0 && remainquery.IndexOf("!") < 0)
            {
                return true;
            }

            // Node part: after the two leading backslashes, everything up to the next backslash is
            // the node. If there is no further backslash, the query is invalid.
            if (remainquery.StartsWith("\\\\"))
            {
                remainquery = remainquery.Substring(2);
                if (remainquery.IndexOf("\\") < 0)
                {
                    return false;
                }
                qnode = remainquery.Substring(0, remainquery.IndexOf("\\"));
                remainquery = remainquery.Substring(qnode.Length);
            }
            // Provider part: it runs from the backslash to the first !, so a provider with no
            // group after it is invalid.
            if (remainquery.StartsWith("\\"))
            {
                remainquery = remainquery.Substring(1);
                // qprovider all set
                if (remainquery.IndexOf("!") < 0)
                    return false;
                qprovider = remainquery.Substring(0, remainquery.IndexOf("!"));
                remainquery = remainquery.Substring(qprovider.Length);
            }

            // Group and name: the first ! starts the group and the next ! starts the name. The
            // name keeps any later ! characters, so G1!T1!x gives name T1!x. Without a second !,
            // the whole remainder is the group.
            if (remainquery.StartsWith("!"))
            {
                remainquery = remainquery.Substring(1);
                if (remainquery.IndexOf("!") > 0)
                {
                    qgroup = remainquery.Substring(0, remainquery.IndexOf("!"));
                    remainquery = remainquery.Substring(qgroup.Length);
                    if (remainquery.Length > 0)
                        qname = remainquery.Substring(1);
                }
                else
                {
                    if (remainquery.Length > 0)
                        qgroup = remainquery.Substring(0);
                }
            }

            // qnode could be ""
            // qname could be ""
            // but qprovider and qgroup should not be ""
            if (qprovider.Trim() == "" || qgroup.Trim() == "")
                return false;
            else
                return true;
        }

        /// <summary>
        /// convet a query string to a filter tree
        /// the tree is like :
        /// FilterAndOrNode:
        ///     |
        ///     ------(FilterCompareNode - Node) if available
        ///     |
        ///     ------(FilterCompareNode - Provider)
        ///     |
        ///     ------(FilterCompareNode - Group)
        ///     |
        ///     ------(FilterCompareNode - Name) if available
        ///     
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        private FilterNode ConvertOneQuery(string query)
        {
            // Expects a query that ValidateQuery accepts. This parse does not check that the
            // separators exist. If a backslash is missing after the node, or a ! after the
            // provider, IndexOf returns -1 and Substring throws ArgumentOutOfRangeException
            // instead of the exception below.
            string qnode = "";
            string qprovider = "";
            string qgroup = "";
            string qname = "";

            string remainquery = query;

            if (remainquery.IndexOf("\\") < 0 && remainquery.IndexOf("!") < 0)
            {
                // The nested initializer sets Operator on the Oper object that the constructor
                // already created; it does not create one itself.
                return new FilterCompareNode(GetColumnByname("Provider"))
                    {
                        Oper = {Operator = FilterOperator.EqualTo},
                        NodeValue = remainquery.Trim()
                    };
            }

            if (remainquery.StartsWith("\\\\"))
            {
                remainquery = remainquery.Substring(2);
                qnode = remainquery.Substring(0, remainquery.IndexOf("\\"));
                remainquery = remainquery.Substring(qnode.Length);
            }
            if (remainquery.StartsWith("\\"))
            {
                remainquery = remainquery.Substring(1);
                qprovider = remainquery.Substring(0, remainquery.IndexOf("!"));
                remainquery = remainquery.Substring(qprovider.Length);
            }

            if (remainquery.StartsWith("!"))
            {
                remainquery = remainquery.Substring(1);
                if (remainquery.IndexOf("!") > 0)
                {
                    qgroup = remainquery.Substring(0, remainquery.IndexOf("!"));
                    remainquery = remainquery.Substring(qgroup.Length);
                    qname = remainquery.Substring(1);
                }
                else
                {
                    qgroup = remainquery.Substring(0);
                }
            }

            // qnode could be ""
            // qname could be ""
            // but qprovider and qgroup should not be ""
            if (qprovider.Trim() == "" || qgroup.Trim() == "")
                throw new Exception("Invalid query string.");

            // Compares are added in node, provider, group, name order, with trimmed values. The
            // operator of this group is left as the FilterAndOrNode constructor sets it.
            FilterAndOrNode ret = new FilterAndOrNode();
            FilterCompareNode compare = null;

            if (qnode.Trim() != "")
            {
                compare = new FilterCompareNode(GetColumnByname("Node"));
                compare.NodeValue = qnode.Trim();
                compare.Oper = new Oper(FilterOperator.EqualTo);
                ret.AddChild(compare);
            }

            if (qprovider.Trim() != "")
            {
                compare = new FilterCompareNode(GetColumnByname("Provider"));
                compare.NodeValue = qprovider.Trim();
                compare.Oper = new Oper(FilterOperator.EqualTo);
                ret.AddChild(compare);
            }

            if (qgroup.Trim() != "")
            {
                compare = new FilterCompareNode(GetColumnByname("Group"));
                compare.NodeValue = qgroup.Trim();
                compare.Oper = new Oper(FilterOperator.EqualTo);
                ret.AddChild(compare);
            }

            if (qname.Trim() != "")
            {
                compare = new FilterCompareNode(GetColumnByname("Name"));
                compare.NodeValue = qname.Trim();
                compare.Oper = new Oper(FilterOperator.EqualTo);
                ret.AddChild(compare);
            }

            return ret;
        }

        /// <summary>
        /// Matches ColumnName ignoring case and returns the first match, or null when no column has
        /// that name.
        /// </summary>
        private Column GetColumnByname(string columnname)
        {
            foreach (Column c in m_columnlist)
            {
                if (string.Compare(c.ColumnName, columnname, true) == 0)
                    return c;
            }

            return null;

        }
        #endregion

        #region convert Tree to Query

        /// <summary>
        /// a filter tree should has fallowing characters:
        /// 
        /// CASE 1 -- no-mergerble query
        /// RootNode:
        ///     | 
        ///     ------(FilterAndOrNode)
        ///                 | Oper.AndOr is and
        ///                 ------(FilterCompareNode) Node = ?
        ///                 ------(FilterCompareNode) Provider = ?
        ///                 ------(FilterCompareNode) Group = ?
        ///                 ------(FilterCompareNode) Name = ? (optional)
        ///                             
        /// OR::
        /// RootNode:
        ///     |
        ///     ------(FilterAndOrNode)
        ///                 | Oper.AndOr is or
        ///                 ------(FilterAndOrNode)
        ///                             | Oper.AndOr is and
        ///                             ------(FilterCompareNode) Node = ?
        ///                             ------(FilterCompareNode) Provider = ?
        ///                             ------(FilterCompareNode) Group = ?
        ///                             ------(FilterCompareNode) Name = ? (optional)
        ///                 ------(FilterAndOrNode)
        ///                             | Oper.AndOr is and
        ///                             ------(FilterCompareNode) Node = ?
        ///                             ------(FilterCompareNode) Provider = ?
        ///                             ------(FilterCompareNode) Group = ?
        ///                             ------(FilterCompareNode) Name = ? (optional)
        /// CASE 2 -- combine the same node
        /// RootNode:
        ///     | 
        ///     ------(FilterAndOrNode)
        ///                 | Oper.AndOr is and
        ///                 ------(FilterCompareNode) Node = ?
        ///                 ------(FilterCompareNode) Provider = ?
        ///                 ------(FilterCompareNode) Group = ?
        ///                 ------(FilterCompareNode) Name = ? (optional)
        ///                 ------(FilterCompareNode) Node = ?  
        /// OR::
        /// RootNode:
        ///     |
        ///     ------(FilterAndOrNode)
        ///                 | Oper.AndOr is or
        ///                 ------(FilterAndOrNode)
        ///                             | Oper.AndOr is and
        ///                             ------(FilterCompareNode) Node = ?
        ///                             ------(FilterCompareNode) Provider = ?
        ///                             ------(FilterCompareNode) Group = ?
        ///                             ------(FilterCompareNode) Name = ? (optional)
        ///                             ------(FilterCompareNode) Provider = ?
        ///                 ------(FilterAndOrNode)
        ///                             | Oper.AndOr is and
        ///                             ------(FilterCompareNode) Node = ?
        ///                             ------(FilterCompareNode) Provider = ?
        ///                             ------(FilterCompareNode) Group = ?
        ///                             ------(FilterCompareNode) Name = ? (optional)
        /// CASE 3 -- combine the same node
        /// RootNode:
        ///     | 
        ///     ------(FilterAndOrNode)
        ///                 | Oper.AndOr is and
        ///                 ------(FilterCompareNode) Node = ?
        ///                 ------(FilterCompareNode) Provider = ?
        ///                 ------(FilterCompareNode) Group = ?
        ///                 ------(FilterAndOrNode) Oper.AndOr is or
        ///                 |           |
        ///                 |           ------(FilterCompareNode) Name = ?
        ///                 ------      ------(FilterCompareNode) Name = ? 
        /// OR::
        /// RootNode:
        ///     |
        ///     ------(FilterAndOrNode)
        ///                 | Oper.AndOr is or
        ///                 ------(FilterAndOrNode)
        ///                             | Oper.AndOr is and
        ///                             ------(FilterCompareNode) Node = ?
        ///                             ------(FilterCompareNode) Provider = ?
        ///                             ------(FilterCompareNode) Group = ?
        ///                             ------(FilterAndOrNode) or node
        ///                             |           |
        ///                             |           ----- (FilterCompareNode) Name = ?
        ///                                             ----- (FilterCompareNode) Name = ?
        ///                 ------(FilterAndOrNode)
        ///                             | Oper.AndOr is and
        ///                             ------(FilterCompareNode) Node = ?
        ///                             ------(FilterCompareNode) Provider = ?
        ///                             ------(FilterCompareNode) Group = ?
        ///                             ------(FilterCompareNode) Name = ? (optional)
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public string ConvertFilter(ArchestrA.AlarmGrid.Entity.Configuration.Filter filter)
        {
            // ConvertFilterTree reshapes the tree in place. If the result still cannot be written
            // as queries, an empty string is returned rather than a partial query.
            FilterRootNode root = FilterNodeFactory.CreateInstance().GetFilterNode(filter.FilterName,
                filter.FilterCriteria, m_columnlist);

            root = ConvertFilterTree(root);
            if (isValidQueryTree(root))
            {
                return GetQueries(root);
            }
            else 
                return "";

        }

        /// <summary>
        /// used by UI to validate filter
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public bool ValidateFilter(ArchestrA.AlarmGrid.Entity.Configuration.Filter filter)
        {
            FilterRootNode root = FilterNodeFactory.CreateInstance().GetFilterNode(filter.FilterName,
                filter.FilterCriteria, m_columnlist);
            return ValidateFilter(root);

        }

        public bool ValidateFilter(FilterRootNode root)
        {
            // This is the same normalisation ConvertFilter uses. It edits the given tree in place,
            // so the caller's tree comes back with unsupported conditions removed and And groups
            // spread over their Or children.
            root = ConvertFilterTree(root);
            return isValidQueryTree(root);

        }



        /// <summary>
        /// convert filter tree to a valid query tree
        /// </summary>
        /// <param name="root"></param>
        private FilterRootNode ConvertFilterTree(FilterRootNode root)
        {
            // Removals are collected first and applied after the walk. Changing a List<T> while
            // foreach enumerates it throws InvalidOperationException. Dropped conditions are not
            // reported, so the resulting query ignores them.
            List<FilterNode> removelist = new List<FilterNode>();
            GetAllRemoveLeafNode(root, removelist);

            foreach (FilterNode node in removelist)
            {
                node.ParentNode.RemoveChild(node);
            }

            // Each pass spreads And groups over their first Or child, flattens nested groups that
            // share an operator, and drops duplicate compares. The loop ends once no And node has
            // a direct Or child. Merging and de-duplication only run inside this loop, so a tree
            // that needs no exchange keeps its nested groups and duplicates and is judged that way
            // by isValidQueryTree.
            while (NeedExchangeLayer(root))
            {
                ExchangeLayer(root);
                MergeLayer(root);
                MergeNode(root);
            }

            return root;
        }

        /// <summary>
        /// get the given node and its child of which the column is not from
        /// "Node", "Provider", "Group", "Name"
        /// </summary>
        /// <param name="node"></param>
        /// <param name="removelist"></param>
        private void GetAllRemoveLeafNode(FilterNode node, List<FilterNode> removelist)
        {
            // A query can only express equality on Node, Provider, Group and Name. Compares on any
            // other column, and Name compares with another operator, are marked for removal. Node,
            // Provider and Group compares with another operator are kept here and later fail
            // isValidQueryNode. Types are matched exactly with GetType, so subclasses are neither
            // walked nor removed.
            if (node.GetType() == typeof(FilterCompareNode))
            {
                FilterCompareNode compare = (FilterCompareNode)node;
                string colname = compare.NodeColumn.ColumnName;
                if (string.Compare(colname, "node", true) != 0 &&
                    string.Compare(colname, "provider", true) != 0 &&
                    string.Compare(colname, "group", true) != 0 &&
                    string.Compare(colname, "name", true) != 0)
                {
                    removelist.Add(compare);
                }
                else if (string.Compare(colname, "name", true) == 0 &&
                    compare.Oper.Operator != FilterOperator.EqualTo)
                {
                    removelist.Add(compare);
                }
            }
            else if (node.GetType() == typeof(FilterRootNode))
            {
                FilterRootNode root = (FilterRootNode)node;
                if (root.ChildNode != null)
                    GetAllRemoveLeafNode(root.ChildNode, removelist);
            }
            else if (node.GetType() == typeof(FilterAndOrNode))
            {
                FilterAndOrNode andor = (FilterAndOrNode)node;

                foreach (FilterNode child in andor.ChildNodes)
                {
                    //when modifying a filter, deleting a node (an AndOr node) may lead to the condition that andor has 
                    //no parent node
                    if (node.ParentNode != null)
                    {
                        GetAllRemoveLeafNode(child, removelist);
                    }
                }
            }

        }

        /// <summary>
        /// Exchange the layer of FilterAndOrNode
        /// 
        /// from 
        /// RootNode:
        ///     | 
        ///     ------(FilterAndOrNode) Oper.AndOr is and
        ///                 |
        ///                 ------(FilterCompareNode)  Node = ?
        ///                 ------(FilterAndOrNode) Oper.AndOr is or
        ///                             |
        ///                             ------(FilterCompareNode) Name = ?
        ///                             ------(FilterCompareNode) Name = ?
        ///                             
        /// into                            
        /// RootNode:
        ///     | 
        ///     ------(FilterAndOrNode) Oper.AndOr is or
        ///                 |
        ///                 ------(FilterAndOrNode)
        ///                             |
        ///                             |
        ///                             ------(FilterCompareNode) Node = ?
        ///                             ------(FilterCompareNode) Name = ?
        ///                 ------(FilterAndOrNode)
        ///                             |
        ///                             |
        ///                             ------(FilterCompareNode) Node = ?
        ///                             ------(FilterCompareNode) Name = ?
        /// </summary>
        /// <param name="node"></param>
        private void ExchangeLayer(FilterNode node)
        {
            // Only the first Or child of an And node is handled per call, and the method returns
            // after it. Any further Or children are handled by later passes of the loop in
            // ConvertFilterTree.
            FilterAndOrNode or = null;

            if (node.GetType() == typeof(FilterAndOrNode))
            {
                //find the Or node
                FilterAndOrNode and = (FilterAndOrNode)node;
                if (and.Oper.Operator == FilterOperator.And)
                {
                    or = GetFirstOrNode(and);
                    if (or != null)
                    {
                        FilterNode parent = node.ParentNode;

                        // A clone of the Or node takes the And node's place, so the And node and
                        // its remaining children leave the tree.
                        FilterAndOrNode extraor = (FilterAndOrNode)or.Clone();
                        parent.ReplaceChildWith(and, extraor);

                        List<FilterNode> children = and.ChildNodes;
                        children.Remove(or);

                        if (extraor.ChildNodes.Count > 0)
                        {
                            for (int j = extraor.ChildNodes.Count - 1; j >= 0; j--)
                            {
                                FilterNode child = extraor.ChildNodes[j];

                                // Each branch gets its own clones of the And node's other
                                // children, so no node instance is shared between branches.
                                List<FilterNode> tempchldren = new List<FilterNode>();
                                foreach (FilterNode k in children)
                                {
                                    tempchldren.Add((FilterNode)k.Clone());
                                }

                                child.AddMergeNode(tempchldren);
                            }
                        }

                        if (or.ChildNodes.Count > 0)
                        {
                            for (int j = extraor.ChildNodes.Count - 1; j >= 0; j--)
                            {
                                FilterNode child = extraor.ChildNodes[j];
                                // Recurse into the new branches so that an Or nested deeper inside
                                // them is handled in this same call.
                                ExchangeLayer(child);
                            }
                        }

                        return;
                    }
                }

                // Reached when there is no Or child, or when this node is itself an Or group: look
                // further down.
                for (int i = and.ChildNodes.Count - 1; i >= 0; i--)
                {
                    FilterNode child = and.ChildNodes[i];
                    ExchangeLayer(child);
                }

            }
            else if (node.GetType() == typeof(FilterRootNode))
            {
                FilterRootNode root = (FilterRootNode)node;
                if (root.ChildNode != null)
                    ExchangeLayer(root.ChildNode);
            }
        }

        /// <summary>
        /// validate the node and its children of which the layer has AND and OR
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool NeedExchangeLayer(FilterNode node)
        {
            // True when any And group in the tree has a direct Or group child. Compare nodes and
            // other node types always give false.
            bool ret = false;

            FilterAndOrNode or = null;

            if (node.GetType() == typeof(FilterAndOrNode))
            {
                //find the Or node
                FilterAndOrNode and = (FilterAndOrNode)node;
                if (and.Oper.Operator == FilterOperator.And)
                {
                    or = GetFirstOrNode(and);
                    if (or != null)
                    {
                        ret = true;
                    }
                }

                if (!ret)
                {
                    foreach (FilterNode child in and.ChildNodes)
                    {
                        if (NeedExchangeLayer(child))
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }
            else if (node.GetType() == typeof(FilterRootNode))
            {
                FilterRootNode root = (FilterRootNode)node;
                if (root.ChildNode != null)
                    return NeedExchangeLayer(root.ChildNode);
            }

            return ret;
        }

        /// <summary>
        /// Merging layer of filter tree
        /// when have:
        /// FilterAndOrNode:
        ///     | Oper.AndOr is and
        ///     ----(FilterAndOrNode) remember this and
        ///         | Oper.AndOr is and
        ///         ------(FilterCompareNode) Name = ?
        /// change to 
        /// FilterAndOrNode: the first and node
        ///     ------(FilterAndOrNode) remember this and
        ///     |
        ///     ------(FilterCompareNode) Name = ?
        /// </summary>
        /// <param name="node"></param>
        private void MergeLayer(FilterNode node)
        {
            // Empty groups, which can be left behind after unsupported leaves are removed, are
            // taken out of their parent. A child group with the same operator as its parent is
            // folded into it, since And inside And, or Or inside Or, means the same as one flat
            // group.
            if (node.GetType() == typeof(FilterRootNode))
            {
                FilterRootNode root = (FilterRootNode)node;
                if (root.ChildNode!=null)
                    MergeLayer(root.ChildNode);
            }
            else if (node.GetType() == typeof(FilterAndOrNode))
            {
                FilterAndOrNode root = (FilterAndOrNode)node;

                if (root.ChildNodes.Count == 0)
                {
                    root.ParentNode.RemoveChild(root);
                    return;
                }

                if (root.ChildNodes.Count > 0)
                {
                    for (int i = root.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        FilterNode child = root.ChildNodes[i];
                        if (child.GetType() == typeof(FilterAndOrNode))
                        {
                            if (child.Oper.Operator == root.Oper.Operator)
                            {
                                root.AddMergeChild(child);
                            }
                        }
                    }
                }

                if (root.ChildNodes.Count > 0)
                {
                    for (int i = root.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        FilterNode child = root.ChildNodes[i];
                        MergeLayer(child);
                    }
                }
            }
        }

        /// <summary>
        /// Merging query node of filter tree
        /// when have:
        /// FilterAndOrNode:
        ///     | Oper.AndOr is and
        ///     ----(FilterCompareNode) remember this
        ///     ----(FilterCompareNode) remember this
        /// change to 
        /// FilterAndOrNode:
        ///     ------(FilterCompareNode) remember this
        ///     ------(FilterCompareNode) remember this(combine with the first node)
        /// </summary>
        /// <param name="node"></param>
        private void MergeNode(FilterNode node)
        {
            // Nested groups are de-duplicated first, then this group's own compare children, for
            // Or groups as well as And groups.
            if (node.GetType() == typeof(FilterRootNode))
            {
                FilterRootNode root = (FilterRootNode)node;
                if (root.ChildNode != null)
                    MergeNode(root.ChildNode);
            }
            else if (node.GetType() == typeof(FilterAndOrNode))
            {
                FilterAndOrNode root = (FilterAndOrNode)node;


                if (root.ChildNodes.Count > 0)
                {
                    for (int i = root.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        FilterNode child = root.ChildNodes[i];
                        if (child.GetType() == typeof(FilterAndOrNode))
                        {
                            MergeNode(child);
                        }
                    }
                }

                List<FilterCompareNode> nodeList = new List<FilterCompareNode>();
                List<FilterCompareNode> providerList = new List<FilterCompareNode>();
                List<FilterCompareNode> groupList = new List<FilterCompareNode>();
                List<FilterCompareNode> nameList = new List<FilterCompareNode>();

                if (root.ChildNodes.Count > 0)
                {
                    // Scanning from the end keeps the last compare for each column and NodeName
                    // and removes the earlier ones. Removing at index i leaves the indexes still
                    // to visit unchanged.
                    for (int i = root.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        FilterNode child = root.ChildNodes[i];

                        if (child.GetType() == typeof(FilterCompareNode))
                        {
                            FilterCompareNode compare = (FilterCompareNode)child;
                            string colname = compare.NodeColumn.ColumnName;

                            if (string.Compare(colname, "node", true) == 0)
                            {
                                RemoveExistNode(nodeList, compare);
                            }
                            else if (string.Compare(colname, "provider", true) == 0)
                            {
                                RemoveExistNode(providerList, compare);
                            }
                            else if (string.Compare(colname, "group", true) == 0)
                            {
                                RemoveExistNode(groupList, compare);
                            }
                            else if (string.Compare(colname, "name", true) == 0)
                            {
                                RemoveExistNode(nameList, compare);
                            }
                        }
                    }
                }


            }
        }

        private void RemoveExistNode(List<FilterCompareNode> nodelist, FilterCompareNode node)
        {
            if (NodeExist(nodelist, node))
            {
                node.ParentNode.RemoveChild(node);
            }
            else
            {
                nodelist.Add(node);
            }
        }

        private bool NodeExist(List<FilterCompareNode> nodelist, FilterCompareNode node)
        {
            foreach (FilterCompareNode cnode in nodelist)
            {
                // This is an ordinal, case-sensitive comparison of NodeName.
                if (cnode.NodeName == node.NodeName)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Get the first or AndOrnode in all childnodes of the given node
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private FilterAndOrNode GetFirstOrNode(FilterAndOrNode node)
        {
            // Looks at direct children only and returns the first Or group in child order.
            foreach (FilterNode child in node.ChildNodes)
            {
                if (child.GetType() == typeof(FilterAndOrNode))
                {
                    FilterAndOrNode andor = (FilterAndOrNode)child;
                    if (andor.Oper.Operator == FilterOperator.Or)
                    {
                        return andor;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// validate whether the tree is a valid tree,
        /// three valid trees for query as fallowing:
        /// 
        /// CASE 1 -- no-mergerble query
        /// RootNode:
        ///     | 
        ///     ------(FilterAndOrNode)
        ///                 | Oper.AndOr is and
        ///                 ------(FilterCompareNode) Node = ?
        ///                 ------(FilterCompareNode) Provider = ?
        ///                 ------(FilterCompareNode) Group = ?
        ///                 ------(FilterCompareNode) Name = ? (optional)
        ///                             
        /// OR::
        /// RootNode:
        ///     |
        ///     ------(FilterAndOrNode)
        ///                 | Oper.AndOr is or
        ///                 ------(FilterAndOrNode)
        ///                             | Oper.AndOr is and
        ///                             ------(FilterCompareNode) Node = ?
        ///                             ------(FilterCompareNode) Provider = ?
        ///                             ------(FilterCompareNode) Group = ?
        ///                             ------(FilterCompareNode) Name = ? (optional)
        ///                 ------(FilterAndOrNode)
        ///                             | Oper.AndOr is and
        ///                             ------(FilterCompareNode) Node = ?
        ///                             ------(FilterCompareNode) Provider = ?
        ///                             ------(FilterCompareNode) Group = ?
        ///                             ------(FilterCompareNode) Name = ? (optional)
        /// CASE 2 -- combine the same node
        /// RootNode:
        ///     | 
        ///     ------(FilterAndOrNode)
        ///                 | Oper.AndOr is and
        ///                 ------(FilterCompareNode) Node = ?
        ///                 ------(FilterCompareNode) Provider = ?
        ///                 ------(FilterCompareNode) Group = ?
        ///                 ------(FilterCompareNode) Name = ? (optional)
        ///                 ------(FilterCompareNode) Node = ?  
        /// OR::
        /// RootNode:
        ///     |
        ///     ------(FilterAndOrNode)
        ///                 | Oper.AndOr is or
        ///                 ------(FilterAndOrNode)
        ///                             | Oper.AndOr is and
        ///                             ------(FilterCompareNode) Node = ?
        ///                             ------(FilterCompareNode) Provider = ?
        ///                             ------(FilterCompareNode) Group = ?
        ///                             ------(FilterCompareNode) Name = ? (optional)
        ///                             ------(FilterCompareNode) Provider = ?
        ///                 ------(FilterAndOrNode)
        ///                             | Oper.AndOr is and
        ///                             ------(FilterCompareNode) Node = ?
        ///                             ------(FilterCompareNode) Provider = ?
        ///                             ------(FilterCompareNode) Group = ?
        ///                             ------(FilterCompareNode) Name = ? (optional)
        /// CASE 3 -- combine the same node
        /// RootNode:
        ///     | 
        ///     ------(FilterAndOrNode)
        ///                 | Oper.AndOr is and
        ///                 ------(FilterCompareNode) Node = ?
        ///                 ------(FilterCompareNode) Provider = ?
        ///                 ------(FilterCompareNode) Group = ?
        ///                 ------(FilterAndOrNode) Oper.AndOr is or
        ///                 |           |
        ///                 |           ------(FilterCompareNode) Name = ?
        ///                 ------      ------(FilterCompareNode) Name = ? 
        /// OR::
        /// RootNode:
        ///     |
        ///     ------(FilterAndOrNode)
        ///                 | Oper.AndOr is or
        ///                 ------(FilterAndOrNode)
        ///                             | Oper.AndOr is and
        ///                             ------(FilterCompareNode) Node = ?
        ///                             ------(FilterCompareNode) Provider = ?
        ///                             ------(FilterCompareNode) Group = ?
        ///                             ------(FilterAndOrNode) or node
        ///                             |           |
        ///                             |           ----- (FilterCompareNode) Name = ?
        ///                                             ----- (FilterCompareNode) Name = ?
        ///                 ------(FilterAndOrNode)
        ///                             | Oper.AndOr is and
        ///                             ------(FilterCompareNode) Node = ?
        ///                             ------(FilterCompareNode) Provider = ?
        ///                             ------(FilterCompareNode) Group = ?
        ///                             ------(FilterCompareNode) Name = ? (optional)
        /// </summary>
        /// <param name="root"></param>
        /// <returns></returns>
        private bool isValidQueryTree(FilterRootNode root)
        {
            if (root.ChildNode == null)
                return false;

            if (root.ChildNode.GetType() == typeof(FilterAndOrNode))
            {
                FilterAndOrNode andornode = (FilterAndOrNode)root.ChildNode;
                if (andornode.Oper.Operator == FilterOperator.And)
                {
                    // isValidQueryNode casts every child to FilterCompareNode, so a top-level And
                    // is accepted only at the depth of a flat group of compares.
                    if (root.Depth() == 2)
                    {
                        return isValidQueryNode(andornode);
                    }
                    else
                        return false;
                }
                else if (andornode.Oper.Operator == FilterOperator.Or)
                {
                    if (andornode.Depth() > 3)
                        return false;

                    // Each Or branch must be one query: either an And group that passes
                    // isValidQueryNode, or a bare Provider equality compare that is written as a
                    // provider-only query.
                    foreach (FilterNode child in andornode.ChildNodes)
                    {
                        if (child.GetType() == typeof(FilterAndOrNode))
                        {
                            if(child.Oper.Operator != FilterOperator.And)
                            {
                                return false;
                            }

                            if (!isValidQueryNode((FilterAndOrNode)child))
                                return false;
                        }
                        else
                        {
                            if (!isValidHotBackQueryNode(child))
                                return false;
                        }
                    }

                    return true;
                }
            }
            else
            {
                // A lone compare is valid only as Provider equal to a value, which is the form a
                // bare provider name query produces.
                return isValidHotBackQueryNode(root.ChildNode);
            }

            // Reached for a top-level group whose operator is neither And nor Or.
            return false;

        }

        /// <summary>
        /// validate the node and its childnode visiably
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool isValidHotBackQueryNode(FilterNode node)
        {
            // Only an exact FilterCompareNode on Provider with EqualTo passes.
            if (node.GetType() == typeof(FilterCompareNode))
            {
                FilterCompareNode compare = (FilterCompareNode)node;
                if ((string.Compare(compare.NodeColumn.ColumnName, "provider", true) == 0) &&
                    (compare.Oper.Operator == FilterOperator.EqualTo))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// validate the node and its childnode visiably
        /// there is only one node, one provider, one group and one name node
        /// </summary>
        /// <param name="andornode"></param>
        /// <returns></returns>
        private bool isValidQueryNode(FilterAndOrNode andornode)
        {
            // Every child must be a compare node, or the cast throws InvalidCastException. Exactly
            // one Provider and one Group are required. Node and Name are optional, with at most
            // one of each. Compares on other columns are not counted.
            List<FilterCompareNode> nodeList = new List<FilterCompareNode>();
            List<FilterCompareNode> providerList = new List<FilterCompareNode>();
            List<FilterCompareNode> groupList = new List<FilterCompareNode>();
            List<FilterCompareNode> nameList = new List<FilterCompareNode>();

            foreach (FilterNode child in andornode.ChildNodes)
            {
                FilterCompareNode compare = (FilterCompareNode)child;
                if (child.Oper.Operator != FilterOperator.EqualTo)
                    return false;

                string colname = compare.NodeColumn.ColumnName;

                if (string.Compare(colname, "node", true) == 0)
                    nodeList.Add(compare);
                else if (string.Compare(colname, "provider", true) == 0)
                    providerList.Add(compare);
                else if (string.Compare(colname, "group", true) == 0)
                    groupList.Add(compare);
                else if (string.Compare(colname, "name", true) == 0)
                    nameList.Add(compare);
            }

            if (nodeList.Count > 1 ||
                providerList.Count != 1 ||
                groupList.Count != 1 ||
                nameList.Count > 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// get the contents of query of current filter tree
        /// </summary>
        /// <param name="root"></param>
        /// <returns></returns>
        private string GetQueries(FilterRootNode root)
        {
            if (root.ChildNode == null)
                return "";

            if (root.ChildNode.GetType() == typeof(FilterAndOrNode))
            {
                FilterAndOrNode andornode = (FilterAndOrNode)root.ChildNode;
                if (andornode.Oper.Operator == FilterOperator.And)
                {
                    return GetQuery(andornode);
                }
                else if (andornode.Oper.Operator == FilterOperator.Or)
                {
                    // Each query is followed by one space, the last one included. For example, an
                    // And group N1, P1, G1 plus a Provider P2 compare gives "\\N1\P1!G1 P2 ".
                    // Child groups whose operator is not And are skipped.
                    string ret = "";
                    foreach (FilterNode child in andornode.ChildNodes)
                    {
                        if (child.GetType() == typeof(FilterAndOrNode))
                        {
                            if (child.Oper.Operator == FilterOperator.And)
                            {
                                ret = ret + GetQuery((FilterAndOrNode)child) + " ";
                            }
                        }
                        else
                        {
                            ret = ret + GetHotBackUpQuery((FilterCompareNode)child) + " ";
                        }
                    }

                    return ret;
                }
            }
            else if (root.ChildNode.GetType() == typeof(FilterCompareNode))
            {
                FilterCompareNode compareNode = (FilterCompareNode)root.ChildNode;
                return GetHotBackUpQuery(compareNode);
            }

            return "";
        }

        /// <summary>
        /// Any compare other than Provider equal to a value gives an empty string, and GetQueries
        /// still adds a space after it.
        /// </summary>
        private string GetHotBackUpQuery(FilterCompareNode comparenode)
        {
            if (string.Compare(comparenode.NodeColumn.ColumnName, "provider", true) == 0 &&
                comparenode.Oper.Operator ==FilterOperator.EqualTo)
            {
                return comparenode.NodeValue;
            }

            return "";
        }


        /// <summary>
        /// get the contents of query of the and or query node in current filter tree
        /// </summary>
        /// <param name="andornode"></param>
        /// <returns></returns>
        private string GetQuery(FilterAndOrNode andornode)
        {
            // Only the first compare of each column is written, always in node, provider, group,
            // name order whatever the child order. For example, Group G1, Provider P1, Node N1
            // gives \\N1\P1!G1. Values are written as they are, so a value containing a backslash
            // or ! reads back differently through ConvertQuery.
            List<FilterCompareNode> nodeList = new List<FilterCompareNode>();
            List<FilterCompareNode> providerList = new List<FilterCompareNode>();
            List<FilterCompareNode> groupList = new List<FilterCompareNode>();
            List<FilterCompareNode> nameList = new List<FilterCompareNode>();

            foreach (FilterNode child in andornode.ChildNodes)
            {
                FilterCompareNode compare = (FilterCompareNode)child;
                string colname = compare.NodeColumn.ColumnName;

                if (string.Compare(colname, "node", true) == 0)
                    nodeList.Add(compare);
                else if (string.Compare(colname, "provider", true) == 0)
                    providerList.Add(compare);
                else if (string.Compare(colname, "group", true) == 0)
                    groupList.Add(compare);
                else if (string.Compare(colname, "name", true) == 0)
                    nameList.Add(compare);
            }

            string ret = "";

            if(nodeList.Count>0)
                ret = ret + "\\\\" + nodeList[0].NodeValue;
            if(providerList.Count>0)
                ret = ret + "\\" +providerList[0].NodeValue;
            if(groupList.Count>0)
                ret = ret + "!" +groupList[0].NodeValue;
            if(nameList.Count>0)
                ret = ret + "!" +nameList[0].NodeValue;

            return ret;
        }
        #endregion


    }
}
