/*
 * A fixed-length colour array whose indexer checks bounds and raises PropEvent after every write,
 * so an owner can react to colour edits.
 */
using System;
using System.Drawing;
using ArchestrA.AlarmGrid.UI.Action;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    public class ColorList
    {
        private Color[] m_Colors;
        private int length;

        /// <summary>
        /// constructor
        /// </summary>
        public ColorList(int length)
        {
            if (length < 0)
                throw new ArgumentException();

            m_Colors = new Color[length];
            this.length = length;
        }

        public int Length
        {
            get { return this.length; }
        }

        public Color this[int index]
        {
            get
            {
                if (index < 0 || index >= this.length)
                    throw new IndexOutOfRangeException();

                return m_Colors[index];
            }
            set
            {
                if (index < 0 || index >= this.length)
                    throw new IndexOutOfRangeException();

                // Index 0 acts as a set-all slot: with length 5, setting [0] to Red leaves [0]
                // through [4] all Red, so per-index colours must be written after slot 0.
                if (index == 0)
                {
                    for (int i = 0; i < this.length; i++)
                    {
                        m_Colors[i] = value;
                    }
                }
                else
                {
                    m_Colors[index] = value;
                }
                // Raised once per write, even when the value is unchanged or slot 0 filled every
                // entry.
                if (this.PropEvent != null)
                {
                    this.PropEvent();
                }
            }
        }

        public event PropertyEventHandler PropEvent;
    }
}
