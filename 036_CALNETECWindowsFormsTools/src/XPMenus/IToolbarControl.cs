using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for IToolbarControl.
	/// </summary>
	[DocumentationExclude]
	public interface IToolbarControl
	{
		/// <summary>
		/// Called on a mouse press outside the toolbar.
		/// </summary>
		void OnMouseDownOutside();
	}
}
