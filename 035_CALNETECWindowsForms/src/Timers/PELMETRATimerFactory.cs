/*
 * Runs each callback once after a delay using WinForms timers, kept in a shared list under a lock
 * until they fire or are disposed. ExecuteCallBack starts a timer carrying the callback in Tag.
 * The shared Tick handler stops, unhooks, removes and disposes that timer, then starts the
 * callback asynchronously. Dispose sets a flag that makes both methods return early, then tears
 * down pending timers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Timers
{
    /// <summary>
    /// Provides a factory-based time management for .NET Winforms timer instances.
    /// </summary>
    public class PELMETRATimerFactory : IDisposable
    {
        private List<Timer> _timers = new List<Timer>();

        public PELMETRATimerFactory()
        { }

        ~PELMETRATimerFactory()
        {
            Dispose();
        }

        private bool _inDisposing = false;
		
        /// <summary>
        ///  Executes a specified callback in a specified number of milliseconds.
        /// </summary>
        public void ExecuteCallBack(int yIntervalMS, Action yCallBack)
        {
            if (_inDisposing)
                return;

            lock (_timers)
            {
                // Intervals below 1 are raised to 1, so 0 or -5 becomes 1 ms.
                Timer yTimer = new Timer { Interval = Math.Max(1, yIntervalMS), Tag = yCallBack };
                yTimer.Tick += AllTimers_Tick;
                _timers.Add(yTimer);
                yTimer.Start();
            }
        }

        private void AllTimers_Tick(object sender, EventArgs e)
        {
            if (_inDisposing)
                return;

            Action yAction = null;
            Timer yTimer = (sender as Timer);

            if (yTimer != null)
            {
                lock (_timers)
                {
                    yTimer.Stop();
                    yTimer.Tick -= AllTimers_Tick;
                    yAction = yTimer.Tag as Action;
                    _timers.Remove(yTimer);
                    yTimer.Dispose();
                }
                
                // The callback is started after the lock is released, via BeginInvoke, so it runs
                // without holding the list lock.
                if(yAction != null)
                    yAction.BeginInvoke(null, null);
            }
        }

        public void Dispose()
        {
            _inDisposing = true;

            lock (_timers)
            {
                // Iterates a copy because removing from the list inside a foreach over it would
                // throw.
                foreach (Timer yTimer in _timers.ToArray())
                {
                    yTimer.Stop();
                    yTimer.Tick -= AllTimers_Tick;
                    _timers.Remove(yTimer);
                    yTimer.Dispose();
                }
            }
        }
    }
}
