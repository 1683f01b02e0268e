/*
 * Remove options, where RemoveFromCache (0) is the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
	[Serializable]
	public enum E2KMDIRemoveOptions
	{
		RemoveFromCache			= 0,
		DontRemoveFromCache		= 1
	}
}
