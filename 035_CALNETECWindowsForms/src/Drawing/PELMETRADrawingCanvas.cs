/*
 * Wraps a control and a Graphics so code can draw rectangles, images and text placed by a
 * ContentAlignment and an offset relative to the control's size. PELMETRADrawingHelper works out
 * each rectangle from the width and height of the control's Bounds. Drawing then goes to
 * PELMETRAGraphics or TextRenderer on the Graphics held by the base context. CreateCanvas makes a
 * canvas that creates and owns its own Graphics. The public constructors borrow one, for example
 * from a Paint event, and only the owned Graphics is disposed in Dispose.
 */
using CALNETEC.Windows.Forms.Drawing;
using CALNETEC.Windows.Forms.Images;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Drawing
{
    public class PELMETRADrawingCanvas : PELMETRADrawingContext, IDisposable
    {

        /// <summary>
        /// Use this outside a Paint handler: the canvas gets its Graphics from the control and must
        /// be disposed to release it.
        /// </summary>
        public static PELMETRADrawingCanvas CreateCanvas(Control yControl)
        {
            return new PELMETRADrawingCanvas(yControl);
        }
        /// <summary>
        /// Set only by the private constructor, so it is non-null only when the canvas owns its
        /// Graphics.
        /// </summary>
        private Graphics _localGraphics = null;
        Rectangle _clipRectangle = Rectangle.Empty;

        private PELMETRADrawingCanvas(Control yControl)
            : base(yControl, null)
        {
            // The base is given null first and the created Graphics is installed afterwards with
            // SetGraphics, because the base constructor runs before this body can create it.
            _localGraphics = yControl.CreateGraphics(); 
            SetGraphics(_localGraphics);
        }
        /// <summary>
        /// The owned Graphics is disposed before base.Dispose clears the shared references; a
        /// borrowed Graphics is left to whoever supplied it.
        /// </summary>
        public override void Dispose()
        {
            if (_localGraphics != null)
            {
                _localGraphics.Dispose();
            }
            _localGraphics = null;
            base.Dispose();
        }

        /// <summary>
        /// Takes the Graphics and the clip area from a Paint event; that Graphics stays owned by
        /// the event and is not disposed here.
        /// </summary>
        public PELMETRADrawingCanvas(Control yControl, PaintEventArgs e)
            : this(yControl, e.Graphics, e.ClipRectangle)
        {
        }
        /// <summary>
        /// Uses the whole client area as the clip rectangle.
        /// </summary>
        public PELMETRADrawingCanvas(Control yControl, Graphics yGraphics)
            : this(yControl, yGraphics, yControl.ClientRectangle)
        {

        }


        public PELMETRADrawingCanvas(Control yControl, Graphics yGraphics, Rectangle yClipRectangle)
            : base(yControl, yGraphics)
        {
            _clipRectangle = yClipRectangle;
        }

        public void FillRect(Rectangle r, Color bg)
        {
            PELMETRAGraphics.FillRectangle(Graphics, bg, r);
        }
        public void DrawRect(Rectangle r, Color fc)
        {
            PELMETRAGraphics.DrawRectangle(Graphics, fc, r);
        }

        /// <summary>
        /// Draws the same outline as DrawRect.
        /// </summary>
        public void DrawFrame(Rectangle r, Color fc)
        {
            PELMETRAGraphics.DrawRectangle(Graphics, fc, r);
        }

        public void FillFrame(Rectangle r, Color bg, Color fc)
        {
            PELMETRAGraphics.FillRectangle(Graphics, bg, fc, r);
        }

        /// <summary>
        /// Draws an image with its text beside it at a corner of the control. A null colour pair
        /// falls back to the control's colours, and a zero height becomes the image size. Only the
        /// four corner alignments draw anything; for any other alignment the method returns without
        /// drawing.
        /// </summary>
        public void DrawImageAndText(ContentAlignment yAlign, Point yOffset, string yImageKeyName, string yText, PELMETRAColorPair yColor = null, bool yPreferLargeImage = false, int yHeight = 0)
        {
            if( yColor == null)
            {
                yColor = new PELMETRAColorPair(ForeColor, BackColor);
            }
            if( yHeight == 0)
            {
                yHeight = yPreferLargeImage ? 32 : 16;
            }

            // Example with a 200-wide control, offset (4,4) and a small image: the image takes
            // (4,4,16,16), the text origin moves to X 20, width -1 becomes 200 - 20 = 180, and the
            // text rectangle is (20,4,180,16), as tall as the image.
            if ( yAlign == ContentAlignment.TopLeft || yAlign == ContentAlignment.BottomLeft)
            {
                var yImgRect = DrawImage(yAlign, yOffset, yImageKeyName, yPreferLargeImage);
                var TextOrigin = yOffset.Shift(yImgRect.Width, 0);
                var textrect = GetRect(yAlign, TextOrigin, -1, yImgRect.Height);
                DrawText(textrect, yText, yColor.ForeColor, yColor.BackColor, TextFormatFlags.Default);
            }
            else if (yAlign == ContentAlignment.TopRight || yAlign == ContentAlignment.BottomRight)
            {
                // Same example with TopRight: the image lands at X 200 - 16 - 4 = 180, while the
                // text gets offset 20, width 180 and X 200 - 180 - 20 = 0. The Right flag pushes
                // the text against X 180. Here the rectangle height is yHeight rather than the
                // image height.
                var yImgRect = DrawImage(yAlign, yOffset, yImageKeyName, yPreferLargeImage);
                var TextOrigin = yOffset;
                // Right offsets count in from the right edge, so adding the image width makes the
                // text end where the image begins.
                var textrect = GetRect(yAlign, TextOrigin.Shift(yImgRect.Width, 0), -1, yHeight);
                var tflags = PELMETRADrawingHelper.GetTextFlags(yAlign);
                DrawText(textrect, yText, yColor.ForeColor, yColor.BackColor, tflags);
            }

        }

        /// <summary>
        /// Places a square of 32 or 16 pixels by alignment and offset, draws the image in it and
        /// returns that square so callers can lay out text next to it. A 32x32 image is looked up
        /// first when preferred. If none is found, or a small one was asked for,
        /// ImageListStatifier.GetEnsuredImage supplies it.
        /// </summary>
        public Rectangle DrawImage(ContentAlignment yAlign, Point yOffset, string yImageKeyName, bool yPreferLargeImage = false)
        {
            var imgheight = yPreferLargeImage ? 32 : 16;
            var imgedct = GetImageRect(yAlign, yOffset, imgheight);

            var image = yPreferLargeImage ? PELMETRAImageListStatifier.GetImage32x32(yImageKeyName) : null;
            if (image == null)
            {
                if (yPreferLargeImage)
                {
                    // hårdkurvlösning för uppskalning
                    image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
                }
                else
                {
                    image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
                }
            }

            PELMETRAGraphics.DrawImageUnscaled(Graphics, image, imgedct);
            return imgedct;
        }


        /// <summary>
        /// Measures the text, places the measured rectangle, draws it in the control's colours and
        /// returns the rectangle for further layout. A height of zero or less keeps the measured
        /// height.
        /// </summary>
        public Rectangle DrawText(ContentAlignment yAlign, Point yOffset, string yText, int yHeight = -1, TextFormatFlags fmt = TextFormatFlags.Default)
        {
            var txrect = GetTextRect(yAlign, yOffset, yText, yHeight, fmt);
            DrawText(txrect, yText, ForeColor, BackColor, fmt);
            return txrect;
        }
        public Rectangle DrawText(ContentAlignment yAlign, Point yOffset, string yText, PELMETRAColorPair yCP, int yHeight = -1, TextFormatFlags fmt = TextFormatFlags.Default)
        {
            var txrect = GetTextRect(yAlign, yOffset, yText, yHeight, fmt);
            DrawText(txrect, yText, yCP.ForeColor, yCP.BackColor, fmt);
            return txrect;
        }

        public void DrawText(Rectangle r, string yText, TextFormatFlags fmt = TextFormatFlags.Default)
        {
            TextRenderer.DrawText(Graphics, yText, Font, r, ForeColor, BackColor, fmt);
        }
        public void DrawText(Rectangle r, string yText, Color fg, Color bg, TextFormatFlags fmt = TextFormatFlags.Default)
        {
            TextRenderer.DrawText(Graphics, yText, Font, r, fg, bg, fmt);
        }

        /// <summary>
        /// The measurement is constrained to the control's size.
        /// </summary>
        public Size MeasureText(string yText, TextFormatFlags fmt = TextFormatFlags.Default)
        {
            return TextRenderer.MeasureText(yText, Font, Bounds.Size, fmt);
        }

        public Rectangle GetTextRect(ContentAlignment yAlign, Point yOffset, string yText, int yHeight = -1, TextFormatFlags fmt = TextFormatFlags.Default)
        {
            return PELMETRADrawingHelper.GetTextRectangle(Bounds, yAlign, yOffset, yText, Font, yHeight, fmt);
        }
        public Rectangle GetImageRect(ContentAlignment yAlign, Point yOffset, int yWidthxHeight = 16)
        {
            return PELMETRADrawingHelper.GetImageRectangle(Bounds, yAlign, yOffset, yWidthxHeight);
        }
        public Rectangle GetRect(ContentAlignment yAlign, Point yOffset, int yWidth, int yHeight)
        {
            return PELMETRADrawingHelper.GetRectangle(Bounds, yAlign, yOffset, yWidth, yHeight);
        }

        /// <summary>
        /// Returns the padding sides that match the alignment, ready to pass as an offset to the
        /// placement methods. Right and bottom offsets are counted in from those edges.
        /// </summary>
        public Point GetOffsetFromPadding(ContentAlignment yAlign)
        {
            return PELMETRADrawingHelper.GetOffset(Control.Padding, yAlign);
        }

        public Point GetOffsetFromPadding(ContentAlignment yAlign, Point yAddOffset)
        {
            return PELMETRADrawingHelper.GetOffset(Control.Padding, yAlign).Shift(yAddOffset);
        }
    }
}
