using System.Drawing;

namespace CALNETEC.Common.Document
{
    /// <summary>
    /// Drawing surface the document printer lays out and draws on: GDI+ (screen, printer) or a PDF
    /// page. Lengths are in PageUnit; World counts as millimetres.
    /// </summary>
    public abstract class PELMETRADocumentGraphicsBase
    {
        public abstract GraphicsUnit PageUnit { get; }

        public abstract float DPIX { get; }

        public abstract float DPIY { get; }

        /// <summary>
        /// Until the matching EndTransformedContainer, (0,0) is the top left corner of yClipRect
        /// and lengths are in yUnit.
        /// </summary>
        public abstract void BeginTransformedContainer(RectangleF yClipRect, GraphicsUnit yUnit, out object yState);

        public abstract void EndTransformedContainer(object yState);

        /// <summary>
        /// Distance between two lines of the font, in PageUnit.
        /// </summary>
        public abstract float GetFontLineDistance(Font yFont);

        public abstract void DrawString(string yText, Font yFont, Color yColor, RectangleF yRectangle, StringFormat yFormat);

        public abstract void DrawRectangle(Color yColor, RectangleF yRectangle);

        public abstract SizeF MeasureString(string yText, Font yFont, SizeF yLayoutSize, StringFormat ySFormat, out int yCharsFilled, out int yLinesFilled);

        public abstract RectangleF GetTextBoundsByMeasurableCharacterRanges(string yText, Font yFont, RectangleF yLayoutRectangle, StringFormat ySFormat);

        /// <summary>
        /// Converts a length between units at this surface's resolution (DPIX); see
        /// PELMETRADocumentPrinter.ConvertUnits.
        /// </summary>
        public float ConvertUnits(GraphicsUnit ySourceUnit, GraphicsUnit yDestinationUnit, float yWert)
        {
            return PELMETRADocumentPrinter.ConvertUnits(ySourceUnit, DPIX, yDestinationUnit, DPIX, yWert);
        }
    }
}
