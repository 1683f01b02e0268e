/*
 * Provides a tool strip split button that works as a stopwatch. Clicking the button part starts or
 * stops it, and a 250 ms Windows Forms timer refreshes the shown time and cycles the icon while it
 * runs. In Accumulate mode the elapsed value is the completed runs held in _elapsedTime plus the
 * current run measured from _lastStartTime. Any other mode measures the wall clock from StartTime.
 * The drop-down publishes the current time, sets fixed elapsed offsets, and toggles two settings,
 * and all outside communication goes through events kept in the inherited Events handler list.
 * Times taken from callers or the clock pass through the StripMilliseconds helper before they are
 * stored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Helpers;
using CALNETEC.Windows.Forms.Controls;

namespace CALNETEC.Windows.Forms.ToolStrips
{
	//--------------------------------------------------
	public class PELMETRAToolStripTimerSplitButton : PELMETRAToolStripSplitDropDownButton
	//--------------------------------------------------
	{
		//--------------------------------------------------
		#region Events
		//-

		private object _eventKeyDeactivateEditFieldsChanged = new object();
		/// <summary>
		/// Each private object instance serves only as a unique key into the inherited Events list,
		/// so a new event needs its own new key object.
		/// </summary>
		private object _eventKeyShowSecondsChanged = new object();

		private object _eventKeyTimerStopped = new object();
		private object _eventKeyTimerStarted = new object();
		private object _eventKeyTimerTick = new object();
		private object _eventKeyPublishCurrentTime = new object();

		[Category("PELMETRAToolStripItem")]
		public event PELMETRATimerToolStripEventHandler PublishCurrentTime
		{
			add { this.Events.AddHandler(_eventKeyPublishCurrentTime, value); }
			remove { this.Events.RemoveHandler(_eventKeyPublishCurrentTime, value); }
		}
		/// <summary>
		/// Lets a derived class check whether anyone is listening before it builds event arguments.
		/// </summary>
		protected bool IsHookedPublishCurrentTime() { return this.Events[_eventKeyPublishCurrentTime] != null; }
		private void RaisePublishCurrentTime(object ySender, PELMETRATimerToolStripEventArgs yArgs)
		{
			// The handler is looked up again on each raise, so handlers added or removed between
			// raises take effect; the as-cast gives null when nothing is registered, and the raise
			// then does nothing.
			PELMETRATimerToolStripEventHandler eh = this.Events[_eventKeyPublishCurrentTime] as PELMETRATimerToolStripEventHandler;
			if (eh != null) eh(ySender, yArgs);
		}


		[Category("PELMETRAToolStripItem")]
		public event PELMETRABoolSelectedEventHandler ShowSecondsChanged
		{
			add { this.Events.AddHandler(_eventKeyShowSecondsChanged, value); }
			remove { this.Events.RemoveHandler(_eventKeyShowSecondsChanged, value); }
		}
		protected bool IsHookedShowSecondsChanged() { return this.Events[_eventKeyShowSecondsChanged] != null; }
		private void RaiseShowSecondsChanged(object ySender, PELMETRABoolSelectedEventArgs yArgs)
		{
			PELMETRABoolSelectedEventHandler eh = this.Events[_eventKeyShowSecondsChanged] as PELMETRABoolSelectedEventHandler;
			if (eh != null) eh(ySender, yArgs);
		}

		[Category("PELMETRAToolStripItem")]
		public event PELMETRABoolSelectedEventHandler DeactivateEditFieldsChanged
		{
			add { this.Events.AddHandler(_eventKeyDeactivateEditFieldsChanged, value); }
			remove { this.Events.RemoveHandler(_eventKeyDeactivateEditFieldsChanged, value); }
		}
		protected bool IsHookedDeactivateEditFieldsChanged() { return this.Events[_eventKeyDeactivateEditFieldsChanged] != null; }
		private void RaiseDeactivateEditFieldsChanged(object ySender, PELMETRABoolSelectedEventArgs yArgs)
		{
			PELMETRABoolSelectedEventHandler eh = this.Events[_eventKeyDeactivateEditFieldsChanged] as PELMETRABoolSelectedEventHandler;
			if (eh != null) eh(ySender, yArgs);
		}

		[Category("PELMETRAToolStripItem")]
		public event PELMETRATimerToolStripEventHandler TimerTick
		{
			add { this.Events.AddHandler(_eventKeyTimerTick, value); }
			remove { this.Events.RemoveHandler(_eventKeyTimerTick, value); }
		}
		protected bool IsHookedTimerTick() { return this.Events[_eventKeyTimerTick] != null; }
		private void RaiseTimerTick(object ySender, PELMETRATimerToolStripEventArgs yArgs)
		{
			PELMETRATimerToolStripEventHandler eh = this.Events[_eventKeyTimerTick] as PELMETRATimerToolStripEventHandler;
			if (eh != null) eh(ySender, yArgs);
		}

		[Category("PELMETRAToolStripItem")]
		public event EventHandler TimerStarted
		{
			add { this.Events.AddHandler(_eventKeyTimerStarted, value); }
			remove { this.Events.RemoveHandler(_eventKeyTimerStarted, value); }
		}
		protected bool IsHookedTimerStarted() { return this.Events[_eventKeyTimerStarted] != null; }
		private void RaiseTimerStarted(object ySender, EventArgs yArgs)
		{
			EventHandler eh = this.Events[_eventKeyTimerStarted] as EventHandler;
			if (eh != null) eh(ySender, yArgs);
		}

		[Category("PELMETRAToolStripItem")]
		public event EventHandler TimerStopped
		{
			add { this.Events.AddHandler(_eventKeyTimerStopped, value); }
			remove { this.Events.RemoveHandler(_eventKeyTimerStopped, value); }
		}
		protected bool IsHookedTimerStopped() { return this.Events[_eventKeyTimerStopped] != null; }
		private void RaiseTimerStopped(object ySender, EventArgs yArgs)
		{
			EventHandler eh = this.Events[_eventKeyTimerStopped] as EventHandler;
			if (eh != null) eh(ySender, yArgs);
		}

		//-
		#endregion Events
		//--------------------------------------------------

		//--------------------------------------------------
		#region Constants
		//-

		public const string PUBLISH_CURRENT_TIME = "PUBLISH_CURRENT_TIME";
		/// <summary>
		/// These strings are used both as the Name of each drop-down item and as the case labels in
		/// OnDropDownItemClicked, so the two stay matched through the constant.
		/// </summary>
		public const string PUBLISH_5MIN = "PUBLISH_5MIN";
		public const string PUBLISH_10MIN = "PUBLISH_10MIN";
		public const string PUBLISH_15MIN = "PUBLISH_15MIN";
		public const string PUBLISH_20MIN = "PUBLISH_20MIN";
		public const string PUBLISH_30MIN = "PUBLISH_30MIN";
		public const string PUBLISH_45MIN = "PUBLISH_45MIN";
		public const string PUBLISH_1HRS = "PUBLISH_1HRS";
		public const string PUBLISH_2HRS = "PUBLISH_2HRS";
		public const string PUBLISH_3HRS = "PUBLISH_3HRS";

		public const string SHOW_SECONDS = "SHOW_SECONDS";
		public const string DEACTIVATE_EDITFIELDS = "DEACTIVATE_EDITFIELDS";

		//-
		#endregion Constants
		//--------------------------------------------------

		//--------------------------------------------------
		#region Properties
		//-

		private PELMETRATimerMode _timerMode;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRATimerMode TimerMode { get { return _timerMode; } set { _timerMode = value; } }

		/// <summary>
		/// Defaults to true, and InitializeMenu copies this default into the menu item's check
		/// mark.
		/// </summary>
		private bool _deactivateEditFields = true;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DeactivateEditFields { get { return _deactivateEditFields; } set { _deactivateEditFields = value; } }


		/// <summary>
		/// Changed only by StartTimer and StopTimer; there is no public setter.
		/// </summary>
		private bool _running;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Running { get { return _running; } }

		/// <summary>
		/// Holds MinValue only until the constructor sets it to the construction time.
		/// </summary>
		private DateTime _startTime = DateTime.MinValue;
		public DateTime Now()
		{
			return PELMETRADateTimeHelpers.StripMilliseconds(DateTime.Now);
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTime StartTime { get { return _startTime; } }

		/// <summary>
		/// In Accumulate mode this holds the total of finished runs, and _lastStartTime marks when
		/// the current run began; MinValue there means no run has started yet.
		/// </summary>
		private TimeSpan _elapsedTime = TimeSpan.Zero;
		private DateTime _lastStartTime = DateTime.MinValue;
		public TimeSpan ElapsedTime
		{
			get
			{
				// Accumulate example: 10 minutes stored, running, and the last start was 3 minutes
				// ago, so the result is 13 minutes. In other modes the result is Now minus
				// StartTime whether or not the timer runs.
				switch (this._timerMode)
				{
					case PELMETRATimerMode.Accumulate:
						if (_running)
						{
							return _elapsedTime + this.GetCurrentElapsed();
						}
						else
						{
							return _elapsedTime;
						}
					default:
						return this.Now().Subtract(this.StartTime);
				}
			}
		}
		public TimeSpan GetCurrentElapsed()
		{
			// The MinValue check returns zero before any start, instead of a span measured from
			// year one.
			if (_lastStartTime != DateTime.MinValue)
			{
				return this.Now().Subtract(_lastStartTime);
			}
			else
			{
				return TimeSpan.Zero;
			}
		}
		private bool _showSeconds;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowSeconds
		{
			get { return _showSeconds; }
			set { _showSeconds = value; }
		}

		/// <summary>
		/// When running, the current run is restarted so the new value replaces the time already
		/// counted. Example: 4 minutes into a run, setting 15 minutes shows 15, not 19.
		/// </summary>
		public void SetElapsedTime(TimeSpan yElapsedTime)
		{
			_elapsedTime = PELMETRADateTimeHelpers.StripMilliseconds(yElapsedTime);
			if (this.Running)
			{
				_lastStartTime = this.Now();
			}
			this.ShowStopWatch();
		}
		public void SetStartTime(DateTime yStartTime)
		{
			_startTime = PELMETRADateTimeHelpers.StripMilliseconds(yStartTime);
			this.ShowStopWatch();
		}
		public void SetRange(DateTime yStartTime, TimeSpan yElapsedTime)
		{
			_startTime = PELMETRADateTimeHelpers.StripMilliseconds(yStartTime);
			_elapsedTime = PELMETRADateTimeHelpers.StripMilliseconds(yElapsedTime);
			// Restarts the current run when running, as SetElapsedTime does, so the stored elapsed
			// value is not increased by time counted before the call.
			if (this.Running)
			{
				_lastStartTime = DateTime.Now;
			}
			this.ShowStopWatch();
		}
		/// <summary>
		/// Seeds the start time and the stored elapsed time before starting, so the first tick
		/// shows the given values.
		/// </summary>
		public void StartTimer(DateTime yStartTime, TimeSpan yElapsed)
		{
			_startTime = PELMETRADateTimeHelpers.StripMilliseconds(yStartTime);
			_elapsedTime = PELMETRADateTimeHelpers.StripMilliseconds(yElapsed);
			this.StartTimer();
		}
		public void StartTimer()
		{
			// Does not redraw the text or icon itself; OnButtonClick or the next timer tick does
			// that.
			_lastStartTime = this.Now();
			_running = true;
			this.SetToolTiptext();
			this.RaiseTimerStarted(this, EventArgs.Empty);
		}
		public void StopTimer()
		{
			// Only Accumulate folds the current run into _elapsedTime. Other modes always derive
			// the value from StartTime and store nothing here.
			switch(this._timerMode)
			{
				case PELMETRATimerMode.Accumulate:
					_elapsedTime = _elapsedTime + this.GetCurrentElapsed();
					break;
			}
			_running = false;
			this.SetToolTiptext();
			this.RaiseTimerStopped(this, EventArgs.Empty);
		}

		/// <summary>
		/// Moves the run start to now without touching _elapsedTime, so in Accumulate mode the time
		/// already counted in the current run is dropped; with true it also starts the timer.
		/// </summary>
		public void ResetTimer(bool yActivateTimer)
		{
			_lastStartTime = this.Now();
			if (yActivateTimer) StartTimer();
		}

		//-
		#endregion Properties
		//--------------------------------------------------

		//--------------------------------------------------
		#region Constructors
		//-

		public PELMETRAToolStripTimerSplitButton()
		{
			// InitializeComponent must run first because it creates the timer and image list.
			// InitializeMenu then reads ShowSeconds (false) and DeactivateEditFields (true) at
			// their field defaults.
			InitializeComponent();
			this.InitializeMenu();
			this._startTime = this.Now();
		}

		public PELMETRAToolStripTimerSplitButton(System.ComponentModel.IContainer container)
			: this()
		{
			// Adds the button to the given container so that it is disposed along with it.
			container.Add(this);
		}

		private void InitializeMenu()
		{
			//---Main Components
			DropDownAddItem(PUBLISH_CURRENT_TIME, "Aktuelle Zeit eintragen", "");
			// Item names come from the constants, which lets OnDropDownOpened and
			// OnDropDownItemClicked find items by name.
			DropDownAddSeparator();

			// Offset Components
			DropDownAddItem(PUBLISH_5MIN, "5 Minuten", "").Tag = TimeSpan.FromMinutes(5);
			// The TimeSpan in Tag is what the default branch of OnDropDownItemClicked acts on, so
			// another offset entry needs only a new name and Tag.
			DropDownAddItem(PUBLISH_10MIN, "10 Minuten", "").Tag = TimeSpan.FromMinutes(10);
			DropDownAddItem(PUBLISH_15MIN, "15 Minuten", "").Tag = TimeSpan.FromMinutes(15);
			DropDownAddItem(PUBLISH_20MIN, "20 Minuten", "").Tag = TimeSpan.FromMinutes(20);
			DropDownAddItem(PUBLISH_30MIN, "30 Minuten", "").Tag = TimeSpan.FromMinutes(30);
			DropDownAddItem(PUBLISH_45MIN, "45 Minuten", "").Tag = TimeSpan.FromMinutes(45);
			DropDownAddSeparator();

			DropDownAddItem(PUBLISH_1HRS, "1 Stunde", "").Tag = TimeSpan.FromHours(1);
			DropDownAddItem(PUBLISH_2HRS, "2 Stunde", "").Tag = TimeSpan.FromHours(2);
			DropDownAddItem(PUBLISH_3HRS, "3 Stunde", "").Tag = TimeSpan.FromHours(3);
			DropDownAddSeparator();

			//---Settings
			DropDownAddItem(SHOW_SECONDS, "Sekunden anzeigen", "").Checked = this.ShowSeconds;
			DropDownAddSeparator();

			DropDownAddItem(DEACTIVATE_EDITFIELDS, "Eingabefelder deaktivieren", "").Checked = DeactivateEditFields;
			this.SetToolTiptext();
		}
		private void SetToolTiptext()
		{
			// Called after each start and stop so the hint describes what the next click will do.
			if (this.Running)
			{
				this.ToolTipText = "Automatische Zeitnehmung deaktivieren, freie Eingabe.";
			}
			else
			{
				this.ToolTipText = "Automatische Zeitnehmung aktivieren.";
			}
			
		}

		//-
		#endregion Constructors
		//--------------------------------------------------


		//--------------------------------------------------
		#region Overrides
		//-

		protected override void OnDropDownOpened(EventArgs e)
		{
			// Check marks are set again on each opening because the two properties can be changed
			// in code without updating the items.
			base.OnDropDownOpened(e);

			(this.DropDownItems[SHOW_SECONDS] as ToolStripMenuItem).Checked = this.ShowSeconds;
			(this.DropDownItems[DEACTIVATE_EDITFIELDS] as ToolStripMenuItem).Checked = this.DeactivateEditFields;
		}

		protected override void OnDropDownItemClicked(ToolStripItemClickedEventArgs e)
		{
			base.OnDropDownItemClicked(e);

			// Clicks are matched by the item's Name, using the constants that InitializeMenu
			// assigned.
			switch (e.ClickedItem.Name)
			{
				case PUBLISH_CURRENT_TIME:
					// Accumulate passes a span, so the event args compute Now as StartTime plus
					// elapsed. Other modes pass the wall clock, so the args compute Elapsed as Now
					// minus StartTime.
					switch (this._timerMode) 
					{
						case PELMETRATimerMode.Accumulate:
							RaisePublishCurrentTime(this, new PELMETRATimerToolStripEventArgs(this.StartTime, this.ElapsedTime));
							break;
						default:
							RaisePublishCurrentTime(this, new PELMETRATimerToolStripEventArgs(this.StartTime, this.Now()));
							break;
					}
					break;

				case SHOW_SECONDS:
					// The value is toggled first, so the event carries the new state.
					this.ShowSeconds = !this.ShowSeconds;
					this.RaiseShowSecondsChanged(this, new PELMETRABoolSelectedEventArgs(this.ShowSeconds));
					break;

				case DEACTIVATE_EDITFIELDS:
					this.DeactivateEditFields = !this.DeactivateEditFields;
					this.RaiseDeactivateEditFieldsChanged(this, new PELMETRABoolSelectedEventArgs(this.DeactivateEditFields));
					break;

				default:
					// Items with no TimeSpan Tag, such as separators, do nothing. Example: the
					// 15-minute item sets _elapsedTime to 15 minutes and publishes Now as
					// StartTime plus 15 minutes.
					if (e.ClickedItem.Tag is TimeSpan)
					{
						SetElapsedTime((TimeSpan)e.ClickedItem.Tag);
						RaisePublishCurrentTime(this, new PELMETRATimerToolStripEventArgs(this.StartTime, _elapsedTime));
					}
					break;
			}
		}

		protected override void OnButtonClick(EventArgs e)
		{
			base.OnButtonClick(e);

			if (this._running)
			{
				this.StopTimer();
			}
			else
			{
				this.StartTimer();
			}
			// Resetting the frame makes each run start on the first icon, and redrawing here
			// updates the text and icon at once instead of up to 250 ms later.
			this._stopWatchState = 0;
			this.ShowStopWatch();
			this.SetToolTiptext();
		}

		//-
		#endregion Overrides
		//--------------------------------------------------

		//--------------------------------------------------
		#region Internals
		//-

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Enabled from construction at a 250 ms interval whether or not the stopwatch runs; the
		/// tick handler checks _running.
		/// </summary>
		private System.Windows.Forms.Timer tmrAktion;
		private System.Windows.Forms.ImageList imlStopWatch;

		private void tmrAktion_Tick(object sender, System.EventArgs e)
		{
			// While stopped, ticks change nothing, so the display stays as it is until a setter or
			// a click redraws it.
			if (this._running)
			{
				this.ShowStopWatch();
				switch (this._timerMode)
				{
					case PELMETRATimerMode.Accumulate:
						this.RaiseTimerTick(this, new PELMETRATimerToolStripEventArgs(this.StartTime, this.ElapsedTime));
						break;
					default:
						this.RaiseTimerTick(this, new PELMETRATimerToolStripEventArgs(this.StartTime, this.Now()));
						break;
				}
			}
		}

		/// <summary>
		/// Index of the next running icon in imlStopWatch.
		/// </summary>
		private int _stopWatchState;
		private void ShowStopWatch()
		{
			// The text is refreshed from ElapsedTime on every call, both running and stopped.
			this.Text = PELMETRAFormatHelpers.TimeFormatted(this.ElapsedTime, true, true);
			if (_running)
			{
				// Running frames cycle through indexes 0 to 3, a full turn every four ticks (one
				// second at 250 ms); a stopped button shows index 5.
				this.Image = this.imlStopWatch.Images[_stopWatchState];
				_stopWatchState++;
				if (_stopWatchState == 4) _stopWatchState = 0;
			}
			else
			{
				this.Image = this.imlStopWatch.Images[5];
			}
		}


		protected override void Dispose(bool disposing)
		{
			// components owns the timer and image list, so disposing it also stops the ticks.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELMETRAToolStripTimerSplitButton));
			this.tmrAktion = new System.Windows.Forms.Timer(this.components);
			this.imlStopWatch = new System.Windows.Forms.ImageList(this.components);
			// 
			// tmrAktion
			// 
			this.tmrAktion.Enabled = true;
			this.tmrAktion.Interval = 250;
			this.tmrAktion.Tick += new System.EventHandler(this.tmrAktion_Tick);
			// 
			// imlStopWatch
			// 
			this.imlStopWatch.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlStopWatch.ImageStream")));
			this.imlStopWatch.TransparentColor = System.Drawing.Color.Transparent;
			this.imlStopWatch.Images.SetKeyName(0, "StopWatch0.ico");
			this.imlStopWatch.Images.SetKeyName(1, "StopWatch1.ico");
			this.imlStopWatch.Images.SetKeyName(2, "StopWatch2.ico");
			this.imlStopWatch.Images.SetKeyName(3, "StopWatch3.ico");
			this.imlStopWatch.Images.SetKeyName(4, "StopWatch4.ico");
			this.imlStopWatch.Images.SetKeyName(5, "StopWatchPause.ico");

		}

		//-
		#endregion Internals
		//--------------------------------------------------

	}

	//--------------------------------------------------
	public class PELMETRATimerToolStripEventArgs : EventArgs
	//--------------------------------------------------
	{
		/// <summary>
		/// Each constructor takes two of the three values and derives the third, so all three
		/// properties are always set.
		/// </summary>
		private DateTime _startTime = DateTime.MinValue;
		private DateTime _now = DateTime.MinValue;
		private TimeSpan _elapsed = TimeSpan.Zero;
		public PELMETRATimerToolStripEventArgs(DateTime yStartTime, DateTime yNow)
			: base()
		{
			_startTime = yStartTime;
			_now = yNow;
			// Example: start 10:00 and now 10:25 give an elapsed time of 25 minutes.
			_elapsed = _now - _startTime;
		}
		public PELMETRATimerToolStripEventArgs(DateTime yStartTime, TimeSpan yElapsed)
			: base()
		{
			_startTime = yStartTime;
			_elapsed = yElapsed;
			// Example: start 10:00 and elapsed 40 minutes give Now as 10:40, which is not
			// necessarily the real current time.
			_now = yStartTime + _elapsed;
		}
		public DateTime StartTime { get { return _startTime; } }
		public DateTime Now { get { return _now; } }
		public TimeSpan Elapsed { get { return _elapsed; } }

	}

}
