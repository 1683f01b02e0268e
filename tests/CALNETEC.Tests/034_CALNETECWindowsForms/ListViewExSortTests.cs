/*
 * Tests ListViewEx sorting. Each column's registered sorter type sets the comparison, Descending
 * flips the order, equal keys keep their order and empty text sorts first. It also checks the
 * per-column sort rank: later sorts push earlier ones down and ClearSort resets all ranks.
 * ListViewSettingsBase.AddSortedColumn ranks a new column first, and a HandleSort handler can take
 * over the reordering.
 */
using System.Windows.Forms;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.LVSettings;
using Xunit;

namespace CALNETEC.Tests.WindowsForms
{
	public class ListViewExSortTests
	{
		private static ListViewEx CreateList(params string[][] yRows)
		{
			ListViewEx list = new ListViewEx();
			list.Columns.Add("A");
			list.Columns.Add("B");
			foreach (string[] row in yRows)
			{
				list.Items.Add(new ListViewItem(row));
			}
			return list;
		}

		/// <summary>
		/// Joins the column's texts with commas in current item order, so a single string assert
		/// checks the whole order.
		/// </summary>
		private static string ColumnText(ListViewEx yList, int yColumn)
		{
			string result = "";
			for (int i = 0; i < yList.Items.Count; i++)
			{
				result += (i > 0 ? "," : "") + yList.Items[i].SubItems[yColumn].Text;
			}
			return result;
		}

		[Fact]
		public void ColumnSorterTypeDecidesTheOrderAndTheOrderFlips()
		{
			using (ListViewEx list = CreateList(new[] { "10", "1.10" }, new[] { "9", "1.9" }, new[] { "100", "1.2" }))
			{
				list.Sorters.Add(new ListViewExSorter(0, ListViewExSortType.NumericSort));
				list.Sorters.Add(new ListViewExSorter(1, ListViewExSortType.VersionSort));

				list.Sort(0, SortOrder.Ascending);
				// The numeric sorter compares values, giving 9,10,100 where plain text order would
				// give 10,100,9.
				Assert.Equal("9,10,100", ColumnText(list, 0));
				list.Sort(0, SortOrder.Descending);
				Assert.Equal("100,10,9", ColumnText(list, 0));
				list.Sort(1, SortOrder.Ascending);
				// The version sorter compares parts as numbers: 1.2 < 1.9 < 1.10 because 2 < 9 <
				// 10 in the second part.
				Assert.Equal("1.2,1.9,1.10", ColumnText(list, 1));

				Assert.Equal(1, list.SortedColumn);
				Assert.Equal(SortOrder.Ascending, list.GetColumnSortOrder(1));
			}
		}

		[Fact]
		public void EqualKeysKeepTheirOrderAndEmptyTextComesFirst()
		{
			// No sorter is registered in this test. The expected result shows text order with
			// empty text first and the two "x" rows in their original order.
			using (ListViewEx list = CreateList(new[] { "x", "first" }, new[] { "", "empty" }, new[] { "x", "second" }, new[] { "a", "third" }))
			{
				list.Sort(0, SortOrder.Ascending);

				Assert.Equal("empty,third,first,second", ColumnText(list, 1));
			}
		}

		[Fact]
		public void SortRankFollowsTheLatestSortUntilCleared()
		{
			using (ListViewEx list = CreateList(new[] { "b", "1" }, new[] { "a", "2" }))
			{
				list.Sort(1, SortOrder.Ascending);
				list.Sort(0, SortOrder.Descending);

				// The latest sort, on column 0, gets rank 0, and the earlier sort on column 1
				// drops to rank 1.
				Assert.Equal(0, list.GetColumnSortOrderOrder(0));
				Assert.Equal(1, list.GetColumnSortOrderOrder(1));

				list.ClearSort();
				Assert.Equal(-1, list.GetColumnSortOrderOrder(0));
				Assert.Equal(-1, list.SortedColumn);
				Assert.Equal(SortOrder.None, list.GetColumnSortOrder(1));
			}
		}

		[Fact]
		public void AddedSortColumnComesFirstAndTheOthersMoveDown()
		{
			ListViewSettingsBase settings = new ListViewSettingsBase();
			for (int i = 0; i < 3; i++)
			{
				settings.Columns[i].PhysicalIndex = i;
			}
			settings.Columns[1].Sorted = true;
			settings.Columns[1].SortOrder = SortOrder.Ascending;
			settings.Columns[1].SortOrderOrder = 0;
			settings.Columns[2].Sorted = true;
			settings.Columns[2].SortOrder = SortOrder.Descending;
			settings.Columns[2].SortOrderOrder = 1;

			// Columns 1 and 2 held ranks 0 and 1. Adding column 0 takes rank 0 and moves them to 1
			// and 2.
			settings.AddSortedColumn(0, SortOrder.Ascending);

			Assert.Equal(0, settings.Columns[0].SortOrderOrder);
			Assert.Equal(1, settings.Columns[1].SortOrderOrder);
			Assert.Equal(2, settings.Columns[2].SortOrderOrder);
		}

		[Fact]
		public void HandledSortLeavesTheItemsToTheHandler()
		{
			using (ListViewEx list = CreateList(new[] { "b", "1" }, new[] { "a", "2" }))
			{
				int handledColumn = -1;
				list.HandleSort += delegate(object sender, ListViewExSortHandledEventArgs e)
				{
					handledColumn = e.SortColumn;
					e.Handled = true;
				};

				list.Sort(0, SortOrder.Ascending);

				Assert.Equal(0, handledColumn);
				// The handler set Handled, so the items stay b,a, yet the column still records
				// Ascending as its sort order.
				Assert.Equal("b,a", ColumnText(list, 0));
				Assert.Equal(SortOrder.Ascending, list.GetColumnSortOrder(0));
			}
		}
	}
}
