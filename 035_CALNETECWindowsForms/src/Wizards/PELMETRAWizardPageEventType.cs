/*
 * Page event kinds 0 to 9, covering validation, leave, enter, creation and four button clicks;
 * Undefined (0) is the default.
 */
using System;

namespace CALNETEC.Windows.Forms.Wizards
{
	[Serializable]
	public enum PELMETRAWizardPageEventType
	{
		Undefined					= 0,
		ValidateBeforePageChange	= 1,
		Leave						= 2,
		Enter						= 3,
		AfterCreatePage				= 4,
		FinishClicked				= 5,
		CancelClicked				= 6,
		ValidateData				= 7,
		NextClicked					= 8,
		BackClicked					= 9
	}
}
