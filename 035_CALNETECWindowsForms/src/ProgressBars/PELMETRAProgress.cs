/*
 * Holds the state of one running task: caption, message, count against a maximum, a marquee flag,
 * and finish/start flags. Every `Show*`, `End*` and `ResetProgress` call updates that state and
 * then offers the object itself to an optional `IE2KProgressSink`. The sink decides how to display
 * it and, through `SignalCancel`, tells the caller whether to stop. `ShowMeInSinkIfNotNull` thins
 * out determinate updates when the sink has a non-zero `RefreshIntervall`. It always passes
 * marquee and finishing updates through. `SetCaptionMessage`, `ResetCount`, `IncrementCount` and
 * the property setters change state without notifying the sink.
 */
using CALNETEC.Common;
using System;

namespace CALNETEC.Windows.Forms.ProgressBars
{
	[Serializable]
	public class PELMETRAProgress : IE2KProgress
	{
		#region Private Fields

		private bool _marquee;
		private int _count;
		private bool _finish;

		private IE2KProgressSink _progressSink;
		#endregion Private Variablen

		#region Public Properties

		/// <summary>
		/// Without a sink there is nobody to request cancellation, so this stays false.
		/// </summary>
		public bool SignalCancel
		{
			get
			{
				return _progressSink != null && _progressSink.SignalCancel;
			}
		}
		#endregion Public Events

		#region Private Fields

		private DateTime _created = DateTime.Now;
		private string _caption = "";
		private string _message = "";
		private int _maxCount = 100;
		/// <summary>
		/// True until the first notification attempt, so a sink can recognise the first update of a
		/// task.
		/// </summary>
		private bool _start = true;

		#endregion Private Variablen

		#region Public Constructors

		public PELMETRAProgress(IE2KProgressSink yProgressSink)
		{
			_progressSink = yProgressSink;
		}

		#endregion Public Constructors

		#region Private Methods

		private void ShowMeInSinkIfNotNull()
		{
			// With no sink, or an inactive one, nothing is shown, but `_start` is still cleared
			// below.
			if(_progressSink != null && _progressSink.IsActive)
			{
				if(_marquee)
				{
					_progressSink.ShowProgress(this);
				}
				else if(_progressSink.RefreshIntervall == 0)
				{
					_progressSink.ShowProgress(this);
				}
				else
				{

					// The step is `RefreshIntervall` percent of `_maxCount`. For example, a
					// maximum of 1000 with an interval of 5 gives 50.0 before conversion by
					// `E2XToInt`.
					Int32 i = PELMETRAMathHelpers.E2XToInt((1.0 * _maxCount / 100) * _progressSink.RefreshIntervall);

					// Shows the final state, every count when the step rounds to 1 or below, and
					// otherwise only counts with remainder 1 of the step, e.g. 1, 51, 101.
					if(_count >= _maxCount || i <= 1 || _count % i == 1)
					{
						_progressSink.ShowProgress(this);
					}
				}
			}
			// Cleared whether or not the sink displayed anything.
			_start = false;
		}
		#endregion Private Methods

		#region Public Constructors

		/// <summary>
		/// Without a sink, all calls only update state and `SignalCancel` stays false.
		/// </summary>
		public PELMETRAProgress()
		{
		}
		#endregion Public Constructors

		#region Public Methods

		public void ShowCaption(string yCaption)
		{
			_caption = yCaption;
			ShowMeInSinkIfNotNull();
		}

		public void ShowMessage(string yMessage)
		{
			_message = yMessage;
			ShowMeInSinkIfNotNull();
		}

		public void ShowCaptionMessage(string yCaption, string yMessage)
		{
			_caption = yCaption;
			_message = yMessage;
			ShowMeInSinkIfNotNull();
		}
		#endregion Public Methods

		#region Public Methods

		public void ShowMarquee()
		{
			_finish = false;
			_marquee = true;
			ShowMeInSinkIfNotNull();
		}

		/// <summary>
		/// Returns the sink's cancel flag so a caller's loop can stop right after reporting.
		/// </summary>
		public bool ShowMarquee(string yMessage)
		{
			this._finish = false;
			this._marquee = true;
			this._message = yMessage;
			ShowMeInSinkIfNotNull();
			return _progressSink != null && _progressSink.SignalCancel;
		}

		/// <summary>
		/// Sets the count to the maximum so readers of `Count` see completion; marquee mode means
		/// the update is never thinned out.
		/// </summary>
		public void EndMarquee()
		{
			this._finish = true;
			this._marquee = true;
			this._count = _maxCount;
			ShowMeInSinkIfNotNull();
		}

