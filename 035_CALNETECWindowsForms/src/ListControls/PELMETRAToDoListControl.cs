/*
 * Edits a to-do list where each row carries an IE2KToDoListDataHolder in its Tag and shows an
 * icon, a date and a text, with checked rows drawn struck out in grey. The designer-created
 * itemEditor edits cells in place, using a date drop-down on DATE and an optional multiline popup
 * on TEXT. Edited values reach the holders in one of two ways: after every editor write when
 * UseAutoSetValues is set, or all at once through PELMETRAWriteListViewData, which also runs on
 * every check-state change before the changed rows are refreshed. New rows come from AddNew,
 * reached from the editor or the ADDNEW menu item; the holder for a new row comes from the
 * PELMETRACreateNewDataHolder event, with a default holder used when no handler supplies one.
 * Adding, moving and deleting rows each raise a value-changed notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.ListControls
{
    /// <summary>
    /// Listencontrol(versatile) ToDo
    /// </summary>
    public partial class PELMETRAToDoListControl : PELMETRAListControl
    {
        #region ------------------------------------------------ Definitionen ------------------------------------------------

        /// <summary>
        /// An identity key for this event in the component's Events list; only its reference
        /// matters.
        /// </summary>
        object _eventKeyPELMETRACreateNewDataHolder = new object();
        /// <summary>
        /// In diesem Event kann auf bestimmte Besonderheiten im Controller eingegangen werden
        /// </summary>
        [Category("PELMETRAToDoListControl")]
        public event PELMETRAToDoListDelegate PELMETRACreateNewDataHolder
        {
            add { base.Events.AddHandler(_eventKeyPELMETRACreateNewDataHolder, value); }
            remove { base.Events.RemoveHandler(_eventKeyPELMETRACreateNewDataHolder, value); }
        }

        /// <summary>
        /// True when at least one handler is subscribed.
        /// </summary>
        protected bool IsHookedPELMETRACreateNewDataHolder()
        {
            return (base.Events[_eventKeyPELMETRACreateNewDataHolder] != null);
        }

        /// <summary>
        /// The handler is null when nobody has subscribed, and the event is then skipped.
        /// </summary>
        private void RaisePELMETRACreateNewDataHolder(object ySender, PELMETRAToDoListEventArgs yArgs)
        {
            PELMETRAToDoListDelegate handler = base.Events[_eventKeyPELMETRACreateNewDataHolder] as PELMETRAToDoListDelegate;
            if (handler != null) handler(ySender, yArgs);
        }

        #endregion
        #region ------------------------------------------------ Design-/Runtime-Properties ------------------------------------------------

        /// <summary>
        /// ItemEditor returns the same itemEditor instance that the setter also uses directly.
        /// </summary>
        bool _multiLineTextBox = false;

        /// <summary>
        /// Sollen Multiline Dropdowns verwendet werden
        /// </summary>
        [Category("PELMETRAToDoListControl"), Browsable(true), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Sollen Multiline Dropdowns verwendet werden")]
        public bool MultiLineTextBox
        {
            get { return _multiLineTextBox; }
            set
            {
                _multiLineTextBox = value;
                // True adds a multiline popup for the TEXT column and false removes the TEXT
                // descriptor. In both cases the editor columns and panel are re-applied
                // afterwards.
                if (_multiLineTextBox)
                {
                    ItemEditor.PELMETRAAddMultiLineTextPopupControl("TEXT");
                    itemEditor.PELMETRAApplyColumnsAndSetupPanel();
                }
                else
                {
                    ItemEditor.PELMETRARemoveColumnDescriptor("TEXT");
                    itemEditor.PELMETRAApplyColumnsAndSetupPanel();
                }
            }
        }

        bool _autoCloseEditPanelOnLeave = false;

        [Category("PELMETRAToDoListControl"), Browsable(true), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool AutoCloseEditPanelOnLeave
        {
            get { return _autoCloseEditPanelOnLeave; }
            set { _autoCloseEditPanelOnLeave = value; }
        }


        /// <summary>
        /// When true, every editor write copies the row straight into its holder; when false
        /// callers must call PELMETRAWriteListViewData.
        /// </summary>
        bool _useAutoSetValues = false;

        [Category("PELMETRAToDoListControl"), Browsable(true), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Werden die Values bereits im AfterWriteListViewData befüllt?\r\nAlternativ dazu: PELMETRAWriteListViewData()")]
        public bool UseAutoSetValues
        {

            get { return _useAutoSetValues; }
            set { _useAutoSetValues = value; }
        }

        string _columnHeaderText = "Text";

        [Category("PELMETRAToDoListControl"), Browsable(true), DefaultValue("Text"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Column-Header-Text")]
        public string ColumnHeaderText
        {
            get { return _columnHeaderText; }
            set
            {
                _columnHeaderText = value;
                // If the header collection does not exist yet, the text is only stored.
                if (ListView != null && ListView.PELMETRAColumnHeaders != null)
                {
                    // Looks up the header by CH_TEXT, the key registered in
                    // PELMETRAToDoListViewItem.ApplyColumnHeaders.
                    var nameHeader = ListView.PELMETRAColumnHeaders[PELMETRAToDoListViewItem.CH_TEXT];
                    if (nameHeader != null) nameHeader.Text = value;
                }
            }
        }

        /// <summary>
        /// The initial value matches both DefaultValue and the header text that ApplyColumnHeaders
        /// creates.
        /// </summary>
        string _columnHeaderDate = "Datum";

        [Category("PELMETRAToDoListControl"), Browsable(true), DefaultValue("Datum"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Column-Header-Datum")]
        public string ColumnHeaderDate
        {
            get { return _columnHeaderDate; }
            set
            {
                _columnHeaderDate = value;
                if (ListView != null && ListView.PELMETRAColumnHeaders != null)
                {
                    // Same pattern as ColumnHeaderText, using the CH_DATE key.
                    var nameHeader = ListView.PELMETRAColumnHeaders[PELMETRAToDoListViewItem.CH_DATE];
                    if (nameHeader != null) nameHeader.Text = value;
                }
            }
        }

        /// <summary>
        /// Exposes the editor created in InitializeComponent and hides it from the designer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListViewItemEditor ItemEditor
        {
            get { return itemEditor; }
        }


        #endregion
        #region ------------------------------------------------ Accessoren ------------------------------------------------

        /// <summary>
        /// Clears the list first, then builds every row before a single bulk add, so the list is
        /// replaced rather than extended.
        /// </summary>
        public void PELMETRASetToDoDataHolders(IEnumerable<IE2KToDoListDataHolder> yHolders)
        {
            PELMETRAClearList();
            List<PELMETRAToDoListViewItem> itemList = new List<PELMETRAToDoListViewItem>();
            foreach (IE2KToDoListDataHolder acTDH in yHolders)
            {
                itemList.Add(new PELMETRAToDoListViewItem(acTDH));
            }
            PELMETRABulkAddItems(itemList);
        }

        /// <summary>
        /// Liefert eine Referenz auf die PELMETRA-ToDO-Data-Holders
        /// </summary>
        public IE2KToDoListDataHolder[] PELMETRAGetIE2KToDoDataHolders()
        {
            // Returns the tags of the rows that are IE2KToDoListDataHolder instances.
            return this.PELMETRAGetItemTags<IE2KToDoListDataHolder>();
        }

        /// <summary>
        /// Liefert die PELMETRA-ToDO-Data-Holders
        /// </summary>
        public PELMETRAToDoListDataHolder[] PELMETRAGetToDoDataHolders()
        {
            // Tags of other IE2KToDoListDataHolder implementations are not
            // PELMETRAToDoListDataHolder and are excluded by the type filter.
            return this.PELMETRAGetItemTags<PELMETRAToDoListDataHolder>();
        }




        /// <summary>
        /// Schreibt die ToDo-Daten in die DataHolder
        /// </summary>
        public void PELMETRAWriteListViewData()
        {
            // Editor validation runs before the loop reads the cell texts, so the values written
            // are the ones present after validation.
            itemEditor.ForceValidation();
            // Every row is cast to PELMETRAToDoListViewItem, so rows of any other type throw here.
            // Each holder receives check state, parsed date and text.
            foreach (PELMETRAToDoListViewItem acItem in ListView.Items)
            {
                acItem.ToDo.Checked = acItem.ItemChecked;
                acItem.ToDo.Date = acItem.GetDateValue();
                acItem.ToDo.Text = acItem.GetTextValue();
            }
        }
        #endregion
        #region ------------------------------------------------ Initialisierung ------------------------------------------------

        /// <summary>
        /// InitializeComponent runs in every mode so that itemEditor always exists. Everything else
        /// is set up only in active run mode.
        /// </summary>
        public PELMETRAToDoListControl()
            : base()
        {
            InitializeComponent();
            if (CALNETECRunMode.Active)
            {
                ListStyle = PELMETRAListViewStyle.CheckedListView;
                
                // Single selection matches the delete handler, which removes only the first
                // selected row.
                MultiSelect = false;

                PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Simple;
                PELMETRAConfig.CustomizePossible = false;
                PELMETRAConfig.Details.Possible = false;
                PELMETRAConfig.SimpleToolstripVisible = true;
                PELMETRAConfig.SingleSelectManipulations.Delete.Warning = false;
                
                PELMETRASimpleListContextMenu.biAddNew.ImageKeyPath = PELMETRAImageNames.TABLE.InsertRow;
                PELMETRASimpleListContextMenu.biEditOrOpen.Possible = false;
                PELMETRASimpleListContextMenu.biMoveUp.Possible = true;
                PELMETRASimpleListContextMenu.biMoveDown.Possible = true;
                
                PELMETRAApplyColumnHeadersFrom(new PELMETRAToDoListViewItem(null), true);

                ListView.GridLines = true;

                ListView.SmallImageList = PELMETRAImageListStatifier.PELMETRANativeImageList;

                // DATE gets a date drop-down before the editor is attached to the list view. The
                // event handlers are wired afterwards.
                itemEditor.PELMETRAAddDateDropDownColumn("DATE");
                itemEditor.ApplyToListView(ListView, true);
                itemEditor.AfterWriteListViewItemData += new PELMETRAListViewEditorItemEventHandler(itemEditor_AfterWriteListViewItemData);
                itemEditor.EditControlTextChanged += itemEditor_EditControlTextChanged;
                itemEditor.AddNewListViewItem += new EventHandler(itemEditor_AddNewListViewItem);
                itemEditor.LeaveEditPanel += itemEditor_LeaveEditPanel;
            }
        }

        /// <summary>
        /// Forwards every editor text change as a ControlTextChange notification, with an empty
        /// string as its text.
        /// </summary>
        void itemEditor_EditControlTextChanged(object sender, PELMETRAListViewEditorEventArgs e)
        {
            PELMETRANotifyEventOccurred(new PELMETRANotificationEventArgs(e.EditControl, PELMETRANotificationEventType.ControlTextChange, ""));
        }


        void itemEditor_AfterWriteListViewItemData(object sender, PELMETRAListViewEditorItemEventArgs e)
        {
            // Only in auto-set mode does each editor write copy the edited row's check state, date
            // and text into its holder. Otherwise the holders change only through
            // PELMETRAWriteListViewData.
            if (_useAutoSetValues)
            {
                PELMETRAToDoListViewItem item = e.SelectedItem as PELMETRAToDoListViewItem;
                item.ToDo.Checked = e.SelectedItem.ItemChecked;
                item.ToDo.Date = item.GetDateValue();
                item.ToDo.Text = item.GetTextValue();
            }
        }

        /// <summary>
        /// The panel is hidden only when focus has left the whole control; moving focus to another
        /// child of this control keeps it open.
        /// </summary>
        void itemEditor_LeaveEditPanel(object sender, EventArgs e)
        {
            if (!ContainsFocus) itemEditor.PELMETRAHideEditPanel();
        }


        void itemEditor_AddNewListViewItem(object sender, EventArgs e)
        {
            AddNew();
        }

        /// <summary>
        /// Hält den Neuen PELMETRATodoLDH zurück
        /// </summary>
        protected virtual IE2KToDoListDataHolder OnPELMETRACreateNewDataHolder(PELMETRAToDoListEventArgs e)
        {
            RaisePELMETRACreateNewDataHolder(this, e);
            if (e.DataHolder == null)
            {
                e.DataHolder = new PELMETRAToDoListDataHolder();
            }
            return e.DataHolder;
        }

        /// <summary>
        /// Legt neuen DataHolder an und fügt ihn dem List-View hinzu
        /// </summary>
        private void AddNew()
        {
            // Called from another thread, it re-runs itself on the UI thread through Invoke and
            // returns, so the body runs only once.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(AddNew));
                return;
            }
            // The new row is added, selected and then reported as a value change.
            PELMETRAToDoListViewItem item = new PELMETRAToDoListViewItem(OnPELMETRACreateNewDataHolder(new PELMETRAToDoListEventArgs()));
            PELMETRAAddListViewItem(item);
            ListView.PELMETRASelectSingleItem(item, true);
            
            PELMETRANotifyEventControlValueChanged();
        }

        #endregion
        #region ------------------------------------------------ Helpers ------------------------------------------------

        protected override void OnPELMETRAListViewItemsCheckStateChanged(PELMETRAListViewItemsEventArgs e)
        {
            base.OnPELMETRAListViewItemsCheckStateChanged(e);
            PELMETRAWriteListViewData();
            PELMETRAListViewItemBase[] items = e.Items.ToArray();
            PELMETRARefreshItems(items);
        }

        public override void OnPELMETRAHandleMenuOperation(PELMETRAContextMenuHandleOperationEventArgs e)
        {
            base.OnPELMETRAHandleMenuOperation(e);
            if (e.OperationTyp == PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick)
            {
                // The parent form is validated first so that an open edit is finished before any
                // row is added or moved.
                this.ParentForm.Validate();
                string senderName = e.ClickedMenuItem.Name;
                // Dispatch is by menu item name; names other than these three are ignored.
                switch (senderName)
                {
                    case "ADDNEW": AddNew(); break;
                    case "MOVEUP": ListView.PELMETRAMoveSelectedItemUp(); PELMETRANotifyEventControlValueChanged(); break;
                    case "MOVEDOWN": ListView.PELMETRAMoveSelectedItemDown(); PELMETRANotifyEventControlValueChanged(); break;
                    default: break;
                }
            }
        }

        protected override void OnPELMETRAListViewDeleteSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {
            // Only the first selected row is removed.
            base.OnPELMETRAListViewDeleteSelectedItems(e);
            PELMETRAListViewItemBase selected = e.PELMETRAFirstSelectedItem;
            // The index is saved before removal and then used to place the selection with
            // PreviousIndex movement.
            int delIndex = selected.Index;
            ListView.PELMETRARemoveItem(selected);
            ListView.PELMETRASelectSingleItem(delIndex, PELMETRAListViewSelectionMove.PreviousIndex, false);
            PELMETRANotifyEventControlValueChanged();
        }

        #endregion
    }
    #region ------------------------------------------------ ToDoListViewItem-Klasse ------------------------------------------------

    /// <summary>
    /// Item-Klasse für eine ToDoList
    /// </summary>
    [Serializable]
    public class PELMETRAToDoListViewItem : PELMETRAListViewItem
    {
        #region ------------------------------------------------ Definitionen ------------------------------------------------

        /// <summary>
        /// Registered in the order icon, date, text. GetDateValue and GetTextValue rely on this,
        /// reading sub-items 1 and 2.
        /// </summary>
        public const string CH_ICON = "ICON";
        public const string CH_DATE = "DATE";
        public const string CH_TEXT = "TEXT";

        #endregion
        #region ------------------------------------------------ Accessoren ------------------------------------------------

        /// <summary>
        /// Parses the date cell with DateTime.TryParse. Empty or unparseable text gives
        /// DateTime.MinValue.
        /// </summary>
        public DateTime GetDateValue()
        {
            DateTime datum = DateTime.MinValue;
            DateTime.TryParse(this.SubItems[1].Text, out datum);
            return datum;
        }

        /// <summary>
        /// Sub-item 2 is the TEXT column.
        /// </summary>
        public string GetTextValue()
        {
            return this.SubItems[2].Text;
        }

        /// <summary>
        /// Null when Tag is not an IE2KToDoListDataHolder.
        /// </summary>
        public IE2KToDoListDataHolder ToDo
        {
            get { return Tag as IE2KToDoListDataHolder; }
        }
        #endregion
        #region ------------------------------------------------ Konstruktoren ------------------------------------------------

        public PELMETRAToDoListViewItem(IE2KToDoListDataHolder yTDH) : base()
        {
            this.Tag = yTDH;
        }

        #endregion
        #region ------------------------------------------------ Helpers ------------------------------------------------

        public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
        {
            // The icon column is 20 pixels wide and marked read-only. TEXT is the only column that
            // auto-sizes with the list view.
            yLCB.PELMETRAAddColumnHeader(CH_ICON, "", 20, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 20).ReadOnly = true;
            yLCB.PELMETRAAddColumnHeader(CH_DATE, "Datum", 100, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30);
            yLCB.PELMETRAAddColumnHeader(CH_TEXT, "Text", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30);
        }

        /// <summary>
        /// The check state comes from the holder and sets the style: checked rows are struck out in
        /// dim grey, unchecked rows are regular black. The date and text are then appended as
        /// sub-items 1 and 2 after the empty main text.
        /// </summary>
        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            Text = "";
            this.ItemChecked = ToDo.Checked;
            if (this.ItemChecked)
            {
                FontStyle = System.Drawing.FontStyle.Strikeout;
                ForeColor = System.Drawing.Color.DimGray;
            }
            else
            {
                FontStyle = System.Drawing.FontStyle.Regular;
                ForeColor = System.Drawing.Color.Black;
            }

            this.AddDateZ(ToDo.Date);
            this.Add(ToDo.Text);
            yClearInternalSubItemsAfterwards = true;

            return true;
        }

        #endregion
    }
    /// <summary>
    /// Lokales Event-Arg für ToDoList
    /// </summary>
    [Serializable]
    public class PELMETRAToDoListEventArgs : System.EventArgs
    {
        #region ------------------------------------------------ Propertyvariablen ------------------------------------------------

        /// <summary>
        /// Starts out null unless passed in, and handlers of PELMETRACreateNewDataHolder fill it
        /// in.
        /// </summary>
        private IE2KToDoListDataHolder _dataHolder;

        #endregion
        #region ------------------------------------------------ Konstruktoren ------------------------------------------------
        /// <summary>
        /// Leaves DataHolder null, which makes OnPELMETRACreateNewDataHolder fall back to its
        /// default holder when no handler sets one.
        /// </summary>
        public PELMETRAToDoListEventArgs()
            : base()
        {
        }

        public PELMETRAToDoListEventArgs(IE2KToDoListDataHolder yDataHolder)
            : base()
        {
            _dataHolder = yDataHolder;
        }

        #endregion
        #region ------------------------------------------------ propertyzugriff ------------------------------------------------
        /// <summary>
        /// Settable so that event handlers can hand back the holder for the new row.
        /// </summary>
        public IE2KToDoListDataHolder DataHolder
        {
            get { return _dataHolder; }
            set { _dataHolder = value; }
        }
        #endregion
    }
    #endregion

}
