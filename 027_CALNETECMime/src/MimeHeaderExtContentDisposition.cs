using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Content-Disposition-Header, https://tools.ietf.org/html/rfc2183
    /// disposition-type *[";" parameter]
    /// </summary>
    [Serializable()]
    public class MimeHeaderExtContentDisposition : MimeHeader
    {
        #region Objects
        private MimeDispositionType _type = MimeDispositionType.NULL;

        #endregion

        public MimeHeaderExtContentDisposition()
        {
            HeaderName = "Content-Disposition";
        }

        /// <summary>
        /// NULL when the header is absent or empty.
        /// </summary>
        public MimeDispositionType Type
        {
            get { return _type; }
        }

        public override void ParseFromString(string yText)
        {
            base.ParseFromString(yText);
            // Only the type before the first ';' is read, e.g. "attachment; filename=a.pdf".
            int pos = yText.IndexOf(';');
            string type = pos > -1 ? yText.Substring(0, pos) : yText;
            switch (MimeHelpers.RemoveComments(type).Trim().ToLowerInvariant())
            {
                case "":
                    _type = MimeDispositionType.NULL;
                    break;
                case "inline":
                    _type = MimeDispositionType.Inline;
                    break;
                default:
                    // RFC 2183: an unknown disposition type is treated as "attachment".
                    _type = MimeDispositionType.Attachment;
                    break;
            }
        }
    }
}
