/*
 * Character class flags 0x0001 to 0x0040, Custom apart at 0x8000; Digit | Upper gives 3.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	[Serializable, Flags]
	public enum PELMETRATextBoxAllowedChars
	{
		None			= 0x0000,
		Digit			= 0x0001,
		Upper			= 0x0002,
		Lower			= 0x0004,
		WhiteSpace		= 0x0008,
		Separator		= 0x0010,
		Punctuation		= 0x0020,
		Symbol			= 0x0040,
		Custom			= 0x8000
	}
}
