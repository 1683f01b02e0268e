using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsLists
{
	public class ListControlTests
	{
		[Fact]
		public void OpeningByMouseClickTellsTheHandlerSo()
		{
			using (PELMETRAListControl list = new PELMETRAListControl())
			{
				list.CreateControl();
				list.ListView.PELMETRAAddListViewItem(new PELMETRAListViewItem("row"));
				list.ListView.Items[0].Selected = true;
				bool? wasMouseClick = null;
				list.PELMETRAListViewOpenSelectedItems += (s, e) => wasMouseClick = e.WasMouseClick;

				list.PELMETRAOpenSelectedItems(PELMETRAListViewItemOperationType.Open, true);
				Assert.True(wasMouseClick);
			}
		}
	}
}
