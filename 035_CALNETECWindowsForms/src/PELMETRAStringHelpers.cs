/*
 * Static text helpers: a forgiving string.Format and a regex check that reports characters outside
 * an allowed set into a CheckErrorListener. It also builds an SQL debug string with parameter
 * values inlined, limits text to its first lines, cleans up and displays CRLFs, and parses
 * comma-separated lists into Guids or ints. The methods keep no state and do not call one another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using System.Text.RegularExpressions;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms
{
    public static class PELMETRAStringHelpers
    {
        /*
         * Format
       * Try-Catch-Version von Format-Anweisung
       * Während der Programmierung von Infotexten steht nicht immer sofort die Anzahl der Platzhalter fest.
       * Dann sollten die Infotexte zur Not trotzdem angezeigt werden.
       * So entsteht bei Bedarf die Format-Anweisung
         */
        public static string Format(string yText, params object[] args)
        {
            // Without arguments the text comes back untouched. A format error, including one
            // caused by a null args array, gives the text with an error prefix instead of an
            // exception.
            string ret = yText;
            try
            {
                if (args.Length > 0)
                {
                    ret = string.Format(yText, args);
                }
            }
            catch
            {
                ret = "FEHLER in Expression: " + yText;
            }
            return ret;
        }

        /*
         * CheckRegExPattern
         * Hilfsfunktion
         * Prüfung eines Texts auf Einhaltung eines RegEx Pattern
         * Hauptsächlich rufen die Property-Checker diese Funktion auf
         * Ähnliches bitte in Methoden weiterreichen und immer den PELMETRAErrors-Listener verwenden
        */
        public static bool CheckRegExPattern(string yText, string yRegExPattern, RegexOptions yRegExOptions, CheckErrorListener yListener = null, string yOrigin = "")
        {
            CheckErrorListener listener = new CheckErrorListener();
            // Results go straight into yListener only when no yOrigin is given; with an origin
            // they are collected locally and handed on with that origin further down.
            if (yListener != null && yOrigin == "") listener = yListener;
            // Empty text or an empty pattern skips the check; the result then only reflects errors
            // already in yListener, or is true when none was passed.
            if (yText != "" && yRegExPattern != "")
            {
                List<int> ErrPositions = new List<int>();
                bool err = false;

                int iMatchCount = 0;
                MatchCollection oMatches = null;

                try
                {
                    Regex oPattern = new Regex(yRegExPattern, yRegExOptions);
                    string sMatchResult = string.Empty;
                    oMatches = oPattern.Matches(yText);
                    int cnt = oMatches.Count;
                    // The loop stops before the last match. With the pattern [a-z]* on ab1, the
                    // matches are ab at 0, an empty one at 2 and an empty one at 3. The two
                    // visited matches add up to length 2 and record position 2, so err is set and
                    // the message names character 1 at position 3.
                    for (int i = 0; i < oMatches.Count - 1; i++)
                    {
                        iMatchCount += oMatches[i].Length;
                        if (oMatches[i].Length == 0) ErrPositions.Add(oMatches[i].Index);
                    }
                    err = (iMatchCount != yText.Length || ErrPositions.Count > 0 || oMatches.Count == 0);
                }
                catch (Exception ex)
                {
                    // An exception, such as one from an invalid pattern, is only logged; err stays
                    // false and no error entry is added.
                    DebugLogE.WriteLine(new ExceptionInfo(ex));
                }

                if (err)
                {
                    if (ErrPositions.Count > 0)
                    {
                        string s = string.Empty;
                        foreach (int p in ErrPositions)
                        {
                            s = s + string.Format("Zeichen '{0}' an Position [{1}] nicht im Zeichensatz!",
                                                  yText[p], p + 1) + "\r\n";
                        }
                        listener.AddError(s);
                    }
                    else
                    {
                        listener.AddError(string.Format("Ungültiges Zeichen in '{0}'!", yText));
                    }
                    if (yListener != null && yOrigin != "")
                    {
                        yListener.PELMETRAAddRange(listener, true, yOrigin, "");
                    }
                }
                else
                {
                    if (oMatches != null && oMatches.Count > 0)
                    {
                        listener.AddInfo(string.Format("Match: {0}, Lenght 0-{1}, Search: {2}  ", oMatches.Count, yText.Length, yText));
                    }
                }
            }
            // When yListener is given, its whole error count decides the result, including errors
            // it held before this call.
            return ((yListener ?? listener).CountErrors == 0);
        }


        public static string GetSQLDebugString(SqlCommand yCmd)
        {
            HashtableEx<string, string> hashParams = new HashtableEx<string, string>();
            foreach (SqlParameter p in yCmd.Parameters)
            {
                hashParams[p.ParameterName] = p.Value.ToString();
            }

            string sqlDebug = yCmd.CommandText;
            foreach (SqlParameter parameter in yCmd.Parameters)
            {
                // Each parameter name in the command text is replaced by its value framed in « »;
                // only the returned string changes, and the command itself is left as it is.
                sqlDebug = sqlDebug.Replace(parameter.ParameterName, "«" + hashParams[parameter.ParameterName] + "»");
            }
            return sqlDebug;
        }



        /*
         * StringHelpers
         *
         * Es gibt immer wieder Aufgaben zu erfüllen, die auf Strings beruhen.
         * Hier hin wandern alle Statischen Methoden.
         *
         */
        //
        // Erste Zeilen zurückgeben, Standard ist dabei 1 Zeile.
        // Eingabe sind Strings, die mit n Zeilen gefüllt sind. Ausgabe ist ein String, der
        // dann mit höchstens yMaxLines Zeilen gefüllt ist
        public static string GetFirstLines(string yText, int yMaxLines)
        {
            string[] lines = StringHelpers.SplitToLines(yText);
            // Single-line text is returned as it is. Otherwise yMaxLines is raised to at least 1
            // and the first lines are joined with CRLF, so three lines with a limit of 2 give line
            // one, CRLF, line two.
            if (lines.Length == 1) return yText;

            yMaxLines = Math.Max(yMaxLines, 1);

            StringBuilder result = new StringBuilder();
            for (int i = 0; i < Math.Min(lines.Length, yMaxLines); i++)
            {
                if (i == 0) result.Append(lines[i]); else result.Append("\r\n" + lines[i]);
            }
            return result.ToString();
        }

        public static string[] GetFirstLines(IEnumerable<string> ySource, int yMaxLines)
        {
            List<string> result = new List<string>();
            foreach (string line in ySource)
            {
                result.Add(line);
                // The count is checked after adding, so a non-empty source gives at least one line
                // even when yMaxLines is 0.
                if (result.Count >= yMaxLines) break;
            }
            return result.ToArray();
        }

        // Strip Multiple <cr><lf>
        public static string StripMultipleCRLFToSingle(string ySource)
        {
            // The replacement repeats until no double CRLF is left, so three in a row also end up
            // as one.
            while (ySource.Contains("\r\n\r\n"))
            {
                ySource = ySource.Replace("\r\n\r\n", "\r\n");
            }
            return ySource;
        }

        // Display <cr> and <lf>
        public static string DisplayCRLFs(string ySource)
        {
            // display placeholder
            ySource = ySource.Replace("\r\n", "¶");
            // CRLF pairs are first parked as ¶ so the single CR and LF replacements cannot split
            // them. Each lone CR becomes ^r plus CR, each lone LF becomes ^n plus LF, and each ¶
            // then gets a CRLF after it.
            ySource = ySource.Replace("\r", "^r\r");
            ySource = ySource.Replace("\n", "^n\n");
            ySource = ySource.Replace("¶", "¶\r\n");
            return ySource;
        }

        /* pure C#-Version von Helfer-Prozs in VB */
        // IDs
        public static Guid[] GetIDs(string yText)
        {
            List<Guid> result = new List<Guid>();
            // Items that do not parse are dropped without notice, so the result can be shorter
            // than the list.
            foreach (string item in CommaSeparated.ParseList(yText))
            {
                Guid ID = Guid.Empty;
                if (Guid.TryParse(item, out ID))
                {
                    result.Add(ID);
                }
            }
            return result.ToArray();
        }

        // Integer
        public static int[] GetInts(string yText)
        {
            List<int> result = new List<int>();
            foreach (string item in CommaSeparated.ParseList(yText))
            {
                int I = 0;
                // As in GetIDs, items that are not integers are skipped.
                if (int.TryParse(item, out I))
                {
                    result.Add(I);
                }
            }
            return result.ToArray();
        }
    }
}
