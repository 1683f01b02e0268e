/*
 * Turns dates, times, time spans, numbers, file sizes and bit patterns into display text, and
 * parses some of that text back. Dates use the dd.MM.yyyy pattern, and day counts are labelled
 * "Tag" or "Tage". Overloads with fewer parameters chain to the fullest one. Methods ending in Z
 * return a caller-given empty text (mostly "" by default) for a zero or minimum input, and
 * otherwise delegate to the plain formatter. The TryParse methods use
 * EngineThread.CurrentThread.CurrentCulture and report blank input as success with a zero or
 * minimum value.
 */
using System;
using System.Linq;
using System.Text;

namespace CALNETEC.Common
{
    public static class PELMETRAFormatHelpers
    {
        public static string DateFormatted(DateTime yDate)
        {
            return DateFormatted(yDate, false);
        }

        /// <summary>
        /// Produces day, month and four-digit year as eight digits, an underscore, then 24-hour
        /// time as six digits with no separators.
        /// </summary>
        public static string DateTimeForFilename(DateTime yDate)
        {
            return string.Format("{0:ddMMyyyy_HHmmss}", yDate);
        }

        public static string DateFormattedZ(DateTime yDate)
        {
            return DateFormattedZ(yDate, false, "");
        }

        /// <summary>
        /// The day name comes from the "ddd" specifier, so its abbreviation follows the current
        /// culture, and it is appended in parentheses after the date.
        /// </summary>
        public static string DateFormatted(DateTime yDate, bool yDayOfWeek)
        {
            string normalResult;

            normalResult = yDate.ToString("dd.MM.yyyy");

            if (yDayOfWeek)
                normalResult += $" ({yDate:ddd})";

            return normalResult;
        }

        /// <summary>
        /// Blank text succeeds with MinValue and yHadDate true. Otherwise it tries date only, then
        /// date with time, then time only. With a time-only match, TryParseExact fills in the
        /// current date, and yHadDate false marks that part as not entered.
        /// </summary>
        public static bool TryParseDateFormatted(string yText, out DateTime yWert, out bool yHadDate, out bool yHadTime)
        {
            if (yText.IsNullOrEmptyTrimmed())
            {
                yWert = DateTime.MinValue;
                yHadTime = false;
                yHadDate = true;
                return true;
            }

            if (DateTime.TryParseExact(yText, "dd.MM.yyyy", EngineThread.CurrentThread.CurrentCulture, System.Globalization.DateTimeStyles.AllowWhiteSpaces | System.Globalization.DateTimeStyles.AssumeLocal, out yWert))
            {
                yHadTime = false;
                yHadDate = true;
                return true;
            }

            // Seconds are optional, so both "dd.MM.yyyy HH:mm:ss" and "dd.MM.yyyy HH:mm" count as
            // having a time.
            if (DateTime.TryParseExact(yText, new string[] { "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy HH:mm" }, EngineThread.CurrentThread.CurrentCulture, System.Globalization.DateTimeStyles.AllowWhiteSpaces | System.Globalization.DateTimeStyles.AssumeLocal, out yWert))
            {
                yHadTime = true;
                yHadDate = true;
                return true;
            }
            if (DateTime.TryParseExact(yText, new string[] { "HH:mm:ss", "HH:mm" }, EngineThread.CurrentThread.CurrentCulture, System.Globalization.DateTimeStyles.AllowWhiteSpaces | System.Globalization.DateTimeStyles.AssumeLocal, out yWert))
            {
                yHadTime = true;
                yHadDate = false;
                return true;
            }

            yWert = DateTime.MinValue;
            yHadTime = false;
            yHadDate = false;
            return false;
        }

        public static string DateFormattedZ(DateTime yDate, bool yDayOfWeek)
        {
            return DateFormattedZ(yDate, yDayOfWeek, "");
        }
        public static string DateFormattedZ(DateTime yDate, bool yDayOfWeek, string yEmptyValue)
        {
            // Only the date part is compared, so any value on the MinValue day counts as empty,
            // even with a time of day.
            if (yDate.Date > DateTime.MinValue.Date)
                return DateFormatted(yDate, yDayOfWeek);
            else
                return yEmptyValue;
        }

        public static string TimeFormatted(DateTime yDate, bool yShowSeconds)
        {
            if (yShowSeconds)
                return yDate.ToString("HH:mm:ss");
            else
                return yDate.ToString("HH:mm");
        }

        /// <summary>
        /// A value at exactly midnight yields "", so a date carrying no time shows no time text.
        /// </summary>
        public static string TimeFormattedZ(DateTime yDate, bool yShowSeconds)
        {
            if (yDate.TimeOfDay.TotalSeconds > 0)
                return TimeFormatted(yDate, yShowSeconds);
            else
                return "";
        }

