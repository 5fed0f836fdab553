/*
 * Defines the unacknowledged-alarm colours. InitializeProperties fills slot 0 and four contiguous
 * priority bands (1–249, 250–499, 500–749, 750–999), all red on white, and sets the XML state
 * prefix. It owns a return-to-normal colour pair whose change event it re-raises as PropEvent2,
 * and it exposes the owning AlarmColor's flash scheme.
 */
using System;
using System.Drawing;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.UI.Action;
using ArchestrA.Visualization.GraphicLibraryPublic;
using System.Xml.Serialization;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    public class Unacknowledge : AlarmColorProperty
    {
        private AlarmColor alarmColor;

        private RTN m_RTN = new RTN();

        /// <summary>
        /// constructor
        /// </summary>
        public Unacknowledge(AlarmColor ac)
        {
            this.alarmColor = ac;
        }

        public RTN RTN { get { return m_RTN; } }

        /// <summary>
        /// Requires a non-null owner, because the value is read from it on every access and a null
        /// owner throws NullReferenceException here.
        /// </summary>
        public Flash Flash { get { return this.alarmColor.Flash; } }

        public event PropertyEventHandler PropEvent2;
        private void RTNChange()
        {
            if (PropEvent2 != null)
            {
                PropEvent2();
            }
        }

        public override void InitializeProperties()
        {
            // hardcode here
            InitializeProperties(5);
            this.ForeGround[0] = Color.Red;
            this.BackGround[0] = Color.White;

            this.State[1] = "Unack";
            this.FromPri[1] = 1;
            this.ToPri[1] = 249;
            this.ForeGround[1] = Color.Red;
            this.BackGround[1] = Color.White;

            this.State[2] = "Unack";
            this.FromPri[2] = 250;
            this.ToPri[2] = 499;
            this.ForeGround[2] = Color.Red;
            this.BackGround[2] = Color.White;

            this.State[3] = "Unack";
            this.FromPri[3] = 500;
            this.ToPri[3] = 749;
            this.ForeGround[3] = Color.Red;
            this.BackGround[3] = Color.White;

            this.State[4] = "Unack";
            this.FromPri[4] = 750;
            this.ToPri[4] = 999;
            this.ForeGround[4] = Color.Red;
            this.BackGround[4] = Color.White;

            this.XmlAlarmStateName = "Unack_State_";

            // Subscribed here rather than in the constructor, so PropEvent2 relays nothing until
            // this runs; each further call adds one more relay per RTN change.
            m_RTN.PropEvent += new ArchestrA.AlarmGrid.UI.Action.PropertyEventHandler(RTNChange);
        }
    }
}
