/*
 * A list of Filter objects that hands one column list to every filter it holds or creates. Filters
 * are looked up by name ignoring case, and names are kept unique by AddFilter and CheckFilterName.
 * The collection is stored either as a FavoriteFilters XML element, directly or through Export and
 * Import on a file, or as a count followed by each filter in binary. Load and Import return new
 * lists and leave this one alone, whereas ReadXml replaces this list's contents.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO;
using ArchestrA.AlarmGrid.Common.Util;

using ArchestrA.Visualization.GraphicLibraryPublic;

namespace ArchestrA.AlarmGrid.Entity.Configuration
{
	[Serializable]
    public class FilterList : List<Filter>, IXmlSerializable, IDisposable, ICloneable
    {
        List<Column> m_columns;
        #region construction
        public FilterList()
        {
        }
        public FilterList(List<Column> columns)
        {
            m_columns = columns;
        }
        #endregion

        #region  Public methods
        /// <summary>
        /// update column list
        /// </summary>
        /// <param name="columns"></param>
        public void SetColumns(List<Column> columns)
        {
            // A null list is ignored; otherwise every filter already held switches to the new
            // list.
            if (columns != null)
            {
                m_columns = columns;
                foreach (Filter filter in this)
                    filter.SetColumns(columns);
            }
        }
        #region Filter I/O XML

        /// <summary>
        /// Get the Filter given the filtername.
        /// </summary>
        /// <param name="filtername">
        /// filter name.
        /// </param>
		/// <return>
		/// filter.
		/// </return>
        public Filter GetFilterByName(string filtername)
        {
            // Returns the first filter whose FilterName matches ignoring case, or null; display
            // names are not searched.
            foreach (Filter filter in this)
            {
                if (String.Compare(filter.FilterName, filtername,true) == 0)
                    return filter;	
            }
            return null;
        }
        /// <summary>
        /// check if the new filter name is used already. 
        /// </summary>
        /// <param name="currentfilter"></param>
        /// <param name="newname"></param>
        /// <returns></returns>
        public int CheckFilterName(Filter currentfilter, string newname)
        {
            // Returns 1 when some other filter, told apart by reference so the filter being
            // renamed does not clash with itself, has the trimmed new name as its trimmed
            // FilterName or DisplayName, ignoring case; otherwise 0. For example "default "
            // against a filter named Default gives 1.
            string filtername = newname.Trim();
            foreach (Filter filter in this)
            {
                if (filter != currentfilter && (String.Compare(filter.FilterName.Trim(), filtername, true) == 0 || String.Compare(filter.DisplayName.Trim(), filtername, true) == 0))
                    return 1; //error. same name filter 
            }
            return 0;
        }
        /// <summary>
        /// Get The Default filter
        /// </summary>
        /// <return>
        /// filter.
        /// </return>
        public Filter GetDefaultFilter()
        {
            return GetFilterByName("Default");
        }

        /// <summary>
        /// Add filter.
        /// </summary>
        /// <param name="newfilter">
        /// The filter to be added.
        /// </param>
        public bool AddFilter(Filter newfilter)
        {
            // A duplicate name, ignoring case, returns false and leaves the list unchanged.
            if (GetFilterByName(newfilter.FilterName) == null)
            {
                Add(newfilter);
                return true;
            }
            else
                return false;
        }
        #endregion

        #endregion
        public bool Export(string filename)
        {
            Stream stream;
            // An existing file is truncated and rewritten; errors opening the file are thrown to
            // the caller, while errors during writing return false.
            if (!File.Exists(filename))
                stream = File.Open(filename, FileMode.Create);
            else
                stream = File.Open(filename, FileMode.Truncate);

            XmlTextWriter wr = new XmlTextWriter(stream, null);
            try
            {
                WriteXml(wr);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                wr.Close();
                stream.Close();
            }
        }

        public FilterList Import(string filename)
        {
            if (!File.Exists(filename))
                throw new FileNotFoundException();

            Stream stream;
            stream = File.OpenRead(filename);
            // DTD processing is prohibited for the imported file. The result is a new list that
            // uses this list's columns.
            XmlReader reader = new XmlTextReader(stream) { DtdProcessing = DtdProcessing.Prohibit };
            
            try
            {
                FilterList filters = new FilterList(m_columns);
                filters.ReadXml(reader);
                return filters;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                reader.Close();
                stream.Close();
            }
        }

        public bool Validate()
        {
            bool flag = true;
            foreach (Filter filter in this)
            {
                // Passing null keeps each filter's own columns; every filter is checked even after
                // one fails, and the result is true only if all pass.
                if(!filter.ValidateFilterCriteria(filter.FilterCriteria,null))
                    flag = false;
            }
            return flag;
        }
        #region  Private methods

        public void Save(IBinaryWriter writer)
        {
            writer.Write(this.Count);
            foreach (Filter filter in this)
            {
                filter.Save(writer);
            }
        }

        /// <summary>
        ///  Load filters.
        /// </summary>
        /// <param name="reader">
        /// reader stream.
        /// </param>
        /// <return>
        /// loaded filter list
        /// </return>
        public FilterList Load(IBinaryReader reader)
        {
            // The count written by Save comes first; a zero or negative count yields an empty
            // list.
            int count = reader.ReadInt32();

            FilterList filterList = new FilterList(m_columns);
            if (count > 0)
            {
                Filter filter;
                for (int i = 0; i <= count - 1; i++)
                {
                    // Built with an empty name and criteria, then filled in place by Filter.Load.
                    filter = new Filter("", "",m_columns);
                    filterList.Add(filter.Load(reader));
                }
            }
            return filterList;
        }

        #endregion
        public XmlSchema GetSchema()
        {
            return null;
        }
        public void ReadXml(XmlReader reader)
        {
            bool ret = true;
            // Skips nodes until an element named FavoriteFilters, in any case; reaching an empty
            // element or the end of input first returns without touching the list.
            while (reader.Name.ToLower() == "#comment" || reader.Name.ToLower() != "favoritefilters")
            {
                if (reader.IsEmptyElement || ret == false)
                {
                    return;
                }
                ret = reader.Read();
            }

            // The list is cleared only after the container element has been found.
            Clear();

            // Reads Filter elements until the reader rests on an end element, normally the closing
            // FavoriteFilters tag. The inner loop skips any nodes up to the next Filter element,
            // and an empty FavoriteFilters element makes it return at once, leaving the list
            // empty.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                Filter filter = new Filter();
                filter.SetColumns(m_columns);
                while (reader.Name.ToLower() == "#comment" || reader.Name.ToLower() != "filter")
                {
                    if (reader.IsEmptyElement || ret == false)
                    {
                        return;
                    }
                    ret = reader.Read();
                }
                filter.ReadXml(reader);
                this.Add(filter);
                // Moves past the Filter element just read, since Filter.ReadXml does not advance
                // the reader.
                ret = reader.Read();
            }



        }

        public void WriteXml(XmlWriter writer)
        {
            // Produces the FavoriteFilters layout that ReadXml expects, with one Filter element
            // per entry.
            writer.WriteStartElement("FavoriteFilters");
            foreach (Filter filter in this)
            {
                filter.WriteXml(writer);
            }
            writer.WriteEndElement();
        }

        #region IDisposable Members

        public void Dispose()
        {
            foreach (Filter filter in this)
            {
                if(filter != null)
                    filter.Dispose();
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Each filter is cloned and null entries are dropped, while the column list object is
            // shared with the copy.
            FilterList filters = new FilterList(this.m_columns);
            foreach (Filter filter in this)
            {
                if (filter != null)
                    filters.Add((Filter)filter.Clone());
            }
            return filters;
        }

        #endregion

    }
}
