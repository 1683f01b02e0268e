using System;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Documents
{
    /// <summary>
    /// One run of text in a back colour other than the box's own; End is exclusive.
    /// </summary>
    [Serializable()]
    public class PELMETRADocumentBackColorInfo
    {
        public PELMETRADocumentBackColorInfo(int yStart, int yEnd, string yText, Color yBackColor)
        {
            this._start = yStart;
            this._end = yEnd;
            this._text = yText;
            this._backColor = yBackColor;
        }

        private int _start;
        private int _end;
        private string _text;
        private Color _backColor;

        public int Start
        {
            get { return _start; }
        }

        public int End
        {
            get { return _end; }
        }

        public string Text
        {
            get { return _text; }
        }

        public Color BackColor
        {
            get { return _backColor; }
        }
    }
}
