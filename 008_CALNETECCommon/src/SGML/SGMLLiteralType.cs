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
    /// SGML-LiteralType muss nicht auftauchen
    /// </summary>
    [Serializable()]
    public enum SGMLLiteralType
    {
        /// <summary>
        /// CDATA is 0 here, but CDATA is 1 in SGMLAttributeType and in SGMLElementDeclaredContent.
        /// Converting between these enums by integer cast would not carry CDATA across; convert by
        /// name instead.
        /// </summary>
        CDATA = 0,
        SDATA = 1,
        /// <summary>
        /// PI is the last value, 2.
        /// </summary>
        PI = 2
    }
    #endregion
}
