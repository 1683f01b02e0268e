/*
 * Holds one scalar JSON token. Booleans, dates and numbers are kept as the reader's boxed value.
 * Strings and byte data are kept directly or, when large, in a TransferStream. Value,
 * ValueAsString and ReadBytes hide where the data lives and read it back from the stream when one
 * is used. ReadBytes also base64-decodes string content, so binary data stored as a JSON string
 * can be copied out as bytes. Disposing releases the stream.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CALNETEC.Common.BelbeDorJSON
{
    [Serializable]
    public class JSONSimpleValue: JSONValueBase
    {
        /// <summary>
        /// Holds small data and non-string scalars; stays null when _tfs is used.
        /// </summary>
        object _value = null;
        /// <summary>
        /// Non-null only for large strings or byte arrays. Exactly one of _isString and _isBytes is
        /// then set, because each branch sets its flag before filling the stream.
        /// </summary>
        TransferStream _tfs = null;
        bool _isString = false;
        bool _isBytes = false;

        internal JSONSimpleValue(JSONReaderProxy yProxy, JSONTokenBase yParent, int yDepth) : base(yProxy, yParent, yDepth)
        {
            switch (yProxy.JsonReaderTokenType)
            {
                case JsonToken.Boolean:
                case JsonToken.Date:
                case JsonToken.Float:
                case JsonToken.Integer:
                    _value = yProxy.JsonReader.Value;
                    break;
                case JsonToken.Raw:
                case JsonToken.Bytes:
                    {
                        byte[] bytes = yProxy.JsonReader.Value as byte[];
                        if(bytes != null)
                        {
                            _isBytes = true;
                            // A 84999-byte array stays in _value; 85000 bytes or more are copied
                            // into the stream.
                            if(bytes.Length < 85000)
                            {
                                _value = bytes;
                            }
                            else
                            {
                                _tfs = TransferStream.CreateInstance();
                                _tfs.Write(bytes, 0, bytes.Length);
                                _tfs.Flush();
                            }
                        }
                        else
                        {
                            // Raw tokens, and Bytes tokens whose value is not a byte array, reach
                            // here. This string path matches the String case below.
                            string str = yProxy.JsonReader.Value as String;
                            if(str != null)
                            {
                                _isString = true;
                                // Counts UTF-16 bytes, two per char for ordinary text. A string of
                                // 42500 chars gives 85000 bytes and goes to the stream; 42499
                                // chars give 84998 and stay direct.
                                if(Encoding.Unicode.GetByteCount(str) >= 85000)
                                {
                                    _tfs = TransferStream.CreateInstance();
                                    // The wrapper is built with auto-close false, and _tfs is read
                                    // later, so the stream must outlive this using block. The text
                                    // is stored in the StringHelpers.UTF8WOBOM encoding.
                                    using (StreamWrapper sw = new StreamWrapper(_tfs, false))
                                    using (StreamWriter stchWriter = new StreamWriter(sw, StringHelpers.UTF8WOBOM))
                                    {
                                        stchWriter.Write(str);
                                        stchWriter.Flush();
                                        sw.Flush();
                                    }
                                }
                                else
                                {
                                    _value = str;
                                }
                            }
                            else
                            {
                                // Neither bytes nor string: the raw value is kept as it is, and
                                // both flags stay false.
                                _value = yProxy.JsonReader.Value;
                            }
                        }
                    }
                    break;
                case JsonToken.String:
                    {
                        string str = yProxy.JsonReader.Value as String;
                        if(str != null)
                        {
                            _isString = true;
                            if(Encoding.Unicode.GetByteCount(str) >= 85000)
                            {
                                _tfs = TransferStream.CreateInstance();
                                using (StreamWrapper sw = new StreamWrapper(_tfs, false))
                                using (StreamWriter stchWriter = new StreamWriter(sw, StringHelpers.UTF8WOBOM))
                                {
                                    stchWriter.Write(str);
                                    stchWriter.Flush();
                                    sw.Flush();
                                }
                            }
                            else
                            {
                                _value = str;
                            }
                        }
                        else
                        {
                            // A String token whose value is not a string is kept raw, and IsString
                            // stays false.
                            _value = yProxy.JsonReader.Value;
                        }
                    }
                    break;
            }
        }

        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);
            if(_tfs != null)
            {
                _tfs.Dispose();
            }
            _tfs = null;
            _value = null;
        }

        public object Value
        {
            get
            {
                // Each call reads the whole stream again and returns a new byte array or string.
                if(_tfs != null)
                {
                    if(_isBytes)
                    {
                        return _tfs.ToByteArray();
                    }
                    else if(_isString)
                    {
                        return this.ValueAsString;
                    }
                }
                return _value;
            }
        }

        public string ValueAsString
        {
            get
            {
                if(_tfs != null)
                {
                    // Rewinds first, because an earlier read leaves the position at the end.
                    // Reading with the same encoding as the constructor restores the text.
                    _tfs.Rewind();
                    using (StreamWrapper sw = new StreamWrapper(_tfs, false))
                    using (StreamReader stchReader = new StreamReader(sw, StringHelpers.UTF8WOBOM))
                    {
                        return stchReader.ReadToEnd();
                    }
                }
                else if(_value != null)
                {
                    // Numbers, booleans and dates use their ToString, so for those types the
                    // result follows the current culture.
                    return _value.ToString();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Copies the binary content to yDestinationStream. Byte data is copied as stored, and
        /// string data is decoded from base64: every four base64 characters give three bytes, and
        /// whitespace is skipped.
        /// </summary>
        public void ReadBytes(Stream yDestinationStream)
        {
            if(_tfs != null)
            {
                _tfs.Rewind();
                if(_isBytes)
                {
                    _tfs.WriteTo(yDestinationStream);
                }
                else if(_isString)
                {
                    FromBase64Transform ft = new FromBase64Transform(FromBase64TransformMode.IgnoreWhiteSpaces);
                    using (StreamWrapper encOut = new StreamWrapper(_tfs, false))
                    using (CryptoStream cs = new CryptoStream(encOut, ft, CryptoStreamMode.Read))
                    {
                        // The crypto stream pulls the stored text from _tfs and yields decoded
                        // bytes for the copy into yDestinationStream.
                        cs.PELMETRAWriteStreamToStream(yDestinationStream, false);
                    }
                }
            }
            else
            {
                byte[] bytes = _value as byte[];
                if(bytes != null)
                {
                    yDestinationStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    // Direct strings, and any other direct value through its ToString, are wrapped
                    // in a StringStream and decoded the same way.
                    FromBase64Transform ft = new FromBase64Transform(FromBase64TransformMode.IgnoreWhiteSpaces);
                    using (StringStream encOut = new StringStream(this.ValueAsString))
                    using (CryptoStream cs = new CryptoStream(encOut, ft, CryptoStreamMode.Read))
                    {
                        cs.PELMETRAWriteStreamToStream(yDestinationStream, false);
                    }
                }
            }
        }

        public override JSONValueTyp ValueTyp
        {
            get
            {
                return JSONValueTyp.Simple;
            }
        }

        public bool IsString
        {
            get
            {
                return _isString;
            }
        }

        public bool IsBytes
        {
            get
            {
                return _isBytes;
            }
        }

        /// <summary>
        /// Also true for null and for non-string scalars, since only large data uses the stream.
        /// </summary>
        public bool IsDirect
        {
            get
            {
                return _tfs == null;
            }
        }

        internal override string GetDebuggerDisplay()
        {
            // Indirect values show a placeholder instead, so the debugger display never reads the
            // stream.
            if (IsDirect)
                return this.ValueAsString ?? "";

            return "<indirect>";
        }

    }
}
