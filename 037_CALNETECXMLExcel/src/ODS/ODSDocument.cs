/*
 * Reads an OpenDocument spreadsheet package, a zip archive, into XmlDocuments and offers a lazy,
 * read-only view of its sheets, rows and cells. ODSTools.LoadODSFile walks the archive entries,
 * parses content.xml, meta.xml, styles.xml and META-INF/manifest.xml, reads mimetype as text and
 * stores them all on an ODSFile. From there WorkSheets, GetRows, Cells and Wert each query the
 * content document only on demand, using a namespace manager built from the content's name table,
 * which is why every wrapper keeps a reference back to its ODSFile. Repeated cells are expanded
 * into list entries that share one ODSCell object.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using ICSharpCode.SharpZipLib.Zip;

namespace CALNETEC.XML.Excel.ODS
{
    [Serializable()]
    public class ODSFile
    {
        /// <summary>
        /// Parsed package parts; each stays null when its entry is missing from the archive, and
        /// Content is what every sheet, row and cell query runs against.
        /// </summary>
        private XmlDocument _content;
        private XmlDocument _meta;
        private XmlDocument _styles;
        private XmlDocument _manifest;

        /// <summary>
        /// Null until WorkSheets is first read, then cached; later changes to Content are not
        /// reflected.
        /// </summary>
        List<ODSWorkSheet> _workSheets;

        /// <summary>
        /// Get content.xml Parsed as XmlDocument
        /// </summary>
        public XmlDocument Content
        {
            get { return _content; }
            internal set { _content = value; }
        }

        /// <summary>
        /// Get meta.xml Parsed as XmlDocument
        /// </summary>
        public XmlDocument Meta
        {
            get { return _meta; }
            internal set { _meta = value; }
        }
        public XmlDocument Styles
        {
            get { return _styles; }
            internal set { _styles = value; }
        }

        /// <summary>
        /// Raw text of the mimetype entry, decoded as UTF-8 with byte order mark detection and not
        /// trimmed.
        /// </summary>
        string mimetype;
        public string Mimetype
        {
            get { return mimetype; }
            internal set { mimetype = value; }
        }

        public XmlDocument Manifest
        {
            get { return _manifest; }
            internal set { _manifest = value; }
        }
        /// <summary>
        /// List WorkSheets in this ODS File
        /// </summary>
        public IReadOnlyList<ODSWorkSheet> WorkSheets
        {
            get
            {
                // The first read runs the XPath query; ListWorkSheets catches query errors and
                // returns whatever it collected before them, and that list is cached.
                if (_workSheets == null)
                {
                    _workSheets = ODSTools.ListWorkSheets(this);
                }
                return _workSheets;
            }
        }
    }

    [Serializable()]
    public class ODSWorkSheet
    {
        /// <summary>
        /// The table:table element for this sheet; it is settable, so the wrapper can be pointed at
        /// another node.
        /// </summary>
        XmlNode _xnWorkSheet;
        ODSFile _parent;
        public XmlNode XnWorkSheet { get => _xnWorkSheet; set => _xnWorkSheet = value; }
        internal ODSWorkSheet(XmlNode xnWorkSheet, ODSFile parent)
        {
            _xnWorkSheet = xnWorkSheet;
            _parent = parent;
        }
        public string Name
        {
            get
            {
                // Name comes from the table:name attribute; a sheet without it reports an empty
                // string.
                XmlNamespaceManager nmgr = ODSTools.CreateNMGR(_parent);
                XmlAttribute atbName = _xnWorkSheet.SelectSingleNode("@table:name", nmgr) as XmlAttribute;
                if (atbName != null)
                {
                    return atbName.Value;
                }
                return "";
            }
        }
        public IEnumerable<ODSRow> GetRows()
        {
            // Deferred: the row query runs when enumeration starts, and each enumeration creates
            // new ODSRow objects, so cell lists cached on one pass are not shared with the next.
            return ODSTools.CreateRowsEnumeration(_xnWorkSheet, _parent);
        }
    }
    public class ODSRow
    {
        XmlNode _xnRow;
        ODSFile _parent;
        List<ODSCell> _cells;

        internal ODSRow(XmlNode xnRow, ODSFile parent)
        {
            _xnRow = xnRow;
            _parent = parent;
        }
        public List<ODSCell> Cells
        {
            get
            {
                // Built once per ODSRow; repeated cells appear as several entries that are the
                // same ODSCell instance.
                if (_cells == null)
                {
                    _cells = ODSTools.CreateCellList(_xnRow, _parent);
                }
                return _cells;
            }
        }
    }
    public class ODSCell
    {
        XmlNode _xnCell;
        ODSFile _parent;
        string _wert;
        /// <summary>
        /// Stays 1 for a cell created outside CreateCellList; CreateCellList overwrites it from the
        /// attribute.
        /// </summary>
        int _numberColumnsRepeated = 1;

        internal ODSCell(XmlNode xnCell, ODSFile parent)
        {
            _xnCell = xnCell;
            _parent = parent;
        }
        public string Wert
        {
            get
            {
                // ReadCellWert never returns null, so the text is read at most once per ODSCell,
                // and repeated entries sharing that object read it once for all their positions.
                if (_wert == null)
                {
                    _wert = ODSTools.ReadCellWert(_xnCell, _parent);
                }
                return _wert;
            }
        }
        /// <summary>
        /// 20201122: Implementiert, entgegen der ursprünglichen Planung.
        /// Dies ist aber unbedingt notwendig, da aus Performance-Gründen
        /// beim Einlesen einer großen ODF-Datei nicht jede einzelne
        /// wiederholte Zelle angelegt wird, sondern nur eine Zelle entsteht,
        /// die repeated ist (meist haben diese dann den Wert EMPTY).
        /// </summary>
        /// <remarks>
        /// Werden Zellen in xml-Dateien von ODS wiederholt, sieht das so aus:
        /// <code>
        ///           <table:table-cell table:number-columns-repeated="250" />
        /// </code>
        /// </remarks>
        public int NumberColumnsRepeated
        {
            get
            {
                return _numberColumnsRepeated;
            }
            internal set { _numberColumnsRepeated = value; }

        }

    }





    /// <summary>
    /// Stateless helpers behind the wrappers; the query methods take the ODSFile only to build a
    /// namespace manager from its content.
    /// </summary>
    public static class ODSTools
    {
        public const string XMLNS_Office = "urn:oasis:names:tc:opendocument:xmlns:office:1.0";
        public const string XMLNS_Table = "urn:oasis:names:tc:opendocument:xmlns:table:1.0";
        public const string XMLNS_Text = "urn:oasis:names:tc:opendocument:xmlns:text:1.0";
        public const string XMLNS_Style = "urn:oasis:names:tc:opendocument:xmlns:style:1.0";
        public const string XMLNS_Drawing = "urn:oasis:names:tc:opendocument:xmlns:drawing:1.0";
        public const string XMLNS_FO = "urn:oasis:names:tc:opendocument:xmlns:xsl-fo-compatible:1.0";
        public const string XMLNS_XLink = "http://www.w3.org/1999/xlink";
        public const string XMLNS_Dc = "http://purl.org/dc/elements/1.1/";
        public const string XMLNS_Number = "urn:oasis:names:tc:opendocument:xmlns:datastyle:1.0";
        public const string XMLNS_SVG = "urn:oasis:names:tc:opendocument:xmlns:svg-compatible:1.0";
        public const string XMLNS_OF = "urn:oasis:names:tc:opendocument:xmlns:of:1.2"; 
        public const string XMLNS_Manifest = "urn:oasis:names:tc:opendocument:xmlns:manifest:1.0";
        #region LOAD
        // ##############################################################################
        // #                    ODSDocument
        // ##############################################################################

        public static ODSFile LoadODSFile(string yPath, ExceptionListener yListener = null)
        {
            // The file stream is disposed by this using block whatever the inner call does with
            // it.
            using (FileStream fs = File.OpenRead(yPath))
            {
                return LoadODSFile(fs, true, yListener);
            }
        }
        // ------------------------------------------------------
        public static ODSFile LoadODSFile(Stream yStream, bool yCloseStream = true, ExceptionListener yListener = null)
        {
            // Stays null when loading fails or when the archive has neither content.xml nor
            // meta.xml.
            ODSFile ret = null;
            ExceptionListener eL = new ExceptionListener("LoadODSFile");
            try
            {
                XmlDocument docContent = null;
                XmlDocument docMeta = null;
                XmlDocument docStyles = null;
                XmlDocument docMainifest = null;
                string mimetype = null;

                using (StreamWrapper sw = new StreamWrapper(yStream, yCloseStream))
                {
                    ZipFile zipFile = new ZipFile(sw);
                    foreach (ZipEntry ze in zipFile)
                    {
                        // Entry names are trimmed and lower-cased before an exact match, so
                        // Content.xml also matches; entries in subfolders other than
                        // meta-inf/manifest.xml are ignored, and a later duplicate entry replaces
                        // an earlier one.
                        if (ze.Name.Trim().ToLowerInvariant() == "content.xml")
                        {
                            Stream partDocumentStream = zipFile.GetInputStream(ze);
                            XmlDocument docContentTemp = new XmlDocument();
                            docContentTemp.Load(partDocumentStream);
                            docContent = docContentTemp;
                        }
                        else if (ze.Name.Trim().ToLowerInvariant() == "meta.xml")
                        {
                            Stream partDocumentStream = zipFile.GetInputStream(ze);
                            XmlDocument docMetaTemp = new XmlDocument();
                            docMetaTemp.Load(partDocumentStream);
                            docMeta = docMetaTemp;
                        }
                        else if (ze.Name.Trim().ToLowerInvariant() == "styles.xml")
                        {
                            Stream partDocumentStream = zipFile.GetInputStream(ze);
                            XmlDocument docStylesTemp = new XmlDocument();
                            docStylesTemp.Load(partDocumentStream);
                            docStyles = docStylesTemp;
                        }
                        else if (ze.Name.Trim().ToLowerInvariant() == "mimetype")
                        {
                            Stream partDocumentStream = zipFile.GetInputStream(ze);
                            // The entry is copied into an intermediate stream and rewound before
                            // decoding, so the reader starts at its first byte.
                            using (TransferStream ts = TransferStream.CreateInstance())
                            {
                                byte[] buffer = new byte[85 * 1000];
                                int bytesSize;
                                while ((bytesSize = partDocumentStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    ts.Write(buffer, 0, bytesSize);
                                }
                                ts.Rewind();
                                using (StreamWrapper sw2 = new StreamWrapper(ts, false))
                                    using (System.IO.StreamReader reader = new System.IO.StreamReader(sw2, System.Text.Encoding.UTF8, true))
                                    {
                                        mimetype = reader.ReadToEnd();
                                    }
                            }
                        }
                        else if (ze.Name.Trim().ToLowerInvariant() == "meta-inf/manifest.xml")
                        {
                            Stream partDocumentStream = zipFile.GetInputStream(ze);
                            XmlDocument docManifestTemp = new XmlDocument();
                            docManifestTemp.Load(partDocumentStream);
                            docMainifest = docManifestTemp;
                        }
                    }
                }
                // Either part is enough: a package with only meta.xml loads with a null Content,
                // so its sheet list comes back empty.
                if (docContent != null || docMeta != null)
                {
                    ret = new ODSFile();
                    ret.Content = docContent;
                    ret.Meta = docMeta;
                    ret.Styles = docStyles;
                    ret.Manifest = docMainifest;
                    ret.Mimetype = mimetype;
                }
            }
            catch (Exception exc)
            {
                // Errors from opening the archive or parsing any part are recorded instead of
                // thrown, and the method then returns null.
                eL.AddExceptionInfo(new ExceptionInfo(exc));
            }
            finally
            {
                // Runs on success too; collected errors, if any, are forwarded to the caller's
                // listener.
                eL.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
            return ret;
        }
        internal static List<ODSWorkSheet> ListWorkSheets(ODSFile yODSFile, ExceptionListener yListener = null)
        {
            List<ODSWorkSheet> ws = new List<ODSWorkSheet>();
            ExceptionListener eL = new ExceptionListener("ListWorkSheets");
            try
            {
                XmlNamespaceManager nmgr = CreateNMGR(yODSFile);
                // Only table:table elements directly below office:spreadsheet count as sheets,
                // taken in document order.
                foreach (XmlNode xnTable in yODSFile.Content.SelectNodes("//office:spreadsheet/table:table", nmgr))
                {
                    ODSWorkSheet wsNew = new ODSWorkSheet(xnTable, yODSFile);
                    ws.Add(wsNew);
                }
            }
            catch (Exception exc)
            {
                eL.AddExceptionInfo(new ExceptionInfo(exc));
            }
            finally
            {
                eL.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
            return ws;
        }
        #endregion LOAD

        #region XMLNS
        internal static XmlNamespaceManager CreateNMGR(ODSFile yODSFile)
        {
            // Uses the content document's name table; XPath in this class must use the prefixes
            // registered here, and because matching is by namespace URI a file that declares other
            // prefixes still resolves.
            XmlNamespaceManager nmgr = new XmlNamespaceManager(yODSFile.Content.NameTable);
            nmgr.AddNamespace("office", XMLNS_Office);
            nmgr.AddNamespace("table", XMLNS_Table);
            nmgr.AddNamespace("text", XMLNS_Text);
            nmgr.AddNamespace("style", XMLNS_Style);
            nmgr.AddNamespace("draw", XMLNS_Drawing);
            nmgr.AddNamespace("fo", XMLNS_FO);
            nmgr.AddNamespace("xlink", XMLNS_XLink);
            nmgr.AddNamespace("dc", XMLNS_Dc);
            nmgr.AddNamespace("number", XMLNS_Number);
            nmgr.AddNamespace("svg", XMLNS_SVG);
            nmgr.AddNamespace("of", XMLNS_OF);
            return nmgr;
        }
        #endregion XMLNS

        #region Rows, Cells
        internal static IEnumerable<ODSRow> CreateRowsEnumeration(XmlNode yXNWorkSheet, ODSFile yODSFile)
        {
            XmlNamespaceManager nmgr = CreateNMGR(yODSFile);
            // Only direct table:table-row children are selected; rows nested in other child
            // elements of the table are skipped.
            XmlNodeList lr = yXNWorkSheet.SelectNodes("table:table-row", nmgr);
            foreach (XmlNode xnRow in lr)
            {
                ODSRow row = new ODSRow(xnRow, yODSFile);
                yield return row;
            }
        }

        internal static List<ODSCell> CreateCellList(XmlNode yXNRow, ODSFile yODSFile)
        {
            List<ODSCell> cells = new List<ODSCell>();
            XmlNamespaceManager nmgr = CreateNMGR(yODSFile);
            XmlNodeList lc = yXNRow.SelectNodes("table:table-cell", nmgr);
            foreach (XmlNode xnCell in lc)
            {
                ODSCell cell = new ODSCell(xnCell, yODSFile);
                cell.NumberColumnsRepeated = ReadNumberColumnsRepeated(xnCell, yODSFile);
                // Each repeat adds the same reference: number-columns-repeated="3" gives three
                // entries pointing at one ODSCell, while a value of 0 or below adds no entry at
                // all.
                for (int x = 0; x < cell.NumberColumnsRepeated; x++)
                {
                    cells.Add(cell);
                }
            }
            return cells;
        }
        #endregion Rows, Cells

        #region Cells
        internal static string ReadCellWert(XmlNode yXNCell, ODSFile yODSFile)
        {
            StringBuilder sb = new StringBuilder();
            XmlNamespaceManager nmgr = CreateNMGR(yODSFile);
            foreach (XmlNode xnP in yXNCell.SelectNodes("text:p", nmgr))
            {
                // A newline goes only between paragraphs: text:p elements "a" and "b" give "a" +
                // Environment.NewLine + "b", and a cell without direct text:p children gives an
                // empty string.
                if (sb.Length > 0)
                    sb.AppendLine();
                sb.Append(XmlHelper.GetNodeContent(xnP, ""));
            }
            return sb.ToString();
        }
        internal static int ReadNumberColumnsRepeated(XmlNode yXNCell, ODSFile yODSFile)
        {
            int numberColumnsRepeated = 1; // Default = 1
            XmlNamespaceManager nmgr = CreateNMGR(yODSFile);
            XmlAttribute atb = yXNCell.SelectSingleNode("@table:number-columns-repeated", nmgr) as XmlAttribute;
            // A missing or non-numeric attribute keeps the default; any parsed value is used
            // unchanged, even 0 or negative.
            if (atb != null && int.TryParse(atb.Value, out int r))
            {
                numberColumnsRepeated = r;
            }
            return numberColumnsRepeated;
        }
        #endregion Cells
    }
}
