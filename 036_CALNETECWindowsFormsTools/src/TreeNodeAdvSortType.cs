/*
 * Keys to sort tree nodes by: text, tag or checkbox.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public enum TreeNodeAdvSortType
	{
		Text,
		Tag,
		CheckBox

	}
}
