/*
 * One bit per style from 1 to 64; Regular aliases None (0), Standard is 1 | 2 | 4 | 8 = 15, All is
 * 127.
 */
using System;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	[Serializable, Flags]
	public enum PELMETRARichTextBoxFontStyles
	{
		None		= 0,
		Bold		= 1,
		Italic		= 2,
		Underline	= 4,
		Strikeout	= 8,
		Subscript	= 16,
		Superscript	= 32,
		Protected	= 64,

		Regular		= None,
		Standard	= Bold | Italic | Underline | Strikeout,
		All			= Bold | Italic | Underline | Strikeout | Subscript | Superscript | Protected
	}
}
