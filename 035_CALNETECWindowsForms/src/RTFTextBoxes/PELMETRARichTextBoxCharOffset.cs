/*
 * Character offset kinds, where BaseLine (0) is the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	[Serializable]
	public enum PELMETRARichTextBoxCharOffset
	{
		BaseLine = 0,
		Superscript = 1,
		Subscript = 2,
	}
}
