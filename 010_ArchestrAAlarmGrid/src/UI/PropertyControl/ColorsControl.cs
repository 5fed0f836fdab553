using System.Drawing;
using System.Windows.Forms;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.AlarmGrid.UI.Grid.Properties;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.Visualization.GraphicLibraryPublic;

namespace ArchestrA.AlarmGrid.UI.PropertyControl
{
    /// <summary>
    /// The Colors page: window and grid colours, heading, event, shelved-alarm and return-to-normal colours (fore
    /// and back), flashing of unacknowledged alarms, and per priority band its first priority and its
    /// acknowledged, unacknowledged and flashing colours (AlarmColor). A click on a colour box picks its colour.
    /// A band's first priority must lie between its neighbours' (IntList2's check), else the page has errors.
    /// </summary>
    internal class ColorsControl : UserControl, ICustomConfigurationControl
    {
        private readonly AlarmClient m_GridControl;
        private readonly string[] m_Names = { "Window", "Grid", "Heading text", "Heading back", "Event text", "Event back", "Shelved text", "Shelved back", "Return to normal text", "Return to normal back" };
        private readonly string[] m_BandNames = { "Ack text", "Ack back", "Unack text", "Unack back", "Flash text", "Flash back" };
        private readonly Button[] m_Boxes;
        private readonly Button[,] m_Bands = new Button[5, 6];
        private readonly TextBox[] m_Limits = new TextBox[5];
        private bool m_HasErrors;
        private readonly CheckBox m_Flash = new CheckBox { Text = "Flash unacknowledged alarms", AutoSize = true };

        public ColorsControl(AlarmClient gridControl)
        {
            m_GridControl = gridControl;
            m_Boxes = new Button[m_Names.Length];
            for (int i = 0; i < m_Names.Length; i++)
            {
                Controls.Add(new Label { Text = m_Names[i], Location = new Point(8, 8 + i * 26), AutoSize = true });
                m_Boxes[i] = ColorBox(m_Names[i], 150, 4 + i * 26);
            }
            m_Flash.Location = new Point(8, 8 + m_Names.Length * 26);
            Controls.Add(m_Flash);
            int top = 44 + m_Names.Length * 26;
            for (int j = 0; j < m_BandNames.Length; j++)
                Controls.Add(new Label { Text = m_BandNames[j], Location = new Point(150 + j * 66, top), AutoSize = true });
            for (int i = 1; i < 5; i++)
            {
                Controls.Add(new Label { Text = "Band " + i + " from", Location = new Point(8, top + 4 + i * 26), AutoSize = true });
                m_Limits[i] = new TextBox { Name = "Band " + i + " from", Location = new Point(90, top + 1 + i * 26), Width = 50, ReadOnly = i == 1 };
                Controls.Add(m_Limits[i]);
                for (int j = 0; j < m_BandNames.Length; j++)
                    m_Bands[i, j] = ColorBox(m_BandNames[j] + " " + i, 150 + j * 66, top + i * 26);
            }
            Size = new Size(560, top + 40 + 4 * 26);
        }

        /// <summary>A colour box: a click picks its colour.</summary>
        private Button ColorBox(string name, int x, int y)
        {
            Button box = new Button { Name = name, Location = new Point(x, y), Size = new Size(60, 22), FlatStyle = FlatStyle.Flat };
            box.Click += delegate
            {
                using (ColorDialog dialog = new ColorDialog { Color = box.BackColor })
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        box.BackColor = dialog.Color;
            };
            Controls.Add(box);
            return box;
        }

        private static AlarmColorProperty[] States(AlarmColor color)
        {
            return new AlarmColorProperty[] { color.Ack, color.Unack, color.Flash };
        }

        /// <summary>The bands' first priorities through IntList2, whose checks drop a value not between its neighbours; false if one was dropped.</summary>
        private bool SetLimits(AlarmColor color)
        {
            int[] limits = new int[5];
            for (int i = 2; i < 5; i++)
                if (!int.TryParse(m_Limits[i].Text, out limits[i]))
                    return false;
            // Each limit may need its neighbour moved first, so the limits are set until all have moved.
            for (int pass = 0; pass < 3; pass++)
                for (int i = 1; i <= color.Range.Length; i++)
                    color.Range[i] = limits[i + 1];
            for (int i = 1; i <= color.Range.Length; i++)
                if (color.Range[i] != limits[i + 1])
                    return false;
            return true;
        }

        public void Initialize(ICustomConfigurationSite site)
        {
            Clear();
        }

        public void Clear()
        {
            ColorsProperty colors = m_GridControl.ColorsProperty;
            Color[] values = { colors.WindowColor, colors.GridColor, colors.HeadingColor.ForeGround, colors.HeadingColor.BackGround,
                colors.EventColor.ForeGround, colors.EventColor.BackGround, colors.ShelveColor.ForeGround, colors.ShelveColor.BackGround,
                colors.AlarmColor.RTN.ForeGround, colors.AlarmColor.RTN.BackGround };
            for (int i = 0; i < values.Length; i++)
                m_Boxes[i].BackColor = values[i];
            m_Flash.Checked = colors.FlashUnAckAlarms;
            AlarmColorProperty[] states = States(colors.AlarmColor);
            for (int i = 1; i < 5; i++)
            {
                m_Limits[i].Text = colors.AlarmColor.Ack.FromPri[i].ToString();
                for (int j = 0; j < m_BandNames.Length; j++)
                    m_Bands[i, j].BackColor = j % 2 == 0 ? states[j / 2].ForeGround[i] : states[j / 2].BackGround[i];
            }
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
            colors.AlarmColor.RTN.ForeGround = m_Boxes[8].BackColor;
            colors.AlarmColor.RTN.BackGround = m_Boxes[9].BackColor;
            AlarmColorProperty[] states = States(colors.AlarmColor);
            for (int i = 1; i < 5; i++)
                for (int j = 0; j < m_BandNames.Length; j++)
                    if (j % 2 == 0)
                        states[j / 2].ForeGround[i] = m_Bands[i, j].BackColor;
                    else
                        states[j / 2].BackGround[i] = m_Bands[i, j].BackColor;
            SetLimits(colors.AlarmColor);
            m_GridControl.ColorsProperty = colors;
        }

        public bool HasErrors
        {
            get { return m_HasErrors; }
        }

        public void UpdateThemeColors()
        {
        }

        public new void Validate()
        {
            m_HasErrors = !SetLimits(((ColorsProperty)m_GridControl.ColorsProperty.Clone()).AlarmColor);
            for (int i = 2; i < 5; i++)
                UIUtil.SetControlColor(m_Limits[i], m_HasErrors);
        }
    }
}
