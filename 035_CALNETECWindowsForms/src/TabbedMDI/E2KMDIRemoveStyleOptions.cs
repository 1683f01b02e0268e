/*
 * Remove style options, where DontRestoreFormStyle (0) is the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
	[Serializable]
	public enum E2KMDIRemoveStyleOptions
	{
		DontRestoreFormStyle	= 0,
		RestoreFormStyle		= 1
	}
}
