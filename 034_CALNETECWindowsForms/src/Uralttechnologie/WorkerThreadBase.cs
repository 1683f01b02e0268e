using System;
using System.Threading;

namespace CALNETEC.Windows.Forms.Uralttechnologie
{
	/// <summary>
	/// Zusammenfassung für WorkerThreadBase.
	/// WorkerThreadBase realisiert die grundlegende Funktion eines Threads.
	/// </summary>
	[Serializable]
    [Obsolete("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAHHHHHHHHHHHHHHHHHHHHHH! Die Verwendung sollte Schmerzen bereiten !!!")]
    public abstract class WorkerThreadBase : IDisposable
	{
		/// <summary>
		/// These are the form's own event instances, set by ThreadableForm.WorkerThread, not
		/// copies.
		/// </summary>
		private ManualResetEvent _stopEvent		= null;
		private ManualResetEvent _stoppedEvent	= null;
		private ThreadableForm _threadableForm	= null;

		/// <summary>
		/// Event das vom Formular gesetzt wird, um den Thread zu beenden.
		/// </summary>
		public ManualResetEvent StopEvent
		{
			get { return _stopEvent; }
			set { _stopEvent = value; }
		}

		/// <summary>
		/// Event das im Worker gesetzt wird, um dem Form anzuzeigen, das der Worker Thread beendet ist.
		/// </summary>
		public ManualResetEvent StoppedEvent
		{
			get { return _stoppedEvent; }
			set { _stoppedEvent = value; }
		}


		/// <summary>
		/// The form this worker was assigned to, set together with the events.
		/// </summary>
		public ThreadableForm ThreadableForm
		{
			get { return _threadableForm; }
			set { _threadableForm = value; }
		}
		


		/// <summary>
		/// Die Logik des Threads muss in der Run-Methode implementiert werden.
		/// </summary>
		public abstract void Run();
		

		/// <summary>
		/// Wird aufgerufen, wenn ein Thread von aussen angehalten wird
		/// </summary>
		public virtual void OnStop()
		{
		}


		/// <summary>
		/// Closes the events shared with the form, so it belongs after the worker thread no longer
		/// waits on or sets them.
		/// </summary>
		public void Dispose()
		{
			// Manual-Event close
			if ( _stopEvent != null )
			{
				_stopEvent.Close();
			}
			_stopEvent = null;

			// Manual-Event close
			if ( _stoppedEvent != null )
			{
				_stoppedEvent.Close();
			}
			_stoppedEvent = null;
		}
	}
}
