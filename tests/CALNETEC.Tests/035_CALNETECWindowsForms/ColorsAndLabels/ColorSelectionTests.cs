/*
 * Tests PELMETRAColorSorter orderings and PELMETRAColorSelectionPanelControl. It checks which
 * colors the SelectionFlags offer as pick labels. It also checks how left and right clicks on a
 * label raise fore and back color events, depending on whether the panel is in single-color or
 * color-pair mode.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Colors;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class ColorSelectionTests
	{
		[Fact]
		public void SorterPutsBrighterAndHigherArgbFirstAndTheComponentsAscending()
		{
			// A negative result means the first argument sorts first. White comes before black by
			// brightness and by ARGB. Black (red 0) comes before red (255) by the red component,
			// and red (hue 0) comes before blue (hue 240).
			Assert.True(new PELMETRAColorSorter(PELMETRAColorSortOrder.Brightness).Compare(Color.White, Color.Black) < 0);
			Assert.True(new PELMETRAColorSorter(PELMETRAColorSortOrder.Argb).Compare(Color.White, Color.Black) < 0);
			Assert.True(new PELMETRAColorSorter(PELMETRAColorSortOrder.Red).Compare(Color.Black, Color.Red) < 0);
			Assert.True(new PELMETRAColorSorter(PELMETRAColorSortOrder.Hue).Compare(Color.Red, Color.Blue) < 0);
		}

		[Fact]
		public void HsbAndVsBreakAHueAndSaturationTieByBrightnessInOppositeOrder()
		{
			Color red = Color.FromArgb(255, 0, 0);
			Color darkRed = Color.FromArgb(128, 0, 0);

			// Red and dark red share hue 0 and saturation 1 and differ only in brightness, so the
			// opposite signs show that HSB and VS order brightness in opposite directions.
			Assert.True(new PELMETRAColorSorter(PELMETRAColorSortOrder.HSB).Compare(red, darkRed) < 0);
			Assert.True(new PELMETRAColorSorter(PELMETRAColorSortOrder.VS).Compare(red, darkRed) > 0);
		}

		/// <summary>
		/// Walks the control tree depth-first, so labels inside nested child containers are found
		/// too.
		/// </summary>
		private static List<PELMETRAColorPickLabel> PickLabels(Control yParent)
		{
			List<PELMETRAColorPickLabel> result = new List<PELMETRAColorPickLabel>();
			foreach (Control c in yParent.Controls)
			{
				if (c is PELMETRAColorPickLabel l)
					result.Add(l);
				result.AddRange(PickLabels(c));
			}
			return result;
		}

		[Fact]
		public void SelectionFlagsLeaveOutSystemColorsAndTransparent()
		{
			using (PELMETRAColorSelectionPanelControl panel = new PELMETRAColorSelectionPanelControl())
			{
				// Labels are collected again after each flag change, since the set of offered
				// colors follows SelectionFlags.
				panel.SelectionFlags = PELMETRAColorSelectionFlags.KnownColors;
				List<PELMETRAColorPickLabel> labels = PickLabels(panel);

				Assert.NotEmpty(labels);
				Assert.DoesNotContain(labels, l => l.PickColor.IsSystemColor || l.PickColor == Color.Transparent);

				panel.SelectionFlags = PELMETRAColorSelectionFlags.All;
				Assert.Contains(PickLabels(panel), l => l.PickColor.IsSystemColor);
				Assert.Contains(PickLabels(panel), l => l.PickColor == Color.Transparent);
			}
		}

		private static void Click(Control yControl, MouseButtons yButton)
		{
			// OnMouseClick is protected on Control, so reflection raises a click here without a
			// window or real mouse input.
			typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(yControl, new object[] { new MouseEventArgs(yButton, 1, 1, 1, 0) });
		}

		[Fact]
		public void RightClickPicksABackColorOnlyInColorPairMode()
		{
			using (PELMETRAColorSelectionPanelControl panel = new PELMETRAColorSelectionPanelControl())
			{
				List<Color> fore = new List<Color>();
				List<Color> back = new List<Color>();
				panel.ForeColorSelected += (s, e) => fore.Add(e.Color);
				panel.BackColorSelected += (s, e) => back.Add(e.Color);

				// SetColor leaves the panel in single-color mode. There a right click raises
				// nothing and a left click raises ForeColorSelected with the label's color.
				panel.SetColor(Color.Red);
				Assert.Equal(PELMETRAColorSelectionMode.SingleColor, panel.SelectionMode);
				PELMETRAColorPickLabel label = PickLabels(panel)[0];
				Click(label, MouseButtons.Right);
				Assert.Empty(back);
				Click(label, MouseButtons.Left);
				Assert.Equal(new[] { label.PickColor }, fore);

				// SetColorPair switches to color-pair mode and makes the fore color the last
				// selected one. The labels are fetched again before the right click.
				panel.SetColorPair(new PELMETRAColorPair(Color.Blue, Color.Yellow));
				Assert.Equal(PELMETRAColorSelectionMode.ColorPair, panel.SelectionMode);
				Assert.Equal(Color.Blue, panel.LastSelectedColor);
				label = PickLabels(panel)[0];
				Click(label, MouseButtons.Right);
				Assert.Equal(new[] { label.PickColor }, back);
			}
		}
	}
}
