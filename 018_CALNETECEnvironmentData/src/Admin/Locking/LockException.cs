/*
 * Lock error carrying a LockErrorType, an optional message, and the session, lock, row and table
 * it concerns. The ID and table properties start empty and are set after construction.
 */
using System;

namespace CALNETEC.Environment.Data.Admin.Locking
{
	/// <summary>
	/// Lockingfehler
	/// </summary>
	[Serializable()]
	public class LockException : CALNETEC.Common.Exceptions.EngineException
	{
		private LockErrorType _errorType;
		private string _message = string.Empty;
		private System.Guid _lockSessionID = System.Guid.Empty;
		private System.Guid _lockID = System.Guid.Empty;
		private System.Guid _rowID = System.Guid.Empty;
		private string _tableName = string.Empty;

		public LockException(LockErrorType yLockErrorType)
		{
			_errorType = yLockErrorType;
		}

		public LockException(LockErrorType yLockErrorType, string message) : this(yLockErrorType)
		{
			_message = message;
		}

		/// <summary>
		/// Only ExclusiveLocked returns false; every other error type counts as caught.
		/// </summary>
		public override bool ShouldCountAsCatched
		{
			get
			{
				if (_errorType == LockErrorType.ExclusiveLocked)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Without a message from the constructor, the base class message is returned; an empty
		/// string passed as message falls back the same way.
		/// </summary>
		public override string Message
		{
			get
			{
				if (_message.Equals(string.Empty))
				{
					return base.Message;
				}
				return _message;
			}
		}

		public LockErrorType ErrorType
		{
			get { return _errorType; }
			set { _errorType = value; }
		}
		public System.Guid LockSessionID
		{
			get { return _lockSessionID; }
			set { _lockSessionID = value; }
		}
		public System.Guid LockID
		{
			get { return _lockID; }
			set { _lockID = value; }
		}
		public System.Guid RowID
		{
			get { return _rowID; }
			set { _rowID = value; }
		}
		public string TableName
		{
			get { return _tableName; }
			set { _tableName = value; }
		}
	}
}
