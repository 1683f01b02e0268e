/*
 * Label alignment, where Right (0) is the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.StatusStrips
{
	[Serializable]
	public enum PELMETRAStatusStripAlignment
	{
		Right		= 0,
		Left		= 1,
		Spring		= 2
	}
}
