/*
 * Forwards the keyboard, mouse, text and focus events of a borderless text box to its
 * EditableComboRenderer, which does the combo work. Return and Escape are consumed and passed to
 * the renderer, and a double click goes to the renderer instead of the base handler. For two
 * window messages it records which other control held focus and answers 1 without default
 * processing.
 */
namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using CALNETEC.Documentation;
	using CALNETEC.Windows.Forms;

	/// <summary>
	/// The text box part of an editable combo
	/// that is drawn using XP style 
	/// </summary>
	[ToolboxItem(false)]
	[DocumentationExclude]
	public class ComboTextBox : TextBox, IToolbarControl, IDontCallKillFocus
	{
		private EditableComboRenderer renderer;
		internal Control prevControlWithFocus;

		public ComboTextBox(EditableComboRenderer renderer)
		{
			this.renderer = renderer;
			BorderStyle = BorderStyle.None;
			TabStop = false;
			AcceptsReturn = true;
			// Name is set only when the renderer has a bar item, and that item's ID is part of it.
			if (renderer.BarItem != null)
			{
				Name = "comboTextBox" + renderer.BarItem.ID;
			}
		}

		protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
		{
			if (keyData == Keys.Return)
			{
				renderer.HitReturn();
				return true;
			}
			else if (keyData == Keys.Escape)
			{
				renderer.HitEscape();
				return true;
			}
			return base.ProcessDialogKey (keyData);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// On a double click the base handler never sees the mouse down.
			if (e.Clicks == 2)
			{
				renderer.OnDoubleClick();
			}
			else
				base.OnMouseDown (e);
		}

		protected override void OnTextChanged(System.EventArgs e)
		{
			base.OnTextChanged (e);
			renderer.TextBoxValueChanged();
		}

	
		internal void StorePrevFocus()
		{
			IntPtr focus = CALNETEC.Runtime.InteropServices.NativeMethods.GetFocus();
			Control ctrlWithFocus = Control.FromHandle (focus);
			// Skipping this when the box itself has focus keeps the control recorded earlier.
			if (ctrlWithFocus != this)
				prevControlWithFocus = ctrlWithFocus;
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == 0x21 || m.Msg == 0x06)
			{
				StorePrevFocus ();
				// The message is answered here and never reaches the base text box.
				m.Result = (IntPtr)1;
			}
			else
				base.WndProc (ref m);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter (e);
			renderer.TextBoxMouseEnter();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			renderer.TextBoxMouseLeave();
		}

		protected override void OnGotFocus(System.EventArgs e)
		{
			base.OnGotFocus (e);
			renderer.TextBoxGotFocus();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus (e);
			renderer.TextBoxLostFocus();
		}

		/// <summary>
		/// A mouse click outside the control makes the renderer update the text box value.
		/// </summary>
		void IToolbarControl.OnMouseDownOutside()
		{
			renderer.UpdateTextBoxValue();
		}
	}
}
