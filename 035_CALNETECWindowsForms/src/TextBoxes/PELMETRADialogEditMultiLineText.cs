using System;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	/// <summary>
	/// The multi-line text editor dialog opened by a text control for its text. The form settings
	/// give caption, image and whether closing with changed text asks first.
	/// </summary>
	public class PELMETRADialogEditMultiLineText : PELMETRADialogMultiLineTextEditor
	{
		private string _originalText;
		private PELMETRAMultiLineTextEditorFormSettings _formSettings;

		public PELMETRADialogEditMultiLineText(string yText, IE2KDialogEditMultiLineTextHostControl yHostControl)
			: base()
		{
			SetMultiLineText(yText);
			_originalText = MultiLineText;
			MTXTextControl.SetParentTextPopupControl(yHostControl);
		}

		/// <summary>
		/// An empty caption keeps the dialog's own caption and image.
		/// </summary>
		public void SetupDialog(PELMETRAMultiLineTextEditorFormSettings yFormSettings, PELMETRAContextMenuStrip yContextMenuStrip)
		{
			_formSettings = yFormSettings;
			if (!string.IsNullOrEmpty(yFormSettings.FormCaption))
			{
				PELMETRASetCaptionAndIcon(yFormSettings.FormCaption, yFormSettings.FormImageKeyName);
			}
			if (yContextMenuStrip != null)
			{
				MTXTextControl.MTX.ContextMenuStrip = yContextMenuStrip;
			}
		}

		/// <summary>
		/// With changed text, OK asks when ConfirmSaveChanges is set and any other close asks when
		/// ConfirmDiscardChanges is set; an answer other than Yes keeps the dialog open.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (e.Cancel || _formSettings == null || MultiLineText == _originalText)
			{
				return;
			}
			string question = null;
			if (DialogResult == DialogResult.OK)
			{
				if (_formSettings.ConfirmChangesMode.HasFlag(PELMETRADialogConfirmChangesMode.ConfirmSaveChanges))
				{
					question = string.IsNullOrEmpty(_formSettings.ConfirmSaveText) ? "Sollen die Änderungen übernommen werden?" : _formSettings.ConfirmSaveText;
				}
			}
			else if (_formSettings.ConfirmChangesMode.HasFlag(PELMETRADialogConfirmChangesMode.ConfirmDiscardChanges))
			{
				question = string.IsNullOrEmpty(_formSettings.ConfirmDiscardText) ? "Sollen die Änderungen verworfen werden?" : _formSettings.ConfirmDiscardText;
			}
			if (question != null && PELMETRADialogQuestion.Show(this, question, false) != DialogResult.Yes)
			{
				e.Cancel = true;
			}
		}
	}
}
