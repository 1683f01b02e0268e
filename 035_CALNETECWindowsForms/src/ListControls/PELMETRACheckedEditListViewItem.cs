/*
 * Renders one editable checklist row from the IE2KCheckedListDataItem kept in Tag.
 * ApplyColumnHeaders defines an icon column followed by a NAME column. OnRefreshEffectiveFromTag
 * fills them in that order, so the row's first cell holds only the image and the Key lands in
 * SubItems[1], where the owning list control reads it back.
 */
namespace CALNETEC.Windows.Forms.ListControls
{
    using CALNETEC.Common;
    using CALNETEC.Windows.Forms.ListViews;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    [Serializable]
    public class PELMETRACheckedEditListViewItem : PELMETRAListViewItem
    {
        // Liste der Column-Header:
        public const string CH_ICON = "ICON";
        public const string CH_NAME = "NAME";

        /// <summary>
        /// Referenz auf das Original-Objekt (Tag).
        /// </summary>
        public IE2KCheckedListDataItem CDI
        {
            // Null whenever Tag is not an IE2KCheckedListDataItem, as with the header-template row
            // built with null; the refresh dereferences it, so rendered rows need a real data
            // item.
            get { return this.Tag as IE2KCheckedListDataItem; }
        }

        /// <summary>
        /// Item zum Datensatz
        /// </summary>
        /// <param name="yCDI"></param>
        public PELMETRACheckedEditListViewItem(IE2KCheckedListDataItem yCDI)
        {
            this.Tag = yCDI;
        }

        public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
        {
            yLCB.PELMETRAAddColumnHeader(PELMETRACheckedEditListViewItem.CH_ICON, "", 20, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.None, "", "").ReadOnly = true;
            yLCB.PELMETRAAddColumnHeader(PELMETRACheckedEditListViewItem.CH_NAME, "Name", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.None, "", "");
        }

        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            this.ImageKeyPath = this.CDI.ImageKeyName;
            // The first cell is the icon column, so it carries no text.
            this.Text = "";

            this.ItemChecked = this.CDI.Checked;
            // Checked rows are drawn struck through in dim gray; unchecked rows are drawn regular
            // and black.
            if (this.ItemChecked == true)
            {
                this.FontStyle = System.Drawing.FontStyle.Strikeout;
                this.ForeColor = System.Drawing.Color.DimGray;
            }
            else
            {
                this.FontStyle = System.Drawing.FontStyle.Regular;
                this.ForeColor = System.Drawing.Color.Black;
            }

            // Appended as the second cell, under NAME.
            this.Add(((IE2KSelectionListDataItem)this.CDI).Key);

            yClearInternalSubItemsAfterwards = true;

            return true;
        }
    }
}
