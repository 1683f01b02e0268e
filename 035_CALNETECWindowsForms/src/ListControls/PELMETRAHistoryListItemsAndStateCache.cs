using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Xml;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Settings;


namespace CALNETEC.Windows.Forms.ListControls
{  
    public class PELMETRAListItemsStateCache : IDisposable
    {
        HashtableEx<string,PELMETRAListItemsState> _htxControls = new HashtableEx<string,PELMETRAListItemsState>();

        public HashtableEx<string,PELMETRAListItemsState> ListControls {get { return _htxControls; }}

        public PELMETRAListItemsState this[string yControlName]
        {
            get { return _htxControls[yControlName, null]; }
        }

        /// <summary>
        /// Keeps an existing state object for the name and loads stored values into it, so calling
        /// this twice reloads from the store rather than replacing the object.
        /// </summary>
        public void RegisterControl(string yControlName)
        {
            if (!ListControls.ContainsKey(yControlName))
            {
                ListControls[yControlName] = new PELMETRAListItemsState();
            }
            PELMETRAListItemsStateCacheHolder yHolder = new PELMETRAListItemsStateCacheHolder(yControlName, ListControls[yControlName]);
            yHolder.ReadFromSettingsStore();
        }

        #region PELMETRAListItemsStateCacheHolder
        [Serializable]
        public class PELMETRAListItemsStateCacheHolder : CALNETEC.Windows.Forms.Settings.PELMETRASettingsHolderObject
        {
            /// <summary>
            /// The settings key embeds the control name, so each list control keeps its read state
            /// under its own entry.
            /// </summary>
            public PELMETRAListItemsStateCacheHolder(string yControlName, PELMETRAListItemsState yPELMETRAListItemsState)
                : base("Lese-Status von Listeneinträgen", E2KGUIManager.GUISettings.PELMETRASettingsInfosScopeType, "PELMETRAListItemsStateCache."+yControlName, null)
            {
                RegisterObject("ListItemsState", yPELMETRAListItemsState);
            }

            public PELMETRAListItemsState ListItemsState{get{return GetNamedSettingsAs<PELMETRAListItemsState>("ListItemsState");}}
        }
        #endregion PELMETRAListItemsStateCacheHolder

        #region PELMETRAListItemsUpdateCache

        [Serializable]
        public class PELMETRAListItemsState : IXmlNodeSaveable
        {
            public PELMETRAListItemsState(Guid yItemID) { SetAccessedNow(yItemID); }

            public PELMETRAListItemsState() { }

            public HashtableEx<Guid,DateTime> AccessedItems { get { return _htxAccessed; } }

            /// <summary>
            /// Records the reset date and drops every access stamp older than it, which keeps the
            /// stored table from growing without limit. Unread state for the dropped IDs then
            /// follows from the reset date alone.
            /// </summary>
            public void Reset(DateTime yLastReset)
            {
                lock (_htxAccessed.SyncRoot)
                {
                    _lastReset = yLastReset;
                    // Iterates over a key snapshot because entries are removed inside the loop;
                    // enumerating the live table while removing would fail.
                    foreach (Guid yID in _htxAccessed.KeysToArray())
                    {
                        // Removes only stamps strictly older than the reset; a stamp equal to the
                        // reset time stays.
                        if (_htxAccessed[yID] < yLastReset)
                            _htxAccessed.Remove(yID);
                    }
                }
            }

            public bool IsAccessed(Guid yItemID, DateTime yReference)
            {
                bool yResult = false;
                lock (_htxAccessed.SyncRoot)
                {
                    if (_htxAccessed.ContainsKey(yItemID))
                    {
                        // Strictly later: an access stamped exactly at the reference time still
                        // counts as unread, so an entry changed after it was read shows as unread
                        // again.
                        yResult = _htxAccessed[yItemID] > yReference;
                    }
                    else
                    {
                        // An ID absent from the table counts as read only when the reference date
                        // lies before the last reset, so entries older than a reset need no stored
                        // timestamp to be treated as read.
                        yResult = yReference < _lastReset;
                    }
                }
                return yResult;
            }

            public void SetAccessedNow(Guid yItemID)
            {
                lock (_htxAccessed.SyncRoot)
                {
                    _htxAccessed[yItemID] = DateTime.Now;
                }
            }

