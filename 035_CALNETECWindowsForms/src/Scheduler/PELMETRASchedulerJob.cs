/*
 * Defines a scheduler job along with a filter and event-argument types for job collections. A job
 * runs as a state machine: QueueFirstExecution sets the first NextExecution from the start time
 * and interval, PrepareForExecution marks a run as started, and ApplyExecutionResult records the
 * outcome and decides, by job type, flags and result, whether to queue again, suspend or complete.
 * DateTime.MinValue stands for "no time" in every timestamp field, and NextExecution is MinValue
 * whenever the job is not queued. Jobs order by active flag, then by NextExecution. The filter
 * matches jobs on the active flag, name, class, type, state and result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALNETEC.Common;
using System.ComponentModel;
namespace CALNETEC.Windows.Forms.Scheduler
{
    [Serializable()]
    public class PELMETRASchedulerJob : IIDTaintedObject, IComparable<PELMETRASchedulerJob>
    {
        /// <summary>
        /// Single job: the interval is TimeSpan.Zero and yStartTime is the moment it becomes due.
        /// </summary>
        public static PELMETRASchedulerJob CreateSingleExecutionJob(string yClassName, string yJobName, DateTime yStartTime, Action yExecuteASync=null,bool yActive = true)
        {

            return new PELMETRASchedulerJob(yClassName, yJobName, PELMETRASchedulerJobType.SingleExecution, PELMETRASchedulerJobFlags.None, yStartTime, TimeSpan.Zero, yExecuteASync,yActive);
        }
        /// <summary>
        /// No start time is given, so StartInitial is MinValue, which QueueFirstExecution reads as
        /// "start now" and then queues one interval later.
        /// </summary>
        public static PELMETRASchedulerJob CreateRepeatedJob(string yClassName, string yJobName, TimeSpan yInterval, Action yExecuteASync = null, bool yActive = true)
        { 
            return new PELMETRASchedulerJob(yClassName, yJobName, PELMETRASchedulerJobType.RepeatedExecution, PELMETRASchedulerJobFlags.None,DateTime.MinValue, yInterval, yExecuteASync,yActive);
        }
        public static PELMETRASchedulerJob CreateRepeatedJob(string yClassName, string yJobName, PELMETRASchedulerJobFlags yFlags, TimeSpan yInterval, Action yExecuteASync = null, bool yActive = true)
        {
            return new PELMETRASchedulerJob(yClassName, yJobName, PELMETRASchedulerJobType.RepeatedExecution,yFlags, DateTime.MinValue, yInterval, yExecuteASync, yActive);
        }
        public static PELMETRASchedulerJob CreateRepeatedJob(string yClassName, string yJobName, PELMETRASchedulerJobFlags yFlags, DateTime yStartTime, TimeSpan yInterval, Action yExecuteASync = null, bool yActive = true)
        {
            return new PELMETRASchedulerJob(yClassName, yJobName, PELMETRASchedulerJobType.RepeatedExecution, yFlags, yStartTime, yInterval, yExecuteASync,yActive);
        }

        /// <summary>
        /// Keeps the input order; a null array throws, and a null element throws
        /// NullReferenceException on the Name read.
        /// </summary>
        public static string[] GetNamesArray(PELMETRASchedulerJob[] jobs)
        {
            List<string> _names = new List<string>();
            foreach (PELMETRASchedulerJob _job in jobs)
            {
                _names.Add(_job.Name);
            }
            return _names.ToArray();
        }
        public static string GetNamesList(PELMETRASchedulerJob[] jobs)
        {
            return CommaSeparated.GetList(GetNamesArray(jobs));
        }

        /// <summary>
        /// Inactive jobs sort before active ones; active jobs sort by NextExecution. When both are
        /// inactive they compare as equal.
        /// </summary>
        int IComparable<PELMETRASchedulerJob>.CompareTo(PELMETRASchedulerJob other)
        {
            if (!Active)
            {
                return other.Active ? -1 : 0;
            }
            if (!other.Active)
            {
                return 1;
            }
            return NextExecution.CompareTo(other.NextExecution);
        }

        /// <summary>
        /// Internal, so outside code builds jobs through the static factory methods; the delegate
        /// may be null and can be set later with SetDelegateToExecute.
        /// </summary>
        internal PELMETRASchedulerJob(string yClassName, string yJobName, PELMETRASchedulerJobType yTyp, PELMETRASchedulerJobFlags yFlags, DateTime yStartTime, TimeSpan yInterval, Action yExecuteASync=null ,bool yActive = true)
        {
            _className = yClassName;
            _jobName = yJobName;

            _typ = yTyp;
            _flags = yFlags;
            _startInitial = yStartTime;
            _interval = yInterval;

            _executeASync = yExecuteASync;

            _active = yActive;
        }

        public void SetDelegateToExecute(Action yExecuteASync)
        {
            _executeASync = yExecuteASync;
        }

        /// <summary>
        /// Starts a run: records the start time, resets LastCompletion to MinValue so
        /// LastExecutionIn reads zero while running, clears NextExecution, counts the run and sets
        /// State to Running with an Undefined result.
        /// </summary>
        public void PrepareForExecution(DateTime yStartTime)
        {
            LastExecution = yStartTime;
            LastCompletion = DateTime.MinValue;
            NextExecution = DateTime.MinValue;

            ExecutionCount++;
            State = PELMETRASchedulerJobState.Running;
            Result = PELMETRASchedulerJobResult.Undefined;
        }

        private PELMETRASchedulerJobType _typ;
        private PELMETRASchedulerJobFlags _flags;
        private PELMETRASchedulerJobState _state;
        private PELMETRASchedulerJobResult _result;
        private Action _executeASync;
        private int _executionCount;
        private int _executionErrors = 0;
        private bool _active = true;
        /// <summary>
        /// A fresh Guid per job; JobIDs in the event args and the ID property expose it.
        /// </summary>
        private Guid _id = Guid.NewGuid();
        private string _jobName = "";
        private string _className = "";
        private DateTime _startInitial = DateTime.MinValue;
        private TimeSpan _interval = TimeSpan.Zero;
        /// <summary>
        /// Per-job context and name/value pairs; each job gets its own instances, and the
        /// getter-only properties below hand out these same objects.
        /// </summary>
        private PELMETRAHashTableContext _CTX = new PELMETRAHashTableContext();
        private PELMETRANameObjectPairCollection _NOPs = new PELMETRANameObjectPairCollection();
        private DateTime _lastExecution = DateTime.MinValue;
        private DateTime _lastCompletion = DateTime.MinValue;
        /// <summary>
        /// MinValue here means not queued; NextExecutionIn and the Idle/Completed transitions
        /// depend on that.
        /// </summary>
        private DateTime _nextExecution = DateTime.MinValue;


        public bool IsSingle { get { return _typ == PELMETRASchedulerJobType.SingleExecution; } }
        public bool IsSeries { get { return _typ == PELMETRASchedulerJobType.RepeatedExecution; } }


        /// <summary>
        /// Works out the first due time; a start in the future is queued as given, while a past or
        /// missing start leaves a single job Idle and gives a series one more interval.
        /// </summary>
        public void QueueFirstExecution(DateTime yNow)
        {
            DateTime _start = this._startInitial;

            if (_start == DateTime.MinValue)
            {
                _start = yNow;
            }

            if (_start <= yNow)
            {
                this.NextExecution = DateTime.MinValue;
                this.State = PELMETRASchedulerJobState.Idle;

                // Only one interval is added, so a series whose start lies more than one interval
                // back stays Idle; e.g. start 10:00, interval 15 min, now 10:20 gives 10:15, which
                // is not after now, so nothing is queued.
                if (this.IsSeries)
                {
                    _start = _start.Add(this.Interval);
                    if (_start > yNow)
                    {
                        this.NextExecution = _start;
                        this.State = PELMETRASchedulerJobState.Queued;
                    }
                }
            }
            else
            {
                this.NextExecution = _start;
                this.State = PELMETRASchedulerJobState.Queued;
            }
        }
        /// <summary>
        /// A series becomes due one interval after yNow; a single job is queued for yNow, i.e. due
        /// at once.
        /// </summary>
        public void QueueNextExecution(DateTime yNow)
        {
            if (this.IsSeries)
            {
                this.NextExecution = yNow.Add(this.Interval);
            }
            else
            {
                this.NextExecution = yNow;
            }
            this.State = PELMETRASchedulerJobState.Queued;
        }
        /// <summary>
        /// Queues for yNow whatever the job type or interval.
        /// </summary>
        public void ForceNextExecution(DateTime yNow)
        {
            this.NextExecution = yNow;
            this.State = PELMETRASchedulerJobState.Queued;
        }
        /// <summary>
        /// Leaves the job Idle with no next time; yNow is not used.
        /// </summary>
        public void SuspendExecution(DateTime yNow)
        {
            this.NextExecution = DateTime.MinValue;
            this.State = PELMETRASchedulerJobState.Idle;
        }
        /// <summary>
        /// Terminal state; yNow is not used and NextExecution is cleared.
        /// </summary>
        public void CompleteExecution(DateTime yNow)
        {
            this.NextExecution = DateTime.MinValue;
            this.State = PELMETRASchedulerJobState.Completed;
        }

        /// <summary>
        /// Finishes a run: stores the end time and result, counts errors, then picks the next
        /// state; e.g. a repeated job with a 5 min interval ending Success at 12:00 is queued for
        /// 12:05.
        /// </summary>
        public void ApplyExecutionResult(DateTime yEndTime, PELMETRASchedulerJobResult yResult)
        {
            this.LastCompletion = yEndTime;
            // Idle is only a transient value; every handled branch below replaces it with
            // Completed, Queued or Idle again through the helper methods.
            this.State = PELMETRASchedulerJobState.Idle;
            this.Result = yResult;
            if (yResult == PELMETRASchedulerJobResult.Error)
            {
                ExecutionErrors++;
            }

            switch (this.Typ)
            {
                // A single job completes after any result, Error included.
                case PELMETRASchedulerJobType.SingleExecution:
                    this.CompleteExecution(yEndTime);
                    break;
                case PELMETRASchedulerJobType.RepeatedExecution:
                    switch (yResult)
                    {
                        // A Completed result re-queues unless RepeatOnSuccessOnly is set, in which
                        // case the series is suspended.
                        case PELMETRASchedulerJobResult.Completed:
                            if (!this.Flags.HasFlag(PELMETRASchedulerJobFlags.RepeatOnSuccessOnly))
                            {
                                this.QueueNextExecution(yEndTime);
                            }
                            else
                            {
                                this.SuspendExecution(yEndTime);
                            }
                            break;


                        case PELMETRASchedulerJobResult.Undefined:
                        case PELMETRASchedulerJobResult.Skipped:
                        case PELMETRASchedulerJobResult.Success:
                            this.QueueNextExecution(yEndTime);
                            break;

                        // An Error result suspends the series unless RepeatOnCompletion is set.
                        case PELMETRASchedulerJobResult.Error:
                            if (this.Flags.HasFlag(PELMETRASchedulerJobFlags.RepeatOnCompletion))
                            {
                                this.QueueNextExecution(yEndTime);
                            }
                            else
                            {
                                this.SuspendExecution(yEndTime);
                            }
                            break;
                    }
                    break;
            }
        }

        public Guid ID { get { return this._id; } }

        public override string ToString()
        {
            return GetFormatted();
        }
        public string GetFormatted()
        {
            string strActive = Active ? "x" : "-";
            string strLast = CALNETEC.Common.PELMETRAFormatHelpers.TimeFormattedLongZ(LastExecution, "-");
            string strNext = CALNETEC.Common.PELMETRAFormatHelpers.TimeFormattedLongZ(NextExecution, "-");

            // Produces text such as "[x]JobA #3 Last:… Next:…", with "x" for active and "-" for
            // inactive, and times formatted by the shared helper with "-" as its fallback
            // argument.
            return string.Format(string.Format("[{0}]{1} #{2} Last:{3} Next:{4}", strActive,Name,ExecutionCount, strLast, strNext));
        }
        public string Name { get { return _jobName; } internal set { _jobName = value; } }
        public string ClassName { get { return _className; } set { _className = value; } }
        public PELMETRASchedulerJobType Typ { get { return this._typ; } internal set { _typ = value; } }
        public PELMETRASchedulerJobState State { get { return this._state; } internal set { _state = value; } }
        public PELMETRASchedulerJobFlags Flags { get { return this._flags; } internal set { _flags = value; } }
        public TimeSpan Interval { get { return _interval; } internal set { _interval = value; } }
        public int ExecutionCount { get { return this._executionCount; } internal set { _executionCount = value; } }
        public int ExecutionErrors { get { return _executionErrors; } internal set { _executionErrors = value; } }
        public DateTime LastExecution  { get { return this._lastExecution; } internal set { _lastExecution = value; } }
        public DateTime LastCompletion { get { return this._lastCompletion; } internal set { _lastCompletion = value; } }
        /// <summary>
        /// Zero when the completion time is before the start, which is the case during a run,
        /// because PrepareForExecution resets LastCompletion to MinValue.
        /// </summary>
        public TimeSpan LastExecutionIn { get { if (_lastCompletion >= _lastExecution) { return _lastCompletion.Subtract(_lastExecution); } return TimeSpan.Zero; } }
        public bool Active { get { return this._active; } internal set { _active = value; } }
        public DateTime NextExecution { get { return this._nextExecution; } internal set { _nextExecution = value; } }
        /// <summary>
        /// Zero for times in the past and for MinValue; DateTime.Now is read twice, so the result
        /// is measured slightly after the check.
        /// </summary>
        public TimeSpan NextExecutionIn { get { if (_nextExecution >= DateTime.Now) { return _nextExecution.Subtract(DateTime.Now); } return TimeSpan.Zero; } }


        public Action ExecuteASync { get { return this._executeASync; } internal set { _executeASync = value; } }
        public PELMETRASchedulerJobResult Result { get { return this._result; } internal set { _result = value; } }

        public PELMETRAHashTableContext CTX { get { return this._CTX; } }
        public PELMETRANameObjectPairCollection NOPs { get { return this._NOPs; } }
        /// <summary>
        /// Returns the named value cast to T, or yDefault when the name is missing, the value is
        /// null, the cast fails or the cast yields null.
        /// </summary>
        public T NOPValueAs<T>(string yName,T yDefault)
        {
            if (NOPs.Contains(yName))
            {
                if(NOPs[yName].Value==null)
                {
                    return yDefault;
                }

                try
                {
                    object _obj = NOPs[yName].Value;
                    // This is a cast, not a conversion, so a boxed int read as long throws here,
                    // is caught below, and yDefault is returned.
                    T _value = (T)_obj;
                    return _value==null ? yDefault : _value;
                }
                catch
                {

                }
            }
            return yDefault;
        }

        public DateTime StartInitial { get { return _startInitial; } internal set { _startInitial = value; } }
    }
    /// <summary>
    /// Criteria for selecting jobs; an Undefined active state and empty type, state and result
    /// lists place no restriction.
    /// </summary>
    [Serializable()]
    public class PELMETRASchedulerJobFilter
    {
        private ThreeState _active = ThreeState.Undefined;
        private Filter.PELMETRATextFilter _names = new Filter.PELMETRATextFilter(true, false);
        private Filter.PELMETRATextFilter _classes = new Filter.PELMETRATextFilter(true, false);
        private List<PELMETRASchedulerJobType> _types = new List<PELMETRASchedulerJobType>();
        private List<PELMETRASchedulerJobState> _states = new List<PELMETRASchedulerJobState>();
        private List<PELMETRASchedulerJobResult> _results = new List<PELMETRASchedulerJobResult>();

        /// <summary>
        /// Empty name and class strings are still added to the text filters; how an empty entry
        /// matches depends on PELMETRATextFilter.
        /// </summary>
        public PELMETRASchedulerJobFilter(ThreeState yActive=ThreeState.Undefined, string yName="",string yClassName="")
        {
            _active = yActive;
            _names.Add(yName);
            _classes.Add(yClassName);
        }
        /// <summary>
        /// A no-argument call binds here by C# overload rules, so the text filters start with no
        /// entries, unlike the defaulted constructor above.
        /// </summary>
        public PELMETRASchedulerJobFilter()
        {

        }
        /// <summary>
        /// Resets the active state and both text filters; the Types, States and Results lists keep
        /// their entries.
        /// </summary>
        public void Clear()
        {
            _active = ThreeState.Undefined;
            _names.Clear();
            _classes.Clear();
        }
        /// <summary>
        /// Looks only at the active state and the two text filters, not at the Types, States or
        /// Results lists.
        /// </summary>
        public bool IsSpecified()
        {
            return (_active != ThreeState.Undefined || _names.Count > 0 || _classes.Count > 0);
        }
        public bool Matches(PELMETRASchedulerJob yJob)
        {
            return Matches(this, yJob);
        }

        /// <summary>
        /// Each check that fails returns false at once, in order: active flag, name, class, type,
        /// state, result; a job passing all of them matches.
        /// </summary>
        public static bool Matches(PELMETRASchedulerJobFilter yFilter,PELMETRASchedulerJob yJob)
        {
            switch(yFilter.Active)
            {
                case ThreeState.Yes:
                    if (!yJob.Active)
                    {
                        return false;
                    }
                    break;
                case ThreeState.No:
                    if (yJob.Active)
                    {
                        return false;
                    }
                    break;
            }

            if (!yFilter.Names.Matches(yJob.Name, true))
            {
                return false;
            }
            if (!yFilter.Classes.Matches(yJob.ClassName, true))
            {
                return false;
            }
            // An empty list skips the check, so only a non-empty list can reject a job.
            if (yFilter.Types.Count > 0)
            {
                if (!yFilter.Types.Contains(yJob.Typ))
                {
                    return false;
                }
            }
            if (yFilter.States.Count > 0)
            {
                if (!yFilter.States.Contains(yJob.State))
                {
                    return false;
                }
            }
            if (yFilter.Results.Count > 0)
            {
                if (!yFilter.Results.Contains(yJob.Result))
                {
                    return false;
                }
            }

            return true;

        }


        public ThreeState Active { get { return this._active; } set { _active = value; } }
        public Filter.PELMETRATextFilter Names { get { return this._names; } }
        public Filter.PELMETRATextFilter Classes { get { return _classes; } }
        public List<PELMETRASchedulerJobType> Types { get { return _types; } }
        public List<PELMETRASchedulerJobState> States { get { return _states; } }
        public List<PELMETRASchedulerJobResult> Results { get { return _results; } }


    }

    /// <summary>
    /// Arguments for a single job event; as HandledEventArgs they carry a Handled flag that
    /// handlers can set, and TickNumber is set only through the internal constructor or its setter.
    /// </summary>
    public class PELMETRASchedulerJobEventArgs : HandledEventArgs
    {
        private PELMETRASchedulerJob _job;
        private int _tickNumber;
        public PELMETRASchedulerJobEventArgs(PELMETRASchedulerJob yJob)
        {
            _job = yJob;
        }
        internal PELMETRASchedulerJobEventArgs(PELMETRASchedulerJob yJob, int yTickNumber)
        {
            _job = yJob;
            _tickNumber = yTickNumber;
        }
        public PELMETRASchedulerJob Job { get { return this._job; } }
        public int TickNumber { get { return _tickNumber; } set { _tickNumber = value; } }
    }
    public class PELMETRASchedulerJobsEventArgs : EventArgs
    {
        private List<PELMETRASchedulerJob> _jobs = new List<PELMETRASchedulerJob>();

        /// <summary>
        /// Copies the array's elements into a new list, so later changes to the array are not seen;
        /// a null array throws.
        /// </summary>
        public PELMETRASchedulerJobsEventArgs(PELMETRASchedulerJob[] yJobs)
        {
            _jobs.AddRange(yJobs);
        }
        public List<PELMETRASchedulerJob> Jobs { get { return this._jobs; } }
    }

    public class PELMETRASchedulerJobNamesEventArgs : EventArgs
    {
        private List<PELMETRASchedulerJob> _jobs = new List<PELMETRASchedulerJob>();
        private String _operation = "";

        public PELMETRASchedulerJobNamesEventArgs(String yOperation, params PELMETRASchedulerJob[] yJobs)
        {
            _operation = yOperation;
            _jobs.AddRange(yJobs);
        }

        public String Operation { get { return this._operation; } }
        /// <summary>
        /// Both projections are lazy and read the live Jobs list, so jobs added to it later appear
        /// in later enumerations.
        /// </summary>
        public IEnumerable<String> JobNames { get { return _jobs.Select(x => x.Name); } }
        public IEnumerable<Guid> JobIDs { get { return _jobs.Select(x => x.ID); } }


        public List<PELMETRASchedulerJob> Jobs { get { return this._jobs; } }
    }


}
