using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using ThreadState = System.Threading.ThreadState;

namespace CALNETEC.Common
{
    /// <summary>
    ///     Dient zum Informationstausch ueber einen <see cref="EngineThread" />
    /// </summary>
    [Serializable]
    public class EngineThreadInfo : IComparable<EngineThreadInfo>
    {
        /// <summary>
        /// Serializable, so copies can be returned from other AppDomains. All values are captured
        /// at construction and do not follow the thread afterwards.
        /// </summary>
        private int _managedThreadId;
        private string _name;
        private string _startStackTrace;
        private ThreadPriority _priority;
        private DateTime _created;
        private DateTime _lastStarted;
        private int _startedCount;
        private string _appDomainName;
        private string _currentStackTrace;
        private ThreadState _state;
        private bool _isEngineThread;


        /// <summary>
        /// akuellen StackTrace des Threads. UNGETESTET!!!
        /// </summary>
        /// <param name="yThread"></param>
        /// <returns></returns>
        public static string GetCurrentStacktrace(Thread yThread)
        {
            var ctrace = "";
            var stopped = false;

            try
            {
                // The thread is suspended only if it is another thread and not already suspended;
                // suspending the current thread would stop this method itself.
                if ((yThread.ThreadState & ThreadState.Suspended) != ThreadState.Suspended
                    && (yThread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId))
                {
                    yThread.Suspend();
                    stopped = true;
                }
                // On .NET Framework, StackTrace(Thread, bool) needs the target thread suspended.
                // Any failure, including a null thread, returns the error text instead of a trace.
                var tr = new StackTrace(yThread, true);
                ctrace = tr.ToString();
            }
            catch (Exception ex)
            {
                ctrace = string.Format("Fehler beim Ermitteln des aktuellen StackTrace: {0}", ex.Message);
            }
            finally
            {
                // Resumes only a thread this method suspended itself, so a thread that was already
                // suspended stays suspended.
                if (stopped)
                {
                    try
                    {
                        yThread.Resume();
                    }
                    catch
                    {
                    }
                }
            }
            return ctrace;
        }

        /// <summary>
        /// akuellen StackTrace des EngineThreads. UNGETESTET!!!
        /// </summary>
        /// <param name="yThread"></param>
        /// <returns></returns>
        public static string GetCurrentStacktrace(EngineThread yThread)
        {
            return GetCurrentStacktrace(yThread.ManagedThread);
        }

        /// <summary>
        /// erzeugt ein EngineThreadInfo-Objekt aus Defaultwerten
        /// </summary>
        public EngineThreadInfo()
        {
            _managedThreadId = 0;
            _name = "";
            _startStackTrace = "";
            _currentStackTrace = "";
            _priority = ThreadPriority.Normal;
            _isEngineThread = false;
        }

        /// <summary>
        ///     erzeugt ein EngineThreadInfo-Objekt
        /// </summary>
        /// <param name="yET"></param>
        public EngineThreadInfo(EngineThread yET)
        {
            // yET must not be null; the values are copied once.
            _managedThreadId = yET.ManagedThreadId;
            _name = yET.Name;
            _startStackTrace = yET.StartStackTrace;
            _priority = yET.Priority;
            _created = yET.Created;
            _lastStarted = yET.LastStarted;
            _startedCount = yET.StartedCount;
            // Taken in the AppDomain that builds the info. That is the thread's own domain,
            // because other domains build their infos through their proxy.
            _appDomainName = AppDomain.CurrentDomain.FriendlyName;
            // Left empty unless the (EngineThread, bool) constructor requests a trace.
            _currentStackTrace = "";
            _state = yET.ThreadState;
            _isEngineThread = yET.IsEngineThread;
        }

        /// <summary>
        ///     erzeugt ein EngineThreadInfo-Objekt
        /// </summary>
        /// <param name="yET">uebergeordneter EngineThread</param>
        /// <param name="yCurrentStacktrace">wenn true, dann wird der aktuelle StackTrace des Threads gelesen.</param>
        public EngineThreadInfo(EngineThread yET, bool yCurrentStacktrace)
            : this(yET)
        {
            if (yCurrentStacktrace)
            {
                _currentStackTrace = GetCurrentStacktrace(yET.ManagedThread);
            }
        }


