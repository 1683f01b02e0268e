/*
 * Wizard directions, with Unknow (0) as the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.Wizards
{
	[Serializable]
	public enum PELMETRAWizardDirection
	{
		Unknow		= 0,
		Previous	= 1,
		Next		= 2
	}
}
