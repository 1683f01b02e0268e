/*
 * Delivers subscription activation arguments to remote endpoints over UDP and resends them on a
 * timer until an acknowledgement arrives or the job grows too old. SendActivationArgs wraps each
 * activation in a marshalling job and adds it to a shared JobQueue. JobWorker threads pop due
 * jobs; a marshalling job turns its arguments into one UdpSendJob per datagram and then requeues
 * itself with a later NextRunNotBefore. Data received by the UDPClientPool becomes an
 * acknowledgement job, whose activation ids mark every queued job of that activation as
 * acknowledged, and PopNextJob discards acknowledged and expired jobs as it scans. Queue state is
 * guarded by a lock on the job list, counters change only through Interlocked, and nothing queued
 * is processed until StartActiveComponents has run.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.Collections;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;

using CALNETEC.Common;
using static CALNETEC.Common.DebugLog;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Subscriptions.UDPDelivery
{
    /// <summary>
    /// Owns the UDP client pool, the job queue and the worker threads, and disposes them together.
    /// </summary>
    public class SubscriptionsUDPServer : MarshalByRefWithLifetimeManagement
    {
        #region Fields

        /// <summary>
        /// Shared by all instances and worker threads to spread out resend times.
        /// </summary>
        private static Random _randy = new Random();
        private static LogChannel _logChannel = LogChannel.GetLogChannel("SubscriptionUDPSender");
        /// <summary>
        /// Seed for activation ids. It starts at the current time as converted by
        /// DataHelpers.ConvertUnixTimestamp and only advances through Interlocked.Increment in
        /// CreateActivationId, so each id handed out in the process differs from the others.
        /// </summary>
        private static long _idCounter = DataHelpers.ConvertUnixTimestamp(DateTime.Now);

        private UDPClientPool _pool;
        private JobQueue _queue;
        private BinaryFormatter _mainFormy = new BinaryFormatter();
        /// <summary>
        /// Base resend delay in seconds; with the next field's default of 15, a marshalling job
        /// reruns 30 to 45 seconds after its last run.
        /// </summary>
        private int _reprobationIntervallSeconds = 30;
        /// <summary>
        /// Maximum random extra seconds added to the resend delay; 0 or less disables the spread.
        /// </summary>
        private int _reprobationIntervallStreuungSeconds = 15;
        /// <summary>
        /// Age limit used by PopNextJob. Jobs whose Timestamp falls below the current time minus
        /// this many seconds are dropped and counted as timed out.
        /// </summary>
        private int _maximumJobAgeSeconds = 1000;
        private List<JobWorker> _jobWorkers = new List<JobWorker>();
        /// <summary>
        /// Number of JobWorker threads that StartActiveComponents creates; changing it later does
        /// not affect workers already running.
        /// </summary>
        private int _workersCount = 1;
        /// <summary>
        /// Statistics counters, changed only through the Interlocked helpers at the end of the
        /// class.
        /// </summary>
        private long _ackReceivedCount;
        private long _activationsSentCount;
        private long _activationsTimedOutCount;
        private long _datagramSentCount;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Creates the pool for the given port range and hooks its DataReceived event, so every
        /// incoming datagram becomes an acknowledgement job. No worker runs until
        /// StartActiveComponents is called.
        /// </summary>
        public SubscriptionsUDPServer(int yMinPortNummer, int yMaxPortNummer)
        {
            _pool = new UDPClientPool(yMinPortNummer, yMaxPortNummer);
            _pool.DataReceived += new UdpDataReceivedEventHandler(_pool_DataReceived);

            _mainFormy = new BinaryFormatter();

            // The queue keeps a back reference so that AddJob can wake the workers and PopNextJob
            // can read MaximumJobAgeSeconds and raise the time-out counter.
            _queue = new JobQueue(this);
        }

        #endregion Constructors

        #region Events
        #endregion Events
        #region Methods

        /// <summary>
        /// Used both for outgoing activations and for incoming acknowledgement jobs.
        /// </summary>
        private static long CreateActivationId()
        {
            return Interlocked.Increment(ref _idCounter);
        }

        /// <summary>
        /// Disposes the pool, then the workers, then the queue. Disposing a worker sets its
        /// disposed flag and wakes it so its loop ends. Exceptions raised during this cleanup are
        /// swallowed.
        /// </summary>
        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);
            try
            {
                _pool?.Dispose();
                _pool = null;

                foreach (JobWorker aJw in _jobWorkers)
                {
                    aJw.Dispose();
                }

                _jobWorkers.Clear();

                _queue?.Dispose();
                _queue = null;
            }
            catch
            { }
        }

        /// <summary>
        /// Drops all queued jobs of a session and returns how many list entries were removed.
        /// Returns 0 once the queue is disposed or when removal throws; in that case the error is
        /// logged.
        /// </summary>
        internal long RemoveJobsForSession(Guid ySessionID)
        {
            try
            {
                if (_queue != null)
                {
                    return _queue.RemoveJobsForSession(ySessionID);
                }
            }
            catch (Exception Fehler)
            {
                SubsDebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(Fehler));
            }
            return 0;
        }

        /// <summary>
        /// Called from JobQueue.AddJob while the queue lock is held; setting each worker's event
        /// cuts short a worker waiting in its idle poll.
        /// </summary>
        private void NotifyWorkersJobChanged()
        {
            foreach (JobWorker aJw in _jobWorkers)
            {
                aJw.NotifyPayAttention();
            }
        }

        #region Producer - das Senden der UDP Datagramme

        /// <summary>
        /// Common base of queued work. It holds the activation id shared by all jobs of one
        /// activation, the creation Timestamp used for expiry, the NextRunNotBefore gate and the
        /// acknowledged flag that PopNextJob uses to discard jobs.
        /// </summary>
        abstract class UdpJobBase
        {
            private long _timestamp;
            private long _activationId;

            private DateTime _nextRunNotBefore;

            private bool _acknowlegded;
            private Guid _sessionID;

            protected UdpJobBase(Guid ySessionID, long yId, long yTimestamp)
            {
                _activationId = yId;
                _timestamp = yTimestamp;
                // New jobs are due immediately.
                _nextRunNotBefore = DateTime.Now;
                _sessionID = ySessionID;
            }

            public long ActivationId
            {
                get { return _activationId; }
            }

            public DateTime NextRunNotBefore
            {
                get { return _nextRunNotBefore; }
                set
                {
                    _nextRunNotBefore = value;
                }
            }
            public bool Acknowlegded
            {
                get { return _acknowlegded; }
                set { _acknowlegded = value; }
            }

            public long Timestamp
            {
                get { return _timestamp; }
            }

            /// <summary>
            /// Runs the job on a worker and returns the jobs to enqueue; the worker adds them only
            /// when yResult is true.
            /// </summary>
            public abstract UdpJobBase[] PerformJob(JobWorker yJobWorker, out bool yResult);

            /// <summary>
            /// Pushes the next run out by ReprobationIntervallSeconds plus a random spread.
            /// Random.Next(n + 1) returns 0..n, so with 30 and 15 the delay is 30 to 45 seconds.
            /// </summary>
            protected void IncrementNextRunNotBefore(JobWorker yJobWorker)
            {
                int aSeconds = yJobWorker.Server.ReprobationIntervallSeconds;
                if (yJobWorker.Server.ReprobationIntervallStreuungSeconds > 0)
                {
                    aSeconds += _randy.Next(yJobWorker.Server.ReprobationIntervallStreuungSeconds + 1);
                }
                NextRunNotBefore = DateTime.Now.AddSeconds(aSeconds);
            }

            public Guid SessionID
            {
                get { return _sessionID; }
            }
        }

        /// <summary>
        /// Holds an activation's arguments and target endpoints. It regenerates its datagrams on
        /// every run and requeues itself until it is acknowledged or expires.
        /// </summary>
        class UdpMarshallingJob : UdpJobBase
        {
            private IPEndPoint[] _ipEndPoints;
            private SubscriptionActivationArgs _activationArgs;
            private int _reprobationCount;

            public UdpMarshallingJob(Guid ySessionID, long yActivationID, IPEndPoint[] yIPEndpoints, SubscriptionActivationArgs yActivationArgs)
                : base(ySessionID, yActivationID, UDPUtilities.GetCurrentTimeStamp())
            {
                _ipEndPoints = yIPEndpoints;
                _activationArgs = yActivationArgs;
            }

            public override UdpJobBase[] PerformJob(JobWorker yJobWorker, out bool yResult)
            {
                yResult = false;

                List<UdpJobBase> aResult = new List<UdpJobBase>();

                try
                {
                    // Counts how often this activation has been marshalled.
                    Interlocked.Increment(ref _reprobationCount);

                    // Each datagram from CreateDatagramsForArgs is serialized with this worker's
                    // formatter and becomes a UdpSendJob to all endpoints. The send jobs share
                    // this job's activation id and Timestamp, so an acknowledgement or the age
                    // limit removes them together with it.
                    foreach (SubscriptionUDPDatagramData aDatagram in UDPUtilities.CreateDatagramsForArgs(ActivationId, Timestamp, _activationArgs, yJobWorker.Formy))
                    {
                        byte[] aData = UDPUtilities.Serialize(aDatagram, yJobWorker.Formy);
                        UdpSendJob aSendJob = new UdpSendJob(SessionID, ActivationId, Timestamp, _ipEndPoints, aData);

                        aResult.Add(aSendJob);
                    }

                    // Success is reported only once all datagrams are built. If building throws,
                    // the error is logged, the worker enqueues nothing and this job is not
                    // requeued.
                    yResult = true;

                    IncrementNextRunNotBefore(yJobWorker);

                    // Returning itself with a later NextRunNotBefore makes the worker put it back,
                    // which is how resending repeats.
                    aResult.Add(this);
                }
                catch (Exception Fehler)
                {
                    SubsDebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(Fehler));
                }

                return aResult.ToArray();
            }
        }

        /// <summary>
        /// Created for every datagram received on the pool. Its Timestamp comes from the receive
        /// event, and its session is Guid.Empty, so RemoveJobsForSession with a non-empty session
        /// does not match it.
        /// </summary>
        class UdpHandleAckowledgeJob : UdpJobBase
        {
            private IPEndPoint _receivedFrom;
            private byte[] _data;

            public UdpHandleAckowledgeJob(long yActivationID, long yTimestamp, byte[] yReceivedData, IPEndPoint yReceivedFrom)
                : base(Guid.Empty, yActivationID, yTimestamp)
            {
                _data = yReceivedData;
                _receivedFrom = yReceivedFrom;
            }

            public override UdpJobBase[] PerformJob(JobWorker yJobWorker, out bool yResult)
            {
                yResult = false;
                try
                {
                    List<SubscriptionUDPDatagramAcknowlegdeData> aDatagrams;
                    // One payload may hold several acknowledgements; each one marks the queued
                    // jobs of its activation id and raises the acknowledgement counter.
                    aDatagrams = UDPUtilities.DeserializeAcknowlegdementData(_data, _receivedFrom, yJobWorker.Formy);

                    foreach (SubscriptionUDPDatagramAcknowlegdeData aDatagram in aDatagrams)
                    {
                        yJobWorker.Server.Queue.SetAcknowledged(aDatagram.ActivationId);

                        yJobWorker.Server.IncrementAckReceivedCount();

                        SubsDebugLogI.WriteLine(_logChannel, string.Format("Acknowledgement erhalten von {0} für ActivationId {1} (Gesamt erhalten {2})!",
                            aDatagram.ReceivedFrom,
                            aDatagram.ActivationId,
                            yJobWorker.Server.AckReceivedCount));
                    }

                    Acknowlegded = true;
                }
                catch (Exception Fehler)
                {
                    SubsDebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(Fehler));
                }

                // Returns nothing and leaves yResult false, so the worker enqueues no follow-up
                // job.
                return new UdpJobBase[0];
            }
        }

        /// <summary>
        /// Sends one serialized datagram to a list of endpoints. It is not requeued, because the
        /// owning marshalling job produces fresh send jobs on each run.
        /// </summary>
        class UdpSendJob : UdpJobBase
        {
            private IPEndPoint[] _ipEndPoints;
            private byte[] _dataToSend;

            private bool _acknowledged;

            public UdpSendJob(Guid ySessionID, long yActivationId, long yTimeStamp, IPEndPoint[] yIPEndpoints, byte[] yDataToSend)
                : base(ySessionID, yActivationId, yTimeStamp)
            {
                _ipEndPoints = yIPEndpoints;
                _dataToSend = yDataToSend;
            }

            public IPEndPoint[] IPEndPoints
            {
                get { return _ipEndPoints; }
            }
            public byte[] DataToSend
            {
                get { return _dataToSend; }
            }
            public bool Acknowledged
            {
                get { return _acknowledged; }
                set { _acknowledged = value; }
            }

            public override UdpJobBase[] PerformJob(JobWorker yJobWorker, out bool yResult)
            {
                yResult = false;
                try
                {
                    // yResult is the pool's send result. The datagram counter rises whenever
                    // SendUdpData returns without throwing, whatever that result is.
                    yResult = yJobWorker.Server.Pool.SendUdpData(_dataToSend, _ipEndPoints);

                    yJobWorker.Server.IncrementDatagramSentCount();
                }
                catch (Exception Fehler)
                {
                    SubsDebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(Fehler));
                }

                return new UdpJobBase[0];
            }
        }

        /// <summary>
        /// Owns one background thread, its own BinaryFormatter with the datagram binder, and a
        /// ManualResetEvent that AddJob sets to wake it.
        /// </summary>
        class JobWorker : MarshalByRefWithLifetimeManagement
        {
            private int _queueIndex;

            /// <summary>
            /// Created per worker, so concurrent workers never use the same formatter instance.
            /// </summary>
            private BinaryFormatter _formy = new BinaryFormatter() { Binder = new SubscriptionUDPClient.DatagramSerializationBinder() };
            private bool _disposed;
            private SubscriptionsUDPServer _server;
            private ManualResetEvent _mevPayAttention = new ManualResetEvent(false);

            public JobWorker(SubscriptionsUDPServer yServer, int yQueueIndex)
            {
                _server = yServer;
                _queueIndex = yQueueIndex;
            }

            /// <summary>
            /// Sets the disposed flag before signalling the event, so a waiting worker wakes, sees
            /// the flag and leaves its loop.
            /// </summary>
            protected override void Dispose(bool yInDispose)
            {
                base.Dispose(yInDispose);
                _disposed = true;
                try
                {
                    _mevPayAttention?.Set();
                }
                catch
                { }
                try
                {
                    _mevPayAttention?.Dispose();
                }
                catch
                { }
                _mevPayAttention = null;
            }

            public BinaryFormatter Formy
            {
                get { return _formy; }
            }

            public bool Disposed
            {
                get { return _disposed; }
            }
            public SubscriptionsUDPServer Server
            {
                get { return _server; }
            }

            /// <summary>
            /// Starts a background thread named with the worker index; a failure to start is only
            /// logged.
            /// </summary>
            public void StartWorkerThread()
            {
                try
                {
                    EngineThread myThread = new EngineThread(new ThreadStart(WorkerThread));
                    myThread.Name = string.Format("WorkerThreadHandleUdpSendJobs{0}", _queueIndex);
                    myThread.IsBackground = true;
                    myThread.Priority = ThreadPriority.Normal;
                    myThread.Start();
                }
                catch (Exception Fehler)
                {
                    SubsDebugLogE.WriteLine(_logChannel, "Fehler beim Starten des WorkerThreadReceiveSubscriptionUDPDataGrams:\r\n{0}", new ExceptionInfo(Fehler));
                }
            }

            internal void NotifyPayAttention()
            {
                try
                {
                    _mevPayAttention?.Set();
                }
                catch
                { }
            }

            /// <summary>
            /// Pops the next due job, runs it and enqueues what it returns on success. When no job
            /// was due, it waits up to 150 ms for a signal before scanning again.
            /// </summary>
            private void WorkerThread()
            {
                try
                {
                    bool aDone = false;

                    while (!_disposed && !aDone)
                    {
                        // PopNextJob also purges acknowledged and expired jobs, so even idle
                        // polling keeps the queue trimmed.
                        UdpJobBase aNextJob = Server.Queue.PopNextJob();

                        bool aSuccess = false;
                        UdpJobBase[] aJobsToAdd = null;

                        try
                        {
                            if (aNextJob != null)
                            {
                                aJobsToAdd = aNextJob.PerformJob(this, out aSuccess);
                            }
                        }
                        catch (ThreadAbortException)
                        {
                            // An abort ends the loop after the current iteration; ResetAbort lets
                            // the thread leave normally instead of the abort being rethrown.
                            aDone = true;
                            EngineThread.ResetAbort();
                        }
                        catch (Exception Fehler)
                        {
                            SubsDebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(Fehler));
                        }

                        // Follow-up jobs are dropped when the job failed, the worker is stopping
                        // or the thread was aborted.
                        if (!aDone && !_disposed && aSuccess && aJobsToAdd != null)
                        {
                            foreach (UdpJobBase aJobToAdd in aJobsToAdd)
                            {
                                Server.Queue.AddJob(aJobToAdd);
                            }
                        }

                        if (aNextJob == null)
                        {
                            try
                            {
                                if (!_disposed && !aDone)
                                {
                                    // WaitOne returns true when AddJob has signalled, and Reset
                                    // rearms the event. On timeout the loop rescans after 150 ms,
                                    // which is how jobs with a future NextRunNotBefore are picked
                                    // up.
                                    if (_mevPayAttention?.WaitOne(150) == true) _mevPayAttention?.Reset();
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    EngineThread.ResetAbort();
                }
                catch (Exception Fehler)
                {
                    SubsDebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(Fehler));
                }
            }
        }

        /// <summary>
        /// Keeps a list in insertion order plus a BucketDictionary grouping jobs by activation id.
        /// Every access locks the list, and jobs are added to and removed from both structures
        /// together.
        /// </summary>
        class JobQueue : MarshalByRefWithLifetimeManagement
        {
            private SubscriptionsUDPServer _server;

            private List<UdpJobBase> _jobs = new List<UdpJobBase>();
            private BucketDictionary<long, UdpJobBase> _bdJobsByActivationId = new BucketDictionary<long, UdpJobBase>();

            public JobQueue(SubscriptionsUDPServer yServer)
            {
                _server = yServer;
            }

            protected override void Dispose(bool yInDispose)
            {
                base.Dispose(yInDispose);

                _jobs.Clear();
                _bdJobsByActivationId.Clear();
            }

            /// <summary>
            /// Removes matching jobs from the list, collecting their activation ids in a Hashtable
            /// used as a set. It then clears the bucket of each id and returns the number of list
            /// entries removed.
            /// </summary>
            internal long RemoveJobsForSession(Guid ySessionID)
            {
                long aResult = 0;
                lock (_jobs)
                {
                    Hashtable aHtActivationIDs = new Hashtable();
                    for (int i = 0; i < _jobs.Count; i++)
                    {
                        UdpJobBase aJob = _jobs[i];
                        if (aJob.SessionID == ySessionID)
                        {
                            aHtActivationIDs[aJob.ActivationId] = null;
                            _jobs.RemoveAt(i);
                            // Steps back so the element shifted into slot i is examined too.
                            i--;
                            aResult++;
                        }
                    }
                    foreach (long aActivationId in aHtActivationIDs.Keys)
                    {
                        var aBucket = _bdJobsByActivationId[aActivationId];
                        aBucket?.Clear();
                    }
                }
                return aResult;
            }

            /// <summary>
            /// Registers the job in both structures and wakes the workers while still holding the
            /// lock.
            /// </summary>
            public void AddJob(UdpJobBase yJob)
            {
                lock (_jobs)
                {
                    _bdJobsByActivationId[yJob.ActivationId].Add(yJob);
                    _jobs.Add(yJob);

                    _server.NotifyWorkersJobChanged();
                }
            }

            /// <summary>
            /// Scans in insertion order, removes acknowledged and over-age jobs as it goes, and
            /// takes out the first job whose NextRunNotBefore has passed; the scan stops there.
            /// Example: for [A acknowledged, B too old, C due later, D due] it removes A, removes B
            /// and raises the time-out count, skips C and returns D, leaving [C].
            /// </summary>
            internal UdpJobBase PopNextJob()
            {
                UdpJobBase aResult = null;

                lock (_jobs)
                {
                    // The cutoff is now minus MaximumJobAgeSeconds, converted with
                    // DataHelpers.ConvertUnixTimestamp for comparison with each job's Timestamp.
                    long aOldestAllowedTimestamp = DataHelpers.ConvertUnixTimestamp(DateTime.Now.AddSeconds(-_server.MaximumJobAgeSeconds));
                    DateTime aNow = DateTime.Now;
                    for (int i = 0; i < _jobs.Count; i++)
                    {
                        UdpJobBase aJob = _jobs[i];
                        if (aJob.Acknowlegded)
                        {
                            _jobs.RemoveAt(i);
                            _bdJobsByActivationId[aJob.ActivationId].Remove(aJob);
                            i--;
                        }
                        else if (aJob.Timestamp < aOldestAllowedTimestamp)
                        {
                            _jobs.RemoveAt(i);
                            _bdJobsByActivationId[aJob.ActivationId].Remove(aJob);
                            _server.IncrementActivationsActivationsTimedOutCount();
                            i--;
                        }
                        else if (aJob.NextRunNotBefore <= aNow)
                        {
                            aResult = aJob;
                            _jobs.RemoveAt(i);
                            _bdJobsByActivationId[aResult.ActivationId].Remove(aResult);
                            break;
                        }
                    }
                }

                return aResult;
            }

            /// <summary>
            /// Marks every job currently queued under the id. A job that has been popped and is
            /// running at that moment is not in the bucket and stays unmarked.
            /// </summary>
            public void SetAcknowledged(long yActivationId)
            {
                lock (_jobs)
                {
                    if (_bdJobsByActivationId.ContainsKey(yActivationId))
                    {
                        foreach (UdpJobBase aJob in _bdJobsByActivationId[yActivationId])
                        {
                            aJob.Acknowlegded = true;
                        }
                    }
                }
            }

            public int JobCount
            {
                get
                {
                    lock (_jobs)
                    {
                        return _jobs.Count;
                    }
                }
            }
        }

        #endregion Producer - das Senden der UDP Datagramme

        /// <summary>
        /// Turns each received datagram into a queued acknowledgement job; parsing happens later on
        /// a worker thread.
        /// </summary>
        private void _pool_DataReceived(object sender, UdpDataReceivedEventArgs args)
        {
            HandleReceivedData(args);
        }

        private void HandleReceivedData(UdpDataReceivedEventArgs yArgs, ExceptionListener yListener = null)
        {
            ExceptionListener aListener = new ExceptionListener("HandleReceivedData");
            try
            {
                // The acknowledgement job gets a fresh activation id, so it sits in its own bucket
                // apart from the activations it acknowledges.
                UdpHandleAckowledgeJob aHandleAckJob = new UdpHandleAckowledgeJob(CreateActivationId(), yArgs.Timestamp, yArgs.Data, yArgs.ReceivedFrom);

                Queue.AddJob(aHandleAckJob);

                return;
            }
            catch (Exception Fehler)
            {
                aListener.AddExceptionInfo(new ExceptionInfo(Fehler));
            }
            finally
            {
                // Runs after the early return too, forwarding any collected exception to
                // yListener.
                aListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
        }

        /// <summary>
        /// Creates and starts WorkersCount workers, each with its own index; each call adds another
        /// set. If creating a worker throws, the error is logged and the remaining workers are not
        /// created.
        /// </summary>
        public void StartActiveComponents()
        {
            try
            {
                for (int i = 0; i < _workersCount; i++)
                {
                    JobWorker aJobWorker = new JobWorker(this, i);
                    _jobWorkers.Add(aJobWorker);
                    aJobWorker.StartWorkerThread();
                }
            }
            catch (Exception Fehler)
            {
                SubsDebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(Fehler));
            }
        }

        /// <summary>
        /// Returns true once the activation is queued, not once it is delivered or acknowledged. If
        /// endpoint lookup or queueing throws, it returns false and forwards the exception to
        /// yListener.
        /// </summary>
        public bool SendActivationArgs(Guid ySessionID, SubscriptionActivationArgs yArgsToSend, string yURL, ExceptionListener yListener = null)
        {
            bool aResult = false;

            ExceptionListener aListener = new ExceptionListener("SendActivationArgs");
            try
            {
                IPEndPoint[] aEndpoints = UDPUtilities.LookupEndpoints(yURL);

                long aActivationID = CreateActivationId();

                UdpMarshallingJob aJob = new UdpMarshallingJob(ySessionID, aActivationID, aEndpoints, yArgsToSend);

                Queue.AddJob(aJob);
                aResult = true;

                // Counted only after the job is queued.
                IncrementActivationsSentCount();

                return aResult;
            }
            catch (Exception Fehler)
            {
                aListener.AddExceptionInfo(new ExceptionInfo(Fehler));

                return false;
            }
            finally
            {
                aListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
        }
        #endregion Methods
        #region Properties

        /// <summary>
        /// The port range and pool limits are forwarded to the UDPClientPool.
        /// </summary>
        public int MinPortNummer
        {
            get { return _pool.MinPortNummer; }
            set { _pool.MinPortNummer = value; }
        }

        public int MaxPortNummer
        {
            get { return _pool.MaxPortNummer; }
            set { _pool.MaxPortNummer = value; }
        }

        public int UdpPoolMaxCountClients
        {
            get { return _pool.MaxCountClients; }
            set { _pool.MaxCountClients = value; }
        }
        public int UdpPoolTimeoutWaitForFreeClientSeconds
        {
            get { return _pool.TimeoutWaitForFreeClientSeconds; }
            set { _pool.TimeoutWaitForFreeClientSeconds = value; }
        }

        /// <summary>
        /// Read by PopNextJob on every scan, so a change applies at once to jobs already queued.
        /// </summary>
        public int MaximumJobAgeSeconds
        {
            get { return _maximumJobAgeSeconds; }
            set { _maximumJobAgeSeconds = value; }
        }

        internal UDPClientPool Pool
        {
            get { return _pool; }
        }

        /// <summary>
        /// Read each time a marshalling job reschedules itself, so a change affects the next
        /// rescheduling.
        /// </summary>
        public int ReprobationIntervallSeconds
        {
            get { return _reprobationIntervallSeconds; }
            set
            {
                _reprobationIntervallSeconds = value;
            }
        }

        public int ReprobationIntervallStreuungSeconds
        {
            get { return _reprobationIntervallStreuungSeconds; }
            set
            {
                _reprobationIntervallStreuungSeconds = value;
            }
        }

        public int WorkersCount
        {
            get { return _workersCount; }
            set
            {
                _workersCount = value;
            }
        }

        private JobQueue Queue
        {
            get { return _queue; }
        }

        /// <summary>
        /// Counts list entries, including acknowledged or expired jobs that PopNextJob has not yet
        /// swept.
        /// </summary>
        internal int JobCount
        {
            get { return _queue.JobCount; }
        }

        public long AckReceivedCount
        {
            get { return _ackReceivedCount; }
        }

        public long ActivationSentCount
        {
            get { return _activationsSentCount; }
        }
        public long ActivationsTimedOutCount
        {
            get { return _activationsTimedOutCount; }
        }

        public long DatagramSentCount
        {
            get { return _datagramSentCount; }
        }

        /// <summary>
        /// Interlocked keeps increments from concurrent workers from being lost.
        /// </summary>
        private long IncrementAckReceivedCount()
        {
            return Interlocked.Increment(ref _ackReceivedCount);
        }

        private long IncrementActivationsSentCount()
        {
            return Interlocked.Increment(ref _activationsSentCount);
        }

        private long IncrementActivationsActivationsTimedOutCount()
        {
            return Interlocked.Increment(ref _activationsTimedOutCount);
        }
        private long IncrementDatagramSentCount()
        {
            return Interlocked.Increment(ref _datagramSentCount);
        }
        #endregion Properties
    }
}
