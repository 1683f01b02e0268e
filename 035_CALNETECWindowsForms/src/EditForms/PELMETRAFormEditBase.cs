/*
 * Defines the edit-form menus and the event arguments they share. The File, Help and Navigator
 * menus each keep an optional PELMETRAFormEditBase parent and forward popup and click events to
 * it. Before a menu opens or when items are re-evaluated, they query the parent's Is*Possible
 * methods and state flags to set Available, Enabled and Possible on items and their toolbar
 * buttons. The save and reload argument types derive from CancelEventArgs, so handlers can veto
 * the operation and also see whether the form is about to close. Menus built with the
 * parameterless constructors have no parent and skip all of this coordination.
 */
using CALNETEC.Windows.Forms.Documents;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.XML;
using CALNETEC.XML.Excel;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.EditForms
{
    /// <summary>
    /// Inherits Cancel from CancelEventArgs, so a handler can stop a save or discard. CloseIntended
    /// is fixed at construction and tells the handler whether the form is to close afterwards.
    /// </summary>
    [Serializable]
    public class PELMETRAEditFormSaveDiscardEventArgs : CancelEventArgs
    {
        bool _closeIntended;

        public PELMETRAEditFormSaveDiscardEventArgs(bool yCloseIntended)
        {
            _closeIntended = yCloseIntended;
        }
        public bool CloseIntended
        {
            get
            {
                return _closeIntended;
            }
        }
    }
    /// <summary>
    /// Adds a reload mode, an optional user-defined operation name and a mutable Tag to the
    /// save/discard arguments. Only Tag can be changed after construction.
    /// </summary>
    [Serializable]
    public class PELMETRAEditFormReloadEventArgs : PELMETRAEditFormSaveDiscardEventArgs
    {
        PELMETRAEditFormReloadMode _reloadMode;
        string _userDefinedOperation = "";
        object _tag;

        /// <summary>
        /// yUserDefinedOperation defaults to "". Because the assignment overrides the field
        /// initializer, a null passed explicitly leaves UserDefinedOperation null.
        /// </summary>
        public PELMETRAEditFormReloadEventArgs(PELMETRAEditFormReloadMode yReloadMode, bool yCloseIntended, string yUserDefinedOperation = "") : base(yCloseIntended)
        {
            _reloadMode = yReloadMode;
            _userDefinedOperation = yUserDefinedOperation;
        }

        public PELMETRAEditFormReloadMode ReloadMode
        {
            get
            {
                return _reloadMode;
            }
        }
        public string UserDefinedOperation
        {
            get
            {
                return _userDefinedOperation;
            }
        }
        /// <summary>
        /// This is free storage that handlers can use to pass an object along with the event. It
        /// starts as null.
        /// </summary>
        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }
    }
    /// <summary>
    /// File drop-down of an edit form. The parent form decides which save, choose, discard and
    /// print entries are visible or enabled.
    /// </summary>
    public class PELMETRAFormEditBaseFileMenu : PELMETRAMenuItem
    {
        public const string NAME_SAVE = "SAVE";
        public const string NAME_SAVEANDEXIT = "SAVEANDEXIT";
        public const string NAME_SAVEANDNEW = "SAVEANDNEW";
        public const string NAME_VALIDATE = "VALIDATE";
        public const string NAME_CLEAR = "CLEAR";
        public const string NAME_DISCARD = "DISCARD";
        public const string NAME_FORCECHANGED = "FORCECHANGED";
        public const string NAME_PAGEPREVIEW = "PAGEPREVIEW";
        public const string NAME_PRINT = "PRINT";
        public const string NAME_PRINT_DIALOG = "PRINT_DIALOG";
        public const string NAME_CLOSE = "CLOSE";
        public const string NAME_CHOOSE = "CHOOSE";
        public const string NAME_SAVEANDCHOOSE = "SAVEANDCHOOSE";

        /// <summary>
        /// Stays null when the parameterless constructor is used. Every override checks it and then
        /// falls back to base behaviour only.
        /// </summary>
        PELMETRAFormEditBase _parent;
        /// <summary>
        /// Chains to the parameterless constructor first, so all items exist before the parent is
        /// stored.
        /// </summary>
        public PELMETRAFormEditBaseFileMenu(PELMETRAFormEditBase yParent) : this()
        {
            _parent = yParent;
        }
        public PELMETRAFormEditBaseFileMenu() : base("FILE", "&Datei")
        {
            // Items are added in display order; PELMETRASeparator.Yes groups them into save,
            // validate/clear, discard, print and close blocks.
            PELMETRAAddItem(NAME_SAVE, "Speichern", Shortcut.CtrlS, PELMETRAImageNames.FILE.Save, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_SAVEANDEXIT, "Speichern und s&chließen", Shortcut.CtrlShiftS, PELMETRAImageNames.FILE.SaveAndExit, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_SAVEANDNEW, "Speichern und &neues Element", Shortcut.None, PELMETRAImageNames.FILE.SaveAndNew, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_SAVEANDCHOOSE, "Speichern und aus&wählen", Shortcut.None, PELMETRAImageNames.FILE.SaveAndChoose, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_CHOOSE, "Aus&wählen", Shortcut.CtrlW, PELMETRAImageNames.FILE.Choose, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_VALIDATE, "Eingabefelder &validieren", Shortcut.CtrlE, PELMETRAImageNames.STATES.Validate, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_CLEAR, "Eingabefelder löschen", Shortcut.None, PELMETRAImageNames.COMMON.Eraser, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_DISCARD, "Änderungen verwerfen", Shortcut.CtrlQ, "", PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_FORCECHANGED, "Datenelement als verändert markieren", Shortcut.None, PELMETRAImageNames.STATES.SmallDraftBox, PELMETRASeparator.No, "Dieses Datenelement als geändert markieren und" + Environment.NewLine + "die Speichern-Menupunkte aktivieren");
            PELMETRAAddItem(NAME_PAGEPREVIEW, "Seiten&ansicht", Shortcut.None, PELMETRAImageNames.PRINT.PagePreview, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_PRINT, "&Drucken", Shortcut.CtrlP, PELMETRAImageNames.PRINT.PrintQuick, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_PRINT_DIALOG, "Drucken über Dialog", Shortcut.None, PELMETRAImageNames.PRINT.Options, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_CLOSE, "Sch&ließen", Shortcut.AltF4, PELMETRAImageNames.FILE.Close, PELMETRASeparator.Yes, "");
            // Close shows only its text, without an image.
            biClose.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }
        /// <summary>
        /// Looks the item up in DropDownItems by its key; the result is null if the key is missing
        /// or the item is not a PELMETRAMenuItem.
        /// </summary>
        public PELMETRAMenuItem biSave
        {
            get
            {
                return this.DropDownItems[NAME_SAVE] as PELMETRAMenuItem;
            }
        }
        public PELMETRAMenuItem biSaveAndExit
        {
            get
            {
                return this.DropDownItems[NAME_SAVEANDEXIT] as PELMETRAMenuItem;
            }
        }
        public PELMETRAMenuItem biSaveAndNew
        {
            get
            {
                return this.DropDownItems[NAME_SAVEANDNEW] as PELMETRAMenuItem;
            }
        }
        public PELMETRAMenuItem biSaveAndChoose
        {
            get
            {
                return this.DropDownItems[NAME_SAVEANDCHOOSE] as PELMETRAMenuItem;
            }
        }
        public PELMETRAMenuItem biValidate
        {
            get
            {
                return this.DropDownItems[NAME_VALIDATE] as PELMETRAMenuItem;
            }
        }
        public PELMETRAMenuItem biClear
        {
            get
            {
                return this.DropDownItems[NAME_CLEAR] as PELMETRAMenuItem;
            }
        }
        public PELMETRAMenuItem biDiscard
        {
            get
            {
                return this.DropDownItems[NAME_DISCARD] as PELMETRAMenuItem;
            }
        }
        public PELMETRAMenuItem biForceChanged
        {
            get
            {
                return this.DropDownItems[NAME_FORCECHANGED] as PELMETRAMenuItem;
            }
        }
        public PELMETRAMenuItem biPagePreview
        {
            get
            {
                return this.DropDownItems[NAME_PAGEPREVIEW] as PELMETRAMenuItem;
            }
        }
        public PELMETRAMenuItem biPrint
        {
            get
            {
                return this.DropDownItems[NAME_PRINT] as PELMETRAMenuItem;
            }
        }
        public PELMETRAMenuItem biPrintDialog
        {
            get
            {
                return this.DropDownItems[NAME_PRINT_DIALOG] as PELMETRAMenuItem;
            }
        }
        public PELMETRAMenuItem biChoose
        {
            get
            {
                return this.DropDownItems[NAME_CHOOSE] as PELMETRAMenuItem;
            }
        }
        public PELMETRAMenuItem biClose
        {
            get
            {
                return this.DropDownItems[NAME_CLOSE] as PELMETRAMenuItem;
            }
        }
        /// <summary>
        /// Lets the parent react to the popup before the item state is set. ForceChanged is then
        /// offered only while the data is unchanged, because marking data that has already changed
        /// as changed would do nothing.
        /// </summary>
        public override void OnPELMETRABeforePopup(CancelEventArgs e)
        {
            base.OnPELMETRABeforePopup(e);
            if (_parent != null)
            {
                _parent.OnPELMETRABeforePopup(e);
                biForceChanged.Available = !_parent.PELMETRAIsDataChanged;
            }
        }
        /// <summary>
        /// Recomputes every File item from the parent's state. The choosing mode replaces
        /// Save-and-exit and Save-and-new with Save-and-choose and Choose. Toolbar buttons and menu
        /// items then get separate rules, followed by the discard, validate, clear and print state.
        /// </summary>
        public override void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e)
        {
            base.OnE2KXAbleMenuItems(e);
            if (_parent != null)
            {
                bool nCloseAllowed = _parent.PELMETRAIsClosePossible();
                bool nSaveAllowed = _parent.PELMETRAIsSavePossible();
                // Example: when choosing with SavePossible and SaveAndExitPossible both true,
                // Save-and-choose is shown while Save-and-exit and Save-and-new are hidden.
                if (_parent.PELMETRAIsChoosing())
                {
                    biSaveAndExit.Available = false;
                    biSaveAndNew.Available = false;
                    biSaveAndChoose.Available = nSaveAllowed && _parent.PELMETRAIsSaveAndExitPossible();

                    // Choose is offered only for valid data that has no unsaved changes, so an
                    // unsaved or invalid record cannot be picked.
                    biChoose.Available = !_parent.PELMETRAIsDataChanged && _parent.PELMETRAIsDataValid;
                }
                else
                {
                    // Outside choosing mode, each save variant needs both the general save
                    // permission and its own permission from the parent.
                    biSaveAndExit.Available = nSaveAllowed && _parent.PELMETRAIsSaveAndExitPossible();
                    biSaveAndNew.Available = nSaveAllowed && _parent.PELMETRAIsSaveAndNewPossible();
                    biSaveAndChoose.Available = false;
                    biChoose.Available = false;
                }

                // Toolbar buttons are hidden entirely while the data is unchanged, and they are
                // disabled when saving is not allowed. The menu items stay listed and are only
                // disabled. Example: with changed=false, the Save button disappears while the Save
                // menu item remains, greyed out.
                if (biSave.PELMETRAToolStripButton != null)
                {
                    biSave.PELMETRAToolStripButton.Available = _parent.PELMETRAIsDataChanged;
                    biSave.PELMETRAToolStripButton.Enabled = nSaveAllowed;
                }
                if (biSaveAndExit.PELMETRAToolStripButton != null)
                {
                    biSaveAndExit.PELMETRAToolStripButton.Available = !_parent.PELMETRAIsChoosing() && _parent.PELMETRAIsSaveAndExitPossible() && _parent.PELMETRAIsDataChanged;
                    biSaveAndExit.PELMETRAToolStripButton.Enabled = nSaveAllowed;
                }
                if (biSaveAndNew.PELMETRAToolStripButton != null)
                {
                    biSaveAndNew.PELMETRAToolStripButton.Available = !_parent.PELMETRAIsChoosing() && _parent.PELMETRAIsSaveAndNewPossible() && _parent.PELMETRAIsDataChanged;
                    biSaveAndNew.PELMETRAToolStripButton.Enabled = nSaveAllowed;
                }
                if (biSaveAndChoose.PELMETRAToolStripButton != null)
                {
                    biSaveAndChoose.PELMETRAToolStripButton.Available = _parent.PELMETRAIsChoosing() && _parent.PELMETRAIsSaveAndExitPossible() && _parent.PELMETRAIsDataChanged;
                    biSaveAndChoose.PELMETRAToolStripButton.Enabled = nSaveAllowed;
                }
                if (biChoose.PELMETRAToolStripButton != null)
                {
                    // The toolbar Choose button mirrors the menu rule: choosing mode, no unsaved
                    // changes and valid data.
                    biChoose.PELMETRAToolStripButton.Available = _parent.PELMETRAIsChoosing() && !_parent.PELMETRAIsDataChanged && _parent.PELMETRAIsDataValid;
                    //No "Enabled" as it might be confusing: If data has not been saved the "Save"-Button is shown as disabled, but instead this butten should be enabled. Confusing!! 
                }
                if (biClose.PELMETRAToolStripButton != null)
                {
                    // The Close button is hidden while choosing or while changes are pending. The
                    // close menu item instead follows the parent's IsClosePossible.
                    biClose.PELMETRAToolStripButton.Available = !_parent.PELMETRAIsChoosing() && !_parent.PELMETRAIsDataChanged;
                }
                biClose.Enabled = nCloseAllowed;
                // This sets only Enabled; whether Choose is shown was already decided in the
                // choosing branch above.
                biChoose.Enabled = _parent.PELMETRAIsDataValid;
                // The non-short-circuit & evaluates both operands but gives the same result as &&.
                // Example: changed=true and saveAllowed=false disables all four save items.
                biSave.Enabled = _parent.PELMETRAIsDataChanged & nSaveAllowed;
                biSaveAndExit.Enabled = _parent.PELMETRAIsDataChanged & nSaveAllowed;
                biSaveAndNew.Enabled = _parent.PELMETRAIsDataChanged & nSaveAllowed;
                biSaveAndChoose.Enabled = _parent.PELMETRAIsDataChanged & nSaveAllowed;

                // Possible records whether discard applies at all, and Enabled additionally needs
                // pending changes to discard.
                bool nDiscardAvailable = _parent.PELMETRAIsDiscardPossible();
                biDiscard.Possible = nDiscardAvailable;
                biDiscard.Enabled = _parent.PELMETRAIsDataChanged & nDiscardAvailable;

                // Validate and Clear set only Possible, so they are not tied to the changed state.
                biValidate.Possible = _parent.PELMETRAIsValidatePossible();
                biClear.Possible = _parent.PELMETRAIsClearPossible();

                biPagePreview.Enabled = _parent.PELMETRAIsPagePreviewPossible;
                biPrint.Enabled = _parent.PELMETRAIsPrintPossible;
                // An item with sub-items gets the Print image; otherwise it gets the PrintQuick
                // image, and its text is kept.
                if (biPrint.ItemsCount > 0)
                {
                    biPrint.SetImageAndText(biPrint.Text, PELMETRAImageNames.PRINT.Print);
                }
                else
                {
                    biPrint.SetImageAndText(biPrint.Text, PELMETRAImageNames.PRINT.PrintQuick);
                }
                biPrintDialog.Available = _parent.PELMETRAIsPrintDialogPossible;
            }
        }
        /// <summary>
        /// The parent handles the click first. The switch that follows groups the names but runs no
        /// code in any branch.
        /// </summary>
        public override void OnPELMETRAMenuItemClicked(PELMETRAMenuItemClickedEventArgs e)
        {
            base.OnPELMETRAMenuItemClicked(e);
            if (_parent != null)
            {
                _parent.OnPELMETRAMenuItemClicked(e);
                switch (e.ClickedItem.Name)
                {
                    case NAME_CLOSE:
                        break;
                    case NAME_SAVE:
                    case NAME_SAVEANDEXIT:
                    case NAME_SAVEANDNEW:
                    case NAME_PAGEPREVIEW:
                    case NAME_PRINT:
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Help drop-down whose entries are shown or hidden by the parent's *DialogPossible properties.
    /// Popup and click events go to the parent.
    /// </summary>
    public class PELMETRAFormEditBaseHelpMenu : PELMETRAMenuItem
    {
        public const string NAME_LASTCHANGED = "LASTCHANGED";
        public const string NAME_LOCKING_INFO = "LOCKING_INFO";
        public const string NAME_ACCESS_RIGHTS = "ACCESS_RIGHTS";
        public const string NAME_INFO = "INFO";
        public const string NAME_META_INFO = "META_INFO";

        PELMETRAFormEditBase _parent;
        public PELMETRAFormEditBaseHelpMenu(PELMETRAFormEditBase yParent) : this()
        {
            _parent = yParent;
        }
        /// <summary>
        /// The menu caption is shown as text only, while its sub-items keep their images.
        /// </summary>
        public PELMETRAFormEditBaseHelpMenu() : base("HELP", "&Hilfe", Keys.None, "Allgemein.Hilfe", PELMETRASeparator.No, "")
        {
            DisplayStyle = ToolStripItemDisplayStyle.Text;
            PELMETRAAddItem(NAME_LASTCHANGED, "Letzte Änderung", Shortcut.None, PELMETRAImageNames.DOCUMENT.Draft, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_META_INFO, "Meta-Informationen", Shortcut.None, PELMETRAImageNames.STATES.ValidateOK, PELMETRASeparator.No, "Eigenschaften wie: Angelegt am/von, Kontrolliert am/von etc...");
            PELMETRAAddItem(NAME_LOCKING_INFO, "Gemeinsamer Zugriff", Shortcut.None, PELMETRAImageNames.LOCKING.MultiUser, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_ACCESS_RIGHTS, "Berechtigungen", Shortcut.None, PELMETRAImageNames.LOCKING.Lock, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_INFO, "Info", Shortcut.None, "", PELMETRASeparator.Yes, "");
        }
        public PELMETRAMenuItem biLastChanged
        {
            get
            {
                return this[NAME_LASTCHANGED];
            }
        }
        public PELMETRAMenuItem biLockingInfo
        {
            get
            {
                return this[NAME_LOCKING_INFO];
            }
        }
        public PELMETRAMenuItem biAccessRights
        {
            get
            {
                return this[NAME_ACCESS_RIGHTS];
            }
        }
        public PELMETRAMenuItem biInfo
        {
            get
            {
                return this[NAME_INFO];
            }
        }
        public PELMETRAMenuItem biMetaInfo
        {
            get
            {
                return this[NAME_META_INFO];
            }
        }
        /// <summary>
        /// Each help entry's availability comes straight from the matching parent flag. Entries
        /// stay at their defaults when there is no parent.
        /// </summary>
        public override void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e)
        {
            base.OnE2KXAbleMenuItems(e);
            if (_parent != null)
            {
                biInfo.Available = _parent.PELMETRAIsInfoDialogPossible;
                biLastChanged.Available = _parent.PELMETRAIsLastChangedDialogPosssible;
                biLockingInfo.Available = _parent.PELMETRAIsLockingInfoDialogPossible;
                biAccessRights.Available = _parent.PELMETRAIsAccessRightsDialogPosssible;
                biMetaInfo.Available = _parent.PELMETRAIsMetaInfoDialogPossible;
            }
        }
        /// <summary>
        /// Forwards the popup to the parent so that it can prepare state or set Cancel on the
        /// shared arguments.
        /// </summary>
        public override void OnPELMETRABeforePopup(CancelEventArgs e)
        {
            base.OnPELMETRABeforePopup(e);
            if (_parent != null)
            {
                _parent.OnPELMETRABeforePopup(e);
            }
        }
        public override void OnPELMETRAMenuItemClicked(PELMETRAMenuItemClickedEventArgs e)
        {
            base.OnPELMETRAMenuItemClicked(e);
            if (_parent != null)
            {
                _parent.OnPELMETRAMenuItemClicked(e);
            }
        }
    }
    /// <summary>
    /// Navigator drop-down for moving to the first, previous, next or last element. The parent's
    /// IsNavigatePossible controls whether the whole menu and the Previous/Next entries are shown.
    /// </summary>
    public class PELMETRAFormEditBaseNavigatorMenu : PELMETRAMenuItem
    {
        public const string NAME_TOP = "TOP";
        public const string NAME_PREVIOUS = "PREVIOUS";
        public const string NAME_NEXT = "NEXT";
        public const string NAME_END = "END";
        PELMETRAFormEditBase _parent;
        public PELMETRAFormEditBaseNavigatorMenu(PELMETRAFormEditBase yParent) : this()
        {
            _parent = yParent;
        }
        public PELMETRAFormEditBaseNavigatorMenu() : base("NAVIGATOR", "Navigieren")
        {
            PELMETRAAddItem(NAME_TOP, "Erstes Element", Keys.Alt | Keys.Space | Keys.MButton, PELMETRAImageNames.ARROWS.TopPage, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_PREVIOUS, "Vorheriges Element", Keys.Alt | Keys.Space | Keys.LButton, PELMETRAImageNames.ARROWS.UpPage, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_NEXT, "Nächstes Element", Keys.Alt | Keys.Space | Keys.RButton, PELMETRAImageNames.ARROWS.DownPage, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_END, "Letztes Element", Keys.Alt | Keys.Space | Keys.LButton | Keys.RButton, PELMETRAImageNames.ARROWS.EndPage, PELMETRASeparator.Yes, "");
            // All four entries carry the same Save overlay image key on top of their arrow image.
            biTop.OverlayImageKeyName = PELMETRAImageNames.HINTS.Save;
            biPrevious.OverlayImageKeyName = PELMETRAImageNames.HINTS.Save;
            biNext.OverlayImageKeyName = PELMETRAImageNames.HINTS.Save;
            biEnd.OverlayImageKeyName = PELMETRAImageNames.HINTS.Save;
            // Only Previous and Next get this toolbar-availability mode; Top and End keep the
            // default.
            biPrevious.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
            biNext.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
        }
        public PELMETRAMenuItem biTop
        {
            get { return this.DropDownItems[NAME_TOP] as PELMETRAMenuItem; }
        }
        public PELMETRAMenuItem biPrevious
        {
            get { return this.DropDownItems[NAME_PREVIOUS] as PELMETRAMenuItem; }
        }
        public PELMETRAMenuItem biNext
        {
            get { return this.DropDownItems[NAME_NEXT] as PELMETRAMenuItem; }
        }
        public PELMETRAMenuItem biEnd
        {
            get { return this.DropDownItems[NAME_END] as PELMETRAMenuItem; }
        }
        /// <summary>
        /// IsNavigatePossible is queried three times: for the menu itself and for Previous and
        /// Next. Top and End get no individual setting, so they are hidden only when the whole menu
        /// is hidden.
        /// </summary>
        public override void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e)
        {
            base.OnE2KXAbleMenuItems(e);
            if (_parent != null)
            {
                Available = _parent.PELMETRAIsNavigatePossible();
                biPrevious.Available = _parent.PELMETRAIsNavigatePossible();
                biNext.Available = _parent.PELMETRAIsNavigatePossible();
            }
        }
        public override void OnPELMETRABeforePopup(CancelEventArgs e)
        {
            base.OnPELMETRABeforePopup(e);
            if (_parent != null)
            {
                _parent.OnPELMETRABeforePopup(e);
            }
        }
        /// <summary>
        /// Clicks are handled by the parent, which receives the same arguments, including the
        /// clicked item.
        /// </summary>
        public override void OnPELMETRAMenuItemClicked(PELMETRAMenuItemClickedEventArgs e)
        {
            base.OnPELMETRAMenuItemClicked(e);
            if (_parent != null)
            {
                _parent.OnPELMETRAMenuItemClicked(e);
            }
        }
    }
}
