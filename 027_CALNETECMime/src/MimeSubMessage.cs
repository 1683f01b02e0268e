/*
 * Holds an embedded message as raw MIME text together with a header collection parsed from the
 * start of that text.
 */
using System;
using CALNETEC.Common.RFCs;

namespace CALNETEC.Mime
{
    [Serializable]
    public class MimeSubMessage : MimeMessageSubElementBase
    {
        #region  Variablendeklaration 

        private string _messageMimeContent = "";
        private MimeHeadersCollection _messageHeaders = new MimeHeadersCollection();
        #endregion

        /// <summary>
        /// Replaces the raw text and parses a fresh header collection from it. The
        /// MessageMimeContent setter stores text without reparsing, so MessageHeaders then still
        /// reflects the earlier content.
        /// </summary>
        public void SetMessageMimeContent(string yMessageContent)
        {
            this._messageMimeContent = yMessageContent;
            this._messageHeaders = new MimeHeadersCollection();
            int pos = 0;
            this._messageHeaders.ParseHeadersFromText(yMessageContent, ref pos);
        }

        #region  öffentliche Eigenschaften 
        /// <summary>
        /// MIME-Inhalt der eingebetteten Message
        /// </summary>
        public string MessageMimeContent
        {
            get { return _messageMimeContent; }
            set { _messageMimeContent = value; }
        }

        public MimeHeadersCollection MessageHeaders
        {
            get { return _messageHeaders; }
        }

        #endregion
    }
}
