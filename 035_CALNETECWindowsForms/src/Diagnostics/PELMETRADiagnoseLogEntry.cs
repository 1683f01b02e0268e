/*
 * Represents one diagnostic log record: its type, timestamp, optional duration, category, text,
 * nesting indent and thread, plus an arbitrary tag such as an exception listener. Helpers turn the
 * timestamp and duration into display strings. The Is* properties test the entry type for the
 * stopwatch and exception kinds.
 */
using System;

using System.Threading;
using CALNETEC.Common;
namespace CALNETEC.Windows.Forms.Diagnostics
    {
	[Serializable]
	public class PELMETRADiagnoseLogEntry:PELMETRATaggedObject
		{
		private int _threadID;
		private int _indent = 0;
		private PELMETRADiagnoseLogEntryType _entryType = PELMETRADiagnoseLogEntryType.Info;
		private DateTime _date = DateTime.MinValue;
		private TimeSpan _duration = TimeSpan.Zero;
		private string _class = "";
		private string _text = "";

		private PELMETRAHashTableContext _htxContext = new PELMETRAHashTableContext();
		public PELMETRAHashTableContext HTXContext { get { return _htxContext; } }

		private PELMETRADiagnoseLogEntry()
			{
			}

		/// <summary>
		/// A thread id of -1 means the calling thread's managed id is recorded, so entries created
		/// by the log base carry the thread that logged them.
		/// </summary>
		public PELMETRADiagnoseLogEntry(PELMETRADiagnoseLogEntryType yEntryType, DateTime yDate,TimeSpan yDuration, string yClass, string yText, int yIndent=0, int yTreadID=-1, object yTag=null)
			{
			_entryType = yEntryType;
			_date = yDate;
			_duration = yDuration;
			_class = yClass;
			_text = yText;
			_indent = yIndent;
			if (yTreadID == -1)
				{
				_threadID = Thread.CurrentThread.ManagedThreadId;
				}
			else
				{
				_threadID = yTreadID;
				}
			this.Tag = yTag;
			}

		public string DateFormatted { get { return _date.ToShortDateString(); } }
		public string DateTimeFormatted { get { return DateFormatted + " " + TimeFormattedLong; } }

		public string TimeFormattedLong { get { return PELMETRAFormatHelpers.TimeFormattedLong(_date); } }

		/// <summary>
		/// Time from this entry to yEnd; zero when yEnd is not later.
		/// </summary>
		public TimeSpan TillTime(DateTime yEnd)
			{
			if (yEnd > this.Date)
				return yEnd.Subtract(this.Date);
			else
				return TimeSpan.Zero;
			}
		/// <summary>
		/// Time from yStart up to this entry; zero when yStart is not earlier. Example: an entry at
		/// 10:00:05 with yStart at 10:00:02 gives 3 s. This value feeds the list's Stamp column.
		/// </summary>
		public TimeSpan ElapsedTime(DateTime yStart)
			{
			if (yStart < this.Date)
				return this.Date.Subtract(yStart);
			else
				return TimeSpan.Zero;
			}


		public string TillTimeFormattedLong( DateTime yEnd)
			{
			return PELMETRAFormatHelpers.TimeFormattedLong(TillTime(yEnd));
			}
		public string ElapsedTimeFormattedLong(DateTime yStart)
			{
			return PELMETRAFormatHelpers.TimeFormattedLong(ElapsedTime(yStart));
			}

		/// <summary>
		/// A zero duration, as the log base sets for info, warning and error entries, is shown as a
		/// dash.
		/// </summary>
		public string DurationFormatted
			{
			get
				{
				if (_duration != TimeSpan.Zero)
					{
					return PELMETRAFormatHelpers.TimeFormattedLong(Duration);
					}
				else
					{
					return "-";
					}
				}
			}

		public string TimeFraction
			{
			get
				{
				return PELMETRAFormatHelpers.GetTimeFraction(_date);
				}
			}

		public PELMETRADiagnoseLogEntryType EntryType { get { return _entryType; } set { _entryType = value; } }
		public DateTime Date { get { return _date; } set { _date = value; } }
		public TimeSpan Time { get { return _date.TimeOfDay; } }
		public string Text { get { return _text; } set { _text = value; } }
		public string Class { get { return _class; } set { _class = value; } }
		public TimeSpan Duration { get { return _duration; } set { _duration = value; } }
		public int Indent { get { return _indent; } set { _indent = value; } }
		public int ThreadID {  get { return _threadID; } set { _threadID = value; }}

		/// <summary>
		/// Uses HasFlag, so a type value that combines this bit with others also counts.
		/// </summary>
		public bool IsException
			{
			get
				{
				return this._entryType.HasFlag(PELMETRADiagnoseLogEntryType.Exception);
				}
			}


		public bool IsStopWatchStart
			{
			get
				{
				return this._entryType.HasFlag(PELMETRADiagnoseLogEntryType.StopWatchStart);
				}
			}

		public bool IsStopWatchEnd
			{
			get
				{
				return this._entryType.HasFlag(PELMETRADiagnoseLogEntryType.StopWatchEnd);
				}
			}

		public bool IsStopWatchPoint
			{
			get
				{
				return this._entryType.HasFlag(PELMETRADiagnoseLogEntryType.StopWatchPoint);
				}
			}

		}

}
