/*
 * Builds a PELMETRADocument from paragraphs whose font, indent, alignment and name-value tab width
 * come from a PELMETRADocumentBuilderParagraphFormat that each constructor creates from the
 * document's settings. The Add methods append lines or name-value paragraphs to the document. The
 * Par overloads chain from the simplest form down to Par(text, font, indent, alignment), filling
 * each missing argument from CurrentFormat. Run builds a single text run for a paragraph.
 */
using System;
using System.Drawing;
using CALNETEC.Common;
using CALNETEC.Common.Document;

namespace CALNETEC.Windows.Forms.Controls.Documents
{
    /// <summary>
    /// Builds an PELMETRADocument paragraph by paragraph, using CurrentFormat as the default style. It
    /// is MarshalByRefObject, so it can be used across AppDomains by reference.
    /// </summary>
    public class PELMETRADocumentBuilder : MarshalByRefObject
    {
        private PELMETRADocument _document = null;
        private PELMETRADocumentBuilderParagraphFormat _currentFormat = null;

        public PELMETRADocument Document
        {
            get { return _document; }
        }

        public PELMETRADocumentBuilderParagraphFormat CurrentFormat
        {
            get { return _currentFormat; }
        }

        /// <summary>
        /// The given document is used as it is, and the format reads its current default font and
        /// left margin.
        /// </summary>
        public PELMETRADocumentBuilder(PELMETRADocument yDocument)
        {
            _document = yDocument;
            _currentFormat = new PELMETRADocumentBuilderParagraphFormat(yDocument);
        }

        public PELMETRADocumentBuilder(PELMETRADocFont yDocFont, int yLeftMarginMM)
        {
            _document = new PELMETRADocument(yDocFont);
            // The margin must be set before the format is created, because the format reads
            // LeftMargin once in its constructor to get its own LeftIndentMM.
            _document.DocumentInfo.LeftMargin = yLeftMarginMM;
            _currentFormat = new PELMETRADocumentBuilderParagraphFormat(_document);
        }

        public PELMETRADocumentBuilder(string yFontName, int yFontSizePts, int yLeftMarginMM)
        {
            _document = new PELMETRADocument(new PELMETRADocFont(yFontName, yFontSizePts));
            _document.DocumentInfo.LeftMargin = yLeftMarginMM;
            _currentFormat = new PELMETRADocumentBuilderParagraphFormat(_document);
        }

        public PELMETRADocumentBuilder(PELMETRADocumentInformation yDocumentInformation)
        {
            _document = new PELMETRADocument(yDocumentInformation);
            _currentFormat = new PELMETRADocumentBuilderParagraphFormat(_document);
        }

        public void AddLine()
        {
            _document.AddLine("");
        }

        public void AddLine(string yLine)
        {
            _document.AddLine(yLine);
        }

        public void AddNVP(int yLeftIndentMM, string yName, string yValue)
        {
            // The paragraph text is the name, a tab and the value, with one tab stop at
            // NVPTabWidthMM (40 by default), so values line up in a column. For example, "Size"
            // and "12" give "Size\t12".
            PELMETRADocParagraph p = Par($"{yName}\t{yValue}", _currentFormat.Font, yLeftIndentMM, PELMETRADocHorizontalAlignment.Left);
            p.Tabulators.Add(_currentFormat.NVPTabWidthMM);
            _document.AddParagraph(p);
        }

        public void AddNVP(string yName, string yValue)
        {
            // Goes through Par(string), so the current font style, size, alignment and left indent
            // all apply.
            PELMETRADocParagraph p = Par($"{yName}\t{yValue}");
            p.Tabulators.Add(_currentFormat.NVPTabWidthMM);
            _document.AddParagraph(p);
        }

        public void AddNVP(int yLeftIndentMM, IE2KNameValuePair yINVP)
        {
            AddNVP(yLeftIndentMM, yINVP.Name, yINVP.Value);
        }

        public void AddNVP(IE2KNameValuePair yINVP)
        {
            AddNVP(yINVP.Name, yINVP.Value);
        }

        public void AddNVP(int yLeftIndentMM, string yName, string yValue, params object[] args)
        {
            // The value is formatted with args before it is added, and the name is used as given.
            string v = PELMETRAStringHelpers.Format(yValue, args);
            AddNVP(yLeftIndentMM, yName, v);
        }

        public void AddNVP(string yName, string yValue, params object[] args)
        {
            string v = PELMETRAStringHelpers.Format(yValue, args);
            AddNVP(yName, v);
        }

        /// <summary>
        /// Size and style are set on a new PELMETRADocFont built from yFont. Each FontStyle bit is
        /// tested on its own: Bold|Italic sets Bold and Italic to True, while Regular (0) sets none
        /// and leaves the tri-states as the font was built.
        /// </summary>
        public PELMETRADocTextRun Run(string yText, PELMETRADocFont yFont, int yFontSizePts, FontStyle yFontStyle)
        {
            PELMETRADocTextRun dtr = new PELMETRADocTextRun();
            dtr.Text = yText;
            dtr.Font = new PELMETRADocFont(yFont);
            dtr.Font.SizeInPoints = yFontSizePts;

            if ((yFontStyle & FontStyle.Bold) != 0)
                dtr.Font.Bold = E2DocTriState.True;
            if ((yFontStyle & FontStyle.Italic) != 0)
                dtr.Font.Italic = E2DocTriState.True;
            if ((yFontStyle & FontStyle.Underline) != 0)
                dtr.Font.Underline = E2DocTriState.True;
            if ((yFontStyle & FontStyle.Strikeout) != 0)
                dtr.Font.Strikeout = E2DocTriState.True;

            return dtr;
        }

