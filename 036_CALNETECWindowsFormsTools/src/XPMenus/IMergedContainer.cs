using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for IMergedContainer.
	/// </summary>
	[DocumentationExclude]
	public interface IMergedContainer
	{
		/// <summary>
		/// Reports whether menu merging hides an item.
		/// </summary>
		bool IsItemHiddenByMerge(BarItem item);
	}
}
