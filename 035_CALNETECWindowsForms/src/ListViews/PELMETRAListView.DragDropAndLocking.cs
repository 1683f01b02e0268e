/*
 * Adds to the list view its explicit IE2KListViewBase members, navigation between items of one
 * indent level, drag-over feedback with delayed auto-expand, column and subitem helpers, and three
 * nested counters that batch drawing, selection and expand state. Drag events drive the feedback:
 * OnDragEnter and OnDragOver find the item under the mouse and either select it (Select mode,
 * after saving the selection from before the drag) or recolour it (Hover mode), and OnDragLeave
 * and OnDragDrop undo this. The fields _lastDragOverItem, _lastDragOverItemColor,
 * _alSelectedListViewItemsBeforeDrag, _focusedItemBeforeDrag, _dragDropHoveredItem and
 * _lastDragOverExpandedItem carry that state between events. Each nested stack acts only on its
 * first push and on the pop that brings its count back to 0, and PushPopSection wraps one push and
 * one pop in a using block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.TreeViews;
using Font = System.Drawing.Font;

namespace CALNETEC.Windows.Forms.ListViews
{
    public partial class PELMETRAListView : ListViewEx, IE2KGUILayoutSetAwareControl, IE2KListViewBase
    {
        #region Interface IE2KListViewBase

        /// <summary>
        /// Each IE2KListViewBase member forwards to the class's own member of the same name, so
        /// callers holding only the interface get the same behaviour.
        /// </summary>
        bool IE2KListViewBase.MultiSelect
        {
            get { return MultiSelect; }
            set { MultiSelect = value; }
        }

        bool IE2KListViewBase.ContainsItem(Guid yItemID)
        {
            return ContainsItem(yItemID);
        }

        ListViewItem IE2KListViewBase.GetItem(Guid yItemID)
        {
            return GetItem(yItemID);
        }

        void IE2KListViewBase.PELMETRARefreshList(string yReason)
        {
            PELMETRARefreshList(yReason);
        }

        /// <summary>
        /// Both properties return this instance, giving interface holders the control and the
        /// concrete list view without a cast.
        /// </summary>
        Control IE2KListViewBase.MeAsControl
        {
            get { return this; }
        }

        PELMETRAListView IE2KListViewBase.MeAsPELMETRAListView
        {
            get { return this; }
        }

        #endregion

        #region Declarations

        /// <summary>
        /// Public and static, so one value is shared by every instance and any code may change it.
        /// </summary>
        public static int SMALL_ICON_WIDTH = 16;

        #endregion

        /// <summary>
        /// Scans only the indexes below yIndex for a childless item on the same indent level, so
        /// the item at yIndex is never returned itself. A call from another thread is marshalled to
        /// the UI thread through Invoke with GetIndexDelegate and blocks until it returns. Example:
        /// indents [0,1,1,1] with items 1 to 3 childless give 1 for yIndex 3 and -1 for yIndex 1.
        /// </summary>
        public int GetFirstIndexWithSameIndentLevel(int yIndex) {
            if (InvokeRequired)
                return (int)Invoke(new GetIndexDelegate(GetFirstIndexWithSameIndentLevel), yIndex);

            // In tree style, an index is returned only for a PELMETRAListViewItem; -1 means no
            // other item on the same level. In flat style, or for another item type, the plain
            // index is returned.
            if (ListStyle == PELMETRAListViewStyle.TreeListView) {
                var currentItem = Items[yIndex] as PELMETRAListViewItem;
                if (currentItem != null) {
                    for (var i = 0; i < yIndex; i++) {
                        var itemToNavigate = Items[i] as PELMETRAListViewItem;
                        if (itemToNavigate != null && CanNavigateWithSameIntentLevel(currentItem, itemToNavigate))
                            return i;
                    }
                    return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Walks backwards from yIndex - 1 and returns the nearest match. Outside tree style, or
        /// when the item is not a PELMETRAListViewItem, it simply steps to yIndex - 1, giving -1 at
        /// index 0.
        /// </summary>
        public int GetPreviousIndexWithSameIndentLevel(int yIndex) {
            if (InvokeRequired)
                return (int)Invoke(new GetIndexDelegate(GetPreviousIndexWithSameIndentLevel), yIndex);
            if (ListStyle == PELMETRAListViewStyle.TreeListView) {
                var currentItem = Items[yIndex] as PELMETRAListViewItem;
                if (currentItem != null) {
                    for (var i = yIndex - 1; i >= 0; i--) {
                        var itemToNavigate = Items[i] as PELMETRAListViewItem;
                        if (itemToNavigate != null && CanNavigateWithSameIntentLevel(currentItem, itemToNavigate)) {
                            return i;
                        }
                    }

                    return -1;
                }
            }
            return yIndex > 0 ? yIndex - 1 : -1;
        }

        /// <summary>
        /// Mirrors the previous method: scans forward from yIndex + 1 up to ItemCount - 1 and
        /// returns -1 when no childless item on the same indent follows.
        /// </summary>
        public int GetNextIndexWithSameIndentLevel(int yIndex) {
            if (InvokeRequired)
                return (int)Invoke(new GetIndexDelegate(GetNextIndexWithSameIndentLevel), yIndex);
            if (ListStyle == PELMETRAListViewStyle.TreeListView) {
                var currentItem = Items[yIndex] as PELMETRAListViewItem;
                if (currentItem != null) {
                    for (var i = yIndex + 1; i < this.ItemCount; i++) {
                        var itemToNavigate = Items[i] as PELMETRAListViewItem;
                        if (itemToNavigate != null && CanNavigateWithSameIntentLevel(currentItem, itemToNavigate)) {
                            return i;
                        }
                    }

                    return -1;
                }
            }

            // Flat case: with 5 items, yIndex 3 gives 4 and yIndex 4 gives -1.
            return yIndex < ItemCount - 1 ? yIndex + 1 : -1;
        }

        /// <summary>
        /// Scans from the end down to yIndex + 1, so the first hit is the last matching index.
        /// Outside tree style it returns ItemCount - 1, which is -1 for an empty list.
        /// </summary>
        public int GetLastIndexWithSameIndentLevel(int yIndex) {
            if (InvokeRequired)
                return (int)Invoke(new GetIndexDelegate(GetLastIndexWithSameIndentLevel), yIndex);
            if (ListStyle == PELMETRAListViewStyle.TreeListView) {
                var currentItem = Items[yIndex] as PELMETRAListViewItem;
                if (currentItem != null) {
                    for (var i = this.ItemCount - 1; i > yIndex; i--) {
                        var itemToNavigate = Items[i] as PELMETRAListViewItem;
                        if (itemToNavigate != null && CanNavigateWithSameIntentLevel(currentItem, itemToNavigate)) {
                            return i;
                        }
                    }
                    return -1;
                }
            }
            
            return this.ItemCount - 1;
        }
        /// <summary>
        /// Only an item with the same IndentCount and no children counts as a target; an item on
        /// that level with children (ItemsCount &gt; 0) is skipped, so navigation moves between
        /// leaves of one level.
        /// </summary>
        private bool CanNavigateWithSameIntentLevel(PELMETRAListViewItem yCurrent, PELMETRAListViewItem yItemToNavigate)
        {
            if (yCurrent.IndentCount == yItemToNavigate.IndentCount && yItemToNavigate.ItemsCount == 0)
            {
                return true;
            }
            return false;
        }
   

        #region Drag and Drop

        #region Drag ListViewItem (aus eigener GUI - einfach)

        /// <summary>
        /// Checkt und setzt die Autoselect für den DragDrop auf das der Maus naheliegendste Node/ListViewItem.
        /// PELMETRAListViewItem.DragDropAutoHighLightItem muss mit this.DragDropAutoHoverItem = true gesetzt werden
        /// </summary>
        public void PELMETRADragDropHandleHighLight()
        {
            // Control.MousePosition is in screen coordinates; the result is null when the pointer
            // is over no item.
            ListViewItem item = GetItemAtScreenCoordinates(Control.MousePosition.X, Control.MousePosition.Y);
            // The cast throws if the list holds an item that is not a PELMETRAListViewItem.
            DragDropHandleHighLight((PELMETRAListViewItem) item);
        }

        /// <summary>
        /// Setzt die Autoselect- bzw. Autofocus-Highlight für den Node/ListViewItem zurück auf die Ausgangsfarben.
        /// PELMETRAListViewItem.DragDropAutoHighLightItem muss mit this.DragDropAutoHoverItem = true gesetzt werden
        /// </summary>
        public void PELMETRADragDropResetHighLight(bool yRestoreSelection)
        {
            // Select mode: the pre-drag selection is either restored or discarded; discarding also
            // forgets the saved list, so the next drag saves a fresh one.
            if (DragDropHoverMode == PELMETRAListViewDragDropHoverMode.Select) {
                if (yRestoreSelection) {
                    DragDropRestoreSelection();
                }
                else {
                    _lastDragOverItem = null;
                    _alSelectedListViewItemsBeforeDrag = null;
                }
                _dragDropHoveredItem = null;
            }
            else if (DragDropHoverMode == PELMETRAListViewDragDropHoverMode.Hover) {
                // Hover mode: without a restore, the last hovered item is selected, passing
                // DragDropAutoFocus. The call with null then puts back that item's saved colours
                // and clears the hovered item.
                if (!yRestoreSelection && DragDropHoveredItem != null) {
                    PELMETRASetItemSelected(DragDropHoveredItem, DragDropAutoFocus);
                }
                DragDropHandleHighLight(null);
            }
        }

        /// <summary>
        /// Applies drag-over feedback for yItem according to DragDropHoverMode; a mode other than
        /// Select or Hover does nothing.
        /// </summary>
        private void DragDropHandleHighLight(PELMETRAListViewItem yItem)
        {
            if (DragDropHoverMode == PELMETRAListViewDragDropHoverMode.Select) {
                if (!Focused && DragDropAutoFocus) {
                    Focus();
                }
                // In Select mode yItem only decides whether anything happens; the item actually
                // selected and stored is the one PELMETRASelectMouseOverItem returns.
                if (yItem != null) {
                    // Saved before PELMETRASelectMouseOverItem changes the selection, so the
                    // selection from before the drag can be restored later.
                    DragDropSaveCurrentSelection();
                    _dragDropHoveredItem = PELMETRASelectMouseOverItem(true);
                    // Only items with children are queued for expansion.
                    if (_dragDropHoveredItem != null && DragDropAutoExpand && _dragDropHoveredItem.ItemsCount > 0) {
                        PELMETRAStartDelayedExpand(_dragDropHoveredItem);
                    }
                }
            }
            else if (DragDropHoverMode == PELMETRAListViewDragDropHoverMode.Hover) {
                if (!Focused && DragDropAutoFocus) {
                    Focus();
                }
                // Colours change only when the hovered item changes, so repeated DragOver events
                // over one item keep its saved colours intact. Example: moving from A to B
                // restores A to its saved pair, saves B's pair, paints B with
                // DragDropHoverItemColor and scrolls B into view.
                if (yItem != _lastDragOverItem) {
                    if (_lastDragOverItem != null) {
                        _lastDragOverItem.SetBackColor(_lastDragOverItemColor.BackColor);
                        _lastDragOverItem.SetForeColor(_lastDragOverItemColor.ForeColor);
                    }
                    _lastDragOverItem = yItem;
                    if (yItem != null) {
                        _lastDragOverItemColor = new PELMETRAColorPair(yItem.ForeColor, yItem.BackColor);
                        yItem.SetPELMETRAColor(DragDropHoverItemColor);
                        EnsureVisible(yItem);
                    }
                    else
                        _lastDragOverItemColor = PELMETRAColorPair.Empty;
                }
                // Set on every call, so it tracks the current item even when no colours were
                // touched.
                _dragDropHoveredItem = yItem;
                // Called on every DragOver; PELMETRAStartDelayedExpand restarts its timer only for
                // a new item, so hovering over one item keeps a single countdown running.
                if (_dragDropHoveredItem != null && DragDropAutoExpand && _dragDropHoveredItem.ItemsCount > 0) {
                    PELMETRAStartDelayedExpand(_dragDropHoveredItem);
                }
            }
        }

        #endregion



        /// <summary>
        /// Snapshots focus and selection only while the saved values are null, so the many calls
        /// during one drag keep the state from before the first hover. The using block pops the
        /// _uiEvents section even if the copy throws.
        /// </summary>
        private void DragDropSaveCurrentSelection()
        {
            // ******** SelectedIndexChanged schlåg (bei TreeForm.LastSelectedListView bzw. bei LvxPropertyDetails.LastSelectedListView) uU rein, wenns ohne ReloadPropertyDetails() angewählt war
            using (_uiEvents.PushPopSection()) {
                if (_focusedItemBeforeDrag == null)
                    _focusedItemBeforeDrag = FocusedItem;
                if (_alSelectedListViewItemsBeforeDrag == null) 
                {
                    if (IsDiagnosticList == false)
                        E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViews", "DragDropSaveCurrentSelection: {0}", SelectedItems.Count);
                    
                    // Copies SelectedItems into a new ArrayList, since the live collection changes
                    // as hovering selects other items.
                    _alSelectedListViewItemsBeforeDrag = new ArrayList(this.SelectedItems);
                }
            }
        }

        /// <summary>
        /// Puts back the selection saved by DragDropSaveCurrentSelection, then the saved focused
        /// item, and clears both saved values so the next drag starts fresh. With nothing saved it
        /// only restores focus, if any was saved, and clears.
        /// </summary>
        private void DragDropRestoreSelection()
        {
            bool ePopDone = true;
            try
            {
                _uiEvents.PushDisable();
                if (_alSelectedListViewItemsBeforeDrag != null)
                {

                    if (IsDiagnosticList == false)
                        E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViews", "DragDropRestoreSelection: {0}", _alSelectedListViewItemsBeforeDrag.Count);
                    
                    // Clearing first removes the items selected while hovering.
                    this.SelectedItems.Clear();
                    for (int i = 0; i < _alSelectedListViewItemsBeforeDrag.Count; i++)
                    {
                        ListViewItem lvi = _alSelectedListViewItemsBeforeDrag[i] as ListViewItem;
                        // _uiEvents is popped just before the last Add, so only that final
                        // selection change happens outside the disabled section; ePopDone = false
                        // stops the finally block from popping a second time. For 3 saved items,
                        // adds 0 and 1 run disabled and add 2 runs after the pop.
                        if (i == _alSelectedListViewItemsBeforeDrag.Count - 1)
                        {
                            _uiEvents.PopDisable();
                            ePopDone = false;
                        }
                        this.SelectedItems.Add(lvi);
                    }
                }
            }
            finally
            {
                // Pops here when the loop never reached its last item: nothing saved, an empty
                // saved list, or an exception before the last item.
                if (ePopDone)
                {
                    _uiEvents.PopDisable();
                }
                
            }
            if (_focusedItemBeforeDrag != null)
                _focusedItemBeforeDrag.Focused = true;
            _alSelectedListViewItemsBeforeDrag = null;
            
            _focusedItemBeforeDrag = null;
        }





        #region Drop ListViewItem (in und von eigener GUI und für explorer)
        /// <summary>
        /// Expands yItem during a drag in tree style only: at once when DragDropAutoExpandDelay is
        /// 0, otherwise from timerDragging_Tick once the timer, with that delay as its interval,
        /// fires.
        /// </summary>
        public void PELMETRAStartDelayedExpand(PELMETRAListViewItem yItem)
        {
            if (yItem != null && this.ListStyle == PELMETRAListViewStyle.TreeListView) {
                if (DragDropAutoExpandDelay == 0)
                    yItem.SetExpandedAndShow(true);
                else
                {
                    // The timer restarts only for a new item. Example: with delay 500, repeated
                    // calls for A keep one countdown; a call for B stops it and starts 500 anew
                    // with B as the target.
                    if (yItem != _lastDragOverExpandedItem) {

                        _lastDragOverExpandedItem = yItem;
                        timerDragging.Interval = DragDropAutoExpandDelay;
                        timerDragging.Stop();
                        timerDragging.Start();

                    }
                }
            }
            // Stored in every case, including null and flat style; a null here leaves the pending
            // tick nothing to expand.
            _lastDragOverExpandedItem = yItem;
        }

        /// <summary>
        /// Stops the timer first so it fires once per start, expands the item last recorded by
        /// PELMETRAStartDelayedExpand, then clears it so a stray tick does nothing.
        /// </summary>
        private void timerDragging_Tick(object sender, EventArgs e)
        {
            timerDragging.Stop();
            if (_lastDragOverExpandedItem != null)
                _lastDragOverExpandedItem.SetExpandedAndShow(true);
            _lastDragOverExpandedItem = null;
        }
        #endregion
        #endregion


        #region Methods

        /// <summary>
        /// Highlighting runs before base.OnDragEnter raises DragEnter, so its handlers already see
        /// the hovered item state.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs e)
        {
           if (_dragDropAutoHoverItem)
                PELMETRADragDropHandleHighLight();
            base.OnDragEnter(e);
        
        }

        /// <summary>
        /// Runs on each DragOver, which keeps the highlight following the mouse.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
           if (_dragDropAutoHoverItem)
                PELMETRADragDropHandleHighLight();
            base.OnDragOver(e);
        }

        /// <summary>
        /// Leaving the control undoes the drag feedback and, in Select mode, restores the pre-drag
        /// selection.
        /// </summary>
        protected override void OnDragLeave(EventArgs e)
        {
            if (_dragDropAutoHoverItem)
                PELMETRADragDropResetHighLight(true);
        
            base.OnDragLeave(e);
        }

        /// <summary>
        /// The reset runs before base.OnDragDrop raises DragDrop, so drop handlers see the pre-drag
        /// selection (Select mode) or original colours (Hover mode), and _dragDropHoveredItem is
        /// already null.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            if (_dragDropAutoHoverItem) {
                PELMETRADragDropResetHighLight(true);
            }
            base.OnDragDrop(drgevent);
        }


        /// <summary>
        /// x and y are screen coordinates; returns null where no item lies under the point.
        /// </summary>
        public ListViewItem GetItemAtScreenCoordinates(int x, int y)
        {
            Point pt = this.PointToClient(new Point(x, y));

            return this.GetItemAt(pt.X, pt.Y);
        }

        /// <summary>
        /// Columns with Width 0 count as hidden and are left out unless yIncludeHidden is set.
        /// Names come in Columns order, not display order.
        /// </summary>
        public static string[] GetColumnHeaderNames(ListView yListView, bool yIncludeHidden)
        {
            List<string> alListColumns = new List<string>();
            foreach (ColumnHeader columnHeader in yListView.Columns)
            {
                if (yIncludeHidden || columnHeader.Width > 0)
                {
                    alListColumns.Add(columnHeader.Text);
                }
            }
            return alListColumns.ToArray();
        }

        /// <summary>
        /// Returns the text of every subitem of the item at yIndex, hidden columns included, so its
        /// length follows SubItems and not Columns.
        /// </summary>
        public static string[] GetListViewSubItems(ListViewEx yListViewEx, int yIndex)
        {
            List<string> alSubItems = new List<string>();
            foreach (ListViewItem.ListViewSubItem subItem in yListViewEx.Items[yIndex].SubItems)
            {
                alSubItems.Add(subItem.Text);
            }
            return alSubItems.ToArray();
        }

        /// <summary>
        /// Leaves out hidden columns.
        /// </summary>
        public static string[] GetListViewSubItems(ListViewEx yListViewEx, ListViewItem yListViewItem)
        {
            return GetListViewSubItems(yListViewEx, yListViewItem, false);
        }

        /// <summary>
        /// Pairs each column with the subitem of the same index and keeps its text where the column
        /// is visible or yIncludeHidden is set; the item needs at least as many subitems as the
        /// list has columns, or SubItems[i] throws. Example: widths [80,0,60] give the texts of
        /// subitems 0 and 2.
        /// </summary>
        public static string[] GetListViewSubItems(ListViewEx yListViewEx, ListViewItem yListViewItem, bool yIncludeHidden)
        {
            List<string> alSubItems = new List<string>();
            for (int i = 0; i < yListViewEx.Columns.Count; i++)
            {
                ListViewItem.ListViewSubItem subItem = yListViewItem.SubItems[i];
                if (yIncludeHidden || yListViewEx.Columns[i].Width > 0)
                {
                    alSubItems.Add(subItem.Text);
                }
            }
            return alSubItems.ToArray();
        }
        /// <summary>
        /// Marshals to the UI thread if needed, then refreshes every item's colour inside a
        /// _uiUpdating section, which the using block pops when it ends.
        /// </summary>
        public void RefreshAllItemsColor()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(RefreshAllItemsColor));
            }
            else
            {
                using (_uiUpdating.PushPopSection())
                {
                    // The foreach cast throws if the list holds an item that is not a
                    // PELMETRAListViewItem.
                    foreach (PELMETRAListViewItem item in Items)
                    {
                       item.RefreshColor();
                        
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the item's values from PELMETRAColumnHeaders, then its image and font; it
        /// does not marshal, so the caller must already be on the UI thread.
        /// </summary>
        public void RefreshItem(PELMETRAListViewItem yItem)
        {
            yItem.RefreshEffective(PELMETRAColumnHeaders, false);
            this.RefreshItemImageAndFont(yItem);
            yItem.BackColor = yItem.BackColor;
        }

        public void PELMETRAStartLabelEditFirstSelectedItem()
        {
            // Checked first because ListViewItem.BeginEdit throws when LabelEdit is false; with no
            // selected item nothing happens.
            if (LabelEdit)
            {
                var item = this.PELMETRAGetFirstSelectedListViewItem<PELMETRAListViewItem>();
                if (item != null)
                {
                    item.BeginEdit();
                }
            }
        }

        public void PELMETRASetColumnBackColor(string yColumnName, Color yColor)
        {
            // A true result from InvokeOnlyIfRequired ends this call here; the lambda re-enters
            // this method.
            if (this.InvokeOnlyIfRequired(() => PELMETRASetColumnBackColor(yColumnName, yColor)))
                return;

            // If the lookup gives null, no colour changes.
            var col = PELMETRAColumnHeaders[yColumnName];
            if (col != null)
            {
                // ColumnHeaderEffective.Index gives the column's position in Columns, which the
                // index overload expects.
                var columnIndex = col.ColumnHeaderEffective.Index;
                PELMETRASetColumnBackColor(columnIndex, yColor);
            }
        }

        public void PELMETRASetColumnBackColor(int yColumnIndex, Color yColor)
        {
            if (this.InvokeOnlyIfRequired(() => PELMETRASetColumnBackColor(yColumnIndex, yColor)))
                return;
            foreach (var item in PELMETRAGetItems(0)) {
                // Needed for subitem colours to show: while UseItemStyleForSubItems is true,
                // subitems are drawn with the item's own style.
                item.UseItemStyleForSubItems = false;
                // Indexes SubItems by the column's index in the list view's Columns, which stays
                // the same when the user moves the column on screen.
                item.SubItems[yColumnIndex].BackColor = yColor;
            }
        }

        public void PELMETRAResetAllColumnsBackColor(Color? yColor = null)
        {
            if (this.InvokeOnlyIfRequired(() => PELMETRAResetAllColumnsBackColor(yColor)))
                return;

            // Without an argument, items take the list view's own BackColor.
            var color = yColor.HasValue ? yColor.Value : this.BackColor;
            foreach (var item in PELMETRAGetItems(0)) {
                item.SetBackColor(color);
            }
        }


        private delegate void ShowSortArrowDelegateByName(string yColumnName, SortOrder ySortOrder, bool yClear);

        /// <summary>
        /// Signature the four navigation methods use to marshal themselves through Invoke.
        /// </summary>
        private delegate int GetIndexDelegate(int yIndex);


        #region Getter

        private delegate void MultiItemsDelegate(IEnumerable<PELMETRAListViewItem> yItems);
        private delegate void MultiItemsByIDDelegate(IEnumerable<Guid> yIDs);

        private delegate void PELMETRAListViewItemGetterDelegate(PELMETRAListViewItem yItem);
        private delegate void PELMETRAListViewItemsGetterDelegate(IEnumerable<PELMETRAListViewItemBase> yItems);
        private delegate void PELMETRAListViewItemIDsGetterDelegate(IEnumerable<Guid> yItemIDs);

        #endregion

        #region Selection and Assignment

        private delegate void SelectSingleItemDelegate(ListViewItem yItem, bool yFocus);

        #endregion




        #region Lock stuff

        /// <summary>
        /// Nesting counter around BeginUpdate and EndUpdate: only the first push freezes drawing
        /// and shows the AppStarting cursor, and only the pop that brings the count back to 0 ends
        /// the update and restores the default cursor. Example: push, push, pop, pop calls
        /// BeginUpdate once and EndUpdate once. Enabled is true only at count 0, and both calls do
        /// nothing once the list view is disposed or disposing.
        /// </summary>
        [Serializable]
        public class UpdatingStack
        {
            private int _count;
            private ListView _listView;
            public UpdatingStack(ListView yListView)
            {
                _listView = yListView;
            }
            public bool Enabled
            {
                get
                {
                    lock (this)
                    {
                        return _count == 0;
                    }
                }
            }

            public void PushDisable()
            {
                if (_listView.IsDisposed || _listView.Disposing)
                    return;

                lock (this)
                {
                    if (_count == 0 && _listView != null)
                    {
                        _listView.Cursor = Cursors.AppStarting;
                        _listView.BeginUpdate();
                    }
                    _count++;
                }
            }
            public void PopDisable()
            {
                if (_listView.IsDisposed || _listView.Disposing)
                    return;

                lock (this)
                {
                    // The count never goes below 0.
                    if (_count > 0)
                        _count--;
                    if (_count == 0 && _listView != null)
                    {
                        _listView.EndUpdate();
                        // A failure while resetting the cursor is swallowed, so it cannot escape
                        // after EndUpdate has already run.
                        try
                        {
                            _listView.Cursor = Cursors.Default;
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }

            /// <summary>
            /// Returns a section for a using block: it pushes when created and pops once when
            /// disposed.
            /// </summary>
            public IDisposable PushPopSection() {
                return new UpdatingStackPushPopSection(this);
            }

            private class UpdatingStackPushPopSection : IDisposable {
                private UpdatingStack _updatingStack;
                private bool _popped;

                public UpdatingStackPushPopSection(UpdatingStack yUpdatingStack) {
                    _updatingStack = yUpdatingStack;
                    _updatingStack.PushDisable(); 
                }

                ~UpdatingStackPushPopSection()
                {
                    Dispose(false);
                }

                protected virtual void Dispose(bool yInDispose)
                {
                    lock (this) {
                        // _popped guarantees a single pop; the finaliser does not pop, as it
                        // must not touch the list view.
                        if (yInDispose && !_popped) {
                            _updatingStack.PopDisable();
                            _popped = true;
                        }
                    }
                }
                public void Dispose() {
                    Dispose(true);
                }
            }
        }

        /// <summary>
        /// Saves the selection as item IDs on the first push and rebuilds it on the last pop, so it
        /// survives code that clears or replaces items inside the section. IDs whose items no
        /// longer exist are dropped. Example: IDs {A, B} saved and B removed meanwhile, so the pop
        /// selects only A.
        /// </summary>
        [Serializable]
        public class SelectionStack
        {
            private int _count;
            private PELMETRAListView _listView;

            /// <summary>
            /// Each call builds its own SelectionStack, so nested static sections share no count;
            /// each snapshots on entry and restores on exit, the inner one first.
            /// </summary>
            public static IDisposable PushPopSection(PELMETRAListView yListView) {
                return new SelectionStackPushPopSection(new SelectionStack(yListView));
            }

            private List<Guid> _selectedIDs = new List<Guid>();

            public SelectionStack(PELMETRAListView yListView)
            {
                _listView = yListView;
            }
            public bool Enabled
            {
                get
                {
                    lock (this)
                    {
                        return _count == 0;
                    }
                }
            }

            public void PushDisable()
            {
                if (_listView.IsDisposed || _listView.Disposing)
                    return;

                lock (this)
                {
                    if (_count == 0 && _listView != null)
                    {
                        // A new list is built from the IDs, so later selection changes do not
                        // alter the snapshot.
                        _selectedIDs = new List<Guid>(_listView.PELMETRAGetSelectedItemIDs());
                    }
                    _count++;
                }
            }
            public void PopDisable()
            {
                if (_listView.IsDisposed || _listView.Disposing)
                    return;

                lock (this) {
                    if (_count > 0)
                        _count--;
                    if (_count == 0 && _listView != null) {
                        // Clears first so items selected inside the section are dropped.
                        _listView.SelectedItems.Clear();
                        foreach (Guid loopID in _selectedIDs) {
                            ListViewItem item = _listView.GetItem(loopID);
                            if (item != null) {
                                _listView.SelectedItems.Add(item);
                            }
                        }

                    }
                }
            }

            public IDisposable PushPopSection() {
                return new SelectionStackPushPopSection(this);
            }

            /// <summary>
            /// Works like the UpdatingStack section: the constructor pushes and only an explicit
            /// Dispose pops, at most once.
            /// </summary>
            private class SelectionStackPushPopSection : IDisposable
            {
                private SelectionStack _selectionStack;
                private bool _popped;

                public SelectionStackPushPopSection(SelectionStack ySelectionStack)
                {
                    _selectionStack = ySelectionStack;
                    _selectionStack.PushDisable();
                }

                ~SelectionStackPushPopSection()
                {
                    Dispose(false);
                }

                protected virtual void Dispose(bool yInDispose)
                {
                    lock (this)
                    {
                        if (yInDispose && !_popped)
                        {
                            _selectionStack.PopDisable();
                            _popped = true;
                        }
                    }
                }
                public void Dispose()
                {
                    Dispose(true);
                }
            }
        }

        /// <summary>
        /// Records which items are expanded on the first push and, on the last pop, sets top-level
        /// items back to that state, then redisplays the expanded state of all items.
        /// </summary>
        [Serializable]
        public class ExpandStateStack
        {
            private int _count;
            private PELMETRAListView _listView;

            /// <summary>
            /// Builds a fresh stack per call, as SelectionStack does.
            /// </summary>
            public static IDisposable PushPopSection(PELMETRAListView yListView)
            {
                return new ExpandStateStackPushPopSection(new ExpandStateStack(yListView));
            }

            private HashtableEx<Guid, bool> _htxExpandStateByID = new HashtableEx<Guid, bool>();

            public ExpandStateStack(PELMETRAListView yListView)
            {
                _listView = yListView;
            }

            public bool Enabled
            {
                get
                {
                    lock (this)
                    {
                        return _count == 0;
                    }
                }
            }

            public void PushDisable()
            {
                if (_listView.IsDisposed || _listView.Disposing)
                    return;

                lock (this)
                {
                    //was it 0?
                    if (_count == 0 && _listView != null)
                    {
                        // Only expanded items are stored, each as true.
                        foreach (PELMETRAListViewItem item in _listView.PELMETRAGetItemsRecursive())
                        {
                            if (item.Expanded)
                            {
                                _htxExpandStateByID[item.ID] = true;
                            }
                        }
                    }
                    _count++;
                }
            }
            public void PopDisable()
            {
                if (_listView.IsDisposed || _listView.Disposing)
                    return;

                lock (this)
                {
                    if (_count > 0)
                        _count--;
                    //was it 1?
                    if (_count == 0 && _listView != null)
                    {
                        foreach (PELMETRAListViewItem item in _listView.PELMETRAGetItems(0))
                        {
                            bool eExpanded = _htxExpandStateByID[item.ID, false];
                            // Only top-level items are set here; deeper levels are left to
                            // PELMETRAShowAllItemsExpandedState.
                            if (item.IndentCount == 0 && item.Expanded != eExpanded)
                            {
                                // SetExpandedSimple is called only when the state differs, so
                                // unchanged items are left alone.
                                item.SetExpandedSimple(eExpanded);
                            }
                        }
                    }

                    // Runs on every pop, not only the last, and also when the count was already 0.
                    _listView.PELMETRAShowAllItemsExpandedState();
                }
            }
            public IDisposable PushPopSection()
            {
                return new ExpandStateStackPushPopSection(this);
            }

            private class ExpandStateStackPushPopSection : IDisposable
            {
                private ExpandStateStack _expandStateStack;
                private bool _popped;

                public ExpandStateStackPushPopSection(ExpandStateStack yExpandStateStack)
                {
                    _expandStateStack = yExpandStateStack;
                    _expandStateStack.PushDisable();
                }

                ~ExpandStateStackPushPopSection()
                {
                    Dispose(false);
                }

                protected virtual void Dispose(bool yInDispose)
                {
                    lock (this)
                    {
                        if (yInDispose && !_popped)
                        {
                            _expandStateStack.PopDisable();
                            _popped = true;
                        }
                    }
                }
                public void Dispose()
                {
                    Dispose(true);
                }
            }
        }

        #endregion 


        #region Indent
        private delegate void SetAllItemsCheckStateDelegate(CheckState yCheckState);
        private delegate void SetItemCheckStateDelegate(PELMETRAListViewItem yItem, CheckState yCheckState, bool ySuppressChangedEvent = false);
        #endregion // Indent

        #region Expand/Collapse
        private delegate void RefreshListDelegate(string yReason, PELMETRAListViewRefreshListEventArgs e);
        private delegate void ExpandAllItemsDelegate(bool yExpanded, int yRecurseUntilIndentCount);
        private delegate void ExpandSelectedItemsDelegate(bool yFull);
        private delegate void RemoveItemSelectXXByID(Guid yID, bool yFocus);
        #endregion //  Expand/Collapse


        private delegate PELMETRAListViewItem GetListViewItemByIndexDelegate(PELMETRAListViewItem LVI);
        private delegate Guid GetItemIDByItem(PELMETRAListViewItem yLVI);

        private delegate void ShowSortArrowDelegateByIndex(int yColumnIndex, SortOrder ySortOrder, bool yClear);
        private delegate PELMETRAListViewItemBase PELMETRAListViewItemTellerDelegate(PELMETRAListViewItemBase yItem);

        #endregion
    }



}
