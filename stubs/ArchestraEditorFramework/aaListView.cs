// Stands in for the configuration environment's editor framework: the list view with in-place cell
// editing. A click (or a double click, when DoubleClickEdit is set) on a cell of an editable list
// records the cell's column and bounds and hands its text to StartEdit, which the derived list
// overrides to show its editor there.
using System.Drawing;
using System.Windows.Forms;

namespace ArchestraEditorFramework
{
    public class aaListView : ListView
    {
        protected int m_ColEdit = -1;
        protected Size m_sizeEdit;
        protected Point m_ptEditOrigin;

        public bool DoubleClickEdit { get; set; }
        public bool ReadOnly { get; set; }

        protected virtual void StartEdit(string text)
        {
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!DoubleClickEdit && e.Button == MouseButtons.Left)
                EditAt(e.X, e.Y);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (DoubleClickEdit)
                EditAt(e.X, e.Y);
        }

        private void EditAt(int x, int y)
        {
            ListViewItem item = GetItemAt(x, y);
            if (ReadOnly || item == null)
                return;
            int left = item.Bounds.X;
            for (int col = 0; col < Columns.Count; col++)
            {
                if (x < left + Columns[col].Width)
                {
                    m_ColEdit = col;
                    m_sizeEdit = new Size(Columns[col].Width, item.Bounds.Height);
                    m_ptEditOrigin = new Point(left, item.Bounds.Y);
                    StartEdit(item.SubItems[col].Text);
                    return;
                }
                left += Columns[col].Width;
            }
        }
    }
}
