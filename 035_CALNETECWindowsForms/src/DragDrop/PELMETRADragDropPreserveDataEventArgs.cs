/*
 * Collects items to be handed to a drag or clipboard operation. It wraps a new accept-data args
 * object around a fresh, empty DataObject. Every add overload ends in AddItemTyped, which records
 * the type name's allowed and default effects in that args object. It also stores the item under
 * its type name in a drag-drop data object and records the name in a descriptor; both are kept in
 * the native data object under fixed format keys.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using CALNETEC.Windows.Forms;

namespace CALNETEC.Windows.Forms.DragDrop
{
    [Serializable]
    public class PELMETRADragDropPreserveDataEventArgs : EventArgs
    {
        PELMETRADragDropAcceptDataEventArgs _data;

        public PELMETRADragDropPreserveDataEventArgs(bool yIsClipboard)
        {
            _data = new PELMETRADragDropAcceptDataEventArgs(new DataObject(), yIsClipboard);
        }

        public DragDropEffects AllowedEffects
        {
            get
            {
                return _data.AllowedEffects;
            }
        }


        public DragDropEffects AcceptedEffects
        {
            get
            {
                return _data.AcceptedEffects;
            }
        }


        /// <summary>
        /// True once at least one type name has been registered, which is after the first
        /// AddItemTyped call.
        /// </summary>
        public bool HasItems
        {
            get
            {
                return _data.FirstAcceptedNamedEffects != null;
            }
        }

        public void AddItem(DragDropEffects yAllowed, DragDropEffects yDefault, params object[] yItems)
        {
            // The params array is passed on as one IEnumerable, so each element becomes a separate
            // item.
            AddItems(yAllowed, yDefault, yItems);
        }
        public void AddItemTyped(DragDropEffects yAllowed, DragDropEffects yDefault, String yTypeName, object yItem)
        {
            // Only the first item puts the data object and its descriptor into the native data
            // object; later items are added to the same pair.
            if (_data.PELMETRADataObject == null)
            {
                _data.NativeDataObject.SetData("PELMETRADragDropDataObject", new PELMETRADragDropDataObject());
                _data.NativeDataObject.SetData("PELMETRADragDropDataObjectDescriptor", new PELMETRADragDropDataObjectDescriptor());
            }

            // Calling again with a known type name overwrites its allowed and default effects, so
            // the last call wins.
            _data.SetAllowedEffectsByAcceptedTypeNames(yAllowed, yDefault, yTypeName);
            _data.PELMETRADataObject.AddItems(yTypeName, yItem);
            _data.PELMETRADataObjectDesciptor.AddTypeName(yTypeName);
        }
        public void AddItems(DragDropEffects yAllowed, DragDropEffects yDefault, IEnumerable yItems)
        {
            foreach (Object myItem in yItems)
            {
                // The type name is the runtime type's short Name without namespace, so items of
                // different classes with the same name share one entry; a null item throws here.
                AddItemTyped(yAllowed, yDefault, myItem.GetType().Name, myItem);
            }
        }
        public void AddItemsTyped(DragDropEffects yAllowed, DragDropEffects yDefault, String yTypeName, IEnumerable yItems)
        {
            foreach (Object myItem in yItems)
            {
                AddItemTyped(yAllowed, yDefault, yTypeName, myItem);
            }
        }

        public void AddItem(DragDropEffects yAllowed, params object[] yItems)
        {
            AddItem(yAllowed, DragDropEffects.None, yItems);
        }
        public void AddItemTyped(DragDropEffects yAllowed, String yTypeName, object yItem)
        {
            AddItemTyped(yAllowed, DragDropEffects.None, yTypeName, yItem);
        }
        public void AddItems(DragDropEffects yAllowed, IEnumerable yItems)
        {
            AddItems(yAllowed, DragDropEffects.None, yItems);
        }
        public void AddItemsTyped(DragDropEffects yAllowed, String yTypeName, IEnumerable yItems)
        {
            // Unlike the other short overloads, which pass None as the default, this one passes
            // Copy.
            AddItemsTyped(yAllowed, DragDropEffects.Copy, yTypeName, yItems);
        }

        public PELMETRADragDropAcceptDataEventArgs Data
        {
            get { return _data; }
        }
    }
}
