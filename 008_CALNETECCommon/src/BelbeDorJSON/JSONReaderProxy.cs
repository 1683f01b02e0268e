/*
 * Wraps a Newtonsoft JsonTextReader over a stream and turns its token stream into token objects,
 * one per call to ReadNextToken. It keeps its own depth counter, raised on each start token and
 * lowered on each end token. The array and object constructors compare that counter with their own
 * Depth to find their end. Those constructors call back into ReadNextToken, so one top-level call
 * can consume a whole subtree. The reader state, the end-of-input flag and the array sink factory
 * are shared by every token built from this proxy.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;

namespace CALNETEC.Common.BelbeDorJSON
{
    [Serializable]
    public class JSONReaderProxy: MarshalByRefWithLifetimeManagement
    {
        public const string CALNETEC_JSON_FILE_EXTENSION = "e2kj";

        public static JSONReaderProxy FromFile(string yFilePath, FileShare yFileShare = FileShare.None)
        {
            // The proxy owns the opened file stream and closes it along with itself, since
            // auto-close is passed as true.
            return new JSONReaderProxy(System.IO.File.Open(yFilePath, FileMode.Open, FileAccess.Read, yFileShare), true);
        }

        bool _autoClose = false;
        /// <summary>
        /// Set to 0 by the constructor; -1 is only the field default.
        /// </summary>
        int _currentDepth = -1;
        bool _endOfInput = false;
        TextReader _textReader = null;
        JsonTextReader _jsonReader = null;
        StreamWrapper _wrappy = null;
        JSONReaderArraySequentialSinkFactory _arrayHandler = null;
        public JSONReaderProxy(Stream yStream, bool yAutoClose, Encoding yEncoding = null)
        {
            _autoClose = yAutoClose;
            _wrappy = new StreamWrapper(yStream, yAutoClose);
            if (yEncoding != null)
            {
                // The true argument lets a byte order mark in the stream override the given or
                // default encoding.
                _textReader = new StreamReader(_wrappy, yEncoding, true);
            }
            else
            {
                _textReader = new StreamReader(_wrappy, true);
            }
            _jsonReader = new JsonTextReader(_textReader);
            _currentDepth = 0;
        }

        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);
            if (_wrappy != null)
            {
                _wrappy.Dispose();
            }
            _wrappy = null;
            if(_textReader != null)
            {
                _textReader.Dispose();
            }
            _textReader = null;
            if(_jsonReader != null)
            {
                _jsonReader.Close();
            }
            _jsonReader = null;
            if(_arrayHandler != null)
            {
                _arrayHandler.Dispose();
            }
            _arrayHandler = null;
        }

        public StreamWrapper SWrap
        {
            get
            {
                return _wrappy;
            }
        }

        public JSONTokenBase ReadNextToken()
        {
            return ReadNextToken(null);
        }

        internal virtual JSONTokenBase ReadNextToken(JSONTokenBase yParentToken)
        {
            if (_jsonReader.Read())
            {
                // The depth is raised before the token object is made, so a new container records
                // the depth of its own contents.
                if (_jsonReader.TokenType == JsonToken.StartArray || _jsonReader.TokenType == JsonToken.StartObject || _jsonReader.TokenType == JsonToken.StartConstructor)
                {
                    _currentDepth++;
                }
                bool handled;
                // A subclass can claim the token by setting handled. No object is then made and
                // null is returned, but end tokens still lower the depth.
                OnBeforeHandleNextToken(out handled);
                if (!handled)
                {
                    switch (_jsonReader.TokenType)
                    {
                        case JsonToken.StartObject:
                            return new JSONObjectValue(this, yParentToken, _currentDepth);
                        case JsonToken.StartArray:
                            return new JSONArrayValue(this, yParentToken, _currentDepth);
                        case JsonToken.PropertyName:
                            return new JSONTokenProperty(this, yParentToken, _currentDepth);
                        case JsonToken.Null:
                            return new JSONNullValue(this, yParentToken, _currentDepth);
                        case JsonToken.Comment:
                            return new JSONCommentValue(this, yParentToken, _currentDepth);
                        case JsonToken.Raw:
                        case JsonToken.Integer:
                        case JsonToken.Float:
                        case JsonToken.String:
                        case JsonToken.Boolean:
                        case JsonToken.Date:
                        case JsonToken.Bytes:
                            return new JSONSimpleValue(this, yParentToken, _currentDepth);
                    }
                }
                // End tokens, and tokens with no case above, fall through to here and produce
                // null. The depth drop is what the enclosing container tests to find its end.
                if(_jsonReader.TokenType == JsonToken.EndObject || _jsonReader.TokenType == JsonToken.EndConstructor || _jsonReader.TokenType == JsonToken.EndArray)
                {
                    _currentDepth--;
                }
            }
            else
            {
                // Read returned false. Callers use this flag to tell end of input apart from an
                // ordinary null.
                _endOfInput = true;
            }
            return null;
        }

        protected virtual void OnBeforeHandleNextToken(out bool handled)
        {
            handled = false;
        }

        public JsonToken TokenType
        {
            get
            {
                return _jsonReader.TokenType;
            }
        }

        /// <summary>
        /// Reads and logs every remaining token, so no tokens can be built from this proxy
        /// afterwards.
        /// </summary>
        internal void DebugParse()
        {
            while (_jsonReader.Read())
            {
                DebugLogI.WriteLine($"{_jsonReader.TokenType} Depth{_jsonReader.Depth}" +
                    $" Multi:{_jsonReader.SupportMultipleContent} Valuetype:{_jsonReader.ValueType} Value:{_jsonReader.Value}");
            }
        }

        internal JsonTextReader JsonReader
        {
            get
            {
                return _jsonReader;
            }
        }

        /// <summary>
        /// Set once a read finds no more input; the token type can still show the last token then.
        /// </summary>
        internal bool EndOfInput
        {
            get
            {
                return _endOfInput;
            }
        }

        internal JsonToken JsonReaderTokenType
        {
            get
            {
                // Gives None once disposal has cleared the reader.
                return JsonReader?.TokenType ?? JsonToken.None;
            }
        }

        /// <summary>
        /// Stops at the first null. That comes at end of input, but also for any top-level token
        /// that yields no object.
        /// </summary>
        public System.Collections.Generic.IEnumerable<JSONTokenBase> ReadTokens()
        {
            JSONTokenBase nextToken;
            while ((nextToken = ReadNextToken()) != null)
            {
                yield return nextToken;
            }
        }

        public JSONReaderArraySequentialSinkFactory ArrayHandler
        {
            get
            {
                return _arrayHandler;
            }
            set
            {
                _arrayHandler = value;
            }
        }

        public int CurrentDepth
        {
            get
            {
                return _currentDepth;
            }
        }
    }
}
