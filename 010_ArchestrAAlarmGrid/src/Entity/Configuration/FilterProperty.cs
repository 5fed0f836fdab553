/*
 * Holds an alarm grid's filter configuration: one default filter plus a list of favorite filters,
 * and both share the grid's column list. Lookups by name ignore case, and the name Default always
 * resolves to the separate default filter rather than to an entry in the list. The same data is
 * saved and loaded in three formats: a binary writer and reader, IXmlSerializable, and an
 * XmlDocument node. Each reader expects the order its writer produced, which is the default filter
 * first and then the favorites. Imports either replace or merge the favorites, and Clone gives a
 * copy its own filter objects over the same columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using ArchestrA.Visualization.GraphicLibraryPublic;
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.AlarmGrid.Common.Util;

namespace ArchestrA.AlarmGrid.Entity.Configuration
{
    [Serializable]
    public class FilterProperty : IXmlSerializable, IDisposable, ICloneable
    {
       
        /// <summary>
        /// Created on first read of DefaultFilter when unset; Load(XmlNode) and the Append import
        /// can also replace it with a favorite named Default.
        /// </summary>
        Filter m_defaultfilter;
        FilterList m_favoritefilters;
        /// <summary>
        /// Column list shared by reference with every filter created here; SetColumns pushes a
        /// replacement down to both filter holders.
        /// </summary>
        List<Column> m_columns;
        string m_runfiltername;
        public Filter DefaultFilter
        {
            // Lazily creates a filter named Default with empty criteria, so this getter never
            // returns null; it uses the parameterless Filter constructor, unlike the column
            // constructor.
            get
            {
                if (m_defaultfilter == null)
                {
                    m_defaultfilter = new Filter();
                    m_defaultfilter.FilterName = "Default";
                    m_defaultfilter.FilterCriteria = "";
                }
                return m_defaultfilter;
            }
            set
            {
                m_defaultfilter = value;
            }
        }

        public FilterList FavoriteFilters
        {
            // Created on demand with whatever column list is current at that moment.
            get
            {
                if (m_favoritefilters == null)
                    m_favoritefilters = new FilterList(m_columns);

                return m_favoritefilters;
            }
            set
            {
                m_favoritefilters = value;
            }
        }

		public string RunFilterName
		{
			get
			{
				return m_runfiltername;
			}
			set
			{
				m_runfiltername = value;
			}
		}
        /// <summary>
        /// Both checks go through the lazy getters, so calling this also creates the default filter
        /// and the favorites list when they do not yet exist.
        /// </summary>
        public void SetColumns(List<Column> columns)
        {
            m_columns = columns;
            if (DefaultFilter != null)
                DefaultFilter.SetColumns(columns);
            if (FavoriteFilters != null)
                FavoriteFilters.SetColumns(columns);
        }
        /// <summary>
        /// Leaves all fields null; the getters fill in the filters on first use, and columns can be
        /// supplied later through SetColumns.
        /// </summary>
        public FilterProperty()
        {

        }
        public FilterProperty(List<Column> columns)
        {
            m_columns = columns;
            DefaultFilter = new Filter("Default", "", m_columns);
            FavoriteFilters = new FilterList(columns);
        }
        /// <summary>
        /// Reads m_favoritefilters directly, so the favorites list must already exist. A clone of
        /// the default filter is added only when there are no favorites; when favorites exist, the
        /// result holds just their clones.
        /// </summary>
        public FilterList GetAllFilters()
        {
            //return clones for runtime security
            FilterList all = (FilterList)m_favoritefilters.Clone();
            if (all.Count == 0)
            {
                Filter d = (Filter)m_defaultfilter.Clone();
                d.FilterName = "Default";
                all.Add(d);
            }
            return all;
        }

        //no need to clone filter
        public FilterList GetAllFiltersWithoutClone()
        {
            // Returns the live filter objects, so any edits the caller makes change this
            // configuration.
            FilterList all = new FilterList(m_columns);

            //We need to make sure the default filter always shows first
            Filter d = m_defaultfilter;
            all.Add(d);

            foreach (Filter f in m_favoritefilters)
            {
                all.Add(f);
            }
            return all;
        }

        public bool IsFilterExist(string FilterName)
        {
            // Uses the same case-insensitive lookup, so Default counts as existing whenever the
            // default filter is set.
            if (GetFilterByName(FilterName) == null)
                return false;
            else
                return true;
        }

        public bool IsShelveFilter(string FilterName)
        {
            Filter filter = GetFilterByName(FilterName);
            // The test is a case-sensitive substring search of the criteria text: SHELVE anywhere
            // in it counts, even inside a longer word, while lowercase shelve does not.
            if (filter != null && filter.FilterCriteria.Contains("SHELVE"))
            {
                return true;
            }
            else
                return false;
        }

        public Filter GetFilterByName(string FilterName)
        {
            // Default is matched ignoring case and answered from the default filter field alone.
            // Other names are searched in favorites order and the first case-insensitive match
            // wins, so Alarms finds a filter saved as ALARMS. No match gives null.
            if (string.Compare(FilterName, "Default", true) == 0)
                return m_defaultfilter;
            else
            {
                foreach (Filter filter in m_favoritefilters)
                {
                    if (string.Compare(FilterName, filter.FilterName, true) == 0)
                        return filter;

                }
                return null;
            }

        }

        public bool Save(FilterList filterlist, Common.Constants.FilterImportType importtype)
        {
            // Overwrite replaces the whole favorites collection with the caller's list object
            // itself, not a copy.
            if (importtype == Common.Constants.FilterImportType.Overwrite)
            {
                //Will overwrite the default filter as well and if no default exists in the overwrite import it will create one.
                if (filterlist.GetDefaultFilter() == null)
                {
                    // The current default is appended to the incoming list, so the replaced
                    // favorites still contain a default entry.
                    filterlist.Add(DefaultFilter);
                }
                else
                {
                    DefaultFilter = filterlist.GetDefaultFilter();
                }
                m_favoritefilters = filterlist;
            }
            else if (importtype == Common.Constants.FilterImportType.Append)
            {
                
                // Append keeps existing filters: a name already in favorites is not added again,
                // but any filter named Default, new or not, still becomes the default filter.
                foreach (Filter filter in filterlist)
                {
                    Filter tempFilter;
                    tempFilter = m_favoritefilters.GetFilterByName(filter.FilterName);
                    if (tempFilter == null)
                    {
                        m_favoritefilters.AddFilter(filter);
                    }

                    if (string.Equals(filter.FilterName, "Default", StringComparison.OrdinalIgnoreCase))
                    {                        
                        DefaultFilter = filter;
                    }
                }
            }
            // Both branches, and any other import type, report true.
            return true;
        }


        public void Save(IBinaryWriter writer)
        {
            // Write order is fixed as the default filter and then the favorites, and
            // Load(IBinaryReader) reads in that same order.
            DefaultFilter.Save(writer);
            FavoriteFilters.Save(writer);
        }
        public FilterProperty Load(IBinaryReader reader)
        {

            // Columns are set on the existing objects before loading, and each object is then
            // replaced by the instance its Load returns. Returning this lets calls be chained.
            DefaultFilter.SetColumns(this.m_columns);
            DefaultFilter = DefaultFilter.Load(reader);
            FavoriteFilters.SetColumns(this.m_columns);
            FavoriteFilters = FavoriteFilters.Load(reader);
            return this;
        }
        public bool Load(ArchestrA.AlarmGrid.UI.Grid.AlarmClient gridcontrol)
        {

            // Returns true without touching the grid control; the Save overload below does the
            // same.
            return true;
        }
        public bool Save(ArchestrA.AlarmGrid.UI.Grid.AlarmClient gridcontrol)
        {
            return true;
        }
        
        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Each Read advances one node before the next part is parsed, so the input must follow
            // WriteXml's layout: the default filter, then the Filters wrapper holding the
            // favorites.
            reader.Read();
            DefaultFilter.ReadXml(reader);
            reader.Read();
            FavoriteFilters.ReadXml(reader);
        }

        public void WriteXml(XmlWriter writer)
        {
            DefaultFilter.WriteXml(writer);
            writer.WriteStartElement("Filters");//this is needed for backward compatibility.
            FavoriteFilters.WriteXml(writer);
            writer.WriteEndElement();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Both go through the lazy getters, so disposing an instance whose filters were never
            // created first creates them and then disposes them.
            if (DefaultFilter != null)
                DefaultFilter.Dispose();
            if (FavoriteFilters != null){
                FavoriteFilters.Dispose();
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            WTSUtil.WriteLog(ElleLix.Common.Util.DateUtil.GetLocalCurrentTime().ToString() + " before FilterProperty.Clone()");
            // The copy shares this instance's column list by reference, while its default and
            // favorites are replaced below with their own Clone results.
            FilterProperty fp = new FilterProperty(m_columns);
            if (DefaultFilter == null)
                DefaultFilter = new Filter("Default", "", m_columns);
            else fp.DefaultFilter = (Filter)DefaultFilter.Clone();
            if (FavoriteFilters == null)
                fp.FavoriteFilters = new FilterList(m_columns);
            else fp.FavoriteFilters = (FilterList)FavoriteFilters.Clone();
            WTSUtil.WriteLog(ElleLix.Common.Util.DateUtil.GetLocalCurrentTime().ToString() + " after FilterProperty.Clone()");
            return fp;
        }

        #endregion


        public void Load(System.Xml.XmlNode nodeIn)
        {
            if (nodeIn != null)
            {
                Filter f;
                // Every child node becomes a filter, with columns set before Load, and is appended
                // to favorites, so m_favoritefilters must already exist. A child named Default,
                // compared ignoring case in the current culture, also becomes the default filter
                // and stays in the list.
                foreach (XmlNode node in nodeIn.ChildNodes)
                {
                    f = new Filter();
                    
                    f.SetColumns(this.m_columns);
                    f.Load(node);
                    m_favoritefilters.Add(f);
                    
                    if (string.Compare(f.FilterName, "Default", true, System.Globalization.CultureInfo.CurrentCulture) == 0)
                    {
                        m_defaultfilter = f;
                    }
                }
            }
        }

        public void Save(XmlDocument doc, XmlNode nodeIn)
        {
            if (doc != null && nodeIn != null)
            {
                // The default filter is written first, and any favorite named Default is skipped
                // so it is not written twice; nothing is written when the document or node is
                // null.
                m_defaultfilter.Save(doc, nodeIn);
                foreach (Filter f in m_favoritefilters)
                {
                    if (string.Compare(f.FilterName, "Default", true, System.Globalization.CultureInfo.CurrentCulture) != 0)
                    {
                        f.Save(doc, nodeIn);
                    }
                }
            }
        }
    }

    
}
