/*
 * Adds, removes, refreshes and selects the rows of a list view that can run in normal or virtual
 * mode and in flat, checked or tree style. Most public entry points check InvokeRequired and call
 * themselves again on the UI thread through a matching delegate, then do the work. Batch work runs
 * inside using-scoped sections of _uiEvents and _uiUpdating, and the follow-up events are raised
 * once, after the loop. Refreshing a row builds its effective item from the current column
 * headers, applies image and font, and puts that item back at the row's index. The
 * remove-and-reselect helpers read the row index before removing, then select a neighbour, or the
 * first or last row.
 */
using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Common.Exceptions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ListViews
{
    public partial class PELMETRAListView : ListViewEx, IE2KGUILayoutSetAwareControl, IE2KListViewBase
    {
        /// <summary>
        /// Removes each item whose ID is found; an ID with no matching item is skipped by
        /// PELMETRARemoveItem(Guid). In normal mode the removals run inside nested _uiEvents and
        /// _uiUpdating sections, and the count-changed event is raised once, after the inner
        /// section closes but still inside the outer one. In virtual mode the loop runs inside a
        /// SelectionStack section for this control, with no thread marshalling and no count event.
        /// </summary>
        public void PELMETRABulkRemoveItems(IEnumerable<Guid> yItemIDs)
        {
            if (!this.VirtualMode)
            {
                if (this.InvokeRequired)
                {
                    // Calls this same overload again on the UI thread with the same sequence, so
                    // the IDs are enumerated there and not on the calling thread.
                    this.Invoke(new PELMETRAListView.PELMETRAListViewItemIDsGetterDelegate(this.PELMETRABulkRemoveItems), yItemIDs);
                }
                else
                {
                    using (this._uiEvents.PushPopSection())
                    {
                        using (this._uiUpdating.PushPopSection())
                        {
                            foreach (Guid yItemID in yItemIDs)
                                this.PELMETRARemoveItem(yItemID);
                        }
                        // Reports the final ItemCount for the whole batch. Example: removing 3
                        // found items from 10 rows reports 7.
                        this.RaisePELMETRAListCountChanged(this, new PELMETRAIntSelectedEventArgs(this.ItemCount));
                    }
                }
            }
            else
            {
                using (PELMETRAListView.SelectionStack.PushPopSection(this))
                {
                    foreach (Guid yItemID in yItemIDs)
                        this.PELMETRARemoveItem(yItemID);
                }
            }
        }

        /// <summary>
        /// Follows the same flow as the Guid overload, but takes the items directly, so there is no
        /// lookup. Each item goes through PELMETRARemoveItem(PELMETRAListViewItemBase).
        /// </summary>
        public void PELMETRABulkRemoveItems(IEnumerable<PELMETRAListViewItemBase> yItems)
        {
            if (!this.VirtualMode)
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new PELMETRAListView.PELMETRAListViewItemsGetterDelegate(this.PELMETRABulkRemoveItems), yItems);
                }
                else
                {
                    using (this._uiEvents.PushPopSection())
                    {
                        using (this._uiUpdating.PushPopSection())
                        {
                            foreach (PELMETRAListViewItemBase yItem in yItems)
                                this.PELMETRARemoveItem(yItem);
                        }
                        this.RaisePELMETRAListCountChanged(this, new PELMETRAIntSelectedEventArgs(this.ItemCount));
                    }
                }
            }
            else
            {
                using (PELMETRAListView.SelectionStack.PushPopSection(this))
                {
                    foreach (PELMETRAListViewItemBase yItem in yItems)
                        this.PELMETRARemoveItem(yItem);
                }
            }
        }

        /// <summary>
        /// An index of -1 makes AddItemInternal append with Items.Add instead of inserting.
        /// </summary>
        public PELMETRAListViewItemBase PELMETRAAddListViewItem(PELMETRAListViewItemBase yItem) => this.PELMETRAAddListViewItem(yItem, -1);

        /// <summary>
        /// Only PELMETRAListViewItem instances are added. Any other subtype comes back unchanged
        /// and the list is left alone. After the row is inserted, the list style picks one extra
        /// step. In a checked list the item may set its own check state, and the list shows the
        /// checked status only if the item did not mark the args handled. In a tree list the
        /// expanded state is applied. The argument itself is always returned.
        /// </summary>
        public PELMETRAListViewItemBase PELMETRAAddListViewItem(PELMETRAListViewItemBase yItem, int yInsertAtIndex)
        {
            PELMETRAListViewItem yItem1 = yItem as PELMETRAListViewItem;
            if (yItem1 != null)
            {
                this.AddItemInternal(yItem1, yInsertAtIndex);
                HandledEventArgs e = new HandledEventArgs();
                if (this.ListStyle == PELMETRAListViewStyle.CheckedListView)
                {
                    yItem.OnPELMETRASetItemCheckStateX(e);
                    if (!e.Handled)
                        this.OnPELMETRAShowItemCheckedStatus(yItem1);
                }
                else if (this.ListStyle == PELMETRAListViewStyle.TreeListView)
                    this.OnPELMETRASetItemExpandedState(yItem1, e);
                yItem1.StateImageIndex = yItem.StateImageIndex;
                // Children of an expanded parent are added right after it, recursively, each one
                // indent deeper. When the parent was inserted at yInsertAtIndex, the children are
                // inserted directly below it, otherwise they are appended. Example: a
                // parent at indent 0 gets children at indent 1 and grandchildren at indent 2.
                if (yItem1.HasItems && yItem1.Expanded)
                {
                    // Sets where the first child goes. Example: a parent inserted at 5 puts its
                    // first child at 6. With -1 every child is appended in order.
                    int yChildIndex = yInsertAtIndex < 0 ? -1 : yInsertAtIndex + 1;
                    foreach (PELMETRAListViewItem yItem2 in yItem1.Items)
                    {
                        yItem2.IndentCount = yItem.IndentCount + 1;
                        // Counting rows before and after the recursive call moves the index past
                        // the child and every descendant it added. Example: a child at 6 that
                        // brings two visible grandchildren adds 3 rows, so the next child goes to
                        // 9.
                        int yCountBefore = this.Items.Count;
                        this.PELMETRAAddListViewItem(yItem2, yChildIndex);
                        if (yChildIndex >= 0)
                            yChildIndex += this.Items.Count - yCountBefore;
                    }
                }
            }
            return yItem;
        }

        /// <summary>
        /// Puts the effective row, built by GetEffective for the current column headers, at the end
        /// or at the given index. It then applies colours, image and font to yItem. When
        /// _trapRefreshItem is set, the before and after refresh hooks run around this work.
        /// </summary>
        private void AddItemInternal(PELMETRAListViewItem yItem, int yInsertAtIndex)
        {
            if (this._trapRefreshItem)
                this.OnPELMETRABeforeRefreshListViewItem(new PELMETRAListViewItemEventArgs(yItem));
            if (yInsertAtIndex < 0)
                this.Items.Add(yItem.GetEffective(this.PELMETRAColumnHeaders));
            else
                this.Items.Insert(yInsertAtIndex, yItem.GetEffective(this.PELMETRAColumnHeaders));
            Color foreColor = yItem.ForeColor;
            // Uses the item's own back colour only when IsSetBackColorPerformed is true; otherwise
            // it uses the control's back colour.
            Color yColor = yItem.IsSetBackColorPerformed ? yItem.BackColor : this.BackColor;
            // The fore colour is written only when it differs from the control's fore colour.
            if (foreColor != this.ForeColor)
                yItem.SetForeColor(foreColor);
            // The back colour is written when it differs from the control's, and also whenever the
            // control's background is not SystemColors.Window. This way a custom list background
            // is pushed onto every row.
            if (yColor != this.BackColor || this.BackColor != SystemColors.Window)
                yItem.SetBackColor(yColor);
            this.RefreshItemImageAndFont(yItem);
            if (!this._trapRefreshItem)
                return;
            this.OnPELMETRAAfterRefreshListViewItem(new PELMETRAListViewItemEventArgs(yItem));
        }

        /// <summary>
        /// Removes the current selection through PELMETRARemoveItems, which then selects the row
        /// above the first selected item.
        /// </summary>
        public void PELMETRARemoveSelectedItems(bool yFocus = false) => this.PELMETRARemoveItems(this.PELMETRAGetSelectedItems<PELMETRAListViewItemBase>(), yFocus);

        /// <summary>
        /// Removes rows straight through Items.Remove, without the deselect and tree-collapse steps
        /// of PELMETRARemoveItem. The typed foreach casts every element to PELMETRAListViewItem, so
        /// the array must hold only that type.
        /// </summary>
        public void PELMETRARemoveItems(PELMETRAListViewItemBase[] yItems, bool yFocus = false)
        {
            // The index is taken before any removal, because removing shifts later rows and
            // yItems[0].Index becomes -1 once that item is gone. An empty array removes nothing
            // and leaves the selection as it is.
            if (yItems.Length == 0)
                return;
            int previousIndex = yItems[0].Index - 1;
            foreach (PELMETRAListViewItem yItem in yItems)
                this.Items.Remove(yItem);
            // Example: the first removed item sat at index 4, so row 3 is selected again. If the
            // first removed item was at index 0, previousIndex is -1 and the last row is selected instead.
            if (previousIndex >= 0 && previousIndex < this.ItemCount)
                this.PELMETRASetItemSelected(previousIndex, yFocus);
            else
                this.PELMETRASelectLastItem(yFocus);
        }

        /// <summary>
        /// Looks the ID up through base GetItem. Unknown IDs, and items that are not
        /// PELMETRAListViewItem, are ignored without error.
        /// </summary>
        public void PELMETRARemoveItem(Guid yItemID)
        {
            PELMETRAListViewItem yItem = base.GetItem(yItemID) as PELMETRAListViewItem;
            if (yItem == null)
                return;
            this.PELMETRARemoveItem(yItem);
        }

        /// <summary>
        /// Same lookup as PELMETRARemoveItem(Guid), but the removal goes through the variant that
        /// switches to the UI thread.
        /// </summary>
        public void PELMETRARemoveItemInvoked(Guid yItemID)
        {
            PELMETRAListViewItem yItem = base.GetItem(yItemID) as PELMETRAListViewItem;
            if (yItem == null)
                return;
            this.PELMETRARemoveItemInvoked(yItem);
        }

        /// <summary>
        /// Before removal, an item that is selected in this list is deselected. In tree style, an
        /// expanded item with children is collapsed through PELMETRACollapseItemIntern in both
        /// branches. Items.Remove is then called for any item, including ones that are not
        /// PELMETRAListViewItem.
        /// </summary>
        public void PELMETRARemoveItem(PELMETRAListViewItemBase yItem)
        {
            if (yItem is PELMETRAListViewItem yItem1)
            {
                // Deselects only when the item belongs to this control. The tree collapse check is
                // repeated in the else branch, so unselected items are collapsed as well.
                if (yItem.Selected && yItem.ListView == this)
                {
                    yItem.Selected = false;
                    if (this.ListStyle == PELMETRAListViewStyle.TreeListView && yItem1.HasItems && yItem1.Expanded)
                        this.PELMETRACollapseItemIntern(yItem1, false);
                }
                else if (this.ListStyle == PELMETRAListViewStyle.TreeListView && yItem1.HasItems && yItem1.Expanded)
                    this.PELMETRACollapseItemIntern(yItem1, false);
            }
            this.Items.Remove(yItem);
        }

        /// <summary>
        /// Switches to the UI thread if needed, then finds the item with PELMETRAGetItem. A missing
        /// ID does nothing.
        /// </summary>
        public void PELMETRARemoveItemSelectPreviousByID(Guid yID, bool yFocus)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new PELMETRAListView.RemoveItemSelectXXByID(this.PELMETRARemoveItemSelectPreviousByID), yID, yFocus);
            }
            else
            {
                PELMETRAListViewItem yItem = this.PELMETRAGetItem(yID);
                if (yItem == null)
                    return;
                this.PELMETRARemoveItemSelectPrevious(yItem, yFocus);
            }
        }

        /// <summary>
        /// Same as the previous-selecting variant, except that it ends in
        /// PELMETRARemoveItemSelectNext.
        /// </summary>
        public void PELMETRARemoveItemSelectNextByID(Guid yID, bool yFocus)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new PELMETRAListView.RemoveItemSelectXXByID(this.PELMETRARemoveItemSelectNextByID), yID, yFocus);
            }
            else
            {
                PELMETRAListViewItem yItem = this.PELMETRAGetItem(yID);
                if (yItem == null)
                    return;
                this.PELMETRARemoveItemSelectNext(yItem, yFocus);
            }
        }

        /// <summary>
        /// Reads the index before removal, because a removed row reports an Index of -1. Example:
        /// removing row 4 selects row 3. Removing row 0 gives -1, so the first row is selected. An
        /// item not in the list gives -2 and also selects the first row.
        /// </summary>
        public void PELMETRARemoveItemSelectPrevious(PELMETRAListViewItemBase yItem, bool yFocus)
        {
            int previousIndex = yItem.Index - 1;
            this.PELMETRARemoveItem(yItem);
            if (previousIndex >= 0 && previousIndex < this.ItemCount)
                this.PELMETRASetItemSelected(previousIndex, yFocus);
            else
                this.PELMETRASelectFirstItem(yFocus);
        }

        /// <summary>
        /// After removal, the same index holds the row that followed. Example: removing row 4 of 10
        /// selects the new row 4, which was row 5. Removing row 9 leaves 9 rows, so index 9 is out
        /// of range and the last row is selected.
        /// </summary>
        public void PELMETRARemoveItemSelectNext(PELMETRAListViewItemBase yItem, bool yFocus)
        {
            int index = yItem.Index;
            this.PELMETRARemoveItem(yItem);
            if (index >= 0 && index < this.ItemCount)
                this.PELMETRASetItemSelected(index, yFocus);
            else
                this.PELMETRASelectLastItem(yFocus);
        }

        /// <summary>
        /// Switches to the UI thread if needed, then runs the full PELMETRARemoveItem.
        /// </summary>
        public void PELMETRARemoveItemInvoked(PELMETRAListViewItemBase yItem)
        {
            if (this.InvokeRequired)
                this.Invoke(new PELMETRAListView.PELMETRAListViewItemGetterDelegate(this.PELMETRARemoveItemInvoked), yItem);
            else
                this.PELMETRARemoveItem(yItem);
        }

        /// <summary>
        /// Stores the new tag, then refreshes the row through the unfocused PELMETRARefreshItem
        /// overload.
        /// </summary>
        public void PELMETRARefreshItemByTag(PELMETRAListViewItemBase yItem, object yTag, bool yFocus = false)
        {
            yItem.Tag = yTag;
            this.PELMETRARefreshItem(yItem);
        }

        public void PELMETRARefreshItem(PELMETRAListViewItemBase yItem) => this.PELMETRARefreshItem(yItem, false);

        /// <summary>
        /// Items that are not PELMETRAListViewItem are ignored. A single row is refreshed inside
        /// one _uiEvents section.
        /// </summary>
        public void PELMETRARefreshItem(PELMETRAListViewItemBase yItem, bool yFocus)
        {
            PELMETRAListViewItem yItem1 = yItem as PELMETRAListViewItem;
            if (yItem1 == null)
                return;
            using (this._uiEvents.PushPopSection())
                this.RefreshItemInternal(yItem1, yFocus);
        }

        public void PELMETRARefreshItemRecursive(PELMETRAListViewItemBase yItem) => this.PELMETRARefreshItemRecursive(yItem, false);

        /// <summary>
        /// Refreshes every descendant first; GetListItemsRecursiveWithoutMe leaves out the item
        /// itself. The item is refreshed last. An item with ItemsCount 0 skips the descendant walk.
        /// </summary>
        public void PELMETRARefreshItemRecursive(PELMETRAListViewItemBase yItem, bool yFocus)
        {
            PELMETRAListViewItem yItem1 = yItem as PELMETRAListViewItem;
            if (yItem1 == null)
                return;
            using (this._uiEvents.PushPopSection())
            {
                if (yItem1.ItemsCount > 0)
                {
                    foreach (PELMETRAListViewItem yItem2 in yItem1.GetListItemsRecursiveWithoutMe())
                        this.RefreshItemInternal(yItem2, yFocus);
                }
                this.RefreshItemInternal(yItem1, yFocus);
            }
        }

        /// <summary>
        /// Switches to the UI thread if needed, then refreshes the row without focus.
        /// </summary>
        public void PELMETRARefreshItemInvoked(PELMETRAListViewItemBase yItem)
        {
            if (this.InvokeRequired)
                this.Invoke(new PELMETRAListView.PELMETRAListViewItemGetterDelegate(this.PELMETRARefreshItemInvoked), yItem);
            else
                this.PELMETRARefreshItem(yItem);
        }

        /// <summary>
        /// Walks PELMETRAItemsEnumerable inside one _uiEvents section. Unlike PELMETRARefreshList
        /// it offers no handler hook and does not reapply zebra colours.
        /// </summary>
        public void PELMETRARefreshAllItems()
        {
            using (this._uiEvents.PushPopSection())
            {
                foreach (PELMETRAListViewItem item in this.PELMETRAItemsEnumerable)
                    this.RefreshItemInternal(item, false);
            }
        }

        /// <summary>
        /// The typed foreach casts each element to PELMETRAListViewItem, so the sequence must hold
        /// only that type.
        /// </summary>
        public void PELMETRARefreshItems(IEnumerable<PELMETRAListViewItemBase> yItems)
        {
            using (this._uiEvents.PushPopSection())
            {
                foreach (PELMETRAListViewItem yItem in yItems)
                    this.RefreshItemInternal(yItem, false);
            }
        }

        /// <summary>
        /// Sets the image index only when _imageCacheJIT exists and ImageKeyPath is not empty. A
        /// non-empty OverlayImageKeyName selects the combined image index instead of the plain one.
        /// For the font, it compares FontStyle with the style of the item's font, or of the
        /// control's font when the item has none, and sets a cached font only when the styles
        /// differ.
        /// </summary>
        private void RefreshItemImageAndFont(PELMETRAListViewItemBase yItem)
        {
            if (this._imageCacheJIT != null && yItem.ImageKeyPath != "")
            {
                yItem.ImageIndex = !(yItem.OverlayImageKeyName != "") ? this.ImageCache.GetImageIndex(yItem.ImageKeyPath) : this.ImageCache.GetCombinedImageIndex(yItem.ImageKeyPath, yItem.OverlayImageKeyName);
            }
            if (yItem.Font != null)
            {
                if (yItem.Font.Style == yItem.FontStyle)
                    return;
                yItem.SetFont(this.GetCachedFont(yItem.FontStyle));
            }
            else
            {
                if (this.Font.Style == yItem.FontStyle)
                    return;
                yItem.SetFont(this.GetCachedFont(yItem.FontStyle));
            }
        }

        /// <summary>
        /// Rebuilds one row. GetEffective makes the item for the current column headers, image and
        /// font are applied to it, and it replaces the row at yItem's former index. The whole body
        /// runs inside a _uiUpdating section. Any exception is logged through DebugLogE and
        /// swallowed, so callers never see a failure. A row that is not in the list (index below 0)
        /// still gets its hooks and image/font work, but nothing is replaced.
        /// </summary>
        private void RefreshItemInternal(PELMETRAListViewItem yItem, bool yFocus)
        {
            try
            {
                using (this._uiUpdating.PushPopSection())
                {
                    if (this._trapRefreshItem)
                        this.OnPELMETRABeforeRefreshListViewItem(new PELMETRAListViewItemEventArgs(yItem));
                    // The index is read first, because the effective item may be another object
                    // whose own Index is not yet set.
                    int index = yItem.Index;
                    PELMETRAListViewItem listViewItem = yItem.GetEffective(this.PELMETRAColumnHeaders);
                    this.RefreshItemImageAndFont(listViewItem);
                    if (this._trapRefreshItem)
                        this.OnPELMETRAAfterRefreshListViewItem(new PELMETRAListViewItemEventArgs(yItem));
                    if (index >= 0)
                    {
                        if (this.VirtualMode)
                        {
                            if (this.VirtualListSize > 0)
                            {
                                // In virtual mode the slot is found by searching base.VirtualItems
                                // for this object, not by Index. A VirtualListSize of 0 skips the
                                // replacement entirely.
                                index = base.VirtualItems.IndexOf(yItem);
                                if (index >= 0)
                                {
                                    // CallSetItemIndexByReflection runs on the outgoing item
                                    // before its slot is overwritten. RedrawItems then repaints
                                    // only that one index.
                                    this.CallSetItemIndexByReflection(yItem, null, -1);
                                    base.VirtualItems[index] = listViewItem;
                                    this.RedrawItems(index, index, false);
                                }
                            }
                        }
                        else
                        {
                            // The group is read before the row is replaced and reassigned only if
                            // it is still in Groups, so the new row stays in its group.
                            ListViewGroup group = yItem.Group;
                            this.Items[index] = listViewItem;
                            if (group != null && this.Groups.Contains(group))
                                listViewItem.Group = group;
                        }
                        // In a checked list the checked status is shown again on the new row.
                        // Focus is moved only when the caller asks for it.
                        if (this.ListStyle == PELMETRAListViewStyle.CheckedListView)
                            this.OnPELMETRAShowItemCheckedStatus(listViewItem);
                        if (yFocus)
                            listViewItem.Focused = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                DebugLogE.WriteLine("FEHLER: RefreshItemInternal:\r\n{0}", new ExceptionInfo(ex));
            }
        }

        /// <summary>
        /// Wraps the reason and the name/object pairs into refresh args and calls the main
        /// overload.
        /// </summary>
        public void PELMETRARefreshList(string yReason, params PELMETRANameObjectPair[] yNOPs) => this.PELMETRARefreshList(yReason, new PELMETRAListViewRefreshListEventArgs(yReason, yNOPs));

        /// <summary>
        /// Switches to the UI thread if needed. Inside a _uiEvents section,
        /// OnPELMETRAHandleRefreshList runs first, and if it sets Handled the built-in refresh is
        /// skipped. Otherwise every row is refreshed under _uiUpdating, and zebra colours are
        /// reapplied when enabled. The auto-size column update runs after both sections close,
        /// whether or not the refresh was handled, whenever CheckAutoSizeItems is set.
        /// </summary>
        public void PELMETRARefreshList(string yReason, PELMETRAListViewRefreshListEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new PELMETRAListView.RefreshListDelegate(this.PELMETRARefreshList), yReason, e);
            }
            else
            {
                using (this._uiEvents.PushPopSection())
                {
                    this.OnPELMETRAHandleRefreshList(e);
                    if (!e.Handled)
                    {
                        using (this._uiUpdating.PushPopSection())
                        {
                            foreach (PELMETRAListViewItem yItem in this.Items)
                                this.RefreshItemInternal(yItem, false);
                            if (this.ShowZebraLines)
                                this.ShowZebraLinesInternal(this.ShowZebraLines);
                        }
                    }
                }
                if (!e.CheckAutoSizeItems)
                    return;
                this.PELMETRAUpdateSizeOfAutoSizeColumns();
            }
        }

        /// <summary>
        /// A handler can cancel the clear by setting Handled. Otherwise all rows are removed and
        /// _lastOverItem is reset, so it does not keep pointing at a removed row.
        /// </summary>
        public void PELMETRAClearList()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.PELMETRAClearList));
            }
            else
            {
                PELMETRAListViewClearListEventArgs e = new PELMETRAListViewClearListEventArgs();
                this.OnPELMETRAHandleClearList(e);
                if (e.Handled)
                    return;
                this.Items.Clear();
                this._lastOverItem = null;
            }
        }

        /// <summary>
        /// Returns null when nothing is selected or when the first selected row is not a
        /// PELMETRAListViewItem.
        /// </summary>
        public PELMETRAListViewItem PELMETRAGetFirstSelectedListViewItem()
        {
            PELMETRAListViewItem listViewItem = null;
            if (base.SelectedItems.Count > 0)
                listViewItem = base.SelectedItems[0] as PELMETRAListViewItem;
            return listViewItem;
        }

        /// <summary>
        /// Clears the selection first, so passing null or another list's item leaves nothing
        /// selected. Every exception is swallowed. The argument is returned cast to
        /// PELMETRAListViewItem, whether or not it ended up selected.
        /// </summary>
        public PELMETRAListViewItem PELMETRASetItemSelected(ListViewItem yItem, bool yFocus)
        {
            try
            {
                base.SelectedItems.Clear();
                if (yItem != null && yItem.ListView == this)
                {
                    yItem.Selected = true;
                    yItem.Focused = yFocus;
                }
            }
            catch
            {
            }
            return yItem as PELMETRAListViewItem;
        }

        /// <summary>
        /// An index out of range leaves the selection cleared and returns null. Otherwise the index
        /// is added to SelectedIndices, and the first selected row receives the focus flag and is
        /// returned.
        /// </summary>
        public PELMETRAListViewItem PELMETRASetItemSelected(int yIndex, bool yFocus)
        {
            ListViewItem yItem = null;
            try
            {
                base.SelectedItems.Clear();
                if (yIndex >= 0 && yIndex < this.Items.Count)
                {
                    this.SelectedIndices.Add(yIndex);
                    if (base.SelectedItems.Count > 0)
                    {
                        yItem = base.SelectedItems[0];
                        if (yItem != null)
                            yItem.Focused = yFocus;
                    }
                }
            }
            catch
            {
            }
            return yItem as PELMETRAListViewItem;
        }

        /// <summary>
        /// Hit-tests the current cursor position in screen coordinates. Over a row it selects that
        /// row alone; over no row it clears the selection. The row under the cursor, or null, is
        /// returned either way.
        /// </summary>
        public PELMETRAListViewItem PELMETRASelectMouseOverItem(bool yFocus)
        {
            ListViewItem yItem = this.GetItemAtScreenCoordinates(Control.MousePosition.X, Control.MousePosition.Y);
            if (yItem != null && yItem.Index >= 0)
                this.PELMETRASetItemSelected(yItem, yFocus);
            else
                base.SelectedItems.Clear();
            return yItem as PELMETRAListViewItem;
        }

        public PELMETRAListViewItem PELMETRAGetMouseOverItem() => this.GetItemAtScreenCoordinates(Control.MousePosition.X, Control.MousePosition.Y) as PELMETRAListViewItem;

        /// <summary>
        /// Returns default(T) when no row is under the cursor or when the row is not a T.
        /// </summary>
        public T PELMETRAGetMouseOverListViewItem<T>()
        {
            object mouseOverItem = this.PELMETRAGetMouseOverItem();
            return !(mouseOverItem is T obj) ? default(T) : obj;
        }

        /// <summary>
        /// Returns the hovered row's Tag as T, or default(T) when there is no row or the tag has
        /// another type.
        /// </summary>
        public T PELMETRAGetMouseOverListViewItemTag<T>()
        {
            PELMETRAListViewItem mouseOverItem = this.PELMETRAGetMouseOverItem();
            return !(mouseOverItem != null && mouseOverItem.Tag is T tag) ? default(T) : tag;
        }

        /// <summary>
        /// Switches to the UI thread if needed, then stores the flag. Rows are recoloured only when
        /// zebra is now on, or was on at the previous call as recorded in _oldZebraLines. Turning
        /// it off therefore resets the colours once, and repeated off calls skip the loop. Example:
        /// on then off resets; off then off does nothing.
        /// </summary>
        public void PELMETRAShowZebraLines(bool yVisible)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new BoolTellerDelegate(this.PELMETRAShowZebraLines), yVisible);
            }
            else
            {
                this.ShowZebraLines = yVisible;
                if (this.ShowZebraLines || this._oldZebraLines)
                {
                    using (this._uiUpdating.PushPopSection())
                        this.ShowZebraLinesInternal(this.ShowZebraLines);
                }
                this._oldZebraLines = yVisible;
            }
        }

        /// <summary>
        /// Does nothing for an empty list or when zebra lines are off; otherwise it reapplies them.
        /// </summary>
        public void PELMETRAShowZebraLinesIfDefined()
        {
            if (this.ItemCount <= 0 || !this.ShowZebraLines)
                return;
            this.PELMETRAShowZebraLines(this.ShowZebraLines);
        }

        /// <summary>
        /// Virtual lists are left untouched. When on, even rows get AliceBlue and odd rows get
        /// White; for example, row 0 is AliceBlue and row 1 is White. When off, every row goes back
        /// to the control's BackColor.
        /// </summary>
        private void ShowZebraLinesInternal(bool yON)
        {
            if (this.VirtualMode)
                return;
            foreach (PELMETRAListViewItem yItem in this.Items)
            {
                if (yON)
                {
                    if (yItem.Index % 2 == 1)
                        yItem.SetBackColor(Color.White);
                    else
                        yItem.SetBackColor(Color.AliceBlue);
                }
                else
                    yItem.SetBackColor(this.BackColor);
            }
        }

        /// <summary>
        /// Switches to the UI thread if needed, then sets the GridLines property.
        /// </summary>
        public void PELMETRAShowGridlines(bool yVisible)
        {
            if (this.InvokeRequired)
                this.Invoke(new BoolTellerDelegate(this.PELMETRAShowGridlines), yVisible);
            else
                this.GridLines = yVisible;
        }

        /// <summary>
        /// Copies the current selection into a new array, so the caller can loop over it while the
        /// selection changes.
        /// </summary>
        public ListViewItem[] GetSelectedItems()
        {
            List<ListViewItem> objList = new List<ListViewItem>();
            lock (base.SelectedItems)
            {
                foreach (ListViewItem selectedItem in base.SelectedItems)
                    objList.Add(selectedItem);
            }
            return objList.ToArray();
        }

        /// <summary>
        /// Unknown IDs do nothing. Selection goes through base.SelectItem with the clear flag. The
        /// row is scrolled into view only while the control is Visible.
        /// </summary>
        public void SelectItem(Guid yItemID, bool yClearSelection, bool yEnsureVisible)
        {
            ListViewItem yLVI = base.GetItem(yItemID);
            if (yLVI == null)
                return;
            base.SelectItem(yClearSelection, new Guid[1] { yItemID });
            if (!this.Visible)
                return;
            base.EnsureVisible(yLVI);
        }

        /// <summary>
        /// A null row does nothing. The existing selection is cleared only when yClearSelection is
        /// true. The row is scrolled into view only while the control is Visible.
        /// </summary>
        public void SelectItem(ListViewItem yLVI, bool yClearSelection, bool yEnsureVisible)
        {
            if (yLVI == null)
                return;
            if (yClearSelection)
                base.SelectedItems.Clear();
            yLVI.Selected = true;
            if (!this.Visible)
                return;
            base.EnsureVisible(yLVI);
        }

        /// <summary>
        /// Removes the row from the selection by ID, then scrolls it into view while the control is
        /// Visible.
        /// </summary>
        public void UnSelectItem(Guid yItemID, bool yEnsureVisible)
        {
            ListViewItem yLVI = base.GetItem(yItemID);
            if (yLVI == null)
                return;
            base.SelectedItems.Remove(yLVI);
            if (!this.Visible)
                return;
            base.EnsureVisible(yLVI);
        }

        /// <summary>
        /// Plain removal by ID. Unlike PELMETRARemoveItem, it does not deselect or collapse first.
        /// </summary>
        public void RemoveItem(Guid yItemID)
        {
            ListViewItem yItem = base.GetItem(yItemID);
            if (yItem == null)
                return;
            this.Items.Remove(yItem);
        }

        /// <summary>
        /// In tree style the current selection is kept. Rows at IndentCount 0 always select
        /// themselves and their descendants. When yRecursive is false, indented rows select only
        /// themselves; when it is true, every row selects recursively. Virtual mode uses
        /// SelectedItems.Add and the SetSelectedRecursive overload that takes this control. Flat
        /// style clears the selection and then selects every row.
        /// </summary>
        public void PELMETRASelectAllItems(bool yRecursive)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new BoolTellerDelegate(this.PELMETRASelectAllItems), yRecursive);
            }
            else
            {
                using (this._uiEvents.PushPopSection())
                {
                    if (this.ListStyle == PELMETRAListViewStyle.TreeListView)
                    {
                        if (this.VirtualMode)
                        {
                            foreach (PELMETRAListViewItem yItem in this.Items)
                            {
                                if (!yRecursive && yItem.IndentCount != 0)
                                    base.SelectedItems.Add(yItem);
                                else
                                    yItem.SetSelectedRecursive(this, true);
                            }
                        }
                        else
                        {
                            foreach (PELMETRAListViewItem yItem in this.Items)
                            {
                                if (!yRecursive && yItem.IndentCount != 0)
                                    yItem.Selected = true;
                                else
                                    yItem.SetSelectedRecursive(true);
                            }
                        }
                    }
                    else
                    {
                        base.SelectedItems.Clear();
                        if (this.VirtualMode)
                        {
                            foreach (ListViewItem yItem in this.Items)
                                base.SelectedItems.Add(yItem);
                        }
                        else
                        {
                            foreach (ListViewItem yItem in this.Items)
                                yItem.Selected = true;
                        }
                    }
                }
                // Both notifications are raised after the _uiEvents section closes. They carry the
                // selection as it stands once every row has been processed.
                this.OnPELMETRAListViewItemsSelected(new PELMETRAListViewSelectedItemsEventArgs(PELMETRAListViewItemOperationType.SelectionChange, PELMETRAListViewHelpers.ToBasesEnumerable(base.SelectedItems)));
                this.OnSelectedIndexChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Switches to the UI thread if needed, clears inside a _uiEvents section, then raises
        /// SelectedIndexChanged once.
        /// </summary>
        public void PELMETRAUnselectAllItems()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.PELMETRAUnselectAllItems));
            }
            else
            {
                using (this._uiEvents.PushPopSection())
                    base.SelectedItems.Clear();
                this.OnSelectedIndexChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Deselects each given row inside a _uiEvents section, then raises SelectedIndexChanged
        /// once, however many rows changed.
        /// </summary>
        public void PELMETRAUnselectItems(IEnumerable<PELMETRAListViewItem> yItems)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new PELMETRAListView.MultiItemsDelegate(this.PELMETRAUnselectItems), yItems);
            }
            else
            {
                using (this._uiEvents.PushPopSection())
                {
                    foreach (PELMETRAListViewItem yItem in yItems)
                        yItem.Selected = false;
                }
                this.OnSelectedIndexChanged(EventArgs.Empty);
            }
        }

        public void PELMETRAUnselectItemsByID(IEnumerable<Guid> yIDs)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new PELMETRAListView.MultiItemsByIDDelegate(this.PELMETRAUnselectItemsByID), yIDs);
            }
            else
            {
                // Copies the IDs into a list once, so the sequence is enumerated a single time.
                // Only rows that are currently selected and whose ID is in the list are
                // deselected.
                List<Guid> guidList = new List<Guid>(yIDs);
                using (this._uiEvents.PushPopSection())
                {
                    foreach (PELMETRAListViewItem itemSelection in this.PELMETRAGetSelectedItems<PELMETRAListViewItem>())
                    {
                        if (guidList.Contains(itemSelection.ID))
                            itemSelection.Selected = false;
                    }
                }
                this.OnSelectedIndexChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// In a non-empty list it replaces the selection with this one row and scrolls it into
        /// view. Keyboard focus moves only when yFocus is set and the control is Enabled. An empty
        /// list only raises the selected-index-changed notification.
        /// </summary>
        public void PELMETRASelectSingleItem(ListViewItem yItem, bool yFocus)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new PELMETRAListView.SelectSingleItemDelegate(this.PELMETRASelectSingleItem), yItem, yFocus);
            }
            else
            {
                if (this.Items.Count > 0)
                {
                    ListViewItem yItem1 = yItem;
                    base.SelectedItems.Clear();
                    base.SelectItems(new ListViewItem[1] { yItem1 });
                    base.EnsureVisible(yItem1);
                    if (yFocus && this.Enabled)
                    {
                        this.Focus();
                        this.FocusedItem = yItem1;
                    }
                }
                else
                    this.OnPELMETRAListViewSelectedIndexChanged();
            }
        }

        /// <summary>
        /// The target index is clamped into 0..Count-1. Example: with 5 rows and yIndex 4,
        /// NextIndex gives Math.Min(5, 4) = 4 and stays on the last row. PreviousIndex from 0 stays
        /// at 0. An empty list raises only the notification. Enum values not listed do nothing.
        /// </summary>
        public void PELMETRASelectSingleItem(int yIndex, PELMETRAListViewSelectionMove yMoveTo, bool yFocus)
        {
            switch (yMoveTo)
            {
                case PELMETRAListViewSelectionMove.FirstIndex:
                    if (this.Items.Count > 0)
                    {
                        int index = 0;
                        this.PELMETRASelectSingleItem(this.Items[index], yFocus);
                        break;
                    }
                    this.OnPELMETRAListViewSelectedIndexChanged();
                    break;
                case PELMETRAListViewSelectionMove.PreviousIndex:
                    if (this.Items.Count > 0)
                    {
                        int index = Math.Min(Math.Max(yIndex - 1, 0), this.Items.Count - 1);
                        this.PELMETRASelectSingleItem(this.Items[index], yFocus);
                        break;
                    }
                    this.OnPELMETRAListViewSelectedIndexChanged();
                    break;
                case PELMETRAListViewSelectionMove.SameIndex:
                    if (this.Items.Count > 0)
                    {
                        int index = Math.Min(Math.Max(yIndex, 0), this.Items.Count - 1);
                        this.PELMETRASelectSingleItem(this.Items[index], yFocus);
                        break;
                    }
                    this.OnPELMETRAListViewSelectedIndexChanged();
                    break;
                case PELMETRAListViewSelectionMove.NextIndex:
                    if (this.Items.Count > 0)
                    {
                        int index = Math.Min(Math.Max(yIndex + 1, 0), this.Items.Count - 1);
                        this.PELMETRASelectSingleItem(this.Items[index], yFocus);
                        break;
                    }
                    this.OnPELMETRAListViewSelectedIndexChanged();
                    break;
                case PELMETRAListViewSelectionMove.LastIndex:
                    if (this.Items.Count > 0)
                    {
                        int index = this.Items.Count - 1;
                        this.PELMETRASelectSingleItem(this.Items[index], yFocus);
                        break;
                    }
                    this.OnPELMETRAListViewSelectedIndexChanged();
                    break;
            }
        }

        /// <summary>
        /// An empty list returns without clearing anything or raising events. Otherwise the
        /// selection is replaced by the given rows.
        /// </summary>
        public void PELMETRASelectMultiItems(IEnumerable<PELMETRAListViewItem> yItems)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new PELMETRAListView.MultiItemsDelegate(this.PELMETRASelectMultiItems), yItems);
            }
            else
            {
                if (this.Items.Count <= 0)
                    return;
                base.SelectedItems.Clear();
                foreach (PELMETRAListViewItem yItem in yItems)
                    yItem.Selected = true;
            }
        }

        /// <summary>
        /// Like PELMETRASelectMultiItems, but the IDs are turned into an array and passed to
        /// base.SelectItem.
        /// </summary>
        public void PELMETRASelectMultiItemsByID(IEnumerable<Guid> yIDs)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new PELMETRAListView.MultiItemsByIDDelegate(this.PELMETRASelectMultiItemsByID), yIDs);
            }
            else
            {
                if (this.Items.Count <= 0)
                    return;
                base.SelectedItems.Clear();
                base.SelectItem(yIDs.ToArray<Guid>());
            }
        }

        /// <summary>
        /// Switches to the UI thread if needed and selects row 0. An empty list raises only the
        /// notification.
        /// </summary>
        public void PELMETRASelectFirstItem(bool yFocus)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new BoolTellerDelegate(this.PELMETRASelectFirstItem), yFocus);
            }
            else
            {
                if (this.Items.Count > 0)
                {
                    ListViewItem yItem = this.Items[0];
                    this.PELMETRASelectSingleItem(yItem, yFocus);
                }
                else
                    this.OnPELMETRAListViewSelectedIndexChanged();
            }
        }

        /// <summary>
        /// Switches to the UI thread if needed and selects row Count-1. An empty list raises only
        /// the notification.
        /// </summary>
        public void PELMETRASelectLastItem(bool yFocus)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new BoolTellerDelegate(this.PELMETRASelectLastItem), yFocus);
            }
            else if (this.Items.Count > 0)
            {
                ListViewItem yItem = this.Items[this.Items.Count - 1];
                this.PELMETRASelectSingleItem(yItem, yFocus);
            }
            else
                this.OnPELMETRAListViewSelectedIndexChanged();
        }

        /// <summary>
        /// Collapses an expanded row and expands a collapsed one.
        /// </summary>
        public void PELMETRAToggleExpanded(PELMETRAListViewItem yItem)
        {
            if (yItem.Expanded)
                this.PELMETRACollapseOneItem(yItem);
            else
                this.PELMETRAExpandOneItem(yItem);
        }

        /// <summary>
        /// Switches to the UI thread if needed; a null row is ignored. An expanded row is collapsed
        /// and then expanded again, so it goes through a full collapse and expand cycle. A
        /// collapsed row is simply expanded.
        /// </summary>
        public void PELMETRAExpandedRefreshOneItem(PELMETRAListViewItem yItem)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new PELMETRAListView.PELMETRAListViewItemGetterDelegate(this.PELMETRAExpandedRefreshOneItem), yItem);
            }
            else
            {
                if (yItem == null)
                    return;
                if (yItem.Expanded)
                    this.PELMETRACollapseOneItem(yItem);
                this.PELMETRAExpandOneItem(yItem);
            }
        }
    }
}
