/*
 * List item that wraps a Screen stored in Tag. ApplyColumnHeaders declares five columns: icon,
 * primary flag, device name, bounds and work area. OnRefreshEffectiveFromTag fills the item text
 * and subitems in that same order from the screen. OnPELMETRACompareTo orders items for the
 * sortable Primary and DeviceName columns and falls back to DeviceName on ties.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.ListControls;
namespace CALNETEC.Windows.Forms.Diagnostics
{
    public class PELMETRAScreenInfoListViewItem : PELMETRAListViewItem
    {
        public PELMETRAScreenInfoListViewItem(Screen yScreen)
		{
            this.Tag = yScreen;
        }

        public Screen Screen
        {
            // The as cast yields null when Tag holds no Screen, as in the template item built with
            // null.
            get { return Tag as Screen; }
        }

        public const string CH_ICON = "ICON";
        public const string CH_PRIMARY = "PRIMARY";
        public const string CH_DEVICE_NAME = "DEVICE_NAME";
        public const string CH_BOUNDS = "BOUNDS";
        public const string CH_WORK_AREA = "WORK_AREA";

        public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
        {
            yLCB.PELMETRAAddColumnHeader(CH_ICON, "", 40, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "", "");
            // Only Primary and DeviceName use ListViewItem sorting; Bounds and WorkArea are
            // auto-sized to the list view.
            yLCB.PELMETRAAddColumnHeader(CH_PRIMARY, "Primary", 60, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
            yLCB.PELMETRAAddColumnHeader(CH_DEVICE_NAME, "DeviceName", 120, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
            yLCB.PELMETRAAddColumnHeader(CH_BOUNDS, "Bounds", 120, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.None, "", "");
            yLCB.PELMETRAAddColumnHeader(CH_WORK_AREA, "WorkArea", 120, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.None, "", "");
        }

        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {

            this.ImageKeyPath = CALNETEC.Windows.Forms.Images.PELMETRAImageNames.WINDOWS.Computer;
            // The item text stays empty because the first column shows only the Computer image.
            this.Text = "";
            // The subitems are added in the order of the column headers after the icon: "Primary"
            // or "-", then device name, bounds and working area as rectangle strings.
            this.AddIf(Screen.Primary, "Primary", "-");
            this.Add(Screen.DeviceName);
            this.Add(Screen.Bounds.ToString());
            this.Add(Screen.WorkingArea.ToString());
            yClearInternalSubItemsAfterwards = true;
            return true;
        }

        public override int OnPELMETRACompareTo(PELMETRAListViewItem yItem, SortOrder ySortOrder, string yColumnName)
        {
            int iResult = 0;
            // SortOrder.None returns 0, so all items compare equal when no sort is active.
            if (ySortOrder != SortOrder.None)
            {
                var lvi1 = Screen;
                // The other item is cast directly, so an item of another type throws
                // InvalidCastException.
                var lvi2 = ((PELMETRAScreenInfoListViewItem)yItem).Screen;

                // A missing screen sorts before any present one, and two missing screens are
                // equal.
                if (lvi1 == null && lvi2 == null)
                    return 0;
                else if (lvi1 == null && lvi2 != null)
                    return -1;
                else if (lvi1 != null && lvi2 == null)
                    return 1;

                switch (yColumnName)
                {
                    case CH_ICON:
                        iResult = 0;
                        break;
                    case CH_PRIMARY:
                        // bool.CompareTo puts false before true, so the primary screen comes after
                        // the others in this comparison.
                        iResult = lvi1.Primary.CompareTo(lvi2.Primary);
                        break;
                    case CH_DEVICE_NAME:
                        iResult = lvi1.DeviceName.CompareTo(lvi2.DeviceName);
                        break;
                    default:
                        break;
                }

                // Equal keys and columns without a case fall back to DeviceName. For example, two
                // non-primary screens compared on PRIMARY give 0 and are then ordered by device
                // name.
                if (iResult == 0)
                    iResult = lvi1.DeviceName.CompareTo(lvi2.DeviceName);
            }
            return iResult;
        }
    }
}
