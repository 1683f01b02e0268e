using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	// This is about painting the border on the menu
	// no other reason to abstract this out
	[DocumentationExclude]
	public delegate void SubMenuPaintEventHandler(object sender, SubMenuPaintEventArgs args);
}
