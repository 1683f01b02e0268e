/*
 * Builds one printer row. ApplyColumnHeaders defines five columns by key,
 * OnRefreshEffectiveFromTag fills the icon and cells from the PELMETRAPrinterInfo in Tag, and
 * OnPELMETRACompareTo orders two rows by the column being sorted. The CH_ constants tie these
 * three together, so a new column needs a header, a cell added in the same position and, if it
 * should sort, a case in the comparison.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Printing
{
    /// <summary>
    /// One row per printer; the PELMETRAPrinterInfo is kept in Tag.
    /// </summary>
    [Serializable]
    public class PELMETRAPrinterListViewItem : PELMETRAListViewItem
    {
        public const string CH_ICON = "ICON";
        public const string CH_DISPLAYNAME = "DISPLAYNAME";
        public const string CH_PRINTERNAME = "PRINTERNAME";
        public const string CH_POPRTNAME = "PORTNAME";
        public const string CH_ATTRIBUTES = "ATTRIBUTES";

        /// <summary>
        /// Read from Tag on every access, so a replaced tag takes effect at the next refresh or
        /// comparison.
        /// </summary>
        private PELMETRAPrinterInfo PI => this.GetTagAs<PELMETRAPrinterInfo>();

        public PELMETRAPrinterListViewItem(PELMETRAPrinterInfo yPrinterInfo)
        {
            Tag = yPrinterInfo;
        }

        public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
        {
            // Header order must match the order of the Add calls in OnRefreshEffectiveFromTag; the
            // icon column takes Text and the others take the added cells.
            yLCB.PELMETRAAddColumnHeader(CH_ICON, "", 30, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "Icon", "");
            yLCB.PELMETRAAddColumnHeader(CH_DISPLAYNAME, "Name", 100, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.ListViewItem, "Anzeigename", "");
            yLCB.PELMETRAAddColumnHeader(CH_PRINTERNAME, "Druckername", 100, HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.ListViewItem, "Name(technisch)", "");
            yLCB.PELMETRAAddColumnHeader(CH_POPRTNAME, "Portname", 100, HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.ListViewItem, "Portname(technisch)", "");
            yLCB.PELMETRAAddColumnHeader(CH_ATTRIBUTES, "Attribute", 100, HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.None, "Druck-Attribute(technisch)", "");
        }

        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            // Bild
            if (PI.IsDriverOnly)
            {
                // Driver-only printers get the empty print image; the default check below runs
                // afterwards and overrides either choice with PrintQuick.
                ImageKeyPath = PELMETRAImageNames.PRINT.Empty;
            }
            else
            {
                ImageKeyPath = PELMETRAImageNames.PRINT.Print;
            }
            if (PI.IsDefault)
            {
                ImageKeyPath = PELMETRAImageNames.PRINT.PrintQuick;
            }

            // Wert in Listviewitem
            Text = "";
            // Text stays empty for the icon column; the four values follow in header order, with
            // Attributes shown through the flags enum's ToString, such as "DEFAULT, LOCAL".
            Add(PI.DisplayName);
            Add(PI.PrinterName);
            Add(PI.PortName);
            Add(PI.Attributes.ToString());
            yClearInternalSubItemsAfterwards = true;
            return true;
        }

        public override int OnPELMETRACompareTo(PELMETRAListViewItem yItem, SortOrder ySortOrder, string yColumnName)
        {
            int result = 0;
            // Rows compare equal when no sort order is set.
            if (ySortOrder != SortOrder.None)
            {
                // A row without printer info sorts before one with info, and two such rows compare
                // equal.
                PELMETRAPrinterInfo me = PI;
                // The other item is cast directly, so comparing with a row of another type throws
                // InvalidCastException.
                PELMETRAPrinterInfo other = ((PELMETRAPrinterListViewItem)yItem).PI;

                // nullprüfungen
                if (me is null && other is null)
                {
                    // beides null
                    return 0;
                }
                else if (me is null && other is not null)
                {
                    // me null, other nicht
                    return -1;
                }
                else if (me is not null && other is null)
                {
                    // other null, me nicht
                    return 1;
                }

                // CH_ATTRIBUTES (whose header uses PELMETRAListSortType.None) and unknown column
                // names have no case, so they compare equal.
                switch (yColumnName)
                {
                    case CH_ICON:
                        // bool.CompareTo puts false before true, so in ascending order the default
                        // printer comes after all others.
                        result = me.IsDefault.CompareTo(other.IsDefault);
                        break;

                    case CH_DISPLAYNAME:
                        result = me.DisplayName.CompareTo(other.DisplayName);
                        break;

                    case CH_PRINTERNAME:
                        result = me.PrinterName.CompareTo(other.PrinterName);
                        break;

                    case CH_POPRTNAME:
                        result = me.PortName.CompareTo(other.PortName);
                        break;
                }
            }
            return result;
        }
    }
}
