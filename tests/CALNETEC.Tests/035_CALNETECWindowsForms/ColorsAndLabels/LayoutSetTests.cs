/*
 * Checks that an E2KGUILayoutSet survives two kinds of copy. Writing to an XML node and reading it
 * back keeps the flow-panel and dashboard colors. A serialization deep clone keeps the navigation
 * bar font and a side-bar section.
 */
using System.Drawing;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class LayoutSetTests
	{
		[Fact]
		public void FlowPanelAndDashboardColorsSurviveAThemeFileRoundTrip()
		{
			E2KGUILayoutSet set = new E2KGUILayoutSet();
			set.CommonColors.LabelFlowPanels.SpacerLine = Color.Red;
			set.CommonColors.LabelFlowPanels.SectionLabels.Normal = new PELMETRAColorPair(Color.Navy, Color.FromArgb(10, 20, 30));
			set.Dashboard.PanelActiveCaption = new PELMETRAColorPair(Color.White, Color.Green);

			XmlDocument doc = new XmlDocument();
			XmlNode root = doc.AppendChild(doc.CreateElement("Layout"));
			set.WriteToXmlNode(root, doc);
			E2KGUILayoutSet loaded = new E2KGUILayoutSet();
			loaded.ReadFromXmlNode(root);

			// Colors are compared by ToArgb because, in System.Drawing, a named color such as
			// Color.Red is not Equal to a color with the same ARGB value.
			Assert.Equal(Color.Red.ToArgb(), loaded.CommonColors.LabelFlowPanels.SpacerLine.ToArgb());
			Assert.Equal(Color.Navy.ToArgb(), loaded.CommonColors.LabelFlowPanels.SectionLabels.Normal.ForeColor.ToArgb());
			Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), loaded.CommonColors.LabelFlowPanels.SectionLabels.Normal.BackColor.ToArgb());
			Assert.Equal(Color.Green.ToArgb(), loaded.Dashboard.PanelActiveCaption.BackColor.ToArgb());
		}

		[Fact]
		public void AThemeWithItsNavigationBarAndSideBarsCanBeClonedBinary()
		{
			E2KGUILayoutSet set = new E2KGUILayoutSet();
			set.NavigationBar.SmallFont = new PELMETRAFontInfo("Arial", 10, FontStyle.Bold);

			// The clone fails if any nested part of the set cannot be serialized, so this covers
			// the navigation bar and the side bars.
			E2KGUILayoutSet clone = DeepCloner.CloneWithSerialize(set);

			Assert.Equal("Arial", clone.NavigationBar.SmallFont.Name);
			Assert.NotNull(clone.SideBars);
		}
	}
}
