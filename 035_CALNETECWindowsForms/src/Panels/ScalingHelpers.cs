using System;
using System.Drawing;

namespace CALNETEC.Common
{
    /// <summary>
    /// Scales sizes kept by controls themselves, rounding as WinForms does when it scales a
    /// control's bounds.
    /// </summary>
    public static class ScalingHelpers
    {
        public static int Scale(int yValue, float yFactor)
        {
            return (int)Math.Round(yValue * yFactor);
        }

        public static Size Scale(Size ySize, SizeF yFactor)
        {
            return new Size(Scale(ySize.Width, yFactor.Width), Scale(ySize.Height, yFactor.Height));
        }
    }
}
