//--------------------------------------------------------------
using System;

using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Packaging;
//--------------------------------------------------------------
namespace CALNETEC.Common.PDF
{
    #region Enumerations
    /// <summary>
    /// Einfache Schriftarten für PDF-Dokumente
    /// </summary>
    [Serializable()]
    public enum PDFSimpleFontType
    {
        /// <summary>
        /// Undefined is 0, so a PDFSimpleFontType field that was never set reads as Undefined.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Values 1 to 12 form three families of four, each in the order regular, Bold, Italic,
        /// BoldItalic; for example Helvetica is 5 and HelveticaBoldItalic is 8.
        /// </summary>
        TimesRoman = 1,
        TimesRomanBold = 2,
        TimesRomanItalic = 3,
        TimesRomanBoldItalic = 4,
        Helvetica = 5,
        HelveticaBold = 6,
        HelveticaItalic = 7,
        HelveticaBoldItalic = 8,
        Courier = 9,
        CourierBold = 10,
        CourierItalic = 11,
        CourierBoldItalic = 12,
        /// <summary>
        /// TrueType is 99, well apart from the built-in range 1 to 12.
        /// </summary>
        TrueType = 99
    }
    #endregion
}
