/*
 * Lists the role definitions of a gendering data store: one scope's list, all definitions, or an
 * explicit list such as a search result. The user can open, add, delete and publish definitions
 * through double click and the context menu. SetDataStore supplies the store. SetScope and
 * SetDefinitionList set what to show and each triggers a refresh, whose handler rebuilds
 * _searchliste according to _scopeType and adds one nested list-view item per definition. Edits go
 * through the store's RolesDictionary, and a role-changed GUI event for a matching scope refreshes
 * the list again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.GUIEvents;

namespace CALNETEC.Windows.Forms.Gendering
{
    public partial class PELMETRARoleDefinitionListControl : PELMETRAListControl
    {
        #region Eigenschaften

        #region DataStore: Eigenschaft
        /// <summary>
        /// Stays null until SetDataStore is called. While it is null, a refresh cannot reload from
        /// the store and only shows what _searchliste already holds.
        /// </summary>
        PELMETRAGenderingDataStore _dataStore;

        /// <summary>
        /// legt den Datenspeicher fest
        /// </summary>
        /// <param name="yDataStore"></param>
        public void SetDataStore(PELMETRAGenderingDataStore yDataStore)
        {
            _dataStore = yDataStore;
        }

        /// <summary>
        /// gibt den Datenspeicher zurück
        /// </summary>
        private PELMETRAGenderingDataStore DataStore
        {
            get
            {
                return _dataStore;
            }
        }
        #endregion
        #region ScopeType: Eigenschaft
        /// <summary>
        /// Decides what a refresh loads: All reads every definition, None keeps _searchliste as
        /// given, and any other value reads that scope's list. It also decides which context-menu
        /// actions are allowed.
        /// </summary>
        PELMETRATermScopeType _scopeType;

        /// <summary>
        /// legt den anzuzeigenden Sichtbarkeitsbereich fest
        /// </summary>
        /// <param name="yScopeType"></param>
        public void SetScope(PELMETRATermScopeType yScopeType)
        {
            _scopeType = yScopeType;
            // Setting the scope does not clear _searchliste. For example, switching from the Local
            // page to None shows the local roles again until a search supplies a new list.
            PELMETRARefreshList("SETSCOPE");
        }
        #endregion


        #region IDSet: Eigenschaft
        /// <summary>
        /// Holds the definitions currently shown. SetDefinitionList fills it, and the refresh
        /// handler replaces it with a new list for every scope except None.
        /// </summary>
        private List<PELMETRARoleDefinition> _searchliste = new List<PELMETRARoleDefinition>();
        /// <summary>
        /// legt die anzuzeigende Liste der Rollen fest
        /// </summary>
        /// <param name="yRoleDefinitions"></param>
        public void SetDefinitionList(IEnumerable<PELMETRARoleDefinition> yRoleDefinitions = null)
        {
            // The scope is reset to None first so the refresh that follows keeps this explicit
            // list instead of reloading from the store. A null argument leaves the list empty, so
            // nothing is shown.
            _scopeType = PELMETRATermScopeType.None;
            _searchliste.Clear();
            if (yRoleDefinitions != null)
            {
                _searchliste.AddRange(yRoleDefinitions);
            }
            PELMETRARefreshList("SETDEFINITIONS");
        }
        #endregion
        #endregion
        #region Konstruktor

        public PELMETRARoleDefinitionListControl()
        {
            InitializeComponent();
            // Setup runs only when CALNETECRunMode.Active is true. Column headers come from an
            // item with a null tag, because ApplyColumnHeaders does not read the definition.
            if (Common.CALNETECRunMode.Active)
            {
                PELMETRAApplyColumnHeadersFrom(new PELMETRARoleDefinitionListViewItem(null), true);
                this.VirtualMode = false;
                this.MultiSelect = false;
                this.ListView.UseImageCache = true;
                this.PELMETRAConfig.DoubleClickBehaviour = PELMETRAListControlDoubleClickBehaviour.Open;
                this.PELMETRAListContextMenu.biOpen.Possible = true;
                this.PELMETRAListContextMenu.biAddNew.Possible = true;
                this.PELMETRAListContextMenu.biDelete.Possible = true;
                // PUBLISH is inserted after ADDNEW. Its name is what the popup and click handlers
                // below match on.
                this.PELMETRAListContextMenu.PELMETRAAddAfter("ADDNEW", "PUBLISH", "Veröffentlichen", Shortcut.None, PELMETRAImageNames.SCOPES.Published, PELMETRASeparator.No, "");
                this.ListView.MouseHover += new EventHandler(ListView_MouseHover);
            }
        }
        #endregion
        #region Ereignisse
        #region Listview
        #region PELMETRAOnHandleRefreshList: Ereignis

        /// <summary>
        /// wird aufgerufen, um die anzuzeigenden Rollen zu ermitteln
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPELMETRAHandleRefreshList(PELMETRAListViewRefreshListEventArgs e)
        {
            base.OnPELMETRAHandleRefreshList(e);

            // Remembers the first selected item before the list is cleared, so the selection can
            // be restored after the bulk add if that item is still present.
            PELMETRASetAutoSelectItemIDToFirstSelected();
            PELMETRAClearList();
            List<PELMETRARoleDefinitionListViewItem> itemstoadd = new List<PELMETRARoleDefinitionListViewItem>();


            if (this.DataStore != null)
            {


                // Scope All builds a new list of every definition, and another scope other than
                // None builds a new list from that scope's entries. The loop below therefore never
                // iterates the store's own collection.
                if (_scopeType == PELMETRATermScopeType.All)
                {
                    _searchliste = new List<PELMETRARoleDefinition>(this.DataStore.RolesDictionary.GetAllDefinitions());
                }
                else if (_scopeType != PELMETRATermScopeType.None)
                {
                    _searchliste = new List<PELMETRARoleDefinition>(this.DataStore.RolesDictionary[_scopeType].GetList());
                }
            }
            foreach (var item in this._searchliste)
            {
                itemstoadd.Add(new PELMETRARoleDefinitionListViewItem(item));
            }

            // Items are collected first and then added in one batch rather than one by one.
            PELMETRABulkAddItems(itemstoadd);
            PELMETRASelectAutoSelectItem(false);

        }
        #endregion
        #region PELMETRAOnAfterListControlSetupFinished

        /// <summary>
        /// wird im Anschluss an die Initialisierung aufgerufen, um die Listviewitems zu initialisieren
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPELMETRAAfterListControlSetupFinished(EventArgs e)
        {
            base.OnPELMETRAAfterListControlSetupFinished(e);

            // First fill after the base setup has finished. With no data store set yet, this shows
            // the initial, empty _searchliste.
            PELMETRARefreshList("INIT");
        }
        #endregion
        #endregion
        #region Kontextmenu
        /// <summary>
        /// wird aufgerufen,wenn das Kontextmenü aufgerufen wird.
        /// Das Ereignis kann Ergebnisabhängige Kontextmenüeinträge nachrüsten
        /// </summary>
        /// <param name="e">Argumente</param>
        public override void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
        {
            base.OnPELMETRAContextMenuBeforePopup(e);
            // Add and delete are allowed only on the Local and Published pages. On Inherited,
            // Public, All or a search result (None) they are not possible.
            this.PELMETRAListContextMenu.biAddNew.Possible = _scopeType == PELMETRATermScopeType.Local || _scopeType == PELMETRATermScopeType.Published;
            this.PELMETRAListContextMenu.biDelete.Possible = _scopeType == PELMETRATermScopeType.Local || _scopeType == PELMETRATermScopeType.Published;

            // Publish needs exactly one selected item on the Local page. Two selected local roles,
            // or one role on the Published page, leave it unavailable.
            this.PELMETRAListContextMenu["PUBLISH"].Available = this.SelectedCount == 1 && _scopeType == PELMETRATermScopeType.Local;

        }
        /// <summary>
        /// wird aufgerufen, wenn auf ein Element im Kontextmenü geklickt wird.
        /// </summary>
        /// <param name="e">Argumente</param>
        public override void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
        {
            base.OnPELMETRAContextMenuItemClicked(e);
            switch (e.ClickedItem.Name)
            {
                case "PUBLISH":

                    PELMETRARoleDefinition RoleDefinition = this.PELMETRAGetFirstSelectedListViewItemTag<PELMETRARoleDefinition>();
                    if (RoleDefinition != null)
                    {
                        // The role is marked Published first, then the dictionary is asked to move
                        // it out of the Local scope it came from. ReArrangeScope receives the old
                        // scope explicitly because the role's own ScopeType already holds the new
                        // one.
                        RoleDefinition.ScopeType = PELMETRATermScopeType.Published;
                        this.DataStore.RolesDictionary.ReArrangeScope(PELMETRATermScopeType.Local, RoleDefinition);
                    }
                    break;
                case "ADDNEW":

                    PELMETRARoleDefinition NewRoleDefinition = new PELMETRARoleDefinition();
                    // The new role takes the current page's scope, which the popup rules restrict
                    // to Local or Published. It enters the dictionary only when the dialog returns
                    // OK, so cancelling leaves the store unchanged.
                    NewRoleDefinition.ScopeType = _scopeType;
                    // The using block disposes the modal dialog, since WinForms does not dispose
                    // forms closed from ShowDialog.
                    using(var frmRoleDefinition = new PELMETRAFormEditRoleDefinition(this.DataStore, NewRoleDefinition))
                    { 
                        if (frmRoleDefinition.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                        {
                            this.DataStore.RolesDictionary.Add(frmRoleDefinition.RoleDefinition);
                        }
                    }
                    break;
            }
        }
        #endregion

        #region E2KGUIEventOccurred: Ereignis

        /// <summary>
        /// behandelt GUI-Ereignisse
        /// </summary>
        /// <param name="e"></param>
        protected override void OnE2KGUIEventOccurred(E2KGUIEventArgs e)
        {
            base.OnE2KGUIEventOccurred(e);

            if (e is PELMETRARoleChangedGUIEventArgs)
            {
                PELMETRARoleChangedGUIEventArgs ceventArgs = e as PELMETRARoleChangedGUIEventArgs;
                // Refreshes only when the change concerns this view: this list shows All, the
                // event is for All, or the scopes match. For example, a Published change reloads
                // the Published and All views but not the Local one. On a search result (None),
                // the refresh reuses the existing list instead of searching again.
                if (_scopeType == PELMETRATermScopeType.All || ceventArgs.ScopeType == PELMETRATermScopeType.All || ceventArgs.ScopeType == _scopeType)
                {
                    PELMETRARefreshList("GUIEVENTOCCURED");
                    if (ceventArgs.Role != null)
                    {
                        // After the refresh, the changed role is reselected by its ID when the
                        // event names one.
                        PELMETRASelectItemByID(ceventArgs.Role.ID, true);
                    }
                }
            }

        }
        #endregion
        #region PELMETRAListViewOpenSelectedItems: Ereignis

        /// <summary>
        /// behandelt den Wunsch, die selektierten Einträge zu öffnen
        /// </summary>
        /// <param name="e">Argumente</param>
        protected override void OnPELMETRAListViewOpenSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {
            base.OnPELMETRAListViewOpenSelectedItems(e);

            PELMETRARoleDefinition CurrentRoleDefinition = this.PELMETRAGetFirstSelectedListViewItemTag<PELMETRARoleDefinition>();
            if (CurrentRoleDefinition != null)
            {
                using (PELMETRAFormEditRoleDefinition frmRoleDefinitionent = new PELMETRAFormEditRoleDefinition(this.DataStore, CurrentRoleDefinition))
                {
                    if (frmRoleDefinitionent.ShowDialog(this) == DialogResult.OK)
                    {
                        // A scope changed in the dialog means the role must move between the
                        // dictionary's scope lists, keyed by the scope it had when the dialog
                        // opened. Otherwise the role is only marked dirty as a changed item.
                        if (frmRoleDefinitionent.InitialScopeType != frmRoleDefinitionent.RoleDefinition.ScopeType)
                        {
                            DataStore.RolesDictionary.ReArrangeScope(frmRoleDefinitionent.InitialScopeType, frmRoleDefinitionent.RoleDefinition);

                        }
                        else
                        {
                            this.DataStore.RolesDictionary.SetDirty(frmRoleDefinitionent.RoleDefinition, E2KGUIEventItemOperation.ChangeItem);
                        }
                    }
                }

            }
        }
        #endregion
        #region PELMETRAListViewDeleteSelectedItems: Ereignis

        /// <summary>
        /// behandelt das Löschen der selektierten Einträge
        /// </summary>
        /// <param name="e">Argumente</param>
        protected override void OnPELMETRAListViewDeleteSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {
            base.OnPELMETRAListViewDeleteSelectedItems(e);

            // MultiSelect is set false in the constructor, so the first selected tag is the only
            // one. Nothing happens when nothing is selected.
            PELMETRARoleDefinition CurrentRoleDefinition = this.PELMETRAGetFirstSelectedListViewItemTag<PELMETRARoleDefinition>();
            if (CurrentRoleDefinition != null)
            {
                this.DataStore.RolesDictionary.Remove(CurrentRoleDefinition);
            }
        }
        #endregion
        #region ListView_MouseHover: Ereignis

        /// <summary>
        /// aktiviert die Liste, wenn die Maus über ihr verweilt.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListView_MouseHover(object sender, EventArgs e)
        {
            // das ListControl wird automatisch aktiviert
            if (this.ListView.ItemCount > 0 && !this.ListView.Focused)
            {
                // Focus is taken only when the list has items and is not already focused, so
                // hovering over an empty list leaves focus where it is.
                this.ListView.Focus();
            }
        }
        #endregion
        #endregion
        #region PELMETRARoleDefinitionListViewItem
        /// <summary>
        /// Each item wraps one role definition in its Tag. The constants name the six columns that
        /// ApplyColumnHeaders creates, in that order, and that OnPELMETRACompareTo switches on.
        /// </summary>
        [Serializable]
        public class PELMETRARoleDefinitionListViewItem : PELMETRAListViewItem
        {
            public const string CH_ICON = "ICON"; //Spalte 1
            public const string CH_SCOPE = "SCOPE";//Spalte 2
            public const string CH_COLOR = "COLOR";//Spalte 3
            public const string CH_NAME = "NAME"; //Spalte 4
            public const string CH_ROLECLASS = "ROLECLASS";//Spalte 5
            public const string CH_ROLENAME = "ROLENAME";//Spalte 6


            #region PELMETRARoleDefinition
            public PELMETRARoleDefinition RoleDefinition 
            {
                get
                {
                    // Null when the tag is null or not a role definition, as for the
                    // header-template item created in the control's constructor.
                    return Tag as PELMETRARoleDefinition;
                }
            }
            #endregion
            #region Konstruktor

            /// <summary>
            /// erzeugt das Listview-Element
            /// </summary>
            /// <param name="yRoleDefinition"></param>
            public PELMETRARoleDefinitionListViewItem(PELMETRARoleDefinition yRoleDefinition)
            {
                this.Tag = yRoleDefinition;
            }
            #endregion
            #region Spaltenköpfe
            /// <summary>
            /// wird aufgerufen, wenn die Spaltenköpfe einander übereignet werden
            /// </summary>
            /// <param name="yLCB"> übereignetes Listcontrol</param>
            public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
            {
                base.ApplyColumnHeaders(yLCB);

                yLCB.PELMETRAAddColumnHeader(CH_ICON, "", 30, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.None, "", "");

                // The scope column shows a state image chosen by the item's integer state, which
                // OnRefreshEffectiveFromTag sets to (int)ScopeType. These four mappings pair each
                // scope value with its icon.
                PELMETRAListViewColumnHeader CHScope = yLCB.PELMETRAAddColumnHeader(CH_SCOPE, "", 30, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.None, "Sichtbarkeit(Scope)", "");
                CHScope.ColumnTyp = PELMETRAListViewColumnType.StateImage;
                CHScope.AddStateImageKey((int)PELMETRATermScopeType.Local, PELMETRAImageNames.SCOPES.Local);
                CHScope.AddStateImageKey((int)PELMETRATermScopeType.Inherited, PELMETRAImageNames.SCOPES.Inherited);
                CHScope.AddStateImageKey((int)PELMETRATermScopeType.Published, PELMETRAImageNames.SCOPES.Published);
                CHScope.AddStateImageKey((int)PELMETRATermScopeType.Public, PELMETRAImageNames.SCOPES.Public);

                // The color column draws the role's color and sorts by ARGB value in
                // OnPELMETRACompareTo. The icon and scope columns use sort type None.
                PELMETRAListViewColumnHeader CHColor = yLCB.PELMETRAAddColumnHeader(CH_COLOR, "", 30, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "Rollen-Farbe", "\r\nDie dieser Rolle zugeordnete\r\nHintergrundfarbe im Text.");
                CHColor.ColumnTyp = PELMETRAListViewColumnType.Color;

                // Only the Name column auto-sizes to the list view. Name, term class and term name
                // all sort case-insensitively in the current culture.
                yLCB.PELMETRAAddColumnHeader(CH_NAME, "Name", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.ListViewItem, "Name", "");
                yLCB.PELMETRAAddColumnHeader(CH_ROLECLASS, "Term-Klasse", 80, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "Term-Klasse", "");
                yLCB.PELMETRAAddColumnHeader(CH_ROLENAME, "Term-Name", 80, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "Term-Name", "");
            }
            #endregion
            #region PELMETRAOnRefreshEffectiveTag: Ereignis

            /// <summary>
            /// berechnet die wirksamen Inhalte des Elements innerhalb des Listviews
            /// </summary>
            /// <param name="yTag">das zugeordnete Element</param>
            /// <param name="yClearInternalSubItemsAfterwards">soll anschließend rücksetzen?</param>
            /// <returns>Wahrheitswert des Erfolgs</returns>
            public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
            {
                // Cells are filled in the same order as the headers above: icon through the image
                // key path, scope state image, color, name, term class, term name. Text is blanked
                // because the icon column shows no text. RoleDefinition must not be null here,
                // since it is dereferenced directly.
                this.Text = "";
                this.ImageKeyPath = PELMETRARoleDefinition.GetImageKeyPath(RoleDefinition);
                this.AddImageStateImage((int)RoleDefinition.ScopeType);
                this.AddColor(RoleDefinition.Color);
                this.Add(RoleDefinition.Name);
                this.Add(RoleDefinition.TermClassName);
                this.Add(RoleDefinition.TermName);
                yClearInternalSubItemsAfterwards = true;
                return true;
            }
            #endregion
            #region PELMETRAOnCompareTo: Ereignis
            /// <summary>
            /// sortierungsabhängige Vergleichsoperation
            /// </summary>
            /// <param name="yItem"></param>
            /// <param name="ySortOrder"></param>
            /// <param name="yColumnName"></param>
            /// <returns></returns>
            public override int OnPELMETRACompareTo(PELMETRAListViewItem yItem, SortOrder ySortOrder, string yColumnName)
            {
                int Erg = 0;

                // Null tags are ordered first; two non-null roles are compared by the value of
                // the sorting column.
                if (ySortOrder != SortOrder.None)
                {
                    PELMETRARoleDefinition c1 = RoleDefinition;
                    PELMETRARoleDefinition c2 = ((PELMETRARoleDefinitionListViewItem)yItem).RoleDefinition;
                    if (c1 == null && c2 == null) return 0;
                    if (c1 == null && c2 != null) return -1;
                    if (c1 != null && c2 == null) return 1;
                    // Columns not listed here (ICON, SCOPE) leave Erg at 0, so they never reorder
                    // items. With SortOrder.None every pair compares equal.
                    switch (yColumnName)
                    {
                        case CH_COLOR:
                            // ToArgb puts alpha in the top byte, so opaque colors become negative
                            // ints. For example, opaque red is -65536 and Transparent is 16777215,
                            // so red sorts before Transparent.
                            Erg = c1.Color.ToArgb().CompareTo(c2.Color.ToArgb());
                            break;
                        case CH_NAME:
                            Erg = string.Compare(Convert.ToString(c1.Name), Convert.ToString(c2.Name), StringComparison.CurrentCultureIgnoreCase);
                            break;
                        case CH_ROLECLASS:
                            Erg = string.Compare(Convert.ToString(c1.TermClassName), Convert.ToString(c2.TermClassName), StringComparison.CurrentCultureIgnoreCase);
                            break;
                        case CH_ROLENAME:
                            Erg = string.Compare(Convert.ToString(c1.TermName), Convert.ToString(c2.TermName), StringComparison.CurrentCultureIgnoreCase);
                            break;
                    }
                }
                return Erg;
            }
            #endregion
        }
        #endregion

    }
}
