using System;
using System.Collections.Generic;
using System.Drawing;

namespace CALNETEC.Common.Document
{
    /// <summary>
    /// Lays out one paragraph into lines (word wrap, indents, tab stops, alignment) and draws the
    /// lines that fit into the given bounds. A paragraph that is longer than a page is printed in
    /// parts; SetLineCountAlreadyPrinted tells where the next part starts.
    /// </summary>
    [Serializable]
    public class PELMETRADocParagraphPrinter
    {
        private PELMETRADocumentPrinter _printer;
        private PELMETRADocParagraph _paragraph;
        private bool _limitToBounds;
        private bool _hasExceededBounds;
        private RectangleF _lastPrintedBounds = RectangleF.Empty;
        private int _lastPrintedLineCount;
        private int _lineCountAlreadyPrinted;
        private int _lastPrintedPageNumber;

        [NonSerialized]
        private List<PrintLine> _lines;
        [NonSerialized]
        private List<Font> _fonts;
        [NonSerialized]
        private int _firstLineOnPage;

        public PELMETRADocParagraphPrinter(PELMETRADocumentPrinter yPrinter, PELMETRADocParagraph yParagraph)
        {
            _printer = yPrinter;
            _paragraph = yParagraph;
        }

        public PELMETRADocParagraph Paragraph
        {
            get { return _paragraph; }
        }

        /// <summary>
        /// false: the paragraph either fits as a whole or HasExceededBounds is set. true: as many
        /// lines as fit are taken, at least one.
        /// </summary>
        public bool LimitToBounds
        {
            get { return _limitToBounds; }
            set { _limitToBounds = value; }
        }

        /// <summary>
        /// true if lines of the paragraph are left over after the last layout.
        /// </summary>
        public bool HasExceededBounds
        {
            get { return _hasExceededBounds; }
        }

        /// <summary>
        /// The area the taken lines fill, in the unit of the last layout.
        /// </summary>
        public RectangleF LastPrintedBounds
        {
            get { return _lastPrintedBounds; }
        }

        /// <summary>
        /// How many lines of the paragraph are printed when the lines of the last layout are:
        /// those of earlier pages plus the taken ones.
        /// </summary>
        public int LastPrintedLineCount
        {
            get { return _lastPrintedLineCount; }
        }

        public void SetLineCountAlreadyPrinted(int yLineCount, int yPageNumber)
        {
            _lineCountAlreadyPrinted = yLineCount;
            _lastPrintedPageNumber = yPageNumber;
        }

        /// <summary>
        /// Lays out the lines not yet printed into yBounds (in yUnit). A paragraph with a page
        /// break takes no line unless it starts at the top of the page.
        /// </summary>
        public void PerformLayout(PELMETRADocumentPrintArgs yArgs, RectangleF yBounds, GraphicsUnit yUnit, bool yIsFirstParagraph)
        {
            PELMETRADocumentGraphicsBase lGraphics = yArgs.Graphics;
            float lWidth = lGraphics.ConvertUnits(yUnit, lGraphics.PageUnit, yBounds.Width);
            float lHeight = lGraphics.ConvertUnits(yUnit, lGraphics.PageUnit, yBounds.Height);

            _lines = LayoutLines(lGraphics, lWidth);
            _firstLineOnPage = Math.Min(_lineCountAlreadyPrinted, _lines.Count);

            int lRemaining = _lines.Count - _firstLineOnPage;
            int lFitting = 0;
            float lFittingHeight = 0;
            bool lAtTopOfPage = Math.Abs(yBounds.Top - yArgs.Bounds.Top) < 0.001f;
            if (!(_paragraph.PageBreak && _firstLineOnPage == 0 && !lAtTopOfPage))
            {
                // A tiny tolerance keeps rounding from pushing a line that just fits off the page.
                while (lFitting < lRemaining
                    && lFittingHeight + _lines[_firstLineOnPage + lFitting].Height <= lHeight + 0.001f)
                {
                    lFittingHeight += _lines[_firstLineOnPage + lFitting].Height;
                    lFitting++;
                }
            }

            int lTaken = lRemaining;
            if (_limitToBounds)
            {
                lTaken = Math.Min(lRemaining, Math.Max(1, lFitting));
            }

            float lTakenHeight = 0;
            for (int i = 0; i < lTaken; i++)
            {
                lTakenHeight += _lines[_firstLineOnPage + i].Height;
            }

            _hasExceededBounds = _limitToBounds ? (lTaken < lRemaining) : (lFitting < lRemaining);
            _lastPrintedLineCount = _firstLineOnPage + lTaken;
            _lastPrintedBounds = new RectangleF(yBounds.Left, yBounds.Top, yBounds.Width,
                lGraphics.ConvertUnits(lGraphics.PageUnit, yUnit, lTakenHeight));
        }

