/*
 * Adds tree-style expand and collapse, hover feedback, type-ahead search, header tooltips and
 * empty-list text to the list view by overriding its mouse, keyboard, resize, column and
 * window-message handling. Header activity seen in WndProc starts a 250 ms timer. Its tick works
 * out which column the mouse is over and, only when that changes, builds and shows the header
 * tooltip; leaving the control or the non-client area hides it. Resizing and column width or order
 * changes feed back into PELMETRAColumnHeaders, and checks of _uiEvents.Enabled hold back these
 * reactions and the selection events. Public helpers search rows, move the single selected item,
 * stretch a column to fill the width and find items at the same indent, marshalling to the UI
 * thread where the code checks InvokeRequired.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

using CALNETEC.Common.Exceptions;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.ListViews
{
    public partial class PELMETRAListView : ListViewEx, IE2KGUILayoutSetAwareControl, IE2KListViewBase
    {
        /// <summary>
        /// Each move runs three independent passes before the base handler. The first logs the item
        /// under the pointer for debugging. The second, in tree style only, hot-tracks the
        /// expand/collapse glyph. The third gives hand-cursor feedback over mouse-over image
        /// columns. The base runs last, after state images and cursor have been updated.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Logging is skipped for the diagnostic list itself and happens only while the debug
            // class is active.
            if (!IsDiagnosticList && E2KGUIManager.DebugLog.Classes.IsActive("PELMETRAListViews"))
            {
                PELMETRAListViewItem tDebugItem = GetItemAt<PELMETRAListViewItem>(e.X, e.Y);
                if (tDebugItem != null)
                {
                    string tNewDebugMessage = string.Format("Index: {0} Indent: {1} ID: {2}",
                        tDebugItem.Index, tDebugItem.IndentCount, tDebugItem.ID);
                    // Only a changed message is written, so moving around inside one item logs a
                    // single line; the cache is then set to the current text either way.
                    if (tNewDebugMessage != _lastMouseMoveDebugMessage)
                    {
                        E2KGUIManager.DebugLog.AddLine("PELMETRAListViews", tNewDebugMessage);
                    }
                    _lastMouseMoveDebugMessage = tNewDebugMessage;
                }
            }

            // handle expanding and collapsing nodes
            if (ListStyle == PELMETRAListViewStyle.TreeListView)
            {
                PELMETRAListViewItem tItem = GetItemAt(e.X, e.Y) as PELMETRAListViewItem;
                if (tItem != null && tItem.HasItems)
                {
                    // The glyph occupies the last icon-wide slot before the item's indent ends.
                    // With SMALL_ICON_WIDTH 16 and IndentCount 1, tStateWidth is 4 + 2 * 16 = 36,
                    // so X from 21 to 35 shows the hot image, because both bounds are exclusive.
                    int tStateWidth = 4 + (tItem.IndentCount + 1) * SMALL_ICON_WIDTH;
                    if (e.X > tStateWidth - SMALL_ICON_WIDTH && e.X < tStateWidth)
                    {
                        if (tItem.Expanded)
                        {
                            SafeSetStateImageIndex(tItem, (int)TV_STATEIMAGE.HOT_EXPANDED);
                        }
                        else
                        {
                            SafeSetStateImageIndex(tItem, (int)TV_STATEIMAGE.HOT_COLLAPSED);
                        }
                    }
                    else
                    {
                        if (tItem.Expanded)
                        {
                            SafeSetStateImageIndex(tItem, (int)TV_STATEIMAGE.EXPANDED);
                        }
                        else
                        {
                            SafeSetStateImageIndex(tItem, (int)TV_STATEIMAGE.COLLAPSED);
                        }
                    }

                    // Only virtual mode repaints the row here after the state image assignment; in
                    // normal mode the assignment alone is relied on.
                    if (VirtualMode)
                    {
                        RedrawItems(tItem.Index, tItem.Index, false);
                    }
                }

                // The previously hovered item gets its plain glyph back once the pointer has moved
                // to another item or to empty space. The ListView check skips an item that no
                // longer belongs to this list. Childless items are reset to NONE.
                if (_lastOverItem != null && _lastOverItem.ListView == this && _lastOverItem != tItem)
                {
                    if (_lastOverItem.HasItems)
                    {
                        if (_lastOverItem.Expanded)
                        {
                            SafeSetStateImageIndex(_lastOverItem, (int)TV_STATEIMAGE.EXPANDED);
                        }
                        else
                        {
                            SafeSetStateImageIndex(_lastOverItem, (int)TV_STATEIMAGE.COLLAPSED);
                        }
                    }
                    else
                    {
                        SafeSetStateImageIndex(_lastOverItem, (int)TV_STATEIMAGE.NONE);
                    }

                    if (VirtualMode)
                    {
                        RedrawItems(_lastOverItem.Index, _lastOverItem.Index, false);
                    }
                }

                // Stored even when null; the restore above has already run for the old item during
                // this same move, so no item is left in its hot state.
                _lastOverItem = tItem;
            }

            // handle mouse over images
            if (_uiEvents.Enabled && _useMouseOverStateColumns)
            {
                // Mouse-over image handling runs only while UI events are enabled and mouse-over
                // state columns are switched on. Every item marked on the previous move is reset
                // first, so at most the one sub item found below stays highlighted. IDs whose item
                // can no longer be found are simply dropped by the Clear.
                Cursor = Cursors.Default; // default each time and modify if mouse is over

                foreach (Guid tItemID in _listItemIDsMouseOver)
                {
                    PELMETRAListViewItem td = GetItem(tItemID) as PELMETRAListViewItem;
                    if (td != null)
                    {
                        td.MouseOverColumnName = "";
                        td.RefreshEffective(PELMETRAColumnHeaders, false);
                        RefreshItemImageAndFont(td);
                        td.BackColor = td.BackColor; // force triggering sub item refresh
                    }
                }
                _listItemIDsMouseOver.Clear();

                PELMETRAListViewItem tItem = GetItemAt<PELMETRAListViewItem>(e.X, e.Y);
                if (tItem != null)
                {
                    // default
                    tItem.MouseOverColumnName = "";

                    // Starts at 1, so the first column never gets mouse-over handling. The loop
                    // stops at the first sub item that contains the point, whether or not that
                    // column qualifies.
                    for (int c = 1; c < tItem.SubItems.Count; c++)
                    {
                        if (tItem.SubItems[c].Bounds.Contains(e.X, e.Y))
                        {
                            // A sub item qualifies only in a MouseOverImage column and only when
                            // its Tag holds a non-empty string. The header is looked up by
                            // effective column index to match the sub item position.
                            if (PELMETRAColumnHeaders.GetPELMETRAHeaderByEffectiveColumnIndex(c).ColumnTyp == PELMETRAListViewColumnType.MouseOverImage &&
                                tItem.SubItems[c].Tag is string &&
                                (string)tItem.SubItems[c].Tag != "")
                            {
                                Cursor = Cursors.Hand;

                                // The column name is recorded on the item and its ID is tracked,
                                // so the next move can undo the highlight.
                                tItem.MouseOverColumnName = this.Columns[c].Name;
                                tItem.RefreshEffective(PELMETRAColumnHeaders, false);
                                RefreshItemImageAndFont(tItem);
                                _listItemIDsMouseOver.Add(tItem.ID);
                                tItem.SubItems[c].BackColor = tItem.SubItems[c].BackColor; // force triggering sub item refresh
                            }
                            break;
                        }
                    }
                }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Safe mechanism to avoid DRAW ERRORS if there is more than one EXPLORER open in parallel
        /// </summary>
        /// <param name="yItem">valid list view item</param>
        /// <param name="yStateImageIndex">parameter to assign</param>
        private void SafeSetStateImageIndex(ListViewItem yItem, int yStateImageIndex)
        {
            // Any exception from the assignment is written to the debug log and swallowed, so a
            // failing state image change does not abort mouse processing.
            try
            {
                yItem.StateImageIndex = yStateImageIndex;
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
        }

        /// <summary>
        /// After the base raises Leave, the header tooltip is hidden and the header timer stopped.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            HideHeaderToolTip();
        }

        /// <summary>
        /// _isInLabelEdit is set before the base raises BeforeLabelEdit and cleared only after the
        /// AfterLabelEdit handlers return, so handlers of both events see it as true.
        /// </summary>
        protected override void OnBeforeLabelEdit(LabelEditEventArgs e)
        {
            _isInLabelEdit = true;
            base.OnBeforeLabelEdit(e);
        }
        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            _isInLabelEdit = false;
        }

        /// <summary>
        /// Reacts to a column change found by ShowColumnHeader. A real column raises the mouse-over
        /// event and, if tooltips are enabled, builds the text: header text or name, the sort state
        /// for sortable columns, tooltip and description lines, and for the header with Index 0 the
        /// shown, recursive (tree style only) and selected counts. Column -1 means the pointer left
        /// the header and hides the tooltip. Nothing happens while the control is disabled or has
        /// no headers.
        /// </summary>
        private void OnPELMETRAColumnHeaderMouseOver(ColumnClickEventArgs e)
        {
            if (Enabled && PELMETRAColumnHeaders != null && PELMETRAColumnHeaders.Count > 0)
            {
                if (e.Column != -1)
                {
                    // The event fires on every column change, whether or not tooltips are shown.
                    RaisePELMETRAColumnHeaderMouseOver(this, e);
                    if (ShowColumnToolTips)
                    {
                        PELMETRAListViewColumnHeader tHeader = PELMETRAColumnHeaders.GetPELMETRAHeaderByEffectiveColumnIndex(e.Column);
                        // The tooltip is placed 10 pixels right of and below the pointer, in
                        // client coordinates.
                        Point tLoc = PointToClient(MousePosition);
                        tLoc.Offset(10, 10);
                        string tText = tHeader.Text;
                        if (tText == "") { tText = tHeader.Name; }
                        tText = "Spalte: " + tText;
                        if (tHeader.Sortable)
                        {
                            switch (tHeader.SortOrder)
                            {
                                case SortOrder.Ascending:
                                    tText += ", aufsteigend";
                                    break;
                                case SortOrder.Descending:
                                    tText += ", absteigend";
                                    break;
                                default:
                                    tText += ", sortierbar";
                                    break;
                            }
                        }
                        if (tHeader.ToolTipText != "") { tText += "\r\n" + tHeader.ToolTipText; }
                        if (tHeader.Description != "") { tText += "\r\n" + tHeader.Description; }
                        if (tHeader.Index == 0)
                        {
                            tText += "\r\n\r\nListe/Statistik:__________________";
                            // The #,0 format groups thousands with the current culture's
                            // separator, so 12345 shows as 12,345 in an English culture.
                            tText += string.Format("\r\nangezeigt:\t{0:#,0}", GetActiveListViewCount());
                            if (ListStyle == PELMETRAListViewStyle.TreeListView)
                            {
                                tText += string.Format(", von: {0:#,0}", GetActiveListViewCountRecursive());
                            }
                            tText += string.Format("\r\nausgewählt:\t{0:#,0}", SelectedItems.Count);
                        }
                        _toolTip.Show(tText, this, tLoc);
                    }
                }
                else
                {
                    HideHeaderToolTip();
                }
            }
        }

        /// <summary>
        /// Type-ahead search: letters and digits typed within 400 ms of each other build up
        /// _searchItemsText, and each keystroke searches again from the row after the first
        /// selected one. Typing a and then b quickly searches for a, then for ab. A pause lets the
        /// timer tick clear the text.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (char.IsLetterOrDigit(e.KeyChar))
            {
                PELMETRAListViewColumnHeader tHeader;
                // An empty DefaultSearchColumn means the column the list is currently sorted by is
                // searched. A missing, hidden or non-searchable column turns type-ahead off for
                // that key.
                if (DefaultSearchColumn == "")
                {
                    tHeader = PELMETRAColumnHeaders.GetCurrentSortedColumn();
                }
                else
                {
                    tHeader = PELMETRAColumnHeaders.GetDefaultSearchColumn();
                }
                if (tHeader != null && tHeader.Visible && tHeader.SearchAble)
                {
                    // The timer is created once on first use. On later keys it is stopped here and
                    // started again below, so the 400 ms wait begins at the most recent key.
                    if (timerSearchList == null)
                    {
                        timerSearchList = new Timer();
                        timerSearchList.Interval = 400; // wait for input of next character
                        timerSearchList.Tick += timerSearchList_Tick;
                    }
                    else
                    {
                        timerSearchList.Stop();
                    }
                    _searchItemsText += e.KeyChar.ToString();

                    // Start searching with item after selected
                    int nSelectedIndex = GetFirstSelectedItemIndex() + 1;

                    // Math.Max keeps the start index from going negative. The search is
                    // case-insensitive.
                    PELMETRAListViewItem nSearchItem = PELMETRASearchListViewColumn(tHeader.Name,
                       Math.Max(0, nSelectedIndex), _searchItemsText, false);

                    if (nSearchItem != null)
                    {
                        // Only a match changes the selection. Without one the current selection
                        // stays, and the typed text keeps growing until the pause.
                        PELMETRASelectSingleItem(nSearchItem, true);
                    }

                    timerSearchList.Start();
                }
            }
        }

        /// <summary>
        /// Returns the first item, from yStartIndex on, whose cell in the named column starts with
        /// the search text. It returns null when nothing matches or when the column is unknown or
        /// hidden, and it does not wrap back to the top. For case-insensitive searches the text is
        /// upper-cased with invariant rules before ColumnStartsWithText compares it.
        /// </summary>
        public PELMETRAListViewItem PELMETRASearchListViewColumn(string yColumnHeader, int yStartIndex, string ySearchText, bool yCaseSensitve)
        {
            PELMETRAListViewItem tItem = null;
            PELMETRAListViewColumnHeader tHeader = PELMETRAColumnHeaders[yColumnHeader];
            int nSearchIndex = PELMETRAColumnHeaders.GetIndexEffective(yColumnHeader);

            if (tHeader != null && tHeader.Visible)
            {
                string nNewText = ySearchText;
                if (!yCaseSensitve) { nNewText = nNewText.ToUpperInvariant(); }

                foreach (PELMETRAListViewItem tItemx in PELMETRAGetItems(yStartIndex))
                {
                    if (tItemx.ColumnStartsWithText(nSearchIndex, nNewText, yCaseSensitve))
                    {
                        tItem = tItemx;
                        break;
                    }
                }
            }

            return tItem;
        }

        /// <summary>
        /// Ends a type-ahead sequence, so the next key starts a fresh search text.
        /// </summary>
        private void timerSearchList_Tick(object sender, EventArgs e)
        {
            timerSearchList.Stop();
            _searchItemsText = "";
        }

        /// <summary>
        /// Keyboard navigation for tree style. KeyData is compared exactly, so keys with extra
        /// modifiers such as Shift+Right are not matched. Right, Space and Ctrl+Plus expand a
        /// collapsed item that has children. Left, Back and Ctrl+Minus collapse an expanded item;
        /// otherwise they collapse its expanded parent and move selection and focus to the parent.
        /// Handled is set before the base call runs.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (ListStyle == PELMETRAListViewStyle.TreeListView)
            {
                if (e.KeyData == Keys.Right || e.KeyData == Keys.Space || e.KeyData == (Keys.Control | Keys.Oemplus))
                {
                    PELMETRAListViewItem item = PELMETRAGetFirstSelectedListViewItem();
                    if (item != null)
                    {
                        // Only do if Items have more
                        if (item.HasItems && !item.Expanded)
                        {
                            item.SetExpandedAndShow(true);
                            item.Selected = true;
                            item.Focused = true;
                            e.Handled = true;
                        }
                    }
                }
                if (e.KeyData == Keys.Left || e.KeyData == Keys.Back || e.KeyData == (Keys.Control | Keys.OemMinus))
                {
                    PELMETRAListViewItem item = PELMETRAGetFirstSelectedListViewItem();
                    if (item != null && item.HasItems && item.Expanded)
                    {
                        // Collapse own
                        item.SetExpandedAndShow(false);

                        item.Selected = true;
                        item.Focused = true;

                        e.Handled = true;
                    }
                    else if (item != null && item.ParentItem != null && item.ParentItem.Expanded)
                    {
                        // Collapse parent
                        item.ParentItem.SetExpandedAndShow(false);

                        item.ParentItem.Selected = true;
                        item.ParentItem.Focused = true;

                        e.Handled = true;
                    }
                }
            }
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Column auto-sizing is redone only when the width actually changed. With a handle, the
        /// update is posted through BeginInvoke and runs later from the message loop. Without a
        /// handle it cannot be posted, so the plain size update is called directly.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (!IsDiagnosticList)
            {
                E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViews", "OnResize: {0}", Name);
            }
            base.OnResize(e);

            if (_lastWidthForResize != Width)
            {
                if (IsHandleCreated)
                {
                    BeginInvoke(new MethodInvoker(PELMETRAUpdateSizeOfAutoSizeColumnsAndFireEvent));
                }
                else
                {
                    PELMETRAUpdateSizeOfAutoSizeColumns();
                }
            }
            _lastWidthForResize = Width;
        }

        protected override void OnColumnWidthChanging(ColumnWidthChangingEventArgs e)
        {
            if (!IsDiagnosticList)
            {
                E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViews", "OnColumnWidthChanging: {0} Ix: {1}", Name, e.ColumnIndex);
            }
            base.OnColumnWidthChanging(e);
        }

        /// <summary>
        /// Ensures that the Header of the changed Column can't be wider than the selected ListView is wide
        /// </summary>
        /// <param name="e">EventArgs of the changed column</param>
        protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
        {
            if (!IsDiagnosticList)
            {
                E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViews", "OnColumnWidthChanged: {0} Ix: {1}", Name, e.ColumnIndex);
            }
            base.OnColumnWidthChanged(e);

            // When HandleColumnWidthChanged reports the change, auto-size columns are recalculated
            // and the interactive-change event is raised. None of this runs while UI events are
            // disabled.
            if (_uiEvents.Enabled) // avoid firing of events in some cases
            {
                if (PELMETRAColumnHeaders != null && PELMETRAColumnHeaders.Count > 0 && PELMETRAColumnHeaders.HandleColumnWidthChanged(e))
                {
                    PELMETRAColumnHeaders.PELMETRAUpdateSizeOfAutoSizeColumns();
                    OnPELMETRAColumnHeadersInteractiveChanged(EventArgs.Empty);
                }
            }

            // must be called to avoid odd endless "flip-floping" if less columns are visible
            _lastWidthForResize = -1;
        }

        protected override void OnColumnReordered(ColumnReorderedEventArgs e)
        {
            if (!IsDiagnosticList)
            {
                E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViews", "OnColumnReordered: {0} Name: {1}", Name, e.Header.Name);
            }
            base.OnColumnReordered(e);

            // The display order kept by the header collection is brought in line with the new
            // column order before interactive-change listeners are notified.
            if (_uiEvents.Enabled && PELMETRAColumnHeaders != null && PELMETRAColumnHeaders.Count > 0)
            {
                PELMETRAColumnHeaders.AdjustDisplayIndexAfterColumnReorder(e);
                OnPELMETRAColumnHeadersInteractiveChanged(EventArgs.Empty);
            }
        }

		protected override void OnColumnClick(ColumnClickEventArgs e) 
		{
			if (!IsDiagnosticList)
			{
				E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViews", "OnColumnClick: {0} Ix: {1}", Name, e.Column);
			}

            // With sorting off the base is not called either, so no ColumnClick event is raised at
            // all.
            if (!this.AllowSort)
                return;

			if (_uiEvents.Enabled && PELMETRAColumnHeaders != null && PELMETRAColumnHeaders.Count > 0) 
			{
				// do not allow this while handling sorting, 'cause could cause recursive call to sorting
				using (_uiEvents.PushPopSection()) 
				using (_uiUpdating.PushPopSection()) 
				{
					// Only sortable columns pass the click on to the base. Clicks on other
					// columns, or while UI events are disabled, are swallowed. Both sections are
					// released by the using blocks even if a handler throws.
					PELMETRAListViewColumnHeader tHeader = PELMETRAColumnHeaders.GetPELMETRAHeaderByEffectiveColumnIndex(e.Column);
					if (tHeader != null && tHeader.Sortable)
					{
						base.OnColumnClick(e);
					}
				}
			}
		}

        /// <summary>
        /// The base SelectedIndexChanged event and the custom selection events are raised only
        /// while UI events are enabled and SuppressIndexChange is false. A non-empty selection is
        /// reported together with the selected items; an empty one raises the unselected event
        /// instead.
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (_uiEvents.Enabled && !SuppressIndexChange)
            {
                base.OnSelectedIndexChanged(e);

                OnPELMETRAListViewSelectedIndexChanged();

                if (SelectedItems.Count > 0)
                {
                    PELMETRAListViewSelectedItemsEventArgs tSelectionEventArgs =
                        new PELMETRAListViewSelectedItemsEventArgs(PELMETRAListViewItemOperationType.SelectionChange, SelectedItems.ToBasesEnumerable());
                    OnPELMETRAListViewItemsSelected(tSelectionEventArgs);
                }
                else
                {
                    OnPELMETRAListViewItemsUnSelected();
                }
            }
        }

        protected virtual void OnPELMETRAListViewScrollOccurred(PELMETRAScrollEventArgs e)
        {
            RaisePELMETRAListViewScrollOccurred(this, e);
        }

        /// <summary>
        /// WM_NOTIFY and non-client mouse moves start the header timer. Scroll bar and wheel
        /// messages raise the scroll event before the base handles them. Non-client mouse leave
        /// hides the header tooltip. Every message, WM_ERASEBKGND included, is still passed on to
        /// the base.
        /// </summary>
        protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				// INFO: .NET ListView is not aware of column width changes by mouse DRAG
                case 0x004E: // WM_NOTIFY
                case 0x00A0: // WM_NCMOUSEMOVE
                    StartTimerMouseInHeader();
				    break;
                case 0x0115: // WM_VSCROLL
				    OnPELMETRAListViewScrollOccurred(new PELMETRAScrollEventArgs(PELMETRAScrollDirection.Vertical));
				    break;
                case 0x0114: // WM_HSCROLL
                    OnPELMETRAListViewScrollOccurred(new PELMETRAScrollEventArgs(PELMETRAScrollDirection.Horizontal));
                    break;
                case 0x020A: // WM_MOUSEWHEEL
                    OnPELMETRAListViewScrollOccurred(new PELMETRAScrollEventArgs(PELMETRAScrollDirection.MouseWheel));
				    break;
                case 0x02A2: // WM_NCMOUSELEAVE
					HideHeaderToolTip();
					break;
                case 0x0014: // WM_ERASEBKGND
					break;
			}
			base.WndProc(ref m);

            // Aftermatch - needed to draw  
            if (m.Msg == 0x000F) // WM_PAINT
            {
                // The empty-list text is drawn after the base has painted, so it lands on top of
                // the normal painting.
                ShowElementsInfoIfDefined();
            }
        }

        /// <summary>
        /// Mechanism to show text in empty list views
        /// </summary>
        private void ShowElementsInfoIfDefined()
        {
            // Draws only when the list has no items. InProgress takes precedence over NoElements,
            // and an empty Text means that message is not used. The box goes at the configured
            // location pushed below the header: Location (10, 5) with a header height of 24 gives
            // (10, 29). It is sized to the measured text plus padding, filled with the back
            // colour, and the text is drawn into it.
            if (ItemCount == 0)
            {
                if (InProgress.Text != "")
                {
                    using (Graphics g = Graphics.FromHwnd(Handle))
                    {
                        Point location = new Point(InProgress.Location.X,
                            InProgress.Location.Y + ColumnHeaderHeight);
                        Size size = TextRenderer.MeasureText(InProgress.Text, Font);
                        Rectangle rect = new Rectangle(location, size);
                        rect.Size += InProgress.Padding.Size;
                        using (SolidBrush brush = new SolidBrush(InProgress.BackColor))
                            g.FillRectangle(brush, rect);
                        TextRenderer.DrawText(g, InProgress.Text, Font, rect, InProgress.ForeColor, InProgress.BackColor);
                        g.Flush();
                    }
                }
                else if (NoElements.Text != "")
                {
                    using (Graphics g = Graphics.FromHwnd(Handle))
                    {
                        Point location = new Point(NoElements.Location.X,
                            NoElements.Location.Y + ColumnHeaderHeight);
                        Size size = TextRenderer.MeasureText(NoElements.Text, Font);
                        Rectangle rect = new Rectangle(location, size);
                        rect.Size += NoElements.Padding.Size;
                        using (SolidBrush brush = new SolidBrush(NoElements.BackColor))
                            g.FillRectangle(brush, rect);
                        TextRenderer.DrawText(g, NoElements.Text, Font, rect, NoElements.ForeColor, NoElements.BackColor);
                        g.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// Marshals to the UI thread, creates the 250 ms timer on first use and starts it.
        /// </summary>
        private void StartTimerMouseInHeader()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(StartTimerMouseInHeader));
                return;
            }
            if (timerMouseInHeader == null)
            {
                timerMouseInHeader = new Timer();
                timerMouseInHeader.Interval = 250;
                timerMouseInHeader.Tick += _timerMouseInHeader_Tick;
            }
            timerMouseInHeader.Start();
        }

        private void StopTimerMouseInHeader()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(StopTimerMouseInHeader));
                return;
            }
            if (timerMouseInHeader != null)
            {
                timerMouseInHeader.Stop();
            }
        }

        /// <summary>
        /// Each tick stops the timer and then checks the header position, so it fires once per
        /// start. It does nothing while the control is being disposed.
        /// </summary>
        private void _timerMouseInHeader_Tick(object sender, EventArgs e)
        {
            if (!IsDisposed && !Disposing)
            {
                StopTimerMouseInHeader();
                ShowColumnHeader();
            }
        }

        private void ShowColumnHeader()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(ShowColumnHeader));
                return;
            }
            // -1 stands for a pointer outside the header. The mouse-over handling runs only when
            // the index differs from the last one, so hovering over one column shows its tooltip
            // once, and moving out passes -1 once to hide it.
            int tNewHeaderIndex = -1;
            if (IsMousePositionInHeader) { tNewHeaderIndex = GetColumnAtMousePosition(); }
            if (_currentHeader != tNewHeaderIndex)
            {
                Form parent = PELMETRABaseForm.PELMETRAGetParentForm(this);
                // The parent form name is used only in the debug line, with a placeholder when
                // there is no parent form.
                string parentForm = parent == null ? "<unknown>" : parent.Name;
                if (!IsDiagnosticList)
                {
                    E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViews", "PELMETRAListView.ShowColumnHeader.Tooltip: Parent '{0}' HEADER '{1}'",
                        parentForm, tNewHeaderIndex);
                }
                OnPELMETRAColumnHeaderMouseOver(new ColumnClickEventArgs(tNewHeaderIndex));
            }
            _currentHeader = tNewHeaderIndex;
        }

        /// <summary>
        /// Callable from any thread. Stopping the header timer first keeps a pending tick from
        /// reopening the tooltip; the tooltip is then hidden if it exists.
        /// </summary>
        public void HideHeaderToolTip()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(HideHeaderToolTip));
                return;
            }
            StopTimerMouseInHeader();
            if (_toolTip != null) { _toolTip.Hide(this); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsMousePositionInHeader
        {
            get
            {
                return MousePositionInHeader(System.Windows.Forms.Control.MousePosition);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ColumnHeaderHeight
        {
            get
            {
                return ControlHelpers.GetListViewColumnHeaderHeight(this);
            }
        }

        /// <summary>
        /// The X range excludes both edges, while Y includes the top row and uses the actual header
        /// height. With a header height of 24, a client Y of 23 counts as inside and 24 does not.
        /// </summary>
        private bool MousePositionInHeader(Point yLocation)
        {
            Point tLocation = PointToClient(yLocation);
            return (tLocation.X > 0 && tLocation.X < Width &&
                tLocation.Y >= 0 && tLocation.Y < ControlHelpers.GetListViewColumnHeaderHeight(this));
        }

        public int GetColumnAtMousePosition()
        {
            return GetColumnAtMousePosition(this);
        }

        /// <summary>
        /// Walks the columns in display order and adds up their widths until the mouse X, shifted
        /// by the horizontal scroll, is reached. It returns the Columns index, not the display
        /// position, and -1 past the last column. Widths 100, 80 with scroll 0 and X 150: 100 &lt;
        /// 150, then 180 &gt;= 150, so the result is the second column in display order. The cast
        /// assumes the list is a PELMETRAListView.
        /// </summary>
        public static int GetColumnAtMousePosition(ListView yListView)
        {
            int[] tOrder = ControlHelpers.GetListViewColumnOrder(yListView);
            int tResult = -1;
            int tPositionInHeader = 0;
            if (tOrder != null)
            {
                // T4168 - Handle Scroll Position while calculating Column location
                Point tScrollarea = ((PELMETRAListView)yListView).ScrollPosition;
                Point tLocation = yListView.PointToClient(System.Windows.Forms.Control.MousePosition);
                tLocation.X += tScrollarea.X;

                for (int tIndex = 0; tIndex < tOrder.Length; tIndex++)
                {
                    ColumnHeader tHeader = yListView.Columns[tOrder[tIndex]];
                    tPositionInHeader += tHeader.Width;
                    if (tLocation.X <= tPositionInHeader)
                    {
                        tResult = tOrder[tIndex];
                        break;
                    }
                }
            }
            return tResult;
        }

        /// <summary>
        /// Returns the pointer position relative to the top-left of the cell under it: X from the
        /// left edge of that column in display order, Y from the item's top. With widths 100 and
        /// 80, no scroll and X 150, the first column ends at 100, so 100 is subtracted and the
        /// result X is 50. Returns Point.Empty when the item is detached, no column order is
        /// available or the pointer lies past the last column. The list is cast to
        /// PELMETRAListView.
        /// </summary>
        public static Point GetMousePositionInColumnAtMousePosition(ListViewItem yItem)
        {
            Point tPoint = Point.Empty;
            if (yItem.ListView != null)
            {
                int[] tOrder = ControlHelpers.GetListViewColumnOrder(yItem.ListView);
                int tPositionInHeader = 0;
                int tPositionCorrectionSum = 0;
                if (tOrder != null)
                {
                    // T4168 - Handle Scroll Position while calculating Column location
                    Point tScrollarea = ((PELMETRAListView)yItem.ListView).ScrollPosition;
                    Point tLocation = yItem.ListView.PointToClient(System.Windows.Forms.Control.MousePosition);
                    tLocation.X += tScrollarea.X;

                    for (int tIndex = 0; tIndex < tOrder.Length; tIndex++)
                    {
                        ColumnHeader tHeader = yItem.ListView.Columns[tOrder[tIndex]];
                        tPositionInHeader += tHeader.Width;
                        if (tLocation.X <= tPositionInHeader)
                        {
                            tPoint = new Point(tLocation.X - tPositionCorrectionSum, tLocation.Y - yItem.Bounds.Y);
                            break;
                        }
                        tPositionCorrectionSum += tHeader.Width;
                    }
                }
            }
            return tPoint;
        }

        /// <summary>
        /// Returns null when the pointer is inside the header strip. Otherwise it maps the column
        /// under the pointer's X to the header with the same Name, or returns null for -1 or an
        /// out-of-range index.
        /// </summary>
        public PELMETRAListViewColumnHeader PELMETRAGetColumHeaderAtMousePosition()
        {
            PELMETRAListViewColumnHeader tHeader = null;
            if (!IsMousePositionInHeader)
            {
                int tIndex = GetColumnAtMousePosition();
                if (tIndex >= 0 && tIndex < Columns.Count)
                {
                    tHeader = PELMETRAColumnHeaders.GetHeaderByName(Columns[tIndex].Name);
                }
            }
            return tHeader;
        }

        /// <summary>
        /// Gives one column the width left over after all other columns, minus 2 pixels. With a
        /// client width of 500 and other columns of 100 and 150, the result is 498 - 250 = 248. It
        /// is applied only if wider than the column's header text. Returns early when there are no
        /// columns or the index is past the last one; exceptions while setting the width are logged
        /// and swallowed.
        /// </summary>
        public static void PELMETRAResizeListViewColumn(ListView yListView, int yColumnToExpand)
        {
            if (yListView.Columns.Count == 0 || yListView.Columns.Count - 1 < yColumnToExpand) { return; }

            int nWidth = yListView.ClientSize.Width - 2;
            for (int i = 0; i < yListView.Columns.Count; i++)
            {
                if (i != yColumnToExpand) { nWidth = nWidth - yListView.Columns[i].Width; }
            }

            try
            {
                // Taking text size into consideration
                if (nWidth > TextRenderer.MeasureText(yListView.Columns[yColumnToExpand].Text, yListView.Font).Width)
                {
                    yListView.Columns[yColumnToExpand].Width = nWidth;
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine(new ExceptionInfo(ex));
            }
        }

        /// <summary>
        /// Moves the only selected item one row down and scrolls it into view. It returns false in
        /// virtual mode, when zero or several items are selected, or when the item is already last.
        /// BeginUpdate and EndUpdate bracket the change, and the finally block runs EndUpdate even
        /// if something throws.
        /// </summary>
        public bool PELMETRAMoveSelectedItemDown()
        {
            bool bResult = false;
            if (!VirtualMode && SelectedItems.Count == 1)
            {
                try
                {
                    BeginUpdate();

                    ListViewItem lvi = GetFirstSelectedItem();
                    if (lvi != null)
                    {
                        int nIndex = lvi.Index;
                        if (nIndex < ItemCount - 1)
                        {
                            // Removing and then inserting at the old index plus one places the
                            // item right after the row that followed it.
                            Items.Remove(lvi);
                            Items.Insert(nIndex + 1, lvi);
                            lvi.EnsureVisible();

                            bResult = true;
                        }
                    }
                }
                finally
                {
                    EndUpdate();
                }
            }
            return bResult;
        }

        /// <summary>
        /// Mirror of the move-down method: the item is reinserted one row higher, and the first row
        /// cannot move.
        /// </summary>
        public bool PELMETRAMoveSelectedItemUp()
        {
            bool bResult = false;
            if (!VirtualMode && SelectedItems.Count == 1)
            {
                try
                {
                    BeginUpdate();
                    ListViewItem lvi = GetFirstSelectedItem();
                    if (lvi != null)
                    {
                        int nIndex = lvi.Index;
                        if (nIndex > 0)
                        {
                            Items.Remove(lvi);
                            Items.Insert(nIndex - 1, lvi);
                            lvi.EnsureVisible();
                            bResult = true;
                        }
                    }
                }
                finally
                {
                    EndUpdate();
                }
            }
            return bResult;
        }
        #region "PELMETRASearchListViewRows"
        /// <summary>
        /// Clears the selection first, even when nothing will be found. It then scans from yStart
        /// (clamped to 0) to the end and selects only the first item whose ContainsText matches,
        /// returning its index or -1. There is no wrap-around to earlier rows.
        /// </summary>
        public int PELMETRASearchListViewRows(int yStart, string ySearchText, bool yCaseSensitve, bool yWordsOnly, int yLimitToColumn)
        {
            int nIndex = -1;

            PELMETRAUnselectAllItems();

            string nNewText = ySearchText;
            if (!yCaseSensitve) { nNewText = nNewText.ToUpperInvariant(); }

            if (yStart < 0) { yStart = 0; }

            if (ItemCount > 0)
            {
                for (int i = yStart; i < ItemCount; i++)
                {
                    PELMETRAListViewItem tx = Items[i] as PELMETRAListViewItem;
                    if (tx.ContainsText(nNewText, yCaseSensitve, yWordsOnly, yLimitToColumn))
                    {
                        nIndex = i;
                        PELMETRASelectSingleItem(tx, true);
                        break; // found one
                    }
                }
            }
            return nIndex;
        }

        /// <summary>
        /// Searches only in multi-select lists. Every matching item is selected, scrolled to and
        /// focused, so focus ends on the last match, and the list itself takes focus if anything
        /// matched. The result is the match count, or with yPreserveSelection the total number of
        /// selected items including earlier ones. In a single-select list nothing is searched.
        /// </summary>
        public int PELMETRASearchListViewAndSelectMatches(string ySearchText, bool yCaseSensitve, bool yWordsOnly, bool yPreserveSelection, int yLimitToColumn)
        {
            int tCount = 0;
            if (MultiSelect)
            {
                if (!yPreserveSelection)
                {
                    PELMETRAUnselectAllItems();
                }

                string tNewText = ySearchText;
                if (!yCaseSensitve)
                {
                    tNewText = tNewText.ToUpperInvariant();
                }

                foreach (PELMETRAListViewItem tItem in this.PELMETRAGetItems<PELMETRAListViewItem>())
                {
                    if (tItem.ContainsText(tNewText, yCaseSensitve, yWordsOnly, yLimitToColumn))
                    {
                        tItem.Selected = true;
                        EnsureVisible(tItem);
                        tItem.Focused = true;
                        tCount++;
                    }
                }

                if (tCount > 0)
                {
                    Focus();
                }
            }
            if (yPreserveSelection)
            {
                return this.SelectedCount;
            }
            else
            {
                return tCount;
            }
        }
        #endregion
        #region "HierarchicalListView Helper Methods"
        /// <summary>
        /// The four helpers below share one pattern. Off the UI thread they call themselves again
        /// through Invoke and return that result. On the UI thread they turn the item's Index into
        /// another index through the matching index method and return the item there. They return
        /// null when the item is null or detached, or when the returned index fails the check.
        /// </summary>
        public PELMETRAListViewItem GetFirstItemWithSameIndentLevel(PELMETRAListViewItem yLVI)
        {
            PELMETRAListViewItem tResult = null;
            if (InvokeRequired)
            {
                return (PELMETRAListViewItem)this.Invoke(new GetListViewItemByIndexDelegate(GetFirstItemWithSameIndentLevel), yLVI);
            }
            else
            {
                if (yLVI != null && yLVI.ListView != null)
                {
                    int nIndex = GetFirstIndexWithSameIndentLevel(yLVI.Index);
                    if (nIndex >= 0)
                    {
                        tResult = Items[nIndex] as PELMETRAListViewItem;
                    }
                }
                return tResult;
            }
        }
        public PELMETRAListViewItem GetPreviousItemWithSameIndentLevel(PELMETRAListViewItem yLVI)
        {
            PELMETRAListViewItem tResult = null;
            if (InvokeRequired)
            {
                return (PELMETRAListViewItem)this.Invoke(new GetListViewItemByIndexDelegate(GetPreviousItemWithSameIndentLevel), yLVI);
            }
            else
            {
                if (yLVI != null && yLVI.ListView != null)
                {
                    int nIndex = GetPreviousIndexWithSameIndentLevel(yLVI.Index);
                    if (nIndex >= 0)
                    {
                        tResult = Items[nIndex] as PELMETRAListViewItem;
                    }
                }
                return tResult;
            }
        }
        public PELMETRAListViewItem GetNextItemWithSameIndentLevel(PELMETRAListViewItem yLVI)
        {
            PELMETRAListViewItem tResult = null;
            if (InvokeRequired)
            {
                return (PELMETRAListViewItem)Invoke(new GetListViewItemByIndexDelegate(GetNextItemWithSameIndentLevel), yLVI);
            }
            else
            {
                if (yLVI != null && yLVI.ListView != null)
                {
                    int nIndex = GetNextIndexWithSameIndentLevel(yLVI.Index);
                    if (nIndex > 0)
                    {
                        tResult = Items[nIndex] as PELMETRAListViewItem;
                    }
                }
                return tResult;
            }
        }
        public PELMETRAListViewItem GetLastItemWithSameIndentLevel(PELMETRAListViewItem yLVI)
        {
            PELMETRAListViewItem tResult = null;
            if (InvokeRequired)
            {
                return (PELMETRAListViewItem)Invoke(new GetListViewItemByIndexDelegate(GetLastItemWithSameIndentLevel), yLVI);
            }
            else
            {
                if (yLVI != null && yLVI.ListView != null)
                {
                    int nIndex = GetLastIndexWithSameIndentLevel(yLVI.Index);
                    if (nIndex > 0)
                    {
                        tResult = Items[nIndex] as PELMETRAListViewItem;
                    }
                }
                return tResult;
            }
        }
        #endregion

    }
}
