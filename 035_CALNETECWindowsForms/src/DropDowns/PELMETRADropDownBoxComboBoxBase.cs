using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.DropDowns
{
	/// <summary>
	/// Combo-style drop down that keeps its own item list and selection index and edits text
	/// through a child text box instead of a native combo.
	/// </summary>
	public class PELMETRADropDownBoxComboBoxBase : PELMETRADropDownBoxBase
	{
		#region Private Fields

		private readonly object _eventKeySelectionChangeCommitted = new object();
		private readonly object _eventKeySelectedIndexChanged = new object();
		
		protected ComboBoxStyle _dropDownStyle = ComboBoxStyle.DropDown;

		private List<object> _items = new List<object>();
		private int _selectedIndex = -1;

		private PELMETRATextBox txtInput = null;

		#endregion Private Fields

		#region Public Events

		[Category("PELMETRADropDownComboBox")]
		public event EventHandler SelectionChangeCommitted
		{
			add { Events.AddHandler(_eventKeySelectionChangeCommitted, value); }
			remove { Events.RemoveHandler(_eventKeySelectionChangeCommitted, value); }
		}

		protected bool IsHookedSelectionChangeCommitted()
		{
			// Check Count to see if any hook registered for event, if not do not fire event
			return (Events[_eventKeySelectionChangeCommitted] != null);
		}

		private void RaiseSelectionChangeCommitted(object ySender, EventArgs yArgs)
		{
			// Raise event handlers that have been registered for this event on this control
			EventHandler yHandler = Events[_eventKeySelectionChangeCommitted] as EventHandler;
			if (yHandler != null)
				yHandler(ySender, yArgs);
		}

		[Category("PELMETRADropDownComboBox")]
		public event EventHandler SelectedIndexChanged
		{
			add { Events.AddHandler(_eventKeySelectedIndexChanged, value); }
			remove { Events.RemoveHandler(_eventKeySelectedIndexChanged, value); }
		}

		protected bool IsHookedSelectedIndexChanged()
		{
			// Check Count to see if any hook registered for event, if not do not fire event
			return (Events[_eventKeySelectedIndexChanged] != null);
		}

		private void RaiseSelectedIndexChanged(object ySender, EventArgs yArgs)
		{
			// Raise event handlers that have been registered for this event on this control
			EventHandler yHandler = Events[_eventKeySelectedIndexChanged] as EventHandler;
			if (yHandler != null)
				yHandler(ySender, yArgs);
		}

		#endregion Public Events

		#region Protected property overrides

		protected override Padding DefaultPadding
		{
			get { return new Padding(3); }
		}
		
		protected override Color GetDefaultBorderColor()
		{
			return Color.DimGray;
		}

		protected override PELMETRADropDownBoxDrawStyles GetDefaultDropDownBoxSyles()
		{
			return PELMETRADropDownBoxDrawStyles.None;
		}
		#endregion Protected property overrides

		#region Protected virtual functions

		protected override bool OnDropDownPortionVisible()
		{
			// If the combo box's style is Simple, then the list portion of the combo box is always visible
			// and no drop down portion is needed
			return (_dropDownStyle != ComboBoxStyle.Simple);
		}
		protected override bool OnDropDownPortionBordered()
		{
			// Border only for non list style
			return (_dropDownStyle == ComboBoxStyle.DropDown);
		}

		protected override bool OnDropDownFullHighlight()
		{
			// Full highlight for list drop down only
			return (_dropDownStyle == ComboBoxStyle.DropDownList);
		}

		protected override void OnClientRectangleChanged()
		{
			base.OnClientRectangleChanged();

			// Chain the textbox to the client
			if (txtInput != null)
			{
				// Keeps the child box inside the client portion whenever the client area moves or
				// resizes.
				txtInput.Bounds = ClientPortionRectangle;
			}
		}

		protected override void OnSetFocus()
		{
			// Move focus to display textbox instead of combo, unless it is hidden for list style
			if (_dropDownStyle != ComboBoxStyle.DropDownList)
				txtInput.Focus();
			else
				base.OnSetFocus();
		}

		protected override void OnHandleKeyDown(KeyEventArgs e)
		{
			base.OnHandleKeyDown(e);

			// Keys.Down with any modifier is a different KeyData value and is not stepped here.
			if (e.KeyData == Keys.Down)
			{
				if (Items.Count > 0)
				{
					// Always eat Down pressed
					e.Handled = true;
					e.SuppressKeyPress = true;

					// Advance to next item in the list
					if (SingleSelectItem(SelectedIndex + 1, false))
					{
						// Fire user code now that the user has made a 'final' selection from the drop list
						OnSelectionChangeCommitted(EventArgs.Empty);
					}
				}
			}
			else if (e.KeyData == Keys.Up)
			{
				if (Items.Count > 0)
				{
					// Always eat Up pressed
					e.Handled = true;
					e.SuppressKeyPress = true;

					// Move back to previous item in the list
					if (SingleSelectItem(SelectedIndex - 1, false))
					{
						// Fire user code now that the user has made a 'final' selection from the drop list
						OnSelectionChangeCommitted(EventArgs.Empty);
					}
				}
			}
		}

		protected override void OnHandleKeyUp(KeyEventArgs e)
		{
			base.OnHandleKeyUp(e);
		}

		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			// Pass on event to any registered delegates
			RaiseSelectedIndexChanged(this, e);
		}

		protected virtual void OnSelectionChangeCommitted(EventArgs e)
		{
			// Pass on event to any registered delegates
			RaiseSelectionChangeCommitted(this, e);
		}

		protected virtual void SelectAllText()
		{
			// Let the textbox know
			txtInput.SelectAll();
		}

		protected virtual ComboBoxStyle GetDefaultDropDownStyle()
		{
			return ComboBoxStyle.DropDown;
		}
		#endregion Protected virtual functions

		// This class essentially fakes out the combo box but gives back one draw surface and we do the text rendering
		// ourselves and do not use any combo specific routines.
		#region Public Properties

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRATextBox NativeTextBox
		{
			get { return txtInput; }
		}

		private void EnsureTextBox()
		{
			// Already got one
			if (txtInput == null)
			{
				// Create actual native text box for editing
				txtInput = new PELMETRATextBox();
				txtInput.BorderStyle = BorderStyle.None;
				txtInput.Name = "txtInput";
				txtInput.TabIndex = 0;
				txtInput.SelectOnEnter = true;
				txtInput.GotFocus += txtInput_GotFocus;
				txtInput.LostFocus += txtInput_LostFocus;

				// Extra events to process redraw on text used as display only
				txtInput.KeyUp += txtInput_KeyUp;
				txtInput.KeyDown += txtInput_KeyDown;
				txtInput.MouseEnter += txtInput_MouseEnter;
				
				// Show
				Controls.Add(txtInput);
			}
		}

		private void txtInput_KeyDown(object sender, KeyEventArgs e)
		{
			// Re-direct to the same processing we do when we intercept a key down
			// in the parent drop down control.
			OnHandleKeyDown(e);
		}

		private void txtInput_KeyUp(object sender, KeyEventArgs e)
		{
			// Re-direct to the same processing we do when we intercept a key up
			// in the parent drop down control.
			OnHandleKeyUp(e);
		}
		
		private void txtInput_MouseEnter(object sender, EventArgs e)
		{
			// Force redraw to get around slow painting issue when we are always in edit mode
			Invalidate();
		}

		private void txtInput_GotFocus(object sender, EventArgs e)
		{
			// Get rid of any redraw rendering issues when control is being edited
			Invalidate();

			// Fire base control event with ourselves as sender
			OnGotFocus(EventArgs.Empty);
		}

		private void txtInput_LostFocus(object sender, EventArgs e)
		{
			// Get rid of any redraw rendering issues after text editing
			Invalidate();

			// Fire base control event with ourselves as sender
			OnLostFocus(EventArgs.Empty);
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRADropDownBox")]
		[DefaultValue("")]
		public override string Text
		{
			get { return (txtInput != null) ? txtInput.Text : base.Text; }
			set
			{
				// Update base
				base.Text = value;

				// Redirect to our real text box
				EnsureTextBox();
				txtInput.Text = value;
			}
		}

		public override string PromptText
		{
			get { return base.PromptText; }
			set
			{
				// Update base
				base.PromptText = value;

				// Redirect to our real text box
				EnsureTextBox();
				txtInput.PromptText = value;	
			}
		}

		protected void XShowDropDownStyle()
		{
			// Marshals to the UI thread because it changes child visibility and draw styles.
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(XShowDropDownStyle));
				return;
			}

			EnsureTextBox();

			switch (_dropDownStyle)
			{
				case ComboBoxStyle.DropDown:
					DropDownBoxStyles = PELMETRADropDownBoxDrawStyles.DrawDropDownPortion;
					txtInput.Visible = true;
					break;
				case ComboBoxStyle.DropDownList:
					DropDownBoxStyles = PELMETRADropDownBoxDrawStyles.RenderTextInOnPaint |
					                    PELMETRADropDownBoxDrawStyles.RenderPromptTextInOnPaint |
					                    PELMETRADropDownBoxDrawStyles.RenderFocusRectangle |
					                    PELMETRADropDownBoxDrawStyles.DrawFullBoundsHighlight;
					// DropDownList paints text itself through the render flags, so the editable
					// box is hidden.
					txtInput.Visible = false;
					break;
				default:
					DropDownBoxStyles = PELMETRADropDownBoxDrawStyles.None;
					txtInput.Visible = true;
					break;
			}
		}

		#endregion Public Properties

		#region Public Items Collection

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<object> Items
		{
			get { return _items; }
		}

		#endregion Public Items Collection

		#region Public Selected Index/Item Helper Code

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedIndex
		{
			get { return _selectedIndex; }

			// Make private so we control all updates via SingleSelectItem call
			private set
			{
				// Store value for later recall
				_selectedIndex = value;

				// Fire event, go regardless of hook status
				OnSelectedIndexChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Selects yIndex and shows its ToString text, or clears when out of range and
		/// yClearIfNotFound is set. Returns true only when SelectedIndex ends up different, e.g.
		/// index 2 to 3 gives true; stepping past the last item with clearing off leaves 3 and
		/// gives false.
		/// </summary>
		public bool SingleSelectItem(int yIndex, bool yClearIfNotFound = true)
		{
			// Capture starting state
			int intStart = SelectedIndex;

			// Load well known if present otherwise clear
			if ((yIndex >= 0) && (yIndex < Items.Count))
			{
				// Index is set before Text, so SelectedIndexChanged handlers still see the old
				// text.
				SelectedIndex = yIndex;
				Text = Items[yIndex].ToString();

				// Select the whole text in the text box
				SelectAllText();
			}
			else
			{
				// Clear current settings
				if (yClearIfNotFound)
					ClearSelectItem();
			}

			// Return pass\fail on item index change
			return (SelectedIndex != intStart);
		}

		public void ClearSelectItem()
		{
			// Have none selected
			SelectedIndex = -1;
			Text = "";
		}

		#endregion Public Selected Index/Item Helper Code

		public PELMETRADropDownBoxComboBoxBase()
		{
			// Style must be read before XShowDropDownStyle runs below, since that switch depends
			// on it.
			_dropDownStyle = GetDefaultDropDownStyle();

			// Basic UI setup
			InitializeComponent();

			if (CALNETECRunMode.Active)
			{
                // Show drop down box style
                XShowDropDownStyle();
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// Applied again at load so a style changed after construction takes effect.
			if (CALNETECRunMode.Active)
			{
                // Show drop down box style
				XShowDropDownStyle();
			}
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// PELMETRADropDownComboBoxBase
			// 
			this.Name = "PELMETRADropDownComboBoxBase";
			this.Size = new System.Drawing.Size(153, 19);
			this.ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
