// Stands in for the outside grid component's layout objects (namespace Infragistics.Win.UltraWinGrid): the display
// layout with its default settings (override), bands, columns with their headers, sorted columns and the
// enums of these settings. The grid (UltraGrid.cs) reads them when it binds, sorts and paints.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    public enum AllowAddNew { Default, No }
    public enum AllowColSizing { Default, None }
    public enum CellClickAction { Default, RowSelect, EditAndSelectText }
    public enum HeaderClickAction { Default, SortMulti }
    public enum SelectType { Default, Single }
    public enum ScrollStyle { Default, Immediate }
    public enum Scrollbars { Default, Both }
    public enum ScrollBounds { Default, ScrollToLastItem, ScrollToFill }
    public enum ViewStyleBand { Vertical, Horizontal, OutlookGroupBy }
    public enum SortIndicator { None, Ascending, Descending }

    /// <summary>The grid's whole display: its appearance, bands, default settings and scroll regions.</summary>
    public class UltraGridLayout
    {
        private readonly UltraGridBase grid;
        private ViewStyleBand viewStyleBand;

        internal UltraGridLayout(UltraGridBase grid)
        {
            this.grid = grid;
            Appearance = new Appearance();
            Override = new UltraGridOverride();
            GroupByBox = new GroupByBox();
            EmptyRowSettings = new EmptyRowSettings();
            Bands = new BandsCollection(grid);
            RowScrollRegions = new RowScrollRegionsCollection(new RowScrollRegion(grid));
            UIElement = new UIElement(grid.FindElement);
        }

        public Appearance Appearance { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public DefaultableBoolean CaptionVisible { get; set; }
        public EmptyRowSettings EmptyRowSettings { get; private set; }
        public GroupByBox GroupByBox { get; private set; }
        /// <summary>The stand-in shows one row and one column scroll region.</summary>
        public int MaxColScrollRegions { get; set; }
        public int MaxRowScrollRegions { get; set; }
        public UltraGridOverride Override { get; private set; }
        public BandsCollection Bands { get; private set; }
        public RowScrollRegionsCollection RowScrollRegions { get; private set; }
        public ScrollBounds ScrollBounds { get; set; }
        public ScrollStyle ScrollStyle { get; set; }
        public Scrollbars Scrollbars { get; set; }
        public UIElement UIElement { get; private set; }

        /// <summary>OutlookGroupBy shows the group-by box (with its prompt) above the rows.</summary>
        public ViewStyleBand ViewStyleBand
        {
            get { return viewStyleBand; }
            set { viewStyleBand = value; grid.Changed(); }
        }
    }

    /// <summary>Default settings of rows, cells and headers; a band's own override is read before the layout's.</summary>
    public class UltraGridOverride
    {
        internal UltraGridOverride()
        {
            ActiveCellAppearance = new Appearance();
            ActiveRowAppearance = new Appearance();
            CardAreaAppearance = new Appearance();
            CellAppearance = new Appearance();
            GroupByRowAppearance = new Appearance();
            HeaderAppearance = new Appearance();
            RowAppearance = new Appearance();
            TemplateAddRowAppearance = new Appearance();
        }

        public Appearance ActiveCellAppearance { get; set; }
        public Appearance ActiveRowAppearance { get; set; }
        public Appearance CardAreaAppearance { get; set; }
        public Appearance CellAppearance { get; set; }
        public Appearance GroupByRowAppearance { get; set; }
        public Appearance HeaderAppearance { get; set; }
        public Appearance RowAppearance { get; set; }
        public Appearance TemplateAddRowAppearance { get; set; }
        public AllowAddNew AllowAddNew { get; set; }
        public AllowColSizing AllowColSizing { get; set; }
        public DefaultableBoolean AllowDelete { get; set; }
        public DefaultableBoolean AllowRowFiltering { get; set; }
        public DefaultableBoolean AllowUpdate { get; set; }
        public UIElementBorderStyle BorderStyleCell { get; set; }
        public UIElementBorderStyle BorderStyleRow { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public int CellPadding { get; set; }
        public HeaderClickAction HeaderClickAction { get; set; }
        public HeaderStyle HeaderStyle { get; set; }
        public DefaultableBoolean RowSelectors { get; set; }
        public SelectType SelectTypeRow { get; set; }
    }

    /// <summary>The box above the rows into which the user is prompted to drag column headers.</summary>
    public class GroupByBox
    {
        internal GroupByBox()
        {
            Appearance = new Appearance();
            BandLabelAppearance = new Appearance();
            PromptAppearance = new Appearance();
            Prompt = "Drag a column header here to group by that column.";
        }

        public Appearance Appearance { get; set; }
        public Appearance BandLabelAppearance { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public string Prompt { get; set; }
        public Appearance PromptAppearance { get; set; }
    }

    public class EmptyRowSettings
    {
        /// <summary>Draws empty rows below the last row down to the bottom of the grid.</summary>
        public bool ShowEmptyRows { get; set; }
    }

    public class BandsCollection : IEnumerable
    {
        private readonly List<UltraGridBand> bands = new List<UltraGridBand>();

        internal BandsCollection(UltraGridBase grid) { bands.Add(new UltraGridBand(grid)); }

        public int Count { get { return bands.Count; } }
        public UltraGridBand this[int index] { get { return bands[index]; } }
        public IEnumerator GetEnumerator() { return bands.GetEnumerator(); }
    }

    /// <summary>One level of the bound data: its columns, sort and header row.</summary>
    public class UltraGridBand
    {
        private readonly UltraGridBase grid;
        private bool colHeadersVisible = true;

        internal UltraGridBand(UltraGridBase grid)
        {
            this.grid = grid;
            Columns = new ColumnsCollection(grid);
            SortedColumns = new SortedColumnsCollection(this);
            Override = new UltraGridOverride();
            Header = new BandHeader(grid);
        }

        internal UltraGridBase Grid { get { return grid; } }
        public ColumnsCollection Columns { get; private set; }
        public SortedColumnsCollection SortedColumns { get; private set; }
        public UltraGridOverride Override { get; private set; }
        public BandHeader Header { get; private set; }

        public bool ColHeadersVisible
        {
            get { return colHeadersVisible; }
            set { colHeadersVisible = value; grid.Changed(); }
        }
    }

    public class BandHeader
    {
        private readonly UltraGridBase grid;

        internal BandHeader(UltraGridBase grid) { this.grid = grid; }

        /// <summary>Height in pixels of the column header row.</summary>
        public int Height { get { return grid.HeaderHeight; } }
    }

    /// <summary>The band's columns in data source order (the order of visible positions is kept by each header).</summary>
    public class ColumnsCollection : IEnumerable<UltraGridColumn>
    {
        private readonly UltraGridBase grid;
        internal List<UltraGridColumn> List = new List<UltraGridColumn>();

        internal ColumnsCollection(UltraGridBase grid) { this.grid = grid; }

        public int Count { get { return List.Count; } }
        public UltraGridColumn this[int index] { get { return List[index]; } }

        /// <summary>The column with the key (without case), or an exception for a key the band does not have.</summary>
        public UltraGridColumn this[string key]
        {
            get
            {
                UltraGridColumn column = Find(key);
                if (column == null) throw new ArgumentException("Key not found: " + key, "key");
                return column;
            }
        }

        internal UltraGridColumn Find(string key)
        {
            return List.FirstOrDefault(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Removes the columns that no field of the data source backs; every column of this grid comes from one.</summary>
        public void ClearUnbound()
        {
            List.RemoveAll(c => c.Property == null);
            grid.Changed();
        }

        /// <summary>Visible columns from left to right.</summary>
        internal List<UltraGridColumn> InPositionOrder()
        {
            return List.Where(c => !c.Hidden).OrderBy(c => c.Header.VisiblePosition).ToList();
        }

        public IEnumerator<UltraGridColumn> GetEnumerator() { return List.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A column bound to one field of the rows.</summary>
    public class UltraGridColumn
    {
        private readonly UltraGridBase grid;
        private int width = 100;
        private bool hidden;
        private string format;

        internal UltraGridColumn(UltraGridBase grid, System.ComponentModel.PropertyDescriptor property, int position)
        {
            this.grid = grid;
            Property = property;
            Key = property.Name;
            DataType = property.PropertyType;
            Header = new ColumnHeader(this, property.DisplayName, position);
        }

        internal System.ComponentModel.PropertyDescriptor Property { get; set; }
        internal UltraGridBase Grid { get { return grid; } }
        public string Key { get; private set; }
        public Type DataType { get; private set; }
        public ColumnHeader Header { get; private set; }
        public SortIndicator SortIndicator { get; internal set; }

        public int Width
        {
            get { return width; }
            set { width = Math.Max(0, value); grid.Changed(); }
        }

        public bool Hidden
        {
            get { return hidden; }
            set { hidden = value; grid.Changed(); }
        }

        /// <summary>Format string with which the cells' values show (e.g. a date and time pattern).</summary>
        public string Format
        {
            get { return format; }
            set { format = value; grid.Changed(); }
        }
    }

    /// <summary>The header of a column: caption, appearance and its place among the band's columns.</summary>
    public class ColumnHeader
    {
        private string caption;

        internal ColumnHeader(UltraGridColumn column, string caption, int position)
        {
            Column = column;
            this.caption = caption;
            VisiblePosition = position;
            Appearance = new Appearance();
        }

        public UltraGridColumn Column { get; private set; }
        public Appearance Appearance { get; set; }
        public int VisiblePosition { get; internal set; }

        public string Caption
        {
            get { return caption; }
            set { caption = value; Column.Grid.Changed(); }
        }
    }

    /// <summary>The columns the band's rows are sorted by, first key first.</summary>
    public class SortedColumnsCollection : IEnumerable<UltraGridColumn>
    {
        private readonly UltraGridBand band;
        private readonly List<UltraGridColumn> list = new List<UltraGridColumn>();

        internal SortedColumnsCollection(UltraGridBand band) { this.band = band; }

        public int Count { get { return list.Count; } }
        public UltraGridColumn this[int index] { get { return list[index]; } }

        /// <summary>Sorts by the column with the key as the next sort key, descending or not; an unknown key throws.</summary>
        public UltraGridColumn Add(string key, bool descending)
        {
            UltraGridColumn column = band.Columns[key];
            SetKey(column, descending ? SortIndicator.Descending : SortIndicator.Ascending, false);
            band.Grid.OnSortChanged(band);
            return column;
        }

        public void Clear()
        {
            if (list.Count == 0) return;
            ClearKeys();
            band.Grid.OnSortChanged(band);
        }

        internal void ClearKeys()
        {
            foreach (UltraGridColumn column in list) column.SortIndicator = SortIndicator.None;
            list.Clear();
        }

        internal void SetKey(UltraGridColumn column, SortIndicator indicator, bool only)
        {
            if (only)
            {
                foreach (UltraGridColumn other in list) if (other != column) other.SortIndicator = SortIndicator.None;
                list.RemoveAll(c => c != column);
            }
            if (!list.Contains(column)) list.Add(column);
            column.SortIndicator = indicator;
        }

        internal void Remove(UltraGridColumn column)
        {
            column.SortIndicator = SortIndicator.None;
            list.Remove(column);
        }

        public IEnumerator<UltraGridColumn> GetEnumerator() { return list.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
