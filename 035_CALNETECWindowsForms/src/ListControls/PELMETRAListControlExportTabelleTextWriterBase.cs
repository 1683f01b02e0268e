/*
 * Writes a table's rows as lines of text into a file stream, optionally preceded by a line of
 * column header texts. In fixed mode, column widths are measured over all rows first, and each
 * field is then padded according to its column's alignment. In CSV mode, typed columns are parsed
 * from their displayed text and rewritten in a neutral form, and quoting is decided for each
 * field. The local functions all write through one StreamWriter, and disposing it also closes yFS.
 */
using CALNETEC.Common.Exceptions;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using System;

using System.IO;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ListControls
{
    internal abstract class PELMETRAListControlExportTabelleTextWriterBase : PELMETRAListControlExportTabelleWriterBase
    {
        protected void InternWriteExportedDataTextFile(PELMETRAListControlExportTabelle yTabelle, FileStream yFS, string ySeparator, bool yWriteColumnNames, bool yFixed, bool yForCSV, Progress yProgress)
        {
            // The widths are needed before the first line is written, so this enumerates all rows
            // one extra time, and header texts count toward a width only when they are written.
            if (yFixed)
            {
                yTabelle.CalculateColMaxLengths(yWriteColumnNames);
            }

            using (StreamWriter sw = new StreamWriter(yFS))
            {
                string newLineTag = sw.NewLine;

                // Only the exact NewLine sequence of the writer is replaced, each occurrence by
                // one space, so a cell cannot start a new line.
                string CutLineBreaks(string yDaten)
                {
                    return yDaten.Replace(newLineTag, " ");
                }

                void WriteDatenCSV(string yDaten, int yColIndex)
                {
                    string dout = yDaten;
                    // Text that is not converted as a typed value is always quoted, and only a
                    // successful conversion below clears this flag.
                    bool quotationRequired = true;
                    switch (yTabelle.ColumnsToExport[yColIndex].ColumnDataTyp)
                    {
                        case PELMETRAListViewColumnDataType.Integer:
                            if (PELMETRAFormatHelpers.TryParseIntegerFormatted(yDaten, out long lvalue))
                            {
                                // The parsed long, converted with XmlHelper, replaces the
                                // displayed text; if parsing fails, the original text is kept and
                                // quoted.
                                dout = XmlHelper.ConvertToString(lvalue);
                                quotationRequired = false;
                            }
                            break;
                        
                        case PELMETRAListViewColumnDataType.Decimal:
                            if (PELMETRAFormatHelpers.TryParseDecimalFormatted(yDaten, out decimal value))
                            {
                                dout = StringHelpers.FormatValueToNeededFractionDigits(EngineThread.CurrentThread.CurrentCulture, value);
                                quotationRequired = false;
                            }
                            break;
                        
                        case PELMETRAListViewColumnDataType.DateTime:
                            if (PELMETRAFormatHelpers.TryParseDateFormatted(yDaten, out DateTime dt, out bool dateGiven, out bool timeGiven))
                            {
                                // The written form follows which parts the text contained, and if
                                // neither part is flagged the field stays as quoted text.
                                if (dateGiven && timeGiven)
                                {
                                    dout = dt.ToString("yyyy-MM-dd HH:mm:ss");
                                    quotationRequired = false;
                                }
                                else if (dateGiven)
                                {
                                    dout = dt.ToString("yyyy-MM-dd");
                                    quotationRequired = false;
                                }
                                else if (timeGiven)
                                {
                                    dout = dt.ToString("HH:mm:ss");
                                    quotationRequired = false;
                                }
                            }
                            break;

                        case PELMETRAListViewColumnDataType.Timespan:
                            if (PELMETRAFormatHelpers.TryParseTimeSpanFormatted(yDaten, out TimeSpan ts))
                            {
                                bool isNegative = false;
                                // A negative span is made positive so its parts are non-negative,
                                // and the sign is written once in front, e.g. minus 1 h 30 min
                                // gives "-1:30:0".
                                if (ts.TotalDays < 0)
                                {
                                    isNegative = true;
                                    ts = ts.Negate();
                                }
                                // Whole days are taken from the Days property and turned into hours,
                                // e.g. 1 day 2:05:09 gives "26:5:9"; minutes and seconds are not
                                // zero-padded.
                                int totalHours = ts.Days * 24 + ts.Hours;

                                dout = $"{(isNegative ? "-" : "")}{totalHours}:{ts.Minutes}:{ts.Seconds}";
                                quotationRequired = false;
                            }
                            break;
                    }

                    // Any double quote in the value gets a backslash in front, and the field is
                    // then quoted, even when it is a converted typed value.
                    if (dout.Contains("\""))
                    {
                        dout = dout.Replace("\"", "\\\"");
                        quotationRequired = true;
                    }

                    // A converted value is quoted as well when it contains the separator, so it is
                    // not split when read.
                    if (!quotationRequired && dout.Contains(ySeparator))
                    {
                        quotationRequired = true;
                    }

                    if (quotationRequired) sw.Write('"');
                    sw.Write(dout);
                    if (quotationRequired) sw.Write('"');
                }

                void WriteDaten(string yDaten, int yColIndex)
                {
                    string sDaten = CutLineBreaks(yDaten);
                    int extraChars = 0;
                    if (yFixed)
                    {
                        // Widths were measured on the raw text, before line breaks were replaced,
                        // so a shortened value gets more padding; outside fixed mode extraChars
                        // stays 0 and nothing is padded.
                        extraChars = yTabelle.ColMaxLengths[yColIndex] - sDaten.Length;
                    }

                    if (extraChars > 0)
                    {
                        // Right-aligned text gets all padding in front, and centred text gets the
                        // smaller half in front, e.g. 5 spare characters give 2 before and 3
                        // after; left-aligned text gets all padding after the value.
                        switch (yTabelle.ColumnsToExport[yColIndex].TextAlign)
                        {
                            case HorizontalAlignment.Right:
                                sw.Write(new string(' ', extraChars));
                                extraChars = 0;
                                break;
                            case HorizontalAlignment.Center:
                                int leftExtra = extraChars / 2;
                                sw.Write(new string(' ', leftExtra));
                                extraChars -= leftExtra;
                                break;
                        }
                    }
                    
                    if (yForCSV)
                    {
                        WriteDatenCSV(sDaten, yColIndex);
                    }
                    else
                    {
                        sw.Write(sDaten);
                    }
                    if (extraChars > 0)
                    {
                        switch (yTabelle.ColumnsToExport[yColIndex].TextAlign)
                        {
                            case HorizontalAlignment.Left:
                                sw.Write(new string(' ', extraChars));
                                break;
                            case HorizontalAlignment.Center:
                                sw.Write(new string(' ', extraChars));
                                break;
                        }
                    }
                }

                void WriteDatenZeile(PELMETRAListControlExportZeile yZeile)
                {
                    // The separator goes before every field except the first, so a line has no
                    // leading or trailing separator, and each row ends with the writer's NewLine.
                    for (int i = 0; i < yZeile.Data.Length; i++)
                    {
                        if (i > 0)
                            sw.Write(ySeparator);
                        WriteDaten(yZeile.Data[i], i);
                    }
                    sw.WriteLine();
                }

                if (yWriteColumnNames)
                {
                    // The header line is built from the column header texts and goes through the
                    // same per-field formatting, so padding, quoting and typed conversion apply to
                    // it too.
                    WriteDatenZeile(yTabelle.CreateFakedZeileWithColumnHeaderText());
                }
                foreach (var zeile in yTabelle.GetZeilen())
                {
                    WriteDatenZeile(zeile);
                    // Progress counts only data rows; the header line is not counted.
                    yProgress.IncrementCount();
                }
            }
        }
    }
}
