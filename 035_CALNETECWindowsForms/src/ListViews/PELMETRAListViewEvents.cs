/*
 * Defines the event argument and settings types for a list view control. Handlers receive the
 * affected item, the selection, the clicked column, the key pressed or the dragged items, and can
 * answer back through settable members such as OperationArgs, Item, DataObject or AllowedEffect.
 * Most classes offer generic accessors that cast a stored item, its Tag or a whole list to a type
 * the caller picks, and give back default(T) or skip the entry when the cast does not fit. The
 * Cancel and Handled flags from the base classes let a handler veto or claim an action. Two plain
 * settings classes hold display options for an empty-list message and for a category column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;

namespace CALNETEC.Windows.Forms.ListViews
{
    #region [===== PELMETRAListViewItemHandledEventArgs =====]

    /// <summary>
    /// Carries a single item, and the inherited Handled flag lets a handler tell whoever raised the
    /// event that the item needs no further processing.
    /// </summary>
    [Serializable]
    public class PELMETRAListViewItemHandledEventArgs : HandledEventArgs
    {
        private PELMETRAListViewItemBase _item;

        public PELMETRAListViewItemHandledEventArgs(PELMETRAListViewItemBase yItem)
        {
            this._item = yItem;
        }

        public PELMETRAListViewItemBase Item
        {
            get { return _item; }
        }

        /// <summary>
        /// The cast goes through object, so any T compiles; a failed cast is swallowed and
        /// default(T) is returned. For example, a null item with T = int makes the unboxing throw,
        /// and the method returns 0 instead.
        /// </summary>
        public T GetItem<T>()
        {
            object xItem = this.Item;
            try { return ((T)(xItem)); }
            catch { }
            return default(T);
        }
    }

    #endregion

    #region [===== PELMETRAListViewSelectedItemsEventArgs =====]

    /// <summary>
    /// The inherited Cancel flag lets a handler stop the selection operation that is described by
    /// Operation.
    /// </summary>
    [Serializable]
    public class PELMETRAListViewSelectedItemsEventArgs : System.ComponentModel.CancelEventArgs
    {
        private PELMETRAListViewItemOperationType _operation;
        private PELMETRAListViewItemOperationArgs _operationArgs;
        /// <summary>
        /// Built from the enumerable that is passed to the constructor; the count cached in
        /// _selectedCount is read from this list at that moment.
        /// </summary>
        private IDTaintedList<PELMETRAListViewItemBase> _selectedItems;
        private int _selectedCount;
        private bool _wasMouseClick;

        /// <summary>
        /// The selection count is taken once, here. Later changes to SelectedItems do not update
        /// SelectedCount or PELMETRAFirstSelectedItem's guard.
        /// </summary>
        public PELMETRAListViewSelectedItemsEventArgs(PELMETRAListViewItemOperationType yOperation, IEnumerable<PELMETRAListViewItemBase> ySelectedItems, bool yWasMouseClick = false)
        {
            this._operation = yOperation;
            this._selectedItems = new IDTaintedList<PELMETRAListViewItemBase>(ySelectedItems);
            this._selectedCount = this._selectedItems.Count;
            this._wasMouseClick = yWasMouseClick;
        }

        public IDTaintedList<PELMETRAListViewItemBase> SelectedItems
        {
            get { return _selectedItems; }
        }

        public int SelectedCount
        {
            get { return _selectedCount; }
        }

        public PELMETRAListViewItemBase PELMETRAFirstSelectedItem
        {
            // Gives null for an empty selection instead of throwing on index 0.
            get { return this.SelectedCount > 0 ? this._selectedItems[0] : null; }
        }

        public T PELMETRAGetFirstSelectedItem<T>()
        {
            // Has the same cast-or-default behaviour as GetItem: a mismatched type or an empty
            // selection gives default(T).
            object xItem = this.PELMETRAFirstSelectedItem;
            try { return ((T)(xItem)); }
            catch { }
            return default(T);
        }

        /// <summary>
        /// The Tag of the first selected item is cast, so both an empty selection and a tag of
        /// another type end in default(T).
        /// </summary>
        public virtual T PELMETRAGetFirstSelectedItemTag<T>()
        {
            PELMETRAListViewItemBase xFirst = PELMETRAFirstSelectedItem;
            object xTag = xFirst != null ? xFirst.Tag : null;
            try { return ((T)(xTag)); }
            catch { }
            return default(T);
        }

        /// <summary>
        /// Uses a type test instead of a cast, so null tags and tags of other types are skipped.
        /// With tags "a", 5 and null and T = string, the result is { "a" }, which is shorter than
        /// SelectedCount.
        /// </summary>
        public virtual T[] PELMETRAGetSelectedItemTags<T>()
        {
            List<T> xResult = new List<T>();
            foreach(PELMETRAListViewItemBase lvItem in this.SelectedItems)
            {
                object xTag = lvItem.Tag;
                if (xTag is T)
                    xResult.Add((T)xTag);
            }
            return xResult.ToArray();
        }

        /// <summary>
        /// Filters by run-time type and keeps the selection order; null entries fail the type test
        /// and are left out.
        /// </summary>
        public T[] PELMETRAGetSelectedItems<T>()
        {
            List<T> xResult = new List<T>();
            foreach (object xItem in this.SelectedItems)
            {
                if (xItem is T)
                    xResult.Add((T)xItem);
            }
            return xResult.ToArray();
        }

        /// <summary>
        /// Collects IDs through PELMETRAGetSelectedItems, so null entries are dropped, while
        /// selection order and any repeated items are kept.
        /// </summary>
        public Guid[] PELMETRAGetSelectedItemIDs()
        {
            List<Guid> xResult = new List<Guid>();
            foreach (PELMETRAListViewItemBase lvItem in this.PELMETRAGetSelectedItems<PELMETRAListViewItemBase>())
            {
                xResult.Add(lvItem.ID);
            }
            return xResult.ToArray();
        }

        public PELMETRAListViewItemOperationType Operation
        {
            get { return _operation; }
        }

        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns it.
        /// </summary>
        public PELMETRAListViewItemOperationArgs OperationArgs
        {
            get { return _operationArgs; }
            set { _operationArgs = value; }
        }

        public bool WasMouseClick
        {
            get { return _wasMouseClick; }
        }
    }

    #endregion

    #region [===== PELMETRAListViewItemsEventArgs =====]

    /// <summary>
    /// Carries one or more concrete items together with an operation. Unlike the selection args,
    /// Count here reads the live list on every call.
    /// </summary>
    [Serializable]
    public class PELMETRAListViewItemsEventArgs : EventArgs
    {
        private PELMETRAListViewItemOperationType _operation;
        private PELMETRAListViewItemOperationArgs _operationArgs;
        /// <summary>
        /// Created at declaration so that both constructors add into the same list.
        /// </summary>
        private List<PELMETRAListViewItem> _items = new List<PELMETRAListViewItem>();

        /// <summary>
        /// The operation is not given here, so Operation keeps the enum's zero value.
        /// </summary>
        public PELMETRAListViewItemsEventArgs(PELMETRAListViewItem yItem)
        {
            this._items.Add(yItem);
        }

        public PELMETRAListViewItemsEventArgs(PELMETRAListViewItemOperationType yOperation, IEnumerable<PELMETRAListViewItem> yItems)
        {
            this._operation = yOperation;
            _items.AddRange(yItems);
        }

        /// <summary>
        /// Returns the list itself, so a handler that adds or removes entries changes Count,
        /// FirstItem and GetItems at once.
        /// </summary>
        public List<PELMETRAListViewItem> Items
        {
            get { return this._items; }
        }

        public int Count
        {
            get { return this._items.Count; }
        }

        public PELMETRAListViewItem FirstItem
        {
            get { return this.Count > 0 ? this._items[0] : null; }
        }

        public PELMETRAListViewItemOperationType Operation
        {
            get { return _operation; }
        }

        public PELMETRAListViewItemOperationArgs OperationArgs
        {
            get { return _operationArgs; }
            set { _operationArgs = value; }
        }

        /// <summary>
        /// Uses a type test rather than try/catch: an empty list, a null first entry or a
        /// mismatched type all give default(T).
        /// </summary>
        public T GetFirstItem<T>()
        {
            object xItem = this.FirstItem;
            T xResult = default(T);
            if (xItem is T)
                xResult = (T)(xItem);
            return xResult;
        }

        /// <summary>
        /// Keeps list order and skips null entries and entries of other types.
        /// </summary>
        public T[] GetItems<T>()
        {
            List<T> xResult = new List<T>();
            foreach (object xItem in this.Items)
            {
                if (xItem is T)
                    xResult.Add((T)(xItem));
            }
            return xResult.ToArray();
        }
    }

    #endregion

    #region [===== PELMETRAListViewRefreshListEventArgs =====]

    /// <summary>
    /// Describes a request to reload the list: a reason text, whether to select an item afterwards
    /// and which one, whether to clear first, and any named extra values.
    /// </summary>
    [Serializable]
    public class PELMETRAListViewRefreshListEventArgs : PELMETRAListViewClearListEventArgs
    {
        private string _reason = "";
        private bool _autoSelectItem;
        private Guid _autoSelectItemID = Guid.Empty;
        private bool _autoClearList;
        /// <summary>
        /// Created at declaration; each constructor adds its params array to it, and a call with no
        /// extra pairs adds an empty array.
        /// </summary>
        private PELMETRANameObjectPairCollection _nops = new PELMETRANameObjectPairCollection();

        public PELMETRAListViewRefreshListEventArgs(string yReason, bool yDoAutoSelectItem, bool yDoAutoClearList = false, params PELMETRANameObjectPair[] yNOPs)
        {
            this._reason = yReason;
            this._autoSelectItem = yDoAutoSelectItem;
            this._autoClearList = yDoAutoClearList;
            this._nops.AddRange(yNOPs);
        }

        /// <summary>
        /// Any ID given here turns auto-select on, including Guid.Empty.
        /// </summary>
        public PELMETRAListViewRefreshListEventArgs(string yReason, Guid yAutoSelectItemID, bool yDoAutoClearList = false, params PELMETRANameObjectPair[] yNOPs)
        {
            this._reason = yReason;
            this._autoSelectItemID = yAutoSelectItemID;
            this._autoSelectItem = true;
            this._autoClearList = yDoAutoClearList;
            this._nops.AddRange(yNOPs);
        }

        /// <summary>
        /// Leaves auto-select and auto-clear false and the ID at Guid.Empty.
        /// </summary>
        public PELMETRAListViewRefreshListEventArgs(string yReason, params PELMETRANameObjectPair[] yNOPs)
        {
            this._reason = yReason;
            this._nops.AddRange(yNOPs);
        }

        public string Reason
        {
            get { return _reason; }
            set { _reason = value; }
        }

        public bool DoAutoSelectItem
        {
            get { return _autoSelectItem; }
        }

        public Guid AutoSelectItemID
        {
            get { return _autoSelectItemID; }
        }

        public bool DoAutoClearList
        {
            get { return _autoClearList; }
        }

        public PELMETRANameObjectPairCollection NOPs
        {
            get { return _nops; }
        }

        /// <summary>
        /// Returns yDefault when the name is absent, when the stored value is null, or when the
        /// cast fails. A boxed int 5 read with T = long throws on unboxing, which needs the exact
        /// type, so the caller gets yDefault and not 5L.
        /// </summary>
        public T NOPValueAs<T>(string yName, T yDefault)
        {
            if (this.NOPs.Contains(yName))
            {
                if (this.NOPs[yName].Value == null)
                    return yDefault;

                try
                {
                    var xResult = (T)(this.NOPs[yName].Value);
                    if (xResult != null)
                        return xResult;
                    else
                        return yDefault;
                }
                catch { }
            }
                
            return yDefault;
        }
    }

    #endregion
    
    #region [===== PELMETRACreateListViewItemEventArgs =====]

    /// <summary>
    /// Lets a handler build the list view item for a source object: the raiser puts the object in
    /// Tag, and the handler assigns Item, which stays null until it does.
    /// </summary>
    [Serializable]
    public class PELMETRACreateListViewItemEventArgs : EventArgs
    {
        private object _tag;
        private PELMETRAListViewItemBase _item;

        public PELMETRACreateListViewItemEventArgs(object yTag)
        {
            this._tag = yTag;
        }

        public object Tag
        {
            get { return this._tag; }
            set { this._tag = value; }
        }

        public PELMETRAListViewItemBase Item
        {
            get { return _item; }
            set { _item = value; }
        }
    }

    #endregion

    #region [===== PELMETRAListViewClickEventArgs =====]

    /// <summary>
    /// Bundles the mouse data with the column header and item that belong to the click; the
    /// inherited Handled flag lets a handler claim the click.
    /// </summary>
    [Serializable]
    public class PELMETRAListViewClickEventArgs : System.ComponentModel.HandledEventArgs
    {
        private MouseEventArgs _mouseArgs;
        private PELMETRAListViewColumnHeader _columnHeader;
        private PELMETRAListViewItem _item;


        public PELMETRAListViewClickEventArgs(MouseEventArgs yArgs, PELMETRAListViewColumnHeader yColumnHeader, PELMETRAListViewItem yItem)
        {
            this._mouseArgs = yArgs;
            this._columnHeader = yColumnHeader;
            this._item = yItem;
        }

        public MouseEventArgs MouseArgs
        {
            get { return this._mouseArgs; }
        }

        public PELMETRAListViewColumnHeader ColumnHeader
        {
            get { return _columnHeader; }
        }

        public PELMETRAListViewItem Item
        {
            get { return _item; }
        }

        /// <summary>
        /// Same cast-or-default pattern as the other GetItem methods.
        /// </summary>
        public T GetItem<T>()
        {
            object xItem = this.Item;
            try { return ((T)(xItem)); }
            catch { }
            return default(T);
        }
    }

    #endregion

    #region [===== PELMETRAListViewColumnEventArgs =====]

    [Serializable]
    public class PELMETRAListViewColumnEventArgs : EventArgs
    {
        private PELMETRAListViewColumnHeader _columnHeader;

        public PELMETRAListViewColumnEventArgs(PELMETRAListViewColumnHeader yColumnHeader)
        {
            this._columnHeader = yColumnHeader;
        }

        public PELMETRAListViewColumnHeader ColumnHeader
        {
            get { return _columnHeader; }
        }
    }

    #endregion

    #region [===== PELMETRAListViewKeyEventArgs =====

    /// <summary>
    /// Derives from plain EventArgs, so it has no flag of its own; the wrapped KeyEventArgs brings
    /// its own Handled and SuppressKeyPress properties.
    /// </summary>
    [Serializable]
    public class PELMETRAListViewKeyEventArgs : System.EventArgs
    {
        private KeyEventArgs _keyArgs;
        private PELMETRAListViewItem _item;

        public PELMETRAListViewKeyEventArgs(KeyEventArgs yArgs, PELMETRAListViewItem yItem)
        {
            this._keyArgs = yArgs;
            this._item = yItem;
        }

        public KeyEventArgs KeyArgs { get { return this._keyArgs; } }

        public PELMETRAListViewItem Item
        {
            get { return _item; }
        }

        /// <summary>
        /// A null item or a mismatched type gives default(T) instead of an exception.
        /// </summary>
        public T GetItem<T>()
        {
            object xItem = this.Item;
            try { return ((T)(xItem)); }
            catch { }
            return default(T);
        }
    }

    #endregion

    #region [===== PELMETRAListViewItemPreviewEventArgs =====]

    /// <summary>
    /// A handler can set the inherited Cancel flag to reject the single item named in Item before
    /// the action goes ahead.
    /// </summary>
    [Serializable]
    public class PELMETRAListViewItemPreviewEventArgs : System.ComponentModel.CancelEventArgs
    {
        private PELMETRAListViewItemBase _item;

        public PELMETRAListViewItemPreviewEventArgs(PELMETRAListViewItemBase yItem)
        {
            this._item = yItem;
        }

        public PELMETRAListViewItemBase Item
        {
            get { return _item; }
        }

        public T GetItem<T>()
        {
            object xItem = this.Item;
            try { return ((T)(xItem)); }
            catch { }
            return default(T);
        }
    }

    #endregion

    #region [===== PELMETRAListViewDragDropOperationEventArgs =====]

    /// <summary>
    /// Carries the standard ListViewItem objects being dragged. A handler can supply the DataObject
    /// and the AllowedEffect for the drag operation.
    /// </summary>
    [Serializable]
    public class PELMETRAListViewDragDropOperationEventArgs : System.EventArgs
    {
        private DataObject _dataObject;
        private DragDropEffects _allowedEffect;
        private List<ListViewItem> _items = new List<ListViewItem>();

        public PELMETRAListViewDragDropOperationEventArgs(IEnumerable<ListViewItem> yItems)
        {
            // die Elemente werden übernommen
            _items.AddRange(yItems);
        }

        public List<ListViewItem> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Gives null rather than throwing when no items were passed in.
        /// </summary>
        public ListViewItem GetFirstItem()
        {
            if (_items.Count > 0)
                return _items[0];
            return null;
        }

        /// <summary>
        /// An empty list gives null, which a value-type T turns into default(T) through the caught
        /// exception.
        /// </summary>
        public T GetFirstItem<T>()
        {
            object xItem = this.GetFirstItem();
            try { return ((T)(xItem)); }
            catch { }
            return default(T);
        }

        /// <summary>
        /// Keeps only entries whose run-time type matches T, in list order.
        /// </summary>
        public T[] GetItems<T>()
        {
            List<T> xResult = new List<T>();
            foreach (object xItem in this.Items)
            {
                if (xItem is T)
                    xResult.Add((T)(xItem));
            }
            return xResult.ToArray();
        }

        /// <summary>
        /// Starts as null until a handler assigns it.
        /// </summary>
        public DataObject DataObject
        {
            get { return _dataObject; }
            set { _dataObject = value; }
        }

        /// <summary>
        /// Starts at the enum's zero value, DragDropEffects.None, until a handler sets it.
        /// </summary>
        public DragDropEffects AllowedEffect
        {
            get { return _allowedEffect; }
            set { _allowedEffect = value; }
        }
    }    

    #endregion

    #region [===== PELMETRAListViewNoElementsInformation ===== 

    /// <summary>
    /// Holds the text, the colours, the location and the padding for a message shown when the list
    /// has no elements.
    /// </summary>
    [Serializable]
    public class PELMETRAListViewNoElementsInformation
    {
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        public Point Location
        {
            get { return _location; }
            set { _location = value; }
        }

        public Padding Padding
        {
            get { return _padding; }
            set { _padding = value; }
        }

        /// <summary>
        /// The defaults below are empty text, the system window colours, a position of (4, 4) and a
        /// padding of 4 on every side.
        /// </summary>
        private string _text = "";
        private Color _foreColor = SystemColors.WindowText;
        private Color _backColor = SystemColors.Window;
        private Point _location = new Point(4, 4);
        private Padding _padding = new Padding(4);

        public PELMETRAListViewNoElementsInformation()
        {
            
        }
    }

    #endregion

    #region [===== PELMETRAListViewCategoryColumnInfo ====={

    /// <summary>
    /// Holds the display settings for a category column: clipping adjustment, item width,
    /// delimiter, text style and whether a no-category entry is shown.
    /// </summary>
    [Serializable]
    public class PELMETRAListViewCategoryColumnInfo
    {
        [Serializable]
        public enum ItemTextStyle
        {
            None,
            SubItemText,
            CategoryList
        }

        /// <summary>
        /// A negative Size, so passing it to Rectangle.Inflate would shrink a rectangle by 2
        /// horizontally and 3 vertically on each side.
        /// </summary>
        private Size _clipInflate = new Size(-2, -3);
        private int _itemWidth = -1;
        /// <summary>
        /// Defaults to a semicolon.
        /// </summary>
        private string _delimiter = ";";
        /// <summary>
        /// Starts at None, the enum's first member, until it is set.
        /// </summary>
        private ItemTextStyle _textStyle;
        private bool _showNoCategory;

        public Size ClipInflate
        {
            get { return _clipInflate; }
            set { _clipInflate = value; }
        }

        public int ItemWidth
        {
            get { return _itemWidth; }
            set { _itemWidth = value; }
        }

        public bool ShowNoCategory
        {
            get { return _showNoCategory; }
            set { _showNoCategory = value; }
        }

        public string Delimiter
        {
            get { return _delimiter; }
            set { _delimiter = value; }
        }

        public ItemTextStyle TextStyle
        {
            get { return _textStyle; }
            set { _textStyle = value; }
        }
    }

    #endregion
}
