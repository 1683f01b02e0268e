using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Collections;
using CALNETEC.Drawing;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	[DocumentationExclude]
	public interface IBarItemContainer
	{
		/// <summary>
		/// Group markers are set or removed per item, and IsGroupBeginning tests for one.
		/// </summary>
		void BeginGroupAt(BarItem barItem);
		void RemoveGroupAt(BarItem barItem);
		bool IsGroupBeginning(BarItem barItem);
		void RemoveItem(BarItem item);
        BarItems Items { get; }
        BarManager Manager { get; }
	}

	// this preserves the api - of having to implement just one interface to use the
	// layout helpers on a bar -- looks like a TriTier design
	internal interface IBarItemContainerControl
	{
		/// <summary>
		/// Maps between items and screen areas in the control's coordinates; HitTest takes those
		/// coordinates.
		/// </summary>
		Rectangle GetBoundsOf(BarItem item);

		BarItem HitTest(int x, int y);

		AccessibleStates GetAccessibilityState(BarItem item);
	}
}
