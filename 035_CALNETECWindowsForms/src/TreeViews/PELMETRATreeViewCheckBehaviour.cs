/*
 * Check flags where Standard (0) means neither bit is set; both together give 3.
 */
using System;

namespace CALNETEC.Windows.Forms.TreeViews
{
	[Serializable, Flags]
	public enum PELMETRATreeViewCheckBehaviour
	{
		Standard		= 0,
		RecurseDown		= 1,
		UncheckRecurseUp= 2,
	}
}
