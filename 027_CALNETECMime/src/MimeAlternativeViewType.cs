using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Art einer alternativen Ansicht des Bodys
    /// </summary>
    [Serializable]
    public enum MimeAlternativeViewType
    {
        /// <summary>
        /// Weder plain, html noch rtf
        /// </summary>
        Undefined,
        TextPlain,
        Html,
        Rtf
    }
}
