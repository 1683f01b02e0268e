/*
 * Keeps a server session alive: the server's "KeepAliveEvent" subscription and, once its spacing
 * is known, a local timer both request a keep-alive, and a single background worker thread makes
 * the actual service call. Requests only set an event, so callers never block on the remote call.
 * The spacing between server events is measured once, from the last keep-alive to the next event,
 * and then fixes both the timer interval and the earliest time the next event-driven keep-alive is
 * sent. Close stops the subscription and the timer and sets both events so the worker leaves its
 * loop.
 */
using System;

using System.Threading;
using CALNETEC.Subscriptions;
using System.Security.Principal;
using CALNETEC.Common.Exceptions;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.Common;

namespace CALNETEC.CAClient.Remoting.KeepAlive
{
    public class KeepAliveClient
    {
        private Common.DebugLog.LogChannel _logChannel = Common.DebugLog.LogChannel.GetLogChannel("KeepAlive");

 
        private CALNETEC.Subscriptions.SubscriptionManagerClient _subscriptionManagerClient;
        private CALNETEC.CAClient.Remoting.Login.IKeepAliveServiceProvider _keepAliveServicePro;
        private CALNETEC.Subscriptions.ISubscriptionManagerProvider _subscriptionManagerProvider;

        private Guid _sessionId = Guid.Empty;

        /// <summary>
        /// MinValue makes the first KeepAliveEvent always trigger a keep-alive, since the current
        /// time is always later.
        /// </summary>
        private DateTime _nextKeepAlive = DateTime.MinValue;
        private DateTime _lastKeepAlive = DateTime.MinValue;
        /// <summary>
        /// Zero means the spacing of server events has not been measured yet; the subscription
        /// handler measures it once.
        /// </summary>
        private TimeSpan _keepAliveDelta = TimeSpan.Zero;

        private ThreadedTimerEx _timerActiveKeepAlive;
        /// <summary>
        /// Set to request a keep-alive; the worker resets it after each handled request.
        /// </summary>
        private ManualResetEvent _mevDoKeepAlive = new ManualResetEvent(false);
        /// <summary>
        /// Set only by Close; it ends the worker loop and cannot be cleared again.
        /// </summary>
        private ManualResetEvent _mevAbort = new ManualResetEvent(false);
         private EngineThread _threadPerformKeepAlive;
        private object _lockObjectThread = new object();

        public KeepAliveClient(CALNETEC.CAClient.Remoting.Login.IKeepAliveServiceProvider yKeepAliveServicePro,
                  CALNETEC.Subscriptions.ISubscriptionManagerProvider ySubscriptionManagerProvider,
                    Guid ySessionId, Guid yWorkStationId, bool yUseUDPSubscriptionsIfPossible, int yUdpMinPortNumber, int yUdpMaxPortNumber)
        {
            Common.DebugLogI.WriteLine(_logChannel, "Instanziere nun KeepAlive Client für Session {0} ...", ySessionId);

            // Exceptions are logged and not rethrown, so fields after the failing step stay unset.
            try
            {
                _keepAliveServicePro = yKeepAliveServicePro; ;
                _sessionId = ySessionId;

                _subscriptionManagerProvider = ySubscriptionManagerProvider;
                _subscriptionManagerClient = new CALNETEC.Subscriptions.SubscriptionManagerClient(_subscriptionManagerProvider, yUseUDPSubscriptionsIfPossible,
                    yUdpMinPortNumber, yUdpMaxPortNumber);
                _subscriptionManagerClient.AddNewSubscription("KeepAliveEvent", yWorkStationId, ySessionId);
                _subscriptionManagerClient.SubscriptionActivated += new SubscriptionActivationEventHandler(_subscriptionManagerClient_SubscriptionActivated);
                Common.DebugLogI.WriteLine(_logChannel, "KeepAlive Client für Session {0} instanziert.", ySessionId);
            }
            catch (Exception ex)
            {
                Common.DebugLogE.WriteLine(_logChannel, "Fehler beim Instanzieren des KeepAlive-Clients für Session {0}:\r\n" + new ExceptionInfo(ex), ySessionId);
            }
        }

        public void Close()
        {
            if (_subscriptionManagerClient != null)
                _subscriptionManagerClient.Close();
            if (_timerActiveKeepAlive != null)
            {
                _timerActiveKeepAlive.Dispose();
                _timerActiveKeepAlive = null;
            }
            // The wake-up event is set as well, so a worker waiting on it sees the abort at once.
            _mevAbort.Set();
            _mevDoKeepAlive.Set();
        }

        public void StartActiveKeepAliveTimer()
        {
 
            if (_timerActiveKeepAlive != null)
                return;
            // The measured delta is clamped to 60 to 600 seconds: 30 s gives 60000 ms, 15 min
            // gives 600000 ms. A delta too large for Int32 milliseconds throws OverflowException,
            // which the subscription handler catches by resetting the delta.
            int iInterval = Convert.ToInt32(_keepAliveDelta.TotalMilliseconds);
            if (iInterval < 60000)
                iInterval = 60 * 1000;
            if (iInterval > 600000)
                iInterval = 600 * 1000;
            Common.DebugLogI.WriteLine(_logChannel, "Starte Timer für ACTIVE KeepAlive mit Intervall {0} ms", iInterval);
            _timerActiveKeepAlive = new ThreadedTimerEx("ActiveKeepAliveTimer", iInterval);
            _timerActiveKeepAlive.AutoReset = true;
            _timerActiveKeepAlive.TimerElapsed += new ThreadedTimerElapsedEventHandler(_timerActiveKeepAlive_TimerElapsed);
            _timerActiveKeepAlive.Start();
        }

