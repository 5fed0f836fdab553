/*
 * Holds three independent boolean flags, First, Second and Third, each false until set; Clone
 * returns a new SortOrder with the same three values, so later changes to either object leave the
 * other untouched.
 */
using System;

namespace ArchestrA.AlarmGrid.Entity.Configuration
{
    public class SortOrder : ICloneable  
    {
        bool m_First;
        bool m_Second;
        bool m_Third;

        public bool First
        {
            get { return m_First; }
            set { m_First = value; }
        }
        public bool Second
        {
            get { return m_Second; }
            set { m_Second = value; }
        }
        public bool Third
        {
            get { return m_Third; }
            set { m_Third = value; }
        }

        #region ICloneable Members

        public object Clone()
        {
            return new SortOrder()
            {
                First = First,
                Second = Second,
                Third = Third
            };
        }

        #endregion
    }
}
