using System;
using System.Drawing;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Rectangle, point and size arithmetic of the PELMETRA drawing code (same rules as the
    /// helpers of PELMETRADrawingArea): Shrink cuts from the right and bottom, Strech grows there,
    /// ShiftShrink moves the top-left corner and keeps the right and bottom edges, Implode takes
    /// the amount off both sides.
    /// </summary>
    public static class PELMETRADrawingExtensions
    {
        public static Rectangle Shrink(this Rectangle r, int yAmount)
        {
            return Shrink(r, yAmount, yAmount);
        }

        public static Rectangle Shrink(this Rectangle r, int yWidth, int yHeight)
        {
            return new Rectangle(r.Location, new Size(r.Width - Math.Abs(yWidth), r.Height - Math.Abs(yHeight)));
        }

        public static Size Shrink(this Size s, Size yBy)
        {
            return new Size(s.Width - Math.Abs(yBy.Width), s.Height - Math.Abs(yBy.Height));
        }

        /// <summary>
        /// Takes x off the left and the right and y off the top and the bottom.
        /// </summary>
        public static Rectangle Implode(this Rectangle r, int x, int y)
        {
            return new Rectangle(r.X + x, r.Y + y, r.Width - 2 * x, r.Height - 2 * y);
        }

        public static Rectangle ShiftShrink(this Rectangle r, int x, int y)
        {
            return new Rectangle(r.X + x, r.Y + y, r.Width - x, r.Height - y);
        }

        public static Rectangle ShiftShrink(this Rectangle r, Point p)
        {
            return ShiftShrink(r, p.X, p.Y);
        }

        public static Rectangle Shift(this Rectangle r, int x, int y)
        {
            return new Rectangle(r.X + x, r.Y + y, r.Width, r.Height);
        }

        public static Rectangle Shift(this Rectangle r, Point p)
        {
            return Shift(r, p.X, p.Y);
        }

        public static Rectangle Shift(this Rectangle r, Size s)
        {
            return Shift(r, s.Width, s.Height);
        }

        public static Point Shift(this Point p, int x, int y)
        {
            return new Point(p.X + x, p.Y + y);
        }

        public static Point Shift(this Point p, Point yBy)
        {
            return Shift(p, yBy.X, yBy.Y);
        }

        public static Point Shift(this Point p, Size yBy)
        {
            return Shift(p, yBy.Width, yBy.Height);
        }

        public static Rectangle Strech(this Rectangle r, Size s)
        {
            return new Rectangle(r.Location, new Size(r.Width + Math.Abs(s.Width), r.Height + Math.Abs(s.Height)));
        }

        /// <summary>
        /// The y of the last pixel row inside the rectangle (Bottom is the first row below it).
        /// </summary>
        public static int BottomY(this Rectangle r)
        {
            return r.Bottom - 1;
        }
    }
}
