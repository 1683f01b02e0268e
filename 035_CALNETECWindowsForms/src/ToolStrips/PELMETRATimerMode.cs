/*
 * Timer modes, with Accumulate (0) as the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.ToolStrips
{
	[Serializable]
	public enum PELMETRATimerMode
	{
		Accumulate	= 0,
		CurrentTime	= 1
	}
}
