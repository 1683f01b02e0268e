/*
 * Periodically activates the KeepAliveEvent subscription through a SubscriptionManager, driven by
 * a threaded timer. InitTimer creates the timer lazily with a 30-second interval, so Start,
 * IntervalSeconds and each tick all make sure it exists first. Stop halts the timer, waits through
 * the _running flag for a tick in progress to finish, then disposes the timer and clears it. A
 * later Start therefore creates a fresh timer at the 30-second interval.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Subscriptions;


namespace CALNETEC.Environment.Admin.KeepAlive
{
    public class KeepAliveManager : MarshalByRefObject
    {
        /// <summary>
        /// True while OnTimer is activating the subscription; Stop polls this flag every 10 ms so
        /// the timer is not disposed mid-tick.
        /// </summary>
        private bool _running;
        private ThreadedTimerEx _keepAliveTimer;

        private DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("KeepAliveManager");

        private SubscriptionManager _subscriptionManager;

        public KeepAliveManager(SubscriptionManager ySubscriptionManager)
        {
            DebugLog.WriteLine(_logChannel, "KEEPALIVEMANAGER: Instanziert.");
            _subscriptionManager = ySubscriptionManager;
       }

        private void InitTimer()
        {
            if (_keepAliveTimer == null)
            {
                // Instanzierung bei 30sek 
                _keepAliveTimer = new ThreadedTimerEx("KeepAlive", 30000);
                _keepAliveTimer.TimerElapsed += new ThreadedTimerElapsedEventHandler(OnTimer);
            }
        }

        /// <summary>
        /// Converts between seconds and the timer's millisecond interval; for example, setting 45
        /// stores 45000 and reading then gives 45.
        /// </summary>
        public int IntervalSeconds
        {
            get
            {
                InitTimer();
                return Convert.ToInt32(this._keepAliveTimer.Interval / 1000);
            }
            set
            {
                InitTimer();
                this._keepAliveTimer.Interval = value * 1000;
                DebugLog.WriteLine(_logChannel, "Interval auf {0} sek. gesetz...", value * 1000);
            }
        }


        public void Start()
        {
            InitTimer();
            DebugLog.WriteLine(_logChannel, "KEEPALIVEMANAGER GESTARTET, Intervall " + (this._keepAliveTimer.Interval / 1000).ToString() + " s");
            this._keepAliveTimer.Start();
        }

        public void Stop()
        {
            DebugLog.WriteLine(_logChannel, "KEEPALIVEMANAGER: Stoppe...");
            if (_keepAliveTimer != null)
            {
                this._keepAliveTimer.Stop();
                while (_running)
                    System.Threading.Thread.Sleep(10);

                _keepAliveTimer.Dispose();
                _keepAliveTimer = null;
            }
            DebugLog.WriteLine(_logChannel, "KEEPALIVEMANAGER: Gestoppt.");
        }

        void OnTimer(object source, ThreadedTimerElapsedEventArgs e)
        {
            // The outer try keeps any exception, including one raised while logging, from leaving
            // the timer callback.
            try
            {
                InitTimer();
                DebugLog.WriteLine(_logChannel, String.Format("Event KeepAlive gefeuert... Um: {0} Intervall:{1}s",
                                     DateTime.Now,
                                     _keepAliveTimer.Interval / 1000));

                this._running = true;

                // The inner catch stops a failed activation from skipping the reset of _running
                // below, which Stop would otherwise wait on indefinitely.
                try
                {
                    this._subscriptionManager.ActivateSubscription(new SubscriptionActivationArgs("KeepAliveEvent"));
                }
                catch (Exception exp)
                {
                    DebugLog.WriteLine(_logChannel,
                                 "KEEPALIVEMANAGER: Fehler bei KeepAlive: " + new ExceptionInfo(exp));
                }
                DebugLog.WriteLine(_logChannel, "KEEPALIVEMANAGER: Activate Subscription durchgeführt...");

                this._running = false;
            }
            catch (Exception exp)
            {
                DebugLog.WriteLine(_logChannel,
                             "KEEPALIVEMANAGER: Fehler bei OnTimer : " + new ExceptionInfo(exp));
            }
        }
    }
}
