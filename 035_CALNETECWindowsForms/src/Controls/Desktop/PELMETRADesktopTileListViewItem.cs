/*
 * A list view row that shows one desktop node, held in Tag, across six columns. ApplyColumnHeaders
 * declares the columns, and OnRefreshEffectiveFromTag fills the row's text and sub-items from the
 * node in the same order. The two methods must therefore change together.
 */
using System;

using System.Windows.Forms;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    [Serializable]
    public class PELMETRADesktopTileListViewItem : PELMETRAListViewItem
    {
        public const string CH_CAPTION = "CAPTION";
        public const string CH_TEXT = "TEXT";
        public const string CH_LINE1 = "LINE1";
        public const string CH_LINE2 = "LINE2";
        public const string CH_LINE3 = "LINE3";
        public const string CH_DESCRIPTION = "DESCRIPTION";

        /// <summary>
        /// Null whenever Tag holds something other than a desktop node.
        /// </summary>
        private PELMETRADesktopNodeBase NODE { get { return Tag as PELMETRADesktopNodeBase; } }

        public PELMETRADesktopTileListViewItem(PELMETRADesktopNodeBase yNode) : base()
        {
            Tag = yNode;
        }

        public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
        {
            // The base headers are added first, then the six node columns in the order the refresh
            // fills them. The constants are the column keys and the strings after them are the
            // shown titles.
            base.ApplyColumnHeaders(yLCB);

            yLCB.PELMETRAAddColumnHeader(CH_CAPTION, "Caption", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
            yLCB.PELMETRAAddColumnHeader(CH_TEXT, "Text", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
            yLCB.PELMETRAAddColumnHeader(CH_LINE1, "Zeile1", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
            yLCB.PELMETRAAddColumnHeader(CH_LINE2, "Zeile2", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
            yLCB.PELMETRAAddColumnHeader(CH_LINE3, "Zeile3", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
            yLCB.PELMETRAAddColumnHeader(CH_DESCRIPTION, "Beschreibung", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
        }

        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            // Colours follow the owning list view only once the item belongs to one.
            if (ListView != null)
                SetPELMETRAColor(PELMETRAColorPair.FromControl(ListView));

            // Text and image are reset first, so a row whose Tag is not a node shows empty text
            // and the default image instead of old values.
            Text = "";
            ImageKeyPath = PELMETRAImageNames.COMMON.PropertiesSmall;

            if (NODE != null)
            {
                // The caption fills the item's own text, the first column. The sub-items added
                // next fill the Text, Line1, Line2, Line3 and Description columns, in that order.
                Text = NODE.Caption;

                // An empty ImageKeyName keeps the default image.
                if (NODE.ImageKeyName != "")
                    ImageKeyPath = NODE.ImageKeyName;

                AddMultiLine(NODE.Text, " ", false);
                // Lines is read at indexes 0 to 2, so it needs at least three entries.
                Add(NODE.Lines[0]);
                Add(NODE.Lines[1]);
                Add(NODE.Lines[2]);
                Add(NODE.Description);
            }

            yClearInternalSubItemsAfterwards = true;
            return true;
        }

    }
}