        /// <summary>
        ///     Ein ganzzahliger eindeutiger Bezeichner dieses (bzw. der TheradId des <see cref="EngineThread">EngineThreads</see>)
        ///     Threads.
        /// </summary>
        public int ManagedThreadId
        {
            get { return _managedThreadId; }
        }

        /// <summary>
        ///     Name des <see cref="EngineThread">EngineThreads</see>
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        ///     Stacktrace der Startmethode des <see cref="EngineThread">EngineThreads</see>
        /// </summary>
        public string StartStackTrace
        {
            get { return _startStackTrace; }
        }

        /// <summary>
        ///     Aktuelle Threadausführungspriorität des  <see cref="EngineThread">EngineThreads</see>
        /// </summary>
        public ThreadPriority Priority
        {
            get { return _priority; }
        }

        /// <summary>
        ///     Zeitpunkt der Erstellung diese <see cref="EngineThread">EngineThreads</see>
        /// </summary>
        public DateTime Created
        {
            get { return _created; }
        }

        /// <summary>
        ///     Zeitpunkt des letztenStarts des  <see cref="EngineThread">EngineThreads</see>
        /// </summary>
        public DateTime LastStarted
        {
            get { return _lastStarted; }
        }

        /// <summary>
        ///     Anzahl der bisherigen Starts des  <see cref="EngineThread">EngineThreads</see>
        /// </summary>
        public int StartedCount
        {
            get { return _startedCount; }
        }

        /// <summary>
        ///     AppDomainName, in der sich  <see cref="EngineThread">EngineThreads</see> befindet.
        /// </summary>
        public string AppDomainName
        {
            get { return _appDomainName; }
        }

        /// <summary>
        ///     aktueller Stacktrace des Threads
        /// </summary>
        public string CurrentStackTrace
        {
            get { return _currentStackTrace; }
        }

        /// <summary>
        ///     enthält den Ausführungszustand des Threads
        /// </summary>
        public ThreadState State
        {
            get { return _state; }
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

        /// <summary>
        /// schreibt die Infos über den <see cref="EngineThread"/> ins DebugLog
        /// </summary>
        /// <param name="yLogChannel"></param>
        public void WriteToDebugLog(DebugLog.LogChannel yLogChannel)
        {
            // einrücken der StackTrace-Zeilen
            var sp = new string(' ', 12);
            var stb = new StringBuilder();
            // The start stack trace goes through StringHelpers.FormatInMehrereZeilen with width
            // 80, and each resulting piece is indented by 12 spaces.
            foreach (var s in StringHelpers.FormatInMehrereZeilen(_startStackTrace, 80))
            {
                stb.AppendFormat("{0}{1}", sp, s);
            }

            // Padding to 11, 50 and 20 characters keeps ID, name and priority aligned across
            // entries.
            DebugLogI.WriteLine(yLogChannel, "EngineThread *******\r\n{0} {1} {2} Created: {3} Started: {4}[{5}]\r\n{6}",
                StringHelpers.PadLeft(_managedThreadId.ToString(), 11),
                StringHelpers.PadRight(_name, 50),
                StringHelpers.PadRight(_priority.ToString(), 20),
                _created,
                _lastStarted,
                _startedCount,
                stb.ToString());
        }

        #region IComparable-Member

        /// <summary>
        /// implements <see cref="IComparable{EngineThreadInfo}" />
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(EngineThreadInfo other)
        {
            // Any info sorts after null.
            if (other == null) return 1;

            // Sort order is name first, then thread ID for equal names. The name comparison is
            // culture-sensitive.
            var result = _name.CompareTo(other._name);
            if (result == 0)
            {
                result = _managedThreadId.CompareTo(other._managedThreadId);
            }
            return result;
        }

        #endregion
    }
}
