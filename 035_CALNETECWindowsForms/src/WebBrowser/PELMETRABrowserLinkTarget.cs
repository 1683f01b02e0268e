/*
 * Link targets, with Same (0) as the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.WebBrowser
{
	[Serializable]
	public enum PELMETRABrowserLinkTarget
	{
		Same			= 0,
		NewMDI			= 1,
		NewProcess		= 2
	}
}
