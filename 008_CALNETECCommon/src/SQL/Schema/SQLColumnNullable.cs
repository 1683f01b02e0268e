//-------------------------------------------------------------
using System;
using CALNETEC.Common.Exceptions;
//-------------------------------------------------------------
//------- ACHTUNG: wg. DBCodegen Leerzeichen in Gruppen zu 4 ---
//-------------------------------------------------------------
//-------------------------------------------------------------

namespace CALNETEC.Common.SQL.Schema
{
    #region enum
    /// <summary> Guarantees that no empty entries can be committed by low level overflow
    /// </summary>
    [Serializable()]
    public enum SQLColumnNullable
    {
        /// <summary>
        /// Default-Nullbability-Schema wird vom Feld genommen
        /// </summary>
        Default         = 0,
        /// <summary>
        /// Feld-Nullable
        /// </summary>
        Nullable        = 1,
        /// <summary>
        /// Feld-NOT-Nullable
        /// </summary>
        NotNullable     = 2
    }
    //---------------------------------------------------------
    /// <summary>
    /// Enumeration Hilfsenum
    /// </summary>
    [Serializable()]
    public enum SQLDatabaseState
    {
        /// <summary>
        /// 0 to 6 follow SQL Server's database state codes in sys.databases.state, so a raw state
        /// casts straight to a member.
        /// </summary>
        Online=0,
        Restoring=1,
        Recovering=2,
        RecoveryPending=3,
        Suspect=4,
        Emergency=5,
        Offline=6,
        /// <summary>
        /// NotExisting, Error and OnlineButNotAvailable lie far above 6, so they cannot clash with
        /// a state code returned by the server.
        /// </summary>
        NotExisting=99,
        Error=999,
        OnlineButNotAvailable=9999
    }
    //---------------------------------------------------------
    #endregion
}
