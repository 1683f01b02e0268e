/*
 * Paragraph spacing flags; AllSpacing is 1 | 2 | 4 = 7, covering after, before and line spacing.
 */
using System;


namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	[Serializable, Flags]
	public enum PELMETRARichtTextBoxAdvParagraphFormatFlag
	{
		None			= 0,
		SpaceAfter		= 1,
		SpaceBefore		= 2,
		LineSpacing		= 4,

		AllSpacing		= SpaceAfter | SpaceBefore | LineSpacing
	}
}
