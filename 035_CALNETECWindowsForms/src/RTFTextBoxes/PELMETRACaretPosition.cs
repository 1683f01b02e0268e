using System;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class PELMETRACaretPosition
    {
        private int _lineZ;
        private int _columnZ;

        public int LineZ { get => this._lineZ; internal set => this._lineZ = value; }
        public int ColumnZ { get => this._columnZ; internal set => this._columnZ = value; }
        public int Line => this._lineZ + 1;
        public int Column => this._columnZ + 1;

        public string GetFormattedZS()
        {
            return string.Format("Z[{0}]S[{1}]", this.Line, this.Column);
        }

        /// <summary>
        /// In yFormat, {0} is the one-based line and {1} is the one-based column.
        /// </summary>
        public string GetFormatted(string yFormat)
        {
            return string.Format(yFormat, this.Line, this.Column);
        }
    }
}
