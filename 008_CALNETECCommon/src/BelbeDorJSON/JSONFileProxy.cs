/*
 * Builds the token tree of a whole JSON file by reading every top-level token in the constructor,
 * so the reader is no longer needed once construction returns. DocObject then picks the first root
 * object among those tokens.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CALNETEC.Common.BelbeDorJSON
{
    [Serializable]
    public class JSONFileProxy: JSONTokenBase
    {
        public static JSONFileProxy FromFile(string yFilePath, FileShare yFileShare = FileShare.None,
                JSONReaderArraySequentialSinkFactory ySeqSinkFactory = null)
        {
            using(JSONReaderProxy jrp = JSONReaderProxy.FromFile(yFilePath, yFileShare))
            {
                // The factory must be set before construction, because arrays ask for their sinks
                // while they are being read. Disposing jrp at the end of the using also disposes
                // this factory, as the proxy's Dispose does.
                jrp.ArrayHandler = ySeqSinkFactory;
                return new JSONFileProxy(jrp);
            }
        }

        private List<JSONTokenBase> _tokens = new List<JSONTokenBase>();
        /// <summary>
        /// Depth -1 sits one below the reader's starting depth of 0.
        /// </summary>
        internal JSONFileProxy(JSONReaderProxy yProxy): base(yProxy, null, -1)
        {
            foreach (JSONTokenBase token in yProxy.ReadTokens())
            {
                _tokens.Add(token);
            }
        }

        public override JSONTokenTyp TokenTyp
        {
            get
            {
                return JSONTokenTyp.File;
            }
        }

        public IReadOnlyList<JSONTokenBase> Tokens
        {
            get
            {
                return _tokens;
            }
        }

        public JSONObjectValue DocObject
        {
            get
            {
                // Null when no top-level token is an object, for instance when the root is an
                // array.
                return Tokens.OfType<JSONObjectValue>().FirstOrDefault();
            }
        }

    }
}