        public static string DateTimeFormatted(DateTime yDate, bool yShowSeconds)
        {
            return DateFormatted(yDate, false) + " " + TimeFormatted(yDate, yShowSeconds);
        }

        public static string DateTimeFormatted(DateTime yDate, bool yDayOfWeek, bool yShowSeconds)
        {
            return DateFormatted(yDate, yDayOfWeek) + " " + TimeFormatted(yDate, yShowSeconds);
        }

        public static string DateTimeFormattedZ(DateTime yDate, bool yDayOfWeek, bool yShowSeconds)
        {
            return DateTimeFormattedZ(yDate, yDayOfWeek, yShowSeconds, "");
        }
        public static string DateTimeFormattedZ(DateTime yDate, bool yDayOfWeek, bool yShowSeconds, string yEmptyValue)
        {
            // Comparing yDate.Date with DateTime.MinValue treats every moment on the MinValue day
            // as empty, like DateFormattedZ.
            if (yDate.Date != DateTime.MinValue)
                return DateFormatted(yDate, yDayOfWeek) + " " + TimeFormatted(yDate, yShowSeconds);
            else
                return yEmptyValue;
        }


        /// <summary>
        /// Hours come from the floor of TotalHours, so days roll into the hour count. Seconds plus
        /// milliseconds are rounded to a whole minute with banker's rounding. For 1:29:30,
        /// round(0.5) is 0, giving "1:29". For 1:59:45, 59 + 1 = 60, which carries to "2:00".
        /// </summary>
        public static string TimeFormattedMinutesRounded(TimeSpan yWert)
        {
            int hours = Convert.ToInt32(Math.Floor(yWert.TotalHours));
            int mins = yWert.Minutes + Convert.ToInt32(Math.Round((1 * yWert.Seconds + 1 * yWert.Milliseconds / 1000.0) / 60D, 0));
            if (mins > 59)
            {
                hours = hours + 1;
                mins = mins - 60;
            }
            return string.Format("{0}:{1:00}", hours, Math.Min(59, mins));
        }

        public static string TimeFormattedMinutesRoundedZ(TimeSpan yWert)
        {
            return TimeFormattedMinutesRoundedZ(yWert, "");
        }
        public static string TimeFormattedMinutesRoundedZ(TimeSpan yWert, string yEmptyValue)
        {
            if (yWert != TimeSpan.Zero)
                return TimeFormattedMinutesRounded(yWert);
            else
                return yEmptyValue;
        }

        public static string TimeFormatted(TimeSpan yTimeSpan, bool yShowSeconds)
        {
            return TimeFormatted(yTimeSpan, false, yShowSeconds);
        }

        public static string TimeFormatted(TimeSpan yTimeSpan, bool yShowDays, bool yShowSeconds)
        {
            return TimeFormatted(yTimeSpan, yShowDays, yShowSeconds, false);
        }

        /// <summary>
        /// With yRound set, the span is rounded away from zero to whole seconds or whole minutes,
        /// depending on yShowSeconds; 90.5 seconds becomes 91. A negative span is negated so that
        /// every component prints positive after the "-" prefix.
        /// </summary>
        public static string TimeFormatted(TimeSpan yTimeSpan, bool yShowDays, bool yShowSeconds, bool yRound)
        {
            TimeSpan ts = yTimeSpan;
            if (yRound)
            {
                if (yShowSeconds)
                    ts = TimeSpan.FromSeconds(Math.Round(ts.TotalSeconds, 0, MidpointRounding.AwayFromZero));
                else
                    ts = TimeSpan.FromMinutes(Math.Round(ts.TotalMinutes, 0, MidpointRounding.AwayFromZero));
            }

            string negativePrefix = "";
            if (ts.Ticks < 0)
            {
                negativePrefix = "-";
                ts = ts.Negate();
            }

            // Days are split out only when requested and at least one day exists: one day, 2 h, 3
            // min prints "1 Tag,02:03", while more days use "Tage". Otherwise floor(TotalHours)
            // absorbs the days, so the same span prints "26:03".
            if (yShowDays && ts.Days > 0)
            {
                string t_Tage = ts.Days > 1 ? "Tage" : "Tag";
                if (yShowSeconds)
                    return String.Format(negativePrefix + "{0} {1},{2:00}:{3:00}:{4:00}", ts.Days, t_Tage, ts.Hours, ts.Minutes, ts.Seconds);
                else
                    return String.Format(negativePrefix + "{0} {1},{2:00}:{3:00}", ts.Days, t_Tage, ts.Hours, ts.Minutes);
            }
            else
            {
                if (yShowSeconds)
                    return string.Format(negativePrefix + "{0:00}:{1:00}:{2:00}", Math.Floor(ts.TotalHours), ts.Minutes, ts.Seconds);
                else
                    return string.Format(negativePrefix + "{0:00}:{1:00}", Math.Floor(ts.TotalHours), ts.Minutes);
            }
        }

