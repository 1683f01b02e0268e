using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// An item that only shows its text and image, as a label; it cannot be clicked.
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class StaticBarItem : BarItem
	{
		public StaticBarItem()
		{
		}
	}
}
