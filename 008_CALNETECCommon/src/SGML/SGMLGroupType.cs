//------------------------------------------------------------
using System;
using CALNETEC.Common.Exceptions;

//------------------------------------------------------------
//------------------------------------------------------------
//-------- ACHTUNG: Alle Leerzeichen immer in Blöcke der Länge 4 gruppieren ---
//------------------------------------------------------------
//------------------------------------------------------------
//------------------------------------------------------------
//------------------------------------------------------------
namespace CALNETEC.Common.SGML
{
    #region Enumerationen
    //--------------------------------------------------------
    /// <summary>
    /// Definiert die Natur der Trennzeichen der kindelement-Aufzählung
    /// </summary>
    [Serializable()]
    public enum SGMLGroupType
    {
        /// <summary>
        /// And, Or and Sequence match the SGML connectors &amp;, | and ",". None = 0 is the value
        /// of a group with no connector set.
        /// </summary>
        None = 0,
        And = 1,		// Und
        Or = 2,		// Oder
        Sequence = 3		// Aufeinanderfolge
    }
    #endregion
}
