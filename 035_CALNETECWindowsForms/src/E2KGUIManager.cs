/*
 * Serves as the process-wide static hub of the Windows Forms layer. It holds the connected main
 * form, hands out one shared instance of each GUI manager, and reports process, memory, screen and
 * keyboard state. Nearly every manager property builds its instance on first read.
 * DisconnectMainForm releases a subset of them and nulls their fields, so a later read builds a
 * fresh instance. ConnectMainForm has to run before anything that needs the main form: it records
 * that form and the calling thread's id, and wires up the tab controller, ribbon band and
 * notification host. Stores created through DialogConfirmation and SettingsStore are collected so
 * that PELMETRAClearAllSettingsCaches can flush them together.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Diagnostics;
using CALNETEC.Windows.Forms.Ribbons;
using CALNETEC.Windows.Forms.Settings;
using CALNETEC.Windows.Forms.Processes;
using CALNETEC.Windows.Forms.Scheduler;
using CALNETEC.Windows.Forms.Controls.Docking;
using CALNETEC.Windows.Forms.Controls.Desktop;
using CALNETEC.Windows.Forms.DragDrop;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.DocumentTags;
using CALNETEC.Windows.Forms.Notifications;
using CALNETEC.Windows.Forms.Viewers;
using System.Collections.Generic;
using CALNETEC.Windows.Forms.Navigation;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ProgressBars;
using System.Threading;
using CALNETEC.Windows.Forms.Security;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.TabbedMDI;
using CALNETEC.Windows.Forms.SideBars;
using CALNETEC.Windows.Forms.Printing;
using CALNETEC.Windows.Forms.Timers;
namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Zentrale Managementklasse GUIManagers
	/// </summary>
	public static class E2KGUIManager
	{
		#region GDI functions
		/// <summary>
		///  Returns the address of the window displayed at a given point on the
		///  screen.  The pt parameter specifies the x- and y-coordinates of the
		///  point to be verified.
		/// 
		/// GetGuiResources() can be used to obtain the number of GDI handles or
		/// USER handles in use by the specified process.
		/// 
		/// GDIOBJ_HANDLES:  Return the count of GDI handles in use by the process.
		/// USER_HANDLES:    Return the count of USER handles in use by the process.
		/// </summary>
		[DllImport("User32")]
		private static extern int GetGuiResources( IntPtr hProcess , int uiFlags );

		/// <summary>
		/// Takes a screen point in System.Drawing.Point form; its two int fields line up with the
		/// Win32 POINT layout, so it is passed by value. It returns IntPtr.Zero when no window lies
		/// at that point.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern IntPtr WindowFromPoint(Point Point);
		#endregion GDI functions

		#region private members
		/// <summary>
		/// Set only by ConnectMainForm and cleared at the end of DisconnectMainForm; while null,
		/// GetMainFormScreenWorkingArea returns Rectangle.Empty and PELMETRACenterFormInMainForm
		/// does nothing.
		/// </summary>
		private static Form	_mainForm = null;
		/// <summary>
		/// Managed id of the thread that called ConnectMainForm. It stays 0 until then, and
		/// DisconnectMainForm does not reset it.
		/// </summary>
		private static int _mainFormThreadID = 0;
		/// <summary>
		/// Set only by SignalGUIIsClosing. Nothing in this class sets it back to false, so once
		/// DisconnectMainForm has run, GUIIsClosing stays true.
		/// </summary>
		private static bool	_isClosing = false;
		/// <summary>
		/// Stays DateTime.MinValue until SignalGUIManagerStarted stores the local time.
		/// </summary>
		private static DateTime _instanciated = DateTime.MinValue;

		private static PELMETRARibbonManager _ribbons = null;
		private static PELMETRAToolWindowManagerUI _toolWindows = null;
		private static PELMETRASideBarManager _sideBars = null;
		private static PELMETRADockingManagerUI _docking = null;
		private static PELMETRABottomNavigationControl _navigation = null;
		private static PELMETRAFontHeightInfoCollection _fontHeights = null;
		private static PELMETRAFontCache _fontCache = null;
		private static PELMETRAViewerManager _viewers = null;
		private static PELMETRANotificationManager _notifications = null;
		private static PELMETRAFormsWatchDog _watchDog = null;
		private static PELMETRAFormsManagerUI _forms = null;
		private static E2KGUIEventsManager _events = null;
		private static PELMETRADragDropHandler _dragDrop = null;
		private static PELMETRADebugLog _debugLog = null;
		private static PELMETRAUsageLog _usageLog = null;
		private static PELMETRABusyForm _busyForm = null;

		/// <summary>
		/// Unlike most managers here, this is never created lazily. It is only set when
		/// ConnectMainForm is given an IE2KGUIMainForm with a non-null MDITabController, and it
		/// stays null otherwise.
		/// </summary>
		private static PELMETRATabbedMDIController _tabbedMDI = null;
		private static PELMETRADocumentTagManager _documentTags = null;
		private static PELMETRASettingsStore  _settingsStore = null;
		private static PELMETRASettingsManagerUI _settings = null;
		private static PELMETRAConfigurationSettings  _configuration = null;
		private static PELMETRADialogConfirmationManager _dialogConfirmation = null;
		private static PELMETRASecurityManager _security = null;
		private static PELMETRADesktopNodeManager _desktop = null;
		private static PELMETRAListItemsStateCache _listItemsStateCache = null;
		/// <summary>
		/// Holds every store created through DialogConfirmation or SettingsStore so
		/// PELMETRAClearAllSettingsCaches can reach them; entries are never removed, so a store
		/// stays listed after its manager field is cleared.
		/// </summary>
		private static List<IE2KSettingsStore> _clearSettingsCacheProvider = new List<IE2KSettingsStore>();
		
		private static PELMETRAPrintManagerUI _printing = null;
        private static PELMETRAProcessManagerUI _processes = null;
        private static PELMETRASchedulerUI _scheduler = null;
		private static PELMETRADiagnoseTimers _diagnoseTimers = null;
		private static PELMETRADiagnoseToolsManagerUI _diagnoseTools = null;
		private static PELMETRATimerFactory _timers = null;
		
		/// <summary>
		/// Plain flags with public setters. Nothing in this class reads them besides their
		/// properties.
		/// </summary>
		private static bool _useTestModus = false;
		private static bool _isWhiteBoxTest = false;
		private static PELMETRAUserCapacity _userCapacity = PELMETRAUserCapacity.Standard;
		#endregion

		#region settings
		/// <summary>
		/// Static, mutable defaults shared by the whole process. Any assignment to these fields is
		/// seen by every later reader.
		/// </summary>
		public static class GUISettings
		{
			#region drag-over-select settings
			public const int DragOverSelectIntervall = 500;
			#endregion drag-over-select settings

			#region settings infoscope
			public static CALNETEC.Windows.Forms.Settings.PELMETRAInfoScopeType	PELMETRASettingsInfosScopeType = PELMETRAInfoScopeType.UserWorkstation;
			#endregion settings infoscope

			#region image overlays
			/// <summary>
			/// A public static field of struct type. Writing OverlayImageOffset.X changes the
			/// shared value directly, while copying it into a local gives an independent copy.
			/// </summary>
			public static Point	OverlayImageOffset = new Point( 3, 3 );
			#endregion image overlays
			
			#region list control defaults
			/// <summary>
			/// A single shared instance. Changing its properties changes the defaults for every
			/// caller that reads them afterwards.
			/// </summary>
			public static PELMETRAListControlSettingsDefaultsConfig ListControlDefaults = new PELMETRAListControlSettingsDefaultsConfig ();

			public class PELMETRAListControlSettingsDefaultsConfig
			{
                #region private members
                /// <summary>
                /// No initializer, so DetailStyle starts at the enum's default (zero) value and
                /// Gridlines starts false.
                /// </summary>
                private PELMETRAListControlDetailsStyle	_detailStyle;
				private bool	_gridlines;
				private bool	_showZebra = false;
				private bool	_useAutoRefresh = false;
				#endregion 
				
				#region ctor
				public PELMETRAListControlSettingsDefaultsConfig ()
				{
				}
				#endregion

				#region interface
				public PELMETRAListControlDetailsStyle DetailStyle
				{
					get { return _detailStyle; }
					set { _detailStyle = value; }
				}
				public bool Gridlines
				{
					get { return _gridlines; }
					set { _gridlines = value; }
				}
				public bool ShowZebra
				{
					get { return _showZebra; }
					set { _showZebra = value; }
				}
				public bool UseAutoRefresh
				{
					get { return _useAutoRefresh; }
					set { _useAutoRefresh = value; }
				}
				#endregion
			}
			#endregion list control defaults

            #region ribbon settings
            public static PELMETRARibbonSettingsConfig Ribbons = new PELMETRARibbonSettingsConfig();

			/// <summary>
			/// Marked Serializable, so its private field takes part in binary serialization. The
			/// list-control defaults class above carries no such attribute.
			/// </summary>
			[Serializable]
			public class PELMETRARibbonSettingsConfig
			{
                #region private members
                private bool _showTabDescriptions;
                #endregion 

                #region ctor
                public PELMETRARibbonSettingsConfig()
				{
				}
				#endregion ctor

                #region interface implementation
                public bool ShowTabDescriptions
				{
					get {return _showTabDescriptions;}
					set {_showTabDescriptions = value;}
				}
                #endregion
            }
            #endregion ribbon settings

            #region edit forms settings
            public static PELMETRAEditFormSettingsConfig EditForms = new PELMETRAEditFormSettingsConfig();

            [Serializable]
            public class PELMETRAEditFormSettingsConfig
            {
                #region private members
                private bool _activateFormOnFirstTSBClick;
                private bool _showItemSaveInToolStrip;
                #endregion 

                #region ctor
                public PELMETRAEditFormSettingsConfig()
                {
                }
                #endregion ctor

                #region interface implementation
                public bool ActivateFormOnFirstTSBClick
                {
                    get { return _activateFormOnFirstTSBClick; }
                    set { _activateFormOnFirstTSBClick = value; }
                }
                public bool ShowItemSaveInToolStrip
                {
                    get { return _showItemSaveInToolStrip; }
                    set { _showItemSaveInToolStrip = value; }
                }
                #endregion
            }
            #endregion edit forms settings
		}
		#endregion

		#region public properties	
		public static bool UseTestModus
		{
			get {return _useTestModus;}
			set {_useTestModus = value;}
		}
		public static bool IsWhiteBoxTest
		{
			get {return _isWhiteBoxTest;}
			set {_isWhiteBoxTest = value;}
		}
		public static PELMETRAUserCapacity UserCapacity
		{
			get { return _userCapacity; }
			set { _userCapacity = value; }
		}
		#endregion

		#region public methods	
		public static void SignalGUIManagerStarted ()
		{
			// Uses local time (DateTime.Now), so GUIInstanciatedTime is comparable only with other
			// local timestamps.
			_instanciated = DateTime.Now;
		}
		public static DateTime GUIInstanciatedTime
		{
			get {return _instanciated;}
		}
		public static bool IsMainForm
		{
			// True only while a Form is connected. ConnectMainForm with an IE2KGUIMainForm that is
			// not a Form leaves this false, because the 'as Form' cast yields null.
			get {return (_mainForm != null);}
		}
		public static Form MainForm
		{
			get {return _mainForm;}
		}
		public static int MainFormThreadID
		{
			get { return _mainFormThreadID; }
		}
		public static bool GUIIsClosing
		{
			get {return _isClosing;}
		}
		public static void SignalGUIIsClosing ()
		{
			_isClosing = true;
		}
		public static Rectangle GetMainFormScreenWorkingArea ()
		{
			// When called off the UI thread, the method marshals a call to itself onto the main
			// form's thread via Invoke. That nested call then takes the second branch, so the
			// caller blocks until the UI thread answers.
			if ( ( _mainForm != null ) && ( _mainForm.InvokeRequired ) )
			{
				return (Rectangle)_mainForm.Invoke ( new GetMainFormScreenWorkingAreaDelegate ( GetMainFormScreenWorkingArea ) );
			}
			else if ( _mainForm != null )
			{
				// Screen.GetWorkingArea returns the working area (excluding taskbars) of the
				// screen that holds the largest part of the main form.
				return Screen.GetWorkingArea ( _mainForm );
			}
			else
			{
				// With no main form connected, Rectangle.Empty (all zero) is returned, so callers
				// get a zero-sized area rather than an exception.
				return Rectangle.Empty;
			}
		}
		public static int GetGUIResourcesGDIHandles ()
		{
			// Handle des Prozesses ermitteln
			IntPtr handle = Process.GetCurrentProcess ().Handle;
			// Anzahl der GDI Objects, dle für dieses Handle allokiert wurden holen.
			int r = GetGuiResources ( handle, 0);
			// Flag 0 is the Win32 value for GDI objects. The result is 0 if the call fails.
			return r;
		}
		public static int GetGUIResourcesUserCount ()
		{
			// Handle des Prozesses ermitteln
			IntPtr handle = Process.GetCurrentProcess ().Handle;
			// Anzahl der USER Objects, dle für dieses Handle allokiert wurden holen.
			int r = GetGuiResources ( handle, 1 );
			// Flag 1 is the Win32 value for USER objects, the counterpart of the GDI query above.
			return r;
		}
		public static long GetMemoryWorkingSet ()
		{
			Process process = Process.GetCurrentProcess ();
			// Converts bytes to kilobytes with integer division, which truncates: 1,536,700 bytes
			// gives 1500.
			return process.WorkingSet64 / 1024;
		}
		public static long GetPrivateMemorySize ()
		{
			Process process = Process.GetCurrentProcess ();
			// Private bytes of this process, in kilobytes with the same truncating division as the
			// working set.
			return ( process.PrivateMemorySize64 / 1024 );
		}
		public static long GetGCMemorySize ()
		{
			// Passing false means no collection is forced first, so the value may include garbage
			// not yet collected.
			return GC.GetTotalMemory ( false ) / 1024;
		}
		public static E2KOSVersion GetOSVersion ()
		{
			// Anything other than major version 6 with minor 1 or 2 yields Unknown. For example,
			// version 6.0 falls into the default case and major 5 skips the switch entirely.
			E2KOSVersion osVersion = E2KOSVersion.Unknown;
			if ( Environment.OSVersion.Version.Major == 6 )
			{
				switch ( Environment.OSVersion.Version.Minor )
				{
					case 1:
						osVersion = E2KOSVersion.Windows7;
						break;
					case 2:
						osVersion = E2KOSVersion.Windows8;
						break;
					default:
						break;
				}
			}
			return osVersion;
		}
		public static Screen[] GetScreensSortedByLocation ( bool yIncludePrimary )
		{
			List<Screen>	screens = new List<Screen> ();
			foreach ( Screen screen in System.Windows.Forms.Screen.AllScreens )
			{
				// With yIncludePrimary false, the primary screen is skipped, so a single-monitor
				// system yields an empty array.
				if ( ( yIncludePrimary == true ) || ( screen != System.Windows.Forms.Screen.PrimaryScreen ) )
				{
					screens.Add ( screen );
				}
			}
			// Sorted by the left edge alone, ascending. Screens at X = 1920, -1920 and 0 come out
			// as -1920, 0, 1920, and a screen to the left of the primary has a negative X.
			screens.Sort ( new ScreenLocationSorter () );
			return screens.ToArray ();
		}
		public static Screen GetFirstScreenFromLeft ()
		{
			Screen primaryScreen = System.Windows.Forms.Screen.PrimaryScreen;
			Screen[]	screens = GetScreensSortedByLocation ( true );
			// Falls back to the primary screen only when no screens are reported at all.
			if ( screens.Length > 0 )
			{
				return ( screens[0] );
			}
			else
			{
				return ( primaryScreen );
			}
		}
		public static Screen GetSecondScreenFromLeft ()
		{
			Screen primaryScreen = System.Windows.Forms.Screen.PrimaryScreen;
			Screen[]	screens = GetScreensSortedByLocation ( true );
			// With just one monitor, this returns the primary screen, the same screen
			// GetFirstScreenFromLeft returns.
			if ( screens.Length > 1 )
			{
				return ( screens[1] );
			}
			else
			{
				return ( primaryScreen );
			}
		}
		public static Screen GetThirdScreenFromLeft ()
		{
			Screen primaryScreen = System.Windows.Forms.Screen.PrimaryScreen;
			Screen[]	screens = GetScreensSortedByLocation ( true );
			// Needs at least three screens. With two, it returns the primary screen rather than
			// the rightmost one.
			if ( screens.Length > 2 )
			{
				return ( screens[2] );
			}
			else
			{
				return ( primaryScreen );
			}
		}
		public static void PELMETRACenterFormInMainForm ( Form yForm )
		{
			// Change the position of yForm
			try
			{
				// Skips MDI children, minimized or maximized forms, and every call made before
				// ConnectMainForm, leaving their Location unchanged.
				if ( ( yForm != null ) && ( _mainForm != null ) && ( yForm.IsMdiChild == false ) && ( yForm.WindowState == FormWindowState.Normal ) )
				{
					Rectangle workingArea = E2KGUIManager.GetMainFormScreenWorkingArea ();
					// The position comes from the working area size and the form size only. On a
					// 1920 x 1040 area, an 800 x 600 form lands at (560, 220), and a form wider
					// than the area gets a negative X.
					yForm.Location = new Point ( ( workingArea.Width - yForm.Width ) / 2, ( workingArea.Height - yForm.Height ) / 2 );
				}
			}
			catch ( Exception E )
			{
				// Any failure, such as a form already disposed, is logged and swallowed, so the
				// caller never sees an exception from centering.
				DebugLogE.WriteLine ( new ExceptionInfo ( E ) );
			}
		}
		public static IntPtr GetWindowHandleFromPoint ( Point yPoint )
		{
			return WindowFromPoint ( yPoint );
		}
		public static bool IsShiftPressed
		{
			// Control.ModifierKeys reads the keyboard state at the moment of the call, not the
			// state at the time of any pending event. The mask isolates the one key so the other
			// modifiers do not matter.
			get { return (Control.ModifierKeys & Keys.Shift) == Keys.Shift; }
		}
		public static bool IsCtrlPressed
		{
			get { return (Control.ModifierKeys & Keys.Control) == Keys.Control; }
		}
		public static bool IsAltPressed
		{
			get { return (Control.ModifierKeys & Keys.Alt) == Keys.Alt; }
		}
		public static void PELMETRAClearAllSettingsCaches ()
		{
			// Iterates over a snapshot copy. If a ClearSettingsCache call reaches
			// DialogConfirmation or SettingsStore for the first time, the resulting registration
			// then adds to the list without breaking this loop.
			foreach ( IE2KSettingsStore store in _clearSettingsCacheProvider.ToArray () )
			{
				store.ClearSettingsCache ();
			}
		}
		private static void RegisterForClearSettingsCaches ( IE2KSettingsStore yStore )
		{
			if ( yStore != null )
			{
				// Has no duplicate check. Uniqueness holds only because the two callers register a
				// store right after creating it.
				_clearSettingsCacheProvider.Add ( yStore );
			}
		}
		#endregion

		#region public object interface	
		/// <summary>
		/// Gets a reference to the PELMETRADialogConfirmationManager.
		/// </summary>
		/// <value>A reference to the PELMETRADialogConfirmationManager.</value>
		public static PELMETRADialogConfirmationManager DialogConfirmation
		{
			get
			{
				// Created on first read and never released by DisconnectMainForm. Its type has to
				// implement IE2KSettingsStore, as the registration call below requires.
				if ( _dialogConfirmation == null )
				{
					_dialogConfirmation = new PELMETRADialogConfirmationManager ();
					RegisterForClearSettingsCaches ( _dialogConfirmation );
				}
				return _dialogConfirmation;
			}
		}
		/// <summary>
		/// Gets a reference to the PELMETRASettingsStore.
		/// </summary>
		/// <value>A reference to the PELMETRASettingsStore.</value>
		public static PELMETRASettingsStore SettingsStore
		{
			get
			{
				// Like DialogConfirmation, this is registered for cache clearing at creation and
				// survives DisconnectMainForm.
				if ( _settingsStore == null )
				{
					_settingsStore = new PELMETRASettingsStore ();
					RegisterForClearSettingsCaches ( _settingsStore );
				}
				return _settingsStore;
			}
		}
		/// <summary>
		/// Gets a reference to the PELMETRASettingsManagerUI.
		/// </summary>
		/// <value>A reference to the PELMETRASettingsManagerUI.</value>
		public static PELMETRASettingsManagerUI Settings
		{
			get
			{
				// Lazily created. DisconnectMainForm disposes and nulls it, so a read after
				// disconnecting builds a new, unconnected instance.
				if ( _settings == null )
				{
					_settings = new PELMETRASettingsManagerUI ();
				}
				return _settings;
			}
		}
		/// <summary>
		/// Gets a reference to the _configuration.
		/// </summary>
		/// <value>A reference to the _configuration.</value>
		public static PELMETRAConfigurationSettings Configuration
		{
			get
			{
				if ( _configuration == null )
				{
					_configuration = new PELMETRAConfigurationSettings ();
				}
				return _configuration;
			}
		}
		/// <summary>
		/// Gets a reference to the PELMETRADocumentTagManager.
		/// </summary>
		/// <value>A reference to the PELMETRADocumentTagManager.</value>
		public static PELMETRADocumentTagManager DocumentTags
		{
			get
			{
				if ( _documentTags == null )
				{
					_documentTags = new PELMETRADocumentTagManager ();
				}
				return _documentTags;
			}
		}
		/// <summary>
		/// Gets a reference to the E2KGUIEventsManager.
		/// </summary>
		/// <value>A reference to the E2KGUIEventsManager.</value>
		public static E2KGUIEventsManager Events
		{
			get
			{
				if ( _events == null )
				{
					_events = new E2KGUIEventsManager ();
				}
				return _events;
			}
		}
		/// <summary>
		/// Gets a reference to the PELMETRARibbonManager.
		/// </summary>
		/// <value>A reference to the PELMETRARibbonManager.</value>
		public static PELMETRARibbonManager Ribbons
		{
			get
			{
				// After DisconnectMainForm this is a fresh manager without a band, because the old
				// one only has its Band cleared and is dropped.
				if ( _ribbons == null )
				{
					_ribbons = new PELMETRARibbonManager ();
				}
				return _ribbons;
			}
		}
		/// <summary>
		/// Gets a reference to the PELMETRAToolWindowManagerUI.
		/// </summary>
		/// <value>A reference to the PELMETRAToolWindowManagerUI.</value>
		public static PELMETRAToolWindowManagerUI ToolWindows
		{
			get
			{
				if ( _toolWindows == null )
				{
					_toolWindows = new PELMETRAToolWindowManagerUI ();
				}
				return _toolWindows;
			}
		}
		/// <summary>
		/// Gets a reference to the PELMETRASideBarManager.
		/// </summary>
		/// <value>A reference to the PELMETRASideBarManager.</value>
		public static PELMETRASideBarManager SideBars
		{
			get
			{
				if ( _sideBars == null )
				{
					_sideBars = new PELMETRASideBarManager ();
				}
				return _sideBars;
			}
		}
		/// <summary>
		/// Gets a reference to the PELMETRADockingManagerUI.
		/// </summary>
		/// <value>A reference to the PELMETRADockingManagerUI.</value>
		public static PELMETRADockingManagerUI Docking
		{
			get
			{
				if ( _docking == null )
				{
					_docking = new PELMETRADockingManagerUI ();
				}
				return _docking;
			}
		}
		/// <summary>
		/// Gets a reference to the navigation control.
		/// </summary>
		/// <value>A reference to the navigation control.</value>
		public static PELMETRABottomNavigationControl Navigation
		{
			// Not lazily created: this is null until code inside this assembly assigns it through
			// the internal setter.
			get { return _navigation; }
			internal set
			{
				_navigation = value;
			}
		}
		public static PELMETRAFontHeightInfoCollection FontHeights
		{
			get
			{
				if ( _fontHeights == null )
				{
					_fontHeights = new PELMETRAFontHeightInfoCollection ();
				}
				return ( _fontHeights );
			}
		}
		public static PELMETRADesktopNodeManager Desktop
		{
			get
			{
				if ( _desktop == null )
				{
					_desktop = new PELMETRADesktopNodeManager ();
				}
				return ( _desktop );
			}
		}
		public static PELMETRAFormsWatchDog FormsWatchDog
		{
			get
			{
				if ( _watchDog == null )
				{
					_watchDog = new PELMETRAFormsWatchDog ();
				}
				return _watchDog;
			}
		}
		public static PELMETRAFormsManagerUI Forms
		{
			get
			{
				if ( _forms == null )
				{
					_forms = new PELMETRAFormsManagerUI ();
				}
				return _forms;
			}
		}
		public static PELMETRAFontCache FontCache
		{
			get
			{
				if ( _fontCache == null )
				{
					_fontCache = new PELMETRAFontCache ();
				}
				return _fontCache;
			}
		}
		public static PELMETRAViewerManager Viewers
		{
			get
			{
				if ( _viewers == null )
				{
					_viewers = new PELMETRAViewerManager ();
				}
				return _viewers;
			}
		}
		public static PELMETRANotificationManager Notifications
		{
			get
			{
				if ( _notifications == null )
				{
					_notifications = new PELMETRANotificationManager ();
				}
				return _notifications;
			}
		}
		public static PELMETRASecurityManager Security
		{
			get
			{
				if ( _security == null )
				{
					_security = new PELMETRASecurityManager ();
				}
				return ( _security );
			}
		}
		public static PELMETRAPrintManagerUI Printing
		{
			get
			{
				if ( _printing == null )
				{
					_printing = new PELMETRAPrintManagerUI ();
				}
				return ( _printing );
			}
		}
		public static PELMETRADragDropHandler DragDropHandlerGlobal
		{
			get
			{
				if ( _dragDrop == null )
				{
					_dragDrop = new PELMETRADragDropHandler ();
				}
				return _dragDrop;
			}
		}
		public static PELMETRADebugLog DebugLog
		{
			get
			{
				if ( _debugLog == null )
				{
					_debugLog = new PELMETRADebugLog ();
				}
				return _debugLog;
			}
		}
		public static PELMETRAUsageLog UsageLog
		{
			get
			{
				if ( _usageLog == null )
				{
					_usageLog = new PELMETRAUsageLog ();
				}
				return _usageLog;
			}
		}
		public static PELMETRABusyForm BusyForm
		{
			get
			{
				if ( _busyForm == null )
				{
					_busyForm = new PELMETRABusyForm ();
				}
				return _busyForm;
			}
		}
		public static PELMETRAListItemsStateCache ListItemsStateCache
		{
			get
			{
				if ( _listItemsStateCache == null )
				{
					_listItemsStateCache = new PELMETRAListItemsStateCache ();
				}
				return ( _listItemsStateCache );
			}
		}
		public static PELMETRAProcessManagerUI Processes
		{
			get
			{
				if ( _processes == null )
				{
					_processes = new PELMETRAProcessManagerUI ();
				}
				return ( _processes );
			}
		}
		public static PELMETRATabbedMDIController TabbedMDI
		{
			get
			{
				// Returns null unless a tab controller was attached in ConnectMainForm, and
				// returns null again once DisconnectMainForm has run. Callers must check for null.
				return _tabbedMDI;
			}
		}
		public static PELMETRASchedulerUI Scheduler
		{
			get
			{
				if ( _scheduler == null )
				{
                    _scheduler = new PELMETRASchedulerUI ();
				}
				return ( _scheduler );
			}
		}
		public static PELMETRATimerFactory Timers
		{
			get
			{
				if ( _timers == null )
				{
					_timers = new PELMETRATimerFactory ();
				}
				return ( _timers );
			}
		}
		public static PELMETRADiagnoseTimers DiagnoseTimers
		{
			get
			{
				if ( _diagnoseTimers == null )
				{
					_diagnoseTimers = new PELMETRADiagnoseTimers ();
				}
				return ( _diagnoseTimers );
			}
		}
		public static PELMETRADiagnoseToolsManagerUI DiagnoseTools
		{
			get
			{
				if ( _diagnoseTools == null )
				{
					_diagnoseTools = new PELMETRADiagnoseToolsManagerUI ();
				}
				return ( _diagnoseTools );
			}
		}
		#endregion
	
		#region public object operations	
		public static void ConnectMainForm ( Form yMainForm )
		{
			_mainForm = yMainForm;
			// Records the calling thread's id, so this has to be called on the thread that owns
			// the main form for MainFormThreadID to be meaningful.
			_mainFormThreadID = Thread.CurrentThread.ManagedThreadId;
		}
		public static void ConnectMainForm ( IE2KGUIMainForm yMainForm )
		{
			// yMainForm must not be null, since its members are read below without a check. A
			// non-Form implementer still gets its controller, band and notifications wired up, but
			// leaves MainForm null.
			_mainForm = yMainForm as Form;
			_mainFormThreadID = Thread.CurrentThread.ManagedThreadId;
			if ( yMainForm.MDITabController != null )
			{
				// If a controller was already attached, its MDI forms are closed and it is
				// disposed before this one replaces it.
				AttachTabbedMDIController ( yMainForm.MDITabController );
			}
			if ( yMainForm.RibbonBand != null )
			{
				// Reading Ribbons creates the ribbon manager if needed, so the band always has a
				// manager to land in.
				Ribbons.Band = yMainForm.RibbonBand;
			}
			if ( yMainForm is IE2KNotificationHostForm )
			{
				// Reading Notifications creates the notification manager on demand. It is then
				// disconnected from this host first thing in DisconnectMainForm.
				Notifications.ConnectToHostForm ( yMainForm as IE2KNotificationHostForm );
			}	
		}
		public static void DisconnectMainForm ()
		{
			// Set first, so GUIIsClosing already reads true while every component below is being
			// disposed.
			SignalGUIIsClosing ();
			if ( _notifications != null )
			{
				// Unhooked from the host form before Dispose, mirroring the connection made in
				// ConnectMainForm.
				_notifications.DisconnectFromHostForm ();
				_notifications.Dispose ();
			}
			_notifications = null;
			if ( _settings != null )
			{
				_settings.Dispose ();
			}
			_settings = null;
			if ( _scheduler != null )
			{
				_scheduler.Dispose ();
			}
			_scheduler = null;
			if ( _timers != null )
			{
				_timers.Dispose ();
			}
			_timers = null;
			if ( _diagnoseTimers != null )
			{
				_diagnoseTimers.Dispose ();
			}
			_diagnoseTimers = null;
			if ( _ribbons != null )
			{
				// The ribbon manager is not disposed: only its band reference is cleared before
				// the field is nulled.
				_ribbons.Band = null;
			}
			_ribbons = null;
			// Dropped without closing or disposing. Its MDI forms are left as they are.
			_tabbedMDI = null;
			if ( _printing != null )
			{
				_printing.Dispose ();
			}
			_printing = null;
			if ( _sideBars != null )
			{
				_sideBars.Dispose ();
			}
			_sideBars = null;
			if ( _docking != null )
			{
				_docking.Dispose ();
			}
			_docking = null;
			if ( _dragDrop != null )
			{
				_dragDrop.Dispose ();
			}
			_dragDrop = null;
			if ( _fontCache != null )
			{
				_fontCache.Dispose ();
			}
			_fontCache = null;
			if ( _desktop != null )
			{
				_desktop.Dispose ();
			}
			_desktop = null;
			if ( _watchDog != null )
			{
				_watchDog.Dispose ();
			}
			_watchDog = null;
			if ( _busyForm != null )
			{
				_busyForm.Dispose ();
			}
			_busyForm = null;
			if ( _usageLog != null )
			{
				_usageLog.Dispose ();
			}
			_usageLog = null;
			if ( _debugLog != null )
			{
				_debugLog.Dispose ();
			}
			_debugLog = null;
			if ( _listItemsStateCache != null )
			{
				_listItemsStateCache.Dispose ();
			}
			_listItemsStateCache = null;
			// Closed only if open, so calling DisconnectMainForm twice does not close the trace
			// listener twice.
			if ( PELMETRAFormTraceListener.IsOpen == true )
			{
				PELMETRAFormTraceListener.CloseFormTraceListener ();
			}
			// Cleared last, so MainForm and IsMainForm still report the form while the components
			// above are disposed.
			_mainForm = null;
		}
		public static bool CheckAndHandleDiagnosticKey ( Form yParent, KeyEventArgs e )
		{
			// Calls the static member directly, so handling a key never creates the DiagnoseTools
			// instance.
			return PELMETRADiagnoseToolsManagerUI.CheckAndHandleDiagnosticKey ( yParent, e );
		}
		#endregion

		#region private object operations
		private static void AttachTabbedMDIController ( PELMETRATabbedMDIController yTabController )
		{
			// Closes the previous controller's MDI forms and disposes it before storing the new
			// one. Only one controller is held at a time.
			if ( _tabbedMDI != null )
			{
				// vorherigen Controller aufräumen
				_tabbedMDI.PELMETRACloseMDIFormsAndCleanup ();
				_tabbedMDI.Dispose ();
				_tabbedMDI = null;
			}
			_tabbedMDI = yTabController;
		}
		private static void DetachTabbedMDIController ()
		{
			if ( _tabbedMDI != null )
			{
				// Zum Abschluss noch die MDI-forms schließen
				_tabbedMDI.PELMETRACloseMDIFormsAndCleanup ();
				_tabbedMDI.Dispose ();
			}
			_tabbedMDI = null;
		}
		#endregion
		
		#region implemenation
		/// <summary>
		/// Matches GetMainFormScreenWorkingArea's signature so that method can pass itself to
		/// Control.Invoke.
		/// </summary>
		private delegate Rectangle GetMainFormScreenWorkingAreaDelegate ();
		private class ScreenLocationSorter : IComparer<Screen>
		{
			public int Compare ( Screen s1, Screen s2 )
			{
				// Compares only the left edge, so screens stacked vertically at the same X compare
				// equal, and List.Sort may return them in either order.
				return s1.Bounds.X.CompareTo ( s2.Bounds.X );
			}
		}
		#endregion
	}
}
