using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Der Typ eines Content-Disposition-Headers, https://tools.ietf.org/html/rfc2183
    /// </summary>
    [Serializable]
    public enum MimeDispositionType
    {
        /// <summary>
        /// Kein Content-Disposition-Header vorhanden
        /// </summary>
        NULL,
        Inline,
        Attachment
    }
}
