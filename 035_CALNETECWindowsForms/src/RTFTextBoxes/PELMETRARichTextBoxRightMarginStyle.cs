/*
 * Right-margin styles 0 to 4, taken as a parameter by IE2KRichTextBoxExtended.
 */
using System;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	[Serializable]
	public enum PELMETRARichTextBoxRightMarginStyle
	{
		None						= 0,
		UseTextWidth				= 1,
		UseTextWidthNonEditBorder	= 2,
		UseTextWidthNonEditRegion	= 3,
		LimitToVisibleCore			= 4
	}
}
