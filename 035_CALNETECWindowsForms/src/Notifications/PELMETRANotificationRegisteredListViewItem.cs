/*
 * Represents one row of the registered-notifications list, holding its registration in Tag. It
 * renders the registration as icon, caption, description and sound columns. The column key
 * constants name the four headers that ApplyColumnHeaders adds, and OnRefreshEffectiveFromTag
 * fills the sub-items in that same order.
 */
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Notifications
{
    [Serializable]
	public class PELMETRANotificationRegisteredListViewItem : PELMETRAListViewItem
	{
        public const string CH_ICON = "ICON";
        public const string CH_NAME = "NAME";
        public const string CH_DESCRIPTION = "DESCRIPTION";
        public const string CH_SOUND = "SOUND";

        /// <summary>
        /// Returns null when Tag holds anything other than a registration, including the null used
        /// when building column headers.
        /// </summary>
        public PELMETRANotificationMessageRegistration MSG
        {
            get
            {
                return this.Tag as PELMETRANotificationMessageRegistration;
            }
        }

        public PELMETRANotificationRegisteredListViewItem(PELMETRANotificationMessageRegistration yMsg)
		{
            this.Tag = yMsg;
		}

        public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
        {
            base.ApplyColumnHeaders(yLCB);

            yLCB.PELMETRAAddColumnHeader(CH_ICON, "", 40, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.None, "", "");
            yLCB.PELMETRAAddColumnHeader(CH_NAME, "Registrieren für", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Registrieren für", "");
            yLCB.PELMETRAAddColumnHeader(CH_DESCRIPTION, "Beschreibung", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.None, "Beschreibung", "");
            yLCB.PELMETRAAddColumnHeader(CH_SOUND, "Klang", 100, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Wav-Datei", "");
        }

        /// <summary>
        /// Text stays blank because the first column is the icon column. The three Add calls follow
        /// the NAME, DESCRIPTION and SOUND header order, so reordering either side misaligns the
        /// columns. The sound appears as its enum member name, for example Alarm03.
        /// </summary>
        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            Text = "";
            ImageKeyPath = MSG.ImageKeyName;
            Add(MSG.Caption);
            Add(MSG.Description);
            Add(MSG.PlaySound.ToString());

            yClearInternalSubItemsAfterwards = true;
            return true;
        }

        /// <summary>
        /// Returning 0 treats every pair of rows as equal. Every column here is declared with sort
        /// type None.
        /// </summary>
        public override int OnPELMETRACompareTo(PELMETRAListViewItem yItem, SortOrder ySortOrder, string yColumnName)
        {
            return 0;
        }
    }
}
