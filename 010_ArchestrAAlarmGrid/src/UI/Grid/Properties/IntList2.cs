/*
 * Exposes the three boundaries between the acknowledged scheme's four priority bands as indices 1
 * to 3. Reads and writes go to the owning AlarmColor's Ack FromPri and ToPri lists, not to the
 * local array. A write moves a boundary only when the new value stays strictly between its
 * neighbours, and it updates both sides together so the bands stay contiguous.
 */
using System;
using ArchestrA.AlarmGrid.UI.Action;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    public class IntList2
    {
        private int[] m_Ints;
        private int length = 3;
        private AlarmColor alarmColor;

        /// <summary>
        /// constructor
        /// </summary>
        public IntList2(AlarmColor ac)
        {
            m_Ints = new int[this.length];
            for (int i = 0; i < this.length; i++)
            {
                m_Ints[i] = 250 * (i + 1);
            }
            this.alarmColor = ac;
        }

        public int Length
        {
            get { return this.length; }
        }

        public int this[int index]
        {
            get
            {
                if (index < 1 || index > this.length)
                    throw new IndexOutOfRangeException();

                // Index i returns the lower bound of band i+1; with the default bands, [1] gives
                // 250 and [3] gives 750.
                return this.alarmColor.Ack.FromPri[index + 1];
            }
            set
            {
                if (index < 1 || index > this.length)
                {
                    throw new IndexOutOfRangeException();
                }

                // Values out of range are ignored silently. For example, setting [2] to 600 needs
                // 250 < 600 < 750 (FromPri[2] and FromPri[4]); it then makes band 3 start at 600
                // and band 2 end at 599. The outer limits are 1 for [1] and 999 for [3].
                if (index == this.length)
                {
                    if (value > this.alarmColor.Ack.FromPri[index] && value < 999)
                    {
                        this.alarmColor.Ack.FromPri[index + 1] = value;
                        this.alarmColor.Ack.ToPri[index] = value - 1;
                    }
                }
                else if (index == 1)
                {
                    if (value > 1 && value < this.alarmColor.Ack.FromPri[index + 2])
                    {
                        this.alarmColor.Ack.FromPri[index + 1] = value;
                        this.alarmColor.Ack.ToPri[index] = value - 1;
                    }
                }
                else if (index > 1 && index < this.length)
                {
                    if (value > this.alarmColor.Ack.FromPri[index] && value < this.alarmColor.Ack.FromPri[index + 2])
                    {
                        this.alarmColor.Ack.FromPri[index + 1] = value;
                        this.alarmColor.Ack.ToPri[index] = value - 1;
                    }
                }
            }
        }

        public event PropertyEventHandler PropEvent;
    }
}
