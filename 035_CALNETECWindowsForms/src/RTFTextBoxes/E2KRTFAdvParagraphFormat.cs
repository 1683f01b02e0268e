/*
 * Copies every field of an AdvRichTextBox.PARAFORMAT structure into an object with read-only
 * properties, so paragraph formatting can be shown in a property grid or serialized. The
 * constructor is the only writer. Each property returns its stored field under the structure's own
 * member name, so values stay fixed after creation. The member names follow the Win32 rich edit
 * PARAFORMAT2 layout, in which dwMask marks which of the other members hold valid data.
 */
namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    using CALNETEC.Windows.Forms.Controls;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// ExpandableObjectConverter shows the members as a child list in a property grid; Serializable
    /// covers the private fields.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter)), Serializable]
    public class E2KRTFAdvParagraphFormat
    {
        /// <summary>
        /// The fields mirror the structure one to one and keep its types, so no value is widened or
        /// cut short when copied.
        /// </summary>
        private int _cbSize;
        private uint _dwMask;
        private short _wNumbering;
        private short _wReserved;
        private int _dxStartIndent;
        private int _dxRightIndent;
        private int _dxOffset;
        private short _wAlignment;
        private short _cTabCount;
        private int[] _rgxTabs;
        private int _dySpaceBefore;
        private int _dySpaceAfter;
        private int _dyLineSpacing;
        private short _sStyle;
        private byte _bLineSpacingRule;
        private byte _bOutlineLevel;
        private short _wShadingWeight;
        private short _wShadingStyle;
        private short _wNumberingStart;
        private short _wNumberingStyle;
        private short _wNumberingTab;
        private short _wBorderSpace;
        private short _wBorderWidth;
        private short _wBorders;

        /// <summary>
        /// The structure arrives by value, so later changes to the caller's copy do not reach this
        /// object. The tab array is the exception, because only its reference is copied.
        /// </summary>
        public E2KRTFAdvParagraphFormat(AdvRichTextBox.PARAFORMAT yFmt)
        {
            this._cbSize = yFmt.cbSize;
            this._dwMask = yFmt.dwMask;
            this._wNumbering = yFmt.wNumbering;
            this._wReserved = yFmt.wReserved;
            this._dxStartIndent = yFmt.dxStartIndent;
            this._dxRightIndent = yFmt.dxRightIndent;
            this._dxOffset = yFmt.dxOffset;
            this._wAlignment = yFmt.wAlignment;
            this._cTabCount = yFmt.cTabCount;
            // The array reference is shared with the structure, so element changes made through
            // either side are visible in both, and a null array stays null.
            this._rgxTabs = yFmt.rgxTabs;
            this._dySpaceBefore = yFmt.dySpaceBefore;
            this._dySpaceAfter = yFmt.dySpaceAfter;
            this._dyLineSpacing = yFmt.dyLineSpacing;
            this._sStyle = yFmt.sStyle;
            this._bLineSpacingRule = yFmt.bLineSpacingRule;
            this._bOutlineLevel = yFmt.bOutlineLevel;
            this._wShadingWeight = yFmt.wShadingWeight;
            this._wShadingStyle = yFmt.wShadingStyle;
            this._wNumberingStart = yFmt.wNumberingStart;
            this._wNumberingStyle = yFmt.wNumberingStyle;
            this._wNumberingTab = yFmt.wNumberingTab;
            this._wBorderSpace = yFmt.wBorderSpace;
            this._wBorderWidth = yFmt.wBorderWidth;
            this._wBorders = yFmt.wBorders;
        }

        /// <summary>
        /// There are no setters. A changed format needs a new instance built from a new structure.
        /// </summary>
        public int cbSize { get { return this._cbSize; } }

        public uint dwMask { get { return this._dwMask; } }

        public short wNumbering { get { return this._wNumbering; } }

        public short wReserved { get { return this._wReserved; } }

        public int dxStartIndent { get { return this._dxStartIndent; } }

        public int dxRightIndent { get { return this._dxRightIndent; } }

        public int dxOffset { get { return this._dxOffset; } }

        public short wAlignment { get { return this._wAlignment; } }

        /// <summary>
        /// This class stores cTabCount and rgxTabs independently, so read the two together.
        /// </summary>
        public short cTabCount { get { return this._cTabCount; } }

        public int[] rgxTabs { get { return this._rgxTabs; } }

        public int dySpaceBefore { get { return this._dySpaceBefore; } }

        public int dySpaceAfter { get { return this._dySpaceAfter; } }

        public int dyLineSpacing { get { return this._dyLineSpacing; } }

        public short sStyle { get { return this._sStyle; } }

        public byte bLineSpacingRule { get { return this._bLineSpacingRule; } }

        public byte bOutlineLevel { get { return this._bOutlineLevel; } }

        public short wShadingWeight { get { return this._wShadingWeight; } }

        public short wShadingStyle { get { return this._wShadingStyle; } }

        public short wNumberingStart { get { return this._wNumberingStart; } }

        public short wNumberingStyle { get { return this._wNumberingStyle; } }

        public short wNumberingTab { get { return this._wNumberingTab; } }

        public short wBorderSpace { get { return this._wBorderSpace; } }

        public short wBorderWidth { get { return this._wBorderWidth; } }

        public short wBorders { get { return this._wBorders; } }
    }
}
