/*
 * Holds one result row as two parallel ArrayLists, one of column names and one of values, read by
 * index.
 */
using System;
using System.Collections;
using System.Data;

namespace aaDBClient
{
	public class aaDBRow
	{
		internal ArrayList columnNames;
		internal ArrayList columnValues;

		/// <summary>
		/// The values are copied into a new list, but the names list is shared as passed and is not
		/// copied.
		/// </summary>
		internal aaDBRow(DataRow dr, ArrayList colNames)
		{
			this.columnValues = new ArrayList();
			foreach (object val in dr.ItemArray)
			{
				this.columnValues.Add(val);
			}
			this.columnNames = colNames;
		}
		public aaDBRow(ArrayList Names, ArrayList Values)
		{
			this.columnNames = Names;
			this.columnValues = Values;
			// A size mismatch is only logged and the row is still built.
			if (Names.Count != Values.Count)
			{
				ElleLix.Diagnostics.Logger.LogWarning(
					"aaDBRow constructor called with " + Names.Count.ToString() + " names but " +
					Values.Count.ToString() + " values, sizes should match");
			}
		}

		public string GetColumnName(int columnNum)
		{
			return this.columnNames[columnNum].ToString();
		}

		public object GetColumnValue(int columnNum)
		{
			return this.columnValues[columnNum];
		}

		/// <summary>
		/// The count comes from the names, not from the values.
		/// </summary>
		public int ColumnCount
		{
			get
			{
				return this.columnNames.Count;
			}
		}

		public ArrayList ColumnNames
		{
			get
			{
				return this.columnNames;
			}
		}

		public ArrayList ColumnValues
		{
			get
			{
				return this.columnValues;
			}
		}
	}
}
