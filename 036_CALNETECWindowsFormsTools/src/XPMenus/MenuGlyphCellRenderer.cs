using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Grid;
using CALNETEC.Windows.Forms.Tools;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for MenuGlyphCellRenderer.
	/// </summary>
	internal class MenuGlyphCellRenderer : GridStaticCellRenderer
	{
		public MenuGlyphCellRenderer(GridControlBase grid, GridCellModelBase model)
			: base(grid, model)
		{
		}

		protected override void OnDraw(Graphics g, Rectangle rect, int rowIndex, int colIndex, GridStyleInfo style)
		{
			// draw a arrow

			if (style.CellValue == null)
				return;

			// The value must be a boxed int, since unboxing any other type throws; zero or
			// negative draws nothing.
			int nGlyph = (int)style.CellValue;

			if (nGlyph > 0)
			{
				MenuGridControlBase gridControl = this.Grid as MenuGridControlBase;

				bool bSelected = false;
				// Grid rows are 1-based while SelectedIndex and Items are 0-based, so row 1 maps
				// to item 0.
				if (gridControl != null && gridControl.SelectedIndex != -1 && gridControl.SelectedIndex == (rowIndex - 1))
					bSelected = true;

				BarItem item = gridControl.parentItem.Items[rowIndex - 1];

				// Split items get a vertical line at the cell's left edge, dividing the arrow from
				// the rest of the item.
				if (gridControl.IsItemDropDownStyle(item))
				{
					Pen pen = null;
					if (bSelected)
					{
						if (gridControl.Style != VisualStyle.Office2003)
							pen = new Pen(MenuColors.SelBorderColor);
						else
							pen = new Pen(Office2003Colors.SelBorderColor);
					}
					else
						pen = new Pen(Color.FromArgb(75, SystemColors.ControlDarkDark));

					try
					{
						// Draw the edge of the menu shading
						g.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom);
					}
					finally
					{
						pen.Dispose();
					}
				}
				
				// draw the glyph (arrow)
				DrawGlyph(g, rect, item.Enabled);
			}
		}

		private void DrawGlyph(Graphics g, Rectangle rect, bool enabled)
		{
			// calculate a glyph size so that the arrow
			// has the same height as the checkmark
			int glyphHeight = 7 * (SystemInformation.MenuCheckSize.Width / 13); 
			// Integer division scales only in whole steps: check width 13 or 16 gives a 4x7 glyph,
			// and width 26 gives 8x14.
			int glyphWidth = 4 * (SystemInformation.MenuCheckSize.Width / 13);

			// calculate a gylph rect that is centered at the given rect
			Rectangle glyphRect = new Rectangle(
				rect.Left + ((rect.Width - glyphWidth) / 2),
				rect.Top + ((rect.Height- glyphHeight) / 2),
				glyphWidth, glyphHeight);

			// draw glyph like a checkmark
			Pen pen = enabled ? new Pen(SystemColors.ControlText) : new Pen(SystemColors.GrayText);
			try
			{
				int top = glyphRect.Top;
				int left = glyphRect.Left;
				int bottom = top + glyphHeight + 1;
				Point p1, p2;
				// Each pass draws a column one pixel further right and one shorter at each end,
				// forming a right-pointing arrow. With height 7, columns i=0..3 are drawn,
				// matching width 4.
				for(int i = 0; (p1 = new Point(left + 1 + i, top + 1 + i)).Y < (p2 = new Point(left + 1 + i, bottom - i)).Y; i++)
				    g.DrawLine(pen, p1, p2);
			}
			finally
			{
			    if (pen != null)
			        pen.Dispose();
			}
		}
	}
}
