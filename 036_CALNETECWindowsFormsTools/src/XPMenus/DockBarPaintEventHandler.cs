/*
 * Paint event signature for dock bars, marked Browsable(false) and DocumentationExclude.
 */
using System.ComponentModel;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	[Browsable(false)]
	[DocumentationExclude]
	public delegate void DockBarPaintEventHandler(object sender, DockBarPaintEventArgs args);
}
