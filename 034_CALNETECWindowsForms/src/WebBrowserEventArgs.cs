using System;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Sent before the browser navigates to URL; setting Cancel stops the navigation.
	/// </summary>
	[Serializable]
	public class WebBrowserBeforeNavigateEventArgs : CancelEventArgs
	{
		private string _url;

		public WebBrowserBeforeNavigateEventArgs(string yURL)
		{
			_url = yURL;
		}

		public string URL
		{
			get { return _url; }
		}
	}

	/// <summary>
	/// Sent after the browser has navigated to URL or finished its document; Title is the document title then.
	/// </summary>
	[Serializable]
	public class WebBrowserAfterNavigateEventArgs : EventArgs
	{
		private string _url;
		private string _title;

		public WebBrowserAfterNavigateEventArgs(string yURL, string yTitle)
		{
			_url = yURL;
			_title = yTitle;
		}

		public string URL
		{
			get { return _url; }
		}

		public string Title
		{
			get { return _title; }
		}
	}

	/// <summary>
	/// Sent when the page wants to open a new window; setting Cancel keeps it from opening.
	/// </summary>
	[Serializable]
	public class WebBrowserNewWindowEventArgs : CancelEventArgs
	{
		private string _url;

		public WebBrowserNewWindowEventArgs(string yURL, bool yCancel) : base(yCancel)
		{
			_url = yURL;
		}

		public string URL
		{
			get { return _url; }
		}
	}

	/// <summary>
	/// The arguments of the native NewWindow3 event; a handler may hand in its own browser object
	/// through PpDisp and cancel the window through Cancel.
	/// </summary>
	public class WebBrowserNativeNewWindowEventArgs : EventArgs
	{
		private object _ppDisp;
		private bool _cancel;
		private uint _dwFlags;
		private string _urlContext;
		private string _url;

		public WebBrowserNativeNewWindowEventArgs(object yPpDisp, bool yCancel, uint yDwFlags, string yUrlContext, string yUrl)
		{
			_ppDisp = yPpDisp;
			_cancel = yCancel;
			_dwFlags = yDwFlags;
			_urlContext = yUrlContext;
			_url = yUrl;
		}

		public object PpDisp
		{
			get { return _ppDisp; }
			set { _ppDisp = value; }
		}

		public bool Cancel
		{
			get { return _cancel; }
			set { _cancel = value; }
		}

		public uint DwFlags
		{
			get { return _dwFlags; }
		}

		public string UrlContext
		{
			get { return _urlContext; }
		}

		public string Url
		{
			get { return _url; }
		}
	}
}
