using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Ein Teil eines multipart-Bodys mit seinen Headers, seinem undekodierten Inhalt und, falls
    /// er selbst multipart ist, seinen Unterteilen
    /// </summary>
    [Serializable]
    public class MimeBodyPart : MimeMessageSubElementBase
    {
        #region  Variablendeklaration 

        private MimeAttachmentType _attachmentType;
        private string _contentNonDecoded = string.Empty;
        private string _boundary = string.Empty;
        private bool _isParsed = false;
        private bool _isUsedForResult = false;
        private MimeBodyPartCollection _parts = new MimeBodyPartCollection();
        #endregion

        #region  öffentliche Eigenschaften 
        /// <summary>
        /// MetaData for a container part with its own boundary, otherwise Visible
        /// </summary>
        public MimeAttachmentType AttachmentType
        {
            get { return _attachmentType; }
            set { _attachmentType = value; }
        }

        /// <summary>
        /// Inhalt des Teils, wie er in der Message steht (noch im Transfer-Encoding)
        /// </summary>
        public string ContentNonDecoded
        {
            get { return _contentNonDecoded; }
            set { _contentNonDecoded = value; }
        }

        /// <summary>
        /// Die boundary des umgebenden multipart, ohne führendes "--"
        /// </summary>
        public string Boundary
        {
            get { return _boundary; }
            set { _boundary = value; }
        }

        /// <summary>
        /// true, sobald der Inhalt in Unterteile zerlegt wurde
        /// </summary>
        public bool IsParsed
        {
            get { return _isParsed; }
            set { _isParsed = value; }
        }

        /// <summary>
        /// true, sobald der Teil als Ansicht, Attachment oder Sub-Message übernommen wurde
        /// </summary>
        public bool IsUsedForResult
        {
            get { return _isUsedForResult; }
            set { _isUsedForResult = value; }
        }

        /// <summary>
        /// Unterteile eines multipart-Teils
        /// </summary>
        public MimeBodyPartCollection Parts
        {
            get { return _parts; }
        }

        /// <summary>
        /// Eine eingebettete Message (message/rfc822)
        /// </summary>
        public bool IsSubMessagePart
        {
            get { return String.Compare(Headers.Mime.ContentType.ContentTypeText, "message/rfc822", StringComparison.InvariantCultureIgnoreCase) == 0; }
        }

        /// <summary>
        /// text/plain; a part without Content-Type counts as text/plain as well
        /// </summary>
        public bool IsTextPlain
        {
            get { return IsTextOfSubType("plain"); }
        }

        public bool IsHtml
        {
            get { return IsTextOfSubType("html"); }
        }

        public bool IsRtf
        {
            get { return IsTextOfSubType("rtf"); }
        }
        #endregion

        /// <summary>
        /// A part that holds content of its own; container parts are not attachments, their
        /// children are.
        /// </summary>
        public bool CanBeAddedAsAttachment()
        {
            return _attachmentType != MimeAttachmentType.MetaData;
        }

        private bool IsTextOfSubType(string ySubType)
        {
            MimeHeaderExtContentType contentType = Headers.Mime.ContentType;
            return contentType.MediaType == MimeMediaType.text && contentType.SubTypeText.Equals(ySubType);
        }
    }
}
