//------------------------------------------------------------
using System;
using CALNETEC.Common.Exceptions;
//------------------------------------------------------------
//------------------------------------------------------------
//------------------------------------------------------------
//---ACHTUNG: Leerzeichen in Gruppen von 4 Leerzeichen ------
//------------------------------------------------------------
//------------------------------------------------------------
//------------------------------------------------------------
//--Diese Enums müssen wegen Codegenerator in die DLL
//--------
//--------
//--------
//--<> Quoted Printablecodevorschrift mit MHS-kompatiblen Zeichen
//--------
//--------
//--------
//--------
//--<> Quoted Printablecodevorschrift mit fast beliebigen Druckzeichen
//--------
//--------
//--------
namespace CALNETEC.Common.RFCs
{
    /// <summary>
    /// Codevorschrift bei Quoted printable
    /// </summary>
    [Serializable()]
    public enum QuotedPrintableEncodingTarget
    {
        /// <summary>
        /// The values are implicit 0, 1, 2, and Undefined is the zero value. Inserting or
        /// reordering members renumbers everything after it, which changes the stored numbers.
        /// </summary>
        Undefined,
        NearlyReadable,
        SafeMode,
        /// <summary>
        /// Für Mail-Texte: derselbe Wert wie NearlyReadable.
        /// </summary>
        MailBody = NearlyReadable
    }
}
