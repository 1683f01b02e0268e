/*
 * Prints plain text through the Windows Forms print, page setup and preview dialogs. It adds a
 * header and footer to each page and wraps long lines to the page width. The public entry points
 * put the text into _contentText and the font into _textFont. They then either run the print
 * dialog and print, or open the preview. One PrintDocument serves both: BeginPrint clears the
 * paging state, the first PrintPage call wraps the whole text, and each later call continues from
 * _lastPrintedLine, with QueryPageSettings handing the page setup to every page.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.Printing
{
    /// <summary>
    /// Druckt Plaintext-Dokumente aus
    /// </summary>
    /// <remarks>
    /// Unterstützung von Plaintext-Dateien (Support for text files)
    /// </remarks>
    public class PELMETRATextPrinter: IDisposable
	{
		#region MEMBERS
		/// <summary>
		/// Index into _umgebrochen of the first line not yet drawn. Each PrintPage call starts from
		/// it.
		/// </summary>
		private int _lastPrintedLine = -1;    // nächste zu druckende Zeile
		private int _pageNo = 0;              // aktuelle Seitenzahl
		private string _fileName = "";        // Dateiname
		/// <summary>
		/// Holds the wrapped lines built by DoUmbruch. A line ending in "\r" continues on the next
		/// line.
		/// </summary>
		private string[] _umgebrochen = new string[0];      // Alle Zeilen
		private string _contentText = "";
        private Font   _textFont = null;   // zu verwendende Schrift
        private PrintDocument printDocument;
        private PrintPreviewDialog printPreviewDialog;
        private PageSetupDialog pageSetupDialog;
        private PrintDialog printDialog;

        #endregion

        #region CTOR
        /// <summary>
        /// All three dialogs share the single printDocument and its three event handlers. Printer
        /// choice, page setup and preview therefore all act on the same job.
        /// </summary>
        public PELMETRATextPrinter()
        {
            this.printDocument = new PrintDocument();
            // printDocument
            this.printDocument.PrintPage += new PrintPageEventHandler(this.printDocument_PrintPage);
            this.printDocument.BeginPrint += new PrintEventHandler(this.printDocument_BeginPrint);
            this.printDocument.QueryPageSettings += new QueryPageSettingsEventHandler(this.printDocument_QueryPageSettings);

            this.printPreviewDialog = new PrintPreviewDialog();
            this.pageSetupDialog = new PageSetupDialog();
            this.printDialog = new PrintDialog();
            // printPreviewDialog
            this.printPreviewDialog.AutoScrollMargin = new Size(0, 0);
            this.printPreviewDialog.AutoScrollMinSize = new Size(0, 0);
            this.printPreviewDialog.ClientSize = new Size(400, 300);
            this.printPreviewDialog.Document = this.printDocument;
            this.printPreviewDialog.Enabled = true;
            this.printPreviewDialog.Name = "printPreviewDialog";
            this.printPreviewDialog.Visible = false;
            this.printPreviewDialog.Document = this.printDocument;

            // pageSetupDialog
            this.pageSetupDialog.EnableMetric = true;
            this.pageSetupDialog.Document = printDocument;
            // MM2Twips(10) gives 39, which Margins reads as hundredths of an inch. That is about
            // 10 mm on each side.
            pageSetupDialog.PageSettings.Margins = DefaultMargins();
            // printDialog
            this.printDialog.Document = this.printDocument;
        }

        ~PELMETRATextPrinter()
        {
            Dispose();
        }

        /// <summary>
        /// Disposes the print dialog, preview dialog and document, then nulls the fields, so a
        /// second call, such as the finalizer's, skips them. Printing after this throws, because
        /// the fields are null.
        /// </summary>
        public void Dispose()
        {
            if (printDialog != null)
                printDialog.Dispose();
            printDialog = null;
            if (printPreviewDialog != null)
                printPreviewDialog.Dispose();
            printPreviewDialog = null;
            if (printDocument != null)
                printDocument.Dispose();
            printDocument = null;
        }

		#endregion

		#region METHODEN
		/// <summary>
		/// Divides by 10 in integer arithmetic before scaling, so the remainder is lost: 39 gives 3
		/// * 2.54 = 7.62, rounded to 8. Convert.ToInt16 rounds halves to even and throws
		/// OverflowException outside the Int16 range.
		/// </summary>
		public static int Twips2MM(int yTwips)
		{
			return System.Convert.ToInt16((yTwips / 10) * 2.54);
		}
		/// <summary>
		/// For example, 10 gives 100 / 2.54 = 39.37, rounded to 39.
		/// </summary>
		public static int MM2Twips(int yMM)
		{
			return System.Convert.ToInt16((yMM * 10) / 2.54);
		}

		private Margins DefaultMargins()
		{
			Margins vResult = new Margins {Left = MM2Twips(10), Right = MM2Twips(10), Top = MM2Twips(10), Bottom = MM2Twips(10)};
			return vResult;
		}

		private void LoadText(string yFilePath)
		{
			_fileName = yFilePath;
			LoadText(yFilePath, Encoding.UTF8);
		}

		private void LoadText(string yFilePath, Encoding yEncoding)
		{
			_fileName = yFilePath;
			// The file is opened read-only and closed once all its text has been read.
			using (FileStream vFS = File.OpenRead(yFilePath))
				LoadText(vFS, yEncoding);
		}

		private void LoadText(Stream yStream)
		{
			LoadText(yStream, Encoding.UTF8);
		}

		private void LoadText(Stream yStream, Encoding yEncoding)
		{
			using (StreamWrapper vSW = new StreamWrapper(yStream, false))
			using (TextReader vSR = new StreamReader(vSW, yEncoding))
				LoadText(vSR);
		}

		/// <summary>
		/// Replaces the current text. The reader is read to its end but is not disposed here.
		/// </summary>
		private void LoadText(TextReader yReader)
		{
			_contentText = yReader.ReadToEnd();
		}

	    /// <summary>
	    /// Only the font is stored here; the text must already be in _contentText. On OK, the
	    /// chosen printer settings go into the document, and Print raises BeginPrint,
	    /// QueryPageSettings and PrintPage before returning. On Cancel nothing is printed.
	    /// </summary>
	    private DialogResult Print(IWin32Window yParent, Font yFont)
	    {
	        _textFont = yFont;
	        var vDlgResult = this.printDialog.ShowDialog(yParent);
	        if (DialogResult.OK == vDlgResult)
	        {
	            this.printDocument.PrinterSettings = printDialog.PrinterSettings;               // thiese saves info about which printer to print to
	            this.printDocument.Print();
	        }
	        return vDlgResult;
	    }
        #endregion

        #region Ereignisse


	    /// <summary>
	    /// Only the file overloads set _fileName. Stream, reader, text and preview prints therefore
	    /// show whichever file name was loaded last, or none.
	    /// </summary>
	    public DialogResult PELMETRAPrintFile(IWin32Window yParent, string yFileName, Font yFont)
	    {
	        LoadText(yFileName);
	        return Print(yParent, yFont);
	    }

	    public DialogResult PELMETRAPrintStream(IWin32Window yParent, Stream yStream, Font yFont)
	    {
	        LoadText(yStream);
	        return Print(yParent, yFont);
	    }

	    public DialogResult PELMETRAPrintReader(IWin32Window yParent, TextReader yReader, Font yFont)
	    {
	        LoadText(yReader);
	        return Print(yParent, yFont);
	    }

	    public DialogResult PELMETRAPrintText(IWin32Window yParent, string yText, Font yFont)
	    {
	        _contentText = yText;
	        _textFont = yFont;
	        return Print(yParent, yFont);
	    }

	    public DialogResult PELMETRAShowPageSetup(IWin32Window yParent)
	    {
	        return pageSetupDialog.ShowDialog(yParent);
        }

        /// <summary>
        /// Skips the print dialog. The preview renders the same document, so the same BeginPrint
        /// and PrintPage handlers lay out its pages.
        /// </summary>
        public DialogResult PELMETRAShowPagePreview(IWin32Window yParent, string yText, Font yFont)
        {
            _contentText = yText;
            _textFont = yFont;
            return printPreviewDialog.ShowDialog(yParent);
        }

	    private void printDocument_QueryPageSettings(object sender, QueryPageSettingsEventArgs e)
	    {
	        // Until the user changes them, these settings carry the default 10 mm margins.
	        e.PageSettings = pageSetupDialog.PageSettings;
        }
        private void printDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            _lastPrintedLine = 0;
            _pageNo = 0;
            // Null makes the first PrintPage call wrap the text again. Wrapping waits until then
            // because it needs a page's Graphics to measure text and its MarginBounds for the
            // width.
            _umgebrochen = null;
        }
        private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (_umgebrochen == null)
            {
                // Initialisierung
                DoUmbruch(e);
            }



            try
            {
                _pageNo++;
                // Stays true unless the loop below runs out of lines or an error occurs. A page
                // that fills up therefore asks for another.
                e.HasMorePages = true;

                // Seitenzahl oben rechts
                string vText = string.Format("Seite {0}", _pageNo);
                SizeF vSZ = e.Graphics.MeasureString(vText, _textFont);
                RectangleF vRectPageNum = RectangleF.FromLTRB(e.MarginBounds.Right - vSZ.Width, e.MarginBounds.Top, e.MarginBounds.Right, e.MarginBounds.Top + vSZ.Height);
                e.Graphics.DrawString(vText, _textFont, Brushes.Black, vRectPageNum);
                // Dateiname
                SizeF vSZFN = e.Graphics.MeasureString(_fileName, _textFont);
                RectangleF vRectFileName = RectangleF.FromLTRB(((e.MarginBounds.Right + e.MarginBounds.Left) / 2) - vSZFN.Width / 2, e.MarginBounds.Top, ((e.MarginBounds.Right + e.MarginBounds.Left) / 2) - vSZFN.Width / 2 + vSZFN.Width, e.MarginBounds.Top + vSZFN.Height);
                e.Graphics.DrawString(_fileName, _textFont, Brushes.Black, vRectFileName);

                // Body text starts one and a half header heights below the header row.
                float vTop = vRectFileName.Bottom + vSZFN.Height * 1.5f;

                // Draws the page number again, centred on the bottom margin. The Top of this
                // rectangle is also the lower limit for body text in the loop below.
                vRectPageNum = RectangleF.FromLTRB(((e.MarginBounds.Right + e.MarginBounds.Left) / 2) - vSZ.Width / 2, e.MarginBounds.Bottom - vSZ.Height, ((e.MarginBounds.Right + e.MarginBounds.Left) / 2) - vSZ.Width / 2 + vSZ.Width, (e.MarginBounds.Bottom));
                e.Graphics.DrawString(vText, _textFont, Brushes.Black, vRectPageNum);

                // Text
                string[] vLinesToPrint = _umgebrochen;
                // vFirstLine marks this page's first line for the fit check. The loop runs one
                // index past the last line so that reaching the end clears HasMorePages.
                int vFirstLine = _lastPrintedLine;
                // ab letztem Start weiterdrucken
                for (int i = _lastPrintedLine; i <= vLinesToPrint.Length; i++)
                {
                    if (i >= vLinesToPrint.Length)
                    {
                        e.HasMorePages = false;
                        break;
                    }

                    string vLine = vLinesToPrint[i];
                    bool vWasNextLine = false;
                    // A trailing "\r" is DoUmbruch's continuation marker; it is cut off and a mark
                    // is drawn instead. A lone "\r" is drawn as is.
                    if (vLine.EndsWith("\r") && vLine.Length>1)
                    {
                        vWasNextLine = true;
                        vLine=vLine.Substring(0, vLine.Length - 1);
                    }

                    SizeF vSZCur = e.Graphics.MeasureString(vLine, _textFont);
                    RectangleF vRectLineText = RectangleF.FromLTRB(
                        e.MarginBounds.Left, vTop, e.MarginBounds.Left + vSZCur.Width, vTop + vSZCur.Height);
                    // passt die nächste Zeile?  (Bottom - letzte Zeile ist Seitenzahl)
                    if (vTop + vSZCur.Height * 2 > vRectPageNum.Top && i > vFirstLine)
                    {
                        break;
                    }

                    // Advanced before drawing, so the next page resumes after the last line placed
                    // here.
                    _lastPrintedLine = i + 1;
                    e.Graphics.DrawString(vLine, _textFont, Brushes.Black, vRectLineText);
                    vTop += vSZCur.Height * 1.1F;

                    if (vWasNextLine)
                    {
                        // Draws the continuation mark in the last 10 units inside the right
                        // margin, ending at the bottom of the line. It is a diagonal across a 10
                        // by 10 box, then an angle in a 5 by 5 box.
                        RectangleF vRectNL = new RectangleF(e.MarginBounds.Right - 10, vRectLineText.Top + vRectLineText.Height - 10, 10, 10);
                        e.Graphics.DrawLine(Pens.Black, vRectNL.Right, vRectNL.Top, vRectNL.Left, vRectNL.Bottom);
                        RectangleF vRectRet = new RectangleF(e.MarginBounds.Right - 10, vRectLineText.Top + vRectLineText.Height - 5, 5, 5);
                        e.Graphics.DrawLine(Pens.Black, vRectRet.Left, vRectRet.Top, vRectRet.Left, vRectRet.Bottom);
                        e.Graphics.DrawLine(Pens.Black, vRectRet.Left, vRectRet.Bottom, vRectRet.Right, vRectRet.Bottom);
                    }

                }
           }
                 catch (Exception vEx)
            {
                DebugLogE.WriteLine("Fehler beim Drucken:\r\n" + new ExceptionInfo(vEx));
                 // An error is logged and ends the job instead of leading to more page requests.
                 e.HasMorePages = false;
            }
      }

        /// <summary>
        /// Umbruch an Wortgrenzen bzw. Zeichengrenzen durchführen
        /// </summary>
        private void DoUmbruch(PrintPageEventArgs e)
        {
            // Wraps each source line to the margin width less 20 units, which leaves room for the
            // continuation mark. Each remainder is inserted as line i + 1, so the loop wraps it in
            // turn.
            ArrayList vPrint = new ArrayList();
            ArrayList vLines = new ArrayList(StringHelpers.SplitToLines(_contentText));

            for (int i=0; i < vLines.Count; i++)
            {
                string vS = vLines[i] as string;
                string vNexts = "";
                // Shortens vS until it fits, moving the cut text to the front of vNexts. For "aaa
                // bbb ccc" where only "aaa bbb" fits, the break is at index 7: vS becomes "aaa
                // bbb" and vNexts " ccc".
                while (e.Graphics.MeasureString(vS, _textFont).Width > e.MarginBounds.Width - 20)
                {
                    // Text zu lang, kürzen
                    string strWS=vS;
                    int positionWS=-1;

                    // The search stops before index 0, so a leading blank is never a break point.
                    for (int j= strWS.Length - 1; j > 0; j--)
                    {
                        if (char.IsWhiteSpace(strWS[j]))
                        {
                            positionWS=j;
                            break;
                        }
                    }

                    if (positionWS>=0)
                    {
                        vS = strWS.Substring(0, positionWS);
                        vNexts = strWS.Substring(positionWS) + vNexts;
                    }
                    else
                    {
                        // Without a break point, characters are cut one at a time. A single
                        // character wider than the line leaves vS empty, which measures 0 and ends
                        // the loop.
                        vS = strWS.Substring(0, strWS.Length - 1);
                        vNexts = strWS[strWS.Length - 1] + vNexts;
                    }


                }
                // Weitere Zeilen einfügen
                if (vNexts.Length>0)
                {
                    // Drops leading blanks from the remainder. A remainder made only of blanks
                    // adds no line.
                    while (vNexts.Length > 0 && char.IsWhiteSpace(vNexts[0]))
                    {
                        if (vNexts.Length > 1)
                        {
                            vNexts = vNexts.Substring(1);
                        }
                        else
                        {
                            vNexts = string.Empty;
                        }
                    }

                    if (vNexts != string.Empty)
                    {
                        vS += "\r";  // Marke für weitere Zeile
                    }
                    vPrint.Add(vS);
                    if (vNexts!=string.Empty)
                    {
                        if (i + 1 >= vLines.Count)
                        {
                            vLines.Add(vNexts);
                        }
                        else
                        {
                            vLines.Insert(i + 1, vNexts);
                        }
                    }
                }
                else
                {
                    vPrint.Add(vS);
                }

            }
            // These lines are kept until the next BeginPrint, so every page of a job reads the
            // same wrapping.
            _umgebrochen = vPrint.ToArray(typeof(string)) as string[];
        }
        #endregion
    }
}
