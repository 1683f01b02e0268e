namespace CALNETEC.Windows.Forms.TextBoxes
{
	/// <summary>
	/// Marks a control that opens the multi-line text dialog for its text; the dialog's text
	/// control takes it as its parent, e.g. to reach its document tag menu provider.
	/// </summary>
	public interface IE2KDialogEditMultiLineTextHostControl
	{
	}
}
