using System;

namespace CALNETEC.Windows.Forms.Forms
{
	/// <summary>
	/// How a form's location is corrected before it is shown: AutoCorrectScreenSpreadForms moves a
	/// form that would spread over several screens (or out of the screen) into the working area
	/// of the screen that holds most of it.
	/// </summary>
	[Flags]
	public enum PELMETRAFormAutoCorrectLocationFlags
	{
		None = 0,
		AutoCorrectScreenSpreadForms = 1
	}
}
