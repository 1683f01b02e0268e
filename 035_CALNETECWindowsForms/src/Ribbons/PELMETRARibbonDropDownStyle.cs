/*
 * Three drop-down styles 0 to 2, with Button (0) as default.
 */
using System;

namespace CALNETEC.Windows.Forms.Ribbons
{
	[Serializable]
	public enum PELMETRARibbonDropDownStyle 
	{
		Button			= 0,
		DropDown		= 1,
		SplitDropDown	= 2
	}
}
