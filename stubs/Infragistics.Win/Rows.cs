// Stands in for the outside grid component's rows and cells (namespace Infragistics.Win.UltraWinGrid): a row per
// item of the bound list, its cells (value, formatted text, colours, selection), the rows collection in the
// grid's sorted order and the collection of selected rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>One item of the bound list as the grid shows it.</summary>
    public class UltraGridRow
    {
        internal readonly UltraGridBase Grid;
        private bool selected;
        private Appearance appearance;
        private readonly Dictionary<UltraGridColumn, UltraGridCell> cells = new Dictionary<UltraGridColumn, UltraGridCell>();

        internal UltraGridRow(UltraGridBase grid, object listObject)
        {
            Grid = grid;
            ListObject = listObject;
        }

        /// <summary>The bound list's item (a DataRowView for a DataTable, DataView or binding source over one).</summary>
        public object ListObject { get; private set; }
        /// <summary>Position of the row in the grid's Rows, in the order shown.</summary>
        public int Index { get; internal set; }
        public int Height { get { return Grid.RowHeight; } }
        public virtual bool IsDataRow { get { return true; } }
        public CellsCollection Cells { get { return new CellsCollection(this); } }

        public Appearance Appearance
        {
            get { return appearance ?? (appearance = new Appearance()); }
            set { appearance = value; Grid.Changed(); }
        }

        internal bool HasAppearance { get { return appearance != null; } }

        public bool Selected
        {
            get { return selected; }
            set
            {
                if (selected == value) return;
                selected = value;
                Grid.SelectionChanged();
            }
        }

        internal void SetSelected(bool value) { selected = value; }

        internal UltraGridCell Cell(UltraGridColumn column)
        {
            UltraGridCell cell;
            if (!cells.TryGetValue(column, out cell)) cells[column] = cell = new UltraGridCell(this, column);
            return cell;
        }

        internal bool TryCell(UltraGridColumn column, out UltraGridCell cell) { return cells.TryGetValue(column, out cell); }
    }

    /// <summary>A row that heads a group of rows with the same value; it holds the group's rows.</summary>
    public class UltraGridGroupByRow : UltraGridRow
    {
        internal UltraGridGroupByRow(UltraGridBase grid, IEnumerable<UltraGridRow> rows) : base(grid, null)
        {
            Rows = new RowsCollection(rows.ToList());
        }

        public RowsCollection Rows { get; private set; }
        public override bool IsDataRow { get { return false; } }
    }

    /// <summary>The value of one column in one row.</summary>
    public class UltraGridCell
    {
        private readonly UltraGridRow row;
        private readonly UltraGridColumn column;
        private Appearance appearance;
        private bool selected;

        internal UltraGridCell(UltraGridRow row, UltraGridColumn column)
        {
            this.row = row;
            this.column = column;
        }

        public object Value
        {
            get { return row.ListObject == null || column.Property == null ? null : column.Property.GetValue(row.ListObject); }
        }

        /// <summary>The value as shown: formatted with the column's Format; empty for a null value.</summary>
        public string Text
        {
            get
            {
                object value = Value;
                if (value == null || value is DBNull) return string.Empty;
                IFormattable formattable = value as IFormattable;
                if (formattable != null && !string.IsNullOrEmpty(column.Format)) return formattable.ToString(column.Format, null);
                return Convert.ToString(value);
            }
        }

        public Appearance Appearance
        {
            get { return appearance ?? (appearance = new Appearance()); }
            set { appearance = value; row.Grid.Changed(); }
        }

        internal Appearance AppearanceIfSet { get { return appearance; } }

        public bool Selected
        {
            get { return selected; }
            set { selected = value; row.Grid.Changed(); }
        }
    }

    /// <summary>The cells of a row, by column key or by column index.</summary>
    public class CellsCollection : IEnumerable<UltraGridCell>
    {
        private readonly UltraGridRow row;

        internal CellsCollection(UltraGridRow row) { this.row = row; }

        private ColumnsCollection Columns { get { return row.Grid.DisplayLayout.Bands[0].Columns; } }

        public int Count { get { return Columns.Count; } }
        public UltraGridCell this[string key] { get { return row.Cell(Columns[key]); } }
        public UltraGridCell this[int index] { get { return row.Cell(Columns[index]); } }

        public IEnumerator<UltraGridCell> GetEnumerator()
        {
            return Columns.List.Select(c => row.Cell(c)).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>Rows in the order the grid shows them.</summary>
    public class RowsCollection : IEnumerable<UltraGridRow>
    {
        private readonly Func<List<UltraGridRow>> source;

        internal RowsCollection(Func<List<UltraGridRow>> source) { this.source = source; }
        internal RowsCollection(List<UltraGridRow> rows) { source = () => rows; }

        public int Count { get { return source().Count; } }
        public UltraGridRow this[int index] { get { return source()[index]; } }

        /// <summary>Opens every group row (and the groups in it); rows not in groups are always open.</summary>
        public void ExpandAll(bool recursive)
        {
            foreach (UltraGridGroupByRow group in source().OfType<UltraGridGroupByRow>())
                if (recursive) group.Rows.ExpandAll(true);
        }

        public void CopyTo(UltraGridRow[] array, int index) { source().CopyTo(array, index); }

        public IEnumerator<UltraGridRow> GetEnumerator() { return source().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>What is selected in the grid.</summary>
    public class Selected
    {
        internal Selected(UltraGridBase grid)
        {
            Rows = new SelectedRowsCollection(grid);
        }

        public SelectedRowsCollection Rows { get; private set; }
    }

    /// <summary>The selected rows in the order shown.</summary>
    public class SelectedRowsCollection : IEnumerable<UltraGridRow>
    {
        private readonly UltraGridBase grid;

        internal SelectedRowsCollection(UltraGridBase grid) { this.grid = grid; }

        private List<UltraGridRow> List { get { return grid.SelectedRowList(); } }

        public int Count { get { return List.Count; } }
        public UltraGridRow this[int index] { get { return List[index]; } }
        public bool Contains(UltraGridRow row) { return row != null && row.Selected && List.Contains(row); }

        public IEnumerator<UltraGridRow> GetEnumerator() { return List.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
