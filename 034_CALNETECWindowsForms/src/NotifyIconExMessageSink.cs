/*
 * Acts as a hidden, fully transparent, off-screen form that receives window messages and turns
 * them into .NET events. Its WndProc reads the callback message WM_USER + 1 and uses the code in
 * LParam to choose a mouse, click or balloon event. It also matches the registered
 * "TaskbarCreated" message and raises Reload for it. Balloon and Reload handlers are stored in the
 * form's Events list under private key objects, while click and mouse handlers live in plain
 * delegate fields. Both kinds are raised through protected virtual On methods.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace CALNETEC.Windows.Forms
{
	internal class NotifyIconExMessageSink : System.Windows.Forms.Form
	{

		// Message constants.
		const int WM_USER	= 0x0400;
		/// <summary>
		/// WndProc watches for this message id and switches on its LParam. The NIN_ codes run from
		/// WM_USER + 2 to + 5 (0x0402 to 0x0405), so they never overlap the mouse codes 0x0200 to
		/// 0x0209 in that switch.
		/// </summary>
		const int WM_USER_TRAY		= WM_USER + 1;
		const int NIN_BALLOONSHOW	= WM_USER + 2;
		const int NIN_BALLOONHIDE	= WM_USER + 3;
		const int NIN_BALLOONTIMEOUT = WM_USER + 4;
		const int NIN_BALLOONUSERCLICK = WM_USER + 5;
		const int WM_MOUSEMOVE		= 0x0200;
		const int WM_LBUTTONDOWN	= 0x0201;
		const int WM_LBUTTONUP		= 0x0202;
		const int WM_LBUTTONDBLCLK	= 0x0203;
		const int WM_RBUTTONDOWN	= 0x0204;
		const int WM_RBUTTONUP		= 0x0205;
		const int WM_RBUTTONDBLCLK	= 0x0206;
		const int WM_MBUTTONDOWN	= 0x0207;
		const int WM_MBUTTONUP		= 0x0208;
		const int WM_MBUTTONDBLCLK	= 0x0209;
		/// <summary>
		/// Nothing here assigns components, so Dispose only calls base.Dispose unless another part
		/// of the class sets it.
		/// </summary>
		private System.ComponentModel.Container components = null;



		/// <summary>
		/// The balloon and Reload events keep their handlers in the inherited Events list. Each
		/// Raise method reads the combined delegate back and invokes it only when at least one
		/// handler is attached.
		/// </summary>
		public event System.EventHandler BalloonShow
		{
			add		{ Events.AddHandler(_eventKeyBalloonShow, value); }
			remove	{ Events.RemoveHandler(_eventKeyBalloonShow, value); }
		}
		/// <summary>
		/// Returns true while at least one BalloonShow handler is attached. The other IsHooked
		/// methods work the same way for their own keys.
		/// </summary>
		protected bool IsHookedBalloonShow() { return (Events[_eventKeyBalloonShow] != null); }
		private void RaiseBalloonShow(object ySender, EventArgs yArgs)
		{
			System.EventHandler vHandler = Events[_eventKeyBalloonShow] as System.EventHandler;	if (vHandler != null) vHandler(ySender, yArgs);
		}
		public event System.EventHandler BalloonHide
		{
			add		{ Events.AddHandler(_eventKeyBalloonHide, value); }
			remove	{ Events.RemoveHandler(_eventKeyBalloonHide, value); }
		}
		protected bool IsHookedBalloonHide() { return (Events[_eventKeyBalloonHide] != null); }
		private void RaiseBalloonHide(object ySender, EventArgs yArgs)
		{
			System.EventHandler vHandler = Events[_eventKeyBalloonHide] as System.EventHandler;	if (vHandler != null) vHandler(ySender, yArgs);
		}
		public event System.EventHandler BalloonTimeout
		{
			add		{ Events.AddHandler(_eventKeyBalloonTimeout, value); }
			remove	{ Events.RemoveHandler(_eventKeyBalloonTimeout, value); }
		}
		protected bool IsHookedBalloonTimeout() { return (Events[_eventKeyBalloonTimeout] != null); }
		private void RaiseBalloonTimeout(object ySender, EventArgs yArgs)
		{
			System.EventHandler vHandler = Events[_eventKeyBalloonTimeout] as System.EventHandler;	if (vHandler != null) vHandler(ySender, yArgs);
		}
		public event System.EventHandler BalloonClick
		{
			add		{ Events.AddHandler(_eventKeyBalloonClick, value); }
			remove	{ Events.RemoveHandler(_eventKeyBalloonClick, value); }
		}
		protected bool IsHookedBalloonClick() { return (Events[_eventKeyBalloonClick] != null); }
		private void RaiseBalloonClick(object ySender, EventArgs yArgs)
		{
			System.EventHandler vHandler = Events[_eventKeyBalloonClick] as System.EventHandler;	if (vHandler != null) vHandler(ySender, yArgs);
		}
		public event System.EventHandler Reload
		{
			add		{ Events.AddHandler(_eventKeyReload, value); }
			remove	{ Events.RemoveHandler(_eventKeyReload, value); }
		}
		protected bool IsHookedReload() { return (Events[_eventKeyReload] != null); }
		private void RaiseReload(object ySender, EventArgs yArgs)
		{
			System.EventHandler vHandler = Events[_eventKeyReload] as System.EventHandler;	if (vHandler != null) vHandler(ySender, yArgs);
		}
		/// <summary>
		/// Each key is a distinct new object, so entries for different events in Events cannot
		/// collide.
		/// </summary>
		private object _eventKeyReload = new object();
		private object _eventKeyBalloonClick = new object();
		private object _eventKeyBalloonTimeout = new object();
		private object _eventKeyBalloonHide = new object();
		private object _eventKeyBalloonShow = new object();
		/// <summary>
		/// The click and mouse handlers go into these fields instead of Events. The event accessors
		/// at the end of the class add to and remove from them.
		/// </summary>
		private System.EventHandler handlerClick;
		private System.EventHandler handlerDoubleClick;
		private System.Windows.Forms.MouseEventHandler handlerMouseDown;
		private System.Windows.Forms.MouseEventHandler handlerMouseMove;
		private System.Windows.Forms.MouseEventHandler handlerMouseUp;

		/// <summary>
		/// Registering the same string returns the same message id system-wide, so WndProc can
		/// recognise the broadcast by comparing against it. The id is fetched once per instance,
		/// during construction.
		/// </summary>
		uint WM_TASKBARCREATED = APIsUser32.RegisterWindowMessage("TaskbarCreated");

		public NotifyIconExMessageSink()
		{
			InitializeComponent();

			// Shows the form right away so that its window handle exists and messages reach
			// WndProc. Opacity 0, the off-screen location and ShowInTaskbar false keep the form
			// out of sight.
			Show();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.ClientSize = new System.Drawing.Size(94, 76);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Location = new System.Drawing.Point(-500, -500);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NotifyIconExMessageSink";
			this.Opacity = 0;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "NotifyIconExMessageSink";
		}

		protected virtual void OnBalloonShow(System.EventArgs e) { RaiseBalloonShow(this, e); }
		protected virtual void OnBalloonHide(System.EventArgs e) { RaiseBalloonHide(this, e); }
		protected virtual void OnBalloonTimeout(System.EventArgs e) { RaiseBalloonTimeout(this, e); }
		protected virtual void OnBalloonClick(System.EventArgs e) { RaiseBalloonClick(this, e); }
		protected virtual void OnReload(System.EventArgs e) { RaiseReload(this, e); }
		protected virtual void OnClick(System.EventArgs e) { if (this.handlerClick != null) this.handlerClick(this, e); }
		protected virtual void OnDoubleClick(System.EventArgs e) { if (this.handlerDoubleClick != null) this.handlerDoubleClick(this, e); }
		protected virtual void OnMouseDown(MouseEventArgs e) { if (this.handlerMouseDown != null) this.handlerMouseDown(this, e); }
		protected virtual void OnMouseMove(MouseEventArgs e) { if (this.handlerMouseMove != null) this.handlerMouseMove(this, e); }
		protected virtual void OnMouseUp(MouseEventArgs e) { if (this.handlerMouseUp != null) this.handlerMouseUp(this, e); }

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_USER_TRAY)
			{
				// The low 32 bits of LParam hold the notification code. A code that is not listed
				// here raises no event and goes straight to base.WndProc.
				switch (m.LParam.ToInt32())
				{
					case WM_LBUTTONDBLCLK:
					case WM_RBUTTONDBLCLK:
					case WM_MBUTTONDBLCLK:
						// For double-clicks, presses and moves, the button is read from the live
						// Control.MouseButtons state. The position is always Control.MousePosition
						// in screen coordinates, not a value taken from the message.
						OnDoubleClick(new MouseEventArgs(Control.MouseButtons, 0, Control.MousePosition.X, Control.MousePosition.Y, 0));
					break;

					case WM_LBUTTONDOWN:
					case WM_RBUTTONDOWN:
					case WM_MBUTTONDOWN:
						OnMouseDown(new MouseEventArgs(Control.MouseButtons, 0, Control.MousePosition.X, Control.MousePosition.Y, 0));
					break;

					case WM_MOUSEMOVE:
						OnMouseMove(new MouseEventArgs(Control.MouseButtons, 0, Control.MousePosition.X, Control.MousePosition.Y, 0));
					break;

					// For the up cases, the button is set from the message code itself. Each up
					// raises MouseUp first and then Click, so a Click handler always runs after
					// MouseUp for the same release.
					case WM_LBUTTONUP:
						OnMouseUp(new MouseEventArgs(MouseButtons.Left, 0, Control.MousePosition.X, Control.MousePosition.Y, 0));
						OnClick(new MouseEventArgs(MouseButtons.Left, 0, Control.MousePosition.X, Control.MousePosition.Y, 0));
					break;
					case WM_RBUTTONUP:
						OnMouseUp(new MouseEventArgs(MouseButtons.Right, 0, Control.MousePosition.X, Control.MousePosition.Y, 0));
						OnClick(new MouseEventArgs(MouseButtons.Right, 0, Control.MousePosition.X, Control.MousePosition.Y, 0));
					break;
					case WM_MBUTTONUP:
						OnMouseUp(new MouseEventArgs(MouseButtons.Middle, 0, Control.MousePosition.X, Control.MousePosition.Y, 0));
						OnClick(new MouseEventArgs(MouseButtons.Middle, 0, Control.MousePosition.X, Control.MousePosition.Y, 0));
					break;

					case NIN_BALLOONSHOW: OnBalloonShow(EventArgs.Empty); break;
					case NIN_BALLOONHIDE: OnBalloonHide(EventArgs.Empty); break;
					case NIN_BALLOONTIMEOUT: OnBalloonTimeout(EventArgs.Empty); break;
					case NIN_BALLOONUSERCLICK: OnBalloonClick(EventArgs.Empty); break;
				}
			}
			else if (((uint)m.Msg) == WM_TASKBARCREATED)
			{
				// This fires whenever the TaskbarCreated broadcast arrives, so subscribers can
				// respond, for example by adding their icon again.
				OnReload(EventArgs.Empty);
			}

			// Reached for every message, handled or not, so default Form processing is never
			// skipped.
			base.WndProc(ref m);
		}
		/// <summary>
		/// These events take the names of the Form's own Click, DoubleClick and mouse events.
		/// Subscribing through this type therefore receives only the raises driven by the callback
		/// message.
		/// </summary>
		public event System.EventHandler Click { add { this.handlerClick += value; } remove { this.handlerClick -= value; } }
		public event System.EventHandler DoubleClick { add { this.handlerDoubleClick += value; } remove { this.handlerDoubleClick -= value; } }
		public event MouseEventHandler MouseDown { add { this.handlerMouseDown += value; } remove { this.handlerMouseDown -= value; } }
		public event MouseEventHandler MouseMove { add { this.handlerMouseMove += value; } remove { this.handlerMouseMove -= value; } }
		public event MouseEventHandler MouseUp { add { this.handlerMouseUp += value; } remove { this.handlerMouseUp -= value; } }
	}
}
