/*
 * Transform flags; only LF_To_CRLF (1) is defined besides None.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	[Serializable, Flags]
	public enum PELMETRAMultiLineTransformOptions
	{
		None = 0,
		LF_To_CRLF = 1
	}
}
