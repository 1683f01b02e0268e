/*
 * Turns the value of a Content-Transfer-Encoding header into one ContentTransferEncodingType
 * member. ParseFromString first hands the raw text to MimeHeader, then cleans its own copy and
 * matches it against the five mechanism names, and TransferEncoding reads the result afterwards.
 */
using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Content-Transfer-Encoding-Header, https://tools.ietf.org/html/rfc2045#section-6
    /// </summary>
    [Serializable()]
    public class MimeHeaderExtContentTransferEncoding : MimeHeader
    {
        #region Objects
        /// <summary>
        /// Stays Undefined until ParseFromString runs, so a header that was built but never parsed
        /// reads as Undefined.
        /// </summary>
        private ContentTransferEncodingType _transferEncoding = ContentTransferEncodingType.Undefined;

        #endregion

        public MimeHeaderExtContentTransferEncoding()
        {
            HeaderName = "Content-Transfer-Encoding";
        }

        /// <summary>
        /// Undefined when the header is absent or names no known encoding.
        /// </summary>
        public ContentTransferEncodingType TransferEncoding
        {
            get { return _transferEncoding; }
        }

        public override void ParseFromString(string yText)
        {
            // MimeHeader gets the untouched value; only the switch below works on the copy with
            // comments removed and blanks trimmed.
            base.ParseFromString(yText);
            // The mechanism names are case-insensitive.
            switch (MimeHelpers.RemoveComments(yText).Trim().ToLowerInvariant())
            {
                case "7bit":
                    _transferEncoding = ContentTransferEncodingType.SevenBit;
                    break;
                case "8bit":
                    _transferEncoding = ContentTransferEncodingType.EightBit;
                    break;
                case "binary":
                    _transferEncoding = ContentTransferEncodingType.Binary;
                    break;
                case "quoted-printable":
                    _transferEncoding = ContentTransferEncodingType.QuotedPrintable;
                    break;
                case "base64":
                    _transferEncoding = ContentTransferEncodingType.Base64;
                    break;
                // Every branch assigns the field, so a second parse replaces the earlier result.
                // For example, " Base64 " matches "base64", while "x-uuencode" or an empty value
                // lands here as Undefined.
                default:
                    _transferEncoding = ContentTransferEncodingType.Undefined;
                    break;
            }
        }
    }
}
