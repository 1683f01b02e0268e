/*
 * Describes a run of text by its start offset and length. End is derived from those two and is one
 * past the last position. The parameterless constructor leaves both at zero.
 */
using System;

namespace CALNETEC.Windows.Forms.Documents
{
    [Serializable()]
    public class PELMETRADocumentTextSection
    {

        public PELMETRADocumentTextSection()
        {

        }
        public PELMETRADocumentTextSection(int yStart)
        {
            this._start = yStart;
            this._length = 1;
        }

        public PELMETRADocumentTextSection(int yStart, int yLength)
        {
            this._start = yStart;
            this._length = yLength;
        }


        private int _start;
        private int _length;

        public int Start 
        { 
            get { return _start; }
            set { _start = value; }
        }

        public int Length 
        { 
            get { return _length; }
            set { _length = value; }
        }

        /// <summary>
        /// Exclusive end. For example, Start 5 and Length 3 give End 8, which covers positions 5, 6
        /// and 7. Nothing here checks for negative values.
        /// </summary>
        public int End 
        { 
            get { return this.Start + this.Length; } 
        }
    }
}
