/*
 * Supplies the menu grid's text cell renderer; it overrides nothing, so text cells draw exactly as
 * static grid cells.
 */
using System.Windows.Forms;

using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Grid;
using CALNETEC.Windows.Forms.Tools;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for MenuTextCellRenderer.
	/// </summary>
	internal class MenuTextCellRenderer : GridStaticCellRenderer
	{
		public MenuTextCellRenderer(GridControlBase grid, GridCellModelBase model)
			: base(grid, model)
		{
		}
	}

}
