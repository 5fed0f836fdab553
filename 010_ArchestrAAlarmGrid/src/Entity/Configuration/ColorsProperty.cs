/*
 * Groups the alarm grid's color settings: window and grid colors, heading and event color pairs,
 * per-range alarm colors for acknowledged, unacknowledged and flashing states, return-to-normal
 * and shelved colors, and the flash-unacknowledged flag. Each sub-object is created by a field
 * initializer, so a fresh instance already has parts for Clone to fill member by member. Dispose
 * releases the alarm, event and heading parts.
 */
using System;
using System.Drawing;

using ArchestrA.AlarmGrid.UI.Grid.Properties;
using ArchestrA.AlarmGrid.Common.Util;

namespace ArchestrA.AlarmGrid.Entity.Configuration
{
    public class ColorsProperty : ICloneable,IDisposable
    {
        /// <summary>
        /// WindowColor and GridColor start as the default Color value, Color.Empty, until a caller
        /// assigns them; FlashUnAckAlarms starts false.
        /// </summary>
        private Color m_WindowColor;
        /// <summary>
        /// Created here so every instance, including one built by Clone, has sub-objects to write
        /// into; the setters below may later replace them, even with null.
        /// </summary>
        private AlarmColor m_AlarmColor = new AlarmColor();
        private HeadingColor m_HeadingColor = new HeadingColor();
        private EventColor m_EventColor = new EventColor();
        private ShelveColor shelveColor = new ShelveColor();
        private Color m_GridColor;
        private bool m_FlashUnAckAlarms;

        public ShelveColor ShelveColor
        {
            get { return shelveColor; }
            set { shelveColor = value; }
        }

        public AlarmColor AlarmColor
        {
            get { return m_AlarmColor; }
            set { m_AlarmColor = value; }
        }

        public Color WindowColor
        {
            get { return m_WindowColor; }
            set { m_WindowColor = value; }
        }

        public Color GridColor
        {
            get { return m_GridColor; }
            set { m_GridColor = value; }
        }

        public HeadingColor HeadingColor
        {
            get { return m_HeadingColor; }
            set { m_HeadingColor = value; }
        }

        public EventColor EventColor
        {
            get { return m_EventColor; }
            set { m_EventColor = value; }
        }

        public bool FlashUnAckAlarms
        {
            get { return m_FlashUnAckAlarms; }
            set { m_FlashUnAckAlarms = value; }
        }
        
        #region ICloneable Members

        /// <summary>
        /// Builds a new instance and copies values into the sub-objects that instance created for
        /// itself, instead of giving it this instance's AlarmColor, HeadingColor, EventColor or
        /// ShelveColor objects. The call is logged through WTSUtil first.
        /// </summary>
        public object Clone()
        {
            WTSUtil.WriteLog("ColorsProperty.Clone()");
            ColorsProperty newColor = new ColorsProperty();
            newColor.WindowColor = this.WindowColor;
            newColor.GridColor = this.GridColor;
            newColor.HeadingColor.BackGround = this.HeadingColor.BackGround;
            newColor.HeadingColor.ForeGround = this.HeadingColor.ForeGround;
            newColor.EventColor.BackGround = this.EventColor.BackGround;
            newColor.EventColor.ForeGround = this.EventColor.ForeGround;
            newColor.FlashUnAckAlarms = this.FlashUnAckAlarms;
            // Copies indices 1 through 4 of each per-range array. Ack ranges also copy their
            // FromPri and ToPri priority bounds; Unack and Flash ranges copy only their colors and
            // State.
            for (int i = 1; i < 5; i++)
            {
                newColor.AlarmColor.Ack.BackGround[i] = this.AlarmColor.Ack.BackGround[i];
                newColor.AlarmColor.Ack.ForeGround[i] = this.AlarmColor.Ack.ForeGround[i];
                newColor.AlarmColor.Ack.FromPri[i] = this.AlarmColor.Ack.FromPri[i];
                newColor.AlarmColor.Ack.ToPri[i] = this.AlarmColor.Ack.ToPri[i];
                newColor.AlarmColor.Ack.State[i] = this.AlarmColor.Ack.State[i];
                newColor.AlarmColor.Unack.BackGround[i] = this.AlarmColor.Unack.BackGround[i];
                newColor.AlarmColor.Unack.ForeGround[i] = this.AlarmColor.Unack.ForeGround[i];
                newColor.AlarmColor.Unack.State[i] = this.AlarmColor.Unack.State[i];
                newColor.AlarmColor.Flash.BackGround[i] = this.AlarmColor.Flash.BackGround[i];
                newColor.AlarmColor.Flash.ForeGround[i] = this.AlarmColor.Flash.ForeGround[i];
                newColor.AlarmColor.Flash.State[i] = this.AlarmColor.Flash.State[i];
            }
            // The return-to-normal and shelved colors are single background and foreground pairs,
            // so they are copied outside the loop.
            newColor.AlarmColor.RTN.BackGround = this.AlarmColor.RTN.BackGround;
            newColor.AlarmColor.RTN.ForeGround = this.AlarmColor.RTN.ForeGround;
            newColor.ShelveColor.BackGround = this.ShelveColor.BackGround;
            newColor.ShelveColor.ForeGround = this.ShelveColor.ForeGround;
            return newColor;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The null checks are needed because the public setters can replace any sub-object with
        /// null.
        /// </summary>
        public void Dispose()
        {
            if (AlarmColor != null)
            {
                AlarmColor.Dispose();
            }

            if (EventColor != null)
            {
                EventColor.Dispose();
            }

            if (this.HeadingColor != null)
            {
                this.HeadingColor.Dispose();
            }
        }

        #endregion
    }
}
