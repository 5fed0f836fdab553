/*
 * Owner-drawn menu items that paint an optional bitmap beside their text, plus a subclass that
 * builds condition codes from its place in the menu tree. IconMenuItem measures and draws itself,
 * treating the text "-" as a separator line. ConditionMenuItem clones menu subtrees for a PinChart
 * and hooks each copy's Click to the chart.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SequencerControl;

namespace SequencerEditor
{
	public class IconMenuItem : MenuItem
	{
		protected Font m_Font;
		protected Bitmap m_Bitmap;
			
		public IconMenuItem()
		{
			this.OwnerDraw = true;
			m_Font = new Font("Microsoft Sans Serif, 8.25pt", 8.0f);
		}

		public Bitmap Bitmap
		{
			get{ return m_Bitmap; }
			set
			{
				m_Bitmap = value; 
				if( m_Bitmap != null)
					m_Bitmap.GetPixel(0, 0);
			}
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e) 
		{
			base.OnMeasureItem (e);
			// A "-" item is a separator with a fixed 8-pixel height.
			if (this.Text == "-")
			{
				e.ItemHeight = 8;
				return;
			}
			SizeF sizef = e.Graphics.MeasureString(this.Text, m_Font);
			// The height is the text height plus 5 pixels, and a bitmap adds 12 to the width.
			e.ItemHeight = (int)sizef.Height + 5;
			e.ItemWidth = (int)sizef.Width;
			if( m_Bitmap != null )
				e.ItemWidth += 12 ;
		}

		protected override void OnDrawItem(DrawItemEventArgs e) 
		{
			base.OnDrawItem (e);
			Brush brush = SystemBrushes.ControlLightLight;
			e.DrawBackground();
			if( Text == "-" ) 
			{
				Pen pen = new Pen(SystemColors.ControlDark);
				int x0 = e.Bounds.Left;
				int x1 = x0 + e.Bounds.Width;
				int y =  e.Bounds.Top + e.Bounds.Height / 3;
				e.Graphics.DrawLine(pen, x0, y, x1, y);
			} 
			else 
			{
				// A selected item draws its bitmap at the corner and an unselected one 2 pixels
				// in, so the icon shifts when the item is selected.
				if((e.State & DrawItemState.Selected) != 0) 
				{
					if( m_Bitmap != null ) 
						e.Graphics.DrawImage(m_Bitmap, e.Bounds.Left, e.Bounds.Top);
				} 
				else 
				{
					if( m_Bitmap != null ) 
						e.Graphics.DrawImage( m_Bitmap, e.Bounds.Left + 2, e.Bounds.Top + 2 );
				}
				brush = null;
				StringFormat stringFormat = new StringFormat();
				brush = new SolidBrush(e.ForeColor);
				int x = e.Bounds.Left;
				// The text starts 20 pixels to the right when there is a bitmap, so it clears the
				// icon.
				if( m_Bitmap != null  ) x += 20;
				e.Graphics.DrawString(Text, m_Font, brush, x, e.Bounds.Top + 2, stringFormat);
				stringFormat.Dispose();
				brush.Dispose();
			}
		}
	}
	

	public class ConditionMenuItem : IconMenuItem
	{
		private string m_Code; // character written to the File to indicate condition
		private bool m_bBaseMenu; // use of the baseMenuItems is different
		private bool m_bOptional; // some submenus are NOT used in Sequencer

		public ConditionMenuItem(string Code, bool bBaseMenu, bool bOptional) 
		{
			m_Code = Code;
			m_bBaseMenu = bBaseMenu;
			m_bOptional = bOptional;
		}

		public ConditionMenuItem Clone(PinChart pc, bool bOptionalSubmenus)
		{
			ConditionMenuItem cmi = new ConditionMenuItem(m_Code, m_bBaseMenu, m_bOptional);
			int i = 0;
			// Every child is cast to ConditionMenuItem, so any other MenuItem child throws
			// InvalidCastException. Optional children are skipped unless bOptionalSubmenus is
			// true.
			foreach( ConditionMenuItem item in this.MenuItems )
			{
				if(bOptionalSubmenus || !item.m_bOptional)
				{
					cmi.MenuItems.Add(i, (MenuItem)item.Clone(pc, bOptionalSubmenus));
					i++;
				}
			}
			cmi.m_Bitmap = this.m_Bitmap;
			cmi.m_Font = this.m_Font;
			cmi.Code = this.m_Code;
			cmi.Text = this.Text;
			cmi.Click += new EventHandler(pc.ConditionType_Click);
			return cmi;
		}

		public string Code
		{
			get 
			{ 
				if(m_bBaseMenu)
					return m_Code; 
				// A non-base item puts its parent's full code in front of its own, so a base
				// parent "A" with a child "b" gives "Ab".
				if( Parent != null 
					&& (IconMenuItem) Parent != null ) 
				{
					return ((ConditionMenuItem)Parent).Code + this.m_Code;
				}
				return m_Code; 
			}
			set { m_Code = value; }
		}
	}
}
