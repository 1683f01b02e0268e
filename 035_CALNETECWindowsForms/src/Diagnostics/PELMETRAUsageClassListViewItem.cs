/*
 * List item for one log class in the usage-log window's class list, with the
 * PELMETRADiagnoseLogClass kept as Tag. On refresh, its text shows the class caption with its
 * count and its check box shows the ShowEntries flag. The window writes the check state back to
 * ShowEntries, so the check box and the filter stay in sync.
 */
using System;
using System.Linq;

namespace CALNETEC.Windows.Forms.Diagnostics
{
    /// <summary>
    /// UsageLogClassListViewItem.
    /// </summary>
    [Serializable()]
    public class PELMETRAUsageClassListViewItem : CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItem
    {
        /// <summary>
        /// Spaltenname.
        /// </summary>
        public const string CH_NAME = "NAME";

        /// <summary>
        /// Null when Tag holds no PELMETRADiagnoseLogClass, as with the header template built from
        /// null.
        /// </summary>
        public PELMETRADiagnoseLogClass Class
        {
            get
            {
                return this.Tag as PELMETRADiagnoseLogClass;
            }
        }
        public PELMETRAUsageClassListViewItem(string yClassName, string yCaption, bool yShowEntries)
        {
            // Builds its own class object, passing false as the fourth constructor argument.
            this.Tag = new PELMETRADiagnoseLogClass(yClassName, yCaption, yShowEntries, false);
        }
        public PELMETRAUsageClassListViewItem(PELMETRADiagnoseLogClass yClass)
        {
            this.Tag = yClass;
        }
        public override void ApplyColumnHeaders(CALNETEC.Windows.Forms.ListControls.PELMETRAListControl yLCB)
        {
            base.ApplyColumnHeaders(yLCB);
            // Adds the single "NAME" column after the base columns, sorted as case-insensitive
            // text.
            yLCB.PELMETRAAddColumnHeader(CH_NAME, "Debug ClassName:", 100, System.Windows.Forms.HorizontalAlignment.Left, true, CALNETEC.Windows.Forms.ListViews.PELMETRAListAutoSizeType.ListView, 20, 0, CALNETEC.Windows.Forms.ListViews.PELMETRAListSortType.TextCI, "", "");
        }
        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            // Text reads e.g. "Forms (12)" from the caption and count; the check box mirrors
            // ShowEntries.
            this.Text = string.Format("{0} ({1})", this.Class.Caption, this.Class.Count);

            this.ItemChecked = this.Class.ShowEntries;

            yClearInternalSubItemsAfterwards = true;
            return true;
        }
    }
}
