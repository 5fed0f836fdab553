using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace ArchestrA.AlarmGrid.UI.Grid
{
    /// <summary>
    /// Subclass from UltraGrid to receive Customer Keystroke Commands
    /// </summary>
    public class FENTEVEXGrid : UltraGrid
    {
        protected override bool IsInputKey(Keys keyData)
        {
            // Up is handled as Left and Down as Right; each queues the matching keystroke and returns
            // false so the grid does not take the arrow as input.
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Up:
                    PerformAction(UltraGridAction.ExitEditMode);
                    SendKeys.Send("{LEFT}");
                    return false;
                case Keys.Right:
                case Keys.Down:
                    PerformAction(UltraGridAction.EnterEditMode);
                    SendKeys.Send("{RIGHT}");
                    return false;
                default:
                    return base.IsInputKey(keyData);
            }
        }

        private const int WM_KEYDOWN = 0x100;
        private const int WM_KEYUP = 0x101;

        public override bool PreProcessMessage(ref Message msg)
        {
            // WParam holds only the virtual-key code, so the events raised below carry no modifier
            // flags.
            Keys key = (Keys)msg.WParam;

            // Non-arrow key messages are consumed here and not dispatched further; arrows go to
            // the base handling.
            if (!(key == Keys.Left ||
                key == Keys.Down ||
                key == Keys.Up ||
                key == Keys.Right))
            {
                if (msg.Msg == WM_KEYUP)
                {
                    OnKeyUp(new KeyEventArgs(key));
                    return true;
                }
                else if (msg.Msg == WM_KEYDOWN)
                {
                    OnKeyDown(new KeyEventArgs(key));
                    return true;
                }
            }
            return base.PreProcessMessage(ref msg);
        }
    }
}
