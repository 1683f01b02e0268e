/*
 * Hosts a combo box in a tool strip and opens a popup form that a subclass supplies instead of
 * using only the native list. The constructor hooks the inner ComboBox's events to private
 * handlers, which pass them on to virtual hooks. A click, or Alt or Ctrl with Down, calls
 * DropDownShowForm. It raises the before-opening event, asks OnHasDataSource and the popup
 * factory, then places the popup under the item and shows it on top. The explicit IE2KDropDownBase
 * members take in the opened, closing, closed and selection notices; they update the showing flag,
 * restore the parent form's TopMost and raise the public events. Handlers are kept in the
 * inherited Events list, keyed by private objects.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.DragDrop;
using CALNETEC.Windows.Forms.DropDowns;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ToolStrips
{
	public class PELMETRAToolStripDropDownBase : ToolStripComboBox, ISupportInitialize, IE2KDropDownBase, IE2KDragDropHandler
	{
		#region Fields

		/// <summary>
		/// Created on first read of the PELMETRADragDropHandler property and disposed in Dispose,
		/// so it stays null until something asks for it.
		/// </summary>
		private PELMETRADragDropHandler dragDropHandler;

		/// <summary>
		/// Each key is a separate object instance, and the inherited Events list matches keys by
		/// reference, so each event keeps its own delegate chain.
		/// </summary>
		private object _eventKeyDropDownStyleChanged = new object();
		private object _eventKeyReadOnlyChanged = new object();
		private object _eventKeyPELMETRADropDownSelectionChanged = new object();
		private object _eventKeyPELMETRAAfterDropDownFormOpened = new object();
		private object _eventKeyPELMETRABeforeDropDownFormClosing = new object();
		private object _eventKeyPELMETRAAfterDropDownFormClosed = new object();
		private object _eventKeyPELMETRABeforeDropDownFormOpening = new object();

		protected StatusStack _uiEvents = new StatusStack();

		/// <summary>
		/// True only while DropDownShowForm runs; ShowDropDown checks it together with
		/// _isShowingDropDown so that it does not start a second open.
		/// </summary>
		private bool _isInOpeningDropDown;
		/// <summary>
		/// Set by OnHandlePELMETRADropDownFormOpened and cleared by
		/// OnHandlePELMETRADropDownFormClosed, and it can also be written through
		/// IsShowingDropDown.
		/// </summary>
		private bool _isShowingDropDown;
		private bool _openDropDownOnTextboxClick;
		private bool _highlightTextBoxOnEnter;
		private bool _selectTextBoxTextOnEnter;
		/// <summary>
		/// Set to true when a selection notice arrives; only SetSelectionChangedOccurred clears it,
		/// and subclasses read it through SelectionChangedOccurred.
		/// </summary>
		private bool _selectionChangedOccurred;

		private ComboBoxStyle _dropDownStyle = ComboBoxStyle.DropDown;
		private bool _readOnly = false;

		private int _dropDownMinimumHeight = 0;
		private int _dropDownMaximumHeight = 0;
		private int _dropDownMinimumWidth = 0;
		private int _dropDownMaximumWidth = 0;

		private int _dropDownHeight = 0;
		private int _dropDownWidth = 0;

		/// <summary>
		/// SetComboBoxText compares incoming text against this to decide whether to paint it in
		/// _nothingSelectedColor.
		/// </summary>
		private string _nothingSelectedText = "";
		private Color _nothingSelectedColor = SystemColors.WindowText;
		private ToolStripSeparator _separator;

		/// <summary>
		/// Written in DropDownShowForm just before the popup is shown, and read when the popup
		/// reports it has closed.
		/// </summary>
		private bool _wasParentOnTop = false;

		#endregion Fields

		#region Events

		/// <summary>
		/// Raised at the start of DropDownShowForm, before OnHasDataSource is checked, so handlers
		/// run even when no popup ends up being shown.
		/// </summary>
		[Category("PELMETRADropDown")]
		public event EventHandler PELMETRABeforeDropDownFormOpening
		{
			add     	{ this.Events.AddHandler(_eventKeyPELMETRABeforeDropDownFormOpening, value);    }
			remove     	{ this.Events.RemoveHandler(_eventKeyPELMETRABeforeDropDownFormOpening, value); }
		}

		/// <summary>
		/// Returns true when at least one handler is registered under this event's key.
		/// </summary>
		protected bool IsHookedPELMETRABeforeDropDownFormOpening()
		{
			return (this.Events[_eventKeyPELMETRABeforeDropDownFormOpening] != null);
		}

		/// <summary>
		/// Reads the combined delegate stored under the key; the cast gives null when nothing is
		/// registered, and the handlers receive the sender that was passed in, not necessarily
		/// this.
		/// </summary>
		private void RaisePELMETRABeforeDropDownFormOpening(object ySender, System.EventArgs yArgs)
		{
			EventHandler handler = this.Events[_eventKeyPELMETRABeforeDropDownFormOpening] as EventHandler;

			if (handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		[Category("PELMETRADropDown")]
		public event System.EventHandler PELMETRADropDownSelectionChanged
		{
			add     	{ this.Events.AddHandler(_eventKeyPELMETRADropDownSelectionChanged, value);    }
			remove     	{ this.Events.RemoveHandler(_eventKeyPELMETRADropDownSelectionChanged, value); }
		}

		protected bool IsHookedPELMETRADropDownSelectionChanged()
		{
			return (this.Events[_eventKeyPELMETRADropDownSelectionChanged]!= null);
		}

		private void RaisePELMETRADropDownSelectionChanged(object ySender, System.EventArgs yArgs)
		{
			EventHandler handler = this.Events[_eventKeyPELMETRADropDownSelectionChanged] as EventHandler;

			if( handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		[Category("PELMETRADropDown")]
		public event System.EventHandler PELMETRAAfterDropDownFormClosed
		{
			add     	{ this.Events.AddHandler(_eventKeyPELMETRAAfterDropDownFormClosed, value);    }
			remove     	{ this.Events.RemoveHandler(_eventKeyPELMETRAAfterDropDownFormClosed, value); }
		}

		protected bool IsHookedPELMETRAAfterDropDownFormClosed()
		{
			return (this.Events[_eventKeyPELMETRAAfterDropDownFormClosed]!= null);
		}

		private void RaisePELMETRAAfterDropDownFormClosed(object ySender, System.EventArgs yArgs)
		{
			EventHandler handler = this.Events[_eventKeyPELMETRAAfterDropDownFormClosed] as EventHandler;

			if( handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		[Category("PELMETRADropDown")]
		public event System.EventHandler PELMETRAAfterDropDownFormOpened
		{
			add     	{ this.Events.AddHandler(_eventKeyPELMETRAAfterDropDownFormOpened, value);    }
			remove     	{ this.Events.RemoveHandler(_eventKeyPELMETRAAfterDropDownFormOpened, value); }
		}

		protected bool IsHookedPELMETRAAfterDropDownFormOpened()
		{
			return (this.Events[_eventKeyPELMETRAAfterDropDownFormOpened]!= null);
		}

		private void RaisePELMETRAAfterDropDownFormOpened(object ySender, System.EventArgs yArgs)
		{
			EventHandler handler = this.Events[_eventKeyPELMETRAAfterDropDownFormOpened] as EventHandler;

			if( handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		/// <summary>
		/// Handlers receive the PELMETRADropDownFormEventArgs that arrived through
		/// IE2KDropDownBase.OnHandlePELMETRADropDownFormClosing, passed on unchanged.
		/// </summary>
		[Category("PELMETRADropDown")]
		public event PELMETRADropDownFormEventHandler PELMETRABeforeDropDownFormClosing
		{
			add     	{ this.Events.AddHandler(_eventKeyPELMETRABeforeDropDownFormClosing, value);    }
			remove     	{ this.Events.RemoveHandler(_eventKeyPELMETRABeforeDropDownFormClosing, value); }
		}

		protected bool IsHookedPELMETRABeforeDropDownFormClosing()
		{
			return (this.Events[_eventKeyPELMETRABeforeDropDownFormClosing]!= null);
		}

		private void RaisePELMETRABeforeDropDownFormClosing(object ySender, PELMETRADropDownFormEventArgs yArgs)
		{
			PELMETRADropDownFormEventHandler handler = this.Events[_eventKeyPELMETRABeforeDropDownFormClosing] as PELMETRADropDownFormEventHandler;

			if (handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised each time the ReadOnly setter runs, even when the new value equals the old one.
		/// </summary>
		[Category("PELMETRADropDown")]
		public event System.EventHandler ReadOnlyChanged
		{
			add     	{ this.Events.AddHandler(_eventKeyReadOnlyChanged, value);    }
			remove     	{ this.Events.RemoveHandler(_eventKeyReadOnlyChanged, value); }
		}

		protected bool IsHookedReadOnlyChanged()
		{
			return (this.Events[_eventKeyReadOnlyChanged]!= null);
		}

		private void RaiseReadOnlyChanged(object ySender, System.EventArgs yArgs)
		{
			EventHandler handler = this.Events[_eventKeyReadOnlyChanged] as EventHandler;

			if( handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		#endregion Events

		#region Properties



		/// <summary>
		/// Setting a new separator first removes the current one from its parent, then inserts the
		/// new one before this item; null only removes. Assigning the same separator again removes
		/// and reinserts it.
		/// </summary>
		public ToolStripSeparator Separator
		{
			get
			{
				return _separator;
			}
			set
			{
				if (_separator != null)
				{
					_separator.RemoveFromParent(true);
				}
				_separator = value;
				if (_separator != null)
				{
					_separator.InsertToParentBefore(this);
				}
			}
		}

		/// <summary>
		/// Hidden from the property grid and from designer serialization; the handler is created on
		/// first access.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public PELMETRADragDropHandler PELMETRADragDropHandler
		{
			get
			{
				if (dragDropHandler == null)
				{
					dragDropHandler = new PELMETRADragDropHandler();
				}
				return dragDropHandler;
			}
		}

		/// <summary>
		/// Returns an empty sequence by default; subclasses override it to name the data types they
		/// accept.
		/// </summary>
		public virtual IEnumerable<string> OnPELMETRADragDropSupportedTypeNames()
		{
			return new string [] { };
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int DropDownTextBoxWidth
		{
			get
			{
				// Item width less the system vertical scroll bar width, e.g. a 150-pixel item with
				// a 17-pixel scroll bar gives 133.
				return this.Width - SystemInformation.VerticalScrollBarWidth;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool IsShowingDropDown
		{
			get
			{
				return _isShowingDropDown;
			}
			set
			{
				_isShowingDropDown = value;
			}
		}

		/// <summary>
		/// Gets or sets the string that is in the combo box text portion.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string ComboText
		{
			// Goes through GetComboBoxText and SetComboBoxText, so a set also applies the
			// nothing-selected colour and the DropDownList item handling.
			get
			{
				return GetComboBoxText();
			}
			set
			{
				SetComboBoxText(value);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		protected bool SelectionChangedOccurred
		{
			get
			{
				return _selectionChangedOccurred;
			}
		}

		/// <summary>
		/// Paired with ShouldSerializeNothingSelectedText and ResetNothingSelectedText, so the
		/// designer saves the text only when it differs from this default; subclasses override it
		/// to change the default.
		/// </summary>
		protected virtual string GetDefaultNothingSelectedText()
		{
			return "";
		}

		protected virtual bool GetDefaultOpenDropDownOnTextboxClick()
		{
			return false;
		}

		/// <summary>
		/// The setter disables the whole item when true and enables it when false, then raises
		/// ReadOnlyChanged.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("PELMETRADropDown")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool ReadOnly
		{
			get
			{
				return _readOnly;
			}
			set
			{
				_readOnly = value;
				ApplyReadOnlyChanged();
			}
		}

		/// <summary>
		/// Declared without new or override, so this and DropDownWidth hide the inherited
		/// ToolStripComboBox properties; values are only stored in this class's fields.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(0)]
		[Category("PELMETRADropDown")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int DropDownHeight
		{
			get
			{
				return _dropDownHeight;
			}
			set
			{
				_dropDownHeight = value;
			}
		}

		[Browsable(true)]
		[DefaultValue(0)]
		[Category("PELMETRADropDown")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int DropDownWidth
		{
			get
			{
				return _dropDownWidth;
			}
			set
			{
				_dropDownWidth = value;
			}
		}

		/// <summary>
		/// The four limits are stored as given, with no clamping and no check that a minimum is
		/// below its maximum.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(0)]
		[Category("PELMETRADropDown")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int DropDownMinimumHeight
		{
			get
			{
				return _dropDownMinimumHeight;
			}
			set
			{
				_dropDownMinimumHeight = value;
			}
		}

		[Browsable(true)]
		[DefaultValue(0)]
		[Category("PELMETRADropDown")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int DropDownMaximumHeight
		{
			get
			{
				return _dropDownMaximumHeight;
			}
			set
			{
				_dropDownMaximumHeight = value;
			}
		}

		[Browsable(true)]
		[DefaultValue(0)]
		[Category("PELMETRADropDown")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int DropDownMinimumWidth
		{
			get
			{
				return _dropDownMinimumWidth;
			}
			set
			{
				_dropDownMinimumWidth = value;
			}
		}

		[Browsable(true)]
		[DefaultValue(0)]
		[Category("PELMETRADropDown")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int DropDownMaximumWidth
		{
			get
			{
				return _dropDownMaximumWidth;
			}
			set
			{
				_dropDownMaximumWidth = value;
			}
		}

		/// <summary>
		/// Read in combo_GotFocus; when true, all text is selected as the inner ComboBox receives
		/// focus.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("PELMETRADropDown")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public virtual bool SelectTextBoxTextOnEnter
		{
			get { return _selectTextBoxTextOnEnter; }
			set { _selectTextBoxTextOnEnter = value; }
		}

		/// <summary>
		/// Read in combo_GotFocus and again inside ShowTextHighlighted and ShowTextNonHighlighted,
		/// so both colour changes do nothing while it is false.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("PELMETRADropDown")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public virtual bool HighlightTextBoxOnEnter
		{
			get { return _highlightTextBoxOnEnter; }
			set { _highlightTextBoxOnEnter = value; }
		}

		/// <summary>
		/// Has no DefaultValue attribute; the designer uses the ShouldSerialize and Reset methods
		/// below, found by name, so the default can come from a subclass override.
		/// </summary>
		[Browsable(true)]
		[Category("PELMETRADropDown")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool OpenDropDownOnTextboxClick
		{
			get
			{
				return _openDropDownOnTextboxClick;
			}
			set
			{
				_openDropDownOnTextboxClick = value;
			}
		}
		/// <summary>
		/// Tells the designer to save the value only when it differs from
		/// GetDefaultOpenDropDownOnTextboxClick.
		/// </summary>
		private bool ShouldSerializeOpenDropDownOnTextboxClick()
		{
			return (OpenDropDownOnTextboxClick != GetDefaultOpenDropDownOnTextboxClick());
		}

		private void ResetOpenDropDownOnTextboxClick()
		{
			OpenDropDownOnTextboxClick = GetDefaultOpenDropDownOnTextboxClick();
		}

		[Browsable(true)]
		[Category("PELMETRADropDown")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string NothingSelectedText
		{
			get
			{
				return _nothingSelectedText;
			}
			set
			{
				_nothingSelectedText = value;
			}
		}

		private bool ShouldSerializeNothingSelectedText()
		{
			return (NothingSelectedText != GetDefaultNothingSelectedText());
		}
		private void ResetNothingSelectedText()
		{
			NothingSelectedText = GetDefaultNothingSelectedText();
		}

		#endregion Properties

		/// <summary>
		/// Assigns through the Separator setter, so any earlier separator is removed before the new
		/// one is inserted.
		/// </summary>
		public ToolStripSeparator PELMETRAAddSeparator()
		{
			Separator = this.CreateSeparator();
			return Separator;
		}


		#region Constructors

		/// <summary>
		/// Handlers that do work forward to virtual OnCombo and OnDropDown hooks, so subclasses
		/// react by overriding those hooks.
		/// </summary>
		public PELMETRAToolStripDropDownBase()
		{

			ComboBox.MouseUp += new MouseEventHandler(combo_MouseUp);
			ComboBox.MouseClick += new MouseEventHandler(combo_MouseClick);
			ComboBox.LostFocus += new EventHandler(combo_LostFocus);
			ComboBox.MouseDown += new MouseEventHandler(combo_MouseDown);
			ComboBox.KeyPress += new KeyPressEventHandler(combo_KeyPress);
			ComboBox.KeyUp += new KeyEventHandler(combo_KeyUp);
			ComboBox.GotFocus += new EventHandler(combo_GotFocus);
			ComboBox.Validated += new EventHandler(combo_Validated);
			ComboBox.KeyDown += new KeyEventHandler(combo_KeyDown);
			ComboBox.DropDown += new EventHandler(combo_DropDown);
			ComboBox.TextChanged += new EventHandler(combo_TextChanged);
		}

		/// <summary>
		/// Disposes the drag and drop handler only if it was ever created, and drops the separator
		/// reference before the base class disposes.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (dragDropHandler != null)
			{
				dragDropHandler.Dispose();
			}
			dragDropHandler = null;
			if (_separator != null)
			{
				_separator = null;
			}
			base.Dispose(disposing);
		}

		void combo_Validated(object sender, EventArgs e)
		{
			OnComboTextValidated();
		}

		void combo_TextChanged(object sender, EventArgs e)
		{
			OnComboTextChanged();
		}

		/// <summary>
		/// Text is validated before selection and highlight are cleared, so the validation hook
		/// sees the text as the user left it.
		/// </summary>
		void combo_LostFocus(object sender, EventArgs e)
		{
			OnDropDownValidateText();
			ShowTextUnselected();
			ShowTextNonHighlighted();
		}

		void combo_GotFocus(object sender, EventArgs e)
		{
			if (SelectTextBoxTextOnEnter)
			{
				ShowTextSelected();
			}
			if (HighlightTextBoxOnEnter)
			{
				ShowTextHighlighted();
			}
		}

		/// <summary>
		/// Alt or Ctrl with Down opens the popup and marks the key handled; the early return keeps
		/// that key from OnComboKeyDown. Tab is never passed to OnComboKeyDown.
		/// </summary>
		void combo_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Alt || e.Control)
			{
				if (e.KeyCode == Keys.Down)
				{
					DropDownShowForm();
					e.Handled = true;
					return;
				}
			}
			if (e.KeyCode != Keys.Tab)
			{
				OnComboKeyDown(e);
			}
		}

		void combo_KeyPress(object sender, KeyPressEventArgs e)
		{
			OnComboKeyPress(e);
		}

		void combo_KeyUp(object sender, KeyEventArgs e)
		{
			OnComboKeyUp(e);
		}

		void combo_MouseDown(object sender, MouseEventArgs e)
		{

		}

		/// <summary>
		/// In DropDownList style every click opens the popup; in editable styles a click opens it
		/// only when OpenDropDownOnTextboxClick is set or the native list is currently dropped.
		/// </summary>
		void combo_MouseClick(object sender, MouseEventArgs e)
		{
			if (this.DropDownStyle != ComboBoxStyle.DropDownList)
			{
				if (this.OpenDropDownOnTextboxClick || this.ComboBox.DroppedDown)
				{
					DropDownShowForm();
				}
			}
			else
			{
				DropDownShowForm();
			}
		}

		void combo_DropDown(object sender, EventArgs e)
		{

		}

		void combo_MouseUp(object sender, MouseEventArgs e)
		{

		}

		/// <summary>
		/// Ignored while an open is in progress or a popup is marked showing; the click and
		/// keyboard paths call DropDownShowForm directly and skip this check.
		/// </summary>
		public void ShowDropDown()
		{
			if ((!_isInOpeningDropDown) && (!_isShowingDropDown))
			{
				DropDownShowForm();
			}
		}

		/// <summary>
		/// Only closes the native list through DroppedDown.
		/// </summary>
		public void HideDropDown()
		{
			DroppedDown = false;
		}

		/// <summary>
		/// Order: flag set, before-opening event, data source check, text validation, factory call,
		/// placement, show; the flag is cleared at the end whether or not a popup was shown.
		/// </summary>
		protected void DropDownShowForm()
		{
			_isInOpeningDropDown = true;

			OnPELMETRABeforeDropDownFormOpening();

			if (OnHasDataSource())
			{
				Form parent = this.ComboBox.FindForm();

				OnDropDownValidateText();

				PELMETRADropDownPopupFormBase popupForm = OnPELMETRADropDownCreatePopupForm();

				// The base factory returns null, so this class opens nothing on its own. A
				// subclass must override OnPELMETRADropDownCreatePopupForm to supply the popup.
				if (popupForm != null)
				{
					// Bounds are in the tool strip's coordinates, so the parent converts them to
					// screen coordinates; e.g. Left 40 and Bottom 25 give tool strip point (41,
					// 24), one pixel in from the left edge and one above the bottom.
					Point p = this.Parent.PointToScreen(new Point(this.Bounds.Left + 1, this.Bounds.Bottom - 1));
					popupForm.Location = p;
					// The parent form's TopMost state is saved before the popup is shown on top.
					// OnHandlePELMETRADropDownFormClosed reads it and sets TopMost back to true if
					// it was set.
					_wasParentOnTop = parent.TopMost;
					popupForm.ShowOnTop();
				}
			}

			_isInOpeningDropDown = false;
		}

		/// <summary>
		/// Closes the native list whenever the item loses focus; OnMouseUp below does the same
		/// after a mouse release.
		/// </summary>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			this.DroppedDown = false;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			this.DroppedDown = false;
		}

		protected virtual void OnPELMETRABeforeDropDownFormClosing(PELMETRADropDownFormEventArgs e)
		{
			RaisePELMETRABeforeDropDownFormClosing(this, e);
		}

		/// <summary>
		/// Restores TopMost on the parent form, clears the showing flag and the highlight colour,
		/// then raises the after-closed event in that order.
		/// </summary>
		private void OnHandlePELMETRADropDownFormClosed(EventArgs e)
		{
			Form parent = this.ComboBox.FindForm();
			if (_wasParentOnTop)
			{
				parent.TopMost = true;
			}
			_isShowingDropDown = false;
			ShowTextNonHighlighted();
			OnPELMETRAAfterDropDownFormClosed(e);
		}

		/// <summary>
		/// The flag is set before handlers run, so they already see IsShowingDropDown as true.
		/// </summary>
		private void OnHandlePELMETRADropDownFormOpened(PELMETRADropDownFormEventArgs e)
		{
			_isShowingDropDown = true;
			OnPELMETRAAfterDropDownFormOpened(e);
		}

		private void ApplyReadOnlyChanged()
		{
			this.Enabled = (!_readOnly);
			OnReadOnlyChanged();
		}

		private void ApplyDropDownStyleChanged()
		{
			DropDownStyle = _dropDownStyle;
		}

		/// <summary>
		/// Returns null here; DropDownShowForm then shows nothing.
		/// </summary>
		protected virtual PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm()
		{
			return null;
		}

		protected virtual void OnPELMETRABeforeDropDownFormOpening()
		{
			RaisePELMETRABeforeDropDownFormOpening(this, EventArgs.Empty);
		}

		protected virtual void OnPELMETRAAfterDropDownFormOpened(PELMETRADropDownFormEventArgs e)
		{
			RaisePELMETRAAfterDropDownFormOpened(this, e);
		}

		protected virtual void OnPELMETRAAfterDropDownFormClosed(EventArgs e)
		{
			RaisePELMETRAAfterDropDownFormClosed(this, e);
		}


		protected virtual void OnPELMETRADropDownSelectionChanged()
		{
			RaisePELMETRADropDownSelectionChanged(this, EventArgs.Empty);
		}

		protected virtual void OnDropDownValidateText()
		{
		}

		protected virtual void OnComboTextChanged()
		{
		}

		protected virtual void OnComboTextValidated()
		{
		}

		protected virtual void OnComboKeyUp(KeyEventArgs e)
		{

		}
		protected virtual void OnComboKeyPress(KeyPressEventArgs e)
		{

		}
		protected virtual void OnComboKeyDown(KeyEventArgs e)
		{

		}

		/// <summary>
		/// Returning false skips text validation and popup creation, though the before-opening
		/// event has already been raised.
		/// </summary>
		protected virtual bool OnHasDataSource()
		{
			return true;
		}

		protected virtual void OnBeginInit()
		{

		}

		protected virtual void OnEndInit()
		{

		}

		protected virtual void OnReadOnlyChanged()
		{
			RaiseReadOnlyChanged(this, EventArgs.Empty);
		}

		protected string GetComboBoxText()
		{
			return Text;
		}

		/// <summary>
		/// Text equal to NothingSelectedText gets _nothingSelectedColor. A DropDownList box shows
		/// only list items, so its list is replaced by one entry: SetComboBoxText("Alpha") leaves
		/// Items holding only "Alpha" with SelectedIndex 0.
		/// </summary>
		protected void SetComboBoxText(string yText)
		{
			if (yText == _nothingSelectedText)
			{
				ForeColor = _nothingSelectedColor;
			}
			else
			{
				ForeColor = ForeColor;
			}
			if (DropDownStyle == ComboBoxStyle.DropDownList)
			{
				Items.Clear();
				Items.Add(yText);
				SelectedIndex = 0;
			}
			else
			{
				Text = yText;
			}
		}

		/// <summary>
		/// The flag is set before the event is raised, so handlers read SelectionChangedOccurred as
		/// true.
		/// </summary>
		private void OnHandlePELMETRADropDownSelectionChanged()
		{
			_selectionChangedOccurred = true;
			OnPELMETRADropDownSelectionChanged();
		}

		protected void SetSelectionChangedOccurred(bool yValue)
		{
			_selectionChangedOccurred = yValue;
		}

		/// <summary>
		/// Selects the whole text from position 0 to its length.
		/// </summary>
		protected void ShowTextSelected()
		{
			SelectionStart = 0;
			SelectionLength = Text.Length;
		}

		protected void ShowTextUnselected()
		{
			SelectionLength = 0;
		}

		/// <summary>
		/// Paints the system highlight colour as the background, but only for editable styles.
		/// </summary>
		protected void ShowTextHighlighted()
		{
			if (HighlightTextBoxOnEnter)
			{
				if (DropDownStyle != ComboBoxStyle.DropDownList)
				{
					BackColor = SystemColors.Highlight;
				}
			}
		}

		protected void ShowTextNonHighlighted()
		{
			if (HighlightTextBoxOnEnter)
			{
				if (DropDownStyle != ComboBoxStyle.DropDownList)
				{
					BackColor = SystemColors.Window;
				}
			}
		}

		#endregion Constructors

		#region ISupportInitialize Members

		/// <summary>
		/// Forwards designer initialization to the virtual hooks, which do nothing in this class.
		/// </summary>
		void ISupportInitialize.BeginInit()
		{
			OnBeginInit();
		}

		void ISupportInitialize.EndInit()
		{
			OnEndInit();
		}

		#endregion

		#region IE2KDropDownBase Members

		/// <summary>
		/// Each notice is routed to the matching private handler or virtual hook, so outside
		/// callers can reach these only through the interface.
		/// </summary>
		void IE2KDropDownBase.OnHandlePELMETRADropDownSelectionChanged()
		{
			OnHandlePELMETRADropDownSelectionChanged();
		}

		void IE2KDropDownBase.OnHandlePELMETRADropDownFormOpened(PELMETRADropDownFormEventArgs e)
		{
			OnHandlePELMETRADropDownFormOpened(e);
		}

		void IE2KDropDownBase.OnHandlePELMETRADropDownFormClosing(PELMETRADropDownFormEventArgs e)
		{
			OnPELMETRABeforeDropDownFormClosing(e);
		}

		void IE2KDropDownBase.OnHandlePELMETRADropDownFormClosed(EventArgs e)
		{
			OnHandlePELMETRADropDownFormClosed(e);
		}

		/// <summary>
		/// Always false here, and CurrentParentWidth reports this item's own width.
		/// </summary>
		bool IE2KDropDownBase.LimitPopupToParentWidth
		{
			get
			{
				return false;
			}
		}

		int IE2KDropDownBase.CurrentParentWidth
		{
			get
			{
				return this.Width;
			}
		}

		#endregion
	}
}