        /// <summary>
        /// Lays out as PerformLayout does and draws the taken lines.
        /// </summary>
        public void PerformPrint(PELMETRADocumentPrintArgs yArgs, RectangleF yBounds, GraphicsUnit yUnit, bool yIsFirstParagraph)
        {
            PerformLayout(yArgs, yBounds, yUnit, yIsFirstParagraph);

            PELMETRADocumentGraphicsBase lGraphics = yArgs.Graphics;
            float lLeft = lGraphics.ConvertUnits(yUnit, lGraphics.PageUnit, yBounds.Left);
            float lTop = lGraphics.ConvertUnits(yUnit, lGraphics.PageUnit, yBounds.Top);

            using (StringFormat lFormat = CreateStringFormat())
            {
                for (int i = _firstLineOnPage; i < _lastPrintedLineCount; i++)
                {
                    PrintLine lLine = _lines[i];
                    foreach (PrintPiece lPiece in lLine.Pieces)
                    {
                        if (lPiece.Text.Length == 0) continue;
                        // Pieces of different sizes share the base line of the line. The rectangle only
                        // anchors the top left corner; it is larger than the text, so that no surface
                        // wraps or drops a piece that fits exactly.
                        RectangleF lRect = new RectangleF(lLeft + lPiece.X, lTop + lLine.Ascent - lPiece.Ascent,
                            lPiece.Width + lPiece.Height, lPiece.Height * 2);
                        lGraphics.DrawString(lPiece.Text, lPiece.Font, lPiece.Color, lRect, lFormat);
                        _printer.LastPrintedFont = lPiece.Font;
                    }
                    lTop += lLine.Height;
                }
            }
        }

        #region Layout

        private class PrintPiece
        {
            public string Text;
            public Font Font;
            public Color Color;
            public float X;
            public float Width;
            /// <summary>
            /// Width without trailing blanks; what counts at the end of a line.
            /// </summary>
            public float InkWidth;
            public float Height;
            public float Ascent;
        }

        private class PrintLine
        {
            public List<PrintPiece> Pieces = new List<PrintPiece>();
            public float Height;
            public float Ascent;
            public bool HasTab;
            public bool EndsWithBreak;
        }

        private enum TokenKind
        {
            Word,
            Tab,
            Break
        }

        private class Token
        {
            public TokenKind Kind;
            public string Text = "";
            public Font Font;
            public Color Color;
        }

        private static StringFormat CreateStringFormat()
        {
            StringFormat lFormat = new StringFormat(StringFormat.GenericTypographic);
            lFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
            lFormat.Alignment = StringAlignment.Near;
            lFormat.LineAlignment = StringAlignment.Near;
            return lFormat;
        }

