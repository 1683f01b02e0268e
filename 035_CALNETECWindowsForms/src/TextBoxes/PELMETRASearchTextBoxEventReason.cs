using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	/// <summary>
	/// Undefined is the default value and is distinct from Enter.
	/// </summary>
	[Serializable]
	public enum PELMETRASearchTextBoxEventReason
	{
		Undefined			= 0, // default
		Enter				= 1,
		CtrlEnter			= 2,
		LookupIconClick		= 3,
		Programmatically	= 4,
		DelayedTextTimer	= 5
	}
}
