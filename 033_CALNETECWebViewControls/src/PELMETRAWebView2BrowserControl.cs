using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.WebView.Controls.Native;
using Microsoft.Web.WebView2.WinForms;

namespace CALNETEC.WebView.Controls
{
	/// <summary>
	/// Hosts a WebView2 browser filling the control. The browser is created only in run mode
	/// (CALNETECRunMode.Active), so the designer shows an empty control.
	/// </summary>
	public class PELMETRAWebView2BrowserControl : UserControl
	{
		private WebView2 _webView2;
		////////////////////////////////////////////////////////////////////////////////
		public PELMETRAWebView2BrowserControl()
		{
			if (CALNETECRunMode.Active)
			{
				// The loader matching the process bitness is provided before the browser needs it;
				// a failure is logged there, and WebView2 then looks for its loader beside the
				// application.
				DllLoadHandler.EnsureResponsibleDLLsLoaded();
				_webView2 = new WebView2();
				_webView2.Dock = DockStyle.Fill;
				this.Controls.Add(_webView2);
			}
		}
		////////////////////////////////////////////////////////////////////////////////
		public void
		WV_Navigate(string yURL, ExceptionListener yListener = null)
		{
			ExceptionListener yLocalListener = new ExceptionListener(nameof(WV_Navigate));

			try
			{
				// Setting Source creates the browser core on first use and then navigates.
				_webView2.Source = new Uri(yURL);
			}
			catch (Exception ex)
			{
				yLocalListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				yLocalListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
		}
		////////////////////////////////////////////////////////////////////////////////
	}
}
