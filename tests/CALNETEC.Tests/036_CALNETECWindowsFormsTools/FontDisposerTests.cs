/*
 * Checks that the font disposer hands out one shared instance for each set of font
 * characteristics, and that fonts it holds can be moved to another disposer.
 */
using System.Drawing;
using CALNETEC.Windows.Forms.Tools;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsTools
{
	public class FontDisposerTests
	{
		[Fact]
		public void FontsOfTheSameCharacteristicsShareOneInstance()
		{
			using(FontDisposer disposer = new FontDisposer())
			{
				Font first = new Font(FontFamily.GenericSansSerif, 9f);
				Font second = new Font(FontFamily.GenericSansSerif, 9f);
				// Two fonts created with the same family and size have the same characteristic
				// key.
				Assert.Equal(FontDisposer.GetFontCharacteristicKey(first), FontDisposer.GetFontCharacteristicKey(second));

				// Substituting with a style returns a bold font, and any prototype with the same
				// key gets that same instance.
				Font bold = disposer.SubstituteByPrototypeAndFontStyle(first, FontStyle.Bold);
				Assert.Equal(FontStyle.Bold, bold.Style);
				Assert.Same(bold, disposer.SubstituteByPrototypeAndFontStyle(second, FontStyle.Bold));
				Assert.NotEqual(FontDisposer.GetFontCharacteristicKey(first), FontDisposer.GetFontCharacteristicKey(bold));

				// The first font of a kind is kept; a later equal one is replaced by it.
				Assert.Same(first, disposer.SubstituteByFontToDispose(first));
				Assert.Same(first, disposer.SubstituteByFontToDispose(second));
			}
		}

		[Fact]
		public void MigratedFontsAreReusedByTheOtherDisposer()
		{
			FontDisposer from = new FontDisposer();
			using(FontDisposer to = new FontDisposer())
			{
				Font font = new Font(FontFamily.GenericSansSerif, 11f);
				from.RegisterFontToDispose(font);
				// The font registered in from moves to to, so to returns it for an equal new font
				// even after from is disposed.
				from.MigrateToOtherInstance(to);
				from.Dispose();

				Assert.Same(font, to.SubstituteByFontToDispose(new Font(FontFamily.GenericSansSerif, 11f)));
			}
		}
	}
}
