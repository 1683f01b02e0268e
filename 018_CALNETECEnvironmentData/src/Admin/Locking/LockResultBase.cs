using System;

namespace CALNETEC.Environment.Data.Admin.Locking
{
    /// <summary>
    /// Enthaelt das Ergebnis eines Locks
    /// </summary>
    [Serializable()]
    public class LockResultBase
    {
        /// <summary>
        /// Defaults to false, and Ticket stays null until set. A new result therefore reads as a
        /// failed lock.
        /// </summary>
        private bool _lockOK;
        public bool LockOK
        {
            get { return this._lockOK; }
            set { this._lockOK = value; }
        }

        private LockTicket _ticket;
        public LockTicket Ticket
        {
            get { return this._ticket; }
            set { this._ticket = value; }
        }
    }

    /// <summary>
    /// Enthaelt das Ergebnis eines Gesperrten Shared-Locks
    /// </summary>
    [Serializable()]
    public class SharedLockResult : LockResultBase
    {
        public SharedLockResult() : base()
        {
        }

        /// <summary>
        /// Defaults to 0 until set.
        /// </summary>
        private int _lockCount;
        public int LockCount
        {
            get { return this._lockCount; }
            set { this._lockCount = value; }
        }
    }

    /// <summary>
    /// Enthaelt das Ergebnis eines gesperrten Eclusive-Locks
    /// </summary>
    [Serializable()]
    public class ExclusiveLockResult : LockResultBase
    {
        // Identifiziert das schon existierende Shared-Lock das auch gelockt werden musste
        private LockTicket _sharedLockTicket;

        public ExclusiveLockResult() : base()
        {
        }

        // Identifiziert das schon existierende Shared-Lock das auch gelockt werden musste
        public LockTicket SharedLockTicket
        {
            // Null unless set.
            get { return this._sharedLockTicket; }
            set { this._sharedLockTicket = value; }
        }
    }
}
