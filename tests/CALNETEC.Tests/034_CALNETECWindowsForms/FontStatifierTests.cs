/*
 * Checks that FontStatifier applies a style set for a label placed inside a panel. The static
 * run-mode flag is switched on for the test and restored in finally, so its value does not leak
 * into later tests.
 */
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using Xunit;

namespace CALNETEC.Tests.WindowsForms
{
	public class FontStatifierTests
	{
		[Fact]
		public void TheStyleSetForAControlInAContainerIsApplied()
		{
			bool wasActive = CALNETECRunMode.Active;
			CALNETECRunMode.Active = true;
			try
			{
				using (FontStatifier statifier = new FontStatifier())
				using (Panel panel = new Panel())
				{
					Label label = new Label();
					panel.Controls.Add(label);

					statifier.SetFontStyleStatified(label, FontStyle.Bold);

					Assert.Equal(FontStyle.Bold, label.Font.Style);
				}
			}
			finally
			{
				CALNETECRunMode.Active = wasActive;
			}
		}
	}
}
