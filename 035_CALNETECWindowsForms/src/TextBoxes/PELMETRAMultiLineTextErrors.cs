/*
 * Error flags, one bit each; MaxLinesExeeded | TrailingWhiteSpace gives 0x01 | 0x10 = 0x11 = 17.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	[Serializable, Flags]
	public enum PELMETRAMultiLineTextErrors
	{
		None				= 0,
		MaxLinesExeeded		= 0x00001,
		MaxColumnsExceeded	= 0x00002,
		AnyBlankLine		= 0x00004,
		StartingWhiteSpace	= 0x00008,
		TrailingWhiteSpace	= 0x00010,
	}
}
