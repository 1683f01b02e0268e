/*
 * Extended style flags; All combines the four bits into 1 | 2 | 4 | 8 = 15.
 */
using System;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	[Serializable, Flags]
	public enum PELMETRARichTextBoxExtendedStyles
	{
		None = 0,
		Bullets = 1,
		ForeColor = 2,
		BackColor = 4,
		TransferFormat = 8,

		All = Bullets | ForeColor | BackColor | TransferFormat
	}
}