        /// <summary>
        /// Cuts the runs into words (a word keeps the blanks behind it), tab jumps and line breaks.
        /// </summary>
        private List<Token> CreateTokens()
        {
            List<Token> lTokens = new List<Token>();
            foreach (PELMETRADocTextRun lRun in _paragraph.TextRuns)
            {
                Font lFont = CreateFont(lRun.Font);
                Color lColor = (lRun.Font != null && lRun.Font.Color != Color.Empty) ? lRun.Font.Color : _printer.DefaultColor;

                if (lRun.StartAtNextTabPosition)
                {
                    lTokens.Add(new Token() { Kind = TokenKind.Tab, Font = lFont, Color = lColor });
                }

                string lText = (lRun.Text ?? "").Replace("\r\n", "\n").Replace('\r', '\n');
                int lWordStart = 0;
                for (int i = 0; i <= lText.Length; i++)
                {
                    bool lAtEnd = (i == lText.Length);
                    char c = lAtEnd ? '\0' : lText[i];
                    bool lWordEnds = lAtEnd || c == '\n' || c == '\t'
                        || (i > lWordStart && c != ' ' && lText[i - 1] == ' ');
                    if (lWordEnds && i > lWordStart)
                    {
                        lTokens.Add(new Token() { Kind = TokenKind.Word, Text = lText.Substring(lWordStart, i - lWordStart), Font = lFont, Color = lColor });
                        lWordStart = i;
                    }
                    if (!lAtEnd && (c == '\n' || c == '\t'))
                    {
                        lTokens.Add(new Token() { Kind = (c == '\n') ? TokenKind.Break : TokenKind.Tab, Font = lFont, Color = lColor });
                        lWordStart = i + 1;
                    }
                }
            }
            return lTokens;
        }

        private Font CreateFont(PELMETRADocFont yFont)
        {
            if (_fonts == null) _fonts = new List<Font>();
            Font lFont = PELMETRADocumentPrinter.CreateFont(_printer.DefaultFont, yFont);
            _fonts.Add(lFont);
            return lFont;
        }

        private void DisposeFonts()
        {
            if (_fonts == null) return;
            foreach (Font lFont in _fonts)
            {
                lFont.Dispose();
            }
            _fonts.Clear();
        }

        private List<PrintLine> LayoutLines(PELMETRADocumentGraphicsBase yGraphics, float yWidth)
        {
            DisposeFonts();
            List<Token> lTokens = CreateTokens();
            List<PrintLine> lLines = new List<PrintLine>();

            float lLeftIndent = yGraphics.ConvertUnits(GraphicsUnit.Millimeter, yGraphics.PageUnit, _paragraph.LeftIndentMM);
            float lFirstLineIndent = yGraphics.ConvertUnits(GraphicsUnit.Millimeter, yGraphics.PageUnit, _paragraph.LeftIndentFirstLineMM);
            float lRight = yWidth - yGraphics.ConvertUnits(GraphicsUnit.Millimeter, yGraphics.PageUnit, _paragraph.RightIndentMM);

            using (StringFormat lFormat = CreateStringFormat())
            {
                PrintLine lLine = new PrintLine();
                float lX = lLeftIndent + lFirstLineIndent;
                // Pieces behind a right or centred tab stop are moved once the segment is complete.
                int lSegmentStart = 0;
                PELMETRADocParagraphTabulator lSegmentTab = null;
                float lSegmentTabX = 0;
                Font lLastFont = _printer.DefaultFont;

                foreach (Token lToken in lTokens)
                {
                    lLastFont = lToken.Font;
                    if (lToken.Kind == TokenKind.Word)
                    {
                        PrintPiece lPiece = CreatePiece(yGraphics, lToken, lFormat);
                        if (lX + lPiece.InkWidth > lRight && lLine.Pieces.Count > 0)
                        {
                            AlignSegment(lLine, lSegmentStart, lSegmentTab, lSegmentTabX);
                            FinishLine(yGraphics, lLines, lLine, lToken.Font, lLeftIndent, lRight, false);
                            lLine = new PrintLine();
                            lX = lLeftIndent;
                            lSegmentStart = 0;
                            lSegmentTab = null;
                        }
                        lPiece.X = lX;
                        lX += lPiece.Width;
                        lLine.Pieces.Add(lPiece);
                    }
                    else if (lToken.Kind == TokenKind.Tab)
                    {
                        AlignSegment(lLine, lSegmentStart, lSegmentTab, lSegmentTabX);
                        PELMETRADocParagraphTabulator lTab = GetNextTab(yGraphics, lX);
                        float lTabX = yGraphics.ConvertUnits(GraphicsUnit.Millimeter, yGraphics.PageUnit, lTab.PositionMM);
                        if (lTabX > lRight && lLine.Pieces.Count > 0)
                        {
                            // The tab stop lies behind the line end: the jump starts on a new line.
                            FinishLine(yGraphics, lLines, lLine, lToken.Font, lLeftIndent, lRight, false);
                            lLine = new PrintLine();
                            lX = lLeftIndent;
                            lTab = GetNextTab(yGraphics, lX);
                            lTabX = yGraphics.ConvertUnits(GraphicsUnit.Millimeter, yGraphics.PageUnit, lTab.PositionMM);
                        }
                        // An empty piece carries the font, so the line height fits the jump.
                        lLine.Pieces.Add(CreatePiece(yGraphics, lToken, lFormat));
                        lLine.Pieces[lLine.Pieces.Count - 1].X = lX;
                        lLine.HasTab = true;
                        lX = Math.Max(lX, lTabX);
                        lSegmentStart = lLine.Pieces.Count;
                        lSegmentTab = lTab;
                        lSegmentTabX = lTabX;
                    }
                    else
                    {
                        AlignSegment(lLine, lSegmentStart, lSegmentTab, lSegmentTabX);
                        FinishLine(yGraphics, lLines, lLine, lToken.Font, lLeftIndent, lRight, true);
                        lLine = new PrintLine();
                        lX = lLeftIndent;
                        lSegmentStart = 0;
                        lSegmentTab = null;
                    }
                }

                if (lLine.Pieces.Count > 0 || lLines.Count == 0 || lLines[lLines.Count - 1].EndsWithBreak)
                {
                    AlignSegment(lLine, lSegmentStart, lSegmentTab, lSegmentTabX);
                    // The last line of a paragraph is never stretched.
                    FinishLine(yGraphics, lLines, lLine, lLastFont, lLeftIndent, lRight, true);
                }
            }
            return lLines;
        }

