/*
 * Represents a named alarm filter. Setting FilterCriteria parses the criteria text into a node
 * tree through FilterNodeFactory and caches three renderings of it: the SQL condition in
 * FilterValue, an OData string, and the display text in FilterScript; text that fails to parse is
 * logged and replaced by an empty filter. Parsing uses FilterName and the column list, so both
 * must be in place before the criteria are set. Group and name comparisons may hold references,
 * which the replace methods resolve through ReferenceManager on a freshly parsed tree. The filter
 * saves as name plus criteria in binary, IXmlSerializable XML or XmlNode form.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using ArchestrA.AlarmGrid.Common.Log;

using ArchestrA.Visualization.GraphicLibraryPublic;
using ArchestrA.AlarmGrid.Entity.Filter;
using ArchestrA.AlarmGrid.UI.Grid.Properties;
using ArchestrA.AlarmGrid.UI.Grid.GridManager;
using ArchestrA.AlarmGrid.Common.Util;

namespace ArchestrA.AlarmGrid.Entity.Configuration
{
    [Serializable]
    public class Filter : ICloneable, IXmlSerializable, IDisposable
    {
        /// <summary>
        /// The XmlNode methods use the attribute names Name and Filter, while WriteXml and ReadXml
        /// use FilterName and FilterCriteria, so the two XML forms cannot read each other's output.
        /// </summary>
        private const string XMLFilter = "Filter";
        private const string XMLFilterName = "Name";
        private const string XMLFilterCriteria = "Filter";
        /// <summary>
        /// Column list handed to every parse; stays null until set through the constructor or
        /// SetColumns.
        /// </summary>
        List<Column> m_columns;
        private string m_FilterName;
        private string m_DisplayName;
        private string m_FilterCriteria;
        private string m_ODATAFilterCriteria;
        private string m_FilterValue;//filter expression to SQL. This is what is "set" in the query. The "Where" clause of the SQL should not have "where" as part of the text.
        private string m_FilterScript; //The display string in the filter table ONLY.

        public string FilterName
        {
            get { return m_FilterName; }
            // A name equal to "Default", in any case, gets a localized display name; any other
            // name becomes the display name as given. The value must not be null.
            set
            {
                m_FilterName = value;
                if (m_FilterName.ToLower() == "Default".ToLower())
                    m_DisplayName = StringUtil.GetLocalizationString("DefaultFilter_DisplayName");
                else
                    m_DisplayName = value;
            }
        }
        public string DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; }
        }

        /// <summary>
        /// True when at least one group or name comparison holds a reference.
        /// </summary>
        public bool IsRelativeReference()
        {
            List<string> RefStrs = GetRefStrs();
            if (RefStrs.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Parses FilterCriteria anew on each call. Since the replace methods leave FilterCriteria
        /// untouched, references still show up here after they have been resolved into FilterValue.
        /// </summary>
        public List<string> GetRefStrs()
        {
            List<string> RefStrs = new List<string>();
            FilterRootNode rootNodeFilter = FilterNodeFactory.CreateInstance().GetFilterNode(FilterName,FilterCriteria,m_columns);
            GetNodeRefStrs(rootNodeFilter, RefStrs);
            return RefStrs;
        }

        /// <summary>
        /// Walks the tree depth-first. Types are compared exactly, so only FilterCompareNode,
        /// FilterAndOrNode and FilterRootNode are visited, and only comparisons on the group or
        /// name column, matched ignoring case, are checked for references.
        /// </summary>
        private void GetNodeRefStrs(FilterNode node, List<string> RefStrs)
        {
            if (node.GetType() == typeof(FilterCompareNode))
            {
                FilterCompareNode compNode = (FilterCompareNode)node;
                if (string.Compare(compNode.NodeColumn.ColumnName, "group", true) == 0 || string.Compare(compNode.NodeColumn.ColumnName, "name", true) == 0)
                {
                    if (ReferenceManager.IsStringContainRef(compNode.NodeValue))
                    {
                        // A reference is added only if the trimmed node value is not already in
                        // the list.
                        if (RefStrs.IndexOf(compNode.NodeValue.Trim()) < 0)
                        {
                            RefStrs.Add(ReferenceManager.GetRefString(compNode.NodeValue));
                        }
                    }
                }
            }
            else
            {
                if (node.GetType() == typeof(FilterAndOrNode))
                {
                    FilterAndOrNode andOrNode = (FilterAndOrNode)node;
                    foreach (FilterNode childNode in andOrNode.ChildNodes)
                    {
                        GetNodeRefStrs(childNode, RefStrs);
                    }
                }
                else if (node.GetType() == typeof(FilterRootNode))
                {
                    FilterRootNode rootNode = (FilterRootNode)node;
                    if (rootNode.ChildNode != null)
                    {
                        GetNodeRefStrs(rootNode.ChildNode, RefStrs);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves references with a single ExpressionData and returns true when fewer references
        /// remain than before; for example two references with one resolved gives 1 &lt; 2, so
        /// true. A filter with no references returns false and keeps its cached scripts.
        /// </summary>
        public bool ReplaceSqlScriptExpression(ExpressionData expressData)
        {
            List<string> RefStrs = new List<string>();
            FilterRootNode rootNodeFilter = FilterNodeFactory.CreateInstance().GetFilterNode(FilterName, FilterCriteria, m_columns);
            GetNodeRefStrs(rootNodeFilter, RefStrs);

            int count = RefStrs.Count;
            if (RefStrs.Count > 0)
            {
                ReplaceNodeReference(rootNodeFilter, expressData);
                // Only the SQL and display strings are rebuilt from the edited tree;
                // m_FilterCriteria and m_ODATAFilterCriteria keep their earlier text.
                m_FilterValue = rootNodeFilter.GetSQLScript();
                m_FilterScript = rootNodeFilter.GetScriptForFilter();

                RefStrs.Clear();
                GetNodeRefStrs(rootNodeFilter, RefStrs);
                if (RefStrs.Count < count)
                    return true; //success
                else
                    return false; //fail
            }
            else
                return false;
        }

        /// <summary>
        /// Resolves references against a list of expressions and returns true only when none remain
        /// afterwards, or when there were none to begin with; three references of which two resolve
        /// leave one, so the result is false.
        /// </summary>
        public bool ReplaceSqlScript(List<ExpressionData> expressDataList)
        {
            List<string> RefStrs = new List<string>();
            FilterRootNode rootNodeFilter = FilterNodeFactory.CreateInstance().GetFilterNode(FilterName, FilterCriteria, m_columns);
            GetNodeRefStrs(rootNodeFilter, RefStrs);

            if (RefStrs.Count > 0)
            {
                ReplaeNodeReference(rootNodeFilter, expressDataList);
                m_FilterValue = rootNodeFilter.GetSQLScript();
                m_FilterScript = rootNodeFilter.GetScriptForFilter();
                
                RefStrs.Clear();
                GetNodeRefStrs(rootNodeFilter, RefStrs);
                if (RefStrs.Count > 0)
                    return false;
                else
                    return true;
            }
            else
                return true;
        }

        /// <summary>
        /// Rewrites NodeValue in place on matching compare nodes with
        /// ReferenceManager.ReplaceSingleRefString, using the same traversal and column test as
        /// GetNodeRefStrs.
        /// </summary>
        private void ReplaceNodeReference(FilterNode node, ExpressionData expressData)
        {
            if (node.GetType() == typeof(FilterCompareNode))
            {
                FilterCompareNode compNode = (FilterCompareNode)node;
                if (string.Compare(compNode.NodeColumn.ColumnName, "group", true) == 0 || string.Compare(compNode.NodeColumn.ColumnName, "name", true) == 0)
                {
                    if (ReferenceManager.IsStringContainRef(compNode.NodeValue))
                    {
                        compNode.NodeValue = ReferenceManager.ReplaceSingleRefString(compNode.NodeValue, expressData);
                    }
                }
            }
            else
            {
                if (node.GetType() == typeof(FilterAndOrNode))
                {
                    FilterAndOrNode andOrNode = (FilterAndOrNode)node;
                    foreach (FilterNode childNode in andOrNode.ChildNodes)
                    {
                        ReplaceNodeReference(childNode, expressData);
                    }
                }
                else if (node.GetType() == typeof(FilterRootNode))
                {
                    FilterRootNode rootNode = (FilterRootNode)node;
                    if (rootNode.ChildNode != null)
                    {
                        ReplaceNodeReference(rootNode.ChildNode, expressData);
                    }
                }
            }
        }
       

        /// <summary>
        /// Same walk as ReplaceNodeReference, but resolves each value against the whole expression
        /// list with ReplaceRefString.
        /// </summary>
        private void ReplaeNodeReference(FilterNode node, List<ExpressionData> expressDataList)
        {
            if (node.GetType() == typeof(FilterCompareNode))
            {
                FilterCompareNode compNode = (FilterCompareNode)node;
                if (string.Compare(compNode.NodeColumn.ColumnName, "group", true) == 0 || string.Compare(compNode.NodeColumn.ColumnName, "name", true) == 0)
                {
                    if (ReferenceManager.IsStringContainRef(compNode.NodeValue))
                    {
                        compNode.NodeValue = ReferenceManager.ReplaceRefString(compNode.NodeValue, expressDataList);
                    }
                }
            }
            else
            {
                if (node.GetType() == typeof(FilterAndOrNode))
                {
                    FilterAndOrNode andOrNode = (FilterAndOrNode)node;
                    foreach (FilterNode childNode in andOrNode.ChildNodes)
                    {
                        ReplaeNodeReference(childNode, expressDataList);
                    }
                }
                else if (node.GetType() == typeof(FilterRootNode))
                {
                    FilterRootNode rootNode = (FilterRootNode)node;
                    if (rootNode.ChildNode != null)
                    {
                        ReplaeNodeReference(rootNode.ChildNode, expressDataList);
                    }
                }
            }
        }

        public string ODATAFilterCriteria
        {
            get { return m_ODATAFilterCriteria; }
            set { m_ODATAFilterCriteria = value; }
        }
        public string FilterCriteria
        {
            get { return m_FilterCriteria; }
            set
            {
                FilterRootNode rootNodeFilter;
                try
                {
                    //Following code throws exception in case of wrong syntax.
                    rootNodeFilter = FilterNodeFactory.CreateInstance().GetFilterNode(FilterName, value, m_columns);
                    // Assigned only after the parse returns, so an exception skips straight to the
                    // catch block before any of these fields changes.
                    m_FilterCriteria = value;
                    m_FilterValue = rootNodeFilter.GetSQLScript();
                    m_ODATAFilterCriteria = rootNodeFilter.GetODATAScriptForSave();
                    m_FilterScript = rootNodeFilter.GetScriptForFilter();
                    // A display script of "()" is stored as an empty string.
                    if (m_FilterScript.Equals("()"))
                        m_FilterScript = "";
                }
                catch (Exception ex)
                {
                    // On a parse error the criteria become empty, and FilterValue and FilterScript
                    // come from an empty root node named after the filter; m_ODATAFilterCriteria
                    // is not assigned here and keeps its previous value.
                    rootNodeFilter = new FilterRootNode();
                    rootNodeFilter.NodeName = FilterName;
                    Logger.GetLog().Error(ex.ToString());
                    m_FilterCriteria = "";
                    m_FilterValue = rootNodeFilter.GetSQLScript();
                    m_FilterScript = rootNodeFilter.GetScriptForFilter();
                    if (m_FilterScript.Equals("()"))
                        m_FilterScript = "";
                }
            }
        }
        /// <summary>
        /// Read-only; it changes only through the FilterCriteria setter or the replace methods.
        /// </summary>
        public string FilterValue
        {
            get { return m_FilterValue; }
        }
        public string FilterScript
        {
            get { return m_FilterScript; }
            set { m_FilterScript = value; }
        }
        /// <summary>
        /// Leaves every field null, so a caller must call SetColumns and assign FilterName before
        /// FilterCriteria, as FilterList.ReadXml does through Filter.ReadXml.
        /// </summary>
        internal Filter()
        {
        }

        public Filter(string filtername, string filtercriteria, List<Column> columns)
        {
            // The fields are written directly, bypassing the FilterName setter, so a filter named
            // Default keeps its raw name as its display name here. The criteria are assigned last
            // because their setter parses with the name and columns.
            m_FilterName = filtername;
            m_DisplayName = filtername;
            m_columns = columns;
            this.FilterCriteria = filtercriteria;
        }

        /// <summary>
        /// A null list is ignored and the current columns are kept; the cached scripts are not
        /// rebuilt.
        /// </summary>
        public void SetColumns(List<Column> columns)
        {
            if (columns != null)
                m_columns = columns;
        }

        /// <summary>
        /// Returns a new tree on each call, so edits to it do not reach this filter. A non-null
        /// columns argument also replaces the stored list.
        /// </summary>
        public FilterRootNode GetFilterTree(List<Column> columns)
        {
            if (columns != null)
                m_columns = columns;

            FilterRootNode rootNodeFilter = FilterNodeFactory.CreateInstance().GetFilterNode(FilterName, FilterCriteria, m_columns);
            return rootNodeFilter;
        }

        /// <summary>
        /// Checks the given text, not the stored criteria, and leaves FilterCriteria and the cached
        /// scripts unchanged; a non-null columns argument still replaces the stored list.
        /// </summary>
        public bool ValidateFilterCriteria(string filterCriteria, List<Column> columns)
        {
            if (columns != null)
                m_columns = columns;

            FilterRootNode rootNodeFilter = FilterNodeFactory.CreateInstance().GetFilterNode(FilterName, filterCriteria, m_columns);
           
            return rootNodeFilter.Validate();
        }

        #region ICloneable Members

        /// <summary>
        /// Builds the copy through the constructor, which parses the criteria again; the copy
        /// shares this filter's column list object.
        /// </summary>
        public object Clone()
        {
            Filter filter = new Filter(m_FilterName,m_FilterCriteria,m_columns);
            filter.DisplayName = this.DisplayName; //get rid of double default on all display names!
            return filter;
        }

        #endregion

        /// <summary>
        /// Writes the name and then the criteria; Load reads them back in that order.
        /// </summary>
        public void Save(IBinaryWriter writer)
        {
            writer.Write(this.FilterName);
            writer.Write(this.FilterCriteria);
        }

        /// <summary>
        ///  Load filters.
        /// </summary>
        /// <param name="reader">
        /// reader stream.
        /// </param>
        /// <return>
        /// this filter
        /// </return>
        public Filter Load(IBinaryReader reader)
        {
            // The name is set first so the criteria parse below receives it; the returned object
            // is this instance, filled in place.
            FilterName = reader.ReadString();
            FilterCriteria = reader.ReadString();

            return this;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the two attributes of the element the reader is on without moving the reader;
        /// FilterList.ReadXml advances it afterwards.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            FilterName = reader["FilterName"];
            FilterCriteria = reader["FilterCriteria"];
        }

        /// <summary>
        /// Writes one whole Filter element, start to end, so FilterList.WriteXml can call it once
        /// per entry.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(XMLFilter);
            writer.WriteAttributeString("FilterName", this.FilterName);
            writer.WriteAttributeString("FilterCriteria", this.FilterCriteria);
            writer.WriteEndElement();
        }

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region Filter Serialization

        /// <summary>
        /// Load from XmlNode fro the filter serialization
        /// </summary>
        /// <param name="nodeIn">filter xml node from Configuration XML document</param>
        public void Load(XmlNode nodeIn)
        {
            // A null node does nothing, and a missing attribute leaves that property unchanged;
            // the name is read before the criteria so the parse sees the new name.
            if (nodeIn != null)
            {
                XmlNode attNode = nodeIn.Attributes.GetNamedItem(XMLFilterName);
                if (attNode != null)
                {
                    FilterName = attNode.Value;
                }
                attNode = nodeIn.Attributes.GetNamedItem(XMLFilterCriteria);
                if (attNode != null)
                {
                    FilterCriteria = attNode.Value;
                }
            }
        }

        /// <summary>
        /// Save filter to the XmlDocument for the serialization
        /// </summary>
        /// <param name="doc">XmlDocument to be saved</param>
        /// <param name="nodeIn">node that will be used to be appended to</param>
        public void Save(XmlDocument doc, XmlNode nodeIn)
        {
            // Appends a Filter element carrying Name and Filter attributes; nothing is written
            // when either argument is null.
            if (doc != null && nodeIn != null)
            {
                XmlNode filterNode = nodeIn.AppendChild(doc.CreateElement(XMLFilter));
                XmlAttribute newAttribute = doc.CreateAttribute(XMLFilterName);
                newAttribute.Value = this.FilterName;
                filterNode.Attributes.SetNamedItem(newAttribute);
                newAttribute = doc.CreateAttribute(XMLFilterCriteria);
                newAttribute.Value = this.FilterCriteria;
                filterNode.Attributes.SetNamedItem(newAttribute);
            }
        }
        #endregion

    }
}
