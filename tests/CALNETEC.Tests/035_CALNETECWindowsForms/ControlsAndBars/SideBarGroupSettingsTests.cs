using System.Xml;
using CALNETEC.Windows.Forms.SideBars;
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
			written.WriteToXmlNode(node, doc);

			PELMETRASideBarGroupSettings read = new PELMETRASideBarGroupSettings();
			read.ReadFromXmlNode(node);
			Assert.Equal("Tools", read.Name);
			Assert.True(read.Expanded);
			Assert.Equal(321, read.ExpandedHeight);
			Assert.Equal(123, read.ExpandedWidth);

			// The same object is read a second time, so missing attributes must reset it to the
			// defaults (height 200, not expanded) instead of keeping 321 and true.
			node.Attributes.RemoveNamedItem("ExpandedHeight");
			node.Attributes.RemoveNamedItem("Expanded");
			read.ReadFromXmlNode(node);
			Assert.Equal(200, read.ExpandedHeight);
			Assert.False(read.Expanded);
			Assert.Equal(123, read.ExpandedWidth);
		}
	}
}
