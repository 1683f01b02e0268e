/*
 * Add options, where NewChildForm (0) is the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
	[Serializable]
	public enum E2KMDIAddOptions
	{
		NewChildForm			= 0,
		MoveExistingChildForm	= 1,
	}
}
