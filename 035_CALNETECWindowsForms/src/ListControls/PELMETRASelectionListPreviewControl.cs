namespace CALNETEC.Windows.Forms.ListControls
{
    using CALNETEC.Common;
    using CALNETEC.Windows.Forms.ListViews;
    using CALNETEC.Windows.Forms.Previews;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Anzeige der Description des PELMETRASelectionListDataItem
    /// </summary>
    public class PELMETRASelectionListPreviewControl : PELMETRAPreviewSimpleTextControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PELMETRASelectionListPreviewControl"/> class.
        /// </summary>
        public PELMETRASelectionListPreviewControl()
            : base()
        {
            // The 22 px left inset sets the preview text off from the left edge.
            this.TextPadding = new System.Windows.Forms.Padding(22, 0, 0, 0); // links, oben, rechts, unten
        }

        /// <summary>
        /// Liefert den Text für die Anzeige der Description
        /// </summary>
        /// <param name="yItem"></param>
        /// <returns></returns>
        protected override String OnPELMETRAGetPreviewTextFromListViewItem(PELMETRAListViewItemBase yItem)
        {
            // Multiselect: alle Beschreibungen mit einem Crlf kombinieren
            if (this.PELMETRAParentListControlJIT.MultiSelect == true &&
                this.PELMETRAParentListControlJIT.SelectedCount > 1)
            {
                // The order follows the selection; empty descriptions are passed on to
                // ConcatTrimmedZeilen as they are.
                List<string> yTexte = new List<string>();
                foreach (PELMETRASelectionListViewItem eItem in this.PELMETRAParentListControlJIT.PELMETRAGetSelectedItems<PELMETRASelectionListViewItem>())
                {
                    yTexte.Add(eItem.SDI.Description);
                }

                return StringHelpers.ConcatTrimmedZeilen(yTexte.ToArray(), true);
            }
            else
            {
                PELMETRASelectionListViewItem yRLI = yItem as PELMETRASelectionListViewItem;
                if (yRLI != null)
                {
                    return yRLI.SDI.Description;
                }
                else
                {
                    // Anything other than a selection view item, including null, gives an empty
                    // preview.
                    return "";
                }
            }
        }
    }
}
