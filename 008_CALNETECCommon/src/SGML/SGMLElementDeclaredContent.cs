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
    #region Enumerations
    //--------------------------------------------------------
    /// <summary>
    /// Enumeration definiert die Begrenzung der Elementsinhalte bei der
    /// Populierung von tag-Namen
    /// </summary>
    [Serializable()]
    public enum SGMLElementDeclaredContent
    {
        /// <summary>
        /// Undefiniert = 0 is the value of a fresh field. The other three are the SGML
        /// declared-content keywords.
        /// </summary>
        Undefiniert = 0,
        CDATA = 1,		// Elementinhalte: "Beliebig"
        RCDATA = 2,		// Elementinhalte: ref entity names: Entity erkennen 
        EMPTY = 3			// Elementinhalte haben kein <tag inhalt </tag> => Start-end in einem
    }
    #endregion
}
