using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Elemente, die in der MimeMessage als Sub-Objekt dargestellt werden
    /// </summary>
    [Serializable]
    public abstract class MimeMessageSubElementBase
    {
        /// <summary>
        /// Headers der Message
        /// </summary>
        public MimeHeadersCollection Headers
        {
            // Set only from within the assembly, so callers can replace the contents but not the
            // collection.
            get { return _headers; }
            internal set { _headers = value; }
        }

        /// <summary>
        /// OriginalHeaders der Message
        /// </summary>
        public string OriginalHeaders
        {
            get { return _originalHeaders; }
            set { _originalHeaders = value; }
        }

        #region IDisposable Members

        /// <summary>
        /// Objektzerstörung
        /// </summary>
        /// <remarks>
        /// Sub-Objekte werden zerstört
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Objektzerstörung
        /// </summary>
        /// <remarks>
        /// Sub-Objekte werden zerstört
        /// </remarks>
        private void Dispose(bool yInDispose)
        {
            // After Dispose, Headers returns null and OriginalHeaders is empty.
            _originalHeaders = "";
            if (_headers != null)
            {
                _headers.Dispose();
            }
            _headers = null;
        }
        #endregion

        #region  Variablendefinition 

        /// <summary>
        /// Every sub-element starts with its own empty header collection.
        /// </summary>
        private MimeHeadersCollection _headers = new MimeHeadersCollection();	    // Header zur Message
        private string _originalHeaders = string.Empty;         // Original-Header als String

        #endregion

    }
}
