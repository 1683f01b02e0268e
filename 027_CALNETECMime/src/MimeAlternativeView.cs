using System;
using System.Text;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Eine alternative Ansicht des Bodys (plain, html oder rtf) mit bereits dekodiertem Inhalt
    /// </summary>
    [Serializable]
    public class MimeAlternativeView : MimeMessageSubElementBase
    {
        #region  Variablendeklaration 

        private MimeAlternativeViewType _type;
        private Encoding _charSetEncoding;
        private ContentTransferEncodingType _transferEncoding;
        private string _content = "";
        #endregion

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="yType">Art der Ansicht</param>
        /// <param name="yCharSetEncoding">Zeichensatz der Ansicht</param>
        /// <param name="yTransferEncoding">Transfer-Encoding, in dem der Inhalt übertragen war</param>
        /// <param name="yContent">dekodierter Inhalt</param>
        /// <param name="yHeaders">Headers des Body-Teils</param>
        /// <param name="yOriginalHeaders">Original-Header als String</param>
        public MimeAlternativeView(MimeAlternativeViewType yType, Encoding yCharSetEncoding, ContentTransferEncodingType yTransferEncoding,
                                   string yContent, MimeHeadersCollection yHeaders, string yOriginalHeaders)
        {
            _type = yType;
            _charSetEncoding = yCharSetEncoding;
            _transferEncoding = yTransferEncoding;
            _content = yContent;
            Headers = yHeaders;
            OriginalHeaders = yOriginalHeaders;
        }

        #region  öffentliche Eigenschaften 
        /// <summary>
        /// Art der Ansicht
        /// </summary>
        public MimeAlternativeViewType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Zeichensatz der Ansicht
        /// </summary>
        public Encoding CharSetEncoding
        {
            get { return _charSetEncoding; }
        }

        /// <summary>
        /// Transfer-Encoding, in dem der Inhalt übertragen war; Content ist bereits dekodiert
        /// </summary>
        public ContentTransferEncodingType TransferEncoding
        {
            get { return _transferEncoding; }
        }

        /// <summary>
        /// Inhalt der Ansicht
        /// </summary>
        public string Content
        {
            get { return _content; }
        }
        #endregion
    }
}
