/*
 * Turns one window snapshot, held in Tag, into a list row: ApplyColumnHeaders declares eight
 * columns, OnRefreshEffectiveFromTag fills the cells from the snapshot, and OnPELMETRACompareTo
 * orders rows by a column key. The Add calls in the refresh follow the header order after the icon
 * column (visible, top-level, active, handle, process ID, class name, title), so reordering one
 * needs the same change in the other.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.WindowsWindows
{
    /// <summary>
    /// Each list row wraps one PELMETRAWindowsWindow in its Tag, and every column value is read back
    /// from that snapshot rather than from the live window.
    /// </summary>
    [Serializable]
    public class PELMETRAWindowsWindowsListViewItem : CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItem
    {
        /// <summary>
        /// A null snapshot is allowed here; the list control builds an item with null only to call
        /// ApplyColumnHeaders on it.
        /// </summary>
        public PELMETRAWindowsWindowsListViewItem(PELMETRAWindowsWindow yWW)
        {
            this.Tag = yWW;
        }

        /// <summary>
        /// These keys tie the column headers to the sort switch in OnPELMETRACompareTo, so renaming
        /// one means changing both places together.
        /// </summary>
        public const string CH_ICON = "ICON";
        public const string CH_CLASSSNAME = "CLASSNAME";
        public const string CH_TITLE = "TITLE";
        public const string CH_VISIBLE = "VISIBLE";
        public const string CH_HWND = "HWND";
        public const string CH_PID = "PID";
        public const string CH_WASFIRST = "WASFIRST";
        public const string CH_ISACTIVE = "ISACTIVE";

        public override void ApplyColumnHeaders(CALNETEC.Windows.Forms.ListControls.PELMETRAListControl yLCB)
        {
            // The icon column is the only one with sort type None; the three flag columns that
            // follow are marked as CheckBox columns, and only class name and title use ListView
            // auto-size.
            yLCB.PELMETRAAddColumnHeader(CH_ICON, "State", 30, HorizontalAlignment.Left, true, CALNETEC.Windows.Forms.ListViews.PELMETRAListAutoSizeType.None, 30, 0, CALNETEC.Windows.Forms.ListViews.PELMETRAListSortType.None, "", "");
            yLCB.PELMETRAAddColumnHeader(CH_VISIBLE, "Vis.", 40, HorizontalAlignment.Center, true, CALNETEC.Windows.Forms.ListViews.PELMETRAListAutoSizeType.None, 30, 0, CALNETEC.Windows.Forms.ListViews.PELMETRAListSortType.ListViewItem, "Ist Sichtbar", "").ColumnTyp = CALNETEC.Windows.Forms.ListViews.PELMETRAListViewColumnType.CheckBox;
            yLCB.PELMETRAAddColumnHeader(CH_WASFIRST, "Top.", 40, HorizontalAlignment.Center, true, CALNETEC.Windows.Forms.ListViews.PELMETRAListAutoSizeType.None, 30, 0, CALNETEC.Windows.Forms.ListViews.PELMETRAListSortType.ListViewItem, "Ist Top-Level", "").ColumnTyp = CALNETEC.Windows.Forms.ListViews.PELMETRAListViewColumnType.CheckBox;
            yLCB.PELMETRAAddColumnHeader(CH_ISACTIVE, "Act.", 40, HorizontalAlignment.Center, true, CALNETEC.Windows.Forms.ListViews.PELMETRAListAutoSizeType.None, 30, 0, CALNETEC.Windows.Forms.ListViews.PELMETRAListSortType.ListViewItem, "Ist im Moment Aktiv", "").ColumnTyp = CALNETEC.Windows.Forms.ListViews.PELMETRAListViewColumnType.CheckBox;
            yLCB.PELMETRAAddColumnHeader(CH_HWND, "HWnd", 80, HorizontalAlignment.Left, true, CALNETEC.Windows.Forms.ListViews.PELMETRAListAutoSizeType.None, 30, 0, CALNETEC.Windows.Forms.ListViews.PELMETRAListSortType.ListViewItem, "", "");
            yLCB.PELMETRAAddColumnHeader(CH_PID, CH_PID, 80, HorizontalAlignment.Left, true, CALNETEC.Windows.Forms.ListViews.PELMETRAListAutoSizeType.None, 30, 0, CALNETEC.Windows.Forms.ListViews.PELMETRAListSortType.ListViewItem, "", "");
            yLCB.PELMETRAAddColumnHeader(CH_CLASSSNAME, "Classname", 150, HorizontalAlignment.Left, true, CALNETEC.Windows.Forms.ListViews.PELMETRAListAutoSizeType.ListView, 30, 0, CALNETEC.Windows.Forms.ListViews.PELMETRAListSortType.ListViewItem, "", "");
            yLCB.PELMETRAAddColumnHeader(CH_TITLE, "Title", 150, HorizontalAlignment.Left, true, CALNETEC.Windows.Forms.ListViews.PELMETRAListAutoSizeType.ListView, 30, 0, CALNETEC.Windows.Forms.ListViews.PELMETRAListSortType.ListViewItem, "", "");
        }

        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            // The first column gets an empty image key and no text, so each row starts blank in
            // the State column.
            this.ImageKeyPath = PELMETRAImageNames.VIEW.Empty;
            this.Text = string.Empty;

            // The three flags are shown as checkbox images, not as text.
            this.AddImageCheckBox(WW.Visible);
            this.AddImageCheckBox(WW.WasFirst);
            this.AddImageCheckBox(WW.IsActive);
            // IntPtr.ToString gives the handle as a decimal number.
            this.Add(WW.HWnd.ToString());
            this.Add(WW.PID.ToString());
            this.Add(WW.ClassName);
            this.Add(WW.Title);

            // Always reports success and asks the base class to clear its internal subitems
            // afterwards.
            yClearInternalSubItemsAfterwards = true;
            return true;
        }

        public PELMETRAWindowsWindow WW
        {
            get
            {
                return this.Tag as PELMETRAWindowsWindow;
            }
        }


        #region IComparable implementation

        /// <summary>
        /// Methode für die mehrfachauswählbaren ListView-Sortierungen
        /// </summary>
        public override int OnPELMETRACompareTo(CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItem yItem, SortOrder ySortOrder, string yColumnName)
        {
            int i = 0;
            // With SortOrder.None the method returns 0, so every pair counts as equal.
            if (ySortOrder != SortOrder.None)
            {
                PELMETRAWindowsWindow WW1 = this.WW;
                // The compared item must also be a PELMETRAWindowsWindowsListViewItem, or this
                // cast throws InvalidCastException.
                PELMETRAWindowsWindow WW2 = ((PELMETRAWindowsWindowsListViewItem)yItem).WW;

                // A row without a snapshot sorts before any row with one, and two such rows are
                // equal.
                if (WW1 == null && WW2 == null) return 0;
                if (WW1 == null && WW2 != null) return -1;
                if (WW1 != null && WW2 == null) return 1;


                // A key with no case here, such as ICON, leaves i at 0, so only the title
                // tie-break below decides.
                switch (yColumnName)
                {
                    case CH_CLASSSNAME:
                        // String.CompareTo compares by the current culture, not by ordinal value.
                        i = WW1.ClassName.CompareTo(WW2.ClassName);
                        break;
                    case CH_TITLE:
                        i = WW1.Title.CompareTo(WW2.Title);
                        break;
                    case CH_HWND:
                        i = ((Int32)WW1.HWnd).CompareTo((Int32)WW2.HWnd);
                        break;
                    case CH_PID:
                        i = WW1.PID.CompareTo(WW2.PID);
                        break;
                    case CH_ISACTIVE:
                        // Boolean.CompareTo puts false before true, so in ascending order inactive
                        // windows come first.
                        i = WW1.IsActive.CompareTo(WW2.IsActive);
                        break;
                    case CH_VISIBLE:
                        i = WW1.Visible.CompareTo(WW2.Visible);
                        break;
                    case CH_WASFIRST:
                        i = WW1.WasFirst.CompareTo(WW2.WasFirst);
                        break;
                }


                // Rows equal in the chosen column are then ordered by title. For example, two
                // "Button" windows titled "OK" and "Cancel" put "Cancel" first. When sorting by
                // title itself, rows that are still equal stay at 0.
                if (i == 0)
                {
                    i = WW1.Title.CompareTo(WW2.Title);
                }
            }
            return i;
        }


        #endregion
    }
}
