/*
 * Represents a MIME mail message and converts between raw text and its parts. Parsing first passes
 * the text to the header collection, which reports where the headers end. It then derives the
 * direction from the received time and the priority from several priority headers, and finally
 * hands the rest of the text and the parsed headers to the body. CreateMessage works the other
 * way: it builds headers in a fixed order and attaches the body collections, then
 * ConvertMessageToString writes headers and parts with boundaries, quoted-printable or base64.
 * Dispose releases headers and body.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using CALNETEC.Mime;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.RFCs;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Kapselt eine MIME-kodierte Mail-Message
    /// </summary>
    [Serializable]
    public class MimeMessage : IDisposable
    {
        /// <summary>
        /// Konstruktor 
        /// </summary>
        public MimeMessage()
        {
        }

        #region  Variablendefinition 

        /// <summary>
        /// Filled either by ParseHeadersFromText during parsing or by CreateHeader calls in
        /// CreateMessage, and set to null by Dispose.
        /// </summary>
        private MimeHeadersCollection _headers = new MimeHeadersCollection();	    // Header zur Message
        private MimeBody _body = new MimeBody();             // Body zur Message
        /// <summary>
        /// Set only by ParseMessageFromText; a message made with the constructor keeps the enum
        /// default.
        /// </summary>
        private MimeMessageRichtungTyp _richtungTyp;            // Typ der Message nach ihrer Richtung
        /// <summary>
        /// Also set only while parsing; ParsePriorityFromHeaders decides its value.
        /// </summary>
        private MimeMessagePriorityTyp _priority;               // Priorität der Message
        /// <summary>
        /// The raw header text as returned by the header parser, kept apart from the parsed
        /// collection.
        /// </summary>
        private string _originalHeaders = string.Empty;         // Original-Header als String

        #endregion

        #region  statische Methoden (Createmethoden)

        /// <summary>
        /// erzeugt eine MimeMessage-Instanz aus einem Stream mit Message-Daten
        /// </summary>
        /// <param name="yStream">Stream mit Message-Daten</param>
        /// <param name="yEncoding">verwendeter CodePage-Typ für den Stream</param>
        /// <returns>MimeMessage-Instanz</returns>
        public static MimeMessage ParseMessageFromStream(Stream yStream, System.Text.Encoding yEncoding)
        {
            // Both wrappers are disposed once the text has been read, which happens only after the
            // whole stream has been consumed.
            using (var streamWrapper = new StreamWrapper(yStream, false))
            {
                using (var reader = new StreamReader(streamWrapper, yEncoding))
                {
                    return MimeMessage.ParseMessageFromTextReader(reader);
                }
            }
        }

        /// <summary>
        /// erzeugt eine MimeMessage-Instanz aus einem TextReader mit Message-Daten
        /// </summary>
        /// <param name="yReader">TextReader mit Message-Daten</param>
        /// <returns>MimeMessage-Instanz</returns>
        public static MimeMessage ParseMessageFromTextReader(System.IO.TextReader yReader)
        {
            // The whole remaining input is read into one string before any parsing starts.
            return MimeMessage.ParseMessageFromText(yReader.ReadToEnd());
        }

        /// <summary>
        /// ParseMessageFromText
        /// </summary>
        /// <param name="yText">Text mit Message-Daten</param>
        /// <returns>MimeMessage-Instanz</returns>
        public static MimeMessage ParseMessageFromText(string yText)
        {
            var message = new MimeMessage();
            var indexHeaderEnd = 0;
            // The header parser advances indexHeaderEnd past the header block by reference, and
            // the body parse below starts at that index.
            message._originalHeaders = message.Headers.ParseHeadersFromText(yText, ref indexHeaderEnd);
            // A Received time later than MinValue, found while parsing the headers, marks the
            // message as incoming. Any message without one is classed as outgoing.
            message._richtungTyp = message.Headers.RFC822.ActualReceived.ReceivedLocalTime > DateTime.MinValue
                                   ? MimeMessageRichtungTyp.Eingehend
                                   : MimeMessageRichtungTyp.Ausgehend;
            message._priority = MimeMessage.ParsePriorityFromHeaders(message.Headers);
            // Must run after the header parse, because indexHeaderEnd and the header collection
            // are only filled at that point.
            message.Body.ParseBodyFromText(StringHelpers.Substring(yText, indexHeaderEnd), message.Headers);

            return message;
        }

        /// <summary>
        /// resolves the priority of the message from its headers
        /// </summary>
        private static MimeMessagePriorityTyp ParsePriorityFromHeaders(MimeHeadersCollection yHeaders)
        {
            // Priorities are held as integers so that a larger enum value wins by a plain
            // comparison. Each later header is consulted only while the result is still below
            // High, and it can only raise the result. Example: 'Importance: normal' gives Normal,
            // a missing Priority header changes nothing, then 'X-Priority: 1' gives High, and the
            // maximum is High.
            int retVal = (int)MimeMessagePriorityTyp.Undefined;
            int tempVal = (int)MimeMessagePriorityTyp.Undefined;
            string headerContent = yHeaders.GetFirstHeaderContent("Importance");

            if (!headerContent.Equals(string.Empty))
            {
                headerContent = MimeHelpers.RemoveComments(headerContent).Trim();
                // Matching ignores case, and any other value leaves the result Undefined.
                switch (headerContent.ToLowerInvariant())
                {
                    case "low": retVal = (int)MimeMessagePriorityTyp.Low; break;
                    case "normal": retVal = (int)MimeMessagePriorityTyp.Normal; break;
                    case "high": retVal = (int)MimeMessagePriorityTyp.High; break;
                }
            }

            // if prio cannot be identified by RFC822 headers, go for proprietary headers
            if (retVal < (int)MimeMessagePriorityTyp.High)
            {
                headerContent = yHeaders.GetFirstHeaderContent("Priority");
                if (!headerContent.Equals(string.Empty))
                {
                    headerContent = MimeHelpers.RemoveComments(headerContent).Trim();
                    switch (headerContent.ToLowerInvariant())
                    {
                        case "non-urgent": tempVal = (int)MimeMessagePriorityTyp.Low; break;
                        case "normal": tempVal = (int)MimeMessagePriorityTyp.Normal; break;
                        case "urgent": tempVal = (int)MimeMessagePriorityTyp.High; break;
                        default: tempVal = (int)MimeMessagePriorityTyp.Undefined; break;
                    }
                    // An unknown value maps to Undefined here and so never lowers an earlier
                    // result.
                    retVal = tempVal > retVal ? tempVal : retVal;
                }
            }

            // if prio cannot be identified by RFC822 headers, go for proprietary headers
            // Microsoft's X-priority
            if (retVal < (int)MimeMessagePriorityTyp.High)
            {
                headerContent = yHeaders.GetFirstHeaderContent("X-Priority");
                if (!headerContent.Equals(string.Empty))
                {
                    headerContent = MimeHelpers.RemoveComments(headerContent).Trim();
                    // Comments are removed first, so a value such as '2 (High)' is read as 2.
                    tempVal = GetPriorityFromXHeaders(headerContent);
                }
                // When the header is absent, tempVal keeps the value from the Priority step. That
                // value is already no larger than retVal, so the result stays unchanged.
                retVal = tempVal > retVal ? tempVal : retVal;
            }

            // if prio cannot be identified by RFC822 headers, go for proprietary headers
            // Microsoft's more detailed X-MS-priority
            if (retVal < (int)MimeMessagePriorityTyp.High)
            {
                headerContent = yHeaders.GetFirstHeaderContent("X-MS-Priority");
                if (!headerContent.Equals(string.Empty))
                {
                    headerContent = MimeHelpers.RemoveComments(headerContent).Trim();
                    tempVal = GetPriorityFromXHeaders(headerContent);
                }
                retVal = tempVal > retVal ? tempVal : retVal;
            }

            return (MimeMessagePriorityTyp)retVal;
        }

        /// <summary>
        /// Determines the priority from the contents of X-ish headers
        /// </summary>
        private static int GetPriorityFromXHeaders(string yContent)
        {
            int retVal = (int)MimeMessagePriorityTyp.Undefined;
            int tempVal = 0;

            // Non-numeric content such as 'high' fails TryParse and yields Undefined, and so do
            // numbers outside 1 to 5.
            if (int.TryParse(yContent, out tempVal))
            {
                switch (tempVal)
                {
                    case 1:
                    case 2: retVal = (int)MimeMessagePriorityTyp.High; break;
                    case 3: retVal = (int)MimeMessagePriorityTyp.Normal; break;
                    case 4:
                    case 5: retVal = (int)MimeMessagePriorityTyp.Low; break;
                    default: retVal = (int)MimeMessagePriorityTyp.Undefined; break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// erzeugt eine neue Message nach den übergebenen Parametern
        /// </summary>
        /// <param name="yDate">Datum der Mail</param>
        /// <param name="yFrom">From der Mail</param>
        /// <param name="yTo">Empfänger (to)</param>
        /// <param name="yCc">Empfänger (cc)</param>
        /// <param name="yBcc">Empfänger (bcc)</param>
        /// <param name="ySender">Absender (sender)</param>
        /// <param name="ySubject">Subject der Mail</param>
        /// <param name="yReplyTo">Adresse der Antwort</param>
        /// <param name="yMessageID">MessageID</param>
        /// <param name="yInReplyTo">in Antwort auf MessageID</param>
        /// <param name="yContentType">ContentType der Mail</param>
        /// <param name="yAltViews">alternative Ansichten des Bodys</param>
        /// <param name="yAttachments">Attachments der Message</param>
        /// <param name="ySubMessages">eingebettete Messages</param>
        /// <param name="yOtherHeaders">alle übrigen Headerfelder</param>
        /// <returns>erzeugte Mail als string</returns>
        public static string CreateMessage(DateTime yDate,
                                           MimeMailAddress yFrom,
                                           MimeMailAddressCollection yTo,
                                           MimeMailAddressCollection yCc,
                                           MimeMailAddressCollection yBcc,
                                           MimeMailAddress ySender,
                                           string ySubject,
                                           MimeMailAddress yReplyTo,
                                           string yInReplyTo, string yMessageID,
                                           MimeHeaderExtContentType yContentType,
                                           MimeAlternativeViewCollection yAltViews, MimeAttachmentCollection yAttachments,
                                           MimeSubMessageCollection ySubMessages,
                                           MimeHeadersCollection yOtherHeaders)
        {
            // Headers are created in the order of the calls below, ending with any extra headers
            // and then Content-Type.
            var message = new MimeMessage();
            if (yFrom != null)
            {
                // The address helpers change the caller's MimeMailAddress objects: the display
                // name gets quotes or an encoded form, and the address gets angle brackets.
                message._headers.CreateHeader("From", PrepareMimeMailAddressForHeader(yFrom));
            }

            if (yTo != null)
            {
                // A non-null but empty collection still creates the header, with an empty value.
                message._headers.CreateHeader("To", PrepareMailAddressCollectionForHeader(yTo));
            }
            if (yCc != null)
            {
                message._headers.CreateHeader("Cc", PrepareMailAddressCollectionForHeader(yCc));
            }

            if (yBcc != null)
            {
                message._headers.CreateHeader("Bcc", PrepareMailAddressCollectionForHeader(yBcc));
            }

            if (ySender != null)
            {
                message._headers.CreateHeader("Sender", PrepareMimeMailAddressForHeader(ySender));
            }

            if (!StringHelpers.IsNullOrEmpty(ySubject))
            {
                message._headers.CreateHeader("Subject", EncodeStringIfNeeded(ySubject));
            }

            // The Date header is always written, converted to local time with a numeric UTC
            // offset.
            message._headers.CreateHeader("Date", CreateDatumStringFromDateTime(yDate));

            if (yReplyTo != null)
            {
                message._headers.CreateHeader("Reply-To", PrepareMimeMailAddressForHeader(yReplyTo));
            }

            if (!StringHelpers.IsNullOrEmpty(yMessageID))
            {
                // Message IDs get angle brackets only when they do not already start with '<'.
                message._headers.CreateHeader("Message-ID", AddBrackets(yMessageID));
            }

            if (!StringHelpers.IsNullOrEmpty(yInReplyTo))
            {
                message._headers.CreateHeader("In-Reply-To", AddBrackets(yInReplyTo));
            }

            message._headers.CreateHeader("MIME-Version", "1.0");

            if (yOtherHeaders != null && yOtherHeaders.InnerList.Count > 0)
            {
                foreach (MimeHeader mime in yOtherHeaders.InnerList)
                {
                    // Extra headers are copied by name, and their values get the same encoded-word
                    // treatment as the subject.
                    message._headers.CreateHeader(mime.HeaderName, EncodeStringIfNeeded(mime.HeaderValue));
                }
            }

            if (yContentType != null)
            {
                // For multipart types this may store a newly generated boundary on the caller's
                // content-type object.
                message._headers.CreateHeader("Content-Type", MimeMessage.PrepareContentTypeForHeader(yContentType));
            }

            // The body collections are stored by reference and not copied. A null collection
            // counts as empty when the message is written.
            message.Body.AlternativeViews = yAltViews;
            message.Body.Attachments = yAttachments;
            message.Body.SubMessages = ySubMessages;

            return ConvertMessageToString(message);
        }

        /// <summary>
        /// bereitet ContentType-Wert für Header vor
        /// </summary>
        private static string PrepareContentTypeForHeader(MimeHeaderExtContentType yContentType)
        {
            // Parameters are appended as '; name = value' with blanks around '='. Example: type
            // 'multipart/mixed' with an empty charset, no file name and no boundary gives
            // 'multipart/mixed; boundary = ' followed by a new GUID.
            var typ = yContentType.ContentTypeText;
            if (!yContentType.Charset.Equals(String.Empty))
            {
                typ += "; charset = " + yContentType.Charset;
            }
            if (!yContentType.FileName.Equals(String.Empty))
            {
                typ += "; filename = " + yContentType.FileName;
            }
            // Only multipart types get a boundary parameter, and the check on the type text
            // ignores case.
            if (yContentType.ContentTypeText.StartsWith("multipart", StringComparison.InvariantCultureIgnoreCase))
            {
                if (yContentType.Boundary.Equals(String.Empty))
                {
                    yContentType.Boundary = System.Guid.NewGuid().ToString();
                }
                typ += "; boundary = " + yContentType.Boundary;
            }
            return typ;
        }

        /// <summary>
        /// MimeMailAddress-Eintrag wird zur Vorbereitung in Header aufbereitet
        /// </summary>
        /// <param name="yColl">zu behandelnde Liste</param>
        /// <returns>aufbereiteter String</returns>
        private static string PrepareMailAddressCollectionForHeader(MimeMailAddressCollection yColl)
        {
            // Addresses are joined with ', ', and a null or empty collection yields an empty
            // string.
            var strBuilder = new StringBuilder();
            if (yColl != null && yColl.Count > 0)
            {
                foreach (MimeMailAddress mma in yColl.InnerList)
                {
                    strBuilder.Append(strBuilder.Length > 0 ? ", " : String.Empty);
                    strBuilder.Append(PrepareMimeMailAddressForHeader(mma));
                }
            }
            return strBuilder.ToString();
        }

        /// <summary>
        /// MimeMailAddress-Eintrag wird zur Vorbereitung in Header angebracht
        /// </summary>
        private static string PrepareMimeMailAddressForHeader(MimeMailAddress yAddress)
        {
            // Example: display name 'Doe, John' needs no encoding but contains a comma, so it is
            // quoted; address 'a@b' becomes '<a@b>', giving '"Doe, John" <a@b>'. A null address
            // yields an empty string, and an empty display name leaves a leading blank before the
            // bracketed address.
            string adr = string.Empty;
            if (yAddress != null)
            {
                if (!yAddress.DisplayName.Equals(String.Empty))
                {
                    // Only a display name that needs no encoding, or one that holds an address
                    // separator such as a comma, is put in quotes.
                    var encodedName = EncodeStringIfNeeded(yAddress.DisplayName);
                    // The result is written back into the address object, so the caller sees the
                    // quoted or encoded name afterwards.
                    yAddress.DisplayName = encodedName.Equals(yAddress.DisplayName) || yAddress.DisplayName.IndexOfAny(",;:<>@()[]".ToCharArray()) >= 0
                                               ? AddDoubleQuotes(encodedName) : encodedName;
                }
                yAddress.Address = AddBrackets(yAddress.Address);
                adr = yAddress.DisplayName + " " + yAddress.Address;
            }
            return adr;
        }

        /// <summary>
        /// baut aus MimeMessage-Instanz einen MimeString auf
        /// </summary>
        /// <param name="yMessage">MimeMessage-Instanz</param>
        /// <returns>MimeMessage als string</returns>
        private static string ConvertMessageToString(MimeMessage yMessage)
        {
            // Writes the headers first, then chooses the layout from the counts of alternative
            // views, attachments and sub-messages. A single part of any kind is written without
            // part headers or delimiters. Several parts are framed with the boundary of the
            // message's Content-Type. Alternative views are nested in their own
            // multipart/alternative block whenever there are several of them or anything else is
            // present.
            var strBuilder = new StringBuilder();
            foreach (MimeHeader mime in yMessage._headers)
            {
                // Each header line is folded by FoldLine before the line break is appended.
                string temp = MimeMessage.FoldLine(mime.HeaderName + ": " + mime.HeaderValue);
                strBuilder.Append(temp + Environment.NewLine);
            }

            // A null collection counts as zero parts.
            var altViews = yMessage.Body.AlternativeViews == null ? 0 : yMessage.Body.AlternativeViews.Count;
            var attachments = yMessage.Body.Attachments == null ? 0 : yMessage.Body.Attachments.Count;
            var submessages = yMessage.Body.SubMessages == null ? 0 : yMessage.Body.SubMessages.Count;

            if (altViews == 1 && (attachments + submessages) == 0)
            {
                // With one view and nothing else, the view is the whole body. Its transfer
                // encoding is therefore added to the top-level header block, before the blank line
                // ends that block.
                strBuilder.Append("Content-Transfer-Encoding: quoted-printable" + Environment.NewLine);
            }
            // A single attachment writes its own encoding header and the separating blank line.
            if (attachments != 1 || (altViews + submessages) > 0)
            {
                strBuilder.Append(Environment.NewLine);
            }

            if (altViews > 0)
            {
                var boundary = yMessage.Headers.Mime.ContentType.Boundary;
                // Example: two views and no attachments give an outer delimiter line and a
                // multipart/alternative header with a fresh GUID boundary, followed by each view
                // framed by that inner boundary. A single view alone never uses a boundary because
                // no part headers are written.
                if (altViews > 1 || attachments + submessages > 0)
                {
                    // A new GUID is generated for the inner boundary on every call, separate from
                    // the outer boundary.
                    boundary = Guid.NewGuid().ToString();
                    strBuilder.Append("--" + yMessage.Headers.Mime.ContentType.Boundary + Environment.NewLine);
                    strBuilder.Append("Content-Type: multipart/alternative; boundary=" + boundary + Environment.NewLine);
                    strBuilder.Append(Environment.NewLine);
                }
                foreach (MimeAlternativeView altView in yMessage.Body.AlternativeViews.InnerList)
                {
                    var view = string.Empty;
                    switch (altView.Type)
                    {
                        case MimeAlternativeViewType.TextPlain: view = "plain"; break;
                        case MimeAlternativeViewType.Html: view = "html"; break;
                        case MimeAlternativeViewType.Rtf: view = "rtf"; break;
                    }

                    // This is the same condition as the nesting test above, so part headers appear
                    // exactly when the views are framed by the inner boundary.
                    if (altViews > 1 || attachments > 0 || submessages > 0)
                    {
                        strBuilder.Append("--" + boundary + Environment.NewLine);
                        strBuilder.Append("Content-Type: text/" + view + "; charset=" + altView.CharSetEncoding.WebName + Environment.NewLine);
                        strBuilder.Append("Content-Transfer-Encoding: quoted-printable" + Environment.NewLine);

                        // The header is looked up by name, ignoring case, and cast to the location
                        // header type. A Content-Location line is written only when such a header
                        // is present.
                        var cLoc = (MimeHeaderExtContentLocation)
                                   altView.Headers.InnerList.Find
                                       (m => String.Compare(m.HeaderName, "Content-Location", StringComparison.InvariantCultureIgnoreCase) == 0);

                        if (cLoc != null)
                        {
                            strBuilder.Append("Content-Location: " + cLoc.Uri + Environment.NewLine);
                        }
                        strBuilder.Append(Environment.NewLine);
                    }
                    // The view text is always quoted-printable in the view's own charset, which is
                    // also the charset named in its part header.
                    strBuilder.Append(RFC1521.EncodeQuotedPrintable(0, altView.Content, QuotedPrintableEncodingTarget.MailBody,
                                                                    altView.CharSetEncoding) + Environment.NewLine);
                }
                if (altViews > 1 || (attachments + submessages) > 0)
                {
                    // The closing delimiter for the nested alternative is written whenever the
                    // views are nested.
                    strBuilder.Append("--" + boundary + "--" + Environment.NewLine);
                    strBuilder.Append(Environment.NewLine);
                }
            }

            if (attachments > 0)
            {
                foreach (MimeAttachment attachment in yMessage.Body.Attachments.InnerList)
                {
                    // With one attachment and nothing else, no part header or delimiter is
                    // written. The transfer encoding line below then lands in the top-level header
                    // block, because the blank line after the headers was left out.
                    if (attachments > 1 || altViews > 0 || submessages > 0)
                    {
                        var cType = (MimeHeaderExtContentType)
                                    attachment.Headers.InnerList.Find
                                        (m => String.Compare(m.HeaderName, "Content-type", StringComparison.InvariantCultureIgnoreCase) == 0);
                        // Without a Content-Type header on the attachment, the part is declared
                        // application/octet-stream with no file name or charset.
                        string attType = cType != null ? cType.ContentTypeText : "application/octet-stream";
                        string attFileName = string.Empty;
                        string attCharset = string.Empty;

                        if (cType != null && !cType.FileName.Equals(String.Empty))
                        {
                            attFileName = "; filename=" + cType.FileName;
                        }
                        if (cType != null && !cType.Charset.Equals(String.Empty))
                        {
                            attCharset = "; charset=" + cType.Charset;
                        }
                        // Attachment parts sit directly under the message's own boundary, not the
                        // inner alternative one.
                        strBuilder.Append("--" + yMessage.Headers.Mime.ContentType.Boundary + Environment.NewLine);
                        strBuilder.Append("Content-Type: " + attType + attFileName + attCharset + Environment.NewLine);
                        var cLoc = (MimeHeaderExtContentLocation)
                                   attachment.Headers.InnerList.Find
                                       (m => String.Compare(m.HeaderName, "Content-Location", StringComparison.InvariantCultureIgnoreCase) == 0);

                        if (cLoc != null)
                        {
                            strBuilder.Append("Content-Location: " + cLoc.Uri + Environment.NewLine);
                        }
                    }

                    // Binary content is written as base64 in lines of 76 characters. Otherwise the
                    // text content is written as quoted-printable.
                    if (attachment.AttachmentBinaryContent != null)
                    {
                        strBuilder.Append("Content-Transfer-Encoding: base64" + Environment.NewLine);
                        strBuilder.Append(Environment.NewLine);
                        strBuilder.Append(Convert.ToBase64String(attachment.AttachmentBinaryContent, Base64FormattingOptions.InsertLineBreaks) + Environment.NewLine);
                    }
                    else
                    {
                        // Text attachments are encoded with the charset from the attachment's own
                        // Content-Type header.
                        strBuilder.Append("Content-Transfer-Encoding: quoted-printable" + Environment.NewLine);
                        strBuilder.Append(Environment.NewLine);
                        strBuilder.Append(RFC1521.EncodeQuotedPrintable(0, attachment.AttachmentTextContent,
                                                                        QuotedPrintableEncodingTarget.MailBody,
                                                                        attachment.Headers.Mime.ContentType.CharsetEncoding) + Environment.NewLine);
                    }
                    // A blank line separates each attachment from the next delimiter.
                    strBuilder.Append(Environment.NewLine);
                }
            }

            if (submessages > 0)
            {
                foreach (MimeSubMessage submessage in yMessage.Body.SubMessages.InnerList)
                {
                    if (submessages > 1 || altViews > 0 || attachments > 0)
                    {
                        var cType = (MimeHeaderExtContentType)
                                    submessage.Headers.InnerList.Find
                                        (m => String.Compare(m.HeaderName, "Content-type", StringComparison.InvariantCultureIgnoreCase) == 0);
                        // Sub-messages without a Content-Type header default to message/rfc822 and
                        // are declared 8bit.
                        string attType = cType != null ? cType.ContentTypeText : "message/rfc822";

                        strBuilder.Append("--" + yMessage.Headers.Mime.ContentType.Boundary + Environment.NewLine);
                        strBuilder.Append("Content-Type: " + attType + Environment.NewLine);
                        strBuilder.Append("Content-Transfer-Encoding: 8bit" + Environment.NewLine);
                        strBuilder.Append(Environment.NewLine);
                    }

                    // Framed sub-messages are copied raw, which matches the 8bit declaration. A
                    // lone sub-message is instead quoted-printable encoded in its content-type
                    // charset.
                    strBuilder.Append((submessages > 1 || altViews > 0 || attachments > 0
                                       ? submessage.MessageMimeContent
                                       : RFC1521.EncodeQuotedPrintable(0, submessage.MessageMimeContent, QuotedPrintableEncodingTarget.MailBody,
                                                                       submessage.Headers.Mime.ContentType.CharsetEncoding)) + Environment.NewLine);
                }
            }

            // The closing outer delimiter is needed only when more than one part was written; a
            // single part of any kind has none.
            if ((altViews + attachments + submessages) > 1)
            {
                strBuilder.Append("--" + yMessage.Headers.Mime.ContentType.Boundary + "--" + Environment.NewLine);
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// Begrenzt Headerzeilen nach einem gewissen Wert und macht einen Zeilenumbruch, der mit einem Leerzeichen beginnt
        /// </summary>
        private static string FoldLine(string yText)
        {
            // Splits text longer than 76 characters into pieces of at most 76, each followed by
            // CRLF and a blank. Within each 76-character window the cut is made at the last blank
            // after position 0, and that blank begins the next piece; without such a blank the cut
            // falls at 76. Example: 100 characters with the window's last blank at index 70 give a
            // 70-character first piece and a 30-character rest that starts with that blank.
            var sb = new StringBuilder();
            const int maxLength = 76;
            int position = 0;
            if (yText.Length > maxLength)
            {
                while (position < yText.Length)
                {
                    int length = 0;
                    bool lastPart = false;

                    if (yText.Length - position > maxLength)
                    {
                        length = maxLength;
                    }
                    else
                    {
                        length = yText.Length - position;
                        lastPart = true;
                    }

                    string line = yText.Substring(position, length);

                    if (!lastPart)
                    {
                        int lastBlank = line.LastIndexOf(' ');
                        if (lastBlank > 0)
                        {
                            line = line.Remove(lastBlank);
                        }

                        position += line.Length;
                        line += "\r\n ";
                    }
                    else
                    {
                        position = yText.Length;
                    }
                    sb.Append(line);
                }
            }
            else
            {
                sb.Append(yText);
            }

            return sb.ToString();
        }

        /// <summary>
        /// fügt die Kennzeichnung "<" und ">" hinzu, falls nicht vorhanden
        /// </summary>
        /// <param name="yValue">Ursprungswert</param>
        /// <returns>mit Kennzeichnung ergänzter Wert</returns>
        private static string AddBrackets(string yValue)
        {
            // Only a leading '<' is checked: 'a@b' becomes '<a@b>', while '<a@b' is returned
            // unchanged.
            if (!yValue.StartsWith("<"))
            {
                return "<" + yValue + ">";
            }
            return yValue;
        }

        /// <summary>
        /// fügt die Kennzeichnung '"' hinzu, falls nicht vorhanden
        /// </summary>
        /// <param name="yValue">Ursprungswert</param>
        /// <returns>mit Kennzeichnung ergänzter Wert</returns>
        private static string AddDoubleQuotes(string yValue)
        {
            // Only a leading quote is checked, so a name that is already quoted is not wrapped
            // twice.
            if (!yValue.StartsWith("\""))
            {
                return "\"" + yValue + "\"";
            }
            return yValue;
        }

        /// <summary>
        /// erzeugt einen String mit Datum und UTC-Offset aus einem Datum
        /// </summary>
        /// <param name="yDate">Datumswert</param>
        /// <returns>Datum mit formatiertem Offset</returns>
        private static string CreateDatumStringFromDateTime(DateTime yDate)
        {
            // The UTC offset is taken for the converted local date, so it reflects daylight saving
            // at that date.
            var date = DataHelpers.ToLocalTime(yDate);          // aktuelle Zeitzone benutzen
            TimeSpan diff = TimeZone.CurrentTimeZone.GetUtcOffset(date);
            double totalMinutes = diff.TotalMinutes;
            // The offset in minutes is split into hours and remaining minutes, and both keep the
            // offset's sign. Example: -210 minutes gives hours -3 and minutes -30, printed as
            // '-0330'; +330 minutes gives '+0530'.
            int minutes = Convert.ToInt32(totalMinutes);
            int hours = minutes / 60;
            minutes = minutes - (hours * 60);
            string sign = totalMinutes < 0 ? "-" : "+";
            sign += string.Format("{0:D2}{1:D2}", Math.Abs(hours), Math.Abs(minutes));
            // The invariant culture keeps the day and month abbreviations in English, in the form
            // 'ddd, dd MMM yyyy HH:mm:ss +hhmm'.
            return string.Format(CultureInfo.InvariantCulture, "{0:ddd, dd MMM yyyy HH:mm:ss} {1}", date, sign);
        }

        /// <summary>
        /// Einzelne Bestandteile eines Textes in QuotedPrintable wandeln, 
        /// wenn nicht im ISO-Wertebereich
        /// </summary>
        /// <param name="yText">zu verwursetlender Text</param>
        /// <returns>ggfs. verwurstelter Text</returns>
        private static string EncodeStringIfNeeded(string yText)
        {
            // Splits on single blanks and rejoins with single blanks, so repeated blanks survive
            // as empty words. A word over 76 characters is cut into 56-character pieces, each
            // encoded whatever its content; e.g. 130 characters give pieces of 56, 56 and 18, so
            // three encoded words. Shorter words are encoded only if they hold a character above
            // 127. Empty input returns an empty string.
            var strBuilder = new StringBuilder();
            if (!yText.Equals(string.Empty))
            {
                foreach (string part in yText.Split(new[] { ' ' }))
                {
                    string encoded = part;
                    if (part.Length > 76)
                    {
                        for (int i = 0; i < part.Length; i += 56)
                        {
                            int maxChars = part.Length - i > 56 ? 56 : part.Length - i;
                            encoded = CreateEncodedWord(part.Substring(i, maxChars));
                            strBuilder.Append(encoded + " ");
                        }
                    }
                    else
                    {
                        foreach (char c in part)
                        {
                            if (c > 127)
                            {
                                encoded = CreateEncodedWord(encoded);
                                break;
                            }
                        }
                        strBuilder.Append(encoded + " ");
                    }
                }

                // letztes Leerzeichen entfernen
                strBuilder = strBuilder.Remove(strBuilder.Length - 1, 1);
            }
            return strBuilder.ToString();
        }

        /// <summary>
        /// erzeugt ein kodiertes Wort
        /// </summary>
        /// <param name="yText">zu kodierender Text</param>
        /// <returns>kodierter Text</returns>
        private static string CreateEncodedWord(string yText)
        {
            var strBuilder = new StringBuilder();
            // Every encoded word declares iso-8859-1 with Q encoding, and the text is converted
            // with that same encoding whatever the message charset is.
            var encodingInUse = Encoding.GetEncoding("iso-8859-1");
            strBuilder.Append("=?iso-8859-1?Q?");
            strBuilder.Append(RFC1521.EncodeQuotedPrintable(0, yText, QuotedPrintableEncodingTarget.MailBody, encodingInUse));
            strBuilder.Append("?=");
            return strBuilder.ToString();
        }

        #endregion

        #region  öffentliche Eigenschaften 
        /// <summary>
        /// Headers der Message
        /// </summary>
        public MimeHeadersCollection Headers
        {
            get { return _headers; }
        }

        /// <summary>
        /// Body der Message
        /// </summary>
        public MimeBody Body
        {
            get { return _body; }
        }

        /// <summary>
        /// OriginalHeaders der Message
        /// </summary>
        public string OriginalHeaders
        {
            get { return _originalHeaders; }
        }

        /// <summary>
        /// Richtungstyp der Message
        /// </summary>
        public MimeMessageRichtungTyp RichtungTyp
        {
            get { return _richtungTyp; }
        }

        /// <summary>
        /// Priorität der Message
        /// </summary>
        public MimeMessagePriorityTyp Priority
        {
            get { return _priority; }
        }

        /// <summary>
        /// erzeugt eine MimeReportDeliveryStatusCollection aus den Daten in yContent
        /// </summary>
        /// <param name="yContent">Content, aus dem die Werte genommen werden</param>
        /// <returns>MimeReportDeliveryStatusCollection-Instanz</returns>
        public static MimeReportDeliveryStatusCollection ParseDeliveryReport(string yContent)
        {
            // A new collection parses the content; nothing in the message is read or changed.
            MimeReportDeliveryStatusCollection coll = new MimeReportDeliveryStatusCollection();
            coll.ParseFromString(yContent);

            return coll;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Objektzerstörung
        /// </summary>
        /// <remarks>
        /// Sub-Objekte werden zerstört
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Objektzerstörung
        /// </summary>
        /// <remarks>
        /// Sub-Objekte werden zerstört
        /// </remarks>
        private void Dispose(bool yInDispose)
        {
            // Headers and body are disposed and then set to null, so Headers and Body return null
            // afterwards. A second call only resets the header string.
            if (_headers != null)
            {
                _headers.Dispose();
            }
            _headers = null;
            if (_body != null)
            {
                _body.Dispose();
            }
            _body = null;
            _originalHeaders = "";
        }
        #endregion
    }

}
