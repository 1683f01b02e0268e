/*
 * Tests the item tree in PELMETRAListViewItem: reparenting on insert, depth-first listing and
 * counting, moving children up and down, expanding down to a depth limit, and text search. It also
 * tests how PELMETRAPreviewListViewItem keeps a real ListView's rows in step with removals and
 * collapsing.
 */
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Previews;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsCore
{
	public class ListViewItemTreeTests
	{
		[Fact]
		public void ItemInsertMovesAChildFromItsFormerParent()
		{
			PELMETRAListViewItem first = new PELMETRAListViewItem("first");
			PELMETRAListViewItem second = new PELMETRAListViewItem("second");
			PELMETRAListViewItem child = first.ItemAdd(new PELMETRAListViewItem("child"));

			// Inserting a child that already has a parent first detaches it, so it does not stay
			// in first's item list.
			second.ItemInsert(0, child);

			Assert.Same(second, child.ParentItem);
			Assert.False(first.HasItems);
			Assert.Equal(1, second.ItemsCount);
		}

		[Fact]
		public void DescendantsComeDepthFirstAndAreCounted()
		{
			PELMETRAListViewItem root = new PELMETRAListViewItem("root");
			PELMETRAListViewItem a = root.ItemAdd(new PELMETRAListViewItem("a"));
			PELMETRAListViewItem a1 = a.ItemAdd(new PELMETRAListViewItem("a1"));
			PELMETRAListViewItem b = root.ItemAdd(new PELMETRAListViewItem("b"));

			// The order is pre-order: a, then a's child a1, then b, with root itself left out of
			// both the list and the count.
			Assert.Equal(new[] { a, a1, b }, root.GetListItemsRecursiveWithoutMe());
			Assert.Equal(3, root.ItemsCountRecursive);
		}

		[Fact]
		public void MovingChildrenStopsAtTheEnds()
		{
			PELMETRAListViewItem root = new PELMETRAListViewItem("root");
			PELMETRAListViewItem a = root.ItemAdd(new PELMETRAListViewItem("a"));
			PELMETRAListViewItem b = root.ItemAdd(new PELMETRAListViewItem("b"));

			// Moving the first item up or the last item down changes nothing instead of wrapping
			// around or throwing.
			root.MoveItemUp(a);
			root.MoveItemDown(b);
			Assert.Equal(new[] { a, b }, root.Items);

			root.MoveItemDown(a);
			Assert.Equal(new[] { b, a }, root.Items);
		}

		[Fact]
		public void ShownPreviewRowsFollowARemovedChildAndACollapsedGrandchild()
		{
			using (ListView listView = new ListView())
			{
				PELMETRAPreviewListViewItem root = new PELMETRAPreviewListViewItem("root", "");
				listView.Items.Add(root);
				PELMETRAPreviewListViewItem a = root.ItemAdd(new PELMETRAPreviewListViewItem("a", ""));
				PELMETRAPreviewListViewItem a1 = a.ItemAdd(new PELMETRAPreviewListViewItem("a1", ""));
				PELMETRAPreviewListViewItem b = root.ItemAdd(new PELMETRAPreviewListViewItem("b", ""));
				root.SetExpandedAndShow(true);
				a.SetExpandedAndShow(true);

				root.ItemRemove(b);
				// The shown rows are root and its expanded descendants in tree order, and b's row
				// goes away when b is removed.
				Assert.Equal(new ListViewItem[] { root, a, a1 }, listView.Items.Cast<ListViewItem>());

				root.SetExpandedAndShow(false);
				// Collapsing root hides both a and its expanded child a1.
				Assert.Equal(new ListViewItem[] { root }, listView.Items.Cast<ListViewItem>());
			}
		}

		[Fact]
		public void SetExpandedRecursiveStopsAtTheIndentLimit()
		{
			PELMETRAListViewItem root = new PELMETRAListViewItem("root");
			PELMETRAListViewItem child = root.ItemAdd(new PELMETRAListViewItem("child"));
			PELMETRAListViewItem grandChild = child.ItemAdd(new PELMETRAListViewItem("grandchild"));

			// A limit of 2 expands levels 0 and 1 (root and child) but not the grandchild at level
			// 2.
			root.SetExpandedRecursive(true, 2);

			Assert.True(root.Expanded);
			Assert.True(child.Expanded);
			Assert.False(grandChild.Expanded);
		}

		[Fact]
		public void ContainsTextSearchesAllOrOneColumnAndWholeWords()
		{
			PELMETRAListViewItem item = new PELMETRAListViewItem("Meier");
			item.SubItems.Add("Hauptstrasse");

			// The arguments are the text, case-sensitive, whole word and column, with -1 meaning
			// all columns. "HAUPT" matches part of column 1 when case is ignored. It does not
			// match column 0 alone, does not match as a whole word, and "haupt" fails once case
			// counts.
			Assert.True(item.ContainsText("HAUPT", false, false, -1));
			Assert.False(item.ContainsText("HAUPT", false, false, 0));
			Assert.False(item.ContainsText("HAUPT", false, true, -1));
			Assert.False(item.ContainsText("haupt", true, false, -1));
			Assert.True(item.ColumnStartsWithText(1, "HAUPT", false));
		}
	}
}
