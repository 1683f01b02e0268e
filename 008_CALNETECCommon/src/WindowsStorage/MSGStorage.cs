/*
 * Reads MAPI properties from an Outlook .msg compound file and can write such a storage back out
 * as a standalone file. The file can be opened from a path, from a stream copied into memory, or
 * from a sub-storage of another message. Every constructor ends in LoadStorage, which records the
 * STATSTG of each direct stream and sub-storage by name. The property getters check these
 * dictionaries to pick a "__substg1.0_" stream named by property id and type, or an object
 * sub-storage, and otherwise scan the fixed 16-byte entries of the properties stream. Sub-storages
 * opened for PT_OBJECT properties are kept in a release list and freed by Dispose, together with
 * the root storage and lock bytes when this instance opened them.
 */
namespace CALNETEC.Common.WindowsStorage
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;
    using System.Text;

    using CALNETEC.Common.WindowsStorage.Native.NativeStorage;

    /// <summary>
    /// Basis der Outlook-MSG-Objekte: ein Compound-File-Storage (Datei, Stream oder Unter-Storage), dessen
    /// MAPI-Properties aus den "__substg1.0_"-Streams bzw. dem Property-Stream gelesen werden.
    /// </summary>
    [Serializable]
    public abstract class MSGStorage : IDisposable
    {
        #region Konstanten
        public const String PROPERTIES_STREAM = "__properties_version1.0";
        public const String RECIP_STORAGE_PREFIX = "__recip_version1.0_";
        public const String ATTACH_STORAGE_PREFIX = "__attach_version1.0_";
        /// <summary>
        /// Each property stream is named with this prefix, four hex digits of the id and four of
        /// the type; for example, PR_BODY as 8-bit text is "__substg1.0_1000001E".
        /// </summary>
        public const String SUBSTG_PREFIX = "__substg1.0_";
        /// <summary>
        /// For an embedded message, Save copies this storage from the topmost message into the new
        /// file.
        /// </summary>
        public const String NAMEID_STORAGE = "__nameid_version1.0";

        /// <summary>
        /// Größe des Property-Stream-Headers: 32 Bytes bei der obersten Nachricht, 24 bei eingebetteten
        /// Nachrichten, 8 bei Empfängern und Anhängen.
        /// </summary>
        private const int PROPERTIES_STREAM_HEADER_TOP = 32;
        /// <summary>
        /// Applied by the constructor that wraps a sub-storage; MSGRecipient also sets this value
        /// after opening from a stream.
        /// </summary>
        private const int PROPERTIES_STREAM_HEADER_ATTACH_OR_RECIP = 8;

        // Property-Typen (die unteren 16 Bit eines Property-Tags)
        private const ushort PT_SHORT = 0x0002;
        private const ushort PT_LONG = 0x0003;
        private const ushort PT_BOOLEAN = 0x000B;
        private const ushort PT_OBJECT = 0x000D;
        private const ushort PT_I8 = 0x0014;
        /// <summary>
        /// PT_STRING8, PT_UNICODE and PT_BINARY are each read from their own substg stream, while
        /// PT_OBJECT names a sub-storage; the other types come from the properties stream.
        /// </summary>
        private const ushort PT_STRING8 = 0x001E;
        private const ushort PT_UNICODE = 0x001F;
        /// <summary>
        /// Stored as a 64-bit FILETIME and converted to local time when read.
        /// </summary>
        private const ushort PT_SYSTIME = 0x0040;
        private const ushort PT_BINARY = 0x0102;

        // Property-Identifier (die oberen 16 Bit eines Property-Tags)
        protected const ushort PR_MESSAGE_CLASS = 0x001A;
        protected const ushort PR_MESSAGE_DEFERRED_DELIVERY_TIME = 0x000F;
        protected const ushort PR_MESSAGE_EXPIRY_DATE = 0x0015;
        protected const ushort PR_MESSAGE_REPLY_TIME = 0x0030;
        protected const ushort PR_REPORT_TAG = 0x0031;
        protected const ushort PR_SUBJECT = 0x0037;
        protected const ushort PR_MESSAGE_CLIENT_SUBMIT_TIME = 0x0039;
        protected const ushort PR_SENT_REPRESENTING_NAME = 0x0042;
        protected const ushort PR_MESSAGE_PROVIDER_SUBMIT_TIME = 0x0048;
        protected const ushort PR_MESSAGE_ORIGINAL_SUBMIT_TIME = 0x004E;
        protected const ushort PR_REPLY_RECIPIENT_ENTRIES = 0x004F;
        protected const ushort PR_MESSAGE_ORIGINAL_DELIVERY_TIME = 0x0055;
        protected const ushort PR_MESSAGE_TO_ME = 0x0057;
        protected const ushort PR_SENT_REPRESENTING_ADDRESS_TYPE = 0x0064;
        protected const ushort PR_SENT_REPRESENTING_EMAIL_ADDRESS = 0x0065;
        protected const ushort PR_CONVERSATION_TOPIC = 0x0070;
        protected const ushort PR_TRANSPORT_MESSAGE_HEADERS = 0x007D;
        protected const ushort PR_SENDER_NAME = 0x0C1A;
        protected const ushort PR_SENDER_ADDRESSTYPE = 0x0C1E;
        protected const ushort PR_SENDER_EMAIL = 0x0C1F;
        protected const ushort PR_MESSAGE_DELIVERY_TIME = 0x0E06;
        protected const ushort PR_NORMALIZED_SUBJECT = 0x0E1D;
        protected const ushort PR_RTF_IN_SYNC = 0x0E1F;
        protected const ushort PR_BODY = 0x1000;
        protected const ushort PR_REPORT_TEXT = 0x1001;
        /// <summary>
        /// Holds compressed RTF in the form that CLZF.decompressRTF unpacks.
        /// </summary>
        protected const ushort PR_RTF_COMPRESSED = 0x1009;
        protected const ushort PR_HTML = 0x1013;
        protected const ushort PR_NATIVE_BODY_INFO = 0x1016;
        protected const ushort PR_INTERNET_MESSAGE_ID = 0x1035;
        protected const ushort PR_INTERNET_REFERENCES = 0x1039;
        protected const ushort PR_IN_REPLY_TO_ID = 0x1042;
        protected const ushort PR_INTERNET_RETURN_PATH = 0x1046;
        protected const ushort PR_DISPLAY_NAME = 0x3001;
        protected const ushort PR_CREATION_TIME = 0x3007;
        protected const ushort PR_LAST_MODIFICATION_TIME = 0x3008;
        protected const ushort PR_SEARCH_KEY = 0x300B;
        protected const ushort PR_MESSAGE_RETENTION_DATE = 0x301C;
        protected const ushort PR_MESSAGE_ARCHIVE_DATE = 0x301F;
        protected const ushort PR_ATTACH_DATA = 0x3701;
        protected const ushort PR_ATTACH_FILENAME = 0x3704;
        protected const ushort PR_ATTACH_METHOD = 0x3705;
        protected const ushort PR_ATTACH_LONG_FILENAME = 0x3707;
        protected const ushort PR_MESSAGE_DEFERRED_SEND_TIME = 0x3FEF;
        #endregion

        #region Felder
        /// <summary>
        /// Used by all property reads and by Save; set to null by Dispose.
        /// </summary>
        private IStorage _storage;
        /// <summary>
        /// Nur bei aus einer Datei/einem Stream selbst geöffneten Storages gesetzt; Unter-Storages gibt
        /// der Eigentümer frei.
        /// </summary>
        private bool _ownsStorage;
        /// <summary>
        /// Set only by the stream constructor; it holds an in-memory copy of the stream's bytes and
        /// is released in Dispose whether or not the storage itself is owned.
        /// </summary>
        private ILockBytes _lockBytes;
        /// <summary>
        /// Holds the PT_OBJECT sub-storages opened by GetMapiProperty, released by Dispose or
        /// earlier through ReleaseReleaseItem.
        /// </summary>
        private List<object> _releaseItems = new List<object>();
        private bool _disposed;
        /// <summary>
        /// Supplied by the creator of a sub-storage; Save writes it when the storage's own class id
        /// is empty.
        /// </summary>
        private Guid _parentStgClsID = Guid.Empty;

        /// <summary>
        /// Filled by LoadStorage; its clsid decides which class Save writes.
        /// </summary>
        protected STATSTG _storageStats;
        /// <summary>
        /// Keyed by element name. Property lookups use the presence of a key to decide which stream
        /// exists, so they reflect the storage as it was enumerated at load time.
        /// </summary>
        protected Dictionary<String, STATSTG> streamStatistics = new Dictionary<String, STATSTG>();
        protected Dictionary<String, STATSTG> subStorageStatistics = new Dictionary<String, STATSTG>();
        /// <summary>
        /// Offset of the first 16-byte entry in the properties stream; it is 32 unless a
        /// constructor or subclass lowers it.
        /// </summary>
        protected int propHeaderSize = PROPERTIES_STREAM_HEADER_TOP;
        /// <summary>
        /// Die Nachricht, in die diese (eingebettete) Nachricht eingebettet ist; null bei der obersten.
        /// </summary>
        internal MSGStorage parentMessage;
        #endregion

        #region Konstruktor/Destruktor
        /// <summary>
        /// Öffnet eine MSG-Datei lesend.
        /// </summary>
        protected MSGStorage(String yFilepath)
        {
            IStorage storage;
            // The read and deny-write modes still let others read the file while it is open; a
            // failing HRESULT is thrown as the mapped .NET exception.
            int hr = NativeMethods.StgOpenStorage(yFilepath, null, STGM.STGM_READ | STGM.STGM_SHARE_DENY_WRITE, IntPtr.Zero, 0, out storage);
            if (hr != 0)
            {
                Marshal.ThrowExceptionForHR(hr);
            }
            _ownsStorage = true;
            LoadStorage(storage);
        }

        /// <summary>
        /// Öffnet den Storage aus dem Inhalt eines Streams (ab dessen aktueller Position).
        /// </summary>
        protected MSGStorage(Stream yStorageStream)
        {
            // Reads the rest of the stream into memory first, so the caller's stream is not used
            // after this point.
            _lockBytes = CreateLockBytes(yStorageStream);
            IStorage storage;
            int hr = NativeMethods.StgOpenStorageOnILockBytes(_lockBytes, null, STGM.STGM_READ | STGM.STGM_SHARE_DENY_WRITE, IntPtr.Zero, 0, out storage);
            if (hr != 0)
            {
                // Released here before throwing because Dispose never runs for an object whose
                // constructor failed.
                Marshal.ReleaseComObject(_lockBytes);
                _lockBytes = null;
                Marshal.ThrowExceptionForHR(hr);
            }
            _ownsStorage = true;
            LoadStorage(storage);
        }

        /// <summary>
        /// Baut auf einem Unter-Storage auf, den der Aufrufer offen hält und freigibt.
        /// </summary>
        internal MSGStorage(IStorage yStorage, Guid yParentStgClsID)
        {
            _parentStgClsID = yParentStgClsID;
            // The short 8-byte header is assumed for every wrapped sub-storage.
            propHeaderSize = PROPERTIES_STREAM_HEADER_ATTACH_OR_RECIP;
            LoadStorage(yStorage);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Gibt die geöffneten Unter-Storages und, falls selbst geöffnet, den Storage frei. Ein zweiter
        /// Aufruf tut nichts.
        /// </summary>
        protected virtual void Dispose(Boolean yInDispose)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;

            // Iterates a copy because ReleaseReleaseItem removes each item from the list.
            foreach (object item in _releaseItems.ToArray())
            {
                ReleaseReleaseItem(item);
            }

            if (_ownsStorage && _storage != null)
            {
                Marshal.ReleaseComObject(_storage);
            }
            // Cleared even when not owned, so later property reads cannot reach a storage whose
            // owner may already have released it.
            _storage = null;
            if (_lockBytes != null)
            {
                Marshal.ReleaseComObject(_lockBytes);
            }
            _lockBytes = null;
        }
        #endregion

        #region Storage-Prüfung
        /// <summary>
        /// True, wenn die Datei existiert und ein Compound-File-Storage ist.
        /// </summary>
        public static bool FileExistsAndIsMSGStorageFile(String yFilePath)
        {
            // StgIsStorageFile returns S_OK (0) only for a compound file, so S_FALSE and error
            // codes both yield false.
            return File.Exists(yFilePath) && NativeMethods.StgIsStorageFile(yFilePath) == 0;
        }

        /// <summary>
        /// True, wenn der Inhalt des Streams ab Position 0 ein Compound-File-Storage ist; die Position
        /// des Streams bleibt erhalten.
        /// </summary>
        public static bool StreamIsMSGStorageFileStream(Stream yStream)
        {
            // Restored in finally, so the caller's position survives even when the check throws.
            long position = yStream.Position;
            ILockBytes lockBytes = null;
            try
            {
                // Rewound so that the whole content is copied, not only the tail after the current
                // position.
                yStream.Position = 0;
                lockBytes = CreateLockBytes(yStream);
                return NativeMethods.StgIsStorageILockBytes(lockBytes) == 0;
            }
            finally
            {
                if (lockBytes != null)
                {
                    Marshal.ReleaseComObject(lockBytes);
                }
                yStream.Position = position;
            }
        }

        private static ILockBytes CreateLockBytes(Stream yStream)
        {
            byte[] content;
            using (MemoryStream mem = new MemoryStream())
            {
                // Copies from the current position to the end, which leaves the source stream
                // positioned at its end.
                yStream.CopyTo(mem);
                content = mem.ToArray();
            }

            ILockBytes lockBytes;
            // IntPtr.Zero lets the call allocate the memory, and true frees it when the lock bytes
            // are released.
            int hr = NativeMethods.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out lockBytes);
            if (hr != 0)
            {
                Marshal.ThrowExceptionForHR(hr);
            }
            int written;
            // Writing at offset 0 sizes the lock bytes to the copied content, so the storage sees
            // exactly those bytes.
            lockBytes.WriteAt(0, content, content.Length, out written);
            return lockBytes;
        }
        #endregion

        #region Laden
        private void LoadStorage(IStorage yStorage)
        {
            _storage = yStorage;
            // Flag 0 asks for the full statistics, including the element name.
            _storage.Stat(out _storageStats, 0);
            LoadContentFromStorage(yStorage);
        }

        /// <summary>
        /// Liest die Statistik aller Streams und Unter-Storages des Storages ein.
        /// </summary>
        internal virtual void LoadContentFromStorage(IStorage yStorage)
        {
            IEnumSTATSTG enumerator;
            // Only direct children are enumerated; nested storages are recorded by name but not
            // walked.
            yStorage.EnumElements(0, IntPtr.Zero, 0, out enumerator);
            try
            {
                STATSTG[] elements = new STATSTG[1];
                int fetched;
                // Ends at the first nonzero HRESULT (S_FALSE once the enumeration is exhausted) or
                // when nothing was fetched.
                while (enumerator.Next(1, elements, out fetched) == 0 && fetched == 1)
                {
                    STATSTG st = elements[0];
                    if (st.type == (int)StorageEntryType.Stream)
                    {
                        // A repeated name overwrites the earlier entry, and element types other
                        // than stream and storage are ignored.
                        streamStatistics[st.pwcsName] = st;
                    }
                    else if (st.type == (int)StorageEntryType.StorageContainer)
                    {
                        subStorageStatistics[st.pwcsName] = st;
                    }
                }
            }
            finally
            {
                Marshal.ReleaseComObject(enumerator);
            }
        }

        /// <summary>
        /// Merkt ein COM-Objekt zur Freigabe beim Dispose vor.
        /// </summary>
        protected void AddReleaseItem(object yItem)
        {
            if (yItem != null)
            {
                _releaseItems.Add(yItem);
            }
        }

        /// <summary>
        /// Gibt ein vorgemerktes COM-Objekt sofort frei.
        /// </summary>
        protected void ReleaseReleaseItem(object yItem)
        {
            // Only items still in the list are released, so an item released here is not released
            // again by Dispose.
            if (yItem != null && _releaseItems.Remove(yItem))
            {
                Marshal.ReleaseComObject(yItem);
            }
        }

        private byte[] GetStreamBytes(String yStreamName)
        {
            // Throws KeyNotFoundException for an unknown name, which is why every caller checks
            // streamStatistics first.
            STATSTG st = streamStatistics[yStreamName];
            // Streams inside a storage must be opened share-exclusive; the buffer size comes from
            // the load-time statistics, not from the stream.
            IStream stream = _storage.OpenStream(yStreamName, IntPtr.Zero, STGM.STGM_READ | STGM.STGM_SHARE_EXCLUSIVE, 0);
            try
            {
                byte[] data = new byte[st.cbSize];
                if (data.Length > 0)
                {
                    // A single Read with no count pointer; for an empty stream no read is issued
                    // at all.
                    stream.Read(data, data.Length, IntPtr.Zero);
                }
                return data;
            }
            finally
            {
                Marshal.ReleaseComObject(stream);
            }
        }
        #endregion

        #region MAPI-Properties
        internal Object GetMapiProperty(ushort yPropId, Object yDefault)
        {
            Encoding enc;
            return GetMapiProperty(yPropId, yDefault, out enc);
        }

        /// <summary>
        /// Liefert eine MAPI-Property: Texte als string (yEncoding ist dann deren Kodierung), Binärdaten
        /// als byte[], eingebettete Objekte als IStorage, feste Werte aus dem Property-Stream als short,
        /// int, bool, long oder DateTime. Fehlt die Property, kommt yDefault.
        /// </summary>
        internal Object GetMapiProperty(ushort yPropId, Object yDefault, out Encoding yEncoding)
        {
            yEncoding = null;
            // Example: id 0x0037 gives "__substg1.0_0037", which becomes "__substg1.0_0037001F"
            // for the Unicode lookup.
            String prefix = SUBSTG_PREFIX + yPropId.ToString("X4");

            // Lookup order is Unicode, 8-bit text, binary, object, then the properties stream, and
            // the first hit wins; a property stored both as Unicode and as 8-bit text therefore
            // comes back as Unicode.
            String name = prefix + PT_UNICODE.ToString("X4");
            if (streamStatistics.ContainsKey(name))
            {
                yEncoding = Encoding.Unicode;
                // Trailing NUL terminators are stripped after decoding.
                return yEncoding.GetString(GetStreamBytes(name)).TrimEnd('\0');
            }
            name = prefix + PT_STRING8.ToString("X4");
            if (streamStatistics.ContainsKey(name))
            {
                // 8-bit text is decoded with StringHelpers.UnserEncoding, not with a code page
                // taken from the message.
                yEncoding = StringHelpers.UnserEncoding;
                return yEncoding.GetString(GetStreamBytes(name)).TrimEnd('\0');
            }
            name = prefix + PT_BINARY.ToString("X4");
            if (streamStatistics.ContainsKey(name))
            {
                return GetStreamBytes(name);
            }
            name = prefix + PT_OBJECT.ToString("X4");
            if (subStorageStatistics.ContainsKey(name))
            {
                // Registered for release here, so this object owns the returned storage until
                // Dispose or ReleaseReleaseItem.
                IStorage storage = _storage.OpenStorage(name, IntPtr.Zero, STGM.STGM_READ | STGM.STGM_SHARE_EXCLUSIVE, IntPtr.Zero, 0);
                AddReleaseItem(storage);
                return storage;
            }

            // Reached only when no stream or sub-storage exists for the id, whatever type the
            // caller expects.
            return GetMapiPropertyFromPropertyStream(yPropId, yDefault);
        }

        /// <summary>
        /// Sucht feste Werte im Property-Stream: nach dem Header folgen 16 Byte je Property (Tag, Flags,
        /// 8 Byte Wert).
        /// </summary>
        private Object GetMapiPropertyFromPropertyStream(ushort yPropId, Object yDefault)
        {
            if (!streamStatistics.ContainsKey(PROPERTIES_STREAM))
            {
                return yDefault;
            }
            byte[] props = GetStreamBytes(PROPERTIES_STREAM);
            // Entries start after the header and are read only while a full 16 bytes remain. For
            // example, a 72-byte stream with a 32-byte header has entries at 32 and 48, and the
            // trailing 8 bytes are ignored.
            for (int i = propHeaderSize; i + 16 <= props.Length; i += 16)
            {
                // The type half of the tag comes first in little-endian order, followed by the id
                // half.
                ushort propType = BitConverter.ToUInt16(props, i);
                ushort propId = BitConverter.ToUInt16(props, i + 2);
                // Matches on the id alone; an entry whose type the switch does not handle falls
                // through, and the scan continues with later entries.
                if (propId != yPropId)
                {
                    continue;
                }
                switch (propType)
                {
                    case PT_SHORT:
                        return BitConverter.ToInt16(props, i + 8);
                    case PT_LONG:
                        return BitConverter.ToInt32(props, i + 8);
                    case PT_BOOLEAN:
                        // Only the low 16 bits of the 8-byte value are tested.
                        return BitConverter.ToInt16(props, i + 8) != 0;
                    case PT_I8:
                        return BitConverter.ToInt64(props, i + 8);
                    case PT_SYSTIME:
                        // Converted to local time; a negative value makes FromFileTime throw.
                        return DateTime.FromFileTime(BitConverter.ToInt64(props, i + 8));
                }
            }
            return yDefault;
        }

        /// <summary>
        /// Text der Property; "" falls sie fehlt oder kein Text ist.
        /// </summary>
        protected String GetMapiPropertyString(ushort yPropId)
        {
            // A result that is not a string, such as binary data or an int from the properties
            // stream, also yields "".
            String value = GetMapiProperty(yPropId, null) as String;
            return value ?? "";
        }

        /// <summary>
        /// Binärdaten der Property; null falls sie fehlt.
        /// </summary>
        protected byte[] GetMapiPropertyBytes(ushort yPropId)
        {
            // Also null when the property exists as text or as a fixed value.
            return GetMapiProperty(yPropId, null) as byte[];
        }

        internal Int32 GetMapiPropertyInt32(ushort yPropId, Int32 yDefault)
        {
            // A PT_SHORT value is widened; long, bool or missing values give yDefault.
            Object value = GetMapiProperty(yPropId, null);
            if (value is Int32)
            {
                return (Int32)value;
            }
            if (value is Int16)
            {
                return (Int16)value;
            }
            return yDefault;
        }

        /// <summary>
        /// Zeitpunkt (Ortszeit) der Property; DateTime.MinValue falls sie fehlt.
        /// </summary>
        protected DateTime GetMapiPropertyDateTime(ushort yPropId)
        {
            Object value = GetMapiProperty(yPropId, null);
            // Only a PT_SYSTIME entry from the properties stream produces a DateTime here.
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// NotSet, falls die Property fehlt.
        /// </summary>
        protected XMLBoolean GetMapiPropertyBoolean(ushort yPropId)
        {
            Object value = GetMapiProperty(yPropId, null);
            // Only a PT_BOOLEAN entry qualifies, and any nonzero short maps to True.
            if (value is Boolean)
            {
                return (Boolean)value ? XMLBoolean.True : XMLBoolean.False;
            }
            return XMLBoolean.NotSet;
        }
        #endregion

        #region Speichern
        private MSGStorage TopParent
        {
            get
            {
                // Follows the parentMessage links to the message that has none; for a top-level
                // message this is the object itself.
                MSGStorage top = this;
                while (top.parentMessage != null)
                {
                    top = top.parentMessage;
                }
                return top;
            }
        }

        /// <summary>
        /// Speichert den Storage als eigenständige MSG-Datei. Eine eingebettete Nachricht bekommt dabei die
        /// Named-Property-Zuordnung der obersten Nachricht und einen auf 32 Byte aufgefüllten
        /// Property-Header, wie ihn eine oberste Nachricht hat.
        /// </summary>
        public void Save(String yFilePath)
        {
            IStorage target;
            // STGM_CREATE replaces any existing file at the path.
            int hr = NativeMethods.StgCreateDocfile(yFilePath, STGM.STGM_CREATE | STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE, 0, out target);
            if (hr != 0)
            {
                Marshal.ThrowExceptionForHR(hr);
            }
            try
            {
                // Copies every stream and sub-storage, with nothing excluded.
                _storage.CopyTo(0, null, IntPtr.Zero, target);

                // When this storage reports an empty class id, the id given by its creator is
                // written instead; both may be empty.
                Guid clsid = _storageStats.clsid == Guid.Empty ? _parentStgClsID : _storageStats.clsid;
                target.SetClass(ref clsid);

                if (parentMessage != null)
                {
                    // STGM_CREATE replaces any storage of this name that the copy above brought
                    // along.
                    IStorage nameIdTarget = target.CreateStorage(NAMEID_STORAGE, STGM.STGM_CREATE | STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE, 0, 0);
                    try
                    {
                        // Read from the topmost message, which is reached through the
                        // parentMessage chain.
                        IStorage nameIdSource = TopParent._storage.OpenStorage(NAMEID_STORAGE, IntPtr.Zero, STGM.STGM_READ | STGM.STGM_SHARE_EXCLUSIVE, IntPtr.Zero, 0);
                        try
                        {
                            nameIdSource.CopyTo(0, null, IntPtr.Zero, nameIdTarget);
                        }
                        finally
                        {
                            Marshal.ReleaseComObject(nameIdSource);
                        }
                    }
                    finally
                    {
                        Marshal.ReleaseComObject(nameIdTarget);
                    }

                    // Skipped when there is no properties stream or when the header already has
                    // the top-level size.
                    if (streamStatistics.ContainsKey(PROPERTIES_STREAM) && propHeaderSize < PROPERTIES_STREAM_HEADER_TOP)
                    {
                        byte[] props = GetStreamBytes(PROPERTIES_STREAM);
                        // Example: an 8-byte header gets 24 zero bytes after it, so a 104-byte
                        // stream becomes 128 bytes and its entries move from offset 8 to offset
                        // 32.
                        int padding = PROPERTIES_STREAM_HEADER_TOP - propHeaderSize;
                        byte[] newProps = new byte[props.Length + padding];
                        // The original header bytes are kept, and the added header bytes after
                        // them stay zero.
                        Buffer.BlockCopy(props, 0, newProps, 0, propHeaderSize);
                        Buffer.BlockCopy(props, propHeaderSize, newProps, PROPERTIES_STREAM_HEADER_TOP, props.Length - propHeaderSize);

                        // The stream copied by CopyTo is replaced with the widened version.
                        target.DestroyElement(PROPERTIES_STREAM);
                        IStream propStream = target.CreateStream(PROPERTIES_STREAM, STGM.STGM_CREATE | STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE, 0, 0);
                        try
                        {
                            propStream.Write(newProps, newProps.Length, IntPtr.Zero);
                        }
                        finally
                        {
                            Marshal.ReleaseComObject(propStream);
                        }
                    }
                }

                // Flushes the new file before the finally block releases it.
                target.Commit(0);
            }
            finally
            {
                Marshal.ReleaseComObject(target);
            }
        }
        #endregion
    }
}
