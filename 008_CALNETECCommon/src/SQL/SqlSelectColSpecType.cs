//------------------------------------------------------------
using System;
using CALNETEC.Common.Exceptions;
//------------------------------------------------------------
namespace CALNETEC.Common.SQL
{
    #region Enumerationen
    /// <summary>
    /// Enum steuert Information darüber, ob Column runtergeschoben wird oder nicht
    /// </summary>
    [Serializable()]
    public enum SqlSelectColSpecType
    {
        /// <summary>
        /// Verhindert Verarbeitung von Column-Info
        /// </summary>
        Undefiniert,
        /// <summary>
        /// Column steht für einen Tabellenspalte
        /// </summary>
        TableColumn,
        /// <summary>
        /// Column steht für arithmetischen/mathematischen Ausdruck
        /// </summary>
        CalculatedExpression,
        /// <summary>
        /// Column steht für Anordnungsspalte, die im Query aufgehört hat zu existieren
        /// </summary>
        OrderByColumn
    }
    #endregion
}
