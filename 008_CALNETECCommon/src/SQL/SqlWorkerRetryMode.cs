//-------------------------------------------------------------
using System;
using System.Data.SqlClient;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.SQL
{
    /// <summary>
    /// Bitte auf keinen Fall Defaultwerte auf anderes als 0 setzen
    /// </summary>
    [Serializable()]
    public enum SqlWorkerRetryMode
    {
        /// <summary>
        /// Nie wiederholen (Default)
        /// </summary>
        RetryNever = 0,
        /// <summary>
        /// Nur SQLDeadLock-Exception: Versucht zweimal
        /// </summary>
        RetryOnlyWithDeadLockException = 1,
        /// <summary>
        /// Jede SQL-Exception retryen
        /// </summary>
        RetryOnlyWithSQLException = 2,
        /// <summary>
        /// Kein längerfristiges Weiterarbeiten im Datenbankprozeß möglich
        /// -> gleich komplett asyncLogging versuchen!!!!
        /// </summary>
        RetryAlways = 99
    }
    //---------------------------------------------------------
    /// <summary>
    /// Entscheidung, ob ein Vorgang wiederholt wird
    /// </summary>
    [Serializable()]
    public enum SqlWorkerRetryState
    {
        /// <summary>
        /// Noch nicht entschieden
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Wiederholen
        /// </summary>
        DoRetry = 1,
        /// <summary>
        /// Nicht wiederholen
        /// </summary>
        DontRetry = 2
    }
}
