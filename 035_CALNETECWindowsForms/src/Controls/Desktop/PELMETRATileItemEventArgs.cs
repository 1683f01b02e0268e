/*
 * Event data carrying one desktop tile item to event handlers; the item is set once in the
 * constructor and is read-only after.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    [Serializable]
    public class PELMETRATileItemEventArgs : EventArgs
    {
        private PELMETRADesktopTileItem _item;
        public PELMETRATileItemEventArgs(PELMETRADesktopTileItem yItem)
        {
            // Stored as passed with no null check, so a null argument makes Item return null.
            _item = yItem;
        }
        public PELMETRADesktopTileItem Item
        {
            get { return _item; }
        }
    }

}
