/*
 * Two parent item styles, where zero, the default value, is Default.
 */
namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	public enum ParentBarItemStyle
	{
		Default, DropDown
	}
}
