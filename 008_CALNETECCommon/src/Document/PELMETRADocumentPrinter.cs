/*
 * Lays out and prints a PELMETRADocument page by page, using a list of pending paragraph printers
 * held in PELMETRADocumentPrinterState. Each PerformPrint call fills one page's bounds from that
 * list and leaves the rest for the next call, while HasMorePagesToPrint reports whether anything
 * remains. The clip-rectangle overloads wrap the work in a transformed container on the drawing
 * target. The static helpers build a GDI+ font from a document font and convert lengths between
 * GraphicsUnits.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ServiceModel.Dispatcher;

namespace CALNETEC.Common.Document
{
	[Serializable]
	public class PELMETRADocumentPrinter
	{
		private PELMETRADocument _document;
		private System.Drawing.Color _defaultColor = System.Drawing.Color.Black;
		private PELMETRADocumentPrinterState _state;

		/// <summary>
		/// The order matters: the document must have a default font before DefaultFont is built
		/// from it. The state is created last because it is given this printer.
		/// </summary>
		public PELMETRADocumentPrinter(PELMETRADocument yDocument)
		{
			_document = yDocument;
			// Ensures the document has a default font, adding the Arial 10 fallback when it has
			// none.
			_document.DocumentInfo.EnsureDefaultFontExists();

			// A generic sans-serif 10 pt font is the base. Any name, size or style the document
			// font does not set falls back to it.
			System.Drawing.Font lSysFont = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif.Name, 10, System.Drawing.GraphicsUnit.Point);

			DefaultFont = CreateFont(lSysFont, yDocument.DocumentInfo.DefaultFont);

			// The colour comes from the document's default colour. If that is empty, the default
			// font's colour is used, and black is kept when both are empty.
			if (yDocument.DocumentInfo.DefaultColor != System.Drawing.Color.Empty)
			{
				_defaultColor = yDocument.DocumentInfo.DefaultColor;
			}
			else if (yDocument.DocumentInfo?.DefaultFont != null && yDocument.DocumentInfo.DefaultFont.Color != System.Drawing.Color.Empty)
			{
				_defaultColor = yDocument.DocumentInfo.DefaultFont.Color;
			}

			// ResetForBeginPrint prepares the state for a print run before any page is requested.
			_state = new PELMETRADocumentPrinterState(this);
			this.State.ResetForBeginPrint();
		}

		private Font _defaultFont = null;
		private Font _lastPrintedFont = null;
		public Font DefaultFont
		{
			get
			{
				return _defaultFont;
			}
			set
			{
				_defaultFont = value;
			}
		}

		public Font LastPrintedFont
		{
			get
			{
				return _lastPrintedFont;
			}
			set
			{
				_lastPrintedFont = value;
			}
		}

        public PELMETRADocument Document
        {
            get { return _document; }
        }

        public bool HasMorePagesToPrint
        {
            get { return this.State.HasMorePagesToPrint; }
        }

        public PELMETRADocumentPrinterState State
        {
            get { return _state; }
        }

        /// <summary>
        /// Runs the layout pass inside a container on the clip rectangle. The finally block closes
        /// the container even when layout throws.
        /// </summary>
        public void PerformLayout(PELMETRADocumentPrintArgs yArgs, RectangleF yClipRect, GraphicsUnit yUnit)
        {
            Object lContainer = null;
            yArgs.Graphics.BeginTransformedContainer(yClipRect, yUnit, out lContainer);
            try
            {
                PerformLayout(yArgs);
            }
            finally
            {
                yArgs.Graphics.EndTransformedContainer(lContainer);
            }
        }

        private void PerformLayout(PELMETRADocumentPrintArgs yArgs)
        {
            this.PerformPrint(yArgs, false);
        }

        public void PrintTo(PELMETRADocumentPrintArgs yArgs, RectangleF yClipRect, GraphicsUnit yUnit)
        {
            Object lContainer = null;
            yArgs.Graphics.BeginTransformedContainer(yClipRect, yUnit, out lContainer);
            try
            {
                PrintTo(yArgs);
            }
            finally
            {
                yArgs.Graphics.EndTransformedContainer(lContainer);
            }
        }

        public void PrintTo(PELMETRADocumentPrintArgs yArgs)
        {
            this.PerformPrint(yArgs, true);
        }

        /// <summary>
        /// Fills one page. Each paragraph printer that is used is removed from the state's list.
        /// This happens in both layout and print mode, so either pass moves through the document.
        /// </summary>
        private void PerformPrint(PELMETRADocumentPrintArgs yArgs, bool yReallyPrint)
        {
            // lTop and lHeight track the free space left on the page and shrink after each
            // paragraph.
            float lTop = yArgs.Bounds.Top;
            float lHeight = yArgs.Bounds.Height;
            bool lPrintedSomething = false;
            int lTriesForFirstParagraph = 0;

            // A used printer is always taken from index 0, and lIndex is stepped back after each
            // removal, so each pass of the loop reads the front of the list.
            for (int lIndex = 0; lIndex < State.AlParagraphPrinters.Count; lIndex++)
            {
                PELMETRADocParagraphPrinter lParagraphPrinter = State.AlParagraphPrinters[lIndex] as PELMETRADocParagraphPrinter;

                // Each paragraph is first measured without clipping, to see whether it fits in the
                // space that is left.
                lParagraphPrinter.LimitToBounds = false;

                // This stays true until a paragraph has been forced into the bounds below.
                bool lIsFirstParagraph = (lTriesForFirstParagraph == 0);
                RectangleF lBounds = new RectangleF(yArgs.Bounds.Left, lTop, yArgs.Bounds.Width, lHeight);
                lParagraphPrinter.PerformLayout(yArgs, lBounds, yArgs.BoundsUnit, lIsFirstParagraph);

                bool lUsedParagraph = true;
                // A paragraph that does not fit is handled in one of two ways. If nothing is on
                // the page yet, it is clipped to the bounds and placed anyway, so an oversized
                // paragraph cannot stall every page. Otherwise the method returns and the
                // paragraph waits for the next page.
                if (lParagraphPrinter.HasExceededBounds || lParagraphPrinter.LastPrintedBounds.Height > lHeight)
                {
                    lUsedParagraph = false;
                    if (!lPrintedSomething)
                    {
                        lParagraphPrinter.LimitToBounds = true;
                        lUsedParagraph = true;
                        lTriesForFirstParagraph++;
                    }
                    else
                    {
                        lTriesForFirstParagraph = 0;
                        return;
                    }
                }

                if (lUsedParagraph)
                {
                    // The printer is removed before printing. A partly printed paragraph is put
                    // back at the front afterwards.
                    State.AlParagraphPrinters.RemoveAt(lIndex);
                    lIndex--;

                    if (yReallyPrint)
                    {
                        lParagraphPrinter.PerformPrint(yArgs, lBounds, yArgs.BoundsUnit, lIsFirstParagraph);
                    }
                    else
                    {
                        lParagraphPrinter.PerformLayout(yArgs, lBounds, yArgs.BoundsUnit, lIsFirstParagraph);
                    }
                    // The number of lines printed is recorded together with the page number.
                    lParagraphPrinter.SetLineCountAlreadyPrinted(lParagraphPrinter.LastPrintedLineCount,

                        State.PageNumber);

                    // Moves the free area down by the height actually used.
                    lTop += lParagraphPrinter.LastPrintedBounds.Height;
                    lHeight -= lParagraphPrinter.LastPrintedBounds.Height;
                    lPrintedSomething = true;

                    // A clipped paragraph goes back to the front of the list. The next pass meets
                    // it with the reduced height, and because something is already printed it
                    // returns there, so the paragraph continues on the next page.
                    if (lParagraphPrinter.HasExceededBounds)
                    {
                        State.AlParagraphPrinters.Insert(0, lParagraphPrinter);
                    }
                }
            }
        }
        
        /// <summary>
        /// Combines the prototype font with the document font's settings. The name and size are
        /// taken only when specified. Each style flag is set for ON, cleared for OFF and otherwise
        /// inherited. For example, a bold prototype with Italic ON and Bold unset gives Bold |
        /// Italic. The result is always in points.
        /// </summary>
        public static System.Drawing.Font CreateFont(System.Drawing.Font yProtoType, PELMETRADocFont yFont)
        {
            // A null document font acts as an empty one, so the result copies the prototype's
            // name, size and style.
            if (yFont == null)
                yFont = PELMETRADocFont.Empty;

            string lFontName = yProtoType.FontFamily.Name;

            if (yFont.IsNameSpecified)
            {
                lFontName = yFont.Name;
            }

            float lSizeInPoints = yProtoType.SizeInPoints;

            if (yFont.IsSizeSpecified)
            {
                lSizeInPoints = yFont.SizeInPoints;
            }

            System.Drawing.FontStyle lFontStyle = yProtoType.Style;

            // Each tri-state flag is applied independently, using a bitwise OR to add the style
            // and AND with the complement to remove it.
            if (yFont.Bold == E2DocTriState.ON)
            {
                lFontStyle |= System.Drawing.FontStyle.Bold;
            }
            else if (yFont.Bold == E2DocTriState.OFF)
            {
                lFontStyle &= ~System.Drawing.FontStyle.Bold;
            }

            if (yFont.Italic == E2DocTriState.ON)
            {
                lFontStyle |= System.Drawing.FontStyle.Italic;
            }
            else if (yFont.Italic == E2DocTriState.OFF)
            {
                lFontStyle &= ~System.Drawing.FontStyle.Italic;
            }

            if (yFont.Underline == E2DocTriState.ON)
            {
                lFontStyle |= System.Drawing.FontStyle.Underline;
            }
            else if (yFont.Underline == E2DocTriState.OFF)
            {
                lFontStyle &= ~System.Drawing.FontStyle.Underline;
            }

            if (yFont.Strikeout == E2DocTriState.ON)
            {
                lFontStyle |= System.Drawing.FontStyle.Strikeout;
            }
            else if (yFont.Strikeout == E2DocTriState.OFF)
            {
                lFontStyle &= ~System.Drawing.FontStyle.Strikeout;
            }

            // When the name is unchanged, the prototype's FontFamily object is reused. Otherwise a
            // new font is created from the family name.
            if (lFontName == yProtoType.FontFamily.Name)
                return new System.Drawing.Font(yProtoType.FontFamily, lSizeInPoints, lFontStyle,
                    System.Drawing.GraphicsUnit.Point);
            else
                return new System.Drawing.Font(lFontName, lSizeInPoints, lFontStyle,
                    System.Drawing.GraphicsUnit.Point);
        }

        /// <summary>
        /// World and Millimeter both count as millimetres. Display counts as 1/75 inch, Document as
        /// 1/300 inch and Point as 1/72 inch, and Pixel uses the given DPI. For example, 10 mm in
        /// points is 10 / 25.4 × 72 ≈ 28.35.
        /// </summary>
        public static float ConvertUnits(GraphicsUnit ySourceUnit, float ySourceDPI, GraphicsUnit yDestinationUnit,
            float yDestinationDPI, float yWert)
        {
            // Conversions from millimetres are done directly. Conversions into millimetres are
            // handled in the next branch, and every other pair goes through millimetres.
            if (ySourceUnit == GraphicsUnit.World || ySourceUnit == GraphicsUnit.Millimeter)
            {
                switch (yDestinationUnit)
                {
                    case GraphicsUnit.World: return yWert;
                    case GraphicsUnit.Display: return yWert / 25.4f * 75f;
                    case GraphicsUnit.Pixel: return yWert / 25.4f * yDestinationDPI;
                    case GraphicsUnit.Point: return yWert / 25.4f * 72f;
                    case GraphicsUnit.Inch: return yWert / 25.4f;
                    case GraphicsUnit.Document: return yWert / 25.4f * 300f;
                    case GraphicsUnit.Millimeter: return yWert;
                }
            }
            else if (yDestinationUnit == GraphicsUnit.World || yDestinationUnit == GraphicsUnit.Millimeter)
            {
                switch (ySourceUnit)
                {
                    case GraphicsUnit.World: return yWert;
                    case GraphicsUnit.Display: return yWert * 25.4f / 75f;
                    case GraphicsUnit.Pixel: return yWert * 25.4f / ySourceDPI;
                    case GraphicsUnit.Point: return yWert * 25.4f / 72f;
                    case GraphicsUnit.Inch: return yWert * 25.4f;
                    case GraphicsUnit.Document: return yWert * 25.4f / 300f;
                    case GraphicsUnit.Millimeter: return yWert;
                }
            }

            // Two units that are neither millimetres nor World are converted in two steps through
            // millimetres. For example, 72 Point becomes 25.4 mm and then 1 Inch. The 72 passed as
            // the DPI for World has no effect, because World ignores DPI.
            float lTemp = ConvertUnits(ySourceUnit, ySourceDPI, GraphicsUnit.World, 72f, yWert);
            return ConvertUnits(GraphicsUnit.World, 72f, yDestinationUnit, yDestinationDPI, lTemp);
        }

        public System.Drawing.Color DefaultColor
        {
            get { return _defaultColor; }
            set { _defaultColor = value; }
        }
    }
}
