/*
 * Holds per-category statistics for the diagnostic log: name, caption, entry count, display and
 * visibility flags, and a creation time used as a stopwatch origin. The log base creates one
 * instance from the first entry of each category and raises Count for each stored entry. Elapsed
 * measures from the creation time and never returns a negative span.
 */
using System;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Diagnostics
	{
	[Serializable]
	public class PELMETRADiagnoseLogClass
		{
		private int _count = 0;
		private bool _inDisplay = false;
		private bool _startStopWatch = false;
		/// <summary>
		/// Set when the object is built, which for log categories is when the first entry of that
		/// category is stored.
		/// </summary>
		private DateTime _createDate = DateTime.Now;

		private string _name = "";
		private string _caption = "";
		private bool _showEntries = true;


		public PELMETRADiagnoseLogClass(string yName, string yCaption = "", bool yShowEntries = true, bool yStartStopWatch = false)
			{
			_name = yName;
			if (yCaption == "")
				{ _caption = yName; }
			else
				{ _caption = yCaption; }
			_showEntries = yShowEntries;
			_startStopWatch = yStartStopWatch;
			}

		/// <summary>
		/// Stopwatch mode depends on whether this first entry is a stopwatch start; the caption
		/// falls back to the class name when empty.
		/// </summary>
		public PELMETRADiagnoseLogClass(PELMETRADiagnoseLogEntry yEntry, string yCaption="")
			{
			_name = yEntry.Class;
			if (yCaption == "")
				{ _caption = _name; }
			else
				{ _caption = yCaption; }
			_showEntries = true;
			_startStopWatch = yEntry.IsStopWatchStart;
			}

		public string Name { 	get { return _name; }set { _name = value; } }
		public int Count { get { return _count; } set { _count = value; } }
		public bool ShowEntries { get { return _showEntries; } set { _showEntries = value; } }
		public bool IsInDisplayList { get { return _inDisplay; } set { _inDisplay = value; } }
		public string Caption {get { return _caption; }set { _caption = value; }}
		public bool IsStartStopWatch { get { return _startStopWatch; } set { _startStopWatch = value; } }
		public DateTime CreateDate { get { return _createDate; } }

		public TimeSpan Elapsed()
			{
			return Elapsed(DateTime.Now);
			}

		/// <summary>
		/// Example: created at 10:00:00 with yOther at 10:00:03 gives 3 s; any yOther before
		/// creation gives zero.
		/// </summary>
		public TimeSpan Elapsed(DateTime yOther)
			{
			if (yOther >= _createDate)
				return yOther.Subtract(_createDate);
			else
				return TimeSpan.Zero;
			}

		public TimeSpan Elapsed(PELMETRADiagnoseLogEntry e)
			{
			if (e != null)
				return Elapsed(e.Date);
			else
				return TimeSpan.Zero;
			}

		}

	}
