/*
 * Collects diagnostic log entries in memory, keeps per-category statistics and hosts an optional
 * viewer form. Every Add* method builds a PELMETRADiagnoseLogEntry and passes it to AddEntry.
 * AddEntry stores the entry and raises its category counter, but only while the log is active.
 * Readers take array snapshots under the same lock. Stopwatch calls share an indent counter so
 * nested start/end pairs line up, and their durations are measured from the category's creation
 * time. ShowForm turns logging on while the form is open, and the close handler restores the
 * earlier state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.Diagnostics
	{
	public class PELMETRADiagnoseLogBase:IDisposable
		{
		public const string CLASS_EMPTY = "Undefiniert";
		private PELMETRABaseForm _formDiagnoseLog = null;
		private bool _isOpen = false;
		private bool _isActive = false;
		/// <summary>
		/// Active state saved by ShowForm so the close handler can restore it.
		/// </summary>
		private bool _wasActive = false;

		/// <summary>
		/// Nesting depth given to new entries. AddStopWatchStart raises it after writing its entry,
		/// and AddStopWatchEnd lowers it before writing, so a pair shares one level. Example: at
		/// depth 0, Start is written at 0 and the depth becomes 1, inner entries get 1, and End
		/// drops the depth to 0 and is written at 0.
		/// </summary>
		private int _stopWatchIndent = 0;

		public bool KeepActive { get { return _keepActive; } set { _keepActive = value; } }

		/// <summary>
		/// When set, logging stays on after the viewer form closes, even if it was off before
		/// ShowForm.
		/// </summary>
		private bool _keepActive = false;

		public int StopWatchIndent { get { return _stopWatchIndent; } set { _stopWatchIndent = value; } }


		/// <summary>
		/// Resets both timestamps to MinValue, so AnyEntriesSinceWaterMark is false until the next
		/// insert and the next watermark read returns everything. Dropping the categories also
		/// restarts their stopwatch origins.
		/// </summary>
		public void Clear()
			{
			lock (_syncRoot)
				{
				_entries.Clear();
				_htClasses.Clear();

				_watermark = DateTime.MinValue;
				_lastInsert = DateTime.MinValue;
				}
			}


		/// <summary>
		/// Only resets the display flags; counts and entries stay.
		/// </summary>
		public void ClearClassesDisplayInfo()
			{
			lock (_syncRoot)
				{
				foreach (var oClass in _htClasses.ValuesToArray())
					oClass.IsInDisplayList = false;
				}
			}


		public bool IsActive { get { return _isActive; } private set { _isActive = value; } }

		/// <summary>
		/// While inactive, AddEntry discards entries and returns an empty string.
		/// </summary>
		public void SetActive(bool yValue)
			{
			_isActive = yValue;
			}

		public bool IsOpen { get { return _isOpen; } }


		private List<PELMETRADiagnoseLogEntry> _entries = new List<PELMETRADiagnoseLogEntry>();
		/// <summary>
		/// Guards the entry list and the category table in Clear, AddEntry and the read methods.
		/// </summary>
		private object _syncRoot = new object();

		public PELMETRADiagnoseLogBase()
			{
			}

		protected virtual PELMETRABaseForm OnPELMETRACreateLogForm()
			{
			return null;
			}

		public string AddIfCondition(bool yCondition, string yClass, string yText, params object[] yArgs)
			{
			if (yCondition)
				return AddLine(yClass, yText, yArgs);
			return "";
			}

		/// <summary>
		/// Formats yText with yArgs and logs it as an Info entry with indent 0 (the entry
		/// constructor's default). Returns the formatted text even when the log is inactive.
		/// </summary>
		public virtual string AddLine(string yClass, string yText, params object[] yArgs)
			{
			string sText = PELMETRAStringHelpers.Format(yText, yArgs);
			AddLine(DateTime.Now, TimeSpan.Zero, yClass, sText);

			return sText;
			}



		public string AddLine(System.DateTime yStart, System.TimeSpan yDuration, string yClass, string yText)
			{
			return AddEntry(new PELMETRADiagnoseLogEntry(PELMETRADiagnoseLogEntryType.Info, yStart, yDuration, yClass, yText));
			}

		public string AddInfo(string yClass, string yText)
			{
			return AddEntry(new PELMETRADiagnoseLogEntry(PELMETRADiagnoseLogEntryType.Info, DateTime.Now, TimeSpan.Zero, yClass, yText, _stopWatchIndent));
			}

		public string AddWarning(string yClass, string yText)
			{
			return AddEntry(new PELMETRADiagnoseLogEntry(PELMETRADiagnoseLogEntryType.Warning, DateTime.Now, TimeSpan.Zero, yClass, yText, _stopWatchIndent));
			}

		public string AddError(string yClass, string yText)
			{
			return AddEntry(new PELMETRADiagnoseLogEntry(PELMETRADiagnoseLogEntryType.Error, DateTime.Now, TimeSpan.Zero, yClass, yText, _stopWatchIndent));
			}

		/// <summary>
		/// Uses the listener's first exception message as the text and keeps the listener in the
		/// entry's Tag, where the preview control can show it in full.
		/// </summary>
		public string AddException(string yClass, ExceptionListener yListener)
			{
			return AddEntry(new PELMETRADiagnoseLogEntry(PELMETRADiagnoseLogEntryType.Exception, DateTime.Now, TimeSpan.Zero, yClass, yListener.FirstExceptionInfo.Message, _stopWatchIndent, -1, yTag: yListener));
			}

		public string AddStopWatchStart(string yClass, string yText)
			{
			var oEntry = new PELMETRADiagnoseLogEntry(PELMETRADiagnoseLogEntryType.StopWatchStart, DateTime.Now, TimeSpan.Zero, yClass, yText, _stopWatchIndent);
			var sString = AddEntry(oEntry);
			_stopWatchIndent += 1;
			return sString;
			}

		/// <summary>
		/// Duration is set only when the category exists and was created from a StopWatchStart
		/// entry. It is measured from that category's creation, not from the latest start. Example:
		/// category created at 10:00:00.0 and end at 10:00:02.5 gives 2.5 s; a category first seen
		/// through an Info entry gives no duration.
		/// </summary>
		public string AddStopWatchEnd(string yClass, string yText)
			{
			_stopWatchIndent -= 1;
			var oEntry = new PELMETRADiagnoseLogEntry(PELMETRADiagnoseLogEntryType.StopWatchEnd, DateTime.Now, TimeSpan.Zero, yClass, yText, _stopWatchIndent);
			var oClass = _htClasses[yClass];
			if (oClass != null && oClass.IsStartStopWatch)
				oEntry.Duration = oClass.Elapsed(oEntry.Date);
			return AddEntry(oEntry);
			}

		public string AddWatchPoint(string yClass, string yText)
			{
			var oEntry = new PELMETRADiagnoseLogEntry(PELMETRADiagnoseLogEntryType.StopWatchPoint, DateTime.Now, TimeSpan.Zero, yClass, yText, _stopWatchIndent);
			var oClass = _htClasses[yClass];
			if (oClass != null && oClass.IsStartStopWatch)
				oEntry.Duration = oClass.Elapsed(oEntry.Date);
			return AddEntry(oEntry);
			}


		/// <summary>
		/// The first entry of a category creates its PELMETRADiagnoseLogClass, whose creation time
		/// and stopwatch flag come from that entry; later entries only raise Count. Returns the
		/// entry's text when stored and an empty string when inactive.
		/// </summary>
		public string AddEntry(PELMETRADiagnoseLogEntry yEntry)
			{
			lock (_syncRoot)
				{
				if (IsActive)
					{
					_lastInsert = DateTime.Now;

					_entries.Add(yEntry);
					if (!_htClasses.ContainsKey(yEntry.Class))
						_htClasses[yEntry.Class] = new PELMETRADiagnoseLogClass(yEntry,"");
					_htClasses[yEntry.Class].Count++;
					return yEntry.Text;
					}
				}
			return "";
			}


		public DateTime Watermark { get { return _watermark; } set { _watermark = value; } }
		private DateTime _watermark = DateTime.MinValue;

		/// <summary>
		/// Time of the last stored entry, compared with the watermark to tell whether anything new
		/// arrived.
		/// </summary>
		private DateTime _lastInsert = DateTime.MinValue;

		public bool AnyEntriesSinceWaterMark
			{
			get { return _lastInsert > _watermark; }
			}


		private HashtableEx<string, PELMETRADiagnoseLogClass> _htClasses = new HashtableEx<string, PELMETRADiagnoseLogClass>();
		public HashtableEx<string, PELMETRADiagnoseLogClass> HTClasses { get { return _htClasses; } }

		public PELMETRADiagnoseLogEntry[] GetList()
			{
			List<PELMETRADiagnoseLogEntry> oResult = new List<PELMETRADiagnoseLogEntry>();

			lock (_syncRoot)
				{
				oResult = new List<PELMETRADiagnoseLogEntry>(_entries.ToArray());
				}

			return oResult.ToArray();
			}

		/// <summary>
		/// Returns entries dated at or after the watermark, then moves the watermark to now, so the
		/// next call returns only later entries. After Clear or after the form closes, the
		/// watermark is MinValue and the first call returns everything.
		/// </summary>
		public PELMETRADiagnoseLogEntry[] GetListByLastWaterMark()
			{
			List<PELMETRADiagnoseLogEntry> oResult = new List<PELMETRADiagnoseLogEntry>();

			lock (_syncRoot)
				{
				foreach (var oEntry in _entries.ToArray())
					{
					if (oEntry.Date >= _watermark)
						{
						oResult.Add(oEntry);
						}
					}
				_watermark = DateTime.Now;
				}

			return oResult.ToArray();
			}


		/// <summary>
		/// Filters a snapshot outside the lock. An empty class or text means no filter on that
		/// field, and the text must match exactly. Example: ("", "x") from MinValue returns every
		/// entry whose text is exactly x.
		/// </summary>
		public PELMETRADiagnoseLogEntry[] GetListFiltered(DateTime yFrom, string yClass, string yText)
			{
			List<PELMETRADiagnoseLogEntry> oResult = new List<PELMETRADiagnoseLogEntry>();

			PELMETRADiagnoseLogEntry[] oEntries;
			lock (_syncRoot)
				{
				oEntries = _entries.ToArray();
				}

			foreach (var oEntry in oEntries)
				{
				if (oEntry.Date < yFrom)
					continue;

				if ((yClass != "" && oEntry.Class != yClass))
					continue;

				if ((yText != "") && (oEntry.Text != yText))
					continue;

				oResult.Add(oEntry);
				}

			return oResult.ToArray();
			}



		/// <summary>
		/// Creates the form through OnPELMETRACreateLogForm only while none exists, saving the
		/// active state and turning logging on while it is open. Later calls bring an existing
		/// hidden form forward.
		/// </summary>
		public void ShowForm()
			{
			if (_formDiagnoseLog == null)
				{
				_wasActive = _isActive;
				_isActive = true;
				_formDiagnoseLog = OnPELMETRACreateLogForm();
				_formDiagnoseLog.FormClosed += _formDiagnoseLog_FormClosed;
				_formDiagnoseLog.Show();
				}
			else
				{
				if (!_formDiagnoseLog.Visible)
					_formDiagnoseLog.PELMETRABringToFrontThreadSafe(false);
				}
			_isOpen = _formDiagnoseLog != null;
			}

		/// <summary>
		/// Restores the saved active state, or keeps logging on if KeepActive is set, and resets
		/// the watermark so a reopened form reads the full list. Example: inactive before ShowForm
		/// with KeepActive false gives inactive again.
		/// </summary>
		private void _formDiagnoseLog_FormClosed(object sender, FormClosedEventArgs e)
			{
			if (_formDiagnoseLog != null)
				{
				_watermark = DateTime.MinValue;
				_isActive = _wasActive || _keepActive;
				_isOpen = false;
				_formDiagnoseLog.FormClosed -= _formDiagnoseLog_FormClosed;
				_formDiagnoseLog = null;
				}
			}

		public void CloseForm()
			{
			if (_formDiagnoseLog != null)
				_formDiagnoseLog.PELMETRACloseThreadSafe();
			}

		/// <summary>
		/// Closes any open form; exceptions during closing are swallowed.
		/// </summary>
		public void Dispose()
			{
			try
				{
				if (_formDiagnoseLog != null)
					_formDiagnoseLog.PELMETRACloseThreadSafe();
				_formDiagnoseLog = null;
				}
			catch { }
			}
		}
	}
