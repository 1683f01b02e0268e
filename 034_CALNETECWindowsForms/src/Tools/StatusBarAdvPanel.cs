/*
 * Places the visible child controls of a status bar panel in one row, each centered vertically,
 * and draws a one-line border in BorderColor when BorderStyle is FixedSingle. Setting HAlign runs
 * layout again, and ResizeRedraw repaints the border on resize.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Panel of a StatusBarAdv that lines up its visible child controls side by side, aligned by
	/// HAlign; the first child stands nearest to that side.
	/// </summary>
	public class StatusBarAdvPanel : Panel
	{
		private Color _borderColor = SystemColors.ControlDark;
		private HorzFlowAlign _hAlign = HorzFlowAlign.Left;
		/// <summary>
		/// Pixels between neighbouring controls, and also between the edge and the outer control
		/// for Left and Right.
		/// </summary>
		private int _gap = 2;

		public StatusBarAdvPanel()
		{
			SetStyle(ControlStyles.ResizeRedraw, true);
		}

		public Color BorderColor
		{
			get { return _borderColor; }
			set { _borderColor = value; Invalidate(); }
		}

		[DefaultValue(HorzFlowAlign.Left)]
		public HorzFlowAlign HAlign
		{
			get { return _hAlign; }
			set { _hAlign = value; PerformLayout(); }
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			Rectangle area = DisplayRectangle;
			int total = 0;
			int count = 0;
			foreach (Control control in Controls)
			{
				if (control.Visible)
				{
					total += control.Width;
					count++;
				}
			}
			if (count == 0)
			{
				return;
			}
			// Row width with gaps, used only for centering; widths 40 and 60 with gap 2 give 102.
			total += (count - 1) * _gap;
			int x;
			switch (_hAlign)
			{
				// Walks leftward from the right edge, so the first visible child ends up
				// rightmost.
				case HorzFlowAlign.Right:
					x = area.Right - _gap;
					foreach (Control control in Controls)
					{
						if (!control.Visible)
						{
							continue;
						}
						x -= control.Width;
						control.Location = new Point(x, area.Top + Math.Max(0, (area.Height - control.Height) / 2));
						x -= _gap;
					}
					return;
				case HorzFlowAlign.Center:
					// A row wider than the area starts at the left edge; width 80 and total 102
					// give max(0, -11) = 0.
					x = area.Left + Math.Max(0, (area.Width - total) / 2);
					break;
				default:
					x = area.Left + _gap;
					break;
			}
			foreach (Control control in Controls)
			{
				if (!control.Visible)
				{
					continue;
				}
				// A child taller than the area sits at the top rather than above it.
				control.Location = new Point(x, area.Top + Math.Max(0, (area.Height - control.Height) / 2));
				x += control.Width + _gap;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (BorderStyle == BorderStyle.FixedSingle)
			{
				ControlPaint.DrawBorder(e.Graphics, ClientRectangle, _borderColor, ButtonBorderStyle.Solid);
			}
		}
	}
}
