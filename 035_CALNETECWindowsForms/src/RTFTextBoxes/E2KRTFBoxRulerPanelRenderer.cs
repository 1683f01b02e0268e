/*
 * Draws the horizontal ruler above a rich text box inside its parent panel, either as a millimetre
 * scale or as a scale of character cells sized from the box font. The constructor and SetRulerTyp
 * set the ruler type and the panel padding, then measure the font, and that measurement feeds the
 * character scale and TextPositionChars. RenderHorizontalRuler is the paint entry point: it draws
 * the chosen scale, then the mouse line and the frame around the text box. Painting the mouse line
 * also stores MousePositionX, so the TextPosition properties report the mouse position as of the
 * last paint.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    public class E2KRTFBoxRulerPanelRenderer
    {
        public const int RTF_SELECTION_MARGIN_WIDTH = 6;
        public static int RTF_LeftMarginBox = 1;
        public static int RTF_LeftMarginText = 2;
        public static int RTF_RightMarginText = 5;

        private Padding ParentPadding => _parentPanel.Padding;
        private Size ParentSize => _parentPanel.Size;
        private PELMETRARichTextBoxExtended RTFBOX => _parentPanel.RTFBOX;
        private E2KRTFBoxRulerPanel RULERPANEL => _parentPanel;

        public E2KRTFHorizontalRulerType RulerType => _rulerType;
        /// <summary>
        /// Mouse X relative to the first text pixel: MousePositionX is already relative to the
        /// panel padding, and rtfBoxPaddingLeft is removed on top of it.
        /// </summary>
        public int TextPositionX => MousePositionX - rtfBoxPaddingLeft;
        public float TextPositionMM => PELMETRAGraphics.E2XToWidthMM(TextPositionX);
        /// <summary>
        /// Rounds to the nearest character boundary by adding half a character before dividing,
        /// e.g. width 8 and TextPositionX 13 give (13 + 4) / 8 = 2; before any font is measured the
        /// width is 0 and the result is 0.
        /// </summary>
        public int TextPositionChars => _charSizePix.Width != 0 ? (TextPositionX + _charSizePix.Width / 2) / _charSizePix.Width : 0;

        /// <summary>
        /// Left inset of the text inside the box, 1 + 6 + 2 = 9 px with the default values; it is
        /// read once when the instance is created, so later changes to the static margins don't
        /// move an existing ruler.
        /// </summary>
        private int rtfBoxPaddingLeft = RTF_LeftMarginBox + RTF_SELECTION_MARGIN_WIDTH + RTF_LeftMarginText;
        /// <summary>
        /// Right inset leaves room for the text margin and the system vertical scroll bar width.
        /// </summary>
        private int rtfBoxPadddingRight = RTF_RightMarginText + SystemInformation.VerticalScrollBarWidth;


        private E2KRTFBoxRulerPanel _parentPanel = null;
        private E2KRTFHorizontalRulerType _rulerType;

        public int CanvasHeight = 24;           // höhe des Canvas, Linealfeld mit Zeichen links und unten
        public int RulerTop = 3;                // Abstand des Lineals vom oberen Canvas
        public int RulerHeight = 15;            // Höhe des Lineals
        public bool ShowGrid01;
        public bool ShowGrid05 = true;
        public bool ShowGrid10 = true;
        private int GridHeight01 = 3;
        private int GridHeight05 = 6;
        private int GridHeight10 = 4;
        private int GridWidth10 = 2;

        private int TextHeight = 8;
        private int TextOffsetY = 6;
        private int TextWidth = 21;

        public int CanvasWidth = 21;
        public Color GridColor01 = Color.Gray;
        public Color GridColor05 = Color.DimGray;
        public Color GridColor10 = Color.DimGray;
        public Color CanvasBackColor = Color.WhiteSmoke;
        public Color RulerBackColor = Color.White;

        public Color MouseLineColor = Color.SeaGreen;
        public int MousePositionX = 0;

        public E2KRTFBoxRulerPanelRenderer(E2KRTFBoxRulerPanel yParentPanel)
        {
            // The parent must be stored before SetRulerTyp runs, because that method reads and
            // writes the panel padding through it.
            _parentPanel = yParentPanel;
            this.SetRulerTyp(yParentPanel.HorizontalRulerType);
        }
         
        /// <summary>
        /// Reserves panel space for the rulers and adds the panel's extra frame to it. FontCharSize
        /// turns on the one-step ticks, while Millimeter leaves ShowGrid01 as it is. The font is
        /// then measured again, which also repaints the panel.
        /// </summary>
        internal void SetRulerTyp(E2KRTFHorizontalRulerType yRulerType)
        {
            _rulerType = yRulerType;

            Padding P = new Padding(
                _parentPanel.ShowVerticalRuler() ? CanvasWidth : 0,         // Links Vertical   Lineal
                _parentPanel.ShowHorizontalRuler() ? CanvasHeight : 0,      // Oben   Horizontal Lineal 
                0, 0);
            _parentPanel.Padding = P + RULERPANEL.ExtraTextBoxFrame;
            switch (yRulerType)
            {
                case E2KRTFHorizontalRulerType.Millimeter:
                    break;
                case E2KRTFHorizontalRulerType.FontCharSize:
                    ShowGrid01 = true;
                    break;
                default:
                    break;
            }

            CalculateTextByFont();
        }

        private Size _fontSizePix = Size.Empty;
        private Size _charSizePix = Size.Empty;

        public void CalculateTextByFont()
        {
            if (RTFBOX != null)
            {
                // Measures ten letters and keeps a tenth of the width as an average character
                // width, e.g. 75 px becomes 7 px after integer division.
                _fontSizePix = TextRenderer.MeasureText("ABCDEFGHIJ", RTFBOX.Font);
                _fontSizePix = new Size(_fontSizePix.Width / 10, _fontSizePix.Height);
                _charSizePix = new Size(_fontSizePix.Width, _fontSizePix.Height);
                _parentPanel.Invalidate();
            }
        }

        /// <summary>
        /// Ruler strip in panel coordinates, starting at the text start (panel left padding plus 9)
        /// and spanning the box width minus both insets; it reads RTFBOX.Width, so the box must be
        /// set.
        /// </summary>
        public Rectangle RulerBounds()
        {
            return new Rectangle(
                ParentPadding.Left + rtfBoxPaddingLeft,
                RulerTop,
                RTFBOX.Width - rtfBoxPaddingLeft - rtfBoxPadddingRight,
                RulerHeight);
        }

        /// <summary>
        /// Ruler types other than Millimeter and FontCharSize fall through and draw nothing, not
        /// even the mouse line or the text box frame.
        /// </summary>
        public void RenderHorizontalRuler(PaintEventArgs e, bool yShowMouseLine)
        {
            switch (_rulerType)
            {
                case E2KRTFHorizontalRulerType.Millimeter:
                    RenderHorizontalRulerMM(e, yShowMouseLine);
                    RenderMousePositionAndTextFrame(e, yShowMouseLine);
                    break;
                case E2KRTFHorizontalRulerType.FontCharSize:
                    RenderHorizontalRulerFontCharSize(e, yShowMouseLine);
                    RenderMousePositionAndTextFrame(e, yShowMouseLine);
                    break;
            }
        }

        private void RenderMousePositionAndTextFrame(PaintEventArgs e, bool yShowMouseLine)
        {
            if (yShowMouseLine && _parentPanel.E2XContainsMouse())
            {
                Rectangle mRulerBounds = RulerBounds();
                Rectangle mCanvasBounds = new Rectangle(0, 0, ParentSize.Width, CanvasHeight);
                Point mPoint = _parentPanel.PointToClient(Control.MousePosition);
                // Stores the mouse X relative to the panel left padding, which TextPositionX,
                // TextPositionMM and TextPositionChars then read between paints.
                MousePositionX = mPoint.X - ParentPadding.Left;
                // Left Line
                e.Graphics.DrawLine(MouseLineColor, mPoint.X, 0, mPoint.X, mCanvasBounds.Height);
            }
            // Frame around the TextBox
            if (RTFBOX != null && RULERPANEL.TextBoxBorderColor != Color.Empty)
            {
                // The frame is drawn from the box bounds moved by (-1, -1) and grown by (2, 2),
                // and is left out when TextBoxBorderColor is Color.Empty.
                e.Graphics.DrawRectangle(RULERPANEL.TextBoxBorderColor, RTFBOX.Bounds.Shift(-1, -1).Strech(new Size(2, 2)));
            }

        }

        private void RenderHorizontalRulerMM(PaintEventArgs e, bool yShowMouseLine)
        {
            if (RTFBOX != null)
            {
                Rectangle mRulerBounds = RulerBounds();
                Rectangle mCanvasBounds = new Rectangle(0, 0, ParentSize.Width, CanvasHeight);

                e.Graphics.FillRectangle(CanvasBackColor, mCanvasBounds);
                e.Graphics.FillRectangle(RulerBackColor, mRulerBounds);

                // xT and xM are recomputed inside the loop before use; only the zero tick drawn
                // next uses the ruler X directly.
                int xT = mRulerBounds.X - TextWidth / 2 + 3;
                int xMM = PELMETRAGraphics.E2XToWidthPx(1f);
                int xM = mRulerBounds.X + xMM;
                e.Graphics.DrawLine(GridColor10, mRulerBounds.X, mRulerBounds.Bottom - GridHeight05, mRulerBounds.X, mRulerBounds.BottomY());
                using (Font mTextFont = new Font("Small Fonts", 6))
                {
                    float mWidthMM = RTFBOX.PageLayout.PaperFormat.WidthMM;
                    // A paper width of 0 falls back to 1000 mm so the loop still runs, and the
                    // break at the right edge ends it once the ticks leave the ruler.
                    if (mWidthMM == 0) { mWidthMM = 1000; }
                    for (int i = 1; i <= mWidthMM; i++)
                    {
                        xM = mRulerBounds.X + PELMETRAGraphics.E2XToWidthPx(i);
                        // Places the 21 px label frame so its left edge sits 9 px left of the
                        // tick, e.g. a tick at 130 gives a frame from 121 to 142.
                        xT = xM - TextWidth / 2 + 1;
                        if (xM > mRulerBounds.Right) { break; }
                        if (ShowGrid01) { e.Graphics.DrawLine(GridColor01, xM, mRulerBounds.Bottom - GridHeight01, xM, mRulerBounds.BottomY()); }
                        // Five-step ticks skip multiples of ten, because those get the filled
                        // block and the number instead.
                        if (ShowGrid05 && i % 5 == 0 && i % 10 != 0) { e.Graphics.DrawLine(GridColor05, xM, mRulerBounds.Bottom - GridHeight05, xM, mRulerBounds.BottomY()); }
                        if (ShowGrid10 && i % 10 == 0)
                        {
                            e.Graphics.FillRectangle(GridColor10, new Rectangle(xM, mRulerBounds.Bottom - GridHeight10, GridWidth10, GridHeight10));
                            Rectangle mTextFrame = new Rectangle(xT, mRulerBounds.Bottom - TextOffsetY - TextHeight, TextWidth, TextHeight);
                            TextRenderer.DrawText(e.Graphics, i.ToString(), mTextFont, mTextFrame, Color.Black, Color.White, TextFormatFlags.HorizontalCenter);
                        }
                    }
                    // A red mark is drawn at the fixed 210 mm position even when that lies beyond
                    // the ruler's right edge.
                    xMM = PELMETRAGraphics.E2XToWidthPx(210);
                    xM = mRulerBounds.X + xMM;
                    e.Graphics.DrawLine(Color.Red, xM, mRulerBounds.Top, xM, mRulerBounds.BottomY());
                    // The unit caption sits 3 px right of the ruler, in the same row as the tick
                    // numbers.
                    Rectangle mTxt = new Rectangle(mRulerBounds.Right + 3, mRulerBounds.Bottom - TextOffsetY - TextHeight, TextWidth, TextHeight);
                    e.Graphics.FillRectangle(Color.MistyRose, mTxt);
                    TextRenderer.DrawText(e.Graphics, "mm", mTextFont, mTxt, Color.Black, Color.White, TextFormatFlags.HorizontalCenter);
                }

                if (RTFBOX.SelectionTabs != null)
                {
                    int old = 0;
                    foreach (int pTab in RTFBOX.SelectionTabs)
                    {
                        // Each tab value is used as a pixel offset from the ruler start, and its
                        // marker is drawn just below the ruler strip.
                        xM = mRulerBounds.X + pTab;
                        e.Graphics.FillRectangle(Color.Red, new Rectangle(xM, mRulerBounds.Bottom + 2, GridWidth10, GridHeight10));
                        // When the loop ends, old holds the last tab in the list, and it stays 0
                        // when the list is empty.
                        old = pTab;
                    }
                    // Steel-blue markers every 48 px, up to the panel width, fill in only past the
                    // last explicit tab; with no tabs, every step from 48 is drawn.
                    for (int i = 48; i < RULERPANEL.Width; i = i + 48)
                    {
                        if (i > old)
                        {
                            xM = mRulerBounds.X + i;
                            e.Graphics.FillRectangle(Color.SteelBlue, new Rectangle(xM, mRulerBounds.Bottom + 2, GridWidth10, GridHeight10));
                        }
                    }
                }
            }
        }
        private void RenderHorizontalRulerFontCharSize(PaintEventArgs e, bool yShowMouseLine)
        {
            int xL;
            int xR;
            if (RTFBOX != null)
            {
                Rectangle mRulerBounds = RulerBounds();
                Rectangle mCanvasBounds = new Rectangle(0, 0, ParentSize.Width, CanvasHeight);

                e.Graphics.FillRectangle(CanvasBackColor, mCanvasBounds);
                e.Graphics.FillRectangle(RulerBackColor, mRulerBounds);

                int xChar = _charSizePix.Width;
                int xChar2 = xChar / 2;
                // Number of whole character cells that fit on the ruler, with the divisor kept at
                // least 1 before the font is measured, e.g. 560 px at 7 px per character gives 80.
                int mCharCount = mRulerBounds.Width / Math.Max(1, xChar);       // Zeichensatz berechnen Anzahl
                // Ticks are placed at the middle of each character cell, so the first one is half
                // a character in from the ruler start.
                xR = mRulerBounds.X + xChar2;
                xL = mRulerBounds.X - TextWidth / 2 + +3;
                // The character under point (3, 3) is the first visible one, so iChar becomes its
                // 1-based column in its line, e.g. line start 100 and character 104 give 5. The
                // numbers printed on the ruler therefore follow horizontal scrolling.
                int iCharPos = RTFBOX.GetCharIndexFromPosition(new Point(3, 3));
                int iLine = RTFBOX.GetLineFromCharIndex(iCharPos);
                int iChar = iCharPos - RTFBOX.GetFirstCharIndexFromLine(iLine) + 1;
                using (Font mTextFont = new Font("Small Fonts", 6))
                {
                    for (int i = 1; i <= mCharCount; i++)
                    {
                        if (ShowGrid01) { e.Graphics.DrawLine(GridColor01, xR, mRulerBounds.Bottom - GridHeight01, xR, mRulerBounds.BottomY()); }
                        if (ShowGrid05 && i % 5 == 0 && i % 10 != 0) { e.Graphics.DrawLine(GridColor05, xR, mRulerBounds.Bottom - GridHeight05, xR, mRulerBounds.BottomY()); }
                        if (ShowGrid10 && i % 10 == 0)
                        {
                            e.Graphics.FillRectangle(GridColor10, new Rectangle(xR, mRulerBounds.Bottom - GridHeight10, GridWidth10, GridHeight10));
                            Rectangle mTextFrame = new Rectangle(xL, mRulerBounds.Bottom - TextOffsetY - TextHeight, TextWidth, TextHeight);
                            e.Graphics.FillRectangle(Color.MistyRose, mTextFrame);
                            // iChar advances once per cell, so at cell i it reads the starting
                            // column plus i - 1; with a starting column of 1, the label at cell 10
                            // reads 10.
                            TextRenderer.DrawText(e.Graphics, iChar.ToString(), mTextFont, mTextFrame, Color.Black, Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                        }
                        xR += xChar;
                        xL += xChar;
                        iChar++;
                    }
                    Rectangle mTxt = new Rectangle(mRulerBounds.Right + 3, mRulerBounds.Bottom - TextOffsetY - TextHeight, TextWidth, TextHeight);
                    e.Graphics.FillRectangle(Color.MistyRose, mTxt);
                    TextRenderer.DrawText(e.Graphics, "Chr", mTextFont, mTxt, Color.Black, Color.White, TextFormatFlags.HorizontalCenter);
                }
            }
        }

        private void RenderHorizontalRulerPixel(PaintEventArgs e, bool yShowMouseLine)
        {
            if (RTFBOX != null)
            {
            }
        }
      
    }
}