        /// <summary>
        /// Parses the day-labelled and plain hour formats that TimeFormatted produces. Blank text
        /// succeeds with TimeSpan.Zero.
        /// </summary>
        public static bool TryParseTimeSpanFormatted(string yText, out TimeSpan yWert)
        {
            yWert = TimeSpan.Zero;
            if (yText.IsNullOrEmptyTrimmed())
            {
                return true;
            }

            // A leading minus is removed before the exact-format parse and applied afterwards by
            // negating the result. On failure the result is still Zero, so the negation changes
            // nothing.
            bool negative = false;
            string sText;
            if (yText.Trim().StartsWith("-"))
            {
                negative = true;
                sText = yText.RightFrom("-").Trim();
            }
            else
                sText = yText.Trim();

            try
            {
                if (TimeSpan.TryParseExact(sText, new string[] { @"d\ \T\a\g\e\,hh\:mm\:ss", @"d\ \T\a\g\,hh\:mm\:ss", @"d\ \T\a\g\e\,hh\:mm", @"d\ \T\a\g\,hh\:mm", @"hh\:mm\:ss", @"hh\:mm" }, EngineThread.CurrentThread.CurrentCulture, out yWert))
                    return true;
            }
            finally
            {
                if (negative)
                    yWert = yWert.Negate();
            }
            return false;
        }

        public static string TimeFormattedZ(TimeSpan yTimeSpan, bool yShowSeconds)
        {
            return TimeFormattedZ(yTimeSpan, false, yShowSeconds);
        }

        public static string TimeFormattedZ(TimeSpan yTimeSpan, bool yShowDays, bool yShowSeconds)
        {
            return TimeFormattedZ(yTimeSpan, yShowDays, yShowSeconds, "");
        }
        public static string TimeFormattedZ(TimeSpan yTimeSpan, bool yShowDays, bool yShowSeconds, string yEmptyValue)
        {
            if (yTimeSpan == TimeSpan.Zero)
                return yEmptyValue;
            else
                return TimeFormatted(yTimeSpan, yShowDays, yShowSeconds);
        }
        public static string TimeFormattedZ(TimeSpan yTimeSpan, bool yShowDays, bool yShowSeconds, bool yRound, string yEmptyValue)
        {
            if (yTimeSpan == TimeSpan.Zero)
                return yEmptyValue;
            else
                return TimeFormatted(yTimeSpan, yShowDays, yShowSeconds, yRound);
        }
        /// <summary>
        /// Adding the span to MinValue lets DateTime formatting print four fractional digits. Only
        /// HH appears, so whole days are dropped and 25 hours prints as "01:00:00.0000". A negative
        /// span throws, because the result would precede MinValue.
        /// </summary>
        public static string TimeFormattedLong(TimeSpan yTimeSpan)
        {
            DateTime d = DateTime.MinValue;
            d = d.Add(yTimeSpan);
            return d.ToString(@"HH:mm:ss\.ffff");
        }
        public static string TimeFormattedLong(DateTime yDate)
        {
            return TimeFormattedLong(yDate.TimeOfDay);
        }
        public static string TimeFormattedLongZ(TimeSpan yTimeSpan, string yEmptyValue)
        {
            if (yTimeSpan == TimeSpan.Zero)
            {
                return yEmptyValue;
            }
            DateTime d = DateTime.MinValue;
            d = d.Add(yTimeSpan);
            return d.ToString(@"HH:mm:ss\.ffff");
        }
        public static string TimeFormattedLongZ(DateTime yDate, string yEmptyValue)
        {
            return TimeFormattedLongZ(yDate.TimeOfDay, yEmptyValue);
        }

        /// <summary>
        /// Returns only the fraction of a second as a dot and four digits, using the same MinValue
        /// addition as TimeFormattedLong.
        /// </summary>
        public static string GetTimeFraction(TimeSpan yTimeSpan)
        {
            DateTime d = DateTime.MinValue;
            d = d.Add(yTimeSpan);
            return d.ToString(@"\.ffff");
        }

        public static string GetTimeFraction(DateTime yDate)
        {
            return yDate.ToString(@"\.ffff");
        }

