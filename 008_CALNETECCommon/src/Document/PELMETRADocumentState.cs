/*
 * Holds the running formatting state while a document is processed: alignment, font and colour,
 * indents, tab stops, paper size and margins, and a one-shot page-break flag, next to font and
 * colour tables. FillParagraph stamps the paragraph-level part onto a paragraph and clears the
 * page-break flag, so a break requested before a paragraph reaches only that paragraph. The public
 * constructor builds the font table from the document's default font and every text run, then
 * merges fonts and takes colours from RTF document info when it is given. ResetParagraphProperties
 * returns layout values to their starting settings.
 */
using System;
using System.Drawing;
using System.Text;

namespace CALNETEC.Common.Document
{
    [Serializable]
    public class PELMETRADocumentState
    {
        private PELMETRADocHorizontalAlignment _currentHAlignment = PELMETRADocHorizontalAlignment.Left;
        private PELMETRADocFontCollection _fontTable = new PELMETRADocFontCollection();
        private PELMETRADocFont _currentFont = PELMETRADocFont.Empty;
        private PELMETRADocFont _defaultFont = PELMETRADocFont.Empty;
        private bool _currentIsTag = false;
        /// <summary>
        /// Set only by the parameterless constructor or the Encoding setter.
        /// </summary>
        private System.Text.Encoding _encoding;
        private Color _currentColor = System.Drawing.Color.Empty;
        private float _leftIndentMM = 0;
        private float _rightIndentMM = 0;
        private float _leftIndentFirstLineMM = 0;
        /// <summary>
        /// FillParagraph copies this collection into paragraphs; it also stores DefaultTabWidthMM.
        /// </summary>
        private PELMETRADocParagraphTabulatorCollection _tabulators = new PELMETRADocParagraphTabulatorCollection();
        private float _paperWidthMM = (float)(210);
        private float _paperHeightMM = (float)(297);
        private float _leftMarginMM = (float)(20);
        private float _topMarginMM = (float)(20);
        private float _rightMarginMM = (float)(20);
        private float _bottomMarginMM = (float)(20);
        /// <summary>
        /// A separate collection, exposed only through CurrentTabulators; FillParagraph and
        /// ResetParagraphProperties do not touch it.
        /// </summary>
        private PELMETRADocParagraphTabulatorCollection _currentTabulators = new PELMETRADocParagraphTabulatorCollection();
        private bool _nextSingleParagraphIsPageBreak;
        public bool DebugSwitchUseColorTable = false;
        
        private CALNETEC.Common.RTF.RTFColorTable _colorTable = new CALNETEC.Common.RTF.RTFColorTable();

        /// <summary>
        /// Indices missing from the colour table read as Black.
        /// </summary>
        public Color GetColorTable(int ix)
        {
            if (_colorTable.ContainsKey(ix))
            {
                return _colorTable[ix];
            }
            else
            {
                return Color.Black;
            }
        }

        #region Constructors and destructors
        /// <summary>
        /// Constructor
        /// </summary>
        internal PELMETRADocumentState()
        {
            this.DefaultFont = PELMETRADocFont.Empty;
            this.CurrentFont = PELMETRADocFont.Empty;
            if (this.DefaultFont != null)
            {
                this.FontTable.Add(this.DefaultFont);
            }
            this._encoding = StringHelpers.UnserEncoding;
        }

        /// <summary>
        /// The first guard covers only the UseColorTable flag; the font pass dereferences the
        /// document and its DocumentInfo unconditionally, so both must be non-null. Document fonts
        /// are entered first, each with index -1; fonts from yDocInfo follow with their RTF table
        /// indices.
        /// </summary>
        public PELMETRADocumentState(PELMETRADocument yPELMETRADocument, CALNETEC.Common.RTF.RTFDocumentInfo yDocInfo)
        {
            if (yPELMETRADocument != null && yPELMETRADocument.DocumentInfo != null)
            {
                DebugSwitchUseColorTable = yPELMETRADocument.DocumentInfo.UseColorTable;
            }
            PELMETRADocFontCollection fontTable = new PELMETRADocFontCollection();

            fontTable.EnsureFontEntry(yPELMETRADocument.DocumentInfo.DefaultFont, -1);

            foreach (PELMETRADocParagraph para in yPELMETRADocument.Paragraphs)
            {
                foreach (PELMETRADocTextRun pelmetraDocTextRun in para.TextRuns)
                {
                    fontTable.EnsureFontEntry(pelmetraDocTextRun.Font, -1);
                }
            }

            this.FontTable = fontTable;
            // A null default font in DocumentInfo leaves DefaultFont as PELMETRADocFont.Empty.
            if (yPELMETRADocument.DocumentInfo.DefaultFont != null)
            {
                this.DefaultFont = yPELMETRADocument.DocumentInfo.DefaultFont;
            }

            if (yDocInfo != null)
            {
                this.ImportFontTableFromRTFInfo(yDocInfo);
                ImportColorTableFromRTFInfo(yDocInfo);
            }
        }

        public void ImportColorTableFromRTFInfo(CALNETEC.Common.RTF.RTFDocumentInfo yRTFDocInfo)
        {
            // This replaces the whole table rather than merging, so earlier entries are lost.
            _colorTable = DeepCloner.CloneWithSerialize(yRTFDocInfo.ColorTable);
        }

        public void ImportFontTableFromRTFInfo(CALNETEC.Common.RTF.RTFDocumentInfo yRTFDocInfo)
        {
            // now add all fonts from the document info
            foreach (int fontIx in yRTFDocInfo.FontTable.GetAllIndices())
            {
                CALNETEC.Common.RTF.RTFFont rtfFont = yRTFDocInfo.FontTable[fontIx];
                PELMETRADocFont font = new PELMETRADocFont(rtfFont);
                this.FontTable.EnsureFontEntry(font, fontIx);
            }
        }
        #endregion

