using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Draws backgrounds and borders of controls.
	/// </summary>
	public class ControlDrawing
	{
		public ControlDrawing()
		{
		}

		/// <summary>
		/// Fills the rectangle with a gradient from start (left) to end (right).
		/// </summary>
		public void DrawGradient(Graphics g, Rectangle rect, Color start, Color end)
		{
			FillGradient(g, rect, start, end, LinearGradientMode.Horizontal);
		}

		/// <summary>
		/// Fills the rectangle with a gradient from start (top) to end (bottom).
		/// </summary>
		public void DrawVerticalGradient(Graphics g, Rectangle rect, Color start, Color end)
		{
			FillGradient(g, rect, start, end, LinearGradientMode.Vertical);
		}

		private static void FillGradient(Graphics g, Rectangle rect, Color start, Color end, LinearGradientMode mode)
		{
			if(rect.Width <= 0 || rect.Height <= 0)
				return;
			using(LinearGradientBrush brush = new LinearGradientBrush(rect, start, end, mode))
			{
				g.FillRectangle(brush, rect);
			}
		}

		/// <summary>
		/// Draws the border of the style: none, a single line of the color in the line style, or a
		/// 3D border of the 3D style.
		/// </summary>
		public void DrawBorder(Graphics g, Rectangle rect, BorderStyle borderStyle, Border3DStyle border3DStyle, ButtonBorderStyle borderSingle, Color borderColor)
		{
			if(borderStyle == BorderStyle.FixedSingle)
				ControlPaint.DrawBorder(g, rect, borderColor, borderSingle);
			else if(borderStyle == BorderStyle.Fixed3D)
				ControlPaint.DrawBorder3D(g, rect, border3DStyle);
		}
	}
}
