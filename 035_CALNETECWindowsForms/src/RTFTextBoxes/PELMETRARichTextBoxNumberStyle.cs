/*
 * Two bit ranges: counter kinds in 0x0001 to 0x0010, punctuation in 0x0100 to 0x0800; Number |
 * Period gives 0x0201.
 */
using System;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	[Serializable, Flags]
	public enum PELMETRARichTextBoxNumberStyle
	{
		Undefined				= 0x0000,
		Number					= 0x0001,
		LowerCaseLetter		    = 0x0002,
		UpperCaseLetter		    = 0x0004,
		LowerCaseRoman		    = 0x0008,
		UpperCaseRoman		    = 0x0010,
		Plain					= 0x0100,
		Period					= 0x0200,
		RightParenthesis	    = 0x0400,
		DoubleParenthesis	    = 0x0800
	}
}
