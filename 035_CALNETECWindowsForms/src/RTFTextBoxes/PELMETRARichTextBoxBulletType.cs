/*
 * Paragraph list kinds: none, bullet or number, with None (0) as default.
 */
using System;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	[Serializable]
	public enum PELMETRARichTextBoxBulletType
	{
		None = 0,
		Bullet = 1,
		Number = 2,
	}
}
