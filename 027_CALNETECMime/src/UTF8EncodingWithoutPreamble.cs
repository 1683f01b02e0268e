using System;
using System.Text;

namespace CALNETEC.Mime
{
    /// <summary>
    /// UTF-8 ohne Byte-Order-Mark: a StreamWriter with it writes no preamble in front of the text.
    /// </summary>
    [Serializable]
    public class UTF8EncodingWithoutPreamble : UTF8Encoding
    {
        public UTF8EncodingWithoutPreamble()
            : base(false)
        {
        }
    }
}
