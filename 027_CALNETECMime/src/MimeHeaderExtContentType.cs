/*
 * Parses a Content-Type header value of the form type/subtype;parameters into a media type, a
 * lowercased subtype, the combined "type/subtype" text and the known parameters boundary, charset,
 * name, format, delsp and filename, and separately maps subtypes to file extensions.
 * ParseFromString passes the text to the base header, then ParseContent runs ParseType and
 * ParseSubtype, which share the _pos and _offset cursor over _content, and reads parameters only
 * when a ';' was seen. Until a parse replaces them, the defaults describe text/plain in
 * Windows-1252. The cursor fields and flags are not reset between parses, and every parse appends
 * to Parameters.
 */
#region using

using System;
using System.Collections.Generic;
using System.Text;
using CALNETEC.Common;

#endregion

namespace CALNETEC.Mime
{
    /// <summary>
    ///   https://tools.ietf.org/html/rfc2046#section-5.1.2
    ///Parameter der Syntax
    /// type "/" subtype *[";" parameter] *[";"]
    /// </summary>
    [Serializable]
    public class MimeHeaderExtContentType : MimeHeader
    {
        /// <summary>
        /// Trims and lowercases the subtype, applies prefix rules, then a fixed map, then a list of
        /// subtypes used as their own extension. "plain" maps to "txt" only under the text media
        /// type. Without fallback anything else gives an empty string; with fallback a subtype
        /// containing "xml" gives "xml", otherwise '+' and '-' are removed, so "vnd.ms-excel"
        /// becomes "vnd.msexcel". A null subtype throws.
        /// </summary>
        public static string DetermineFileExtensionNonDottedFromContentType(MimeMediaType yMediaType, string ySubTypeText, bool yForUseAsFallback)
        {
            string subType = ySubTypeText.Trim().ToLowerInvariant();
            if (subType.StartsWith("mpeg4")) return "mp4";
            if (subType.StartsWith("pkcs7")) return "p7b";
            if (subType.StartsWith("pkcs10")) return "p10";
            switch (subType)
            {
                case "msword":
                    return "doc";
                case "javascript":
                    return "js";
                case "mathematica":
                    return "mb";
                case "postscript":
                    return "ps";
                case "jpeg":
                    return "jpg";
                case "mpeg":
                    return "mpg";
                case "tiff":
                    return "tif";
                case "vorbis":
                    return "ogg";
                case "html":
                    return "htm";
                case "rfc822-headers":
                    return "eml";
                case "richtext":
                    return "rtf";
              
                case "plain":
                    if (yMediaType == MimeMediaType.text) return "txt";
                    break;
                case "ac3":
                case "csv":
                case "gif":
                case "png":
                case "iges":
                case "mp4":
                case "nss":
                case "ogg":
                case "pdf":
                case "rtf":
                case "zip":
                case "xml":
                return subType;
            }
            if (yForUseAsFallback && subType.Contains("xml")) return "xml";
            if (yForUseAsFallback)
            {
                return subType.Replace("+", "").Replace("-", "");
            }

            return "";
        }

        #region Properties

        public bool                                IsMultipart           => MediaType == MimeMediaType.multipart;

        public MimeMediaType                        MediaType
        {
            get => _type;
            set => _type = value;
        }

        public string                               TypeText
        {
            get => _typeText;
            set => _typeText = value;
        }

        public string                               SubTypeText
        {
            get => _subTypeText;
            set => _subTypeText = value;
        }

        public string                               ContentTypeText
        {
            get => _contentTypeText;
            set => _contentTypeText = value;
        }

        /// <summary>
        /// https://tools.ietf.org/html/rfc2046#section-5.1.1
        /// </summary>
        public string                               Boundary
        {
            get => _boundary;
            set => _boundary = value;
        }

