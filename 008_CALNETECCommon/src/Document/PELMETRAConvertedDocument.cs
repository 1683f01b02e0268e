using System;
using System.IO;

namespace CALNETEC.Common.Document
{
    /// <summary>
    /// A PELMETRADocument converted into another format (see PELMETRADocumentConvertType), made of
    /// pages that the document printer draws on.
    /// </summary>
    [Serializable]
    public abstract class PELMETRAConvertedDocument : IDisposable
    {
        protected PELMETRAConvertedDocument()
        {
        }

        public abstract PELMETRADocumentConvertType ConvertType { get; }

        /// <summary>
        /// Without the dot, e.g. "pdf".
        /// </summary>
        public abstract string FileExtension { get; }

        public abstract string FileExtensionDescription { get; }

        public abstract IE2KConvertedDocumentPage[] ConvertedPages { get; }

        public abstract int PageCount { get; }

        public abstract string Author { get; set; }

        public abstract string Creator { get; set; }

        public abstract string Title { get; set; }

        public abstract IE2KConvertedDocumentPage AddNewConvertedPage();

        public abstract void Save(Stream yStream);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected abstract void Dispose(bool yInDispose);
    }
}
