using System;
using CALNETEC.Common;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;

namespace CALNETEC.Windows.Forms.Uralttechnologie
{
	/// <summary>
	/// Basisklasse für threadfaehige Windowsformulare.
	/// Zur Nutzung der Threadbarkeit muss von dieser Klasse abgeleitet werden. Das dort implementierte Interface
	/// enthält dann eine Schnittstelle für den Workerthread.
	/// </summary>
	/// <remarks>
	/// Achtung! Diese Klasse ist für den Designer gedacht und sollte im eigenen Code nicht genutzt werden!
	/// </remarks>
    [Obsolete("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAHHHHHHHHHHHHHHHHHHHHHH! Die Verwendung sollte Schmerzen bereiten !!!")]
	public class ThreadableForm : Form
	{
		#region Eigenschaften

		/// <summary>
		/// ManualResetEvent, das den Thread zur Beendigung auffordert
		/// </summary>
		private ManualResetEvent	_stopThreadEvent	= null;
		/// <summary>
		/// ManualResetEvent, welches vom Thread gesetzt wird, um zu signalisieren das die
		/// Threadfunktion noch nicht beendet wurde
		/// </summary>
		private ManualResetEvent	_threadStoppedEvent	= null;

		private WorkerThreadBase _workerThread = null;

		/// <summary>
		/// Thread, welcher den WorkerThread ausführt
		/// </summary>
		private EngineThread	_thread	= null;

		/// <summary>
		/// Invokeer für einen Methodenaufruf im Hauptthread
		/// </summary>
		public ThreadableFormInvokeHandler InvokeHook;

		#endregion

		#region Methoden

		/// <summary>
		/// Both events start unsignalled and are shared with every worker assigned through
		/// WorkerThread.
		/// </summary>
		public ThreadableForm()
		{
			// Eventhooks und sonstiges
			InvokeHook			= new ThreadableFormInvokeHandler(OnInvokeHook);

			// Kommunikationsobjekte initialisieren
			_stopThreadEvent	= new ManualResetEvent(false);
			_threadStoppedEvent	= new ManualResetEvent(false);
		}

		/// <summary>
		/// Bricht den Thread ab und gibt die Ressourcen frei.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if ( disposing )
			{
				// Thread Abbrechen und schliessen
				if ( _thread != null && _thread.IsAlive )
				{
					// The thread is aborted rather than signalled through the stop event, so the
					// worker's OnStop is not called on this path.
					_thread.Abort();
				}

				// Eventhook freigeben
				InvokeHook = null;	
			}

			// Manual-Event close
			if ( _stopThreadEvent != null )
			{
				_stopThreadEvent.Close();
			}
			_stopThreadEvent = null;

			// Manual-Event close
			if ( _threadStoppedEvent != null )
			{
				_threadStoppedEvent.Close();
			}
			_threadStoppedEvent = null;

			// WorkerThread
			if ( _workerThread != null )
			{
				// The worker holds the same event instances, so its Dispose closes them a second
				// time.
				_workerThread.Dispose();
			}
			_workerThread = null;
		
			base.Dispose(disposing);		
		}

		/// <summary>
		/// Enthält die Implementierung der Threadfunktionalität.
		/// </summary>
		protected WorkerThreadBase	WorkerThread
		{
			get { return _workerThread; }
			set 
			{
				// The value must not be null. The worker receives the form's own events and a
				// back-reference, so StopWorkerThread can signal it.
				value.StopEvent			= _stopThreadEvent;
				value.StoppedEvent		= _threadStoppedEvent;
				value.ThreadableForm	= this;
		
				_workerThread = value;
			}
		}

		/// <summary>
		/// Implementierung des Hooks für den Methodeninvoke.
		/// Diese Methode sollte in einer abgeleiteten Form und einer EventHandler-Methode
		/// aufgerufen werden, im Gegensatz zum direkten Aufruf mit Invoke oder Begininvoke
		/// verhindert dieses Vorgehen die Unterbrechung oder Beendigung des Hauptthreads.
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnInvokeHook(object sender, ThreadableFormInvokeArgs args)
		{
			// Invoke die uebergebene Methode mit den Parametern
			Type type = null;
			try
			{
				// das muss so sein! Sonst kommt u.U. die Exception "System.MissingMethodException"!
				type = GetType();
				
				// Only instance methods are searched, public or not. Arguments bind in list order.
				// Exceptions thrown by the target reach the caller wrapped in
				// TargetInvocationException; only a missing method is logged and swallowed.
				type.InvokeMember(args.MethodName, 
					BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.InvokeMethod,
					null, this, args.Parameters.ToArray());
			}
			catch( System.MissingMethodException miEx)
				// Fehler ins Debuglog schreiben
			{
				DebugLogE.WriteLine(miEx.ToString());

				// Typ ausgeben
				DebugLogE.WriteLine("Type: " + type.FullName);

				// Methodenname ausgeben
				DebugLogE.WriteLine("Method: " + args.MethodName);

				// Methodenparameter
				DebugLogE.WriteLine("Params:");
				foreach(object obj in args.Parameters)
				{
					DebugLogE.WriteLine(
						String.Format("\tType: {0}, Value: {1}", 
							obj.GetType().ToString(),
							obj.ToString()
							)
						);
				}
			}
		}

		/// <summary>
		/// Wird aufgerufen wenn der Thread endet
		/// </summary>
		protected virtual void OnThreadFinished()
		{
			Cursor.Current	= Cursors.Default;
		}
		
		protected virtual void StartWorkerThread()
		{
			// Beende-Events resetten
			_stopThreadEvent.Reset();
			// Both events are reset so that a stop or stopped signal left over from an earlier run
			// does not end the new one at once.
			_threadStoppedEvent.Reset();

			// Thread erzeugen
			_thread	= new EngineThread(new ThreadStart(WorkerThreadStartFunction));

			// Sonstige wichtige Eigenschaften setzen
			_thread.Name	= "Worker EngineThread";

			// Thread starten
			_thread.Start();

			// OnThreadFinished restores the default cursor.
			Cursor.Current	= Cursors.WaitCursor;
		}

		/// <summary>
		/// Startroutine des Threads
		/// </summary>
		private void WorkerThreadStartFunction()
		{
			// The worker is read when the thread runs, not when it is started. Without a worker
			// the thread ends at once.
			if ( _workerThread != null)
			{
				_workerThread.Run();
			}
		}
		
		/// <summary>
		/// Thread beenden
		/// </summary>
		protected virtual void StopWorkerThread()
		{
			if ( _thread != null && _thread.IsAlive )
			{
				if ( _workerThread != null )
				{
					_workerThread.OnStop();
				}

				// Stopevent setzen
				_stopThreadEvent.Set();

				// Each round waits up to 50 ms, then pumps messages and sleeps another 50 ms.
				// Pumping lets calls the worker marshals to this thread still run instead of
				// blocking both sides. Other UI events can re-enter during the wait.
				while ( _thread.IsAlive && !_threadStoppedEvent.WaitOne(50, true) )
				{
					Application.DoEvents();
					EngineThread.Sleep(50);
				}
			}
			// Runs even when no thread was alive.
			OnThreadFinished();
		}

		#endregion
	}
}
