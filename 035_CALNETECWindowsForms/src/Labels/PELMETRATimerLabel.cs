/*
 * A time label driven by a one-second Windows Forms timer that either shows the current time of
 * day or counts a remaining time down to zero. Each tick stops the timer, updates DateValue and
 * TimeValue (which rewrites the text), raises TimerTick and restarts the timer. The exception is a
 * countdown that has run out: it raises CountDownElapsed and leaves the timer stopped. Starting
 * comes from EndInit when AutoStart is set, or from StartCountDown or StartTimer. StopTimer and
 * StopCountDown halt it, and Dispose releases it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Labels {
    public class PELMETRATimerLabel: PELMETRATimeLabel, ISupportInitialize {

        public PELMETRATimerLabel() {
        }

        /// <summary>
        /// The finalizer calls Dispose(false), so the timer is not touched from the finalizer
        /// thread.
        /// </summary>
        ~PELMETRATimerLabel() {
            Dispose(false);
        }
        /// <summary>
        /// Timer cleanup runs only on explicit disposal. Exceptions from Stop or Dispose are
        /// swallowed so base disposal still runs, and clearing the field means a later NativeTimer
        /// read would build a new timer.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                try {
                    if (timer != null) {
                        timer.Stop();
                        timer.Dispose();
                    }

                } catch {
                }
                timer = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Created lazily by NativeTimer. The Forms timer raises Tick on the UI thread, so
        /// timer_Tick runs there.
        /// </summary>
        private Timer timer;
        #region Events

        /// <summary>
        /// Event keys for the Events list; handlers are stored per key object, so each event needs
        /// its own instance.
        /// </summary>
        private object _eventKeyTimerTick = new object();
        [Category("PELMETRATimerLabel")]
        public event EventHandler TimerTick {
            add {
                Events.AddHandler(_eventKeyTimerTick, value);
            }
            remove {
                Events.RemoveHandler(_eventKeyTimerTick, value);
            }
        }
        protected bool IsHookedTimerTick() {
            return Events[_eventKeyTimerTick] != null;
        }
        /// <summary>
        /// Calls the attached handlers if there are any; with none attached, nothing further
        /// happens.
        /// </summary>
        private void RaiseTimerTick(object ySender, EventArgs yArgs) {
            EventHandler eh = Events[_eventKeyTimerTick] as EventHandler;
            if (eh != null)
                eh(ySender, yArgs);
        }

        private object _eventKeyCountDownElapsed = new object();
        [Category("PELMETRATimerLabel")]
        public event EventHandler CountDownElapsed {
            add {
                Events.AddHandler(_eventKeyCountDownElapsed, value);
            }
            remove {
                Events.RemoveHandler(_eventKeyCountDownElapsed, value);
            }
        }
        protected bool IsHookedCountDownElapsed() {
            return Events[_eventKeyCountDownElapsed] != null;
        }
        private void RaiseCountDownElapsed(object ySender, EventArgs yArgs) {
            EventHandler eh = Events[_eventKeyCountDownElapsed] as EventHandler;
            if (eh != null)
                eh(ySender, yArgs);
        }
        #endregion


        #region ISupportInitialize Member
        void ISupportInitialize.BeginInit() {
        }
        /// <summary>
        /// Returns the milliseconds until the next whole second, from 1 to 1000. E.g. at
        /// 10:15:07.250, subtracting 250 ms gives 10:15:07.000 and adding a second gives
        /// 10:15:08.000, so 750 is returned. At exactly .000 the result is 1000, never zero, so it
        /// is always a usable timer interval.
        /// </summary>
        public static int GetMillisecondsTilSharp(){
            DateTime ymark = DateTime.Now;
            DateTime ysharp = ymark.AddMilliseconds(-ymark.Millisecond).AddSeconds(1);
            return (int)(ysharp - ymark).TotalMilliseconds;
        }
        /// <summary>
        /// Starts the timer only when CALNETECRunMode.Active is true and AutoStart is set. A
        /// synchronized clock first waits until the next whole second; the tick handler then
        /// restarts through StartTimer, which sets the interval back to 1000, so later ticks come
        /// about a second apart. This path calls NativeTimer.Start directly, so IsRunning stays
        /// false until the first tick calls StartTimer.
        /// </summary>
        void ISupportInitialize.EndInit() {
            if (CALNETECRunMode.Active==true) {
                if (AutoStart) {
                    if ((TimerStyle == PELMETRATimerLabelStyle.Clock) &&(SyncWithSystemTime)) {
                       NativeTimer.Interval = GetMillisecondsTilSharp();
                    } else {
                        NativeTimer.Interval = 1000;
                    }
                    NativeTimer.Start();

                }
            }
        }



        #endregion

        #region Lowlevel
        private DateTime _dateValue = DateTime.MinValue;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime DateValue {
            // Only the date part is kept, on both set and get.
            get {
                return _dateValue.Date;
            }
            set {
                _dateValue = value.Date;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime CurrentDateTime {
            get {
                // In Clock style, the date plus the time of day rebuilds the current moment. In
                // CountDown, DateValue is DateTime.MinValue, so this gives MinValue plus the
                // remaining time.
                return DateValue.Add(TimeValue);
            }
     }
        /// <summary>
        /// Countdown time left, lowered by one second per tick; Clock style does not use it.
        /// </summary>
        private TimeSpan _remaining = TimeSpan.Zero;
        private bool _running = false;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsRunning {
            get {
                return _running;
            }
        }
        [Browsable(false)]
        protected Timer NativeTimer {
            get {
                // Built on first access, with the Tick handler attached once; Dispose clears the
                // field.
                if (timer == null) {
                    timer = new Timer();
                    timer.Tick += new EventHandler(timer_Tick);
                }
                return timer;
            }
        }
        private void timer_Tick(object sender, EventArgs e) {
            // The timer is stopped during the update so no further tick queues while handlers run;
            // every branch except a finished countdown restarts it.
            StopTimer();
            switch (_timerStyle) {
                case PELMETRATimerLabelStyle.Clock:
                // Any style other than CountDown behaves as Clock.
                default:
                    DateValue = DateTime.Now.Date;
                    TimeValue = DateTime.Now.TimeOfDay;
                    RaiseTimerTick(this, EventArgs.Empty);
                    StartTimer();
                    break;
                case PELMETRATimerLabelStyle.CountDown:
                    // Example: a countdown started with 3 seconds shows 3, then 2, 1 and 0 on the
                    // next three ticks. The fourth tick finds zero, raises TimerTick and
                    // CountDownElapsed, and does not restart, so the event arrives about four
                    // seconds after the start.
                    if (_remaining.TotalSeconds > 0) {
                        _remaining = _remaining.Subtract(TimeSpan.FromSeconds(1));
                        DateValue = DateTime.MinValue;
                        TimeValue = _remaining;
                        RaiseTimerTick(this, EventArgs.Empty);
                        StartTimer();
                    } else {
                        // Remaining time is clamped to zero and the timer is left stopped, so
                        // IsRunning stays false.
                        _remaining = TimeSpan.Zero;
                        DateValue = DateTime.MinValue;
                        TimeValue = _remaining;
                        RaiseTimerTick(this, EventArgs.Empty);
                        RaiseCountDownElapsed(this, EventArgs.Empty);
                    }
                    break;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TimeSpan Remaining {
            get {
                return _remaining;
            }
        }
        #endregion

        #region Serialized Props
        private bool _autoStart;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRATimerLabel")]
        public bool AutoStart {
            get { return _autoStart; }
            set { _autoStart = value; }
        }

        private bool _syncWithSystemTime;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRATimerLabel")]
        public bool SyncWithSystemTime {
            get { return _syncWithSystemTime; }
            set { _syncWithSystemTime = value; }
        }


        private PELMETRATimerLabelStyle _timerStyle = PELMETRATimerLabelStyle.Clock;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRATimerLabelStyle.Clock)]
        [Category("PELMETRATimerLabel")]
        public PELMETRATimerLabelStyle TimerStyle {
            get { return _timerStyle; }
            set { _timerStyle = value; }
        }
        #endregion



        #region Methods

        /// <summary>
        /// Sets the style field directly, shows the full remaining time at once, then starts the
        /// one-second ticks.
        /// </summary>
        public void StartCountDown(TimeSpan yRemaining) {
            _timerStyle = PELMETRATimerLabelStyle.CountDown;
            _remaining = yRemaining;
            DateValue = DateTime.MinValue;
            TimeValue = _remaining;
            StartTimer();
        }
        /// <summary>
        /// Halts and resets to zero without raising TimerTick or CountDownElapsed; the style stays
        /// CountDown.
        /// </summary>
        public void StopCountDown() {
            StopTimer();
            _timerStyle = PELMETRATimerLabelStyle.CountDown;
            _remaining = TimeSpan.Zero;
            DateValue = DateTime.MinValue;
            TimeValue = _remaining;
        }
        public void StartTimer() {
            // Marshals to the control's thread with Invoke so the Forms timer is only started
            // there.
            if (InvokeRequired) {
                this.Invoke(new MethodInvoker(StartTimer));
                return;
            }
            // Every start uses a one-second interval, replacing the shorter first interval that
            // EndInit may set.
            NativeTimer.Interval = 1000;
            NativeTimer.Start();
            _running = true;
        }
        public void StopTimer() {
            if (InvokeRequired) {
                this.Invoke(new MethodInvoker(StopTimer));
                return;
            }
            NativeTimer.Stop();
            _running = false;
        }
        #endregion



    }

}
