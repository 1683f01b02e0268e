using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	/// <summary>
	/// Because of the duplicate value, Undefined and Enter compare equal.
	/// </summary>
	[Serializable]
	public enum PELMETRASearchTextBoxEventReason
	{
		Undefined			= 1, // same as Enter
		Enter				= 1,
		CtrlEnter			= 2,
		LookupIconClick		= 3,
		Programmatically	= 4,
		DelayedTextTimer	= 5
	}
}