        public PELMETRADocTextRun Run(string yText, PELMETRADocFont yFont)
        {
            PELMETRADocTextRun r = new PELMETRADocTextRun();
            r.Text = yText;
            r.Font = new PELMETRADocFont(yFont);

            return r;
        }

        /// <summary>
        /// The paragraph gets two runs. The first is a run of spaces in the current font, one space
        /// per unit of CurrentFormat.LeftIndentMM, so 10 gives ten spaces. The second is the text
        /// in yFont. yLeftIndent goes only to the paragraph's LeftIndentMM. A negative LeftIndentMM
        /// in the format makes PadRight throw ArgumentOutOfRangeException.
        /// </summary>
        public PELMETRADocParagraph Par(string yText, PELMETRADocFont yFont, int yLeftIndent, PELMETRADocHorizontalAlignment yAlignment)
        {
            PELMETRADocParagraph par = new PELMETRADocParagraph();
            par.HAlign = yAlignment;
            par.LeftIndentMM = yLeftIndent;

            par.TextRuns.Add(Run("".PadRight(_currentFormat.LeftIndentMM), _currentFormat.Font));
            PELMETRADocTextRun r = Run(yText, yFont);
            par.TextRuns.Add(r);

            return par;
        }

        public PELMETRADocParagraph Par(string yText, PELMETRADocHorizontalAlignment yAlignment, int yFontSizePts, FontStyle yFontStyle)
        {
            // Takes the current font and overrides its size and native style. The format's left
            // indent is passed on as the paragraph indent.
            PELMETRADocFont font = new PELMETRADocFont(_currentFormat.Font);
            font.SizeInPoints = yFontSizePts;
            font.NativeFontStyle = yFontStyle;

            return Par(yText, font, _currentFormat.LeftIndentMM, yAlignment);
        }

        public PELMETRADocParagraph Par(string yText, int yFontSizePts, FontStyle yFontStyle)
        {
            // Fills in the alignment from CurrentFormat.
            return Par(yText, _currentFormat.Alignment, yFontSizePts, yFontStyle);
        }

        public PELMETRADocParagraph Par(string yText, FontStyle yFontStyle)
        {
            // Fills in the font size from CurrentFormat.
            return Par(yText, _currentFormat.Font.SizeInPoints, yFontStyle);
        }

        public PELMETRADocParagraph Par(string yText)
        {
            // Fills in the style from the current font, so this gives a paragraph entirely in the
            // current format.
            return Par(yText, _currentFormat.FontStyle);
        }
    }

    [Serializable]
    public class PELMETRADocumentBuilderParagraphFormat
    {
        private PELMETRADocFont _font;
        private PELMETRADocHorizontalAlignment _alignment;
        private int _leftIndentMM;
        /// <summary>
        /// This is the tab stop position, in mm, that AddNVP uses to place values.
        /// </summary>
        private int _nvpTabWidthMM = 40;
        private System.Collections.Generic.List<PELMETRADocParagraphTabulator> _tabStops = new System.Collections.Generic.List<PELMETRADocParagraphTabulator>();

        /// <summary>
        /// Font comes from the document's DefaultFont and the indent from its LeftMargin as it
        /// stands at construction. Alignment stays at the enum's default value until it is set.
        /// </summary>
        public PELMETRADocumentBuilderParagraphFormat(PELMETRADocument yDocument)
        {
            _font = yDocument.DocumentInfo.DefaultFont;
            _leftIndentMM = Convert.ToInt32(yDocument.DocumentInfo.LeftMargin);
        }

        public PELMETRADocFont Font
        {
            get
            {
                return _font;
            }

            set
            {
                _font = value;
            }
        }

        public FontStyle FontStyle
        {
            // FontStyle and FontSizePts read through to the current Font, so setting Font changes
            // both.
            get { return _font.NativeFontStyle; }
        }

        public int FontSizePts
        {
            get
            {
                return _font.SizeInPoints;
            }
        }

        public PELMETRADocHorizontalAlignment Alignment
        {
            get
            {
                return _alignment;
            }

            set
            {
                _alignment = value;
            }
        }

        public int LeftIndentMM
        {
            get
            {
                return _leftIndentMM;
            }

            set
            {
                _leftIndentMM = value;
            }
        }

        public int NVPTabWidthMM
        {
            get
            {
                return _nvpTabWidthMM;
            }

            set
            {
                _nvpTabWidthMM = value;
            }
        }

        public System.Collections.Generic.List<PELMETRADocParagraphTabulator> TabStops
        {
            get
            {
                return _tabStops;
            }
        }
    }
}
