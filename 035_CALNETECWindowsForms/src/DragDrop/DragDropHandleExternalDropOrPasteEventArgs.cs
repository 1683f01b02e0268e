/*
 * Two event argument types for the last stage of a drop or paste. The first is for foreign
 * content: handlers read the clipboard flag, fill or read the item list in place, and set the
 * resulting effect. The second is built from an accept-data args object. It takes over that
 * object's type-named effect entries and adds a result effect and a Cancel flag that handlers can
 * set.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace CALNETEC.Windows.Forms.DragDrop
{
    [Serializable]
    public class PELMETRADragDropHandleExternalDropOrPasteEventArgs : EventArgs
    {
        bool _isClipboard;
        DragDropEffects _resultEffect;
        /// <summary>
        /// Created once and exposed without a setter, so handlers add items to this same list.
        /// </summary>
        List<PELMETRADragDropExternalItem> _droppedExternalItems = new List<PELMETRADragDropExternalItem>();
        
        public PELMETRADragDropHandleExternalDropOrPasteEventArgs(bool yIsClipboard)
        {
            _isClipboard = yIsClipboard;
        }

        public List<PELMETRADragDropExternalItem> DroppedExternalItems
        {
            get { return _droppedExternalItems; }
        }
        public bool IsClipboard
        {
            get { return _isClipboard; }
        }
        public DragDropEffects ResultEffect
        {
            get { return _resultEffect; }
            set { _resultEffect = value; }
        }
    }

    [Serializable]
    public class PELMETRADragDropHandleDropOrPasteEventArgs : PELMETRADragDropAllowedDropEventArgs
    {
        DragDropEffects _resultEffect;
        bool _cancel;
        
        public PELMETRADragDropHandleDropOrPasteEventArgs(PELMETRADragDropAcceptDataEventArgs e) : base(e.NativeDataObject, e.IsClipboard)
        {
            // AcceptedNamedEffects returns a new array, but its elements are the same entry
            // objects. Later changes to Allowed or Default on an entry are therefore seen through
            // both args objects.
            _namedEffects.AddRange(e.AcceptedNamedEffects);
        }

		public DragDropEffects ResultEffect
		{
            get { return _resultEffect; }
            set { _resultEffect = value; }
		}
        
        public bool Cancel
        {
            get
            {
                return _cancel;
            }
            set 
            { 
                _cancel = value;
            }
        }
    }
}
