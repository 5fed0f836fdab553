// Stands in for the outside grid component's scroll regions (namespace Infragistics.Win.UltraWinGrid): the row
// region (first row shown, rows on screen, scroll actions) and the column region (area, headers on screen,
// horizontal scroll actions), and the horizontal scroll bar element that the grid reports while it shows one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    public enum Scrollbar { Default, Show }
    public enum RowScrollAction { Top, Bottom, LineUp, LineDown, PageUp, PageDown }
    public enum ColScrollAction { First, LineLeft, LineRight, PageLeft, PageRight }

    public abstract class ScrollRegionBase
    {
        internal readonly UltraGridBase Grid;

        internal ScrollRegionBase(UltraGridBase grid) { Grid = grid; }

        private Scrollbar scrollbar;

        /// <summary>Show: the region's scroll bar is shown even when everything fits.</summary>
        public Scrollbar Scrollbar
        {
            get { return scrollbar; }
            set { scrollbar = value; Grid.Changed(); }
        }
    }

    /// <summary>The vertical scrolling area of the grid: from the top of the column headers to the bottom of the horizontal scroll bar.</summary>
    public class RowScrollRegion : ScrollRegionBase
    {
        internal RowScrollRegion(UltraGridBase grid) : base(grid) { }

        /// <summary>The row at the top of the region, or null when the grid has no rows.</summary>
        public UltraGridRow FirstRow
        {
            get
            {
                List<UltraGridRow> rows = Grid.RowList();
                return rows.Count == 0 ? null : rows[Math.Min(Grid.FirstRowIndex, rows.Count - 1)];
            }
            set { if (value != null) Grid.ScrollTo(value.Index); }
        }

        public int Height { get { return Grid.RegionRect.Height; } }

        /// <summary>The rows on screen from the first row, including a last row that shows only in part.</summary>
        public VisibleRowsCollection VisibleRows
        {
            get
            {
                List<UltraGridRow> rows = Grid.RowList();
                int first = Grid.FirstRowIndex;
                int count = Math.Min(rows.Count - first, Grid.RowsOnScreen(true));
                return new VisibleRowsCollection(rows.Skip(first).Take(Math.Max(0, count)).Select(r => new VisibleRow(r)).ToList());
            }
        }

        public void Scroll(RowScrollAction action)
        {
            int first = Grid.FirstRowIndex;
            int page = Math.Max(1, Grid.RowsOnScreen(false));
            switch (action)
            {
                case RowScrollAction.Top: first = 0; break;
                case RowScrollAction.Bottom: first = int.MaxValue; break;
                case RowScrollAction.LineUp: first--; break;
                case RowScrollAction.LineDown: first++; break;
                case RowScrollAction.PageUp: first -= page; break;
                case RowScrollAction.PageDown: first += page; break;
            }
            Grid.ScrollTo(first);
        }

        /// <summary>Scrolls as little as needed for the whole row to be on screen.</summary>
        public void ScrollRowIntoView(UltraGridRow row)
        {
            int first = Grid.FirstRowIndex;
            int page = Math.Max(1, Grid.RowsOnScreen(false));
            if (row.Index < first) Grid.ScrollTo(row.Index);
            else if (row.Index >= first + page) Grid.ScrollTo(row.Index - page + 1);
        }
    }

    public class RowScrollRegionsCollection : IEnumerable
    {
        private readonly List<RowScrollRegion> regions = new List<RowScrollRegion>();

        internal RowScrollRegionsCollection(RowScrollRegion region) { regions.Add(region); }

        public int Count { get { return regions.Count; } }
        public RowScrollRegion this[int index] { get { return regions[index]; } }
        public IEnumerator GetEnumerator() { return regions.GetEnumerator(); }
    }

    /// <summary>The horizontal scrolling area of the grid.</summary>
    public class ColScrollRegion : ScrollRegionBase
    {
        internal ColScrollRegion(UltraGridBase grid) : base(grid) { }

        /// <summary>The area of the column headers, rows and both scroll bars, in the grid's client coordinates.</summary>
        public Rectangle Rect { get { return Grid.RegionRect; } }

        /// <summary>How far, in pixels, the columns are scrolled to the left.</summary>
        public int Position
        {
            get { return Grid.ColumnOffset; }
            set { Grid.ScrollColumnsTo(value); }
        }

        /// <summary>The headers of the visible columns that are at least partly on screen, left to right.</summary>
        public VisibleHeadersCollection VisibleHeaders
        {
            get
            {
                List<VisibleHeader> headers = new List<VisibleHeader>();
                int x = -Grid.ColumnOffset;
                int width = Grid.DataRect.Width;
                foreach (UltraGridColumn column in Grid.DisplayLayout.Bands[0].Columns.InPositionOrder())
                {
                    if (x + column.Width > 0 && x < width) headers.Add(new VisibleHeader(column.Header));
                    x += column.Width;
                }
                return new VisibleHeadersCollection(headers);
            }
        }

        public void Scroll(ColScrollAction action)
        {
            int offset = Grid.ColumnOffset;
            int page = Math.Max(1, Grid.DataRect.Width);
            List<int> edges = new List<int> { 0 };
            foreach (UltraGridColumn column in Grid.DisplayLayout.Bands[0].Columns.InPositionOrder()) edges.Add(edges[edges.Count - 1] + column.Width);
            switch (action)
            {
                case ColScrollAction.First: offset = 0; break;
                case ColScrollAction.LineLeft: offset = edges.Where(e => e < offset).DefaultIfEmpty(0).Max(); break;
                case ColScrollAction.LineRight: offset = edges.Where(e => e > offset).DefaultIfEmpty(offset).Min(); break;
                case ColScrollAction.PageLeft: offset -= page; break;
                case ColScrollAction.PageRight: offset += page; break;
            }
            Grid.ScrollColumnsTo(offset);
        }
    }

    public class VisibleRow
    {
        internal VisibleRow(UltraGridRow row) { Row = row; }

        public UltraGridRow Row { get; private set; }
    }

    public class VisibleRowsCollection : IEnumerable<VisibleRow>
    {
        private readonly List<VisibleRow> list;

        internal VisibleRowsCollection(List<VisibleRow> list) { this.list = list; }

        public int Count { get { return list.Count; } }
        public VisibleRow this[int index] { get { return list[index]; } }
        public IEnumerator<VisibleRow> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class VisibleHeader
    {
        internal VisibleHeader(ColumnHeader header) { Header = header; }

        public ColumnHeader Header { get; private set; }
    }

    public class VisibleHeadersCollection : IEnumerable<VisibleHeader>
    {
        private readonly List<VisibleHeader> list;

        internal VisibleHeadersCollection(List<VisibleHeader> list) { this.list = list; }

        public int Count { get { return list.Count; } }
        public VisibleHeader this[int index] { get { return list[index]; } }
        public IEnumerator<VisibleHeader> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>The horizontal scroll bar of the grid, found under the layout's element while it is shown.</summary>
    public class ColScrollbarUIElement : UIElement
    {
        internal ColScrollbarUIElement() : base(null) { }
    }
}
