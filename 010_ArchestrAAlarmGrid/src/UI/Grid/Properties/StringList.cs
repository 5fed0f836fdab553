/*
 * A fixed-length string array with bounds-checked access that raises PropEvent after every write.
 * Entries start null and may be set to null.
 */
using System;
using ArchestrA.AlarmGrid.UI.Action;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    public class StringList
    {
        private string[] m_Strings;
        private int length;

        /// <summary>
        /// constructor
        /// </summary>
        public StringList(int length)
        {
            // A zero length is accepted, and every index then throws.
            if (length < 0)
                throw new ArgumentException();

            m_Strings = new string[length];
            this.length = length;
        }

        public int Length
        {
            get { return this.length; }
        }

        public string this[int index]
        {
            get
            {
                if (index < 0 || index >= this.length)
                    throw new IndexOutOfRangeException();

                return m_Strings[index];
            }
            set
            {
                if (index < 0 || index >= this.length)
                    throw new IndexOutOfRangeException();

                // Notifies on each assignment, even when the stored string is unchanged, and never
                // on reads.
                m_Strings[index] = value;
                if (this.PropEvent != null)
                {
                    this.PropEvent();
                }
            }
        }

        public event PropertyEventHandler PropEvent;
    }
}
