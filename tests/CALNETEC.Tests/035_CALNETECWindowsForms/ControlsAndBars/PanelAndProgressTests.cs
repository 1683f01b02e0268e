using System;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Panels.Dashboard;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class PanelAndProgressTests
	{
		[Fact]
		public void ADashboardPanelWithoutStyleGoesIntoAPlainContainer()
		{
			using (Panel parent = new Panel())
			{
				PELMETRADashboardPanel panel = new PELMETRADashboardPanel(Guid.NewGuid(), "Caption", null);
				parent.Controls.Add(panel);
				Assert.Same(parent, panel.Parent);
			}
		}
	}
}
