/*
 * Event argument types and a drag-drop descriptor carry flow-layout items between the code that
 * raises events and the handlers. The items event args hold a list built from one item or from a
 * sequence, and the drag variant adds the native DragEventArgs. The cancel variant carries a
 * single item together with the inherited Cancel flag. The descriptor copies its items and, once
 * in its constructor, records the distinct runtime types of their Tag values.
 * ContainsOnlyAcceptedTypes, ContainsAnyAcceptedTypes and AllTheSameType all answer from that
 * recorded list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.FlowLayoutItems
{
    /// <summary>
    /// PELMETRAFlowLayoutItemsEventArgs
    /// </summary>
    [Serializable]
    public class PELMETRAFlowLayoutItemsEventArgs : EventArgs
    {
        /// <summary>
        /// Items returns this same list instead of a copy, so handlers can add or remove entries
        /// and FirstItem reflects those changes.
        /// </summary>
        private List<PELMETRAFlowLayoutItem> _items = new List<PELMETRAFlowLayoutItem>();
        
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="yItems"></param>
        public PELMETRAFlowLayoutItemsEventArgs(IEnumerable<PELMETRAFlowLayoutItem> yItems)
        {
            // AddRange copies the elements of the sequence into the list, and a null sequence
            // throws ArgumentNullException.
            _items.AddRange(yItems);
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="yItem"></param>
        public PELMETRAFlowLayoutItemsEventArgs(PELMETRAFlowLayoutItem yItem)
        {
            // A null item is still added as an entry, so Count becomes 1 and FirstItem then
            // returns null.
            _items.Add(yItem);
        }

        /// <summary>
        /// The first PELMETRAFlowLayoutItem or null
        /// </summary>
        public PELMETRAFlowLayoutItem FirstItem
        {
            get
            {
                // The list is empty only when the sequence given was empty or a handler cleared
                // it; in that case the result is null instead of an exception.
                if (_items.Count > 0)
                {
                    return _items[0];
                }
                return null;
            }
        }

        /// <summary>
        /// The PELMETRAFlowLayoutItems
        /// </summary>
        public List<PELMETRAFlowLayoutItem> Items
        {
            get
            {
                return _items;
            }
        }
    }

    /// <summary>
    /// PELMETRAFlowLayoutItemCancelEventArgs
    /// </summary>
    [Serializable]
    public class PELMETRAFlowLayoutItemCancelEventArgs : CancelEventArgs
    {
        private PELMETRAFlowLayoutItem _item;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="yItem"></param>
        public PELMETRAFlowLayoutItemCancelEventArgs(PELMETRAFlowLayoutItem yItem)
            : base()
        {
            this._item = yItem;
        }

        /// <summary>
        /// Item
        /// </summary>
        public PELMETRAFlowLayoutItem Item
        {
            get
            {
                return _item;
            }
            set
            {
                _item = value;
            }
        }
    }

    /// <summary>
    /// PELMETRAFlowLayoutItemsDragEventArgs
    /// </summary>
    [Serializable]
    public class PELMETRAFlowLayoutItemsDragEventArgs : PELMETRAFlowLayoutItemsEventArgs
    {
        /// <summary>
        /// Stored as given without a null check, so NativeDragEventArgs can be null.
        /// </summary>
        DragEventArgs _nativeDragEventArgs;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="yItems"></param>
        /// <param name="e"></param>
        public PELMETRAFlowLayoutItemsDragEventArgs(IEnumerable<PELMETRAFlowLayoutItem> yItems, DragEventArgs e)
            : base(yItems)
        {
            _nativeDragEventArgs = e;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="yItem"></param>
        /// <param name="e"></param>
        public PELMETRAFlowLayoutItemsDragEventArgs(PELMETRAFlowLayoutItem yItem, DragEventArgs e)
            : base(yItem)
        {
            _nativeDragEventArgs = e;
        }

        /// <summary>
        /// NativeDragEventArgs
        /// </summary>
        public DragEventArgs NativeDragEventArgs
        {
            get
            {
                return _nativeDragEventArgs;
            }
        }
    }

    /// <summary>
    /// PELMETRAFlowLayoutItemDragDropDescriptor
    /// </summary>
    [Serializable]
    public class PELMETRAFlowLayoutItemDragDropDescriptor
    {
        private PELMETRAFlowLayoutItemPanel _dragDropSourceControls = null;
        private List<PELMETRAFlowLayoutItem> _flowLayoutItems = new List<PELMETRAFlowLayoutItem>();
        private List<Type> _flowLayoutItemsTagTypes = new List<Type>();

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="ySourceControl"></param>
        /// <param name="yItems"></param>
        public PELMETRAFlowLayoutItemDragDropDescriptor(PELMETRAFlowLayoutItemPanel ySourceControl, IEnumerable<PELMETRAFlowLayoutItem> yItems)
        {
            _dragDropSourceControls = ySourceControl;
            // The items are copied into a new list, which replaces the initializer's list, so
            // later changes to the caller's collection do not reach this descriptor.
            _flowLayoutItems = new List<PELMETRAFlowLayoutItem>(yItems);
            foreach (PELMETRAFlowLayoutItem aItem in FlowLayoutItems)
            {
                // The exact runtime type of the Tag is used, so a derived type counts as distinct
                // from its base type. Items whose Tag is null are all recorded under
                // IE2KFlowLayoutItemPanelControl.
                Type aType = aItem.Tag != null ? aItem.Tag.GetType() : typeof(IE2KFlowLayoutItemPanelControl);
                // Duplicates are skipped and first-seen order is kept; for example, Tags of
                // string, int and string give [String, Int32].
                if (!FlowLayoutItemsTagTypes.Contains(aType))
                {
                    FlowLayoutItemsTagTypes.Add(aType);
                }
            }
        }

        /// <summary>
        /// Checks if the PELMETRAFlowLayoutItems contains OnlyTypes of the given Types
        /// </summary>
        /// <param name="yTypes"></param>
        /// <returns></returns>
        public bool ContainsOnlyAcceptedTypes(IEnumerable<Type> yTypes)
        {
            // With no items, the result is false, not the vacuous true.
            if (FlowLayoutItemsTagTypes.Count > 0)
            {
                // yTypes is enumerated once into a list so that each Contains check can reuse it.
                // Matching uses Type equality, not assignability. For example, tag types [A, B]
                // against accepted [A] give false, and against [A, B, C] give true.
                List<Type> aAcceptedTypes = new List<Type>(yTypes);
                foreach (Type aType in FlowLayoutItemsTagTypes)
                {
                    if (!aAcceptedTypes.Contains(aType))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the PELMETRAFlowLayoutItems contains Any of the given Type
        /// </summary>
        /// <param name="yTypes"></param>
        /// <returns></returns>
        public bool ContainsAnyAcceptedTypes(IEnumerable<Type> yTypes)
        {
            // Returns true at the first accepted type that appears among the tag types. Empty tag
            // types give false, and a null yTypes throws when it is enumerated.
            if (FlowLayoutItemsTagTypes.Count > 0)
            {
                foreach (Type aType in yTypes)
                {
                    if (FlowLayoutItemsTagTypes.Contains(aType))
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// If all Items are of the same Type returns the Type or null.
        /// </summary>
        public Type AllTheSameType
        {
            get
            {
                // Exactly one recorded type means that every item's Tag has that same runtime
                // type, or that every Tag is null. Tags [string, string] give String, while
                // [string, int] give null.
                if (FlowLayoutItemsTagTypes.Count == 1)
                {
                    return FlowLayoutItemsTagTypes[0];
                }
                return null;
            }
        }

        /// <summary>
        /// Source of the DragDrop Action
        /// </summary>
        public PELMETRAFlowLayoutItemPanel DragDropSourceControls
        {
            get
            {
                return _dragDropSourceControls;
            }
            set
            {
                _dragDropSourceControls = value;
            }
        }

        /// <summary>
        /// PELMETRAFlowLayoutItems
        /// </summary>
        public List<PELMETRAFlowLayoutItem> FlowLayoutItems
        {
            get
            {
                return _flowLayoutItems;
            }
            // Replacing the list does not rebuild FlowLayoutItemsTagTypes, so the type queries
            // still describe the items that were passed to the constructor.
            set
            {
                _flowLayoutItems = value;
            }
        }

        /// <summary>
        /// Collected Types of the PELMETRAFlowLayoutItems
        /// </summary>
        public List<Type> FlowLayoutItemsTagTypes
        {
            // Returns the live list; anything a caller adds to or removes from it changes the
            // results of the three type queries.
            get
            {
                return _flowLayoutItemsTagTypes;
            }
        }
    }
}
