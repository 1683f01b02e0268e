using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Richtungsangabe für MimeMessages
    /// </summary>
    [Serializable]
    public enum MimeMessageRichtungTyp
    {
        /// <summary>
        /// Unbestimmt
        /// </summary>
        Undefiniert,
        /// <summary>Eingehend</summary>
        Eingehend,
        /// <summary>Ausghend</summary>
        Ausgehend
    }
}
