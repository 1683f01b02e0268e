/*
 * Describes one lock: its own ID, the lock session and row it belongs to, the table name, creation
 * and expiry times, and flags for shared and exclusive state. IDs start as Guid.Empty, dates as
 * DateTime.MinValue and the table name as empty until set. The shared and exclusive subclasses add
 * no members, so only the runtime type tells which kind a record is.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace CALNETEC.Environment.Data.Admin.Locking
{
	/// <summary>
	/// Grundklasse mit allen Daten zu einem Lock
	/// </summary>
	[Serializable]
	public class LockDataBase
	{
		private Guid _lockID = System.Guid.Empty;
		private Guid _lockSessionID = System.Guid.Empty;
		private Guid _rowID = System.Guid.Empty;
		private DateTime _createDate = System.DateTime.MinValue;
		private DateTime _expireDate = System.DateTime.MinValue;

		private bool _sharedLockActive = false;
		private bool _exclusiveLockActive = false;

		private string _tableName = "";

		public LockDataBase()
		{
		}

		public Guid LockID
		{
			get { return _lockID; }
			set { _lockID = value; }
		}
		public Guid LockSessionID
		{
			get { return _lockSessionID; }
			set { _lockSessionID = value; }
		}
		public Guid RowID
		{
			get { return _rowID; }
			set { _rowID = value; }
		}
		public DateTime CreateDate
		{
			get { return _createDate; }
			set { _createDate = value; }
		}
		public DateTime ExpireDate
		{
			get { return _expireDate; }
			set { _expireDate = value; }
		}

		public bool SharedLockActive
		{
			get { return _sharedLockActive; }
			set { _sharedLockActive = value; }
		}
		public bool ExclusiveLockActive
		{
			get { return _exclusiveLockActive; }
			set { _exclusiveLockActive = value; }
		}
		/// <summary>
		/// True when either flag is set; the flags are independent, so both can be true at once.
		/// </summary>
		public bool AnyLockActive
		{
			get { return _sharedLockActive | _exclusiveLockActive; }
		}

		public string TableName
		{
			get { return _tableName; }
			set { _tableName = value; }
		}
	}

	[Serializable()]
	public class SharedLockData : LockDataBase
	{
		public SharedLockData()
		{
		}
	}

	[Serializable()]
	public class ExclusiveLockData : LockDataBase
	{
		public ExclusiveLockData()
		{
		}
	}
}
