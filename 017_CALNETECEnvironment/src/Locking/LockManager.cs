/*
 * Coordinates shared and exclusive row locks by delegating to a SharedLockManager and an
 * ExclusiveLockManager. It can also write each reservation, denial, release and drop into a
 * LockLog table, and it counts reservations and wait times. Most operations come in pairs: an
 * overload without a TransactionProvider builds a private SqlWorker from the TransactionManager,
 * and that worker's provider-taking DoWork calls back the matching overload that takes a
 * TransactionProvider and ExceptionListener. Only those provider overloads reach the sub-managers,
 * while the worker sets the isolation level and turns the result into DoWork's success flag. The
 * statistics counters are shared across threads and guarded by one lock object.
 */
namespace CALNETEC.Environment.Locking
{
	using System;
	using System.Runtime.Remoting ;
	using System.Runtime.Remoting.Messaging;
	using System.Threading ;
	using System.Collections ;
	using System.Data ;
	using System.Data.SqlClient;
	using System.Data.SqlTypes;
	using System.Data.Common ;

	using CALNETEC.Environment.Data;
	using CALNETEC.Environment.Data.Admin.Locking;
	using CALNETEC.Environment.Data.Session;

	using CALNETEC.Common ;
	using CALNETEC.Common.SQL;
	using CALNETEC.Common.Exceptions;

