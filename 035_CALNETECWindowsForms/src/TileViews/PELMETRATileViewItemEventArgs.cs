using System;

namespace CALNETEC.Windows.Forms.TileViews
{
    /// <summary>
    /// Defines a data structure for use with the events of this assembly.
    /// </summary>
    [Serializable]
    public class PELMETRATileViewItemEventArgs : EventArgs
    {
        /// <summary>
        /// Stored exactly as passed to the constructor, so it may be null; the event args never
        /// check or replace it.
        /// </summary>
        PELMETRATileListViewItemBase _item;

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        public PELMETRATileViewItemEventArgs(PELMETRATileListViewItemBase yItem)
        {
            _item = yItem;
        }

        /// <summary>
        /// Returns the item where the event was made available.
        /// </summary>
        public PELMETRATileListViewItemBase Item { get { return _item; } }
    }
}