        /// <summary>
        ///   https://tools.ietf.org/html/rfc2046#section-5.1.2
        /// </summary>
        public string                               Charset
        {
            get => _charset;
            set => _charset = value;
        }
        /// <summary>
        /// Resolved again on each read: an empty or whitespace charset, or a name
        /// Encoding.GetEncoding rejects, falls back to Windows-1252, so this never returns null.
        /// </summary>
        public Encoding                                CharsetEncoding
        {
            get
            {
                Encoding myEncoding = null;
                try
                {
                    if (!Charset.IsNullOrEmptyTrimmed())
                    {
                        myEncoding = Encoding.GetEncoding(Charset);
                    }
                }
                catch
                {
                    // ignored
                }

                if (myEncoding == null)
                {
                    myEncoding = Encoding.GetEncoding("Windows-1252");
                }
                return myEncoding;
            }
        }

        public string                               TransferEncoding
        {
            get => _transferEncoding;
            set => _transferEncoding = value;
        }

        public string                               Format
        {
            get => _format;
            set => _format = value;
        }

        public string                               ContentName
        {
            get => _contentName;
            set => _contentName = value;
        }

        public string                               DelSp
        {
            get => _delSp;
            set => _delSp = value;
        }

        public string                               FileName
        {
            get => _fileName;
            set => _fileName = value;
        }

        public List<MimeHeaderContentTypeParameter> Parameters
        {
            get => _parameters;
            set => _parameters = value;
        }

        public MimeMediaMultipartSubType            MultipartSubType
        {
            get => _multipartSubType;
            set => _multipartSubType = value;
        }

        #endregion

        #region declaration

        /// <summary>
        /// Defaults stand for text/plain with Windows-1252 and no parameters; they survive whenever
        /// the parsed value omits that piece.
        /// </summary>
        private                 MimeMediaType           _type                                                = MimeMediaType.text;
        private                 string                  _typeText                                            = "text";
        private                 string                  _subTypeText                                         = "plain";
        private                 string                  _contentTypeText                                     = string.Empty;
        private                 string                  _boundary                                            = string.Empty;
        private                 string                  _charset                                             = "Windows-1252";
        private                 string                  _transferEncoding                                    = string.Empty;
        private                 string                  _contentName                                         = string.Empty;
        private                 string                  _format                                              = string.Empty;
        private                 string                  _delSp                                               = string.Empty;
        private                 string                  _fileName                                            = string.Empty;
        private                 List<MimeHeaderContentTypeParameter>  _parameters                            = new List<MimeHeaderContentTypeParameter>();
        private MimeMediaMultipartSubType _multipartSubType;
        /// <summary>
        /// Parse cursor: _content holds the header value being read, _pos the index of the current
        /// '/' or ';', and _offset the start of the next piece; _content is emptied to signal that
        /// nothing follows.
        /// </summary>
        private                 string _content = string.Empty;
        private int _pos = -1;
        private int _offset;
        /// <summary>
        /// Set by ParseType and ParseSubtype to tell the later steps whether a subtype and
        /// parameters follow.
        /// </summary>
        private bool _hasSubType;
        private bool _hasParameters;

        #endregion

        /// <summary>Konstruktor
        /// </summary>
        public MimeHeaderExtContentType()
        {
            HeaderName = "Content-Type";
        }

        #region Parse

        /// <summary>
        /// The raw value is kept in _content before parsing so the parse steps can read it.
        /// </summary>
        public override void ParseFromString(string yText)
        {
            base.ParseFromString(yText);
            // yText enthält z.B.     multipart/mixed; boundary="--==_mimepart_54dc756cb6be7_1901bb2b99578"; charset=windows-1252
            _content = yText;
            ParseContent();
        }

