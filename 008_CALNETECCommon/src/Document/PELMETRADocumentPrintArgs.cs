using System;
using System.Drawing;

namespace CALNETEC.Common.Document
{
    /// <summary>
    /// What PELMETRADocumentPrinter prints one page on: the drawing surface and the area of the
    /// page that the paragraphs may fill, given in BoundsUnit.
    /// </summary>
    public class PELMETRADocumentPrintArgs
    {
        private PELMETRADocumentGraphicsBase _graphics;
        private RectangleF _bounds;
        private GraphicsUnit _boundsUnit;

        public PELMETRADocumentPrintArgs(PELMETRADocumentGraphicsBase yGraphics, RectangleF yBounds, GraphicsUnit yBoundsUnit)
        {
            _graphics = yGraphics;
            _bounds = yBounds;
            _boundsUnit = yBoundsUnit;
        }

        public PELMETRADocumentGraphicsBase Graphics
        {
            get { return _graphics; }
        }

        public RectangleF Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        public GraphicsUnit BoundsUnit
        {
            get { return _boundsUnit; }
            set { _boundsUnit = value; }
        }
    }
}
