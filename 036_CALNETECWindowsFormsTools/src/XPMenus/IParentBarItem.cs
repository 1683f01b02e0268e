using System.Windows.Forms;
using CALNETEC.Documentation;
namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for IParentBarItem.
	/// </summary>
	[DocumentationExclude]
	public interface IParentBarItem
	{
		/// <summary>
		/// Chooses between the default and dropdown styles.
		/// </summary>
		ParentBarItemStyle ParentStyle{get;set;}
	}
}
