/*
 * Extension methods on strings and on a few number and date types. They cover percent and
 * configured number formatting, and lenient parsing into int, long, double, decimal, DateTime,
 * Guid and bool that falls back to a default instead of throwing. They also handle lines of
 * multi-line text, search for words and substrings, test for quotes and brackets, and do small
 * cleanups. Many of them only forward to StringHelpers, PELMETRAFormatHelpers or
 * PELMETRAFileHelpers. E2XConvertTo picks one of the parsers by the requested type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.FileSystem;

namespace CALNETEC.Windows.Forms
{
    //
    // Einschränkung: Nur für Strings, die nicht null sind. Ansonsten NullPointerExceptions!
    public static class PELMETRAStringExtensions
    {
        /// <summary>
        /// Characters that split the text into words in E2XContainsText when yWordsOnly is set.
        /// </summary>
        public const string WORDSEARCH_DELIMITERS = " \".,:;+-/*#'=()[]{}";

        /// <summary>
        /// The percent sign sits outside the braces, so it is a literal and the value is not
        /// multiplied by 100: 12.5 gives 12.50% with the current culture's decimal separator.
        /// </summary>
        public static string E2XFormatPrc2(this double dbl) { return string.Format(string.Format("{0:0.00}%", dbl)); }
        public static string E2XFormatPrc4(this double dbl) { return string.Format(string.Format("{0:0.0000}%", dbl)); }
        public static string E2XFormatPrc8(this double dbl) { return string.Format(string.Format("{0:0.00000000}%", dbl)); }

        public static string E2XFormatPrc2(this decimal dec) { return string.Format(string.Format("{0:0.00}%", dec)); }
        public static string E2XFormatPrc4(this decimal dec) { return string.Format(string.Format("{0:0.0000}%", dec)); }
        public static string E2XFormatPrc8(this decimal dec) { return string.Format(string.Format("{0:0.00000000}%", dec)); }

        public static string E2XFormatDec(this decimal dec) { return PELMETRAFormatHelpers.DecimalFormatted(dec); }
        public static string E2XFormatDecZ(this decimal dec, string empty = "") { return PELMETRAFormatHelpers.DecimalFormattedZ(dec, empty); }

        public static string E2XFormatForFileUse(this DateTime d, bool yShowTime = true, bool yShowSeconds = false, string ySeparator = "_")
        {
            return PELMETRAFileHelpers.FormatDateForFileUse(d, yShowTime, yShowSeconds, ySeparator);
        }

        //
        // Zusammenkleben ohne unerwünschtes Trennzeichen am Kopf-
        public static string E2XConcat(this string yS1, string yS2, string yDelimiter = ",")
        {
            // Konkatenation bei strings, die Empty sind nur mit nicht-leeren Objekten
            if (yS1 != "" && yS2 != "")
            {
                // The delimiter goes only between two non-empty parts: "a" and "b" give "a,b", ""
                // and "b" give "b", and "a" and "" give "a".
                return yS1 + yDelimiter + yS2;
            }

            if (yS1 == "") return yS2;

            return yS1;
        }

        //
        // Konvertierung in verschiedene Datentypen
        public static T E2XConvertTo<T>(this string s)
        {
            // Only the eight listed types are converted, and any other T yields default(T). Each
            // branch boxes through object so the value can be cast to T; for example,
            // E2XConvertTo<int>("abc") gives 0 via E2XToInt.
            if (typeof(T) == typeof(string)) return (T)(object)s;
            if (typeof(T) == typeof(DateTime)) return (T)(object)E2XToDateTime(s);
            if (typeof(T) == typeof(int)) return (T)(object)E2XToInt(s);
            if (typeof(T) == typeof(long)) return (T)(object)E2XToLongInt(s);
            if (typeof(T) == typeof(decimal)) return (T)(object)E2XToDecimal(s);
            if (typeof(T) == typeof(double)) return (T)(object)E2XToDouble(s);
            if (typeof(T) == typeof(Guid)) return (T)(object)E2XToGuid(s);
            if (typeof(T) == typeof(bool)) return (T)(object)E2XToBool(s);
            return default(T);
        }

        /// <summary>
        /// A failed parse returns yDefault.
        /// </summary>
        public static int E2XToInt(this string s, int yDefault = 0)
        {
            int i = 0;
            if (!int.TryParse(s, out i)) i = yDefault;
            return i;
        }

        /// <summary>
        /// Same pattern as E2XToInt: the text is parsed with the current culture, and a failed
        /// parse yields yDefault.
        /// </summary>
        public static long E2XToLongInt(this string s, long yDefault = 0)
        {
            long i = 0;
            if (!long.TryParse(s, out i)) i = yDefault;
            return i;
        }

        public static double E2XToDouble(this string s, double yDefault = 0)
        {
            double i = 0;
            if (!double.TryParse(s, out i)) i = yDefault;
            return i;
        }

        public static decimal E2XToDecimal(this string s, decimal yDefault = 0)
        {
            decimal i = 0;
            if (!decimal.TryParse(s, out i)) i = yDefault;
            return i;
        }

        public static DateTime E2XToDateTime(this string s)
        {
            // A failed parse leaves DateTime.MinValue, since TryParse sets its out value to that
            // on failure; no exception reaches the caller.
            DateTime i = DateTime.MinValue;
            DateTime.TryParse(s, out i);
            return i;
        }

        public static Guid E2XToGuid(this string s)
        {
            // Text that cannot be parsed yields Guid.Empty.
            Guid i = Guid.Empty;
            Guid.TryParse(s, out i);
            return i;
        }

        public static bool E2XToBool(this string s)
        {
            // Y or J in any letter case and "1" count as true; everything else, including "true",
            // gives false.
            if (s.ToUpper() == "Y" || s.ToUpper() == "J") return true;
            if (s == "1") return true;
            return false;
        }

        //
        // Formatierungs-Methoden (konfigurationsgesteurte Formatierung)
        public static string E2XToStringZ(this int i) { return PELMETRAFormatHelpers.IntegerFormattedZ(i); }
        public static string E2XToStringZ(this long i) { return PELMETRAFormatHelpers.IntegerFormattedZ(i); }
        public static string E2XToStringZ(this decimal d) { return PELMETRAFormatHelpers.DecimalFormattedZ(d); }
        public static string E2XToStringZ(this DateTime d) { return PELMETRAFormatHelpers.DateFormattedZ(d); }
        public static string E2XToStringZ(this double d) { return PELMETRAFormatHelpers.DoubleFormattedZ(d); }

        //
        // Mehrzeilige Strings >
        // Die erste Zeile zurückgeben
        public static string E2XFirstLine(this string s, bool yEllipsis = false)
        {
            // Null gives an empty string, and text without a line feed is returned unchanged. The
            // ellipsis is added only when a second line exists.
            if (s == null) return "";
            if (s != "" && s.Contains("\n"))
            {
                string t = s;
                string[] lines = StringHelpers.SplitToLines(t);
                if (lines.Length > 0)
                {
                    t = lines[0];
                    if (lines.Length > 1)
                    {
                        if (yEllipsis) t += " ...";
                    }
                }
                return t;
            }
            return s;
        }

        // Die zurückgegebene Menge an Zeilen zurückgeben
        public static string E2XFirstLines(this string s, int yCount, bool yEllipsis = false)
        {
            if (s == null) return "";
            // A count below 1 gives an empty string.
            if (yCount < 1) return "";
            if (s != "" && s.Contains("\n"))
            {
                string t = "";
                string[] lines = StringHelpers.SplitToLines(s);
                if (lines.Length > 0)
                {
                    int c = 0;
                    foreach (string line in lines)
                    {
                        // Lines are rejoined with CRLF whatever line breaks the source used, and
                        // the loop stops once yCount lines are taken. For example, three lines
                        // with yCount 2 give the first two joined by CRLF.
                        t = t.PELMETRAAppend(line, "\r\n");
                        c++;
                        if (c >= yCount) break;
                    }
                    // The ellipsis is appended whenever the result is non-empty and yEllipsis is
                    // set, even when all lines fitted.
                    if (t != "" & yEllipsis) t += " ...";
                }
                return t;
            }
            return s;
        }

        //
        // Case Insensitive IndexOf handling
        public static int IndexOfCI(this string s, string ySearchText, int yStartIndex)
        {
            // Both strings are lower-cased before the search, so yStartIndex counts positions in
            // the lower-cased text.
            return s.ToLower().IndexOf(ySearchText.ToLower(), yStartIndex, StringComparison.InvariantCulture);
        }

        //
        // Leerzeichen Entfernen
        public static string E2XStripBlanks(this string s)
        {
            return s.Replace(" ", "");
        }

        public static string E2XStripWhiteSpace(this string s)
        {
            // Only blanks, tabs, CR and LF are trimmed, at both ends; whitespace inside the text
            // stays.
            return s.Trim(new char[] { ' ', '\t', '\r', '\n' });
        }

        public static bool IsEmpty(this string s)
        {
            return StringHelpers.IsNullOrEmptyTrimmed(s);
        }

        public static bool E2XContainsText(this string yStringToSearch, string ySearchText, bool yCaseSensitiv, bool yWordsOnly)
        {
            bool ret = false;

            if (yWordsOnly)
            {
                // Delimiters that occur in the search text are dropped so the term stays one word:
                // with "-" removed, "x a-b y" splits into x, a-b and y, and "a-b" matches.
                string delimiter = WORDSEARCH_DELIMITERS;
                foreach (char c in ySearchText)
                {
                    if (delimiter.Contains(c.ToString()))
                        delimiter = delimiter.Replace(c.ToString(), "");
                }

                // The loop keeps going after a hit; ret only ever turns true, never back to false.
                foreach (string s in yStringToSearch.Split(delimiter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                {
                    if (yCaseSensitiv)
                    {
                        if (s == ySearchText) ret = true;
                    }
                    else
                    {
                        if (s.ToLower() == ySearchText.ToLower()) ret = true;
                    }
                }
            }
            else
            {
                if (yCaseSensitiv)
                {
                    // Without word mode any substring hit counts, compared with the invariant
                    // culture, with or without case depending on yCaseSensitiv.
                    ret = (yStringToSearch.IndexOf(ySearchText, StringComparison.InvariantCulture) >= 0);
                }
                else
                {
                    ret = (yStringToSearch.IndexOf(ySearchText, StringComparison.InvariantCultureIgnoreCase) >= 0);
                }
            }

            return ret;
        }

        public static void E2XLimitToFirst(this List<string> ySource, int yMaxLines)
        {
            // Keeps the first yMaxLines entries: Count 5 and yMaxLines 3 give i = 2 and remove
            // indexes 3 and 4. A list that is already short enough is left unchanged.
            int i = (ySource.Count - yMaxLines);
            if (i >= 0)
            {
                ySource.RemoveRange(yMaxLines, i);
            }
        }

        //
        // Aus einem String bestehnd aus mehreren Zeilen einen String-Array generieren
        public static string[] E2XSplitToLines(this string ySource)
        {
            return StringHelpers.SplitToLines(ySource);
        }

        public static int E2XCountLines(this string ySource)
        {
            return StringHelpers.SplitToLines(ySource).Length;
        }

        public static bool E2XIsInBrackets(this string yText, string yBracketString = "()")
        {
            yText = yText.Trim();
            // The text is trimmed first, and only the first and last character of yBracketString
            // are used. " (a) " counts as bracketed, but a lone "(" does not because of the length
            // check.
            return (yText.Length > 1 &&
                    yText.StartsWith(yBracketString.PELMETRALeft(1)) &&
                    yText.EndsWith(yBracketString.PELMETRARight(1)));
        }

        public static bool E2XIsQuoted(this string yText, char yQuotationMark = '\"')
        {
            yText = yText.Trim();
            return (yText.Length > 1 &&
                    yText.StartsWith(yQuotationMark.ToString()) &&
                    yText.EndsWith(yQuotationMark.ToString()));
        }

        public static string E2XRemoveQuotationMarks(this string yText, char yQuotationMark = '\"')
        {
            yText = yText.Trim();
            // Outer whitespace is removed in every case. One pair of quotation marks is stripped
            // only when both ends carry the mark, so the letter a wrapped in double quotes becomes
            // a.
            if (yText.E2XIsQuoted(yQuotationMark)) yText = yText.Substring(1, yText.Length - 2);
            return yText;
        }


        /// <summary>
        /// string.Format with the text as format; without arguments the text is returned as it is,
        /// so braces in plain text do no harm.
        /// </summary>
        public static string Format(this string yFormat, params object[] args)
        {
            return (args == null || args.Length == 0) ? yFormat : string.Format(yFormat, args);
        }

        /// <summary>
        /// Puts yCount blanks in front of every line of the text.
        /// </summary>
        public static string PadLeftML(this string yText, int yCount)
        {
            return StringHelpers.PadLeftML(yText, yCount, ' ');
        }

        /// <summary>
        /// Puts yCount blanks behind every line of the text.
        /// </summary>
        public static string PadRightML(this string yText, int yCount)
        {
            return StringHelpers.PadRightML(yText, yCount, ' ');
        }

        public static string E2XReduceToSingle(this string yText, char yChar)
        {
            return yText.E2XReduceToSingle(yChar.ToString());
        }

        public static string E2XReduceToSingle(this string yText, string yChar)
        {
            // A single Replace pass halves runs pairwise, so four equal characters in a row become
            // two and three become two.
            return yText.Replace(yChar + yChar, yChar);
        }


    }
}
