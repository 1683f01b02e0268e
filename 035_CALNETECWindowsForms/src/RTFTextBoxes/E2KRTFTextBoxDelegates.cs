/*
 * Declares the vocabulary of the rich text box. This includes flag enums for selection changes,
 * label and status strip items, and reasons for meta text changes. It also includes plain enums
 * for GUI item attributes, refresh reasons and text formats, string constants that name label
 * strips and operations, and handler delegates for its events. With the flag enums, one value can
 * carry several requests, and the code that reads the value tests each bit on its own.
 */
using CALNETEC.Common;
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.RTFTextBoxes {
    public delegate void PELMETRAHorizontalRulerEventHandler( object sender, PELMETRAHorizontalRulerEventArgs e );

    public delegate void E2KRTFBoxAssignTextEventHandler( object sender, E2KRTFBoxAssignTextEventArgs e );

    /// <summary>
    /// These are bit flags, so one value can request several changes; for example, SetFontName |
    /// SetFontSize is 0x02 | 0x04 = 0x06. The highest value, 0x400000, still fits the default int
    /// base of the enum.
    /// </summary>
    [Serializable]
    [Flags]
    public enum E2KRTFBoxChangeSelectionFlags {
        /// <summary>
        /// None is 0, and HasFlag(None) is true for any value, so check for None with ==.
        /// </summary>
        None = 0,

        SetFont = 0x01,
        SetFontName = 0x02,
        SetFontSize = 0x04,
        DecrementSize = 0x08,
        /// <summary>
        /// DecrementSize and IncrementSize are separate bits, so nothing in the enum stops both
        /// from being set in the same value.
        /// </summary>
        IncrementSize = 0x10,

        SetFontStyle = 0x20,
        AddFontStyle = 0x40,
        RemoveFontStyle = 0x080,
        ToggleFontStyle = 0x100,

        SetTextAlignment = 0x200,

        ChangeText = 0x400,

        SetBulletInfo = 0x0800,

        SetIndent = 0x1000,
        DecrementIndent = 0x2000,
        IncrementIndent = 0x4000,

        SetHangingIndent = 0x8000,
        DecrementHangingIndent = 0x10000,
        IncrementHangingIndent = 0x20000,

        /// <summary>
        /// The colour flags sit at 0x100000 and above, so SetForeColor | SetBackColor |
        /// SetShadingColor is 0x700000.
        /// </summary>
        SetForeColor = 0x100000,
        SetBackColor = 0x200000,
        SetShadingColor = 0x400000

    }// E2KRTFBoxChangeSelectionFlags

    /// <summary>
    /// Visible is 0, so an unset attribute value reads as Visible.
    /// </summary>
    [Serializable]
    public enum E2KRTFBoxGUIItemAttribute {
        Visible,
        Enabled,
        Selected
    }// E2KRTFBoxGUIItemAttribute

    /// <summary>
    /// These are const strings, so C# copies their values into each assembly that uses them at
    /// compile time; changing a value here takes effect in other assemblies only after they are
    /// rebuilt.
    /// </summary>
    public static class E2KRTFBoxGUIItems {
        /// <summary>
        /// All label strip names share the LS_ prefix, which sets them apart from the operation
        /// names below.
        /// </summary>
        public const string NAME_LABELSTRIP_FORMAT = "LS_FORMAT";
        public const string NAME_LABELSTRIP_ALIGN = "LS_ALIGN";
        public const string NAME_LABELSTRIP_BULLETS = "LS_BULLETS";
        public const string NAME_LABELSTRIP_FONTS_PLAIN = "LS_FONTS_PLAIN";
        public const string NAME_LABELSTRIP_FONTS_RTF = "LS_FONTS_RTF";
        public const string NAME_LABELSTRIP_MARKER = "LS_MARKER";

        public const string OP_SEPARATOR = "SEPARATOR_";

        public const string OP_FONT_STYLE_REGULAR = "FONT_STYLE_REGULAR";
        public const string OP_FONT_STYLE_BOLD = "FONT_STYLE_BOLD";
        public const string OP_FONT_STYLE_ITALICS = "FONT_STYLE_ITALIC";
        public const string OP_FONT_STYLE_UNDERLINE = "FONT_STYLE_UNDERLINE";
        public const string OP_FONT_STYLE_STRIKEOUT = "FONT_STYLE_STRIKEOUT";
        public const string OP_FONT_STYLE_SUPERSCRIPT = "FONT_STYLE_SUPERSCRIPT";
        public const string OP_FONT_STYLE_SUBSCRIPT = "FONT_STYLE_SUBSCRIPT";
        public const string OP_FONT_STYLE_PROTECTED = "FONT_STYLE_PROTECTED";
        public const string OP_FONT_STYLE_RESET = "FONT_STYLE_RESET";

        public const string OP_FONT_TRANSFER_FORMAT = "FONT_TRANSFER_FORMAT";

        public const string OP_COLORS_FORECOLOR = "COLORS_FORECOLOR";
        public const string OP_COLORS_BACKCOLOR = "COLORS_BACKCOLOR";
        public const string OP_COLORS_SHADINGCOLOR = "COLORS_SHADINGCOLOR";

        public const string OP_FONT_NAME_ASSIGN = "FONT_NAME_ASSIGN";
        public const string OP_FONT_SIZE_ASSIGN = "FONT_SIZE_ASSIGN";
        public const string OP_FONT_SIZE_INCREASE = "FONT_SIZE_INCREASE";
        public const string OP_FONT_SIZE_DECREASE = "FONT_SIZE_DECREASE";

        public const string OP_PARAGRAPH_SHOW_PROPERTIES = "PARAGRAPH_SHOW_PROPERTIES";

        public const string OP_PARAGRAPH_ALIGN_LEFT = "PARAGRAPH_ALIGN_LEFT";
        public const string OP_PARAGRAPH_ALIGN_RIGHT = "PARAGRAPH_ALIGN_RIGHT";
        public const string OP_PARAGRAPH_ALIGN_CENTER = "PARAGRAPH_ALIGN_CENTER";
        public const string OP_PARAGRAPH_ALIGN_JUSTIFY = "PARAGRAPH_ALIGN_JUSTIFY";

        public const string OP_PARAGRAPH_BULLET_STYLE = "PARAGRAPH_BULLET_STYLE";

        public const string OP_PARAGRAPH_INDENT = "PARAGRAPH_INDENT";
        public const string OP_PARAGRAPH_INDENT_INCREASE = "PARAGRAPH_INDENT_INCREASE";
        public const string OP_PARAGRAPH_INDENT_DECREASE = "PARAGRAPH_INDENT_DECREASE ";

        public const string OP_PARAGRAPH_HANGING_INDENT = "PARAGRAPH_HANGING_INDENT";
        public const string OP_PARAGRAPH_HANGING_INCREASE = "PARAGRAPH_HANGING_INCREASE";
        public const string OP_PARAGRAPH_HANGING_DECREASE = "PARAGRAPH_HANGING_DECREASE ";

        public const string OP_TEXT_OPERATIONS_MENU = "TEXT_OPERATIONS_MENU";
        public const string OP_TEXT_TOUPPER = "TEXT_TOUPPER";
        public const string OP_TEXT_TOLOWER = "TEXT_TOLOWER";
        public const string OP_TEXT_PROPER = "TEXT_PROPER";
        public const string OP_TEXT_TRIMALL = "TEXT_TRIMALL";

        public const string OP_LAYOUT_SHOW_PAGELAYOUT = "LAYOUT_SHOW_PAGELAYOUT";

        public const string OP_VIEW_WORDWRAP = "VIEW_WORDWRAP";
        public const string OP_VIEW_SHOW_SPECIALCHARS = "VIEW_SHOW_SPECIALCHARS";
        public const string OP_VIEW_SHOW_NONEDITREGION = "VIEW_SHOW_NONEDITREGION";

        public const string OP_DIAGNOSTIC_RTF_INSPECTOR = "DIAGNOSTIC_RTF_INSPECTOR";
        public const string OP_DIAGNOSTIC_RTF_TEXT_CHANGER = "DIAGNOSTIC_RTF_TEXT_CHANGER";
        public const string OP_DIAGNOSTIC_RTF_PROPERTIES = "DIAGNOSTIC_RTF_PROPERTIES";

    }// E2KRTFBoxGUIItems

    /// <summary>
    /// NonEditRegion, WordWrap and SpecialChars use the low bits, while RTFInspector is 0x0100, so
    /// all four together make 0x0107.
    /// </summary>
    [Serializable]
    [Flags]
    public enum E2KRTFBoxLabelStandardItems {
        None = 0x00,
        NonEditRegion = 0x01,
        WordWrap = 0x02,
        SpecialChars = 0x04,

        RTFInspector = 0x0100,
    }// E2KRTFBoxLabelStandardItems

    /// <summary>
    /// These five label strip flags together make 0x01 + 0x02 + 0x04 + 0x08 + 0x10 = 0x1F.
    /// </summary>
    [Serializable]
    [Flags]
    public enum E2KRTFBoxLabelStripItems {
        None = 0x00,
        FontSelectionPlain = 0x01,
        FontSelectionRTF = 0x02,
        TextMarker = 0x04,
        Format = 0x08,
        Alignment = 0x10
    }// E2KRTFBoxLabelStripItems

    public delegate void E2KRTFBoxMetaTextChangeEventHandler( object sender, E2KRTFBoxMetaTextChangeEventArgs e );

    /// <summary>
    /// Reasons combine; for example, WordWrap | ZoomFactor = 0x10 + 0x80 = 0x90. A value with no
    /// reason bit set equals Unknown.
    /// </summary>
    [Serializable]
    [Flags]
    public enum E2KRTFBoxMetaTextChangeReason {
        Unknown = 0x00,
        PageLayout = 0x01,
        PaperFormat = 0x02,
        TextSelectionChange = 0x04,
        TransferFormatChange = 0x08,
        WordWrap = 0x10,
        SpecialChars = 0x20,
        NonEditRegion = 0x40,
        ZoomFactor = 0x80
    }// E2KRTFBoxMetaTextChangeReason

    public delegate void E2KRTFBoxOperationItemEventHandler( object sender, E2KRTFBoxOperationItemEventArgs e );

    /// <summary>
    /// Unknown is 0, so an unset reason reads as Unknown.
    /// </summary>
    [Serializable]
    public enum E2KRTFBoxRefreshDisplayReason {
        Unknown,
        TextChange,
        MetaChange,
        SizeChange,
        HScroll,
        VScroll
    }// E2KRTFBoxRefreshDisplayReason

    public delegate void E2KRTFBoxRefreshDisplayRegionEventHandler( object sender, E2KRTFBoxRefreshDisplayRegionEventArgs e );

    /// <summary>
    /// These flags select which status strip items are used.
    /// </summary>
    [Serializable]
    [Flags]
    public enum E2KRTFBoxStatusStripItems {
        None = 0x00,
        ZoomFactor = 0x01,
        LockStatus = 0x02,
        Dimensions = 0x04,
        CaretPosition = 0x08,
        Selection = 0x10,
        Message = 0x20,
        Format = 0x40,
        /// <summary>
        /// All is 0x7f, the seven flags from 0x01 to 0x40 combined with |, so a flag added above
        /// 0x40 is not included in All unless All is widened.
        /// </summary>
        All = 0x7f
    }// E2KRTFBoxStatusStripItems

    /// <summary>
    /// Undefined is 0, so an unset format is Undefined rather than PlainText.
    /// </summary>
    [Serializable]
    public enum E2KRTFBoxTextFormat {
        Undefined,
        PlainText,
        RichText,
        PELMETRADocument
    }// E2KRTFBoxTextFormat
}
