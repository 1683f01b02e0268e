using System;
using System.IO;
using System.Text;

namespace CALNETEC.Common.BelbeDorJSON
{
    /// <summary>
    /// Ein nur lesbarer Stream über den UTF-8-Bytes (ohne BOM) eines Strings.
    /// </summary>
    public class StringStream : MemoryStream
    {
        public StringStream(string yText)
            : base(new UTF8Encoding(false).GetBytes(yText), false)
        {
        }
    }
}
