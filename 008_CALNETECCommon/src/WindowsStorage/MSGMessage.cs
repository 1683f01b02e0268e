/*
 * Reads an Outlook MSG file (an OLE compound storage) into a message object that exposes its MAPI
 * properties as typed values. The message can be built from a file path, a stream or a nested
 * storage. LoadContentFromStorage walks its sub-storages and sorts them into recipients, plain
 * attachments and embedded messages. Embedded messages become child MSGMessage objects that point
 * back through parentMessage, so a message forms a tree. Dispose tears that tree down from the
 * top. BodyHTML falls back to rebuilding HTML from the decompressed RTF body when no separate HTML
 * property exists, using a small RTF scanner built from HtmlFromRtf, SkipToLevelEnd, PeformMatch
 * and ReadInt.
 */
namespace CALNETEC.Common.WindowsStorage
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices.ComTypes;
    using System.Text;

    using CALNETEC.Common.WindowsStorage.Native.NativeStorage;

    [Serializable]
    public sealed class MSGMessage : MSGStorage
    {
        #region Felder
        /// <summary>
        /// Recipient objects built from each sub-storage whose name starts with
        /// RECIP_STORAGE_PREFIX; this message disposes them in Dispose.
        /// </summary>
        private List<MSGRecipient> _recipients = new List<MSGRecipient>();
        /// <summary>
        /// Attachments that are not embedded messages; attachments holding an embedded message go
        /// to _messages instead.
        /// </summary>
        private List<MSGAttachment> _attachments = new List<MSGAttachment>();
        /// <summary>
        /// Child messages built from embedded-message attachments; each one carries its own
        /// recipient, attachment and message lists.
        /// </summary>
        private List<MSGMessage> _messages = new List<MSGMessage>();
        #endregion

        #region Konstruktor/Destruktor
        /// <summary>
        /// Erzeugt eine neue Instanz der <see cref="MSGMessage"/> Klasse.
        /// </summary>
        /// <param name="yFilepath">Der voll qualifizierte Pfad zur MSG/MAP-Datei.</param>
        public MSGMessage(String yFilepath) : base(yFilepath)
        {
        }

        /// <summary>
        /// Erzeugt eine neue Instanz der <see cref="MSGMessage"/> Klasse.
        /// </summary>
        /// <param name="yStorageStream">Ein Storage-Stream (optimal aus einem Exchange-Proxy Stream).</param>
        public MSGMessage(System.IO.Stream yStorageStream) : base(yStorageStream)
        {
        }

        /// <summary>
        /// Erzeugt eine neue Instanz der <see cref="MSGMessage"/> Klasse.
        /// </summary>
        /// <param name="storage">Das IStorage-Objekt, welches als Dateneintragsquelle dienen soll.</param>
        private MSGMessage(IStorage storage, Guid yParentStgClsID) : base(storage, yParentStgClsID)
        {
            // Diese Item-Typen haben einen 32 Byte großen Eigenschaftenheader (vor
            // den Properties muss im Storage ein Header mit der Größe 32 untergebracht werden,
            // ansonsten Fehler in diesem Offset!)
            propHeaderSize = 32;
        }
        #endregion

        #region IDisposable Support
        // Die Dispose-Methode muss überschrieben werden
        protected override void Dispose(Boolean yInDispose)
        {
            // Dispose in der Oberklasse ausführen
            base.Dispose(yInDispose);

            // Jetzt die Listen mit den entsprechenden Objekten behandeln
            if (_recipients != null && _recipients.Count > 0)
            {
                // Children are disposed after the base class has run Dispose, and each child
                // message disposes its own lists, so the whole tree is released from the top.
                foreach (MSGRecipient itm in _recipients)
                {
                    itm.Dispose();
                }
                // Clearing drops the references, so a second Dispose call finds Count == 0 and
                // skips the loop.
                _recipients.Clear();
            }

            // The same dispose-then-clear pattern is used for attachments and embedded messages.
            if (_attachments != null && _attachments.Count > 0)
            {
                foreach (MSGAttachment itm in _attachments)
                {
                    itm.Dispose();
                }
                _attachments.Clear();
            }

            if (_messages != null && _messages.Count > 0)
            {
                foreach (MSGMessage itm in _messages)
                {
                    itm.Dispose();
                }
                _messages.Clear();
            }
        }
        #endregion

        #region Eigenschaften
        #region Dokumentstruktur
        /// <summary>
        /// The live internal list is returned, so items a caller adds or removes here are also the
        /// ones Dispose will handle.
        /// </summary>
        public List<MSGRecipient> Recipients
        {
            get { return _recipients; }
        }

        public List<MSGAttachment> Attachments
        {
            get { return _attachments; }
        }

        public List<MSGMessage> Messages
        {
            get { return _messages; }
        }

        /// <summary>
        /// Muss das Dokument als Report bezeichnet werden wird der Status zurückgemeldet.
        /// </summary>
        public MSGReportMessageType ReportType
        {
            // The first matching check wins, in the order delivery, non-delivery, non-read, read,
            // relayed. A report class that matches none of them gives Undefiniert, and a class
            // that is not a report at all gives NonReport.
            get
            {
                if (IsReportMessage)
                {
                    if (IsReportDeliveryReport)
                    {
                        return MSGReportMessageType.DeliveryReport;
                    }
                    else if (IsReportNonDeliveryReport)
                    {
                        return MSGReportMessageType.NonDeliveryReport;
                    }
                    else if (IsReportNonReadReport)
                    {
                        return MSGReportMessageType.NonReadReport;
                    }
                    else if (IsReportReadReport)
                    {
                        return MSGReportMessageType.ReadReport;
                    }
                    else if (IsReportRelayedDeliveryReport)
                    {
                        return MSGReportMessageType.RelayedReport;
                    }
                    else
                    {
                        return MSGReportMessageType.Undefiniert;
                    }
                }
                else
                {
                    return MSGReportMessageType.NonReport;
                }
            }
        }

        /// <summary>
        /// Überprüft, ob der Item-Typ ein Report-Mail Dokument ist.
        /// </summary>
        public bool IsReportMessage
        {
            get
            {
                // The comparison ignores case because the class is upper-cased first, so
                // "Report.IPM.Note.NDR" is accepted. Each IsReport* property below also requires
                // this prefix.
                return this.MAPIClass.ToUpperInvariant().StartsWith("REPORT.IPM.");
            }
        }

        /// <summary>
        /// Überprüft, ob der Item-Typ ein Report-Mail "Non Delivery Report - Zustellung nicht möglich" Dokument ist.
        /// </summary>
        public bool IsReportNonDeliveryReport
        {
            get
            {
                // Example: "REPORT.IPM.Note.NDR" becomes "REPORT.IPM.NOTE.NDR", which ends with
                // ".NDR", so the result is true.
                return IsReportMessage && this.MAPIClass.ToUpperInvariant().EndsWith(".NDR");
            }
        }

        /// <summary>
        /// Überprüft, ob der Item-Typ ein Report-Mail "Delivery Report - Zugestellt" Dokument ist.
        /// </summary>
        public bool IsReportDeliveryReport
        {
            get
            {
                return IsReportMessage && this.MAPIClass.ToUpperInvariant().EndsWith(".DR");
            }
        }

        /// <summary>
        /// Überprüft, ob der Item-Typ ein Report-Mail "Relayed Delivery Report" Dokument ist.
        /// </summary>
        public bool IsReportRelayedDeliveryReport
        {
            get
            {
                return IsReportMessage && this.MAPIClass.ToUpperInvariant().EndsWith(".RELAYED.DR");
            }
        }

        /// <summary>
        /// Überprüft, ob der Item-Typ ein Report-Mail Dokument "Delivery Report - Gelesen" ist.
        /// </summary>
        public bool IsReportReadReport
        {
            get
            {
                // ".IPNRN" and ".IPNNRN" do not overlap as suffixes, so a class can match only one
                // of the read and non-read checks.
                return IsReportMessage && this.MAPIClass.ToUpperInvariant().EndsWith(".IPNRN");
            }
        }

        /// <summary>
        /// Überprüft, ob der Item-Typ ein Report-Mail Dokument "Delivery Report - Ungelesen" ist.
        /// </summary>
        public bool IsReportNonReadReport
        {
            get
            {
                return IsReportMessage && this.MAPIClass.ToUpperInvariant().EndsWith(".IPNNRN");
            }
        }
        #endregion

        #region Header Daten
        /// <summary>
        /// The properties from here on are thin wrappers, each reading a single MAPI string
        /// property from the storage through GetMapiPropertyString.
        /// </summary>
        public String MessageID
        {
            get
            {
                return this.GetMapiPropertyString(PR_INTERNET_MESSAGE_ID);
            }
        }

        public String MAPIClass
        {
            get
            {
                return this.GetMapiPropertyString(PR_MESSAGE_CLASS);
            }
        }

        public bool HasMessageTransportHeaders
        {
            get
            {
                // Versucht mal, ob in PR_TRANSPORT_MESSAGE_HEADERS auch was gefunden wird
                // und diese Eintragung auch nicht leer ist.
                return !StringHelpers.IsNullOrEmptyTrimmed(this.MessageTransportHeaders.Replace("\r\n", "").Replace("\r", "").Replace("\n", ""));
            }
        }

        public String MessageTransportHeaders
        {
            get
            {
                return this.GetMapiPropertyString(PR_TRANSPORT_MESSAGE_HEADERS);
            }
        }

        public String ReportTag
        {
            get
            {
                return this.GetMapiPropertyString(PR_REPORT_TAG);
            }
        }

        public String ReportText
        {
            get
            {
                return this.GetMapiPropertyString(PR_REPORT_TEXT);
            }
        }

        public String ReportInternetReferences
        {
            get
            {
                return this.GetMapiPropertyString(PR_INTERNET_REFERENCES);
            }

        }

        public String ReportInReplyToID
        {
            get
            {
                return this.GetMapiPropertyString(PR_IN_REPLY_TO_ID);
            }
        }

        public String ReportReturnPath
        {
            get
            {
                return this.GetMapiPropertyString(PR_INTERNET_RETURN_PATH);
            }
        }

        public String NormalizedSubject
        {
            get
            {
                return this.GetMapiPropertyString(PR_NORMALIZED_SUBJECT);
            }
        }

        public String ConversationTopic
        {
            get
            {
                return this.GetMapiPropertyString(PR_CONVERSATION_TOPIC);
            }
        }

        public String SearchKey
        {
            get
            {
                return this.GetMapiPropertyString(PR_SEARCH_KEY);
            }
        }

        public String From
        {
            get
            {
                return this.GetMapiPropertyString(PR_SENDER_NAME);
            }
        }

        public String FromEMail
        {
            get
            {
                return this.GetMapiPropertyString(PR_SENDER_EMAIL);
            }
        }

        public String FromAddressType
        {
            get
            {
                // The address type is upper-cased so callers can compare it directly, for example
                // "smtp" becomes "SMTP".
                return this.GetMapiPropertyString(PR_SENDER_ADDRESSTYPE).ToUpperInvariant();
            }
        }

        public String FromRepresenting
        {
            get
            {
                return this.GetMapiPropertyString(PR_SENT_REPRESENTING_NAME);
            }
        }

        public String FromRepresentingEMail
        {
            get
            {
                return this.GetMapiPropertyString(PR_SENT_REPRESENTING_EMAIL_ADDRESS);
            }
        }

        public String FromRepresentingAdressType
        {
            get
            {
                // Upper-cased the same way as FromAddressType.
                return this.GetMapiPropertyString(PR_SENT_REPRESENTING_ADDRESS_TYPE).ToUpperInvariant();
            }
        }

        /// <summary>
        /// Each date property below reads one MAPI time property through GetMapiPropertyDateTime;
        /// what an absent property yields is decided there.
        /// </summary>
        public DateTime MessageDeliveryTime
        {
            get
            {
                return this.GetMapiPropertyDateTime(PR_MESSAGE_DELIVERY_TIME);
            }
        }

        public DateTime MessageCreationTime
        {
            get
            {
                return this.GetMapiPropertyDateTime(PR_CREATION_TIME);
            }
        }

        public DateTime MessageArchiveDate
        {
            get
            {
                return this.GetMapiPropertyDateTime(PR_MESSAGE_ARCHIVE_DATE);
            }
        }

        public DateTime MessageOriginalDeliveryTime
        {
            get
            {
                return this.GetMapiPropertyDateTime(PR_MESSAGE_ORIGINAL_DELIVERY_TIME);
            }
        }

        public DateTime MessageDeferredDeliveryTime
        {
            get
            {
                return this.GetMapiPropertyDateTime(PR_MESSAGE_DEFERRED_DELIVERY_TIME);
            }
        }

        public DateTime MessageDeferredSendTime
        {
            get
            {
                return this.GetMapiPropertyDateTime(PR_MESSAGE_DEFERRED_SEND_TIME);
            }
        }

        public DateTime MessageExpiryDate
        {
            get
            {
                return this.GetMapiPropertyDateTime(PR_MESSAGE_EXPIRY_DATE);
            }
        }

        public DateTime MessageOriginalSubmitTime
        {
            get
            {
                return this.GetMapiPropertyDateTime(PR_MESSAGE_ORIGINAL_SUBMIT_TIME);
            }
        }

        public DateTime MessageProviderSubmitTime
        {
            get
            {
                return this.GetMapiPropertyDateTime(PR_MESSAGE_PROVIDER_SUBMIT_TIME);
            }
        }

        public DateTime MessageReplyTime
        {
            get
            {
                return this.GetMapiPropertyDateTime(PR_MESSAGE_REPLY_TIME);
            }
        }

        public DateTime MessageRetentionDate
        {
            get
            {
                return this.GetMapiPropertyDateTime(PR_MESSAGE_RETENTION_DATE);
            }
        }

        public DateTime MessageLastModificationTime
        {
            get
            {
                return this.GetMapiPropertyDateTime(PR_LAST_MODIFICATION_TIME);
            }
        }

        public DateTime MessageSubmitTime
        {
            get
            {
                return this.GetMapiPropertyDateTime(PR_MESSAGE_CLIENT_SUBMIT_TIME);
            }
        }
        #endregion

        #region Messageinhalt
        public String Subject
        {
            get
            {
                return this.GetMapiPropertyString(PR_SUBJECT);
            }
        }

        /// <summary>
        /// Der Textkörper der Nachricht.
        /// </summary>
        public String BodyText
        {
            get
            {
                return this.GetMapiPropertyString(PR_BODY);
            }
        }

        public String BodyHTML
        {
            get
            {
                // Versucht HTML-Body auszulesen
                Encoding enc;
                // PR_HTML can come back as a string or as raw bytes. The out encoding is not used
                // here, because byte data is decoded through BodyHTMLEncoding further down.
                Object htmlobj = this.GetMapiProperty(PR_HTML, null, out enc);

                if (htmlobj is string)
                {
                    // A string value is already decoded, so it is returned unchanged.
                    return (string)htmlobj;
                }

                byte[] htmlbytes = null;
                if (htmlobj != null)
                {
                    htmlbytes = (byte[])htmlobj;
                }

                // Null and zero-length HTML data are treated the same way: both fall back to the
                // RTF body.
                if (htmlbytes == null || htmlbytes.Length == 0)
                {
                    // keine eigenstaendigen HTML-Daten vorhanden!
                    // => checkt, ob im Nachrichtenbody HTML vorliegt
                    string rtfBody = this.BodyRTF;
                    // BodyRTF returns "" rather than null when no compressed RTF exists, which is
                    // why the test compares with "".
                    if (rtfBody != "")
                    {
                        // Only RTF carrying the \fromhtml marker holds HTML encapsulated in it.
                        // Other RTF is not converted, and the result is null.
                        if (this.IsHtmlEmbeddedInRtf(rtfBody))   // testet aus Body, ob 'fromhtml' Header vorliegt
                        {
                            // Versucht aus RTF zu extrahieren
                            return this.HtmlFromRtf(rtfBody);
                        }
                    }
                    // No HTML property and no HTML-derived RTF, so there is no HTML body.
                    return null;
                }
                else
                {
                    // BodyHTMLEncoding reads PR_HTML a second time and works out the character set
                    // from the same bytes. If it gives null, UnserEncoding is used instead.
                    Encoding htmlEncoding = this.BodyHTMLEncoding;
                    if (htmlEncoding == null)
                        htmlEncoding = StringHelpers.UnserEncoding;
                    return htmlEncoding.GetString(htmlbytes);
                }
            }
        }

        public Encoding BodyHTMLEncoding
        {
            get
            {
                // versucht, die Encoding-Informationen aus der PR_HTML - Property auszulesen
                Encoding enc;
                // This mirrors the branches of BodyHTML, so for every case the encoding matches
                // the text BodyHTML returns.
                Object htmlobj = this.GetMapiProperty(PR_HTML, null, out enc);

                if (htmlobj is string)
                {
                    // For string data the encoding that GetMapiProperty reported through its out
                    // parameter is passed on.
                    return enc;
                }

                byte[] htmlbytes = null;
                if (htmlobj != null)
                {
                    htmlbytes = (byte[])htmlobj;
                }

                if (htmlbytes == null || htmlbytes.Length == 0)
                {
                    // keine eigenstaendigen HTML-Daten vorhanden!
                    // => checkt, ob im Nachrichtenbody HTML vorliegt
                    string rtfBody = this.BodyRTF;
                    if (rtfBody != "")
                    {
                        if (this.IsHtmlEmbeddedInRtf(rtfBody))   // testet aus Body, ob 'fromhtml' Header vorliegt
                        {
                            // HTML-Eingebettet in RTF, wir gehen von derselben Encoding wie beim RTF aus (UnserEncoding)
                            return StringHelpers.UnserEncoding;
                        }
                    }
                    // null here means there is no HTML body at all, and BodyHTML then returns null
                    // as well.
                    return null;
                }
                else
                {
                    // die Encoding muss aus dem auslesbaren HTML ermittelt werden!
                    return FileHelper.DetectEncodingFromHtmlString(Encoding.ASCII.GetString(htmlbytes), StringHelpers.UnserEncoding);
                }
            }
        }

        public MSGNativeBodyFormat NativeBodyTyp
        {
            get
            {
                // A missing property reads as the default 0, which falls through to Unbekannt, as
                // does any value outside 1 to 3.
                Int32 bodyTyp = this.GetMapiPropertyInt32(PR_NATIVE_BODY_INFO, 0);
                switch (bodyTyp)
                {
                    case 1:
                        return MSGNativeBodyFormat.PlainText;
                    case 2:
                        return MSGNativeBodyFormat.RTFText;
                    case 3:
                        return MSGNativeBodyFormat.HTMLText;
                    default:
                        return MSGNativeBodyFormat.Unbekannt;
                }
            }
        }

        public XMLBoolean BodyRTFIsInSync
        {
            get
            {
                // The tri-state XMLBoolean presumably allows an absent property to be reported
                // separately from true and false.
                return this.GetMapiPropertyBoolean(PR_RTF_IN_SYNC);
            }
        }

        public String BodyRTF
        {
            get
            {
                Boolean isBodyRTFExisting;
                
                // The existence flag is discarded, so callers of BodyRTF cannot tell a missing RTF
                // body from an empty one; both give "".
                return this.GetBodyRTF(out isBodyRTFExisting);
            }
        }

        public String GetBodyRTF(out bool yBodyRTFExists)
        {
            // The flag stays false unless decompressed RTF bytes are obtained.
            yBodyRTFExists = false;
            byte[] dat = this.BodyRTFBytes;
            if (dat != null)
            {
                yBodyRTFExists = true;
                // The decompressed RTF is decoded with UnserEncoding; BodyHTMLEncoding assumes
                // this same encoding for HTML embedded in RTF.
                return StringHelpers.UnserEncoding.GetString(dat);
            }
            return "";
        }

        public byte[] BodyRTFBytes
        {
            get
            {
                byte[] dat = this.GetMapiPropertyBytes(PR_RTF_COMPRESSED);
                // A missing or empty PR_RTF_COMPRESSED property gives null, so the decompressor is
                // never called with empty input.
                if (dat == null || dat.Length == 0)
                {
                    return null;
                }
                // Zu dekomprimieren, gibt reinen RTF-Text zurück
                dat = CLZF.decompressRTF(dat);
                return dat;
            }
        }
        #endregion

        #region Sonstige Daten
        public XMLBoolean IsMesssageToMe
        {
            get
            {
                return this.GetMapiPropertyBoolean(PR_MESSAGE_TO_ME);
            }
        }

        public byte[] ReplyRecipientEntries
        {
            get
            {
                // A missing property gives an empty array rather than null, so callers can read
                // Length without a null check.
                byte[] dat = this.GetMapiPropertyBytes(PR_REPLY_RECIPIENT_ENTRIES);
                if (dat == null)
                {
                    dat = new byte[0];
                }
                return dat;
            }
        }
        #endregion
        #endregion

        #region eigene Methoden
        internal override void LoadContentFromStorage(IStorage yStorage)
        {
            // Lädt die eigenen primären Stream-Daten
            base.LoadContentFromStorage(yStorage);

            foreach (STATSTG st in this.subStorageStatistics.Values)
            {
                // Each sub-storage is opened with STGM_SHARE_EXCLUSIVE and registered through
                // AddReleaseItem at once, so it is tracked for release whichever branch handles
                // it.
                IStorage storage = yStorage.OpenStorage(st.pwcsName, IntPtr.Zero, STGM.STGM_SHARE_EXCLUSIVE, IntPtr.Zero, 0);
                AddReleaseItem(storage);

                // Sub-storages are sorted by name prefix: recipients, attachments, the
                // named-property mapping, and anything else.
                if (st.pwcsName.StartsWith(MSGStorage.RECIP_STORAGE_PREFIX))
                {
                    MSGRecipient recipMSGfile = new MSGRecipient(storage);
                    this._recipients.Add(recipMSGfile);
                }
                else if (st.pwcsName.StartsWith(MSGStorage.ATTACH_STORAGE_PREFIX))
                {
                    // LoadAttachmentStorage decides whether the attachment is kept as a plain
                    // attachment or as an embedded message.
                    this.LoadAttachmentStorage(storage);
                }
                else if (st.pwcsName.StartsWith(MSGStorage.NAMEID_STORAGE))
                {
                    // NameIdMapping-Storrage wird an der Stelle nicht benötigt!
                    ReleaseReleaseItem(storage);
                }
                else
                {
                    // Fehlerbehandlung: Ein unbekannter Storage!
                    DebugLogI.WriteLine("MSGMessage: Unbekannter SubStg \"{0}\"!", st.pwcsName);
                    // Unknown sub-storages are logged and released at once rather than kept open.
                    ReleaseReleaseItem(storage);
                }
            }
        }

        private void LoadAttachmentStorage(IStorage yStorage)
        {
            // The attachment wrapper is always built first so its PR_ATTACH_METHOD can be read.
            MSGAttachment atchMSGfile = new MSGAttachment(yStorage);

            Int32 attInt;

            // Stream-Methode checken: akzeptiert Type 5 = Embedded Message (Level 2 = Recipient := Attachment, Level 3 = Attachment := Message)
            attInt = atchMSGfile.GetMapiPropertyInt32(PR_ATTACH_METHOD, 0);
            // Only ATTACH_EMBEDDED_MSG attachments become child messages; any other method,
            // including a missing property read as 0, is stored as a plain attachment.
            if (attInt == (Int32)MSGAttachMethod.ATTACH_EMBEDDED_MSG)
            {

                // For embedded messages PR_ATTACH_DATA holds a nested storage, which is cast to
                // IStorage with "as".
                Object obj = atchMSGfile.GetMapiProperty(PR_ATTACH_DATA, null);
                IStorage storage = obj as IStorage;
                // The class ID of this message's storage is handed to the child as its parent
                // storage class ID.
                Guid yParentStgClsID = _storageStats.clsid;

                // The private constructor sets propHeaderSize to 32, and that value is replaced
                // with 24 right below.
                MSGMessage atchMessagesMSGfile = new MSGMessage(storage, yParentStgClsID);
                if (atchMessagesMSGfile != null)
                {
                    // The back reference lets the child reach its parent message.
                    atchMessagesMSGfile.parentMessage = this;
                    atchMessagesMSGfile.propHeaderSize = 24;     // Embedded Message hat 24 Bytes Header Platz
                    _messages.Add(atchMessagesMSGfile);
                    // The return means the child message is added to _messages only, and its
                    // attachment wrapper is not added to _attachments.
                    return;
                }
            }

            // Reached for every attachment method other than embedded message.
            _attachments.Add(atchMSGfile);
        }

        private bool IsHtmlEmbeddedInRtf(String yRTFBody)
        {
            // Only the presence of the \fromhtml control word is tested; its position and any
            // parameters are ignored.
            return yRTFBody.Contains(@"\fromhtml");
        }

        /// <summary>
        /// Compares yGesucht with the text at yOffset and moves yOffset past it only on a match, so
        /// a failed test leaves the offset unchanged for the next candidate. Example: "\pard" with
        /// the offset on 'p' matches "pard" and advances by 4.
        /// </summary>
        private bool PeformMatch(String yText, String yGesucht, ref int yOffset)
        {
            // The length check keeps Substring inside the string when the text ends before the
            // candidate word would.
            if (yText.Length >= yGesucht.Length + yOffset)
            {
                if (yText.Substring(yOffset, yGesucht.Length) == yGesucht)
                {
                    yOffset += yGesucht.Length;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Example: for "htmltag84 &lt;p&gt;" with the offset on '8', it returns 84 and leaves the
        /// offset on '&lt;'. The single space after the number counts as the RTF delimiter and is
        /// consumed.
        /// </summary>
        private int ReadInt(String yText, ref int yOffset)
        {
            // liest einen Integer-Wert am Offset im String als Ganzzahl aus, weiterrücken erfolgt automatisch
            int number = 0;
            // Reading stops at the first non-digit; with no digits at the offset, 0 is returned
            // and the offset does not move.
            while (yText[yOffset] >= '0' && yText[yOffset] <= '9')
            {
                number = number * 10 + (yText[yOffset] - '0');
                yOffset++;
            }
            // wenn Wert rechts einer Zahl (noch vor Abschluss der Zahl) ein Space ist, diesen auch gleich ignorieren
            if (yText[yOffset] == ' ')
            {
                yOffset++;
            }
            return number;
        }

        /// <summary>
        /// Moves yOffset just past the '}' that closes the group open at the current yLevel, first
        /// skipping any nested groups, and lowers yLevel by one. It returns false when no closing
        /// brace is left.
        /// </summary>
        private bool SkipToLevelEnd(String yText, ref int yLevel, ref int yOffset)
        {
	        int searchLevel = yLevel;
	        // Example: level 2, text "a{b}c}", offset 0. The '{' at 1 comes before the '}' at 3,
	        // so the offset moves to 2, the level becomes 3 and the recursion consumes "}" at 3
	        // back to level 2. The loop then finds '}' at 5, sets the offset to 6 and returns true
	        // at level 1.
	        while (yLevel >= searchLevel)
            {
		        int nodepos = yText.IndexOf('{', yOffset);
		        int levelupos = yText.IndexOf('}', yOffset);
                // When no '{' is left, nodepos is -1 and this branch is skipped. When no '}' is
                // left, levelupos is -1, the comparison fails, and the next branch ends the
                // search.
                if (nodepos >= 0 && nodepos < levelupos)
                {
                    // Found a new node, increase level, set new pos in string
			        yOffset = nodepos + 1;
			        yLevel++;
                    // The recursive call brings yLevel back to the value it had before the
                    // increment, so the loop keeps searching at the original level.
                    SkipToLevelEnd(yText, ref yLevel, ref yOffset);
                    continue;
                }
                else if (levelupos < 0)
                {
                    // Nothing found - abort
                    break;
                }

		        yOffset = levelupos + 1;
		        yLevel--;
		        return true;
            }
	        return false;
        }

        /// <summary>
        /// Rebuilds HTML from RTF that encapsulates it. Text and \htmltag content is copied;
        /// \mhtmltag groups, \htmlrtf sections and \pntext groups are skipped; and a few paragraph
        /// and tab control words become line breaks and tabs. Escaped braces and hex escapes are
        /// turned into characters.
        /// </summary>
        private string HtmlFromRtf(String yRTFBody)
        {
            StringBuilder html = new StringBuilder();
            int len = yRTFBody.Length;

            // Scanning starts at the first \htmltag group, so the RTF header and font tables
            // before it are not copied at all.
            int pos = yRTFBody.IndexOf(@"{\*\htmltag");
            if (pos < 0)
            {
                return null;
            }
            int level = 0;

            // level tracks brace depth so that SkipToLevelEnd can find the end of the group being
            // skipped.
            while (pos < len)
            {
                char c = yRTFBody[pos];

                // Unescaped braces only delimit groups and are never copied to the HTML.
                if (c == '{')
                {
                    level++;
		            pos++;
                }
                else if (c == '}')
                {
		            pos++;
		            level--;
                }
                else if (c == '\r' || c == '\n')
                {
		            pos++;
                }
	            else if (c == '\\')
		        {
		            pos++;
		            // Escaped braces are literal characters, so they are copied, yet they still
		            // change level here.
		            if (yRTFBody[pos] == '{')
                    {
			            html.Append('{');
			            pos++;
			            level++;
                    }
                    else if (yRTFBody[pos] == '}')
                    {
			            html.Append('}');
			            pos++;
			            level--;
                    }
                    else if (yRTFBody[pos] == '\'')
                    {
			            pos++;
			            // \' is followed by one byte in two hex digits, which becomes a numeric
			            // character reference. For example, \'e4 gives "&#228;".
			            int ch = System.Convert.ToInt32(yRTFBody.Substring(pos, 2), 16);
			            html.AppendFormat("&#{0};", ch);
			            pos+=2;
                    }
                    else if (this.PeformMatch(yRTFBody, @"*\mhtmltag", ref pos))
                    {
                        // The tag number is read and ignored. The rest of the enclosing group is
                        // then skipped, so its content never reaches the HTML.
                        ReadInt(yRTFBody, ref pos);
                        if (!SkipToLevelEnd(yRTFBody, ref level, ref pos))
                        {
                            // An unclosed \mhtmltag group ends the conversion with the HTML
                            // collected so far.
                            break;
                        }
                    }
                    else if (this.PeformMatch(yRTFBody, @"*\htmltag", ref pos))        // plain HTML code
                    {
                        // Only the tag number is dropped; the HTML text that follows in the group
                        // is copied by the plain-character branch.
                        ReadInt(yRTFBody, ref pos);
                    }
                    else if (this.PeformMatch(yRTFBody, "pard", ref pos))
                    {
                        html.Append("\r\n");
                    }
                    else if (this.PeformMatch(yRTFBody, "plain", ref pos))
	                {
	                }
                    else if (this.PeformMatch(yRTFBody, "intbl", ref pos))
	                {
	                }
	                else if (this.PeformMatch(yRTFBody, "par", ref pos))
	                {
		                html.Append("\r\n");
	                }
                    else if (this.PeformMatch(yRTFBody, "tab", ref pos))
	                {
		                html.Append("\t");
	                }
                    else if (this.PeformMatch(yRTFBody, "li", ref pos))
	                {
                        ReadInt(yRTFBody, ref pos);
	                }
                    else if (this.PeformMatch(yRTFBody, "fi-", ref pos))
	                {
                        ReadInt(yRTFBody, ref pos);
	                }
	                else if (this.PeformMatch(yRTFBody, "sb", ref pos))
	                {
                        ReadInt(yRTFBody, ref pos);
	                }
	                else if (this.PeformMatch(yRTFBody, "pntext", ref pos))
	                {
		                // The rest of a \pntext group is skipped, so the list-number text it holds
		                // is not copied into the HTML.
		                SkipToLevelEnd(yRTFBody, ref level, ref pos);
	                }
                    else if (this.PeformMatch(yRTFBody, "htmlrtf", ref pos))
                    {
                        // Search next \htmlrtf0 and continue parsing afterwards
                        pos = yRTFBody.IndexOf(@"\htmlrtf0", pos);
                        if (pos < 0)
                        {
                            // Without a closing \htmlrtf0, pos is -1 here, so the check after the
                            // loop returns null for the whole conversion.
                            break;
                        }
                        // 9 is the length of "\htmlrtf0", so scanning continues right after it.
                        pos += 9;
                    }
                    else
		            {
			            // Any other control word is copied back with its backslash, and its
			            // remaining letters come through the plain-character branch.
			            html.Append('\\');
			            html.Append(yRTFBody[pos]);
			            pos++;
		            }
		        }
                else
                {
                    html.Append(c);
		            pos++;
                }
            }
            // pos is negative only after the \htmlrtf branch failed to find its end marker.
            if (pos < 0)
            {
                return null;
            }
            return html.ToString();
        }
        #endregion
    }
}
