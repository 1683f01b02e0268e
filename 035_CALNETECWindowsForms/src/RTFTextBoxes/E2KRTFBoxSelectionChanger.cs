/*
 * Applies an E2KRTFBoxChangeSelectionArgs request to a PELMETRARichTextBoxExtended. It selects
 * each range in turn, offset from the box's selection start, and sets the requested paragraph,
 * font, style, text and colour properties on that selection. The whole pass runs inside the box's
 * UI-events section, and the range loop runs inside its selection section, both closed by using
 * blocks. Font edits go through each range's FontInfo, which SetFont replaces with a clone of the
 * prototype and later steps change in place before fetching a Font from E2KGUIManager.FontCache. A
 * trim records the new selection length, which is set once the selection section has closed.
 */
using CALNETEC.Common;
using System;
using System.Linq;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    public static class E2KRTFBoxSelectionChanger
    {
        public static void ApplyChangesToSelectionRanges(PELMETRARichTextBoxExtended yRTFBox, E2KRTFBoxChangeSelectionArgs args)
        {
            using (yRTFBox.GetUIEventsPushPopSection())
            {
                // Read once, before any range is selected, so every range Start is an offset from
                // this point and not from the previous range. For example, a start of 100 and a
                // range (5, 3) selects characters 105 to 107.
                int iSelectionStart1 = yRTFBox.SelectionStart;
                // The value -1 means no trim ran. Only TEXT_TRIMALL overwrites it, so when several
                // ranges are trimmed, the last range's length wins.
                int iSelectionLength1 = -1;

                /*=============================================================================================================*/
                using (yRTFBox.GetSelectionPushPopSection())
                foreach(var range in args.Ranges)
                {
                    // Every step below acts on this selection, in a fixed order: alignment,
                    // bullets, indents, font, styles, text, colours. A trim that shortens text
                    // shifts everything after it, while later ranges still use the original start
                    // plus their own offset.
                    yRTFBox.Select(iSelectionStart1 + range.Start, range.Length);

                    // None counts as "no alignment chosen", so the flag alone does not change the
                    // alignment.
                    if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.SetTextAlignment)
                    && args.RTFTextAlignment != PELMETRARichTextBoxAlignmentStyles.None)
                    {
                        yRTFBox.SelectionAlignment = args.ToRealRichTextAlignment();
                    }

                    if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.SetBulletInfo) && args.BulletInfo != null)
                    {
                        yRTFBox.SelectionBulletInfo = args.BulletInfo;
                    }

                    // Set uses the converted value with its sign kept. Increment and decrement
                    // take Math.Abs, so the flag alone gives the direction: a value converting to
                    // -20 px with DecrementIndent still subtracts 20. When several of these flags
                    // are present, all of them run in the order set, increment, decrement.
                    if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.SetIndent))
                    {
                        int SelectionIndentPx = PELMETRAGraphics.E2XToWidthPx(args.ChangeIndentValueMM);

                        yRTFBox.SelectionIndent = SelectionIndentPx;
                    }
                
                    if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.IncrementIndent))
                    {
                        int SelectionIndentPx = Math.Abs(PELMETRAGraphics.E2XToWidthPx(args.ChangeIndentValueMM));

                        yRTFBox.SelectionIndent += SelectionIndentPx;
                    }

                    if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.DecrementIndent))
                    {
                        int SelectionIndentPx = Math.Abs(PELMETRAGraphics.E2XToWidthPx(args.ChangeIndentValueMM));

                        yRTFBox.SelectionIndent -= SelectionIndentPx;
                    }

                    // Hanging indent follows the same pattern as the indent: set keeps the sign,
                    // while increment and decrement use the absolute pixel value.
                    if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.SetHangingIndent))
                    {
                        int SelectionHangingIndentPx = PELMETRAGraphics.E2XToWidthPx(args.ChangeIndentValueMM);

                        yRTFBox.SelectionHangingIndent = SelectionHangingIndentPx;
                    }

                    if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.IncrementHangingIndent))
                    {
                        int SelectionHangingIndentPx = Math.Abs(PELMETRAGraphics.E2XToWidthPx(args.ChangeIndentValueMM));

                        yRTFBox.SelectionHangingIndent += SelectionHangingIndentPx;
                    }

                    if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.DecrementHangingIndent))
                    {
                        int SelectionHangingIndentPx = Math.Abs(PELMETRAGraphics.E2XToWidthPx(args.ChangeIndentValueMM));

                        yRTFBox.SelectionHangingIndent -= SelectionHangingIndentPx;
                    }

                    // The name, size and step blocks below read range.FontInfo without a null
                    // check. They rely on it being set already, either here or by whoever built
                    // the range.
                    if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.SetFont)
                    && args.FontPrototype != null)
                    {
                        // The range takes its own copy of the prototype, so later name, size or
                        // style steps in this pass leave the prototype as it is.
                        range.FontInfo = args.FontPrototype.Clone();

                        yRTFBox.SelectionFont = E2KGUIManager.FontCache.GetFont(range.FontInfo);
                    }

                    if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.SetFontName)
                        && args.FontPrototype != null)
                    {
                        range.FontInfo.Name = args.FontPrototype.Name;

                        yRTFBox.SelectionFont = E2KGUIManager.FontCache.GetFont(range.FontInfo);
                    }

                    // A prototype size outside 4 to 72 is skipped. For example, a size of 80
                    // leaves the range's current size as it was.
                    if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.SetFontSize)
                        && args.FontPrototype != null
                        && args.FontPrototype.Size >= 4 && args.FontPrototype.Size <= 72)
                    {
                        range.FontInfo.Size = args.FontPrototype.Size;

                        yRTFBox.SelectionFont = E2KGUIManager.FontCache.GetFont(range.FontInfo);
                    }

                    // Each step moves one point and keeps the size inside 4 to 72. If
                    // DecrementSize and IncrementSize are both set, they cancel out, for example
                    // 12 becomes 11 and then 12 again.
                    if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.DecrementSize)
                        && range.FontInfo.Size > 4)
                    {
                        range.FontInfo.Size--;

                        yRTFBox.SelectionFont = E2KGUIManager.FontCache.GetFont(range.FontInfo);
                    }

                    if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.IncrementSize)
                        && range.FontInfo.Size < 72)
                    {
                        range.FontInfo.Size++;

                        yRTFBox.SelectionFont = E2KGUIManager.FontCache.GetFont(range.FontInfo);
                    }

                    // Any of the four style flags leads here. The style payload then picks one
                    // branch: Protected is checked first, then Subscript or Superscript, and
                    // otherwise the regular font styles. So a payload of Protected plus Bold only
                    // changes protection.
                    if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.AddFontStyle)
                    || args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.RemoveFontStyle)
                    || args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.SetFontStyle)
                    || args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.ToggleFontStyle))
                    {
                        if (args.RTFFontStyles.HasFlag(PELMETRARichTextBoxFontStyles.Protected))
                        {
                            // Set, Add, Remove and Toggle are checked in that order, and the first
                            // one present decides the new protected state. Toggle inverts the
                            // selection's current SelectionProtected.
                            bool bOldIsProtected = false;

                            if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.SetFontStyle))
                            {
                                bOldIsProtected = true;
                            }
                            else if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.AddFontStyle))
                            {
                                bOldIsProtected = true;
                            }
                            else if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.RemoveFontStyle))
                            {
                                bOldIsProtected = false;
                            }
                            else if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.ToggleFontStyle))
                            {
                                if (yRTFBox.SelectionProtected)
                                {
                                    bOldIsProtected = false;
                                }
                                else
                                {
                                    bOldIsProtected = true;
                                }
                            }

                            /*=====================================================================*/
                            yRTFBox.SelectionProtected = false;

                            if (bOldIsProtected)
                            {
                                // Protected text is marked with fixed DarkGoldenrod on PeachPuff
                                // colours. Unprotecting resets the text to the box's own colours,
                                // which drops any custom colour it had.
                                yRTFBox.SelectionColor = System.Drawing.Color.DarkGoldenrod;
                                yRTFBox.SelectionBackColor = System.Drawing.Color.PeachPuff;
                            }
                            else
                            {
                                yRTFBox.SelectionColor = yRTFBox.ForeColor;
                                yRTFBox.SelectionBackColor = yRTFBox.BackColor;
                            }

                            yRTFBox.SelectionProtected = bOldIsProtected;
                        }
                        else if (args.RTFFontStyles.HasFlag(PELMETRARichTextBoxFontStyles.Subscript)
                             || args.RTFFontStyles.HasFlag(PELMETRARichTextBoxFontStyles.Superscript))
                        {
                            // The offset is 30% of the current selection font height: positive for
                            // superscript and negative for subscript. Subscript is tested first,
                            // so it wins if both are set. Integer division truncates toward zero,
                            // so a height of 15 gives 45/10 = 4 or -4.
                            int iOldCharOffset = 0;
                            int iNewCharOffset1 = 0;

                            if (args.RTFFontStyles.HasFlag(PELMETRARichTextBoxFontStyles.Subscript))
                            {
                                iOldCharOffset = -(yRTFBox.SelectionFont.Height * 3) / 10;
                            }
                            else if (args.RTFFontStyles.HasFlag(PELMETRARichTextBoxFontStyles.Superscript))
                            {
                                iOldCharOffset = (yRTFBox.SelectionFont.Height * 3) / 10;
                            }

                            if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.SetFontStyle))
                            {
                                iNewCharOffset1 = iOldCharOffset;
                            }
                            else if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.AddFontStyle))
                            {
                                iNewCharOffset1 = iOldCharOffset;
                            }
                            else if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.RemoveFontStyle))
                            {
                                iNewCharOffset1 = 0;
                            }
                            else if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.ToggleFontStyle))
                            {
                                // Toggle clears the offset only on an exact match. Any other
                                // offset, including the opposite script's, is replaced by this
                                // one.
                                if (yRTFBox.SelectionCharOffset == iOldCharOffset)
                                {
                                    iNewCharOffset1 = 0;
                                }
                                else
                                {
                                    iNewCharOffset1 = iOldCharOffset;
                                }
                            }

                            yRTFBox.SelectionCharOffset = iNewCharOffset1;
                        }
                        else
                        {
                            // The converted style is assigned, ORed in or masked out of
                            // range.FontInfo.Style. HasFlag is true only when all of frs's bits
                            // are present. So toggling Bold|Italic on text that is only Bold adds
                            // Italic instead of removing Bold, while toggling Bold on Bold|Italic
                            // leaves Italic.
                            System.Drawing.FontStyle frs = args.ToRealFontStyles();

                            if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.SetFontStyle))
                            {
                                range.FontInfo.Style = frs;
                            }
                            else if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.AddFontStyle))
                            {
                                range.FontInfo.Style |= frs;
                            }
                            else if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.RemoveFontStyle))
                            {
                                range.FontInfo.Style &= ~frs;
                            }
                            else if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.ToggleFontStyle))
                            {
                                if (range.FontInfo.Style.HasFlag(frs))
                                {
                                    range.FontInfo.Style &= ~frs;
                                }
                                else
                                {
                                    range.FontInfo.Style |= frs;
                                }
                            }

                            yRTFBox.SelectionFont = E2KGUIManager.FontCache.GetFont(range.FontInfo);
                        }
                    }

                    if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.ChangeText))
                    {
                        // The proper-case path lower-cases the text before applying
                        // PELMETRAProperEx. Assigning SelectedText replaces the selected
                        // characters, and an empty selection is skipped in every case.
                        switch (args.ChangeTextOperation)
                        {
                            case "TEXT_PROPER":
                                if (yRTFBox.SelectedText != "")
                                {
                                    yRTFBox.SelectedText = yRTFBox.SelectedText.ToLowerInvariant().PELMETRAProperEx();
                                }
                                break;
                            case "TEXT_TOUPPER":
                                if (yRTFBox.SelectedText != "")
                                {
                                    yRTFBox.SelectedText = yRTFBox.SelectedText.ToUpperInvariant();
                                }
                                break;
                            case "TEXT_TOLOWER":
                                if (yRTFBox.SelectedText != "")
                                {
                                    yRTFBox.SelectedText = yRTFBox.SelectedText.ToLowerInvariant();
                                }
                                break;
                            case "TEXT_TRIMALL":
                                if (yRTFBox.SelectedText != "")
                                {
                                    // A one-line selection is trimmed with string.Trim. A
                                    // selection spanning several lines goes to
                                    // PELMETRATrimMultiLines(true, false).
                                    if (yRTFBox.CountSelectedLines() == 1)
                                    {
                                        yRTFBox.SelectedText = yRTFBox.SelectedText.Trim();
                                    }
                                    else
                                    {
                                        yRTFBox.PELMETRATrimMultiLines(true, false);
                                    }

                                    // Trimming changes the selection length, so the new length is
                                    // kept and set once after the loop.
                                    iSelectionLength1 = yRTFBox.SelectionLength;
                                }
                                break;
                        }
                    }

                    if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.SetForeColor))
                    {
                        // Empty or Transparent restores the box's own foreground colour, matching
                        // the defaults set in the args class.
                        if (args.ForeColor == System.Drawing.Color.Empty || args.ForeColor == System.Drawing.Color.Transparent)
                        {
                            yRTFBox.SelectionColor = yRTFBox.ForeColor;
                        }
                        else
                        {
                            yRTFBox.SelectionColor = args.ForeColor;
                        }
                    }

                    if (args.Flags.HasFlag(E2KRTFBoxChangeSelectionFlags.SetBackColor))
                    {
                        if (args.BackColor == System.Drawing.Color.Empty || args.BackColor == System.Drawing.Color.Transparent)
                        {
                            yRTFBox.SelectionBackColor = yRTFBox.BackColor;
                        }
                        else
                        {
                            yRTFBox.SelectionBackColor = args.BackColor;
                        }
                    }
                }
                /*=============================================================================================================*/

                if (iSelectionLength1 > -1)
                {
                    // Only the length is set here. The start stays wherever the selection section
                    // left it.
                    yRTFBox.SelectionLength = iSelectionLength1;
                }
            }
        }
    }

}
