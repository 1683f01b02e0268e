/*
 * Pairs a source list with a selection list and moves list items between them by arrow buttons,
 * double-clicks or drag-and-drop. PELMETRASetListLiewItemSource sets up identical column headers
 * on both lists, records the items in _initDataSource and fills the source list with clones of
 * them. RESET, select-all and unselect-all in bulk mode rebuild the source list from clones of
 * _initDataSource. The RemoveSelectedItems flag switches between moving item objects out of the
 * source list and adding clones while the source stays as it is. Derived classes plug in through
 * virtual hooks for reset, XML load and save, menu clicks and the index used when an item returns
 * to the source list.
 */
namespace CALNETEC.Windows.Forms.ListControls {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using CALNETEC.Common;
    using CALNETEC.Common.Exceptions;
    using CALNETEC.Windows.Forms.Dialogs;
    using CALNETEC.Windows.Forms.FileSystem;
    using CALNETEC.Windows.Forms.Labels;
    using CALNETEC.Windows.Forms.ListViews;
    using CALNETEC.Windows.Forms.Menus;
    using CALNETEC.Windows.Forms.Panels;

    public partial class PELMETRAListViewItemMoverControl : PELMETRADataControl {
        /// <summary>
        /// Backing field for LabelOperationVisible; the getter reads this field, not
        /// lblmOperation.Visible.
        /// </summary>
        private bool _operationMenuVisible;
        /// <summary>
        /// Per-instance key objects for the Events handler list, so the two events keep separate
        /// handler chains.
        /// </summary>
        private object _eventKeyPELMETRAItemRemovedFromSelection = new object();
        private object _eventKeyPELMETRAItemMovedToSelection = new object();

        [Category("PELMETRAListViewItemMoverControl")]
        public event PELMETRAListViewItemEventHandler PELMETRAItemMovedToSelection {
            add {
                Events.AddHandler(this._eventKeyPELMETRAItemMovedToSelection, value);
            }
            remove {
                Events.RemoveHandler(this._eventKeyPELMETRAItemMovedToSelection, value);
            }
        }
        /// <summary>
        /// True when at least one handler is attached to PELMETRAItemMovedToSelection.
        /// </summary>
        protected bool IsHookedPELMETRAItemMovedToSelection() {
            return Events[this._eventKeyPELMETRAItemMovedToSelection] != null;
        }
        private void RaisePELMETRAItemMoveToSelection(object ySender, PELMETRAListViewItemEventArgs e) {
            // The lookup yields null when no handler is attached, and the null check then skips
            // the call.
            var clickHandler = Events[this._eventKeyPELMETRAItemMovedToSelection] as PELMETRAListViewItemEventHandler;
            if (clickHandler != null) {
                clickHandler(ySender, e);
            }
        }

        [Category("PELMETRAListViewItemMoverControl")]
        public event PELMETRAListViewItemEventHandler PELMETRAItemRemovedFromSelection {
            add {
                Events.AddHandler(this._eventKeyPELMETRAItemRemovedFromSelection, value);
            }
            remove {
                Events.RemoveHandler(this._eventKeyPELMETRAItemRemovedFromSelection, value);
            }
        }
        /// <summary>
        /// True when at least one handler is attached to PELMETRAItemRemovedFromSelection.
        /// </summary>
        protected bool IsHookedPELMETRAItemRemoveFromSelection() {
            return Events[this._eventKeyPELMETRAItemRemovedFromSelection] != null;
        }
        private void RaisePELMETRAItemRemoveFromSelection(object ySender, PELMETRAListViewItemEventArgs e) {
            var clickHandler = Events[this._eventKeyPELMETRAItemRemovedFromSelection] as PELMETRAListViewItemEventHandler;
            if (clickHandler != null) {
                clickHandler(ySender, e);
            }
        }

        /// <summary>
        /// Setting this also shows or hides the operations menu label; the getter returns the
        /// stored value even when the label is hidden for other reasons.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRAListViewItemMoverControl")]
        public bool LabelOperationVisible {
            get {
                return this._operationMenuVisible;
            }
            set {
                this._operationMenuVisible = value;
                this.lblmOperation.Visible = value;
            }
        }

