/*
 * Carries event data for the sequencer control: which row and column of a sub-item changed, or a
 * PinChartItem paired with an index for an attribute browse.
 */
using System;

namespace SequencerControl
{
	/// <summary>
	/// Summary description for SubItemChangedEventArgs.
	/// </summary>
	public class SubItemChangedEventArgs : EventArgs
	{
		private int _row;
		private int _column;
		public SubItemChangedEventArgs(int row, int column)
		{
			_row = row;
			_column = column;
		}

		public int Row
		{
			get {return _row; }
		}

		public int Column
		{
			get { return _column; }
		}
	}

	/// <summary>
	/// Summary description for BrowseAttributeEventArgs.
	/// </summary>
	public class BrowseAttributeEventArgs : EventArgs
	{
		private PinChartItem _item;
		private int _index;
		/// <summary>
		/// Both values are stored as given, with no check of the index against the item.
		/// </summary>
		public BrowseAttributeEventArgs(PinChartItem item, int index)
		{
			_item = item;
			_index = index;
		}

		public PinChartItem Item
		{
			get { return _item; }
		}

		public int Index
		{
			get { return _index; }
		}
	}
}
