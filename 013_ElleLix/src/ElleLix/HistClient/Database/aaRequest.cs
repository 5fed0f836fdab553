using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using ElleLix.Diagnostics;
using ElleLix.HistClient.Util;
using System.Text.RegularExpressions;

namespace ElleLix.HistClient.Database
{
	///////////////////////////////////////////////////////////////////////////
	// The history server will return some Count of results that can be
	// arbitrarily large. The aaRequest class provides a quick look at
	// the tags, taking advantage of the fact that many applications
	// tend to scroll in only part of a list at a time (i.e. virtualization).
	// The aaRequest class maintains a cache of retrieved objects, and tries to
	// use as little resources as possible.
	// 
	// Open() gets the count of matching tags and caches the first
	// Prefetch tags.
	// 
	// Private vars:
	// 
	// m_count            - cached count of tags in the cursor/result set
	// m_cursorName       - name of the cursor (used as a flag if it is open)
	// m_cache            - hash table of tags in the cache
	// m_lru              - keeps track of the LRU for each tag in the cache
	// m_filter           - filter being used
	// m_prefetch         - number of tags to pull from cursor or stored proc
	// m_maxCachedTags    - maximum number of tags allowed by the cache
	// m_server           - server which originated this request
	// m_group            - group qualifier for this request
	///////////////////////////////////////////////////////////////////////////
	[System.Runtime.InteropServices.ComVisible(false),
		Guid("0BA826F0-B3B1-40e3-84A3-F186DF7284AE")]
	public class aaRequest : System.IDisposable
	{
		// Set all internal data structures to null
		void System.IDisposable.Dispose()
		{
			// Close talks to the server and may throw. Dispose swallows that, so the references
			// below are always released.
			try
			{
				Close();
			}
			catch
			{
			}

			m_server = null;
			m_group = null;
			m_filter = null;
			m_cache = null;
			m_lru = null;
		}

		// Constructor for the request class
		public aaRequest(IGroup group, aaFilter filter, int maxCachedTags, int prefetch)
		{
			if (group == null)
				throw new System.ArgumentNullException("group");

			m_server = group.GetServer();
			m_group = group;
			m_filter = filter;
			m_maxCachedTags = maxCachedTags;
            // Prefetch is capped at the cache size so a single block read can never exceed what
            // the cache can hold.
            m_prefetch = Math.Min(prefetch, maxCachedTags);

			// Setup the tag cache.
			m_cache = new Hashtable();
			// The list is presized to the cache limit, which UpdateCache never lets it exceed.
			m_lru = new ArrayList(m_maxCachedTags);
            // This sets a static on aaTag, so every request in the process shares the version of
            // the most recently constructed server.
            aaTag.ServerVersion = m_server.ServerVersion;

			// Open the request
			Open();
		}

		// Constructor for the request class
		public aaRequest(
			IGroup group, 
			aaFilter filter, 
			int maxCachedTags)
			: this(group, filter, maxCachedTags, maxCachedTags)
		{
		}

		/////////////////////////////////////////////////////////////////////////
		// Property accessors for various class members
		public int Count
		{
			get { return m_count; }
		}

		public aaFilter Filter
		{
			get { return m_filter; }
		}

		public IGroup Group
		{
			get { return m_group; }
		}

		public int MaxCachedTags
		{
			get { return m_maxCachedTags; }
		}

		public int Prefetch
		{
			get { return m_prefetch; }
		}

		/// <summary>
		/// This method will close and deallocate the server cursor, if one is open. 
		/// </summary>
		public void Close()
		{
			if (m_cursorName != null)
			{
				// The name is cleared before the server calls, so a failure in CloseCursor still
				// leaves this object marked as having no cursor, and a later Close will not try
				// again.
				string cursorName = m_cursorName;
				m_cursorName = null;
				m_server.CloseCursor(cursorName);
				m_server.DeallocateCursor(cursorName);
			}
		}