        /// <summary>
        /// An empty value leaves every default in place. When parameters exist, _content still
        /// holds the full header value, and that whole text is passed to
        /// MimeHelpers.ParseParameters.
        /// </summary>
        private void ParseContent()
        {
            if (!_content.Equals(string.Empty))
            {
                ParseType();
                ParseSubtype();

                if (_hasParameters)
                {
                    foreach (var keyValuePair in MimeHelpers.ParseParameters(_content))
                    {
                        var parameter = new MimeHeaderContentTypeParameter(keyValuePair.Key, keyValuePair.Value);
                        Parameters.Add(parameter);
                        // Attribute names are matched trimmed and case-insensitively; unrecognised
                        // ones are kept only in Parameters, and a repeated attribute overwrites
                        // the earlier value, so the last charset wins.
                        switch (parameter.Attribute.Trim().ToLowerInvariant())
                        {
                            case "boundary":
                                _boundary = parameter.Value;
                                break;
                            case "charset":
                                _charset = parameter.Value;
                                break;
                            case "name":
                                _contentName = parameter.Value;
                                break;
                            case "format":
                                _format = parameter.Value;
                                break;
                            case "delsp":
                                _delSp = parameter.Value;
                                break;
                            case "filename":
                                _fileName = parameter.Value;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the media type up to the '/' or, when there is none, up to the first ';' or the
        /// end. Example "text/html; charset=utf-8": '/' is at 4, the type is "text" and _offset
        /// becomes 5.
        /// </summary>
        private void ParseType()
        {
            string curType ;
            _pos = _content.IndexOf('/');
            if (_content.IndexOf(';') != -1 && _content.IndexOf(';') < _pos)
            {
                // A '/' after the first ';' belongs to a parameter, not to the type.
                _pos = -1;
            }
            // Example "multipart; boundary=a/b": the '/' lies after the ';' at 9, so it is ignored
            // and the type is read up to the ';'.
            if (_pos == -1)
            {
                _pos = _content.IndexOf(';');
                if (_pos == -1)
                {
                    // Without '/' or ';' the whole value is the type, untrimmed, and nothing is
                    // left to parse.
                    curType     = _content;
                    _content    = string.Empty; // Signal Leer-String für Content
                }
                else
                {
                    _hasParameters = true;
                    curType        = GetContentSubstring().Trim();
                }
            }
            else
            {
                _hasSubType = true;
                curType     = GetContentSubstring().Trim();
            }

            _offset              = _pos + 1; // "Pos" zeigt auf den '/' bzw ';' also schreiten wir mit "Offset" um ein Zeichen weiter..

            _typeText            = curType;
            // Unrecognised type names map to undefined, while TypeText still keeps the name as
            // written.
            _type                = GetMediaTypeFromString(curType);
            _contentTypeText     = curType + "/";
        }

        /// <summary>
        /// Without a subtype, text keeps the default "plain" and every other type gets an empty
        /// subtype, so "text" yields ContentTypeText "text/plain" and "image" yields "image/". With
        /// a subtype it runs up to the next ';' or the end; for "text/html; charset=utf-8" that is
        /// Substring(5, 4) = "html".
        /// </summary>
        private void ParseSubtype()
        {
            if (!_hasSubType) // => content == single
            {
                if (MediaType != MimeMediaType.text)
                {
                    _subTypeText = string.Empty;
                }
            }
            else // "subType" vorhanden
            {
                _pos = _content.IndexOf(';');
                if (_pos == -1)
                {
                    _subTypeText = _content.Substring(_offset);
                    _content     = string.Empty;
                }
                else
                {
                    _hasParameters = true;
                    _subTypeText   = GetContentSubstring().Trim();
                }
            }

            // Moves past the ';'; when no ';' was found _pos is -1 and the offset falls back to 0.
            _offset  = _pos + 1;

            // Only the subtype is lowercased; the type keeps its case, so "TEXT/HTML" gives
            // ContentTypeText "TEXT/html".
            _subTypeText = _subTypeText.ToLower();

            _contentTypeText += _subTypeText;
            // MultipartSubType is set only for multipart types; for all others it keeps its
            // default.
            if (MediaType == MimeMediaType.multipart)
            {
                MultipartSubType = GetMultipartSubTypeFromString(_subTypeText);
            }
        }

        /// <summary>
        /// Returns the text between _offset and _pos; callers set _pos to the next delimiter first
        /// so the length is never negative.
        /// </summary>
        private string GetContentSubstring()
        {
            return _content.Substring(_offset, _pos - _offset);
        }
        #endregion
        #region extern

        /// <summary>
        /// Matches case-insensitively; "gzip" is also accepted as a top-level type, and any other
        /// name gives undefined.
        /// </summary>
        private static MimeMediaType GetMediaTypeFromString(string yType)
        {
            MimeMediaType myType;
            switch (yType.ToLowerInvariant())
            {
                case "application":
                    myType = MimeMediaType.application;
                    break;
                case "audio":
                    myType = MimeMediaType.audio;
                    break;
                case "example":
                    myType = MimeMediaType.example;
                    break;
                case "image":
                    myType = MimeMediaType.image;
                    break;
                case "message":
                    myType = MimeMediaType.message;
                    break;
                case "model":
                    myType = MimeMediaType.model;
                    break;
                case "multipart":
                    myType = MimeMediaType.multipart;
                    break;
                case "text":
                    myType = MimeMediaType.text;
                    break;
                case "video":
                    myType = MimeMediaType.video;
                    break;
                case "gzip":
                    myType = MimeMediaType.gzip;
                    break;
                default:
                    myType = MimeMediaType.undefined;
                    break;
            }
            return myType;
        }

        /// <summary>
        /// Hyphenated subtypes map to members without the hyphen, for example "form-data" to
        /// formdata; unknown subtypes give undefined.
        /// </summary>
        private MimeMediaMultipartSubType GetMultipartSubTypeFromString(string ySubType)
        {
            MimeMediaMultipartSubType myType;
            switch (ySubType.ToLowerInvariant()) 
            {
                case "alternative":
                    myType = MimeMediaMultipartSubType.alternative;
                    break;
                case "appledouble":
                    myType = MimeMediaMultipartSubType.appledouble;
                    break;
                case "byteranges":
                    myType = MimeMediaMultipartSubType.byteranges;
                    break;
                case "digest":
                    myType = MimeMediaMultipartSubType.digest;
                    break;
                case "encrypted":
                    myType = MimeMediaMultipartSubType.encrypted;
                    break;
                case "example":
                    myType = MimeMediaMultipartSubType.example;
                    break;
                case "form-data":
                    myType = MimeMediaMultipartSubType.formdata;
                    break;
                case "header-set":
                    myType = MimeMediaMultipartSubType.headerset;
                    break;
                case "mixed":
                    myType = MimeMediaMultipartSubType.mixed;
                    break;
                case "parallel":
                    myType = MimeMediaMultipartSubType.parallel;
                    break;
                case "related":
                    myType = MimeMediaMultipartSubType.related;
                    break;
                case "report":
                    myType = MimeMediaMultipartSubType.report;
                    break;
                case "signed":
                    myType = MimeMediaMultipartSubType.signed;
                    break;
                case "voice-message":
                    myType = MimeMediaMultipartSubType.voicemessage;
                    break;
                default:
                    myType = MimeMediaMultipartSubType.undefined;
                    break;
            }
            return myType;
        }

        #endregion
        #region Class

        /// <summary>
        /// One parameter of the header; the constructor hands attribute and value to
        /// MimeHelpers.ParseParameter, which fills the Attribute and Value that ParseContent reads.
        /// </summary>
        [Serializable]
        public class MimeHeaderContentTypeParameter : MimeHeaderExtParameterBase
        {
            public MimeHeaderContentTypeParameter(string yAttribute, string yValue)
            {
                ParseParameter(yAttribute, yValue);
            }

            private void ParseParameter(string yAttribute, string yValue)
            {
                MimeHelpers.ParseParameter(this, yAttribute, yValue);
            }
        }

        #endregion
    }
}
