//------------------------------------------------------------
using System;
using CALNETEC.Common.Exceptions;
//-------------------------------------------------------------
//------- ACHTUNG: Leerzeichen in Gruppen von jeweils 4 !!! --
//-------------------------------------------------------------
//-------------------------------------------------------------
namespace CALNETEC.Common.SQL
{
    #region Enumerations
    /// <summary>
    /// Fehlerart Datenbankfehler
    /// </summary>
    [Serializable()]
    public enum SQLCErrorLevel
    {
        /// <summary>
        /// Noch kein Fehler
        /// </summary>
        NoError,
        /// <summary>
        /// Datenbank läuft nicht
        /// </summary>
        ServerError,
        /// <summary>
        /// Datenbankfehler
        /// </summary>
        DataBaseError
    }
    #endregion
}
