namespace CALNETEC.Common.WindowsStorage
{
    using System;

    using CALNETEC.Common.WindowsStorage.Native.NativeStorage;

    /// <summary>
    /// Ein Empfänger einer MSG-Nachricht ("__recip_version1.0_"-Storage) oder ein per Drag&amp;Drop
    /// übergebener Empfänger-Storage.
    /// </summary>
    [Serializable]
    public sealed class MSGRecipient : MSGStorage
    {
        /// <summary>
        /// Erzeugt einen Empfänger aus einem Storage-Stream.
        /// </summary>
        public MSGRecipient(System.IO.Stream yStorageStream) : base(yStorageStream)
        {
            // Empfänger-Properties haben immer einen 8 Byte großen Header.
            propHeaderSize = 8;
        }

        internal MSGRecipient(IStorage yStorage) : base(yStorage, Guid.Empty)
        {
        }
    }
}
