/*
 * Turns document drawing calls into objects on a PDFPage instead of painting pixels, reporting a
 * fixed 72 DPI. Text positions are converted to points and offset by the current state's
 * rectangle. A stack of states, with the newest at index 0, handles nested
 * BeginTransformedContainer and EndTransformedContainer calls. Measuring goes through the PDF
 * font's own metrics rather than GDI+, so layout matches the PDF output.
 */
using System;
using System.Drawing;
using CALNETEC.Common.PDF;
using System.Drawing.Text;

namespace CALNETEC.Common.Document
{
    public class PELMETRADocumentPDFGraphics : PELMETRADocumentGraphicsBase
    {
        /// <summary>
        /// The starting state covers the whole page, as measured by its Width72 and Height72
        /// values, with unit World and origin (0, 0). No container needs to be open before drawing.
        /// </summary>
        public PELMETRADocumentPDFGraphics(PDFPage yPage)
        {
            _page = yPage;
            RectangleF lPageSize = new RectangleF(0, 0, _page.PageSize.Width72, _page.PageSize.Height72);
            _currentState = new PELMETRADocumentPDFGraphicsState(GraphicsUnit.World, lPageSize);
        }

        public override GraphicsUnit PageUnit
        {
            get { return _currentState.Unit; }
        }

        /// <summary>
        /// Both axes are fixed at 72, the point resolution used for every PDF coordinate here.
        /// </summary>
        public override float DPIX
        {
            get { return 72.0f; }
        }

        public override float DPIY
        {
            get { return 72.0f; }
        }

        public bool UseBuiltInFontEstimates
        {
            get { return _useBuiltInFontEstimates; }
            set { _useBuiltInFontEstimates = value; }
        }

        public override float GetFontLineDistance(Font yFont)
        {
            // The font height at 72 DPI is its line distance in points. It is then converted to
            // the current unit.
            float lHeight = yFont.GetHeight(72.0f);
            return ConvertUnits(GraphicsUnit.Point, this.PageUnit, lHeight);
        }

        /// <summary>
        /// Each call adds one new text object to the page and fills in its position, size, font,
        /// alignment and colour.
        /// </summary>
        public override void DrawString(string yText, Font yFont, Color yColor, RectangleF yRectangle, StringFormat yFormat)
        {
            PDFText lText = _page.Objects.AddNewText(yText);

            // At 72 DPI the line distance is in points.
            float lLineDistance = yFont.GetHeight(72.0f);
            float lSize = ConvertUnits(GraphicsUnit.Point, GraphicsUnit.Point, yFont.SizeInPoints);

            // The em size is derived from the line distance. For example, a line distance of 11.5
            // pt with line spacing 1.15 em gives 11.5 / 1.15 = 10 pt.
            lSize = (lLineDistance / yFont.FontFamily.GetLineSpacing(yFont.Style))
                * yFont.FontFamily.GetEmHeight(yFont.Style);

            // The current state's Left and Top are added before converting, so positions inside a
            // container are relative to that container's rectangle.
            float lX = ConvertUnits(this.PageUnit, GraphicsUnit.Point, _currentState.Transformation.Left + yRectangle.Left);
            float lY = ConvertUnits(this.PageUnit, GraphicsUnit.Point, _currentState.Transformation.Top + yRectangle.Top);
            float lWidth = ConvertUnits(this.PageUnit, GraphicsUnit.Point, yRectangle.Width);
            float lHeight = ConvertUnits(this.PageUnit, GraphicsUnit.Point, yRectangle.Height);

            lText.X72 = lX;
            lText.Y72 = lY;
            lText.Width72 = lWidth;
            lText.Height72 = lHeight;
            lText.FontSize72 = lSize;

            // The font is requested by family name and style from the page's document.
            // UseBuiltInFontEstimates is passed through to that request.
            lText.Font = PDFFont.CreateFont(_page.Document, yFont.FontFamily.Name,
                yFont.Style, UseBuiltInFontEstimates);

            PDFSimpleFontType lFontType = lText.Font.FontType;

            // The horizontal Alignment is mapped onto horizontal alignment, and the vertical
            // position is always Top.
            switch (yFormat.Alignment)
            {
                case StringAlignment.Near: lText.Alignment = ContentAlignment.TopLeft; break;
                case StringAlignment.Center: lText.Alignment = ContentAlignment.TopCenter; break;
                case StringAlignment.Far: lText.Alignment = ContentAlignment.TopRight; break;
            }

            lText.Color = yColor;
        }

        public override void DrawRectangle(Color yColor, RectangleF yRectangle)
        {
        }

        /// <summary>
        /// One entry of the container stack. It holds the unit in force and the rectangle whose
        /// Left and Top offset every text position.
        /// </summary>
        protected class PELMETRADocumentPDFGraphicsState
        {
            private GraphicsUnit _unit;
            private RectangleF _transformation = RectangleF.Empty;

            public PELMETRADocumentPDFGraphicsState(GraphicsUnit yUnit, RectangleF yTransformation)
            {
                _unit = yUnit;
                _transformation = yTransformation;
            }

            public GraphicsUnit Unit
            {
                get { return _unit; }
            }

            public RectangleF Transformation
            {
                get { return _transformation; }
            }
        }

