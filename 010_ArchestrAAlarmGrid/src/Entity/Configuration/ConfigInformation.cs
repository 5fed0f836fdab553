/*
 * Holds one configuration snapshot: the column list, database info, sort column and sort order. It
 * has no logic, and the constructor leaves the column list and DBInfo null until a caller assigns
 * them.
 */
using System.Collections.Generic;

using ArchestrA.AlarmGrid.Common.Constants;

namespace ArchestrA.AlarmGrid.Entity.Configuration
{
    public class ConfigInformation
    {
        private List<Column> m_ColumnList;
        private DBInfo m_DBInfo;
        private SortColumn m_SortColumn;
        private SortOrder m_SortOrder;

        /// <summary>
        /// The list is held by reference, so changes made through it are seen by every holder of
        /// the same list.
        /// </summary>
        public List<Column> ColumnList
        {
            get { return m_ColumnList; }
            set { m_ColumnList = value; }
        }

        public DBInfo DBInfo
        {
            get { return m_DBInfo; }
            set { m_DBInfo = value; }
        }

        public SortColumn SortColumn
        {
            get { return m_SortColumn; }
            set { m_SortColumn = value; }
        }

        public SortOrder SortOrder
        {
            get { return m_SortOrder; }
            set { m_SortOrder = value; }
        }

        #region  Public methods

        /// <summary>
        /// Constructor.
        /// </summary>
        public ConfigInformation()
		{
		}

		#endregion
	}
}
