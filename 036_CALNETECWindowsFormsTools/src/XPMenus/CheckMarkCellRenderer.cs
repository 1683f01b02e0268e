/*
 * Paints the check cell of a menu grid row: a positive int value gets a tinted 18-pixel square
 * holding a two-pixel-thick check mark, outlined in the selection border colour.
 */
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Grid;
using CALNETEC.Windows.Forms.Tools;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for CheckMarkCellRenderer.
	/// </summary>
	internal class CheckMarkCellRenderer : GridStaticCellRenderer
	{
		public CheckMarkCellRenderer(GridControlBase grid, GridCellModelBase model)
			: base(grid, model)
		{
		}

		protected override void OnDraw(Graphics g, Rectangle rect, int rowIndex, int colIndex, GridStyleInfo style)
		{
			// draw a checkmark
			if (style.CellValue == null)
				return;

			// (convert to int)
			int nCheck = (int)style.CellValue;
			
			// Zero or below draws nothing; the value must be a boxed int, or the cast above
			// throws.
			if (nCheck > 0)
			{
				int width = 18;
				int height = 18;

				// Sits 2 pixels in from the left and is centred vertically: for a 22-pixel-high
				// cell the top is rect.Top + (22 - 18) / 2 = rect.Top + 2.
				Rectangle check = new Rectangle(rect.Left + 2, rect.Top + (rect.Height - height) / 2, width, height);

				using (SolidBrush backBrush = new SolidBrush(Color.FromArgb(70, MenuColors.SelColor)))
				{
					g.FillRectangle(backBrush, check);
				}

				// draw check mark
				Pen pen = new Pen(SystemColors.ControlText);
				try
				{
					// draw a check mark				
					g.DrawLine(pen, check.Left + 5, check.Top + 8, check.Left + 7, check.Top + 10);	// V - start
					// Each stroke is repeated one pixel lower so the mark is two pixels thick.
					g.DrawLine(pen, check.Left + 5, check.Top + 9, check.Left + 7, check.Top + 11);
					g.DrawLine(pen, check.Left + 7, check.Top + 10, check.Left + 11, check.Top + 6);	// V - end
					g.DrawLine(pen, check.Left + 7, check.Top + 11, check.Left + 11, check.Top + 7);
				}
				finally
				{
					if (pen != null)
						pen.Dispose();
				}

				// draw border :
				check.Width -= 1;
				// DrawRectangle covers Width + 1 by Height + 1 pixels, so shrinking by one keeps
				// the border on the filled square.
				check.Height -= 1;
				pen = new Pen(MenuColors.SelBorderColor);
				try
				{
					g.DrawRectangle(pen, check);
				}
				finally
				{
					if (pen != null)
						pen.Dispose();
				}
			}
		}
	}
}
