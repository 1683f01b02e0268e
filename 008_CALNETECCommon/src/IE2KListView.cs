using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace CALNETEC.Common
{
	public interface IE2KListView
	{
		int SelectedItemsCount { get; }
		int ItemCount { get; }
		/// <summary>
		/// GetItem indexes up to ItemCount, while GetSelectedItem indexes up to SelectedItemsCount.
		/// </summary>
		ListViewItem GetItem(int yItemIndex);
		ListViewItem GetSelectedItem(int yItemIndex);
		Font Font { get; }

		ColumnHeader GetColumnHeader(int yColumnIndex);
		int ColumnCount { get; }
		IEnumerable GetColumnsHeadersEnumerable();
	}
}
