/*
 * Checks two list control paths. Opening the selected items must report whether a mouse click
 * caused it. A delayed refresh must pass its auto-clear flag on to the before-refresh event.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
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
				// A row is added and selected, so the open call has an item to report to the
				// handler.
				list.CreateControl();
				list.ListView.PELMETRAAddListViewItem(new PELMETRAListViewItem("row"));
				list.ListView.Items[0].Selected = true;
				bool? wasMouseClick = null;
				list.PELMETRAListViewOpenSelectedItems += (s, e) => wasMouseClick = e.WasMouseClick;

				list.PELMETRAOpenSelectedItems(PELMETRAListViewItemOperationType.Open, true);
				Assert.True(wasMouseClick);
			}
		}

		[Fact]
		public void ADelayedRefreshKeepsTheAutoClearItWasGiven()
		{
			bool wasActive = CALNETECRunMode.Active;
			CALNETECRunMode.Active = true;
			try
			{
				using (PELMETRAListControl list = new PELMETRAListControl())
				{
					list.CreateControl();
					PELMETRAListViewRefreshListEventArgs refreshed = null;
					list.PELMETRABeforeRefreshList += (s, e) => refreshed = e;

					list.PELMETRARefreshListDelayed(1, "test", false, true);
					DateTime end = DateTime.Now.AddSeconds(5);
					// The delayed refresh arrives through the message loop, so DoEvents is pumped
					// until the event fires or five seconds pass. On a timeout, refreshed stays
					// null and the assertion below throws.
					while (refreshed == null && DateTime.Now < end)
						Application.DoEvents();

					Assert.True(refreshed.DoAutoClearList);
				}
			}
			finally
			{
				CALNETECRunMode.Active = wasActive;
			}
		}
	}
}
