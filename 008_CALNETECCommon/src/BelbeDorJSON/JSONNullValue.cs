/*
 * Represents a JSON null literal; it carries no data, reads no further tokens and has a fixed type
 * and debugger text.
 */
using System;

namespace CALNETEC.Common.BelbeDorJSON
{
    [Serializable]
    public class JSONNullValue: JSONValueBase
    {
        internal JSONNullValue(JSONReaderProxy yProxy, JSONTokenBase yParent, int yDepth) : base(yProxy, yParent, yDepth)
        {

        }

        public override JSONValueTyp ValueTyp
        {
            get
            {
                return JSONValueTyp.Null;
            }
        }

        internal override string GetDebuggerDisplay()
        {
            return "<null>";
        }

    }
}
