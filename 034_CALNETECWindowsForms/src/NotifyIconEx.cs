using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace CALNETEC.Windows.Forms {
	#region NotifyIconEx-Component

	/// <summary>
	/// Wraps the class <see cref="NotifyIcon"/>, but also brings animations and more.
	/// </summary>
	/// <remarks>The main purpose of this class is to bring simple animations for the Icon.</remarks>
	[ToolboxBitmap(typeof(NotifyIconEx), "ToolboxBitmaps.NotifyIconEx.bmp")]
	[Designer(typeof(NotifyIconExDesigner))]
	public class NotifyIconEx : Component {

		#region Constants

		/// <summary>
		/// Callback message the shell posts to the sink window for tray events. It must match what
		/// the message sink listens for.
		/// </summary>
		private const int WM_USER = 0x0400;
		private const int WM_USER_TRAY = WM_USER + 1;

		private const int NIF_MESSAGE = 0x0001;
		private const int NIF_ICON = 0x0002;
		private const int NIF_STATE = 0x0008;
		private const int NIF_INFO = 0x0010;
		private const int NIF_TIP = 0x0004;

		private const int NIM_ADD = 0x00;
		private const int NIM_MODIFY = 0x01;
		private const int NIM_DELETE = 0x02;
		private const int NIM_SETVERSION = 0x04;

		/// <summary>
		/// Sent with every NIM_ADD/NIM_MODIFY in UpdateIcon through the field shared with the
		/// balloon timeout.
		/// </summary>
		private const int NOTIFYICON_VERSION = 5;

		#endregion Constants

		#region Variables

		private NotifyIconExMessageSink _messageSink;

		private NotifyIconExAnimationCollection _animationCollection;

		/// <summary>
		/// Records visibility at ShowBalloon time so the icon can be hidden again when the balloon
		/// closes, if it was only shown for the balloon.
		/// </summary>
		private bool _visibleBeforeBalloon;
		/// <summary>
		/// Tracks whether the shell holds our icon, so the code picks NIM_ADD or NIM_MODIFY and
		/// only sends NIM_DELETE once.
		/// </summary>
		private bool _addedToTray;

		private bool _visible;

		private Icon _iconStatic;

		private Icon _icon;

		private ContextMenu _contextMenu;

		private int _balloonTimout = 10000;

		private string _text = String.Empty;

		#endregion Variables

		#region Component

		private Container components;

		/// <summary>
		/// Constructor that assign the provided IContainer to allow adding it to the container.
		/// </summary>
		public NotifyIconEx(IContainer container) {
			container.Add(this);
			InitializeComponent();
			InitializeMessageSink();
			_animationCollection = new NotifyIconExAnimationCollection(this);
		}
		/// <summary>
		/// Default constructor.
		/// </summary>
		public NotifyIconEx() {
			InitializeComponent();
			InitializeMessageSink();
			_animationCollection = new NotifyIconExAnimationCollection(this);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// The icon is removed from the tray before the sink is disposed, because the removal
			// call needs the sink's window handle.
			if(disposing) {
				UpdateIcon(false);
				if(_messageSink != null) {
					_messageSink.BalloonClick -= MessageSink_BalloonClick;
					_messageSink.BalloonHide -= MessageSink_BalloonHide;
					_messageSink.BalloonShow -= MessageSink_BalloonShow;
					_messageSink.BalloonTimeout -= MessageSink_BalloonTimeout;
					_messageSink.Click -= MessageSink_Click;
					_messageSink.DoubleClick -= MessageSink_DoubleClick;
					_messageSink.MouseDown -= MessageSink_MouseDown;
					_messageSink.MouseMove -= MessageSink_MouseMove;
					_messageSink.MouseUp -= MessageSink_MouseUp;
					_messageSink.Reload -= MessageSink_Reload;
					_messageSink.Dispose();
				}
				if(components != null)
					components.Dispose();
				Events.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeMessageSink() {
			this._messageSink = new NotifyIconExMessageSink();
			_messageSink.BalloonClick += MessageSink_BalloonClick;
			_messageSink.BalloonHide += MessageSink_BalloonHide;
			_messageSink.BalloonShow += MessageSink_BalloonShow;
			_messageSink.BalloonTimeout += MessageSink_BalloonTimeout;
			_messageSink.Click += MessageSink_Click;
			_messageSink.DoubleClick += MessageSink_DoubleClick;
			_messageSink.MouseDown += MessageSink_MouseDown;
			_messageSink.MouseMove += MessageSink_MouseMove;
			_messageSink.MouseUp += MessageSink_MouseUp;
			_messageSink.Reload += MessageSink_Reload;
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}

		#endregion Component

		#region Properties

		/// <summary>
		/// Contains the Animations for the Icon.
		/// </summary>
		/// <remarks>To get a working animation, set right: the <see cref="NotifyIconExAnimationCollection">Animations</see> as well as the wanted <see cref="NotifyIconExAnimation">Animation(s)</see>.</remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public NotifyIconExAnimationCollection Animations {
			get { return _animationCollection; }
		}

		internal Icon StaticIcon {
			get { return _iconStatic; }
		}

		/// <summary>
		/// Timeout for a <see cref="NotifyIconExBalloon">Balloon</see> in msec.
		/// </summary>
		/// <remarks>10000 msec by default.</remarks>
		[DefaultValue(10000)]
		public int MessageBalloonTimeout {
			get { return _balloonTimout; }
			set { _balloonTimout = value; }
		}

		/// <summary>
		/// Icon of type 'Icon', that will be shown as iconic symbol in the tray.
		/// </summary>
		[DefaultValue(null)]
		public Icon Icon {
			get { return _icon; }
			set {
				// The first icon ever assigned becomes the static icon. StopAnimation restores it
				// later. Animation frames set afterwards never replace it.
				if(_iconStatic == null)
					_iconStatic = value;
				if(_icon != value) {
					_icon = value;
					UpdateIcon(_visible);
					}
				}
			}

		/// <summary>
		/// Text, that gets shown as mouseover-help.
		/// </summary>
		/// <remarks>Maximum length is 127 characters.</remarks>
		[DefaultValue("")]
		public string Text {
			get { return _text; }
			set {
				if(value == null)
					value = String.Empty;
				// The tooltip is capped at 127 characters. Longer text is cut to 124 characters
				// plus "...".
				if(_text != CutString(value, 127)) {
					_text = CutString(value, 127);
					// Updates the shell only when the icon is already in the tray. Otherwise the
					// text is used at the next add.
					if(_addedToTray)
						UpdateIcon(true);
					}
				}
			}

		/// <summary>
		/// A <see cref="ContextMenu"/> shown when a right click occures.
		/// </summary>
		[DefaultValue(null)]
		public ContextMenu ContextMenu {
			get { return _contextMenu; }
			set { _contextMenu = value; }
			}

		/// <summary>
		/// State of the visiblilty of the icon in the tray or taskbar.
		/// </summary>
		[DefaultValue(false)]
		public bool Visible {
			get { return _visible; }
			set {
				// UpdateIcon runs before _visible changes. This matters because Icon and Text
				// updates read _visible and _addedToTray.
				if(_visible != value) {
					UpdateIcon(value);
					_visible = value;
					}
				}
			}

		/// <summary>
		/// Gets the Windows handle for current icon which are allocated. 
		/// </summary>
		public IntPtr Handle {
			get { return _messageSink.Handle; }
			}

		#region EventKeys
		private object _eventKeyMouseUp = new object();
		private object _eventKeyMouseMove = new object();
		private object _eventKeyMouseDown = new object();
		private object _eventKeyDoubleClick = new object();
		private object _eventKeyClick = new object();
		private object _eventKeyBalloonTimeout = new object();
		private object _eventKeyBalloonShow = new object();
		private object _eventKeyBalloonHide = new object();
		private object _eventKeyBalloonClick = new object();
		#endregion

		/// <summary>BalloonClick Event</summary>
		public event EventHandler BalloonClick {
			add { Events.AddHandler(_eventKeyBalloonClick, value); }
			remove { Events.RemoveHandler(_eventKeyBalloonClick, value); }
			}
		/// <summary>Returns, whether an event is still hooked on the BalloonClick event.</summary>
		protected bool IsHookedBalloonClick() {
			return (Events[_eventKeyBalloonClick] != null);
			}
		private void RaiseBalloonClick(object ySender, EventArgs yArgs) {
			var yEvent = Events[_eventKeyBalloonClick] as EventHandler;
			if(yEvent != null) {
				yEvent(ySender, yArgs);
				}
			}

		/// <summary>BalloonHide Event</summary>
		public event EventHandler BalloonHide {
			add { Events.AddHandler(_eventKeyBalloonHide, value); }
			remove { Events.RemoveHandler(_eventKeyBalloonHide, value); }
			}
		/// <summary>Returns, whether an event is still hooked on the BalloonHide event.</summary>
		protected bool IsHookedBalloonHide() {
			return (Events[_eventKeyBalloonHide] != null);
			}
		private void RaiseBalloonHide(object ySender, EventArgs yArgs) {
			var yEvent = Events[_eventKeyBalloonHide] as EventHandler;
			if(yEvent != null) {
				yEvent(ySender, yArgs);
				}
			}

		/// <summary>BalloonShow Event</summary>
		/// <remarks>Attention: this event may occur more than once.</remarks>
		public event EventHandler BalloonShow {
			add { Events.AddHandler(_eventKeyBalloonShow, value); }
			remove { Events.RemoveHandler(_eventKeyBalloonShow, value); }
			}
		/// <summary>Returns, whether an event is still hooked on the BalloonShow event.</summary>
		protected bool IsHookedBalloonShow() {
			return (Events[_eventKeyBalloonShow] != null);
			}
		private void RaiseBalloonShow(object ySender, EventArgs yArgs) {
			var yEvent = Events[_eventKeyBalloonShow] as EventHandler;
			if(yEvent != null) {
				yEvent(ySender, yArgs);
				}
			}

		/// <summary>BalloonTimeout Event</summary>
		public event EventHandler BalloonTimeout {
			add { Events.AddHandler(_eventKeyBalloonTimeout, value); }
			remove { Events.RemoveHandler(_eventKeyBalloonTimeout, value); }
			}
		/// <summary>Returns, whether an event is still hooked on the BalloonTimeout event.</summary>
		protected bool IsHookedBalloonTimeout() {
			return (Events[_eventKeyBalloonTimeout] != null);
			}
		private void RaiseBalloonTimeout(object ySender, EventArgs yArgs) {
			var yEvent = Events[_eventKeyBalloonTimeout] as EventHandler;
			if(yEvent != null) {
				yEvent(ySender, yArgs);
				}
			}

		/// <summary>Click Event</summary>
		public event EventHandler Click {
			add { Events.AddHandler(_eventKeyClick, value); }
			remove { Events.RemoveHandler(_eventKeyClick, value); }
			}
		/// <summary>Returns, whether an event is still hooked on the Click event.</summary>
		protected bool IsHookedClick() {
			return (Events[_eventKeyClick] != null);
			}
		private void RaiseClick(object ySender, EventArgs yArgs) {
			var yEvent = Events[_eventKeyClick] as EventHandler;
			if(yEvent != null) {
				yEvent(ySender, yArgs);
				}
			}

		/// <summary>DoubleClick Event</summary>
		public event EventHandler DoubleClick {
			add { Events.AddHandler(_eventKeyDoubleClick, value); }
			remove { Events.RemoveHandler(_eventKeyDoubleClick, value); }
			}
		/// <summary>Returns, whether an event is still hooked on the DoubleClick event.</summary>
		protected bool IsHookedDoubleClick() {
			return (Events[_eventKeyDoubleClick] != null);
			}
		private void RaiseDoubleClick(object ySender, EventArgs yArgs) {
			var yEvent = Events[_eventKeyDoubleClick] as EventHandler;
			if(yEvent != null) {
				yEvent(ySender, yArgs);
				}
			}

		/// <summary>MouseDown Event</summary>
		public event MouseEventHandler MouseDown {
			add { Events.AddHandler(_eventKeyMouseDown, value); }
			remove { Events.RemoveHandler(_eventKeyMouseDown, value); }
			}
		/// <summary>Returns, whether an event is still hooked on the MouseDown event.</summary>
		protected bool IsHookedMouseDown() {
			return (Events[_eventKeyMouseDown] != null);
			}
		private void RaiseMouseDown(object ySender, MouseEventArgs yArgs) {
			var yEvent = Events[_eventKeyMouseDown] as MouseEventHandler;
			if(yEvent != null) {
				yEvent(ySender, yArgs);
				}
			}

		/// <summary>MouseMove Event</summary>
		/// <remarks>Attention: this event is limited in useability.</remarks>
		public event MouseEventHandler MouseMove {
			add { Events.AddHandler(_eventKeyMouseMove, value); }
			remove { Events.RemoveHandler(_eventKeyMouseMove, value); }
			}
		/// <summary>Returns, whether an event is still hooked on the MouseMove event.</summary>
		protected bool IsHookedMouseMove() {
			return (Events[_eventKeyMouseMove] != null);
			}
		private void RaiseMouseMove(object ySender, MouseEventArgs yArgs) {
			var yEvent = Events[_eventKeyMouseMove] as MouseEventHandler;
			if(yEvent != null) {
				yEvent(ySender, yArgs);
				}
			}

		/// <summary>MouseUp Event</summary>
		public event MouseEventHandler MouseUp {
			add { Events.AddHandler(_eventKeyMouseUp, value); }
			remove { Events.RemoveHandler(_eventKeyMouseUp, value); }
			}
		/// <summary>Returns, whether an event is still hooked on the MouseUp event.</summary>
		protected bool IsHookedMouseUp() {
			return (Events[_eventKeyMouseUp] != null);
			}
		private void RaiseMouseUp(object ySender, MouseEventArgs yArgs) {
			var yEvent = Events[_eventKeyMouseUp] as MouseEventHandler;
			if(yEvent != null) {
				yEvent(ySender, yArgs);
				}
			}

		#endregion Properties

		#region Events

		private void OnBalloonClick(EventArgs e) {
			RaiseBalloonClick(this, e);
		}

		private void OnBalloonHide(EventArgs e) {
			RaiseBalloonHide(this, e);
		}

		private void OnBalloonShow(EventArgs e) {
			RaiseBalloonShow(this, e);
		}

		private void OnBalloonTimeout(EventArgs e) {
			RaiseBalloonTimeout(this, e);
		}

		private void OnClick(EventArgs e) {
			RaiseClick(this, e);
		}

		private void OnDoubleClick(EventArgs e) {
			RaiseDoubleClick(this, e);
		}

		private void OnMouseDown(MouseEventArgs e) {
			RaiseMouseDown(this, e);
		}

		private void OnMouseMove(MouseEventArgs e) {
			RaiseMouseMove(this, e);
		}

		private void OnMouseUp(MouseEventArgs e) {
			RaiseMouseUp(this, e);
		}

		/// <summary>
		/// If the balloon made a hidden icon visible, closing the balloon by click or timeout hides
		/// the icon again.
		/// </summary>
		private void MessageSink_BalloonClick(object sender, EventArgs e) {
			if(!_visibleBeforeBalloon)
				Visible = false;
			OnBalloonClick(e);
		}

		private void MessageSink_BalloonHide(object sender, EventArgs e) {
			OnBalloonHide(e);
		}

		private void MessageSink_BalloonShow(object sender, EventArgs e) {
			OnBalloonShow(e);
		}

		private void MessageSink_BalloonTimeout(object sender, EventArgs e) {
			if(!_visibleBeforeBalloon)
				Visible = false;
			OnBalloonTimeout(e);
		}

		private void MessageSink_Click(object sender, EventArgs e) {
			OnClick(e);
		}

		private void MessageSink_DoubleClick(object sender, EventArgs e) {
			OnDoubleClick(e);
		}

		private void MessageSink_MouseDown(object sender, MouseEventArgs e) {
			OnMouseDown(e);
		}

		private void MessageSink_MouseMove(object sender, MouseEventArgs e) {
			OnMouseMove(e);
		}

		private void MessageSink_MouseUp(object sender, MouseEventArgs e) {
			OnMouseUp(e);

			// After user handlers run, a right click opens the context menu at the cursor,
			// converted into the sink window's client coordinates.
			if(e.Button == MouseButtons.Right && _contextMenu != null) {
				// The sink window is activated first, so the menu can close when the user clicks
				// elsewhere.
				_messageSink.Activate();

				var yX = Cursor.Position.X - _messageSink.PointToScreen(new Point(0, 0)).X;
				var yY = Cursor.Position.Y - _messageSink.PointToScreen(new Point(0, 0)).Y;
				Point yPoint = new Point(yX, yY);
				_contextMenu.Show(_messageSink, yPoint);
				}
		}

		/// <summary>
		/// Raised when the shell asks for icons again. The shell no longer has our icon, so the
		/// flag is cleared and a visible icon is added again.
		/// </summary>
		private void MessageSink_Reload(object sender, EventArgs e) {
			_addedToTray = false;

			if(_visible)
				UpdateIcon(true);
		}

		#endregion Events

		#region Methods

		/// <summary>
		/// Shortens text longer than ySize to ySize characters ending in "...". For example, 130
		/// characters with ySize 127 gives 124 characters plus "...". If ySize is 3 or less, the
		/// text is returned unchanged.
		/// </summary>
		private string CutString(string yText, int ySize) {
			const string suffix = "...";

			if(yText.Length > ySize && ySize > suffix.Length)
				return yText.Substring(0, (ySize - suffix.Length)) + suffix;
			else
				return yText;
		}

		/// <summary>
		/// Adds, modifies or removes the tray icon to match showIcon. It does nothing in the
		/// designer. Without an icon it can only remove.
		/// </summary>
		private void UpdateIcon(bool showIcon) {
			if(DesignMode)
				return;

			#region NOTIFYICONDATA
			APIsStructs.NOTIFYICONDATA yApiNotifyIconData;

			yApiNotifyIconData = new APIsStructs.NOTIFYICONDATA();

			// The shell uses cbSize to tell which version of the struct it was given, so it must
			// be the marshalled size.
			yApiNotifyIconData.cbSize = (UInt32)Marshal.SizeOf(typeof(APIsStructs.NOTIFYICONDATA));
			yApiNotifyIconData.uCallbackMessage = WM_USER_TRAY;
			yApiNotifyIconData.uTimeoutOrVersion = NOTIFYICON_VERSION;

			// Icon + Tooltip

			yApiNotifyIconData.uFlags = NIF_MESSAGE;
			yApiNotifyIconData.hWnd = this._messageSink.Handle;
			yApiNotifyIconData.uID = 0;


			// Vorgabe der Variable, ansonsten veringert dies die Hardware-GDI-Objects
			// ! Jede Veränderung der Variable erzeugt ein GDI-Objekt
			yApiNotifyIconData.hIcon = IntPtr.Zero;

			// Vorgabe der Variable, da sie sonst Systemabstürze erzeugt
			yApiNotifyIconData.szTip = null;

			if(Icon != null) {
				yApiNotifyIconData.uFlags = yApiNotifyIconData.uFlags | NIF_ICON;
				// Only the handle is passed. The Icon object must stay alive while the shell shows
				// it.
				yApiNotifyIconData.hIcon = _icon.Handle;
				}

			yApiNotifyIconData.uFlags = yApiNotifyIconData.uFlags | NIF_TIP;
			yApiNotifyIconData.szTip = _text;
			#endregion NOTIFYICONDATA

			// The shell never gets an icon entry without an icon, even when showIcon is true.
			if(showIcon && _icon != null) {
				if(_addedToTray) {
					// Change Icon or Text
					APIsShell.Shell_NotifyIcon(NIM_MODIFY, ref yApiNotifyIconData);
					}
				else {
					// Add Icon to Tray
					APIsShell.Shell_NotifyIcon(NIM_ADD, ref yApiNotifyIconData);
					_addedToTray = true;
					}
				}
			else {
				if(_addedToTray) {
					// Remove Icon From Tray
					APIsShell.Shell_NotifyIcon(NIM_DELETE, ref yApiNotifyIconData);
					_addedToTray = false;
					}
				}
			}

		/// <summary>
		/// Shows a <see cref="BalloonHelp"/> within the tray <see cref="MessageBalloonTimeout">standard-timeout</see>.
		/// </summary>
		/// <param name="yIconStyle">Style(Icon) of the <see cref="BalloonHelp"/></param>
		/// <param name="yTitle">Title of the <see cref="BalloonHelp"/>.</param>
		/// <param name="yText">Text of the <see cref="BalloonHelp"/>.</param>
		/// <remarks>Title is short of 63 characters and Text is short of 255 characters.</remarks>
		public void ShowBalloon(NotifyIconExBalloonIconStyle yIconStyle, string yTitle, string yText) {
			ShowBalloon(yIconStyle, yTitle, yText, _balloonTimout);
			}

		/// <summary>
		/// Shows a <see cref="BalloonHelp"/> within the tray.
		/// </summary>
		/// <param name="yIconStyle">Style(Icon) of the <see cref="BalloonHelp"/></param>
		/// <param name="yTitle">Title of the <see cref="BalloonHelp"/>.</param>
		/// <param name="yText">Text of the <see cref="BalloonHelp"/>.</param>
		/// <param name="yTimeout">Timeout for the <see cref="BalloonHelp"/> in msec.</param>
		/// <remarks>Title is short of 63 characters and Text is short of 255 characters.</remarks>
		public void ShowBalloon(NotifyIconExBalloonIconStyle yIconStyle, string yTitle, string yText, int yTimeout) {
			// Must be captured before Visible is forced to true below. Otherwise the balloon close
			// handlers would never hide the icon.
			_visibleBeforeBalloon = _visible;

			#region NOTIFYICONDATA
			APIsStructs.NOTIFYICONDATA yApiNotifyIconData;

			yApiNotifyIconData = new APIsStructs.NOTIFYICONDATA();

			yApiNotifyIconData.cbSize = (UInt32)Marshal.SizeOf(typeof(APIsStructs.NOTIFYICONDATA));
			yApiNotifyIconData.uCallbackMessage = WM_USER_TRAY;

			// Balloon

			yApiNotifyIconData.uFlags = NIF_MESSAGE;
			yApiNotifyIconData.hWnd = this._messageSink.Handle;
			yApiNotifyIconData.uID = 0;

			// Vorgabe der Variable, ansonsten veringert dies die Hardware-GDI-Objects
			// ! Jede Veränderung der Variable erzeugt ein GDI-Objekt
			yApiNotifyIconData.hIcon = IntPtr.Zero;

			if(Icon != null) {
				yApiNotifyIconData.uFlags = yApiNotifyIconData.uFlags | NIF_ICON;
				yApiNotifyIconData.hIcon = _icon.Handle;
				}

			yApiNotifyIconData.uFlags = yApiNotifyIconData.uFlags | NIF_INFO;
			// In this struct, the timeout shares its field with the version value that UpdateIcon
			// sends.
			yApiNotifyIconData.uTimeoutOrVersion = (UInt32)yTimeout;
			// Balloon text is capped at 255 characters and the title at 63, with "..." as in
			// CutString.
			yApiNotifyIconData.szInfo = CutString(yText, 255);
			yApiNotifyIconData.szInfoTitle = CutString(yTitle, 63);
			yApiNotifyIconData.dwInfoFlags = (UInt32)yIconStyle;
			#endregion NOTIFYICONDATA

			// Setting Visible may already add the icon through UpdateIcon. _addedToTray then
			// routes the balloon call to NIM_MODIFY.
			if(!_visible)
				Visible = true;

			if(_addedToTray)
				APIsShell.Shell_NotifyIcon(NIM_MODIFY, ref yApiNotifyIconData);
			else {
				APIsShell.Shell_NotifyIcon(NIM_ADD, ref yApiNotifyIconData);
				_addedToTray = true;
				}
			}

		#endregion Methods

		}

	#endregion NotifyIconEx

	#region IconCollection

	/// <summary>
	/// Collection of type <see cref="Icon"/>
	/// </summary>
	internal class IconCollection : CollectionBase, IDisposable {

		/// <summary>Construtor</summary>
		public IconCollection() {}


		/// <summary>
		/// Returns a requested item.
		/// </summary>
		public Icon this[int index] {
			get { return ((Icon)InnerList[index]); }
			}

		/// <summary>
		/// Allows to fill the collection with an ImageList that had to consist of type <see cref="Bitmap"/>.
		/// </summary>
		/// <param name="yImageList">Instance of type <see cref="ImageList"/>.</param>
		/// <remarks>It is possible to fill the collection multiple times. In that case, all old images will automatically be disposed.</remarks>
		public void FromImageList(ImageList yImageList) {
			DisposeAllImages();

			// Items that are not Bitmap are skipped, so the collection can hold fewer frames than
			// the ImageList.
			foreach(var yItem in yImageList.Images) {
				if(yItem is Bitmap) {
					var yIcon = ControlHelpers.GetIconFromBitmap((Bitmap)yItem);
					InnerList.Add(yIcon);
					}
				}
			}

		/// <summary>
		/// Dispose all Resources and Icons, that were loaded in the collection before.
		/// </summary>
		private void DisposeAllImages() {
			// Each Icon created from a bitmap is disposed here before the list is cleared. This
			// class owns these icons.
			foreach(var yItem in InnerList) {
				((Icon)yItem).Dispose();
				}
			InnerList.Clear();
			}

		#region IDisposable Members

		public void Dispose() {
			DisposeAllImages();
			}

		#endregion

	}
	#endregion IconCollection

	#region NotifyIconExAnimation

	/// <summary>
	/// Class for animations in the tray.
	/// </summary>
	/// <remarks>Uses a <see cref="System.Timers.Timer">Timer</see> to efficiently show the animation.</remarks>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class NotifyIconExAnimation : Component {

		#region Variables

		private NotifyIconEx _notifyIcon;

		// Animation Wraps Iconcollection.
		private System.Timers.Timer _animationTimer;
		private bool _isRunning;
		private bool _isPaused = true;
		private ImageList _animationImages;
		private int _currentImage;
		private int _interval = 250; // default to 250ms


		/// <summary>
		/// make sure we use our own iconcollection because of the destructor behavior
		/// </summary>
		/// <remarks>FromImagelist() creates a collection of images that have to be disposed manually.</remarks>
		private IconCollection _animationIcons = new IconCollection();
		#endregion Variables

		/// <summary>
		/// Ordinary Constructor.
		/// </summary>
		public NotifyIconExAnimation() {
			// The Elapsed handler runs on a thread-pool thread, not the UI thread, and sets the
			// icon from there.
			this._animationTimer = new System.Timers.Timer(_interval);
			_animationTimer.Elapsed += AnimationTimer_Elapsed;
		}

		/// <summary>
		/// Stops the timer and releases the timer and the icons of the animation.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				_animationTimer.Enabled = false;
				_isRunning = false;
				_isPaused = true;
				_animationTimer.Elapsed -= AnimationTimer_Elapsed;
				_animationTimer.Dispose();
				_animationIcons.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Time in ms that defines how often the icon changes.
		/// </summary>
		/// <remarks>250 ms (4 times a second) is the default value.</remarks>
		[DefaultValue(250)]
		public int Interval {
			get { return _interval; }
			set {
				_interval = value;
				_animationTimer.Interval = _interval;
				}
			}

		/// <summary>
		/// The <see cref="ImageList">ImageList</see> of the animation.
		/// </summary>
		/// <remarks>Use a <see cref="Bitmap">Bitmap</see>-ImageList to be sure that everything works.</remarks>
		[DefaultValue(null)]
		public ImageList AnimationImages {
			get { return _animationImages; }
			set {
				_animationImages = value;
				// Replacing the images disposes the old icons and restarts the frame index at 0.
				_animationIcons.FromImageList(value);
				_currentImage = 0;
				}
			}

		internal bool IsRunning {
			get { return _isRunning; }
		}

		internal void SetNotifyIconEx(NotifyIconEx yNotifyIcon) {
			_notifyIcon = yNotifyIcon;
		}

		#region Animation Methods

		private void AnimationTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
			if(!_isRunning || _isPaused)
				return;
			if(_animationIcons != null) {
				// Wraps around to frame 0. This also covers a list that shrank after a new image
				// list was set.
				if(_animationIcons.Count <= _currentImage)
					_currentImage = 0;

				// Animation frames are not captured as the static icon, because the static icon is
				// already set by then.
				_notifyIcon.Icon = _animationIcons[_currentImage];
				_currentImage ++;
				}
			}

		internal void StartAnimation() {
			// Starting needs an owner icon, which is set when the animation is added to the
			// collection. A second start while running is ignored.
			if(_notifyIcon != null && !_isRunning) {
				_animationTimer.SynchronizingObject = Control.FromHandle(_notifyIcon.Handle);
				_animationTimer.Enabled = true;
				_isRunning = true;
				_isPaused = false;
				_currentImage = 0;
				}
			}

		internal void PauseAnimation() {
			if(_notifyIcon != null && _isRunning && !_isPaused) {
				_animationTimer.Enabled = false;
				_isPaused = true;
				}
			}

		internal void ResumeAnimation() {
			if(_notifyIcon != null && _isRunning && _isPaused) {
				_animationTimer.Enabled = true;
				_isPaused = false;
				}
			}

		internal void StopAnimation() {
			if(_notifyIcon != null && _isRunning) {
				_animationTimer.Enabled = false;
				_isRunning = false;
				_isPaused = true;
				_currentImage = 0;
				// Restores the first icon ever assigned, so the tray does not stay on an animation
				// frame.
				_notifyIcon.Icon = _notifyIcon.StaticIcon;
				}
			}

		#endregion Animation Methods

		}
	#endregion

	#region NotifyIconExAnimationCollection

	/// <summary>
	/// Class that contains all <see cref="NotifyIconExAnimation">animations</see> and serves as a baseclass for these animations.
	/// </summary>
	/// <remarks>Basic settings are taken from the parent-icon.</remarks>
	public class NotifyIconExAnimationCollection : CollectionBase {

		#region Variables
		private NotifyIconEx _notifyIcon;

		private int _currentAnimation;
		#endregion

		internal NotifyIconExAnimationCollection(NotifyIconEx yNotifyIcon) {
			_notifyIcon = yNotifyIcon;
		}

		/// <summary>
		/// Allows to access a animation.
		/// </summary>
		/// <param name="index">Index of the animation.</param>
		/// <returns><see cref="NotifyIconExAnimation"/></returns>
		public NotifyIconExAnimation this[int index] {
			get { return ((NotifyIconExAnimation)(List[index])); }
			set { List[index] = value; }
		}

		/// <summary>
		/// Adds an animation to the collection.
		/// </summary>
		/// <param name="yAnimation"><see cref="NotifyIconExAnimation"/></param>
		/// <returns>Index of the animation.</returns>
		public int Add(NotifyIconExAnimation yAnimation) {
			// Links the animation to its owner icon. Without this link, all of the animation's
			// start, pause and stop calls do nothing.
			yAnimation.SetNotifyIconEx(_notifyIcon);

			return (List.Add(yAnimation));
		}

		/// <summary>
		/// Can add multiple animations to the collection.
		/// </summary>
		/// <param name="yAnimations">One or more animations.</param>
		public void AddRange(NotifyIconExAnimation[] yAnimations) {
			foreach(NotifyIconExAnimation yAnimation in yAnimations) {
				yAnimation.SetNotifyIconEx(_notifyIcon);
				List.Add(yAnimation);
				}
		}

		/// <summary>
		/// Provides the index of an animation.
		/// </summary>
		/// <param name="yAnimation"><see cref="NotifyIconExAnimation"/></param>
		/// <returns>Index if one exists; otherwise -1.</returns>
		public int IndexOf(NotifyIconExAnimation yAnimation) {
			return (List.IndexOf(yAnimation));
		}

		/// <summary>
		/// Provides the option to insert a <see cref="NotifyIconExAnimation">NotifyIconExAnimation</see> at a specific position.
		/// </summary>
		/// <param name="yIndex"></param>
		/// <param name="yAnimation"></param>
		public void Insert(int yIndex, NotifyIconExAnimation yAnimation) {
			// Insert and the indexer do not call SetNotifyIconEx, so animations added that way
			// cannot start.
			List.Insert(yIndex, yAnimation);
		}

		/// <summary>
		/// Removes a never-used <see cref="NotifyIconExAnimation">animation</see> from the collection.
		/// </summary>
		/// <param name="yAnimation"><see cref="NotifyIconExAnimation"/>.</param>
		public void Remove(NotifyIconExAnimation yAnimation) {
			List.Remove(yAnimation);
		}

		/// <summary>
		/// Checks whether an <see cref="NotifyIconExAnimation">animation</see> is already existing in the collection.
		/// </summary>
		/// <param name="yAnimation"><see cref="NotifyIconExAnimation"/></param>
		/// <returns>True, if the value exists within the collection; otherwise False.</returns>
		public bool Contains(NotifyIconExAnimation yAnimation) {
			return (List.Contains(yAnimation));
		}

		/// <summary>
		/// Stops all<see cref="NotifyIconExAnimation">animations</see> within the collection and clears the collection afterwards.
		/// </summary>
		protected override void OnClear() {
			// Running animations are stopped before clearing, so no timer keeps changing the icon
			// after removal.
			foreach(NotifyIconExAnimation yAnimation in this) {
				yAnimation.StopAnimation();
			}
			base.OnClear();
		}

		/// <summary>
		/// Stops an <see cref="NotifyIconExAnimation">animation</see> before it gets removed from the collection.
		/// </summary>
		protected override void OnRemove(int index, object value) {
			((NotifyIconExAnimation)value).StopAnimation();
			base.OnRemove(index, value);
		}

		#region Animation Methods

		/// <summary>
		/// Start the animation at index.
		/// </summary>
		/// <param name="index">Index of animation (<see cref="Add(NotifyIconExAnimation)"/>).</param>
		public void StartAnimation(int index) {
			if(index >= 0 && index < Count) {
				// Only one animation runs at a time. The current one is stopped before switching.
				if((_currentAnimation < Count) && this[_currentAnimation].IsRunning) {
					this[_currentAnimation].StopAnimation();
				}
				_currentAnimation = index;
				this[_currentAnimation].StartAnimation();
			}
		}

		/// <summary>
		/// Pauses the animation.
		/// </summary>
		public void PauseAnimation() {
			// Does nothing when the collection is empty or the current index is out of range.
			if((_currentAnimation < Count) && (this[_currentAnimation].IsRunning)) {
				this[_currentAnimation].PauseAnimation();
			}
		}

		/// <summary>
		/// Resumes the animation after <see cref="PauseAnimation()">PauseAnimation</see>.
		/// </summary>
		public void ResumeAnimation() {
			if((_currentAnimation < Count) && (this[_currentAnimation].IsRunning)) {
				this[_currentAnimation].ResumeAnimation();
			}
		}

		/// <summary>
		/// Stops the animation.
		/// </summary>
		public void StopAnimation() {
			if((_currentAnimation < Count) && (this[_currentAnimation].IsRunning)) {
				this[_currentAnimation].StopAnimation();
			}
		}

		#endregion Animation Methods
	}
	#endregion NotifyIconExCollection

	#region NotifyIconExDesigner

	internal class NotifyIconExDesigner : ComponentDesigner {
		#region Designer Region

		public override ICollection AssociatedComponents {
			// Makes the designer treat the animations as belonging to the icon, so they are copied
			// and deleted together with it.
			get { return ((NotifyIconEx)Component).Animations; }
		}
		#endregion
	}

	#endregion NotifyIconExDesigner

}
