using System;
using CALNETEC.Windows.Forms.ProgressBars;

namespace CALNETEC.Windows.Forms.ASyncOperations
{
	/// <summary>
	/// State of an asynchronous job, shared by the worker thread (Counter, Maximum, Message, Cancel
	/// read) and the UI thread (painting, Cancel set). Every change of Counter, Maximum or Message
	/// sets Dirty, so the refresh timer paints only what has changed since its last tick.
	/// </summary>
	public class PELMETRAAsyncThreadState
	{
		private readonly object _lock = new object();
		private volatile bool _running = false;
		private volatile bool _cancel = false;
		private volatile bool _dirty = false;
		private int _counter = 0;
		private int _maximum = 0;
		private string _message = "";

		public bool Running
		{
			get { return this._running; }
			set { this._running = value; }
		}

		/// <summary>
		/// Set by the UI (Escape, close, stop label); the job is to stop when it sees it.
		/// </summary>
		public bool Cancel
		{
			get { return this._cancel; }
			set { this._cancel = value; }
		}

		public bool Dirty
		{
			get { return this._dirty; }
			set { this._dirty = value; }
		}

		public int Counter
		{
			get { lock (this._lock) { return this._counter; } }
			set { lock (this._lock) { this._counter = value; this._dirty = true; } }
		}

		public int Maximum
		{
			get { lock (this._lock) { return this._maximum; } }
			set { lock (this._lock) { this._maximum = value; this._dirty = true; } }
		}

		public string Message
		{
			get { lock (this._lock) { return this._message; } }
			set { lock (this._lock) { this._message = value ?? ""; this._dirty = true; } }
		}

		/// <summary>
		/// Starts a new run: counter back to 0, new message and maximum, no cancel request.
		/// </summary>
		public void Reset(string yMessage, int yMaximum)
		{
			lock (this._lock)
			{
				this._counter = 0;
				this._maximum = yMaximum;
				this._message = yMessage ?? "";
				this._cancel = false;
				this._dirty = true;
			}
		}
	}

	/// <summary>
	/// How the progress of an asynchronous job is shown: painted directly by each progress call,
	/// or stored and painted by a refresh timer every RefreshTimeOutMS milliseconds.
	/// </summary>
	public class PELMETRAAsyncThreadProgress
	{
		private bool _useRefreshTimer = true;
		private int _refreshTimeOutMS = 250;
		private bool _progressUseExtraRefresh = false;
		private PELMETRAInvokeStyle _progressInvokeStyle = PELMETRAInvokeStyle.BeginInvoke;
		private bool _showProgressCount = false;
		private bool _showProgressTime = false;

		public bool UseRefreshTimer
		{
			get { return this._useRefreshTimer; }
			set { this._useRefreshTimer = value; }
		}

		public int RefreshTimeOutMS
		{
			get { return this._refreshTimeOutMS; }
			set { this._refreshTimeOutMS = value; }
		}

		public bool ProgressUseExtraRefresh
		{
			get { return this._progressUseExtraRefresh; }
			set { this._progressUseExtraRefresh = value; }
		}

		public PELMETRAInvokeStyle ProgressInvokeStyle
		{
			get { return this._progressInvokeStyle; }
			set { this._progressInvokeStyle = value; }
		}

		public bool ShowProgressCount
		{
			get { return this._showProgressCount; }
			set { this._showProgressCount = value; }
		}

		public bool ShowProgressTime
		{
			get { return this._showProgressTime; }
			set { this._showProgressTime = value; }
		}
	}
}
