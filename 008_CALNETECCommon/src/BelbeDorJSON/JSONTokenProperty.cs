/*
 * Represents one name/value pair in a JSON object. The constructor takes the name from the current
 * PropertyName token, then reads the next token as the value. A nested object or array is
 * therefore fully built before the property is complete. The ValueAs properties cast that value
 * and give null when the kind does not match.
 */
using System;

namespace CALNETEC.Common.BelbeDorJSON
{
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
    public class JSONTokenProperty: JSONTokenBase
    {
        JSONValueBase _value = null;
        string _name = "";
        internal JSONTokenProperty(JSONReaderProxy yProxy, JSONTokenBase yParent, int yDepth) : base(yProxy, yParent, yDepth)
        {
            // Null when the reader has no value; the "" default is then replaced.
            _name = yProxy.JsonReader.Value?.ToString();
            // The property gets the proxy's current depth unchanged, because PropertyName is not a
            // start token. The value's parent is this property, not the enclosing object.
            _value = yProxy.ReadNextToken(this) as JSONValueBase;
        }

        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);
            if(_value != null)
            {
                _value.Dispose();
            }
            _value = null;
        }

        public JSONValueBase Value
        {
            get
            {
                return _value;
            }
        }

        public JSONSimpleValue ValueAsSimple
        {
            get
            {
                return Value as JSONSimpleValue;
            }
        }

        public JSONCommentValue ValueAsComment
        {
            get
            {
                return Value as JSONCommentValue;
            }
        }
        public JSONArrayValue ValueAsArray
        {
            get
            {
                return Value as JSONArrayValue;
            }
        }

        public JSONObjectValue ValueAsObject
        {
            get
            {
                return Value as JSONObjectValue;
            }
        }

        public override JSONTokenTyp TokenTyp
        {
            get
            {
                return JSONTokenTyp.Property;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        internal string GetDebuggerDisplay()
        {
            return this._name + ": " + this._value.GetDebuggerDisplay();
        }

    }
}
