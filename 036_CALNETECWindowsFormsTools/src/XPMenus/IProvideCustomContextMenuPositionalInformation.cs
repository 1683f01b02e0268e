using System.Drawing;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// A control that tells where its context menu opens when the menu is called up from the
	/// keyboard (Shift+F10).
	/// </summary>
	public interface IProvideCustomContextMenuPositionalInformation
	{
		/// <summary>
		/// The position in client coordinates.
		/// </summary>
		Point GetMenuPositionForKeyboardInvoke();
	}
}
