/*
 * Checks that side bar group settings survive a write to an XML node and a read back, with each
 * missing attribute falling back to its default. Also checks that expanding one group while
 * automatic grouping is off leaves another expanded group as it is.
 */
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Collapsibles;
using CALNETEC.Windows.Forms.SideBars;
using CALNETEC.Windows.Forms.ToolWindows;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class SideBarGroupSettingsTests
	{
		[Fact]
		public void SettingsRoundTripAndMissingAttributesFallBackToTheDefaults()
		{
			XmlDocument doc = new XmlDocument();
			XmlNode node = doc.AppendChild(doc.CreateElement("Group"));
			PELMETRASideBarGroupSettings written = new PELMETRASideBarGroupSettings("Tools");
			written.Expanded = true;
			written.ExpandedHeight = 321;
			written.ExpandedWidth = 123;
			// The settings are written as attributes of the node. The RemoveNamedItem calls below
			// rely on the attribute names ExpandedHeight and Expanded.
			written.WriteToXmlNode(node, doc);

			PELMETRASideBarGroupSettings read = new PELMETRASideBarGroupSettings();
			read.ReadFromXmlNode(node);
			Assert.Equal("Tools", read.Name);
			Assert.True(read.Expanded);
			Assert.Equal(321, read.ExpandedHeight);
			Assert.Equal(123, read.ExpandedWidth);

			node.Attributes.RemoveNamedItem("ExpandedHeight");
			node.Attributes.RemoveNamedItem("Expanded");
			// Reads again into the same object. The removed attributes give a height of 200 and
			// expanded false, even though the earlier read set them. The width is still present
			// and keeps 123, so defaults are applied per missing attribute.
			read.ReadFromXmlNode(node);
			Assert.Equal(200, read.ExpandedHeight);
			Assert.False(read.Expanded);
			Assert.Equal(123, read.ExpandedWidth);
		}

		[Fact]
		public void ExpandingAGroupWithoutAutoGroupingExpandsItAndLeavesTheOthers()
		{
			bool wasActive = CALNETECRunMode.Active;
			CALNETECRunMode.Active = true;
			try
			{
				using (PELMETRASideBar bar = new PELMETRASideBar())
				{
					// With automatic grouping off, expanding tools must not collapse the already
					// expanded other group.
					bar.UseAutoGrouping = false;
					PELMETRASideBarGroupPanel tools = bar.PELMETRAAddGroup(new PELMETRASideBarGroupPanel(new PELMETRAToolWindowBaseControl()));
					PELMETRASideBarGroupPanel other = bar.PELMETRAAddGroup(new PELMETRASideBarGroupPanel(new PELMETRAToolWindowBaseControl()));
					other.State = PELMETRACollapsibleState.Expanded;
					tools.State = PELMETRACollapsibleState.Collapsed;

					bar.PELMETRAExpandGroup(tools);

					Assert.True(tools.IsExpanded);
					Assert.True(other.IsExpanded);
				}
			}
			finally
			{
				CALNETECRunMode.Active = wasActive;
			}
		}
	}
}
