using System.Drawing;
using System.Windows.Forms;

namespace SequencerControl
{
	/// <summary>
	/// The pin chart's step grid: a ListViewH whose condition and write-on-exit cells are drawn as
	/// the symbols of the chart's image lists (trigger, operator and timer of a condition code;
	/// write or don't write on exit) instead of their code characters. Rows can be dragged to
	/// reorder the steps.
	/// </summary>
	public class StepListView : ListViewH
	{
		/// <summary>The step name before the current name edit, for renaming it elsewhere.</summary>
		public string m_oldstepname = "";
		private PinChart m_chart;

		public StepListView(PinChart chart)
		{
			m_chart = chart;
			OwnerDraw = true;
			AllowRowDragAndDrop = true;
		}

		protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawDefault = true;
			base.OnDrawColumnHeader(e);
		}

		protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
		{
			base.OnDrawSubItem(e);
			bool selected = e.Item.Selected;
			using (Brush back = new SolidBrush(selected ? SystemColors.Highlight : BackColor))
				e.Graphics.FillRectangle(back, e.Bounds);

			string code = e.SubItem.Text;
			int x = e.Bounds.X + 2;
			int y = e.Bounds.Y + (e.Bounds.Height - 16) / 2;
			switch (e.ColumnIndex)
			{
				case (int)PinChart.eCol.eConType:
				case (int)PinChart.eCol.eJmpConType:
					if (code == SequencerEditor.SequencerProgram.CODE_ALWAYS_TRUE)
						DrawSymbol(e.Graphics, m_chart.ConditionSymbols, 0, ref x, y);
					else if (code == SequencerEditor.SequencerProgram.CODE_ALWAYS_FALSE)
						DrawSymbol(e.Graphics, m_chart.ConditionSymbols, 1, ref x, y);
					else if (code.Length >= 3)
					{
						DrawSymbol(e.Graphics, m_chart.TriggerSymbols, "-TFtfc".IndexOf(code[0]), ref x, y);
						DrawSymbol(e.Graphics, m_chart.OpSymbols, "-AOD".IndexOf(code[1]), ref x, y);
						DrawSymbol(e.Graphics, m_chart.TimerSymbols, "-SRNMWdhm".IndexOf(code[2]), ref x, y);
					}
					return;
				case (int)PinChart.eCol.eWriteOnExit:
				case (int)PinChart.eCol.eJmpWriteOnExit:
					DrawSymbol(e.Graphics, m_chart.WriteOnExitSymbols, "!|".IndexOf(code), ref x, y);
					return;
			}
			TextRenderer.DrawText(e.Graphics, code, Font, e.Bounds,
				selected ? SystemColors.HighlightText : ForeColor,
				TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
		}

		/// <summary>Draws symbol inx of the list at x and moves x past it; an unknown code (-1) draws nothing.</summary>
		private static void DrawSymbol(Graphics g, ImageList symbols, int inx, ref int x, int y)
		{
			if (inx < 0 || inx >= symbols.Images.Count)
				return;
			g.DrawImage(symbols.Images[inx], x, y, 16, 16);
			x += 16;
		}
	}
}
