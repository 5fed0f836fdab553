/*
 * Holds a settable pair of colors. The foreground defaults to opaque ARGB(255, 250, 192, 144) and
 * the background to white, and neither setter checks its value.
 */
using System.Drawing;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    public class ShelveColor
    {
        Color foreGround = Color.FromArgb(255, 250, 192, 144);
        Color backGround = Color.White;

        public ShelveColor()
        {

        }

        public Color BackGround
        {
            get { return backGround; }
            set { backGround = value; }
        }

        public Color ForeGround
        {
            get { return foreGround; }
            set { foreGround = value; }
        }
    }
}
