/*
 * Browser form contract reporting whether back and forward navigation is possible.
 */
using System;

namespace CALNETEC.Windows.Forms.WebBrowser
{
	public interface IE2KBrowserForm
	{
		Boolean PELMETRACanGoBack { get; }
		Boolean PELMETRACanGoForward { get; }
	}
}
