// Stands in for the outside grid component's grid control (namespace Infragistics.Win.UltraWinGrid): a WinForms
// control that binds a DataTable, DataView or BindingSource, shows its rows with their colours under a row of
// column headers, selects rows with the mouse, sorts by header click (several columns with Ctrl), lets the user
// move and resize columns, scrolls with its own scroll bars and the wheel, and raises the grid's events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridBase : Control
    {
        private const int BarSize = 17;
        private const int GroupByBoxHeight = 36;

        private object dataSource;
        private IList list;
        private IBindingList bindingList;
        private List<UltraGridRow> rows = new List<UltraGridRow>();
        private bool rowsDirty;
        private List<UltraGridRow> selectedCache;
        private UltraGridRow activeRow, anchorRow;
        private int firstRow, columnOffset, updateCount;

        // Layout of the last computation, in client coordinates.
        private Rectangle regionRect, dataRect, headerRect, vBarRect, hBarRect, groupByRect, captionRect;
        private bool showV, showH;

        private enum Drag { None, VThumb, HThumb, Resize, Header }
        private Drag drag;
        private UltraGridColumn dragColumn;
        private Point dragStart;
        private int dragStartValue;
        private bool dragMoved;

        public UltraGridBase()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            DisplayLayout = new UltraGridLayout(this);
            Selected = new Selected(this);
            Rows = new RowsCollection(RowList);
            ActiveColScrollRegion = new ColScrollRegion(this);
            Appearance.Changed += AppearanceChanged;
        }

        public UltraGridLayout DisplayLayout { get; private set; }
        public RowsCollection Rows { get; private set; }
        public Selected Selected { get; private set; }
        public RowScrollRegion ActiveRowScrollRegion { get { return DisplayLayout.RowScrollRegions[0]; } }
        public ColScrollRegion ActiveColScrollRegion { get; private set; }

        public event AfterColPosChangedEventHandler AfterColPosChanged;
        public event EventHandler AfterRowActivate;
        public event RowScrollRegionEventHandler AfterRowRegionScroll;
        public event AfterSelectChangeEventHandler AfterSelectChange;
        public event BandEventHandler AfterSortChange;
        public event BeforeRowRegionScrollEventHandler BeforeRowRegionScroll;

        private UltraGridBand Band { get { return DisplayLayout.Bands[0]; } }

        #region Binding

        /// <summary>
        /// The DataTable, DataView, BindingSource (or other list) whose items are the rows. A new source gets new
        /// columns; setting the same source again binds it again.
        /// </summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                if (!ReferenceEquals(value, dataSource))
                {
                    dataSource = value;
                    Band.SortedColumns.ClearKeys();
                    Band.Columns.List.Clear();
                    rows = new List<UltraGridRow>();
                    activeRow = anchorRow = null;
                    firstRow = columnOffset = 0;
                }
                DataBind();
            }
        }

        /// <summary>Reads the data source again: columns by key (new fields added, gone ones removed) and every row (the row of an item still there keeps its colours and selection).</summary>
        public void DataBind()
        {
            if (bindingList != null) bindingList.ListChanged -= ListChanged;
            list = dataSource == null ? null : ListBindingHelper.GetList(dataSource) as IList;
            bindingList = list as IBindingList;
            if (bindingList != null) bindingList.ListChanged += ListChanged;
            SyncColumns();
            BuildRows(true);
            Changed();
        }

        private void SyncColumns()
        {
            PropertyDescriptorCollection properties = dataSource == null
                ? new PropertyDescriptorCollection(null) : ListBindingHelper.GetListItemProperties(dataSource);
            ColumnsCollection columns = Band.Columns;
            List<UltraGridColumn> kept = new List<UltraGridColumn>();
            int position = columns.List.Count == 0 ? 0 : columns.List.Max(c => c.Header.VisiblePosition) + 1;
            foreach (PropertyDescriptor property in properties)
            {
                UltraGridColumn column = columns.List.FirstOrDefault(c => c.Key == property.Name);
                if (column == null) column = new UltraGridColumn(this, property, position++);
                else column.Property = property;
                kept.Add(column);
            }
            foreach (UltraGridColumn gone in columns.List.Except(kept).ToList()) Band.SortedColumns.Remove(gone);
            columns.List = kept;
        }

        private void ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.Reset || e.ListChangedType == ListChangedType.PropertyDescriptorAdded
                || e.ListChangedType == ListChangedType.PropertyDescriptorChanged || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted)
            {
                SyncColumns();
            }
            if (e.ListChangedType != ListChangedType.ItemChanged) rowsDirty = true;
            Changed();
        }

        /// <summary>Makes the rows from the list's items, keeping (when asked) each item's row object with its colours and selection.</summary>
        private void BuildRows(bool keep)
        {
            Dictionary<object, UltraGridRow> old = new Dictionary<object, UltraGridRow>();
            if (keep) foreach (UltraGridRow row in rows) old[ItemKey(row.ListObject)] = row;
            List<UltraGridRow> built = new List<UltraGridRow>();
            if (list != null)
            {
                foreach (object item in list)
                {
                    UltraGridRow row;
                    if (!old.TryGetValue(ItemKey(item), out row)) row = new UltraGridRow(this, item);
                    built.Add(row);
                }
            }
            rows = Sort(built);
            rowsDirty = false;
            selectedCache = null;
            if (activeRow != null && !rows.Contains(activeRow)) activeRow = null;
            if (anchorRow != null && !rows.Contains(anchorRow)) anchorRow = null;
            firstRow = Math.Max(0, Math.Min(firstRow, MaxFirstRow()));
        }

        /// <summary>A DataRowView stands for its DataRow: a view may make a new DataRowView for the same row.</summary>
        private static object ItemKey(object item)
        {
            System.Data.DataRowView view = item as System.Data.DataRowView;
            return view != null ? view.Row : item;
        }

        internal List<UltraGridRow> RowList()
        {
            if (rowsDirty) BuildRows(true);
            return rows;
        }

        private List<UltraGridRow> Sort(List<UltraGridRow> source)
        {
            List<UltraGridColumn> keys = Band.SortedColumns.ToList();
            List<UltraGridRow> sorted = new List<UltraGridRow>(source);
            if (keys.Count > 0)
            {
                Dictionary<UltraGridRow, int> order = new Dictionary<UltraGridRow, int>();
                for (int i = 0; i < source.Count; i++) order[source[i]] = i;
                sorted.Sort((a, b) =>
                {
                    foreach (UltraGridColumn key in keys)
                    {
                        int result = CompareValues(a.Cell(key).Value, b.Cell(key).Value);
                        if (result != 0) return key.SortIndicator == SortIndicator.Descending ? -result : result;
                    }
                    return order[a].CompareTo(order[b]);
                });
            }
            for (int i = 0; i < sorted.Count; i++) sorted[i].Index = i;
            return sorted;
        }

        private static int CompareValues(object a, object b)
        {
            bool aNull = a == null || a is DBNull, bNull = b == null || b is DBNull;
            if (aNull || bNull) return aNull == bNull ? 0 : (aNull ? -1 : 1);
            IComparable comparable = a as IComparable;
            if (comparable != null && a.GetType() == b.GetType()) return comparable.CompareTo(b);
            return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCulture);
        }

        internal void OnSortChanged(UltraGridBand band)
        {
            rows = Sort(RowList());
            Changed();
            if (AfterSortChange != null) AfterSortChange(this, new BandEventArgs(band));
        }

        #endregion

        #region Selection and active row

        /// <summary>The row the user last clicked; set to null to have none.</summary>
        public UltraGridRow ActiveRow
        {
            get { return activeRow; }
            set { activeRow = value; Changed(); }
        }

        internal void SelectionChanged()
        {
            selectedCache = null;
            Changed();
        }

        internal List<UltraGridRow> SelectedRowList()
        {
            List<UltraGridRow> all = RowList();
            if (selectedCache == null) selectedCache = all.Where(r => r.Selected).ToList();
            return selectedCache;
        }

        private void ClickRow(UltraGridRow row)
        {
            UltraGridOverride band = Band.Override, layout = DisplayLayout.Override;
            bool single = (band.SelectTypeRow != SelectType.Default ? band.SelectTypeRow : layout.SelectTypeRow) == SelectType.Single;
            List<UltraGridRow> before = SelectedRowList().ToList();
            Keys modifiers = ModifierKeys;
            if (!single && (modifiers & Keys.Control) != 0)
            {
                row.SetSelected(!row.Selected);
                anchorRow = row;
            }
            else if (!single && (modifiers & Keys.Shift) != 0 && anchorRow != null)
            {
                int from = Math.Min(anchorRow.Index, row.Index), to = Math.Max(anchorRow.Index, row.Index);
                foreach (UltraGridRow r in RowList()) r.SetSelected(r.Index >= from && r.Index <= to);
            }
            else
            {
                foreach (UltraGridRow r in RowList()) r.SetSelected(r == row);
                anchorRow = row;
            }
            selectedCache = null;
            bool activated = activeRow != row;
            activeRow = row;
            Changed();
            if (activated && AfterRowActivate != null) AfterRowActivate(this, EventArgs.Empty);
            if (!before.SequenceEqual(SelectedRowList()) && AfterSelectChange != null) AfterSelectChange(this, new AfterSelectChangeEventArgs());
        }

        #endregion

        #region Scrolling and metrics

        internal int RowHeight { get { return Font.Height + 4 + 2 * DisplayLayout.Override.CellPadding; } }

        internal int HeaderHeight { get { return Band.ColHeadersVisible ? Font.Height + 8 : 0; } }

        internal int FirstRowIndex { get { RowList(); return firstRow; } }

        internal int ColumnOffset { get { return columnOffset; } }

        internal Rectangle RegionRect { get { ComputeLayout(); return regionRect; } }

        internal Rectangle DataRect { get { ComputeLayout(); return dataRect; } }

        /// <summary>Rows that fit in the data area: whole ones, or also a last one shown in part.</summary>
        internal int RowsOnScreen(bool partial)
        {
            ComputeLayout();
            int height = Math.Max(0, dataRect.Height);
            return partial ? (height + RowHeight - 1) / RowHeight : height / RowHeight;
        }

        private int MaxFirstRow()
        {
            return Math.Max(0, rows.Count - Math.Max(1, RowsOnScreen(false)));
        }

        internal void ScrollTo(int index)
        {
            RowList();
            index = Math.Max(0, Math.Min(index, MaxFirstRow()));
            if (index == firstRow) return;
            if (BeforeRowRegionScroll != null) BeforeRowRegionScroll(this, new BeforeRowRegionScrollEventArgs());
            firstRow = index;
            Changed();
            if (AfterRowRegionScroll != null) AfterRowRegionScroll(this, new RowScrollRegionEventArgs());
        }

        private int TotalColumnWidth()
        {
            return Band.Columns.InPositionOrder().Sum(c => c.Width);
        }

        internal void ScrollColumnsTo(int offset)
        {
            ComputeLayout();
            offset = Math.Max(0, Math.Min(offset, TotalColumnWidth() - dataRect.Width));
            if (offset == columnOffset) return;
            columnOffset = offset;
            Changed();
        }

        internal UIElement FindElement(Type type)
        {
            ComputeLayout();
            return type == typeof(ColScrollbarUIElement) && showH ? new ColScrollbarUIElement() : null;
        }

        private void ComputeLayout()
        {
            Rectangle area = ClientRectangle;
            if (DisplayLayout.BorderStyle == UIElementBorderStyle.Solid || DisplayLayout.BorderStyle == UIElementBorderStyle.Dotted) area.Inflate(-1, -1);
            captionRect = groupByRect = Rectangle.Empty;
            if (DisplayLayout.CaptionVisible == DefaultableBoolean.True)
            {
                captionRect = new Rectangle(area.X, area.Y, area.Width, HeaderHeight == 0 ? Font.Height + 8 : HeaderHeight);
                area = Rectangle.FromLTRB(area.Left, captionRect.Bottom, area.Right, area.Bottom);
            }
            if (DisplayLayout.ViewStyleBand == ViewStyleBand.OutlookGroupBy)
            {
                groupByRect = new Rectangle(area.X, area.Y, area.Width, GroupByBoxHeight);
                area = Rectangle.FromLTRB(area.Left, groupByRect.Bottom, area.Right, area.Bottom);
            }
            regionRect = area;
            int header = HeaderHeight, total = TotalColumnWidth(), count = rows.Count;
            // Both: both scroll bars always show; otherwise each shows when its content does not fit (the row
            // region's Scrollbar Show keeps the vertical one).
            bool both = DisplayLayout.Scrollbars == Scrollbars.Both;
            showV = both || ActiveRowScrollRegion.Scrollbar == Scrollbar.Show;
            showH = both;
            for (int pass = 0; pass < 2 && !both; pass++)
            {
                int width = area.Width - (showV ? BarSize : 0), height = area.Height - header - (showH ? BarSize : 0);
                showH = total > width;
                showV = showV || count * RowHeight > height;
            }
            int barV = showV ? BarSize : 0, barH = showH ? BarSize : 0;
            headerRect = new Rectangle(area.X, area.Y, area.Width - barV, header);
            dataRect = new Rectangle(area.X, area.Y + header, Math.Max(0, area.Width - barV), Math.Max(0, area.Height - header - barH));
            vBarRect = showV ? new Rectangle(area.Right - BarSize, area.Y, BarSize, area.Height - barH) : Rectangle.Empty;
            hBarRect = showH ? new Rectangle(area.X, area.Bottom - BarSize, area.Width - barV, BarSize) : Rectangle.Empty;
            columnOffset = Math.Max(0, Math.Min(columnOffset, total - dataRect.Width));
        }

        #endregion

        #region Updates

        /// <summary>Stops painting until the matching EndUpdate.</summary>
        public void BeginUpdate() { updateCount++; }

        public void EndUpdate()
        {
            if (updateCount > 0) updateCount--;
            Changed();
        }

        /// <summary>
        /// Repaints after a change. 010's colour settings announce changes from a timer's thread; Mono's controls may
        /// only be touched from their own thread (two threads invalidating at once free the same region twice).
        /// </summary>
        internal void Changed()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated) BeginInvoke((MethodInvoker)Changed);
            }
            else if (updateCount == 0) Invalidate();
        }

        private void AppearanceChanged(object sender, EventArgs e) { Changed(); }

        /// <summary>
        /// The stand-in shows cells read-only (010 turns updating off), so there is no edit mode to enter or leave:
        /// returns false, the action was not performed.
        /// </summary>
        public bool PerformAction(UltraGridAction action)
        {
            return false;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            Changed();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Appearance.Changed -= AppearanceChanged;
                if (bindingList != null) bindingList.ListChanged -= ListChanged;
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            List<UltraGridRow> all = RowList();
            ComputeLayout();
            Graphics g = e.Graphics;
            UltraGridLayout layout = DisplayLayout;
            UltraGridOverride over = layout.Override, bandOver = Band.Override;
            Color window = Appearance.Pick(SystemColors.Window, layout.Appearance);
            using (Brush b = new SolidBrush(window)) g.FillRectangle(b, ClientRectangle);

            if (!captionRect.IsEmpty)
            {
                g.FillRectangle(SystemBrushes.ActiveCaption, captionRect);
                DrawText(g, Text, Font, SystemColors.ActiveCaptionText, captionRect, "Left");
            }
            if (!groupByRect.IsEmpty) PaintGroupByBox(g);

            List<UltraGridColumn> columns = Band.Columns.InPositionOrder();
            UIElementBorderStyle cellBorder = bandOver.BorderStyleCell != UIElementBorderStyle.Default ? bandOver.BorderStyleCell : over.BorderStyleCell;
            UIElementBorderStyle rowBorder = bandOver.BorderStyleRow != UIElementBorderStyle.Default ? bandOver.BorderStyleRow : over.BorderStyleRow;
            Color borderColor = Appearance.Pick(a => a.BorderColor, Color.Silver, over.CellAppearance, over.RowAppearance);

            Region clip = g.Clip;
            g.SetClip(Rectangle.Union(headerRect, dataRect));
            int height = RowHeight;
            int y = dataRect.Y;
            for (int i = firstRow; y < dataRect.Bottom && (i < all.Count || layout.EmptyRowSettings.ShowEmptyRows); i++, y += height)
            {
                UltraGridRow row = i < all.Count ? all[i] : null;
                int x = dataRect.X - columnOffset;
                foreach (UltraGridColumn column in columns)
                {
                    Rectangle cell = new Rectangle(x, y, column.Width, height);
                    x += column.Width;
                    if (cell.Right < dataRect.X || cell.Left > dataRect.Right) continue;
                    Color back = window, fore = SystemColors.WindowText;
                    if (row != null) CellColors(row, column, out back, out fore);
                    using (Brush b = new SolidBrush(back)) g.FillRectangle(b, cell);
                    if (row != null) DrawText(g, row.Cell(column).Text, Font, fore, Rectangle.Inflate(cell, -2, 0), "Left");
                    DrawLine(g, cellBorder, borderColor, cell.Right - 1, cell.Top, cell.Right - 1, cell.Bottom - 1);
                }
                DrawLine(g, rowBorder, borderColor, dataRect.X, y + height - 1, Math.Min(x, dataRect.Right), y + height - 1);
            }
            if (Band.ColHeadersVisible) PaintHeaders(g, columns);
            g.Clip = clip;

            if (showV) PaintScrollBar(g, vBarRect, true, firstRow, MaxFirstRow(), Math.Max(1, RowsOnScreen(false)));
            if (showH) PaintScrollBar(g, hBarRect, false, columnOffset, Math.Max(0, TotalColumnWidth() - dataRect.Width), Math.Max(1, dataRect.Width));
            if (showV && showH) g.FillRectangle(SystemBrushes.Control, new Rectangle(vBarRect.X, hBarRect.Y, BarSize, BarSize));

            if (layout.BorderStyle == UIElementBorderStyle.Solid || layout.BorderStyle == UIElementBorderStyle.Dotted)
            {
                Rectangle border = ClientRectangle;
                DrawRectangle(g, layout.BorderStyle, Appearance.Pick(a => a.BorderColor, SystemColors.InactiveCaption, layout.Appearance),
                    new Rectangle(border.X, border.Y, border.Width - 1, border.Height - 1));
            }
            base.OnPaint(e);
        }

        /// <summary>Cell, then selection or active row, then row, then the layout's cell and row colours.</summary>
        private void CellColors(UltraGridRow row, UltraGridColumn column, out Color back, out Color fore)
        {
            UltraGridOverride over = DisplayLayout.Override;
            UltraGridCell cell;
            Appearance cellAppearance = row.TryCell(column, out cell) ? cell.AppearanceIfSet : null;
            Appearance rowAppearance = row.HasAppearance ? row.Appearance : null;
            Appearance state = null;
            if (row.Selected || (cell != null && cell.Selected))
                state = new Appearance { BackColor = SystemColors.Highlight, ForeColor = SystemColors.HighlightText };
            else if (row == activeRow)
                state = over.ActiveRowAppearance;
            back = Appearance.Pick(SystemColors.Window, cellAppearance, state, rowAppearance, over.CellAppearance, over.RowAppearance, DisplayLayout.Appearance);
            fore = Appearance.Pick(a => a.ForeColor, SystemColors.WindowText, cellAppearance, state, rowAppearance, over.CellAppearance, over.RowAppearance, DisplayLayout.Appearance);
        }

        private void PaintHeaders(Graphics g, List<UltraGridColumn> columns)
        {
            Appearance headerAppearance = DisplayLayout.Override.HeaderAppearance;
            int x = headerRect.X - columnOffset;
            foreach (UltraGridColumn column in columns)
            {
                Rectangle rect = new Rectangle(x, headerRect.Y, column.Width, headerRect.Height);
                x += column.Width;
                Appearance own = column.Header.Appearance;
                Color back = Appearance.Pick(SystemColors.Control, own, headerAppearance);
                (own.BackColor.IsEmpty ? headerAppearance : own).FillBack(g, rect, back);
                ControlPaint.DrawBorder3D(g, rect, Border3DStyle.RaisedInner);
                Color fore = Appearance.Pick(a => a.ForeColor, SystemColors.ControlText, own, headerAppearance);
                Rectangle text = Rectangle.FromLTRB(rect.Left + 3, rect.Top, rect.Right - (column.SortIndicator == SortIndicator.None ? 3 : 14), rect.Bottom);
                DrawText(g, column.Header.Caption, Font, fore, text, own.TextHAlignAsString ?? headerAppearance.TextHAlignAsString);
                if (column.SortIndicator != SortIndicator.None)
                {
                    int cx = rect.Right - 9, cy = rect.Top + rect.Height / 2;
                    Point[] arrow = column.SortIndicator == SortIndicator.Ascending
                        ? new[] { new Point(cx - 4, cy + 2), new Point(cx + 4, cy + 2), new Point(cx, cy - 3) }
                        : new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 3) };
                    using (Brush b = new SolidBrush(fore)) g.FillPolygon(b, arrow);
                }
            }
            if (drag == Drag.Header && dragMoved)
            {
                int drop = DropX(PointToClient(MousePosition).X);
                using (Pen pen = new Pen(Color.Red, 2)) g.DrawLine(pen, drop, headerRect.Top, drop, headerRect.Bottom);
            }
        }

        private void PaintGroupByBox(Graphics g)
        {
            GroupByBox box = DisplayLayout.GroupByBox;
            box.Appearance.FillBack(g, groupByRect, Appearance.Pick(SystemColors.ControlDark, box.Appearance));
            string prompt = box.Prompt ?? string.Empty;
            Size size = TextRenderer.MeasureText(prompt, Font);
            Rectangle rect = new Rectangle(groupByRect.X + 6, groupByRect.Y + (groupByRect.Height - size.Height - 6) / 2, size.Width + 12, size.Height + 6);
            box.PromptAppearance.FillBack(g, rect, Appearance.Pick(SystemColors.ControlLightLight, box.PromptAppearance));
            DrawRectangle(g, box.BorderStyle, Appearance.Pick(a => a.BorderColor, SystemColors.ControlDark, box.PromptAppearance), rect);
            DrawText(g, prompt, Font, Appearance.Pick(a => a.ForeColor, SystemColors.GrayText, box.PromptAppearance), rect, "Center");
        }

        private void PaintScrollBar(Graphics g, Rectangle bar, bool vertical, int value, int max, int page)
        {
            g.FillRectangle(SystemBrushes.ControlLight, bar);
            Rectangle less, more, thumb;
            ScrollBarParts(bar, vertical, value, max, page, out less, out more, out thumb);
            ControlPaint.DrawScrollButton(g, less, vertical ? ScrollButton.Up : ScrollButton.Left, max > 0 ? ButtonState.Normal : ButtonState.Inactive);
            ControlPaint.DrawScrollButton(g, more, vertical ? ScrollButton.Down : ScrollButton.Right, max > 0 ? ButtonState.Normal : ButtonState.Inactive);
            if (max > 0)
            {
                g.FillRectangle(SystemBrushes.ControlDark, thumb);
                ControlPaint.DrawBorder3D(g, thumb, Border3DStyle.Raised);
            }
        }

        private static void ScrollBarParts(Rectangle bar, bool vertical, int value, int max, int page, out Rectangle less, out Rectangle more, out Rectangle thumb)
        {
            int length = vertical ? bar.Height : bar.Width;
            int track = Math.Max(0, length - 2 * BarSize);
            int thumbLength = Math.Min(track, Math.Max(10, (int)((long)track * page / Math.Max(1, max + page))));
            int thumbStart = BarSize + (max == 0 ? 0 : (int)((long)(track - thumbLength) * value / max));
            if (vertical)
            {
                less = new Rectangle(bar.X, bar.Y, bar.Width, BarSize);
                more = new Rectangle(bar.X, bar.Bottom - BarSize, bar.Width, BarSize);
                thumb = new Rectangle(bar.X, bar.Y + thumbStart, bar.Width, thumbLength);
            }
            else
            {
                less = new Rectangle(bar.X, bar.Y, BarSize, bar.Height);
                more = new Rectangle(bar.Right - BarSize, bar.Y, BarSize, bar.Height);
                thumb = new Rectangle(bar.X + thumbStart, bar.Y, thumbLength, bar.Height);
            }
        }

        private static void DrawText(Graphics g, string text, Font font, Color color, Rectangle rect, string align)
        {
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            using (Brush b = new SolidBrush(color))
            {
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = align == "Center" ? StringAlignment.Center : align == "Right" ? StringAlignment.Far : StringAlignment.Near;
                g.DrawString(text ?? string.Empty, font, b, rect, format);
            }
        }

        private static void DrawLine(Graphics g, UIElementBorderStyle style, Color color, int x1, int y1, int x2, int y2)
        {
            if (style == UIElementBorderStyle.None) return;
            using (Pen pen = new Pen(color))
            {
                if (style == UIElementBorderStyle.Dotted) pen.DashStyle = DashStyle.Dot;
                g.DrawLine(pen, x1, y1, x2, y2);
            }
        }

        private static void DrawRectangle(Graphics g, UIElementBorderStyle style, Color color, Rectangle rect)
        {
            if (style == UIElementBorderStyle.None) return;
            using (Pen pen = new Pen(color))
            {
                if (style == UIElementBorderStyle.Dotted) pen.DashStyle = DashStyle.Dot;
                g.DrawRectangle(pen, rect);
            }
        }

        #endregion

        #region Mouse

        private UltraGridColumn ColumnAt(int x, out int left)
        {
            left = headerRect.X - columnOffset;
            foreach (UltraGridColumn column in Band.Columns.InPositionOrder())
            {
                if (x >= left && x < left + column.Width) return column;
                left += column.Width;
            }
            return null;
        }

        private bool SizingAllowed()
        {
            AllowColSizing band = Band.Override.AllowColSizing, layout = DisplayLayout.Override.AllowColSizing;
            return (band != AllowColSizing.Default ? band : layout) != AllowColSizing.None;
        }

        /// <summary>The column whose right edge is at x (within 3 pixels), when sizing is allowed.</summary>
        private UltraGridColumn EdgeAt(int x)
        {
            if (!SizingAllowed()) return null;
            int right = headerRect.X - columnOffset;
            foreach (UltraGridColumn column in Band.Columns.InPositionOrder())
            {
                right += column.Width;
                if (Math.Abs(x - right) <= 3) return column;
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            ComputeLayout();
            drag = Drag.None;
            dragMoved = false;
            if (e.Button == MouseButtons.Left)
            {
                if (showV && vBarRect.Contains(e.Location)) BarDown(e.Location, true);
                else if (showH && hBarRect.Contains(e.Location)) BarDown(e.Location, false);
                else if (headerRect.Contains(e.Location))
                {
                    int left;
                    dragColumn = EdgeAt(e.X);
                    if (dragColumn != null) { drag = Drag.Resize; dragStartValue = dragColumn.Width; }
                    else if ((dragColumn = ColumnAt(e.X, out left)) != null) drag = Drag.Header;
                    dragStart = e.Location;
                }
                else if (dataRect.Contains(e.Location))
                {
                    List<UltraGridRow> all = RowList();
                    int index = firstRow + (e.Y - dataRect.Y) / RowHeight;
                    if (index < all.Count) ClickRow(all[index]);
                }
            }
            base.OnMouseDown(e);
        }

        private void BarDown(Point p, bool vertical)
        {
            int value = vertical ? firstRow : columnOffset;
            int max = vertical ? MaxFirstRow() : Math.Max(0, TotalColumnWidth() - dataRect.Width);
            int page = vertical ? Math.Max(1, RowsOnScreen(false)) : Math.Max(1, dataRect.Width);
            int line = vertical ? 1 : 20;
            Rectangle less, more, thumb;
            ScrollBarParts(vertical ? vBarRect : hBarRect, vertical, value, max, page, out less, out more, out thumb);
            int target = value;
            if (less.Contains(p)) target -= line;
            else if (more.Contains(p)) target += line;
            else if (thumb.Contains(p))
            {
                drag = vertical ? Drag.VThumb : Drag.HThumb;
                dragStart = p;
                dragStartValue = value;
                return;
            }
            else if (vertical ? p.Y < thumb.Top : p.X < thumb.Left) target -= page;
            else target += page;
            if (vertical) ScrollTo(target); else ScrollColumnsTo(target);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            switch (drag)
            {
                case Drag.VThumb:
                case Drag.HThumb:
                    {
                        bool vertical = drag == Drag.VThumb;
                        int max = vertical ? MaxFirstRow() : Math.Max(0, TotalColumnWidth() - dataRect.Width);
                        int page = vertical ? Math.Max(1, RowsOnScreen(false)) : Math.Max(1, dataRect.Width);
                        Rectangle less, more, thumb;
                        Rectangle bar = vertical ? vBarRect : hBarRect;
                        ScrollBarParts(bar, vertical, dragStartValue, max, page, out less, out more, out thumb);
                        int track = (vertical ? bar.Height - thumb.Height : bar.Width - thumb.Width) - 2 * BarSize;
                        int moved = vertical ? e.Y - dragStart.Y : e.X - dragStart.X;
                        int target = dragStartValue + (track <= 0 ? 0 : (int)((long)moved * max / track));
                        if (vertical) ScrollTo(target); else ScrollColumnsTo(target);
                        break;
                    }
                case Drag.Resize:
                    dragColumn.Width = Math.Max(5, dragStartValue + e.X - dragStart.X);
                    break;
                case Drag.Header:
                    if (Math.Abs(e.X - dragStart.X) > 4) dragMoved = true;
                    if (dragMoved) Invalidate();
                    break;
                default:
                    Cursor = headerRect.Contains(e.Location) && EdgeAt(e.X) != null ? Cursors.VSplit : Cursors.Default;
                    break;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Drag ended = drag;
            drag = Drag.None;
            if (ended == Drag.Resize && dragColumn.Width != dragStartValue) RaiseColPosChanged();
            else if (ended == Drag.Header && dragMoved) MoveColumn(dragColumn, e.X);
            else if (ended == Drag.Header) HeaderClicked(dragColumn);
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            ScrollTo(FirstRowIndex - e.Delta / 120 * SystemInformation.MouseWheelScrollLines);
            base.OnMouseWheel(e);
        }

        /// <summary>SortMulti: a click sorts by the column alone (again: the other way); with Ctrl it adds the column as the next key.</summary>
        private void HeaderClicked(UltraGridColumn column)
        {
            if (DisplayLayout.Override.HeaderClickAction != HeaderClickAction.SortMulti) return;
            SortedColumnsCollection sorted = Band.SortedColumns;
            SortIndicator toggled = column.SortIndicator == SortIndicator.Ascending ? SortIndicator.Descending : SortIndicator.Ascending;
            if ((ModifierKeys & Keys.Control) != 0) sorted.SetKey(column, toggled, false);
            else sorted.SetKey(column, sorted.Count == 1 && sorted[0] == column ? toggled : SortIndicator.Ascending, true);
            OnSortChanged(Band);
        }

        /// <summary>The x of the column edge nearest to x, where a dragged header is dropped.</summary>
        private int DropX(int x)
        {
            int edge = headerRect.X - columnOffset, best = edge;
            foreach (UltraGridColumn column in Band.Columns.InPositionOrder())
            {
                edge += column.Width;
                if (Math.Abs(x - edge) < Math.Abs(x - best)) best = edge;
            }
            return best;
        }

        private void MoveColumn(UltraGridColumn moving, int x)
        {
            int drop = DropX(x), edge = headerRect.X - columnOffset;
            List<UltraGridColumn> all = Band.Columns.List.OrderBy(c => c.Header.VisiblePosition).ToList();
            UltraGridColumn before = null;
            foreach (UltraGridColumn column in Band.Columns.InPositionOrder())
            {
                if (edge == drop) { before = column; break; }
                edge += column.Width;
            }
            if (before == moving) return;
            all.Remove(moving);
            all.Insert(before == null ? all.Count : all.IndexOf(before), moving);
            for (int i = 0; i < all.Count; i++) all[i].Header.VisiblePosition = i;
            RaiseColPosChanged();
        }

        private void RaiseColPosChanged()
        {
            Changed();
            if (AfterColPosChanged != null) AfterColPosChanged(this, new AfterColPosChangedEventArgs());
        }

        #endregion
    }

    /// <summary>The grid control placed on forms.</summary>
    public class UltraGrid : UltraGridBase, ISupportInitialize
    {
        public void BeginInit() { BeginUpdate(); }

        public void EndInit() { EndUpdate(); }
    }
}
