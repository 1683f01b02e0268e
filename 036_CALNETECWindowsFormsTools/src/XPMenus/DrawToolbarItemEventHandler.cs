using CALNETEC.Windows.Forms.Tools;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for DrawToolbarItemEventHandler.
	/// </summary>
	[DocumentationExclude]
	public delegate void DrawToolbarItemEventHandler(object sender, DrawToolbarItemEventArgs drawItemInfo);
}
