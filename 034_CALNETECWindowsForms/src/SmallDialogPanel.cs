using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// A small dialog shown as a panel on top of its parent control: a title bar with a close box
	/// (which can drag the panel within its parent), a client area, a bottom area and an optional
	/// resize grip. It is opened with ShowDialogPanel and closed with HideDialogPanel.
	/// </summary>
	public class SmallDialogPanel : PELMETRAUserControl
	{
		protected Panel panelTitel;
		protected Label lblTitel;
		protected Label labelCloseBox;
		protected Panel panelBase;
		protected Panel panelClient;
		protected Panel panelBottom;
		protected PictureBox picResizeGrip;

		private bool _showResizeGrip;
		private bool _autoHideOnLostFocus;
		private Point _dragStart;
		private Size _sizeAtDragStart;
		private Point _locationAtDragStart;

		public SmallDialogPanel()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.panelTitel = new Panel();
			this.lblTitel = new Label();
			this.labelCloseBox = new Label();
			this.panelBase = new Panel();
			this.panelClient = new Panel();
			this.panelBottom = new Panel();
			this.picResizeGrip = new PictureBox();
			this.panelTitel.SuspendLayout();
			this.panelBase.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTitel
			// 
			this.panelTitel.BackColor = SystemColors.ActiveCaption;
			this.panelTitel.Controls.Add(this.lblTitel);
			this.panelTitel.Controls.Add(this.labelCloseBox);
			this.panelTitel.Dock = DockStyle.Top;
			this.panelTitel.Size = new Size(368, 20);
			// 
			// lblTitel
			// 
			this.lblTitel.Dock = DockStyle.Fill;
			this.lblTitel.Font = new Font(this.Font, FontStyle.Bold);
			this.lblTitel.ForeColor = SystemColors.ActiveCaptionText;
			this.lblTitel.TextAlign = ContentAlignment.MiddleLeft;
			this.lblTitel.MouseDown += new MouseEventHandler(lblTitel_MouseDown);
			this.lblTitel.MouseMove += new MouseEventHandler(lblTitel_MouseMove);
			// 
			// labelCloseBox
			// 
			this.labelCloseBox.Dock = DockStyle.Right;
			this.labelCloseBox.ForeColor = SystemColors.ActiveCaptionText;
			this.labelCloseBox.Size = new Size(24, 20);
			this.labelCloseBox.Text = "X";
			this.labelCloseBox.TextAlign = ContentAlignment.MiddleCenter;
			this.labelCloseBox.Cursor = Cursors.Hand;
			this.labelCloseBox.Click += new EventHandler(labelCloseBox_Click);
			// 
			// panelBase
			// 
			this.panelBase.BorderStyle = BorderStyle.Fixed3D;
			this.panelBase.Controls.Add(this.picResizeGrip);
			this.panelBase.Controls.Add(this.panelClient);
			this.panelBase.Controls.Add(this.panelBottom);
			this.panelBase.Dock = DockStyle.Fill;
			// 
			// panelClient
			// 
			this.panelClient.Dock = DockStyle.Fill;
			// 
			// panelBottom
			// 
			this.panelBottom.Dock = DockStyle.Bottom;
			this.panelBottom.Size = new Size(364, 24);
			// 
			// picResizeGrip
			// 
			this.picResizeGrip.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.picResizeGrip.Size = new Size(16, 16);
			this.picResizeGrip.Cursor = Cursors.SizeNWSE;
			this.picResizeGrip.Visible = false;
			this.picResizeGrip.Paint += new PaintEventHandler(picResizeGrip_Paint);
			this.picResizeGrip.MouseDown += new MouseEventHandler(picResizeGrip_MouseDown);
			this.picResizeGrip.MouseMove += new MouseEventHandler(picResizeGrip_MouseMove);
			// 
			// SmallDialogPanel
			// 
			this.Controls.Add(this.panelBase);
			this.Controls.Add(this.panelTitel);
			this.Size = new Size(368, 288);
			this.panelTitel.ResumeLayout(false);
			this.panelBase.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The title shown in the title bar.
		/// </summary>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get { return lblTitel.Text; }
			set { lblTitel.Text = value; }
		}

		[Category("Dialog")]
		[DefaultValue(false)]
		public bool ShowResizeGrip
		{
			get { return _showResizeGrip; }
			set
			{
				_showResizeGrip = value;
				picResizeGrip.Visible = value;
				if (value)
				{
					picResizeGrip.BringToFront();
				}
			}
		}

		/// <summary>
		/// Hides the panel when the focus moves to a control outside it.
		/// </summary>
		[Category("Dialog")]
		[DefaultValue(false)]
		public bool AutoHideOnLostFocus
		{
			get { return _autoHideOnLostFocus; }
			set { _autoHideOnLostFocus = value; }
		}

		/// <summary>
		/// Places the panel in the middle of its parent's client area.
		/// </summary>
		public void CenterInParent()
		{
			if (this.Parent == null)
			{
				return;
			}
			Rectangle area = this.Parent.ClientRectangle;
			this.Location = new Point(area.Left + Math.Max(0, (area.Width - this.Width) / 2), area.Top + Math.Max(0, (area.Height - this.Height) / 2));
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			if (_autoHideOnLostFocus && this.Visible)
			{
				HideDialogPanel();
			}
		}

		/// <summary>
		/// Shows the panel on top of its siblings and moves the focus into it.
		/// </summary>
		public virtual void ShowDialogPanel()
		{
			this.Visible = true;
			this.BringToFront();
			this.SelectNextControl(this.panelClient, true, true, true, true);
		}

		/// <summary>
		/// Hides the panel; returns true when it is hidden.
		/// </summary>
		public virtual bool HideDialogPanel()
		{
			this.Visible = false;
			return !this.Visible;
		}

		/// <summary>
		/// The close box hides the panel.
		/// </summary>
		public virtual void OnCloseBoxClicked()
		{
			HideDialogPanel();
		}

		private void labelCloseBox_Click(object sender, EventArgs e)
		{
			OnCloseBoxClicked();
		}

		private void lblTitel_MouseDown(object sender, MouseEventArgs e)
		{
			_dragStart = Control.MousePosition;
			_locationAtDragStart = this.Location;
		}

		/// <summary>
		/// Dragging the title moves the panel, kept inside its parent.
		/// </summary>
		private void lblTitel_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left || this.Parent == null)
			{
				return;
			}
			Point mouse = Control.MousePosition;
			int x = _locationAtDragStart.X + mouse.X - _dragStart.X;
			int y = _locationAtDragStart.Y + mouse.Y - _dragStart.Y;
			Rectangle area = this.Parent.ClientRectangle;
			x = Math.Max(area.Left, Math.Min(x, area.Right - this.Width));
			y = Math.Max(area.Top, Math.Min(y, area.Bottom - this.Height));
			this.Location = new Point(x, y);
		}

		private void picResizeGrip_MouseDown(object sender, MouseEventArgs e)
		{
			_dragStart = Control.MousePosition;
			_sizeAtDragStart = this.Size;
		}

		/// <summary>
		/// Dragging the grip resizes the panel, not below its minimum size.
		/// </summary>
		private void picResizeGrip_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			Point mouse = Control.MousePosition;
			int width = Math.Max(this.MinimumSize.Width, _sizeAtDragStart.Width + mouse.X - _dragStart.X);
			int height = Math.Max(this.MinimumSize.Height, _sizeAtDragStart.Height + mouse.Y - _dragStart.Y);
			this.Size = new Size(width, height);
		}

		private void picResizeGrip_Paint(object sender, PaintEventArgs e)
		{
			ControlPaint.DrawSizeGrip(e.Graphics, picResizeGrip.BackColor, picResizeGrip.ClientRectangle);
		}
	}
}
