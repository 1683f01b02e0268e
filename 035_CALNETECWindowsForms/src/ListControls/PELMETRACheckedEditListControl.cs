namespace CALNETEC.Windows.Forms.ListControls
{
    using CALNETEC.Common;
    using CALNETEC.Windows.Forms.Images;
    using CALNETEC.Windows.Forms.ListViews;
    using CALNETEC.Windows.Forms.Menus;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    public partial class PELMETRACheckedEditListControl : PELMETRAListControl
    {
        /// <summary>
        /// Set through the designer but never read in this class.
        /// </summary>
        private bool _autoCloseEditPanelOnLeave;
        private bool _multiLineTextBox;
        private bool _useAutoSetValues;

        [Category("PELMETRACheckedEditListControl"), Browsable(true), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("Sollen Multiline Dropdowns verwendet werden")]
        public bool MultiLineTextBox
        {
            get { return _multiLineTextBox; }
            set
            {
                _multiLineTextBox = value;

                if (_multiLineTextBox == true)
                {
                    // Writes to the field itemEditor; in the designer the editor already exists,
                    // because InitializeComponent runs first in the constructor.
                    this.ItemEditor.PELMETRAAddMultiLineTextPopupControl("NAME");
                    this.itemEditor.PELMETRAApplyColumnsAndSetupPanel();
                }
                else
                {
                    this.ItemEditor.PELMETRARemoveColumnDescriptor("NAME");
                    this.itemEditor.PELMETRAApplyColumnsAndSetupPanel();
                }
            }
        }

        [Category("PELMETRACheckedEditListControl"), Browsable(true), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool AutoCloseEditPanelOnLeave
        {
            get { return _autoCloseEditPanelOnLeave; }
            set { _autoCloseEditPanelOnLeave = value; }
        }

        [Category("PELMETRACheckedEditListControl"), Browsable(true), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("Werden die Values bereits im AfterWriteListViewData befüllt?\r\nAlternativ dazu: PELMETRAWriteListViewData()")]
        public bool UseAutoSetValues
        {
            get { return _useAutoSetValues; }
            set { _useAutoSetValues = value; }
        }

        private string _columnHeaderName = "Text";

        [Category("PELMETRACheckedEditListControl"), Browsable(true), DefaultValue("Text"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("Column-Header-Text der ersten Spalte")]
        public string ColumnHeaderName
        {
            get { return _columnHeaderName; }
            set
            {
                _columnHeaderName = value;

                // Renames an existing NAME header at once; before the headers exist, only the
                // field changes.
                if (this.ListView != null)
                {
                    if (this.ListView.PELMETRAColumnHeaders != null)
                    {
                        PELMETRAListViewColumnHeader yCHd = this.ListView.PELMETRAColumnHeaders["NAME"];
                        if (yCHd != null)
                        {
                            yCHd.Text = value;
                        }
                    }
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemEditor ItemEditor
        {
            get { return this.itemEditor; }
        }

        /// <summary>
        /// Replaces the whole content; a null sequence throws.
        /// </summary>
        public void PELMETRASetCheckedListDataItems(IEnumerable<IE2KCheckedListDataItem> yItems)
        {
            this.PELMETRAClearList();

            List<PELMETRACheckedEditListViewItem> yELVI = new List<PELMETRACheckedEditListViewItem>();
            foreach (IE2KCheckedListDataItem eItem in yItems)
            {
                yELVI.Add(new PELMETRACheckedEditListViewItem(eItem));
            }

            PELMETRABulkAddItems(yELVI);
        }

        public IE2KCheckedListDataItem[] PELMETRAGetCheckedListDataItems()
        {
            // Returns the data items themselves, so changes written back are visible to the
            // caller.
            return this.PELMETRAGetItemTags<IE2KCheckedListDataItem>();
        }

        /// <summary>
        /// Schreibt die aktuellen Row #Value# und den #Checked# in die dazugehörigen Datensätze.
        /// Diese Methode kann z.B. vor einem Validate aufgerufen werden, spätestens in einem SaveClick.
        /// </summary>
        public void PELMETRAWriteListViewData()
        {
            // Alle ausstehenden Edit-Operationen noch anwenden lassen (Focus kann noch im einem Edit hängen/drin sein ...)
            itemEditor.ForceValidation();

            // Checked und Key können sich geändert haben.
            foreach (PELMETRACheckedEditListViewItem eLVI in ((ListViewBasis)this.ListView).Items)
            {
                // Expects every row to be a PELMETRACheckedEditListViewItem with at least two sub
                // items, because index 1 is the NAME cell after the icon cell.
                eLVI.CDI.Checked = eLVI.ItemChecked;

                // Key aus dem 2. SubItem übernehmen
                eLVI.CDI.Key = eLVI.SubItems[1].Text;
            }
        }

        public PELMETRACheckedEditListControl()
        {
            // Must run before the run mode block, since that block wires itemEditor.
            InitializeComponent();

            if (CALNETECRunMode.Active)
            {
                this.ListStyle = PELMETRAListViewStyle.CheckedListView;
                this.MultiSelect = false;
                this.UseImageCache = true;

                //// ------------------------------------------------
                //// Setze einige neue Default-Einstellungen im Menu
                //// ------------------------------------------------
                this.PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Simple;
                this.PELMETRAConfig.CustomizePossible = false;
                this.PELMETRAConfig.Details.Possible = false;
                this.PELMETRAConfig.SimpleToolstripVisible = true;
                // Deletion happens without a confirmation prompt.
                this.PELMETRAConfig.SingleSelectManipulations.Delete.Warning = false;

                this.PELMETRASimpleListContextMenu.biAddNew.ImageKeyPath = PELMETRAImageNames.TABLE.InsertRow;
                this.PELMETRASimpleListContextMenu.biEditOrOpen.Possible = false;
                this.PELMETRASimpleListContextMenu.biMoveUp.Possible = true;
                this.PELMETRASimpleListContextMenu.biMoveDown.Possible = true;

                //// ------------------------------------------------
                //// Den Editor einbinden...
                //// ------------------------------------------------
                this.PELMETRAApplyColumnHeadersFrom(new PELMETRACheckedEditListViewItem(null), true);

                ((System.Windows.Forms.ListView)this.ListView).GridLines = true;
                ((System.Windows.Forms.ListView)this.ListView).SmallImageList = PELMETRAImageListStatifier.PELMETRANativeImageList;

                ////// Den Editor an die ListView binden
                ////// Die ListView dient als "Controller" hier - alles wird aber immer zum Editor gelenkt, damit
                ////// wo immer man sich auch gerade im Control befindet (die ListView oder die Edit-Box), die Daten richtig gesetzt werden.
                itemEditor.ApplyToListView(this.ListView, true);

                // Wir nehmen die PELMETRAListViewItem-Values nach der Bearbeitung übernehmen (damit sie gerendert sind)  ...
                itemEditor.AfterWriteListViewItemData += new PELMETRAListViewEditorItemEventHandler(itemEditor_AfterWriteListViewItemData);

                // Textänderungen im Eingabefeld weitermelden
                itemEditor.EditControlTextChanged += new PELMETRAListViewEditorEventHandler(itemEditor_EditControlTextChanged);

                // Ein neues Item wird mit dem Command Plus erzeugt
                itemEditor.AddNewListViewItem += new EventHandler(itemEditor_AddNewListViewItem);

                // Das Edit-Panel nur schließen, wenn der Focus das Control verlassen hat.
                itemEditor.LeaveEditPanel += new EventHandler(itemEditor_LeaveEditPanel);
            }
        }

        private void itemEditor_EditControlTextChanged(object sender, PELMETRAListViewEditorEventArgs e)
        {
            // Den TextChanged im Forms wieder melden, damit der Button PELMETRACancel.Possible = true bekommt.
            this.PELMETRANotifyEventOccurred(new PELMETRANotificationEventArgs(e.EditControl, PELMETRANotificationEventType.ControlTextChange, ""));
        }

        private void itemEditor_AfterWriteListViewItemData(object sender, PELMETRAListViewEditorItemEventArgs e)
        {
            if (_useAutoSetValues == true)
            {
                // Runs only when UseAutoSetValues is true; otherwise the caller has to call
                // PELMETRAWriteListViewData.
                PELMETRACheckedEditListViewItem yELVI = e.SelectedItem as PELMETRACheckedEditListViewItem;
                yELVI.CDI.Checked = e.SelectedItem.ItemChecked;
                yELVI.CDI.Key = e.SelectedItem.SubItems[1].Text;
            }
        }

        /// <summary>
        /// Anwendung hat ein Verlassen des Editfensters angefordert; diese Anfrage nur durchlassen, wenn der Focus
        /// auch tatsächlich die aktuelle View verlassen hat, ansonsten ignorieren
        /// </summary>
        private void itemEditor_LeaveEditPanel(object sender, EventArgs e)
        {
            // Leave requests are ignored while the focus is still inside this control, for example
            // when moving from the edit box back to the list.
            if (this.ContainsFocus == false)
            {
                this.itemEditor.PELMETRAHideEditPanel();
            }
        }

        private void itemEditor_AddNewListViewItem(object sender, EventArgs e)
        {
            this.AddNew();
        }

        private void AddNew()
        {
            // The editor event can arrive from another thread; Invoke blocks until the add has run
            // on the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.AddNew));
            }
            else
            {
                if (this.PELMETRACanAddNew() == true)
                {
                    // New rows start from PELMETRAListDataItem.Empty instead of null, because the
                    // refresh reads ImageKeyName and Key from the tag.
                    PELMETRACheckedEditListViewItem eItem = new PELMETRACheckedEditListViewItem(PELMETRAListDataItem.Empty);
                    this.PELMETRAAddListViewItem(eItem);
                    this.ListView.PELMETRASelectSingleItem(eItem, false);
                    this.PELMETRANotifyEventControlValueChanged();
                }
            }
        }

        /// <summary>
        /// Checked-Status in die Datensätze schreiben und die Items neu rendern
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPELMETRAListViewItemsCheckStateChanged(PELMETRAListViewItemsEventArgs e)
        {
            base.OnPELMETRAListViewItemsCheckStateChanged(e);

            // Checked lesen und im SDI-Objekt abspeichern
            this.PELMETRAWriteListViewData();

            // ItemRefresh mit der neuen Liste der eLVIs
            PELMETRAListViewItemBase[] yItems = e.Items.ToArray();
            // The rows are rendered again so that strike-through and colour follow the new state.
            this.PELMETRARefreshItems(yItems);
        }

        /// <summary>
        /// Überschreibung, die Aktionen für die die bereits im Basis-Code angelegten Menupunkte ausführt.
        /// </summary>
        /// <param name="e"></param>
        public override void OnPELMETRAHandleMenuOperation(PELMETRAContextMenuHandleOperationEventArgs e)
        {
            base.OnPELMETRAHandleMenuOperation(e);

            // Offene Eingaben validieren
            if (e.OperationTyp == PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick)
            {
                // Pending input in the form is validated before any menu action, so edits are not
                // lost when the list changes.
                this.ParentForm.Validate();

                if (e.ClickedMenuItem.Name == "ADDNEW")
                {
                    this.AddNew();
                }
            }
        }

        /// <summary>
        /// Löscht die aktuellen Items
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPELMETRAListViewDeleteSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {
            base.OnPELMETRAListViewDeleteSelectedItems(e);

            if (this.PELMETRACanDelete() == true)
            {
                // Only the first selected row is removed; MultiSelect is false here.
                PELMETRAListViewItemBase eItem = e.PELMETRAFirstSelectedItem;

                // The index must be read before removal, because after removal the item no longer
                // has a valid index.
                int yNextIndex = eItem.Index;

                this.ListView.PELMETRARemoveItem(eItem);

                // Item an der Nachfolge-Position selektieren
                this.ListView.PELMETRASelectSingleItem(yNextIndex, PELMETRAListViewSelectionMove.PreviousIndex, false);

                // Der Inhalt hat sich geändert
                this.PELMETRANotifyEventControlValueChanged();
            }
        }
    }
}
