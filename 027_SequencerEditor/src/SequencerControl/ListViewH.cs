using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace SequencerControl
{
	public delegate void SubItemChangedEventHandler(object sender, SubItemChangedEventArgs e);
	public delegate void PaintEvent();
	public delegate void HScrollEvent();
	public delegate void VScrollEvent();

	/// <summary>
	/// Details list whose cells are edited in place: StartEditing places a given editor control over
	/// a cell, EndEditing checks the editor's text through ValidateControlValue and on success writes
	/// it into the cell and raises SubItemchanged. Rows can be dragged to another place (MoveRow).
	/// Scrolling raises OnHScroll/OnVScroll and CustomDraw; the scroll position is read from and set
	/// on the list's own scroll bars (Mono's ListView keeps them in h_scroll/v_scroll).
	/// </summary>
	public class ListViewH : ListView
	{
		public delegate bool ValidateControlValueEvent(ref string strValue);
		public delegate void MoveRowEvent(int inxto, int inxfrom);

		public event ValidateControlValueEvent ValidateControlValue;
		public event MoveRowEvent MoveRow;
		public event SubItemChangedEventHandler SubItemchanged;
		public event VScrollEvent OnVScroll;
		public event HScrollEvent OnHScroll;
		public event PaintEvent CustomDraw;

		/// <summary>The cell last captured under the mouse.</summary>
		public ListViewItem m_curItem;
		public int m_curSubInx = -1;
		/// <summary>The cell being edited.</summary>
		public ListViewItem m_editItem;
		public int m_editSubItem = -1;
		private Control m_editor;
		private bool m_bAllowRowDragAndDrop;

		public bool DeleteRowOnValidationFailure { get; set; }
		public string SeqName { get; set; }

		public bool AllowRowDragAndDrop
		{
			get { return m_bAllowRowDragAndDrop; }
			set { m_bAllowRowDragAndDrop = value; if (value) AllowDrop = true; }
		}

		public ListViewH()
		{
			ScrollBar h = ScrollBarOf("h_scroll");
			ScrollBar v = ScrollBarOf("v_scroll");
			if (h != null)
				h.ValueChanged += delegate { if (OnHScroll != null) OnHScroll(); RaiseCustomDraw(); };
			if (v != null)
				v.ValueChanged += delegate { if (OnVScroll != null) OnVScroll(); RaiseCustomDraw(); };
		}

		private ScrollBar ScrollBarOf(string name)
		{
			FieldInfo f = typeof(ListView).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
			return f == null ? null : f.GetValue(this) as ScrollBar;
		}

		private void RaiseCustomDraw()
		{
			if (CustomDraw != null)
				CustomDraw();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			RaiseCustomDraw();
		}

		public int GetHScrollPos()
		{
			FieldInfo f = typeof(ListView).GetField("h_marker", BindingFlags.NonPublic | BindingFlags.Instance);
			return f == null ? 0 : (int)f.GetValue(this);
		}

		/// <summary>Scrolls the list by dx pixels sideways and dy pixels down.</summary>
		public void Scroll(int dx, int dy)
		{
			// Mono's ListView widens its scroll ranges for new columns and rows only when it
			// next lays out, so it lays out now.
			MethodInfo redraw = typeof(ListView).GetMethod("Redraw", BindingFlags.NonPublic | BindingFlags.Instance);
			if (redraw != null)
				redraw.Invoke(this, new object[] { true });
			ScrollBy(ScrollBarOf("h_scroll"), dx);
			ScrollBy(ScrollBarOf("v_scroll"), dy);
		}

		private static void ScrollBy(ScrollBar bar, int delta)
		{
			if (bar == null || delta == 0 || !bar.Visible)
				return;
			int max = bar.Maximum - bar.LargeChange + 1;
			bar.Value = Math.Max(bar.Minimum, Math.Min(max, bar.Value + delta));
		}

		public Rectangle GetSubItemBounds(ListViewItem item, int col)
		{
			Rectangle row = item.Bounds;
			int x = row.X;
			for (int i = 0; i < col; i++)
				x += Columns[i].Width;
			return new Rectangle(x, row.Y, Columns[col].Width, row.Height);
		}

		public Rectangle GetBounds(int row, int col)
		{
			return GetSubItemBounds(Items[row], col);
		}

		/// <summary>Records the row and column under the point as m_curItem / m_curSubInx.</summary>
		public void CaptureItemAt(int x, int y)
		{
			m_curItem = GetItemAt(x, y);
			m_curSubInx = -1;
			if (m_curItem == null)
				return;
			for (int col = 0; col < Columns.Count; col++)
			{
				Rectangle rc = GetSubItemBounds(m_curItem, col);
				if (x >= rc.Left && x < rc.Right)
				{
					m_curSubInx = col;
					return;
				}
			}
		}

		/// <summary>Shows editor over the cell, widened by extraWidth pixels, with the cell's text.</summary>
		public void StartEditing(Control editor, ListViewItem item, int subItem, int extraWidth)
		{
			if (item == null || subItem < 0 || subItem >= Columns.Count)
				return;
			EndEditing(true);

			m_editItem = item;
			m_editSubItem = subItem;
			m_editor = editor;

			Rectangle rc = GetSubItemBounds(item, subItem);
			rc.Width += extraWidth;
			// An editor placed in the list itself would lie under the list's own item area, so it
			// is shown from the list's container.
			if (editor.Parent == this && Parent != null)
				Parent.Controls.Add(editor);
			if (editor.Parent != null && editor.Parent != this)
				rc = editor.Parent.RectangleToClient(RectangleToScreen(rc));
			editor.Bounds = rc;
			editor.Text = item.SubItems[subItem].Text;
			editor.Visible = true;
			editor.BringToFront();
			editor.Focus();
			editor.Leave += Editor_Leave;
			editor.KeyDown += Editor_KeyDown;
		}

		private void Editor_Leave(object sender, EventArgs e)
		{
			EndEditing(true);
		}

		private void Editor_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
				EndEditing(true);
			else if (e.KeyCode == Keys.Escape)
				EndEditing(false);
		}

		/// <summary>
		/// Hides the editor. With bAccept the text, once ValidateControlValue passes it, goes into the
		/// cell and SubItemchanged is raised; a refused text leaves the cell as it was (or removes the
		/// row, with DeleteRowOnValidationFailure).
		/// </summary>
		public void EndEditing(bool bAccept)
		{
			Control editor = m_editor;
			if (editor == null)
				return;
			m_editor = null;
			editor.Leave -= Editor_Leave;
			editor.KeyDown -= Editor_KeyDown;
			editor.Visible = false;

			if (!bAccept || m_editItem == null || m_editItem.ListView != this)
				return;
			string text = editor.Text;
			if (ValidateControlValue == null || ValidateControlValue(ref text))
			{
				m_editItem.SubItems[m_editSubItem].Text = text;
				if (SubItemchanged != null)
					SubItemchanged(this, new SubItemChangedEventArgs(m_editItem.Index, m_editSubItem));
			}
			else if (DeleteRowOnValidationFailure)
			{
				Items.Remove(m_editItem);
			}
		}

		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag(e);
			if (m_bAllowRowDragAndDrop)
				DoDragDrop(e.Item, DragDropEffects.Move);
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			ListViewItem dragged = e.Data.GetData(typeof(ListViewItem)) as ListViewItem;
			e.Effect = (m_bAllowRowDragAndDrop && dragged != null && dragged.ListView == this) ? DragDropEffects.Move : DragDropEffects.None;
		}

		/// <summary>A row dropped on another row of the same list raises MoveRow(to, from).</summary>
		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			ListViewItem dragged = e.Data.GetData(typeof(ListViewItem)) as ListViewItem;
			if (!m_bAllowRowDragAndDrop || dragged == null || dragged.ListView != this)
				return;
			Point p = PointToClient(new Point(e.X, e.Y));
			ListViewItem target = GetItemAt(p.X, p.Y);
			if (target != null && target != dragged && MoveRow != null)
				MoveRow(target.Index, dragged.Index);
		}
	}
}
