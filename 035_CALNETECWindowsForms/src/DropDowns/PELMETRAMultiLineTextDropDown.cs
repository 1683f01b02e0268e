/*
 * A drop-down control that holds a multi-line text but shows only its first line in the combo box;
 * the full text is edited in a popup form. Text enters through the SetMultiLineText overloads,
 * either raw, transformed by options or joined from single lines. Each one stores the string,
 * refreshes the combo text and raises MultiLineTextChanged only when the value differs. A typed
 * character does not edit the combo but opens the popup, and the key is remembered so the popup
 * can replay it, while Delete empties the whole text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.DropDowns
{
	public class PELMETRAMultiLineTextDropDown : PELMETRADropDownBase, IE2KMultiLineTextHolder
	{
		#region Props
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("PELMETRADropDown")]
		public PELMETRAMultiLineTextControlSettings MTXEditorControlSettings
		{
			get { return _mtxControlSettings; }
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("PELMETRADropDown")]
		public PELMETRAMultiLineTextCorrectionSettings MTXCorrectionSettings
		{
			// Delegates to the editor settings, so both properties share one settings object.
			get { return MTXEditorControlSettings.MTXCorrectionSettings; }
		}
		#endregion

		#region MLT implementation via IE2KMultiLineTextHolder

		/// <summary>
		/// Handlers are stored in the component's Events list under the private key object below.
		/// </summary>
		[Category("PELMETRAMultiLineText")]
		public event PELMETRAMultiLineTextValueEventHandler MultiLineTextChanged
		{
			add { Events.AddHandler(_eventKeyMultiLineTextChanged, value); }
			remove { Events.RemoveHandler(_eventKeyMultiLineTextChanged, value); }
		}

		/// <summary>
		/// Lets subclasses check whether anyone listens before doing work for the event.
		/// </summary>
		protected bool IsHookedMultiLineTextChanged()
		{
			return Events[_eventKeyMultiLineTextChanged] != null;
		}

		private void RaiseMultiLineTextChanged(object ySender, PELMETRAMultiLineTextValueEventArgs yArgs)
		{
			PELMETRAMultiLineTextValueEventHandler handler = Events[_eventKeyMultiLineTextChanged] as PELMETRAMultiLineTextValueEventHandler;
			if (handler != null)
				handler(ySender, yArgs);
		}

		#region IE2KMultiLineTextHolder implementation

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string MultiLineText
		{
			get { return _multiLineText; }
			set { SetMultiLineText(value); }
		}

		/// <summary>
		/// Null or empty gives false, and so does a single line; for example "a\r\nb" gives true.
		/// </summary>
		public bool IsMultiLineText()
		{
			// Tests the stored multi-line text, not the displayed combo text.
			return !string.IsNullOrEmpty(_multiLineText) && _multiLineText.Contains("\n");
		}

		public string GetFirstLineOfMultiLineText(bool yEllipsis = false)
		{
			return _multiLineText.E2XFirstLine(yEllipsis);
		}


		/// <summary>
		/// The transformed string goes through the single-argument overload, so the combo refresh
		/// and the change event still apply.
		/// </summary>
		public void SetMultiLineText(string yText, PELMETRAMultiLineTransformOptions yOptions)
		{
			SetMultiLineText(

				// Aufbereitung des MLT-Strings nach vorgegebenen Optionen

				PELMETRAMultiLineTextHelpers.TransformMultiLineText(yText, yOptions)
			);
		}

		public void SetMultiLines(IEnumerable<string> yLines)
		{
			SetMultiLineText(

				// neuen MLT-String aus Einzelzeilen zusammensetzen

				PELMETRAMultiLineTextHelpers.BuildMultiLineText(yLines)
			);
		}

		public string[] GetMultiLines(StringSplitOptions yStringSplitOptions = StringSplitOptions.None)
		{
			return PELMETRAMultiLineTextHelpers.GetMultiLines(MultiLineText, yStringSplitOptions);
		}

		public string GetMultiLineText()
		{
			return _multiLineText;
		}

		/// <summary>
		/// The change is computed before assignment. The combo text is refreshed on every call, but
		/// the event fires only on a real change, after the combo already shows the new first line.
		/// Setting "a\nb" twice refreshes twice but raises once.
		/// </summary>
		public void SetMultiLineText(string yText)
		{
			bool changed = _multiLineText != yText;

			_multiLineText = yText;
			OnSetMultiLineText();

			if (changed)
				OnMultiLineTextChanged(new PELMETRAMultiLineTextValueEventArgs(_multiLineText));
		}

		protected virtual void OnMultiLineTextChanged(PELMETRAMultiLineTextValueEventArgs e)
		{
			RaiseMultiLineTextChanged(this, e);
		}

		/// <summary>
		/// The combo shows only the first line, without ellipsis.
		/// </summary>
		protected virtual void OnSetMultiLineText()
		{
			SetComboBoxText(GetFirstLineOfMultiLineText());
		}

		#endregion

		#endregion

		/// <summary>
		/// The key that opened the popup; it is handed to the popup once it has opened and then
		/// cleared.
		/// </summary>
		private KeyEventArgs _lastKeyEventArgs = null;

		private System.ComponentModel.IContainer components;

		private PELMETRAMultiLineTextControlSettings _mtxControlSettings = new PELMETRAMultiLineTextControlSettings();
		private string _multiLineText = "";
		private object _eventKeyMultiLineTextChanged = new object();

		#region Construction/ Disposition

		public PELMETRAMultiLineTextDropDown()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();

			this.Size = new System.Drawing.Size(372, 21);
			this.Name = "PELMETRAMultiLineTextDropDown";

			this.ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Focus

		protected override void OnComboGotFocus(EventArgs e)
		{
			base.OnComboGotFocus(e);

			// MTX can have focus -> avoid RTF focus validation code

			OnGotFocus(e);
		}

		protected override void OnComboLostFocus(EventArgs e)
		{
			base.OnComboLostFocus(e);

			// MTX can lost focus -> avoid RTF focus validation code

			OnLostFocus(e);
		}
		#endregion

		protected override PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm()
		{
			return new PELMETRAMultiLineTextDropDownPopupForm(this);
		}

		/// <summary>
		/// The stored key is replayed once and cleared, so a later open without typing replays
		/// nothing.
		/// </summary>
		protected override void OnPELMETRAAfterDropDownFormOpened(PELMETRADropDownFormEventArgs e)
		{
			base.OnPELMETRAAfterDropDownFormOpened(e);

			if (_lastKeyEventArgs != null)
			{
				((PELMETRAMultiLineTextDropDownPopupForm)e.PopupForm).StuffKeyPress(_lastKeyEventArgs);
				_lastKeyEventArgs = null;
			}
		}

		protected override void OnDropDownValidateText()
		{
			base.OnDropDownValidateText();
		}

		protected override void OnComboTextChanged()
		{
			base.OnComboTextChanged();
		}

		/// <summary>
		/// Return always validates, and Delete validates once the combo text is blank, which
		/// follows from KeyDown clearing the text on Delete.
		/// </summary>
		protected override void OnComboKeyUp(KeyEventArgs e)
		{
			if (IsDisposed || Disposing)
				return;

			base.OnComboKeyUp(e);

			if (e.KeyCode == Keys.Return)
				OnDropDownValidateText();

			if (e.KeyCode == Keys.Delete && StringHelpers.IsNullOrEmptyTrimmed(ComboText))
			{
				OnDropDownValidateText();
			}
		}

		// If a ComboBox receives a character that is not part of the predefined items, the
		// ComboBox will clear the current selection. This prevents the ComboBox from receiving
		// an additional character.

		protected override void OnComboKeyDown(KeyEventArgs e)
		{
			// Delete clears the whole multi-line text rather than one character, and the key is
			// suppressed so the combo does not process it.
			if (e.KeyCode == Keys.Delete)
			{
				SetMultiLineText("");
				e.SuppressKeyPress = true;
			}
			else if (e.KeyCode != Keys.ShiftKey && e.KeyCode != Keys.ControlKey && e.KeyCode != Keys.Menu
					&& e.KeyCode != Keys.Left && e.KeyCode != Keys.Right && e.KeyCode != Keys.Up
					&& e.KeyCode != Keys.Down && e.KeyCode != Keys.Tab && e.KeyCode != Keys.Home
					&& e.KeyCode != Keys.End)
			{
				// Any key other than modifiers, arrows, Tab, Home and End is copied into new args
				// and opens the popup. It is marked handled and suppressed so the combo never
				// receives the character.
				_lastKeyEventArgs = new KeyEventArgs(e.KeyData);	// clones KeyEventArgs

				DropDownShowForm();

				e.Handled = true;
				e.SuppressKeyPress = true;
			}

			base.OnComboKeyDown(e);
		}

		#region Misc

		/// <summary>
		/// Forces a data-changed notification whatever the value; the popup calls it after each
		/// edit.
		/// </summary>
		public void SetDataChanged()
		{
			OnPELMETRADataChangedNotification(PELMETRANotificationEventType.ForcedNotification);
		}
		#endregion
	}
}
