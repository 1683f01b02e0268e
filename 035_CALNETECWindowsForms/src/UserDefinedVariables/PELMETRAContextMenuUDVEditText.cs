/*
 * Extends the edit-text context menu with a "Tag Einfügen" item that inserts a document tag into
 * the text box the menu was opened on. The host control given at construction supplies the current
 * definition, and its Root ID is passed to the tag selection dialog. Before each popup the item is
 * made visible and enabled. On click, the selected tag's TagNameHulled text is pasted into the
 * source control, but only when that control is a TextBox.
 */
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    public class PELMETRAContextMenuUDVEditText : PELMETRAContextMenuEditText
    {
        /// <summary>
        /// A key used both to fetch the item through the indexer in biPasteTag and to recognise it
        /// among clicked items.
        /// </summary>
        public const string NAME_PASTE_TAG	    = "PASTE_TAG";
        /// <summary>
        /// The host comes from the constructor and may be null, in which case clicking the tag item
        /// does nothing.
        /// </summary>
        private IE2KUDVDefinitionBaseControl _hostControl;

        #region Properties
        public CALNETEC.Windows.Forms.Menus.PELMETRAMenuItem biPasteTag
        {
            get { return this[NAME_PASTE_TAG]; }
        }
        #endregion
        #region Ctor
        public PELMETRAContextMenuUDVEditText(IE2KUDVDefinitionBaseControl yHostControl, System.ComponentModel.IContainer container)
            : base(container)
        {
            _hostControl = yHostControl;
            // The tag item is inserted ahead of Undo, and the separator call is keyed on biUndo so
            // that the tag entry stands apart from the standard edit commands.
            base.PELMETRAAddBefore(NAME_UNDO, NAME_PASTE_TAG, "Tag Einfügen", Shortcut.None, PELMETRAImageNames.TEXT.Tags, Menus.PELMETRASeparator.No, "Dokument-Variable/Textbaustein einfügen");
            PELMETRAAddSeparator(biUndo);
        }
        #endregion
        #region OnPELMETRABeforePopup: MenuItems vor dem Anzeigen vorbereiten
        public override void OnPELMETRABeforePopup(System.ComponentModel.CancelEventArgs e)
        {
            // Running after the base call means this item is available and enabled on every popup,
            // whatever state the base left it in.
            base.OnPELMETRABeforePopup(e);
            this.biPasteTag.Available = true;
            this.biPasteTag.Enabled = true;
        }
        #endregion
        #region OnPELMETRAMenuItemClicked
        public override void OnPELMETRAMenuItemClicked(CALNETEC.Windows.Forms.Menus.PELMETRAMenuItemClickedEventArgs e)
        {
            base.OnPELMETRAMenuItemClicked(e);
            if (e.ClickedItem.Name == NAME_PASTE_TAG)
            {
                // The menu's source control is the box the tag is pasted into, and it is captured
                // before the selection dialog is shown.
                Control focusedControl = e.ContextMenu.SourceControl;
                // All three links must be non-null because Root.ID is passed to the dialog. When
                // the host is an E2KUDVDefinitionBaseControl, CurrentDefinition throws rather than
                // returning null if the parent form is not the edit dialog.
                if (_hostControl != null
                && _hostControl.CurrentDefinition!= null
                && this._hostControl.CurrentDefinition.Root != null)
                {
                    DocumentTags.PELMETRADocumentTagDescriptor tagDescriptor = E2KGUIManager.DocumentTags.PELMETRAShowDialogSelectDocumentTag(this, _hostControl.CurrentDefinition.Root.ID);
                    if (tagDescriptor != null)
                    {
                        // A null descriptor or a source that is not a TextBox leaves the text
                        // unchanged. TextBox.Paste(string) replaces the current selection, or
                        // inserts at the caret when nothing is selected.
                        if (focusedControl is TextBox)
                        {
                            TextBox activeTextBox = (focusedControl as TextBox);
                            activeTextBox.Paste(tagDescriptor.TagNameHulled);
                        }
                    }
                }
            }
        }
        #endregion
    }

}
