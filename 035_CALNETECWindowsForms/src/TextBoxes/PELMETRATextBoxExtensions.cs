namespace CALNETEC.Windows.Forms.TextBoxes
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using CALNETEC.Common;
    using CALNETEC.Common.Exceptions;

    /// <summary>
    /// Simulierte Erweiterung von TextBox um Extension Methods
    /// </summary>
    public static class PELMETRATextBoxExtensions
    {
        #region E2X: Diagnosis of selection

        /// <summary>
        /// Gibt den Index der angegebenen Zeichenposition zurück
        /// </summary>
        /// <param name="yTextBox">TextBox-Control</param>
        /// <param name="yCharIndex">Indix der ugf. ausgewählten Charakter</param>
        /// <returns>Spaltenindex durch Berechnung der Zeilenumbrüche</returns>
        public static int E2XGetColumnIndexInLineFromCharIndex(this PELMETRATextBox yTextBox,
                                                                      int yCharIndex)
        {
            int zLine;
            return E2XGetColumnIndexInLineFromCharIndex(yTextBox, yCharIndex, out zLine);
        }

        /// <summary>
        /// Gibt den Index der angegebenen Zeichenposition zurück
        /// </summary>
        /// <param name="yTextBox">TextBox-Control</param>
        /// <param name="yCharIndex">Indix der ugf. ausgewählten Charakter</param>
        /// <param name="yLine">Zeilennummer des Zeichenindex</param>
        /// <returns>Spaltenindex durch Berechnung der Zeilenumbrüche. -1, falls Index keine Character auf einer Zeile angibt.</returns>
        public static int E2XGetColumnIndexInLineFromCharIndex(this PELMETRATextBox yTextBox, 
                                                                      int yCharIndex, 
                                                                      out int yLine)
        {
            // yLine is filled before the range check, so callers get a value even when the result
            // is -1.
            yLine = yTextBox.GetLineFromCharIndex(yCharIndex);

            int retval = -1;
            int ix = 0;
            int myLine;
            myLine = yTextBox.GetLineFromCharIndex(yCharIndex);
            string[] lines = yTextBox.Lines;
            // A char index past the end can map to a line that does not exist in Lines. The method
            // then returns -1.
            if (myLine < lines.Length)
            {
                for (int i = 0; i < myLine; i++)
                {
                    // This assumes every line ends in CRLF. For example, lines "ab" and "c" put
                    // char index 5 at column 1 of line 1.
                    ix += lines[i].Length + 2; // UNIX = +1(NL); DOS = +2(NLCR)
                }

                retval = yCharIndex - ix;
            }

            return retval;
        }

        /// <summary>
        /// Prüft, ob irgendeine Zeile nichtleere Zeichen am Zeilenanfang oder am Zeilennede hat, die bslw. bearbeitet werden können
        /// </summary>
        /// <param name="yTextBox">TextBox-Control</param>
        /// <returns>True, falls eine Zeichenkette Whitespace am Anfang oder am Ende hat.</returns>
        public static bool E2XHasAnyUnTrimmedLines(this PELMETRATextBox yTextBox)
        {
            foreach (string s in yTextBox.Lines)
            {
                // Empty lines count as trimmed. Only the first and last characters are tested.
                if (s.Length > 0 && (Char.IsWhiteSpace(s, 0) || Char.IsWhiteSpace(s, s.Length - 1)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gibt den letzten Index der angegebenden Zeilennummer zurück
        /// </summary>
        /// <param name="yTextBox">TextBox-Control</param>
        /// <param name="yLineNumber">Zeile im Bereich der Zeilen des Textes</param>
        /// <returns>Index des letzten Zeichens der angggebenen Zeile, -1 falls Zeile nicht im Intervall [0...Zeilen-1]</returns>
        public static int E2XGetLastCharIndexFromLine(this PELMETRATextBox yTextBox, int yLineNumber)
        {
            // The returned index points just past the last character of the line, at the line
            // break or the end of the text. An empty line gives its first index.
            if (yLineNumber >= 0 && yLineNumber < yTextBox.Lines.Length)
                return
                    yTextBox.GetFirstCharIndexFromLine(yLineNumber) +
                    yTextBox.Lines[yLineNumber].Length;
            else
                return -1;
        }

        /// <summary>
        /// ZeilenweiseZeile(n) des TextBoxControl als String-Liste. Anders als bei Split bleiben leere Zeilen erhalten.
        /// </summary>
        /// <param name="yTextBox">Textbox-Control</param>
        /// <param name="yExtendSelectionRange">True, dann wird die selektierte Zeichenkette so vergrössert, das alle Zeilen am Zeilenanfang beginnen und am Zeilenende enden</param>
        /// <returns>Zeichenketten je Zeile: 1..*</returns>
        public static string[] E2XGetSelectedLines(this PELMETRATextBox yTextBox, bool yExtendSelectionRange = false)
        {
            List<string> retval = new List<string>();

            // With no selection, the result is an empty array.
            if (yTextBox.SelectionLength > 0)
            {
                int myIndexStartLine;
                int myIndexStartLineCharIx;
                int myIndexEndLine;
                int myIndexEndLineCharIx;

                myIndexStartLine = yTextBox.GetLineFromCharIndex(yTextBox.SelectionStart);
                myIndexStartLineCharIx = yTextBox.GetFirstCharIndexFromLine(myIndexStartLine);
                if (yExtendSelectionRange)
                {
                    if (yTextBox.SelectionStart > myIndexStartLineCharIx) // 0: schon am Zeilenanfang, > 0: zurückbewegen, bisder Bereich am Zeilenanfang beginnt
                    {
                        int diff;

                        diff = yTextBox.SelectionStart - myIndexStartLineCharIx;

                        // SelectionStart must move back before the length grows, so the end of the
                        // selection stays where it was.
                        yTextBox.SelectionStart -= diff;
                        yTextBox.SelectionLength += diff;
                    }
                }

                // The end index is taken after the start has been extended. A selection that ends
                // exactly at the start of a line includes that line.
                myIndexEndLine = yTextBox.GetLineFromCharIndex(yTextBox.SelectionStart +
                                                                        yTextBox.SelectionLength);
                myIndexEndLineCharIx = E2XGetLastCharIndexFromLine(yTextBox, myIndexEndLine);
                if (yExtendSelectionRange)
                {
                    // The selection only ever grows here. It is never shortened when it already
                    // reaches past the line end.
                    if (myIndexEndLineCharIx > (yTextBox.SelectionStart + yTextBox.SelectionLength)) // 0: schon am Zeilenende, über Zeilenende: vorwärtsbewegen, bisder Bereich am Zeilenende endet
                    {
                        int diff;

                        diff = myIndexEndLineCharIx -
                                        (yTextBox.SelectionStart + yTextBox.SelectionLength);

                        yTextBox.SelectionLength += diff;
                    }
                }

                if (myIndexStartLine >= 0 && myIndexEndLine >= myIndexStartLine)
                {
                    for (int i = myIndexStartLine; i <= myIndexEndLine; i++)
                    {
                        // Lines is read again on each pass, so the cost grows with the length of
                        // the selection.
                        retval.Add(yTextBox.Lines[i]);
                    }
                }
            }

            return retval.ToArray();
        }


        #endregion

        #region E2X: Manipulation

        /// <summary>
        /// Bereinigt den Text von Text vor und am Zeilenende. Falls Selektion, dann wird Selektion nach Bereinigung weiterhin selektiert und wird je Zeile EINE bereinigte Zeile bleiben.
        /// </summary>
        /// <param name="yTextBox">Textbox-Control</param>
        /// <param name="yExtendSelectionRange">Bisher ohne Wirkung: eine Selektion wird immer auf ganze Zeilen erweitert, da sie durch ganze bereinigte Zeilen ersetzt wird.</param>
        /// <param name="ySelectionOnly">True: Veränderung ist auf die selektierende Zeichenfolge beschränkt, falls vorhanden.</param>
        /// <param name="yStripEmptyLines">True: Leere Zeile werden ganz entfernt.</param>
        public static void E2XTrimMultiLines(this PELMETRATextBox yTextBox, 
                                                    bool yExtendSelectionRange,
                                                    bool ySelectionOnly = true,
                                                    bool yStripEmptyLines = false)
        {
            StringBuilder sb = new StringBuilder();
            string[] newLines;

            // The selection is changed only when ySelectionOnly is true and some text is selected.
            // Otherwise, the whole text is rebuilt.
            if (yTextBox.SelectionLength > 0 && ySelectionOnly)
            {
                // This call also moves the selection to whole lines, as whole trimmed lines
                // replace it; the start is read afterwards.
                newLines = yTextBox.E2XGetSelectedLines(true);
                int myOldSelectionStart = yTextBox.SelectionStart;
                foreach (string s in newLines)
                    sb.PELMETRAAppendLine(s.Trim());

                string mySelectedText = sb.ToString();
                // This assignment replaces the selected range and moves the caret. The selection
                // is restored afterwards from the saved start.
                yTextBox.SelectedText = mySelectedText;
                yTextBox.SelectionStart = myOldSelectionStart;
                yTextBox.SelectionLength = mySelectedText.Length;
            }
            else
            {
                newLines = yTextBox.Lines;
                foreach (string s in newLines)
                    sb.PELMETRAAppendLine(s.Trim());

                // Assigning Text resets the selection and the caret.
                yTextBox.Text = sb.ToString();
            }
        }

        /// <summary>
        /// Schreibt einen String an den Zeilenanfang jeder Zeile.
        /// </summary>
        /// <param name="yTextBox">Textbox-Control</param>
        /// <param name="yPadding">String, der voran jeder Zeile geschrieben wird</param>
        /// <param name="yExtendSelectionRange">Falls Bereich selektiert wird, dann auf ganzzeiligen Bereich erweitern.</param>
        /// <param name="ySelectionOnly">True: Veränderung ist auf die selektierende Zeichenfolge beschränkt, falls vorhanden.</param>
        public static void E2XPadMultiLines(this PELMETRATextBox yTextBox,
                                                    string yPadding,
                                                    bool yExtendSelectionRange, // bisher noch nicht implementiert
                                                    bool ySelectionOnly = true)
        {
            StringBuilder sb = new StringBuilder();
            string[] newLines;
            
            if (yTextBox.SelectionLength > 0 && ySelectionOnly)
            {
                // The selection is extended to whole lines, so it is replaced by the whole lines
                // with padding added.
                newLines = yTextBox.E2XGetSelectedLines(true);
                int myOldSelectionStart = yTextBox.SelectionStart;
                foreach (string s in newLines)
                    sb.PELMETRAAppendLine(yPadding + s);

                string mySelectedText = sb.ToString();
                yTextBox.SelectedText = mySelectedText;
                yTextBox.SelectionStart = myOldSelectionStart;
                yTextBox.SelectionLength = mySelectedText.Length;
            }
            else
            {
                // This covers the case with no selection, or when ySelectionOnly is false. Every
                // line is padded, including empty ones.
                newLines = yTextBox.Lines;
                foreach (string s in newLines)
                    sb.PELMETRAAppendLine(yPadding + s);

                yTextBox.Text = sb.ToString();
            }
        }
        #endregion

        #region E2X: Various Loaders
        public static void E2XSetText(this PELMETRATextBox yTexBox, string yPlainText)
        {
            yTexBox.Text = yPlainText;
        }

        public static void E2XSetTextFile(this PELMETRATextBox yTexBox, 
                                          string yFileName, 
                                          Encoding yEncoding = null,
                                          int yMaxLines = -1)
        {
            // If reading fails, the text box is cleared instead of an exception being thrown.
            yTexBox.Text = ReadTextFile(yFileName, yEncoding, yMaxLines);
        }
        #endregion

        #region Helpers: File Loader

        private static string ReadTextFile(string yFileName, 
                                           Encoding yEncoding = null,
                                           int yMaxLines = -1)
        {
            ExceptionListener zExListener = new ExceptionListener("PELMETRAReadTextFile");
            string retval = "";

            if (yEncoding == null)
                yEncoding = StringHelpers.UnserEncoding;

            // Any negative limit means no limit, which selects the ReadToEnd branch below.
            if (yMaxLines < 0)
                yMaxLines = Int32.MaxValue;

            try
            {
                using (StreamReader myStreamRd = new StreamReader(yFileName, yEncoding))
                {
                    if (yMaxLines == Int32.MaxValue)
                    {
                        retval = myStreamRd.ReadToEnd();
                    }
                    else
                    {
                        StringBuilder myText = new StringBuilder();
                        // ix counts lines from 1. For example, yMaxLines = 2 reads two lines. A
                        // limit of 0 reads nothing.
                        int ix = 1;
                        while(!myStreamRd.EndOfStream)
                        {
                            if (ix > yMaxLines)
                                break;

                            // AppendLine changes every line break to Environment.NewLine and adds
                            // one after the last line.
                            myText.AppendLine(myStreamRd.ReadLine());
                            ix ++;
                        }

                        retval = myText.ToString();
                    }
                }
            }
            catch (Exception exp)
            {
                zExListener.AddExceptionInfo(new ExceptionInfo(exp));
                // On any I/O or encoding error, the text read so far is discarded and the method
                // returns an empty string.
                retval = "";
            }
            finally
            {
                // Collected exceptions are written to the debug log here, on success and on
                // failure alike.
                zExListener.DebugLogIfCatchedExceptions();
            }
            return retval;
        }

        #endregion
    }
}
