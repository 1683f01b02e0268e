/*
 * Common base of the value tokens: arrays, objects, simple values, nulls and comments all report
 * TokenTyp Value and give their kind through ValueTyp. The As properties are plain casts that
 * return null on a mismatch, so lookups can be chained with ?. as the object lookups do.
 * GetDebuggerDisplay supplies the debugger text for each subclass.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CALNETEC.Common.BelbeDorJSON
{
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
    public abstract class JSONValueBase: JSONTokenBase
    {
        public abstract JSONValueTyp ValueTyp
        {
            get;
        }

        internal abstract string GetDebuggerDisplay();

        internal JSONValueBase(JSONReaderProxy yProxy, JSONTokenBase yParent, int yDepth) : 
            base(yProxy, yParent, yDepth)
        {
        }

        public override JSONTokenTyp TokenTyp
        {
            get
            {
                return JSONTokenTyp.Value;
            }
        }

        public JSONSimpleValue AsSimple
        {
            get
            {
                return this as JSONSimpleValue;
            }
        }

        public JSONObjectValue AsObject
        {
            get
            {
                return this as JSONObjectValue;
            }
        }

        public JSONArrayValue AsArray
        {
            get
            {
                return this as JSONArrayValue;
            }
        }

        public IReadOnlyList<JSONValueBase> AsArrayValues
        {
            get
            {
                return AsArray?.Values;
            }
        }


    }
}
