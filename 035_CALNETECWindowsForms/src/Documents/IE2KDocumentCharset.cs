using System;

namespace CALNETEC.Windows.Forms.Documents
{
    /// <summary>
    /// A character set a document text is checked against.
    /// </summary>
    public interface IE2KDocumentCharset
    {
        /// <summary>
        /// Records each invalid character of the text in the listener; true when there is none.
        /// </summary>
        bool CheckCharset(String yText, PELMETRADocumentCheckErrorListener yListener);
    }
}
