/*
 * Shows a control's error state with a red background when hasError is true, and the system Window
 * color otherwise.
 */
using System.Windows.Forms;
using System.Drawing;

namespace ArchestrA.AlarmGrid.UI.Shared.Util
{
    public class UIUtil
    {
        public static void SetControlColor(Control control, bool hasError)
        {
            if (hasError)
            {
                control.BackColor = System.Drawing.Color.Red;
            }
            else
            {
                control.BackColor = System.Drawing.Color.FromKnownColor(KnownColor.Window);
            }
        }

    }
}
