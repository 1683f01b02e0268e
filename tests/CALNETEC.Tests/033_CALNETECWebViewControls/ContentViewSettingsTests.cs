/*
 * Checks the content view settings classes. E2KWVContentDescriptor derives a blank MIME type from
 * the file extension. PELMETRAContentViewModeSettings copies and compares all its values and
 * resets missing XML attributes to defaults. PELMETRAContentViewSettings keeps one mode settings
 * object per view mode, compares only the current one, and carries all of them through Import.
 */
using System.Drawing;
using System.Xml;
using CALNETEC.WebView.Controls.ContentView;
using Xunit;

namespace CALNETEC.Tests.WebView
{
	public class ContentViewSettingsTests
	{
		[Fact]
		public void ContentDescriptorLooksUpABlankMimeTypeByTheFileExtension()
		{
			// A MIME type made of a single space counts as blank, so the type is looked up from
			// ".JPG", ignoring case.
			E2KWVContentDescriptor descriptor = new E2KWVContentDescriptor(@"C:\a\Photo.JPG", "Foto", " ");
			Assert.Equal("image/jpeg", descriptor.MimeType);

			descriptor.MimeType = "text/x-own";
			Assert.Equal("text/x-own", descriptor.MimeType);

			// Setting the MIME type to empty after changing the path makes the getter use the new
			// extension.
			descriptor.FilePath = @"C:\a\Clip.mp4";
			descriptor.MimeType = "";
			Assert.Equal("video/mp4", descriptor.MimeType);
		}

		[Fact]
		public void ModeSettingsKeepEveryValueThroughXml()
		{
			PELMETRAContentViewModeSettings source = new PELMETRAContentViewModeSettings
			{
				Mode = PELMETRAContentViewMode.AudioContent,
				ZoomTyp = PELMETRAContentViewZoomMode.Zoom,
				ZoomFaktorPercent = 150,
				RotationDegrees = 90,
				MirrorHorizontal = true,
				MirrorVertical = true,
				PanningEnabled = true,
				ScalingEnabled = true,
				RotationEnabled = true,
				BackgroundColor = Color.FromArgb(1, 2, 3),
			};
			PELMETRAContentViewModeSettings target = new PELMETRAContentViewModeSettings();
			// A fresh instance differs from the source in its values, so IdentZu is false before
			// Import.
			Assert.False(target.IdentZu(source));

			target.Import(source);

			Assert.True(target.IdentZu(source));
			// Colors are compared by ToArgb because Color equality also compares how the color was
			// created, not only its value.
			Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), target.BackgroundColor.ToArgb());
			target.RotationDegrees = 180;
			Assert.False(target.IdentZu(source));
		}

		[Fact]
		public void ModeSettingsReadDefaultsForMissingAttributes()
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml("<ViewModeSettings RotationDegrees=\"270\" />");
			// Values set beforehand that the XML lacks are reset: zoom 50 goes back to 100 and
			// MirrorVertical back to false, with zoom mode FitPage and background DarkGray.
			PELMETRAContentViewModeSettings settings = new PELMETRAContentViewModeSettings { ZoomFaktorPercent = 50, MirrorVertical = true };

			settings.ReadFromXmlNode(document.DocumentElement);

			Assert.Equal(270, settings.RotationDegrees);
			Assert.Equal(PELMETRAContentViewZoomMode.FitPage, settings.ZoomTyp);
			Assert.Equal(100f, settings.ZoomFaktorPercent);
			Assert.False(settings.MirrorVertical);
			Assert.Equal(Color.DarkGray.ToArgb(), settings.BackgroundColor.ToArgb());
		}

		[Fact]
		public void ViewSettingsKeepOneModeSettingsPerModeThroughXml()
		{
			PELMETRAContentViewSettings source = new PELMETRAContentViewSettings();
			source.CurrentViewMode = PELMETRAContentViewMode.VisualContent;
			source.ModeSettings.RotationDegrees = 90;
			// Switching the mode makes ModeSettings that mode's own object, so the rotation of 90
			// set for VisualContent is not seen under AudioContent.
			source.CurrentViewMode = PELMETRAContentViewMode.AudioContent;
			Assert.Equal(PELMETRAContentViewMode.AudioContent, source.ModeSettings.Mode);
			Assert.Equal(0, source.ModeSettings.RotationDegrees);
			source.ModeSettings.ZoomFaktorPercent = 25;
			// Repeated reads return the same object, so changes made through ModeSettings are kept
			// for the current mode.
			Assert.Same(source.ModeSettings, source.ModeSettings);

			PELMETRAContentViewSettings target = new PELMETRAContentViewSettings();
			// Import copies the current mode and every mode's settings: after switching back to
			// VisualContent, the target shows the source's rotation of 90.
			target.Import(source);

			Assert.Equal(PELMETRAContentViewMode.AudioContent, target.CurrentViewMode);
			Assert.Equal(25f, target.ModeSettings.ZoomFaktorPercent);
			Assert.True(target.IdentZu(source));
			target.CurrentViewMode = PELMETRAContentViewMode.VisualContent;
			Assert.Equal(90, target.ModeSettings.RotationDegrees);
		}

		[Fact]
		public void ViewSettingsCompareOnlyTheCurrentMode()
		{
			PELMETRAContentViewSettings first = new PELMETRAContentViewSettings();
			PELMETRAContentViewSettings second = new PELMETRAContentViewSettings();
			first.CurrentViewMode = PELMETRAContentViewMode.VisualContent;
			first.ModeSettings.RotationDegrees = 90;
			first.CurrentViewMode = PELMETRAContentViewMode.AudioContent;
			second.CurrentViewMode = PELMETRAContentViewMode.AudioContent;

			// IdentZu compares only the current mode's settings, so the differing VisualContent
			// rotation is ignored until a value of the current mode differs.
			Assert.True(first.IdentZu(second));

			second.ModeSettings.PanningEnabled = true;
			Assert.False(first.IdentZu(second));
		}
	}
}
