/*
 * Visibility flags over an int, with No (0) meaning no bit set.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	[Serializable, Flags]
	public enum PELMETRAMultiLineTextToolbarVisibility : int
	{
		No					= 0,
		Always				= 1,
		AutoHide			= 2,
		AutoHideOpenLabel	= 4,
	}
}
