using System;

using CALNETEC.Common;

namespace CALNETEC.Mime.SMIME
{
    /// <summary>
    /// Information über einen Attachment in einem p7m-Dokument
    /// </summary>
    [Serializable]
    public class P7MAttachment : MarshalByRefWithLifetimeManagement
    {
        private TransferStream _contentStream;

        private string _contentType       = "";
        private string _name              = "";
        private string _fileName          = "";
        private bool   _isSignature       = false;

        /// <summary>
        /// Ctor
        /// </summary>
        internal P7MAttachment( string yContentType, string yName, string yFileName, TransferStream yContentStream, bool yIsSignature )
        {
            // Takes ownership of the stream; disposing the attachment also disposes it.
            _contentType = yContentType;
            _fileName    = yFileName;
            _contentStream = yContentStream;
            _name = yName;
            _isSignature = yIsSignature;
        }


        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);

            // Null afterwards, so ContentStream returns null after disposal and a second dispose
            // does nothing.
            _contentStream?.Dispose();
            _contentStream = null;
            
        }

        /// <summary>
        /// Der content type
        /// </summary>
        public string ContentType               => _contentType;

        /// <summary>
        /// Der Filename
        /// </summary>
        public string FileName                  => _fileName;

        /// <summary>
        /// Der Attachmentinhalt
        /// </summary>
        public TransferStream ContentStream     => _contentStream;

        /// <summary>
        /// Name
        /// </summary>
        public string Name                      => _name;

        /// <summary>
        /// Ob es sich um eine Signatur handelt
        /// </summary>
        public bool IsSignature                 => _isSignature;
    }
}
