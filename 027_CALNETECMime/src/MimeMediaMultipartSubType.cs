using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Der Subtyp eines multipart-Content-Type. Subtypen mit '-' stehen ohne diesen hier.
    /// </summary>
    [Serializable]
    public enum MimeMediaMultipartSubType
    {
        /// <summary>
        /// Kein multipart oder ein unbekannter Subtyp
        /// </summary>
        undefined,
        alternative,
        appledouble,
        byteranges,
        digest,
        encrypted,
        example,
        formdata,
        headerset,
        mixed,
        parallel,
        related,
        report,
        signed,
        voicemessage
    }
}
