/*
 * Draws a one-pixel border in a settable color on a standard panel whenever BorderStyle is not
 * None.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Panel mit einem Rahmen in BorderColor, wenn BorderStyle gesetzt ist.
	/// </summary>
	public class GradientPanel : Panel
	{
		private Color _borderColor = Color.Black;

		public Color BorderColor
		{
			get { return _borderColor; }
			// Invalidate repaints the panel so the new color shows at once.
			set { _borderColor = value; Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (this.BorderStyle != BorderStyle.None)
			{
				using (Pen pen = new Pen(_borderColor))
				{
					// Width - 1 and Height - 1 keep the right and bottom edges visible, so a
					// 100-pixel-wide panel draws its border up to x 99.
					e.Graphics.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
				}
			}
		}
	}
}
