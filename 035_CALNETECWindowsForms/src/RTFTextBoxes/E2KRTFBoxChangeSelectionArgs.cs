/*
 * Carries one request to restyle or rewrite parts of a rich-text box. The request holds a bit-flag
 * set naming which changes to make, the selection ranges they apply to, and one payload value for
 * each kind of change. Each constructor stores the flags, the ranges and a single payload. The
 * AddFlag overloads OR more flags into the set and store the matching payload, so one instance can
 * combine several changes. E2KRTFBoxSelectionChanger.ApplyChangesToSelectionRanges reads these
 * flags and payloads and applies them to every range in turn.
 */
using CALNETEC.Common;
using System;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    [Serializable]
    public class E2KRTFBoxChangeSelectionArgs
    {
        E2KRTFBoxChangeSelectionFlags _flags;
        /// <summary>
        /// Only the parameterless constructor keeps this empty collection. The other constructors
        /// replace it with the caller's collection as given, which can be null.
        /// </summary>
        E2KRTFBoxSelectionRangeCollection _ranges = new E2KRTFBoxSelectionRangeCollection();
        PELMETRAFontInfo _fontPrototype;
        PELMETRARichTextBoxFontStyles _rtfFontStyles;
        PELMETRARichTextBoxAlignmentStyles _rtfTextAlignment;
        PELMETRARichTextBoxBulletInfo _bulletInfo;
        float _changeIndentValue;
        /// <summary>
        /// Empty foreground and Transparent background are the "nothing chosen" values. The changer
        /// treats either Empty or Transparent as a request to restore the box's own ForeColor or
        /// BackColor.
        /// </summary>
        System.Drawing.Color _foreColor = System.Drawing.Color.Empty;
        System.Drawing.Color _backColor = System.Drawing.Color.Transparent;
        /// <summary>
        /// Holds an operation key matched by the changer's ChangeText switch, such as
        /// "TEXT_TOUPPER". Keys the switch does not list fall through with no effect.
        /// </summary>
        string _changeTextOperation = "";

        public E2KRTFBoxChangeSelectionArgs()
        {
        }

        /// <summary>
        /// Each of the following constructors sets the flags, the ranges and exactly one payload.
        /// All other payloads keep their field defaults until AddFlag or a setter fills them.
        /// </summary>
        public E2KRTFBoxChangeSelectionArgs(E2KRTFBoxChangeSelectionFlags yFlags, E2KRTFBoxSelectionRangeCollection yRanges, PELMETRAFontInfo yFontPrototype)
        {
            _flags = yFlags;
            _ranges = yRanges;
            _fontPrototype = yFontPrototype;
        }

        public E2KRTFBoxChangeSelectionArgs(E2KRTFBoxChangeSelectionFlags yFlags, E2KRTFBoxSelectionRangeCollection yRanges, PELMETRARichTextBoxFontStyles yRTFFontStyles)
        {
            _flags = yFlags;
            _ranges = yRanges;
            _rtfFontStyles = yRTFFontStyles;
        }

        public E2KRTFBoxChangeSelectionArgs(E2KRTFBoxChangeSelectionFlags yFlags, E2KRTFBoxSelectionRangeCollection yRanges, PELMETRARichTextBoxAlignmentStyles yTextAlignment)
        {
            _flags = yFlags;
            _ranges = yRanges;
            _rtfTextAlignment = yTextAlignment;
        }

        public E2KRTFBoxChangeSelectionArgs(E2KRTFBoxChangeSelectionFlags yFlags, E2KRTFBoxSelectionRangeCollection yRanges, string yChangeTextOperation)
        {
            _flags = yFlags;
            _ranges = yRanges;
            _changeTextOperation = yChangeTextOperation;
        }

        public E2KRTFBoxChangeSelectionArgs(E2KRTFBoxChangeSelectionFlags yFlags, E2KRTFBoxSelectionRangeCollection yRanges, PELMETRARichTextBoxBulletInfo yBulletInfo)
        {
            _flags = yFlags;
            _ranges = yRanges;
            _bulletInfo = yBulletInfo;
        }

        public E2KRTFBoxChangeSelectionArgs(E2KRTFBoxChangeSelectionFlags yFlags, E2KRTFBoxSelectionRangeCollection yRanges, float yChangeIndentValue)
        {
            _flags = yFlags;
            _ranges = yRanges;
            _changeIndentValue = yChangeIndentValue;
        }

        /// <summary>
        /// A null argument keeps that colour's default, so only the side supplied is overridden.
        /// Leaving both null makes SetForeColor and SetBackColor restore the box's colours.
        /// </summary>
        public E2KRTFBoxChangeSelectionArgs(E2KRTFBoxChangeSelectionFlags yFlags, E2KRTFBoxSelectionRangeCollection yRanges, System.Drawing.Color? yForeColor, System.Drawing.Color? yBackColor)
        {
            _flags = yFlags;
            _ranges = yRanges;

            if (yForeColor.HasValue)
            {
                _foreColor = yForeColor.Value;
            }

            if (yBackColor.HasValue)
            {
                _backColor = yBackColor.Value;
            }
        }

        /// <summary>
        /// Flags are only ever ORed in, never cleared. Calling another overload of the same payload
        /// kind overwrites the earlier value, so the last value wins for all ranges.
        /// </summary>
        public void AddFlag(E2KRTFBoxChangeSelectionFlags yFlags, PELMETRAFontInfo yFontPrototype)
        {
            _flags |= yFlags;
            _fontPrototype = yFontPrototype;
        }

        public void AddFlag(E2KRTFBoxChangeSelectionFlags yFlags, PELMETRARichTextBoxFontStyles yRTFFontStyles)
        {
            _flags |= yFlags;
            _rtfFontStyles = yRTFFontStyles;
        }

        public void AddFlag(E2KRTFBoxChangeSelectionFlags yFlags, PELMETRARichTextBoxAlignmentStyles yTextAlignment)
        {
            _flags |= yFlags;
            _rtfTextAlignment = yTextAlignment;
        }

        public void AddFlag(E2KRTFBoxChangeSelectionFlags yFlags, string yChangeTextOperation)
        {
            _flags |= yFlags;
            _changeTextOperation = yChangeTextOperation;
        }

        public void AddFlag(E2KRTFBoxChangeSelectionFlags yFlags, PELMETRARichTextBoxBulletInfo yBulletInfo)
        {
            _flags |= yFlags;
            _bulletInfo = yBulletInfo;
        }

        /// <summary>
        /// One indent value serves every indent flag: set, increment, decrement and their hanging
        /// forms. Adding two indent flags with different values keeps only the last value.
        /// </summary>
        public void AddFlag(E2KRTFBoxChangeSelectionFlags yFlags, float yChangeIndentValue)
        {
            _flags |= yFlags;
            _changeIndentValue = yChangeIndentValue;
        }

        /// <summary>
        /// Both colours are optional. Passing neither only adds the flags and keeps whatever
        /// colours were stored before.
        /// </summary>
        public void AddFlag(E2KRTFBoxChangeSelectionFlags yFlags, System.Drawing.Color? yForeColor = null, System.Drawing.Color? yBackColor = null)
        {
            _flags |= yFlags;

            if (yForeColor.HasValue)
            {
                _foreColor = yForeColor.Value;
            }

            if (yBackColor.HasValue)
            {
                _backColor = yBackColor.Value;
            }
        }
        /*=============================================================================================================*/

        public E2KRTFBoxChangeSelectionFlags Flags
        {
            get
            {
                return _flags;
            }
        }

        public E2KRTFBoxSelectionRangeCollection Ranges
        {
            get
            {
                return _ranges;
            }
        }

        public PELMETRAFontInfo FontPrototype
        {
            get
            {
                return _fontPrototype;
            }

            set
            {
                _fontPrototype = value;
            }
        }

        public PELMETRARichTextBoxFontStyles RTFFontStyles
        {
            get
            {
                return _rtfFontStyles;
            }

            set
            {
                _rtfFontStyles = value;
            }
        }

        /// <summary>
        /// Converts the stored style flags to a System.Drawing.FontStyle through the helper. The
        /// changer calls it only when the styles contain neither Protected, Subscript nor
        /// Superscript, because it handles those three itself.
        /// </summary>
        public System.Drawing.FontStyle ToRealFontStyles()
        {
            return PELMETRARichTextBoxHelper.E2XToFontStyle(_rtfFontStyles);
        }

        public PELMETRARichTextBoxAlignmentStyles RTFTextAlignment
        {
            get
            {
                return _rtfTextAlignment;
            }

            set
            {
                _rtfTextAlignment = value;
            }
        }

        public RichTextAlignment ToRealRichTextAlignment()
        {
            return PELMETRARichTextBoxHelper.E2XToAlignment(_rtfTextAlignment);
        }

        public string ChangeTextOperation
        {
            get
            {
                return _changeTextOperation;
            }

            set
            {
                _changeTextOperation = value;
            }
        }

        public PELMETRARichTextBoxBulletInfo BulletInfo
        {
            get
            {
                return _bulletInfo;
            }

            set
            {
                _bulletInfo = value;
            }
        }

        /// <summary>
        /// The changer passes this value through PELMETRAGraphics.E2XToWidthPx to get the pixel
        /// indent it assigns or adds.
        /// </summary>
        public float ChangeIndentValueMM
        {
            get
            {
                return _changeIndentValue;
            }

            set
            {
                _changeIndentValue = value;
            }
        }

        public System.Drawing.Color ForeColor
        {
            get
            {
                return _foreColor;
            }

            set
            {
                _foreColor = value;
            }
        }

        public System.Drawing.Color BackColor
        {
            get
            {
                return _backColor;
            }

            set
            {
                _backColor = value;
            }
        }
    }
}
