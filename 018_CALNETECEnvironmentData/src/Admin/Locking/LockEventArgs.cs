/*
 * Carries the session, lock, row and table of a lock event and controls its own serialization
 * through ISerializable. GetObjectData writes the three GUIDs as strings under fixed keys, and the
 * private constructor reads the same keys back with new Guid(string). A key renamed on one side
 * must be renamed on the other. The static names belong to the type and are not part of the
 * serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace CALNETEC.Environment.Data.Admin.Locking
{
    [Serializable()]
    public sealed class LockEventArgs : ISerializable
    {
        public LockEventArgs()
        {
        }

        private Guid _lockSessionID = System.Guid.Empty;
        private Guid _lockID = System.Guid.Empty;
        private Guid _rowID = System.Guid.Empty;
        private string _tableName = string.Empty;

        public Guid LockSessionID
        {
            get { return _lockSessionID; }
            set { _lockSessionID = value; }
        }
        public Guid LockID
        {
            get { return _lockID; }
            set { _lockID = value; }
        }
        public Guid RowID
        {
            get { return _rowID; }
            set { _rowID = value; }
        }
        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        #region ISerializable Member
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Each Guid is stored in its string form, e.g. Guid.Empty as
            // 00000000-0000-0000-0000-000000000000.
            info.AddValue("LockSessionId", _lockSessionID.ToString());
            info.AddValue("LockId", _lockID.ToString());
            info.AddValue("RowId", _rowID.ToString());
            info.AddValue("TableName", _tableName);
        }

        /// <summary>
        /// Runs on deserialization; a missing key or a string that is not a GUID throws here.
        /// </summary>
        private LockEventArgs(SerializationInfo info, StreamingContext context)
        {
            _lockSessionID = new Guid(info.GetString("LockSessionId"));
            _lockID = new Guid(info.GetString("LockId"));
            _rowID = new Guid(info.GetString("RowId"));
            _tableName = info.GetString("TableName");
        }

        private static string _subscriptionParameterName = "Locking.LockEventArgs";
        public static string SubscriptionParameterName
        {
            get { return _subscriptionParameterName; }
        }

        private static string _sharedLockDroppedSubscriptionName = "Locking.SharedLockDropped";
        public static string SharedLockDroppedSubscriptionName
        {
            get { return _sharedLockDroppedSubscriptionName; }
        }

        #endregion
    }
}
