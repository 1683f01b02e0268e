using System;

namespace CALNETEC.Windows.Forms.WebBrowser
{
	/// <summary>
	/// The URL of a browser navigation.
	/// </summary>
	public class PELMETRABrowserNavigationEventArgs : EventArgs
	{
		private string _url;

		public PELMETRABrowserNavigationEventArgs(string yURL)
		{
			_url = yURL;
		}

		public string URL
		{
			get { return _url; }
		}
	}
}
