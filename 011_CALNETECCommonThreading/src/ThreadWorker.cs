/*
 * Runs a user workload on a restartable background thread obtained from a ThreadController.
 * StartWork and StopWork pass the private InternStartWork and InternStopWork to the controller by
 * name. A start first stops any current thread by setting its abort holder and joining it. It then
 * launches InternPerformWorker and blocks until that thread signals that it has begun. Workload
 * exceptions, and controller exceptions for this worker's thread, go to ThreadException or to the
 * debug log.
 */
using System;
using System.Threading;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using System.Windows.Forms;

namespace CALNETEC.Common.Threading
{
	/// <remarks>
	/// Der ThreadWorker hat selber einen Thread dabei und kann neu gestartet werden
	/// </remarks>
	public class ThreadWorker
	{
		Guid  _id        = System.Guid.NewGuid();
		string _name       = "ThreadWorker";
		/// <summary>
		/// Created lazily by the ThreadController getter when none was supplied.
		/// </summary>
		ThreadController _threadController;
		Control _invokeControl;
		DebugLog.LogChannel _logChannel        = DebugLog.InteractiveChannel;
		ThreadWorkerStatus _status;
		/// <summary>
		/// Holds the arguments of the most recent start; each InternStartWork replaces them.
		/// </summary>
		object _parameters = new Object[]{};
		Thread _thread;
		/// <summary>
		/// Created for each start and set by the worker thread once it runs; null outside
		/// InternStartWork.
		/// </summary>
		ManualResetEvent _eventThreadStarted;

		public event ThreadStartDelegate PerformWorkload;
		public event ThreadExceptionEventHandler ThreadException;

		// Locking
		object _lockObjectThread = new object();
		object _lockObjectThreadObject = new object();
		object _lockObjectStarting = new object();

		public ThreadWorker()
		{
		}

		public DebugLog.LogChannel LogChannel
		{
			get{return _logChannel;}
			set{_logChannel = value;}
		}

		public ThreadWorkerStatus Status
		{
			get{return _status;}
		}


		/// <summary>
		/// Assigns the field directly, so unlike the property setter it does not subscribe
		/// HandleThreadException to the controller's ThreadException.
		/// </summary>
		public ThreadWorker(ThreadController yThreadController)
		{
			_threadController = yThreadController;
		}

		public ThreadController ThreadController
		{
			get 
			{
				// Creation goes through the setter so HandleThreadException gets subscribed; the
				// new controller inherits the current InvokeControl.
				if(_threadController == null)
				{
					this.ThreadController = new ThreadController();
					this.ThreadController.InvokeControl = this.InvokeControl;
				}
				return _threadController;
			}
			set
			{
				if(_threadController != null)
				{
					try
					{
						// Detaches from the replaced controller so it no longer forwards
						// exceptions here.
						_threadController.ThreadException -= new ThreadExceptionEventHandler(HandleThreadException);
					}
					catch{}
				}
				_threadController = value;
				_threadController.ThreadException += new ThreadExceptionEventHandler(HandleThreadException);
			}
		}

		/// <summary>
		/// Control to marshal call on frontend thread
		/// </summary>
		/// <remarks>
		/// The control is used to marshal action on gui thread
		/// </remarks>
		public Control InvokeControl
		{
			get {return _invokeControl;}
			set {_invokeControl = value;}
		}


		public System.Guid Id
		{
			get{return _id;}
		}

		public string Name
		{
			get	{return _name;}
			set {_name = value;}
		}

		public void StopWork()
		{
			// Nothing is scheduled while Stopped or StopPending.
			if(this.Status == ThreadWorkerStatus.RunningPending || this.Status == ThreadWorkerStatus.Running)
			{
				this.ThreadController.StartThreadedSimple(this,"InternStopWork");
			}
		}

		public void StartWork(params Object[] yParameters)
		{
			this.ThreadController.StartThreadedSimple(this,"InternStartWork",new object[]{yParameters});
		}


		public override string ToString()
		{
			// Produces text such as "ThreadWorker(<id>,Running)".
			return this.Name + "("+this.Id.ToString()+","+this.Status.ToString()+")";
		}

		#region thread part

