using System.Collections;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Dialog that steps through a list of objects with its previous/next buttons.
	/// </summary>
	public interface IListNavigatorClient
	{
		bool ListNavigatorHasList { get; }
		void ListNavigatorClearList();
		void ListNavigatorSetList(IEnumerable yList);
		object ListNavigatorGetCurrentObject();
		bool ListNavigatorSetObject(object yObject);
	}
}
