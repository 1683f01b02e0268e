/*
 * Shows term definitions in a list and lets the user open, add, delete and publish them. Rows come
 * either from the data store, filtered by a scope, or from a list handed in by a caller such as a
 * search. `_scopeType` and `_searchliste` carry that choice from `SetScope`, `SetDefinitionList`,
 * setup and GUI events into the refresh override, which rebuilds every row. Enter, a click or a
 * double click, depending on `_selectWithSingleClick`, goes through `SelectItem` and raises
 * `PELMETRATermDefinitionSelected`. The nested row class fills the columns from its tag and
 * compares rows for sorting, and the two event-args classes carry one or several definitions.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Gendering
{
    public class PELMETRATermDefinitionListControl : PELMETRAListControl, IE2KMultiDropDownListControl
    {
        #region PELMETRATermDefinitionSelected Event

        /// <summary>
        /// Key into the inherited `Events` list; a new object per instance keeps each control's
        /// handlers apart.
        /// </summary>
        private object _eventKeyPELMETRATermDefinitionSelected = new object();
        [Category("PELMETRATermDefinitionListControl")]
        public event PELMETRATermDefinitionEventHandler PELMETRATermDefinitionSelected
        {
            add { Events.AddHandler(_eventKeyPELMETRATermDefinitionSelected, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRATermDefinitionSelected, value); }
        }

        /// <summary>
        /// True once at least one handler is attached.
        /// </summary>
        protected bool IsHookedPELMETRATermDefinitionSelected()
        {
            return Events[_eventKeyPELMETRATermDefinitionSelected] != null;
        }

        /// <summary>
        /// Does nothing when no handler is attached. `Events.AddHandler` combines delegates under
        /// one key, so every attached handler runs, in the order it was added.
        /// </summary>
        private void RaisePELMETRATermDefinitionSelected(object ySender, PELMETRATermDefinitionEventArgs yArgs)
        {
            if (Events[_eventKeyPELMETRATermDefinitionSelected] is PELMETRATermDefinitionEventHandler eh)
                eh(ySender, yArgs);
        }
        #endregion
        #region properties
        /// <summary>
        /// When true, a left single click selects a row; when false, a double click does. Enter
        /// selects in both cases.
        /// </summary>
        private bool _selectWithSingleClick;
        /// <summary>
        /// Holds the value also pushed to the list view, so the getter does not read it back.
        /// </summary>
        private bool _hoverSelection;

        #region IE2KMultiDropDownListControl members
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        bool IE2KMultiDropDownListControl.HoverSelection
        {
            get
            {
                return _hoverSelection;
            }
            set
            {
                _hoverSelection = value;
                this.ListView.HoverSelection = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        bool IE2KMultiDropDownListControl.SelectWithSingleClick
        {
            get
            {
                return _selectWithSingleClick;
            }
            set
            {
                _selectWithSingleClick = value;
            }
        }
        #endregion
        #endregion
        #region methods and properties
        /// <summary>
        /// Stays null until `SetDataStore` is called. Refresh then shows only `_searchliste`, while
        /// open, delete and the menu actions call into it directly and expect it to be set.
        /// </summary>
        private PELMETRAGenderingDataStore _dataStore;
        public void SetDataStore(PELMETRAGenderingDataStore yDataStore)
        {
            _dataStore = yDataStore;
        }

        private PELMETRAGenderingDataStore DataStore
        {
            get { return _dataStore; }
        }
        #endregion
        #region Scope
        private PELMETRATermScopeType _scopeType;
        /// <summary>
        /// Stores the scope, then refreshes. `All` loads every definition, `None` keeps the current
        /// `_searchliste`, and any other value loads that scope's list.
        /// </summary>
        public void SetScope(PELMETRATermScopeType yScopeType)
        {
            _scopeType = yScopeType;
            this.PELMETRARefreshList("SETSCOPE");
        }
        /// <summary>
        /// Switching to `None` stops refresh from reloading from the store, so exactly the given
        /// definitions are shown. They are copied into the existing list, so the argument is
        /// enumerated once, here.
        /// </summary>
        public void SetDefinitionList(IEnumerable<PELMETRATermDefinition> yTermDefinitions)
        {
            _scopeType = PELMETRATermScopeType.None;
            _searchliste.Clear();
            _searchliste.AddRange(yTermDefinitions);
            this.PELMETRARefreshList("SETDEFINITIONS");
        }
        #endregion
        #region Table

        /// <summary>
        /// Rebuilds all rows: remember the selected item, clear, pick the source list by scope, add
        /// one row per definition in one bulk call, then reselect the remembered item. Example:
        /// with scope `Local`, `_searchliste` is replaced by a copy of the store's `Local` list,
        /// and any list given earlier through `SetDefinitionList` is dropped.
        /// </summary>
        protected override void OnPELMETRAHandleRefreshList(PELMETRAListViewRefreshListEventArgs e)
        {
            base.OnPELMETRAHandleRefreshList(e);

            // This has to run before PELMETRAClearList, because clearing drops the selection whose
            // ID is remembered here.
            this.PELMETRASetAutoSelectItemIDToFirstSelected();

            this.PELMETRAClearList();
            // Rows are collected first so they go into the view in a single bulk add.
            List<PELMETRATermDefinitionListViewItem> liste = new List<PELMETRATermDefinitionListViewItem>();
            if (this.DataStore != null)
            {
                if (_scopeType == PELMETRATermScopeType.All)
                {
                    // A new list holds copies of the references, so `Clear` in `SetDefinitionList`
                    // can never empty a list owned by the dictionary.
                    _searchliste = new List<PELMETRATermDefinition>(this.DataStore.TermsDictionary.GetAllDefinitions());
                }
                else if (_scopeType != PELMETRATermScopeType.None)
                {
                    _searchliste = new List<PELMETRATermDefinition>(this.DataStore.TermsDictionary[_scopeType].GetList());
                }
            }
            foreach (PELMETRATermDefinition iSubj in _searchliste)
            {
                liste.Add(new PELMETRATermDefinitionListViewItem(iSubj));
            }
            PELMETRABulkAddItems(liste);
            // Restores the selection that was remembered before the list was cleared.
            PELMETRASelectAutoSelectItem(false);
        }

        /// <summary>
        /// First fill, done only once the base setup has finished.
        /// </summary>
        protected override void OnPELMETRAAfterListControlSetupFinished(EventArgs e)
        {
            base.OnPELMETRAAfterListControlSetupFinished(e);
            this.PELMETRARefreshList("INIT");
        }
        #endregion
        #region Konstruktor
        /// <summary>
        /// Starts empty, so with scope `None` and no list supplied the control shows no rows.
        /// </summary>
        private List<PELMETRATermDefinition> _searchliste = new List<PELMETRATermDefinition>();
        public PELMETRATermDefinitionListControl()
        {
            InitializeComponent();
            // All setup below runs only when `CALNETECRunMode.Active` is true.
            if (CALNETECRunMode.Active)
            {
                // A row with a null tag is enough here, because `ApplyColumnHeaders` never reads
                // the definition.
                this.PELMETRAApplyColumnHeadersFrom(new PELMETRATermDefinitionListViewItem(null), true);

                this.VirtualMode = false;
                this.MultiSelect = false;
                this.ListView.UseImageCache = true;
                // Double click is set to open; the open override below edits the first selected
                // definition.
                this.PELMETRAConfig.DoubleClickBehaviour = PELMETRAListControlDoubleClickBehaviour.Open;

                this.PELMETRAListContextMenu.biOpen.Possible = true;
                this.PELMETRAListContextMenu.biAddNew.Possible = true;
                this.PELMETRAListContextMenu.biDelete.Possible = true;
                // Adds a "PUBLISH" entry after "ADDNEW". It is looked up by that name when the
                // menu pops up and again when an entry is clicked.
                this.PELMETRAListContextMenu.PELMETRAAddAfter("ADDNEW", "PUBLISH", "Veröffentlichen", Shortcut.None, PELMETRAImageNames.SCOPES.Published, PELMETRASeparator.No, "");

                this.ListView.MouseHover += ListView_MouseHover;
            }
        }
        /// <summary>
        /// Refreshes only when the change can affect this view: this control shows `All`, the event
        /// is for `All`, or the scopes match. Example: a control on `Local` ignores a `Published`
        /// change; a `Local` change that carries a term refreshes the list and then selects that
        /// term by ID.
        /// </summary>
        protected override void OnE2KGUIEventOccurred(E2KGUIEventArgs e)
        {
            base.OnE2KGUIEventOccurred(e);
            if (e is PELMETRATermChangedGUIEventArgs ge)
            {
                if (this._scopeType == PELMETRATermScopeType.All || ge.ScopeType == PELMETRATermScopeType.All || ge.ScopeType == this._scopeType)
                {
                    this.PELMETRARefreshList("GUIEVENTOCCURED");
                    if (ge.Term != null)
                    {
                        this.PELMETRASelectItemByID(ge.Term.ID, true);
                    }
                }
            }
        }
        /// <summary>
        /// Null when the control is not hosted in a drop-down popup form.
        /// </summary>
        private IE2KDropDownPopupFormBase ParentPopupForm
        {
            get
            {
                return this.ParentForm as IE2KDropDownPopupFormBase;
            }
        }
        /// <summary>
        /// Edits the first selected definition in a modal dialog. While the dialog is open, the
        /// popup's close-on-leave is disabled, in a push and pop pair. On OK, a changed scope is
        /// passed to `ReArrangeScope` together with the initial scope; otherwise the definition is
        /// marked dirty as `ChangeItem`. Cancel changes nothing.
        /// </summary>
        protected override void OnPELMETRAListViewOpenSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {
            base.OnPELMETRAListViewOpenSelectedItems(e);
            PELMETRATermDefinition item = this.PELMETRAGetFirstSelectedListViewItemTag<PELMETRATermDefinition>();
            if (item != null)
            {
                if (ParentPopupForm != null)
                {
                    ParentPopupForm.CloseOnLeave.PushDisable();
                }
                using (PELMETRAFormEditTermDefinition FEST = new PELMETRAFormEditTermDefinition(DataStore, item))
                {
                    if (FEST.ShowDialog(this) == DialogResult.OK)
                    {
                        if (FEST.InitialScopeType != FEST.TermDefinition.ScopeType)
                        {
                            DataStore.TermsDictionary.ReArrangeScope(FEST.InitialScopeType, FEST.TermDefinition);
                        }
                        else
                        {
                            DataStore.TermsDictionary.SetDirty(FEST.TermDefinition, E2KGUIEventItemOperation.ChangeItem);
                        }
                    }
                }
                if (ParentPopupForm != null)
                {
                    ParentPopupForm.CloseOnLeave.PopDisable();
                }
            }
        }
        /// <summary>
        /// Removes only the first selected definition from the dictionary; with no selection
        /// nothing happens.
        /// </summary>
        protected override void OnPELMETRAListViewDeleteSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {
            base.OnPELMETRAListViewDeleteSelectedItems(e);
            PELMETRATermDefinition item = this.PELMETRAGetFirstSelectedListViewItemTag<PELMETRATermDefinition>();
            if (item != null)
            {
                DataStore.TermsDictionary.Remove(item);
            }
        }
        /// <summary>
        /// Add and delete are offered only for the `Local` and `Published` scopes. Publish appears
        /// only when exactly one row is selected in `Local`. Example: on `Inherited` or `All`, all
        /// three are off.
        /// </summary>
        public override void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
        {
            base.OnPELMETRAContextMenuBeforePopup(e);
            PELMETRAListContextMenu.biAddNew.Possible = _scopeType == PELMETRATermScopeType.Local || _scopeType == PELMETRATermScopeType.Published;
            PELMETRAListContextMenu.biDelete.Possible = _scopeType == PELMETRATermScopeType.Local || _scopeType == PELMETRATermScopeType.Published;
            PELMETRAListContextMenu["PUBLISH"].Available = SelectedCount == 1 && _scopeType == PELMETRATermScopeType.Local;
        }
        public override void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
        {
            base.OnPELMETRAContextMenuItemClicked(e);
            switch (e.ClickedItem.Name)
            {
                case "PUBLISH":
                    // The new scope is set before `ReArrangeScope` is called with the old one
                    // (`Local`), the same order the open path uses with `InitialScopeType`.
                    PELMETRATermDefinition item = this.PELMETRAGetFirstSelectedListViewItemTag<PELMETRATermDefinition>();
                    if (item != null)
                    {
                        item.ScopeType = PELMETRATermScopeType.Published;
                        DataStore.TermsDictionary.ReArrangeScope(PELMETRATermScopeType.Local, item);
                    }
                    break;
                // Opens the editor with no definition and adds the result to the dictionary only
                // on OK. The popup's close-on-leave is paired around the dialog as in the open
                // path.
                case "ADDNEW":
                    if (ParentPopupForm != null)
                    {
                        ParentPopupForm.CloseOnLeave.PushDisable();
                    }
                    PELMETRATermSubjectDefinition child = new PELMETRATermSubjectDefinition();
                    child.ScopeType = _scopeType;
                    using (PELMETRAFormEditTermDefinition FEST = new PELMETRAFormEditTermDefinition(DataStore, null))
                    {
                        if (FEST.ShowDialog(this) == DialogResult.OK)
                        {
                            DataStore.TermsDictionary.Add(FEST.TermDefinition);
                        }
                    }
                    if (ParentPopupForm != null)
                    {
                        ParentPopupForm.CloseOnLeave.PopDisable();
                    }
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Enter works whatever the click setting is.
        /// </summary>
        protected override void OnPELMETRAListViewKeyUp(PELMETRAListViewKeyEventArgs e)
        {
            base.OnPELMETRAListViewKeyUp(e);
            // Enter selects the item, which raises PELMETRATermDefinitionSelected.
            if (e.KeyArgs.KeyData == Keys.Enter)
            {
                this.SelectItem(e.Item);
            }
        }
        protected override void OnPELMETRAListViewMouseClick(PELMETRAListViewClickEventArgs e)
        {
            // In single-click mode, only the left button selects.
            base.OnPELMETRAListViewMouseClick(e);

            if (this._selectWithSingleClick && e.MouseArgs.Button == MouseButtons.Left)
                this.SelectItem(e.Item);
        }

        protected override void OnPELMETRAListViewMouseDoubleClick(PELMETRAListViewClickEventArgs e)
        {
            base.OnPELMETRAListViewMouseDoubleClick(e);
            // In single-click mode a double click does not select again, so the event is not
            // raised a second time.
            if (!_selectWithSingleClick)
                this.SelectItem(e.Item);
        }

        /// <summary>
        /// Raises the selected event only while `ListUIEvents` is enabled and the item is a
        /// definition row with a non-null definition. A null or foreign item is ignored.
        /// </summary>
        private void SelectItem(ListViewItem yItem)
        {
            if (this.ListUIEvents.Enabled && yItem is PELMETRATermDefinitionListViewItem li)
            {
                if (li.TermDefinition != null)
                {
                    this.RaisePELMETRATermDefinitionSelected(this, new PELMETRATermDefinitionEventArgs(li.TermDefinition));
                }
            }
        }

        /// <summary>
        /// Moves focus to the list when the pointer rests over it, but only if there are rows and
        /// the list is not already focused.
        /// </summary>
        private void ListView_MouseHover(object sender, EventArgs e)
        {
            if (this.ListView.ItemCount > 0 && !this.ListView.Focused)
            {
                this.ListView.Focus();
            }
        }
        #region Designer
        private IContainer components = null;

        /// <summary>
        /// Disposes the designer container before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
        #region Definition der TabellenItems

        /// <summary>
        /// A list row whose `Tag` holds the definition. `TermDefinition` returns null when the tag
        /// is missing or of another type.
        /// </summary>
        [Serializable]
        public class PELMETRATermDefinitionListViewItem : PELMETRAListViewItem
        {

            /// <summary>
            /// These keys name the header columns and are also the cases of the sort switch.
            /// </summary>
            public const string CH_ICON = "ICON";
            public const string CH_SCOPE = "SCOPE";
            public const string CH_CLASS = "CLASS";
            public const string CH_NAME = "NAME";
            public const string CH_DESCRIPTION = "DESCRIPTION";
            #region public

            public PELMETRATermDefinition TermDefinition
            {
                get
                {
                    return this.Tag as PELMETRATermDefinition;
                }
            }
            public PELMETRATermDefinitionListViewItem(PELMETRATermDefinition yTermDefinition) : base()
            {
                this.Tag = yTermDefinition;
            }

            /// <summary>
            /// Adds five columns in this order: icon, scope state image, class, name and
            /// description. `OnRefreshEffectiveFromTag` fills the values in the same order.
            /// </summary>
            public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
            {
                base.ApplyColumnHeaders(yLCB);
                yLCB.PELMETRAAddColumnHeader(CH_ICON, "", 30, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.ListViewItem, "", "");
                PELMETRAListViewColumnHeader lch = yLCB.PELMETRAAddColumnHeader(CH_SCOPE, "", 30, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.ListViewItem, "Sichtbarkeit(Scope)", "");
                lch.ColumnTyp = PELMETRAListViewColumnType.StateImage;

                // The keys must equal the integer values of PELMETRATermScopeType, because each row
                // passes (int)ScopeType to pick its state image.
                lch.AddStateImageKey(1, PELMETRAImageNames.SCOPES.Local);
                lch.AddStateImageKey(2, PELMETRAImageNames.SCOPES.Inherited);
                lch.AddStateImageKey(4, PELMETRAImageNames.SCOPES.Published);
                lch.AddStateImageKey(8, PELMETRAImageNames.SCOPES.Public);

                yLCB.PELMETRAAddColumnHeader(CH_CLASS, "Klasse", 80, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "Klasse des Terms", "");
                // Only the name column auto-sizes with the list view; the others keep fixed
                // widths.
                yLCB.PELMETRAAddColumnHeader(CH_NAME, "Name", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.ListViewItem, "Name", "");
                yLCB.PELMETRAAddColumnHeader(CH_DESCRIPTION, "Beschr.", 80, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "weitere Beschreibung", "");
            }

            /// <summary>
            /// The row text stays empty so the first column shows only the image. The scope is cast
            /// to int to choose the state image, so a definition whose `ScopeType` has value 4
            /// shows the `Published` image. Class, name and description follow as subitems.
            /// </summary>
            public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
            {
                this.Text = "";
                this.ImageKeyPath = PELMETRATermDefinition.GetImageKeyPath(TermDefinition);
                this.AddImageStateImage((int)TermDefinition.ScopeType);
                this.Add(TermDefinition.ClassTypeName);
                this.Add(TermDefinition.Name);
                this.Add(TermDefinition.Description);
                yClearInternalSubItemsAfterwards = true;
                return true;
            }
            /// <summary>
            /// With `SortOrder.None` the result is 0; `Ascending` and `Descending` give the same
            /// result here. A null definition sorts before a non-null one. Ties in the chosen
            /// column fall back to `Name`, so two rows of the same class sort by name. The icon
            /// column sorts by scope, then class, then name.
            /// </summary>
            public override int OnPELMETRACompareTo(PELMETRAListViewItem yItem, SortOrder ySortOrder, string yColumnName)
            {
                int result = 0;
                if (ySortOrder != SortOrder.None)
                {
                    PELMETRATermDefinition ol = TermDefinition;
                    // This assumes every item in the list is a PELMETRATermDefinitionListViewItem;
                    // any other type throws on the cast.
                    PELMETRATermDefinition yl = ((PELMETRATermDefinitionListViewItem)yItem).TermDefinition;
                    if (ol == null && yl == null)
                        return 0;
                    if (ol == null && yl != null)
                        return -1;
                    if (ol != null && yl == null)
                        return 1;
                    switch (yColumnName)
                    {
                        case CH_ICON:
                            result = ol.ScopeType.CompareTo(yl.ScopeType);
                            if (result == 0)
                                result = ol.ClassType.CompareTo(yl.ClassType);
                            break;
                        case CH_SCOPE:
                            result = ol.ScopeType.CompareTo(yl.ScopeType);
                            break;
                        case CH_CLASS:
                            result = ol.ClassType.CompareTo(yl.ClassType);
                            break;
                        case CH_NAME:
                            result = ol.Name.CompareTo(yl.Name);
                            break;
                        case CH_DESCRIPTION:
                            result = ol.Description.CompareTo(yl.Description);
                            break;
                    }
                    if (result == 0)
                        result = ol.Name.CompareTo(yl.Name);
                }
                return result;
            }
            #endregion
        }
        #endregion Definition der TabellenItems
    }

    /// <summary>
    /// Carries a single definition; as `HandledEventArgs` it also lets handlers set `Handled`.
    /// </summary>
    [Serializable]
    public class PELMETRATermDefinitionEventArgs: HandledEventArgs
    {
        private PELMETRATermDefinition _term;

        public PELMETRATermDefinitionEventArgs(PELMETRATermDefinition yTermDefinition)
            : base()
        {
            this._term = yTermDefinition;
        }

        public PELMETRATermDefinition Term
        {
            get { return _term; }
        }
        public bool IsNull
        {
            get { return _term == null; }
        }

        /// <summary>
        /// Returns `Guid.Empty` when no definition is carried.
        /// </summary>
        public Guid TermID
        {
            get
            {
                if (_term != null)
                    return _term.ID;
                else
                    return Guid.Empty;
            }
        }
    }
    /// <summary>
    /// The definitions are copied when the object is built, and `Terms` returns a new array on each
    /// call, so callers cannot change the stored list.
    /// </summary>
    [Serializable]
    public class PELMETRATermDefinitionsEventArgs : EventArgs
    {
        private List<PELMETRATermDefinition> _terms = new List<PELMETRATermDefinition>();

        public PELMETRATermDefinitionsEventArgs(IEnumerable<PELMETRATermDefinition> yTermDefinitions)
            : base()
        {
            this._terms.AddRange(yTermDefinitions);
        }

        public PELMETRATermDefinition[] Terms
        {
            get { return _terms.ToArray(); }
        }
    }
}
