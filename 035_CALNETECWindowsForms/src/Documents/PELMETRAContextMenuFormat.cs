/*
 * Builds the Format context menu for text editing. The constructor registers items under the
 * NAME_* keys through the inherited PELMETRAAddItem, and each read-only property looks its item up
 * again by the same key, so a key and its registration must stay in step. The items are grouped as
 * font-size, alignment and character styles, each with a shortcut, an image key and a final text.
 * No state is kept beyond what the base menu holds.
 */
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Documents
{
    /// <summary>
    /// Context menu whose items are created once in the constructor and then reached only through
    /// the name-keyed indexer of the base class.
    /// </summary>
    public class PELMETRAContextMenuFormat : PELMETRAContextMenuStrip
    {
        /// <summary>
        /// Keys under which items are registered and looked up; the constructor and the matching
        /// property must use the same constant. FONT_COMBO, FONT_SIZE and the MARKDOWN_* keys are
        /// declared here but not registered in this constructor.
        /// </summary>
        public const string NAME_FONT_COMBO = "FONT_COMBO";
        public const string NAME_FONT_SIZE ="FONT_SIZE";
        public const string NAME_ALIGN_LEFT = "ALIGN_LEFT";
        public const string NAME_ALIGN_RIGHT = "ALIGN_RIGHT";
        public const string NAME_ALIGN_CENTER = "ALIGN_CENTER";
        public const string NAME_ALIGN_JUSTIFY = "ALIGN_JUSTIFY";
        public const string NAME_FONT_REGULAR = "FONT_REGULAR";
        public const string NAME_FONT_BOLD = "FONT_BOLD";
        public const string NAME_FONT_ITALIC = "FONT_ITALIC";
        public const string NAME_FONT_UNDERLINE = "FONT_UNDERLINE";
        public const string NAME_FONT_STRIKEOUT = "FONT_STRIKEOUT";
        public const string NAME_FONT_SUPERSCRIPT = "FONT_SUPERSCRIPT";
        public const string NAME_FONT_SUBSCRIPT = "FONT_SUBSCRIPT";
        public const string NAME_FONT_INCREASE = "FONT_INCREASE";
        public const string NAME_FONT_DECREASE = "FONT_DECREASE";
        public const string NAME_SHOWSPECIALCHARS = "SHOWSPECIALCHARS";

        /// <summary>
        /// Further public keys, kept next to the formatting keys so that callers share the same
        /// name strings.
        /// </summary>
        public const string NAME_MARKDOWN_HEADER1 = "MARKDOWN_HEADER1";
        public const string NAME_MARKDOWN_HEADER2 = "MARKDOWN_HEADER2";
        public const string NAME_MARKDOWN_SORTEDLIST = "MARKDOWN_SORTEDLIST";
        public const string NAME_MARKDOWN_UNSORTEDLIST = "MARKDOWN_UNSORTEDLIST";

        /// <summary>
        /// Passes the container to the base so that the component is tracked with it, together with
        /// the menu name "FORMAT" and the caption "&amp;Format", in which the ampersand marks the
        /// mnemonic letter.
        /// </summary>
        public PELMETRAContextMenuFormat(System.ComponentModel.IContainer yContainer) : base(yContainer, "FORMAT", "&Format")
        {
            // The registration order sets the display order. PELMETRASeparator.Yes on ALIGN_LEFT
            // starts a new group, so the two size items stand apart from the alignment and style
            // items that follow.
            PELMETRAAddItem(NAME_FONT_INCREASE, "Schriftgrad vergrößern", Shortcut.CtrlShiftG, PELMETRAImageNames.FORMAT.FontIncrease, PELMETRASeparator.No, "Schriftgrad ver&größern");
            PELMETRAAddItem(NAME_FONT_DECREASE, "Schriftgrad verkleinern", Shortcut.CtrlShiftN, PELMETRAImageNames.FORMAT.FontDecrease, PELMETRASeparator.No, "Schriftgrad verklei&nern");
            PELMETRAAddItem(NAME_ALIGN_LEFT, "Linksbündig", Shortcut.CtrlL, PELMETRAImageNames.FORMAT.AlignLeft, PELMETRASeparator.Yes, "Linksbündig");
            PELMETRAAddItem(NAME_ALIGN_CENTER, "Zentriert", Shortcut.CtrlE, PELMETRAImageNames.FORMAT.AlignCenter, PELMETRASeparator.No, "Zentriert");
            PELMETRAAddItem(NAME_ALIGN_RIGHT, "Rechtsbündig", Shortcut.CtrlR, PELMETRAImageNames.FORMAT.AlignRight, PELMETRASeparator.No, "Rechtsbündig");
            PELMETRAAddItem(NAME_ALIGN_JUSTIFY, "Blocksatz", Shortcut.CtrlB, PELMETRAImageNames.FORMAT.AlignJustify, PELMETRASeparator.No, "Blocksatz");
            // Unlike its neighbours, this item takes a Keys combination (Ctrl+Shift+Space) instead
            // of a Shortcut value, and it has neither an image key nor a final text.
            PELMETRAAddItem(NAME_FONT_REGULAR, "Normal", Keys.Shift | Keys.Control | Keys.Space, "", PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_FONT_BOLD, "Fett", Shortcut.CtrlShiftF, PELMETRAImageNames.FORMAT.FontBold, PELMETRASeparator.No, "Fett");
            PELMETRAAddItem(NAME_FONT_ITALIC, "Kursiv", Shortcut.CtrlShiftK, PELMETRAImageNames.FORMAT.FontItalic, PELMETRASeparator.No, "Kursiv");
            PELMETRAAddItem(NAME_FONT_UNDERLINE, "Unterstrichen", Shortcut.CtrlShiftU, PELMETRAImageNames.FORMAT.FontUnderline, PELMETRASeparator.No, "Unterstrichen");
            // Strikeout, subscript, superscript and special-characters use Shortcut.None, so they
            // can be reached only by clicking.
            PELMETRAAddItem(NAME_FONT_STRIKEOUT, "Durchgestrichen", Shortcut.None, PELMETRAImageNames.FORMAT.FontStrikeout, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_FONT_SUBSCRIPT, "Tiefgestellt", Shortcut.None, PELMETRAImageNames.FORMAT.FontSubscript, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_FONT_SUPERSCRIPT, "Hochgestellt", Shortcut.None, PELMETRAImageNames.FORMAT.FontSuperscript, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_SHOWSPECIALCHARS, "Sonderzeichen einblenden", Shortcut.None, PELMETRAImageNames.FORMAT.ShowSpecialChars, PELMETRASeparator.No, "");
        }
        /// <summary>
        /// Each bi* property returns the item registered under its NAME_* constant through the base
        /// indexer. Renaming a constant changes both the registration and the lookup together.
        /// </summary>
        public PELMETRAMenuItem biFontIncrease
        {
            get
            {
                return this[NAME_FONT_INCREASE];
            }
        }
        public PELMETRAMenuItem biFontDecrease
        {
            get
            {
                return this[NAME_FONT_DECREASE];
            }
        }
        public PELMETRAMenuItem biAlignLeft
        {
            get
            {
                return this[NAME_ALIGN_LEFT];
            }
        }
        public PELMETRAMenuItem biAlignCenter
        {
            get
            {
                return this[NAME_ALIGN_CENTER];
            }
        }
        public PELMETRAMenuItem biAlignRight
        {
            get
            {
                return this[NAME_ALIGN_RIGHT];
            }
        }
        public PELMETRAMenuItem biAlignJustify
        {
            get
            {
                return this[NAME_ALIGN_JUSTIFY];
            }
        }
        public PELMETRAMenuItem biFontBold
        {
            get
            {
                return this[NAME_FONT_BOLD];
            }
        }
        public PELMETRAMenuItem biFontItalic
        {
            get
            {
                return this[NAME_FONT_ITALIC];
            }
        }
        public PELMETRAMenuItem biFontUnderline
        {
            get
            {
                return this[NAME_FONT_UNDERLINE];
            }
        }
       
        public PELMETRAMenuItem biFontStrikeout
        {
            get
            {
                return this[NAME_FONT_STRIKEOUT];
            }
        }
        public PELMETRAMenuItem biFontSubscript
        {
            get
            {
                return this[NAME_FONT_SUBSCRIPT];
            }
        }
        public PELMETRAMenuItem biFontSuperscript
        {
            get
            {
                return this[NAME_FONT_SUPERSCRIPT];
            }
        }
        public PELMETRAMenuItem biShowSpecialChars
        {
            get
            {
                return this[NAME_SHOWSPECIALCHARS];
            }
        }
    }
}
