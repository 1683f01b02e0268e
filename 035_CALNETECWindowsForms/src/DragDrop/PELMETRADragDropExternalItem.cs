/*
 * Wraps items dragged or pasted in from outside, and the items event-args class bundles an array
 * of them with the drop coordinates. Each item first reads its flags, names and stats from the
 * wrapped NativeDragDroppedFile. After MakeOffLine, it copies these into its own fields and
 * buffers unpersisted content in a private transfer stream, so later reads no longer touch the
 * source. The properties and SaveToStream all choose between these two modes.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.WindowsStorage;
using System.IO;

namespace CALNETEC.Windows.Forms.DragDrop
{
    /// <summary>
    /// Stellt die externen drag/drop-Operations-Argumente bereit
    /// </summary>
    [Serializable]
    public class PELMETRADragDropExternalItemsEventArgs
    {
        private int _x;
        private int _y;

        private PELMETRADragDropExternalItem[] _items = new PELMETRADragDropExternalItem[] { };

        //---
        public PELMETRADragDropExternalItemsEventArgs(PELMETRADragDropExternalItem[] yItems, int yX, int yY)
        {
            _x = yX;
            _y = yY;
            _items = yItems;
        }

        //------
        public PELMETRADragDropExternalItem[] Items { get { return _items; } }
        public int X { get { return _x; } }
        public int Y { get { return _y; } }
    }

    /// <summary>
    /// stellt ein drag/drop'ed item bzw. einen Verweis auf ein Windows-Pasteboard-object
    /// </summary>
    [Serializable]
    public class PELMETRADragDropExternalItem : IDisposable
    {
        private NativeDragDroppedFile _nddf;

        //======
        private NativeDragDropDataObjectStats _nddfStats;
        private bool _offlineMode;
        private bool _offlineIsPersisted;
        private bool _offlineIsDirectory;
        private bool _offlineIsMSGSTorage;
        private PELMETRADragDropOrPasteItemSource _itemSource = PELMETRADragDropOrPasteItemSource.SimpleFile;

        private TransferStreamHolder _tfhOffline;
        private string _offlineFileName = "";
        private string _offlineFilePath = "";

        //---

        public PELMETRADragDropExternalItem(NativeDragDroppedFile yNDDF, PELMETRADragDropOrPasteItemSource ySource)
        {
            _nddf = yNDDF;
            _itemSource = ySource;
            _tfhOffline = new TransferStreamHolder();
        }

        //---

        public bool IsPersisted { get { return _offlineMode ? _offlineIsPersisted : _nddf.Persisted; } }
        public bool IsDirectory { get { return _offlineMode ? _offlineIsDirectory : _nddf.IsDirectory; } }
        public bool IsMSGStorage { get { return _offlineMode ? _offlineIsMSGSTorage : _nddf.IsMSGStorage; } }
        public MSGStorage LoadMSGStorage()
        {
            // In offline mode, a persisted message is reopened from its path and an unpersisted
            // one from the buffered stream. Any other case returns null.
            if (_offlineMode)
            {
                if (IsPersisted)
                {
                    if (IsMSGStorage)
                        return new MSGMessage(FilePath);
                }
                else
                {
                    if (IsMSGStorage && _tfhOffline.HasTransferStream)
                    {
                        // Without the rewind, the read would start wherever the last write left
                        // the stream position.
                        _tfhOffline.TransferStream.Rewind();
                        return new MSGMessage(_tfhOffline.TransferStream);
                    }
                }
            }
            else if (_nddf.IsMSGStorage)
                return _nddf.GetMSGMessageContent();
            return null;
        }

        /// <summary>
        /// incl. Extension
        /// </summary>
        public string FileNameWithExtension { get { return _offlineMode ? _offlineFileName : _nddf.FileName; } }
        public string FilePath { get { return _offlineMode ? _offlineFilePath : _nddf.FilePath; } }
        public PELMETRADragDropOrPasteItemSource ItemSource { get { return _itemSource; } }

        /// <summary>
        /// The stats are read lazily on first use and then kept, so all four values reflect the
        /// source at that moment.
        /// </summary>
        public Int64 Size { get { EnsureStats(); return _nddfStats.Size; } }
        public DateTime Created { get { EnsureStats(); return _nddfStats.Created; } }
        public DateTime Modified { get { EnsureStats(); return _nddfStats.Modified; } }
        public DateTime LastAccess { get { EnsureStats(); return _nddfStats.LastAccess; } }

        /// <summary>
        /// wird in den Offline-modus versetzt liest alle relevanten Datensegmente aus dem External-Source
        /// </summary>
        public bool MakeOffLine()
        {
            // A second call returns true without reading the source again. Because the mode is set
            // before the copy, a failed copy still leaves the item offline.
            if (_offlineMode) return true;
            bool xRetVal = false;

            _offlineMode = true;


            _offlineIsPersisted = _nddf.Persisted;
            _offlineIsDirectory = _nddf.IsDirectory;
            _offlineFileName = _nddf.FileName;
            _offlineFilePath = _nddf.FilePath;
            _offlineIsMSGSTorage = _nddf.IsMSGStorage;
            // The stats are taken now, while the source is still reachable, so EnsureStats later
            // finds them already set.
            _nddfStats = _nddf.GetStats(false);

            if (!_offlineIsPersisted)
            {
                //ab in den offline-TransferHolder
                _tfhOffline.TransferStream.ClearContent();
                // The stream was cleared just before this, so it holds only this item's content;
                // the success of the copy is what MakeOffLine returns.
                xRetVal = _nddf.SaveToStream(_tfhOffline.TransferStream, false);
            }
            else
            {
                // A persisted item is read from its path later, so any buffered content is dropped
                // and an empty holder takes its place.
                _tfhOffline.Dispose();
                _tfhOffline = new TransferStreamHolder();
                xRetVal = true;
            }
            return xRetVal;
        }

        public bool SaveToStream(Stream yStream)
        {
            return SaveToStream(yStream, true);
        }
        public bool SaveToStream(Stream yStream, bool yThrowOnError)
        {
            // When offline, a persisted file is copied straight from its path, using
            // TransferStream.ReadFrom when the target is that type. An unpersisted item is written
            // from the buffer, and false is returned when there is no buffer.
            if (_offlineMode)
            {
                if (_offlineIsPersisted)
                {
                    if (yStream is TransferStream)
                    {
                        (yStream as TransferStream).ReadFrom(FilePath);
                        return true;
                    }
                    else
                    {
                        StreamHelper.WriteFileToStream(FilePath, yStream);
                        return true;
                    }
                }
                else
                {
                    // A directory has no content to write, so this throws even when yThrowOnError
                    // is false.
                    if (IsDirectory)
                        throw new SystemException("Es handelt sich hierbei um ein Directory!");

                    if (_tfhOffline.HasTransferStream)
                    {
                        _tfhOffline.TransferStream.WriteTo(yStream);
                        return true;
                    }
                }
                return false;
            }
            else return _nddf.SaveToStream(yStream, yThrowOnError);
        }

        private void EnsureStats()
        {
            // Once set, the stats are never refreshed. If none can be obtained, an empty stats
            // object is used, so Size and the dates never read from null.
            if (_nddfStats != null) return;
            if (!_offlineMode && (_nddf != null))
                _nddfStats = _nddf.GetStats(false);

            if (_nddfStats == null) _nddfStats = new NativeDragDropDataObjectStats();
        }

        #region IDisposable Member

        public void Dispose()
        {
            // A second call finds the holder null and does nothing.
            if (_tfhOffline != null)
                _tfhOffline.Dispose();
            _tfhOffline = null;
        }

        #endregion
    }
}
