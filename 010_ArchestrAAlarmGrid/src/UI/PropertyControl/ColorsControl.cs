using System.Drawing;
using System.Windows.Forms;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.Visualization.GraphicLibraryPublic;

namespace ArchestrA.AlarmGrid.UI.PropertyControl
{
    /// <summary>
    /// The Colors page: window and grid colours, heading, event and shelved-alarm colours (fore and back), and
    /// flashing of unacknowledged alarms. A click on a colour box picks its colour. The priority-band colours
    /// (AlarmColor) are kept as they are.
    /// </summary>
    internal class ColorsControl : UserControl, ICustomConfigurationControl
    {
        private readonly AlarmClient m_GridControl;
        private readonly string[] m_Names = { "Window", "Grid", "Heading text", "Heading back", "Event text", "Event back", "Shelved text", "Shelved back" };
        private readonly Button[] m_Boxes;
        private readonly CheckBox m_Flash = new CheckBox { Text = "Flash unacknowledged alarms", AutoSize = true };

        public ColorsControl(AlarmClient gridControl)
        {
            m_GridControl = gridControl;
            m_Boxes = new Button[m_Names.Length];
            for (int i = 0; i < m_Names.Length; i++)
            {
                Controls.Add(new Label { Text = m_Names[i], Location = new Point(8, 8 + i * 26), AutoSize = true });
                Button box = m_Boxes[i] = new Button { Location = new Point(120, 4 + i * 26), Size = new Size(60, 22), FlatStyle = FlatStyle.Flat };
                box.Click += delegate
                {
                    using (ColorDialog dialog = new ColorDialog { Color = box.BackColor })
                        if (dialog.ShowDialog(this) == DialogResult.OK)
                            box.BackColor = dialog.Color;
                };
                Controls.Add(box);
            }
            m_Flash.Location = new Point(8, 8 + m_Names.Length * 26);
            Controls.Add(m_Flash);
            Size = new Size(300, 40 + m_Names.Length * 26);
        }

        public void Initialize(ICustomConfigurationSite site)
        {
            Clear();
        }

        public void Clear()
        {
            ColorsProperty colors = m_GridControl.ColorsProperty;
            Color[] values = { colors.WindowColor, colors.GridColor, colors.HeadingColor.ForeGround, colors.HeadingColor.BackGround,
                colors.EventColor.ForeGround, colors.EventColor.BackGround, colors.ShelveColor.ForeGround, colors.ShelveColor.BackGround };
            for (int i = 0; i < values.Length; i++)
                m_Boxes[i].BackColor = values[i];
            m_Flash.Checked = colors.FlashUnAckAlarms;
        }

        public void Cancel()
        {
        }

        public void Commit()
        {
            ColorsProperty colors = (ColorsProperty)m_GridControl.ColorsProperty.Clone();
            colors.WindowColor = m_Boxes[0].BackColor;
            colors.GridColor = m_Boxes[1].BackColor;
            colors.HeadingColor.ForeGround = m_Boxes[2].BackColor;
            colors.HeadingColor.BackGround = m_Boxes[3].BackColor;
            colors.EventColor.ForeGround = m_Boxes[4].BackColor;
            colors.EventColor.BackGround = m_Boxes[5].BackColor;
            colors.ShelveColor.ForeGround = m_Boxes[6].BackColor;
            colors.ShelveColor.BackGround = m_Boxes[7].BackColor;
            colors.FlashUnAckAlarms = m_Flash.Checked;
            m_GridControl.ColorsProperty = colors;
        }

        public bool HasErrors
        {
            get { return false; }
        }

        public void UpdateThemeColors()
        {
        }

        public new void Validate()
        {
        }
    }
}
