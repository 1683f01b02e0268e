/*
 * Label kinds 0 to 10 plus Override at 1000; Undefined (0) is the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.StatusStrips
{
	[Serializable]
	public enum PELMETRAStatusStripLabelType
	{
		Undefined		= 0,
		DateTime		= 1,
		Date			= 2,
		Time			= 3,
		NumLock			= 4,
		CapsLock		= 5,
		InsLock			= 6,
		ScrollLock		= 7,
		GDIHandles		= 8,
		UserObjects		= 9,
		Exceptions		= 10,
		Override		= 1000,
	}
}
