using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Holds the popup control of a ComboDropDown and shows it in a borderless window below the
	/// combo. The window closes when it loses activation.
	/// </summary>
	[ToolboxItem(false)]
	public class PopupControlContainer : Panel
	{
		private Form _popupHost;
		private object _eventKeyPopup = new object();
		private object _eventKeyCloseUp = new object();

		public PopupControlContainer()
		{
			this.BorderStyle = BorderStyle.FixedSingle;
		}

		/// <summary>
		/// Raised after the popup window has been shown.
		/// </summary>
		public event EventHandler Popup
		{
			add { Events.AddHandler(_eventKeyPopup, value); }
			remove { Events.RemoveHandler(_eventKeyPopup, value); }
		}

		/// <summary>
		/// Raised after the popup window has been closed.
		/// </summary>
		public event EventHandler CloseUp
		{
			add { Events.AddHandler(_eventKeyCloseUp, value); }
			remove { Events.RemoveHandler(_eventKeyCloseUp, value); }
		}

		/// <summary>
		/// The window the container is shown in; null until the first popup.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Control PopupHost
		{
			get { return _popupHost; }
		}

		public bool IsShowing()
		{
			return _popupHost != null && !_popupHost.IsDisposed && _popupHost.Visible;
		}

		/// <summary>
		/// Shows the container at the given screen location, owned by the form of yParent; a
		/// popup already showing is only moved and resized.
		/// </summary>
		public void ShowPopup(Control yParent, Point yScreenLocation)
		{
			if (_popupHost == null || _popupHost.IsDisposed)
			{
				_popupHost = new Form();
				_popupHost.FormBorderStyle = FormBorderStyle.None;
				_popupHost.ShowInTaskbar = false;
				_popupHost.StartPosition = FormStartPosition.Manual;
				_popupHost.ControlBox = false;
				_popupHost.Text = "";
				_popupHost.Deactivate += new EventHandler(_popupHost_Deactivate);
				_popupHost.KeyPreview = true;
				_popupHost.KeyDown += new KeyEventHandler(_popupHost_KeyDown);
			}
			if (this.Parent != _popupHost)
			{
				_popupHost.Controls.Add(this);
			}
			this.Location = Point.Empty;
			_popupHost.ClientSize = this.Size;
			_popupHost.Location = FitOnScreen(yParent, yScreenLocation, _popupHost.Size);
			if (!_popupHost.Visible)
			{
				Form owner = yParent != null ? yParent.FindForm() : null;
				if (owner != null)
				{
					_popupHost.Show(owner);
				}
				else
				{
					_popupHost.Show();
				}
				_popupHost.Activate();
				EventHandler handler = Events[_eventKeyPopup] as EventHandler;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
		}

		public void HidePopup()
		{
			if (IsShowing())
			{
				_popupHost.Hide();
				EventHandler handler = Events[_eventKeyCloseUp] as EventHandler;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Keeps the popup on the screen of the combo: below it where there is room, else above.
		/// </summary>
		private static Point FitOnScreen(Control yParent, Point yLocation, Size ySize)
		{
			Rectangle workingArea = Screen.GetWorkingArea(yLocation);
			int x = Math.Max(workingArea.Left, Math.Min(yLocation.X, workingArea.Right - ySize.Width));
			int y = yLocation.Y;
			if (y + ySize.Height > workingArea.Bottom && yParent != null)
			{
				y = yLocation.Y - yParent.Height - ySize.Height;
			}
			return new Point(x, Math.Max(workingArea.Top, y));
		}

		private void _popupHost_Deactivate(object sender, EventArgs e)
		{
			HidePopup();
		}

		private void _popupHost_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				e.Handled = true;
				HidePopup();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _popupHost != null)
			{
				_popupHost.Deactivate -= new EventHandler(_popupHost_Deactivate);
				_popupHost.KeyDown -= new KeyEventHandler(_popupHost_KeyDown);
				if (this.Parent == _popupHost)
				{
					_popupHost.Controls.Remove(this);
				}
				_popupHost.Dispose();
				_popupHost = null;
			}
			base.Dispose(disposing);
		}
	}
}
