/*
 * Reads one JSON object in its constructor, collecting property and comment tokens until the
 * reader is back one level below this object at EndObject. Each property token reads its own
 * value, so the whole subtree is built before the constructor returns. The lookup methods find a
 * property by name regardless of case and cast its value to the wanted kind. They return null when
 * the name is missing or the kind does not match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace CALNETEC.Common.BelbeDorJSON
{
    [Serializable]
    public class JSONObjectValue: JSONValueBase
    {
        /// <summary>
        /// Properties and comments in document order; properties with duplicate names are all kept.
        /// </summary>
        private List<JSONTokenBase> _tokens = new List<JSONTokenBase>();
        internal JSONObjectValue(JSONReaderProxy yProxy, JSONTokenBase yParent, int yDepth) : 
            base(yProxy, yParent, yDepth)
        {
            bool bEnd = false;
            while(!bEnd)
            {
                JSONTokenBase token = yProxy.ReadNextToken(this);
                if(token != null)
                {
                    _tokens.Add(token);
                }
                // If the input ends before the matching EndObject, ReadNextToken keeps returning
                // null, so reading stops with an exception.
                if(token == null && yProxy.EndOfInput)
                {
                    throw new JsonReaderException("Unexpected end of JSON while reading an object.");
                }
                // Same depth rule as for arrays: an object at Depth 1 ends when EndObject brings
                // the proxy back to 0, while a nested object's EndObject leaves it at 1.
                if(yProxy.CurrentDepth == this.Depth - 1 && yProxy.JsonReaderTokenType == JsonToken.EndObject)
                {
                    bEnd = true;
                }
            }
        }

        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);
            foreach(JSONTokenBase token in _tokens)
            {
                token.Dispose();
            }
            _tokens.Clear();
        }

        public override JSONValueTyp ValueTyp
        {
            get
            {
                return JSONValueTyp.Object;
            }
        }
        public IEnumerable<JSONTokenProperty> Properties
        {
            get
            {
                return _tokens.OfType<JSONTokenProperty>();
            }
        }

        public IReadOnlyList<JSONTokenBase> Tokens
        {
            get
            {
                return _tokens;
            }
        }

        public JSONValueBase GetPropertyValue(string yPropertyName)
        {
            // Both sides are lowered with the invariant culture, so "Datei" also finds "datei" or
            // "DATEI". With duplicate names, the first in document order wins.
            string suchprop = yPropertyName.ToLowerInvariant();

            JSONTokenProperty prop = this.Properties.FirstOrDefault(p => p.Name.ToLowerInvariant() == suchprop);
            if(prop != null)
            {
                return prop.Value;
            }
            return null;
        }

        public JSONSimpleValue GetPropertySimpleValue(string yPropertyName)
        {
            return GetPropertyValue(yPropertyName) as JSONSimpleValue;
        }

        public JSONArrayValue GetPropertyArrayValue(string yPropertyName)
        {
            return GetPropertyValue(yPropertyName) as JSONArrayValue;
        }

        public IReadOnlyList<JSONValueBase> GetPropertyArrayValues(string yPropertyName)
        {
            // Null both when the property is missing and when it is not an array.
            return GetPropertyArrayValue(yPropertyName)?.Values;
        }

        public JSONObjectValue GetPropertyObjectValue(string yPropertyName)
        {
            return GetPropertyValue(yPropertyName) as JSONObjectValue;
        }

        public string GetStringProperty(string yPropertyName, string yDefault = null)
        {
            JSONSimpleValue value = GetPropertySimpleValue(yPropertyName);
            // Only string tokens count: a number such as 5 gives yDefault, not "5".
            if(value != null && value.IsString)
            {
                return value.ValueAsString;
            }
            else
            {
                return yDefault;
            }
        }

        internal override string GetDebuggerDisplay()
        {
            return string.Format("[Object, TokenCount={0}]", this._tokens.Count);
        }
    }
}