		#region initiate
		private void InternStartWork(Object[] yParameters)
		{
			_parameters = yParameters;
			
			// Serializes restarts: the previous thread is stopped and joined before a new one is
			// launched.
			lock(_lockObjectStarting)
			{
				if(InternStopWork())
				{
					lock(_lockObjectThreadObject)
					{
						// Skips launching if another stop became pending after InternStopWork set
						// Stopped.
						if(_status != ThreadWorkerStatus.StopPending)
						{
							_status = ThreadWorkerStatus.RunningPending;
							// The event lets this method block until InternPerformWorker has set
							// Running, so a following StopWork sees an active status.
							_eventThreadStarted = new ManualResetEvent(false);

							_thread = this.ThreadController.StartThreaded(new ThreadStartDelegate(InternPerformWorker),new ThreadCompleteDelegate(InternThreadComplete),new object[]{_parameters});
							// we wait until the thread has really started
							_eventThreadStarted.WaitOne();
							// we close the event
							_eventThreadStarted.Close();
							// we dereference this event and so it's deleted
							_eventThreadStarted = null;
						}
					}
				}
			}
		}
		#endregion


		#region workerthread

		private void InternPerformWorker(ThreadAbortHolder yAbortHolder, object[] yParameters)
		{
			// Set before signalling, so the waiting starter returns only after the status reads
			// Running.
			_status = ThreadWorkerStatus.Running;

			if(_eventThreadStarted != null)
			{
				_eventThreadStarted.Set();
			}
			lock(_lockObjectThread)
			{
				// An abort requested before the lock was acquired skips the workload and marks the
				// worker Stopped.
				if(!yAbortHolder.DoAbort)
				{
					
					try
					{
						if(PerformWorkload != null)
						{
							PerformWorkload(yAbortHolder,yParameters);
						}
					}
					catch(Exception ex)
					{
						// Passes the current thread as sender so the check in
						// HandleThreadException can match it against _thread.
						this.HandleThreadException(Thread.CurrentThread, new ThreadExceptionEventArgs(ex));
					}
				}
				else
				{
					_status = ThreadWorkerStatus.Stopped;
				}
			}
			
		}

		private void InternThreadComplete(ThreadCompleteArgs e)
		{
			// Given to the controller as the completion callback at thread start.
			_status = ThreadWorkerStatus.Stopped;
		}

		private bool InternStopWork()
		{
			// Returns false when a stop is already pending, which also makes InternStartWork skip
			// its launch.
			if(_status != ThreadWorkerStatus.StopPending)
			{
				_status = ThreadWorkerStatus.StopPending;
				lock(_lockObjectThreadObject)
				{
					if(_thread != null)
					{
						Thread tempThread = _thread;
						// Releases the lock while joining; the Monitor.Enter below reacquires it
						// so the lock block's exit stays balanced.
						Monitor.Exit(this._lockObjectThreadObject);

						ThreadAbortHolder holder = this.ThreadController.GetThreadAbortHolder(tempThread);
						if(holder != null)
						{

							holder.DoAbort = true;
							// Blocks until the workload observes DoAbort and returns.
							tempThread.Join();
							_thread = null;
						}
						else
						{
							// Without a holder the thread is not signalled and _thread stays set,
							// yet status still becomes Stopped.
							DebugLog.WriteLine(_logChannel,"Dem Thread konnte nicht das Signal zum Beenden geschickt werden, da der ThreadAbortHolder nicht gefunden wurde!!");
						}
						Monitor.Enter(this._lockObjectThreadObject);
					}
				}
				_status = ThreadWorkerStatus.Stopped;
				return true;
			}
			return false	;
		}

		private void HandleThreadException(System.Object sender,ThreadExceptionEventArgs e)
		{
			// Exceptions for other threads of a shared controller are ignored.
			if(sender == _thread)
			{
				if(this.ThreadException != null)
				{
					this.ThreadException(this,e);
				}
				else
				{
					DebugLog.WriteLine(_logChannel,this.ToString()+":"+new ExceptionInfo(e.Exception).ToString());
				}
			}
		}
		#endregion

		#endregion thread part
	}

	#region Enums
	public enum ThreadWorkerStatus:int
	{
		Stopped = 0,
		StopPending = 1,
		Running = 2,
		RunningPending = 3
	}
	#endregion

	#region Delegates

	/// <summary>
	/// Workload signature; the holder's DoAbort flag is the only stop request the workload
	/// receives.
	/// </summary>
	public delegate void ThreadStartDelegate(ThreadAbortHolder yHolder, Object[] yParameters);
	public delegate void ThreadAbortHolderDelegate(ThreadAbortHolder ySender);
	public delegate void ThreadCompleteDelegate(ThreadCompleteArgs e);

	#endregion Delegates
}
