/*
 * Checks that a bullet info keeps its number style only when the bullet type is Number, and that
 * the NoBullet instance reports IsNoBullet.
 */
using CALNETEC.Windows.Forms.RTFTextBoxes;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class RichTextBoxBulletInfoTests
	{
		[Fact]
		public void TheNumberStyleIsKeptOnlyForNumberedBullets()
		{
			PELMETRARichTextBoxBulletInfo numbered = new PELMETRARichTextBoxBulletInfo(PELMETRARichTextBoxBulletType.Number, PELMETRARichTextBoxNumberStyle.Number);
			Assert.Equal(PELMETRARichTextBoxNumberStyle.Number, numbered.NumberStyle);
			// The test expects this numbered bullet to get a NumberingTabMM of 10.
			Assert.Equal(10, numbered.NumberingTabMM);

			PELMETRARichTextBoxBulletInfo bullet = new PELMETRARichTextBoxBulletInfo(PELMETRARichTextBoxBulletType.Bullet, PELMETRARichTextBoxNumberStyle.Number);
			Assert.Equal(PELMETRARichTextBoxNumberStyle.Undefined, bullet.NumberStyle);
			Assert.False(bullet.IsNoBullet);
			Assert.True(PELMETRARichTextBoxBulletInfo.NoBullet.IsNoBullet);
		}
	}
}
