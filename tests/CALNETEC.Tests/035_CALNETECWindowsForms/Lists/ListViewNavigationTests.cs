/*
 * Checks when the list navigation helpers allow a move and which row they leave selected, and
 * where an inserted expanded parent puts its child. CreateList fills a ListViewEx with rows "Row0"
 * onward and creates its control before the tests set or read the selection. Each list is disposed
 * at the end of its test.
 */
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.ListNavigation;
using CALNETEC.Windows.Forms.ListViews;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsLists
{
	public class ListViewNavigationTests
	{
		private static ListViewEx CreateList(int yCount)
		{
			ListViewEx list = new ListViewEx();
			for (int i = 0; i < yCount; i++)
				list.Items.Add("Row" + i);
			list.CreateControl();
			return list;
		}

		[Fact]
		public void NavigationNeedsTwoRowsAndPreviousNextNeedASelection()
		{
			using (ListViewEx single = CreateList(1))
			{
				single.Items[0].Selected = true;
				// With one row even Top and End are refused, so navigation needs at least two
				// rows.
				Assert.False(PELMETRAListViewHelpers.CanNavigate(single, PELMETRANavigationDirection.Top));
				Assert.False(PELMETRAListViewHelpers.CanNavigate(single, PELMETRANavigationDirection.End));
			}
			using (ListViewEx list = CreateList(3))
			{
				Assert.True(PELMETRAListViewHelpers.CanNavigate(list, PELMETRANavigationDirection.Top));
				Assert.True(PELMETRAListViewHelpers.CanNavigate(list, PELMETRANavigationDirection.End));
				// Without a selection Previous and Next are refused, while Top and End are
				// allowed.
				Assert.False(PELMETRAListViewHelpers.CanNavigate(list, PELMETRANavigationDirection.Previous));
				Assert.False(PELMETRAListViewHelpers.CanNavigate(list, PELMETRANavigationDirection.Next));
			}
		}

		[Fact]
		public void PreviousWorksFromTheFirstAndNextFromTheLastSelectedRow()
		{
			using (ListViewEx list = CreateList(3))
			{
				list.Items[0].Selected = true;
				list.Items[2].Selected = true;
				// Previous is judged from the first selected row and Next from the last. Row 0 has
				// nothing before it and row 2 nothing after it, so both are refused.
				Assert.False(PELMETRAListViewHelpers.CanNavigate(list, PELMETRANavigationDirection.Previous));
				Assert.False(PELMETRAListViewHelpers.CanNavigate(list, PELMETRANavigationDirection.Next));

				list.Items[2].Selected = false;
				// With only row 0 selected, Next is allowed again.
				Assert.True(PELMETRAListViewHelpers.CanNavigate(list, PELMETRANavigationDirection.Next));
			}
		}

		[Fact]
		public void NavigateLeavesExactlyOneRowSelected()
		{
			using (ListViewEx list = CreateList(4))
			{
				list.Items[1].Selected = true;
				list.Items[2].Selected = true;

				// With rows 1 and 2 selected, Next moves on from the last selected row to 3 and
				// clears the others, leaving one selection.
				PELMETRAListViewHelpers.Navigate(list, PELMETRANavigationDirection.Next);
				Assert.Equal(new[] { 3 }, Indices(list));

				// Previous from 3 goes to 2.
				PELMETRAListViewHelpers.Navigate(list, PELMETRANavigationDirection.Previous);
				Assert.Equal(new[] { 2 }, Indices(list));

				PELMETRAListViewHelpers.Navigate(list, PELMETRANavigationDirection.Top);
				Assert.Equal(new[] { 0 }, Indices(list));

				PELMETRAListViewHelpers.Navigate(list, PELMETRANavigationDirection.End);
				Assert.Equal(new[] { 3 }, Indices(list));

				// At the end there is no next row: the selection stays.
				PELMETRAListViewHelpers.Navigate(list, PELMETRANavigationDirection.Next);
				Assert.Equal(new[] { 3 }, Indices(list));
			}
		}

		[Fact]
		public void InsertedExpandedParentKeepsItsChildrenBelowAndRemovingNoRowsKeepsTheList()
		{
			using (PELMETRAListView list = new PELMETRAListView())
			{
				list.CreateControl();
				list.PELMETRAAddListViewItem(new PELMETRAListViewItem("last"));
				PELMETRAListViewItem parent = new PELMETRAListViewItem("parent");
				parent.ItemAdd(new PELMETRAListViewItem("child"));
				parent.SetExpandedSimple(true);

				// Inserting the expanded parent at index 0 places its child directly after it,
				// ahead of "last".
				list.PELMETRAAddListViewItem(parent, 0);
				// Nothing is selected, so removing the selected items leaves all three rows in
				// place.
				list.PELMETRARemoveSelectedItems();

				Assert.Equal(new[] { "parent", "child", "last" }, list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
			}
		}

		private static int[] Indices(ListViewEx yList)
		{
			// Copies SelectedIndices into an int array so it can be compared with an expected
			// array.
			return yList.SelectedIndices.Cast<int>().ToArray();
		}
	}
}
