/*
 * A collapsible panel type that adds nothing to its base class; its second constructor passes the
 * initial state and expanded size straight to the base.
 */
using System.Drawing;
using CALNETEC.Windows.Forms.Collapsibles;

namespace CALNETEC.Windows.Forms.Panels
{
	public class E2KHCollapsibleGroupPanel : E2KHCollapsiblePanelBase
	{
		public E2KHCollapsibleGroupPanel()
		{ }

		public E2KHCollapsibleGroupPanel(PELMETRACollapsibleState yPanelState, Size yExpandedSize)
			: base(yPanelState, yExpandedSize)
		{ }
	}
}
