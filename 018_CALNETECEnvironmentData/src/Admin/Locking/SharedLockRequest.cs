/*
 * Shared variant of LockRequestBase; it passes the row ID and lock session ID unchanged to the
 * base constructor.
 */
using System;

namespace CALNETEC.Environment.Data.Admin.Locking
{
	/// <summary>
	/// SharedLockRequest
	/// </summary>
	[Serializable()]
	public class SharedLockRequest : LockRequestBase
	{
		public SharedLockRequest(System.Guid yRowID, System.Guid yLockSessionId) : base(yRowID, yLockSessionId)
		{
		}
	}
}