		////////////////////////////////////////////////////////////////////////
		// This method returns the tag at the specified 
        /// index (zero based) in the result set
		public aaTag GetTag(int index)
		{
			// The connection lock is held for the whole lookup, because cache updates and server
			// reads share the connection and the cache structures.
			lock (m_server.ConnectionLock)
			{
				// Out of range requests, including every request when the count is 0, are logged
				// and return null rather than throwing.
				if (index < 0 || index >= m_count)
				{
					Logger.LogTrace(s_localizer.Format("aaRequest_InvalidIndex", index, m_count));
					return null;
				}
				

				// See if already in cache
				aaTag t = TagInCache(index);
				if (t != null)
					return t;

                // for version 7.0 and later we use a stored procedure
                if (m_server is Database.IServerInterface2)
                {
                  // The stored procedure returns up to Prefetch rows beginning at the requested
                  // index, so each row is cached at consecutive indices starting from index.
                  DataView view =  ((IServerInterface2)m_server).GetTags(m_group, m_filter, m_prefetch, index);
                    int row = index;
                    foreach(DataRowView tagRow in view)
                    {
                        aaTag tag = new aaTag((string)tagRow[0], m_server);
                        tag.ReadFields(tagRow);
                        tag.AdditionalReadFields(tagRow, Version9AdditionalFields.OpcApplicationInfo | Version9AdditionalFields.Extended);
                        UpdateCache(row, tag);
                        row = row + 1;
                    }
                    // Re-reading through the cache moves the requested index to the most recently
                    // used end, so it is not evicted first when the next block arrives.
                    t = TagInCache(index);
                }
                else
                {   // Not Cached.  Depending on what is cached, 
                    // might be more efficent (in number SQL queries) to pull this whole block into
                    // cache, or simply read from the next element.
                    int  cachedpos = -1;
                    // m_lru holds exactly the indices present in m_cache, so scanning it finds the
                    // nearest cached index below the requested one without touching the hashtable.
                    foreach(int i in m_lru)
                    {
                        if (i < index && i > cachedpos)
                            cachedpos = i;
                    }
                    // The nearest cached index below the requested one is used as a block anchor
                    // only when the request lies within Prefetch of it. Example: Prefetch 50,
                    // cached index 100, request 130: 100 + 50 > 130, so one block read after tag
                    // 100 refills indices 101 to 149 instead of a single cursor fetch.
                    if (cachedpos + m_prefetch > index)
                        t = (aaTag)m_cache[cachedpos];
                    if (t == null)
                    {
                        // Cursor positions are one based while cache indices are zero based, so
                        // index 0 is fetched as absolute position 1.
                        t = FetchFromCursor(index + 1);
                        UpdateCache(index, t);
                    }
                    else
                    {   // Add the surrounding tags to the cache
                        // The block read continues from the anchor tag in filter order, so its
                        // rows map onto consecutive indices starting just after cachedpos. This
                        // holds only while the filter ordering matches the ordering used to number
                        // the result set.
                        ArrayList list = new ArrayList();
                        GetTopTags(list, m_prefetch - 1, t, "");
                        foreach(aaTag tag in list)
                        {
                            cachedpos++;
                            UpdateCache(cachedpos, tag);
                        }
                        // The requested tag is read back from the cache rather than from the list,
                        // because the block may have returned fewer rows than expected; in that
                        // case this returns null.
                        t = TagInCache(index);
                    }
                }
				return t;
			}
		}

		/// <summary>
		/// This method will give you index of the tag that starts with the 
        /// specified text. 
		/// </summary>
		/// <param name="startingIndex">
		/// Starting index in your current list.
		/// </param>
		/// <param name="startsWith">
		/// Find tag starting with this string.
		/// </param>
		/// <returns>
		/// The index of the tag which starts with the specified string.
		/// </returns>
		public int FindTag(int startingIndex, string startsWith)
		{
			lock (m_server.ConnectionLock)
			{
				// Normalize the index
				if (startingIndex < 0 || startingIndex >= m_count)
				{
					// Any out of range start becomes -1, which makes the search begin at index 0
					// and skips the wrap-around pass.
					startingIndex = -1;
				}

				// Search from starting index to end of list
				int index = FindTag(startingIndex + 1, m_count, startsWith, false);
				if (-1 != index)
					return index;

				// Search from start of list to starting index
				if (startingIndex > -1)
					return FindTag(0, startingIndex + 1, startsWith, false);

				// Not found in list
				return -1;
			}
		}

		/// <summary>
		/// This method will give you the index of a tag that matches the name,
        /// either exactly or as a prefix.
		/// </summary>
		/// <param name="startingIndex">
		/// Starting index in your current list.
		/// </param>
		/// <param name="tagName">
		/// Name (or start of the name) of the tag to find.
		/// </param>
		/// <param name="exactMatch">
		/// True to match the whole name, false to match the start of the name.
		/// </param>
		/// <returns>
		/// The index of the matching tag, or -1.
		/// </returns>
		public int FindTag(int startingIndex, string tagName, bool exactMatch)
		{
			lock (m_server.ConnectionLock)
			{
				// Normalize the index
				if (startingIndex < 0 || startingIndex >= m_count)
				{
					startingIndex = -1;
				}

				// Search from starting index to end of list
				int index = FindTag(startingIndex + 1, m_count, tagName, exactMatch);
				if (-1 != index)
					return index;

				// Search from start of list to starting index
				if (startingIndex > -1)
					return FindTag(0, startingIndex + 1, tagName, exactMatch);

				// Not found in list
				return -1;
			}
		}


