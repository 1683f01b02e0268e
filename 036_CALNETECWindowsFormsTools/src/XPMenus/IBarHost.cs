using System.Windows.Forms;

using CALNETEC.Windows.Forms.Tools;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Receives bar resize notifications and passes menu keyboard navigation on to the host.
	/// </summary>
	[DocumentationExclude]
	public interface IBarHost
	{
		// the host is notified whenever a bar get resized. Toolbars arranged inside
		// a docked ToolWindowManger will want to change their size accordingly
		// a partial toolbar might also want to change bounds according.
		void OnBarBoundsChanged();

		// keyboard navigation can navigate host as well as the bar if the 
		// number of menu children of the bar is less than 2
		void MoveMenuNavigation(bool forward);
	}
}
