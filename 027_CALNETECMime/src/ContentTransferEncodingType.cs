using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Werte des Content-Transfer-Encoding-Headers, https://tools.ietf.org/html/rfc2045#section-6
    /// </summary>
    [Serializable]
    public enum ContentTransferEncodingType
    {
        /// <summary>
        /// Kein oder ein unbekannter Wert
        /// </summary>
        Undefined,
        SevenBit,
        EightBit,
        Binary,
        QuotedPrintable,
        Base64
    }
}
