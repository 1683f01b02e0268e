/*
 * Reads one JSON array from the shared reader proxy while it is being constructed. It pulls
 * element tokens until the reader is back one level below this array and reports EndArray. When
 * the proxy has an array sink factory, each element goes to a sink that gets a start call before
 * the elements and an end call after them. An element is kept in the list only when there is no
 * sink or the sink is transparent. Disposing the array disposes every kept element.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALNETEC.Common.BelbeDorJSON
{
    [Serializable]
    public class JSONArrayValue: JSONValueBase
    {
        /// <summary>
        /// Elements in document order. The list stays empty when a non-transparent sink takes every
        /// element.
        /// </summary>
        private List<JSONValueBase> _values = new List<JSONValueBase>();

        internal JSONArrayValue(JSONReaderProxy yProxy, JSONTokenBase yParent, int yDepth): 
            base(yProxy, yParent, yDepth)
        {
            // ParentProxy is already set by the base constructor, so the factory on the proxy
            // decides for each array whether a sink is used. With no factory there is no sink.
            IJSONArraySequentialSink handler = this.ParentProxy.ArrayHandler?.CreateArraySequentialSink(this);

            if (handler != null)
            {
                handler.StartOfArray();
            }
            try
            {
                bool bEnd = false;
                while (!bEnd)
                {
                    // Null comes back for end tokens of nested containers and for tokens that
                    // produce no object, so those steps add nothing.
                    JSONValueBase value = yProxy.ReadNextToken(this) as JSONValueBase;
                    if (value != null)
                    {
                        if (handler != null)
                        {
                            handler.HandleArrayValue(value);
                        }
                        if (handler == null || handler.IsTransparent)
                        {
                            _values.Add(value);
                        }
                    }
                    // Example: StartArray raises the proxy depth from 0 to 1, so Depth is 1. The
                    // matching EndArray drops it to 0, which equals Depth - 1, and the loop ends.
                    // A nested array's EndArray leaves the depth at 1, so the loop goes on.
                    if (yProxy.CurrentDepth == this.Depth - 1 && yProxy.JsonReaderTokenType == JsonToken.EndArray)
                    {
                        bEnd = true;
                    }
                    else if (yProxy.EndOfInput)
                    {
                        throw new JsonReaderException("Unexpected end of content while reading an array.");
                    }
                }
            }
            finally
            {
                // Runs even when reading throws, so a sink that got StartOfArray always gets
                // EndOfArray.
                if (handler != null)
                {
                    handler.EndOfArray();
                }
            }
        }

        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);
            foreach (JSONValueBase value in _values)
            {
                value.Dispose();
            }
            _values.Clear();
        }

        public override JSONValueTyp ValueTyp
        {
            get
            {
                return JSONValueTyp.Array;
            }
        }


        public IReadOnlyList<JSONValueBase> Values
        {
            get
            {
                return _values;
            }
        }

        internal override string GetDebuggerDisplay()
        {
            return string.Format("[Array, Count={0}]", this._values.Count);
        }

    }
}
