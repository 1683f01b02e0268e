/*
 * Supplies the menu grid's shortcut-key cell renderer; it overrides nothing, so these cells paint
 * as plain static grid cells.
 */
using System.Windows.Forms;

using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Grid;
using CALNETEC.Windows.Forms.Tools;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for ShortcutCellRenderer.
	/// </summary>
	internal class ShortcutCellRenderer : GridStaticCellRenderer
	{
		public ShortcutCellRenderer(GridControlBase grid, GridCellModelBase model)
			: base(grid, model)
		{
		}
	}
}