		public void EndMarquee(string yMessage)
		{
			this._finish = true;
			this._marquee = true;
			_message = yMessage;
			_count = _maxCount;
			ShowMeInSinkIfNotNull();
		}
		#endregion Public Methods

		#region Public Methods

		public void ShowProgress(string yMessage, int yPercent)
		{
			this._finish = false;
			this._marquee = false;
			this._message = yMessage;
			// A zero maximum is replaced before scaling so the percent still maps onto 0..100.
			if(this._maxCount == 0)
			{
				this._maxCount = 100;
			}

			// The percent is scaled onto the current maximum, e.g. 40 percent of 250 gives 100.0
			// before conversion.
			this._count = PELMETRAMathHelpers.E2XToInt(1.0 * yPercent * MaxCount / 100);
			ShowMeInSinkIfNotNull();
		}

		/// <summary>
		/// Count and maximum are taken as given, without clamping; a count at or above the maximum
		/// is always shown.
		/// </summary>
		public bool ShowProgress(string yMessage, int yCount, int yMaxCount)
		{
			_finish = false;
			_marquee = false;
			_message = yMessage;
			_count = yCount;
			_maxCount = yMaxCount;
			ShowMeInSinkIfNotNull();
			return _progressSink != null && _progressSink.SignalCancel;
		}

		/// <summary>
		/// The increment goes through `IncrementCount`, so an increment that would pass the maximum
		/// leaves the count unchanged. The sink is still notified.
		/// </summary>
		public void ShowProgress(int yIncrement = 1)
		{
			this._finish = false;
			this._marquee = false;
			IncrementCount(yIncrement);
			ShowMeInSinkIfNotNull();
		}
		#endregion Public Methods

		#region Public Methods

		/// <summary>
		/// Reuses the object for a new phase; defaults restart at 0 of 100.
		/// </summary>
		public void ResetProgress(string yMessage, int yCount = 0, int yMaxCount = 100)
		{
			this._finish = false;
			this._marquee = false;
			_message = yMessage;
			_count = yCount;
			_maxCount = yMaxCount;
			ShowMeInSinkIfNotNull();
		}

		/// <summary>
		/// A count equal to the maximum passes the throttle check, so the final state always
		/// reaches an active sink.
		/// </summary>
		public void EndProgress()
		{
			this._finish = true;
			this._marquee = false;
			_count = _maxCount;
			ShowMeInSinkIfNotNull();
		}

		public void EndProgress(string yMessage)
		{
			this._finish = true;
			this._marquee = false;
			_message = yMessage;
			_count = _maxCount;
			ShowMeInSinkIfNotNull();
		}
		#endregion Public Methods

		#region Public Methods

		/// <summary>
		/// Unlike `ShowCaptionMessage`, this does not notify the sink; the text appears with the
		/// next notifying call.
		/// </summary>
		public void SetCaptionMessage(string yCaption, string yMessage)
		{
			_caption = yCaption;
			_message = yMessage;
		}
		#endregion Public Methods

		#region Public Properties

		public string Caption
		{
			get
			{
				return _caption;
			}
			set
			{
				_caption = value;
			}
		}

		public string Message
		{
			get
			{
				return _message;
			}
			set
			{
				_message = value;
			}
		}

		public bool Marquee
		{
			get
			{
				return _marquee;
			}
			set
			{
				_marquee = value;
			}
		}

		public int MaxCount
		{
			get
			{
				return _maxCount;
			}
			set
			{
				_maxCount = value;
			}
		}

		public int Count
		{
			get
			{
				return _count;
			}
			set
			{
				_count = value;
			}
		}

		public void ResetCount(int yCount = 0, int yMaxCount = 100)
		{
			Count = yCount;
			MaxCount = yMaxCount;
		}

		/// <summary>
		/// An increment that would overshoot is dropped, not clamped: count 98, maximum 100 and
		/// increment 3 leave the count at 98. Negative increments are accepted.
		/// </summary>
		public void IncrementCount(int yIncrement = 1)
		{
			if(Count + yIncrement <= MaxCount)
			{
				Count += yIncrement;
			}
		}

		public DateTime Created
		{
			get
			{
				return _created;
			}
		}

		/// <summary>
		/// Measured from construction using local time.
		/// </summary>
		public TimeSpan Elapsed
		{
			get
			{
				return DateTime.Now.Subtract(_created);
			}
		}

		/// <summary>
		/// Set by the `End*` methods and cleared by every `Show*` and `ResetProgress` call.
		/// </summary>
		public bool Finish
		{
			get
			{
				return _finish;
			}
		}

		public bool Start
		{
			get
			{
				return _start;
			}
		}
		#endregion Public Properties
	}
}
