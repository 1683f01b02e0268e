/*
 * Wraps a Windows Forms WebBrowser in a user control that creates the browser on first use and
 * re-raises its events through the control's own event list. HTML passed to WriteHTML, or produced
 * from XML and XSLT by the TransformXML overloads, is written into a temporary file, and the
 * browser is then navigated to that file or refreshed on it. A counter shared by Navigate,
 * NavigateToTemporary and InitNativeWebBrowser stops BeforeNavigate and AfterNavigate from being
 * forwarded while the control starts navigations itself. A COM sink on the underlying ActiveX
 * browser catches NewWindow3 and can hand http and https pop-ups to the operating system shell.
 * Form values can be read back by element id from the loaded page and its frames into a parameter
 * collection.
 */
using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Common.Exceptions;

using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;

namespace CALNETEC.Windows.Forms
{
	[ToolboxBitmap(typeof(PELMETRAWebBrowserControl), "ToolboxBitmaps.WebBrowser.bmp")]
	[System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
	public sealed partial class PELMETRAWebBrowserControl : PELMETRAUserControl
	{
		/// <summary>
		/// Each event is stored in the inherited Events list under its own key object, and the
		/// Raise methods look up the combined delegate by the same key, so two events must never
		/// share a key.
		/// </summary>
		private object _eventKeyNativeNewWindow = new object();
		private object _eventKeyNativeNavigating = new object();
		private object _eventKeyNativeDocumentCompleted = new object();
		private object _eventKeyCanGoBackChanged = new object();
		private object _eventKeyCanGoForwardChanged = new object();
		private object _eventKeyContextMenuChanged = new object();
		private object _eventKeyEncryptionLevelChanged = new object();
		private object _eventKeyProgressChanged = new object();
		private object _eventKeyFileDownload = new object();
		private object _eventKeyDownloadComplete = new object();
		private object _eventKeyTitleChanged = new object();
		private object _eventKeyNewWindow = new object();
		private object _eventKeyDocumentComplete = new object();
		private object _eventKeyAfterNavigate = new object();
		private object _eventKeyBeforeNavigate = new object();

		private object _missing = System.Reflection.Missing.Value;
		private System.Windows.Forms.WebBrowser _windowsWebBrowser;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// True while the browser shows the temporary file. NavigateToTemporary uses it to choose
		/// between navigating and refreshing, and GoBack, GoForward, GoSearch, GoHome, Abort and
		/// Navigate reset it.
		/// </summary>
		private bool _tempFileMode = false;
		/// <summary>
		/// Path of the file that WriteHTML and Clear write into. It stays empty until
		/// ClearTemporaryFile first creates a file, and Dispose deletes the file.
		/// </summary>
		private string _currentTemporaryFileName = "";
		/// <summary>
		/// Extension the temporary file must have. ClearTemporaryFile compares it with the current
		/// file's extension and creates a new file when the two differ.
		/// </summary>
		private string _tempFileExtension = "htm";

		/// <summary>
		/// A nesting counter, not a flag. Each self-started navigation increments it and decrements
		/// it afterwards, and the Navigating and Navigated handlers forward only while it is zero
		/// or less, so nested calls stay suppressed until the outermost one ends.
		/// </summary>
		private int _dontHandleNavigate = 0;

		/// <summary>
		/// Last address this control passed to the browser's Navigate.
		/// </summary>
		private string _currentNavigatedURL = "";
		private const string AboutBlankUrl = "about:blank";

		/// <summary>
		/// Guard flags, so the handlers are subscribed once and UnLinkWebBrowserEvents detaches
		/// only what was attached. The native flag is separate because the COM sink can connect
		/// only once the ActiveX object exists.
		/// </summary>
		private bool _webBrowserEventsLinked = false;
		private bool _internalNativeWebBrowserLinked = false;

		/// <summary>
		/// The browser is not created here. InitNativeWebBrowser creates it on first access through
		/// WindowsWebBrowser or on an explicit call.
		/// </summary>
		public PELMETRAWebBrowserControl()
        {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		// Clean up any resources being used.
		protected override void Dispose(bool disposing)
        {
			// Events are unlinked before the browser is disposed, so the COM connection is
			// released while the ActiveX object still exists. Failures while disposing the browser
			// or deleting the temporary file are swallowed, and base.Dispose is still reached.
			if (disposing)
            {
				if (_windowsWebBrowser != null)
                {
					UnLinkWebBrowserEvents();
					try
					{
						_windowsWebBrowser.Dispose();
					}
					catch
					{ }
					_windowsWebBrowser = null;
				}

				try
				{
					if (_currentTemporaryFileName != "" && File.Exists(_currentTemporaryFileName))
                    {
						File.Delete(_currentTemporaryFileName);
					}
				}
				catch
				{ }

                components?.Dispose();
            }
			base.Dispose(disposing);
		}

		public static Version InternetExplorerVersion
		{
			get
			{
				// Every opened key is collected here so the finally block can close all of them.
				// That includes the case where a later OpenSubKey returns null and the next call
				// on it throws.
				ArrayList aRegKeyObjects = new ArrayList();
				Version lReturnVersion = new Version();
				// Reads the Version value under HKLM\Software\Microsoft\Internet Explorer. Any
				// failure is logged and leaves the default Version, which is 0.0 and compares
				// lower than any real version.
				try
				{
					Microsoft.Win32.RegistryKey lRegKeySoftware = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software");
					aRegKeyObjects.Add(lRegKeySoftware);

					Microsoft.Win32.RegistryKey lRegKeyMicrosoft = lRegKeySoftware.OpenSubKey("Microsoft");
					aRegKeyObjects.Add(lRegKeyMicrosoft);

					Microsoft.Win32.RegistryKey lRegKeyInternetExplorer = lRegKeyMicrosoft.OpenSubKey("Internet Explorer");
					aRegKeyObjects.Add(lRegKeyInternetExplorer);

					string lInternetExplorerVersion = lRegKeyInternetExplorer.GetValue("Version") as string;
					if (lInternetExplorerVersion != null)
					{
						lReturnVersion = new Version(lInternetExplorerVersion);
					}
				}
				catch (Exception lExc)
				{
					DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(lExc));
				}
				finally
				{
					ControlHelpers.CloseRegKeys(aRegKeyObjects);
				}

				return lReturnVersion;
			}
		}

		public static bool IsMindestensInternetExplorer7()
		{
			return InternetExplorerVersion.CompareTo(new Version(7, 0, 0, 0)) >= 0;
		}

		/// <summary>
		/// Handlers are added to and removed from the inherited Events list, and every public event
		/// below follows the same pattern.
		/// </summary>
		public event WebBrowserBeforeNavigateHandler BeforeNavigate
		{
			add
			{
				Events.AddHandler(_eventKeyBeforeNavigate, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyBeforeNavigate, value);
			}
		}

		/// <summary>
		/// The IsHooked methods let a handler skip building argument objects when no one is
		/// subscribed.
		/// </summary>
		private bool IsHookedBeforeNavigate()
		{
			return (Events[_eventKeyBeforeNavigate] != null);
		}

		/// <summary>
		/// Subscribers may set Cancel on the arguments, and OnBrowserBeginNavigate copies it back
		/// to cancel the navigation.
		/// </summary>
		private void RaiseBeforeNavigate(object ySender, WebBrowserBeforeNavigateEventArgs yArgs)
		{
			WebBrowserBeforeNavigateHandler lDelegate = Events[_eventKeyBeforeNavigate] as WebBrowserBeforeNavigateHandler;
			if (lDelegate != null)
			{
				lDelegate(ySender, yArgs);
			}
		}


		public event WebBrowserAfterNavigateHandler AfterNavigate
		{
			add
			{
				Events.AddHandler(_eventKeyAfterNavigate, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyAfterNavigate, value);
			}
		}

		private bool IsHookedAfterNavigate()
		{
			return (Events[_eventKeyAfterNavigate] != null);
		}

		private void RaiseAfterNavigate(object ySender, WebBrowserAfterNavigateEventArgs yArgs)
		{
			WebBrowserAfterNavigateHandler lDelegate = Events[_eventKeyAfterNavigate] as WebBrowserAfterNavigateHandler;
			if (lDelegate != null)
			{
				lDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Uses the AfterNavigate handler type. It is raised from OnDocumentComplete with the
		/// document's URL and the current title.
		/// </summary>
		public event WebBrowserAfterNavigateHandler DocumentComplete
		{
			add
			{
				Events.AddHandler(_eventKeyDocumentComplete, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyDocumentComplete, value);
			}
		}

		private bool IsHookedDocumentComplete()
		{
			return (Events[_eventKeyDocumentComplete] != null);
		}

		private void RaiseDocumentComplete(object ySender, WebBrowserAfterNavigateEventArgs yArgs)
		{
			WebBrowserAfterNavigateHandler lDelegate = Events[_eventKeyDocumentComplete] as WebBrowserAfterNavigateHandler;
			if (lDelegate != null)
			{
				lDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Carries the WebBrowser's own DocumentCompleted arguments unchanged and is raised just
		/// before DocumentComplete.
		/// </summary>
		public event WebBrowserDocumentCompletedEventHandler NativeDocumentCompleted
		{
			add
			{
				Events.AddHandler(_eventKeyNativeDocumentCompleted, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyNativeDocumentCompleted, value);
			}
		}

		private bool IsHookedNativeDocumentCompleted()
		{
			return (Events[_eventKeyNativeDocumentCompleted] != null);
		}

		private void RaiseNativeDocumentCompleted(object ySender, WebBrowserDocumentCompletedEventArgs yArgs)
		{
			WebBrowserDocumentCompletedEventHandler lDelegate = Events[_eventKeyNativeDocumentCompleted] as WebBrowserDocumentCompletedEventHandler;
			if (lDelegate != null)
			{
				lDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised for navigations outside the suppression window, after BeforeNavigate subscribers
		/// have had their chance to cancel.
		/// </summary>
		public event WebBrowserNavigatingEventHandler NativeNavigating
		{
			add
			{
				Events.AddHandler(_eventKeyNativeNavigating, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyNativeNavigating, value);
			}
		}

		private bool IsHookedNativeNavigating()
		{
			return (Events[_eventKeyNativeNavigating] != null);
		}

		private void RaiseNativeNavigating(object ySender, WebBrowserNavigatingEventArgs yArgs)
		{
			WebBrowserNavigatingEventHandler lDelegate = Events[_eventKeyNativeNavigating] as WebBrowserNavigatingEventHandler;
			if (lDelegate != null)
			{
				lDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised from the managed NewWindow event. Subscribers see an empty URL and can set
		/// Cancel.
		/// </summary>
		public event WebBrowserNewWindowHandler NewWindow
		{
			add
			{
				Events.AddHandler(_eventKeyNewWindow, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyNewWindow, value);
			}
		}

		private bool IsHookedNewWindow()
		{
			return (Events[_eventKeyNewWindow] != null);
		}

		private void RaiseNewWindow(object ySender, WebBrowserNewWindowEventArgs yArgs)
		{
			WebBrowserNewWindowHandler lDelegate = Events[_eventKeyNewWindow] as WebBrowserNewWindowHandler;
			if (lDelegate != null)
			{
				lDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// The StringTellerDelegate receives only the new title, with no sender.
		/// </summary>
		public event StringTellerDelegate TitleChanged
		{
			add
			{
				Events.AddHandler(_eventKeyTitleChanged, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyTitleChanged, value);
			}
		}

		private bool IsHookedTitleChanged()
		{
			return (Events[_eventKeyTitleChanged] != null);
		}

		private void RaiseTitleChanged(string yNewTitle)
		{
			StringTellerDelegate lDelegate = Events[_eventKeyTitleChanged] as StringTellerDelegate;
			if (lDelegate != null)
			{
				lDelegate(yNewTitle);
			}
		}

		public event EventHandler FileDownload
		{
			add
			{
				Events.AddHandler(_eventKeyFileDownload, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyFileDownload, value);
			}
		}

		private bool IsHookedFileDownload()
		{
			return (Events[_eventKeyFileDownload] != null);
		}

		private void RaiseFileDownload(object ySender, EventArgs yArgs)
		{
			EventHandler lDelegate = Events[_eventKeyFileDownload] as EventHandler;
			if (lDelegate != null)
			{
				lDelegate(ySender, yArgs);
			}
		}

		public event WebBrowserProgressChangedEventHandler ProgressChanged
		{
			add
			{
				Events.AddHandler(_eventKeyProgressChanged, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyProgressChanged, value);
			}
		}

		private bool IsHookedProgressChanged()
		{
			return (Events[_eventKeyProgressChanged] != null);
		}

		private void RaiseProgressChanged(object ySender, WebBrowserProgressChangedEventArgs yArgs)
		{
			WebBrowserProgressChangedEventHandler lDelegate = Events[_eventKeyProgressChanged] as WebBrowserProgressChangedEventHandler;
			if (lDelegate != null)
			{
				lDelegate(ySender, yArgs);
			}
		}

		public event EventHandler EncryptionLevelChanged
		{
			add
			{
				Events.AddHandler(_eventKeyEncryptionLevelChanged, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyEncryptionLevelChanged, value);
			}
		}

		private bool IsHookedEncryptionLevelChanged()
		{
			return (Events[_eventKeyEncryptionLevelChanged] != null);
		}

		private void RaiseEncryptionLevelChanged(object ySender, EventArgs yArgs)
		{
			EventHandler lDelegate = Events[_eventKeyEncryptionLevelChanged] as EventHandler;
			if (lDelegate != null)
			{
				lDelegate(ySender, yArgs);
			}
		}

		public event EventHandler CanGoForwardChanged
		{
			add
			{
				Events.AddHandler(_eventKeyCanGoForwardChanged, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyCanGoForwardChanged, value);
			}
		}

		private bool IsHookedCanGoForwardChanged()
		{
			return (Events[_eventKeyCanGoForwardChanged] != null);
		}

		private void RaiseCanGoForwardChanged(object ySender, EventArgs yArgs)
		{
			EventHandler lDelegate = Events[_eventKeyCanGoForwardChanged] as EventHandler;
			if (lDelegate != null)
			{
				lDelegate(ySender, yArgs);
			}
		}

		public event EventHandler CanGoBackChanged
		{
			add
			{
				Events.AddHandler(_eventKeyCanGoBackChanged, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyCanGoBackChanged, value);
			}
		}

		private bool IsHookedCanGoBackChanged()
		{
			return (Events[_eventKeyCanGoBackChanged] != null);
		}

		private void RaiseCanGoBackChanged(object ySender, EventArgs yArgs)
		{
			EventHandler lDelegate = Events[_eventKeyCanGoBackChanged] as EventHandler;
			if (lDelegate != null)
			{
				lDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised from the COM NewWindow3 callback. Subscribers can replace the target object and
		/// the Cancel flag, and both are passed back to the browser.
		/// </summary>
		public event WebBrowserNativeNewWindowEventHandler NativeNewWindow
		{
			add
			{
				Events.AddHandler(_eventKeyNativeNewWindow, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyNativeNewWindow, value);
			}
		}

		private bool IsHookedNativeNewWindow()
		{
			return (Events[_eventKeyNativeNewWindow] != null);
		}

		private void RaiseNativeNewWindow(object ySender, WebBrowserNativeNewWindowEventArgs yArgs)
		{
			WebBrowserNativeNewWindowEventHandler lDelegate = Events[_eventKeyNativeNewWindow] as WebBrowserNativeNewWindowEventHandler;
			if (lDelegate != null)
			{
				lDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// The getter creates the browser on first use, so reading it adds the child control; so do
		/// DocumentTitle, DocumentText and the navigation methods. NativeWebBrowser returns the
		/// field without creating it and can be null.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public WebBrowser WindowsWebBrowser
		{
			get
			{
				InitNativeWebBrowser();

				return _windowsWebBrowser;
			}
		}

		/// <summary>
		/// Static defaults that are copied into each instance when its browser is created. Changing
		/// them later affects only browsers created afterwards.
		/// </summary>
		public static bool DEFAULT_SKIPAPPLICATIONDOEVENTS = false;

		public static bool DEFAULT_SKIPINITIALABOUTBLANK = false;

		private bool _skipApplicationDoEvents = DEFAULT_SKIPAPPLICATIONDOEVENTS;

		private bool _skipInitialAboutBlank = DEFAULT_SKIPINITIALABOUTBLANK;

		/// <summary>
		/// When true, NewWindow3 requests for http or https addresses are opened by the operating
		/// system shell and cancelled in this browser.
		/// </summary>
		internal static bool OpenNewWindowWithOSDefaultApp = true;

		/// <summary>
		/// The set field makes every call after the first return at once. A call from another
		/// thread is marshalled to the UI thread with Invoke, because the child control must be
		/// created on the thread that owns this control.
		/// </summary>
		public void InitNativeWebBrowser()
		{
			if (_windowsWebBrowser != null)
				return;

			if (InvokeRequired)
			{
				MethodInvoker method = InitNativeWebBrowser;
				Invoke(method);
				return;
			}

			// Resets both options from the static defaults, which overwrites any value set through
			// SkipApplicationDoEvents before the browser existed.
			_skipApplicationDoEvents = PELMETRAWebBrowserControl.DEFAULT_SKIPAPPLICATIONDOEVENTS;
			_skipInitialAboutBlank = PELMETRAWebBrowserControl.DEFAULT_SKIPINITIALABOUTBLANK;

			_windowsWebBrowser = new WebBrowser();
			Controls.Add(_windowsWebBrowser);
			_windowsWebBrowser.Location = new Point(0, 0);
			_windowsWebBrowser.Size = new Size(128, 96);
			// Dock Fill makes the browser follow the control's client area, so the location and
			// size set above only matter until layout runs.
			_windowsWebBrowser.Dock = DockStyle.Fill;
			_windowsWebBrowser.Show();

			_windowsWebBrowser.TabIndex = 0;

			if (_windowsWebBrowser != null)
			{
				// Events are linked before the first navigation, so the initial about:blank load
				// already passes through the handlers.
				LinkWebBrowserEvents();

				// init

				if (!_skipInitialAboutBlank && _dontHandleNavigate <= 0)
				{
					_dontHandleNavigate++;
					try
					{
						_currentNavigatedURL = AboutBlankUrl;
						_windowsWebBrowser.Navigate(_currentNavigatedURL);
						if (!_skipApplicationDoEvents)
							Application.DoEvents();
					}
					catch (Exception lExc)
					{
						DebugLogE.WriteLine(new ExceptionInfo(lExc));
					}
					finally
					{
						_dontHandleNavigate--;
					}
				}
			}
		}

		/// <summary>
		/// Holds only the instance value, which InitNativeWebBrowser overwrites from
		/// DEFAULT_SKIPAPPLICATIONDOEVENTS when it creates the browser.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SkipApplicationDoEvents
		{
			get
			{
				return _skipApplicationDoEvents;
			}
			set
			{
				_skipApplicationDoEvents = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string DocumentTitle
		{
			get
			{
				if (WindowsWebBrowser != null)
				{
					return WindowsWebBrowser.DocumentTitle;
				}
				return string.Empty;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string DocumentText
		{
			get
			{
				if (WindowsWebBrowser != null)
				{
					return WindowsWebBrowser.DocumentText;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Markup of the main document followed by that of nested frames, as collected by
		/// GetFrameDocumentTexts.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string[] DocumentFrameTexts
		{
			get
			{
				return GetFrameDocumentTexts();
			}
		}

		/// <summary>
		/// Takes effect on the next ClearTemporaryFile call, which creates a new file when the
		/// extension no longer matches.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue("htm")]
		public string TempFileExtension
		{
			get
			{
				return _tempFileExtension;
			}
			set
			{
				_tempFileExtension = value;
			}
		}

		/// <summary>
		/// Unlike DocumentTitle, this does not create the browser and returns null before the
		/// browser exists.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public HtmlDocument ShowedHtmlDocument
		{
			get
			{
				if (_windowsWebBrowser != null)
				{
					return _windowsWebBrowser.Document;
				}
				return null;
			}
		}

		/// <summary>
		/// Falls back to about:blank when the browser does not exist yet or has no URL.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Uri NativeUrl
		{
			get
			{
				if (_windowsWebBrowser != null && _windowsWebBrowser.Url != null)
				{
					return _windowsWebBrowser.Url;
				}
				return new Uri(AboutBlankUrl);
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WebBrowser NativeWebBrowser
		{
			get
			{
				return _windowsWebBrowser;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CanGoForward
		{
			get
			{
				return (_windowsWebBrowser != null && _windowsWebBrowser.CanGoForward);
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CanGoBack
		{
			get
			{
				return (_windowsWebBrowser != null && _windowsWebBrowser.CanGoBack);
			}
		}

		/// <summary>
		/// The ActiveX object behind the browser, used to connect the NewWindow3 sink. It is null
		/// until the browser exists.
		/// </summary>
		internal SHDocVw.WebBrowser InternalNativeWebBrowser
		{
			get
			{
				if (_windowsWebBrowser != null)
				{
					return _windowsWebBrowser.ActiveXInstance as SHDocVw.WebBrowser;
				}
				return null;
			}
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			SuspendLayout();
			// 
			// PELMETRAWebBrowserControl
			// 
			BorderStyle = BorderStyle.Fixed3D;
			Name = "PELMETRAWebBrowserControl";
			Size = new Size(124, 92);
			ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Leaving the temporary file through history clears _tempFileMode, so the next WriteHTML
		/// navigates to the file again instead of refreshing the current page.
		/// </summary>
		public void GoBack()
		{
			WindowsWebBrowser.GoBack();
			_tempFileMode = false;
		}

		public void GoForward()
		{
			WindowsWebBrowser.GoForward();
			_tempFileMode = false;
		}

		public void GoSearch()
		{
			WindowsWebBrowser.GoSearch();
			_tempFileMode = false;
		}

		public void GoHome()
		{
			WindowsWebBrowser.GoHome();
			_tempFileMode = false;
		}

		/// <summary>
		/// Unlike the other navigation methods, this keeps _tempFileMode, so a later WriteHTML
		/// still refreshes when the browser shows the temporary file.
		/// </summary>
		public void RefreshPage()
		{
			WindowsWebBrowser.Refresh(WebBrowserRefreshOption.Completely);
		}

		public void Abort()
		{
			WindowsWebBrowser.Stop();
			_tempFileMode = false;
		}

		/// <summary>
		/// Treated as a self-started navigation: while the counter is raised, Navigating and
		/// Navigated events that arrive are not forwarded to BeforeNavigate and AfterNavigate.
		/// Exceptions are logged and swallowed, so the caller sees no error.
		/// </summary>
		public void Navigate(string yURL)
		{
			_dontHandleNavigate++;
			try
			{
				_currentNavigatedURL = yURL;
				WindowsWebBrowser.Navigate(_currentNavigatedURL);
				if (!_skipApplicationDoEvents)
					Application.DoEvents();
				_tempFileMode = false;
			}
			catch (Exception lExc)
			{
				DebugLogE.WriteLine(new ExceptionInfo(lExc));
			}
			finally
			{
				_dontHandleNavigate--;
			}
		}

		public void PrintPage()
		{
			PrintPage(false);
		}

		/// <summary>
		/// Called from another thread, it re-enters itself on the UI thread through Invoke, with
		/// the flag boxed in an argument array. True shows the print dialog, and false prints at
		/// once.
		/// </summary>
		public void PrintPage(bool yPromptUser)
		{
			if (InvokeRequired)
			{
				BoolTellerDelegate lDelegate = PrintPage;
				Invoke(lDelegate, new object[] { yPromptUser });
				return;
			}

			if (yPromptUser)
			{
				WindowsWebBrowser.ShowPrintDialog();
				return;
			}

			WindowsWebBrowser.Print();
		}

		public void PrintPreview()
		{
			if (InvokeRequired)
			{
				MethodInvoker lDelegate = PrintPreview;
				Invoke(lDelegate);
				return;
			}

			WindowsWebBrowser.ShowPrintPreviewDialog();
		}

		/// <summary>
		/// Empties the temporary file, or creates a new one, and shows it, which leaves a blank
		/// page.
		/// </summary>
		public void Clear()
		{
			ClearTemporaryFile();
			NavigateToTemporary();
		}

		public void WriteHTML(string yHTML)
		{
			WriteHTML(yHTML, false);
		}

		/// <summary>
		/// With yAppend false the file is emptied first. With true the text is added to the current
		/// file, which needs ClearTemporaryFile to have set a file name earlier. The navigation
		/// runs with the counter raised, so AfterNavigate is raised here explicitly with an empty
		/// URL and the current title.
		/// </summary>
		public void WriteHTML(string yHTML, bool yAppend)
		{
			if (!yAppend)
				ClearTemporaryFile();

			AddToTemporaryFile(yHTML);
			NavigateToTemporary();

			WebBrowserAfterNavigateEventArgs lArgs = new WebBrowserAfterNavigateEventArgs(string.Empty, DocumentTitle);
			RaiseAfterNavigate(this, lArgs);
		}

		/// <summary>
		/// Looks up each parameter by id in the top-level document only, without searching frames.
		/// A parameter whose element is missing is reset to None with an empty value and name, so
		/// values from an earlier page do not remain.
		/// </summary>
		public void FillFormParameters(PELMETRABrowserFormParameterCollection yParameters)
		{
			if (WindowsWebBrowser != null)
			{
				foreach (PELMETRABrowserFormParameter lPar in yParameters)
				{
					HtmlElement lElement = WindowsWebBrowser.Document.GetElementById(lPar.ID);
					if (lElement != null)
					{
						FillElementParameter(lPar, lElement);
					}
					else
					{
						lPar.InputType = PELMETRABrowserFormInputType.None;
						lPar.Value = "";
						lPar.Name = "";
					}
				}
			}
		}

		/// <summary>
		/// Walks the body and all frames and fills the entry that the collection's indexer gives
		/// for each element with a non-blank id and a recognised input type.
		/// </summary>
		public void FillFormParametersWithAllIDTaintedElements(PELMETRABrowserFormParameterCollection yParameters)
		{
			if (WindowsWebBrowser != null)
			{
				ExtractElementsByID(WindowsWebBrowser.Document, yParameters);
			}
		}

		#region internal helper methods

		/// <summary>
		/// Starting point of the walk: first the body's element tree, then the window with its
		/// frames.
		/// </summary>
		private void ExtractElementsByID(HtmlDocument yDocument, PELMETRABrowserFormParameterCollection yParameters)
		{
			if (yDocument == null)
			{
				return;
			}
			if (yParameters == null)
			{
				return;
			}
			ExtractElementsByID(yDocument.Body, yParameters);
			ExtractElementsByID(yDocument.Window, yParameters);
		}

		/// <summary>
		/// Recurses into every frame window and its body. When access to a frame's document is
		/// denied, an UnauthorizedAccessException skips that body while the other frames continue.
		/// The window's own frame element in its parent is visited last.
		/// </summary>
		private void ExtractElementsByID(HtmlWindow yWindow, PELMETRABrowserFormParameterCollection yParameters)
		{
			if (yWindow == null)
			{
				return;
			}
			foreach (HtmlWindow lWin in yWindow.Frames)
			{
				// This check keeps the walk from recursing into the same window.
				if (lWin != yWindow)
				{
					ExtractElementsByID(lWin, yParameters);
					try
					{
						ExtractElementsByID(lWin.Document?.Body, yParameters);
					}
					catch (UnauthorizedAccessException)
					{
					}
				}
			}
			ExtractElementsByID(yWindow.WindowFrameElement, yParameters);
		}

		/// <summary>
		/// Walks the element tree depth first. Elements without an id are not filled, but their
		/// children are still searched. For example, a div without an id that holds an input with
		/// id "a" and type "text" fills parameter "a" as Text.
		/// </summary>
		private void ExtractElementsByID(HtmlElement yElement, PELMETRABrowserFormParameterCollection yParameters)
		{
			if (yElement == null)
			{
				return;
			}
			string lID = yElement.Id;

			if (!StringHelpers.IsNullOrEmptyTrimmed(lID))
			{
				if (PELMETRABrowserFormInputType.None != GetInputType(yElement))
				{
					PELMETRABrowserFormParameter lPar = yParameters[lID];
					FillElementParameter(lPar, yElement);
				}
			}
			if (yElement.CanHaveChildren)
			{
				foreach (HtmlElement lSub in yElement.Children)
				{
					ExtractElementsByID(lSub, yParameters);
				}
			}
		}

		/// <summary>
		/// Checks the type attribute first, case-insensitively, and only then the tag name. For
		/// example, type "Checkbox" gives Checkbox and a select tag gives Select, while type
		/// "hidden" or a button gives None and is ignored by ExtractElementsByID.
		/// </summary>
		private PELMETRABrowserFormInputType GetInputType(HtmlElement yElement)
		{
			string lType = yElement.GetAttribute("type");
			if (StringHelpers.EqualsCI(lType, "radio"))
			{
				return PELMETRABrowserFormInputType.Radio;
			}
			else if (StringHelpers.EqualsCI(lType, "checkbox"))
			{
				return PELMETRABrowserFormInputType.Checkbox;
			}
			else if (StringHelpers.EqualsCI(lType, "password"))
			{
				return PELMETRABrowserFormInputType.Password;
			}
			else if (StringHelpers.EqualsCI(lType, "text"))
			{
				return PELMETRABrowserFormInputType.Text;
			}
			else if (StringHelpers.EqualsCI(yElement.TagName, "select"))
			{
				return PELMETRABrowserFormInputType.Select;
			}
			else if (StringHelpers.EqualsCI(yElement.TagName, "textarea"))
			{
				return PELMETRABrowserFormInputType.Textarea;
			}
			else
			{
				return PELMETRABrowserFormInputType.None;
			}
		}

		/// <summary>
		/// The name is overwritten only when the element has one, so otherwise the name already in
		/// the parameter stays.
		/// </summary>
		private void FillElementParameter(PELMETRABrowserFormParameter yPar, HtmlElement yElement)
		{
			yPar.InputType = GetInputType(yElement);
			string lName = yElement.GetAttribute("name");
			if (!StringHelpers.IsNullOrEmpty(lName))
			{
				yPar.Name = lName;
			}
			string lValue = yElement.GetAttribute("value");
			// A checked radio button or checkbox without a value attribute reports "on". An
			// unchecked one reports an empty string, whatever its value.
			if (yPar.InputType == PELMETRABrowserFormInputType.Radio
				|| yPar.InputType == PELMETRABrowserFormInputType.Checkbox)
			{
				if (StringHelpers.EqualsCI(yElement.GetAttribute("checked"), "true"))
				{
					if (StringHelpers.IsNullOrEmpty(lValue))
					{
						lValue = "on";
					}
				}
				else
				{
					// das Element ist nicht markiert. 
					// Dürfte kein Fall fürs Aufheben einer Form-Eingabe sein
					lValue = "";
				}
			}
			else if (StringHelpers.EqualsCI(yElement.TagName, "select"))
			{
				// Every option is examined, and the last one whose selected attribute is non-blank
				// and not "false" wins. Its displayed text, not its value attribute, becomes the
				// value: options "A" and "B" with only B selected give "B". With none selected,
				// the select's own value attribute is kept.
				HtmlElementCollection lColl = yElement.GetElementsByTagName("option");
				foreach (HtmlElement lChild in lColl)
				{
					string lSelected = lChild.GetAttribute("selected");
					if (!StringHelpers.IsNullOrEmptyTrimmed(lSelected) && !StringHelpers.EqualsCI(lSelected, "false"))
					{
						lValue = lChild.InnerText;
					}
				}
			}
			yPar.Value = lValue;
		}

		#region EventHandling

		/// <summary>
		/// Connection to the browser's DWebBrowserEvents2 point, kept so that
		/// UnLinkWebBrowserEvents can disconnect it.
		/// </summary>
		private AxHost.ConnectionPointCookie _nativeEventsCookie;

		/// <summary>
		/// Hooks the handlers below to the browser's events, once; the native NewWindow3 event
		/// is hooked as soon as the browser's ActiveX object exists.
		/// </summary>
		private void LinkWebBrowserEvents()
		{
			if (!_webBrowserEventsLinked)
			{
				_windowsWebBrowser.Navigating += new WebBrowserNavigatingEventHandler(OnBrowserBeginNavigate);
				_windowsWebBrowser.Navigated += new WebBrowserNavigatedEventHandler(OnBrowserAfterNavigate);
				_windowsWebBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(OnDocumentComplete);
				_windowsWebBrowser.NewWindow += new CancelEventHandler(OnNewWindow);
				_windowsWebBrowser.DocumentTitleChanged += new EventHandler(OnTitleChange);
				_windowsWebBrowser.FileDownload += new EventHandler(OnBrowserFileDownload);
				_windowsWebBrowser.ProgressChanged += new WebBrowserProgressChangedEventHandler(OnProgressChanged);
				_windowsWebBrowser.EncryptionLevelChanged += new EventHandler(OnEncryptionLevelChanged);
				_windowsWebBrowser.CanGoForwardChanged += new EventHandler(OnCanGoForwardChanged);
				_windowsWebBrowser.CanGoBackChanged += new EventHandler(OnCanGoBackChanged);
				// HandleCreated is hooked so the native link can be retried once the handle, and
				// with it the ActiveX object, exists.
				_windowsWebBrowser.HandleCreated += new EventHandler(OnWebBrowserHandleCreated);
				_webBrowserEventsLinked = true;
			}
			LinkNativeWebBrowserEvents();
		}

		/// <summary>
		/// Removing newly created delegates works because delegates compare equal by target and
		/// method. Errors from Disconnect are ignored, and the cookie is dropped so that a later
		/// link makes a fresh connection.
		/// </summary>
		private void UnLinkWebBrowserEvents()
		{
			if (_webBrowserEventsLinked)
			{
				_windowsWebBrowser.Navigating -= new WebBrowserNavigatingEventHandler(OnBrowserBeginNavigate);
				_windowsWebBrowser.Navigated -= new WebBrowserNavigatedEventHandler(OnBrowserAfterNavigate);
				_windowsWebBrowser.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(OnDocumentComplete);
				_windowsWebBrowser.NewWindow -= new CancelEventHandler(OnNewWindow);
				_windowsWebBrowser.DocumentTitleChanged -= new EventHandler(OnTitleChange);
				_windowsWebBrowser.FileDownload -= new EventHandler(OnBrowserFileDownload);
				_windowsWebBrowser.ProgressChanged -= new WebBrowserProgressChangedEventHandler(OnProgressChanged);
				_windowsWebBrowser.EncryptionLevelChanged -= new EventHandler(OnEncryptionLevelChanged);
				_windowsWebBrowser.CanGoForwardChanged -= new EventHandler(OnCanGoForwardChanged);
				_windowsWebBrowser.CanGoBackChanged -= new EventHandler(OnCanGoBackChanged);
				_windowsWebBrowser.HandleCreated -= new EventHandler(OnWebBrowserHandleCreated);
				_webBrowserEventsLinked = false;
			}
			if (_internalNativeWebBrowserLinked)
			{
				try
				{
					_nativeEventsCookie.Disconnect();
				}
				catch
				{ }
				_nativeEventsCookie = null;
				_internalNativeWebBrowserLinked = false;
			}
		}

		/// <summary>
		/// Retries the native link that LinkWebBrowserEvents could not make before the handle
		/// existed.
		/// </summary>
		private void OnWebBrowserHandleCreated(object sender, EventArgs e)
		{
			LinkNativeWebBrowserEvents();
		}

		/// <summary>
		/// Connects a DWebBrowserEvents2 sink to the IE browser object; without one (no handle yet,
		/// or no IE) nothing happens.
		/// </summary>
		private void LinkNativeWebBrowserEvents()
		{
			if (_internalNativeWebBrowserLinked)
			{
				return;
			}
			try
			{
				// Under Mono there is no IE: ActiveXInstance throws instead of giving null.
				if (InternalNativeWebBrowser == null) return;
				// The sink holds a reference back to this control, and the cookie keeps the
				// connection so it can be cut later. A failure is logged and leaves the flag
				// false, so a later call can try again.
				_nativeEventsCookie = new AxHost.ConnectionPointCookie(InternalNativeWebBrowser, new NativeWebBrowserEventSink(this), typeof(SHDocVw.DWebBrowserEvents2));
				_internalNativeWebBrowserLinked = true;
			}
			catch (Exception lExc)
			{
				DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(lExc));
			}
		}

		/// <summary>
		/// Receives the browser's NewWindow3 event and hands it to OnNativeNewWindow.
		/// </summary>
		[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
		private class NativeWebBrowserEventSink : SHDocVw.DWebBrowserEvents2
		{
			private PELMETRAWebBrowserControl _owner;

			public NativeWebBrowserEventSink(PELMETRAWebBrowserControl yOwner)
			{
				_owner = yOwner;
			}

			/// <summary>
			/// Both ref parameters are passed through, so values set by OnNativeNewWindow and its
			/// subscribers go back to the browser.
			/// </summary>
			public void NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
			{
				_owner.OnNativeNewWindow(ref ppDisp, ref Cancel, dwFlags, bstrUrlContext, bstrUrl);
			}
		}

		private void OnBrowserBeginNavigate(object sender, WebBrowserNavigatingEventArgs e)
		{
			// Navigations started by this control skip both BeforeNavigate and NativeNavigating.
			// For other navigations, BeforeNavigate subscribers decide first, and their Cancel is
			// copied into the browser's arguments before NativeNavigating sees them.
			if (_dontHandleNavigate <= 0)
			{
				if (IsHookedBeforeNavigate())
				{
					WebBrowserBeforeNavigateEventArgs lArgs
						= new WebBrowserBeforeNavigateEventArgs(e.Url.ToString());
					RaiseBeforeNavigate(this, lArgs);
					e.Cancel = lArgs.Cancel;
				}
				RaiseNativeNavigating(sender, e);
			}
		}

		private void OnBrowserAfterNavigate(object sender, WebBrowserNavigatedEventArgs e)
		{
			// Uses the same suppression as OnBrowserBeginNavigate. The title is read from the
			// browser at the moment Navigated fires.
			if (_dontHandleNavigate <= 0)
			{
				WebBrowserAfterNavigateEventArgs lArgs = new WebBrowserAfterNavigateEventArgs(e.Url.ToString(), DocumentTitle);
				RaiseAfterNavigate(this, lArgs);
			}
		}

		/// <summary>
		/// Not gated by the counter, so pages loaded by WriteHTML, Navigate or the initial
		/// about:blank still raise both NativeDocumentCompleted and DocumentComplete.
		/// </summary>
		private void OnDocumentComplete(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			RaiseNativeDocumentCompleted(sender, e);
			WebBrowserAfterNavigateEventArgs lArgs = new WebBrowserAfterNavigateEventArgs(e.Url.ToString(), DocumentTitle);
			RaiseDocumentComplete(this, lArgs);
		}

		private void OnNewWindow(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The managed event carries no target address, so subscribers receive an empty URL.
			// The browser's current Cancel is passed in, and the subscribers' choice is copied
			// back.
			if (IsHookedNewWindow())
			{
				WebBrowserNewWindowEventArgs lArgs = new WebBrowserNewWindowEventArgs("", e.Cancel);
				RaiseNewWindow(this, lArgs);
				e.Cancel = lArgs.Cancel;
			}
		}

		private void OnNativeNewWindow(ref object yppDisp, ref bool yCancel, uint ydwFlags, string ybstrUrlContext, string ybstrUrl)
		{
			// For example, with the static option on, an https address is handed to the shell and
			// the pop-up is cancelled, while a mailto address or a relative one is left to the
			// browser. A shell failure is ignored, and Cancel stays as it was.
			if (OpenNewWindowWithOSDefaultApp && IsWebUrl(ybstrUrl))
			{
				try
				{
					// Im Standard-Browser des OS öffnen
					ProcessStartInfo startInfo
						= new ProcessStartInfo
							{
								UseShellExecute = true,
								FileName = ybstrUrl
							};
					System.Diagnostics.Process.Start(startInfo);
					yCancel = true;
				}
				catch
				{
				}
			}
			// Subscribers run after the shell decision and see its Cancel value. Whatever they set
			// for the target object and Cancel is written back to the ref parameters.
			if (IsHookedNativeNewWindow())
			{
				WebBrowserNativeNewWindowEventArgs lArgs = new WebBrowserNativeNewWindowEventArgs(yppDisp, yCancel, ydwFlags, ybstrUrlContext, ybstrUrl);
				RaiseNativeNewWindow(this, lArgs);
				yppDisp = lArgs.PpDisp;
				yCancel = lArgs.Cancel;
			}
		}

		/// <summary>
		/// Only absolute http and https addresses count. Uri.TryCreate fails on relative strings,
		/// and schemes such as file or ftp give false.
		/// </summary>
		private static bool IsWebUrl(string yUrl)
		{
			Uri lUri;
			return Uri.TryCreate(yUrl, UriKind.Absolute, out lUri)
				&& (lUri.Scheme == Uri.UriSchemeHttp || lUri.Scheme == Uri.UriSchemeHttps);
		}

		/// <summary>
		/// Reads the title from the browser, because the event arguments carry none.
		/// </summary>
		private void OnTitleChange(object sender, EventArgs e)
		{
			RaiseTitleChanged(_windowsWebBrowser.DocumentTitle);
		}

		/// <summary>
		/// This handler and the ones below replace the sender with this control before forwarding.
		/// </summary>
		private void OnBrowserFileDownload(object sender, EventArgs e)
		{
			RaiseFileDownload(this, e);
		}

		private void OnProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
		{
			RaiseProgressChanged(this, e);
		}

		private void OnEncryptionLevelChanged(object sender, EventArgs e)
		{
			RaiseEncryptionLevelChanged(this, e);
		}

		private void OnCanGoForwardChanged(object sender, EventArgs e)
		{
			RaiseCanGoForwardChanged(this, e);
		}

		private void OnCanGoBackChanged(object sender, EventArgs e)
		{
			RaiseCanGoBackChanged(this, e);
		}
		#endregion
		#endregion

		public void TransformXML(string yXmlFileName, string yXslFileName)
		{
			// The overloads differ only in how the XML and the stylesheet arrive. Files are loaded
			// into an XmlDocument or compiled into a transform, and every overload ends in the one
			// taking XslCompiledTransform.
			TransformXML(GetXmlDocument(yXmlFileName), GetXslTransform(yXslFileName), null);
		}
		public void TransformXML(string yXmlFileName, string yXslFileName, XsltArgumentList yArgumentList)
		{
			TransformXML(GetXmlDocument(yXmlFileName), GetXslTransform(yXslFileName), yArgumentList);
		}
		public void TransformXML(XmlDocument yXmlDocument, string yXslFileName)
		{
			TransformXML(yXmlDocument, GetXslTransform(yXslFileName), null);
		}
		public void TransformXML(XmlDocument yXmlDocument, string yXslFileName, XsltArgumentList yArgumentList)
		{
			TransformXML(yXmlDocument, GetXslTransform(yXslFileName), yArgumentList);
		}
		public void TransformXML(string yXmlFileName, XmlTextReader yXslReader)
		{
			TransformXML(GetXmlDocument(yXmlFileName), GetXslTransform(yXslReader), null);
		}
		public void TransformXML(string yXmlFileName, XmlTextReader yXslReader, XsltArgumentList yArgumentList)
		{
			TransformXML(GetXmlDocument(yXmlFileName), GetXslTransform(yXslReader), yArgumentList);
		}
		public void TransformXML(XmlDocument yXmlDocument, XmlTextReader yXslReader)
		{
			TransformXML(yXmlDocument, GetXslTransform(yXslReader), null);
		}
		public void TransformXML(XmlDocument yXmlDocument, XmlTextReader yXslReader, XsltArgumentList yArgumentList)
		{
			TransformXML(yXmlDocument, GetXslTransform(yXslReader), yArgumentList);
		}
		public void TransformXML(XmlDocument yXmlDocument, XslCompiledTransform yXslTransform, XsltArgumentList yArgumentList)
		{
			// The transform writes into memory, and the bytes are decoded as UTF-8. Everything
			// before the first '<' is dropped so the string starts with markup, and the result
			// then replaces the displayed page through WriteHTML, which also raises AfterNavigate.
			MemoryStream ms = new MemoryStream();
			yXslTransform.Transform(yXmlDocument, yArgumentList, ms);
			string lHTML = System.Text.Encoding.UTF8.GetString(ms.ToArray());
			lHTML = lHTML.Substring(lHTML.IndexOf("<"));
			ms.Close();

			WriteHTML(lHTML, false);
		}

		#region Privater Transformations-Helfer
		private XmlDocument GetXmlDocument(string yXmlFile)
		{
			XmlDocument lXmlDoc = new XmlDocument();
			lXmlDoc.Load(yXmlFile);
			return lXmlDoc;
		}

		private XslCompiledTransform GetXslTransform(string yXslFile)
		{
			XslCompiledTransform lXslTransform = new XslCompiledTransform();
			lXslTransform.Load(yXslFile);
			return lXslTransform;
		}

		private XslCompiledTransform GetXslTransform(XmlTextReader yXslReader)
		{
			XslCompiledTransform lXslTransform = new XslCompiledTransform();
			// Null settings mean the default XsltSettings, and a null resolver leaves external
			// resources unresolved.
			lXslTransform.Load(yXslReader, null, null);
			return lXslTransform;
		}
		#endregion

		#region FrameDocumentTexts
		/// <summary>
		/// Starts at the top document at level 0 and allows ten levels. Access denials are skipped
		/// silently, other errors are logged, and whatever was collected up to that point is
		/// returned.
		/// </summary>
		private string[] GetFrameDocumentTexts()
		{
			List<string> lTexts = new List<string>();

			try
			{
				HtmlDocument lDoc = WindowsWebBrowser.Document;
				lTexts.AddRange(GetFrameDocumentTextsRecursive(lDoc, 0, 10));
			}
			catch (UnauthorizedAccessException)
			{
			}
			catch (Exception lException)
			{
				DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(lException));
			}
			return lTexts.ToArray();
		}

		/// <summary>
		/// Joins the OuterHtml of every element in All, each followed by CRLF. All holds parents
		/// and their descendants, so nested markup repeats: for a p inside body inside html, the
		/// p's markup appears in the html, body and p entries.
		/// </summary>
		private string GetDocumentText(HtmlDocument yDoc)
		{
			StringBuilder lDocText = new StringBuilder();

			try
			{
				foreach (System.Windows.Forms.HtmlElement item in yDoc.All)
				{
					lDocText.AppendFormat("{0}\r\n", item.OuterHtml);
				}
			}
			catch (UnauthorizedAccessException)
			{
			}
			catch (Exception lException)
			{
				DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(lException));
			}
			return lDocText.ToString();
		}

		/// <summary>
		/// Level yMaxLevel and deeper return nothing, so with 10 the top document and frames down
		/// to level 9 are included. Each document's own text comes before its frames' texts, which
		/// gives a depth-first order, and an empty text adds no entry.
		/// </summary>
		private string[] GetFrameDocumentTextsRecursive(HtmlDocument yDoc, int yLevel, int yMaxLevel)
		{
			if (yLevel >= yMaxLevel)
				return new string[0];

			List<string> lTexts = new List<string>();

			if (yDoc != null)
			{
				try
				{
					string lText = GetDocumentText(yDoc);
					if (!StringHelpers.IsNullOrEmpty(lText))
					{
						lTexts.Add(lText);
					}

					foreach (HtmlWindow lFrame in yDoc.Window.Frames)
					{
						if (lFrame.Document != null)
						{
							string[] lFromSub = GetFrameDocumentTextsRecursive(lFrame.Document, yLevel + 1, yMaxLevel);
							if (lFromSub != null)
							{
								lTexts.AddRange(lFromSub);
							}
						}
					}
				}
				catch (UnauthorizedAccessException)
				{
				}
				catch (Exception lExcetion)
				{
					DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(lExcetion));
				}
			}

			return lTexts.ToArray();
		}
		#endregion

		#region Helper
		private void ClearTemporaryFile()
		{
			try
			{
				// A new file is needed when there is no name yet or when the two extensions differ
				// after normalising, compared case-insensitively. For example, a current file
				// ending in .htm with TempFileExtension changed to "xml" is deleted, and a new
				// file with the xml extension replaces it. A reused file is only truncated below.
				if (StringHelpers.IsNullOrEmptyTrimmed(_currentTemporaryFileName)
					|| string.Compare(FileHelper.EnsureNonDottedLowerExtension(Path.GetExtension(_currentTemporaryFileName)),
							FileHelper.EnsureNonDottedLowerExtension(_tempFileExtension),
							true) != 0)
				{
					if (!StringHelpers.IsNullOrEmptyTrimmed(_currentTemporaryFileName))
					{
						// Delete Existing
						try
						{
							if (File.Exists(_currentTemporaryFileName))
							{
								FileInfo lInfo = new FileInfo(_currentTemporaryFileName);
								// Read-only, hidden and system attributes are cleared first,
								// because File.Delete fails on a read-only file.
								lInfo.Attributes = lInfo.Attributes
									& ~(
										FileAttributes.ReadOnly
										| FileAttributes.Hidden
										| FileAttributes.System
										);
								File.Delete(_currentTemporaryFileName);
							}
						}
						catch (Exception lExc)
						{
							DebugLogE.WriteLine("Fehler beim Löschen des Files \"{0}\":\r\n{1}", _currentTemporaryFileName, new ExceptionInfo(lExc));
						}
					}
					try
					{
						// New Empty Filename
						TempFileStream lTempFileStream = TempFileStream.CreateTempFileStreamWithForcedExtension(_tempFileExtension);
						_currentTemporaryFileName = lTempFileStream.FileName;
						lTempFileStream.AutoDelete = false;
						lTempFileStream.Close();
					}
					catch (Exception lExc)
					{
						DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(lExc));
					}
				}

				// Clear File
				TextWriter lWriter = new StreamWriter(_currentTemporaryFileName, false, Encoding.GetEncoding(1252));
				try
				{
					lWriter.Write("");
				}
				finally
				{
					lWriter.Close();
				}
			}
			catch (Exception lExc)
			{
				DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(lExc));
			}
		}

		private void AddToTemporaryFile(string yText)
		{
			try
			{
				// Opens, appends and closes the file on every call. Errors are logged, not thrown.
				TextWriter lWriter = new StreamWriter(_currentTemporaryFileName, true, Encoding.GetEncoding(1252));
				try
				{
					lWriter.Write(yText);
				}
				finally
				{
					lWriter.Close();
				}
			}
			catch (Exception lExc)
			{
				DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(lExc));
			}
		}

		/// <summary>
		/// The first display navigates to the file. Later calls reload when the browser still shows
		/// the same path, so rewritten or appended text becomes visible.
		/// </summary>
		private void NavigateToTemporary()
		{
			_dontHandleNavigate++;
			try
			{
				if (!_tempFileMode)
				{
					_currentNavigatedURL = _currentTemporaryFileName;
					WindowsWebBrowser.Navigate(_currentNavigatedURL);
					_tempFileMode = true;
				}
				else
				{
					Uri lWebBrowserUri = WindowsWebBrowser.Url;
					string lWebBrowserURL = (lWebBrowserUri != null && lWebBrowserUri.IsFile) ? lWebBrowserUri.LocalPath : "";
					// The browser's URL is compared by its local file path; when the two paths
					// differ, this branch navigates again instead of refreshing.
					if (!string.Equals(_currentTemporaryFileName, lWebBrowserURL, StringComparison.OrdinalIgnoreCase))
					{
						_currentNavigatedURL = _currentTemporaryFileName;
						WindowsWebBrowser.Navigate(_currentNavigatedURL);
					}
					else
					{
						WindowsWebBrowser.Refresh(WebBrowserRefreshOption.Completely);
					}
					_tempFileMode = true;
				}
				if (!_skipApplicationDoEvents)
					Application.DoEvents();
			}
			catch (Exception lExc)
			{
				DebugLogE.WriteLine(new ExceptionInfo(lExc));
			}
			_dontHandleNavigate--;
		}
		#endregion
	}
}
