/*
 * Base for the control's event arguments, holding the URL given at construction and exposing it
 * parsed as a Uri.
 */
using System;

namespace CALNETEC.WebView.Controls
{
	[Serializable]
	public abstract class PELMETRAWebView2BaseEventArgs
	{
		private string _url = string.Empty;
		////////////////////////////////////////////////////////////////////////////////
		internal PELMETRAWebView2BaseEventArgs(string yURL)
		{
			_url = yURL;
		}
		////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// URL als string
		/// </summary>
		public virtual string URL
		{
			get { return _url; }
		}
		////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Uri-Objekt von URL
		/// </summary>
		public Uri Uri
		{
			get
			{
				Uri yURI = null;
				// Parsed anew on each access. Relative URLs are accepted, and a null or unparsable
				// URL gives null.
				if (Uri.TryCreate(URL, UriKind.RelativeOrAbsolute, out yURI))
				{
					return yURI;
				}

				return null;
			}
		}
		////////////////////////////////////////////////////////////////////////////////
	}
}
