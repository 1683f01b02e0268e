/*
 * Checks list data and column handling: XML round trips of history rows and gendering lists,
 * sorting gendering items by a named column, which columns produce sorters, check-box images on
 * refreshed items, colouring a moved column, the text of a data table row, cloning a combo column,
 * and the channel of an instance-changed event. The XML tests write into XmlDocument nodes and
 * read back into fresh or pre-filled collections. Only the colouring test calls CreateControl; the
 * others build headers and items directly.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.DataTables;
using CALNETEC.Windows.Forms.Gendering;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.DataGridViews;
using CALNETEC.Windows.Forms.GUIEvents;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsLists
{
	public class ListDataAndColumnTests
	{
		[Fact]
		public void HistoryRowsRoundTripThroughXmlAndReadingAppends()
		{
			PELMETRAHistoryListDataHolderCollection rows = new PELMETRAHistoryListDataHolderCollection();
			rows.Add(new PELMETRAHistoryListDataHolder(new DateTime(2021, 3, 4, 15, 30, 0), "Line1\r\nLine2", "Note"));
			rows.Add(new PELMETRAHistoryListDataHolder(new DateTime(2022, 1, 2), "Second"));

			XmlDocument doc = new XmlDocument();
			XmlNode root = doc.AppendChild(doc.CreateElement("History"));
			// The rows are written as DataHolder children of the root, and an unrelated element is
			// added after them. The count then confirms one DataHolder per row.
			rows.WriteToXmlNode(root, doc);
			root.AppendChild(doc.CreateElement("Other"));
			Assert.Equal(2, root.ChildNodes.Cast<XmlNode>().Count(n => n.LocalName == "DataHolder"));

			PELMETRAHistoryListDataHolderCollection read = new PELMETRAHistoryListDataHolderCollection();
			read.Add(new PELMETRAHistoryListDataHolder(new DateTime(2000, 1, 1), "Existing"));
			// The target already holds one row, so a total of three rows shows that reading
			// appends rather than replaces. The count also shows that the Other element is not
			// read as a row.
			read.ReadFromXmlNode(root);

			Assert.Equal(3, read.Count);
			Assert.Equal("Existing", read[0].Text);
			// The written date carried a time of day, but the date read back has none. The
			// multi-line text and the comment come back intact.
			Assert.Equal(new DateTime(2021, 3, 4), read[1].Date);
			Assert.Equal("Line1\r\nLine2", read[1].Text);
			Assert.Equal("Note", read[1].Comment);
			Assert.Equal("Second", read[2].Text);
		}

		[Fact]
		public void GenderingListsSaveNamesWithSpacesAndReadThemBack()
		{
			XmlDocument doc = new XmlDocument();
			XmlNode root = doc.AppendChild(doc.CreateElement("Gendering"));
			PELMETRARoleDefinitionCollection roles = new PELMETRARoleDefinitionCollection();
			roles.Add(new PELMETRARoleDefinition("Frau Meier", Color.Red, Guid.Empty));
			PELMETRATermDefinitionCollection terms = new PELMETRATermDefinitionCollection();
			terms.Add(new PELMETRATermDefinitePronounDefinition());
			PELMETRATermInstanceCollection instances = new PELMETRATermInstanceCollection();
			instances.Add(new PELMETRATermInstance { Text = "der Kunde" });

			roles.WriteToXmlNode(root.AppendChild(doc.CreateElement("Roles")), doc);
			terms.WriteToXmlNode(root.AppendChild(doc.CreateElement("Terms")), doc);
			instances.WriteToXmlNode(root.AppendChild(doc.CreateElement("Instances")), doc);

			XmlDocument reread = new XmlDocument();
			// Reloading from OuterXml parses the written text again, so names and texts that
			// contain spaces must survive serialisation, not only the nodes in memory.
			reread.LoadXml(doc.OuterXml);
			PELMETRARoleDefinitionCollection readRoles = new PELMETRARoleDefinitionCollection();
			readRoles.ReadFromXmlNode(reread.DocumentElement["Roles"]);
			PELMETRATermInstanceCollection readInstances = new PELMETRATermInstanceCollection();
			readInstances.ReadFromXmlNode(reread.DocumentElement["Instances"]);
			Assert.Equal("Frau Meier", readRoles.GetList().Single().Name);
			Assert.Equal("der Kunde", readInstances.GetList().Single().Text);
			// For terms, the test only checks that exactly one child node was written. The terms
			// are not read back.
			Assert.Single(reread.DocumentElement["Terms"].ChildNodes);
		}

		[Fact]
		public void GenderingListsSortByTheClickedColumnInBothDirections()
		{
			// The sort is descending on NAME, so the name that sorts first alphabetically compares
			// greater and Compare returns a positive value.
			PELMETRAListViewItemSorter sorter = new PELMETRAListViewItemSorter { ColumnName = "NAME", SortOrder = SortOrder.Descending };
			PELMETRAListViewItem anna = new PELMETRARoleDefinitionListControl.PELMETRARoleDefinitionListViewItem(new PELMETRARoleDefinition("Anna"));
			PELMETRAListViewItem bert = new PELMETRARoleDefinitionListControl.PELMETRARoleDefinitionListViewItem(new PELMETRARoleDefinition("Bert"));
			Assert.True(sorter.Compare(anna, bert) > 0);

			// The sort is ascending on TEXT, so the text that sorts later compares greater than
			// the one that sorts earlier.
			sorter.ColumnName = "TEXT";
			sorter.SortOrder = SortOrder.Ascending;
			PELMETRAListViewItem kunde = new PELMETRATermInstanceListControl.PELMETRATermInstanceListViewItem(new PELMETRATermInstance { Text = "Kunde" });
			PELMETRAListViewItem arzt = new PELMETRATermInstanceListControl.PELMETRATermInstanceListViewItem(new PELMETRATermInstance { Text = "Arzt" });
			Assert.True(sorter.Compare(kunde, arzt) > 0);
		}

		[Fact]
		public void SortersCoverVisibleSortableColumnsWithIndexesCountingEveryVisibleColumn()
		{
			PELMETRAListViewColumnHeaderCollection headers = new PELMETRAListViewColumnHeaderCollection();
			headers.Add("A", "A", ySortType: PELMETRAListSortType.None);
			headers.Add("B", "B", ySortType: PELMETRAListSortType.Numeric);
			headers.Add("C", "C", yVisible: false, ySortType: PELMETRAListSortType.DateTime);
			headers.Add("D", "D", ySortType: PELMETRAListSortType.TextCI);
			headers.Add("E", "E", ySortType: PELMETRAListSortType.ListViewItem);

			// Of the five headers, A has no sort type and C is hidden, so sorters come only for B,
			// D and E.
			ListViewExSorter[] sorters = headers.GetEffectiveListViewExSorters().ToArray();

			// Indexes count only visible columns. The unsortable A still takes index 0, B is 1,
			// hidden C is skipped, D is 2 and E is 3.
			Assert.Equal(new[] { 1, 2, 3 }, sorters.Select(s => s.ColumnIndex).ToArray());
			// Numeric maps to NumericSort, TextCI maps to TextCaseInsensitiveSort, and
			// ListViewItem maps to UserDefined.
			Assert.Equal(new[] { ListViewExSortType.NumericSort, ListViewExSortType.TextCaseInsensitiveSort, ListViewExSortType.UserDefined },
				sorters.Select(s => s.SortType).ToArray());
		}

		[Fact]
		public void RefreshingAnItemAgainKeepsItsCheckBoxImage()
		{
			PELMETRAListViewColumnHeaderCollection headers = new PELMETRAListViewColumnHeaderCollection();
			headers.Add("Name", "Name");
			// Column 1 is a check-box column, so sub-item 1 is expected to carry the check-box
			// image name as its tag.
			headers.Add("Done", "Done").ColumnTyp = PELMETRAListViewColumnType.CheckBox;
			PELMETRAListViewItem item = new PELMETRAListViewItem("Row");
			item.AddImageCheckBox(true);

			item.RefreshEffective(headers, true);
			// The second refresh must leave the tag as it was after the first, which is the image
			// name for the checked state.
			item.RefreshEffective(headers, true);

			Assert.Equal(headers[1].GetCheckBoxImageName(true), item.SubItems[1].Tag);
		}

		[Fact]
		public void ColouringAMovedColumnByNameColoursThatColumnsCells()
		{
			using (PELMETRAListView list = new PELMETRAListView())
			{
				list.CreateControl();
				list.PELMETRAColumnHeaders.Add("A", "A");
				list.PELMETRAColumnHeaders.Add("B", "B");
				list.PELMETRAColumnHeaders.Add("C", "C");
				list.PELMETRAColumnHeaders.PELMETRAApplyToListView();
				PELMETRAListViewItem item = new PELMETRAListViewItem("a");
				item.Add("b");
				item.Add("c");
				list.PELMETRAAddListViewItem(item);
				// Column C moves to display position 0 but keeps index 2. Colouring by name must
				// therefore hit sub-item 2, whose text is still c.
				list.Columns[2].DisplayIndex = 0;

				list.PELMETRASetColumnBackColor("C", Color.Red);

				Assert.Equal("c", item.SubItems[2].Text);
				Assert.Equal(Color.Red, item.SubItems[2].BackColor);
			}
		}

		[Fact]
		public void TableTextKeepsCellsWithCurlyBraces()
		{
			PELMETRADataTable table = new PELMETRADataTable();
			table.AddColumn("Name", "Name", "");
			table.AddColumn("Note", "Note", "");
			PELMETRADataTableRow row = table.AddNewRow(new[] { "A", "{x}" });

			// Row values are joined with commas, and the braces in a cell are kept as they are.
			Assert.Equal("A,{x}", table.GetRowValueList(row));
		}

		[Fact]
		public void AClonedComboColumnHoldsEachItemAndCompletionStringOnce()
		{
			PELMETRAComboDropDownColumn column = new PELMETRAComboDropDownColumn();
			column.Items.Add("a");
			column.AutoCompleteCustomSource.Add("x");

			// The clone must hold each item and each completion string exactly once. The source
			// column must still have its single item.
			PELMETRAComboDropDownColumn clone = (PELMETRAComboDropDownColumn)column.Clone();

			Assert.Equal(new object[] { "a" }, clone.Items);
			Assert.Equal(new[] { "x" }, clone.AutoCompleteCustomSource.Cast<string>());
			Assert.Single(column.Items);
		}

		[Fact]
		public void AnInstanceChangedEventCarriesItsChannel()
		{
			Guid channel = Guid.NewGuid();
			// The arguments are a name, an empty string, the channel guid, the operation and null.
			// Only the channel and the operation are checked.
			PELMETRAInstanceChangedGUIEventArgs args = new PELMETRAInstanceChangedGUIEventArgs("Store", "", channel, E2KGUIEventItemOperation.RemoveItem, null);

			Assert.Equal(channel, args.ChannelID);
			Assert.Equal(E2KGUIEventItemOperation.RemoveItem, args.Operation);
		}
	}
}
