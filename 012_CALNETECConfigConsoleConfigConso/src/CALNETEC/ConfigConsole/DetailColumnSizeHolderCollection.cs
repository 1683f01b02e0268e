using System;

namespace CALNETEC.ConfigConsole
{
	/// <summary>
	/// The column widths of one detail view, saved with DetailViewSizeHolder.
	/// </summary>
	[Serializable]
	public sealed class DetailColumnSizeHolderCollection : System.Collections.CollectionBase
	{
		private string _viewName = string.Empty;

		public DetailColumnSizeHolderCollection(string yViewName)
		{
			_viewName = yViewName;
		}
	}
}
