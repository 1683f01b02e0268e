/*
 * Turns a Content-Location header value into a Uri string: ParseFromString passes the raw text to
 * the base header parser, keeps a copy, then ParseContent runs it through
 * MimeHelpers.RemoveComments and then CleanString.
 */
using System;

namespace CALNETEC.Mime
{
    [Serializable()]
    public class MimeHeaderExtContentLocation : MimeHeader
    {
        #region Objects
        private string _content = string.Empty;
        private string _uri = string.Empty;

        #endregion

        public MimeHeaderExtContentLocation()
        {
            HeaderName = "Content-Location";
        }

        public string Uri
        {
            get { return _uri; }
            set { _uri = value; }
        }
        public override void ParseFromString(string yText)
        {
            base.ParseFromString(yText);
            _content = yText;
            ParseContent();
        }

        /// <summary>
        /// Parse string for header content
        /// </summary>
        private void ParseContent()
        {
            // Empty text leaves Uri unchanged, so it keeps string.Empty or whatever was set
            // through the Uri property earlier.
            if (!_content.Equals(string.Empty))
            {
                _uri = MimeHelpers.RemoveComments(_content);
                _uri = MimeHelpers.CleanString(_uri);
            }
        }
    }
}
