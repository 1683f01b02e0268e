using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for IRequiresControl.
	/// </summary>
	[DocumentationExclude]
	public interface IRequiresControl
	{
		object Value{get;set;}
		/// <summary>
		/// MinWidth is the minimum width the hosted control needs.
		/// </summary>
		int MinWidth{get;}
	}
}
