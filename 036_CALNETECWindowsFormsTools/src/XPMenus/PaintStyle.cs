/*
 * Item paint styles numbered from zero, so the default value is Default.
 */
namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	public enum PaintStyle
	{
		Default, TextOnly, TextOnlyInMenus, ImageAndText
	}
}
