/*
 * Tests ListViewBasisVirtualItemCollection. Items are found by position, by the ID on their Tag
 * and by Name, and those lookups stay right after inserts and removals. Assigning by ID replaces a
 * row, and sorting is stable.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using Xunit;

namespace CALNETEC.Tests.WindowsForms
{
	public class ListViewBasisVirtualItemCollectionTests
	{
		/// <summary>
		/// Gives each item a Guid through IIDTaintedObject on its Tag, which is the ID that
		/// IndexOfID and the Guid indexer resolve in these tests.
		/// </summary>
		private class Tagged : IIDTaintedObject
		{
			public Tagged(Guid yID)
			{
				ID = yID;
			}

			public Guid ID { get; private set; }
		}

		private static ListViewItem Item(string yKey, Guid yID)
		{
			ListViewItem item = new ListViewItem(yKey);
			item.Name = yKey;
			item.Tag = new Tagged(yID);
			return item;
		}

		[Fact]
		public void IndexesByItemIDAndKeyFollowInsertsAndRemovals()
		{
			Guid idA = Guid.NewGuid();
			Guid idB = Guid.NewGuid();
			Guid idC = Guid.NewGuid();
			using (ListViewBasisVirtualItemCollection items = new ListViewBasisVirtualItemCollection())
			{
				ListViewItem a = Item("a", idA);
				items.Add(a);
				items.Add(Item("b", idB));
				// A negative index is clamped to 0, so "c" lands first and a and b shift to
				// positions 1 and 2.
				Assert.Equal(0, items.Insert(-5, Item("c", idC)));

				Assert.Equal(1, items.IndexOf(a));
				Assert.Equal(2, items.IndexOfID(idB));
				Assert.Equal(0, items.IndexOfKey("c"));

				// Removing "c" at position 0 shifts a back to 0 and b to 1, and c's ID no longer
				// resolves, giving -1.
				items.RemoveAt(0);
				Assert.Equal(0, items.IndexOfID(idA));
				Assert.Equal(-1, items.IndexOfID(idC));
				Assert.Same(a, items[idA]);
				Assert.Equal(2, items.Count);
			}
		}

		[Fact]
		public void AssigningANewItemByIDReplacesTheRow()
		{
			Guid idA = Guid.NewGuid();
			using (ListViewBasisVirtualItemCollection items = new ListViewBasisVirtualItemCollection())
			{
				items.Add(Item("a", idA));
				items.Add(Item("b", Guid.NewGuid()));
				ListViewItem replacement = Item("a", idA);

				// Assigning to an existing ID swaps the item in that row (position 0) instead of
				// adding a third item.
				items[idA] = replacement;

				Assert.Equal(2, items.Count);
				Assert.Same(replacement, items[0]);
				Assert.Same(replacement, items[idA]);
			}
		}

		[Fact]
		public void SortKeepsItemsWithEqualKeysInTheirOrder()
		{
			using (ListViewBasisVirtualItemCollection items = new ListViewBasisVirtualItemCollection())
			{
				items.Add(new ListViewItem(new[] { "x", "1" }));
				items.Add(new ListViewItem(new[] { "a", "2" }));
				items.Add(new ListViewItem(new[] { "x", "3" }));

				ListViewExSorter sorter = new ListViewExSorter(0, ListViewExSortType.TextCaseSensitiveSort);
				sorter.SortOrder = SortOrder.Ascending;
				// Ascending case-sensitive text sort on column 0 puts "a" first, while the two "x"
				// rows keep their original 1-then-3 order.
				items.Sort(sorter.SortBase);

				Assert.Equal("2", items[0].SubItems[1].Text);
				Assert.Equal("1", items[1].SubItems[1].Text);
				Assert.Equal("3", items[2].SubItems[1].Text);
			}
		}
	}
}