	/// <summary>
	/// Der LockManager verwaltet die verschiedenen Locks. Dabei werden die Simple Locks und die Super-Locks vereint.
	/// Sie sind semantisch jetzt anders interpretiert.
	/// SimpleLock -> ExclusiveLock
	/// SuperLock  -> SharedLock
	/// Die Semantik der Locks ist wie folgt:
	/// Alle Sperren (Shared- alswie auch Exclusive- Locks) verhindern, daß eine Datei geloescht
	/// oder ersetzt werden kann. Alle Sperren koennen gleichzeitig bestehen.
	/// Ein SharedLock verhindert das Bloking, waehrend ein ExclusiveLock dieses nicht verhindert.
	/// Es darf also nur ein Exlusiver Lock vorhanden sein, wenn die Datei eingecheckt werden soll
	///  und gleichzeitig ein Edit bestehen soll.
	/// </summary>
	[Serializable()]
	public class LockManager: 
		MarshalByRefObject,
		IDisposable ,
		CALNETEC.Environment.Data.Admin.Locking.ILockManager
	{
		#region Fields

		//----  Fields  --------------------
		private DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("LockManager");

		/// <summary>
		/// Set by Dispose on both paths and writable through IsDisposed; while it is true, the
		/// provider overloads that reserve, try or release locks throw ObjectDisposedException.
		/// </summary>
		private bool _disposed ;
		/// <summary>
		/// Read on every TMan access, so each new SqlWorker gets whatever TransactionManager the
		/// provider returns at that moment, not one captured at construction.
		/// </summary>
		private ITransactionManagerProvider _tmanPro ;

		/// <summary>
		/// Both sub-managers receive this instance in the constructor and are set to null by
		/// Dispose(true); the provider overloads reach the lock tables only through them.
		/// </summary>
		private SharedLockManager _sharedLockManager ;
		private ExclusiveLockManager _exclusiveLockManager ;
		/// <summary>
		/// Created with this instance as its parent; other code reaches it through
		/// LMGarbageCollector.
		/// </summary>
		private LockManagerGarbageCollector _lmGarbageCollector;

		/// <summary>
		/// When true, each reserve, try, release and drop is followed by a LockLog insert; as a
		/// bool field it starts false, so nothing is logged until the property is set.
		/// </summary>
		private bool _logLocksToLogTable;

		/// <summary>
		/// A single monitor for all six counters below, so a GetStats snapshot never mixes values
		/// from before and after a concurrent update or reset.
		/// </summary>
		private object _lockObjectStats = new object();
		/// <summary>
		/// These grow only for calls whose worker reported success with LockOK true; denied or
		/// failed calls still add to the wait-time counters.
		/// </summary>
		private long _totalSharedLocksReserved;
		private long _totalExclusiveLocksReserved;

		/// <summary>
		/// Each pair is a call count and a sum of elapsed milliseconds, so MS divided by Count is
		/// the average wait. Example: three shared requests taking 10, 20 and 30 ms leave a count
		/// of 3 and 60 ms, an average of 20 ms.
		/// </summary>
		private long _waitTimeSharedLockCount;
		private long _waitTimeSharedLockMS;
		private long _waitTimeExclusiveLockCount;
		private long _waitTimeExclusiveLockMS;

		#endregion Fields

		#region Events

		/// <summary>
		/// Der SharedLockDrop Event darf jetzt ab 15.10.2002 nicht mehr verwendet werden, da das Ereignis
		/// nicht mehr weitergeleitet wird und nur noch im LockManager gefangen wird!
		///
		///	Der Exlusive Locks werden verworfen, wenn:
		/// 		- Detail
		///				* Der Status von FRDDocumentState = Edit rausgenommen wird.
		///
		/// Ab 15.10.2002 wacheln die ExclusiveLocks nicht mehr umher (Verlust der Rechte bei Checkout
		/// /Checkin auf ein anderen Server)
		/// Der Event wird im LockManager gefangen und dann in Log eingetragen.
		/// Ereignis im Langzeitprotokoll.
		/// </summary>
		public event DropLockHandler DropSharedLock ;

		#endregion Events

		#region Constructors and Finalizer

		/// <summary>
		/// Both sub-managers and the garbage collector are built before any method can run, and
		/// each holds a back-reference to this instance; yTManPro is only stored here and asked for
		/// its TransactionManager later.
		/// </summary>
		public LockManager(ITransactionManagerProvider yTManPro)
		{
			_tmanPro				= yTManPro ;

			_sharedLockManager		= new SharedLockManager(this) ;
			_exclusiveLockManager	= new ExclusiveLockManager(this) ;
			_lmGarbageCollector		= new LockManagerGarbageCollector(this);			
		}

		/// <summary>
		/// Runs only if Dispose() was never called, because Dispose(true) suppresses finalization;
		/// on this path it only marks the instance disposed.
		/// </summary>
		~LockManager()
		{
			Dispose(false) ;
		}
		#endregion Constructors and Finalizer


		#region IDisposable Member

		public void Dispose()
		{
			this.Dispose(true) ;
		}

		/// <summary>
		/// After a call with true, the provider overloads that check IsDisposed throw instead of
		/// reaching the now-null sub-managers.
		/// </summary>
		protected void Dispose(bool disposing)
		{
// system disposing	= true :used by dispose, when resources are to be released.
//			   false: finalizer invoked. Do clean up unmanaged resources held by the component.
// NOTE!   references to other objects should only be destroyed, when disposing = true;
//			   because they could already be finalized, so they don't exist anymore!

			// Cleanup only, if user has manually disposed the object
			if (disposing)
			{
				GC.SuppressFinalize(this) ;
				_sharedLockManager		= null ;
				_exclusiveLockManager	= null ;
			}

			_disposed = true ;
		}

		public bool LogLocksToLogTable
		{
			get{return _logLocksToLogTable;}
			set{_logLocksToLogTable = value;}
		}
		/// <summary>
		/// Flag um festzustallen, ob der LockManager von .Net schon disposed wurde
		/// weil noch die Locks in SessionEntries stehen, die mit WacheIsts nachgprueft werden.
		/// </summary>
		/// <example>
		/// if (LockManager.IsDisposed == true)
		/// {
		/// 	LockManager = new LockManager(TMan);
		///	}
		/// </example>
		public bool IsDisposed
		{
			// The setter lets a caller clear the flag, but the sub-managers set to null by
			// Dispose(true) are not rebuilt by it; the example above replaces the whole instance
			// instead.
			set{_disposed = value;}
			get{return _disposed	;}
		}
		#endregion IDisposable Member


		#region internal Properties

		internal SharedLockManager SharedLockManager
		{
			get { return _sharedLockManager; }
		}

		internal ExclusiveLockManager ExclusiveLockManager
		{
			get { return _exclusiveLockManager; }
		}

		internal TransactionManager TMan
		{
			// Each access asks the provider again; a worker keeps the value it was handed at
			// construction.
			get { return _tmanPro.TransactionManager ; }
		}

		internal LockManagerGarbageCollector LMGarbageCollector
		{
			get
			{
				return this._lmGarbageCollector;
			}
		}
		#endregion internal Properties

		#region	Helper

		/// <summary>
		/// Legt ueber einen eigenen SqlWorker einen Eintrag im LockLog an.
		/// </summary>
		private bool AddLogEntry(
			string yTableName,
			Guid rowID,
			Guid lockSessionID,
			Guid lockID,
			string lockType,
			string lockStatus
			)
		{
			// A fresh top-level listener that nothing reads afterwards, so a failed log insert
			// shows up only as the false return, which the callers in this class ignore.
			ExceptionListener exListener = new ExceptionListener("AddLogEntry");

			// The insert runs in its own SqlWorker built from TMan under an "AddLockLog"
			// call-context section, not in the caller's TransactionProvider; the using block pops
			// the section even when DoWork throws.
			using (TransactionProvider.PushPopMarkCallContextSection("AddLockLog"))
			{
				SqlWorkerAddLogEntry aw = new SqlWorkerAddLogEntry(yTableName, rowID, lockSessionID, lockID, lockType, lockStatus,TMan,this);
				// The worker's DoWork already requires the INSERT's flag to be true, so reaching
				// this return means the insert reported success.
				if (aw.DoWork(exListener) == true)
				{
					return aw.WorkerReturnWert;
				}
				return false;
			}
		}


		/// <summary>
		/// Im LockLog Protokoll einen neuen Eintrag anlegen.
		/// Eintagen wer gesperrt hat.
		/// </summary>
		private bool AddLogEntry(
					string yTableName,
					Guid rowID,
					Guid lockSessionID,
					Guid lockID,
					string lockType,
					string lockStatus,
					TransactionProvider yTProvider,
					ExceptionListener yListener
				)
		{
			// Exceptions are recorded in a sub-listener of the worker's listener, so the worker's
			// own success check sees them.
			ExceptionListener exListener = yListener.NewSubListener("AddLogEntry");

			bool retVal = false ;

			try
			{
				// The statement text depends on whether a lock ID exists: a Guid.Empty lockID
				// writes SQL NULL into LockID and no @LockID parameter is added, which is the case
				// for every "Denied" entry. LogDate comes from the server's GETDATE(), not the
				// local clock.
				string sql = "INSERT LockLog ( LogDate, TableName, LockSessionID, RowID, LockID, LockType, Status) " + 
					"VALUES ";
				if (lockID != Guid.Empty)
				{
					sql +=  "(GETDATE(), @TableName, @LockSessionID, @RowID, @LockID, @LockType, @Status)";
				}
				else
				{
					sql +=  "(GETDATE(), @TableName, @LockSessionID, @RowID, NULL, @LockType, @Status)";
				}

				SqlCommand sqlCmd = new SqlCommand(sql) ;

				// The command is created with text only; ApplyToSQLCommand is the one step before
				// ExecuteNonQuery that can attach the provider's connection and transaction to it.
				yTProvider.ApplyToSQLCommand(sqlCmd) ;

				SqlHelpers.AddSqlParameterWithValue (sqlCmd.Parameters, "@TableName", yTableName);
				SqlHelpers.AddSqlParameterWithValue (sqlCmd.Parameters, "@LockSessionID", lockSessionID);
				SqlHelpers.AddSqlParameterWithValue (sqlCmd.Parameters, "@RowID", rowID);
				if (lockID != Guid.Empty)
				{
					SqlHelpers.AddSqlParameterWithValue (sqlCmd.Parameters, "@LockID", lockID);
				}
				SqlHelpers.AddSqlParameterWithValue (sqlCmd.Parameters, "@LockType", lockType);
				// Status goes through StringHelpers.Left with a length of 16; every status passed
				// in this class, the longest being "NotReleased" with 11 characters, is shorter
				// than that.
				SqlHelpers.AddSqlParameterWithValue (sqlCmd.Parameters, "@Status", StringHelpers.Left(lockStatus,16));

				sqlCmd.ExecuteNonQuery();

				// Reached only if ExecuteNonQuery did not throw; the affected row count is not
				// checked. Any exception lands in the sub-listener and the method returns false.
				retVal = true;
			}
			catch (Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			return retVal;
		}


		/// <summary>
		/// OnDroppedSharedLock informiert die Anwender darueber, daß dieser
		/// gerade abgelaufen ist.
		/// </summary>
		protected internal void OnDropSharedLock(object sender, LockEventArgs e)
		{
			// The event handlers run first, and the log insert follows on the same thread; no try
			// surrounds them, so an exception from a handler propagates to the caller and skips
			// the log entry.
			if (this.DropSharedLock != null)
			{
				this.DropSharedLock(sender, e);
			}
			if(_logLocksToLogTable)
			{
				// Drops are logged only with type "S", using the table, row, session and lock IDs
				// carried in the event arguments.
				AddLogEntry(e.TableName, e.RowID, e.LockSessionID, e.LockID, "S",  "Dropped") ;
			}
		}
		#endregion Helper

		#region public methods

		/// <summary>
		/// Gibt alle Locks aus der Lockliste frei (LPL).
		/// </summary>
		/// <exception cref="CALNETEC.Common.Exceptions.ExceptionListenerResult"/>
		public LockCancelResult CancelLocks()
		{
			// Passes Guid.Empty as the session ID; which locks that selects is decided inside
			// CancelExclusiveLocks and CancelSharedLocks.
			return CancelLocks(Guid.Empty) ;
		}

		/// <summary>
		/// Resetet alle Locks, die dieser Session verwendet
		/// </summary>
		public LockCancelResult CancelLocks(Guid yLockSessionID)
		{
			// The listener is local, so errors inside the worker never reach the caller; they only
			// turn the result into null.
			ExceptionListener exListener	= new ExceptionListener("LockCancelResult");
			SqlWorkerCancelLocks aw			= new SqlWorkerCancelLocks(yLockSessionID, TMan, this);

			// DoWork succeeds only when no exception was caught and a result exists, so on failure
			// the caller gets null rather than an empty LockCancelResult.
			if (aw.DoWork(exListener))
			{
				return aw.WorkerReturnWert;
			}

			return null;
		}

		/// <summary>
		/// Resetet alle Locks, die dieser Session verwendet
		/// </summary>
		public LockCancelResult CancelLocks(Guid yLockSessionID, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener exListener	= yListener.NewSubListener("LockCancelResult");
			// Created before the try, so the caller receives a result object, possibly with empty
			// lists, even when a sub-manager throws.
			LockCancelResult returnWert		= new LockCancelResult();
			try
			{
				// Exclusive locks are cancelled before shared ones with the same provider; if the
				// exclusive call throws, the shared call is never made.
				Guid[] cancelledExclusiveLocks		= _exclusiveLockManager.CancelExclusiveLocks(yLockSessionID, yTProvider);
				Guid[] cancelledSharedLocks			= _sharedLockManager.CancelSharedLocks(yLockSessionID, yTProvider);

				// IDs are copied only when both arrays are non-null; if either call returns null,
				// both lists in the result stay empty.
				if (cancelledExclusiveLocks != null && cancelledSharedLocks != null)
				{
					returnWert.CancelledExclusiveLocks.AddGuids(cancelledExclusiveLocks);
					returnWert.CancelledSharedLocks.AddGuids(cancelledSharedLocks);
				}
			}
			catch (Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return returnWert;
		}

		/// <summary>
		/// Teste ob ein Exclusiver Lock exisitiert und erstelle einen neuen, wenn der
		/// entsprechende noch frei ist.
		/// </summary>
		/// <exception cref="CALNETEC.Common.Exceptions.ExceptionListenerResult"/>
		public ExclusiveLockResult TryExclusiveLock(ExclusiveLockRequest yRequest, ExceptionListener yListener)
		{
			// Feeds the statistics in the finally block; it stays false on denial, on worker
			// failure and on an exception.
			bool bLockOK = false;
			// Environment.TickCount is an int of milliseconds; subtracting two readings in
			// unchecked arithmetic gives the elapsed time even across its wrap to negative values,
			// as long as the call lasts less than about 24.8 days.
			int iStart = Environment.TickCount;
			try
			{
				SqlWorkerTryExclusiveLock aw = new SqlWorkerTryExclusiveLock(yRequest, TMan, this);

				// A denial also makes DoWork return false, because the worker folds LockOK into
				// its success flag; the caller then gets a new result with LockOK false instead of
				// the one the sub-manager produced.
				if (aw.DoWork(yListener))
				{
					bLockOK = aw.WorkerReturnWert != null && aw.WorkerReturnWert.LockOK;

					return aw.WorkerReturnWert;
				}
				else
				{
					return new ExclusiveLockResult(){ LockOK = false}	;
				}
			}
			finally
			{
				// Runs on every exit, including an exception from DoWork, so each call adds
				// exactly one to the count plus its elapsed time. Example: a start at TickCount
				// 1000 and an end at 1250 adds 250 ms.
				int iDiff = Environment.TickCount - iStart;
				lock(_lockObjectStats)
				{
					_waitTimeExclusiveLockCount++;
					_waitTimeExclusiveLockMS += iDiff;

					if (bLockOK)
					{
						_totalExclusiveLocksReserved++;
					}
				}
			}
		}

		/// <summary>
		/// Teste ob ein Exclusiver Lock exisitiert und erstelle einen neuen, wenn der
		/// entsprechende noch frei ist.
		/// </summary>
		/// <exception cref="CALNETEC.Common.Exceptions.ExceptionListenerResult"/>
		/// <exception cref="ObjectDisposedException">Wenn die LockManager-Instanz schon disposed sind!</exception>
		public ExclusiveLockResult TryExclusiveLock(ExclusiveLockRequest yRequest, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			// Created before the disposed check, which sits outside the try, so
			// ObjectDisposedException propagates to the caller instead of becoming a listener
			// entry.
			ExceptionListener exListener = yListener.NewSubListener("TryExclusiveLock");

			if (IsDisposed)
			{
				throw new ObjectDisposedException(typeof(LockManager).Name);
			}

			ExclusiveLockResult retVal = null ;

			try
			{
				retVal = _exclusiveLockManager.TryExclusiveLock(yRequest, yTProvider, exListener);

				// Logging follows the decision: a grant logs the ticket's ID as "Reserved", and
				// anything else, including a null result, logs Guid.Empty as "Denied". The log
				// insert runs through its own worker rather than yTProvider, and its outcome is
				// ignored.
				if (retVal != null && retVal.LockOK == true)
				{
					if(_logLocksToLogTable)
					{
						AddLogEntry(yRequest.TableName, yRequest.RowID, yRequest.LockSessionID, retVal.Ticket.ID, "X",  "Reserved") ;
					}
				}
				else
				{
					if(_logLocksToLogTable)
					{
						AddLogEntry(yRequest.TableName, yRequest.RowID, yRequest.LockSessionID, Guid.Empty, "X",  "Denied") ;
					}
				}
			}
			catch (Exception ex)
			{
				// An exception from the sub-manager or from logging leaves retVal as it was: null
				// if the sub-manager threw, otherwise the result already obtained.
				exListener.AddExceptionInfo(new ExceptionInfo(ex)) ;
			}
			return retVal ;
		}

		/// <summary>
		/// Reserviere einen 'SharedLock'
		/// </summary>
		/// <exception cref="CALNETEC.Common.Exceptions.ExceptionListenerResult"/>
		public SharedLockResult ReserveSharedLock(SharedLockRequest yRequest, ExceptionListener yListener)
		{
			bool bLockOK = false;
			int iStart = Environment.TickCount;
			try
			{
				// Uses the same timing and counting scheme as TryExclusiveLock, but on the shared
				// counters; the worker asks for Serializable isolation.
				SqlWorkerReserveSharedLock aw = new SqlWorkerReserveSharedLock(yRequest, TMan, this);
				if (aw.DoWork(yListener))
				{
					bLockOK = aw.WorkerReturnWert != null && aw.WorkerReturnWert.LockOK;
					return aw.WorkerReturnWert;
				}
				else
				{
					// Reached on a denial as well as on a failure, since the worker's success
					// requires LockOK.
					return new SharedLockResult(){ LockOK = false};
				}
			}
			finally
			{
				int iDiff = Environment.TickCount - iStart;
				lock(_lockObjectStats)
				{
					_waitTimeSharedLockCount++;
					_waitTimeSharedLockMS += iDiff;

					if (bLockOK)
					{
						_totalSharedLocksReserved++;
					}
				}
			}
		}

		/// <summary>
		/// Reserviere einen 'SharedLock'
		/// </summary>
		/// <exception cref="CALNETEC.Common.Exceptions.ExceptionListenerResult"/>
		/// <exception cref="ObjectDisposedException">Wenn die LockManager-Instanz schon disposed sind!</exception>
		public SharedLockResult ReserveSharedLock(SharedLockRequest yRequest, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener exListener = yListener.NewSubListener("ReserveSharedLock");

			if (IsDisposed)
			{
				throw new ObjectDisposedException(typeof(LockManager).Name);
			}

			SharedLockResult retVal = null;

			try
			{
				// The shared sub-manager decides the grant; logging uses type "S" and the same
				// Reserved/Denied rule as the exclusive paths.
				retVal = _sharedLockManager.ReserveSharedLock(yRequest, yTProvider, exListener);

				if (retVal != null && retVal.LockOK == true)
				{
					if(_logLocksToLogTable)
					{
						AddLogEntry(yRequest.TableName, yRequest.RowID, yRequest.LockSessionID, retVal.Ticket.ID, "S",  "Reserved") ;
					}		   
				}
				else
				{
					if(_logLocksToLogTable)
					{
						AddLogEntry(yRequest.TableName, yRequest.RowID, yRequest.LockSessionID, Guid.Empty, "S",  "Denied") ;
					}

				}
			}
			catch (Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			return retVal ;
		}

		/// <summary>
		/// Reserviere einen ExclusiveLock, wenn möglich.
		/// </summary>
		/// <exception cref="CALNETEC.Common.Exceptions.ExceptionListenerResult"/>
		public ExclusiveLockResult ReserveExclusiveLock(ExclusiveLockRequest yRequest, ExceptionListener yListener)
		{
			bool bLockOK = false;
			int iStart = Environment.TickCount;
			try
			{
				// Counts into the same exclusive counters as TryExclusiveLock, so the statistics
				// do not separate tries from reservations.
				SqlWorkerReserveExclusiveLock aw = new SqlWorkerReserveExclusiveLock(yRequest, TMan, this);
				if (aw.DoWork(yListener))
				{
					bLockOK = aw.WorkerReturnWert != null && aw.WorkerReturnWert.LockOK;

					return aw.WorkerReturnWert;
				}
				else
				{
					return new ExclusiveLockResult(){LockOK = false};
				}
			}
			finally
			{
				int iDiff = Environment.TickCount - iStart;
				lock(_lockObjectStats)
				{
					_waitTimeExclusiveLockCount++;
					_waitTimeExclusiveLockMS += iDiff;

					if (bLockOK)
					{
						_totalExclusiveLocksReserved++;
					}
				}
			}
		}

		/// <summary>
		/// Reserviere einen ExclusiveLock, wenn möglich.
		/// </summary>
		/// <exception cref="CALNETEC.Common.Exceptions.ExceptionListenerResult"/>
		/// <exception cref="ObjectDisposedException">Wenn die LockManager-Instanz schon disposed sind!</exception>
		public ExclusiveLockResult ReserveExclusiveLock(ExclusiveLockRequest yRequest, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener exListener = yListener.NewSubListener("ReserveExclusiveLock");

			if (IsDisposed)
			{
				throw new ObjectDisposedException (typeof(LockManager).Name) ;
			}

			ExclusiveLockResult retVal = null;

			try
			{ 
				// Differs from the provider overload of TryExclusiveLock only in the sub-manager
				// method it calls; the disposed check, logging and error handling are the same.
				retVal = _exclusiveLockManager.ReserveExclusiveLock(yRequest, yTProvider, exListener);

				if (retVal != null && retVal.LockOK == true)
				{
					if(_logLocksToLogTable)
					{
						AddLogEntry(yRequest.TableName, yRequest.RowID, yRequest.LockSessionID, retVal.Ticket.ID, "X",  "Reserved") ;
					}
				}
				else
				{
					if(_logLocksToLogTable)
					{
						AddLogEntry(yRequest.TableName, yRequest.RowID, yRequest.LockSessionID, Guid.Empty, "X",  "Denied") ;
					}
				}
			}
			catch (Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex)) ;
			}
			return retVal ;
		}


		/// <summary>
		/// SharedLock wieder freigeben.
		/// </summary>
		/// <exception cref="CALNETEC.Common.Exceptions.ExceptionListenerResult"/>
		public bool ReleaseSharedLock(LockTicket yTicket)
		{
			ExceptionListener exListener = new ExceptionListener("ReleaseSharedLock");

			SqlWorkerReleaseSharedLock aw = new SqlWorkerReleaseSharedLock(yTicket, TMan, this);

			// True only when the worker succeeded and the release itself reported true; errors
			// stay in the local listener.
			if (aw.DoWork(exListener))
			{
				return aw.WorkerReturnWert;
			}

			return false;
		}
		/// <summary>
		/// SharedLock wieder freigeben.
		/// </summary>
		/// <exception cref="CALNETEC.Common.Exceptions.ExceptionListenerResult"/>
		/// <exception cref="ObjectDisposedException">Wenn die LockManager-Instanz schon disposed sind!</exception>
		public bool ReleaseSharedLock(LockTicket yTicket, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener exListener = new ExceptionListener("ReleaseSharedLock");

			if (IsDisposed)
			{
				throw new ObjectDisposedException (typeof(LockManager).Name) ;
			}

			bool retVal = false;
			try
			{	
				// The log entry records the outcome as "Released" or "NotReleased" with the
				// ticket's own table, row, session and lock IDs, so a release that returned false
				// is logged too.
				retVal = _sharedLockManager.ReleaseSharedLock(yTicket, yTProvider) ;

				if(_logLocksToLogTable)
				{
					AddLogEntry(yTicket.TableName, yTicket.RowID, yTicket.LockSessionID, yTicket.ID, "S", 
						retVal == true ? "Released" : "NotReleased") ;
				}
			}
			catch (Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex)) ;
			}
			return retVal ;
		}



