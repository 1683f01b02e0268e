/*
 * Checks two label behaviours: a top-most label follows the top-most flag pushed onto its form,
 * and a non-public sizing method sets the side of the label that runs along the text direction.
 * The sizing method is reached by reflection.
 */
using System.Drawing;
using System.Reflection;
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

				// The label is added to the form first, because the helper is given only the form.
				// After each call, both the form's TopMost flag and the label's Pinned value are
				// checked.
				PELMETRAControlHelpers.ServeTopMostConsumer(form, true);
				Assert.True(label.Pinned);
				Assert.True(form.TopMost);

				PELMETRAControlHelpers.ServeTopMostConsumer(form, false);
				Assert.False(label.Pinned);
				Assert.False(form.TopMost);
			}
		}

		[Fact]
		public void AutoWidthSizesTheSideThatRunsAlongTheRotatedText()
		{
			// The overload is picked by its exact parameter types. If the lookup returns null, the
			// Invoke calls below throw.
			MethodInfo setLength = typeof(PELMETRALabel).GetMethod("SetWidthOrHeightByRotationTextDirection", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(PELMETRATextDirection), typeof(int) }, null);
			using (PELMETRALabel label = new PELMETRALabel { TextAlign = ContentAlignment.MiddleLeft, ImageAlign = ContentAlignment.MiddleLeft, Size = new Size(40, 20) })
			{
				// Vertical text changes only the height, so 40x20 becomes 40x150. The 180-degree
				// rotation then changes only the width and keeps the height of 150.
				setLength.Invoke(label, new object[] { PELMETRATextDirection.Vertical90, 150 });
				Assert.Equal(new Size(40, 150), label.Size);

				setLength.Invoke(label, new object[] { PELMETRATextDirection.Rotate180, 120 });
				Assert.Equal(new Size(120, 150), label.Size);
			}
		}
	}
}
