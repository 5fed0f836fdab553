/*
 * Exposes the grid's three sort columns by display name instead of internal column name. Each
 * getter looks up the column name stored in SortColumn_Internal through the ColumnsManager and
 * returns that column's DisplayName. Each setter maps a display name back to its column name and
 * stores that. The instance keeps no sort state of its own, so every read and write goes through
 * the AlarmClient it was constructed with.
 */
using ArchestrA.AlarmGrid.Entity.Configuration;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Util;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    public class SortColumnDisplayName
    {
        private AlarmClient m_ControlGrid;
        
        internal AlarmClient ControlGrid
        {
            get { return m_ControlGrid; }
            set { m_ControlGrid = value; }
        }

        private SortColumnDisplayName()
        { }

        internal SortColumnDisplayName(AlarmClient controlGrid)
        {
            m_ControlGrid = controlGrid;
        }

        public string First
        {
            get
            {
                return GetDisplayName(m_ControlGrid.SortColumn_Internal.First);
            }
            set
            {
               
               // An unknown display name leaves the existing sort column as it was instead of
               // clearing it; the same holds for Second and Third.
               Column col = m_ControlGrid.ColumnsManager.GetColumnByDisplay(value);
                if(col!=null)
               m_ControlGrid.SortColumn_Internal.First = col.ColumnName;

            }
        }
        public string Second
        {
            get
            {
                return GetDisplayName(m_ControlGrid.SortColumn_Internal.Second);
               
            }
            set
            {
               
               Column col = m_ControlGrid.ColumnsManager.GetColumnByDisplay(value);
               if (col != null)
               m_ControlGrid.SortColumn_Internal.Second = col.ColumnName;
            }
        }
        public string Third
        {
            get
            {
                return GetDisplayName(m_ControlGrid.SortColumn_Internal.Third);
            }
            set
            {
                Column col = m_ControlGrid.ColumnsManager.GetColumnByDisplay(value);
                if (col != null)
                m_ControlGrid.SortColumn_Internal.Third = col.ColumnName;
            }
        }

        /// <summary>
        /// The copy refers to the same AlarmClient, so it reads and writes the same sort columns as
        /// the original.
        /// </summary>
        public object Clone()
        {
            SortColumnDisplayName sc = new SortColumnDisplayName(m_ControlGrid);
            return sc;
        }

        private string GetDisplayName(string columnname)
        {
            // A stored name that matches no column gives an empty string rather than null.
            Column col = m_ControlGrid.ColumnsManager.GetColumnByName(columnname);
            if (col == null)
                return "";
            return col.DisplayName;
            
        }

    }
}
