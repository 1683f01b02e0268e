using System.Drawing;

namespace CALNETEC.Windows.Forms.Documents
{
	/// <summary>
	/// Colour split button as its popup sees it: which colour it picks and the colour picked.
	/// </summary>
	public interface IE2KDocumentColorSplitButton
	{
		PELMETRADocumentColorSplitButton.ColorSelectionType SelectionType { get; }
		Color SelectedColor { get; set; }
	}
}
