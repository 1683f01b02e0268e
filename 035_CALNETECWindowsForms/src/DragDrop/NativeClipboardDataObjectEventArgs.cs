/*
 * Event arguments that carry a Windows Forms IDataObject for clipboard handling, along with the
 * Handled flag from HandledEventArgs. The data object stays null when the parameterless
 * constructor is used.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.DragDrop
{
    /// <summary>
    /// Stellt die Clipboard-Operations-Argumente bereit
    /// </summary>
    [Serializable]
    public class NativeClipboardDataObjectEventArgs : HandledEventArgs
    {
        private IDataObject _dataObject;

        public NativeClipboardDataObjectEventArgs() { }
        public NativeClipboardDataObjectEventArgs(IDataObject yDataObject)
        {
            DataObject = yDataObject;
        }


        public IDataObject DataObject
        {
            get { return _dataObject; }
            set { _dataObject = value; }
        }
    }
}
