/*
 * Correction flags; Validate | AutoCorrect gives 1 | 4 = 5.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	[Serializable, Flags]
	public enum PELMETRAMultiLineTextCorrectionMode
	{
		None				= 0,
		Validate			= 1,
		DelayedValidate		= 2,
		AutoCorrect			= 4,
	}
}
