using System.Windows.Forms;
using ArchestrA.AlarmGrid.UI.Grid;

namespace ArchestrA.AlarmGrid.UI.PopupWindow
{
    /// <summary>Base of the grid's dialogs: the control they work on.</summary>
    public class BaseForm : Form
    {
        private AlarmClient m_GridControl;

        public AlarmClient GridControl
        {
            get { return m_GridControl; }
            set { m_GridControl = value; }
        }
    }
}