            #region << XmlHelper >>
            public void ReadFromXmlNode(XmlNode yNode)
            {
                foreach (XmlNode yChild in yNode.ChildNodes)
                {
                    if (yChild.Name == "Item")
                    {
                        Guid yID = XmlHelper.GetAttributeValue("ID", Guid.Empty, yChild);
                        DateTime yAccess = XmlHelper.GetAttributeValue("Access", DateTime.MinValue, yChild);
                        // Skips entries with no ID and any access at or before the last reset;
                        // those would be dropped by Reset anyway and are already covered by the
                        // reset date in IsAccessed.
                        if ((yID != Guid.Empty)&&(yAccess > _lastReset))
                        {
                            _htxAccessed[yID] = yAccess;
                            E2KGUIManager.DebugLog.AddIfActive("PELMETRAPreviews", "ID:{0} Access: {1}", yID, yAccess);
                        }
                    }
                }
            }

            public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
            {
                foreach(Guid yID in _htxAccessed.KeysToArray())
                {
                    XmlNode yChild = XmlHelper.CreateSubNode("Item", yNode, yDocument);
                    XmlHelper.SetAttributeValue("ID", yID , yChild, yDocument); 
                    XmlHelper.SetAttributeValue("Access", _htxAccessed[yID], yChild, yDocument);
                }
            }
            #endregion << XmlHelper >>

            HashtableEx<Guid,DateTime> _htxAccessed = new HashtableEx<Guid,DateTime>();

            /// <summary>
            /// Starts at midnight today, so before any Reset call every entry whose reference date
            /// is before today is treated as read, and only entries dated today or later need an
            /// access stamp.
            /// </summary>
            DateTime _lastReset = DateTime.Today;
        }
        #endregion PELMETRAListItemsUpdateCache

        /// <summary>
        /// A refresh is needed when the item itself is not flagged as read or the cache does not
        /// count it as read for its reference date; only when both agree can the refresh be
        /// skipped.
        /// </summary>
        public bool IsAccessRefreshNeeded(string yControlName, PELMETRAListViewItem yItem)
        {
            bool yIsAccessReady = IsAccessed(yControlName, yItem.ID, yItem.LastAccessReferenceDate());
            return ((!yItem.IsAccessed)||(!yIsAccessReady));
        }

        /// <summary>
        /// An unregistered control name gives false, so all its entries show as unread until it is
        /// registered or an access is recorded.
        /// </summary>
        public bool IsAccessed(string yControlName, Guid yItemID, DateTime yReference)
        {
            bool yResult = false;
            if (this.ListControls.ContainsKey(yControlName))
            {
                return this.ListControls[yControlName].IsAccessed(yItemID, yReference);
            }
            return yResult;
        }

        /// <summary>
        /// Stamps the item first and then the cache, so both use the current local time, but two
        /// separate DateTime.Now reads; the values may differ slightly.
        /// </summary>
        public void SetAccessedNow(string yControlName, PELMETRAListViewItem yItem)
        {
            yItem.LastAccess = DateTime.Now;
            SetAccessedNow(yControlName,yItem.ID);
        }

        /// <summary>
        /// Creates the state for a control name on first use, then writes the whole state for that
        /// control back to the settings store on every call, so each read mark persists at once.
        /// </summary>
        public void SetAccessedNow(string yControlName, Guid yItemID)
        {
            if (this.ListControls.ContainsKey(yControlName))
            {
                this.ListControls[yControlName].SetAccessedNow(yItemID);
            }
            else
            {
                this.ListControls[yControlName] = new PELMETRAListItemsState(yItemID);
            }
            PELMETRAListItemsStateCacheHolder yHolder = new PELMETRAListItemsStateCacheHolder(yControlName, this.ListControls[yControlName]);
            yHolder.WriteToSettingsStore();
        }

        public void Dispose()
        {
            
        }
    }

    [Serializable]
    public class PELMETRAHistoryListEventArgs : EventArgs
    {
        IE2KHistoryDataHolder _dataHolder = null;

        public PELMETRAHistoryListEventArgs() { }

        public PELMETRAHistoryListEventArgs(IE2KHistoryDataHolder yDataHolder)
        {
            _dataHolder = yDataHolder;
        }

        public IE2KHistoryDataHolder DataHolder
        {
            get { return _dataHolder; }
            set { _dataHolder = value; }
        }
    }

    [Serializable]
    public class PELMETRAHistoryListViewItem : PELMETRAListViewItem
    {
        public const string CH_ICON = "ICON";

        public const string CH_DATE = "DATE";

        public const string CH_TEXT = "TEXT";

        public const string CH_COMMENT = "COMMENT";

