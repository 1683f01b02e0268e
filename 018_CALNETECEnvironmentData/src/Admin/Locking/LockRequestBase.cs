using System;

namespace CALNETEC.Environment.Data.Admin.Locking
{
    /// <summary>
    /// Beschreibt ein Lock das in SQL gesperrt werden soll
    /// </summary>
    [Serializable()]
    public abstract class LockRequestBase
    {
        // Identifiziert die Session die die Locks holen soll
        private System.Guid _lockSessionID = System.Guid.Empty;

        // Tabellenname der zu sperrenden Tabelle
        private string _tableName = string.Empty;

        // Identifiziert den zu sperrenden Datensatz
        private System.Guid _rowID = System.Guid.Empty;

        /// <summary>
        /// TableName is not set here and stays empty until assigned.
        /// </summary>
        public LockRequestBase(Guid yRowID, Guid yLockSessionId)
        {
            this._rowID = yRowID;
            this._lockSessionID = yLockSessionId;
        }

        // Identifiziert die Session die die Locks holen soll
        public System.Guid LockSessionID
        {
            get { return this._lockSessionID; }
            set { this._lockSessionID = value; }
        }

        //Tabellenname des Datesatzes
        public string TableName
        {
            get { return this._tableName; }
            set { this._tableName = value; }
        }

        // Identifiziert den Datensatz auf den der Lock gelegt werden soll
        public System.Guid RowID
        {
            get { return this._rowID; }
            set { this._rowID = value; }
        }
    }

    /// <summary>
    /// Beschreibt ein exklusives Lock
    /// </summary>
    [Serializable()]
    public class ExclusiveLockRequest : LockRequestBase
    {
        // Identifiziert das schon existierende Shared-Lock das gelockt ist
        private System.Guid _sharedLockID = System.Guid.Empty;

        /// <summary>
        /// Argument order is row, shared lock, then session. All three are Guids, so swapping them
        /// still compiles.
        /// </summary>
        public ExclusiveLockRequest(Guid yRowID, Guid ySharedLockID, Guid yLockSessionId) : base(yRowID, yLockSessionId)
        {
            // Merken des bestehenden shared-Locks
            this._sharedLockID = ySharedLockID;
        }

        // Identifiziert das schon existierende Shared-Lock das gelockt ist
        public System.Guid SharedLockID
        {
            // Guid.Empty unless a value is passed to the constructor or set here.
            get { return this._sharedLockID; }
            set { this._sharedLockID = value; }
        }
    }

}
