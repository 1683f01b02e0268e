/*
 * Shows one row per bottom-navigation panel and lets the user edit each panel's flags by clicking
 * checkbox cells, or reorder rows with Move Up and Move Down. ReadList fills the rows, and each
 * row keeps the panel properties object it was given. A click flips the matching flag on that
 * object directly, redraws what changed and raises a value-changed notification for the host.
 * AutoFocus is kept exclusive across rows, matched by panel name. Reordering moves the ListView
 * items themselves, so row order is the panel order this control holds.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.Navigation
{
    public class PELMETRABottomNavigationPanelSettingsListControl : PELMETRAListControl
    {
        #region Construction, Destruction

        public PELMETRABottomNavigationPanelSettingsListControl()
            : base()
        {
            // Setup runs only when CALNETECRunMode.Active is true; otherwise the control keeps the
            // base defaults.
            if (CALNETECRunMode.Active)
            {
                MultiSelect = false;
                // Column headers come from a template item with a null panel; this works because
                // ApplyColumnHeaders never reads the panel.
                PELMETRAApplyColumnHeadersFrom(new PELMETRABottomNavigationPanelSettingsListViewItem(null), true);
                PELMETRAConfig.UseSettingsInfoStorage = true;
                PELMETRAConfig.DoubleClickBehaviour = PELMETRAListControlDoubleClickBehaviour.None;
                PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Simple;
                PELMETRAConfig.SimpleToolstripVisible = true;
                PELMETRAConfig.Details.Possible = false;
                PELMETRAConfig.Details.RightPossible = false;
                // Adding is disabled because rows come only from ReadList, while moving stays
                // enabled so the user can set the order.
                PELMETRASimpleListContextMenu.biAddNew.Possible = false;
                PELMETRASimpleListContextMenu.biMoveDown.Possible = true;
                PELMETRASimpleListContextMenu.biMoveUp.Possible = true;

                ListView.UseImageCache = true;
            }
        }

        #endregion Construction, Destruction

        #region Interne Methoden

        protected override void OnPELMETRAListViewMouseClick(PELMETRAListViewClickEventArgs e)
        {
            base.OnPELMETRAListViewMouseClick(e);
            // Only the five checkbox column names are handled; clicks on the icon, name or caption
            // column do nothing beyond the base handler.
            switch (e.ColumnHeader.Name)
            {
                case PELMETRABottomNavigationPanelSettingsListViewItem.CH_AUTO_FOCUS:
                    if (e.Item is PELMETRABottomNavigationPanelSettingsListViewItem loItem)
                    {
                        loItem.Panel.AutoFocus = !loItem.Panel.AutoFocus;
                        // Turning AutoFocus on clears it on every other row. For example, with B
                        // on, clicking A sets A on and B and C off. The whole list is then
                        // refreshed because other rows changed. Turning it off touches only this
                        // row.
                        if (loItem.Panel.AutoFocus)
                        {
                            foreach (var loFocusItem in PELMETRAGetItems<PELMETRABottomNavigationPanelSettingsListViewItem>())
                            {
                                if (loFocusItem.Panel.Name !=loItem.Panel.Name) loFocusItem.Panel.AutoFocus = false;
                            }
                            PELMETRARefreshList("AUTOFOCUS");
                        }
                        else PELMETRARefreshItem(loItem, false, false);
                        PELMETRANotifyEventControlValueChanged();
                    }
                    break;
                case PELMETRABottomNavigationPanelSettingsListViewItem.CH_SHOWLABEL:
                    if (e.Item is PELMETRABottomNavigationPanelSettingsListViewItem loLabelItem)
                    {
                        loLabelItem.Panel.ShowCaption = !loLabelItem.Panel.ShowCaption;
                        PELMETRARefreshItem(loLabelItem, false, false);
                        PELMETRANotifyEventControlValueChanged();
                    }
                    break;
                case PELMETRABottomNavigationPanelSettingsListViewItem.CH_SHOWACTIVE:
                    if (e.Item is PELMETRABottomNavigationPanelSettingsListViewItem loActiveItem)
                    {
                        // The SHOWACTIVE cell displays the inverse of ShowInOverflow, so toggling
                        // the flag flips the checkbox as seen.
                        loActiveItem.Panel.ShowInOverflow = !loActiveItem.Panel.ShowInOverflow;
                        PELMETRARefreshItem(loActiveItem, false, false);
                        PELMETRANotifyEventControlValueChanged();
                    }
                    break;
                case PELMETRABottomNavigationPanelSettingsListViewItem.CH_AUTO_OPEN:
                    if (e.Item is PELMETRABottomNavigationPanelSettingsListViewItem loAutoOpenItem)
                    {
                        loAutoOpenItem.Panel.AutoOpenOnStartup = !loAutoOpenItem.Panel.AutoOpenOnStartup;
                        PELMETRARefreshItem(loAutoOpenItem, false, false);
                        PELMETRANotifyEventControlValueChanged();
                    }
                    break;
                case PELMETRABottomNavigationPanelSettingsListViewItem.CH_HOVER_FORM:
                    if (e.Item is PELMETRABottomNavigationPanelSettingsListViewItem loShowHoverItem)
                    {
                        loShowHoverItem.Panel.ShowHoverForm = !loShowHoverItem.Panel.ShowHoverForm;
                        PELMETRARefreshItem(loShowHoverItem, false, false);
                        PELMETRANotifyEventControlValueChanged();
                    }
                    break;
            }
        }

        public override void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
        {
            base.OnPELMETRAContextMenuItemClicked(e);
            // Menu items are matched by name after the base handler has run. The notification is
            // raised even when the selection could not move.
            switch (e.ClickedItem.Name)
            {
                case "MOVEDOWN":
                    OnMoveDown();
                    PELMETRANotifyEventControlValueChanged();
                    break;
                case "MOVEUP":
                    OnMoveUp();
                    PELMETRANotifyEventControlValueChanged();
                    break;
            }
        }

        /// <summary>
        /// Moves the first selected row down by one. With no selection, or when that row is already
        /// last, nothing happens. The index is saved before Remove because it no longer holds
        /// afterwards: a row at index 2 of 5 is removed and reinserted at 3. EndUpdate sits in
        /// finally so redrawing resumes even if a step throws.
        /// </summary>
        private void OnMoveDown()
        {
            try
            {
                ListView.BeginUpdate();
                PELMETRAListViewItem loItem = PELMETRAGetFirstSelectedListViewItem();
                if (loItem != null && loItem.Index < ListView.Items.Count - 1)
                {
                    var liIndex = loItem.Index;
                    ListView.Items.Remove(loItem);
                    ListView.Items.Insert(liIndex + 1, loItem);
                }
            }
            finally
            {
                ListView.EndUpdate();
            }
        }

        /// <summary>
        /// Mirror of OnMoveDown: the row at index 3 goes to 2, and the first row or a missing
        /// selection is left as is.
        /// </summary>
        private void OnMoveUp()
        {
            try
            {
                ListView.BeginUpdate();
                PELMETRAListViewItem loItem = PELMETRAGetFirstSelectedListViewItem();
                if (loItem != null && loItem.Index > 0)
                {
                    var liIndex = loItem.Index;
                    ListView.Items.Remove(loItem);
                    ListView.Items.Insert(liIndex - 1, loItem);
                }
            }
            finally
            {
                ListView.EndUpdate();
            }
        }

        #endregion Interne Methoden

        #region Verwenden

        /// <summary>
        /// Clears first, so each call replaces the rows. The enumeration order becomes row order,
        /// and each row keeps the same object reference it was given.
        /// </summary>
        public void ReadList(IEnumerable<PELMETRABottomNavigationPanelProperties> yPanels)
        {
            PELMETRAClearList();
            foreach (var loPanel in yPanels)
            {
                PELMETRAAddListViewItem(new PELMETRABottomNavigationPanelSettingsListViewItem(loPanel));
            }
        }
        #endregion Verwenden
    }
}
