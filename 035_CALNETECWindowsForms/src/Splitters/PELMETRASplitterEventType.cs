/*
 * Splitter event flags; Distance | NewSize combine to 1 | 2 = 3.
 */
using System;

namespace CALNETEC.Windows.Forms.Splitters
{
	[Serializable, Flags]
	public enum PELMETRASplitterEventType
	{
		None		= 0,
		Distance	= 1,
		NewSize		= 2,
	}
}
