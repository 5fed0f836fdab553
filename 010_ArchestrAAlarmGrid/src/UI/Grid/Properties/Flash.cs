/*
 * Defines the flashing unacknowledged-alarm colours. InitializeProperties lays out the same four
 * contiguous priority bands as the acknowledged scheme, green on white, and sets the XML state
 * prefix "FlashUnack_State_". Unlike Acknowledge and Unacknowledge, it leaves slot 0 untouched,
 * takes no owner and has no return-to-normal colours. Unacknowledge reaches it through the owning
 * AlarmColor.
 */
using System.Drawing;
using System.Xml.Serialization;
using System.Xml.Schema;
using ArchestrA.AlarmGrid.Common.Constants;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    public class Flash : AlarmColorProperty
    {
        public override void InitializeProperties()
        {
            // hardcode here
            InitializeProperties(5);

            this.State[1] = "Flash Unack";
            this.FromPri[1] = 1;
            this.ToPri[1] = 249;
            this.ForeGround[1] = Color.Green;
            this.BackGround[1] = Color.White;

            this.State[2] = "Flash Unack";
            this.FromPri[2] = 250;
            this.ToPri[2] = 499;
            this.ForeGround[2] = Color.Green;
            this.BackGround[2] = Color.White;

            this.State[3] = "Flash Unack";
            this.FromPri[3] = 500;
            this.ToPri[3] = 749;
            this.ForeGround[3] = Color.Green;
            this.BackGround[3] = Color.White;

            this.State[4] = "Flash Unack";
            this.FromPri[4] = 750;
            this.ToPri[4] = 999;
            this.ForeGround[4] = Color.Green;
            this.BackGround[4] = Color.White;

            this.XmlAlarmStateName = "FlashUnack_State_";
        }
    }
}
