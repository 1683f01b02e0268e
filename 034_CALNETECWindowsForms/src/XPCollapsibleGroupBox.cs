using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Group box that collapses and expands by a click on its caption. Collapsed, only the child
	/// controls named in CollapsedControls stay visible and the box takes SizeCollapsed; expanded,
	/// the other children show and the box takes SizeExpanded. A zero width or height in these
	/// sizes keeps the current one, so a docked box is not fought over.
	/// </summary>
	public class XPCollapsibleGroupBox : GroupBox, ISupportInitialize
	{
		private string[] _collapsedControls = new string[0];
		private Size _sizeCollapsed = Size.Empty;
		private Size _sizeExpanded = Size.Empty;
		private bool _collapsed;
		private int _initializing;

		public string[] CollapsedControls
		{
			get { return _collapsedControls; }
			set { _collapsedControls = value ?? new string[0]; ApplyState(); }
		}

		public Size SizeCollapsed
		{
			get { return _sizeCollapsed; }
			set { _sizeCollapsed = value; }
		}

		public Size SizeExpanded
		{
			get { return _sizeExpanded; }
			set { _sizeExpanded = value; }
		}

		private bool IsCollapsedControl(Control yControl)
		{
			return Array.IndexOf(_collapsedControls, yControl.Name) >= 0;
		}

		private void ApplyState()
		{
			if (_initializing > 0)
			{
				return;
			}
			SuspendLayout();
			foreach (Control control in Controls)
			{
				control.Visible = IsCollapsedControl(control) == _collapsed;
			}
			Size size = _collapsed ? _sizeCollapsed : _sizeExpanded;
			if (Dock != DockStyle.Fill)
			{
				Size = new Size(size.Width > 0 && Dock != DockStyle.Top && Dock != DockStyle.Bottom ? size.Width : Width,
					size.Height > 0 && Dock != DockStyle.Left && Dock != DockStyle.Right ? size.Height : Height);
			}
			ResumeLayout(true);
			Invalidate();
		}

		private Rectangle CaptionBounds
		{
			get
			{
				Size textSize = TextRenderer.MeasureText(Text, Font);
				return new Rectangle(0, 0, textSize.Width + 24, textSize.Height);
			}
		}

		/// <summary>
		/// A click on the caption toggles the state.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Button == MouseButtons.Left && CaptionBounds.Contains(e.Location))
			{
				_collapsed = !_collapsed;
				ApplyState();
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Cursor = CaptionBounds.Contains(e.Location) ? Cursors.Hand : Cursors.Default;
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			ApplyState();
		}

		/// <summary>
		/// Draws a +/- sign after the caption for the state a click would give.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Size textSize = TextRenderer.MeasureText(Text, Font);
			Rectangle sign = new Rectangle(textSize.Width + 10, (textSize.Height - 9) / 2, 9, 9);
			e.Graphics.FillRectangle(SystemBrushes.Window, sign);
			e.Graphics.DrawRectangle(SystemPens.ControlDark, sign);
			e.Graphics.DrawLine(SystemPens.ControlText, sign.Left + 2, sign.Top + 4, sign.Right - 2, sign.Top + 4);
			if (_collapsed)
			{
				e.Graphics.DrawLine(SystemPens.ControlText, sign.Left + 4, sign.Top + 2, sign.Left + 4, sign.Bottom - 2);
			}
		}

		void ISupportInitialize.BeginInit()
		{
			_initializing++;
		}

		void ISupportInitialize.EndInit()
		{
			_initializing--;
			ApplyState();
		}
	}
}
