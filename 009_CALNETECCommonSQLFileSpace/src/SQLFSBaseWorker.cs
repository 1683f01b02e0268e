using System;
using System.Threading;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;


namespace CALNETEC.Common.SQL.FileSpace
{
	/// <summary>
	/// Thread-Basisklasse.
	/// </summary>
	[Serializable]
	public abstract class SQLFSBaseWorker : IDisposable
	{

		#region Privates Feld

		/// <summary>
		/// Both events are set by the caller and closed by Dispose, so they must not be used after
		/// the worker is disposed.
		/// </summary>
		private ManualResetEvent _stopEvent;
		private ManualResetEvent _stoppedEvent;

		#endregion

		#region Konstruktoren und Destruktoren

		/// <summary>
		/// Erzeuge eine neue Instanz der Klasse.
		/// </summary>
		public SQLFSBaseWorker()
		{
		}

		/// <summary>
		/// Gibt eine von der Klasse benutzte Resourcen frei.
		/// </summary>
		~SQLFSBaseWorker()
		{
			Dispose(false);
		}

		#endregion

		#region public Methoden

		public void Dispose()
		{
			// Finalization is not suppressed, so the finalizer calls Dispose(false) again. The
			// fields are already null by then, which makes that second call a no-op.
			Dispose(true);
		}

		protected virtual void Dispose(bool yInDispose)
		{
			// The null checks allow Dispose when the events were never set, and allow repeated
			// calls.
			if (yInDispose && _stopEvent != null)
			{
				_stopEvent.Close();
			}
			_stopEvent = null;

			if (yInDispose && _stoppedEvent != null)
			{
				_stoppedEvent.Close();
			}
			_stoppedEvent = null;
		}

		/// <summary>
		/// Führt die Arbeit des Workers aus.
		/// </summary>
		/// <param name="yListener">Empfänger für auftretende Fehler.</param>
		public abstract void Run(ExceptionListener yListener);

		#endregion

		#region public Properties

		/// <summary>
		/// Signal zum Anhalten des Workers.
		/// </summary>
		public ManualResetEvent StopEvent
		{
			get { return _stopEvent; }
			set { _stopEvent = value; }
		}

		/// <summary>
		/// Signal, dass der Worker angehalten wurde.
		/// </summary>
		public ManualResetEvent StoppedEvent
		{
			get { return _stoppedEvent; }
			set { _stoppedEvent = value; }
		}
		#endregion
	}
}
