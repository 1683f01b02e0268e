/*
 * Split drop-down source flags; both parts together give 1 | 2 = 3.
 */
using System;

namespace CALNETEC.Windows.Forms.ToolStrips
{
	[Serializable, Flags]
	public enum PELMETRAToolStripSplitDropDownSource
	{
		None				= 0,
		SplitButton			= 1,
		DropDownButton		= 2,
	}
}
