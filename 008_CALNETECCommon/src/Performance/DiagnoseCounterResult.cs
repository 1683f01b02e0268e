/*
 * Holds a counter's figures as plain settable fields, with SubResults forming a tree of nested
 * snapshots; because the class is Serializable, every field, the sub-result list included, must
 * itself stay serializable.
 */
using System;
using System.Collections.Generic;

namespace CALNETEC.Common.Performance
{
	/// <summary>
	/// Serialisierbare Momentaufnahme eines DiagnoseCounter samt seiner Unter-Counter,
	/// erzeugt von DiagnoseCounter.CreateResult.
	/// </summary>
	[Serializable]

	public class DiagnoseCounterResult
	{
		/// <summary>
		/// Name and description start as empty strings, so a fresh result returns no null for them
		/// unless null is assigned.
		/// </summary>
		private string _name = "";
		private string _description = "";
		private TimeSpan _elapsed = TimeSpan.Zero;
		/// <summary>
		/// Both timestamps keep DateTime.MinValue until set, so that value marks a time never
		/// assigned.
		/// </summary>
		private DateTime _firstStart = DateTime.MinValue;
		private DateTime _lastEnd = DateTime.MinValue;
		private bool _isSummenCounter = false;
		private int _countStarts = 0;
		private List<DiagnoseCounterResult> _subResults = new List<DiagnoseCounterResult>();

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		public TimeSpan Elapsed
		{
			get { return _elapsed; }
			set { _elapsed = value; }
		}

		public DateTime FirstStart
		{
			get { return _firstStart; }
			set { _firstStart = value; }
		}

		public DateTime LastEnd
		{
			get { return _lastEnd; }
			set { _lastEnd = value; }
		}

		public bool IsSummenCounter
		{
			get { return _isSummenCounter; }
			set { _isSummenCounter = value; }
		}

		public int CountStarts
		{
			get { return _countStarts; }
			set { _countStarts = value; }
		}

		public List<DiagnoseCounterResult> SubResults
		{
			// There is no setter: callers add child results to this list, which is created with
			// the object and never replaced.
			get { return _subResults; }
		}
	}
}
