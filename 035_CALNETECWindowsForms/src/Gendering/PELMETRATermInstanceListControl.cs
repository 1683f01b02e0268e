/*
 * Lists term instances in a list view with columns for icon, role colour, index, text, usage and
 * role. On each refresh the rows come from _searchliste. When a scope type is set and a data store
 * is present, that list is first replaced by the store's sorted instances for the scope.
 * SetDefinitionList instead supplies an explicit list and sets the scope to None so refreshes keep
 * it. Opening an item edits it in PELMETRAFormEditTermInstance and marks it dirty on OK. Deleting
 * removes the selected instances from the store, and an instance-changed GUI event refreshes the
 * list and reselects that instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Previews;

namespace CALNETEC.Windows.Forms.Gendering
{
    public partial class PELMETRATermInstanceListControl : PELMETRAListControl
    {

        /// <summary>
        /// Each control gets its own key object, which identifies the InstanceSelected handlers in
        /// the Events list.
        /// </summary>
        private object _eventKeyInstanceSelected = new object();

        [Category("PELMETRATermInstanceListControl")]
        public event PELMETRATermInstanceEventHandler InstanceSelected
        {
            add { this.Events.AddHandler(_eventKeyInstanceSelected, value); }
            remove { this.Events.RemoveHandler(_eventKeyInstanceSelected, value); }
        }

        /// <summary>
        /// This is true once at least one handler is attached.
        /// </summary>
        protected bool IsHookedInstanceSelected()
        {
            return this.Events[_eventKeyInstanceSelected] != null;
        }

        private void RaiseInstanceSelected(object ySender, PELMETRATermInstanceEventArgs yArgs)
        {
            // Nothing is raised when no handler is attached.
            PELMETRATermInstanceEventHandler xDelegate = this.Events[_eventKeyInstanceSelected] as PELMETRATermInstanceEventHandler;
            if (xDelegate != null)
            {
                xDelegate(ySender, yArgs);
            }
        }

        private PELMETRAGenderingDataStore _dataStore;
        private PELMETRATermScopeType _scopeType;

        /// <summary>
        /// This only stores the data store. The list picks it up at the next refresh.
        /// </summary>
        public void SetDataStore(PELMETRAGenderingDataStore yDataStore)
        {
            _dataStore = yDataStore;
        }

        private PELMETRAGenderingDataStore DataStore { get { return _dataStore; } }

        public void SetScopeType(PELMETRATermScopeType yScopeType)
        {
            _scopeType = yScopeType;
            // Changing the scope refreshes at once, so the list is rebuilt from the new scope when
            // a data store is set.
            this.PELMETRARefreshList("SETSCOPE", new PELMETRANameObjectPair[0]);

        }

        public void SetDefinitionList(IEnumerable<PELMETRATermInstance> yTermInstances)
        {
            // Scope None stops the refresh from overwriting the given instances with scope data.
            _scopeType = PELMETRATermScopeType.None;
            _searchliste.Clear();
            // The instances are copied into the internal list, so later changes to the caller's
            // collection are not shown until this method is called again.
            _searchliste.AddRange(yTermInstances);
            PELMETRARefreshList("SETDEFINITIONS", new PELMETRANameObjectPair[0]);
        }

        /// <summary>
        /// This list holds the rows of the last refresh, or the explicit list from
        /// SetDefinitionList.
        /// </summary>
        private List<PELMETRATermInstance> _searchliste = new List<PELMETRATermInstance>();
        private PELMETRAPreviewTiledListControl preview = new PELMETRAPreviewTiledListControl();

        public PELMETRATermInstanceListControl()
        {
            InitializeComponent();

            // Columns, context-menu options and the preview are set up only when
            // CALNETECRunMode.Active is true.
            if (CALNETECRunMode.Active)
            {
                // An item with a null instance serves only as the source of the column headers,
                // since ApplyColumnHeaders does not read Instance.
                PELMETRAApplyColumnHeadersFrom(new PELMETRATermInstanceListViewItem(null), true);
                VirtualMode = false;
                MultiSelect = true;
                ListView.UseImageCache = true;

                // A double-click opens the edit dialog, as in OnPELMETRAListViewOpenSelectedItems.
                PELMETRAConfig.DoubleClickBehaviour = PELMETRAListControlDoubleClickBehaviour.Open;
                PELMETRAConfig.Details.Possible = true;

                PELMETRAListContextMenu.biOpen.Possible = true;
                PELMETRAListContextMenu.biAddNew.Possible = false;
                PELMETRAListContextMenu.biDelete.Possible = true;

                this.preview.AutoSizeColumns = 1;
                this.preview.ItemAlignment = ListViewAlignment.Top;
                this.PELMETRAAddDetailsPreviewControl(preview);
            }

        }

        protected override void OnPELMETRAHandleRefreshList(PELMETRAListViewRefreshListEventArgs e)
        {
            base.OnPELMETRAHandleRefreshList(e);
            // The first selected item's ID is remembered before the list is cleared, so that
            // PELMETRASelectAutoSelectItem can reselect it after the rebuild.
            this.PELMETRASetAutoSelectItemIDToFirstSelected();
            this.PELMETRAClearList();
            List<PELMETRATermInstanceListViewItem> items = new List<PELMETRATermInstanceListViewItem>();
            
            if (this.DataStore != null)
            {
                // With a scope set but no data store, the previous contents of _searchliste are
                // shown again unchanged.
                if (_scopeType != PELMETRATermScopeType.None)
                {
                    _searchliste = new List<PELMETRATermInstance>(this.DataStore.InstanceDictionary[_scopeType].GetSortedList());
                }
            }
            foreach (var termInstance in _searchliste)
            {
                items.Add(new PELMETRATermInstanceListViewItem(termInstance));
            }
            this.PELMETRABulkAddItems(items);
            this.PELMETRASelectAutoSelectItem(false);
        }

        protected override void OnPELMETRAAfterListControlSetupFinished(EventArgs e)
        {
            base.OnPELMETRAAfterListControlSetupFinished(e);
            // The list is first filled once the base control finishes its setup.
            this.PELMETRARefreshList("INIT", new PELMETRANameObjectPair[0]);
        }

        public void SelectInstanceByID(Guid yInstanceID)
        {
            this.PELMETRASelectItemByID(yInstanceID, false);

        }

        [Serializable]
        public class PELMETRATermInstanceListViewItem : PELMETRAListViewItem
        {
            /// <summary>
            /// These keys tie each header to its sort case in OnPELMETRACompareTo. ICON has no case
            /// there, so sorting by it compares equal.
            /// </summary>
            public const string CH_ICON = "ICON";
            public const string CH_COLOR = "COLOR";
            public const string CH_INDEX = "INDEX";
            public const string CH_TEXT = "TEXT";
            public const string CH_INSTANCE = "INSTANCE";
            public const string CH_ROLETYPE = "ROLETYPE";

            public PELMETRATermInstance Instance
            {
                get { return this.Tag as PELMETRATermInstance; }
            }

            public PELMETRATermInstanceListViewItem(PELMETRATermInstance yInstance)
            {
                this.Tag = yInstance;
            }

            public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
            {
                base.ApplyColumnHeaders(yLCB);

                // The icon column is created with PELMETRAListSortType.None.
                yLCB.PELMETRAAddColumnHeader(CH_ICON, "", 30, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 20, 0,
                    PELMETRAListSortType.None, "", "");

                yLCB.PELMETRAAddColumnHeader(CH_COLOR, "", 30, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0,
                    PELMETRAListSortType.ListViewItem,
                    "Rollen-Farbe", "\r\nDie dieser Rolle zugeordnete\r\nHintergrundfarbe im Text.").ColumnTyp = PELMETRAListViewColumnType.Color;

                yLCB.PELMETRAAddColumnHeader(CH_INDEX, "Ix", 30, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0,
                    PELMETRAListSortType.ListViewItem,
                    "Index", "");

                yLCB.PELMETRAAddColumnHeader(CH_TEXT, "Text", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0,
                    PELMETRAListSortType.ListViewItem,
                    "Text", "");

                yLCB.PELMETRAAddColumnHeader(CH_INSTANCE, "Verw.", 50, HorizontalAlignment.Left, true,
                    PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem,
                    "Hier verwendet als.", "\r\nDieses Auftreten des Terms ist durch\r\nGeschlecht,Fall und Anzahl definiert.");

                yLCB.PELMETRAAddColumnHeader(CH_ROLETYPE, "Rolle", 80, HorizontalAlignment.Left,
                    true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem,
                    "Rolle", "");

            }

            /// <summary>
            /// The sub-items are added in the order of the columns after the icon: colour, index,
            /// text, usage and role. The icon comes from ImageKeyPath, and the item text is left
            /// empty.
            /// </summary>
            public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
            {
                this.Text = "";
                // Removed instances get a different icon, but they remain in the list.
                if (Instance.Removed)
                {
                    this.ImageKeyPath = Images.PELMETRAImageNames.TEXT.TagsRemove;
                }
                else
                {
                    this.ImageKeyPath = Images.PELMETRAImageNames.TEXT.TagsList;
                }
                if (Instance.Role != null)
                {
                    AddColor(Instance.Role.Color);
                }
                else
                {
                    // A blank cell keeps the later cells in their columns when there is no role.
                    AddBlank();
                }
                // The index is shown 1-based, so Index 0 appears as 1.
                AddIntegerZ(Instance.Index + 1);
                Add(Instance.Text);
                Add(Instance.InstanceFormatted);
                if (Instance.Role != null)
                {
                    Add(Instance.Role.Name);
                }
                else
                {
                    AddBlank();
                }

                yClearInternalSubItemsAfterwards = true;
                return true;
            }

            /// <summary>
            /// Under any sort order, an item without an instance sorts before one with an instance;
            /// two instances are compared by the value of the sorting column.
            /// </summary>
            public override int OnPELMETRACompareTo(PELMETRAListViewItem yItem, SortOrder ySortOrder, string yColumnName)
            {
                int xReturnValue = 0;
                // With SortOrder.None every pair compares equal.
                if (ySortOrder != SortOrder.None)
                {
                    PELMETRATermInstance x = this.Instance;
                    // yItem must be a PELMETRATermInstanceListViewItem, because the cast is
                    // unchecked.
                    PELMETRATermInstance y = ((PELMETRATermInstanceListViewItem)yItem).Instance;
                    if (x == null && y == null)
                    {
                        return 0;
                    }
                    else if (x == null && y != null)
                    {
                        return -1;
                    }
                    else if (x != null && y == null)
                    {
                        return 1;
                    }
                    switch (yColumnName)
                    {
                        case CH_COLOR:
                            // Colours compare by their signed ARGB value, and a missing role
                            // counts as 0. Opaque red has the ARGB value -65536, so it sorts
                            // before a row without a role.
                            xReturnValue = (x.Role?.Color.ToArgb() ?? 0).CompareTo(y.Role?.Color.ToArgb() ?? 0);
                            break;
                        case CH_INDEX:
                            xReturnValue = x.Index.CompareTo(y.Index);
                            break;
                        case CH_TEXT:
                            // Text is compared by the current culture, ignoring case. In
                            // string.Compare a null sorts before any string.
                            xReturnValue = string.Compare(x.Text, y.Text, StringComparison.CurrentCultureIgnoreCase);
                            break;
                        case CH_INSTANCE:
                            xReturnValue = string.Compare(x.InstanceFormatted, y.InstanceFormatted, StringComparison.CurrentCultureIgnoreCase);
                            break;
                        case CH_ROLETYPE:
                            // Instances without a role have a null name, so they sort before named
                            // roles.
                            xReturnValue = string.Compare(x.Role?.Name, y.Role?.Name, StringComparison.CurrentCultureIgnoreCase);
                            break;
                    }
                }
                return xReturnValue;
            }

        }

        protected override void OnE2KGUIEventOccurred(E2KGUIEventArgs e)
        {
            base.OnE2KGUIEventOccurred(e);
            // Only instance-changed GUI events cause a refresh.
            PELMETRAInstanceChangedGUIEventArgs xGUIArgs = e as PELMETRAInstanceChangedGUIEventArgs;
            if (xGUIArgs != null)
            {
                this.PELMETRARefreshList("GUIEVENTOCCURED", new PELMETRANameObjectPair[] { });
                if (xGUIArgs.Instance != null)
                {
                    // After the rebuild, the changed instance is selected again by its ID.
                    this.PELMETRASelectItemByID(xGUIArgs.Instance.ID, true);
                }
            }
        }

        protected override void OnPELMETRAListViewOpenSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {
            base.OnPELMETRAListViewOpenSelectedItems(e);
            // Only the first selected instance is opened, even with several selected.
            PELMETRATermInstance xInst = this.PELMETRAGetFirstSelectedListViewItemTag<PELMETRATermInstance>();
            if (xInst != null)
            {
                using (var frm = new PELMETRAFormEditTermInstance(this.DataStore, xInst))
                {
                    if (frm.ShowDialog(this) == DialogResult.OK)
                    {
                        // The dialog has already written into the instance itself, and OK only
                        // marks it as changed in the dictionary.
                        this.DataStore.InstanceDictionary.SetDirty(frm.Instance, E2KGUIEventItemOperation.ChangeItem);
                    }
                }
            }
        }

        protected override void OnPELMETRAListViewDeleteSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {
            base.OnPELMETRAListViewDeleteSelectedItems(e);
            // Every selected instance is removed from the store. Nothing is removed while no data
            // store is set.
            foreach (var xInstance in PELMETRAGetSelectedItemTags<PELMETRATermInstance>())
            {
                if (xInstance != null && this.DataStore != null)
                {
                    this.DataStore.InstanceDictionary.Remove(xInstance);
                }
            }
        }


        public override void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
        {
            base.OnPELMETRAContextMenuItemClicked(e);
        }

        protected override void OnPELMETRAListViewItemsUnSelected()
        {
            base.OnPELMETRAListViewItemsUnSelected();
            // Subscribers receive null arguments, for which IsNull is true.
            this.RaiseInstanceSelected(this, new PELMETRATermInstanceEventArgs(null));
        }

        protected override void OnPELMETRAListViewItemsSelected(PELMETRAListViewSelectedItemsEventArgs e)
        {
            base.OnPELMETRAListViewItemsSelected(e);
            // The event is raised only for a single selection while the control holds focus, so a
            // selection made while the focus is elsewhere does not raise it.
            if (e.SelectedCount == 1 && ContainsFocus)
            {
                this.RaiseInstanceSelected(this, new PELMETRATermInstanceEventArgs(e.PELMETRAGetFirstSelectedItem<PELMETRATermInstanceListViewItem>().Instance));
            }
        }

        protected override void OnPELMETRADetailsHandleShowPreview(PELMETRAListViewItemPreviewEventArgs e)
        {
            base.OnPELMETRADetailsHandleShowPreview(e);
            this.preview.PELMETRAClearPreview();
            PELMETRATermInstanceListViewItem xTermItem = e.Item as PELMETRATermInstanceListViewItem;
            if (xTermItem != null)
            {
                // The preview shows the instance's ID and text.
                this.preview.AddItem("ID",xTermItem.Instance.ID.ToString());
                this.preview.AddItem("Text", xTermItem.Instance.Text);
            }


        }


    }

    /// <summary>
    /// Carries the selected instance, or null when nothing is selected.
    /// </summary>
    [Serializable]
    public class PELMETRATermInstanceEventArgs : HandledEventArgs
    {
        private PELMETRATermInstance _instance;

        public PELMETRATermInstanceEventArgs(PELMETRATermInstance yTermInstance)
        {
            _instance = yTermInstance;
        }

        public PELMETRATermInstance Instance
        {
            get { return _instance; }
        }

        public bool IsNull
        {
            get { return _instance == null; }
        }

        public Guid InstanceID
        {
            get
            {
                // A null instance yields Guid.Empty rather than an exception.
                return (_instance != null) ? _instance.ID : Guid.Empty;
            }
        }

    }

}
