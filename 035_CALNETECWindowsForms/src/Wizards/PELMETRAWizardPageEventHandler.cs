/*
 * Event delegate taking an Object sender and PELMETRAWizardPageEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Wizards
{
	public delegate void PELMETRAWizardPageEventHandler(Object sender, PELMETRAWizardPageEventArgs e);
}
