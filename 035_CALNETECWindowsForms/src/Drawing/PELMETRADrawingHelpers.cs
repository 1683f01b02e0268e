/*
 * Extension methods that draw an image and text straight onto a control's Paint Graphics,
 * positioned against the control's client rectangle. Each public method rebuilds the
 * PaintEventArgs with ClientRectangle as its clip rectangle and hands it to private placement
 * helpers. Those helpers read only the Right and Bottom of ClipRectangle. Only the three bottom
 * alignments are placed, and every other alignment yields an empty rectangle at 0,0.
 */
using CALNETEC.Windows.Forms.Drawing;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Drawing
{
    public static class PELMETRADrawingHelpers
    {
        /// <summary>
        /// Positions here come from the control's client area, so they stay put when only part of the
        /// control is repainted.
        /// </summary>
        public static void XXXDrawImageAndText(this Control c, PaintEventArgs e, ContentAlignment yAlign, Point yOffset, string yImageKeyName, string yText, PELMETRAColorPair yColor = null, int yHeight = 16)
        {
            // Falls back to the control's colours when no pair is given.
            if (yColor == null)
            {
                yColor = new PELMETRAColorPair(c.ForeColor, c.BackColor);
            }

            var area = new PaintEventArgs(e.Graphics, c.ClientRectangle);

            // The image is a yHeight square, and the text rectangle is worked out from the same
            // offset, so both share one row.
            var ImageOrigin = GetImageRect(area, yAlign, yOffset, yHeight);

            var TextOrigin = GetTextRect(area, yAlign, yOffset, yHeight);

            var tflags = PELMETRADrawingHelper.GetTextFlags(yAlign);

            // The image is disposed as soon as it is drawn. A null image draws nothing, and the
            // text is drawn in the same place either way.
            using (var image = ImageListStatifier.GetEnsuredImage(yImageKeyName))
            {
                if (image != null)
                {
                    e.Graphics.DrawImageUnscaled(image, ImageOrigin);
                }
            }

            TextRenderer.DrawText(e.Graphics, yText, c.Font, TextOrigin, yColor.ForeColor, yColor.BackColor, tflags);
        }


        /// <summary>
        /// Draws only the image, positioned against the client area rather than the repainted part.
        /// </summary>
        public static void XXXDrawImage(this Control c, PaintEventArgs e, ContentAlignment yAlign, Point yOffset, string yImageKeyName, int yHeight = 16)
        {
            DrawImage(new PaintEventArgs(e.Graphics, c.ClientRectangle), yAlign, yOffset, yImageKeyName, yHeight);
        }
        public static void XXXDrawText(this Control c, PaintEventArgs e, ContentAlignment yAlign, Point yOffset, string yText, PELMETRAColorPair yColor = null, int yHeight = 16)
        {
            if (yColor == null)
            {
                yColor = new PELMETRAColorPair(c.ForeColor, c.BackColor);
            }

            DrawText(new PaintEventArgs(e.Graphics, c.ClientRectangle), yAlign, yOffset, yText, c.Font, yColor, yHeight);
        }

        static void DrawImage(PaintEventArgs e, ContentAlignment yAlign, Point yOffset, string yImageKeyName, int yHeight = 16)
        {
            var ImageOrigin = GetImageRect(e, yAlign, yOffset, yHeight);

            using (var image = ImageListStatifier.GetEnsuredImage(yImageKeyName))
            {
                if (image != null)
                {
                    e.Graphics.DrawImageUnscaled(image, ImageOrigin);
                }
            }
        }
        /// <summary>
        /// The text flags set only horizontal alignment, so the text sits at the top of its
        /// yHeight-tall rectangle.
        /// </summary>
        static void DrawText(PaintEventArgs e, ContentAlignment yAlign, Point yOffset, string yText, Font yFont, PELMETRAColorPair yColor, int yHeight = 16)
        {
            var TextOrigin = GetTextRect(e, yAlign, yOffset, yHeight);
            var tflags = PELMETRADrawingHelper.GetTextFlags(yAlign);
            TextRenderer.DrawText(e.Graphics, yText, yFont, TextOrigin, yColor.ForeColor, yColor.BackColor, tflags);
        }

        /// <summary>
        /// Squares with side yHeight; BottomCenter takes the X offset from the left edge, exactly
        /// as BottomLeft does. Example: client bottom 50, offset Y 4 and height 16 give Y 50 - 4 -
        /// 16 = 30.
        /// </summary>
        static Rectangle GetImageRect(PaintEventArgs e, ContentAlignment yAlign, Point yOffset, int yHeight = 16)
        {
            Rectangle r = new Rectangle();
            switch (yAlign)
            {
                case System.Drawing.ContentAlignment.BottomLeft:
                    r = new Rectangle(yOffset.X, e.ClipRectangle.Bottom - yOffset.Y - yHeight, yHeight, yHeight);
                    break;
                case System.Drawing.ContentAlignment.BottomCenter:
                    r = new Rectangle(yOffset.X, e.ClipRectangle.Bottom - yOffset.Y - yHeight, yHeight, yHeight);
                    break;
                case System.Drawing.ContentAlignment.BottomRight:
                    r = new Rectangle(e.ClipRectangle.Right - yOffset.X - yHeight, e.ClipRectangle.Bottom - yOffset.Y - yHeight, yHeight, yHeight);
                    break;

            }

            return r;
        }
        /// <summary>
        /// Uses the same Y as GetImageRect, so the text lines up with the image row. BottomLeft and
        /// BottomCenter start the text yHeight past the X offset, while BottomRight starts at the X
        /// offset and narrows the width by the offset and yHeight. Example with client right 200,
        /// offset (4,4) and height 16: BottomLeft gives X 20 and width 184, and BottomRight gives X
        /// 4 and width 180.
        /// </summary>
        static Rectangle GetTextRect(PaintEventArgs e, ContentAlignment yAlign, Point yOffset, int yHeight = 16)
        {
            Rectangle r = new Rectangle();
            switch (yAlign)
            {
                case System.Drawing.ContentAlignment.BottomLeft:
                    r = new Rectangle(yOffset.X + yHeight, e.ClipRectangle.Bottom - yOffset.Y - yHeight, e.ClipRectangle.Right - yHeight, yHeight);
                    break;
                case System.Drawing.ContentAlignment.BottomCenter:
                    r = new Rectangle(yOffset.X + yHeight, e.ClipRectangle.Bottom - yOffset.Y - yHeight, e.ClipRectangle.Right - yOffset.X - yHeight, yHeight);
                    break;
                case System.Drawing.ContentAlignment.BottomRight:
                    r = new Rectangle(yOffset.X, e.ClipRectangle.Bottom - yOffset.Y - yHeight, e.ClipRectangle.Right - yOffset.X - yHeight, yHeight);
                    break;

            }

            return r;
        }
    }
}
