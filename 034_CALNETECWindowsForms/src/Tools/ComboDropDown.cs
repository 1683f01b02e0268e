using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Combo box whose drop-down part is any control (PopupControl), shown in a PopupControlContainer
	/// below the text field. With DropDownList the text can only be changed through the popup.
	/// </summary>
	public class ComboDropDown : Control, ISupportInitialize
	{
		private TextBox _textBox;
		private PopupControlContainer _popupContainer;
		private Control _popupControl;
		private ComboFlatStyle _flatStyle = ComboFlatStyle.Standard;
		private ComboBoxStyle _dropDownStyle = ComboBoxStyle.DropDown;
		private int _dropDownWidth;
		private bool _readOnly;
		private bool _mouseOver;
		private object _eventKeySelectionChangeCommitted = new object();

		public ComboDropDown()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			_textBox = new TextBox();
			_textBox.BorderStyle = BorderStyle.None;
			_textBox.TextChanged += new EventHandler(_textBox_TextChanged);
			_textBox.KeyDown += new KeyEventHandler(_textBox_KeyDown);
			_textBox.KeyUp += new KeyEventHandler(_textBox_KeyUp);
			_textBox.KeyPress += new KeyPressEventHandler(_textBox_KeyPress);
			_textBox.DoubleClick += new EventHandler(_textBox_DoubleClick);
			_textBox.MouseEnter += new EventHandler(_textBox_MouseEnter);
			_textBox.MouseDown += new MouseEventHandler(_textBox_MouseDown);
			Controls.Add(_textBox);

			_popupContainer = new PopupControlContainer();
			_popupContainer.CloseUp += new EventHandler(_popupContainer_CloseUp);
			this.BackColor = SystemColors.Window;
			LayoutTextBox();
		}

		protected override Size DefaultSize
		{
			get { return new Size(121, 21); }
		}

		#region Properties

		/// <summary>
		/// The edit field of the combo.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextBox TextBox
		{
			get { return _textBox; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PopupControlContainer PopupContainer
		{
			get { return _popupContainer; }
		}

		/// <summary>
		/// The control shown in the drop-down part; it is placed in the PopupContainer at once, so
		/// its Parent is the container from then on.
		/// </summary>
		[DefaultValue(null)]
		public virtual Control PopupControl
		{
			get { return _popupControl; }
			set
			{
				if (_popupControl == value)
				{
					return;
				}
				if (_popupControl != null && _popupControl.Parent == _popupContainer)
				{
					_popupContainer.Controls.Remove(_popupControl);
				}
				_popupControl = value;
				if (_popupControl != null)
				{
					_popupControl.Location = Point.Empty;
					_popupContainer.Controls.Add(_popupControl);
					_popupContainer.ClientSize = _popupControl.Size;
				}
			}
		}

		[DefaultValue(ComboFlatStyle.Standard)]
		public ComboFlatStyle FlatStyle
		{
			get { return _flatStyle; }
			set
			{
				_flatStyle = value;
				LayoutTextBox();
				Invalidate();
			}
		}

		/// <summary>
		/// DropDown lets the user type into the field; DropDownList only takes values from the popup.
		/// </summary>
		[DefaultValue(ComboBoxStyle.DropDown)]
		public ComboBoxStyle DropDownStyle
		{
			get { return _dropDownStyle; }
			set
			{
				_dropDownStyle = value;
				UpdateTextBoxReadOnly();
			}
		}

		/// <summary>
		/// Width of the drop-down part; 0 takes the width of the combo.
		/// </summary>
		[DefaultValue(0)]
		public int DropDownWidth
		{
			get { return _dropDownWidth; }
			set { _dropDownWidth = value; }
		}

		/// <summary>
		/// A read-only combo neither takes typing nor opens its popup.
		/// </summary>
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				_readOnly = value;
				UpdateTextBoxReadOnly();
				if (_readOnly)
				{
					DroppedDown = false;
				}
				Invalidate();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DroppedDown
		{
			get { return _popupContainer.IsShowing(); }
			set
			{
				if (value)
				{
					ShowPopup();
				}
				else
				{
					HidePopup();
				}
			}
		}

		public override string Text
		{
			get { return _textBox.Text; }
			set { _textBox.Text = value; }
		}

		#endregion

		#region Events

		public event EventHandler SelectionChangeCommitted
		{
			add { Events.AddHandler(_eventKeySelectionChangeCommitted, value); }
			remove { Events.RemoveHandler(_eventKeySelectionChangeCommitted, value); }
		}

		protected virtual void OnSelectionChangeCommitted(EventArgs e)
		{
			EventHandler handler = Events[_eventKeySelectionChangeCommitted] as EventHandler;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Sets the text; with yFireEvent the change counts as committed (SelectionChangeCommitted).
		/// </summary>
		protected void SetText(string yText, bool yFireEvent)
		{
			Text = yText;
			if (yFireEvent)
			{
				OnSelectionChangeCommitted(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Commits the current text as the user's choice (SelectionChangeCommitted).
		/// </summary>
		protected void CommitChanges()
		{
			OnSelectionChangeCommitted(EventArgs.Empty);
		}

		/// <summary>
		/// Called before the popup opens, ahead of OnDropDown.
		/// </summary>
		protected virtual void OnBeforePopup()
		{
		}

		/// <summary>
		/// Called when the popup opens, after OnBeforePopup; the popup control can be filled here.
		/// </summary>
		protected virtual void OnDropDown(EventArgs e)
		{
		}

		/// <summary>
		/// Called after the popup has closed.
		/// </summary>
		protected virtual void OnPopupClosed()
		{
		}

		#endregion

		#region Popup

		/// <summary>
		/// Opens the popup below the combo; an open popup is only resized and moved.
		/// </summary>
		public void ShowPopup()
		{
			if (_readOnly || _popupControl == null || !Enabled)
			{
				return;
			}
			if (!_popupContainer.IsShowing())
			{
				OnBeforePopup();
				OnDropDown(EventArgs.Empty);
			}
			UpdatePopupBounds();
			_popupContainer.ShowPopup(this, PointToScreen(new Point(0, Height)));
		}

		public void HidePopup()
		{
			_popupContainer.HidePopup();
		}

		/// <summary>
		/// Sizes the PopupContainer to the popup control, at least DropDownWidth (or the combo's
		/// width) wide.
		/// </summary>
		protected virtual void UpdatePopupBounds()
		{
			if (_popupControl == null)
			{
				return;
			}
			int width = _dropDownWidth > 0 ? _dropDownWidth : this.Width;
			width = Math.Max(width, _popupControl.Width);
			Size border = _popupContainer.Size - _popupContainer.ClientSize;
			_popupContainer.Size = new Size(width + border.Width, _popupControl.Height + border.Height);
			_popupControl.Width = _popupContainer.ClientSize.Width;
		}

		private void _popupContainer_CloseUp(object sender, EventArgs e)
		{
			OnPopupClosed();
			if (this.CanFocus)
			{
				_textBox.Focus();
			}
		}

		#endregion

		#region Layout and painting

		private Rectangle ButtonBounds
		{
			get
			{
				int border = BorderWidth;
				int buttonWidth = SystemInformation.VerticalScrollBarWidth;
				return new Rectangle(Width - border - buttonWidth, border, buttonWidth, Math.Max(0, Height - 2 * border));
			}
		}

		private int BorderWidth
		{
			get { return _flatStyle == ComboFlatStyle.Standard ? SystemInformation.Border3DSize.Width : 1; }
		}

		private void LayoutTextBox()
		{
			if (_textBox == null)
			{
				return;
			}
			int border = BorderWidth;
			int textHeight = _textBox.PreferredHeight;
			int top = Math.Max(border, (Height - textHeight) / 2);
			_textBox.Bounds = new Rectangle(border + 1, top, Math.Max(0, ButtonBounds.Left - border - 2), textHeight);
		}

		private void UpdateTextBoxReadOnly()
		{
			_textBox.ReadOnly = _readOnly || _dropDownStyle == ComboBoxStyle.DropDownList;
			_textBox.BackColor = this.BackColor;
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			if (_textBox != null)
			{
				_textBox.BackColor = this.BackColor;
			}
		}

		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			_textBox.ForeColor = this.ForeColor;
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			_textBox.Font = this.Font;
			LayoutTextBox();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			LayoutTextBox();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle bounds = ClientRectangle;
			ComboBoxState state = !Enabled || _readOnly ? ComboBoxState.Disabled : (DroppedDown ? ComboBoxState.Pressed : ComboBoxState.Normal);
			if (_flatStyle == ComboFlatStyle.System && ComboBoxRenderer.IsSupported)
			{
				ComboBoxRenderer.DrawTextBox(e.Graphics, bounds, state);
				ComboBoxRenderer.DrawDropDownButton(e.Graphics, ButtonBounds, state);
				return;
			}
			if (_flatStyle == ComboFlatStyle.Standard || (_flatStyle == ComboFlatStyle.Popup && _mouseOver))
			{
				ControlPaint.DrawBorder3D(e.Graphics, bounds, Border3DStyle.Sunken);
				ControlPaint.DrawComboButton(e.Graphics, ButtonBounds, state == ComboBoxState.Disabled ? ButtonState.Inactive : (state == ComboBoxState.Pressed ? ButtonState.Pushed : ButtonState.Normal));
			}
			else
			{
				ControlPaint.DrawBorder(e.Graphics, bounds, SystemColors.ControlDark, ButtonBorderStyle.Solid);
				ControlPaint.DrawComboButton(e.Graphics, ButtonBounds, state == ComboBoxState.Disabled ? ButtonState.Inactive | ButtonState.Flat : ButtonState.Flat);
			}
		}

		#endregion

		#region Input

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			_mouseOver = true;
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			_mouseOver = ClientRectangle.Contains(PointToClient(Control.MousePosition));
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left && ButtonBounds.Contains(e.Location))
			{
				DroppedDown = !DroppedDown;
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			_textBox.Focus();
		}

		private void _textBox_MouseDown(object sender, MouseEventArgs e)
		{
			// In a list-only combo a click on the text opens the list, as in a ComboBox.
			if (e.Button == MouseButtons.Left && _dropDownStyle == ComboBoxStyle.DropDownList)
			{
				DroppedDown = !DroppedDown;
			}
		}

		private void _textBox_TextChanged(object sender, EventArgs e)
		{
			OnTextChanged(e);
		}

		/// <summary>
		/// F4 and Alt+Down open or close the popup, as in a ComboBox.
		/// </summary>
		private void _textBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F4 || (e.Alt && (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)))
			{
				DroppedDown = !DroppedDown;
				e.Handled = true;
				return;
			}
			OnKeyDown(e);
		}

		private void _textBox_KeyUp(object sender, KeyEventArgs e)
		{
			OnKeyUp(e);
		}

		private void _textBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			OnKeyPress(e);
		}

		private void _textBox_DoubleClick(object sender, EventArgs e)
		{
			OnDoubleClick(e);
		}

		private void _textBox_MouseEnter(object sender, EventArgs e)
		{
			OnMouseEnter(e);
		}

		#endregion

		#region ISupportInitialize

		public void BeginInit()
		{
			SuspendLayout();
		}

		public void EndInit()
		{
			ResumeLayout(true);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_popupContainer != null)
				{
					_popupContainer.CloseUp -= new EventHandler(_popupContainer_CloseUp);
					_popupContainer.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
