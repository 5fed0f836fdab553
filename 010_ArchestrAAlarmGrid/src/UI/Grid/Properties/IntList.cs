/*
 * A fixed-length int array with bounds-checked access that raises PropEvent after every write. A
 * length of zero is allowed, and then every index throws.
 */
using System;
using ArchestrA.AlarmGrid.UI.Action;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    public class IntList
    {
        private int[] m_Ints;
        private int length;

        /// <summary>
        /// constructor
        /// </summary>
        public IntList(int length)
        {
            // Negative lengths are rejected here, before the array allocation would throw an
            // OverflowException.
            if (length < 0)
                throw new ArgumentException();

            m_Ints = new int[length];
            this.length = length;
        }

        public int Length
        {
            get { return this.length; }
        }

        public int this[int index]
        {
            get
            {
                if (index < 0 || index >= this.length)
                    throw new IndexOutOfRangeException();

                return m_Ints[index];
            }
            set
            {
                if (index < 0 || index >= this.length)
                    throw new IndexOutOfRangeException();

                m_Ints[index] = value;
                // Fires on every assignment, including one that stores the value already there.
                if (this.PropEvent != null)
                {
                    this.PropEvent();
                }
            }
        }

        public event PropertyEventHandler PropEvent;
    }
}
