/*
 * Holds one boolean sort-order flag for each of three sort levels, matching the levels of
 * SortColumn. Every setter stores its value without checks. When a grid is attached, the setter
 * then calls the grid's SortingManager.SortColumnsInScript to reapply the sort.
 */
namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    using System;

    public class SortOrder : ICloneable
    {
        private AlarmClient m_ControlGrid;
        internal AlarmClient ControlGrid
        {
            get { return m_ControlGrid; }
            set { m_ControlGrid = value; }
        }
        bool m_First = false;
        bool m_Second = false;
        bool m_Third = false;
        public SortOrder()
        { }
        public SortOrder(AlarmClient controlGrid)
        {
            m_ControlGrid = controlGrid;
        }
        public bool First
        {
            get { return m_First; }
            set 
            { 
                m_First = value;
                if (m_ControlGrid != null)
                {
                    m_ControlGrid.SortingManager.SortColumnsInScript(); 
                }
            }
        }
        public bool Second
        {
            get { return m_Second; }
            set 
            {
                m_Second = value;
                if (m_ControlGrid != null)
                {
                    m_ControlGrid.SortingManager.SortColumnsInScript();
                }
            }
        }
        public bool Third
        {
            get { return m_Third; }
            set 
            {
                m_Third = value;
                if (m_ControlGrid != null)
                {
                    m_ControlGrid.SortingManager.SortColumnsInScript();
                }
            }
        }

        public object Clone()
        {
             // The copy is made with the parameterless constructor, so it carries no grid and its
             // setters trigger no resort until ControlGrid is set.
             return  new SortOrder(){First = this.First, Second = this.Second, Third = this.Third};  
        }
    }
}