        /// <summary>
        /// Benutzername kommt immer zuerst!
        /// </summary>
        public static string UserDateTimeZ(string yUserName, DateTime yDateTime)
        {
            return UserDateTimeZ(yUserName, yDateTime, false, true);
        }
        /// <summary>
        /// Returns "" only when the name is empty and the date is MinValue. A name with a MinValue
        /// date still gives the name followed by ", " and an empty date part.
        /// </summary>
        public static string UserDateTimeZ(string yUserName, DateTime yDateTime, bool yDayOfWeek, bool yShowSeconds)
        {
            if (yUserName == "" && yDateTime == DateTime.MinValue)
                return "";

            return $"{yUserName}, {DateTimeFormattedZ(yDateTime, yDayOfWeek, yShowSeconds)}";
        }

        /// <summary>
        /// Greedy conversion: each pass takes the largest table value not above the remainder. For
        /// 1994 that is M, CM, XC, IV, giving "MCMXCIV". Zero or negative input gives "", and there
        /// is no upper limit, so 4000 gives "MMMM".
        /// </summary>
        public static string NumberRoman(int number)
        {
            var result = new StringBuilder();

            int[] values = new int[] { 1, 4, 5, 9, 10, 40, 50, 90, 100, 400, 500, 900, 1000 };
            string[] letters = new string[] { "I", "IV", "V", "IX", "X", "XL", "L", "XC", "C", "CD", "D", "CM", "M" };

            while (number > 0)
            {
                for (int i = values.Count() - 1; i >= 0; i--)
                {
                    // For positive integers, integer division yielding at least 1 is the same as
                    // number >= values[i].
                    if (number / (values[i]) >= 1)
                    {
                        number -= values[i];
                        result.Append(letters[i]);
                        break;
                    }
                }
            }

            return result.ToString();
        }

        public static string IntegerFormatted(int yWert)
        {
            return yWert.ToString("#0");
        }

        public static string IntegerFormattedZ(int yWert)
        {
            return IntegerFormattedZ(yWert, "");
        }
        public static string IntegerFormattedZ(int yWert, string yNullValue)
        {
            if (yWert == 0)
                return yNullValue;
            else
                return yWert.ToString("#0");
        }

        public static string IntegerFormatted(long yWert)
        {
            return yWert.ToString("#0");
        }
        public static bool TryParseIntegerFormatted(string yText, out long yWert)
        {
            if (yText.IsNullOrEmptyTrimmed())
            {
                yWert = 0;
                return true;
            }

            // NumberStyles.Any also accepts culture group separators, currency symbols, exponents
            // and surrounding whitespace. Blank input has already returned 0 as success.
            if (long.TryParse(yText, System.Globalization.NumberStyles.Any, EngineThread.CurrentThread.CurrentCulture, out yWert))
                return true;

            return false;
        }

        public static string IntegerFormattedZ(long yWert)
        {
            return IntegerFormattedZ(yWert, "");
        }
        public static string IntegerFormattedZ(long yWert, string yNullValue)
        {
            if (yWert == 0)
                return yNullValue;
            else
                return yWert.ToString("#0");
        }

        public static string DecimalFormatted(decimal yWert)
        {
            // Always two fraction digits with culture group separators, so 1234.5 prints as
            // 1,234.50 under a culture using comma grouping.
            return yWert.ToString("#,##0.00");
        }

        public static bool TryParseDecimalFormatted(string yText, out decimal yWert)
        {
            if (yText.IsNullOrEmptyTrimmed())
            {
                yWert = 0;
                return true;
            }

            return decimal.TryParse(yText, System.Globalization.NumberStyles.Any, EngineThread.CurrentThread.CurrentCulture, out yWert);
        }

        public static string DecimalFormattedZ(decimal yWert)
        {
            return DecimalFormattedZ(yWert, false, "");
        }

        public static string DecimalFormattedZ(decimal yWert, string yEmptyValue)
        {
            return DecimalFormattedZ(yWert, false, yEmptyValue);
        }

        public static string DecimalFormattedDig(decimal yWert, int yDigits)
        {
            // The digit count is clamped to 2..8 before it sets the number of fraction places in
            // the pattern, so 0 becomes 2 and 10 becomes 8.
            int digits = yDigits.E2XMinMax(2, 8);
            string format = "#,##0." + StringHelpers.Replicate('0', digits);
            return yWert.ToString(format);
        }

        public static string DecimalFormattedDigZ(decimal yWert, int yDigits, string yEmptyValue)
        {
            if (yWert == 0)
                return yEmptyValue;
            return DecimalFormattedDig(yWert, yDigits);
        }

