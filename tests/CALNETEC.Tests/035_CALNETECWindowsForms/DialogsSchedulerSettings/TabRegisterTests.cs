/*
 * Checks the tab register's selection bookkeeping and events, and how the tab page control hides
 * and disables pages. CreateRegister adds the named labels and writes each Selected and UnSelected
 * event into a list as "sel:" or "unsel:" plus the tab name, and the tests compare that list. The
 * last test switches CALNETECRunMode.Active on for its duration and restores the former value in
 * finally, so later tests see the original setting.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.TabControls;
using CALNETEC.Windows.Forms.TabbedMDI;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class TabRegisterTests
	{
		private static PELMETRATabRegister CreateRegister(List<string> yEvents, params string[] yNames)
		{
			PELMETRATabRegister register = new PELMETRATabRegister();
			register.Name = "reg";
			foreach (string name in yNames)
				register.PELMETRAAddLabel(new PELMETRATabLabel(name), false);
			// The handlers are attached after the labels are added, so only selections made by the
			// tests themselves are recorded.
			register.PELMETRATabSelected += (s, e) => yEvents.Add("sel:" + e.TabName);
			register.PELMETRATabUnSelected += (s, e) => yEvents.Add("unsel:" + e.TabName);
			return register;
		}

		[Fact]
		public void SelectingReportsTheSwitchAndRemembersTheFormerTab()
		{
			List<string> events = new List<string>();
			PELMETRATabRegister register = CreateRegister(events, "a", "b");

			register.PELMETRASelectLabelByName("a", true);
			register.PELMETRASelectLabelByName("b", true);

			// Switching from a to b reports the unselection of the former tab before the selection
			// of the new one.
			Assert.Equal(new[] { "sel:a", "unsel:a", "sel:b" }, events);
			Assert.Equal("b", register.SelectedTabName);
			Assert.Equal("a", register.LastSelectedTabName);
			Assert.False(register.PELMETRAGetLabelByName("a").Selected);
			// An unknown name selects nothing and returns null.
			Assert.Null(register.PELMETRASelectLabelByName("x", true));
		}

		[Fact]
		public void NextAndPreviousWrapAroundAndSkipDisabledTabsSilently()
		{
			List<string> events = new List<string>();
			PELMETRATabRegister register = CreateRegister(events, "a", "b", "c");
			register.PELMETRAGetLabelByName("b").Enabled = false;
			// Selecting with false raises no event, and the empty list at the end shows that the
			// next and previous moves raise none either.
			register.PELMETRASelectLabelByName("c", false);

			// From the last tab c, next wraps to a; from a, next skips the disabled b and lands on
			// c; previous from c skips b and returns to a.
			register.PELMETRASelectNextLabel();
			Assert.Equal("a", register.SelectedTabName);
			register.PELMETRASelectNextLabel();
			Assert.Equal("c", register.SelectedTabName);
			register.PELMETRASelectPreviousItem();
			Assert.Equal("a", register.SelectedTabName);
			Assert.Empty(events);
		}

		[Fact]
		public void RemovingOrUnselectingTheSelectedTabLeavesNoSelection()
		{
			List<string> events = new List<string>();
			PELMETRATabRegister register = CreateRegister(events, "a", "b");
			register.PELMETRASelectLabelByName("a", false);

			// Unselecting everything sets SelectedTabName to the empty string but keeps a as
			// LastSelectedTabName.
			register.PELMETRAUnselectAllItems();
			Assert.Equal("", register.SelectedTabName);
			Assert.Equal("a", register.LastSelectedTabName);

			register.PELMETRASelectLabelByName("b", false);
			// Removing the selected tab acts like unselecting it: no selection is left, b becomes
			// the last selected, and one label remains.
			register.PELMETRARemoveLabelByName("b", false);
			Assert.Equal("", register.SelectedTabName);
			Assert.Equal("b", register.LastSelectedTabName);
			Assert.Single(register.PELMETRAGetContainedLabels());
		}

		[Fact]
		public void PagesQueuedBeforeTheHandleOrAddedAfterItCanBeDisabledAndHidden()
		{
			bool wasActive = CALNETECRunMode.Active;
			CALNETECRunMode.Active = true;
			try
			{
				using (Form form = new Form())
				{
					PELMETRATabPageControl tabs = new PELMETRATabPageControl();
					tabs.TabPages.Add("a", "A");
					tabs.TabPages.Add("b", "B");
					form.Controls.Add(tabs);
					// Hide and disable are called before the handle exists, since reading Handle
					// below creates it, and the later assertions show they still take effect.
					tabs.PELMETRAHideTabPage("b");
					tabs.PELMETRADisableTabPage("b");
					Assert.NotEqual(IntPtr.Zero, tabs.Handle);

					// Showing b again leaves it disabled, so showing does not re-enable a page.
					tabs.PELMETRAShowTabPage("b");
					Assert.False(tabs.TPs["b"].Enabled);

					// Page c is added after the handle exists, and disabling and hiding it then
					// take effect as well.
					tabs.TabPages.Add("c", "C");
					tabs.PELMETRADisableTabPage("c");
					tabs.PELMETRAHideTabPage("c");
					Assert.False(tabs.TPs["c"].Enabled);
					Assert.False(tabs.TPs["c"].Visible);
				}
			}
			finally
			{
				CALNETECRunMode.Active = wasActive;
			}
		}
	}
}
