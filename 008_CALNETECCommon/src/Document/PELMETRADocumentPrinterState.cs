using System;
using System.Collections;

namespace CALNETEC.Common.Document
{
    /// <summary>
    /// How far a PELMETRADocumentPrinter has got: the queue of paragraphs not yet printed (a
    /// paragraph split over pages stays at the head of the queue) and the current page number.
    /// </summary>
    [Serializable]
    public class PELMETRADocumentPrinterState
    {
        private PELMETRADocumentPrinter _printer;
        private ArrayList _alParagraphPrinters = new ArrayList();
        private int _pageNumber = 1;

        public PELMETRADocumentPrinterState(PELMETRADocumentPrinter yPrinter)
        {
            _printer = yPrinter;
        }

        /// <summary>
        /// PELMETRADocParagraphPrinter objects, in document order.
        /// </summary>
        public ArrayList AlParagraphPrinters
        {
            get { return _alParagraphPrinters; }
        }

        public bool HasMorePagesToPrint
        {
            get { return _alParagraphPrinters.Count > 0; }
        }

        /// <summary>
        /// The page being printed, counted from 1; the one who prints the pages moves it on.
        /// </summary>
        public int PageNumber
        {
            get { return _pageNumber; }
            set { _pageNumber = value; }
        }

        /// <summary>
        /// Queues every paragraph of the document again and starts at page 1.
        /// </summary>
        public void ResetForBeginPrint()
        {
            _alParagraphPrinters.Clear();
            foreach (PELMETRADocParagraph lParagraph in _printer.Document.Paragraphs)
            {
                _alParagraphPrinters.Add(new PELMETRADocParagraphPrinter(_printer, lParagraph));
            }
            _pageNumber = 1;
        }
    }
}