        /// <summary>
        /// Subitem indexes follow the column order set up in ApplyColumnHeaders: 0 icon, 1 date, 2
        /// text, 3 comment.
        /// </summary>
        public DateTime GetDateValue()
        {
            DateTime yValue = DateTime.MinValue;
            // A date that cannot be parsed yields DateTime.MinValue instead of throwing; callers
            // write that value into the data holder unchanged.
            DateTime.TryParse(SubItems[1].Text, out yValue);
            return yValue;
        }

        public string GetTextValue()
        {
            return SubItems[2].Text;
        }

        
        public string GetCommentValue()
        {
            return SubItems[3].Text;
        }

        #region << Properties >>
        public CALNETEC.Windows.Forms.ListControls.IE2KHistoryDataHolder History
        {
            get 
            { 
                return Tag as IE2KHistoryDataHolder;
            }
        }

        #endregion

        public PELMETRAHistoryListViewItem(IE2KHistoryDataHolder yHDH)
            :base()
        {
            this.Tag = yHDH;
        }

        public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
        {
            yLCB.PELMETRAAddColumnHeader(
                CH_ICON,
                "",
                20,
                HorizontalAlignment.Left,
                true,
                PELMETRAListAutoSizeType.None,
                20,
                0,
                PELMETRAListSortType.None,
                "",
                ""
            ).ReadOnly = true;

            yLCB.PELMETRAAddColumnHeader(
                CH_DATE,
                "Datum",
                100,
                HorizontalAlignment.Left,
                true,
                PELMETRAListAutoSizeType.None,
                30,
                0,
                PELMETRAListSortType.None,
                "",
                ""
            );

            yLCB.PELMETRAAddColumnHeader(
                CH_TEXT,
                "Text",
                150,
                HorizontalAlignment.Left,
                true,
                PELMETRAListAutoSizeType.ListView,
                30,
                0,
                PELMETRAListSortType.None,
                "",
                ""
            );

            yLCB.PELMETRAAddColumnHeader(
                CH_COMMENT,
                "Kommentar",
                150,
                HorizontalAlignment.Left,
                false,
                PELMETRAListAutoSizeType.ListView,
                30,
                0,
                PELMETRAListSortType.None,
                "",
                ""
            );
        }

