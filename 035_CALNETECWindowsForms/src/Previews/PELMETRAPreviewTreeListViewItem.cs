/*
 * A tree-list row that keeps a name/value pair in its Tag, showing the name as the row text and
 * the value as its one subitem. It defines the name and value columns for any list it is applied
 * to, and child rows are created from new pairs through ItemAdd.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.Previews
{
    /// <summary>
    /// ListView-Item zur Darstellung einer Name/Wert-Information in der Treelist
    /// </summary>
    [Serializable]
    public class PELMETRAPreviewTreeListViewItem : PELMETRAListViewItem
    {
        #region *** Spaltennamen ***
        /// <summary>
        /// "NAME"
        /// </summary>
        public const string CH_NAME = "NAME";
        /// <summary>
        /// "VALUE"
        /// </summary>
        public const string CH_VALUE = "VALUE";
        #endregion

        /// <summary>
        /// Read through an as-cast, so it is null when Tag holds another type or the item was built
        /// with a null pair.
        /// </summary>
        public IE2KNameValuePair NVP { get { return this.Tag as IE2KNameValuePair; } }

        public PELMETRAPreviewTreeListViewItem(IE2KNameValuePair yNVP)
            : base()
        {
            Tag = yNVP;
        }
        public PELMETRAPreviewTreeListViewItem(string yName, string yValue)
            : base()
        {
            Tag = new PELMETRANameValuePair(yName, yValue);
        }

        #region *** Basis: PELMETRAListViewItemBase ***

        /// <summary>
        /// The name column is fixed at width 150 and read-only, while the value column starts at 30
        /// and auto-sizes to the list view.
        /// </summary>
        public override void ApplyColumnHeaders(PELMETRAListView yLVW)
        {
            // Spaltenkopfänderungen im Nativen ListView verbieten
            yLVW.PELMETRAAddColumnHeader(CH_NAME, "Name", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "", "").ReadOnly = true;

            // Spaltenkopfänderungen im Nativen ListView zulassen
            yLVW.PELMETRAAddColumnHeader(CH_VALUE, "Wert", 30, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.None, "", "");
        }
        /// <summary>
        /// Rebuilds the row from the pair: no image, the name as the text and the value added as
        /// the only subitem.
        /// </summary>
        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            ImageIndex = -1;
            Text = NVP.Name;

            // Turned off so the value subitem can keep its own style instead of taking the row's.
            UseItemStyleForSubItems = false;

            Add(NVP.Value);

            // Unterklasse nach dem Erzeugen direkt löschen
            yClearInternalSubItemsAfterwards = true;
            return true;
        }
        #endregion

        #region *** zentrale Zugriffsmethoden ***
        public PELMETRAPreviewTreeListViewItem PELMETRAAddItem(string yName, string yValue)
        {
            return PELMETRAAddItem(new CALNETEC.Common.PELMETRANameValuePair(yName, yValue));
        }
        public PELMETRAPreviewTreeListViewItem PELMETRAAddItem(CALNETEC.Common.IE2KNameValuePair yNVP)
        {
            // The pair is wrapped in a new item and added as a child, and the result is cast back,
            // giving null if ItemAdd returns another type.
            return ItemAdd(new PELMETRAPreviewTreeListViewItem(yNVP)) as PELMETRAPreviewTreeListViewItem;
        }
        #endregion
    }
}