        private PELMETRADocParagraphTabulator GetNextTab(PELMETRADocumentGraphicsBase yGraphics, float yX)
        {
            float lXMM = yGraphics.ConvertUnits(yGraphics.PageUnit, GraphicsUnit.Millimeter, yX);
            return _paragraph.Tabulators.GetNextTabulatorAt(lXMM);
        }

        private PrintPiece CreatePiece(PELMETRADocumentGraphicsBase yGraphics, Token yToken, StringFormat yFormat)
        {
            PrintPiece lPiece = new PrintPiece();
            lPiece.Text = yToken.Text;
            lPiece.Font = yToken.Font;
            lPiece.Color = yToken.Color;
            lPiece.Width = Measure(yGraphics, yToken.Text, yToken.Font, yFormat);
            string lInk = yToken.Text.TrimEnd(' ');
            lPiece.InkWidth = (lInk.Length == yToken.Text.Length) ? lPiece.Width : Measure(yGraphics, lInk, yToken.Font, yFormat);
            lPiece.Height = yGraphics.GetFontLineDistance(yToken.Font);
            lPiece.Ascent = GetAscent(yToken.Font, lPiece.Height);
            return lPiece;
        }

        private static float Measure(PELMETRADocumentGraphicsBase yGraphics, string yText, Font yFont, StringFormat yFormat)
        {
            if (yText.Length == 0) return 0;
            int lChars, lLines;
            return yGraphics.MeasureString(yText, yFont, new SizeF(100000f, 100000f), yFormat, out lChars, out lLines).Width;
        }

        /// <summary>
        /// The part of the line distance above the base line, from the font family's metrics.
        /// </summary>
        private static float GetAscent(Font yFont, float yLineDistance)
        {
            int lLineSpacing = yFont.FontFamily.GetLineSpacing(yFont.Style);
            if (lLineSpacing <= 0) return yLineDistance;
            return yLineDistance * yFont.FontFamily.GetCellAscent(yFont.Style) / lLineSpacing;
        }

