/*
 * Parses the text of a MIME message body into alternative views (plain, HTML, RTF), attachments
 * and embedded sub-messages, and classifies any delivery or read report it carries.
 * ParseBodyFromString either splits a multipart body on its boundary lines into a tree of
 * MimeBodyPart objects, descending into nested multiparts, or turns a single-part body directly
 * into one view or attachment. InspectParts then walks that tree in a fixed order: views are
 * chosen first and their parts flagged IsUsedForResult, so the attachment pass that follows skips
 * them and turns the rest into sub-messages or attachments. DecodeContent undoes Base64 or
 * quoted-printable encoding with the part's charset wherever content is read.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.RFCs;

#endregion

namespace CALNETEC.Mime
{
    /// <summary>
    /// Holds the result of parsing one body; the three collections start empty, can be replaced
    /// through their setters, and are filled by ParseBodyFromString.
    /// </summary>
    [Serializable]
    public class MimeBody : IDisposable
    {
        private        MimeAttachmentCollection     _attachments     = new MimeAttachmentCollection();
        private        MimeAlternativeViewCollection _alternativeViews = new MimeAlternativeViewCollection();
        private        MimeSubMessageCollection     _subMessages     = new MimeSubMessageCollection();
        /// <summary>
        /// Set only by InspectParts, so it keeps the enum's default value until a non-empty body
        /// has been parsed.
        /// </summary>
        private  MimeDispositionNotificationType _notificationTyp;

        public MimeAttachmentCollection Attachments
        {
            get { return _attachments; }
            set { _attachments = value; }
        }

        public MimeAlternativeViewCollection AlternativeViews
        {
            get { return _alternativeViews; }
            set { _alternativeViews = value; }
        }

        public MimeSubMessageCollection SubMessages
        {
            get { return _subMessages; }
            set { _subMessages = value; }
        }

        public MimeDispositionNotificationType NotificationTyp
        {
            get { return _notificationTyp; }
        }

        /// <summary>
        /// Forwards unchanged to ParseBodyFromString.
        /// </summary>
        public void ParseBodyFromText(string  yText, MimeHeadersCollection yHeaders)
        {
            ParseBodyFromString(yText, yHeaders);
        }
        /// <summary>
        /// An empty body returns at once and leaves earlier results in place; a null body throws
        /// NullReferenceException from the Equals call. Views and attachments are cleared before
        /// refilling, sub-messages are not.
        /// </summary>
        public void ParseBodyFromString(string yBody, MimeHeadersCollection yHeaders)
        {
            if (!yBody.Equals(string.Empty))
            {
                int bodyOffset = 0;
                bool lastBodyLineWasTerminated = false;
                // Exceptions raised while splitting or decoding are collected here instead of
                // propagating, and InspectParts still runs on whatever parts were gathered before
                // the failure.
                ExceptionListener xel          = new ExceptionListener("ParseBody");
                MimeBodyPartCollection     parts   = new MimeBodyPartCollection();
                _alternativeViews.Clear();
                _attachments.Clear();

                string curLine = string.Empty;

                try
                {
                    if (yHeaders.Mime.ContentType.IsMultipart)
                    {
                        // First splits the top level on its own boundary, then reuses the same
                        // cursor variables to split every nested multipart; ParseAllBodySubParts
                        // resets them for each part.
                        ParseBodyParts(yBody, yHeaders, ref bodyOffset, ref lastBodyLineWasTerminated, parts, ref curLine);
                        ParseAllBodySubParts(ref bodyOffset, ref lastBodyLineWasTerminated, parts, ref curLine);
                    }
                    else
                    {
                        // curLine is still empty and bodyOffset still 0 here, so the whole body
                        // text becomes the content.
                        string myCurContent = curLine + yBody.Substring(bodyOffset);
                        myCurContent = CreateSingleAttachment(yHeaders, myCurContent);
                    }
                }
                catch (Exception ex)
                {
                    xel.AddExceptionInfo(new ExceptionInfo(ex));
                }

                xel.DebugLogIfCatchedExceptions();
                // For a single-part body the parts list is empty, so no further views or
                // attachments are added and the notification type comes out Undefined.
                InspectParts(parts, yHeaders);
            }
        }

        /// <summary>
        /// Splits, in place, each part that declares its own boundary and has not been split yet;
        /// IsParsed guards against splitting the same part twice when it is reached again through
        /// the recursion into part.Parts.
        /// </summary>
        private static void ParseAllBodySubParts(ref int              bodyOffset, ref bool                     lastBodyLineWasTerminated, MimeBodyPartCollection parts, ref string curLine)
        {
            foreach (MimeBodyPart part in parts)
            {
                bodyOffset = 0;
                lastBodyLineWasTerminated = false;
                curLine = string.Empty;

                // If this part is a multipart and not parsed...
                if (!part.IsParsed && !part.Headers.Mime.ContentType.Boundary.Equals(string.Empty))
                {
                    ParseBodyParts(part.ContentNonDecoded, part.Headers, ref bodyOffset, ref lastBodyLineWasTerminated, part.Parts, ref curLine);
                    part.IsParsed = true;
                }
                foreach (MimeBodyPart subPart in part.Parts)
                {
                    ParseAllBodySubParts(ref bodyOffset, ref lastBodyLineWasTerminated, part.Parts, ref curLine);
                }
            }
        }
        /// <summary>
        /// Reads the body line by line with RFC1521.ReadLine, which advances bodyOffset. A
        /// "--boundary" line closes the current part and opens a new one; "--boundary--" only
        /// closes. Lines before the first delimiter and after the closing one are dropped because
        /// inBoundary is false there. Example with boundary b: "--b", headers, blank line, "hi",
        /// "--b--" gives one part whose content is "hi" plus a newline.
        /// </summary>
        private static void ParseBodyParts(string                 yBodyOriginal, MimeHeadersCollection yHeaders, 
                                     ref int                      bodyOffset, ref bool lastBodyLineWasTerminated, MimeBodyPartCollection parts, ref string curLine)
        {
            
            // Delimiter lines carry two leading hyphens; SaveBodyPart strips them again when
            // storing the part's boundary.
            string     curBoundary  = "--"+yHeaders.Mime.ContentType.Boundary;

            bool       inBoundary   = false;
            StringBuilder sb = new StringBuilder();
            MimeBodyPart   mp  = null;

            while ((curLine = RFC1521.ReadLine(yBodyOriginal, ref bodyOffset, out lastBodyLineWasTerminated)) != null)
            {
              
                // Delimiters must match the whole line exactly; any other line counts as content.
                if (curLine.Equals(curBoundary) || curLine.Equals(curBoundary + "--"))
                {
                    if (inBoundary)
                    {
                        SaveBodyPart(parts, curBoundary, sb, mp, ref inBoundary);
                        sb.Length = 0;
                    }
                    if (!curLine.Equals(curBoundary + "--"))
                    {
                        mp = InitPart(yBodyOriginal, ref bodyOffset, ref inBoundary, mp, ref curBoundary);
                    }
                }
                else
                {
                    if (inBoundary)
                    {
                        sb.Append(curLine);
                        // The newline is re-added only when the source line had one, so a final
                        // unterminated line stays unterminated in the part.
                        if (lastBodyLineWasTerminated)
                        {
                            sb.AppendLine();
                        }
                    }
                }
               
            }

            // Saves a part whose closing delimiter never came; a part that has headers but no
            // content lines is not saved here.
            if (sb.Length > 0)
            {
                SaveBodyPart(parts, curBoundary, sb, mp, ref inBoundary);
                sb.Length = 0;
            }
        }
        /// <summary>
        /// Stores the collected text undecoded and the boundary without its leading "--", so "--b"
        /// is kept as "b", and ends the current part by clearing inBoundary.
        /// </summary>
        private static void SaveBodyPart(MimeBodyPartCollection yParts, string yCurBoundary, StringBuilder ySb,
            // ReSharper disable once RedundantAssignment
                                                 MimeBodyPart yMb, ref bool inBoundary)
        {
            inBoundary                 = false;
            yMb.ContentNonDecoded      = ySb.ToString();
            yMb.Boundary               = yCurBoundary.Remove(0, 2);
            yParts.AddBodyPart(yMb);
        }
        /// <summary>
        /// Parses the part's header block starting at bodyPosition; the call moves bodyPosition
        /// past the headers, so the next ReadLine in ParseBodyParts starts at the part's content.
        /// The incoming yMb value is replaced and curBoundary is left unchanged.
        /// </summary>
        private static MimeBodyPart InitPart(string                  yBodyOriginal, ref int bodyPosition, ref bool inBoundary,
                                       MimeBodyPart yMb, ref string        curBoundary)
        {
            inBoundary    = true;
            yMb           = new MimeBodyPart();
            yMb.OriginalHeaders = yMb.Headers.ParseHeadersFromText(yBodyOriginal, ref bodyPosition);
            // A part with its own boundary is a container of further parts and is marked MetaData;
            // all others are Visible.
            if (!yMb.Headers.Mime.ContentType.Boundary.Equals(string.Empty))
            {
                yMb.AttachmentType = MimeAttachmentType.MetaData;
            }
            else
            {
                yMb.AttachmentType = MimeAttachmentType.Visible;
            }
            return yMb;
        }

        /// <summary>
        /// Handles a body that is not multipart. Text with subtype plain, html or rtf becomes a
        /// view; anything else becomes an attachment. Base64 content keeps its decoded bytes;
        /// other content is encoded back to bytes with the declared charset.
        /// </summary>
        private string CreateSingleAttachment(MimeHeadersCollection yHeaders, string curContent)
        {
            // If TransferEncoding equals Base64 or QuotedPrintable then decode it
            string rawContent = curContent;
            // rawContent is kept because Base64 attachment bytes are taken from the raw text;
            // turning decoded text back into bytes through a charset would not reproduce arbitrary
            // binary data.
            curContent = DecodeContent(curContent, yHeaders);
            if (yHeaders.Mime.ContentType.MediaType == MimeMediaType.text
                && (
                       yHeaders.Mime.ContentType.SubTypeText.ToLower().Equals("plain")
                       ||
                       yHeaders.Mime.ContentType.SubTypeText.ToLower().Equals("html")
                       ||
                       yHeaders.Mime.ContentType.SubTypeText.ToLower().Equals("rtf")
                   ))
            {

                MimeAlternativeView aView = new MimeAlternativeView(GetAVTypeFromContentType(yHeaders.Mime.ContentType),
                                                                     yHeaders.Mime.ContentType.CharsetEncoding, yHeaders.Mime.ContentTransferEncoding.TransferEncoding, curContent, yHeaders, string.Empty);
                _alternativeViews.InnerList.Add(aView);
            }
            else
            {
                MimeAttachment att = new MimeAttachment();
                att.SetBinaryContent(yHeaders.Mime.ContentTransferEncoding.TransferEncoding == ContentTransferEncodingType.Base64
                                         ? Convert.FromBase64String(rawContent)
                                         : yHeaders.Mime.ContentType.CharsetEncoding.GetBytes(curContent));
                _attachments.AddAttachment(att);
            }
            return curContent;
        }
        /// <summary>
        /// Order matters: DetermineAlternativeViews marks the parts it uses, and
        /// DetermineAttachments skips marked parts, so no part becomes both a view and an
        /// attachment.
        /// </summary>
        private void InspectParts(MimeBodyPartCollection yParts, MimeHeadersCollection yHeaders)
        {
            DetermineAlternativeViews(this, yParts, yHeaders);
            DetermineAttachments(yParts, yHeaders);

            MimeDispositionNotificationType nType =  MimeDispositionNotificationType.Undefined;
            // The walk over report parts stops once the running type reaches this bound.
            MimeDispositionNotificationType upperBoundary  = (MimeDispositionNotificationType) MimeHelpers.GetEnumUpperbound();
            MimeDeliveryStatusActionType actionType  = MimeDeliveryStatusActionType.Undefiniert;
        
            _notificationTyp = DetermineDispositionNotification(yParts, nType, upperBoundary, actionType);
        }

        /// <summary>
        /// restkursiv
        /// </summary>
        /// <param name="yParts"></param>
        /// <param name="yType"></param>
        /// <param name="yUpperbound"></param>
        /// <param name="yCurActionType"></param>
        /// <returns></returns>
        private MimeDispositionNotificationType DetermineDispositionNotification(MimeBodyPartCollection yParts, MimeDispositionNotificationType yType, MimeDispositionNotificationType yUpperbound, MimeDeliveryStatusActionType yCurActionType)
        {
            
            // Walks the parts depth-first, carrying the best type so far in yType and returning it
            // upward. The running action type is passed by value, so actions found in a child are
            // turned into a notification type inside that child's call and reach the parent only
            // through the returned yType.
            foreach (MimeBodyPart part in yParts)
            {
                if (yType >= yUpperbound) break;

                #region MIME-Type = message/delivery-status
                if (String.Compare(part.Headers.Mime.ContentType.ContentTypeText, "message/delivery-status", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    MimeReportDeliveryStatusCollection rCol = new MimeReportDeliveryStatusCollection();
                    rCol.ParseFromString(DecodeContent(part.ContentNonDecoded, part.Headers));
                    foreach (MimeReportDeliveryStatusRecord record in rCol)
                    {
                        // Keeps the highest action type seen, by the enum's numeric order; records
                        // not above the current one and Unbekannt records never raise it.
                        if (record.ActionType <= yCurActionType) continue;
                        if (record.ActionType != MimeDeliveryStatusActionType.Unbekannt)
                        {
                            yCurActionType = record.ActionType;
                        }
                    }
                }
                #endregion
                if (String.Compare(part.Headers.Mime.ContentType.ContentTypeText, "message/disposition-notification", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    string tmp         = DecodeContent(part.ContentNonDecoded, part.Headers);
                    MimeHeadersCollection headers   = new MimeHeadersCollection();
                    int                   headerPos = 0;
                    headers.ParseHeadersFromText(tmp, ref headerPos);
                    KeyValuePair<string, string> keyvalue = MimeHelpers.GetKeyValuePairFromLine(headers.GetFirstHeaderContent("Disposition"), ';');
                    // The Value of the pair split from the Disposition header at ';' is trimmed
                    // and lowercased before matching; other values leave yType unchanged.
                    switch (keyvalue.Value.Trim().ToLowerInvariant())
                    {
                        case "displayed":
                            // "displayed" only raises the type to ReadReport and never lowers a
                            // higher one.
                            if (yType < MimeDispositionNotificationType.ReadReport)
                            {
                                yType = MimeDispositionNotificationType.ReadReport;
                            }
                            break;
                        case "deleted":
                            // "deleted" sets NonReadReport unconditionally, even when yType was
                            // already higher.
                            yType = MimeDispositionNotificationType.NonReadReport;
                            break;
                    }
                }
                
                // Children are searched with the type found so far; their result replaces yType
                // before the next sibling is checked.
                yType = DetermineDispositionNotification(part.Parts, yType, yUpperbound, yCurActionType);

            }
            // Maps the strongest delivery action to a notification type and applies it only if it
            // ranks above the type found from disposition reports; for example a Zugestellt action
            // with yType Undefined yields DeliveryReport.
            MimeDispositionNotificationType actualNotificationStatus = MimeDispositionNotificationType.Undefined;
            switch (yCurActionType)
            {
                case MimeDeliveryStatusActionType.NichtZugestellt:
                    actualNotificationStatus =  MimeDispositionNotificationType.NonDelivery;
                    break;
                case MimeDeliveryStatusActionType.Weitergeleitet:
                    actualNotificationStatus = MimeDispositionNotificationType.DeliveryRelayed;
                    break;
                case MimeDeliveryStatusActionType.Zugestellt:
                    actualNotificationStatus =  MimeDispositionNotificationType.DeliveryReport;
                    break;
            }
            if (yType < actualNotificationStatus)
            {
                yType = actualNotificationStatus;
            }

            return yType;
        }

        /// <summary>
        /// Collects at most one plain, one HTML and one RTF part: first from children of
        /// multipart/alternative containers at any depth, then, for kinds still missing, from
        /// inline or undisposed parts. The chosen parts are decoded into views in the order they
        /// were found.
        /// </summary>
        private void DetermineAlternativeViews(MimeBody yBody, MimeBodyPartCollection yParts, MimeHeadersCollection yHeaders)
        {
            MimeBodyPartCollection altParts    = new MimeBodyPartCollection();
            bool                   isTxtFound  = false;
            bool                   isHtmlFound = false;
            bool                   isRtfFound  = false;

            // Find Alternative in Parts 1.Level
            foreach (MimeBodyPart bp in yParts)
            {
                FindDirectAlternativeView(altParts, bp, ref isTxtFound, ref isHtmlFound, ref isRtfFound);
            }
            // No Alternative found in Parts, search Attachments Level 2
            FindFallbackAlternativeViewFromAttachment(altParts, yParts, ref isTxtFound, ref isHtmlFound, ref isRtfFound);

            foreach (MimeBodyPart bp in altParts)
            {
                MimeAlternativeView aView = CreateAlternativeViewFromBodyPart(bp);
                yBody._alternativeViews.InnerList.Add(aView);
            }
        }

        private static void FindDirectAlternativeView(MimeBodyPartCollection yPartsToFill, MimeBodyPart yPart, ref bool yTxtFound, ref bool yHtmlFound, ref bool yRtfFound)
        {
            // Used parts and sub-message parts are skipped along with everything below them.
            if (yPart.IsUsedForResult || yPart.IsSubMessagePart) return;
            bool isParentMultipartAlternative = false;

            if (yPart.Headers.Mime.ContentType.MediaType == MimeMediaType.multipart
                &&
                yPart.Headers.Mime.ContentType.MultipartSubType == MimeMediaMultipartSubType.alternative)
            {
                isParentMultipartAlternative = true;
            }

            // Only direct children of a multipart/alternative part are candidates, but the
            // recursion below visits every child, so alternative containers nested inside mixed or
            // related parts are found too.
            foreach (MimeBodyPart subPart in yPart.Parts)
            {
                if (isParentMultipartAlternative)
                {
                    // The else-if chain lets one child fill at most one kind, and each kind is
                    // taken only once, from the first matching child.
                    if (!subPart.IsUsedForResult && subPart.IsTextPlain && !yTxtFound)
                    {
                        yPartsToFill.AddBodyPart(subPart);
                        subPart.IsUsedForResult = true;
                        yTxtFound = true;
                    }
                    else if (!subPart.IsUsedForResult && subPart.IsHtml && !yHtmlFound)
                    {
                        yPartsToFill.AddBodyPart(subPart);
                        subPart.IsUsedForResult = true;
                        yHtmlFound = true;
                    }
                    else if (!subPart.IsUsedForResult && subPart.IsRtf && !yRtfFound)
                    {
                        yPartsToFill.AddBodyPart(subPart);
                        subPart.IsUsedForResult = true;
                        yRtfFound = true;
                    }
                }
                // Stops scanning siblings once all three kinds are found; the flags are shared by
                // reference across the whole search.
                if (yTxtFound && yHtmlFound && yRtfFound)
                    break;
                FindDirectAlternativeView(yPartsToFill, subPart, ref yTxtFound, ref yHtmlFound, ref yRtfFound);
            }
        }

        /// <summary>
        /// Trifft zu bei einem einteiligen HTML  - Body 
        /// rest-rekursiv
        /// </summary>
        /// <param name="yPartsToFill"></param>
        /// <param name="yPartsToCrawl"></param>
        /// <param name="yTxtFound"></param>
        /// <param name="yHtmlFound"></param>
        /// <param name="yRtfFound"></param>
        private static void FindFallbackAlternativeViewFromAttachment(MimeBodyPartCollection yPartsToFill, MimeBodyPartCollection yPartsToCrawl, ref bool yTxtFound, ref bool yHtmlFound, ref bool yRtfFound)
        {
           
            if (yTxtFound && yHtmlFound && yRtfFound)
                return;

            foreach (MimeBodyPart part in yPartsToCrawl)
            {

                // Parts whose disposition is attachment never become views, even if they are
                // text/plain, HTML or RTF.
                if (part.Headers.Mime.ContentDisposition.Type == MimeDispositionType.Inline
                    || part.Headers.Mime.ContentDisposition.Type == MimeDispositionType.NULL)
                {
                    if (!part.IsUsedForResult && part.IsTextPlain && !yTxtFound)
                    {
                        yPartsToFill.AddBodyPart(part);
                        part.IsUsedForResult = true;
                        yTxtFound = true;
                    }
                    else if (!part.IsUsedForResult && part.IsHtml && !yHtmlFound)
                    {
                      // ist zB bei einem einteiligen HTML-Body der Fall.
                        yPartsToFill.AddBodyPart(part);
                        part.IsUsedForResult = true;
                        yHtmlFound = true;
                    }
                    else if (!part.IsUsedForResult && part.IsRtf && !yRtfFound)
                    {
                        yPartsToFill.AddBodyPart(part);
                        part.IsUsedForResult = true;
                        yRtfFound = true;
                    }
                }

                // Descends only into parts not taken as a view and not holding a sub-message.
                if (!part.IsUsedForResult && !part.IsSubMessagePart)
                {
                    if (yTxtFound && yHtmlFound && yRtfFound)
                        continue;
                    FindFallbackAlternativeViewFromAttachment(yPartsToFill, part.Parts, ref yTxtFound, ref yHtmlFound, ref yRtfFound);
                }
            }
        }

        /// <summary>
        /// Turns every part not yet used by the view search into either a sub-message or an
        /// attachment; parts that are neither, such as multipart containers, are searched
        /// recursively instead.
        /// </summary>
        private void DetermineAttachments(MimeBodyPartCollection yParts, MimeHeadersCollection yHeaders)
        {
            // Find Attachments in Parts
            foreach (MimeBodyPart part in yParts)
            {
                if (part.IsUsedForResult)
                    continue;
                
                if (part.IsSubMessagePart)
                {
                    // The sub-message gets the part's headers and its decoded content; the part is
                    // then marked so it is not processed again.
                    MimeSubMessage sub = new MimeSubMessage();
                    sub.Headers        = part.Headers;
                    sub.OriginalHeaders = part.OriginalHeaders;
                    string myBody      = DecodeContent(part.ContentNonDecoded, part.Headers);
                    sub.SetMessageMimeContent(myBody);
                    _subMessages.AddSubMessage(sub);
                    part.IsUsedForResult = true;
                }
                else if (part.CanBeAddedAsAttachment())
                {
                    MimeAttachment att = new MimeAttachment();
                    // Delivery-status reports and inline parts are stored as Hidden attachments;
                    // the content type is compared case-sensitively here.
                    if (string.Compare(part.Headers.Mime.ContentType.ContentTypeText, "message/delivery-status") == 0
                        || part.Headers.Mime.ContentDisposition.Type == MimeDispositionType.Inline)
                    {
                        att.AttachmentType = MimeAttachmentType.Hidden;
                    }
                    else
                    {
                        att.AttachmentType = MimeAttachmentType.Visible;
                    }
                    att.Headers         = part.Headers;
                    att.OriginalHeaders = part.OriginalHeaders;
                    string myBody       = DecodeContent(part.ContentNonDecoded, part.Headers);
                    // Both the decoded text and its bytes are stored; Base64 content keeps its
                    // decoded bytes, other content is encoded with the part's charset.
                    att.SetTextContent(myBody);
                    att.SetBinaryContent(part.Headers.Mime.ContentTransferEncoding.TransferEncoding == ContentTransferEncodingType.Base64
                                             ? Convert.FromBase64String(part.ContentNonDecoded)
                                             : part.Headers.Mime.ContentType.CharsetEncoding.GetBytes(myBody));
                    _attachments.AddAttachment(att);
                    part.IsUsedForResult = true;
                }
                else
                {
                    DetermineAttachments(part.Parts, part.Headers);
                }

            }

        }

        /// <summary>
        /// Looks only at the subtype, trimmed and lowercased, so application/rtf also maps to Rtf;
        /// any other subtype gives Undefined.
        /// </summary>
        public static MimeAlternativeViewType GetAVTypeFromContentType(MimeHeaderExtContentType yContentTypeHeader)
        {
            switch (yContentTypeHeader.SubTypeText.Trim().ToLowerInvariant())
            {
                case "plain":
                    return MimeAlternativeViewType.TextPlain;
                case "html":
                    return MimeAlternativeViewType.Html;
                case "rtf":
                    return MimeAlternativeViewType.Rtf;
            }
            return MimeAlternativeViewType.Undefined;
        }

        /// <summary>
        /// Decodes the part and keeps both its parsed headers and its original header text in the
        /// view.
        /// </summary>
        private static MimeAlternativeView CreateAlternativeViewFromBodyPart(MimeBodyPart mp)
        {
            string myCurContent =  DecodeContent(mp.ContentNonDecoded, mp.Headers);
           
            MimeAlternativeView aView = new MimeAlternativeView(GetAVTypeFromContentType(mp.Headers.Mime.ContentType),
                                   mp.Headers.Mime.ContentType.CharsetEncoding, mp.Headers.Mime.ContentTransferEncoding.TransferEncoding, myCurContent, mp.Headers, mp.OriginalHeaders);
            return aView;
        }

        
        #region IDisposable Members
        /// <summary>
        /// After disposal Attachments and SubMessages return null, while AlternativeViews returns a
        /// new empty collection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        private void Dispose(bool yInDispose)
        {
            if (_attachments != null)
            {
                _attachments.Dispose();
            }
            _attachments = null;

            if (_alternativeViews != null)
            {
                _alternativeViews.Dispose();
            }
            _alternativeViews = new MimeAlternativeViewCollection();
                
            if (_subMessages != null)
            {
                _subMessages.Dispose();
            }
            _subMessages = null;
        }
        #endregion

        private static string DecodeContent(string               yCurContent, MimeHeadersCollection yHeaders)
        {
            return DecodeContent(yCurContent, yHeaders.Mime.ContentType.CharsetEncoding, yHeaders.Mime.ContentTransferEncoding.TransferEncoding);
        }
    
        /// <summary>
        /// Base64 text is decoded to bytes and read with the given charset; quoted-printable is
        /// decoded by RFC1521 with that charset; any other transfer encoding returns the text
        /// unchanged. Convert.FromBase64String skips whitespace such as line breaks and throws
        /// FormatException on invalid input.
        /// </summary>
        public static string DecodeContent(string yCurContent, Encoding yCharsetEncoding, ContentTransferEncodingType yTransferEncoding)
        {
            string tmpContent     = yCurContent;
            if (yTransferEncoding == ContentTransferEncodingType.Base64)
            {
                byte[] tmpDecodedBytes = Convert.FromBase64String(tmpContent);
                tmpContent             = yCharsetEncoding.GetString(tmpDecodedBytes);
            }
            else if (yTransferEncoding == ContentTransferEncodingType.QuotedPrintable)
            {
                tmpContent = RFC1521.DecodeQuotedPrintable(tmpContent, yCharsetEncoding);
            }
            return tmpContent;
        }
    }
}
