/*
 * Builds a context menu for a list control with seven items (edit/open, new, duplicate, move out,
 * move up, move down, delete) and switches them on or off to match the current selection. The
 * constructor adds the items by name, and the item properties fetch them back through the menu's
 * indexer with the same name constants. Linking a list control copies its multi-select settings
 * and sets the open item's text; XAbleMenuBase then chooses item states for no selection, one
 * selection (with tree-level bounds for moving) or several selections, and finally calls a virtual
 * hook for subclasses.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;


namespace CALNETEC.Windows.Forms.Menus
{
    public class PELMETRAContextMenuSimpleList : PELMETRAContextMenuStrip, IE2KListControlContextMenu
    {
        /// <summary>
        /// Item names; the constructor and the matching item property use the same constant for
        /// each item, so both must stay in step.
        /// </summary>
        public const string NAME_EDIT = "EDIT";
        public const string NAME_ADDNEW = "ADDNEW";
        public const string NAME_DUPLICATE = "DUPLICATE";
        public const string NAME_MOVEUP = "MOVEUP";
        public const string NAME_MOVEDOWN = "MOVEDOWN";
        public const string NAME_DELETE = "DELETE";
        public const string NAME_MOVETOP = "MOVETOP";
        public const string NAME_MOVEBOTTOM = "MOVEBOTTOM";
        public const string NAME_MOVEOUT = "MOVEOUT";


        private IE2KListControl _parentListControl;
        /// <summary>
        /// Read by XAbleMenuBase; when true, the open item's text is refreshed on each popup.
        /// </summary>
        private bool _setAutoTextOnOpenMenuItem;


        protected IE2KListControl ParentListControl
        {
            get { return _parentListControl; }
        }


        /// <summary>
        /// Stores the control before refreshing the open text, because ParentReadOnly reads the
        /// stored field; a null argument throws when its config is read. The multi-select import
        /// overwrites only AllowEdit and AllowDelete.
        /// </summary>
        internal void SetParentListControl(IE2KListControl yParentListControl)
        {
            _parentListControl = yParentListControl;
            MultiSelectConfig.ImportFromListControlConfig(yParentListControl.PELMETRAConfig);
            SetOpenTextAccordingToDoubleClickBehaviour(_parentListControl.PELMETRAConfig.DoubleClickBehaviour);
        }


        /// <summary>
        /// Wenn gesetzt=true, wird beim Öffnen vom ContextMenu
        /// die Text des PELMETRAOpen-MenuItems entsprechend vom PELMETRAListControlDoubleClickBehaviour gesetzt
        /// </summary>
        public bool SetAutoTextOnOpenMenuItem
        {
            get { return _setAutoTextOnOpenMenuItem; }
            set { _setAutoTextOnOpenMenuItem = value; }
        }


        /// <summary>
        /// False when no list control is linked, so an unlinked menu counts as not read-only.
        /// </summary>
        private bool ParentReadOnly
        {
            get
            {
                return (_parentListControl != null) && ((_parentListControl).ReadOnly);
            }
        }


        /// <summary>
        /// Falls back to None when no list control is linked.
        /// </summary>
        private PELMETRAListControlDoubleClickBehaviour ParentDoubleClickBehaviour
        {
            get
            {
                return ((_parentListControl != null) ?
                ((_parentListControl).PELMETRAConfig.DoubleClickBehaviour)
                        : (PELMETRAListControlDoubleClickBehaviour.None));
            }
        }


        /// <summary>
        /// Created with all four flags false; only AllowEdit and AllowDelete are filled from the
        /// list control config, so duplicate and move stay false in multi-selection unless set
        /// through MultiSelectConfig.
        /// </summary>
        private PELMETRASimpleMultiSelectConfig _multiSelectConfig = new PELMETRASimpleMultiSelectConfig();

        public PELMETRASimpleMultiSelectConfig MultiSelectConfig
        {
            get { return _multiSelectConfig; }
        }

        #region IE2KListControlContextMenu Members

        private void SetOpenTextAccordingToDoubleClickBehaviour(PELMETRAListControlDoubleClickBehaviour yBehaviour)
        {
            PELMETRAListControlContextMenuHelper.SetAutoTextOnMenuItemOpen(biEditOrOpen, yBehaviour, ParentReadOnly);
        }


        #region "Explicit interface implementation"

        /// <summary>
        /// Exposes the edit item to the interface under the name biOpen.
        /// </summary>
        PELMETRAMenuItem IE2KListControlContextMenu.biOpen
        {
            get { return biEditOrOpen; }
        }


        void IE2KListControlContextMenu.SetOpenTextAccordingToDoubleClickBehaviour(PELMETRAListControlDoubleClickBehaviour yBehaviour)
        {
            SetOpenTextAccordingToDoubleClickBehaviour(yBehaviour);
        }

        #endregion

        #endregion


        #region Construction and Destruction
        
        /// <summary>
        /// Runs the container constructor first, so all items exist before the parent is linked and
        /// the open item's text is set.
        /// </summary>
        public PELMETRAContextMenuSimpleList(IE2KListControl yParentListControl, IContainer yContainer) : this(yContainer)
        {
            SetParentListControl(yParentListControl);
        }


        public PELMETRAContextMenuSimpleList(IContainer yContainer)
            : base(yContainer)
        {
            Name = "<ContextMenuSimpleList>";

            LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            // Each call passes name, caption, shortcut, image name and separator choice; the edit
            // item has an empty image name.
            PELMETRAAddItem(NAME_EDIT, "Bearbeiten", Shortcut.None, "", PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_ADDNEW, "Neu", Shortcut.CtrlN, PELMETRAImageNames.COMMON.New, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_DUPLICATE, "Duplizieren", Shortcut.CtrlD, PELMETRAImageNames.EDIT.Duplicate, PELMETRASeparator.Yes, "");
            // The move-out, move-up and move-down shortcuts are given as Keys flag combinations
            // with Control instead of Shortcut values.
            PELMETRAAddItem(NAME_MOVEOUT, "Nach aussen", (Keys.LButton |
                        Keys.MButton |
                        Keys.Space |
                        Keys.Control), PELMETRAImageNames.ARROWS.MovePrevious, PELMETRASeparator.Yes, "");

            PELMETRAAddItem(NAME_MOVEUP, "Nach oben", (Keys.RButton |
                        Keys.MButton |
                        Keys.Space |
                        Keys.Control), PELMETRAImageNames.ARROWS.MoveUp, PELMETRASeparator.Yes, "");

            PELMETRAAddItem(NAME_MOVEDOWN, "Nach unten", (Keys.Back |
                        Keys.Space |
                        Keys.Control), PELMETRAImageNames.ARROWS.MoveDown, PELMETRASeparator.No, "");

            PELMETRAAddItem(NAME_DELETE, "Löschen", Shortcut.Del, PELMETRAImageNames.EDIT.Delete, PELMETRASeparator.Yes, "");

            biEditOrOpen.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
            biAddNew.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
            biDuplicate.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
            biMoveOut.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
            biMoveUp.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
            biMoveDown.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
            biDelete.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;

            // Only the new item starts as possible; delete keeps whatever value the item had.
            biAddNew.Possible = true;
            biEditOrOpen.Possible = false;
            biMoveOut.Possible = false;
            biMoveUp.Possible = false;
            biMoveDown.Possible = false;
            biDuplicate.Possible = false;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Drops the list control reference before the base dispose, so the menu no longer
            // refers to the control afterwards.
            _parentListControl = null; 
            base.Dispose(disposing);
        }

        #endregion

        #region Menuitems

        /// <summary>
        /// Looks the item up by name on each access instead of caching it.
        /// </summary>
        public PELMETRAMenuItem biEditOrOpen
        {
            get { return this[NAME_EDIT]; }
        }


        public PELMETRAMenuItem biAddNew
        {
            get { return this[NAME_ADDNEW]; }
        }


        public PELMETRAMenuItem biDuplicate
        {
            get { return this[NAME_DUPLICATE]; }
        }


        public PELMETRAMenuItem biMoveOut
        {
            get { return this[NAME_MOVEOUT]; }
        }


        public PELMETRAMenuItem biMoveUp
        {
            get { return this[NAME_MOVEUP]; }
        }


        public PELMETRAMenuItem biMoveDown
        {
            get { return this[NAME_MOVEDOWN]; }
        }

        public PELMETRAMenuItem biDelete
        {
            get { return this[NAME_DELETE]; }
        }

        #endregion

        #region E2KXAbleContextMenus

        /// <summary>
        /// Empty hook called at the end of XAbleMenuBase, after all item states are set, so an
        /// override can adjust them last.
        /// </summary>
        protected virtual void OnPELMETRAAfterXAbleMenuBase(IE2KListControl yLCB, PELMETRAListViewItem yItemSelected, PELMETRAMenuItemEventArgs e)
        {
        }

        /// <summary>
        /// Uses the passed control yLCB for read-only state, counts and config, not the linked
        /// parent. Base item handling through OnE2KXAbleMenuItems runs first, so the states set
        /// below come after it for the same items.
        /// </summary>
        public void XAbleMenuBase(IE2KListControl yLCB, PELMETRAListViewItem yItemSelected, PELMETRAMenuItemEventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAContextMenuSimpleList.XAbleMenuItems in {0}.{1}", this.Name, yLCB.NameForDebug);
            OnE2KXAbleMenuItems(e);
            if (SetAutoTextOnOpenMenuItem)
            {
                PELMETRAListControlContextMenuHelper.SetAutoTextOnMenuItemOpen(biEditOrOpen,
                            yLCB.PELMETRAConfig.DoubleClickBehaviour, yLCB.ReadOnly);
            }

            // No selection: edit is hidden and disabled, and duplicate, delete and all moves are
            // disabled; move-out's Available is not changed here.
            if (yItemSelected == null)
            {
                biEditOrOpen.Available = false;
                biEditOrOpen.Enabled = false;
                biDuplicate.Enabled = false;
                biDelete.Enabled = false;

                biMoveOut.Enabled = false;
                biMoveUp.Enabled = false;
                biMoveDown.Enabled = false;
            }
            else if (yLCB.SelectedCount == 1)
            {
                biEditOrOpen.Available = true;
                biEditOrOpen.Enabled = true;
                biDuplicate.Enabled = true;
                biDelete.Enabled = true;
                // In a tree, a child can only move within its parent's block of rows: with the
                // parent at index 4 and ItemsCount 3 the block is 5 to 7, so an item at 5 gets up
                // disabled and down enabled.
                if (yLCB.ListStyle == PELMETRAListViewStyle.TreeListView)
                {
                    if (yItemSelected.ParentItem != null)
                    {
                        int firstIndexOfCurrentLevel = yItemSelected.ParentItem.Index + 1;
                        int lastIndexOfCurrentLevel = yItemSelected.ParentItem.Index + yItemSelected.ParentItem.ItemsCount;
                        biMoveOut.Available = true;
                        biMoveOut.Enabled = true;
                        biMoveUp.Enabled = yItemSelected.Index > firstIndexOfCurrentLevel;
                        biMoveDown.Enabled = yItemSelected.Index < lastIndexOfCurrentLevel;
                    }
                    else
                    {
                        // Top-level tree items use the whole list: up needs an index above 0 and
                        // down an index below ItemCount - 1, so the last of 10 items (index 9)
                        // cannot move down.
                        biMoveOut.Available = false;
                        biMoveOut.Enabled = false;
                        biMoveUp.Enabled = (yItemSelected.Index > 0);
                        biMoveDown.Enabled = (yItemSelected.Index < (yLCB.ItemCount - 1));


                    }
                }
                else
                {
                    // Flat list: same bounds as top-level tree items, and move-out is hidden.
                    biMoveOut.Available = false;
                    biMoveOut.Enabled = false;
                    biMoveUp.Enabled = (yItemSelected.Index > 0);
                    biMoveDown.Enabled = (yItemSelected.Index < (yLCB.ItemCount - 1));
                }
            }
            else
            {
                // Any other selection count takes its states from the multi-select config;
                // move-out, up and down share the one Allow_Move flag.
                biEditOrOpen.Available = _multiSelectConfig.AllowEdit;
                biEditOrOpen.Enabled = _multiSelectConfig.AllowEdit;
                biDuplicate.Enabled = _multiSelectConfig.AllowDuplicate;
                biDelete.Enabled = _multiSelectConfig.AllowDelete;
                biMoveOut.Enabled = _multiSelectConfig.Allow_Move;
                biMoveUp.Enabled = _multiSelectConfig.Allow_Move;
                biMoveDown.Enabled = _multiSelectConfig.Allow_Move;
            }
            // The edit item becomes the default item only when the control can open and
            // double-click is set to Open; otherwise the default is left as it was.
            if (yLCB.PELMETRACanOpen() && yLCB.PELMETRAConfig.DoubleClickBehaviour == PELMETRAListControlDoubleClickBehaviour.Open)
            {
                SetDefaultItem(biEditOrOpen);
            }

            OnPELMETRAAfterXAbleMenuBase(yLCB, yItemSelected, e);
        }

        #endregion

        /// <summary>
        /// Flags deciding which items stay enabled when more than one item is selected.
        /// </summary>
        [Serializable()]
        public class PELMETRASimpleMultiSelectConfig
        {
            private bool _allowEdit;
            private bool _allowDuplicate;
            private bool _allowMove;
            private bool _allowDelete;


            /// <summary>
            /// Copies open and delete availability from the list control's multi-select
            /// manipulations; AllowDuplicate and Allow_Move keep their current values.
            /// </summary>
            public void ImportFromListControlConfig(PELMETRAListControlConfig yConfig)
            {
                AllowEdit = yConfig.MultiSelectManipulations.Open.Avaliable;
                AllowDelete = yConfig.MultiSelectManipulations.Delete.Avaliable;
            }


            public bool AllowEdit
            {
                get { return _allowEdit; }
                set { _allowEdit = value; }
            }


            public bool AllowDuplicate
            {
                get { return _allowDuplicate; }
                set { _allowDuplicate = value; }
            }


            public bool Allow_Move
            {
                get { return _allowMove; }
                set { _allowMove = value; }
            }


            public bool AllowDelete
            {
                get { return _allowDelete; }
                set { _allowDelete = value; }
            }
        }
    }
}
