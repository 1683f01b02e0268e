using System;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Environment.Data.Admin.Locking
{
	/// <summary>
	/// Specific result from a try for exclusive lock.
	/// </summary>
	[Serializable]
	public enum LockErrorType
	{
		/// <summary>
		/// No error found.
		/// </summary>
		None,
		/// <summary>
		/// Deadlock found.
		/// </summary>
		DeadLock,
		/// <summary>
		/// The row ID is already exclusively locked by another session - id given by AlreadyLockedSessionId.
		/// </summary>
		ExclusiveLocked,
		/// <summary>
		/// The row ID for the client session id to release is not shared locked by the given session id - id given by AlreadyLockedSessionId.
		/// </summary>
		NotSharedLocked,
		/// <summary>
		/// Some error in the command given. Please correct your command.
		/// </summary>
		CommandError,
		/// <summary>
		/// Data inconsistency! We wanted to lock but found some locks in our internal tables. We removed the erroneously locks. Please try to lock again!
		/// </summary>
		Inconsistency,
		SQL_ERROR,
		GENERIC_ERROR,
		DropShareLocksError,
		ExclusiveLockSessionNotEqual
	}

	/// <summary>
	/// Tells which kind of lock a LockTicket stands for; Undefiniert is the default value of a new
	/// or unset field.
	/// </summary>
	[Serializable]
	public enum LockTicketTyp
	{
		Undefiniert,
		SharedLockTicket,
		ExclusiveLockTicket
	}

	/// <summary>
	/// Gives access to the lock manager for callers that only hold a provider.
	/// </summary>
	public interface ILockManagerProvider
	{
		ILockManager LockManager { get; }
	}

	/// <summary>
	/// Contract for shared and exclusive row locks, which are grouped by lock session and
	/// identified by tickets.
	/// </summary>
	public interface ILockManager
	{
		/// <summary>
		/// Cancels locks across all lock sessions; the overload below limits this to one lock
		/// session.
		/// </summary>
		LockCancelResult CancelLocks();
		LockCancelResult CancelLocks(Guid lockSessionID);
		/// <summary>
		/// Unlike ReserveExclusiveLock, this only tries for the lock; the result's LockErrorType
		/// tells why it failed, for example DeadLock or ExclusiveLocked.
		/// </summary>
		ExclusiveLockResult TryExclusiveLock(ExclusiveLockRequest yRequest, ExceptionListener yListener);
		SharedLockResult ReserveSharedLock(SharedLockRequest request, ExceptionListener yListener);
		ExclusiveLockResult ReserveExclusiveLock(ExclusiveLockRequest request, ExceptionListener yListener);
		/// <summary>
		/// The ticket returned by a reserve call identifies the lock to release.
		/// </summary>
		bool ReleaseSharedLock(LockTicket ticket);
		bool ReleaseExclusiveLock(LockTicket ticket);
		/// <summary>
		/// Lists the shared and exclusive locks currently held on one row.
		/// </summary>
		LockDataBase[] GetLocksForRowID(Guid yRowID, ExceptionListener yListener);
		LockTicket GetLockTicket(Guid yTicketID);
		/// <summary>
		/// Returns when the given lock session last took a lock.
		/// </summary>
		DateTime LastLockDateOfLockSession(Guid lockSessionID);
		/// <summary>
		/// Die durch die übergebenen RowIDs bisher gehaltene exklusiven wie Shared Sperren werden hierbei gelöscht.
		/// </summary>
		/// <param name="yRowIDs"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		bool ReleaseLocksForRowIDs(Guid[] yRowIDs, CALNETEC.Common.Exceptions.ExceptionListener yListener);
		/// <summary>
		/// Resets the counters that GetStats reports.
		/// </summary>
		void ResetStatsCounters();
		LockManagerStats GetStats();
	}
}
