/*
 * Lays out StatusBarAdvPanel children in a bar from right to left and paints its background,
 * border and sizing grip. OnLayout, OnPaint and the mouse handlers all ask ShowsGrip. It holds
 * only when SizingGrip is on and the owning form is sizable and in its normal state. The grip then
 * takes a square of scroll-bar height in the bottom-right corner, and the panels are placed clear
 * of it. Between BeginInit and EndInit no layout is done; EndInit lays out once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Status bar that lines up its StatusBarAdvPanels from the right edge, Spacing apart, and can
	/// show a sizing grip that resizes the form.
	/// </summary>
	public class StatusBarAdv : Panel, ISupportInitialize
	{
		/// <summary>
		/// Sent with HTBOTTOMRIGHT, this tells the form the mouse went down on its bottom-right
		/// sizing border.
		/// </summary>
		private const int WM_NCLBUTTONDOWN = 0xA1;
		private const int HTBOTTOMRIGHT = 17;

		private Border3DStyle _border3DStyle = Border3DStyle.Etched;
		private Color _borderColor = SystemColors.ControlDark;
		private Rectangle _customLayoutBounds = Rectangle.Empty;
		private Size _spacing = new Size(2, 2);
		private bool _themesEnabled;
		private bool _sizingGrip = true;
		private int _initializing;

		public StatusBarAdv()
		{
			// ResizeRedraw repaints the whole bar on every resize, so the border and grip follow
			// the new corner.
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
		}

		public Border3DStyle Border3DStyle
		{
			get { return _border3DStyle; }
			set { _border3DStyle = value; Invalidate(); }
		}

		public Color BorderColor
		{
			get { return _borderColor; }
			set { _borderColor = value; Invalidate(); }
		}

		/// <summary>
		/// Bounds kept for a custom layout of the panels; empty means the whole bar.
		/// </summary>
		public Rectangle CustomLayoutBounds
		{
			get { return _customLayoutBounds; }
			set { _customLayoutBounds = value; PerformLayout(); }
		}

		/// <summary>
		/// Gap between the panels (Width) and above them (Height).
		/// </summary>
		public Size Spacing
		{
			get { return _spacing; }
			set { _spacing = value; PerformLayout(); }
		}

		/// <summary>
		/// Draws the background with the visual style of the system status bar where available.
		/// </summary>
		[DefaultValue(false)]
		public bool ThemesEnabled
		{
			get { return _themesEnabled; }
			set { _themesEnabled = value; Invalidate(); }
		}

		[DefaultValue(true)]
		public bool SizingGrip
		{
			get { return _sizingGrip; }
			// Layout is needed as well as a repaint, because the grip width changes where the
			// panels start.
			set { _sizingGrip = value; PerformLayout(); Invalidate(); }
		}

		private Rectangle GripBounds
		{
			get
			{
				int size = SystemInformation.HorizontalScrollBarHeight;
				return new Rectangle(ClientSize.Width - size, ClientSize.Height - size, size, size);
			}
		}

		private bool ShowsGrip
		{
			get
			{
				Form form = FindForm();
				return _sizingGrip && form != null
					&& (form.FormBorderStyle == FormBorderStyle.Sizable || form.FormBorderStyle == FormBorderStyle.SizableToolWindow)
					&& form.WindowState == FormWindowState.Normal;
			}
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			if (_initializing > 0)
			{
				return;
			}
			Rectangle area = _customLayoutBounds.IsEmpty ? DisplayRectangle : _customLayoutBounds;
			// Panels run leftward from this edge in Controls order, so the first panel is the
			// rightmost.
			int right = area.Right - (ShowsGrip ? GripBounds.Width : 0);
			foreach (Control control in Controls)
			{
				if (!(control is StatusBarAdvPanel) || !control.Visible)
				{
					continue;
				}
				right -= control.Width;
				// Panels are centred vertically; a panel taller than the area is pinned to its
				// top. For example, area right 300 and grip 17 give right 283; a 100 wide panel
				// goes to x 183, and with Spacing.Width 2 the next 50 wide panel goes to x 131.
				control.Location = new Point(right, area.Top + Math.Max(0, (area.Height - control.Height) / 2));
				right -= _spacing.Width;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (_themesEnabled && VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElement.Status.Bar.Normal))
			{
				new VisualStyleRenderer(VisualStyleElement.Status.Bar.Normal).DrawBackground(e.Graphics, ClientRectangle);
			}
			if (BorderStyle == BorderStyle.Fixed3D)
			{
				ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, _border3DStyle);
			}
			else if (BorderStyle == BorderStyle.FixedSingle)
			{
				ControlPaint.DrawBorder(e.Graphics, ClientRectangle, _borderColor, ButtonBorderStyle.Solid);
			}
			if (ShowsGrip)
			{
				ControlPaint.DrawSizeGrip(e.Graphics, BackColor, GripBounds);
			}
		}

		/// <summary>
		/// Dragging the grip hands the mouse to the form's own bottom-right sizing.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left && ShowsGrip && GripBounds.Contains(e.Location))
			{
				// Releasing the capture the control took on mouse down lets the form's own sizing
				// loop take over the drag.
				Capture = false;
				APIsUser32.SendMessage(FindForm().Handle, WM_NCLBUTTONDOWN, HTBOTTOMRIGHT, IntPtr.Zero);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Cursor = ShowsGrip && GripBounds.Contains(e.Location) ? Cursors.SizeNWSE : Cursors.Default;
		}

		void ISupportInitialize.BeginInit()
		{
			_initializing++;
		}

		void ISupportInitialize.EndInit()
		{
			// BeginInit calls may nest, so layout runs only on the outermost EndInit.
			_initializing--;
			PerformLayout();
		}
	}
}
