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
    /// Beschränkt den Attributsinhalt auf bestimmte Datentypelemente
    /// </summary>
    [Serializable()]
    public enum SGMLAttributeType
    {
        /// <summary>
        /// DEFAULT = 0 is the value of an unset attribute type, and it is kept apart from CDATA =
        /// 1.
        /// </summary>
        DEFAULT = 0,	// Textattributwert
        CDATA = 1,	// erlaubt auch "seltsame Zeichen"
        ENTITY = 2,   // Wert muss im ENTITIES-Teil deklariert sein
        /// <summary>
        /// Each list form directly follows its single form and is one higher: ENTITY 2 / ENTITIES
        /// 3, IDREF 5 / IDREFS 6, up to NUTOKEN 13 / NUTOKENS 14. ID 4 has no list form.
        /// </summary>
        ENTITIES = 3,
        ID = 4,	// Wert muss global eindeutig sein
        IDREF = 5,	// Id muss vorhanden sein
        IDREFS = 6,
        NAME = 7,
        NAMES = 8,
        NMTOKEN = 9,
        NMTOKENS = 10,
        NUMBER = 11,
        NUMBERS = 12,
        NUTOKEN = 13,
        NUTOKENS = 14,
        NOTATION = 15,
        ENUMERATION = 16
    }
    #endregion
}
