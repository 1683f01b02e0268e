/*
 * Draws a menu separator as a one-pixel horizontal line through the cell's vertical middle, from 7
 * pixels in from the left to the right edge; its colour depends on the grid's visual style.
 */
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Grid;
using CALNETEC.Windows.Forms.Tools;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for SeparatorCellRenderer.
	/// </summary>
	internal class SeparatorCellRenderer : GridStaticCellRenderer
	{
		public SeparatorCellRenderer(GridControlBase grid, GridCellModelBase model)
			: base(grid, model)
		{
		}

		protected override void OnDraw(Graphics g, Rectangle rect, int rowIndex, int colIndex, GridStyleInfo style)
		{
			MenuGridControlBase gridControl = this.Grid as MenuGridControlBase;

			// draw seperator
			Pen pen = new Pen(Color.FromArgb(75, SystemColors.ControlDarkDark));
			// The Office2003 style uses its own separator colour; every other style keeps the dark
			// grey at alpha 75.
			if (gridControl.Style == VisualStyle.Office2003)
			{
				pen = new Pen(Office2003Colors.SeperatorColor);
			}
			try
			{
				pen.Width = 1;
				// For a 9-pixel-high cell the line runs at rect.Y + 9 / 2 = rect.Y + 4.
				g.DrawLine(pen, new Point(rect.X+7, rect.Y+rect.Height/2), new Point(rect.X+rect.Width, rect.Y+rect.Height/2));
			}
			finally
			{
				pen.Dispose();
			}
		}
	}
}
