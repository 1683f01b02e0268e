using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Colors
{
    /// <summary>
    /// Color lists, color texts, the color clipboard format and the colors a control really
    /// shows.
    /// </summary>
    public static class PELMETRAColorHelpers
    {
        /// <summary>
        /// Clipboard format under which a color is stored as the Color object itself.
        /// </summary>
        private static readonly string CLIPBOARD_FORMAT_COLOR = typeof(Color).FullName;

        /// <summary>
        /// Every member of KnownColor as a color, ordered by <see cref="PELMETRAColorSorter"/>.
        /// </summary>
        public static Color[] GetKnownColors(PELMETRAColorSortOrder ySortOrder)
        {
            List<Color> colors = new List<Color>();
            foreach (KnownColor known in Enum.GetValues(typeof(KnownColor)))
            {
                colors.Add(Color.FromKnownColor(known));
            }
            colors.Sort(new PELMETRAColorSorter(ySortOrder));
            return colors.ToArray();
        }

        /// <summary>
        /// ARGB as eight hex digits, e.g. #FFFF0000 for red.
        /// </summary>
        public static string FmtARGBx(this Color yColor)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", yColor.A, yColor.R, yColor.G, yColor.B);
        }

        /// <summary>
        /// The name followed by the hex ARGB for named colors, only the hex ARGB otherwise, and
        /// "Empty" for Color.Empty.
        /// </summary>
        public static string FmtNARGBx(this Color yColor)
        {
            if (yColor.IsEmpty)
                return "Empty";
            if (yColor.IsNamedColor)
                return yColor.Name + " " + FmtARGBx(yColor);
            return FmtARGBx(yColor);
        }

        /// <summary>
        /// Three lines: the name, the decimal ARGB parts and hue, saturation and brightness.
        /// </summary>
        public static string FmtName_ARGB_HSB(this Color yColor)
        {
            string name = yColor.IsEmpty ? "Empty" : (yColor.IsNamedColor ? yColor.Name : FmtARGBx(yColor));
            return name + "\r\nARGB: " + yColor.FmtARGB() + "\r\nHSB: " + yColor.FmtHSB();
        }

        /// <summary>
        /// The decimal ARGB parts, e.g. "255, 255, 0, 0" for red.
        /// </summary>
        public static string FmtARGB(this Color yColor)
        {
            return string.Format("{0}, {1}, {2}, {3}", yColor.A, yColor.R, yColor.G, yColor.B);
        }

        /// <summary>
        /// Hue in degrees, saturation and brightness in percent, e.g. "0, 100%, 50%" for red.
        /// </summary>
        public static string FmtHSB(this Color yColor)
        {
            return string.Format("{0:0}, {1:0}%, {2:0}%", yColor.GetHue(), yColor.GetSaturation() * 100f, yColor.GetBrightness() * 100f);
        }

        /// <summary>
        /// The colour as C# source text; the alpha part is written only when the colour is not
        /// opaque.
        /// </summary>
        public static string FmtRGB4Coding(this Color yColor)
        {
            if (yColor.A == 255)
                return string.Format("Color.FromArgb({0}, {1}, {2})", yColor.R, yColor.G, yColor.B);
            return string.Format("Color.FromArgb({0}, {1}, {2}, {3})", yColor.A, yColor.R, yColor.G, yColor.B);
        }

        /// <summary>
        /// The name, marked as system or known colour; yNoNameText for a colour without a name.
        /// </summary>
        public static string FmtNameFull(this Color yColor, string yNoNameText)
        {
            if (yColor.IsSystemColor)
                return yColor.Name + " (SystemColor)";
            if (yColor.IsKnownColor)
                return yColor.Name + " (KnownColor)";
            if (yColor.IsNamedColor)
                return yColor.Name;
            return yNoNameText;
        }

        /// <summary>
        /// The first non-system known colour with the same ARGB value, or the colour itself when
        /// there is none.
        /// </summary>
        public static Color TryGetKnownColor(this Color yColor)
        {
            if (yColor.IsKnownColor)
                return yColor;
            int argb = yColor.ToArgb();
            foreach (KnownColor known in Enum.GetValues(typeof(KnownColor)))
            {
                Color c = Color.FromKnownColor(known);
                if (!c.IsSystemColor && c.ToArgb() == argb)
                    return c;
            }
            return yColor;
        }

        /// <summary>
        /// Black or white, whichever has the higher contrast ratio to the colour by relative
        /// luminance.
        /// </summary>
        public static Color GetMaximumLuminanceContrastColor(this Color yColor)
        {
            double luminance = 0.2126 * XLinear(yColor.R) + 0.7152 * XLinear(yColor.G) + 0.0722 * XLinear(yColor.B);
            double contrastToBlack = (luminance + 0.05) / 0.05;
            double contrastToWhite = 1.05 / (luminance + 0.05);
            return contrastToBlack >= contrastToWhite ? Color.Black : Color.White;
        }

        private static double XLinear(byte yChannel)
        {
            double c = yChannel / 255.0;
            return c <= 0.03928 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4);
        }

        /// <summary>
        /// The colour of the screen pixel at the point.
        /// </summary>
        public static Color GetColorAt(this Point yScreenPoint)
        {
            using (Bitmap bmp = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.CopyFromScreen(yScreenPoint, Point.Empty, new Size(1, 1));
                }
                return bmp.GetPixel(0, 0);
            }
        }

        public static void ClipboardSetColor(Color yColor)
        {
            DataObject data = new DataObject();
            data.SetData(CLIPBOARD_FORMAT_COLOR, yColor);
            data.SetText(FmtNARGBx(yColor));
            Clipboard.SetDataObject(data, true);
        }

        public static bool ClipboardContainsColor()
        {
            return Clipboard.ContainsData(CLIPBOARD_FORMAT_COLOR);
        }

        /// <summary>
        /// Color.Empty when the clipboard holds no color.
        /// </summary>
        public static Color ClipboardGetColor()
        {
            object data = Clipboard.GetData(CLIPBOARD_FORMAT_COLOR);
            if (data is Color)
                return (Color)data;
            return Color.Empty;
        }

        /// <summary>
        /// The back color the control shows: a transparent or empty back color is taken from the
        /// nearest parent that has one of its own.
        /// </summary>
        public static Color PELMETRABackColorEffective(Control yControl)
        {
            Control c = yControl;
            while (c.Parent != null && (c.BackColor.IsEmpty || c.BackColor.A == 0))
            {
                c = c.Parent;
            }
            return c.BackColor;
        }

        /// <summary>
        /// The fore color the control shows: a transparent or empty fore color is taken from the
        /// nearest parent that has one of its own.
        /// </summary>
        public static Color PELMETRAForeColorEffective(Control yControl)
        {
            Control c = yControl;
            while (c.Parent != null && (c.ForeColor.IsEmpty || c.ForeColor.A == 0))
            {
                c = c.Parent;
            }
            return c.ForeColor;
        }
    }
}
