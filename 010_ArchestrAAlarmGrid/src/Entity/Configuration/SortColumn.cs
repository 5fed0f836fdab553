/*
 * Holds three string column names, First, Second and Third, each with plain get/set access; Clone
 * builds a new SortColumn carrying the same three strings, and because strings are immutable the
 * copy and the original can then be changed independently.
 */
using System;

namespace ArchestrA.AlarmGrid.Entity.Configuration
{
    public class SortColumn : ICloneable   
    {
        string m_First;
        string m_Second;
        string m_Third;

        public string First
        {
            get { return m_First; }
            set { m_First = value; }
        }
        public string Second
        {
            get { return m_Second; }
            set { m_Second = value; }
        }
        public string Third
        {
            get { return m_Third; }
            set { m_Third = value; }
        }

        #region ICloneable Members

        public object Clone()
        {
            return new SortColumn()
            {
                First = this.First,
                Second = this.Second,
                Third = this.Third
            };
        }

        #endregion
    }
}
