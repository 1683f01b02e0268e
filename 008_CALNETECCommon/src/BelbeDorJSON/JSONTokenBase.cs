/*
 * Base of every parsed token. It keeps the reader proxy the token was read from, its parent token
 * and the reader depth at creation. Containers use Depth to find their end, and Dispose drops the
 * proxy and parent references.
 */
using Newtonsoft.Json;
using System;

namespace CALNETEC.Common.BelbeDorJSON
{
    [Serializable]
    public abstract class JSONTokenBase: MarshalByRefWithLifetimeManagement
    {
        private JSONReaderProxy _parentProxy = null;
        private JSONTokenBase _parent = null;
        public abstract JSONTokenTyp TokenTyp { get; }
        private int _depth = -1;

        internal JSONTokenBase(JSONReaderProxy yProxy, JSONTokenBase yParent, int yDepth)
        {
            // yParent is null for tokens read at top level through ReadNextToken(); a property's
            // value has the property as its parent.
            _parent = yParent;
            _parentProxy = yProxy;
            _depth = yDepth;
        }

        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);
            _parent = null;
            _parentProxy = null;
        }

        internal JSONReaderProxy ParentProxy
        {
            get
            {
                return _parentProxy;
            }
        }

        internal JSONTokenBase Parent
        {
            get
            {
                return _parent;
            }
        }

        public int Depth
        {
            get
            {
                return _depth;
            }
            set
            {
                _depth = value;
            }
        }
    }
}
