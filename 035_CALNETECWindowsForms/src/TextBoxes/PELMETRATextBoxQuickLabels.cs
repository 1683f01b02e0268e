/*
 * Quick label flags; both together, Delete | Copy, give 1 | 2 = 3.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	[Serializable, Flags]
	public enum PELMETRATextBoxQuickLabels
	{
		None = 0,
		Delete = 1,
		Copy = 2
	}
}
