/*
 * Two button sizes, with SmallButton (0) as the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.Ribbons
{
	[Serializable]
	public enum PELMETRARibbonButtonStyle
	{
		SmallButton = 0,
		LargeButton = 1
	}
}
