/*
 * Carries the details of a sort on a ListViewEx to event handlers: the column, the sort order, an
 * Always flag and a table of old positions, all fixed by the constructor and read-only afterwards.
 * Handled is the only writable value, so a handler can set it and the code raising the event can
 * read it back.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms {
    public delegate void ListViewExSortHandledEventHandler(object sender, ListViewExSortHandledEventArgs yArgs);
    [Serializable()]
    public class ListViewExSortHandledEventArgs : EventArgs {
        private ListViewEx _listView;
        private Int32 _sortColumn;
        private SortOrder _sortorder;
        private Boolean _always;
        /// <summary>
        /// The constructor never sets this, so it starts as false until a handler sets Handled.
        /// </summary>
        private Boolean _handled;
        private System.Collections.Hashtable _oldPositions;

        public ListViewExSortHandledEventArgs(ListViewEx yListView, Int32 ySortColumn, SortOrder ySortOrder, Boolean yAlways, System.Collections.Hashtable yOldPositions) {
            this._listView = yListView;
            this._sortColumn = ySortColumn;
            this._sortorder = ySortOrder;
            this._always = yAlways;
            this._oldPositions = yOldPositions;
        }

        public ListViewEx ListView {
            get { return _listView; }
        }

        public Int32 SortColumn {
            get { return _sortColumn; }
        }

        public SortOrder Sortorder {
            get { return _sortorder; }
        }

        public Boolean Handled {
            get { return _handled; }
            set { _handled = value; }
        }
        
        public Boolean Always {
            get { return _always; }
        }

        /// <summary>
        /// Returns the same Hashtable object passed to the constructor, so a handler's changes to
        /// it are seen by the caller.
        /// </summary>
        public System.Collections.Hashtable OldPositions {
            get { return _oldPositions; }
        }
    }
}