        /// <summary>
        /// Moves the pieces behind a right or centred tab stop so that they end at, or centre on,
        /// the stop; they never move left of where the jump began.
        /// </summary>
        private static void AlignSegment(PrintLine yLine, int ySegmentStart, PELMETRADocParagraphTabulator yTab, float yTabX)
        {
            if (yTab == null || yTab.Type == PELMETRADocParagraphTabulatorType.Left || ySegmentStart >= yLine.Pieces.Count)
            {
                return;
            }
            PrintPiece lLast = yLine.Pieces[yLine.Pieces.Count - 1];
            float lSegmentWidth = lLast.X + lLast.InkWidth - yLine.Pieces[ySegmentStart].X;
            float lTarget = (yTab.Type == PELMETRADocParagraphTabulatorType.Right) ? yTabX - lSegmentWidth : yTabX - lSegmentWidth / 2;
            float lJumpStart = yLine.Pieces[ySegmentStart - 1].X;
            float lShift = Math.Max(lJumpStart, lTarget) - yLine.Pieces[ySegmentStart].X;
            for (int i = ySegmentStart; i < yLine.Pieces.Count; i++)
            {
                yLine.Pieces[i].X += lShift;
            }
        }

        /// <summary>
        /// Sets height and base line and applies the paragraph's alignment (not to lines with tab
        /// jumps). Justified lines are stretched over their blanks, except the last line and lines
        /// ended by a line break.
        /// </summary>
        private void FinishLine(PELMETRADocumentGraphicsBase yGraphics, List<PrintLine> yLines, PrintLine yLine, Font yEmptyLineFont,
            float yLeft, float yRight, bool yIsLastOrBroken)
        {
            yLine.EndsWithBreak = yIsLastOrBroken;
            if (yLine.Pieces.Count == 0)
            {
                yLine.Height = yGraphics.GetFontLineDistance(yEmptyLineFont);
                yLine.Ascent = GetAscent(yEmptyLineFont, yLine.Height);
                yLines.Add(yLine);
                return;
            }

            float lStart = yLine.Pieces[0].X;
            float lEnd = lStart;
            foreach (PrintPiece lPiece in yLine.Pieces)
            {
                yLine.Height = Math.Max(yLine.Height, lPiece.Height);
                yLine.Ascent = Math.Max(yLine.Ascent, lPiece.Ascent);
                lEnd = Math.Max(lEnd, lPiece.X + lPiece.InkWidth);
            }

            float lFree = yRight - lEnd;
            if (!yLine.HasTab && lFree > 0)
            {
                switch (_paragraph.HAlign)
                {
                    case PELMETRADocHorizontalAlignment.Center:
                        Shift(yLine, 0, lFree / 2);
                        break;
                    case PELMETRADocHorizontalAlignment.Right:
                        Shift(yLine, 0, lFree);
                        break;
                    case PELMETRADocHorizontalAlignment.Justified:
                        if (!yIsLastOrBroken)
                        {
                            // Each gap behind a word that ends in a blank gets the same share.
                            int lGaps = 0;
                            for (int i = 0; i < yLine.Pieces.Count - 1; i++)
                            {
                                if (yLine.Pieces[i].Text.EndsWith(" ")) lGaps++;
                            }
                            if (lGaps > 0)
                            {
                                float lShare = lFree / lGaps;
                                float lShift = 0;
                                for (int i = 0; i < yLine.Pieces.Count; i++)
                                {
                                    yLine.Pieces[i].X += lShift;
                                    if (i < yLine.Pieces.Count - 1 && yLine.Pieces[i].Text.EndsWith(" ")) lShift += lShare;
                                }
                            }
                        }
                        break;
                }
            }
            yLines.Add(yLine);
        }

        private static void Shift(PrintLine yLine, int yFrom, float yBy)
        {
            for (int i = yFrom; i < yLine.Pieces.Count; i++)
            {
                yLine.Pieces[i].X += yBy;
            }
        }

        #endregion Layout
    }
}
