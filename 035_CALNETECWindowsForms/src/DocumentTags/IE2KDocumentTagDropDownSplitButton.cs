using System.Drawing;
using CALNETEC.Windows.Forms.DropDowns;

namespace CALNETEC.Windows.Forms.DocumentTags
{
	/// <summary>
	/// Split button whose popup asks it for the available tags and hands the selected tag back.
	/// </summary>
	public interface IE2KDocumentTagDropDownSplitButton : IE2KDropDownBase
	{
		void OnPELMETRAGetAvailableDocumentTagList(PELMETRADocumentTagListEventArgs e);
		void OnPELMETRADocumentTagSelected(PELMETRADocumentTagSelectedEventArgs e);
		/// <summary>
		/// The button's bounds in screen coordinates.
		/// </summary>
		Rectangle GetClientRectangle();
	}
}
