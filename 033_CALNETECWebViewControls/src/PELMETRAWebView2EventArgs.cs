/*
 * Defines the argument objects passed with the WebView2 control's events, each carrying a URL
 * through the shared base class. The settable members (Cancel, Handled, NewWindow, FakeOKResult,
 * FakedResultJSON, ChangeUrl, ChangedUrl) let a handler hand a decision back, and nothing in these
 * classes acts on them. The web-resource arguments keep the native CoreWebView2 event object typed
 * as object. Their helpers cast it to read the request body and headers, collecting exceptions
 * into an ExceptionListener instead of throwing. The avoid-external-URL arguments work out at
 * construction whether the URL names a file and which local path it gives.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Io = System.IO;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.WebView.Controls.ContentView;
using Newtonsoft.Json;
using Microsoft.Web.WebView2.Core;

namespace CALNETEC.WebView.Controls
{
	[Serializable]
	public class PELMETRAWebView2BeforeNavigateEventArgs : PELMETRAWebView2BaseEventArgs
	{
		/// <summary>
		/// Starts with the value the raiser passes in, so a handler may find it already true.
		/// </summary>
		private bool _cancel;
		private object _nativeArgs;
		////////////////////////////////////////////////////////////////////////////////
		internal PELMETRAWebView2BeforeNavigateEventArgs(string yURL, bool yCancel, object yNativeArgs)
			: base(yURL)
		{
			_cancel = yCancel;
			_nativeArgs = yNativeArgs;
		}
		////////////////////////////////////////////////////////////////////////////////
		public bool Cancel
		{
			get { return _cancel; }
			set { _cancel = value; }
		}
		////////////////////////////////////////////////////////////////////////////////
	}
	////////////////////////////////////////////////////////////////////////////////
	[Serializable]
	public class PELMETRAWebView2AfterNavigateEventArgs : PELMETRAWebView2BaseEventArgs
	{
		/// <summary>
		/// Stays empty when built through the one-argument constructor.
		/// </summary>
		private string _title = string.Empty;
		////////////////////////////////////////////////////////////////////////////////
		public PELMETRAWebView2AfterNavigateEventArgs(string yURL)
			: this(yURL, string.Empty)
		{
		}
		////////////////////////////////////////////////////////////////////////////////
		public PELMETRAWebView2AfterNavigateEventArgs(string yURL, string yTitle)
			: base(yURL)
		{
			_title = yTitle;
		}
		////////////////////////////////////////////////////////////////////////////////
		public string Title
		{
			get { return _title; }
		}
		////////////////////////////////////////////////////////////////////////////////
	}
	////////////////////////////////////////////////////////////////////////////////
	[Serializable]
	public class PELMETRAWebView2DOMContentLoadedEventArgs : PELMETRAWebView2BaseEventArgs
	{
		/// <summary>
		/// Carries an empty URL, so only the fact of the event is passed on.
		/// </summary>
		public PELMETRAWebView2DOMContentLoadedEventArgs()
			: base(string.Empty)
		{
		}
	}
	////////////////////////////////////////////////////////////////////////////////
	[Serializable]
	public class PELMETRAWebView2NewWindowEventArgs : PELMETRAWebView2BaseEventArgs
	{
		private string _name;
		private object _newWindow;
		/// <summary>
		/// IsUserInitiated and Name are fixed at construction, while NewWindow and Handled can be
		/// changed by a handler.
		/// </summary>
		private bool _isUserInitiated;
		private bool _handled;
		////////////////////////////////////////////////////////////////////////////////
		internal PELMETRAWebView2NewWindowEventArgs(string yURL, string yName, object yNewWindow, bool yIsUserInitiated, bool yHandled)
			: base(yURL)
		{
			_name = yName;
			_newWindow = yNewWindow;
			_isUserInitiated = yIsUserInitiated;
			_handled = yHandled;
		}
		////////////////////////////////////////////////////////////////////////////////
		public object NewWindow
		{
			get { return _newWindow; }
			set { _newWindow = value; }
		}
		////////////////////////////////////////////////////////////////////////////////
		public bool IsUserInitiated
		{
			get { return _isUserInitiated; }
		}
		////////////////////////////////////////////////////////////////////////////////
		public bool Handled
		{
			get { return _handled; }
			set { _handled = value; }
		}
		////////////////////////////////////////////////////////////////////////////////
		public string Name
		{
			get { return _name; }
		}
		////////////////////////////////////////////////////////////////////////////////
	}
	////////////////////////////////////////////////////////////////////////////////
	[Serializable]
	public class PELMETRAWebView2FileDownloadEventArgs : PELMETRAWebView2BaseEventArgs
	{
		private bool _handled;
		private object _downloadOperation;
		/// <summary>
		/// Handled and Cancel start from the raiser's values. DownloadOperation is read-only and
		/// typed as object.
		/// </summary>
		private bool _cancel;
		////////////////////////////////////////////////////////////////////////////////
		internal PELMETRAWebView2FileDownloadEventArgs(string yURL, bool yHandled, object yDownloadOperation, bool yCancel)
			: base(yURL)
		{
			_handled = yHandled;
			_downloadOperation = yDownloadOperation;
			_cancel = yCancel;
		}
		////////////////////////////////////////////////////////////////////////////////
		public bool Handled
		{
			get { return _handled; }
			set { _handled = value; }
		}
		////////////////////////////////////////////////////////////////////////////////
		public object DownloadOperation
		{
			get { return _downloadOperation; }
		}
		////////////////////////////////////////////////////////////////////////////////
		public bool Cancel
		{
			get { return _cancel; }
			set { _cancel = value; }
		}
		////////////////////////////////////////////////////////////////////////////////
	}
	////////////////////////////////////////////////////////////////////////////////
	[Serializable]
	public class PELMETRAWebView2WebResourceRequestedEventArgs : PELMETRAWebView2BaseEventArgs
	{
		/// <summary>
		/// FakeOKResult starts false and FakedResultJSON null until a handler sets them.
		/// </summary>
		private bool _fakeOKResult = false;
		/// <summary>
		/// Kept as object. The helpers below use it only when it is a
		/// CoreWebView2WebResourceRequestedEventArgs and treat anything else as having no request.
		/// </summary>
		private object _nativeCoreWebView2WebResourceRequestedEventArgs;
		private string _fakedResultJSON;
		////////////////////////////////////////////////////////////////////////////////
		public PELMETRAWebView2WebResourceRequestedEventArgs(string yURL, object yNativeCoreWebView2WebResourceRequestedEventArgs)
			: base(yURL)
		{
			_nativeCoreWebView2WebResourceRequestedEventArgs = yNativeCoreWebView2WebResourceRequestedEventArgs;
		}
		////////////////////////////////////////////////////////////////////////////////
		public bool FakeOKResult
		{
			get { return _fakeOKResult; }
			set { _fakeOKResult = value; }
		}
		////////////////////////////////////////////////////////////////////////////////
		public string FakedResultJSON
		{
			get { return _fakedResultJSON; }
			set { _fakedResultJSON = value; }
		}
		////////////////////////////////////////////////////////////////////////////////
		public object NativeCoreWebView2WebResourceRequestedEventArgs
		{
			get { return _nativeCoreWebView2WebResourceRequestedEventArgs; }
		}
		////////////////////////////////////////////////////////////////////////////////
		public string
		ReadRequestContentAsString(ExceptionListener yListener = null)
		{
			// Exceptions from this call are gathered in a local listener and passed on with the
			// caller's listener in finally, so this happens on every exit path; the caller's
			// listener may be null. The other two helpers follow the same pattern.
			ExceptionListener yLocalListener = new ExceptionListener(nameof(ReadRequestContentAsString));

			try
			{
				// No encoding is passed, so the content-type charset decides, else a byte order
				// mark, else UTF-8. Disposing the reader also disposes the content stream it
				// wraps.
				using (Io.StreamReader yReader = ReadRequestContentAsReader(null, yLocalListener))
				{
					if (yReader != null)
					{
						return yReader.ReadToEnd();
					}
				}
			}
			catch (Exception ex)
			{
				yLocalListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				yLocalListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}

			// Null means there was no native request or the read failed; an empty body gives an
			// empty string.
			return null;
		}
		////////////////////////////////////////////////////////////////////////////////

		////////////////////////////////////////////////////////////////////////////////
		public Io.StreamReader
		ReadRequestContentAsReader(Encoding yEncoding = null, ExceptionListener yListener = null)
		{
			ExceptionListener yLocalListener = new ExceptionListener(nameof(ReadRequestContentAsReader));

			try
			{
				CoreWebView2WebResourceRequestedEventArgs yCoreWebView2WebResourceRequestedEventArgs =
					_nativeCoreWebView2WebResourceRequestedEventArgs as CoreWebView2WebResourceRequestedEventArgs;

				if (yCoreWebView2WebResourceRequestedEventArgs != null)
				{
					// The caller's encoding is used unless the header names a different charset.
					// With UTF-8 passed (WebName utf-8) and content-type application/json;
					// charset=iso-8859-1, the reader decodes Latin-1. The comparison is
					// case-sensitive, so charset=UTF-8 also takes the GetEncoding path, which
					// yields UTF-8 again.
					Encoding yEncodingToUse = yEncoding;
					if (yCoreWebView2WebResourceRequestedEventArgs.Request.Headers.Contains("content-type"))
					{
						if (System.Net.Http.Headers.MediaTypeHeaderValue.TryParse(yCoreWebView2WebResourceRequestedEventArgs.Request.Headers.GetHeader("content-type"), out var yMediaType))
						{
							if (!yMediaType.CharSet.IsNullOrEmptyTrimmed())
							{
								if (yEncodingToUse?.WebName != yMediaType.CharSet)
								{
									// An unknown charset makes GetEncoding throw
									// ArgumentException. The catch records it, and the method
									// returns null instead of a reader.
									Encoding yEncodingDisc = Encoding.GetEncoding(yMediaType.CharSet);
									if (yEncodingDisc != null)
									{
										yEncodingToUse = yEncodingDisc;
									}
								}
							}
						}
					}

					Io.StreamReader yStreamReader = null;
					// With detectEncodingFromByteOrderMarks true, a byte order mark in the body
					// overrides the chosen encoding in both branches.
					if (yEncodingToUse == null)
					{
						yStreamReader = new Io.StreamReader(yCoreWebView2WebResourceRequestedEventArgs.Request.Content, true);
					}
					else
					{
						yStreamReader = new Io.StreamReader(yCoreWebView2WebResourceRequestedEventArgs.Request.Content, yEncodingToUse, true);
					}

					// The caller owns the returned reader and must dispose it.
					return yStreamReader;
				}
			}
			catch (Exception ex)
			{
				yLocalListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				yLocalListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}

			return null;
		}
		////////////////////////////////////////////////////////////////////////////////

		////////////////////////////////////////////////////////////////////////////////
		public HashtableEx<string, string>
		GetRequestHeaders(ExceptionListener yListener = null)
		{
			// Never returns null. With no native request the table comes back empty, and if
			// enumeration fails part way the headers copied so far are returned.
			HashtableEx<string, string> yReturnHeaders = new HashtableEx<string, string>();
			ExceptionListener yLocalListener = new ExceptionListener(nameof(GetRequestHeaders));

			try
			{
				CoreWebView2WebResourceRequestedEventArgs yCoreWebView2WebResourceRequestedEventArgs =
					_nativeCoreWebView2WebResourceRequestedEventArgs as CoreWebView2WebResourceRequestedEventArgs;

				if (yCoreWebView2WebResourceRequestedEventArgs != null)
				{
					foreach (KeyValuePair<string, string> yKeyValueHeader in yCoreWebView2WebResourceRequestedEventArgs.Request.Headers)
					{
						// Because this assigns through the indexer, a header name that repeats in
						// the enumeration keeps its last value.
						yReturnHeaders[yKeyValueHeader.Key] = yKeyValueHeader.Value;
					}
				}
			}
			catch (Exception ex)
			{
				yLocalListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				yLocalListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}

			return yReturnHeaders;
		}
		////////////////////////////////////////////////////////////////////////////////	
	}
	////////////////////////////////////////////////////////////////////////////////
	[Serializable]
	public class PELMETRAWebView2BrowserControlAnimositaet
	{
		/// <summary>
		/// ShouldUse starts true and ProhibitUse false; this class only stores the two flags.
		/// </summary>
		private bool _prohibitUse;
		private bool _shouldUse = true;    // Control verwenden, wenn möglich, ansonsten ausschließen
		////////////////////////////////////////////////////////////////////////////////
		public PELMETRAWebView2BrowserControlAnimositaet()
		{
		}
		////////////////////////////////////////////////////////////////////////////////
		public bool ShouldUse
		{
			get { return _shouldUse; }
			set { _shouldUse = value; }
		}
		////////////////////////////////////////////////////////////////////////////////
		public bool ProhibitUse
		{
			get { return _prohibitUse; }
			set { _prohibitUse = value; }
		}
		////////////////////////////////////////////////////////////////////////////////
	}
	////////////////////////////////////////////////////////////////////////////////
	[Serializable]
	public class PELMETRAWebView2AvoidExternalUrlEventArgs : PELMETRAWebView2BaseEventArgs
	{
		private bool _changeUrl;
		private string _changedUrl = "";
		private string _mainDocFileUrl = "";
		private bool _urlIsFilePath = false;
		private string _filePath = "";
		////////////////////////////////////////////////////////////////////////////////
		internal PELMETRAWebView2AvoidExternalUrlEventArgs(string yUrl, string yMainDocFileUrl)
			: base(yUrl)
		{
			// Stored as given and not parsed.
			_mainDocFileUrl = yMainDocFileUrl;

			if (Uri.TryCreate(yUrl, UriKind.RelativeOrAbsolute, out Uri yUri))
			{
				// For a relative URI, Scheme throws InvalidOperationException, so the scheme stays
				// empty and the URL is not treated as a file path.
				string yUriScheme = "";
				try
				{
					yUriScheme = yUri.Scheme; // kann jedwede Exception werfen, daher besser in eigenem try..catch
				}
				catch
				{
				}
				if (!yUriScheme.PELMETRAIsNullOrEmpty())
				{
					// StartsWith also matches longer schemes that begin with file, not only file
					// itself.
					if (yUriScheme.ToLowerInvariant().StartsWith("file"))
					{
						string yAppUrl = yUri.AbsoluteUri.Trim();
						string yPassendFilePath = "file:///";
						if (yAppUrl.ToLowerInvariant().StartsWith(yPassendFilePath))
						{
							yAppUrl = yAppUrl.Substring(yPassendFilePath.Length);
						}
						else
						{
							yPassendFilePath = "file://";
							if (yAppUrl.ToLowerInvariant().StartsWith(yPassendFilePath))
							{
								yAppUrl = yAppUrl.Substring(yPassendFilePath.Length);
							}
						}
						_urlIsFilePath = true;
						// For a file URI the unescaped local path is used, which keeps a share prefix.
						_filePath = yUri.IsFile ? yUri.LocalPath : yAppUrl.Replace(Io.Path.AltDirectorySeparatorChar, Io.Path.DirectorySeparatorChar);
					}
				}
			}
		}
		////////////////////////////////////////////////////////////////////////////////
		public bool ChangeUrl
		{
			// ChangeUrl starts false and ChangedUrl empty, and both are only stored here.
			get { return _changeUrl; }
			set { _changeUrl = value; }
		}
		////////////////////////////////////////////////////////////////////////////////
		public string ChangedUrl
		{
			get { return _changedUrl; }
			set { _changedUrl = value; }
		}
		////////////////////////////////////////////////////////////////////////////////
		public string MainDocFileUrl
		{
			get { return _mainDocFileUrl; }
		}
		////////////////////////////////////////////////////////////////////////////////
		public bool UrlIsFilePath
		{
			get { return _urlIsFilePath; }
		}
		////////////////////////////////////////////////////////////////////////////////
		public string FilePath
		{
			// Empty unless the constructor recognised a file URL; UrlIsFilePath tells the two
			// cases apart.
			get { return _filePath; }
		}
		////////////////////////////////////////////////////////////////////////////////
	}
	////////////////////////////////////////////////////////////////////////////////
}
