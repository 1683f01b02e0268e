namespace CALNETEC.Common.Document
{
    /// <summary>
    /// A page of a PELMETRAConvertedDocument.
    /// </summary>
    public interface IE2KConvertedDocumentPage
    {
        /// <summary>
        /// Counted from 1 in the order the pages were added.
        /// </summary>
        int PageNumber { get; }

        /// <summary>
        /// A new drawing surface on the page, for PELMETRADocumentPrinter.
        /// </summary>
        PELMETRADocumentGraphicsBase CreateGraphics();

        void SetPageSize(float yWidthMM, float yHeightMM);
    }
}
