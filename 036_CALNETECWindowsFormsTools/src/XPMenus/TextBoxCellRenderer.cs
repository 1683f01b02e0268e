/*
 * Renders editable text cells in a menu grid and, through IFocusableRenderer, tells whether a
 * given control belongs to the cell.
 */
using System.Windows.Forms;

using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Grid;
using CALNETEC.Windows.Forms.Tools;
using CALNETEC.Windows.Forms.Tools.XPMenus;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for TextBoxCellRenderer.
	/// </summary>
	internal class TextBoxCellRenderer : GridTextBoxCellRenderer, IFocusableRenderer
	{
		public TextBoxCellRenderer(GridControlBase grid, GridCellModelBase model)
			: base(grid, model)
		{
		}

		#region IFocusableRenderer Members

		bool IFocusableRenderer.IsRelatedControl(Control control)
		{
			// Only the cell's own TextBox editing control counts as related; any other control
			// gives false.
			if (control == this.TextBox)
				return true;
			return false;
		}

		#endregion IFocusableRenderer Members
	}
}
