using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Remoting.Contexts;
using System.Security.Principal;
using System.Threading;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common
{
    /// <summary>
    ///     Kapselt einen <see cref="Thread" /> und registriert alle erzeugten bzw. bekannt gemachten Threads
    ///     anhand ihrer ManagedThreadId, damit Infos ueber die laufenden Threads (auch in anderen AppDomains)
    ///     abgefragt und ins DebugLog geschrieben werden können.
    ///     Unbehandelte Ausnahmen in der Threadmethode werden ins DebugLog geschrieben.
    /// </summary>
    public class EngineThread : MarshalByRefObject
    {
        /// <summary>
        /// Always set after construction: either to the wrapped foreign thread or to a new thread
        /// running WrappingWorkerMethod.
        /// </summary>
        private Thread _managedThread;
        private ThreadStart _externalThreadStart;
        private ParameterizedThreadStart _externalParametrizedThreadStart;
        /// <summary>
        /// WrappingWorkerMethod hands this to the parameterized delegate, because the wrapped
        /// thread is always started without an argument.
        /// </summary>
        private object _startParameter;
        private Int32 _maxStackSize;
        private Int32 _managedThreadID;
        private int _startedCount;
        /// <summary>
        /// One proxy per AppDomain, created with the static fields. RegisterAppDomain in another
        /// domain fetches this instance to read this domain's threads.
        /// </summary>
        private static AppDomainProxy _appDomainProxy = new AppDomainProxy();
        private static DebugLog.LogChannel _logChannelUnhandledThreadException = DebugLog.LogChannel.GetLogChannel("ThreadException");
        private static DebugLog.LogChannel _logChannelCurrentEngineThreads = DebugLog.LogChannel.GetLogChannel("CurrentThreads");

        /// <summary>
        /// Registry of all known threads of this AppDomain, keyed by ManagedThreadId. Writers and
        /// readers lock its SyncRoot.
        /// </summary>
        private static HashtableEx<Int32, EngineThread> _htexEngineThreadsByManagedID = new HashtableEx<Int32, EngineThread>();
        /// <summary>
        /// Proxies of other AppDomains. Entries are added by RegisterAppDomain and removed when
        /// that domain unloads.
        /// </summary>
        private static HashtableEx<AppDomain, AppDomainProxy> _htexAppDomainProxies = new HashtableEx<AppDomain, AppDomainProxy>();

        #region protected static methods
        /// <summary>
        /// stellt sicher, dass der übergebene Thread in der Liste mit ManagedID->EngineThread
        /// registriert ist. Falls der Thread noch nicht registriert ist, wird ein EngineThread hinzugefügt.
        /// </summary>
        /// <param name="yThread"></param>
        public static void CheckThreadRegistered(Thread yThread)
        {
            // A null thread is ignored. Any exception inside is swallowed, so this call never
            // throws.
            if (yThread == null) return;

            try
            {
                lock (_htexEngineThreadsByManagedID.SyncRoot) // not possible with TryMonitorLock.Enter at application closing
                {
                    // The check and the insert run under one lock, so two callers cannot both add
                    // the same thread. The constructor's own RegisterThread takes the same lock
                    // again, which works because Monitor locks are re-entrant.
                    if (!_htexEngineThreadsByManagedID.ContainsKey(yThread.ManagedThreadId))
                        new EngineThread(yThread, 0, 0); // this creation does the registration
                }
            }
            catch
            {
            }


        }


        /// <summary>
        /// Retrieve the engine thread which is associated with the managed thread ID ("current thread").
        /// Does not perform any registration of the found/not found EngineThread!
        /// </summary>
        public static EngineThread GetRegisteredEngineThread(Int32 yManagedID)
        {
            lock (_htexEngineThreadsByManagedID.SyncRoot)
            {
                return _htexEngineThreadsByManagedID[yManagedID];
            }
        }

        /// <summary>
        ///     Alle Infos ueber die aktuell laufenden <see cref="EngineThread">EngineThreads </see> aller AppDomains
        /// </summary>
        /// <returns></returns>
        public static EngineThreadInfo[] GetCurrentThreadInfosInAllAppDomains()
        {
            return GetCurrentThreadInfosInAllAppDomains(false);
        }

        /// <summary>
        ///     Alle Infos ueber die aktuell laufenden <see cref="EngineThread">EngineThreads </see> aller AppDomains,
        /// </summary>
        /// <param name="yCurrentStackTrace">wenn true, dann wird der aktuelle StackTrace der Threads in den anderen AppDomains ermittelt.</param>
        /// <returns></returns>
        public static EngineThreadInfo[] GetCurrentThreadInfosInAllAppDomains(bool yCurrentStackTrace)
        {
            var resultList = new List<EngineThreadInfo>();

            try
            {
                // current AppDomain
                resultList.AddRange(GetCurrentThreadInfos());

                // Proxies are copied under the lock and called after it is released, so a slow
                // cross-domain call does not block RegisterAppDomain.
                AppDomainProxy[] proxies;
                lock (_htexAppDomainProxies.SyncRoot)
                {
                    proxies = _htexAppDomainProxies.ValuesToArray();
                }

                foreach (var proxy in proxies)
                {
                    try
                    {
                        // This call runs in the other AppDomain and returns copies of
                        // EngineThreadInfo. A domain that fails, e.g. while unloading, is skipped
                        // so the other domains still report.
                        resultList.AddRange(proxy.GetCurrentThreadInfos(yCurrentStackTrace));
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
            }

            // Orders the infos of all domains together, by name and then by thread ID (see
            // EngineThreadInfo.CompareTo).
            resultList.Sort();
            return resultList.ToArray();
        }

        /// <summary>
        ///     Alle Infos ueber die aktuell laufenden <see cref="EngineThread">EngineThreads </see>
        /// </summary>
        /// <returns></returns>
        public static EngineThreadInfo[] GetCurrentThreadInfos()
        {
            return GetCurrentThreadInfos(false);
        }

        /// <summary>
        ///     Alle Infos ueber die aktuell laufenden <see cref="EngineThread">EngineThreads </see>
        /// </summary>
        /// <param name="yCurrentStackTrace">wenn true, dann wird der aktuelle StackTrace ermittelt.</param>
        /// <returns></returns>
        public static EngineThreadInfo[] GetCurrentThreadInfos(bool yCurrentStackTrace)
        {
            var resultList = new List<EngineThreadInfo>();
            // The snapshot is taken under the lock, but the infos are built afterwards, so some
            // threads may have ended in between.
            var ets = GetCurrentlyRegisteredEngineThreads();
            foreach (var et in ets)
            {
                // With a current stack trace, each other thread is briefly suspended; see
                // EngineThreadInfo.GetCurrentStacktrace.
                var ethread = new EngineThreadInfo(et, yCurrentStackTrace);
                resultList.Add(ethread);
            }

            resultList.Sort();
            return resultList.ToArray();
        }

        /// <summary>
        /// Schreibt alle laufenden Threads ins DebugLog. HINWEIS: das DebugLg muss
        /// mit *=debug oder *=all eingeschaltet sein.
        /// </summary>
        public static void DebugLogCurrentRegisteredEngineThreads()
        {
            try
            {
                // Covers the current AppDomain only.
                var ets = GetCurrentThreadInfos();

                DebugLogI.WriteLine(_logChannelCurrentEngineThreads, "************ Aktuell sind {0} Threads registriert.", ets.Length);

                foreach (var eti in ets)
                {
                    eti.WriteToDebugLog(_logChannelCurrentEngineThreads);
                }
                DebugLogI.WriteLine(_logChannelCurrentEngineThreads, "************");

            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(_logChannelCurrentEngineThreads, "Fehler:\r\n{0}", new ExceptionInfo(ex));
            }
        }

        /// <summary>
        /// Gets all current registered Threads.
        /// </summary>
        /// <returns></returns>
        public static EngineThread[] GetCurrentlyRegisteredEngineThreads()
        {
            lock (_htexEngineThreadsByManagedID.SyncRoot)
            {
                // Returns a copy, so the caller can iterate while threads register or end.
                return _htexEngineThreadsByManagedID.ValuesToArray();
            }
        }

        /// <summary>
        /// Sollte von allem Code aufgerufen werden, der AppDomains nutzt und Threads out-of-process erstellen.
        /// Nötig für <see cref="EngineThread.GetCurrentThreadInfosInAllAppDomains()"/>.
        /// </summary>
        /// <param name="yOtherAppDomain"></param>
        public static void RegisterAppDomain(AppDomain yOtherAppDomain)
        {
            try
            {
                lock (_htexAppDomainProxies.SyncRoot)
                {
                    // The current domain is never added, because its threads are read directly.
                    // Every other domain gets at most one proxy.
                    if (AppDomain.CurrentDomain != yOtherAppDomain && !_htexAppDomainProxies.ContainsKey(yOtherAppDomain))
                    {
                        // Creates the helper in the other domain by this assembly's name, so that
                        // domain must be able to load this assembly. The helper returns that
                        // domain's static proxy, whose calls then read that domain's registry.
                        using (var proxyReturner = yOtherAppDomain.CreateInstanceAndUnwrap(Assembly.GetExecutingAssembly().GetName().Name, typeof(AppDomainProxyReturner).FullName)
                            as AppDomainProxyReturner)
                        {
                            // Only the helper is disposed. The proxy it returned stays in use.
                            _htexAppDomainProxies[yOtherAppDomain] = proxyReturner.GetAppDomainProxy();
                        }
                    }
                }
                // The handler removes the proxy again when the domain unloads, so later queries
                // stop calling into it.
                yOtherAppDomain.DomainUnload += yOtherAppDomain_DomainUnload;
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
            }
        }

        private static void yOtherAppDomain_DomainUnload(object sender, EventArgs e)
        {
            var ad = sender as AppDomain;
            if (ad == null)
            {
                return;
            }

            try
            {
                // After removal, GetCurrentThreadInfosInAllAppDomains no longer calls into this
                // domain.
                lock (_htexAppDomainProxies.SyncRoot)
                {
                    _htexAppDomainProxies.Remove(sender as AppDomain);
                }
                ad.DomainUnload -= yOtherAppDomain_DomainUnload;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Access the current app domain's proxy.
        /// </summary>
        public static AppDomainProxy CurrentAppDomainProxy
        {
            get { return _appDomainProxy; }
        }
        #endregion

        #region protected methods

        private static void RegisterThread(EngineThread yThread)
        {
            lock (_htexEngineThreadsByManagedID.SyncRoot)
            {
                // Overwrites any entry with the same ID, so the newest wrapper for that ID wins.
                _htexEngineThreadsByManagedID[yThread.ManagedThreadId] = yThread;
            }
        }

        private static void UnRegisterThread(int yManagedThreadID)
        {
            lock (_htexEngineThreadsByManagedID.SyncRoot)
            {
                _htexEngineThreadsByManagedID.Remove(yManagedThreadID);
            }
        }
        #endregion

        #region operators

        /// <summary>
        /// Compares the wrapped Thread by reference. Two nulls are equal; a single null is not
        /// equal to anything.
        /// </summary>
        public static bool operator ==(EngineThread yET, Thread yT)
        {
            if (ReferenceEquals(yET, null) && ReferenceEquals(yT, null)) return true;
            if (!ReferenceEquals(yET, null) && ReferenceEquals(yT, null)) return false;
            if (ReferenceEquals(yET, null) && !ReferenceEquals(yT, null)) return false;

            return ReferenceEquals(yET._managedThread, yT);

        }

        /// <summary>
        /// The reversed and negated forms delegate here, so operand order does not matter.
        /// </summary>
        public static bool operator ==(Thread yT, EngineThread yET)
        {
            return yET == yT;
        }

        public static bool operator !=(EngineThread yET, Thread yT)
        {
            return !(yET == yT);
        }

        public static bool operator !=(Thread yT, EngineThread yET)
        {
            return !(yET == yT);
        }
        #endregion

        #region public static properties & methods

        /// <summary>
        ///     Retourniert den aktuelle(n) <see cref="EngineThread" />
        /// </summary>
        /// <value></value>
        /// <exception cref="KeyNotFoundException">
        ///     falls der aktuelle Thread nicht von einem <see cref="EngineThread" /> gestartet
        ///     wurde.
        /// </exception>
        /// <returns></returns>
        public static EngineThread CurrentEngineThread
        {
            // Finds only threads created through EngineThread or added by CheckThreadRegistered.
            // Call CheckThreadRegistered first for any other thread.
            get { return _htexEngineThreadsByManagedID[Thread.CurrentThread.ManagedThreadId]; }
        }



        /// <summary>
        ///     Gibt oder setzt den Principal-Wert der Windows-Benutzeridentität für den aktuellen
        ///     Thread
        /// </summary>
        /// <value></value>
        public static IPrincipal CurrentPrincipal
        {
            get { return Thread.CurrentPrincipal; }
            set { Thread.CurrentPrincipal = value; }
        }


        /// <summary>
        ///     Ruft den aktuell ausgeführten Thread ab.
        /// </summary>
        /// <returns></returns>
        public static Thread CurrentThread
        {
            get { return Thread.CurrentThread; }
        }

        /// <summary>
        ///     Ruft den aktuellen Kontext des aktuellen vom Common Language Runtime verwalteten
        ///     Thread ab.
        /// </summary>
        /// <returns></returns>
        public static Context CurrentContext
        {
            get { return Thread.CurrentContext; }
        }

        /// <summary>
        ///     Ruft einen Speicherort für die Datenspeicherung im aktuellen Thread unabhängig
        ///     von verwalteten Zuständen ab.
        /// </summary>
        /// <returns></returns>
        public static LocalDataStoreSlot AllocateDataSlot()
        {
            return Thread.AllocateDataSlot();
        }

        /// <summary>
        ///     Fordert einen benannten Datenspeicherort für den gesammten Prozess an.
        /// </summary>
        /// <param name="yName"></param>
        /// <returns></returns>
        public static LocalDataStoreSlot AllocateNamedDataSlot(string yName)
        {
            return Thread.AllocateNamedDataSlot(yName);
        }

        /// <summary>
        ///     Regionsangabe in dem die Codeausführung in einen Bereich mit Ausnahmestatus eingeleitet
        ///     wird
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
        public static void BeginCriticalRegion()
        {
            Thread.BeginCriticalRegion();
        }

        /// <summary>
        ///     Teilt dem Host mit, dass der folgende Code von der Identität des physischen
        ///     Betriebssystemthreads abhängt.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
        public static void BeginThreadAffinity()
        {
            Thread.BeginThreadAffinity();
        }

        /// <summary>
        ///     Signalisiert, dass der aktuell ausgeführte Code eine Ausnahmeanforderung abgeschlossen
        ///     hat.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        public static void EndCriticalRegion()
        {
            Thread.EndCriticalRegion();
        }

        /// <summary>
        ///     Teilt dem Host mit, dass der Code nicht mehr von der Identität des physischen
        ///     Betriebssystemthreads abhängt.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
        public static void EndThreadAffinity()
        {
            Thread.EndThreadAffinity();
        }

        /// <summary>
        ///     Eliminiert einen Speicherort für eine Datenspeicherung aller Threads.
        /// </summary>
        /// <param name="yName"></param>
        public static void FreeNamedDataSlot(string yName)
        {
            Thread.FreeNamedDataSlot(yName);
        }

        /// <summary>
        ///     Ruft die Daten im aktuellen Thread für den angegebenen Speicherort ab
        /// </summary>
        /// <param name="ySlot"></param>
        /// <returns></returns>
        public static Object GetData(LocalDataStoreSlot ySlot)
        {
            return Thread.GetData(ySlot);
        }

        /// <summary>
        ///     Sucht einen benanntenDatenspeicherort ab.
        /// </summary>
        /// <param name="yName"></param>
        /// <returns></returns>
        public static LocalDataStoreSlot GetNamedDataSlot(string yName)
        {
            return Thread.GetNamedDataSlot(yName);
        }

        /// <summary>
        ///     Synchronisiert Speicherzugriffe zwischen Threads.
        /// </summary>
        public static void MemoryBarrier()
        {
            Thread.MemoryBarrier();
        }

        /// <summary>
        ///     Annulliert eine Threadabbruchanforderung für den aktuellen Thread.
        /// </summary>
        public static void ResetAbort()
        {
            Thread.ResetAbort();
        }

        /// <summary>
        ///     Speichert Daten im aktuellen Thread für einen angegebenen Speicherort.
        /// </summary>
        /// <param name="ySlot"></param>
        /// <param name="yData"></param>
        public static void SetData(LocalDataStoreSlot ySlot, Object yData)
        {
            Thread.SetData(ySlot, yData);
        }

        /// <summary>
        ///     Unterbricht den aktuellen Thread für einen angegebenen Zeitraum.
        /// </summary>
        /// <param name="yMillisecondsTimeout"></param>
        public static void Sleep(int yMillisecondsTimeout)
        {
            Thread.Sleep(yMillisecondsTimeout);
        }

        /// <summary>
        ///     Unterbricht den aktuellen Thread für einen angegebenen Zeitraum.
        /// </summary>
        /// <param name="yTimeout"></param>
        public static void Sleep(TimeSpan yTimeout)
        {
            Thread.Sleep(yTimeout);
        }

        /// <summary>
        ///     Bewirkt, dass ein Thread sich eine bestimmte Zeit lang in einem wartenden Zustand
        ///     befindet.
        /// </summary>
        /// <param name="yIterations"></param>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        public static void SpinWait(int yIterations)
        {
            Thread.SpinWait(yIterations);
        }
        #endregion

        /// <summary>
        /// RegisterAppDomain creates this inside the other AppDomain, only to fetch that domain's
        /// static proxy.
        /// </summary>
        [Serializable]
        public class AppDomainProxyReturner : MarshalByRefWithLifetimeManagement
        {
            public AppDomainProxy GetAppDomainProxy()
            {
                return EngineThread._appDomainProxy;
            }
        }

        [Serializable]
        public class AppDomainProxy : MarshalByRefWithLifetimeManagement
        {
            private string _appDomainName = "";

            public AppDomainProxy()
            {
                _appDomainName = AppDomain.CurrentDomain.FriendlyName;
            }

            /// <summary>
            /// Reads the registry of the AppDomain in which this proxy was created.
            /// </summary>
            public EngineThreadInfo[] GetCurrentThreadInfos(bool yCurrentStackTrace)
            {
                return EngineThread.GetCurrentThreadInfos(yCurrentStackTrace);
            }
        }

        #region protected attributes
        private string _startStackTrace = "";
        #endregion

        #region private attributes

        private ThreadPriority _priority = ThreadPriority.Normal;
        private string _name = "";

        private DateTime _created = DateTime.Now;
        private DateTime _lastStarted = DateTime.MinValue;
        private bool _isEngineThread = true;


        #endregion

        #region constructor

        /// <summary>
        /// The third parameter only selects this overload apart from the public (ThreadStart,
        /// Int32) constructor; its value is never read. A non-null thread is wrapped as a foreign
        /// thread, while null creates a new thread.
        /// </summary>
        private EngineThread(Thread yThread, Int32 yMaxStackSize, decimal yPrivateKonstruktorDesignator)
        {
            _maxStackSize = yMaxStackSize;
            if (yThread != null) // 'pseudo thread' to store non-managed threads
            {
                _managedThread = yThread;
                _name = yThread.Name;
                // A foreign thread without a name gets a generated one, e.g. "_NonEngineThread42"
                // for ID 42.
                if (StringHelpers.IsNullOrEmptyTrimmed(_name))
                {
                    _name = string.Format("_NonEngineThread{0}", yThread.ManagedThreadId);
                }
                _priority = yThread.Priority;
                // Foreign threads report MinValue times and a start count of 0, as IsEngineThread
                // documents.
                _created = DateTime.MinValue;
                _lastStarted = DateTime.MinValue;
                _startedCount = 0;
                _isEngineThread = false;
                _managedThreadID = yThread.ManagedThreadId;
            }
            else // 'real' new thread
            {
                // A stack size of 0 or less uses the runtime default.
                if (_maxStackSize > 0)
                {
                    _managedThread = new Thread(WrappingWorkerMethod, _maxStackSize);
                }
                else
                {
                    _managedThread = new Thread(WrappingWorkerMethod);
                }
                // A managed thread ID exists before Start, so the thread can be registered right
                // away.
                _managedThreadID = _managedThread.ManagedThreadId;
            }

            // Registration happens at construction, so a thread that has not been started already
            // appears in the thread lists.
            RegisterThread(this);
        }




        /// <summary>
        ///     Thread mit Threadstart Argumenten erzeugen
        /// </summary>
        /// <param name="yThreadStart"></param>
        /// <returns></returns>
        public EngineThread(ThreadStart yThreadStart)
            : this(yThreadStart, 0)
        {
        }

        /// <summary>
        ///     Thread mit Threadstart Argumenten erzeugen
        /// </summary>
        /// <param name="yThreadStart"></param>
        /// <param name="yMaxStackSize">Setzt ggfs. einen maximalen Stacksize für den Thread</param>
        /// <returns></returns>
        public EngineThread(ThreadStart yThreadStart, Int32 yMaxStackSize)
            : this(null, yMaxStackSize, 0)
        {
            // Set after the chained constructor has registered the thread. The delegate is read
            // only once the thread runs.
            _externalThreadStart = yThreadStart;
        }

        /// <summary>
        ///     Thread mit ThreadParametrizedStart Start Argumenten erzeugen
        /// </summary>
        /// <param name="yThreadStart"></param>
        /// <returns></returns>
        public EngineThread(ParameterizedThreadStart yThreadStart)
            : this(yThreadStart, 0)
        {
        }

        /// <summary>
        ///     Thread mit ThreadParametrizedStart Start Argumenten erzeugen
        /// </summary>
        /// <param name="yThreadStart"></param>
        /// <param name="yMaxStackSize">Setzt ggfs. einen maximalen Stacksize für den Thread</param>
        /// <returns></returns>
        public EngineThread(ParameterizedThreadStart yThreadStart, Int32 yMaxStackSize)
            : this(null, yMaxStackSize, 0)
        {
            _externalParametrizedThreadStart = yThreadStart;
        }
        #endregion

        #region public properties

        /// <returns></returns>
        public string StartStackTrace
        {
            get { return _startStackTrace; }
        }
        /// <summary>
        ///     Gets or sets an System.Threading.ApartmentState value that indicates the apartment
        ///     state of the EngineThread.
        /// </summary>
        public ApartmentState ApartmentState
        {
            get { return _managedThread.GetApartmentState(); }
            set { _managedThread.SetApartmentState(value); }
        }


        /// <summary>
        ///     Ruft eine System.Globalization.CultureInfo des aktuellen Threads ab oder legt diese
        ///     fest.
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get { return _managedThread.CurrentCulture; }
            set { _managedThread.CurrentCulture = value; }
        }

        /// <summary>
        ///     Ruft die aktuelle CultureInfo für die Ressourcenverwaltung dieses Threads ab oder
        ///     legt sie fest.
        /// </summary>
        public CultureInfo CurrentUICulture
        {
            get { return _managedThread.CurrentUICulture; }
            set { _managedThread.CurrentUICulture = value; }
        }


        /// <summary>
        ///     Ruft eine Instanz von <see cref="ExecutionContext" /> ab,  die Informationen über
        ///     verschiedene Kontexte des aktuellen Threads beschreibt.
        /// </summary>
        public ExecutionContext ExecutionContext
        {
            get { return _managedThread.ExecutionContext; }
        }

        /// <summary>
        ///     Ruft den Wert ab, der angibt, ob der EngineThread geplant ist oder
        ///     derzeit ausgeführt wird.
        /// </summary>
        public bool IsAlive
        {
            get { return _managedThread.IsAlive; }
        }

        /// <summary>
        ///     Ruft einen Wert ab, der angibt, ob der EngineThread als Hintergrundthread
        ///     oder Vordergrundthread behandelt wird, oder legt diesen fest.
        /// </summary>
        public bool IsBackground
        {
            get { return _managedThread.IsBackground; }
            set { _managedThread.IsBackground = value; }
        }

        /// <summary>
        ///     Ruft einen Wert ab, der angibt, ob der EngineThread ein Thread
        ///     aus dem verwalteten Threadpool ist.
        /// </summary>
        public bool IsThreadPoolThread
        {
            get { return _managedThread.IsThreadPoolThread; }
        }

        /// <summary>
        ///     Ruft einen ganzzahligen eindeutigen Bezeichner ab, der diesen Thread identifiziert.
        /// </summary>
        public Int32 ManagedThreadId
        {
            get
            {
                if (_managedThread != null)
                    return _managedThread.ManagedThreadId;
                else
                    return _managedThreadID;
            }
        }

        /// <summary>
        ///     Ruft den Namen des <see cref="EngineThread" /> ab oder legt diesen fest.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                // On .NET Framework, Thread.Name can be assigned only once. A second assignment,
                // or one on a foreign thread that already had a name, throws
                // InvalidOperationException.
                _managedThread.Name = value;
            }
        }

        /// <summary>
        /// Gets/Set the ThreadPriority
        /// </summary>
        public ThreadPriority Priority
        {
            get
            {
                // Cached value taken at construction. Changes made directly on the wrapped Thread
                // are not reflected here.
                return _priority;
            }
            set
            {
                _priority = value;
                _managedThread.Priority = value;
            }
        }

        /// <summary>
        ///     Ruft einen Wert ab, der den Ausführungszustand des aktuellen Threads enthält.
        /// </summary>
        public ThreadState ThreadState
        {
            get { return _managedThread.ThreadState; }
        }

        /// <summary>
        /// ruft das verkapselte System.Threading.Thread ab
        /// </summary>
        public Thread ManagedThread
        {
            get { return _managedThread; }
        }

        /// <summary>
        /// gibt den Erstellungszeitpunkt des EngineThreads
        /// </summary>
        public DateTime Created
        {
            get { return _created; }
        }
        /// <summary>
        /// gibt den letzten Startzeitpunkt des EngineThreads
        /// </summary>
        public DateTime LastStarted
        {
            get { return _lastStarted; }
        }
        /// <summary>
        /// gibt zurück, wie oft der Thread gestartet wurde
        /// </summary>
        public int StartedCount
        {
            get { return _startedCount; }
        }

        /// <summary>
        /// gibt zurück, ob dies ein echter <see cref="EngineThread"/> oder ein
        /// nachträglich registrierter fremder Thread ist. Für fremde Threads sind Created
        /// und LastStarted DateTime.MinValue und StartedCount 0
        /// </summary>
        public bool IsEngineThread
        {
            get
            {
                return _isEngineThread;
            }
        }
        #endregion

        #region public methods
        /// <summary>
        ///     Löst eine Threadabbruchausnahme in dem Thread aus.
        /// </summary>
        public void Abort()
        {
            _managedThread.Abort();
        }

        /// <summary>
        ///     Ruft eine Threadabbruchausnahme in dem Thread auf, auf dem diese Methode aufgerufen
        ///     wird, wobei Informationen zum Abbruch des Threads bereitgestellt werden.
        /// </summary>
        /// <param name="stateInfo"></param>
        public void Abort(object stateInfo)
        {
            _managedThread.Abort(stateInfo);
        }

        /// <summary>
        ///     Ruft den Apartmentzustand eines Threads ab.
        /// </summary>
        public ApartmentState GetApartmentState()
        {
            return _managedThread.GetApartmentState();
        }

        /// <summary>
        ///     Ruft einen komprimierten Thread-Stapel ab.
        /// </summary>
        [Obsolete("Thread.GetCompressedStack is no longer supported. Please use the System.Threading.CompressedStack class", false)]
        public CompressedStack GetCompressedStack()
        {
            return _managedThread.GetCompressedStack();
        }

        /// <summary>
        ///     Dient als Hashfunktion für einen bestimmten Typ.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Based on the wrapped Thread, consistent with Equals.
            return _managedThread.GetHashCode();
        }

        /// <summary>
        ///     Bestimmt, ob das angegebe Objekt und das aktuelle Objekt gleich sind.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            var et = obj as EngineThread;
            if (ReferenceEquals(et, null))
            {
                return false;
            }
            // Thread does not overload ==, so this compares the wrapped threads by reference.
            return (_managedThread == et._managedThread);
        }

        /// <summary>
        ///     Unterbricht einen Thread, der sich im WaitSleepJoin-Vorgang befindet.
        /// </summary>
        public void Interrupt()
        {
            _managedThread.Interrupt();
        }

        /// <summary>
        ///     Blockiert den aufrufenden Thread, bis der EngineThread beendet wird.
        /// </summary>
        public void Join()
        {
            _managedThread.Join();
        }

        /// <summary>
        ///     Blockiert den aufrufenden Thread, bis der EngineThread beendet wird oder die Zeit abgelaufen ist.
        /// </summary>
        /// <param name="millisecondsTimeout"></param>
        /// <returns></returns>
        public bool Join(int millisecondsTimeout)
        {
            return _managedThread.Join(millisecondsTimeout);
        }

        /// <summary>
        ///     Blockiert den aufrufenden Thread, bis der EngineThread beendet wird oder die Zeit abgelaufen ist.
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public bool Join(TimeSpan timeout)
        {
            return _managedThread.Join(timeout);
        }

        /// <summary>
        ///     Setzt einen ausgesetzten Thread fort.
        /// </summary>
        [Obsolete("Thread.Resume has been deprecated.  Please use other classes in System.Threading, such as Monitor, Mutex, Event, and Semaphore, to synchronize Threads or protect resources.  http://go.microsoft.com/fwlink/?linkid=14202", false)]
        public void Resume()
        {
            _managedThread.Resume();
        }

        /// <summary>
        ///     Legt einen Apartmentzustand vor dem Starten des Threads fest.
        /// </summary>
        /// <param name="state"></param>
        public void SetApartmentState(ApartmentState state)
        {
            _managedThread.SetApartmentState(state);
        }

        /// <summary>
        ///     Wendet den Stapel an, der zuvor mit Thread.GetCompressedStack() komprimiert wurde.
        /// </summary>
        /// <param name="stack"></param>
        [Obsolete("Thread.SetCompressedStack is no longer supported. Please use the System.Threading.CompressedStack class", false)]
        public void SetCompressedStack(CompressedStack stack)
        {
            _managedThread.SetCompressedStack(stack);
        }

        /// <summary>
        ///     Steuert die Threadausführung.
        /// </summary>
        public void Start()
        {
            _lastStarted = DateTime.Now;
            _startedCount++;
            // Cleared, so a ParameterizedThreadStart started through this overload receives null.
            _startParameter = null;
            // A Thread can be started only once. A second Start throws ThreadStateException.
            _managedThread.Start();
            // Recorded on the calling thread after Start, so it shows where the thread was started
            // from.
            _startStackTrace = ExceptionInfo.GetStackTrace();
        }

        /// <summary>
        ///     Steuert die Threadausführung mit Startparametern
        /// </summary>
        /// <param name="parameter">
        ///     Für die Threadausführung verwendetes Objekt.
        /// </param>
        public void Start(object parameter)
        {
            _lastStarted = DateTime.Now;
            _startedCount++;
            _startParameter = parameter;
            // The parameter travels through _startParameter, because the wrapped thread runs the
            // parameterless WrappingWorkerMethod.
            _managedThread.Start();
            _startStackTrace = ExceptionInfo.GetStackTrace();
        }

        /// <summary>
        ///     Unterbricht einen Thread. Wenn der Thread bereits unterbrochen wurde, hat dieser
        ///     Aufruf keine Auswirkung.
        /// </summary>
        [Obsolete("Thread.Suspend has been deprecated.  Please use other classes in System.Threading, such as Monitor, Mutex, Event, and Semaphore, to synchronize Threads or protect resources.  http://go.microsoft.com/fwlink/?linkid=14202", false)]
        public void Suspend()
        {
            _managedThread.Suspend();
        }

        /// <summary>
        ///     Legt einen Apartmentzustand vor dem Starten des Threads fest.
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public bool TrySetApartmentState(ApartmentState state)
        {
            return _managedThread.TrySetApartmentState(state);
        }
        #endregion

        #region protected methods

        #region private methods

        private void WrappingWorkerMethod()
        {
            try
            {
                if (_externalThreadStart != null)
                {
                    // DynamicInvoke wraps exceptions from the delegate in
                    // TargetInvocationException. The log therefore shows that wrapper, with the
                    // original exception as its inner exception.
                    _externalThreadStart.DynamicInvoke();
                }
                else if (_externalParametrizedThreadStart != null)
                {
                    _externalParametrizedThreadStart.DynamicInvoke(_startParameter);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged instead of propagated, so they do not end the process. A
                // ThreadAbortException is still re-raised by the runtime when the catch block
                // ends.
                DebugLogE.WriteLine(_logChannelUnhandledThreadException, new ExceptionInfo(ex));
            }
            finally
            {
                // Runs on every exit, normal or exceptional, so the thread always leaves the
                // registry when its method ends.
                InternallyTidyUp();
            }
        }

        /// <summary>
        ///     Schreibt Infos ueber den EngineThread aud dem ueber yLogchannel aufrufbarem debugLog
        /// </summary>
        /// <param name="yLogChannel"></param>
        public void DebugLogInfo(DebugLog.LogChannel yLogChannel)
        {
            DebugLogI.WriteLine(yLogChannel, "Thread {0}: \"{1}\", Priority={2}, State={3}, IsBackground={4}, Apartment={5}",
                                                this.ManagedThreadId, this.Name, this.Priority, this.ThreadState, this.IsBackground, this.ApartmentState);
        }

        private void InternallyTidyUp()
        {
            // Dropping the delegates and the parameter lets the objects they reference be
            // collected while this wrapper is still held.
            _externalThreadStart = null;
            _externalParametrizedThreadStart = null;
            _startParameter = null;
            // This is the only call to UnRegisterThread, and it runs only for threads created by
            // the public constructors. Entries added by CheckThreadRegistered stay in the
            // registry.
            UnRegisterThread(_managedThreadID);
        }
        #endregion
        #endregion

    }
}
