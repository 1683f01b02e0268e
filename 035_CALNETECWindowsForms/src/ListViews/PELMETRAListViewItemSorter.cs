/*
 * Sorts list view items by the column named in ColumnName and compares a parent item with its
 * direct child through their link, not through column values: in ascending order the parent sorts
 * first, in descending order last. With an empty ColumnName the base class comparison is used.
 * ActiveListStyle is only stored here.
 */
#nullable enable
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Images;


namespace CALNETEC.Windows.Forms.ListViews {
    /// <summary>
    /// Summary description for PELMETRAListViewItemSorter.
    /// </summary>
    public class PELMETRAListViewItemSorter : ListViewExUserDefinedSort {

        PELMETRAListViewStyle _activeListStyle;
        public PELMETRAListViewStyle ActiveListStyle {
            get { return _activeListStyle; }
            set { _activeListStyle = value; }
        }

        /// <summary>
        /// Gets or sets the name of the column to sort by.
        /// </summary>
        public string ColumnName {
            get { return _columnName; }
            set { _columnName = value; }
        }
        private string _columnName = "";
        /// <summary>
        /// Creates an PELMETRAListViewItemSorter.
        /// </summary>
        public PELMETRAListViewItemSorter() {
        }

        protected override int OnCompare(ListViewItem yItem1, ListViewItem yItem2) {

            int result = 0;
            PELMETRAListViewItem item1 = yItem1 as PELMETRAListViewItem;
            PELMETRAListViewItem item2 = yItem2 as PELMETRAListViewItem;


            // The column-name branch treats both arguments as PELMETRAListViewItem; the raw result
            // is then passed to CompleteCompareResult together with the original items.
            if(_columnName != "") {

                if(item1 == item2.ParentItem) {
                    result = (this.SortOrder == SortOrder.Ascending ? -1 : 1);
                } else if (item2 == item1.ParentItem) {
                    result = (this.SortOrder == SortOrder.Ascending ? 1 : -1);
                } else {
                    result = item1.OnPELMETRACompareTo(item2, this.SortOrder, _columnName);
                }
                result = this.CompleteCompareResult(yItem1, yItem2, result);
            } else {
                result = base.OnCompare(yItem1,yItem2);
            }

            return result;
        }

        protected override bool EnableOldPositions {
            get { return false; }
        }
    }
}
