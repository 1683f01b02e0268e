/*
 * Context menu for the term drop-down with a single Delete entry. Before the menu is shown, Delete
 * is enabled only while the parent control has a selected term. Clicking it removes that term from
 * the parent's data store and then clears the selection. The parent is held through the
 * IE2KTermSelectionDropDownControl interface, so the clear passes SuppressNotification.
 */
#region Using directives

using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;

#endregion

namespace CALNETEC.Windows.Forms.Gendering
{
    #region PELMETRATermSelectionDropDownPopupMenu

    public class PELMETRATermSelectionDropDownPopupMenu : PELMETRAMenuItem
    {
        #region Member variables

        private IE2KTermSelectionDropDownControl _parent;

        #endregion

        #region Constructor
        public PELMETRATermSelectionDropDownPopupMenu(IE2KTermSelectionDropDownControl yParent) : base("PELMETRATermSelection", "PELMETRATermSelection")
        {
            _parent = yParent;
            // Delete is registered under NAME_DELETE with the Del shortcut; biDelete and the click
            // handler both find the item by that name.
            PELMETRAAddItem(NAME_DELETE, "Löschen", Shortcut.Del, PELMETRAImageNames.EDIT.Delete, PELMETRASeparator.Yes, "");
        }

        #endregion

        #region const NAME

        public const string NAME_DELETE = "DELETE";

        #endregion
        
        #region Properties

        public CALNETEC.Windows.Forms.Menus.PELMETRAMenuItem biDelete { get { return this[NAME_DELETE]; } }

        #endregion

        #region PELMETRAMenuItemGroup Overrides

        public override void OnPELMETRABeforePopup(CancelEventArgs e)
        {
            base.OnPELMETRABeforePopup(e);
        }
        public override void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e)
        {
            base.OnE2KXAbleMenuItems(e);
            // A missing parent or an empty selection leaves Delete disabled.
            bool xEnabled = ((_parent != null)&& (_parent.SelectedTerm!=null));
            biDelete.Enabled = xEnabled;
        }
        public override void OnPELMETRAMenuItemClicked(PELMETRAMenuItemClickedEventArgs e)
        {
            base.OnPELMETRAMenuItemClicked(e);
            if (_parent != null)
            {
                if (e.ClickedItem.Name == NAME_DELETE)
                {
                    OnDelete();
                }
            }
        }
        /// <summary>
        /// The term is removed while SelectedTerm still refers to it; clearing first would hand
        /// null to Remove.
        /// </summary>
        private void OnDelete()
        {
            _parent.DataStore.TermsDictionary.Remove(_parent.SelectedTerm);
            _parent.ClearSelectedTerm();
        }
        #endregion
    }

    #endregion
}
