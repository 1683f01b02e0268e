/*
 * Holds one JSON comment token as a value; its text is taken from the reader when the token is
 * built, and it reads no further tokens.
 */
using System;

namespace CALNETEC.Common.BelbeDorJSON
{
    [Serializable]
    public class JSONCommentValue: JSONValueBase
    {

        private string _text;
        internal JSONCommentValue(JSONReaderProxy yProxy, JSONTokenBase yParent, int yDepth) : 
            base(yProxy, yParent, yDepth)
        {
            // Null if the reader's current value is not a string.
            _text = yProxy.JsonReader.Value as String;
        }

        public override JSONValueTyp ValueTyp
        {
            get
            {
                return JSONValueTyp.Comment;
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
        }

        internal override string GetDebuggerDisplay()
        {
            return "--" + Text;
        }
    }
}
