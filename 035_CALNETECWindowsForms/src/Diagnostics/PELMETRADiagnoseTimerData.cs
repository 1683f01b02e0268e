/*
 * Holds the measurements of one named stopwatch: start and stop times of the latest round and of
 * the whole run, the last and the summed elapsed time, the number of starts, and option flags that
 * the Is… properties read. Apart from Name, nothing here writes the state except ResetTimer and
 * the copy made in GetTimerData; the fields are protected, so derived classes can fill them. The
 * static GetFormatted turns a TimeSpan into text with hour, minute or second precision. The
 * instance formatters build one-line log texts, using live values from DateTime.Now while the
 * timer runs and the stored values otherwise.
 */
using System;
using System.Threading;
using System.Runtime;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Diagnostics
{
    /// <summary>
    /// Timer-Stoppdaten.
    /// </summary>
    [Serializable()]
    public class PELMETRADiagnoseTimerData : INamedObject
    {
        /// <summary>
        /// Flag set that IsAutoLog, IsDebugLog and the other Is… properties test with HasFlag; None
        /// by default, and no setter for it exists here.
        /// </summary>
        protected PELMETRADiagnoseTimerOptions _options = PELMETRADiagnoseTimerOptions.None;
        protected string _name = "";
        protected string _startDescription = "";
        protected string _stopDescription = "";
        /// <summary>
        /// Decides in GetFormatted(string) whether the elapsed and end times come from the stored
        /// fields or are computed live from DateTime.Now.
        /// </summary>
        protected bool _running = false;
        /// <summary>
        /// Set by ResetTimer and copied by GetTimerData; nothing else in this class reads it.
        /// </summary>
        protected bool _resetted = false;

        /// <summary>
        /// First start and last stop span all rounds, while _start and _stop cover only the latest
        /// round; DateTime.MinValue is the value after construction and after ResetTimer.
        /// </summary>
        protected System.DateTime _firstStart = DateTime.MinValue;
        protected System.DateTime _lastStop = DateTime.MinValue;

        protected System.DateTime _start = DateTime.MinValue;
        protected System.DateTime _stop = DateTime.MinValue;
        protected System.TimeSpan _elapsedLast = TimeSpan.Zero;
        protected System.TimeSpan _elapsedTotal = TimeSpan.Zero;
        /// <summary>
        /// Divisor for ElapsedAverage and ElapsedAverageFormatted; a value of zero makes both
        /// return the total unchanged.
        /// </summary>
        protected int _countStarts = 0;

        /// <summary>
        /// TimeSpan formatieren.
        /// </summary>
        /// <param name="yTS"></param>
        /// <param name="yDecimals"></param>
        /// <returns></returns>
        public static string GetFormatted(TimeSpan yTS, int yDecimals = 4)
        {
            // Adding the span to DateTime.MinValue lets DateTime custom format strings render it;
            // a negative span would put the result below MinValue and throws
            // ArgumentOutOfRangeException.
            DateTime dt = DateTime.MinValue.Add(yTS);
            // One 'f' per decimal place, so 4 gives "ffff"; 0 leaves the format ending in a bare
            // comma, and more than seven 'f' characters make ToString throw FormatException.
            string s = "".PadRight(yDecimals, 'f');
            // Only the Hours and Minutes components pick the format: 1 h 2 min 3.5 s with 4
            // decimals gives "01:02:03,5000", 2 min 3.5 s gives "02:03,5000", and 3.5 s gives
            // "03,5000".
            if (yTS.Hours != 0)
            {
                return dt.ToString("HH:mm:ss," + s);
            }
            else if (yTS.Minutes != 0)
            {
                return dt.ToString("mm:ss," + s);
            }
            else
            {
                return dt.ToString("ss," + s);
            }
        }
        /// <summary>
        /// Öffentlicher,leerer Konstruktor.
        /// </summary>
        public PELMETRADiagnoseTimerData()
            : base()
        {
        }
        /// <summary>
        /// Timerdaten als neues Objekt übergeben.
        /// </summary>
        /// <returns></returns>
        public PELMETRADiagnoseTimerData GetTimerData()
        {
            // The result is a detached snapshot: all copied fields are value types or immutable
            // strings, so later changes to this instance do not reach the copy.
            return new PELMETRADiagnoseTimerData()
            {
                _name = this._name,
                _startDescription = this._startDescription,
                _stopDescription = this._stopDescription,
                _options = this._options,
                _resetted = this._resetted,
                _running = this._running,
                _firstStart = this._firstStart,
                _start = this._start,
                _lastStop = this._lastStop,
                _stop = this._stop,
                _elapsedLast = this._elapsedLast,
                _elapsedTotal = this._elapsedTotal,
                _countStarts = this._countStarts
            };
        }
        /// <summary>
        /// Timer resetten.
        /// </summary>
        public void ResetTimer()
        {
            // Only the timing state is cleared; name, start and stop descriptions and options stay
            // as they were.
            this._resetted = true;
            this._running = false;
            this._firstStart = DateTime.MinValue;
            this._start = DateTime.MinValue;
            this._lastStop = DateTime.MinValue;
            this._stop = DateTime.MinValue;
            this._elapsedLast = TimeSpan.Zero;
            this._elapsedTotal = TimeSpan.Zero;
            this._countStarts = 0;
        }

        /// <summary>
        /// Zeitpunkt, wann die erste Runde gestartet wurde.
        /// </summary>
        public System.DateTime StartedFirstRound
        {
            get
            {
                return this._firstStart;
            }
        }
        /// <summary>
        /// Zeitpunkt, wann der letzte Timer gestartet wurde.
        /// </summary>
        public System.DateTime Started
        {
            get
            {
                return this._start;
            }
        }
        /// <summary>
        /// Zeitpunkt, wann dieser Timer gestoppt wurde.
        /// </summary>
        public System.DateTime Stopped
        {
            get
            {
                return this._stop;
            }
        }
        /// <summary>
        /// Zeitpunkt, wann die letzte Runde gestoppt wurde.
        /// </summary>
        public System.DateTime StoppedLastRound
        {
            get
            {
                return this._lastStop;
            }
        }
        /// <summary>
        /// Vergangene Zeit im letzten Zyklus [Start-Stop].
        /// </summary>
        public System.TimeSpan ElapsedLast
        {
            get
            {
                return this._elapsedLast;
            }
        }
        /// <summary>
        /// Vergangene Zeit durchschnittlich.
        /// </summary>
        public System.TimeSpan ElapsedAverage
        {
            get
            {
                // Integer division of ticks truncates: a 10 s total over 3 starts gives 33,333,333
                // ticks, i.e. 3.3333333 s.
                if (this.CountStarts > 0)
                {
                    return TimeSpan.FromTicks(this.ElapsedTotal.Ticks / this.CountStarts);
                }
                else
                {
                    // With no starts the total is returned as is, which avoids a division by zero;
                    // after ResetTimer this is TimeSpan.Zero.
                    return this.ElapsedTotal;
                }
            }
        }
        /// <summary>
        /// Vergangene Zeit insgesamt.
        /// </summary>
        public System.TimeSpan ElapsedTotal
        {
            get
            {
                return this._elapsedTotal;
            }
        }
        /// <summary>
        /// Anzahl starts.
        /// </summary>
        public int CountStarts
        {
            get
            {
                return this._countStarts;
            }
        }

        /// <summary>
        /// Optionen.
        /// </summary>
        public PELMETRADiagnoseTimerOptions Options
        {
            get
            {
                return _options;
            }
        }
        /// <summary>
        /// Bezeichnung.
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
            }
        }
        /// <summary>
        /// Zusätzliche Bez.
        /// </summary>
        public string Description
        {
            get
            {
                // Combines start and stop description through the E2XConcat extension, passing ":"
                // as its separator argument.
                return _startDescription.E2XConcat(_stopDescription, ":");
            }
        }
        /// <summary>
        /// True, falls Timer läuft.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return this._running;
            }
        }

        /// <summary>
        /// True, falls bei Stop logged wird.
        /// </summary>
        public bool IsAutoLog
        {
            get
            {
                return this._options.HasFlag(PELMETRADiagnoseTimerOptions.AutoLog);
            }
        }
        /// <summary>
        /// True, falls Summe-Log die Zeit ausnimmt.
        /// </summary>
        public bool IsExcludeFromSumme
        {
            get
            {
                return this._options.HasFlag(PELMETRADiagnoseTimerOptions.ExcludeFromSumme);
            }
        }
        /// <summary>
        /// True, falls der LogEntry ein PELMETRADisposableWaitCursorSection ist, bool
        /// </summary>
        public bool IsUsingSection
        {
            get
            {
                return this._options.HasFlag(PELMETRADiagnoseTimerOptions.UsingSection);
            }
        }
        /// <summary>
        /// True, falls DebugLog erfolgen soll.
        /// </summary>
        public bool IsDebugLog
        {
            get
            {
                return this._options.HasFlag(PELMETRADiagnoseTimerOptions.DebugLog);
            }
        }
        /// <summary>
        /// True, falls TraceLog erfolgen soll.
        /// </summary>
        public bool IsTraceLog
        {
            get
            {
                return this._options.HasFlag(PELMETRADiagnoseTimerOptions.TraceLog);
            }
        }
        /// <summary>
        /// True, falls automatisch disposed werden soll.
        /// </summary>
        public bool IsAutoDispose
        {
            get
            {
                return this._options.HasFlag(PELMETRADiagnoseTimerOptions.AutoDispose);
            }
        }
        /// <summary>
        /// True, falls bei Stop-App-Idle automatisch mit Stops abgeschlossen werden soll.
        /// </summary>
        public bool IsStopAppIdle
        {
            get
            {
                return this._options.HasFlag(PELMETRADiagnoseTimerOptions.StopAppIdle);
            }
        }
        /// <summary>
        /// Vergangene Zeit im letzten Zyklus [Start-Stop] formatiert.
        /// </summary>
        public string ElapsedLastFormatted(int yDecimals = 4)
        {
            return GetFormatted(_elapsedLast, yDecimals);
        }
        /// <summary>
        /// Vergangene Zeit insgesamt formatiert.
        /// </summary>
        public string ElapsedTotalFormatted(int yDecimals = 4)
        {
            return GetFormatted(_elapsedTotal, yDecimals);
        }
        /// <summary>
        /// Vergangene Zeit durchschnittlich formatiert.
        /// </summary>
        public string ElapsedAverageFormatted(int yDecimals = 4)
        {
            // Same average rule as ElapsedAverage, then formatted with GetFormatted and the
            // requested number of decimals.
            if (this.CountStarts > 0)
            {
                return GetFormatted(TimeSpan.FromTicks(this.ElapsedTotal.Ticks / this.CountStarts), yDecimals);
            }
            else
            {
                return GetFormatted(this.ElapsedTotal, yDecimals);
            }
        }

        /// <summary>
        /// Formatierung auf Basis der TimerDaten.
        /// </summary>
        /// <returns></returns>
        public string GetFormatted()
        {
            // Uses the combined start/stop Description as the trailing text.
            return GetFormatted(this.Description);
        }
        /// <summary>
        /// Formatierung auf Basis der TimerDaten.
        /// </summary>
        /// <param name="yDescription"></param>
        /// <returns></returns>
        internal string GetFormatted(string yDescription)
        {
            string s = "";
            var elapsedLast = this.ElapsedLast;
            var elapsedTotal = this.ElapsedTotal;
            // While running, the last round is measured from Started to now and the total from
            // StartedFirstRound to now, so the total then counts wall time since the first start
            // rather than the stored sum.
            if (this.IsRunning)
            {
                elapsedLast = System.DateTime.Now - this.Started;
                elapsedTotal = System.DateTime.Now - this.StartedFirstRound;
            }
            // Builds e.g. "[Load][10:15:02,120-10:15:03,470]  00:01,350 Total: 00:05,200 Desc";
            // the end time is the current time while running and Stopped otherwise.
            s = s += "[" + this.Name + "][" + this.Started.ToString("HH:mm:ss,fff") + "-";
            if (this.IsRunning)
            {
                s = s += System.DateTime.Now.ToString("HH:mm:ss,fff");
            }
            else
            {
                s = s += this.Stopped.ToString("HH:mm:ss,fff");
            }
            s = s + "] ";
            if (this.IsRunning)
            {
                // A "*" marks a running timer; two spaces keep stopped lines aligned with running
                // ones.
                s = s + "* ";
            }
            else
            {
                s = s + "  ";
            }
            // The mm:ss,fff format leaves out hours, so 1 h 2 min 3 s is shown as "02:03,000".
            s = s + System.DateTime.MinValue.Add(elapsedLast).ToString("mm:ss,fff");
            s = s + " Total: " + System.DateTime.MinValue.Add(elapsedTotal).ToString("mm:ss,fff");
            // An empty description adds nothing, so the line then ends after the total.
            if (yDescription != "")
            {
                s = s + " " + yDescription;
            }
            return s;
        }
        /// <summary>
        /// Unformatierung auf Basis der TimerDaten.
        /// </summary>
        /// <returns></returns>
        public string GetTotalAndAverageFormatted()
        {
            string s = "";
            s = s + "[" + this.Name + "][";
            // For 3 starts and a 10 s total this gives "[Name][Count: 3 Total: 10,0000 Average:
            // 03,3333] ", using the default of four decimals.
            s += string.Format("Count: {0} Total: {1} Average: {2}", this.CountStarts, this.ElapsedTotalFormatted(), this.ElapsedAverageFormatted());
            s = s + "] ";
            // A non-empty description is appended after a second space, because the closing
            // bracket already ends in one.
            if (this.Description != "")
            {
                s = s + " " + this.Description;
            }
            return s;
        }
    }
}