        void _timerActiveKeepAlive_TimerElapsed(object ySender, ThreadedTimerElapsedEventArgs yArgs)
        {
            Common.DebugLogI.WriteLine(_logChannel, string.Format("ACTIVE KeepAlive Activated!! (Session {0})", _sessionId));
            try
            {
                DoKeepAlive();
            }
            catch (Exception ex)
            {
                Common.DebugLogE.WriteLine(_logChannel, "ActiveKeepAlive: Fehler bei DoKeepAlive:\r\n{0}", new ExceptionInfo(ex));
            }
        }

 

        /// <summary>
        /// Only signals the worker, starting it if needed, and returns at once; the remote call
        /// runs on the worker thread.
        /// </summary>
        public void DoKeepAlive()
        {

            EnsureKeepAliveThread();
            _mevDoKeepAlive.Set();
        }

  
        private void WorkerThreadPerformKeepAlive()
        {
            // The 1 ms wait polls the abort flag; the 5 s wait bounds how long the loop idles
            // before checking it again.
            while (!_mevAbort.WaitOne(TimeSpan.FromMilliseconds(1), true))
            {
                if (_mevDoKeepAlive.WaitOne(TimeSpan.FromSeconds(5), true))
                {
                    if (!_mevAbort.WaitOne(TimeSpan.FromMilliseconds(1), true))
                    {
                        try
                        {
                            Common.DebugLogI.WriteLine(_logChannel, "Führe KeepAlive nun tatsächlich durch...");
                            _keepAliveServicePro.KeepAliveSvc.DoKeepAlive(_sessionId);
                        }
                        catch (Exception ex)
                        {
                            Common.DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(ex));
                        }
                        // The time is recorded even when the call failed, so a failure does not
                        // cause an immediate retry from the next event.
                        _lastKeepAlive = DateTime.Now;
                        if (_keepAliveDelta > TimeSpan.Zero)
                        {
                            _nextKeepAlive = _lastKeepAlive.Add(_keepAliveDelta);
                            Common.DebugLogI.WriteLine(_logChannel, "Nächsten KeepAlive ausgerechnet: {0:dd.MM.yyyy HH:mm:ss}", _nextKeepAlive);
                        }
                    }
                    // Requests set while the call was running are cleared here and folded into the
                    // call just made.
                    _mevDoKeepAlive.Reset();
                }
            }
            lock (_lockObjectThread)
            {
                // Clearing the field under the lock lets EnsureKeepAliveThread start a new worker
                // after this one has ended.
                _threadPerformKeepAlive = null;
            }
        }

  
        private void EnsureKeepAliveThread()
        {
            // TryEnter does not wait: if the lock is busy, for example while an ending worker
            // clears itself, no thread is started and the set event is only served on a later
            // call.
            if (System.Threading.Monitor.TryEnter(_lockObjectThread))
            {
                try
                {

                    if (this._threadPerformKeepAlive == null)
                    {
                        _threadPerformKeepAlive = new EngineThread(new ThreadStart(this.WorkerThreadPerformKeepAlive));
                        _threadPerformKeepAlive.Name = "PerformKeepAlive";
                        _threadPerformKeepAlive.IsBackground = true;
                        _threadPerformKeepAlive.Priority = ThreadPriority.BelowNormal;
                        _threadPerformKeepAlive.Start();
                   }
                }
                finally
                {
                    System.Threading.Monitor.Exit(_lockObjectThread);
                }
            }
        }

        void _subscriptionManagerClient_SubscriptionActivated(object ySender, SubscriptionActivatedEventArgs yArgs)
        {
            if (yArgs.ActivationArgs.Name == "KeepAliveEvent")
            {
                // Measured once, after a keep-alive has happened: last keep-alive at 10:00:00 and
                // event at 10:05:00 give a 300 s delta and a 300000 ms timer. On the very first
                // event _lastKeepAlive is still MinValue, so nothing is measured.
                if (_keepAliveDelta <= TimeSpan.Zero && _lastKeepAlive > DateTime.MinValue)
                {
                    _keepAliveDelta = DateTime.Now.Subtract(_lastKeepAlive);
                    Common.DebugLogI.WriteLine(_logChannel, "ActiveKeepAlive: _keepAliveDelta ausgerechnet: {0} s", _keepAliveDelta.TotalSeconds);

                    try
                    {
                        StartActiveKeepAliveTimer();
                    }
                    catch (Exception ex)
                    {
                        Common.DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(ex));
                        _keepAliveDelta = TimeSpan.Zero;
                    }
                }
                // Skips the keep-alive when one was sent within the last delta, so timer and
                // server events do not double up.
                if (DateTime.Now > _nextKeepAlive)
                {
                    DoKeepAlive();
                }
            }
        }
    }
}