        public static string DecimalFormattedZ(decimal yWert, bool yInBrackets, string yNullString)
        {
            string format = "{0}";
            // Brackets wrap only non-zero output; zero returns yNullString unwrapped.
            if (yInBrackets)
                format = "({0})";

            if (yWert == 0)
                return yNullString;
            else
                return string.Format(format, DecimalFormatted(yWert));
        }

        public static string PercentFormattedDig(decimal yWert, int yDigits)
        {
            int digits = yDigits.E2XMinMax(2, 8);
            string format = "##0." + StringHelpers.Replicate('0', digits);
            // The value is scaled by 100 and printed with no percent sign and no group separators:
            // 0.1234 with two digits prints 12.34, using the culture decimal separator.
            return (yWert * 100).ToString(format);
        }

        public static string PercentFormattedDigZ(decimal yWert, int yDigits, string yEmptyValue)
        {
            if (yWert == 0)
                return yEmptyValue;
            return PercentFormattedDig(yWert, yDigits);
        }

        public static string PercentFormattedDbl(double yWert, int yDigits)
        {
            int digits = yDigits.E2XMinMax(2, 8);
            string format = "##0." + StringHelpers.Replicate('0', digits);
            return (yWert * 100).ToString(format);
        }

        public static string PercentFormattedDblZ(double yWert, int yDigits, string yEmptyValue)
        {
            if (yWert == 0)
                return yEmptyValue;
            return PercentFormattedDbl(yWert, yDigits);
        }

        public static string DoubleFormatted(double yWert)
        {
            // Uses the parameterless ToString, so the digits and decimal separator follow the
            // current culture's default.
            return yWert.ToString();
        }

        public static string DoubleFormattedZ(double yWert, string yEmptyValue = "")
        {
            if (yWert == 0)
                return yEmptyValue;
            return DoubleFormatted(yWert);
        }

        public static string DoubleFormattedDig(double yWert, int yDigits)
        {
            int digits = yDigits.E2XMinMax(2, 8);
            string format = "#,##0." + StringHelpers.Replicate('0', digits);
            return yWert.ToString(format);
        }

        public static string DoubleFormattedDigZ(double yWert, int yDigits, string yEmptyValue)
        {
            if (yWert == 0)
                return yEmptyValue;
            return DoubleFormattedDig(yWert, yDigits);
        }

        public static string FileSizeFormatted(int yFileSizeBytes)
        {
            return FileSizeFormatted((long)yFileSizeBytes);
        }
        public static string FileSizeFormatted(long yFileSizeBytes)
        {
            // Integer division selects MB only from 1,048,576 bytes upwards, so 1,048,575 bytes
            // still prints in KB, as about 1,024.0 KB.
            if (yFileSizeBytes / 1024 / 1024 > 0)
                return FileSizeFormattedMB(yFileSizeBytes);
            else
                return FileSizeFormattedKB(yFileSizeBytes);
        }

        public static string FileSizeFormattedKB(int yFileSizeBytes)
        {
            return FileSizeFormattedKB((long)yFileSizeBytes);
        }
        public static string FileSizeFormattedKB(long yFileSizeBytes)
        {
            return string.Format("{0:#,##0.0} KB", yFileSizeBytes / 1024.0);
        }

        public static string FileSizeFormattedMB(int yFileSizeBytes)
        {
            return FileSizeFormattedMB((long)yFileSizeBytes);
        }
        public static string FileSizeFormattedMB(long yFileSizeBytes)
        {
            return string.Format("{0:#,##0.0} MB", yFileSizeBytes / 1024.0 / 1024.0);
        }

        public static string FormatBinary(UInt16 value, int minBits = 16)
        {
            // PadLeft only lengthens the string and never truncates, so 5 gives
            // "0000000000000101". A minBits smaller than the digit count leaves all digits.
            return Convert.ToString(value, 2).PadLeft(minBits, '0');
        }

        public static string FormatBinary(UInt32 value, int minBits = 32)
        {
            return Convert.ToString(value, 2).PadLeft(minBits, '0');
        }

        public static string FormatBinary(Int16 value, int minBits = 16)
        {
            // A negative value prints as its full two's-complement pattern, so it is always 16
            // digits wide before padding.
            return Convert.ToString(value, 2).PadLeft(minBits, '0');
        }

        public static string FormatBinary(Int32 value, int minBits = 32)
        {
            return Convert.ToString(value, 2).PadLeft(minBits, '0');
        }

        public static string FormatBinary(Int64 value, int minBits = 64)
        {
            return Convert.ToString(value, 2).PadLeft(minBits, '0');
        }
    }
}
