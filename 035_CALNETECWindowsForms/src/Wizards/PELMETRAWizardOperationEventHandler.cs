/*
 * Event delegate taking an Object sender and PELMETRAWizardOperationEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Wizards
{
	public delegate void PELMETRAWizardOperationEventHandler(Object sender, PELMETRAWizardOperationEventArgs e);
}
