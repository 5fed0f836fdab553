/*
 * Defines the acknowledged-alarm colours. InitializeProperties fills slot 0 and four contiguous
 * priority bands (1–249, 250–499, 500–749, 750–999), all black on white, and sets the XML state
 * prefix. It also owns a return-to-normal colour pair and re-raises that pair's change event as
 * PropEvent2.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security;
using System.Xml.Schema;
using System.Xml.Serialization;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.UI.Action;
using ArchestrA.Visualization.GraphicLibraryPublic;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    public class Acknowledge : AlarmColorProperty
    {
        private AlarmColor alarmColor;

        /// <summary>
        /// Built with the parameterless constructor, so its colour setters change only this
        /// instance and forward nowhere else.
        /// </summary>
        private RTN m_RTN = new RTN();

        /// <summary>
        /// constructor
        /// </summary>
        public Acknowledge(AlarmColor ac)
        {
            this.alarmColor = ac;
        }

        public RTN RTN { get { return m_RTN; } }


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
            this.ForeGround[0] = Color.Black;
            this.BackGround[0] = Color.White;

            this.State[1] = "Ack";
            // Each band's ToPri is one below the next band's FromPri, and IntList2 keeps that when
            // it moves a boundary.
            this.FromPri[1] = 1;
            this.ToPri[1] = 249;
            this.ForeGround[1] = Color.Black;
            this.BackGround[1] = Color.White;

            this.State[2] = "Ack";
            this.FromPri[2] = 250;
            this.ToPri[2] = 499;
            this.ForeGround[2] = Color.Black;
            this.BackGround[2] = Color.White;

            this.State[3] = "Ack";
            this.FromPri[3] = 500;
            this.ToPri[3] = 749;
            this.ForeGround[3] = Color.Black;
            this.BackGround[3] = Color.White;

            this.State[4] = "Ack";
            this.FromPri[4] = 750;
            this.ToPri[4] = 999;
            this.ForeGround[4] = Color.Black;
            this.BackGround[4] = Color.White;

            this.XmlAlarmStateName = "Ack_State_";

            // Subscribed here rather than in the constructor, so PropEvent2 relays nothing until
            // this runs; each further call adds one more relay per RTN change.
            m_RTN.PropEvent += new ArchestrA.AlarmGrid.UI.Action.PropertyEventHandler(RTNChange);
        }
    }
}