		/// <summary>
		/// Einen Exclusive-Lock freigeben.
		/// </summary>
		/// <exception cref="CALNETEC.Common.Exceptions.ExceptionListenerResult"/>
		public bool ReleaseExclusiveLock(LockTicket yTicket)
		{
			ExceptionListener exListener = new ExceptionListener("ReleaseExclusiveLock");

			// ReleaseLocksForRowIDs calls this once per exclusive ticket, so each ticket is
			// released by its own worker.
			SqlWorkerReleaseExclusiveLock aw = new SqlWorkerReleaseExclusiveLock(yTicket, TMan, this);

			if (aw.DoWork(exListener))
			{
				return aw.WorkerReturnWert;
			}

			return false;
		}

		/// <summary>
		/// Einen Exclusive-Lock freigeben.
		/// </summary>
		/// <exception cref="CALNETEC.Common.Exceptions.ExceptionListenerResult"/>
		/// <exception cref="ObjectDisposedException">Wenn die LockManager-Instanz schon disposed sind!</exception>
		public bool ReleaseExclusiveLock(LockTicket yTicket, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener exListener = yListener.NewSubListener("ReleaseExclusiveLock");

			if (IsDisposed)
			{
				throw new ObjectDisposedException (typeof(LockManager).Name) ;
			}

			bool retVal = false;
			try
			{	
				// Logs the same way as the shared release, but with type "X".
				retVal = _exclusiveLockManager.ReleaseExclusiveLock(yTicket, yTProvider) ;

				if(_logLocksToLogTable)
				{
					AddLogEntry(yTicket.TableName, yTicket.RowID, yTicket.LockSessionID, yTicket.ID, "X", retVal == true ? "Released" : "NotReleased") ;
				}
			}
			catch (Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex)) ;
			}
			return retVal ;
		}


		/// <summary>
		/// Dient zum Freigeben von Locks aller Types (Exclusive und auch Shared)
		/// </summary>
		public bool ReleaseLocksForRowIDs(Guid[] yRowIDs, ExceptionListener yListener)
		{
			// Starts false, so an exception before the release loop makes the method return false.
			bool returnWert = false;
			ExceptionListener exListener = yListener.NewSubListener("ReleaseLocksForRowIDs");
			try
			{
				ArrayList locks = new ArrayList();

				// The locks of all rows are collected first, then turned into tickets, then
				// released. A failed lookup for any row throws through ThrowIfHasCatchedExceptions
				// into the catch below, so nothing is released. Example: with rows A and B, a
				// failed lookup for B keeps A's locks too. A null array also ends in the catch.
				foreach(Guid rowID in yRowIDs)
				{
					LockDataBase[] exLocks = GetLocksForRowID(rowID, exListener);
					exListener.ThrowIfHasCatchedExceptions();

					locks.AddRange(exLocks);
				}

				// Erstelle die Tickets
				ArrayList tickets = new ArrayList();
				foreach(LockDataBase lockData in locks)
				{
					// Only locks with some active flag get a ticket; when both flags are set, the
					// exclusive type wins because it is tested first.
					if (lockData.AnyLockActive)
					{
						LockTicket lockTicket = new LockTicket();
						lockTicket.CreatedDate	= lockData.CreateDate;
						lockTicket.ExpireDate	= lockData.ExpireDate;
						lockTicket.ID			= lockData.LockID;
						lockTicket.LockSessionID = lockData.LockSessionID;
						lockTicket.RowID		= lockData.RowID;
						lockTicket.TableName	= lockData.TableName;

						if (lockData.ExclusiveLockActive)
						{
							lockTicket.TicketTyp	= LockTicketTyp.ExclusiveLockTicket;
						}
						else if (lockData.SharedLockActive)
						{
							lockTicket.TicketTyp	= LockTicketTyp.SharedLockTicket;
						}
						tickets.Add(lockTicket);
					}
				}

				// Set to true just before releasing, so an empty ticket list, for example from an
				// empty yRowIDs, reports success.
				returnWert = true;
				// Gebe die Locks frei
				foreach (LockTicket ticket in tickets)
				{
					if (ticket.TicketTyp == LockTicketTyp.ExclusiveLockTicket)
					{
						// The release call comes first, so a release that returns false does not
						// stop the later release calls in this loop.
						returnWert = this.ReleaseExclusiveLock(ticket) && returnWert;
					}
					else if (ticket.TicketTyp == LockTicketTyp.SharedLockTicket)
					{
						returnWert = this.ReleaseSharedLock(ticket) && returnWert;
					}
				}
			}
			catch (Exception e)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(e));
			}
			// Even when every release returned true, any exception recorded in exListener,
			// including one from a lookup, makes the result false.
			return returnWert && !exListener.HasCatchedExceptions;
		}

		/// <summary>
		/// Gibt alle Locks zurück zu diser RowID
		/// </summary>
		/// <exception cref="CALNETEC.Common.Exceptions.ExceptionListenerResult"/>
		public LockDataBase[] GetLocksForRowID(Guid yRowID, ExceptionListener yListener)
		{

			// The worker reads under ReadCommitted; on failure an empty array is returned instead
			// of null, so callers such as ReleaseLocksForRowIDs can iterate without a null check.
			SqlWorkerGetLocksForRowID aw = new SqlWorkerGetLocksForRowID(yRowID, TMan, this);

			if(aw.DoWork(yListener))
			{
				return aw.WorkerReturnWert ;
			}

			return new LockDataBase[0];
		}

		/// <summary>
		/// Gibt alle Locks zurück zu diser RowID
		/// </summary>
		/// <exception cref="CALNETEC.Common.Exceptions.ExceptionListenerResult"/>
		public LockDataBase[] GetLocksForRowID(Guid yRowID, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener exListener = yListener.NewSubListener("GetLocksForRowID");

			LockDataBase[] retVal = null ;
			// The combined list holds shared locks first, then exclusive ones.
			ArrayList sharedAndExclusiveLocks = new ArrayList();
			try
			{
				// If either sub-manager returns null, AddRange throws ArgumentNullException, which
				// the catch turns into an empty result.
				sharedAndExclusiveLocks.AddRange(_sharedLockManager.GetSharedLocksForRowID(yRowID, yTProvider, exListener));
				sharedAndExclusiveLocks.AddRange(_exclusiveLockManager.GetExclusiveLocksForRowID(yRowID, yTProvider, exListener));
			}
			catch (Exception ex)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(ex)) ;

				// Im Fehlerfall werden keine Locks zurückgegeben!
				sharedAndExclusiveLocks.Clear();
			}

			// Always returns an array, never null: either all locks collected or an empty one, so
			// a partial list is never returned after an error.
			if (sharedAndExclusiveLocks.Count > 0)
			{
				retVal = (LockDataBase[])sharedAndExclusiveLocks.ToArray(typeof(LockDataBase)) ;
			}
			else
			{
				retVal = new LockDataBase[0] ;
			}
			return retVal ;
		}


		/// <summary>
		/// LockTicket anhand assoziierter ID finden.
		/// </summary>
		public LockTicket GetLockTicket(Guid yTicketID)
		{
			ExceptionListener exListener = new ExceptionListener("GetLockTicket");

			SqlWorkerGetLockTicket aw = new SqlWorkerGetLockTicket(yTicketID, TMan, this);

			if (aw.DoWork(exListener))
			{
				return aw.WorkerReturnWert;
			}

			return null;
		}

		
		/// <summary>
		/// LockTicket anhand assoziierter ID finden.
		/// </summary>
		public LockTicket GetLockTicket(Guid yTicketID, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener exListener = yListener.NewSubListener("GetLockTicket");

			LockTicket retVal = null ;
			// The lookup runs inside a "Locking" call-context section that the using block pops on
			// every exit.
			using(TransactionProvider.PushPopMarkCallContextSection("Locking"))
			{
				try
				{
					// A ticket ID is looked up among shared locks first, and the exclusive manager
					// is asked only when that returns null, so an ID found in both yields the
					// shared ticket.
					retVal = _sharedLockManager.GetLockTicket(yTicketID, yTProvider) ;
					if (retVal == null)
					{
						retVal = _exclusiveLockManager.GetLockTicket(yTicketID, yTProvider);
					}											
				}
				catch (Exception ex)
				{
					exListener.AddExceptionInfo(new ExceptionInfo(ex)) ;
					// An exception in either lookup yields null, the same result as an ID that
					// matches no lock; only the listener tells the two apart.
					retVal = null;
				}
			}

			return retVal ;
		}


		/// <summary>
		/// Liefert das letzte Locking-Datum der Liste
		/// </summary>
		public DateTime LastLockDateOfLockSession(Guid yLockSessionID)
		{
			ExceptionListener exListener = new ExceptionListener("LastLockDateOfLockSession");

			SqlWorkerLastLockDateOfLockSession aw = new SqlWorkerLastLockDateOfLockSession(yLockSessionID, TMan, this);

			if (aw.DoWork(exListener))
			{
				// DateTime.MinValue is the result whenever the worker reports failure.
				return aw.WorkerReturnWert;
			}

			return DateTime.MinValue ;
		}

		/// <summary>
		/// Liefert das letzte Locking-Datum der Liste
		/// </summary>
		public DateTime LastLockDateOfLockSession(Guid yLockSessionID, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener exListener = new ExceptionListener("LastLockDateOfLockSession");

			DateTime retVal = DateTime.MinValue ;

			using(TransactionProvider.PushPopMarkCallContextSection("Locking"))
			{
				try
				{
					// Both dates are read with the same provider and the later one is kept; on a
					// tie the shared date is returned, which is equal anyway. Example: shared at
					// tick 100 and exclusive at tick 200 make CompareTo negative, so 200 is
					// returned.
					DateTime lastSharedLockDate;
					DateTime lastExLockDate;

					// Locking-Datum des letzten Shared-Locks
					lastSharedLockDate = _sharedLockManager.GetLastDateOfSharedLock(yLockSessionID, yTProvider) ;

					// Locking-Datum des letzten Exclusive-Locks
					lastExLockDate = _exclusiveLockManager.GetLastDateOfExclusiveLock(yLockSessionID, yTProvider) ;

					// of the most resent date
					if (lastSharedLockDate.CompareTo(lastExLockDate) < 0)
						retVal = lastExLockDate ;
					else
						retVal = lastSharedLockDate ;
				}
				catch (Exception ex)
				{
					exListener.AddExceptionInfo(new ExceptionInfo(ex)) ;
					// Resets to MinValue even if one date was already read, so a half-finished
					// read is never returned.
					retVal = DateTime.MinValue ;
				}
			}

			return retVal ;
		}

		/// <summary>
		/// Alle Locks stornieren, wenn die Session geschlossen wird
		/// </summary>
		public void CancelLocksOfSession(Guid[] ySessionIDs, SessionAbortedAbnormal yAbnormal)
		{
			// Errors are not passed back; the listener's contents are written to the "LockManager"
			// debug channel, and the worker's boolean result is not used.
			ExceptionListener exListener = new ExceptionListener("SessionManager_ClientSessionClosed");

			SqlWorkerCancelLocksOfSession aw = new SqlWorkerCancelLocksOfSession(ySessionIDs, yAbnormal, TMan, this);
			// The worker asks for Serializable isolation and does not push a "Locking" section of
			// its own.
			aw.DoWork(exListener);

			if(exListener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(this._logChannel, "Fehler beim Canceln der Session-Locks:\r\n{0}", exListener);
			}
		}

		/// <summary>
		/// Alle Locks stornieren, wenn die Session geschlossen wird
		/// </summary>
		public bool CancelLocksOfSession(Guid[] ySessionIDs, SessionAbortedAbnormal yAbnormal, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener exListener = yListener.NewSubListener("SessionManager_ClientSessionClosed");

			bool retVal = false;

			try
			{
				// Set true before the loop, so an empty session array counts as success. Sessions
				// are handled in array order, each with exclusive before shared; the first
				// exception stops the loop, so earlier sessions are already cancelled and later
				// ones are left as they are.
				retVal = true;
				foreach (Guid sessionID in ySessionIDs)
				{
					// The arrays of cancelled IDs returned by the sub-managers are discarded here.
					ExclusiveLockManager.CancelExclusiveLocks(sessionID, yTProvider);
					SharedLockManager.CancelSharedLocks(sessionID, yTProvider);
				}
			}
			catch(Exception e)
			{
				exListener.AddExceptionInfo(new ExceptionInfo(e));
				retVal = false;
			}
			return retVal;
		}
		#endregion public methods

		#region Stats

		/// <summary>
		/// Setzt alle Statistik-Zaehler zurueck.
		/// </summary>
		public void ResetStatsCounters()
		{
			// Resets under the same lock as the updates, so a request that finishes at the same
			// time adds to either the old or the new totals, never to a half-cleared set.
			lock(_lockObjectStats)
			{
				_totalSharedLocksReserved		= 0;
				_totalExclusiveLocksReserved	= 0;
				_waitTimeSharedLockCount		= 0;
				_waitTimeSharedLockMS			= 0;
				_waitTimeExclusiveLockCount		= 0;
				_waitTimeExclusiveLockMS		= 0;
			}
		}

		/// <summary>
		/// Liefert die aktuellen Statistik-Werte.
		/// </summary>
		public LockManagerStats GetStats()
		{
			// Copies all six counters under one lock to give a consistent snapshot; averages are
			// left to the caller.
			LockManagerStats stats = new LockManagerStats();
			lock(_lockObjectStats)
			{
				stats.TotalExclusiveLocksReserved	= _totalExclusiveLocksReserved;
				stats.TotalSharedLocksReserved		= _totalSharedLocksReserved;
				stats.WaitTimeExclusiveLockCount	= _waitTimeExclusiveLockCount;
				stats.WaitTimeExclusiveLockMS		= _waitTimeExclusiveLockMS;
				stats.WaitTimeSharedLockCount		= _waitTimeSharedLockCount;
				stats.WaitTimeSharedLockMS			= _waitTimeSharedLockMS;
			}
			return stats;
		}

		#region Class SqlWorkerLastLockDateOfLockSession

		/// <summary>
		/// Summary description for SqlWorkerLastLockDateOfLockSession.
		/// </summary>
		private class SqlWorkerLastLockDateOfLockSession : SqlWorkerBase
		{
			private Guid _yLockSessionID ;
			private DateTime _workerReturnWert ;
			private LockManager _parentManager;

			public SqlWorkerLastLockDateOfLockSession(Guid yyLockSessionID, TransactionManager yTMan, LockManager yParentManager)
				: base(yTMan)
			{
				this._yLockSessionID = yyLockSessionID;
				this._parentManager = yParentManager;
			}

			/// <summary>
			/// ReadUncommitted lets this date read take no shared locks, so it can see lock rows
			/// that other transactions have not committed yet.
			/// </summary>
			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get{ return System.Data.IsolationLevel.ReadUncommitted ; }
			}

			public DateTime WorkerReturnWert
			{
				get{ return _workerReturnWert ; }
			}

			/// <summary>
			/// Wraps the base run in a "Locking" call-context section; the provider overload opens
			/// the same section again, so it is pushed twice while the work runs.
			/// </summary>
			public override bool DoWork(ExceptionListener yExListener)
			{
				using(TransactionProvider.PushPopMarkCallContextSection("Locking"))
				{
					return base.DoWork(yExListener);
				}
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener("SqlWorkerLastLockDateOfLockSession");
				
				// Success depends only on the sub-listener having no exceptions; the returned date
				// itself is not checked.
				_workerReturnWert			 = _parentManager.LastLockDateOfLockSession(this._yLockSessionID, yTProvider, exListener);

				return !exListener.HasCatchedExceptions;
			}
		}
		#endregion

		#region	Class SqlWorkerGetLockTicket
		/// <summary>
		/// SqlWorkerGetLockTicket
		/// </summary>
		private class SqlWorkerGetLockTicket: SqlWorkerBase
		{
			private Guid _yTicketID;
			private LockTicket _workerReturnWert;
			private LockManager _parentManager;

			public SqlWorkerGetLockTicket(Guid yyTicketID, TransactionManager yTMan, LockManager yParentManager)
				: base(yTMan)
			{
				this._yTicketID = yyTicketID;
				this._parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				// Ticket lookups also read uncommitted data, like the last-date read.
				get{ return System.Data.IsolationLevel.ReadUncommitted ; }
			}

			public LockTicket WorkerReturnWert
			{
				get{ return _workerReturnWert ; }
			}

			public override bool DoWork(ExceptionListener yExListener)
			{
				using(TransactionProvider.PushPopMarkCallContextSection("Locking"))
				{
					return base.DoWork(yExListener);
				}
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener("SqlWorkerGetLockTicket");

				_workerReturnWert			 = _parentManager.GetLockTicket(this._yTicketID, yTProvider, exListener);

				// A missing ticket counts as a failure, so the public GetLockTicket returns null
				// both for unknown IDs and for errors.
				return !exListener.HasCatchedExceptions && _workerReturnWert != null;
			}
		}
		#endregion

		#region	Class SqlWorkerGetLocksForRowID
		/// <summary>
		/// SqlWorkerGetLocksForRowID
		/// </summary>
		private class SqlWorkerGetLocksForRowID: SqlWorkerBase
		{
			private Guid _yRowID;
			private LockDataBase[] _workerReturnWert;
			private LockManager _parentManager;

			public SqlWorkerGetLocksForRowID(Guid yyRowID, TransactionManager yTMan, LockManager yParentManager)
				: base(yTMan)
			{
				this._yRowID = yyRowID;
				this._parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				// ReadCommitted makes row lookups see only committed lock rows, a stricter level
				// than the ticket and date reads.
				get{ return System.Data.IsolationLevel.ReadCommitted ; }
			}

			public LockDataBase[] WorkerReturnWert
			{
				get{ return _workerReturnWert ; }
			}

			public override bool DoWork(ExceptionListener yExListener)
			{
				using(TransactionProvider.PushPopMarkCallContextSection("Locking"))
				{
					return base.DoWork(yExListener);
				}
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener("SqlWorkerGetLocksForRowID");

				_workerReturnWert			 = _parentManager.GetLocksForRowID(_yRowID, yTProvider, exListener);

				// An empty array still counts as success.
				return !exListener.HasCatchedExceptions;
			}
		}
		#endregion

		#region	Class SqlWorkerReleaseExclusiveLock
		/// <summary>
		/// SqlWorkerReleaseExclusiveLock
		/// </summary>
		private class SqlWorkerReleaseExclusiveLock: SqlWorkerBase
		{
			private LockTicket _yTicket;
			private bool _workerReturnWert;
			private LockManager _parentManager;

			public SqlWorkerReleaseExclusiveLock(LockTicket yyTicket, TransactionManager yTMan, LockManager yParentManager)
				: base(yTMan)
			{
				this._yTicket = yyTicket;
				this._parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				// Releases, reservations and cancellations all ask for Serializable, the strictest
				// level, under which rows this transaction has read stay protected from concurrent
				// changes until it ends.
				get{ return System.Data.IsolationLevel.Serializable ; }
			}

			public bool WorkerReturnWert
			{
				get{ return _workerReturnWert ; }
			}

			public override bool DoWork(ExceptionListener yExListener)
			{
				using(TransactionProvider.PushPopMarkCallContextSection("Locking"))
				{
					return base.DoWork(yExListener);
				}
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener("SqlWorkerReleaseExclusiveLock");

				_workerReturnWert			 = _parentManager.ReleaseExclusiveLock(_yTicket, yTProvider, exListener);

				// A release that returns false counts as a worker failure, so the public overload
				// returns false in both cases.
				return !exListener.HasCatchedExceptions && _workerReturnWert;
			}
		}
		#endregion

		#region	Class SqlWorkerReleaseSharedLock
		/// <summary>
		/// SqlWorkerReleaseSharedLock
		/// </summary>
		private class SqlWorkerReleaseSharedLock: SqlWorkerBase
		{
			private LockTicket _yTicket;
			private bool _workerReturnWert;
			private LockManager _parentManager;

			public SqlWorkerReleaseSharedLock(LockTicket yyTicket, TransactionManager yTMan, LockManager yParentManager)
				: base(yTMan)
			{
				this._yTicket = yyTicket;
				this._parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get{ return System.Data.IsolationLevel.Serializable ; }
			}

			public bool WorkerReturnWert
			{
				get{ return _workerReturnWert ; }
			}

			public override bool DoWork(ExceptionListener yExListener)
			{
				using(TransactionProvider.PushPopMarkCallContextSection("Locking"))
				{
					return base.DoWork(yExListener);
				}
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener("SqlWorkerReleaseSharedLock");

				_workerReturnWert			 = _parentManager.ReleaseSharedLock(_yTicket, yTProvider, exListener);

				return !exListener.HasCatchedExceptions && _workerReturnWert;
			}
		}
		#endregion	

		#region	Class SqlWorkerReserveExclusiveLock
		/// <summary>
		/// SqlWorkerReserveExclusiveLock
		/// </summary>
		private class SqlWorkerReserveExclusiveLock: SqlWorkerBase
		{
			private ExclusiveLockRequest _yRequest;
			private ExclusiveLockResult _workerReturnWert;
			private LockManager _parentManager;

			public SqlWorkerReserveExclusiveLock(ExclusiveLockRequest yyRequest, TransactionManager yTMan, LockManager yParentManager)
				: base(yTMan)
			{
				this._yRequest = yyRequest;
				this._parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get{ return System.Data.IsolationLevel.Serializable ; }
			}

			public ExclusiveLockResult WorkerReturnWert
			{
				get{ return _workerReturnWert ; }
			}

			public override bool DoWork(ExceptionListener yExListener)
			{
				using(TransactionProvider.PushPopMarkCallContextSection("Locking"))
				{
					return base.DoWork(yExListener);
				}
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener("SqlWorkerReserveExclusiveLock");

				_workerReturnWert			 = _parentManager.ReserveExclusiveLock(_yRequest, yTProvider, exListener);

				// A denial counts as a worker failure here, which is why the public Reserve and
				// Try overloads replace the result with a new LockOK-false object.
				return !exListener.HasCatchedExceptions && _workerReturnWert != null && _workerReturnWert.LockOK;
			}
		}
		#endregion

		#region	Class SqlWorkerReserveSharedLock
		/// <summary>
		/// SqlWorkerReserveSharedLock
		/// </summary>
		private class SqlWorkerReserveSharedLock: SqlWorkerBase
		{
			private SharedLockRequest _yRequest;
			private SharedLockResult _workerReturnWert;
			private LockManager _parentManager;

			public SqlWorkerReserveSharedLock(SharedLockRequest yyRequest, TransactionManager yTMan, LockManager yParentManager)
				: base(yTMan)
			{
				this._yRequest = yyRequest;
				this._parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get{ return System.Data.IsolationLevel.Serializable ; }
			}

			public SharedLockResult WorkerReturnWert
			{
				get{ return _workerReturnWert ; }
			}

			public override bool DoWork(ExceptionListener yExListener)
			{
				using(TransactionProvider.PushPopMarkCallContextSection("Locking"))
				{
					return base.DoWork(yExListener);
				}
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener("SqlWorkerReserveSharedLock");

				_workerReturnWert			 = _parentManager.ReserveSharedLock(_yRequest, yTProvider, exListener);

				return !exListener.HasCatchedExceptions && _workerReturnWert != null && _workerReturnWert.LockOK;
			}
		}
		#endregion

		#region	Class SqlWorkerTryExclusiveLock
		/// <summary>
		/// SqlWorkerTryExclusiveLock
		/// </summary>
		private class SqlWorkerTryExclusiveLock: SqlWorkerBase
		{
			private ExclusiveLockRequest _yRequest;
			private ExclusiveLockResult _workerReturnWert;
			private LockManager _parentManager;

			public SqlWorkerTryExclusiveLock(ExclusiveLockRequest yyRequest, TransactionManager yTMan, LockManager yParentManager)
				: base(yTMan)
			{
				this._yRequest = yyRequest;
				this._parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get{ return System.Data.IsolationLevel.Serializable ; }
			}

			public ExclusiveLockResult WorkerReturnWert
			{
				get{ return _workerReturnWert ; }
			}

			/// <summary>
			/// Unlike most workers, this one does not override DoWork(ExceptionListener), so no
			/// "Locking" section is pushed around the base run.
			/// </summary>
			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener("SqlWorkerTryExclusiveLock");

				_workerReturnWert			 = _parentManager.TryExclusiveLock(_yRequest, yTProvider, exListener);

				return !exListener.HasCatchedExceptions && _workerReturnWert != null && _workerReturnWert.LockOK;
			}
		}
		#endregion

		#region	Class SqlWorkerCancelLocks
		/// <summary>
		/// SqlWorkerCancelLocks
		/// </summary>
		private class SqlWorkerCancelLocks: SqlWorkerBase
		{
			private Guid _yLockSessionID;
			private LockCancelResult _workerReturnWert;
			private LockManager _parentManager;

			public SqlWorkerCancelLocks(Guid yyLockSessionID, TransactionManager yTMan, LockManager yParentManager)
				: base(yTMan)
			{
				this._yLockSessionID = yyLockSessionID;
				this._parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get{ return System.Data.IsolationLevel.Serializable ; }
			}

			public LockCancelResult WorkerReturnWert
			{
				get{ return _workerReturnWert ; }
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener("SqlWorkerCancelLocks");

				_workerReturnWert			 = _parentManager.CancelLocks(this._yLockSessionID, yTProvider, exListener);

				// Success needs a non-null result; the provider overload always creates one, so
				// only exceptions in the listener can make this false.
				return !exListener.HasCatchedExceptions && _workerReturnWert != null;
			}
		}
		#endregion

		#region	Class SqlWorkerAddLogEntry
		/// <summary>
		/// SqlWorkerAddLogEntry
		/// </summary>
		private class SqlWorkerAddLogEntry: SqlWorkerBase
		{
			private string _yTableName;
			private Guid _rowID;
			private Guid _lockSessionID;
			private Guid _lockID;
			private string _lockType;
			private string _lockStatus;
			private bool _workerReturnWert;
			private LockManager _parentManager;

			public SqlWorkerAddLogEntry(string yyTableName, Guid yrowID, Guid ylockSessionID, Guid ylockID, string ylockType, string ylockStatus, TransactionManager yTMan, LockManager yParentManager)
				: base(yTMan)
			{
				this._yTableName = yyTableName;
				this._rowID = yrowID;
				this._lockSessionID = ylockSessionID;
				this._lockID = ylockID;
				this._lockType = ylockType;
				this._lockStatus = ylockStatus;
				this._parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				// The isolation level governs reads, and this worker only inserts a log row.
				get{ return System.Data.IsolationLevel.ReadUncommitted ; }
			}

			public bool WorkerReturnWert
			{
				get{ return _workerReturnWert ; }
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener("SqlWorkerAddLogEntry");

				// Calls the eight-argument AddLogEntry, which is private but reachable because
				// this class is nested in LockManager.
				_workerReturnWert			 = _parentManager.AddLogEntry(_yTableName, _rowID, _lockSessionID, _lockID, _lockType, _lockStatus, yTProvider, exListener);

				return !exListener.HasCatchedExceptions && _workerReturnWert;
			}
		}
		#endregion

		#region	Class SqlWorkerCancelLocksOfSession
		/// <summary>
		/// SqlWorkerCancelLocksOfSession
		/// </summary>
		private class SqlWorkerCancelLocksOfSession: SqlWorkerBase
		{
			private Guid[] _ySessionIDs;
			private SessionAbortedAbnormal _yAbnormal;
			private bool _workerReturnWert;
			private LockManager _parentManager;

			public SqlWorkerCancelLocksOfSession(Guid[] yySessionIDs, SessionAbortedAbnormal yyAbnormal, TransactionManager yTMan, LockManager yParentManager)
				: base(yTMan)
			{
				this._ySessionIDs = yySessionIDs;
				this._yAbnormal = yyAbnormal;
				this._parentManager = yParentManager;
			}

			public override System.Data.IsolationLevel IsolationLevelToTake
			{
				get{ return System.Data.IsolationLevel.Serializable ; }
			}

			public bool WorkerReturnWert
			{
				get{ return _workerReturnWert ; }
			}

			public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
			{
				ExceptionListener exListener = yListener.NewSubListener("SqlWorkerCancelLocksOfSession");

				_workerReturnWert			 = _parentManager.CancelLocksOfSession(_ySessionIDs, _yAbnormal, yTProvider, exListener);

				// Success ignores _workerReturnWert; the provider overload returns false only
				// after recording an exception, which fails the listener check anyway.
				return !exListener.HasCatchedExceptions;
			}
		}
		#endregion
		
		#endregion Stats
	}
}
