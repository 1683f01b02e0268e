/*
 * Holds the layout and colour settings shared by the flow-layout item controls as plain
 * serializable values, with no logic of its own. The controls read Width, Height, AutoSize and
 * IconPadding when sizing themselves. SetBackColor picks one of the four colour pairs by hover,
 * press and selection state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.FlowLayoutItems
{
    /// <summary>
    /// Serializable covers every field, so the PELMETRAColorPair type used by the colour fields
    /// must also be serializable for serialization to succeed.
    /// </summary>
    [Serializable]
    public class PELMETRAFlowLayoutItemControlBaseStyle
    {
        public Padding Margin { get { return _margin; } set { _margin = value; } }
        public bool AutoSize { get { return _autoSize; } set { _autoSize = value; } }
        public Size MinimumSize { get { return _minimumSize; } set { _minimumSize = value; } }
        public Size MaximumSize { get { return _maximumSize; } set { _maximumSize = value; } }
        /// <summary>
        /// Width and Height default to 0, which makes the fixed size empty. The controls then
        /// measure their text even when AutoSize is off.
        /// </summary>
        public int Width { get { return _width; } set { _width = value; } }
        public int Height { get { return _height; } set { _height = value; } }
        public Size IconPadding { get { return _iconPadding; } set { _iconPadding = value; } }
        public PELMETRAColorPair ItemColor { get { return _itemColor; } set { _itemColor = value; } }                                    //Item顏色
        public PELMETRAColorPair SelectedItemColor { get { return _selectedItemColor; } set { _selectedItemColor = value; } }            //Item被選取的顏色
        public PELMETRAColorPair MouseOverItemColor { get { return _mouseOverItemColor; } set { _mouseOverItemColor = value; } }         //游標位置
        public PELMETRAColorPair MouseDownItemColor { get { return _mouseDownItemColor; } set { _mouseDownItemColor = value; } }         //按下游標
        public ContentAlignment TextAlign { get { return _textAlign; } set { _textAlign = value; } }

        /// <summary>
        /// Defaults to MiddleLeft, the same value the label-type item controls give ImageAlign.
        /// Their text padding only acts when the two alignments are equal.
        /// </summary>
        private ContentAlignment _textAlign = ContentAlignment.MiddleLeft;      //Text的體位
        private Padding _margin = new Padding();                                //預設是0;
        private bool _autoSize = true;                                          //是否自動調整大小
        /// <summary>
        /// The minimum and maximum sizes start at 0 by 0.
        /// </summary>
        private Size _minimumSize = new Size();                                 //最小寬度,最小高度
        private Size _maximumSize = new Size();                                 //最大寬度,最大高度
        private int _width = 0;                                                 //目前指定的寬度
        private int _height = 0;                                                //目前指定的高度
        private Size _iconPadding = new Size();                                 //圖片的間隔
        /// <summary>
        /// The colour pairs start as PELMETRAColorPair.Empty. SetBackColor applies the selected,
        /// hover and pressed pairs through ApplyToControlIfNotEmpty, so a pair left at Empty does
        /// not overwrite the current colour.
        /// </summary>
        private PELMETRAColorPair _itemColor = PELMETRAColorPair.Empty;                   //Item顏色
        private PELMETRAColorPair _selectedItemColor = PELMETRAColorPair.Empty;           //Item被選取的顏色
        private PELMETRAColorPair _mouseOverItemColor = PELMETRAColorPair.Empty;          //游標位置
        private PELMETRAColorPair _mouseDownItemColor = PELMETRAColorPair.Empty;          //按下游標
    }
}
