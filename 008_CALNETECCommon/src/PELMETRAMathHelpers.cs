/*
 * Extension and static helpers for rounding, numeric conversion, clamping and range tests.
 * Rounding delegates to DataHelpers.Round. Each conversion wraps a Convert call and returns the
 * caller's default when Convert throws, for example on overflow or NaN. Max and Min take one
 * required value and any number of further values.
 */
using System;
using System.Linq;

namespace CALNETEC.Common
{
    public static class PELMETRAMathHelpers
    {
        /// <summary>
        /// The raw difference is rounded afterwards, so for 0.3 minus 0.1 the value
        /// 0.19999999999999998 is passed to DataHelpers.Round with the given digits.
        /// </summary>
        public static double E2XSubtract(this double value, double subtrahend, int digits)
        {
            return (value - subtrahend).E2XRound(digits);
        }

        public static double E2XRound(this double value, int digits)
        {
            return DataHelpers.Round(value, digits);
        }

        public static decimal E2XRound(this decimal value, int digits)
        {
            return DataHelpers.Round(value, digits);
        }

        /// <summary>
        /// Convert.ToDecimal throws for NaN, infinity or magnitudes beyond the decimal range, and
        /// those cases return yDefault.
        /// </summary>
        public static decimal E2XToDecimal(this double d, decimal yDefault = 0)
        {
            decimal retVal = yDefault;
            try
            {
                retVal = Convert.ToDecimal(d);
            }
            catch { }

            return retVal;
        }

        public static decimal PELMETRAToDecimal(this int i, decimal yDefault = 0)
        {
            decimal retVal = yDefault;
            try
            {
                retVal = Convert.ToDecimal(i);
            }
            catch { }

            return retVal;
        }

        public static double E2XToDouble(this double d, double yDefault = 0)
        {
            double retVal = yDefault;
            try
            {
                retVal = Convert.ToDouble(d);
            }
            catch { }

            return retVal;
        }

        public static double E2XToDouble(this int i, double yDefault = 0)
        {
            double retVal = yDefault;
            try
            {
                retVal = Convert.ToDouble(i);
            }
            catch { }

            return retVal;
        }

        /// <summary>
        /// Convert.ToInt32 rounds half to even, so 2.5 gives 2 and 3.5 gives 4. NaN or values
        /// outside the int range return yDefault.
        /// </summary>
        public static int E2XToInt(this double d, int yDefault = 0)
        {
            int retVal = yDefault;
            try
            {
                retVal = Convert.ToInt32(d);
            }
            catch { }

            return retVal;
        }

        public static int E2XToInt(this float f, int yDefault = 0)
        {
            int retVal = yDefault;
            try
            {
                retVal = Convert.ToInt32(f);
            }
            catch { }

            return retVal;
        }

        /// <summary>
        /// A long outside the int range returns yDefault instead of throwing, so 3,000,000,000
        /// gives 0 by default.
        /// </summary>
        public static int E2XToInt(this long l, int yDefault = 0)
        {
            int retVal = yDefault;
            try
            {
                retVal = Convert.ToInt32(l);
            }
            catch { }

            return retVal;
        }

        public static int E2XToInt(this decimal d, int yDefault = 0)
        {
            int retVal = yDefault;
            try
            {
                retVal = Convert.ToInt32(d);
            }
            catch { }

            return retVal;
        }

        /// <summary>
        /// Min is applied before Max, so reversed bounds return min. Value 5 with min 10 and max 3
        /// gives Min(3, 5) = 3, then Max(10, 3) = 10.
        /// </summary>
        public static int E2XMinMax(this int value, int min, int max)
        {
            return Math.Max(min, Math.Min(max, value));
        }
        public static decimal E2XMinMax(this decimal value, decimal min, decimal max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Both bounds are inclusive, and reversed bounds always give false, even for a value lying
        /// between them.
        /// </summary>
        public static bool E2XBetween(this int value, int min, int max)
        {
            return (max >= min && value >= min && value <= max);
        }

        public static bool E2XBetween(this decimal value, decimal min, decimal max)
        {
            return (max >= min && value >= min && value <= max);
        }

        /// <summary>
        /// With no extra values the first value is returned unchanged; ties keep the earlier value.
        /// </summary>
        public static int Max(int yValue, params int[] yValues)
        {
            int result = yValue;
            foreach (int i in yValues)
            {
                if (i > result)
                    result = i;
            }
            return result;
        }

        public static int Min(int yValue, params int[] yValues)
        {
            int result = yValue;
            foreach (int i in yValues)
            {
                if (i < result)
                    result = i;
            }
            return result;
        }
    }
}
