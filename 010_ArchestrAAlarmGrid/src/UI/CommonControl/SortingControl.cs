using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ArchestrA.AlarmGrid.Common.Exception;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Entity.Configuration;

namespace ArchestrA.AlarmGrid.UI.CommonControl
{
    /// <summary>
    /// Chooses up to three sort columns, each ascending or descending. A column may be chosen once, and a sort
    /// column needs the ones before it.
    /// </summary>
    internal class SortingControl : UserControl
    {
        public delegate void DoSortChanged();
        public event DoSortChanged DoSortChangedEvent;

        private readonly ComboBox[] m_Columns = new ComboBox[3];
        private readonly CheckBox[] m_Descending = new CheckBox[3];
        private List<Column> m_ColumnList;
        private ArchestrA.AlarmGrid.UI.Grid.Properties.SortColumn m_SortColumn;
        private ArchestrA.AlarmGrid.UI.Grid.Properties.SortOrder m_SortOrder;
        private bool m_Filling;

        public SortingControl()
        {
            string[] labels = { "Sort by", "Then by", "Then by" };
            for (int i = 0; i < 3; i++)
            {
                Label label = new Label { Text = labels[i], Location = new Point(0, 6 + i * 28), AutoSize = true };
                m_Columns[i] = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(70, 3 + i * 28), Width = 180 };
                m_Descending[i] = new CheckBox { Text = "Descending", Location = new Point(260, 3 + i * 28), AutoSize = true };
                m_Columns[i].SelectedIndexChanged += delegate { Changed(); };
                m_Descending[i].CheckedChanged += delegate { Changed(); };
                Controls.Add(label);
                Controls.Add(m_Columns[i]);
                Controls.Add(m_Descending[i]);
            }
            Size = new Size(360, 90);
        }

        /// <summary>1: the page of the configuration dialog.</summary>
        public int ControlType { get; set; }

        /// <summary>The columns offered, by column name (the name the sort keeps).</summary>
        public List<Column> ColumnList
        {
            get { return m_ColumnList; }
            set
            {
                m_ColumnList = value;
                m_Filling = true;
                foreach (ComboBox combo in m_Columns)
                {
                    object selected = combo.SelectedItem;
                    combo.Items.Clear();
                    combo.Items.Add("");
                    if (value != null)
                        foreach (Column column in value)
                            combo.Items.Add(column.ColumnName);
                    combo.SelectedItem = selected != null && combo.Items.Contains(selected) ? selected : "";
                }
                m_Filling = false;
                Show(m_SortColumn);
            }
        }

        public ArchestrA.AlarmGrid.UI.Grid.Properties.SortColumn SortColumn
        {
            get { return m_SortColumn; }
            set
            {
                m_SortColumn = value;
                Show(value);
            }
        }

        public ArchestrA.AlarmGrid.UI.Grid.Properties.SortOrder SortOrder
        {
            get { return m_SortOrder; }
            set
            {
                m_SortOrder = value;
                if (value != null)
                {
                    m_Filling = true;
                    m_Descending[0].Checked = value.First;
                    m_Descending[1].Checked = value.Second;
                    m_Descending[2].Checked = value.Third;
                    m_Filling = false;
                }
            }
        }

        private void Show(ArchestrA.AlarmGrid.UI.Grid.Properties.SortColumn sortColumn)
        {
            if (sortColumn == null)
                return;
            m_Filling = true;
            string[] names = { sortColumn.First, sortColumn.Second, sortColumn.Third };
            for (int i = 0; i < 3; i++)
                m_Columns[i].SelectedItem = m_Columns[i].Items.Contains(names[i] ?? "") ? (names[i] ?? "") : "";
            m_Filling = false;
        }

        private string Chosen(int index)
        {
            return m_Columns[index].SelectedItem as string ?? "";
        }

        private void Changed()
        {
            if (!m_Filling && DoSortChangedEvent != null)
                DoSortChangedEvent();
        }

        public void InitControlColor()
        {
            foreach (ComboBox combo in m_Columns)
                combo.BackColor = Color.White;
        }

        /// <summary>The error of the choice (a column chosen twice, or a gap before a chosen column), marked in red; empty when none.</summary>
        public string ValidateSortOrder()
        {
            InitControlColor();
            for (int i = 1; i < 3; i++)
            {
                if (Chosen(i) == "")
                    continue;
                for (int j = 0; j < i; j++)
                {
                    if (Chosen(j) == "" || string.Compare(Chosen(j), Chosen(i), true) == 0)
                    {
                        m_Columns[i].BackColor = Color.Red;
                        return StringUtil.GetErrorMessage("Error_InvalidSortSet");
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>Writes the choice into the sort column and order; throws when it is not valid.</summary>
        public void SaveSortOrder()
        {
            string error = ValidateSortOrder();
            if (!string.IsNullOrEmpty(error))
                throw new UserException(error);
            if (m_SortColumn != null)
            {
                m_SortColumn.Third = "";
                m_SortColumn.Second = "";
                m_SortColumn.First = Chosen(0);
                m_SortColumn.Second = Chosen(1);
                m_SortColumn.Third = Chosen(2);
            }
            if (m_SortOrder != null)
            {
                m_SortOrder.First = m_Descending[0].Checked;
                m_SortOrder.Second = m_Descending[1].Checked;
                m_SortOrder.Third = m_Descending[2].Checked;
            }
        }
    }
}
