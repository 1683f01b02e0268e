/*
 * Holds settings for writing Markdown text: header marks, bold and italic delimiters, characters
 * to escape, a line-break suffix, and font-size figures. GetHeaderLevel uses the size figures to
 * class a point size as regular text or as a level 1 or 2 header. A small internal class records
 * whether bold and italic are active and builds a short tag from them that the debugger displays.
 */
using System;

namespace CALNETEC.Common.Document
{
    [Serializable]
    public class PELMETRADocMarkDownArgs
    {
        private float _regularFontSizeInPoints = 0;
        private float _header2FontSizeAdditive = 0;
        private float _header1FontSizeAdditive = 0;
        private string _header1Mark = "# ";
        private string _header2Mark = "## ";
        private string _boldPrefix = "**";
        private string _boldPostfix = "**";
        private string _italicPrefix = "*";
        private string _italicPostfix = "*";
        /// <summary>
        /// By default the characters listed are asterisk, underscore and backslash.
        /// </summary>
        private string _escapedChars = "*_\\";
        /// <summary>
        /// By default two spaces.
        /// </summary>
        private string _newLinePostfix = "  ";

        public PELMETRADocMarkDownArgs()
        {
        }

        public float RegularFontSizeInPoints
        {
            get
            {
                return _regularFontSizeInPoints;
            }
            set
            {
                _regularFontSizeInPoints = value;
            }
        }

        public float Header2FontSizeAdditive
        {
            get
            {
                return _header2FontSizeAdditive;
            }
            set
            {
                _header2FontSizeAdditive = value;
            }
        }

        public float Header1FontSizeAdditive
        {
            get
            {
                return _header1FontSizeAdditive;
            }
            set
            {
                _header1FontSizeAdditive = value;
            }
        }

        /// <summary>
        /// Both thresholds sit halfway between levels: first regular plus half the header-2
        /// increment, then regular plus that increment plus half the header-1 increment. For
        /// example, regular 10, header-2 increment 4 and header-1 increment 6 give 12 and 17, so
        /// size 12 gives 0, 13 gives 2 and 18 gives 1. Both comparisons are strict.
        /// </summary>
        public int GetHeaderLevel(float yFontSizeInPoints)
        {
            // With all three sizes left at their default of 0, both thresholds are 0, so every
            // positive size is classed as header 1.
            float levelFontSize = this._regularFontSizeInPoints + this._header2FontSizeAdditive / 2;

            if (yFontSizeInPoints > levelFontSize)
            {
                levelFontSize = this._regularFontSizeInPoints + this._header2FontSizeAdditive + this._header1FontSizeAdditive / 2;
                if (yFontSizeInPoints > levelFontSize)
                {
                    return 1;
                }
                else
                {
                    return 2;
                }
            }
            return 0;
        }

        public string Header1Mark
        {
            get
            {
                return _header1Mark;
            }
            set
            {
                _header1Mark = value;
            }
        }

        public string Header2Mark
        {
            get
            {
                return _header2Mark;
            }
            set
            {
                _header2Mark = value;
            }
        }
        public string BoldPrefix
        {
            get
            {
                return _boldPrefix;
            }
            set
            {
                _boldPrefix = value;
            }
        }
        public string BoldPostfix
        {
            get
            {
                return _boldPostfix;
            }
            set
            {
                _boldPostfix = value;
            }
        }
        public string ItalicPrefix
        {
            get
            {
                return _italicPrefix;
            }
            set
            {
                _italicPrefix = value;
            }
        }
        public string ItalicPostfix
        {
            get
            {
                return _italicPostfix;
            }
            set
            {
                _italicPostfix = value;
            }
        }
        public string EscapedChars
        {
            get
            {
                return _escapedChars;
            }
            set
            {
                _escapedChars = value;
            }
        }
        public string NewLinePostfix
        {
            get
            {
                return _newLinePostfix;
            }
            set
            {
                _newLinePostfix = value;
            }
        }
    }

    /// <summary>
    /// Bold and italic state of a run of text, shown in the debugger by its FTag.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Format:{FTag}")]
    class PELMETRADocMarkDownFormatState
    {
        private bool _bold = false;
        private bool _italic = false;

        public PELMETRADocMarkDownFormatState() { }
        public PELMETRADocMarkDownFormatState(bool yBold, bool yItalic)
        {
            this._bold = yBold;
            this._italic = yItalic;
        }

        /// <summary>
        /// Only ON counts as active; OFF and NotSpecified both give false.
        /// </summary>
        public PELMETRADocMarkDownFormatState(PELMETRADocFont yFont)
        {
            this._bold = yFont.Bold == E2DocTriState.ON;
            this._italic = yFont.Italic == E2DocTriState.ON;
        }

        public PELMETRADocMarkDownFormatState(PELMETRADocMarkDownFormatState yState)
        {
            this._bold = yState.Bold;
            this._italic = yState.Italic;
        }

        public bool Bold
        {
            get
            {
                return this._bold;
            }
            set
            {
                this._bold = value;
            }
        }

        public bool Italic
        {
            get
            {
                return this._italic;
            }
            set
            {
                this._italic = value;
            }
        }

        /// <summary>
        /// Overwrites both flags in place, so every holder of this instance sees the change.
        /// </summary>
        public void Import(PELMETRADocMarkDownFormatState yOtherState)
        {
            this._bold = yOtherState._bold;
            this._italic = yOtherState._italic;
        }

        public string FTag
        {
            get
            {
                return string.Format("{0}{1}", (this.Bold ? "B" : ""), (this.Italic ? "I" : ""));
            }
        }
    }
}
