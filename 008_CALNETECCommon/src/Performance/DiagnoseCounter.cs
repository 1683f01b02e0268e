/*
 * Times named sections of work in rounds: StartTimer records a start, StopTimer adds the round's
 * length to a running total, and the counter keeps its first start, the previous stop and the
 * number of starts until ResetCounter clears them. A counter flagged as summing reports no time of
 * its own; its times come from the sub-counters in its lazily created Counters collection, which
 * can nest to any depth. ToString and CreateResult walk that tree recursively, the first as
 * indented text, the second as result objects. Mutations lock SyncRoot, and sponsoring and
 * disposal are passed down to the sub-counters.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace CALNETEC.Common.Performance
{
	[Serializable]

	public class DiagnoseCounter : MarshalByRefWithLifetimeManagement, IDisposable
	{
		#region static methods

		public static DiagnoseCounter CreateAutoDebugLogCounter(string yName)
		{
			return new DiagnoseCounter(yName, DiagnoseCounterOptions.AutoDebuglog);
		}

		public static DiagnoseCounter CreateDefaultCounter(string yName)
		{
			return new DiagnoseCounter(yName, DiagnoseCounterOptions.Keine);
		}

		/// <summary>
		/// On a summing counter StartTimer and StopTimer still change its own fields, but
		/// TotalElapsedTime ignores them and sums the sub-counters added to Counters.
		/// </summary>
		public static DiagnoseCounter CreateSummenCounter(string yName)
		{
			return new DiagnoseCounter(yName, DiagnoseCounterOptions.SummenCounter);
		}

		#endregion

		#region Konstruktoren

		public DiagnoseCounter(string yName, string yDescription, DiagnoseCounterOptions yOptions)
		{
			_name = yName;

			_description = yDescription;

			_options = yOptions;
		}

		public DiagnoseCounter(string yName, DiagnoseCounterOptions yOptions) : this(yName, "", yOptions)
		{
		}

		public DiagnoseCounter(string yName, string yDescription) : this(yName, yDescription,
			DiagnoseCounterOptions.Keine)
		{
		}

		public DiagnoseCounter(string yName) : this(yName, "")
		{
		}

		#endregion

		#region Member

		/// <summary>
		/// Flag set combining the AutoDebuglog, ExcludeFromSumme and SummenCounter bits; the Is...
		/// properties below read and toggle single bits without touching the others.
		/// </summary>
		private DiagnoseCounterOptions _options = DiagnoseCounterOptions.Keine;
		private string _name = "";
		private string _description = "";
		private bool _running = false;
		/// <summary>
		/// _firstStart survives every later StartTimer; _lastStop holds the stop of the round
		/// before the current one.
		/// </summary>
		private DateTime _firstStart = DateTime.MinValue;
		private DateTime _lastStop = DateTime.MinValue;
		private DateTime _start = DateTime.MinValue;
		private DateTime _stop = DateTime.MinValue;
		/// <summary>
		/// Sums finished rounds only; the open round is added on the fly by TotalElapsedTime and
		/// ToString.
		/// </summary>
		private TimeSpan _elapsed = TimeSpan.Zero;
		private int _countStarts = 0;
		private DiagnoseCounters _counters = null;

		#endregion

		#region Properties

		public DateTime StartedFirstRound
		{
			get
			{
				// IsSummenCounter is tested first, so non-summing counters do not create an empty
				// collection here. Sub-counter first starts that DataHelpers treats as neutral are
				// skipped; if none remain, dtMin stays MaxValue, and when DataHelpers deems that
				// neutral, MinValue is returned.
				if (IsSummenCounter && (Counters.Count > 0))
				{
					DateTime dtMin = DateTime.MaxValue;

					foreach (DiagnoseCounter dc in Counters)
					{
						if (DataHelpers.IsNonNeutralVonDatum(dc.StartedFirstRound) && (dc.StartedFirstRound < dtMin)) dtMin = dc.StartedFirstRound;
					}

					if (DataHelpers.IsNeutralBisDatum(dtMin)) dtMin = DateTime.MinValue;

					return dtMin;
				}
				else
				{
					return _firstStart;
				}
			}
		}

		public DateTime Started
		{
			get
			{
				// Earliest sub-counter start; a sub-counter that was never started contributes
				// DateTime.MinValue and so becomes the result.
				if (IsSummenCounter && (Counters.Count > 0))
				{
					DateTime dtMin = DateTime.MaxValue;

					foreach (DiagnoseCounter dc in Counters)
					{
						if (dc.Started < dtMin) dtMin = dc.Started;
					}

					return dtMin;
				}
				else
				{
					return _start;
				}
			}
		}

		public DateTime Stopped
		{
			get
			{
				// Latest sub-counter stop; a running sub-counter has _stop set to MinValue, so it
				// does not move the maximum.
				if (IsSummenCounter && (Counters.Count > 0))
				{
					DateTime dtMax = DateTime.MinValue;

					foreach (DiagnoseCounter dc in Counters)
					{
						if (dc.Stopped > dtMax) dtMax = dc.Stopped;
					}

					return dtMax;
				}
				else
				{
					return _stop;
				}
			}
		}

		public DateTime StoppedLastRound
		{
			get { return _lastStop; }
		}

		public TimeSpan TotalElapsedTime
		{
			get
			{
				// A summing counter returns the sub-counter sum even with no sub-counters, giving
				// TimeSpan.Zero.
				if (IsSummenCounter)
				{
					return TotalElapsedTimeSubCounters;
				}
				else
				{
					return _elapsed + ElapsedTimeCurrentRun;
				}
			}
		}

		public TimeSpan ElapsedTimeCurrentRun
		{
			get
			{
				if (IsSummenCounter && (Counters.Count > 0))
				{
					return TotalElapsedTimeSubCounters;
				}
				else
				{
					TimeSpan time = TimeSpan.Zero;

					// Only a running round with a non-neutral start in the past adds time; a start
					// later than DateTime.Now yields zero instead of a negative span.
					if (IsRunning && DataHelpers.IsNonNeutralBisDatum(Started) && (Started < DateTime.Now))
						time = time + DateTime.Now.Subtract(Started);

					return time;
				}
			}
		}

		public TimeSpan TotalElapsedTimeSubCounters
		{
			get
			{
				// Reads the field rather than Counters, so no empty collection is created just to
				// sum nothing.
				if (_counters != null)
					return _counters.CalcTotalElapsedTimeSumme();
				else
					return TimeSpan.Zero;
			}
		}

		public int CountStarts
		{
			get { return _countStarts; }
		}

		public string Name
		{
			get { return _name; }
			set
			{
				lock (SyncRoot)
					_name = value;
			}
		}

		public string Description
		{
			get { return _description; }
			set
			{
				lock (SyncRoot)
					_description = value;
			}
		}

		public  bool IsRunning
		{
			get { return _running; }
		}

		public bool IsAutoDebuglog
		{
			get { return ((_options & DiagnoseCounterOptions.AutoDebuglog) == DiagnoseCounterOptions.AutoDebuglog); }
			set
			{
				lock (SyncRoot)
				{
					if (value)
						_options = _options | DiagnoseCounterOptions.AutoDebuglog;
					else
						_options = _options & (~DiagnoseCounterOptions.AutoDebuglog);
				}
			}
		}

		public bool IsExcludeFromSumme
		{
			get { return ((_options & DiagnoseCounterOptions.ExcludeFromSumme) == DiagnoseCounterOptions.ExcludeFromSumme); }
			set
			{
				lock (SyncRoot)
				{
					if (value)
						_options = _options | DiagnoseCounterOptions.ExcludeFromSumme;
					else
						_options = _options & (~DiagnoseCounterOptions.ExcludeFromSumme);
				}
			}
		}

		public bool IsSummenCounter
		{
			get { return ((_options & DiagnoseCounterOptions.SummenCounter) == DiagnoseCounterOptions.SummenCounter); }
			set
			{
				lock (SyncRoot)
				{
					if (value)
						_options = _options | DiagnoseCounterOptions.SummenCounter;
					else
						_options = _options & (~DiagnoseCounterOptions.SummenCounter);
				}
			}
		}

		public DiagnoseCounterOptions Options
		{
			get { return _options; }
			set
			{
				lock (SyncRoot)
					_options = value;
			}
		}

		public DiagnoseCounters Counters
		{
			get
			{
				// Double-checked creation: the outer test skips the lock once the collection
				// exists, the inner one stops two threads that both saw null from each creating
				// one.
				if (_counters == null)
				{
					lock (SyncRoot)
					{
						if (_counters == null)
							_counters = new DiagnoseCounters();
					}
				}

				return _counters;
			}
		}

		private object _syncRoot = new object();

		/// <summary>
		/// Settable so several counters can share one lock object.
		/// </summary>
		public object SyncRoot
		{
			get { return _syncRoot; }
			set { _syncRoot = value; }
		}

		#endregion

		#region Methoden für die Verwendung

		public void StartTimer()
		{
			lock (SyncRoot)
			{
				// Restarting a running counter first closes the open round, so its time is added
				// to _elapsed.
				if (IsRunning)
					StopTimer();

				_start = DateTime.Now;

				// The previous round's stop is kept before _stop is cleared; StoppedLastRound
				// reads it.
				_lastStop = _stop;
				_stop = DateTime.MinValue;

				// Set only on the first start after construction or ResetCounter; it uses Started,
				// which for a summing counter with sub-counters is the earliest sub-counter start
				// rather than _start.
				if (DataHelpers.IsNeutralVonDatum(_firstStart))
					_firstStart = Started;

				_running = true;
				_countStarts++;
			}
		}

		public void StartTimer(string yDescription)
		{
			lock (SyncRoot)
			{
				if (IsRunning)
					StopTimer();

				// An empty description keeps the current one.
				if (yDescription != "")
					Description = yDescription;

				StartTimer();
			}
		}

		/// <summary>
		/// The returned object carries a callback that stops this counter, with the same
		/// description when one was given, so a using block can close the round. A blank or
		/// whitespace-only description leaves Description unchanged.
		/// </summary>
		public IDisposable StartStopTimerSection(string yDescription = null)
		{
			if (!StringHelpers.IsNullOrEmptyTrimmed(yDescription))
			{
				StartTimer(yDescription);

				return new PushPopSectionWithCallback(() => StopTimer(yDescription));
			}
			else
			{
				StartTimer();

				return new PushPopSectionWithCallback(() => StopTimer());
			}
		}

		public TimeSpan StopTimer()
		{
			lock (SyncRoot)
			{
				// Stopping an idle counter first starts it, so the call records a round of almost
				// zero length and increments CountStarts.
				if (!IsRunning)
					StartTimer();

				_running = false;
				_stop = DateTime.Now;

				TimeSpan timeElapsed = TimeSpan.Zero;

				// Both ends must pass the non-neutral check and be in order, otherwise the round
				// adds nothing. Example: start 10:00:00.000, stop 10:00:02.500 gives 2.5 seconds,
				// returned and added to _elapsed.
				if (DataHelpers.IsNonNeutralBisDatum(Stopped) && DataHelpers.IsNonNeutralBisDatum(Started) && (Started < Stopped))
					timeElapsed = Stopped - Started;

				// _elapsed accumulates across rounds until ResetCounter clears it.
				_elapsed = _elapsed + timeElapsed;

				// Logged after _elapsed is updated, so the written total includes this round.
				if (IsAutoDebuglog)
					DebugLogP.WriteLine(ToString());

				return timeElapsed;
			}
		}

		public void StopTimer(string yDescription)
		{
			lock (SyncRoot)
			{
				if (yDescription != "")
					Description = yDescription;

				StopTimer();
			}
		}

		public void ResetCounter()
		{
			// Clears timing state only; name, description, options and sub-counters stay, and
			// sub-counters are not reset.
			lock (SyncRoot)
			{
				_firstStart = DateTime.MinValue;
				_start = DateTime.MinValue;
				_lastStop = DateTime.MinValue;
				_stop = DateTime.MinValue;
				_running = false;
				_countStarts = 0;
				_elapsed = TimeSpan.Zero;
			}
		}

		public override string ToString()
		{
			return ToString(0);
		}

		private string ToString(int yIndent)
		{
			string padIndent = new string('\t', yIndent);
			StringBuilder builder = new StringBuilder();

			// Summing counters print the sub-counter total; others print finished rounds plus the
			// open one. Example: 125.5 seconds gives TotalMinutes 2.09, floored to 2, then 5
			// seconds plus 500 ms, printed as 2:05.500.
			if (IsSummenCounter && (Counters.Count > 0))
			{
				TimeSpan time = TotalElapsedTime;

				builder.Append(padIndent);
				builder.AppendFormat("Counter: {0} [ {1:dd.MM.yyyy hh:mm:ss,fff} -", Name, Started);

				// A running counter has no stop date, so blanks take its place.
				if (IsRunning)
					builder.Append("          ");
				else
					builder.AppendFormat("{0:dd.MM.yyyy hh:mm:ss,fff}", Stopped);

				long lMinutes = Convert.ToInt64(Math.Floor(time.TotalMinutes));

				builder.AppendFormat("] {0}:{1:00.000} {2}\r\n", lMinutes, (((double) time.Seconds) + ((double) time.Milliseconds) / 1000.0), Description);
			}
			else
			{
				TimeSpan time = _elapsed;

				if (IsRunning && DataHelpers.IsNonNeutralBisDatum(Started) && (Started < DateTime.Now))
					time = time + (DateTime.Now - Started);

				builder.Append(padIndent);
				builder.AppendFormat("Counter: {0} [ {1:dd.MM.yyyy hh:mm:ss,fff} -", Name, Started);

				if (IsRunning)
					builder.Append("          ");
				else
					builder.AppendFormat("{0:dd.MM.yyyy hh:mm:ss,fff}", Stopped);

				long lMinutes = Convert.ToInt64(Math.Floor(time.TotalMinutes));

				builder.AppendFormat("] {0}:{1:00.000} {2}\r\n", lMinutes, (((double) time.Seconds) + ((double) time.Milliseconds) / 1000.0), Description);
			}

			// Sub-counters follow, each one tab deeper; enumerating Counters creates an empty
			// collection if none exists.
			foreach (DiagnoseCounter subCounter in Counters)
			{
				builder.Append(subCounter.ToString(yIndent + 1));
			}

			return builder.ToString();
		}

		/// <summary>
		/// Builds a result tree mirroring the sub-counter nesting; times are read at the moment of
		/// the call, including any open round.
		/// </summary>
		public DiagnoseCounterResult CreateResult()
		{
			DiagnoseCounterResult result = new DiagnoseCounterResult();

			result.Name = Name;
			result.Description = Description;
			result.Elapsed = TotalElapsedTime;
			result.FirstStart = StartedFirstRound;
			result.IsSummenCounter = IsSummenCounter;
			result.LastEnd = Stopped;
			result.CountStarts = CountStarts;

			foreach (DiagnoseCounter subCounter in Counters)
			{
				result.SubResults.Add(subCounter.CreateResult());
			}

			return result;
		}

		#endregion

		#region Methoden für das Sponsoring - überschriebene virtuelle Methoden

		public override void StartSponsoring()
		{
			base.StartSponsoring();

			// Sponsoring is forwarded only to a sub-counter collection that already exists.
			if (_counters != null)
				_counters.StartSponsoring();
		}

		public override void CloseSponsoring()
		{
			base.CloseSponsoring();

			if (_counters != null)
				_counters.CloseSponsoring();
		}

		#endregion

		#region überschriebene Methoden

		/// <summary>
		/// Disposes and drops the sub-counter collection, which disposes each of its members; a
		/// later access to Counters creates a fresh one.
		/// </summary>
		protected override void Dispose(bool yInDispose)
		{
			base.Dispose(yInDispose);

			if (_counters != null)
				_counters.Dispose();

			_counters = null;
		}

		#endregion
	}
}
