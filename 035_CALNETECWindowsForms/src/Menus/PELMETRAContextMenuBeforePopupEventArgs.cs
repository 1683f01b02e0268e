/*
 * Carries the data for a before-popup event of a context menu: the menu, an optional tag, a parent
 * menu item and a flag that starts as true, on top of the Cancel flag inherited from
 * CancelEventArgs.
 */
using System;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Menus
{
    [Serializable()]
    public class PELMETRAContextMenuBeforePopupEventArgs : System.ComponentModel.CancelEventArgs
    {
        private PELMETRAContextMenuStrip _contextMenu;
        private object _tag;

        public PELMETRAContextMenuBeforePopupEventArgs(PELMETRAContextMenuStrip yContextMenu, object yTag = null)
        {
            _contextMenu = yContextMenu;
            _tag = yTag;
        }

        public PELMETRAContextMenuStrip ContextMenu
        {
            get { return _contextMenu; }
            set { _contextMenu = value; }
        }

        private bool _callE2KXAbleMenuItems = true;


        public bool CallE2KXAbleMenuItems
        {
            get { return _callE2KXAbleMenuItems; }
            set { _callE2KXAbleMenuItems = value; }
        }


        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Returns the tag cast to T when it is of that type, otherwise default(T); a null tag also
        /// gives default(T), so a string tag read as int yields 0.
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


        private PELMETRAMenuItem _parentMenuItem;

        public PELMETRAMenuItem ParentMenuItem
        {
            get { return _parentMenuItem; }
            set { _parentMenuItem = value; }
        }
    }
}