		/// <summary>
		/// This method reads all the tags matching the group and filter
		/// with their basic information.
		/// </summary>
		/// <returns>
		/// Returns the matching tags.
		/// </returns>
		public aaTag[] GetTags()
		{
			ArrayList list = new ArrayList();
            try
            {
               Hashtable analogTags = new Hashtable();
			   System.Text.StringBuilder analogTagsList = new System.Text.StringBuilder();               
				lock (m_server.ConnectionLock)
				{
                    string tagSelectionSql = string.Empty;
                    
                    // First create the select query
                    if (m_server.IsVersion10Pt2OrHigher)
                    {
                        // This query is built for every server type, but it is only executed on
                        // the non stored procedure path. It is also logged there.
                        tagSelectionSql = aaTag.GetBasicTagInformationQuery(m_filter.WhereClause, String.Empty, 0, m_group.SQLString) + m_filter.OrderByClause;
                    }
                    else
                    {
                        tagSelectionSql = "SELECT Tag.TagName, " + aaTag.BasicQuery + m_group.SQLString + m_filter.WhereClause + m_filter.OrderByClause;
                    }
                    Logger.LogTrace("Query used in GetTags = " + tagSelectionSql);

                    // for version 7.0 and later we use a stored procedure
                    if (m_server is Database.IServerInterface2)
                    {
                        // The stored procedure is asked for m_count rows starting at 0, so the
                        // result depends on the count that Open recorded earlier.
                        DataView view = ((IServerInterface2)m_server).GetTags(m_group, m_filter, m_count, 0);
                        foreach (DataRowView tagRow in view)
                        {
                            aaTag tag = new aaTag((string)tagRow[0], m_server);
                            tag.ReadFields(tagRow);
                            tag.AdditionalReadFields(tagRow, Version9AdditionalFields.OpcApplicationInfo | Version9AdditionalFields.Extended);
                            list.Add(tag);
                            if (tag.TypeAsTagType == aaTagType.Analog)
                            {
                                analogTags[tag.Name] = tag;
                                if (analogTagsList.Length > 0)
                                    analogTagsList.Append(", ");
                                analogTagsList.Append(aaQueryBuilder.SingleQuote(tag.Name));
                            }
                        }
                    }
                    else
                    {
                        DataView view = m_server.CreateDataViewNoLock(tagSelectionSql);

                        foreach (DataRowView tagRow in view)
                        {
                            aaTag tag = new aaTag((string)tagRow[0], m_server);
                            tag.ReadFields(tagRow);
                            list.Add(tag);
                            if (tag.TypeAsTagType == aaTagType.Analog)
                            {
                                analogTags[tag.Name] = tag;
                                if (analogTagsList.Length > 0)
                                    analogTagsList.Append(", ");
                                analogTagsList.Append(aaQueryBuilder.SingleQuote(tag.Name));
                            }
                        }
                       
						// Only the non stored procedure path needs the second analog query; stored
						// procedure rows already carry the extended fields.
						if (m_server.IsVersion9OrHigher && analogTagsList.Length > 0)
						{
							view = m_server.CreateDataViewNoLock("SELECT " + aaTag.AdditionalQueryForRequest + @"
    WHERE TagName IN (" + analogTagsList + ")");

							foreach (DataRowView tagRow in view)
							{
								aaTag tag = (aaTag)analogTags[(string)tagRow[0]];
								if (tag != null)
								{
									tag.AdditionalReadFields(tagRow, Version9AdditionalFields.OpcApplicationInfo);
								}
							}
						}

                    }
                }
            }
            catch (Exception ex)
            {
                // An error is logged and whatever tags were read before it are still returned.
                Logger.LogError("Error getting tags: " + ex.ToString());
            }
			// Finish by converting the enumrated tags to an array
			return aaTag.ToArray(list);
		}

        /// <summary>
        /// This method will give you all the tags of the current server with
        /// out doing any kind of cursor initialization. This should  be used in 
        /// scenarios where we need to get all the tags to prepare a list.
        /// </summary>
        /// <returns>All the tags on the server.</returns>
		public aaTag[] GetEmptyTags()
		{
			// Loop through all tags and retrieve basic info
			// about each one.
			ArrayList list = new ArrayList();
			lock (m_server.ConnectionLock)
			{
                string tagSelectionSql = string.Empty;
				// Create the command sql
                    if (m_server.IsVersion10Pt2OrHigher)
                    {
                        tagSelectionSql = aaTag.GetBasicTagInformationQuery(m_filter.WhereClause, string.Empty, 0, m_group.SQLString) + m_filter.OrderByClause;
                    }
                    else
                    {
					    // Only names are selected here, so the returned tags carry no field data
					    // until they are filled in elsewhere.
					    tagSelectionSql = "SELECT Tag.TagName" + m_filter.IOAddressComputation + " FROM Tag " 
						    + m_filter.IOAddressJoins + m_group.SQLString + m_filter.WhereClause 
						    + m_filter.OrderByClause;
                    }

				DataView view = m_server.CreateDataViewNoLock(tagSelectionSql);
				foreach (DataRowView tagRow in view)
				{
                    aaTag tag = new aaTag((string)tagRow[0], m_server);
					list.Add(tag);
				}
			}

			return aaTag.ToArray(list);
		}

		/// <summary>
		/// This method gets the count of matching tags, reads the first
		/// block of tags as a data view and adds them to the cache.
		/// </summary>
		private void Open()
		{
			lock (m_server.ConnectionLock)
			{
				try
				{
                    ArrayList list = new ArrayList();

                    // for version 7.0 and later we use a stored procedure
                    if (m_server is Database.IServerInterface2)
                    {
                        IServerInterface2 stmServer = (IServerInterface2)m_server;

                        // get the count of tags
                        m_count = stmServer.GetTagCount(m_group, m_filter);

                        DataView view = stmServer.GetTags(m_group, m_filter, m_prefetch, 0);
                        foreach(DataRowView tagRow in view)
                        {
                            aaTag tag = new aaTag((string)tagRow[0], m_server);
                            tag.ReadFields(tagRow);
                            tag.AdditionalReadFields(tagRow, Version9AdditionalFields.OpcApplicationInfo | Version9AdditionalFields.Extended);
                            list.Add(tag);
                        }
                    }
                    else
                    {
                        #region INITIALIZE

                        // Get the count of matching tags and initialize the cache
                        string selectionSQL = " SELECT TagCount = COUNT(DISTINCT Tag.TagName) FROM Tag " + m_filter.IOAddressJoins;

                        // The hierarchical name joins are added only when the where clause refers
                        // to the computed name; without them the count query would reference an
                        // unknown column.
                        if (m_filter.WhereClause.Contains(aaTag.HierachicalNameComputation))
                        {
                            selectionSQL += aaTag.HierachicalNameJoins;
                        }

                        if (m_filter.TagType == aaFilterTagType.Summary)
                        {
                            selectionSQL = selectionSQL + SummaryQueryForPublicGroups() + m_filter.WhereClause;
                        }
                        else
                        {
                            selectionSQL = selectionSQL + m_group.SQLString + m_filter.WhereClause;
                        }

                        // If this throws, the catch below leaves m_count at 0, so every GetTag
                        // call returns null instead of failing.
                        m_count = m_server.ExecuteSingleIntValueCommandNoLock(selectionSQL);

                        GetTopTags(list, m_prefetch, null, string.Empty);
                        #endregion INITIALIZE
                    }

                    // Add all items to the cache
                    for (int i = 0; i < list.Count; i++)
                    {
                        m_cache[i] = list[i];
                        m_lru.Add(i);
                    }
				}
                catch(Exception ex)
                {
                    Logger.LogError("Error in getting tags. Error: " + ex.ToString());
                }
			}
		}

        /// <summary>
        /// Get Summary Group Query ForPublicGroups
        /// </summary>
		private string SummaryQueryForPublicGroups()
		{
			string SummaryQueryForPublicGroupsString = string.Empty;
			// With no group, the summary type filter is applied through SummaryQueryJoin. With a
			// group, summary type 0 or below adds no join.
			if (string.IsNullOrEmpty(m_group.SQLString))
			{
                // When no group is selected, the filter based on the
                // summary tag type has to be applied explicitly.
				SummaryQueryForPublicGroupsString = SummaryQueryJoin();
			}
			else
			{
				if (m_filter.SummaryTagType > 0)
				{
					SummaryQueryForPublicGroupsString = m_group.SQLString
						+ @" JOIN StructureTag st "
						+ @" ON TagRef.TagName = st.TagName "
						+ @" JOIN StructureType stp "
						+ @" ON st.StructureId = stp.StructureId ";

					// Type 2 keeps only the one structure id and type 1 excludes it, so together
					// the two types split the summary tags between them.
					if (m_filter.SummaryTagType.Equals(2))
					{
						SummaryQueryForPublicGroupsString = SummaryQueryForPublicGroupsString
							+ @" and stp.StructureId = " + aaQueryBuilder.PlainSingleQuote("05A87510-0594-42CB-B7E8-6567037A8DFC");
					}
					else if (m_filter.SummaryTagType.Equals(1))
					{
						SummaryQueryForPublicGroupsString = SummaryQueryForPublicGroupsString
							+ @" and stp.StructureId != " + aaQueryBuilder.PlainSingleQuote("05A87510-0594-42CB-B7E8-6567037A8DFC");
					}
				}
				else
				{
					SummaryQueryForPublicGroupsString = string.Empty;
				}
			}

			return SummaryQueryForPublicGroupsString;
		}
		/////////////////////////////////////////////////////////////////////////
		// Create or get a cursor.
		/// <summary>
        /// Getter for Cursor.
        /// </summary>
        private string CursorName
		{
			get
			{
				// Cursors are not supported by http connections
				if (m_cursorName == null && !m_server.UseHttp
					&& m_count > m_prefetch)
				{
					string cursorName = m_server.CreateCursorNoLock(CursorSqlStatement);
					m_server.OpenCursorNoLock(cursorName);
					m_cursorName = cursorName;
				}
				return m_cursorName;
			}
		}

        /// <summary>
        /// Gets the Sql query statemet which should be used to create this cursor.
        /// </summary>
		private string CursorSqlStatement
        {
            get
            {
                //We are using the Unified Signal Model (USM) for all tags 
                //which would enable us to get all the tags at the same time 
                //without having to write special queries for analog/discrete tags.
                string CursorSqlStatementString = string.Empty;
                if (m_server.IsVersion10Pt2OrHigher)
                {
                    string summaryQueryForPublicGroups = string.Empty;
                    // The group join is prepended only for a negative summary type.
                    // SummaryQueryForPublicGroups then adds the summary joins, or nothing when a
                    // group is set and the type is not positive.
                    if (m_filter.SummaryTagType < 0)
                    {
                        summaryQueryForPublicGroups = m_group.SQLString;
                    }

                    CursorSqlStatementString = aaTag.GetCursorQuery(m_filter.WhereClause, m_filter.OrderByClause,summaryQueryForPublicGroups + SummaryQueryForPublicGroups());
                }
                else
                {
                    CursorSqlStatementString = "SELECT Tag.TagName, " + aaTag.BasicQuery + m_group.SQLString + m_filter.WhereClause + m_filter.OrderByClause;
                }

                return CursorSqlStatementString;
             }
        }

		/// <summary>
		/// Fetch a tag from a local cursor when selected (lazy loader).
        /// Fetch absolute is used to get the data directly from the database 
		/// without having to iterate.
		/// </summary>
		/// <returns>
		/// A dataview containing the tagname at the given position
		/// </returns>
		private DataView FetchTagFromCursorNoLock(int position)
		{
            // The local cursor is declared, fetched, closed and deallocated inside one batch, so
            // nothing remains open on the connection between calls. However, the full query runs
            // again for every single fetch.
            string fetchCursor = "DECLARE @tName as nvarchar(256) "
                              + "DECLARE LOCAL_ACTIVEFACTORY_CURSOR CURSOR LOCAL SCROLL READ_ONLY FOR {0} "
                              + "OPEN LOCAL_ACTIVEFACTORY_CURSOR  "
                              + "FETCH ABSOLUTE {1} FROM LOCAL_ACTIVEFACTORY_CURSOR  "
                              + "INTO @tName "
                              + "CLOSE LOCAL_ACTIVEFACTORY_CURSOR  "
                              + "DEALLOCATE LOCAL_ACTIVEFACTORY_CURSOR  "
                              + "SELECT t1=@tName ";

			// Fetch the relevent tagname
			return m_server.CreateDataViewNoLock(string.Format(fetchCursor,CursorSqlStatement, position));
		}
        ///<summary>
        /// This method reads a block of tags following the reference tag and adds them to a list.
        /// The query depends on the server version.
        /// </summary>
        /// <param name="a">The tag List</param>
        /// <param name="top">Number of tags to read</param>
        /// <param name="referenceTag">The tag after which to start reading</param>
        /// <param name="predicate">Additional condition for the where clause</param>
        private void GetTopTags(
            ArrayList a, 
            int top, 
            aaTag referenceTag, 
            string predicate)
        {
            string whereClause = m_filter.WhereClauseFromReference(referenceTag);

            // WhereClauseFromReference may already begin a WHERE clause, so the predicate is
            // appended with AND; otherwise it starts its own WHERE.
            if (whereClause.Length > 0)
            {
                if (predicate.Length > 0) 
                {
                   // No space is added before AND, so the reference where clause is expected to
                   // end with whitespace.
                   whereClause += "AND " + predicate;
                }
            }
            else
            {
                if (predicate.Length > 0)
                {
                    whereClause = "WHERE " + predicate;
                }
            }
            string retrieveTagsSql = string.Empty;
            try
            {
                Hashtable analogTags = new Hashtable();
                StringBuilder analogTagsList = new StringBuilder();
                //We are using the Unified Signal Model (USM) for all tags 
                //which would enable us to get all the tags at the same time 
                //without having to write special queries for analog/discrete tags.
                if (m_server.IsVersion10Pt2OrHigher)
                {
                    string summaryQueryForPublicGroups = string.Empty;
                    if (m_filter.TagType == aaFilterTagType.Summary)
                    {
                        summaryQueryForPublicGroups = SummaryQueryForPublicGroups();
                    }
                    else
                    {
                        summaryQueryForPublicGroups = m_group.SQLString;
                    }

                    retrieveTagsSql = aaTag.GetBasicTagInformationQuery(whereClause, m_filter.OrderByClause, top, summaryQueryForPublicGroups) + m_filter.OrderByClause;
                }
                else
                {
                    retrieveTagsSql = "SELECT TOP " + top + " Tag.TagName, " + aaTag.BasicQuery 
                                    + m_group.SQLString + whereClause + m_filter.OrderByClause;

                }
             
                DataView view = m_server.CreateDataViewNoLock(retrieveTagsSql);
                foreach(DataRowView tagRow in view)
                {
                    aaTag tag = new aaTag((string)tagRow[0], m_server);
                    tag.ReadFields(tagRow);
                    a.Add(tag);

                    if (tag.TypeAsTagType == aaTagType.Analog)
                    {
                        
                        analogTags[tag.Name] = tag;
                        if (analogTagsList.Length > 0)
                            analogTagsList.Append(", ");
                        analogTagsList.Append(aaQueryBuilder.SingleQuote(tag.Name));

                    }
                }

                // The extra analog fields are read in a second query keyed by tag name, and only
                // for version 9 or later servers. Names are matched back through the hashtable, so
                // rows for unknown names are ignored.
                if (m_server.IsVersion9OrHigher)
                {
                    if( analogTagsList.Length > 0 )
                    {
                        view = m_server.CreateDataViewNoLock("SELECT " + aaTag.AdditionalQueryForRequest + @"
    WHERE TagName IN (" + analogTagsList + ")");

                        foreach(DataRowView tagRow in view)
                        {
                            aaTag tag = (aaTag)analogTags[(string)tagRow[0]];
                            if (tag != null)
                            {
                                tag.AdditionalReadFields(tagRow, Version9AdditionalFields.OpcApplicationInfo);
                            }
                        }

                    }

                }

            }
            catch (Exception ex)
            {
                // Failures are logged and leave the list partly filled or empty. Callers then see
                // fewer tags instead of an exception.
                Logger.LogWarning("Exception in GetTopTags : " + ex.ToString());
                Logger.LogInfo("Query used in GetTopTags : " + retrieveTagsSql);
            }
		}
        /// <summary>
        /// This API will return Summary Tag Query.
        /// </summary>
		private string SummaryQueryJoin()
		{
			string SummaryQueryJoinString = string.Empty;
			if (m_filter.SummaryTagType.Equals(1))//AnalogSummary
			{
				SummaryQueryJoinString = aaTag.SummaryQuery + "5 ";
			}
			else if (m_filter.SummaryTagType.Equals(2))// DiscreteSummary
			{
				SummaryQueryJoinString = aaTag.SummaryQuery + "19 ";
			}
			return SummaryQueryJoinString;
		}

        ////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// This method is used to get the index of a particular instance tag object
        /// of the current connection. The query depends on the server version.
        /// </summary>
        /// <param name="tag">The tag for which we have to find the index.</param>
        /// <returns>An index.</returns>
        private int GetTagIndex(aaTag tag)
        {
            string selectionSQL = string.Empty;
            int getIndexFromTop;
            if (m_server.IsVersion10Pt2OrHigher)
            {
                string whereClause = m_filter.WhereClauseFromReference(tag);
                string joinColumnString = string.Empty;

                string query = @" SELECT TagCount = COUNT(Tag.TagName) FROM {0} Tag {1}";

                joinColumnString = m_filter.IOAddressJoins + m_filter.HierarchicalNameJoin;

                if (m_filter.TagType == aaFilterTagType.Summary)
                {
                    joinColumnString = joinColumnString + SummaryQueryForPublicGroups();
                }
                else
                {
                    joinColumnString = joinColumnString + m_group.SQLString;
                }

                joinColumnString = joinColumnString + whereClause;

                if (!string.IsNullOrEmpty(m_filter.HierarchicalNameJoin))
                {
                    string joinStatement = "( Select Tag.TagName, " + aaTag.HierachicalNameSelectQuery + " from Tag " + joinColumnString + " )";
                    selectionSQL = string.Format(query, joinStatement, string.Empty);
                }
                else
                {
                    selectionSQL = string.Format(query, string.Empty, joinColumnString);
                }
            }
            else
            {
                selectionSQL = "SELECT TagCount=COUNT(*) FROM Tag " + aaTag.IOAddressJoins + m_group.SQLString + m_filter.WhereClauseFromReference(tag);
            }

            getIndexFromTop = m_server.ExecuteSingleIntValueCommandNoLock(selectionSQL);
            // The count query counts tags ordered after the given tag, so its zero based index is
            // the total minus that count minus one. Example: 1000 tags with 950 after it gives
            // index 49.
            return (m_count - getIndexFromTop - 1);
        }

		/// <summary>
		/// This method reads the tag name at the given position from the cursor
		/// and then fills in the tag information.
		/// </summary>
		/// <param name="position">The position of the tag</param>
		private aaTag FetchFromCursor(int position)
		{
			try
			{
				//Fetch
				DataView view = null;
                // Fetches the data from the historian for the tag.
                if (CursorName != null)
                {
                    view = m_server.CreateDataViewNoLock(@"FETCH ABSOLUTE " + position + @" FROM " + CursorName);
                }
                else
                {
                    view = FetchTagFromCursorNoLock(position);
                }

				// An empty view makes this throw, which the catch turns into a logged error and a
				// null return.
				DataRowView row = view[0];

				// FillIn loads the tag's fields separately, because the cursor row only carries
				// the tag name.
				aaTag tag = new aaTag((string)row[0], m_server);
				tag.FillIn();
				
                // Some fields only supported in version 9 and later
                if (m_server.IsVersion9OrHigher)
                {
					if (tag.TypeAsTagType == aaTagType.Analog)
                    {
						StringBuilder analogTagsList = new StringBuilder();
						analogTagsList.Append(aaQueryBuilder.SingleQuote(tag.Name));

						view = m_server.CreateDataViewNoLock("SELECT " + aaTag.AdditionalQueryForRequest + @"
    WHERE TagName IN (" + analogTagsList + ")");

						if( view.Count > 0)
						{
							row = view[0];
							tag.AdditionalReadFields(row, Version9AdditionalFields.OpcApplicationInfo);
						}
					}
                }

				return tag;
			}
            catch(Exception exception)
            {
                Logger.LogError("Error fetching data from Cursor. Error: " + exception.ToString());
            }
			return null;
		}

		/////////////////////////////////////////////////////////////////////////

		private int FindTag(
			int startingIndex,
			int endingIndex,
			string startsWith,
			bool exactMatch)
		{
			bool found = false; 
			// Without a server cursor (an http server has none, and runs no SQL), this path compares
			// names one by one, loading each tag through GetTag, so it is meant for small result sets
			// at or below Prefetch.
			if (CursorName == null)
			{
				// Do linear (OLAP) search
				startsWith = startsWith.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
				for (int index = startingIndex; (!found && (index < endingIndex)); index++)
				{
					if (m_filter.UseHierarchicalName)
					{
						found =  GetTag(index).HierarchicalName.ToUpper(
							System.Globalization.CultureInfo.InvariantCulture).StartsWith(
							startsWith,  System.StringComparison.OrdinalIgnoreCase);
					}
					else
					{
						found = GetTag(index).Name.ToUpper(
							System.Globalization.CultureInfo.InvariantCulture).StartsWith(
							startsWith, System.StringComparison.OrdinalIgnoreCase);
					}
					// An exact find takes the whole name: a leading match as long as the name.
					found = found && (!exactMatch || (m_filter.UseHierarchicalName ? GetTag(index).HierarchicalName : GetTag(index).Name).Length == startsWith.Length);

					if (found)
					{
						return index;
					}
				}

				return -1;
			}
			
			// Do OLTP search using server
			startingIndex--;

			aaTag startingTag = TagInCache(startingIndex);

			// A missing reference tag is fetched by one based cursor position, hence the +1 after
			// the decrement above.
			if (startingTag == null && startingIndex >=0 )
            {
				startingTag = FetchFromCursor(startingIndex + 1);
            }

			ArrayList list = new ArrayList();
			if (m_filter.UseHierarchicalName)
			{
				if (exactMatch)
				{
					// An exact match uses LIKE without a trailing wildcard. Any % or _ characters
					// in the text still act as patterns.
					GetTopTags(list, 1, startingTag, aaTag.HierachicalNameComputation + " LIKE " + aaSqlTools.SingleQuote(startsWith) + " ");
				}
				else
				{
					GetTopTags(list, 1, startingTag, aaTag.HierachicalNameComputation + " LIKE " + aaSqlTools.SingleQuote(startsWith + "%") + " ");
				}
			}
			else
			{
				if (exactMatch)
				{
					GetTopTags(list, 1, startingTag, "Tag.TagName LIKE " + aaSqlTools.SingleQuote(startsWith) + " ");
				}
				else
				{
					GetTopTags(list, 1, startingTag, "Tag.TagName LIKE " + aaSqlTools.SingleQuote(startsWith + "%") + " ");
				}
			}
			
			if (list.Count > 0)
			{
				int index = GetTagIndex((aaTag)list[0]);
				// The server returns the first match anywhere after the reference tag, so a hit
				// past endingIndex is rejected to keep the wrap-around search in FindTag within
				// its range.
				if (index < endingIndex)
					return index;
			}
			return -1;
		}

		/////////////////////////////////////////////////////////////////////////
		// Lookup a tag in the cache
		private aaTag TagInCache(int index)
		{
			aaTag tag = (aaTag)m_cache[index];
			if (tag != null)
			{
				// Update LRU counter
				m_lru.Remove(index);
				m_lru.Add(index);
			}

			return tag;
		}

		/////////////////////////////////////////////////////////////////////////
		// Store a tag in the cache
		private void UpdateCache(int index, aaTag t)
		{
			// Check if cache is full, and if so remove the least recently used item
			if (m_lru.Count >= m_maxCachedTags)
			{
				int i = (int)m_lru[0];
				m_lru.RemoveAt(0);
				m_cache.Remove(i);
			}

			// Set up small cache of extra stuff
			aaTag oldT = TagInCache(index);
			if (oldT == null && !m_cache.ContainsKey(index))
			{
				m_cache.Add(index, t);
				m_lru.Add(index);
			}
			else
			{
				m_cache[index] = t;
			}
		}

		// Localizer for messages
		static aaLocalizer s_localizer = aaLocalizer.GetLocalizer("ElleLix.HistClient.CommonTypes.LocalizationDB");

		/////////////////////////////////////////////////////////////////////////
		// Private Members
		/// <summary>
		/// Server instance
		/// </summary>
		private IServerInterface m_server;

		/// <summary>
		/// Group on which we querying the request
		/// </summary>
		private IGroup m_group;

		/// <summary>
		/// Filter instance.
		/// </summary>
		private aaFilter m_filter;

		/// <summary>
		/// Maximum number of tags that can be cached
		/// </summary>
		private int m_maxCachedTags;

		/// <summary>
		/// Number to fetch in cached blocks
		/// </summary>
		private int m_prefetch;
		
		/// <summary>
		/// Gives you the count of tags.
		/// </summary>
		private int m_count;

		/// <summary>
		/// A cachedtag hashtable.
		/// </summary>
		private Hashtable m_cache;

		/// <summary>
		/// A least recently used ArrayList.
		/// </summary>
		private ArrayList m_lru;

		/// <summary>
		/// Used to store the cursor name.
		/// </summary>
		private string m_cursorName;
	}
}
