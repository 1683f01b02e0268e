/*
 * Declares a drag-and-drop tracking surface that hit-tests bar items, places drop cues and checks
 * whether an item may drop.
 */
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for IDndTrackingControl.
	/// </summary>
	[DocumentationExclude]
	public interface IDndTrackingControl
	{
        bool DesignMode { get;}
		/// <summary>
		/// beforeOrAfter is ref, so the hit test also reports which side of the returned item was
		/// hit.
		/// </summary>
		BarItem HitTestBarItem(System.Drawing.Point mousePosition, ref bool beforeOrAfter);
        System.Windows.Forms.Control GetControl();
		Rectangle GetCueRect(BarItem barItem, bool beforeOrAfter);
		bool CanDropItem(BarItem item);
	}
}
