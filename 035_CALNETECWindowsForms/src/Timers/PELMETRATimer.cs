using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using System.Reflection;


namespace CALNETEC.Windows.Forms.Timers
{
    /// <summary>
    /// PELMETRATimer is an implementation of the 
    /// Timer using System.Windows.Forms.Timer
    /// </summary>
    public class PELMETRATimer : Component
    { 

        //For Multithreading: we need to marshal communication across the
        //appropriate thread so that interrupts are processed correctly.
        private Control _parentToInvoke;

        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        private int _interval = 100;

        private bool _autoRestart;

        private object _eventKeyTick = new object();

        /// <summary>
        /// Occurs when the specified timer interval has elapsed and the timer is enabled.
        /// </summary>
        public event EventHandler Tick
        {
            add
            {
                Events.AddHandler(_eventKeyTick, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyTick, value);
            }
        }

        protected bool IsHookedTick() { return (Events[_eventKeyTick] != null); }

        private void RaiseTick(object ySender, EventArgs yArgs)
        {
            EventHandler d = Events[_eventKeyTick] as EventHandler;

            if (d != null)
                d(ySender, yArgs);
        }

        /// <summary>
        /// Gets the Parentcontrol to be Invoked, if called from another thread.
        /// </summary>
        [Browsable(false)]
        public System.Windows.Forms.Control ParentToInvoke { get { return _parentToInvoke; } }

        /// <summary>
        /// Gets the Interval for the Timer
        /// </summary>
        [DefaultValue(100)]
        public int Interval { get { return _interval; } set { _interval = value; } }

        /// <summary>
        /// Gets AutomaticRestart
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool AutoRestart { get { return _autoRestart; } set { _autoRestart = value; } }

        public void SetParentToInvoke(Control yParent)
        {
            _parentToInvoke = yParent;
        }

        /// <summary>
        /// Starts/Restart the Timer
        /// </summary>
        public void StartTimer(int yInterval = 0, ThreeState yAutoRestart = ThreeState.Undefined)
        {
            // Values of zero or less keep the current interval; ThreeState.Undefined keeps the
            // current AutoRestart value.
            if (yInterval > 0)
                _interval = yInterval;
            if (yAutoRestart == ThreeState.Yes)
                _autoRestart = true;
            else
                if (yAutoRestart == ThreeState.No)
                    _autoRestart = false;
            StartTimer();
        }

        private void StartTimer()
        {
            // The WinForms timer must be started on the UI thread, so calls from other threads are
            // marshalled to the parent control and run synchronously.
            if (_parentToInvoke != null && _parentToInvoke.InvokeRequired)
            {
                _parentToInvoke.Invoke(new MethodInvoker(StartTimer));
                return;
            }

            // Stopping first restarts the countdown from zero when the timer is already running.
            timer.Stop();
            // Interval values below 1 are raised to 1 before starting the timer; for example 0 or
            // -5 becomes 1 ms.
            timer.Interval = Math.Max(_interval, 1);
            timer.Start();
        }

        /// <summary>
        /// Stops the Timer
        /// </summary>
        public void StopTimer()
        {
            if (_parentToInvoke != null && _parentToInvoke.InvokeRequired)
            {
                _parentToInvoke.Invoke(new MethodInvoker(StopTimer));
                return;
            }

            this.timer.Stop();
        }

        /// <summary>
        /// Creates the Timer.
        /// </summary>
        public PELMETRATimer(Control yParent) : this() { _parentToInvoke = yParent; }

        /// <summary>
        /// Creates the Timer.
        /// </summary>
        public PELMETRATimer(Control yParent, System.ComponentModel.IContainer container)
            : this(container)
        {
            _parentToInvoke = yParent;
        }

        /// <summary>
        /// Creates the Timer.
        /// </summary>
        public PELMETRATimer(System.ComponentModel.IContainer container)
            : this()
        {
            container.Add(this);
        }


        /// <summary>
        /// Creates the Timer.
        /// </summary>
        public PELMETRATimer()
        {
            // Outside run mode the tick handler is never attached, so the timer never fires.
            if (!CALNETECRunMode.Active) return;

            this.timer.Tick += new EventHandler(timer_Tick);
        }

        /// <summary>
        /// The timer is stopped before raising Tick so a slow handler cannot cause overlapping
        /// ticks; with AutoRestart on, the next interval starts only after the handlers return.
        /// </summary>
        private void timer_Tick(object sender,EventArgs e)
        {
            this.StopTimer();
            RaiseTick(this, e);
            if (this._autoRestart) this.StartTimer();
        }

        ~PELMETRATimer()
        {
            _parentToInvoke = null;
            Dispose(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Setting timer to null makes a second Dispose call, from the finalizer or explicitly,
            // skip this block.
            if(timer!=null)
            {
                timer.Stop(); 
                timer.Tick-=new EventHandler(timer_Tick);
                timer.Dispose();
                timer = null;
            }

            base.Dispose(disposing);
        }
    }

}
