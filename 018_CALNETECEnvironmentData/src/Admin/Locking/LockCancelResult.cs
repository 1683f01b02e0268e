/*
 * Carries the result of a lock cancellation as two GUID lists, one for exclusive and one for
 * shared locks, both empty until filled through the returned collections.
 */
using System;

namespace CALNETEC.Environment.Data.Admin.Locking
{
	[Serializable()]
	public class LockCancelResult
	{
		private ExclusiveLockCollection _exclusiveLockCollection = new ExclusiveLockCollection();
		private SharedLockCollection _sharedLockCollection = new SharedLockCollection();
		public LockCancelResult()
		{
		}

		public ExclusiveLockCollection CancelledExclusiveLocks
		{
			get { return _exclusiveLockCollection; }
		}

		public SharedLockCollection CancelledSharedLocks
		{
			get { return _sharedLockCollection; }
		}
	}
}
