/*
 * Carries a click on a context-menu item, with the menu, the clicked item, the mouse buttons, an
 * optional tag and a Handled flag from HandledEventArgs. Item and buttons are fixed at
 * construction; menu and tag can be reassigned before CreateClickEventArgs reads them.
 */
using System;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Menus
{
    [Serializable()]
    public class PELMETRAContextMenuItemClickedEventArgs : HandledEventArgs
    {
        private PELMETRAContextMenuStrip _contextMenu;
        private PELMETRAMenuItem _clickedItem;
        private object _tag;
        private System.Windows.Forms.MouseButtons _mouseButtons;

        public PELMETRAContextMenuItemClickedEventArgs(PELMETRAContextMenuStrip yContextMenu, PELMETRAMenuItem yClickedItem, System.Windows.Forms.MouseButtons yMouseButtons, object yTag = null)
        {
            _contextMenu = yContextMenu;
            _clickedItem = yClickedItem;
            _mouseButtons = yMouseButtons;
            _tag = yTag;
        }

        public PELMETRAContextMenuStrip ContextMenu
        {
            get { return _contextMenu; }
            set { _contextMenu = value; }
        }


        public PELMETRAMenuItem ClickedItem
        {
            get { return _clickedItem; }
        }

        /// <summary>
        /// Builds item-level click args from the current property values; the item comes first
        /// here, unlike in this class's constructor.
        /// </summary>
        public PELMETRAMenuItemClickedEventArgs CreateClickEventArgs()
        {
            return new PELMETRAMenuItemClickedEventArgs(ClickedItem, ContextMenu, MouseButtons, Tag);
        }

        public Object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Gives default(T) when the tag is null or not a T, otherwise the cast tag.
        /// </summary>
        public T GetTagAs<T>()
        {
            T result = default(T);

            if (_tag is T)
            {
                result = (T)_tag;
            }

            return result;
        }

        public System.Windows.Forms.MouseButtons MouseButtons
        {
            get { return _mouseButtons; }
        }
    }
}
