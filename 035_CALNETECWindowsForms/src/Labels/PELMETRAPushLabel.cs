/*
 * Raises TimerTick over and over while the left mouse button is held on the label. A mouse press
 * starts a WinForms timer at TimerInterval milliseconds. Each tick checks the cursor and the
 * buttons again, and raises TimerTick only while the cursor is inside and the left button is down.
 * Leaving the control, or a tick that finds the cursor outside, stops the timer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using System.Drawing;


namespace CALNETEC.Windows.Forms.Labels
{
	public class PELMETRAPushLabel : PELMETRALabel
	{
		/// <summary>
		/// Each instance has its own key, which finds its TimerTick handlers in the control's
		/// Events list.
		/// </summary>
		private object _eventKeyTimerTick = new object();
		private Timer timer;
		private int _timerInterval = 10;
		private System.ComponentModel.IContainer components;
		public event EventHandler TimerTick
		{
			add { this.Events.AddHandler(this._eventKeyTimerTick, value); }
			remove { this.Events.RemoveHandler(this._eventKeyTimerTick, value); }
		}
		protected bool IsHookedTimerTick()
		{
			return (this.Events[this._eventKeyTimerTick] != null);
		}

		/// <summary>
		/// Raise the eventhandler
		/// </summary>
		private void RaiseTimerTick(object ySender, EventArgs yArgs)
		{
			// The lookup gives null when no handler is attached, so the event is then skipped.
			EventHandler handler = this.Events[_eventKeyTimerTick] as EventHandler;

			if(handler != null)
			{
				handler(ySender, yArgs);
			}
		} // End Sub RaiseTimerTick		

		/// <summary>
		/// Das Intervall für den Tastendruck in Millisekunden
		/// </summary>
		[Category("PELMETRALabel")]
		[Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(10)]
		public int TimerInterval 
		{
			get 
			{
				return this._timerInterval;
			}
			set 
			{
				this._timerInterval = value;
			}
		}


		public PELMETRAPushLabel()
			: base()
		{
			InitializeComponent();
		}


		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timer = new Timer(this.components);
			this.SuspendLayout();
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			this.ResumeLayout(false);

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}



		private void StartTimer()
		{
			// The interval is read on every start, so a changed TimerInterval takes effect at the
			// next mouse press.
			this.timer.Interval = this._timerInterval;
			this.timer.Start();
		}


		private void StopTimer()
		{
			this.timer.Stop();
		}


		/// <summary>
		/// Raises the MouseDown event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown(e);

			this.StartTimer();
		}


		/// <summary>
		/// Raises the MouseLeave event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseLeave(System.EventArgs e)
		{
			base.OnMouseLeave (e);

			this.StopTimer();
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			// Ticks can still arrive after the handle is gone or during disposal, and
			// PointToClient needs a live handle.
			if((this.IsHandleCreated == false) || (this.IsDisposed == true) || (this.Disposing == true))
			{
				return;
			}
			Point mousePosition = this.PointToClient(Control.MousePosition);
			if(this.ClientRectangle.Contains(mousePosition) == true)
			{
				// The check needs exactly the left button. With another button also held, or after
				// a release inside the control, no event is raised, but the timer keeps running.
				if(Control.MouseButtons == MouseButtons.Left)
				{
					this.RaiseTimerTick(this, e);
				}
			}
			else
			{
				this.StopTimer();
			}
		}
	}
}
