/*
 * Five fixed text fonts, where Tahoma (0) is the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	[Serializable]
	public enum PELMETRAMultiLineFonts
	{
		Tahoma = 0,
		Consolas = 1,
		CourierNew = 2,
		MicrosoftSansSerif = 3,
		Arial = 4
	}
}
