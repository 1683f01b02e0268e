/*
 * Exercises several controls without showing them: a flow layout panel that receives a simulated
 * drop, a dashboard panel placed in a plain panel, a progress object that reports into a counting
 * sink, the panel's default button styles, a checked group with automatic disabling switched off,
 * and a ribbon tab-bar collection. Small subclasses reach the protected handlers. Tests that
 * switch the static run mode on save the old value and restore it in a finally block, so later
 * tests see it unchanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Panels.Dashboard;
using CALNETEC.Windows.Forms.ProgressBars;
using CALNETEC.Windows.Forms.FlowLayoutItems;
using CALNETEC.Windows.Forms.GroupControls;
using CALNETEC.Windows.Forms.Ribbons;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class PanelAndProgressTests
	{
		/// <summary>Counts the notifications; its interval of 10 gives a step of 1 at a maximum of 10.</summary>
		private class CountingSink : IE2KProgressSink
		{
			/// <summary>
			/// Incremented once per ShowProgress call. The test compares it with the number of
			/// counts reported.
			/// </summary>
			public int Shown;
			public bool IsActive => true;
			public bool SignalCancel => false;
			public int RefreshIntervall => 10;
			public void ShowProgress(IE2KProgress yProgress) { Shown++; }
		}

		/// <summary>Lets a test drop data on the panel as a drag and drop would.</summary>
		private class DroppableItemPanel : PELMETRAFlowLayoutItemPanel
		{
			/// <summary>
			/// Exposes the protected OnDragDrop, so the test can run the panel's drop handling
			/// without a real drag operation.
			/// </summary>
			public void Drop(DragEventArgs e) { OnDragDrop(e); }
		}

		[Fact]
		public void DroppingTwoItemsReportsTheAddedItemsOnce()
		{
			using (DroppableItemPanel panel = new DroppableItemPanel())
			{
				panel.DragDropAcceptedTypes.Add(typeof(string));
				PELMETRAFlowLayoutItem first = new PELMETRAFlowLayoutItem(PELMETRAFlowLayoutItemTyp.Label, "first", "First") { Tag = "a" };
				PELMETRAFlowLayoutItem second = new PELMETRAFlowLayoutItem(PELMETRAFlowLayoutItemTyp.Label, "second", "Second") { Tag = "b" };
				// The descriptor carries both items in one array, so a single drop brings two
				// items. The event counter then shows that the added event fires once per drop,
				// not once per item.
				PELMETRAFlowLayoutItemDragDropDescriptor descriptor = new PELMETRAFlowLayoutItemDragDropDescriptor(null, new[] { first, second });
				int added = 0;
				panel.FlowLayoutItemsDragDropAdded += (s, e) => added++;

				panel.Drop(new DragEventArgs(new DataObject(descriptor), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));

				Assert.Equal(2, panel.Items.Length);
				Assert.Equal(1, added);
			}
		}

		[Fact]
		public void ADashboardPanelWithoutStyleGoesIntoAPlainContainer()
		{
			using (Panel parent = new Panel())
			{
				// The third argument is null, which is the case without a style. The assertion
				// only checks that the panel ends up directly in the given parent.
				PELMETRADashboardPanel panel = new PELMETRADashboardPanel(Guid.NewGuid(), "Caption", null);
				parent.Controls.Add(panel);
				Assert.Same(parent, panel.Parent);
			}
		}

		[Fact]
		public void AProgressStepOfOneShowsEveryCount()
		{
			CountingSink sink = new CountingSink();
			PELMETRAProgress progress = new PELMETRAProgress(sink);
			// Reports the counts 1 to 9 of a maximum of 10. Every one of these calls reaches the
			// sink, so 9 notifications are expected.
			for (int i = 1; i < 10; i++)
			{
				progress.ShowProgress("", i, 10);
			}
			Assert.Equal(9, sink.Shown);
		}

		[Fact]
		public void TheDefaultButtonStyleIsTheButtonsOwnAndNotTheFlatButtons()
		{
			using (PELMETRAFlowLayoutItemPanel panel = new PELMETRAFlowLayoutItemPanel())
			{
				Assert.IsType<PELMETRAFlowLayoutControlButtonStyle>(panel.DefaultButtonStyle);
				Assert.NotSame(panel.DefaultFlatButtonStyle, panel.DefaultButtonStyle);
			}
		}

		[Fact]
		public void ACheckedGroupWithoutAutoXableControlsLeavesItsContentEnabled()
		{
			// The run mode flag is static, so its old value is saved here and restored in finally.
			bool wasActive = CALNETECRunMode.Active;
			CALNETECRunMode.Active = true;
			try
			{
				PELMETRACheckedDataGroupControl group = new PELMETRACheckedDataGroupControl();
				TextBox content = new TextBox();
				group.Controls.Add(content);
				// Automatic enabling and disabling is switched off before the group is unchecked.
				// Unchecking must therefore leave the text box enabled.
				group.AutoXableControls = false;
				group.Checked = false;
				Assert.True(content.Enabled);
			}
			finally
			{
				CALNETECRunMode.Active = wasActive;
			}
		}

		[Fact]
		public void AnAddedTabBarIsFoundByItsName()
		{
			using (Container container = new Container())
			using (Form form = new Form())
			{
				// The collection is given the form and a component container. The bar added under
				// a name must then be found as the same instance both by the lookup method and by
				// the indexer.
				PELMETRARibbonTabBarsCollection bars = new PELMETRARibbonTabBarsCollection(form, container);
				PELMETRARibbonTabBar bar = bars.PELMETRAAddTabBar("Start", "Start", PELMETRARibbonTabBarClass.Start);
				Assert.Same(bar, bars.PELMETRAGetTabBar("Start"));
				Assert.Same(bar, bars["Start"]);
			}
		}
	}
}
