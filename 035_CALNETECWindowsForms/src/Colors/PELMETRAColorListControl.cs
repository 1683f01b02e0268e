using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.Colors
{
    /// <summary>
    /// List of all known colours; each refresh reads them anew, one row per colour shown on its
    /// own colour.
    /// </summary>
    public class PELMETRAColorListControl : PELMETRAListControl
    {
        public PELMETRAColorListControl()
        {
            if (CALNETECRunMode.Active)
            {
                PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.None;
                PELMETRAConfig.CustomizePossible = false;
                PELMETRAConfig.Details.Possible = false;
                MultiSelect = false;
                // An empty colour is passed only to read the column definitions.
                PELMETRAApplyColumnHeadersFrom(new PELMETRAColorListViewItem(Color.Empty), true);
            }
        }

        protected override void OnPELMETRAHandleRefreshList(PELMETRAListViewRefreshListEventArgs e)
        {
            base.OnPELMETRAHandleRefreshList(e);
            PELMETRAClearList();
            List<PELMETRAListViewItemBase> items = new List<PELMETRAListViewItemBase>();
            foreach (Color color in PELMETRAColorHelpers.GetKnownColors(PELMETRAColorSortOrder.HSB))
            {
                items.Add(new PELMETRAColorListViewItem(color));
            }
            PELMETRABulkAddItems(items);
        }
    }

    /// <summary>
    /// List row for one colour; the colour is kept in Tag and the cells are built from it.
    /// </summary>
    public class PELMETRAColorListViewItem : PELMETRAListViewItem
    {
        public const string CH_NAME = "NAME";
        public const string CH_ARGB = "ARGB";
        public const string CH_HSB = "HSB";
        public const string CH_SYSTEM = "SYSTEM";

        public PELMETRAColorListViewItem(Color yColor)
        {
            this.Tag = yColor;
        }

        public Color Color
        {
            get { return Tag is Color ? (Color)Tag : Color.Empty; }
        }

        public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
        {
            yLCB.PELMETRAAddColumnHeader(CH_NAME, "Name", 180, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
            yLCB.PELMETRAAddColumnHeader(CH_ARGB, "ARGB", 100, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
            yLCB.PELMETRAAddColumnHeader(CH_HSB, "HSB", 120, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
            yLCB.PELMETRAAddColumnHeader(CH_SYSTEM, "System", 60, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
        }

        /// <summary>
        /// The row is drawn on its own colour, with white text at 45 percent brightness or less,
        /// the threshold the colour pick labels use.
        /// </summary>
        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            Color color = Color;
            this.Text = color.Name;
            this.Add(color.FmtARGBx());
            this.Add(color.FmtHSB());
            this.AddIf(color.IsSystemColor, "System", "-");
            this.SetBackColor(color);
            this.SetForeColor(color.GetBrightness() * 100f <= 45f ? Color.White : Color.Black);
            yClearInternalSubItemsAfterwards = true;
            return true;
        }

        /// <summary>
        /// Name and System sort by text, ARGB by value and HSB by hue, saturation and brightness;
        /// ties fall back to the name.
        /// </summary>
        public override int OnPELMETRACompareTo(PELMETRAListViewItem yItem, SortOrder ySortOrder, string yColumnName)
        {
            int iResult = 0;
            if (ySortOrder != SortOrder.None)
            {
                Color c1 = Color;
                Color c2 = ((PELMETRAColorListViewItem)yItem).Color;
                switch (yColumnName)
                {
                    case CH_ARGB:
                        iResult = c1.ToArgb().CompareTo(c2.ToArgb());
                        break;
                    case CH_HSB:
                        iResult = new PELMETRAColorSorter(PELMETRAColorSortOrder.HSB).Compare(c1, c2);
                        break;
                    case CH_SYSTEM:
                        iResult = c1.IsSystemColor.CompareTo(c2.IsSystemColor);
                        break;
                }
                if (iResult == 0)
                    iResult = string.Compare(c1.Name, c2.Name, StringComparison.OrdinalIgnoreCase);
            }
            return iResult;
        }
    }
}