        /// <summary>
        /// Rebuilds the subitems from the data holder in column order; the empty Text fills the
        /// icon column so date, text and comment land at indexes 1 to 3.
        /// </summary>
        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            this.Text = "";
            this.AddDateZ(this.History.Date);
            this.Add(this.History.Text);
            this.Add(this.History.Comment);
            yClearInternalSubItemsAfterwards = true;
            return true;
        }

    }

    public class PELMETRAHistoryListControl : PELMETRAListControl, IReadOnlyControllable
    {
        private string _columnHeaderDate = "Datum";
        private string _columnHeaderText = "Text";
        private string _columnHeaderComment = "Kommentar";

        private System.ComponentModel.IContainer components;
        private PELMETRAListViewItemEditor itemEditor;

        private bool _multiLineTextBox = false;
        private bool _autoCloseEditPanelOnLeave = false;
        private bool _useAutoSetValues = false;
        private bool _useComment = false;

        private object _eventKeyPELMETRACreateNewDataHolder = new object();

        [Category("PELMETRAHistoryListControl")]
        public event PELMETRAHistoryListDelegate PELMETRACreateNewDataHolder
        {
            add{Events.AddHandler(_eventKeyPELMETRACreateNewDataHolder, value);}
            remove{Events.RemoveHandler(_eventKeyPELMETRACreateNewDataHolder, value);}
        }

        protected bool IsHookedPELMETRACreateNewDataHolder() 
        {
            return (Events[_eventKeyPELMETRACreateNewDataHolder] != null);   
        }

        private void RaisePELMETRACreateNewDataHolder(object ySender, PELMETRAHistoryListEventArgs yArgs)
        {
            PELMETRAHistoryListDelegate yDelegate = Events[_eventKeyPELMETRACreateNewDataHolder] as PELMETRAHistoryListDelegate;    
            if (yDelegate!=null) yDelegate(ySender, yArgs);
        }

        #region OnReadOnlyChanged
        protected override void OnReadOnlyChanged(EventArgs e)
        {
            base.OnReadOnlyChanged (e);
            itemEditor.ReadOnly = this.ReadOnly;
            this.XShowReadOnly();
        }

        // can be overriden to set the back color, eg...
        protected virtual void XShowReadOnly()
        {

        }
        #endregion //(OnReadOnlyChanged)

        #region MultiLineTextBox

        [Category("PELMETRAHistoryListControl"), Browsable(true), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        , Description("Sollen Multiline Dropdowns verwendet werden")]
        public bool MultiLineTextBox { get { return this._multiLineTextBox; } set { this._multiLineTextBox = value;
                // Adding or removing the multiline popup for the text column changes the editor
                // layout, so the panel is rebuilt in both branches.
                if (this._multiLineTextBox)
                {
                    this.ItemEditor.PELMETRAAddMultiLineTextPopupControl("TEXT");
                    this.itemEditor.PELMETRAApplyColumnsAndSetupPanel();
                }
                else
                {
                    this.ItemEditor.PELMETRARemoveColumnDescriptor("TEXT");
                    this.itemEditor.PELMETRAApplyColumnsAndSetupPanel();
                }} }

        #endregion //(MultiLineTextBox)

        #region AutoCloseEditPanelOnLeave

        [Category("PELMETRAHistoryListControl"), Browsable(true), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool AutoCloseEditPanelOnLeave { get { return this._autoCloseEditPanelOnLeave; } set { this._autoCloseEditPanelOnLeave = value; } }

        #endregion //(AutoCloseEditPanelOnLeave)

        #region UseAutoSetValues

        [Category("PELMETRAHistoryListControl"), Browsable(true), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        , Description("Werden die Values bereits im AfterWriteListViewData befüllt?\r\nAlternativ dazu: PELMETRAWriteListViewData()")]
        public bool UseAutoSetValues { get { return this._useAutoSetValues; } set { this._useAutoSetValues = value; } }

        #endregion //(UseAutoSetValues)

        #region UseComment

        [Category("PELMETRAHistoryListControl"), Browsable(true), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        , Description("Soll die Kommentarspalte beutzt werden?")]
        public bool UseComment 
        { 
            get { return this._useComment; }
            set 
            { 
                this._useComment = value; 
                // Before the list view and its columns exist the flag is only stored; column
                // visibility and the editor panel are updated only once they are present.
                if ((this.ListView!=null)&&(this.ListView.PELMETRAColumnHeaders!=null))
                {
                    PELMETRAListViewColumnHeader theColumnHeader = this.ListView.PELMETRAColumnHeaders[PELMETRAHistoryListViewItem.CH_COMMENT];
                    if (theColumnHeader!=null)
                    {
                        theColumnHeader.Visible = this._useComment;
                    }
                    this.itemEditor.PELMETRAApplyColumnsAndSetupPanel();
                }
            } 
        }

        #endregion //(UseComment)

        #region ColumnHeaderDate
        [Category("PELMETRAHistoryListControl"), Browsable(true), DefaultValue("Datum"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ,Description("Column-Header-Datum")]
        public string ColumnHeaderDate 
        {
            get { return this._columnHeaderDate; }
            set 
            {
                _columnHeaderDate = value; 
                if ((ListView!=null)&&(ListView.PELMETRAColumnHeaders!=null))
                {
                    PELMETRAListViewColumnHeader theColumnHeader = ListView.PELMETRAColumnHeaders[PELMETRAHistoryListViewItem.CH_DATE];
                    if (theColumnHeader!=null) theColumnHeader.Text = value;
                }
            }
        }
        #endregion //(ColumnHeaderDate)

        #region ColumnHeaderText
        [Category("PELMETRAHistoryListControl"), Browsable(true), DefaultValue("Text"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ,Description("Column-Header-Text")]
        public string ColumnHeaderText 
        {
            get { return this._columnHeaderText; }
            set 
            {
                _columnHeaderText = value; 
                if ((ListView!=null)&&(ListView.PELMETRAColumnHeaders!=null))
                {
                    PELMETRAListViewColumnHeader theColumnHeader = ListView.PELMETRAColumnHeaders[PELMETRAHistoryListViewItem.CH_TEXT];
                    if (theColumnHeader!=null) theColumnHeader.Text = value;
                }
            }
        }
        #endregion //(ColumnHeaderText)

        #region ColumnHeaderComment
        [Category("PELMETRAHistoryListControl"), Browsable(true), DefaultValue("Kommentar"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ,Description("Column-Header-Kommentar")]
        public string ColumnHeaderComment 
        {
            get { return this._columnHeaderComment; }
            set 
            {
                _columnHeaderComment = value; 
                if ((ListView!=null)&&(ListView.PELMETRAColumnHeaders!=null))
                {
                    PELMETRAListViewColumnHeader theColumnHeader = ListView.PELMETRAColumnHeaders[PELMETRAHistoryListViewItem.CH_COMMENT];
                    if (theColumnHeader!=null) theColumnHeader.Text = value;
                }
            }
        }
        #endregion //(ColumnHeaderComment)


        #region ItemEditor

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListViewItemEditor ItemEditor { get { return this.itemEditor; } }

        #endregion //(ItemEditor)

        public PELMETRAHistoryListControl()
        {
            InitializeComponent();
	
            // Setup runs only at run time so the designer does not build columns, hook editor
            // events or load images.
            if (CALNETECRunMode.Active)
            {
                this.ListStyle = PELMETRAListViewStyle.ListView;
                this.MultiSelect = false;
                this.PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Simple;
                this.PELMETRAConfig.CustomizePossible = false;
                this.PELMETRAConfig.Details.Possible = false;
                this.PELMETRAConfig.SimpleToolstripVisible = true;
                this.PELMETRAConfig.SingleSelectManipulations.Delete.Warning = false;

                this.PELMETRASimpleListContextMenu.biAddNew.ImageKeyPath = PELMETRAImageNames.TABLE.InsertRow;
                this.PELMETRASimpleListContextMenu.biEditOrOpen.Possible = false;
                this.PELMETRASimpleListContextMenu.biMoveUp.Possible = true;
                this.PELMETRASimpleListContextMenu.biMoveDown.Possible = true;

                // A throwaway item with no holder is enough here because ApplyColumnHeaders only
                // defines columns and does not touch the tag.
                PELMETRAApplyColumnHeadersFrom(new PELMETRAHistoryListViewItem(null), true);

                this.ListView.GridLines = true;
                this.ListView.SmallImageList = PELMETRAImageListStatifier.PELMETRANativeImageList;

                // The date column gets its drop-down before the editor is attached to the list
                // view.
                this.itemEditor.PELMETRAAddDateDropDownColumn(PELMETRAHistoryListViewItem.CH_DATE);
                this.itemEditor.ApplyToListView(this.ListView, true);
                this.itemEditor.AfterWriteListViewItemData += new PELMETRAListViewEditorItemEventHandler(itemEditor_AfterWriteListViewItemData);
                this.itemEditor.EditControlTextChanged += new PELMETRAListViewEditorEventHandler(itemEditor_EditControlTextChanged);
                this.itemEditor.AddNewListViewItem += new EventHandler(itemEditor_AddNewListViewItem);
                this.itemEditor.LeaveEditPanel += new EventHandler(itemEditor_LeaveEditPanel);

                PELMETRASettings.Gridlines = true;
            }
        }

        public void PELMETRASetDataHolders(IEnumerable<IE2KHistoryDataHolder> yHolders)
        {
            this.PELMETRAClearList();
            List<PELMETRAHistoryListViewItem> yItemList = new List<PELMETRAHistoryListViewItem>();
            foreach (IE2KHistoryDataHolder yHolder in yHolders)
            {
                yItemList.Add(new PELMETRAHistoryListViewItem(yHolder));
            }

            this.PELMETRABulkAddItems(yItemList);
        }

        public IE2KHistoryDataHolder[] PELMETRAGetDataHolders()
        {
            return this.PELMETRAGetItemTags<IE2KHistoryDataHolder>();
        }

        /// <summary>
        /// Forces the editor to validate first so a pending inline edit reaches the list item
        /// before values are copied back. Date and text are copied, and the comment too when the
        /// comment column is used.
        /// </summary>
        public void PELMETRAWriteListViewData()
        {
            itemEditor.ForceValidation();
            foreach (PELMETRAHistoryListViewItem yItem in this.ListView.Items)
            {
                yItem.History.Date = yItem.GetDateValue();
                yItem.History.Text = yItem.GetTextValue();
                if (_useComment) yItem.History.Comment = yItem.GetCommentValue();
            }
        }

        void itemEditor_EditControlTextChanged(object sender, PELMETRAListViewEditorEventArgs e)
        {
            this.PELMETRANotifyEventOccurred(new PELMETRANotificationEventArgs(e.EditControl, PELMETRANotificationEventType.ControlTextChange, ""));
        }


        /// <summary>
        /// Copies values back per edited item only when UseAutoSetValues is set; otherwise callers
        /// must use PELMETRAWriteListViewData.
        /// </summary>
        void itemEditor_AfterWriteListViewItemData(object sender, PELMETRAListViewEditorItemEventArgs e)
        {
            if (_useAutoSetValues)
            {
                PELMETRAHistoryListViewItem yCurrentItem = e.SelectedItem as PELMETRAHistoryListViewItem;
                yCurrentItem.History.Date = yCurrentItem.GetDateValue();
                yCurrentItem.History.Text = yCurrentItem.GetTextValue();
                if (_useComment) yCurrentItem.History.Comment = yCurrentItem.GetCommentValue();
            }
        }


        /// <summary>
        /// Hides the edit panel only when focus left the whole control, so moving between the list
        /// and the editor keeps it open.
        /// </summary>
        void itemEditor_LeaveEditPanel(object sender, EventArgs e)
        {
            if (!this.ContainsFocus) this.itemEditor.PELMETRAHideEditPanel();
        }


        void itemEditor_AddNewListViewItem(object sender, EventArgs e)
        {
            AddNew();
        }


        /// <summary>
        /// Handlers may supply their own data holder through the event args; when none does, a
        /// default holder is created so a new row always has a tag.
        /// </summary>
        protected virtual IE2KHistoryDataHolder OnPELMETRACreateNewDataHolder(PELMETRAHistoryListEventArgs e)
        {            
            RaisePELMETRACreateNewDataHolder(this, e);
            if (e.DataHolder==null) e.DataHolder = new PELMETRAHistoryListDataHolder();
            return e.DataHolder;
        }

        /// <summary>
        /// Marshals to the UI thread because list items may only be changed on the thread that owns
        /// the control.
        /// </summary>
        private void AddNew()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.AddNew));
                return;
            }

            PELMETRAHistoryListViewItem _addedItem = new PELMETRAHistoryListViewItem(OnPELMETRACreateNewDataHolder(new PELMETRAHistoryListEventArgs()));
            this.PELMETRAAddListViewItem(_addedItem);
            this.ListView.PELMETRASelectSingleItem(_addedItem, false);
            this.PELMETRANotifyEventControlValueChanged();
        }

        public override void OnPELMETRAHandleMenuOperation(PELMETRAContextMenuHandleOperationEventArgs e)
        {
            base.OnPELMETRAHandleMenuOperation(e);
            if (e.OperationTyp == PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick)
            {
                // Validates the form before acting so an open inline edit is committed before rows
                // are added or moved.
                this.ParentForm.Validate();
                switch (e.ClickedMenuItem.Name)
                {
                    case "ADDNEW":
                        {
                            this.AddNew()    ;
                            break;
                        }
                    case "MOVEUP":
                        {
                            this.ListView.PELMETRAMoveSelectedItemUp();
                            this.PELMETRANotifyEventControlValueChanged();
                            break;
                        }
                    case "MOVEDOWN":
                        {
                            this.ListView.PELMETRAMoveSelectedItemDown();
                            this.PELMETRANotifyEventControlValueChanged();
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Removes only the first selected item, then selects the one at the previous index so the
        /// selection stays near the deleted row.
        /// </summary>
        protected override void OnPELMETRAListViewDeleteSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {            
            base.OnPELMETRAListViewDeleteSelectedItems (e);
            PELMETRAListViewItemBase _firstSelectedItem = e.PELMETRAFirstSelectedItem;
            int _firstSelectedItemIndex = _firstSelectedItem.Index;
            this.ListView.PELMETRARemoveItem(_firstSelectedItem);
            this.ListView.PELMETRASelectSingleItem(_firstSelectedItemIndex, PELMETRAListViewSelectionMove.PreviousIndex, false);
            this.PELMETRANotifyEventControlValueChanged();
        }

        #region Vom Komponenten-Designer generierter Code

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.itemEditor = new CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemEditor(this.components);
            this.panelContents.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelListe
            // 
            this.panelListe.Size = new System.Drawing.Size(601, 265);
            // 
            // panelDetails
            // 
            this.panelDetails.Location = new System.Drawing.Point(0, 268);
            this.panelDetails.Size = new System.Drawing.Size(601, 165);
            // 
            // panelHeader
            // 
            this.panelHeader.Size = new System.Drawing.Size(629, 0);
            // 
            // panelListFilter
            // 
            this.panelListFilter.Size = new System.Drawing.Size(629, 0);
            // 
            // panelContents
            // 
            this.panelContents.Location = new System.Drawing.Point(0, 4);
            this.panelContents.Size = new System.Drawing.Size(601, 433);
            // 
            // PELMETRAHistoryListControl
            // 
            this.Name = "PELMETRAHistoryListControl";
            this.Size = new System.Drawing.Size(629, 437);
            this.panelContents.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

}
