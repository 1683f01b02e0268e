/*
 * Turns a ContentAlignment plus an offset into rectangles, text flags and padding offsets for the
 * drawing canvas and the control extensions, and picks images by size. GetRectangle is the core.
 * It uses only the width and height of the base rectangle, so results start at 0,0 in the base's
 * own coordinates. Offsets count in from whichever edge the alignment names. GetTextRectangle
 * sizes the rectangle from measured text and GetImageRectangle makes a square, and both then defer
 * to GetRectangle. GetOffset supplies matching offsets from a control's Padding.
 */
using CALNETEC.Windows.Forms.Images;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Drawing
{
    public static class PELMETRADrawingHelper
    {
        /// <summary>
        /// Tries a 32x32 image when large is preferred, and falls back to the ensured image when
        /// none is found or when small was asked for. The canvas's DrawImage makes the same choice.
        /// </summary>
        public static Image GetImage(string yImageKeyName, bool yPreferLargeImage)
        {
            Image image = null;
            if (yPreferLargeImage)
            {
                image = PELMETRAImageListStatifier.GetImage32x32(yImageKeyName);

                if (image == null)
                {
                    // hårdkurvlösning för uppskalning
                    image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
                }
            }
            else
            {
                image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
            }

            return image;
        }

        /// <summary>
        /// Maps each of the nine alignments to both a horizontal and a vertical text flag. TopLeft
        /// and any value outside the nine give Default, which places text at the top left.
        /// </summary>
        public static TextFormatFlags E2XToTextFormatFlags(this ContentAlignment yAlign)
        {
            var fmt = System.Windows.Forms.TextFormatFlags.Default;

            switch (yAlign)
            {
                case System.Drawing.ContentAlignment.BottomLeft:
                    fmt = TextFormatFlags.Bottom;
                    break;
                case System.Drawing.ContentAlignment.TopLeft:
                    fmt = TextFormatFlags.Default;
                    break;
                case System.Drawing.ContentAlignment.MiddleLeft:
                    fmt = TextFormatFlags.VerticalCenter;
                    break;

                case System.Drawing.ContentAlignment.BottomRight:
                    fmt = TextFormatFlags.Bottom | TextFormatFlags.Right;
                    break;
                case System.Drawing.ContentAlignment.TopRight:
                    fmt = TextFormatFlags.Right;
                    break;
                case System.Drawing.ContentAlignment.MiddleRight:
                    fmt = TextFormatFlags.Right | TextFormatFlags.VerticalCenter;
                    break;

                case System.Drawing.ContentAlignment.BottomCenter:
                    fmt = TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                    break;
                case System.Drawing.ContentAlignment.TopCenter:
                    fmt = TextFormatFlags.HorizontalCenter;
                    break;
                case System.Drawing.ContentAlignment.MiddleCenter:
                    fmt = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                    break;
            }

            return fmt;
        }
        /// <summary>
        /// Gives only the horizontal flag and leaves vertical placement to the rectangle the text
        /// is drawn in. Values outside the nine alignments give Default.
        /// </summary>
        public static TextFormatFlags GetTextFlags(ContentAlignment yAlign)
        {
            var fmt = TextFormatFlags.Default;

            switch (yAlign)
            {
                case System.Drawing.ContentAlignment.TopLeft:
                case System.Drawing.ContentAlignment.MiddleLeft:
                case System.Drawing.ContentAlignment.BottomLeft:
                    fmt = TextFormatFlags.Default;
                    break;

                case System.Drawing.ContentAlignment.TopCenter:
                case System.Drawing.ContentAlignment.MiddleCenter:
                case System.Drawing.ContentAlignment.BottomCenter:
                    fmt = TextFormatFlags.HorizontalCenter;
                    break;

                case System.Drawing.ContentAlignment.TopRight:
                case System.Drawing.ContentAlignment.MiddleRight:
                case System.Drawing.ContentAlignment.BottomRight:
                    fmt = TextFormatFlags.Right;
                    break;
            }
            return fmt;
        }

        public static Rectangle GetTextRectangle(Rectangle yBase, ContentAlignment yAlign, Point yOffset, string yText, Font yFont, int yHeight = -1, TextFormatFlags fmt = TextFormatFlags.Default)
        {
            // Measured within yBase's size with the same flags that drawing will use.
            var decimalmeasuresize = TextRenderer.MeasureText(yText, yFont, yBase.Size, fmt);
            // A height of zero or less keeps the measured height; the width is always the measured
            // width.
            return GetRectangle(yBase, yAlign, yOffset, decimalmeasuresize.Width, yHeight <= 0 ? decimalmeasuresize.Height : yHeight);
        }
        /// <summary>
        /// Images are placed as squares with the given side.
        /// </summary>
        public static Rectangle GetImageRectangle(Rectangle yBase, ContentAlignment yAlign, Point yOffset, int yWidthxHeight = 16)
        {
            return GetRectangle(yBase, yAlign, yOffset, yWidthxHeight, yWidthxHeight);
        }

        public static Rectangle GetRectangle(Rectangle yBase, ContentAlignment yAlign, Point yOffset, int yWidth, int yHeight)
        {
            // Stays empty for values outside the nine alignments.
            Rectangle r = new Rectangle();
            // -1 means the rest of the width after the X offset, so a base width of 200 and an
            // offset X of 20 give 180. The X offset is subtracted here even for right or centre
            // alignments.
            if (yWidth == -1)
            {
                yWidth = yBase.Width - yOffset.X;
            }

            // Example: a 200x50 base, BottomRight, offset (4,4) and a 16x16 size give X 200 - 16 -
            // 4 = 180 and Y 50 - 4 - 16 = 30. Centred axes ignore that part of the offset and use
            // integer division, which rounds down, so (201 - 16) / 2 = 92.
            switch (yAlign)
            {
                case System.Drawing.ContentAlignment.TopLeft:
                    r = new Rectangle(yOffset.X, yOffset.Y, yWidth, yHeight);
                    break;
                case System.Drawing.ContentAlignment.TopCenter:
                    // to get true center of image, we need to know exact height of image and align by midpoint of height
                    r = new Rectangle((yBase.Width - yWidth) / 2, yOffset.Y, yWidth, yHeight);
                    break;
                case System.Drawing.ContentAlignment.TopRight:
                    r = new Rectangle(yBase.Width - yWidth - yOffset.X, yOffset.Y, yWidth, yHeight);
                    break;

                // if we were to align and utilize logically the MiddleLeft and MiddleRight
                // we would in fact harness ver center and hoz left or right
                case System.Drawing.ContentAlignment.MiddleLeft:
                    r = new Rectangle(yOffset.X, (yBase.Height - yHeight) / 2, yWidth, yHeight);
                    break;
                case System.Drawing.ContentAlignment.MiddleCenter:
                    r = new Rectangle((yBase.Width - yWidth) / 2, (yBase.Height - yHeight) / 2, yWidth, yHeight);
                    break;
                case System.Drawing.ContentAlignment.MiddleRight:
                    r = new Rectangle(yBase.Width - yWidth - yOffset.X, (yBase.Height - yHeight) / 2, yWidth, yHeight);
                    break;

                case System.Drawing.ContentAlignment.BottomLeft:
                    r = new Rectangle(yOffset.X, yBase.Height - yOffset.Y - yHeight, yWidth, yHeight);
                    break;
                case System.Drawing.ContentAlignment.BottomCenter:
                    r = new Rectangle((yBase.Width - yWidth) / 2, yBase.Height - yOffset.Y - yHeight, yWidth, yHeight);
                    break;
                case System.Drawing.ContentAlignment.BottomRight:
                    r = new Rectangle(yBase.Width - yWidth - yOffset.X, yBase.Height - yOffset.Y - yHeight, yWidth, yHeight);
                    break;
            }

            return r;
        }
        /// <summary>
        /// Picks the padding side that GetRectangle counts from for each alignment, with 0 on a
        /// centred axis.
        /// </summary>
        public static Point GetOffset(Padding yPadding, ContentAlignment yAlign)
        {
            var p = new Point(0, 0);
            switch (yAlign)
            {
                case System.Drawing.ContentAlignment.TopLeft:
                    p = new Point(yPadding.Left, yPadding.Top);
                    break;
                case System.Drawing.ContentAlignment.TopCenter:
                    p = new Point(0, yPadding.Top);
                    break;
                case System.Drawing.ContentAlignment.TopRight:
                    p = new Point(yPadding.Right, yPadding.Top);
                    break;
                case System.Drawing.ContentAlignment.MiddleLeft:
                    p = new Point(yPadding.Left, 0);
                    break;
                case System.Drawing.ContentAlignment.MiddleCenter:
                    p = new Point(0, 0);
                    break;
                case System.Drawing.ContentAlignment.MiddleRight:
                    // GetRectangle ignores the Y offset on the middle row, so Padding.Top here
                    // does not move anything.
                    p = new Point(yPadding.Right, yPadding.Top);
                    break;
                case System.Drawing.ContentAlignment.BottomLeft:
                    p = new Point(yPadding.Left, yPadding.Bottom);
                    break;
                case System.Drawing.ContentAlignment.BottomCenter:
                    p = new Point(0, yPadding.Bottom);
                    break;
                case System.Drawing.ContentAlignment.BottomRight:
                    p = new Point(yPadding.Right, yPadding.Bottom);
                    break;


            }
            return p;
        }
    }
}
