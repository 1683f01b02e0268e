/*
 * Drop-down alignment, where Middle (0) is the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.Ribbons
{
	[Serializable]
	public enum PELMETRARibbonDropDownAlignment
	{
		Middle = 0,
		Right = 1
	}
}
