/*
 * Event data types for tile views. One wraps a mouse event together with a tile item, copying the
 * button, click count, position and wheel delta from the original arguments. The other carries a
 * group of tile items collected from an array or any sequence.
 */
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.TileViews;
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TileViews
{
    [Serializable]
    public class PELMETRATileViewItemMouseEventArgs : MouseEventArgs
    {
        private PELMETRATileListViewItemBase _item;

        /// <summary>
        /// Every mouse value comes from yArgs, so the new arguments match the original mouse event
        /// apart from the added item.
        /// </summary>
        public PELMETRATileViewItemMouseEventArgs(MouseEventArgs yArgs, PELMETRATileListViewItemBase yItem) : base(yArgs.Button, yArgs.Clicks, yArgs.X, yArgs.Y, yArgs.Delta)
        {
            this._item = yItem;
        }

        public PELMETRATileListViewItemBase Item
        {
            get { return this._item; }
        }
    }

    [Serializable]
    public class PELMETRATileViewItemsEventArgs : EventArgs
    {
        private List<PELMETRATileListViewItemBase> _items = new List<PELMETRATileListViewItemBase>();

        public PELMETRATileViewItemsEventArgs(params PELMETRATileListViewItemBase[] yItems)
        {
            this._items.AddRange(yItems);
        }
        public PELMETRATileViewItemsEventArgs(IEnumerable<PELMETRATileListViewItemBase> yItems)
        {
            this._items.AddRange(yItems);
        }
        public int Count
        {
            get { return this._items.Count; }
        }
        public PELMETRATileListViewItemBase[] Items
        {
            // Builds a new array on each call, so changing the returned array does not touch the
            // stored list; Count reads the list directly without copying.
            get { return this._items.ToArray(); }
        }

    }
}
