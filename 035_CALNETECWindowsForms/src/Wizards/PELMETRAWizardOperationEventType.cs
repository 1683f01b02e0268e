/*
 * Preview click events 1 to 4 for the four wizard buttons; Undefined (0) is the default.
 */
using System;

namespace CALNETEC.Windows.Forms.Wizards
{
	[Serializable]
	public enum PELMETRAWizardOperationEventType
	{
		Undefined					= 0,
		PreviewBackButtonClick		= 1,
		PreviewNextButtonClick		= 2,
		PreviewFinishButtonClick	= 3,
		PreviewCancelButtonClick	= 4
	}
}
