/*
 * Holds one paragraph's formatting as plain values: alignment, left and right indent, a first-line
 * or hanging indent, space before and after, and line spacing. FromSelection reads these from a
 * PELMETRARichTextBox selection and ApplyToSelection writes them back. Indents go through
 * PELMETRAGraphics.E2XToWidthMM on the way in and E2XToWidthPx on the way out. Spacing is read
 * from the box's advanced paragraph format, converted from twips to points. Static methods build
 * list data sources that pair German display texts with the alignment, indent-type and
 * line-spacing enum values.
 */
using System;

using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    // ***************************************************************************
    [Serializable()]
    public class E2KRTFBoxParagraphFormat
    {
        private RichTextAlignment _alignment = RichTextAlignment.Left;
        private PELMETRARichTextBoxIndentType _indentType = PELMETRARichTextBoxIndentType.None;

        private float _indentLeftMM = 0f;
        private float _hangingLeftMM = 0f;
        private float _indentRightMM = 0f;

        private float _spaceBeforePts = 0f;
        private float _spaceAfterPts = 0f;
        private float _lineSpacingPts = 0f;
        /// <summary>
        /// Has no initializer, so a new instance holds the enum's zero value until FromSelection or
        /// the setter assigns one.
        /// </summary>
        private PELMETRARichTextBoxLineSpacingRule _lineSpacingRule;

        // ********************************************
        public E2KRTFBoxParagraphFormat()
        {
        }

        // ********************************************
        public RichTextAlignment Alignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }
        public float IndentLeftMM
        {
            get { return _indentLeftMM; }
            set { _indentLeftMM = value; }
        }
        public float IndentRightMM
        {
            get { return _indentRightMM; }
            set { _indentRightMM = value; }
        }
        public float HangingLeftMM
        {
            get { return _hangingLeftMM; }
            set { _hangingLeftMM = value; }
        }
        /// <summary>
        /// Shares _hangingLeftMM with HangingLeftMM, so setting either property changes both.
        /// IndentType decides what the value means: the first-line offset for FirstLine, the
        /// hanging amount for Hanging, and nothing for None.
        /// </summary>
        public float FirstLineLeftMM
        {
            get { return _hangingLeftMM; }
            set { _hangingLeftMM = value; }
        }
        public PELMETRARichTextBoxIndentType IndentType
        {
            get { return _indentType; }
            set { _indentType = value; }
        }
        public float SpaceBeforePts
        {
            get { return _spaceBeforePts; }
            set { _spaceBeforePts = value; }
        }
        public float SpaceAfterPts
        {
            get { return _spaceAfterPts; }
            set { _spaceAfterPts = value; }
        }
        public float LineSpacingPts
        {
            get { return _lineSpacingPts; }
            set { _lineSpacingPts = value; }
        }
        public PELMETRARichTextBoxLineSpacingRule LineSpacingRule
        {
            get { return _lineSpacingRule; }
            set { _lineSpacingRule = value; }
        }

        // ********************************************
        // Factories
        public static PELMETRAListDataSource GetListAlignmentTypes()
        {
            PELMETRAListDataSource yReturn = new PELMETRAListDataSource();
            yReturn.AddItem("Links", "", RichTextAlignment.Left, "");
            yReturn.AddItem("Zentriert", "", RichTextAlignment.Center, "");
            yReturn.AddItem("Rechts", "", RichTextAlignment.Right, "");
            yReturn.AddItem("Blocksatz", "", RichTextAlignment.Justify, "");
            return yReturn;
        }
        public static PELMETRAListDataSource GetListIndentTypes()
        {
            PELMETRAListDataSource yReturn = new PELMETRAListDataSource();
            yReturn.AddItem("<keiner>", "", PELMETRARichTextBoxIndentType.None, "");
            yReturn.AddItem("Erste Zeile", "", PELMETRARichTextBoxIndentType.FirstLine, PELMETRAImageNames.FORMAT.IndentFirstLine);
            yReturn.AddItem("Hängend", "", PELMETRARichTextBoxIndentType.Hanging, PELMETRAImageNames.FORMAT.IndentHanging);
            return yReturn;
        }
        public static PELMETRAListDataSource GetListLineSpacingRules()
        {
            PELMETRAListDataSource yReturn = new PELMETRAListDataSource();
            yReturn.AddItem("Einfach", "", PELMETRARichTextBoxLineSpacingRule.Einfach, "");
            yReturn.AddItem("1,5", "", PELMETRARichTextBoxLineSpacingRule.Eineinhalbfach, "");
            yReturn.AddItem("Doppelt", "", PELMETRARichTextBoxLineSpacingRule.Doppelt, "");
            yReturn.AddItem("Mindestens", "", PELMETRARichTextBoxLineSpacingRule.Mindestens, "");
            yReturn.AddItem("Genau", "", PELMETRARichTextBoxLineSpacingRule.Genau, "");
            yReturn.AddItem("Mehrfach", "", PELMETRARichTextBoxLineSpacingRule.Mehrfach, "");
            return yReturn;
        }
        /// <summary>
        /// Builds a new instance on every read, so callers can change the result without affecting
        /// any other caller.
        /// </summary>
        public static E2KRTFBoxParagraphFormat Empty
        {
            get { return new E2KRTFBoxParagraphFormat(); }
        }
        public static E2KRTFBoxParagraphFormat FromSelection(PELMETRARichTextBox yRTFBox)
        {
            E2KRTFBoxParagraphFormat yReturn = new E2KRTFBoxParagraphFormat();

            yReturn._alignment = yRTFBox.SelectionAlignment;
            yReturn._indentRightMM = PELMETRAGraphics.E2XToWidthMM(yRTFBox.SelectionRightIndent);

            // The sign of the hanging indent picks the indent type: positive means Hanging,
            // negative means FirstLine and zero means None.
            if (yRTFBox.SelectionHangingIndent > 0)
            {
                yReturn.IndentType = PELMETRARichTextBoxIndentType.Hanging;
                yReturn.IndentLeftMM = PELMETRAGraphics.E2XToWidthMM(yRTFBox.SelectionIndent);
                yReturn.HangingLeftMM = PELMETRAGraphics.E2XToWidthMM(yRTFBox.SelectionHangingIndent);
            }
            else if (yRTFBox.SelectionHangingIndent < 0)
            {
                yReturn.IndentType = PELMETRARichTextBoxIndentType.FirstLine;
                // For FirstLine the box's indent includes the first-line offset, so the left
                // indent is taken as indent plus the negative hanging value. For example, an
                // indent of 100 with a hanging value of -30 gives IndentLeftMM from 70 and
                // HangingLeftMM from 30. ApplyToSelection adds them back to 100 and -30.
                yReturn.IndentLeftMM = PELMETRAGraphics.E2XToWidthMM(yRTFBox.SelectionIndent + yRTFBox.SelectionHangingIndent);
                yReturn.HangingLeftMM = Math.Abs(PELMETRAGraphics.E2XToWidthMM(yRTFBox.SelectionHangingIndent));
            }
            else
            {
                yReturn.IndentType = PELMETRARichTextBoxIndentType.None;
                yReturn.IndentLeftMM = PELMETRAGraphics.E2XToWidthMM(yRTFBox.SelectionIndent);
                yReturn.HangingLeftMM = 0;
            }

            E2KRTFAdvParagraphFormat yAdvFormat = yRTFBox.GetSelectionAdvParagraphFormat();
            // The advanced format stores spacing in twips, where 20 twips make one point; here it
            // is converted to points.
            yReturn.SpaceBeforePts = PELMETRAGraphics.E2XTwipsToPoints(yAdvFormat.dySpaceBefore);
            yReturn.SpaceAfterPts = PELMETRAGraphics.E2XTwipsToPoints(yAdvFormat.dySpaceAfter);
            yReturn.LineSpacingPts = PELMETRAGraphics.E2XTwipsToPoints(yAdvFormat.dyLineSpacing);

            // A converted spacing of exactly 1.5 or 2.0 overrides the stored rule and becomes
            // Eineinhalbfach or Doppelt. Any other value keeps the rule code read from the box.
            if (yReturn.LineSpacingPts == 1.5)
            {
                yReturn.LineSpacingRule = PELMETRARichTextBoxLineSpacingRule.Eineinhalbfach;
            }
            else if (yReturn.LineSpacingPts == 2.0)
            {
                yReturn.LineSpacingRule = PELMETRARichTextBoxLineSpacingRule.Doppelt;
            }
            else
            {
                // The cast maps the numeric code as it is, so the enum members' values must match
                // the codes held in bLineSpacingRule.
                yReturn.LineSpacingRule = (PELMETRARichTextBoxLineSpacingRule)yAdvFormat.bLineSpacingRule;
            }

            return yReturn;
        }

        /// <summary>
        /// Writes alignment and right indent first, then the left and hanging indents chosen by
        /// _indentType, then all spacing values.
        /// </summary>
        public void ApplyToSelection(PELMETRARichTextBox yRTFBox)
        {
            yRTFBox.SelectionAlignment = this._alignment;
            yRTFBox.SelectionRightIndent = PELMETRAGraphics.E2XToWidthPx(this._indentRightMM);
            switch (_indentType)
            {
                case PELMETRARichTextBoxIndentType.Hanging:
                    yRTFBox.SelectionIndent = PELMETRAGraphics.E2XToWidthPx(this.IndentLeftMM);
                    yRTFBox.SelectionHangingIndent = PELMETRAGraphics.E2XToWidthPx(this.HangingLeftMM);
                    break;
                case PELMETRARichTextBoxIndentType.FirstLine:
                    // Reverses the FirstLine reading in FromSelection: the box's indent is left
                    // plus offset, and the hanging value is the negated offset.
                    yRTFBox.SelectionIndent = PELMETRAGraphics.E2XToWidthPx(this.IndentLeftMM + this.HangingLeftMM);
                    yRTFBox.SelectionHangingIndent = -PELMETRAGraphics.E2XToWidthPx(this.HangingLeftMM);
                    break;
                case PELMETRARichTextBoxIndentType.None:
                default:
                    yRTFBox.SelectionIndent = PELMETRAGraphics.E2XToWidthPx(this.IndentLeftMM);
                    // With no indent type the hanging indent is cleared, whatever
                    // HangingLeftMM holds.
                    yRTFBox.SelectionHangingIndent = 0;
                    break;
            }
            // Spacing is written last by handing this whole object to the box with the AllSpacing
            // flag.
            yRTFBox.ApplyAdvParagraphFormatToSelection(PELMETRARichtTextBoxAdvParagraphFormatFlag.AllSpacing, this);
        }
    }
}
