/*
 * Holds the names of up to three sort columns for an AlarmClient grid, primary first. With a grid
 * attached, each setter asks the grid's SortingManager whether the name is valid for its level. A
 * refused name is dropped silently and the old value kept; an accepted one is stored and
 * SortColumnsInScript reapplies the sort. Without a grid, values are stored unchecked.
 */
namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using ArchestrA.AlarmGrid.Common.Constants;

    public class SortColumn : ICloneable
    {
        private AlarmClient m_ControlGrid;
        internal AlarmClient ControlGrid
        {
            get { return m_ControlGrid; }
            set { m_ControlGrid = value; }
        }
        /// <summary>
        /// The primary sort starts on the TimeLCT column name; the second and third levels start
        /// empty.
        /// </summary>
        string m_First = GridColumnName.TimeLCT.ToString();
        string m_Second = "";
        string m_Third = "";
        private SortColumn()
        { }
        public SortColumn(AlarmClient controlGrid)
        {
            this.m_ControlGrid = controlGrid;
        }
        [RefreshPropertiesAttribute(RefreshProperties.All)]
        public string First
        {
            get { return m_First; }
            set 
            {
                // Unlike Second and Third, an empty or null First is still validated, so the
                // primary level only clears if the SortingManager accepts that.
                if (m_ControlGrid != null)
                {
                    if (!m_ControlGrid.SortingManager.IsValidSortColumn(SortColumnIndex.First, value))
                        return;
                }
                m_First = value;
                if (m_ControlGrid != null)
                {
                    m_ControlGrid.SortingManager.SortColumnsInScript(); 
                }
            }
        }
        [RefreshPropertiesAttribute(RefreshProperties.All)]
        public string Second
        {
            get { return m_Second; }
            set 
            {
                // Null or empty skips validation, so the second level can always be cleared. The
                // same rule applies to Third.
                if (!string.IsNullOrEmpty(value) && m_ControlGrid != null)
                {
                    if (!m_ControlGrid.SortingManager.IsValidSortColumn(SortColumnIndex.Second, value))
                        return;
                }
                m_Second = value;
                if (m_ControlGrid != null)
                {
                    m_ControlGrid.SortingManager.SortColumnsInScript(); 
                }
            }
        }
        [RefreshPropertiesAttribute(RefreshProperties.All)]
        public string Third
        {
            get { return m_Third; }
            set 
            {
                if (!string.IsNullOrEmpty(value) && m_ControlGrid != null)
                {
                    if (!m_ControlGrid.SortingManager.IsValidSortColumn(SortColumnIndex.Third, value))
                        return;
                }
                m_Third = value;  
                if (m_ControlGrid != null)
                {
                    m_ControlGrid.SortingManager.SortColumnsInScript(); 
                }
            }
        }

        public object Clone()
        {
            // The clone comes from the private constructor and has no grid. Its setters therefore
            // skip validation and resorting until ControlGrid is assigned.
            return new SortColumn(){First = this.First, Second = this.Second, Third = this.Third};
        }
    }
}
