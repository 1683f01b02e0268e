/*
 * Describes one context-menu operation passed to a handler: its kind, the menu, the mouse buttons
 * and the clicked item, plus Cancel and Handled flags that a handler sets to report back. Mouse
 * buttons are fixed at construction; every other value can be reassigned.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Menus
{
    [Serializable()]
    public class PELMETRAContextMenuHandleOperationEventArgs : EventArgs
    {
        private PELMETRAOperationTyp _operationTyp;
        private PELMETRAContextMenuStrip _contextMenu;
        private PELMETRAMenuItem _clickedMenuItem;
        /// <summary>
        /// Cancel and Handled both start as false because the constructor does not set them.
        /// </summary>
        private bool _cancel;
        private bool _handled;

        private MouseButtons _mouseButtons;

        public PELMETRAContextMenuHandleOperationEventArgs(PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp yOperationTyp, PELMETRAContextMenuStrip yContextMenu, MouseButtons yMouseButtons, PELMETRAMenuItem yMenuItem)
        {
            _operationTyp = yOperationTyp;
            _contextMenu = yContextMenu;
            _mouseButtons = yMouseButtons;
            _clickedMenuItem = yMenuItem;
        }

        public PELMETRAContextMenuStrip ContextMenu
        {
            get { return _contextMenu; }
            set { _contextMenu = value; }
        }


        /// <summary>
        /// Undefined is 0, so it is the value a default-initialized operation field holds.
        /// </summary>
        [Serializable()]
        public enum PELMETRAOperationTyp
        {
            Undefined = 0,
            BeforePopup = 1,
            MenuItemClick = 2,
            MenuItemOpen = 3
        }

        public PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp OperationTyp
        {
            get { return _operationTyp; }
            set { _operationTyp = value; }
        }

        public PELMETRAMenuItem ClickedMenuItem
        {
            get { return _clickedMenuItem; }
            set { _clickedMenuItem = value; }
        }

        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }

        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }

        /// <summary>
        /// Read-only: only the constructor can set it.
        /// </summary>
        public MouseButtons MouseButtons
        {
            get { return _mouseButtons; }
        }
    }
}
