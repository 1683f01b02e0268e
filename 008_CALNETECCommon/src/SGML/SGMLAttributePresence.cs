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
    /// Legt fest, ob Attribut ausgeliefert werden muss. default ist
    /// Attribut darf der Dokumentpopulierung nicht fehlen (und muss in
    /// SGMLDocument.Type mit in der Deklaration auftauchen.
    /// </summary>
    [Serializable()]
    public enum SGMLAttributePresence
    {
        /// <summary>
        /// DEFAULT = 0 is what a zero-initialised field holds. FIXED, REQUIRED and IMPLIED match
        /// the SGML attribute default keywords #FIXED, #REQUIRED and #IMPLIED.
        /// </summary>
        DEFAULT = 0,	// Attribute optional , default bei Attributslist
        FIXED = 1,		// Attribut fix
        REQUIRED = 2,	// Attribut kann nicht weggelassen werden
        IMPLIED = 3		// Attribut kann weggelassen werden Defalult ist null
    }
    #endregion
}
