/*
 * Static helpers for PELMETRA and plain WinForms list views: they read a list item's visible
 * column values, show German selection-range dialogs, swap adjacent items and move a single
 * selection. The dialog helpers return PELMETRAListViewSelectionRange.None unless the user
 * confirms with OK. The move methods reduce to SwapListViewItemWithSuccessor, and Navigate checks
 * CanNavigate before it changes the selection.
 */
#nullable enable
using System.Linq;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListNavigation;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.ListViews {

    /// <summary>
    /// Summary description for PELMETRAListViewHelpers.
    /// </summary>
    public static class PELMETRAListViewHelpers {

        #region Extensions
        /// <summary>
        /// Cast plus ToArray copies the elements into a new array, so later selection changes do
        /// not alter the result; an element that is not a PELMETRAListViewItemBase makes the cast
        /// throw.
        /// </summary>
        public static IEnumerable<PELMETRAListViewItemBase> ToBasesEnumerable(this ListViewBasisSelectedItemsCollection c) {
            return Enumerable.Cast<PELMETRAListViewItemBase>(c).ToArray();
        }
        #endregion Extensions

        #region ListItems helpers
        /// <summary>
        /// Returns an empty array when the item is null or has no parent list view; otherwise it
        /// returns one pair per visible column, with header text as the name, in the header
        /// collection's order.
        /// </summary>
        public static PELMETRANameValuePair[] PELMETRAGetItemColumnNameValuePairs(PELMETRAListViewItem yItem) {
            PELMETRANameValuePairCollection result = new PELMETRANameValuePairCollection();
        
            if(yItem != null && yItem.PELMETRAParentListView != null) {

                foreach(PELMETRAListViewColumnHeader la in yItem.PELMETRAParentListView.PELMETRAColumnHeaders) {
                    // Hidden columns are skipped, and the sub-item index comes from a lookup by
                    // column name rather than from the loop position.
                    if(la.Visible) {
                        int index = yItem.PELMETRAParentListView.PELMETRAColumnHeaders.GetIndexEffective(la.Name);
                        result.Add(la.Text, yItem.GetSubItemContent(index));
                    }
                }
            }
            return result.ToArray();

          }
        #endregion ListItems helpers

        #region ListView selection dialogs
        /// <summary>
        /// Asks whether the selected or all elements are to be separated and whether a count column is to be shown.
        /// </summary>
        /// <param name="yParent"></param>
        /// <param name="yCalculateCount"></param>
        /// <returns></returns>
        public static PELMETRAListViewSelectionRange ShowPELMETRADialogSelectionRangeDistinct(IWin32Window yParent, out bool yCalculateCount) {
            // The out value must be set before any path returns; it stays false if the dialog is
            // cancelled.
            yCalculateCount = false;

            string question = "Was soll ausgegeben werden?";
            string optionSelected = "Nur ausgewählte Elemente";
            string optionAll = "Alle Elemente dieser Liste";
            PELMETRAListViewSelectionRange result = PELMETRAListViewSelectionRange.None;

            using(Dialogs.PELMETRADialogQueryAction q = new Dialogs.PELMETRADialogQueryAction()) {
                string title = "Elemente {0}...";
                Icon icon = SystemIcons.Question;

                title = string.Format(title, "vereinzeln");
                q.SetupWindow(title, icon);
                q.SetupQuery("\r\n" + question + "\r\n", true);
                q.AddRadioButton(optionSelected, PELMETRAListViewSelectionRange.SelectedElements);
                q.AddRadioButton(optionAll, PELMETRAListViewSelectionRange.AllElements);
            
                Dialogs.PELMETRADialogOptionCollection dopts = new Dialogs.PELMETRADialogOptionCollection();
                // This checkbox is the only option added, which is why its answer is read back
                // from InnerList[0] after the dialog closes.
                dopts.PELMETRAAddOptionCheckBox("Spalte 'Anzahl' anzeigen", true);
                q.SetPELMETRADialogOptions(dopts);

                if(q.ShowDialog(yParent) == DialogResult.OK) {
                    result = q.GetSelectedTag<PELMETRAListViewSelectionRange>();
                    yCalculateCount = dopts.InnerList[0].ResultChecked;
                }
            }

            return result;
        }

        public static PELMETRAListViewSelectionRange ShowPELMETRADialogSelectionRange(
            IWin32Window yParent, string yMenuItemName,
            string yOperationTitle = "Was soll ausgegeben werden?",
            string yTextSelected = "Nur ausgewählte Elemente",
            string yTextAllItems = "Alle Elemente dieser Liste") {

            // Stays None if the user does not confirm the dialog.
            PELMETRAListViewSelectionRange result = PELMETRAListViewSelectionRange.None;

            // Only a PELMETRAListControl or PELMETRAListView parent can report a selection; any
            // other window leaves this false, so the "all elements" option becomes the preselected
            // one.
            bool hasSelectedItems = false;
            PELMETRAListControl lc = yParent as PELMETRAListControl;
            if(lc != null) {
                hasSelectedItems = lc.SelectedCount > 0;
            }
            PELMETRAListView lv = yParent as PELMETRAListView;
            if(lv != null) {
                hasSelectedItems = lv.SelectedCount > 0;
            }

            using(Dialogs.PELMETRADialogQueryAction q = new Dialogs.PELMETRADialogQueryAction()) {
                string title = "Elemente {0}...";
                Icon icon = SystemIcons.Question;

                // PRINT and EXPORT get a fixed German verb and their own icon; any other name is
                // inserted into the title as given and keeps the question icon, e.g. "kopieren"
                // gives "Elemente kopieren...".
                switch(yMenuItemName) {
                    case "PRINT":
                        title = string.Format(title, "drucken");
                        icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.PRINT.Print);
                        break;
                    case "EXPORT":
                        title = string.Format(title, "exportieren");
                        icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.FILE.ExportData);
                        break;
                    default:
                        title = string.Format(title, yMenuItemName);
                        break;
                }
                q.SetupWindow(title, icon);
                q.SetupQuery("\r\n" + yOperationTitle + "\r\n", true);
                // The fourth argument is hasSelectedItems here and its negation on the next call,
                // so exactly one of the two options receives true.
                q.AddRadioButton(yTextSelected, PELMETRAListViewSelectionRange.SelectedElements, "", hasSelectedItems);
                q.AddRadioButton(yTextAllItems, PELMETRAListViewSelectionRange.AllElements, "", !hasSelectedItems);

                if(q.ShowDialog(yParent) == DialogResult.OK) {
                    result = q.GetSelectedTag<PELMETRAListViewSelectionRange>();
                }
            }
            return result;
        }

        #endregion ListView selection dialogs

        #region Move items up/down
        /// <summary>
        /// When the item belongs to no list view, ListView is null and the swap guard ignores the
        /// call.
        /// </summary>
        public static void MoveListViewItemUp(ListViewItem yListViewItem)
        {
            MoveListViewItemUp(yListViewItem.ListView, yListViewItem.Index);
        }
        public static void MoveListViewItemDown(ListViewItem yListViewItem)
        {
            MoveListViewItemDown(yListViewItem.ListView, yListViewItem.Index);
        }

        /// <summary>
        /// Moving up swaps the predecessor with this item, e.g. index 3 swaps items 2 and 3; index
        /// 0 becomes -1 and is ignored.
        /// </summary>
        public static void MoveListViewItemUp(ListView yListView, int yIndex) {
            SwapListViewItemWithSuccessor(yListView, yIndex - 1);
        }

        /// <summary>
        /// Moving down swaps this item with its successor; the last index is rejected by the guard.
        /// </summary>
        public static void MoveListViewItemDown(ListView yListView, int yIndex) {
            SwapListViewItemWithSuccessor(yListView, yIndex);
        }

        /// <summary>
        /// The guard needs at least two items and a yIndex that has a successor. Example: items
        /// A,B,C with yIndex 0: removing A leaves B,C, and inserting A at 1 gives B,A,C.
        /// </summary>
        public static void SwapListViewItemWithSuccessor(ListView yListView, int yIndex) {
            if(yListView != null  && yListView.Items.Count > 1 && yIndex >= 0 && yIndex < yListView.Items.Count-1) {
                ListViewItem item = yListView.Items[yIndex];
                yListView.Items.RemoveAt(yIndex);
                yListView.Items.Insert(yIndex+1, item);
            }
        }
        #endregion Move items up/down

        #region Navigation
        /// <summary>
        /// Needs more than one item in every direction. Top and End are then always allowed.
        /// Previous and Next need a selection and test the first or last entry of SelectedIndices.
        /// Example: 5 items with indices {1,3} selected: Previous checks 0 &gt;= 0 and Next checks
        /// 4 &lt; 5, so both are true.
        /// </summary>
        public static bool CanNavigate(ListView yListView, PELMETRANavigationDirection yDirection) {
            bool result = false;
            if(yListView.Items.Count > 1) {
                switch(yDirection) {
                    case PELMETRANavigationDirection.Top:
                        result = true;
                        break;
                    case PELMETRANavigationDirection.Previous:
                        if(yListView.SelectedItems.Count <= 0)
                            break;
                        result = (yListView.SelectedIndices[0] -1) >= 0;
                        break;
                    case PELMETRANavigationDirection.Next:
                        if(yListView.SelectedItems.Count <= 0)
                            break;
                        result = (yListView.SelectedIndices[yListView.SelectedIndices.Count-1] +1)  < yListView.Items.Count;
                        break;
                    case PELMETRANavigationDirection.End:
                        result = true;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// ListViewEx is passed to CanNavigate's ListView parameter, so it derives from ListView.
        /// Each branch clears the selection, selects one target item and scrolls it into view,
        /// which collapses a multi-selection to a single item.
        /// </summary>
        public static void Navigate(ListViewEx yListView, PELMETRANavigationDirection yDirection) {
            if(CanNavigate(yListView, yDirection)) {
                int index;
                switch(yDirection) {
                    case PELMETRANavigationDirection.Top:
                        yListView.SelectedItems.Clear();
                        yListView.Items[0].Selected = true;
                        yListView.EnsureVisible(yListView.Items[0]);
                        break;
                    case PELMETRANavigationDirection.Previous:
                        // Repeats CanNavigate's bounds check, so an out-of-range index leaves the
                        // selection unchanged.
                        index = yListView.SelectedIndices[0] -1;
                        if(index < 0)
                            break;
                        yListView.SelectedItems.Clear();
                        yListView.Items[index].Selected = true;
                        yListView.EnsureVisible(yListView.Items[index]);
                        break;
                    case PELMETRANavigationDirection.Next:
                        // Steps from the last selected entry, so with {1,3} selected the target is
                        // index 4.
                        index = yListView.SelectedIndices[yListView.SelectedIndices.Count-1] +1;
                        if(index >= yListView.Items.Count)
                            break;
                        yListView.SelectedItems.Clear(); 
                        yListView.Items[index].Selected = true;
                        yListView.EnsureVisible(yListView.Items[index]);
                        break;
                    case PELMETRANavigationDirection.End:
                        yListView.SelectedItems.Clear();
                        yListView.Items[yListView.Items.Count-1].Selected = true;
                        yListView.EnsureVisible(yListView.Items[yListView.Items.Count-1]);
                        break;
                }
            }
        }
        #endregion Navigation
    }
}
