/*
 * Indent kinds for a paragraph; None (0) is the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	[Serializable]
	public enum PELMETRARichTextBoxIndentType
	{
		None		= 0,
		FirstLine	= 1,
		Hanging		= 2,
	}
}
