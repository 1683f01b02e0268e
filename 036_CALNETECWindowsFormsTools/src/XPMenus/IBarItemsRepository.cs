using System.Collections;
using System.Windows.Forms;
using CALNETEC.Collections;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// The repository contains all items, categories, images etc.
	/// for the customize dialog.
	/// </summary>
	public interface IBarItemsRepository
	{
        /// <summary>
        /// Source data for the customize dialog.
        /// </summary>
        BarItems Items { get; }
        Bars Bars { get; }
        ArrayList Categories { get; }
		/// <summary>
		/// Categories listed here are skipped in the customize dialog.
		/// </summary>
		IntList CategoriesToIgnoreInCustDialog { get; }
        ImageList ImageList { get; }
        ImageList LargeImageList { get; }
	}
}
