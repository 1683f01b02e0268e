/*
 * Alignment flags with one bit each, so All is 1 | 2 | 4 | 8 = 15.
 */
using System;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	[Serializable, Flags]
	public enum PELMETRARichTextBoxAlignmentStyles
	{
		None		= 0,
		Left		= 1,
		Center		= 2,
		Right		= 4,
		Justify		= 8,
		
		All			= Left | Center | Right | Justify
	}
}
