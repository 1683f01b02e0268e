using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Der Medientyp (top-level type) eines Content-Type, https://tools.ietf.org/html/rfc2046
    /// </summary>
    /// <remarks>
    /// The names are the lower-case type names, so that a member reads as it is written in the
    /// header. "gzip" is taken as a type of its own, as some mailers write it so.
    /// </remarks>
    [Serializable]
    public enum MimeMediaType
    {
        /// <summary>
        /// Kein oder ein unbekannter Medientyp
        /// </summary>
        undefined,
        application,
        audio,
        example,
        image,
        message,
        model,
        multipart,
        text,
        video,
        gzip
    }
}
