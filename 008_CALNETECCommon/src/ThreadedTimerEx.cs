using System;
using System.Threading;

namespace CALNETEC.Common
{
	/// <summary>
	/// Handler für <see cref="ThreadedTimerEx.TimerElapsed"/>.
	/// </summary>
	public delegate void ThreadedTimerElapsedEventHandler(object ySender, ThreadedTimerElapsedEventArgs yArgs);

	/// <summary>
	/// Argumente für <see cref="ThreadedTimerEx.TimerElapsed"/>.
	/// </summary>
	public class ThreadedTimerElapsedEventArgs : EventArgs
	{
	}

	/// <summary>
	/// Timer mit eigenem Thread: der Thread wartet das Intervall ab und löst dann
	/// <see cref="TimerElapsed"/> in diesem Thread aus. Die Behandlung läuft nie doppelt, der
	/// nächste Takt beginnt erst nach ihr. Mit <see cref="AutoReset"/> = false wird nur einmal ausgelöst.
	/// </summary>
	public class ThreadedTimerEx : IDisposable
	{
		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("ThreadedTimerEx");

		private string _name;
		private int _interval;
		private bool _autoReset = true;
		private bool _enabled = false;
		private bool _disposed = false;
		private ThreadPriority _threadPriority = ThreadPriority.Normal;
		private ApartmentState _threadApartmentState = ApartmentState.MTA;
		private Thread _thread = null;
		/// <summary>Bumped on every Start/Stop/interval change, so a waiting thread begins anew.</summary>
		private int _generation = 0;
		private object _syncRoot = new object();

		public event ThreadedTimerElapsedEventHandler TimerElapsed;

		public ThreadedTimerEx(string yName, int yIntervalMS)
		{
			_name = yName;
			_interval = yIntervalMS;
		}

		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Intervall in ms; eine Änderung beginnt die laufende Wartezeit neu.
		/// </summary>
		public int Interval
		{
			get { return _interval; }
			set
			{
				lock (_syncRoot)
				{
					_interval = value;
					_generation++;
					Monitor.PulseAll(_syncRoot);
				}
			}
		}

		public bool AutoReset
		{
			get { return _autoReset; }
			set { _autoReset = value; }
		}

		public ThreadPriority ThreadPriority
		{
			get { return _threadPriority; }
			set
			{
				_threadPriority = value;
				Thread t = _thread;
				if (t != null) t.Priority = value;
			}
		}

		/// <summary>
		/// Apartment des Timer-Threads; gilt ab dem nächsten Start des Threads.
		/// </summary>
		public ApartmentState ThreadApartmentState
		{
			get { return _threadApartmentState; }
			set { _threadApartmentState = value; }
		}

		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				if (value) Start();
				else Stop();
			}
		}

		/// <summary>
		/// Startet den Timer; ein laufender Timer beginnt seine Wartezeit neu (kein zweiter Thread).
		/// </summary>
		public void Start()
		{
			lock (_syncRoot)
			{
				if (_disposed)
					throw new ObjectDisposedException(_name);
				_enabled = true;
				_generation++;
				Monitor.PulseAll(_syncRoot);
				if (_thread == null)
				{
					_thread = new Thread(Run);
					_thread.Name = "ThreadedTimerEx " + _name;
					_thread.IsBackground = true;
					_thread.Priority = _threadPriority;
					_thread.SetApartmentState(_threadApartmentState);
					_thread.Start();
				}
			}
		}

		public void Stop()
		{
			lock (_syncRoot)
			{
				_enabled = false;
				_generation++;
				Monitor.PulseAll(_syncRoot);
			}
		}

		public void Dispose()
		{
			lock (_syncRoot)
			{
				_disposed = true;
				_enabled = false;
				_generation++;
				Monitor.PulseAll(_syncRoot);
			}
		}

		private void Run()
		{
			try
			{
				while (true)
				{
					lock (_syncRoot)
					{
						// Waits until enabled, then one full interval without a restart.
						while (true)
						{
							if (_disposed)
								return;
							if (!_enabled)
							{
								Monitor.Wait(_syncRoot);
								continue;
							}
							int generation = _generation;
							DateTime due = DateTime.UtcNow.AddMilliseconds(Math.Max(_interval, 1));
							bool restarted = false;
							while (!_disposed && generation == _generation)
							{
								int rest = (int)(due - DateTime.UtcNow).TotalMilliseconds;
								if (rest <= 0)
									break;
								Monitor.Wait(_syncRoot, rest);
							}
							if (_disposed)
								return;
							if (generation != _generation)
								restarted = true;
							if (!restarted)
							{
								if (!_autoReset)
									_enabled = false;
								break;
							}
						}
					}
					OnTimerElapsed();
				}
			}
			finally
			{
				lock (_syncRoot)
				{
					_thread = null;
				}
			}
		}

		private void OnTimerElapsed()
		{
			ThreadedTimerElapsedEventHandler handler = TimerElapsed;
			if (handler == null)
				return;
			try
			{
				handler(this, new ThreadedTimerElapsedEventArgs());
			}
			catch (Exception e)
			{
				DebugLogE.WriteLine(_logChannel, "Fehler im Timer {0}:\r\n{1}", _name, e);
			}
		}
	}
}
