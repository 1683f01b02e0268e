/*
 * Builds the standard context menu for a list control. The constructor adds every command item, an
 * export submenu holding an HTML entry, and three named separators. It then marks most items as
 * not possible until a caller enables them through SetItemsPossible. Items are looked up by the
 * NAME_ constants through the base class indexer, so the getters, the possibility setters and the
 * refresh logic all share one set of keys. Before the menu is shown, XAbleMenuBase reads the list
 * control's style, item and selection counts and configuration to set each item's Possible,
 * Available and Enabled flags and the default item, and OnPELMETRACheckSeparatorVisiblity then
 * adjusts the separators to match.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Images;
namespace CALNETEC.Windows.Forms.ListControls
{
    /// <summary>
    /// <para>Standard Contextmenu für Listencontrols.</para>
    /// </summary>
    public class PELMETRAListControlListContextMenu : PELMETRAContextMenuStrip, IE2KListControlContextMenu
    {
        #region public Möglichkeiten

        /// <summary>
        /// Keys under which the constructor registers each item. The getters below and
        /// SetItemsPossible(string[]) look items up by these same strings, so changing one value
        /// changes every lookup that uses it.
        /// </summary>
        public const string NAME_ADDNEW = "ADDNEW";
        public const string NAME_MOVEUP = "MOVEUP";
        public const string NAME_MOVEDOWN = "MOVEDOWN";
        public const string NAME_MOVEIN = "MOVEIN";
        public const string NAME_MOVEOUT = "MOVEOUT";
        public const string NAME_OPEN = "OPEN";
        public const string NAME_MARKALL = "MARKALL";
        public const string NAME_EXPORT = "EXPORT";
        public const string NAME_EXPORT_HTML = "EXPORT_HTML";
        public const string NAME_REFRESH = "REFRESH";
        public const string NAME_COPY = "COPY";
        public const string NAME_PASTE = "PASTE";
        /// <summary>
        /// The separator keys are read back through Items[...] and cast to ToolStripSeparator,
        /// since separators are not PELMETRAMenuItem objects.
        /// </summary>
        public const string NAME_SEPARATOR_COPYPASTE = "SeparatorCopyPaste";
        public const string NAME_PRINT = "PRINT";
        public const string NAME_DELETE = "DELETE";
        public const string NAME_PROPERTIES = "PROPERTIES";
        public const string NAME_DUPLICATE = "DUPLICATE";
        public const string NAME_CHECKALL = "CHECKALL";
        public const string NAME_CHECKNONE = "CHECKNONE";
        public const string NAME_SEPARATOR_CHECKALLNONE = "SEPARATOR_CHECKALLNONE";
        public const string NAME_EXPAND_ITEMS = "EXPANDITEMS";
        public const string NAME_COLLAPSE_ITEMS = "COLLAPSEITEMS";
        public const string NAME_SEPARATOR_EXPAND_ITEMS = "SEPARATOR_EXPANDITEMS";

        #endregion

        /// <summary>
        /// Assigned by the constructor and SetParentListControl, and cleared in Dispose.
        /// ParentReadOnly and ParentDoubleClickBehaviour fall back to defaults while it is null.
        /// </summary>
        private IE2KListControl _parentListControl;
        protected IE2KListControl ParentListControl => _parentListControl;

        internal void SetParentListControl(IE2KListControl yParentListControl)
        {
            _parentListControl = yParentListControl;
        }

        /// <summary>
        /// Defaults to false, so XAbleMenuBase leaves the Open item's text alone unless a caller
        /// turns this on. The Hidden serialization attribute keeps the value out of
        /// designer-generated code.
        /// </summary>
        private bool _setAutoTextOnOpenMenuItem = false;
        /// <summary>
        /// Setzt den Text des Öffnen-Menüpunktes entsprechend
        /// der DoubleClickBehaviour der ParentliseControls
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [TypeConverter(typeof(System.ComponentModel.BooleanConverter))]
        public bool SetAutoTextOnOpenMenuItem
        {
            get { return _setAutoTextOnOpenMenuItem; }
            set { _setAutoTextOnOpenMenuItem = value; }
        }

        /// <summary>
        /// Null-guarded, so after Dispose has cleared the parent this yields false instead of
        /// dereferencing null.
        /// </summary>
        private bool ParentReadOnly =>
            _parentListControl != null ? _parentListControl.ReadOnly : false;

        /// <summary>
        /// Falls back to None when no parent is attached.
        /// </summary>
        private PELMETRAListControlDoubleClickBehaviour ParentDoubleClickBehaviour =>
            _parentListControl != null
            ? _parentListControl.PELMETRAConfig.DoubleClickBehaviour
            : PELMETRAListControlDoubleClickBehaviour.None;

        /// <summary>
        /// Möglichkeiten per Bearbeitungszustand setzen
        /// </summary>
        public void SetItemsPossible(bool yPossible, params PELMETRAMenuItem[] yItemsToAllow)
        {
            // Every passed item is updated, including export children. The export parent is then
            // recomputed so its flag stays in step with them.
            foreach (PELMETRAMenuItem bi in yItemsToAllow)
            {
                bi.Possible = yPossible;
            }
            ExportMenuSetParentBarItemPossible();
        }

        /// <summary>
        /// Möglichkeiten per Bearbeitungszustand setzen
        /// </summary>
        public void SetItemsPossible(bool yPossible, params string[] yNamesToAllow)
        {
            // A name whose lookup gives null is skipped. For example, passing "OPEN" together with
            // an unknown key changes only the Open item.
            foreach (string name in yNamesToAllow)
            {
                PELMETRAMenuItem bi = this[name];
                if (bi != null)
                {
                    bi.Possible = yPossible;
                }
            }
            ExportMenuSetParentBarItemPossible();
        }

        /// <summary>
        /// Setzt die Sichtbarkeit des ParentBarItems des Export-menues
        /// bei den verfügbaren Menüpunkten
        /// </summary>
        private void ExportMenuSetParentBarItemPossible()
        {
            // The export entry's own Possible flag is the OR of its children's flags. With only
            // the HTML child it follows that child exactly, so HTML false leaves export false.
            // With no children it becomes false, and if the export item is missing nothing
            // changes.
            PELMETRAMenuItem bi = this[NAME_EXPORT];
            if (bi != null)
            {
                bool possible = false;
                foreach (var menuItem in bi.PELMETRAGetItemsArray())
                {
                    possible = possible || menuItem.Possible;
                }
                bi.Possible = possible;
            }
        }

        /// <summary>
        /// Setzt den Text des Öffnen-Menüpunktes entsprechend
        /// der übergebenen DoubleClickBehaviour
        /// </summary>
        internal void SetOpenTextAccordingToDoubleClickBehaviour(PELMETRAListControlDoubleClickBehaviour yBehaviour)
        {
            // Uses the stored parent's ReadOnly flag, not a caller-supplied one. The parent
            // therefore matters here; the constructor assigns it before calling this.
            PELMETRAListControlContextMenuHelper.SetAutoTextOnMenuItemOpen(biOpen, yBehaviour, ParentReadOnly);
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the internal method, so code holding
        /// only the interface can reach it.
        /// </summary>
        void IE2KListControlContextMenu.SetOpenTextAccordingToDoubleClickBehaviour(PELMETRAListControlDoubleClickBehaviour yBehaviour)
        {
            SetOpenTextAccordingToDoubleClickBehaviour(yBehaviour);
        }

        #region Initialisierung

        /// <summary>
        /// Expects a non-null parent, because MultiSelect and the config are read from it at the
        /// end of construction.
        /// </summary>
        public PELMETRAListControlListContextMenu(
            IE2KListControl yParentListControl,
            System.ComponentModel.IContainer yContainer)
            : base(yContainer, "LISTCONTROL", "Liste")
        {
            _parentListControl = yParentListControl;

            // Items appear in the order they are added here. The move items pass Keys combinations
            // while the others pass Shortcut values.
            PELMETRAAddItem(NAME_OPEN,
                "Öffnen", Shortcut.None, "", PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_PROPERTIES,
                "Eigenschaften", Shortcut.None, PELMETRAImageNames.COMMON.Properties, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_ADDNEW,
                "Neu", Shortcut.CtrlN, PELMETRAImageNames.COMMON.New, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_DUPLICATE,
                "Duplizieren", Shortcut.CtrlD, PELMETRAImageNames.EDIT.Duplicate, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_COPY,
                "Kopieren", Shortcut.CtrlC, PELMETRAImageNames.EDIT.Copy, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_PASTE,
                "Einfügen", Shortcut.CtrlV, PELMETRAImageNames.EDIT.Paste, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_REFRESH,
                "Aktualisieren", Shortcut.F5, PELMETRAImageNames.VIEW.Refresh, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_MARKALL,
                "&Alle auswählen", Shortcut.CtrlA, "", PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_CHECKALL,
                "Alle &markieren", Shortcut.CtrlM, PELMETRAImageNames.LISTVIEW.Checked, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_CHECKNONE,
                "Kei&ne markieren", Shortcut.None, PELMETRAImageNames.LISTVIEW.Unchecked, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_EXPAND_ITEMS,
                "Zeile aufklappen", Shortcut.None, PELMETRAImageNames.VIEW.DetailsPlus, PELMETRASeparator.No, "Alle markierten Zeilen aufklappen");
            PELMETRAAddItem(NAME_COLLAPSE_ITEMS,
                "Zeile zuklappen", Shortcut.None, PELMETRAImageNames.VIEW.DetailsMinus, PELMETRASeparator.No, "Alle markierten Zeilen zuklappen");

            PELMETRAAddItem(NAME_MOVEUP,
                "Nach oben", Keys.Control | Keys.Up, PELMETRAImageNames.ARROWS.MoveUp, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_MOVEDOWN,
                "Nach unten", Keys.Control | Keys.Down, PELMETRAImageNames.ARROWS.MoveDown, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_MOVEOUT,
                "Aus der Gruppe", Keys.Control | Keys.Left, PELMETRAImageNames.ARROWS.MovePrevious, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_MOVEIN,
                "In die Gruppe", Keys.Control | Keys.Right, PELMETRAImageNames.ARROWS.MoveNext, PELMETRASeparator.No, "");

            PELMETRAAddItem(NAME_PRINT,
                "Drucken", Shortcut.None, PELMETRAImageNames.PRINT.Print, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_EXPORT,
                "Exportieren", Shortcut.None, PELMETRAImageNames.FILE.ExportData, PELMETRASeparator.Yes, "");
            // The HTML entry is added under the export item, making export a submenu parent.
            // ExportMenuSetParentBarItemPossible relies on this nesting.
            PELMETRAAddItemTo(NAME_EXPORT, NAME_EXPORT_HTML,
                "In HTML-Datei", Shortcut.None, PELMETRAImageNames.FILE.ExportXML, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_DELETE,
                "Löschen", Shortcut.Del, PELMETRAImageNames.EDIT.Delete, PELMETRASeparator.Yes, "");

            // Separators are inserted before items that must already exist, so these calls have to
            // follow the PELMETRAAddItem calls. Each separator gets its own key so the
            // XVisibleSeparator methods can find it.
            PELMETRAAddSeparatorBefore(biCopy, NAME_SEPARATOR_COPYPASTE);
            PELMETRAAddSeparatorBefore(biCheckAll, NAME_SEPARATOR_CHECKALLNONE);
            PELMETRAAddSeparatorBefore(biExpandItems, NAME_SEPARATOR_EXPAND_ITEMS);

            // Each editing command starts as not possible, and the owning control enables the ones
            // it supports through SetItemsPossible. Refresh and the check and expand items are not
            // touched here; the check and expand items are set later in XAbleMenuBase.
            this.biOpen.Possible = false;
            this.biAddNew.Possible = false;
            this.biMoveUp.Possible = false;
            this.biMoveDown.Possible = false;
            this.biMoveIn.Possible = false;
            this.biMoveOut.Possible = false;
            this.biProperties.Possible = false;
            this.biPrint.Possible = false;
            this.biDelete.Possible = false;
            this.biDuplicate.Possible = false;
            this.pbiExport.Possible = false;
            this.biExportHTML.Possible = false;
            this.biCopy.Possible = false;
            this.biPaste.Possible = false;

            // Select all is only possible with multi-selection. This reads the parent directly, so
            // it relies on the non-null parent.
            this.biMarkAll.Possible = _parentListControl.MultiSelect;

            // Applies the Open text once at construction regardless of SetAutoTextOnOpenMenuItem.
            // That flag only governs the refreshes in XAbleMenuBase.
            SetOpenTextAccordingToDoubleClickBehaviour(_parentListControl.PELMETRAConfig.DoubleClickBehaviour);
        }

        protected override void Dispose(bool disposing)
        {
            // Drops the parent reference before base disposal. After this, the Parent properties
            // return their fallback values.
            _parentListControl = null;
            base.Dispose(disposing);
        }


        #endregion

        #region Menüpunkte Getter

        /// <summary>
        /// Each getter performs a fresh lookup by key on every call, so it yields whatever the
        /// indexer returns at that moment.
        /// </summary>
        public PELMETRAMenuItem biAddNew => this[NAME_ADDNEW];
        public PELMETRAMenuItem biMoveUp => this[NAME_MOVEUP];
        public PELMETRAMenuItem biMoveDown => this[NAME_MOVEDOWN];
        public PELMETRAMenuItem biMoveIn => this[NAME_MOVEIN];
        public PELMETRAMenuItem biMoveOut => this[NAME_MOVEOUT];
        public PELMETRAMenuItem biProperties => this[NAME_PROPERTIES];
        public PELMETRAMenuItem biOpen => this[NAME_OPEN];
        public PELMETRAMenuItem biMarkAll => this[NAME_MARKALL];
        public PELMETRAMenuItem biRefresh => this[NAME_REFRESH];
        public PELMETRAMenuItem biCopy => this[NAME_COPY];
        public PELMETRAMenuItem biPaste => this[NAME_PASTE];
        public PELMETRAMenuItem pbiExport => this[NAME_EXPORT];
        public PELMETRAMenuItem biExportHTML => this[NAME_EXPORT_HTML];
        public PELMETRAMenuItem biPrint => this[NAME_PRINT];
        public PELMETRAMenuItem biDelete => this[NAME_DELETE];
        public PELMETRAMenuItem biDuplicate => this[NAME_DUPLICATE];
        public PELMETRAMenuItem biCheckAll => this[NAME_CHECKALL];
        public PELMETRAMenuItem biCheckNone => this[NAME_CHECKNONE];
        public PELMETRAMenuItem biExpandItems => this[NAME_EXPAND_ITEMS];
        public PELMETRAMenuItem biCollapseItems => this[NAME_COLLAPSE_ITEMS];
        /// <summary>
        /// The as-cast gives null if the key names something that is not a ToolStripSeparator.
        /// </summary>
        public ToolStripSeparator sepaCopyPaste => Items[NAME_SEPARATOR_COPYPASTE] as ToolStripSeparator;
        public ToolStripSeparator sepaCheckAllNone => Items[NAME_SEPARATOR_CHECKALLNONE] as ToolStripSeparator;
        public ToolStripSeparator sepaExpandItems => Items[NAME_SEPARATOR_EXPAND_ITEMS] as ToolStripSeparator;

        #endregion


        #region Menüpunkte bearbeiten

        /// <summary>
        /// Refreshes item state from the given list control and its selected item before the menu
        /// is shown. yItemSelected may be null when nothing is selected. Virtual, so derived menus
        /// can extend the refresh.
        /// </summary>
        public virtual void XAbleMenuBase(
            IE2KListControl yLCB,
            PELMETRAListViewItem yItemSelected,
            PELMETRAMenuItemEventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAListControlListContextMenu.XAbleMenuBase in {0} IsAlreadyOpen={1}", Name, e.IsAlreadyOpen);
            // Diagnostic only: logs when the event's open flag disagrees with the menu's actual
            // visibility. The logic that follows still decides on the event flag.
            if (e.IsAlreadyOpen != Visible) E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "??? PELMETRAListControlListContextMenu.XAbleMenuBase in {0} IsAlreadyOpen={1} != Visible{2}", Name, e.IsAlreadyOpen, Visible);
            // A menu that is already open keeps its current state, so nothing is recomputed while
            // it is showing.
            if (e.IsAlreadyOpen)
            {
                E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "SKIP->PELMETRAListControlListContextMenu.XAbleMenuBase in {0} IsAlreadyOpen={1}", Name, e.IsAlreadyOpen);
                return;
            }
            if (this.SetAutoTextOnOpenMenuItem)
            {
                PELMETRAListControlContextMenuHelper
                    .SetAutoTextOnMenuItemOpen(this.biOpen, yLCB.PELMETRAConfig.DoubleClickBehaviour, yLCB.ReadOnly);
            }
            // HTML
            biExportHTML.Possible = yLCB.PELMETRACanExportHTML();
            // Recomputed right after the HTML flag changes, because export's Possible value is
            // derived from its children.
            ExportMenuSetParentBarItemPossible();

            biMarkAll.Available =
                yLCB.MultiSelect;

            // Select all needs both multi-selection and at least one item. For example,
            // MultiSelect true with ItemCount 0 hides it.
            biMarkAll.Available = yLCB.MultiSelect && yLCB.ItemCount > 0;

            // Availability here depends on content: an empty list hides both export and its HTML
            // entry.
            pbiExport.Available =
                yLCB.ItemCount > 0;
            biExportHTML.Available = yLCB.ItemCount > 0;
            // Check all and check none are possible only for checked list views whose config
            // enables them, and available only when the list has items. The none item mirrors the
            // all item in both flags.
            biCheckAll.Possible =
                yLCB.ListStyle == PELMETRAListViewStyle.CheckedListView
                && yLCB.PELMETRAConfig.ShowCheckAllMenuItems;
            biCheckNone.Possible = biCheckAll.Possible;
            biCheckAll.Available = yLCB.ItemCount > 0;
            biCheckNone.Available = biCheckAll.Available;


            // Expand and collapse are possible only for tree lists whose config enables them.
            // Expand is available only when at least one selected item with children is collapsed,
            // and collapse only when one is expanded. For example, two selected parents, one open
            // and one closed, make both available.
            biExpandItems.Possible =
                yLCB.ListStyle == PELMETRAListViewStyle.TreeListView
                && yLCB.PELMETRAConfig.ShowExpandMenuItems;
            biCollapseItems.Possible = biExpandItems.Possible;
            biExpandItems.Available = AnySelectedItems(yLCB, PELMETRATreeListViewState.Collapsed) > 0;
            biCollapseItems.Available = AnySelectedItems(yLCB, PELMETRATreeListViewState.Expanded) > 0;

            // While the menu is not visible, copy and paste are hidden. When it is visible, their
            // availability is left as it was.
            if (!Visible)
            {
                biCopy.Available = false;
                biPaste.Available = false;
            }
            // Without a selected item, the item-specific commands are hidden.
            if (yItemSelected == null)
            {
                biProperties.Available = false;
                biOpen.Available = false;
                biPrint.Available = false;
                biDelete.Available = false;
                biDuplicate.Available = false;
            }
            else
            {
                // PreventDataChanges hides these commands even when an item is selected. With
                // several items selected, each command stays enabled only if its multi-select
                // setting allows it, and duplicate needs exactly one selected item. For example,
                // SelectedCount 3 with Delete allowed enables delete but disables duplicate.
                biProperties.Available = !yLCB.PELMETRAConfig.PreventDataChanges;
                biOpen.Available = !yLCB.PELMETRAConfig.PreventDataChanges;
                biPrint.Available = !yLCB.PELMETRAConfig.PreventDataChanges;
                biDelete.Available = !yLCB.PELMETRAConfig.PreventDataChanges;
                biDuplicate.Available = !yLCB.PELMETRAConfig.PreventDataChanges;
                biProperties.Enabled = yLCB.SelectedCount == 1 || yLCB.PELMETRAConfig.MultiSelectManipulations.OpenProperties.Avaliable;
                biOpen.Enabled = yLCB.SelectedCount == 1 || yLCB.PELMETRAConfig.MultiSelectManipulations.Open.Avaliable;
                biPrint.Enabled = yLCB.SelectedCount == 1 || yLCB.PELMETRAConfig.MultiSelectManipulations.Print.Avaliable;
                biDelete.Enabled = yLCB.SelectedCount == 1 || yLCB.PELMETRAConfig.MultiSelectManipulations.Delete.Avaliable;
                biDuplicate.Enabled = yLCB.SelectedCount == 1;
            }
            if (yItemSelected == null)
            {
                biMoveUp.Enabled = false;
                biMoveDown.Enabled = false;
            }
            else
            {
                // Move up is enabled unless the item is first, and move down unless it is last.
                // For example, with ItemCount 5, index 0 disables move up and index 4 disables
                // move down.
                biMoveUp.Enabled = yItemSelected.Index > 0;
                biMoveDown.Enabled = yItemSelected.Index < yLCB.ItemCount - 1;
            }

            bool moveIn = false;
            bool moveOut = false;

            // Moving into or out of a group is only evaluated for tree lists with exactly one
            // selection. Otherwise both items stay hidden.
            if (yLCB.ListStyle == PELMETRAListViewStyle.TreeListView && yLCB.SelectedCount == 1)
            {
                PELMETRAListViewItem lvi = yItemSelected;
                if (yLCB.ItemCount > 1)
                {
                    // Move in requires a following row at the same indent that accepts this item.
                    // For example, index 2 in a list of 5 checks the row at index 3.
                    if ((lvi.Index + 1) < yLCB.ItemCount)
                    {
                        PELMETRAListViewItem lviPre = yLCB.PELMETRAGetItems<PELMETRAListViewItem>()[lvi.Index + 1];
                        if (lviPre.IndentCount == lvi.IndentCount)
                        {
                            if (
                                lviPre
                                .OnPELMETRACanAddItems(lvi))
                                moveIn = true;
                        }
                    }
                }
                // Move out is offered only when the item is the first child of its parent, as the
                // comparison with GetItem(0) checks.
                if (lvi.ParentItem != null)
                {
                    if (lvi.ParentItem.GetItem(0) == lvi)
                    {
                        moveOut = true;
                    }
                }
            }
            this.biMoveIn.Available = moveIn;
            this.biMoveOut.Available = moveOut;

            // Open becomes the default item only when the list can open items and double-click is
            // configured to open. Otherwise this method does not change the default item.
            if (yLCB.PELMETRACanOpen()
                && yLCB.PELMETRAConfig.DoubleClickBehaviour == PELMETRAListControlDoubleClickBehaviour.Open)
            {
                SetDefaultItem(biOpen);
            }
        }

        /// <summary>
        /// The copy/paste separator shows only if a visible item precedes it and at least one of
        /// copy or paste is available. This avoids a leading or empty divider.
        /// </summary>
        public void XVisibleSeparatorCopyPaste()
        {
            bool visible =
                IsAnyPreviousItemAvailable(biCopy)
                && (biCopy.Available || biPaste.Available);
            sepaCopyPaste.Available = visible;
        }

        /// <summary>
        /// Same rule for the check group: a visible item must precede it, and check all or check
        /// none must be available.
        /// </summary>
        public void XVisibleSeparatorCheckAllNone()
        {
            bool visible =
                IsAnyPreviousItemAvailable(biCheckAll)
                && (biCheckAll.Available || biCheckNone.Available);
            sepaCheckAllNone.Available = visible;
        }

        /// <summary>
        /// Same rule for the expand group: a visible item must precede it, and expand or collapse
        /// must be available.
        /// </summary>
        public void XVisibleSeparatorExpandItems()
        {
            bool visible =
                IsAnyPreviousItemAvailable(biExpandItems)
                && (biExpandItems.Available || biCollapseItems.Available);
            sepaExpandItems.Available = visible;
        }

        /// <summary>
        /// Runs the base check first, then the three group separators. Their result depends on the
        /// availability set by XAbleMenuBase, so this belongs after that refresh.
        /// </summary>
        public override void OnPELMETRACheckSeparatorVisiblity()
        {
            base.OnPELMETRACheckSeparatorVisiblity();
            XVisibleSeparatorCopyPaste();
            XVisibleSeparatorCheckAllNone();
            XVisibleSeparatorExpandItems();
        }

        /// <summary>
        /// Counts selected items that have children and match the state. Undefined counts all of
        /// them, Expanded only open ones and Collapsed only closed ones. Items without children are
        /// never counted, and an empty selection gives 0.
        /// </summary>
        public int AnySelectedItems(
            IE2KListControl yLCB,
            PELMETRATreeListViewState yState)
        {
            int count = 0;
            foreach (PELMETRAListViewItem lvi in
                yLCB.PELMETRAGetSelectedItems<PELMETRAListViewItem>())
            {
                if (lvi.HasItems)
                {
                    switch (yState)
                    {
                        case PELMETRATreeListViewState.Undefined:
                            count++;
                            break;

                        case PELMETRATreeListViewState.Expanded:
                            if (lvi.Expanded) count++;
                            break;

                        case PELMETRATreeListViewState.Collapsed:
                            if (!lvi.Expanded) count++;
                            break;
                    }
                }
            }
            return count;
        }

        #endregion
    }
}