        #region Properties

        #region First-level properties
        public PELMETRADocHorizontalAlignment CurrentHAlignment
        {
            get { return this._currentHAlignment; }
            set { this._currentHAlignment = value; }
        }

        public PELMETRADocFont CurrentFont
        {
            get { return _currentFont; }
            set { _currentFont = value; }
        }

        public bool CurrentIsTag
        {
            get { return _currentIsTag; }
            set { _currentIsTag = value; }
        }

        public Color CurrentColor
        {
            get { return _currentColor; }
            // Also writes the colour into CurrentFont when that is not null.
            set
            {
                _currentColor = value;
                if (_currentFont != null)
                {
                    _currentFont.Color = value;
                }

            }
        }

        public PELMETRADocFontCollection FontTable
        {
            get { return _fontTable; }
            set { _fontTable = value; }
        }

        public PELMETRADocFont DefaultFont
        {
            get { return _defaultFont; }
            set { _defaultFont = value; }
        }

        public System.Text.Encoding Encoding
        {
            get { return _encoding; }
            set { _encoding = value; }
        }

        /// <summary>
        /// Kept inside the tabulator collection, so ImportTabs passes it to each paragraph together
        /// with the stops.
        /// </summary>
        public float DefaultTabWidthMM
        {
            get { return this._tabulators.DefaultTabWidthMM; }
            set { _tabulators.DefaultTabWidthMM = value; }
        }

        /// <summary>
        /// There is no setter, but the returned collection is mutable and is the one this state
        /// uses.
        /// </summary>
        public PELMETRADocParagraphTabulatorCollection Tabulators
        {
            get { return _tabulators; }
        }
        #endregion

        #endregion

        #region Methods
        /// <summary>
        /// Creates a paragraph only when the caller passes null; an existing one is filled in
        /// place.
        /// </summary>
        public void FillOrCreateParagraph(ref PELMETRADocParagraph yParagraph)
        {
            if (yParagraph == null)
            {
                yParagraph = new PELMETRADocParagraph();
            }

            FillParagraph(yParagraph);
        }

        /// <summary>
        /// yParagraph must not be null. ImportTabs replaces the paragraph's stops with clones, so
        /// adding or removing stops in the state later does not change this paragraph's list.
        /// </summary>
        public void FillParagraph(PELMETRADocParagraph yParagraph)
        {
            yParagraph.HAlign = this.CurrentHAlignment;
            yParagraph.Tabulators.ImportTabs(this.Tabulators, this.DefaultTabWidthMM);
            yParagraph.LeftIndentMM = this.LeftIndentMM;
            yParagraph.LeftIndentFirstLineMM = this.LeftIndentFirstLineMM;
            yParagraph.RightIndentMM = this.RightIndentMM;
            yParagraph.PageBreak = this._nextSingleParagraphIsPageBreak;
            // Clearing here makes the page break apply to exactly one paragraph.
            _nextSingleParagraphIsPageBreak = false;
        }

        public float LeftIndentMM
        {
            get { return _leftIndentMM; }
            set { _leftIndentMM = value; }
        }

        public float RightIndentMM
        {
            get { return _rightIndentMM; }
            set { _rightIndentMM = value; }
        }

        public float LeftIndentFirstLineMM
        {
            get { return _leftIndentFirstLineMM; }
            set { _leftIndentFirstLineMM = value; }
        }

        public float PaperWidthMM
        {
            get { return _paperWidthMM; }
            set { _paperWidthMM = value; }
        }

        public float PaperHeightMM
        {
            get { return _paperHeightMM; }
            set { _paperHeightMM = value; }
        }

        public float LeftMarginMM
        {
            get { return _leftMarginMM; }
            set { _leftMarginMM = value; }
        }

        public float TopMarginMM
        {
            get { return _topMarginMM; }
            set { _topMarginMM = value; }
        }

        public float RightMarginMM
        {
            get { return _rightMarginMM; }
            set { _rightMarginMM = value; }
        }

        public float BottomMarginMM
        {
            get { return _bottomMarginMM; }
            set { _bottomMarginMM = value; }
        }

        /// <summary>
        /// Font, colour, encoding, the font and colour tables and CurrentTabulators are left
        /// unchanged. Paper size and margins go back to their field initializer values.
        /// </summary>
        public void ResetParagraphProperties()
        {
            _leftIndentFirstLineMM = 0;
            _leftIndentMM = 0;
            _rightIndentMM = 0;
            _tabulators.Clear();
            _currentHAlignment = PELMETRADocHorizontalAlignment.Left;
            // 12.5, not the 12.7 that a fresh tabulator collection starts with.
            _tabulators.DefaultTabWidthMM = (float)(12.5);
            this._paperWidthMM = (float)(210);
            this._paperHeightMM = (float)(297);
            this._leftMarginMM = (float)(20);
            this._topMarginMM = (float)(20);
            this._rightMarginMM = (float)(20);
            this._bottomMarginMM = (float)(20);
            _tabulators.Clear();
            _nextSingleParagraphIsPageBreak = false;
        }

        public PELMETRADocParagraphTabulatorCollection CurrentTabulators
        {
            get { return _currentTabulators; }
            set { _currentTabulators = value; }
        }

        public bool NextSingleParagraphIsPageBreak
        {
            get { return _nextSingleParagraphIsPageBreak; }
            set { _nextSingleParagraphIsPageBreak = value; }
        }
        #endregion
    }
}