        private PELMETRADocumentPDFGraphicsState _currentState;
        /// <summary>
        /// Outer states saved by BeginTransformedContainer. Index 0 holds the most recently pushed
        /// one.
        /// </summary>
        private System.Collections.ArrayList _alStates
            = new System.Collections.ArrayList();

        private PDFPage _page;
        private bool _useBuiltInFontEstimates;

        /// <summary>
        /// The returned state object is itself the token that EndTransformedContainer compares
        /// against.
        /// </summary>
        public override void BeginTransformedContainer(RectangleF yClipRect, GraphicsUnit yUnit, out object yState)
        {
            // The outer state is pushed at the front, so the front always holds the one to restore
            // next.
            _alStates.Insert(0, _currentState);

            _currentState = new PELMETRADocumentPDFGraphicsState(yUnit, yClipRect);
            yState = _currentState;
        }

        /// <summary>
        /// Restores the state that was current before the matching BeginTransformedContainer.
        /// </summary>
        public override void EndTransformedContainer(object yState)
        {
            // The common case is closing the innermost container, which restores the front of the
            // stack.
            if (_currentState == yState)
            {
                // With an empty stack, the initial page state stays current.
                if (_alStates.Count > 0)
                {
                    _currentState = _alStates[0] as PELMETRADocumentPDFGraphicsState;
                    _alStates.RemoveAt(0);
                }
            }
            else
            {
                // Closing an outer container first closes every container nested inside it. For
                // example, after Begin A and Begin B, End(A) ends B and then A. A token that was
                // never pushed throws ArgumentException.
                if (_alStates.Contains(yState))
                {
                    EndTransformedContainer(_currentState);
                    EndTransformedContainer(yState);
                }
                else
                {
                    throw new ArgumentException("Der übergebene State wurde nie mit BeginTransformedContainer begonnen!", "yState");
                }
            }
        }

        /// <summary>
        /// The layout rectangle is converted to points and measured with the PDF font's metrics,
        /// and the first range's box is converted back to PageUnit. RectangleF.Empty is returned
        /// when there is no result.
        /// </summary>
        public override RectangleF GetTextBoundsByMeasurableCharacterRanges(string yText, Font yFont, RectangleF yLayoutRectangle, StringFormat ySFormat)
        {
            PDFFont lFont = PDFFont.CreateFont(_page.Document, yFont.FontFamily.Name, yFont.Style,
                UseBuiltInFontEstimates);

            float lSize = yFont.SizeInPoints;

            // The measurer is built for the font at its nominal size in points.
            PDFFont.PDFFontTrueTypeMeasurer lMeasurer = PDFFont.GetMeasurer(lFont, lSize);

            RectangleF lLayoutRect = new RectangleF(
                ConvertUnits(PageUnit, GraphicsUnit.Point, yLayoutRectangle.X),
                ConvertUnits(PageUnit, GraphicsUnit.Point, yLayoutRectangle.Y),
                ConvertUnits(PageUnit, GraphicsUnit.Point, yLayoutRectangle.Width),
                ConvertUnits(PageUnit, GraphicsUnit.Point, yLayoutRectangle.Height));

            CharacterRange lRange = new CharacterRange(0, yText.Length);

            RectangleF[] lResult = lMeasurer.MeasureCharacterRanges72(yText, lLayoutRect, ySFormat,
                new CharacterRange[] { lRange });
            // The single range covers the whole text, so only the first rectangle is returned.
            foreach (RectangleF lRect in lResult)
            {
                return new RectangleF(
                    ConvertUnits(GraphicsUnit.Point, PageUnit, lRect.X),
                    ConvertUnits(GraphicsUnit.Point, PageUnit, lRect.Y),
                    ConvertUnits(GraphicsUnit.Point, PageUnit, lRect.Width),
                    ConvertUnits(GraphicsUnit.Point, PageUnit, lRect.Height));
            }

            return RectangleF.Empty;
        }

        /// <summary>
        /// Measures with the PDF font's metrics and returns the size in PageUnit.
        /// </summary>
        public override SizeF MeasureString(string yText, Font yFont, SizeF yLayoutSize, StringFormat ySFormat, out int yCharsFilled, out int yLinesFilled)
        {
            PDFFont lFont = PDFFont.CreateFont(_page.Document, yFont.FontFamily.Name, yFont.Style,
                UseBuiltInFontEstimates);

            float lSize = yFont.SizeInPoints;

            // The layout size is passed to PDFHelpers.MeasureString in millimetres, and the size
            // it returns is treated as millimetres when converted back below.
            SizeF lLayoutSize = new SizeF(
                ConvertUnits(PageUnit, GraphicsUnit.Millimeter, yLayoutSize.Width),
                ConvertUnits(PageUnit, GraphicsUnit.Millimeter, yLayoutSize.Height));

            string lRemainingText = "";

            // The lines and characters filled come straight from the helper. Its remaining-text
            // output is not used.
            SizeF lSize72 = PDFHelpers.MeasureString(yText, out lRemainingText, lFont, lSize, lLayoutSize,
                ySFormat, out yLinesFilled, out yCharsFilled);

            return new SizeF(ConvertUnits(GraphicsUnit.Millimeter, PageUnit, lSize72.Width),
                ConvertUnits(GraphicsUnit.Millimeter, PageUnit, lSize72.Height));
        }
    }
}
