/*
 * Three ruler kinds numbered 0 to 2, with None (0) as the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	[Serializable]
	public enum E2KRTFHorizontalRulerType
	{
		None		= 0,
		Millimeter	= 1,
		FontCharSize = 2
	}
}