        /// <summary>
        /// Chooses how select-all and unselect-all work: true rebuilds the lists in one pass and
        /// raises no item events, false moves items one at a time and raises an event for each.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowBulkOperations { get; set; } = true;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabelWithMenu NativeLabelOperation {
            get {
                return this.lblmOperation;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DataSourceInitialized {
            get {
                // Stays false after PELMETRASetListLiewItemSource is given an empty array.
                return this._initDataSource.Count > 0;
            }
        }

        private List<PELMETRAListViewItem> _initDataSource = new List<PELMETRAListViewItem>();

        /// <summary>
        /// True moves item objects out of the source list; false adds clones to the selection list
        /// and leaves the source list unchanged. The setter also ticks or clears the checkbox.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RemoveSelectedItems {
            get {
                return this._removeSelectedItems;
            }
            set {
                this._removeSelectedItems = value;
                this.chkRemoveSelectedItems.Checked = value;
            }
        }
        private bool _removeSelectedItems = true;

        /// <summary>
        /// Turns dropping on or off for both lists together.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DragDropAllowed {
            get {
                return this._dragDropAllowed;
            }
            set {
                this._dragDropAllowed = value;
                this.ctlSource.AllowDrop = value;
                this.ctlSelection.AllowDrop = value;
            }
        }
        private bool _dragDropAllowed = true;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedItemsCount {
            get {
                return this.ctlSelection.ItemCount;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListViewItem[] SelectedItems {
            get {
                return this.ctlSelection.PELMETRAGetItems();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListControl NativeSourceList {
            get {
                return this.ctlSource;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListControl NativeSelectionList {
            get {
                return this.ctlSelection;
            }
        }

        
        /// <summary>
        /// Sets up columns on both lists from a throwaway instance of T, then fills the source list
        /// with clones of the given items. T needs a public parameterless constructor, or
        /// Activator.CreateInstance throws before any list is touched.
        /// </summary>
        public void PELMETRASetListLiewItemSource<T>(T[] ySourceItems) where T : PELMETRAListViewItem {
            T item = (T)Activator.CreateInstance(typeof(T));
            // These items are the master copy that RESET, select-all and unselect-all rebuild the
            // source list from.
            this._initDataSource.AddRange(ySourceItems);

            this.ctlSource.ListView.PELMETRAClearList();
            this.ctlSource.ListView.PELMETRAResetColumnHeaders();
            this.ctlSource.PELMETRAApplyColumnHeadersFrom(item, true);
            this.ctlSource.ListView.PELMETRAColumnHeaders.PELMETRAApplyToListView();
            this.ctlSource.ListView.PELMETRAUpdateSizeOfAutoSizeColumns();

            this.ctlSelection.ListView.PELMETRAClearList();
            this.ctlSelection.ListView.PELMETRAResetColumnHeaders();
            this.ctlSelection.PELMETRAApplyColumnHeadersFrom(item, true);
            this.ctlSelection.ListView.PELMETRAColumnHeaders.PELMETRAApplyToListView();
            this.ctlSelection.ListView.PELMETRAUpdateSizeOfAutoSizeColumns();

            // With an empty array both lists keep their new headers and no rows.
            if (ySourceItems.Length > 0) {
                PELMETRABulkAddItemsSource(ySourceItems);
            }
        }

        
        /// <summary>
        /// Puts the given objects straight into the selection list without cloning and raises no
        /// events; when RemoveSelectedItems is true the same items are also removed from the source
        /// list.
        /// </summary>
        public void PELMETRAApplySelection<T>(T[] ySourceItems) where T : PELMETRAListViewItem {
            this.ctlSelection.PELMETRABulkAddItems(ySourceItems);
        	  if(this.RemoveSelectedItems) {
                this.ctlSource.PELMETRABulkRemoveItems(ySourceItems);
            }
        }

        /// <summary>
        /// Raises PELMETRAItemMovedToSelection; an override that skips this call stops the event.
        /// </summary>
        protected virtual void OnPELMETRAItemMovedToSelection(PELMETRAListViewItemEventArgs e) {
            this.RaisePELMETRAItemMoveToSelection(this, e);
        }

        /// <summary>
        /// Raises PELMETRAItemRemovedFromSelection; an override that skips this call stops the
        /// event.
        /// </summary>
        protected virtual void OnPELMETRAItemRemovedFromSelection(PELMETRAListViewItemEventArgs e) {
            this.RaisePELMETRAItemRemoveFromSelection(this, e);
        }

        public PELMETRAListViewItemMoverControl() : base() {
            this.InitializeComponent();
            // The list setup and menu entries are applied only when CALNETECRunMode.Active is set.
            // Otherwise the lists keep their default configuration.
            if(CALNETECRunMode.Active) {
                // Makes the checkbox match the field's default of true before the user sees it.
                this.chkRemoveSelectedItems.Checked = this._removeSelectedItems;
                this.ctlSource.UseImageCache = true;
                this.ctlSource.MultiSelect = true;
                this.ctlSource.PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.None;
                this.ctlSource.PELMETRAConfig.CustomizeColumnsPossible = true;
                this.ctlSource.PELMETRAConfig.CustomizeDetailsPossible = false;
                this.ctlSource.PELMETRAConfig.CustomizeDialogPossible = false;
                this.ctlSource.PELMETRAConfig.DragDropSupport = PELMETRAListViewDragDropSupport.Native;
                this.ctlSource.PELMETRAListViewStartDragDropOperation += ctlSource_PELMETRAListViewStartDragDropOperation;
                this.ctlSource.PELMETRAListViewDragDropOperationEnded += ctlSource_PELMETRAListViewDragDropOperationEnded;
                this.ctlSource.PELMETRAColumnHeadersInteractiveChanged += ctlSource_PELMETRAColumnHeadersInteractiveChanged;
                this.ctlSource.PELMETRAListViewMouseDoubleClick += ctlSource_PELMETRAListViewMouseDoubleClick;

                this.ctlSelection.UseImageCache = true;
                // Single selection in the selection list keeps move up and move down working on
                // one item at a time.
                this.ctlSelection.MultiSelect = false;
                this.ctlSelection.ListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
                this.ctlSelection.PELMETRAConfig.MovingBehaviour = PELMETRAListControlMenuMovingBehaviour.ListViewNativeStyle;
                this.ctlSelection.PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.None;
                this.ctlSelection.PELMETRAConfig.CustomizeColumnsPossible = false;
                this.ctlSelection.PELMETRAConfig.CustomizeDetailsPossible = false;
                this.ctlSelection.PELMETRAConfig.CustomizeDialogPossible = false;
                this.ctlSelection.PELMETRAListViewMouseDoubleClick += ctlSelection_PELMETRAListViewMouseDoubleClick;

                // The item names are the keys compared in
                // lblmOperation_PELMETRAContextMenuItemClicked, so both places must stay in step.
                this.lblmOperation.PELMETRAAddItem("RESET", "Zurücksetzen", Shortcut.None, Images.PELMETRAImageNames.COMMON.Eraser, PELMETRASeparator.No, "");
                this.lblmOperation.PELMETRAAddItem("LOADXML", "Laden aus XML", Shortcut.None, Images.PELMETRAImageNames.FILE.ImportXML, PELMETRASeparator.No, "");
                this.lblmOperation.PELMETRAAddItem("SAVEXML", "Speichern in XML", Shortcut.None, Images.PELMETRAImageNames.FILE.ExportXML, PELMETRASeparator.No, "");
                this.lblmOperation.PELMETRAContextMenuItemClicked += lblmOperation_PELMETRAContextMenuItemClicked;
            }
        }

        
        /// <summary>
        /// Empties both lists and refills the source list with fresh clones of _initDataSource. No
        /// removed or moved events are raised for the items that drop out of the selection list.
        /// </summary>
        public void PELMETRAResetSelection() {
            this.ctlSource.ListView.PELMETRAClearList();
            this.ctlSelection.ListView.PELMETRAClearList();
            this.PELMETRABulkAddItemsSource(this._initDataSource.ToArray());
            this.OnPELMETRAAfterResetSelection();
        }

        
        /// <summary>
        /// Empty hook called last in PELMETRAResetSelection, after both lists have been rebuilt.
        /// </summary>
        protected virtual void OnPELMETRAAfterResetSelection() {
        	
        }

        
        /// <summary>
        /// Receives the whole text of the chosen file; the base implementation does nothing with
        /// it.
        /// </summary>
        protected virtual void OnPELMETRALoadSelectionFromXML(string yXMLText) {
        	
        }

        
        /// <summary>
        /// The empty string returned here makes PELMETRASaveSelectionToXML skip writing, so no file
        /// is created or overwritten.
        /// </summary>
        protected virtual string OnPELMETRASaveSelectionToXML() {
            return "";
        }

        
        /// <summary>
        /// Asks for a file, reads it as UTF-8 and hands the text to OnPELMETRALoadSelectionFromXML.
        /// Read errors and exceptions from the hook are caught and collected instead of being
        /// thrown to the caller. Cancelling the dialog does nothing.
        /// </summary>
        public void PELMETRALoadSelectionFromXML() {
            using(OpenFileDialog ydlg = new OpenFileDialog()) {
                ydlg.AddExtension = true;
                ydlg.DefaultExt = "xml";
                ydlg.PELMETRAAddExtensionFilterEntry("XML-Dateien", "xml");
                ydlg.PELMETRAAddExtensionFilterEntry("Alle Dateien", "*");
                ydlg.RestoreDirectory = true;
                if(ydlg.ShowDialog(this) == DialogResult.OK) {
                    string yFileName = ydlg.FileName;
                    ExceptionListener yexl = new ExceptionListener("PELMETRALoadSelectionFromXML");
                    try {
                        string ycontent = File.ReadAllText(yFileName, Encoding.UTF8);
                        this.OnPELMETRALoadSelectionFromXML(ycontent);
                    } catch(Exception yex) {
                        yexl.AddExceptionInfo(new ExceptionInfo(yex));
                    }

                    // Passes the collected exceptions, together with the chosen file name, to the
                    // error dialog helper.
                    PELMETRADialogError.ShowIfExceptions(this, "Fehler beim Öffnen der Datei!", $"Die Datei: '{yFileName}' konnte nicht geöffnet werden!", yexl);
                }
            }
        }

        
        /// <summary>
        /// Asks for a target file and writes whatever OnPELMETRASaveSelectionToXML returns, as
        /// UTF-8. An empty result writes nothing. Exceptions from the hook or from writing are
        /// collected and passed to the error dialog.
        /// </summary>
        public void PELMETRASaveSelectionToXML() {
            using(SaveFileDialog ydlg = new SaveFileDialog()) {
                ydlg.AddExtension = true;
                ydlg.DefaultExt = "xml";
                ydlg.PELMETRAAddExtensionFilterEntry("XML-Dateien", "xml");
                ydlg.PELMETRAAddExtensionFilterEntry("Alle Dateien", "*");
                ydlg.RestoreDirectory = true;
                if(ydlg.ShowDialog(this) == DialogResult.OK) {
                    string yFileName = ydlg.FileName;
                    ExceptionListener yexl = new ExceptionListener("OnSaveAs");
                    try {
                        string ycontent = this.OnPELMETRASaveSelectionToXML();
                        if(ycontent != "") {
                            File.WriteAllText(yFileName, ycontent, System.Text.Encoding.UTF8);
                        }
                    } catch(Exception yex) {
                        yexl.AddExceptionInfo(new ExceptionInfo(yex));
                    }

                    PELMETRADialogError.ShowIfExceptions(this, "Fehler beim Speichern der Datei!", $"Die Datei: '{yFileName}' konnte nicht gespeichert werden!", yexl);
                }
            }
        }

        /// <summary>
        /// Gets the first look at every operations menu click; setting e.Handled stops the built-in
        /// RESET, LOADXML and SAVEXML actions.
        /// </summary>
        protected virtual void OnPELMETRALabelOperationMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e) {
        }

        /// <summary>
        /// Item names other than the three built-in ones are ignored here unless the override
        /// handled them.
        /// </summary>
        private void lblmOperation_PELMETRAContextMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e) {
            this.OnPELMETRALabelOperationMenuItemClicked(e);
            if(!e.Handled) {
                string yitemname = e.ClickedItem.Name;
                if(yitemname == "RESET") {
                    this.PELMETRAResetSelection();
                } else if(yitemname == "LOADXML") {
                    this.PELMETRALoadSelectionFromXML();
                } else if(yitemname == "SAVEXML") {
                    this.PELMETRASaveSelectionToXML();
                }
            }
        }

        /// <summary>
        /// Clones each item with DeepCloner, so the source list never shares item objects with
        /// _initDataSource and a rebuild never brings back edits made to the listed items. Clearing
        /// is optional, and no item is left selected afterwards.
        /// </summary>
        private void PELMETRABulkAddItemsSource(PELMETRAListViewItem[] yItems, bool yClearList = false) {
            if(yClearList) { this.ctlSource.PELMETRAClearList(); }
            List<PELMETRAListViewItem> ylist = new List<PELMETRAListViewItem>();
            foreach(var yitem in yItems) {
                ylist.Add(DeepCloner.Clone(yitem) as PELMETRAListViewItem);
            }

            this.ctlSource.PELMETRABulkAddItems(ylist);
            this.ctlSource.PELMETRAUnselectAllItems();
        }
        /// <summary>
        /// Same as PELMETRABulkAddItemsSource but for the selection list; it is used when items are
        /// copied instead of moved.
        /// </summary>
        private void PELMETRABulkAddItemsSelection(PELMETRAListViewItem[] yItems, bool yClearList = false) {
            if(yClearList) { this.ctlSelection.PELMETRAClearList(); }
            List<PELMETRAListViewItem> ylist = new List<PELMETRAListViewItem>();
            foreach(var yitem in yItems) {
                ylist.Add(DeepCloner.Clone(yitem) as PELMETRAListViewItem);
            }

            this.ctlSelection.PELMETRABulkAddItems(ylist);
            this.ctlSelection.PELMETRAUnselectAllItems();
        }
        /// <summary>
        /// Bulk move without events. In remove mode the item objects leave the source list and the
        /// same objects go into the selection list; otherwise clones are added and the source list
        /// is left alone. yClearList empties the selection list first in both modes.
        /// </summary>
        private void PELMETRAMoveItemsToSelection(PELMETRAListViewItem[] yItems, bool yClearList = false) {
            if(yClearList) { this.ctlSelection.PELMETRAClearList(); }
            if(this._removeSelectedItems) {
                this.ctlSource.PELMETRABulkRemoveItems(yItems);
            } else {
                this.PELMETRABulkAddItemsSelection(yItems);
                return;
            }

            this.ctlSelection.PELMETRABulkAddItems(yItems);
            this.ctlSelection.PELMETRAUnselectAllItems();
        }

        /// <summary>
        /// Moves or copies one item and raises PELMETRAItemMovedToSelection; null is ignored.
        /// </summary>
        protected void PELMETRAMoveItemToSelection(PELMETRAListViewItem yItem) {
            if(yItem != null) {
                // Cleared first so the item does not arrive already selected in the selection
                // list.
                yItem.Selected = false;
                if(this._removeSelectedItems) {
                    this.ctlSource.PELMETRARemoveItemSelectNext(yItem, false);
                    this.ctlSelection.PELMETRAAddListViewItem(yItem);
                    this.OnPELMETRAItemMovedToSelection(new PELMETRAListViewItemEventArgs(yItem));
                } else {
                    // In copy mode an item whose ID is already in the selection list is skipped,
                    // so double-clicking the same row twice adds it only once and raises no second
                    // event.
                    if(this.ctlSelection.ListView.ContainsItem(yItem.ID) == false) {
                        var yItemCopy = DeepCloner.Clone(yItem) as PELMETRAListViewItem;
                        this.ctlSelection.PELMETRAAddListViewItem(yItemCopy);
                        // The event carries the clone that was added, not the source row.
                        this.OnPELMETRAItemMovedToSelection(new PELMETRAListViewItemEventArgs(yItemCopy));
                    }
                }
            }
        }

        /// <summary>
        /// Takes the item out of the selection list and raises PELMETRAItemRemovedFromSelection in
        /// both modes. Only in remove mode does the same object go back into the source list, at
        /// the index from OnPELMETRAGetIndexForReAddItemToSource; in copy mode the item is simply
        /// dropped.
        /// </summary>
        protected void PELMETRARemoveItemFromSelection(PELMETRAListViewItem yItem) {
            if(yItem != null) {
                this.ctlSelection.PELMETRARemoveItemSelectNext(yItem, false);
                if(this._removeSelectedItems) {
                    int yidx = this.OnPELMETRAGetIndexForReAddItemToSource(yItem);
                    yItem.Selected = false;
                    this.ctlSource.PELMETRAAddListViewItem(yItem, yidx);
                }

                this.OnPELMETRAItemRemovedFromSelection(new PELMETRAListViewItemEventArgs(yItem));
            }
        }

        /// <summary>
        /// Override to choose where a returning item goes in the source list; the default -1 is
        /// passed on unchanged to PELMETRAAddListViewItem.
        /// </summary>
        protected virtual int OnPELMETRAGetIndexForReAddItemToSource(PELMETRAListViewItem yItem) {
            return -1;
        }

        /// <summary>
        /// The dragged source item, stored when a drag starts and cleared when it ends; only the
        /// first item of a multi-item drag is kept.
        /// </summary>
        private PELMETRAListViewItem _dditem;
        private void ctlSource_PELMETRAListViewDragDropOperationEnded(object sender, PELMETRADragDropResultEventArgs e) {
            // Only a drag that ended with Copy moves the item; a cancelled drag or any other
            // effect just clears the field.
            if(this._dditem != null && e.ResultEffect == DragDropEffects.Copy) {
                this.PELMETRAMoveItemToSelection(this._dditem);
            }
            this._dditem = null;
        }

        private void ctlSource_PELMETRAListViewStartDragDropOperation(object sender, PELMETRAListViewDragDropOperationEventArgs e) {
            this._dditem = e.GetFirstItem() as PELMETRAListViewItem;
            if(this._dditem != null) {
                // Only the item's Tag goes into the drag data, and Copy is the one allowed effect,
                // which matches the Copy check in the end handler.
                e.DataObject = new DataObject(this._dditem.Tag);
                e.AllowedEffect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// The null check covers calls made before InitializeComponent has created the lists. The
        /// source list gets half of the width left after both button columns and the padding; with
        /// the designer values that is (576 - 28 - 28 - 0) / 2 = 260. The selection list fills the
        /// rest, and the heading label is moved to its left edge.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            if(this.ctlSource != null && this.ctlSelection != null) {
                this.ctlSource.Width = (this.Width - this.panSource.Width - this.panSelection.Width - this.Padding.Horizontal) / 2;
                this.lblSelectionHead.Left = this.ctlSelection.Left;
            }
        }

        private void ctlSource_PELMETRAColumnHeadersInteractiveChanged(object sender, EventArgs e) {
            // Each source header is looked up by name in the selection list, so both lists need
            // the same header names, as set in PELMETRASetListLiewItemSource.
            foreach(var yheader in this.ctlSource.PELMETRAColumnHeaders) {
                // Settings are applied again and auto-size columns resized inside the loop, once
                // for each source header.
                this.ctlSelection.PELMETRAColumnHeaders[yheader.Name].Visible = yheader.Visible;
                this.ctlSelection.PELMETRAReApplySettings(false);
                this.ctlSelection.ListView.PELMETRAUpdateSizeOfAutoSizeColumns();
            }
        }

        /// <summary>
        /// Copies the new checkbox state into the field that every later move reads, then calls
        /// PELMETRAReadData.
        /// </summary>
        private void chkRemoveSelectedItems_Click(object sender, EventArgs e) {
            this._removeSelectedItems = this.chkRemoveSelectedItems.Checked;
            this.PELMETRAReadData();
        }

        /// <summary>
        /// Moves each selected source item through the single-item path, so each one raises its own
        /// event.
        /// </summary>
        private void lblSelect_Click(object sender, EventArgs e) {
            var yitems = this.ctlSource.PELMETRAGetSelectedItems();
            foreach(var ysel in yitems) {
                this.PELMETRAMoveItemToSelection(ysel);
            }
        }
        private void lblUnselect_Click(object sender, EventArgs e) {
            // Selected items are removed from the last one back to the first.
            var yitems = Enumerable.Reverse(this.ctlSelection.PELMETRAGetSelectedItems());
            foreach(var ysel in yitems) {
                this.PELMETRARemoveItemFromSelection(ysel);
            }
        }

        /// <summary>
        /// In bulk mode the source list is rebuilt from _initDataSource and every row is then moved
        /// into an emptied selection list, so the result holds all initial items in their initial
        /// order and no events fire. Otherwise each current source item goes through the
        /// single-item path, which raises events and, in copy mode, skips IDs already selected.
        /// </summary>
        private void lblSelectAll_Click(object sender, EventArgs e) {
            if(this.AllowBulkOperations) {
                this.PELMETRABulkAddItemsSource(this._initDataSource.ToArray(), true);
                this.PELMETRAMoveItemsToSelection(this.ctlSource.PELMETRAGetItems(), true);
            } else {
                var yitems = this.ctlSource.PELMETRAGetItems();
                foreach(var ycurr in yitems) {
                    this.PELMETRAMoveItemToSelection(ycurr);
                }
            }
        }
        /// <summary>
        /// In bulk mode the source list is rebuilt from _initDataSource and the selection list
        /// cleared, with no events. Otherwise each selection item, from last to first, goes through
        /// PELMETRARemoveItemFromSelection and raises an event.
        /// </summary>
        private void lblUnselectAll_Click(object sender, EventArgs e) {
            if(this.AllowBulkOperations) {
                this.PELMETRABulkAddItemsSource(this._initDataSource.ToArray(), true);
                this.ctlSelection.PELMETRAClearList();
            } else {
                var yitems = Enumerable.Reverse(this.ctlSelection.PELMETRAGetItems());
                foreach(var yitem in yitems) {
                    this.PELMETRARemoveItemFromSelection(yitem);
                }
            }
        }

        /// <summary>
        /// Moves the one selected row of the selection list up.
        /// </summary>
        private void lblMoveUp_Click(object sender, EventArgs e) {
            this.ctlSelection.PELMETRAMoveSelectedItemUp();
        }

        /// <summary>
        /// Moves the one selected row of the selection list down.
        /// </summary>
        private void lblMoveDown_Click(object sender, EventArgs e) {
            this.ctlSelection.PELMETRAMoveSelectedItemDown();
        }

        /// <summary>
        /// A double-click that hits no row gives a null item, which PELMETRAMoveItemToSelection
        /// ignores.
        /// </summary>
        private void ctlSource_PELMETRAListViewMouseDoubleClick(object sender, PELMETRAListViewClickEventArgs e) {
            this.PELMETRAMoveItemToSelection(e.Item);
        }

        /// <summary>
        /// A double-click that hits no row gives a null item, which PELMETRARemoveItemFromSelection
        /// ignores.
        /// </summary>
        private void ctlSelection_PELMETRAListViewMouseDoubleClick(object sender, PELMETRAListViewClickEventArgs e) {
            this.PELMETRARemoveItemFromSelection(e.Item);
        }
    }
}
