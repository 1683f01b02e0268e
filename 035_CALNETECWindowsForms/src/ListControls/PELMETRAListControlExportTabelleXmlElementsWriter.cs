/*
 * Writes a table as an XML document with a Tabelle root that carries the table name, one Zeile
 * element for each row, and one child element for each exported column holding the cell value.
 * Element names come from the column header texts, made valid by XmlHelper and then made unique
 * without regard to case. Typed columns are parsed from their displayed text and written in
 * XmlHelper's form, and all other text is kept as shown. The constructor flag chooses an indented
 * or a compact layout and is part of the internal name, so both variants can be registered side by
 * side.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CALNETEC.Common;

using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.ListControls
{
    internal class PELMETRAListControlExportTabelleXmlElementsWriter : PELMETRAListControlExportTabelleWriterBase
    {
        private bool _minimumXml;
        public PELMETRAListControlExportTabelleXmlElementsWriter(bool yMinimumXML)
        {
            _minimumXml = yMinimumXML;
        }

        /// <summary>
        /// Gives TEXTFILE_XML_MIN or TEXTFILE_XML_FORMATTED, depending on the constructor flag.
        /// </summary>
        public override string InternalName => "TEXTFILE_XML_" + (_minimumXml ? "MIN" : "FORMATTED");
        public override string FileTypeName => "XML-Datei " + (_minimumXml ? "(minimal)" : "(formattiert)");
        public override string FileTypeExtensionNonDotted => "xml";

        public override void WriteToFile(PELMETRAListControlExportTabelle yTabelle, FileStream yFS, PELMETRAListControlExportTabelleWriteParameters yParameters, ExceptionListener yListener)
        {
            ExceptionListener localListener = new ExceptionListener("WriteToFile");
            try
            {
                XmlWriterSettings writerSettings = new XmlWriterSettings();
                // With CloseOutput false, disposing the XmlWriter leaves yFS open.
                writerSettings.CloseOutput = false;
                writerSettings.Encoding = Encoding.UTF8;
                // Any element still open when the writer is disposed is closed then.
                writerSettings.WriteEndDocumentOnClose = true;
                writerSettings.ConformanceLevel = ConformanceLevel.Document;
                // Line breaks in cell text are written as character entities where needed, so a
                // reader keeps them instead of normalizing them.
                writerSettings.NewLineHandling = NewLineHandling.Entitize;
                if (_minimumXml)
                {
                    writerSettings.Indent = false;
                }
                else
                {
                    writerSettings.Indent = true;
                    writerSettings.IndentChars = new string(' ', 4);
                }

                using (XmlWriter w = XmlWriter.Create(yFS, writerSettings))
                {
                    string[] colNames = yTabelle.ColumnsToExport.Select(c => XmlHelper.ToCanonizedElementName(c.Text)).ToArray();
                    Hashtable htfixedColNames = new Hashtable();
                    List<string> lstUniqueColNames = new List<string>();
                    foreach (var _aFixedColName in colNames)
                    {
                        string fixedColName = _aFixedColName;
                        string lfixedColName = _aFixedColName.ToLowerInvariant();
                        // A name whose lower-cased form is already taken gets a counter appended
                        // until it is free, e.g. Name, name, Name become Name, name1, Name2; the
                        // Hashtable serves as a set of the lower-cased names.
                        int count = 0;
                        while (htfixedColNames.ContainsKey(lfixedColName))
                        {
                            fixedColName = string.Format("{0}{1}", _aFixedColName, ++count);
                            lfixedColName = fixedColName.ToLowerInvariant();
                        }
                        lstUniqueColNames.Add(fixedColName);
                        htfixedColNames[lfixedColName] = null;
                    }

                    string[] fixedColNames = lstUniqueColNames.ToArray();

                    // The XML declaration is written with standalone set to yes.
                    w.WriteStartDocument(true);
                    w.WriteStartElement("Tabelle");
                    w.WriteAttributeString("Name", yTabelle.TabellenName);
                    // Each element level has its own try/finally, so the matching end element is
                    // written even if a row or value fails, before the exception reaches the outer
                    // catch.
                    try
                    {
                        // GetZeilen reads the rows afresh from the list control on each
                        // enumeration and applies the selected-only and distinct settings.
                        foreach (PELMETRAListControlExportZeile zeile in yTabelle.GetZeilen())
                        {
                            w.WriteStartElement("Zeile");
                            try
                            {
                                for (int spaltIdx = 0; spaltIdx < zeile.Data.Length; spaltIdx++)
                                {
                                    string data = zeile.Data[spaltIdx];
                                    // Cell positions match ColumnsToExport, so spaltIdx picks the
                                    // unique element name of the same column.
                                    w.WriteStartElement(fixedColNames[spaltIdx]);
                                    try
                                    {
                                        // If a parse fails or the column has no special type, the
                                        // displayed text is written unchanged and escaped by the
                                        // XmlWriter.
                                        string result = data;
                                        switch (yTabelle.ColumnsToExport[spaltIdx].ColumnDataTyp)
                                        {
                                            case PELMETRAListViewColumnDataType.Integer:
                                                if (PELMETRAFormatHelpers.TryParseIntegerFormatted(data, out long lvalue))
                                                {
                                                    result = XmlHelper.ConvertToString(lvalue);
                                                }

                                                break;
                                            case PELMETRAListViewColumnDataType.Decimal:
                                                if (PELMETRAFormatHelpers.TryParseDecimalFormatted(data, out decimal value))
                                                {
                                                    result = XmlHelper.ConvertToString(value);
                                                }

                                                break;
                                            case PELMETRAListViewColumnDataType.DateTime:
                                                if (PELMETRAFormatHelpers.TryParseDateFormatted(data, out DateTime dt, out bool dateGiven, out bool timeGiven))
                                                {
                                                    // Unlike the CSV export, a value that has only a
                                                    // time part keeps its displayed text here.
                                                    if (dateGiven && timeGiven)
                                                    {
                                                        result = XmlHelper.ConvertToString(dt, XMLFormatHint.DateAndTime);
                                                    }
                                                    else if (dateGiven)
                                                    {
                                                        result = XmlHelper.ConvertToString(dt, XMLFormatHint.DateOnly);
                                                    }
                                                }

                                                break;
                                            case PELMETRAListViewColumnDataType.Timespan:
                                                if (PELMETRAFormatHelpers.TryParseTimeSpanFormatted(data, out TimeSpan ts))
                                                {
                                                    result = XmlHelper.ConvertToString(ts);
                                                }

                                                break;
                                        }

                                        w.WriteString(result);
                                    }
                                    finally
                                    {
                                        w.WriteEndElement();
                                    }
                                }
                            }
                            finally
                            {
                                w.WriteEndElement();
                            }

                            // Progress is counted after each row element is closed; no header row
                            // is written, even when WriteColumnNames is set, because column names
                            // appear only as element names.
                            yParameters.Progress.IncrementCount();
                        }
                    }
                    finally
                    {
                        w.WriteEndElement();
                    }
                }
            }
            catch (Exception ex)
            {
                localListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                localListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
        }
    }
}
