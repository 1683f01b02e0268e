/*
 * Converts between System.Drawing colors, CIE XYZ and CIELAB, and measures the CIEDE2000
 * difference between two LAB values. A LABColor is built either from a Color, by going RGB → XYZ →
 * LAB with XYZ scaled to 0–100, or directly from L, a and b. ToRGB runs the reverse chain LAB →
 * XYZ → RGB and clamps the result to bytes. Both directions share the reference white Xn/Yn/Zn and
 * the delta threshold. The input step applies its matrix to the raw channel fractions, while the
 * output step applies sRGB gamma encoding after its matrix.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

// Translation des Colorimetrie Model CIELAB 1976

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Immutable value: the three components are written only by the constructors, and a default
    /// instance has L = a = b = 0.
    /// </summary>
    [Serializable()]
    public struct LABColor
    {
        /// <summary>
        /// Divides each channel by 255 and multiplies by a 3×3 matrix, giving X, Y and Z near 0–1.
        /// Pure white (255,255,255) gives about 0.9505, 1.0000 and 1.0888. The channel values enter
        /// the matrix linearly, without a transfer curve.
        /// </summary>
        public static void ConvertRGBToXYZ(Color yColor, out double yX, out double yY, out double yZ)
        {
            yX = 0.4124564 / 255 * yColor.R +
                 0.3575761 / 255 * yColor.G +
                 0.1804375 / 255 * yColor.B;
            yY = 0.2126729 / 255 * yColor.R +
                 0.7151522 / 255 * yColor.G +
                 0.0721750 / 255 * yColor.B;
            yZ = 0.0193339 / 255 * yColor.R +
                 0.1191920 / 255 * yColor.G +
                 0.9503041 / 255 * yColor.B;
        }

        public static void ConvertXYZToLAB(double yX, double yY, double yZ, out double yL, out double yA, out double yB)
        {
            // Cube root above (6/29)^3 ≈ 0.008856 and the straight line t/(3·delta²) + 4/29 below
            // it. Both pieces give 6/29 at the threshold, so f is continuous.
            double Function(double input)
            {
                if (input > deltaP3)
                {
                    return Math.Pow(input, 1d / 3d);
                }
                else
                {
                    return (input / 3d) / delta / delta + 4d / 29d;
                }
            }

            // Inputs are expected on the 0–100 scale of Xn/Yn/Zn. For white, Y/Yn = 1 gives f = 1
            // and L = 100, and equal ratios on all three axes give a = b = 0.
            yL = 116d * Function(yY / Yn) - 16d;
            yA = 500d * (Function(yX / Xn) - Function(yY / Yn));
            yB = 200d * (Function(yY / Yn) - Function(yZ / Zn));
        }

        public static void ConvertLABtoXYZ(double yL, double yA, double yB, out double yX, out double yY, out double yZ)
        {
            // Undoes ConvertXYZToLAB: it rebuilds f for each axis from L, a and b, then cubes it
            // above delta or inverts the linear segment below it. L = 100 with a = b = 0 gives fx
            // = fy = fz = 1, so X, Y and Z equal Xn, Yn and Zn.
            double fy = (yL + 16d) / 116d;
            double fx = fy + yA / 500d;
            double fz = fy - yB / 200d;
            double d = delta;

            yX = fx > d ? Xn * (fx * fx * fx) : (fx - 4d / 29d) * 3d * (d * d) * Xn;
            yY = fy > d ? Yn * (fy * fy * fy) : (fy - 4d / 29d) * 3d * (d * d) * Yn;
            yZ = fz > d ? Zn * (fz * fz * fz) : (fz - 4d / 29d) * 3d * (d * d) * Zn;
        }

        public static void ConvertXYZ2RGB(double yX, double yY, double yZ, out double yR, out double yG, out double yB)
        {
            // sRGB gamma encoding: linear below 0.0031308 and power 1/2.4 above it. Negative
            // values take the linear branch and stay negative.
            double Recalc(double wert)
            {
                if (wert <= 0.0031308)
                {
                    return 12.92 * wert;
                }
                else
                {
                    return 1.055 * Math.Pow(wert, 1 / 2.4) - 0.055;
                }
            }

            // Expects X, Y and Z on the 0–1 scale. Results outside 0–1 mean the color lies outside
            // the RGB range and are left for the caller to clamp.
            yR = yX * 3.241 - yY * 1.5374 - yZ * 0.4986;
            yG = -yX * 0.9692 + yY * 1.876 - yZ * 0.0416;
            yB = yX * 0.0556 - yY * 0.204 + yZ * 1.057;

            yR = Recalc(yR);
            yG = Recalc(yG);
            yB = Recalc(yB);
        }

        private const double Pi = 3.14159265358979323846;                 // M_PI;
        private const double Pi2 = 2 * 3.14159265358979323846;
        /// <summary>
        /// Weighting factors of the CIEDE2000 formula; all are 1, so lightness, chroma and hue
        /// differences count equally.
        /// </summary>
        private const double kL = 1;
        private const double kC = 1;
        private const double kH = 1;
        /// <summary>
        /// Reference white on the 0–100 scale, used to normalize X, Y and Z in both conversion
        /// directions.
        /// </summary>
        private const double Xn = 95.048900000000003;
        private const double Yn = 100;
        private const double Zn = 108.884;
        private const double delta = 6.0 / 29.0;
        private const double deltaP3 = delta * delta * delta;

        public LABColor(Color yColor)
        {
            ConvertRGBToXYZ(yColor, out double x, out double y, out double z);
            // Scaled by 100 because ConvertXYZToLAB divides by Xn/Yn/Zn, which are on the 0–100
            // scale.
            ConvertXYZToLAB(x * 100d, y * 100d, z * 100d, out _l, out _a, out _b);
        }

        public LABColor(double yL, double yA, double yB)
        {
            _l = yL;
            _a = yA;
            _b = yB;
        }

        private double _l;
        private double _a;
        private double _b;

        public double L
        {
            get { return _l; }
        }

        public double A
        {
            get { return _a; }
        }

        public double B
        {
            get { return _b; }
        }

        /// <summary>
        /// CIEDE2000 difference: it is 0 for identical colors and grows with perceived difference.
        /// Hue angles are in radians throughout and are converted to degrees only for delta_theta.
        /// </summary>
        public double DE00(LABColor yColor)
        {
            double C = (Math.Sqrt(_a * _a + _b * _b) + Math.Sqrt(yColor.A * yColor.A + yColor.B * yColor.B)) / 2;
            // G boosts a* for low-chroma colors. A mean chroma of 0 gives G = 0.5, a mean chroma
            // of 25 gives G ≈ 0.146, and very high chroma drives G toward 0.
            double G = 0.5 * (1.0 - Math.Sqrt(Math.Pow(C, 7) / (Math.Pow(C, 7) + Math.Pow(25.0, 7))));

            double a1_strich = (1 + G) * _a;
            double a2_strich = (1 + G) * yColor.A;

            double C1_strich = Math.Sqrt(a1_strich * a1_strich + _b * _b);
            double C2_strich = Math.Sqrt(a2_strich * a2_strich + yColor.B * yColor.B);

            double h1_strich = 0;
            // Hue is left at 0 for a neutral color where a' and b are both zero; otherwise the
            // Atan2 result is shifted into 0..2π.
            if ((Math.Abs(a1_strich) + Math.Abs(_b)) > double.Epsilon)
            {
                h1_strich = Math.Atan2(_b, a1_strich);
                if (h1_strich < 0.0)
                {
                    h1_strich += Pi2;
                }
            }

            double h2_strich = 0;
            if ((Math.Abs(a2_strich) + Math.Abs(yColor.B)) > double.Epsilon)
            {
                h2_strich = Math.Atan2(yColor.B, a2_strich);
                if (h2_strich < 0.0)
                {
                    h2_strich += Pi2;
                }
            }

            double delta_L_strich = yColor.L - _l;
            double delta_C_strich = C2_strich - C1_strich;
            double delta_h_strich = 0.0;
            // x is zero when either color has no chroma; then all three branches are skipped and
            // the hue difference stays 0.
            double x = Math.Abs(C1_strich * C2_strich);
            if ((x > double.Epsilon) &&
                (Math.Abs(h1_strich - h2_strich) <= Pi))
            {
                delta_h_strich = h2_strich - h1_strich;
            }
            else if ((x > double.Epsilon) &&
                    (h2_strich - h1_strich > Pi))
            {
                // Takes the short way round the circle: h1 = 350° and h2 = 10° give −340°, which
                // is adjusted by 360° to 20°.
                delta_h_strich = h2_strich - h1_strich - Pi2;
            }
            else if ((x > double.Epsilon) &&
                    (h2_strich - h1_strich < (-Pi)))
            {
                delta_h_strich = h2_strich - h1_strich + Pi2;
            }

            double delta_H_strich = 2.0 * Math.Sqrt(C1_strich * C2_strich) * Math.Sin(delta_h_strich / 2.0);

            double L_strich = (_l + yColor.L) / 2.0;
            double C_strich = (C1_strich + C2_strich) / 2.0;
            double h_strich = 0;
            // The mean hue wraps as well: for h1 = 350° and h2 = 10°, the difference exceeds π and
            // the sum equals 2π, so the last wrapping branch yields 0°.
            if ((x > double.Epsilon) &&
                (Math.Abs(h1_strich - h2_strich) <= Pi))
            {
                h_strich = 0.5 * (h1_strich + h2_strich);
            }
            else if ((x > double.Epsilon) &&
                    (Math.Abs(h1_strich - h2_strich) > Pi) &&
                    (h1_strich + h2_strich < Pi2))
            {
                h_strich = 0.5 * (h1_strich + h2_strich + Pi2);
            }
            else if ((x > double.Epsilon) &&
                    (Math.Abs(h1_strich - h2_strich) > Pi) &&
                    (h1_strich + h2_strich >= Pi2))
            {
                h_strich = 0.5 * (h1_strich + h2_strich - Pi2);
            }
            else if (x <= double.Epsilon)
            {
                // With one hue forced to 0, the sum is simply the other hue.
                h_strich = h1_strich + h2_strich;
            }

            // The offsets are 30°, 6° and 63°, written in radians.
            double T = 1.0 - 0.17 * Math.Cos(h_strich - Pi / 6.0) +
                             0.24 * Math.Cos(2.0 * h_strich) +
                             0.32 * Math.Cos(3.0 * h_strich + Pi / 30.0) -
                             0.2 * Math.Cos(4.0 * h_strich - 63.0 * Pi / 180.0);
            // h is turned into degrees for this Gaussian centered on 275° with width 25°;
            // delta_theta peaks at 30° (π/6).
            double delta_theta = Pi / 6.0 * Math.Exp(-Math.Pow(((h_strich / Pi2 * 360.0) - 275.0) / 25.0, 2));
            double R_C = 2.0 * Math.Sqrt(Math.Pow(C_strich, 7.0) / (Math.Pow(C_strich, 7.0) + Math.Pow(25.0, 7.0)));
            double L_strich2 = (L_strich - 50.0) * (L_strich - 50.0);
            double S_L = 1.0 + 0.015 * L_strich2 / Math.Sqrt(20.0 + L_strich2);
            double S_C = 1.0 + 0.045 * C_strich;
            double S_H = 1.0 + 0.015 * C_strich * T;
            // Rotation term that couples the chroma and hue differences; it matters mainly near
            // hue 275°, where delta_theta is largest.
            double R_T = -Math.Sin(2.0 * delta_theta) * R_C;

            return Math.Sqrt(Math.Pow(delta_L_strich / (kL * S_L), 2.0) +
                             Math.Pow(delta_C_strich / (kC * S_C), 2.0) +
                             Math.Pow(delta_H_strich / (kH * S_H), 2.0) +
                             R_T * delta_C_strich / (kC * S_C) * delta_H_strich / (kH * S_H));
        }

        public Color ToRGB()
        {
            // Clamps to 0–255 and truncates, so 254.9 becomes 254.
            int InByteRange(double yWert)
            {
                if (yWert <= 0)
                {
                    return 0;
                }
                if (yWert >= 255)
                {
                    return 255;
                }
                return (int)(yWert);
            }

            ConvertLABtoXYZ(_l, _a, _b, out double x, out double y, out double z);
            // Divides back to the 0–1 scale that ConvertXYZ2RGB expects, mirroring the ×100 in the
            // Color constructor.
            ConvertXYZ2RGB(x / 100d, y / 100d, z / 100d, out double r, out double g, out double b);
            return Color.FromArgb(InByteRange(r * 255), InByteRange(g * 255), InByteRange(b * 255));
        }
    }
}
