/*
 * Records one invalid character and its offset in the checked text, and gives a readable name and
 * hex code for display.
 */
using System;

namespace CALNETEC.Windows.Forms.Documents
{
    [Serializable()]
    public class PELMETRADocumentCheckError
    {
        public PELMETRADocumentCheckError(int yIndex, char c)
        {
            _index = yIndex;
            _char = c;
        }

        private int _index;
        private char _char;

        public int Index
        {
            get { return _index; }
        }


        public char Char
        {
            get { return _char; }
        }


        public string CharTypeName
        {
            get { return PELMETRADocumentCharset.GetTypeName(_char); }
        }


        /// <summary>
        /// Formats the code as a space, 'x' and four upper-case hex digits: 'A' gives " x0041", '€'
        /// gives " x20AC".
        /// </summary>
        public string CharAsHex
        {
            get { return String.Format(" x{0:X4}", Convert.ToInt32(_char)); }
        }
    }
}
