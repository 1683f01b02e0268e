/*
 * Event arguments for drag/drop and clipboard events that wrap the native IDataObject. They unpack
 * the custom drag/drop object and its descriptor from it by their format names. IsClipboard
 * records which of the two sources supplied the data, and HTTagsFreeUse is an open table where
 * handlers can keep their own values.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;

namespace CALNETEC.Windows.Forms.DragDrop
{
    /// <summary>
    /// Stellt Daten für drag/drop-Ereignisse bereit
    /// </summary>
    [Serializable]
    public class PELMETRADragDropDataObjectEventArgs : HandledEventArgs
    {
        private IDataObject _dataObject = null;
        private PELMETRADragDropDataObject _cachedDDO = null;
        private bool _isClipboard;

        private Hashtable _htTagsFreeUse = new Hashtable();

        //--------------------------------------

        //---
        public PELMETRADragDropDataObjectEventArgs(IDataObject yNativeDataObject, bool yIsClipboard)
        {
            _dataObject = yNativeDataObject;
            _isClipboard = yIsClipboard;
        }

        //--- 
        public PELMETRADragDropDataObject PELMETRADataObject
        {
            get
            {
                // Only a non-null result is cached, so while the format is missing or the cast
                // fails, each access checks the native object again.
                if ((_cachedDDO == null) && (NativeDataObject.PELMETRAGetDataPresent(PELMETRADragDropDataObject.DATAFORMATNAME)))
                    _cachedDDO = NativeDataObject.GetData(PELMETRADragDropDataObject.DATAFORMATNAME) as PELMETRADragDropDataObject;

                return _cachedDDO;
            }
        }
        public PELMETRADragDropDataObjectDescriptor PELMETRADataObjectDesciptor
        {
            get
            {
                // Unlike the data object, the descriptor is not cached and is fetched again on
                // every access.
                return (NativeDataObject.PELMETRAGetDataPresent(PELMETRADragDropDataObjectDescriptor.DATAFORMATNAME)) ?
                    NativeDataObject.GetData(PELMETRADragDropDataObjectDescriptor.DATAFORMATNAME) as PELMETRADragDropDataObjectDescriptor : null;
            }
        }

        //---
        public IDataObject NativeDataObject
        {
            get
            {
                return _dataObject;
            }
        }
        public Hashtable HTTagsFreeUse { get { return _htTagsFreeUse; } }

        public bool IsClipboard
        {
            get
            {
                return _isClipboard;
            }
        }
    }
}
