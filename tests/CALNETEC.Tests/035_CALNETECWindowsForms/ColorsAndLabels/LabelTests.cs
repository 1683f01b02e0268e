using System.Windows.Forms;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class LabelTests
	{
		[Fact]
		public void TopMostLabelFollowsItsFormsTopMostState()
		{
			using (Form form = new Form())
			{
				PELMETRAStateLabelTopMost label = new PELMETRAStateLabelTopMost();
				form.Controls.Add(label);

				// Both directions are checked, so the label must follow the form's TopMost state
				// when it is set and again when it is cleared.
				PELMETRAControlHelpers.ServeTopMostConsumer(form, true);
				Assert.True(label.Pinned);
				Assert.True(form.TopMost);

				PELMETRAControlHelpers.ServeTopMostConsumer(form, false);
				Assert.False(label.Pinned);
				Assert.False(form.TopMost);
			}
		}
	}
}
