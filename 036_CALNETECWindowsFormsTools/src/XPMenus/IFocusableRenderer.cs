/*
 * Internal check for whether a given control belongs to this renderer.
 */
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	internal interface IFocusableRenderer
	{
		bool IsRelatedControl(Control control);
	}
}
