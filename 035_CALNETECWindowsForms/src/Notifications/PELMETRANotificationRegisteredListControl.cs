/*
 * Shows notification message registrations as a checked list, where each row can be switched on or
 * off and given a sound. ReadList clears the list and builds one row per registration, setting
 * each row's check from the user settings by message type name and the registration's default
 * active flag. The context menu writes the chosen sound into the selected row's registration
 * object. Both sound changes and check changes raise the control's value-changed notification.
 * MessageSubscriptions reads the rows back into subscription objects, so it reflects every edit
 * made since the last ReadList.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Notifications
{
    public class PELMETRANotificationRegisteredListControl : PELMETRAListControl
    {
        /// <summary>
        /// Builds a new array on each get, with one entry per row in list order: type name, current
        /// check state and sound. An empty list yields an empty array. The sound is read from the
        /// registration object, which the context menu changes in place.
        /// </summary>
        public PELMETRANotificationUserSettings.PELMETRANotificationMessageSubscription[] MessageSubscriptions
        {
            get
            {
                List<PELMETRANotificationUserSettings.PELMETRANotificationMessageSubscription> yRet = new List<PELMETRANotificationUserSettings.PELMETRANotificationMessageSubscription>();

                foreach (PELMETRANotificationRegisteredListViewItem yItem in PELMETRAGetItems<PELMETRANotificationRegisteredListViewItem>())
                {
                    yRet.Add(new PELMETRANotificationUserSettings.PELMETRANotificationMessageSubscription(yItem.MSG.MessageTypeName, yItem.ItemChecked, yItem.MSG.PlaySound));
                }

                return yRet.ToArray();
            }
        }

        public void ReadList(IEnumerable<PELMETRANotificationMessageRegistration> yRegistrations)
        {
            // Clearing first makes a repeated call replace the rows instead of appending to them.
            PELMETRAClearList();

            List<PELMETRANotificationRegisteredListViewItem> eItems = new List<PELMETRANotificationRegisteredListViewItem>();
            foreach (PELMETRANotificationMessageRegistration yRegentry in yRegistrations)
            {
                PELMETRANotificationRegisteredListViewItem eItem = new PELMETRANotificationRegisteredListViewItem(yRegentry);
                // The check state is set on each row before any row reaches the list.
                eItem.ItemChecked = E2KGUIManager.Notifications.UserSettings.IsSubscriptionActive(yRegentry.MessageTypeName, yRegentry.DefaultActive);
                eItems.Add(eItem);
            }
            // All rows are added in one bulk call after the loop rather than one at a time.
            PELMETRABulkAddItems(eItems.ToArray());
        }

        public PELMETRANotificationRegisteredListControl()
        {
            // Menu and column setup only runs when CALNETECRunMode.Active is set; otherwise the
            // control is left unconfigured.
            if (CALNETECRunMode.Active)
            {
                this.ListStyle = CALNETEC.Windows.Forms.ListViews.PELMETRAListViewStyle.CheckedListView;
                this.UseImageCache = true;
                // A row built with a null registration only supplies the column definitions, and
                // its ApplyColumnHeaders does not read the registration.
                this.PELMETRAApplyColumnHeadersFrom(new PELMETRANotificationRegisteredListViewItem(null), true);

                //Kontextmenüs
                CALNETEC.Windows.Forms.Menus.PELMETRAMenuItem yMI1 = this.PELMETRAListContextMenu.PELMETRAAddAfter("COPY", "SOUNDS", "Klang zuordnen", Shortcut.None, "", CALNETEC.Windows.Forms.Menus.PELMETRASeparator.Yes, "");
                // Each sound entry carries its PELMETRANotificationSoundType value in Tag. The
                // click handler recognises sound entries only by that Tag type, so any added sound
                // needs its value in Tag.
                Menus.PELMETRAMenuItem yMI_NS = yMI1.PELMETRAAddItem("NOSOUND", "<Keiner>", Shortcut.None, "", CALNETEC.Windows.Forms.Menus.PELMETRASeparator.No, "");
                yMI_NS.Tag = PELMETRANotificationSoundType.NoSound;
                Menus.PELMETRAMenuItem yMI_SD = yMI1.PELMETRAAddItem("STANDARD", "Standard(Ping)", Shortcut.None, "", CALNETEC.Windows.Forms.Menus.PELMETRASeparator.No, "");
                yMI_SD.Tag = PELMETRANotificationSoundType.Standard;
                Menus.PELMETRAMenuItem yMI_A1 = yMI1.PELMETRAAddItem("ALARM01", "Alarm01", Shortcut.None, "", CALNETEC.Windows.Forms.Menus.PELMETRASeparator.No, "");
                yMI_A1.Tag = PELMETRANotificationSoundType.Alarm01;
                Menus.PELMETRAMenuItem yMI_A2 = yMI1.PELMETRAAddItem("ALARM02", "Alarm02", Shortcut.None, "", CALNETEC.Windows.Forms.Menus.PELMETRASeparator.No, "");
                yMI_A2.Tag = PELMETRANotificationSoundType.Alarm02;
                Menus.PELMETRAMenuItem yMI_A3 = yMI1.PELMETRAAddItem("ALARM03", "Alarm03", Shortcut.None, "", CALNETEC.Windows.Forms.Menus.PELMETRASeparator.No, "");
                yMI_A3.Tag = PELMETRANotificationSoundType.Alarm03;
                Menus.PELMETRAMenuItem yMI_A4 = yMI1.PELMETRAAddItem("ALARM04", "Alarm04", Shortcut.None, "", CALNETEC.Windows.Forms.Menus.PELMETRASeparator.No, "");
                yMI_A4.Tag = PELMETRANotificationSoundType.Alarm04;
                Menus.PELMETRAMenuItem yMI_A5 = yMI1.PELMETRAAddItem("ALARM05", "Alarm05", Shortcut.None, "", CALNETEC.Windows.Forms.Menus.PELMETRASeparator.No, "");
                yMI_A5.Tag = PELMETRANotificationSoundType.Alarm05;
                Menus.PELMETRAMenuItem yMI_A6 = yMI1.PELMETRAAddItem("ALARM06", "Alarm06", Shortcut.None, "", CALNETEC.Windows.Forms.Menus.PELMETRASeparator.No, "");
                yMI_A6.Tag = PELMETRANotificationSoundType.Alarm06;
            }
        }

        public override void OnPELMETRAContextMenuItemClicked(CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuItemClickedEventArgs e)
        {
            // Base handling runs first. Afterwards, only clicks whose Tag is a sound type, and
            // only while a row is selected, change anything. The parent entry and other menu items
            // have no sound Tag and pass through untouched.
            base.OnPELMETRAContextMenuItemClicked(e);
            PELMETRANotificationRegisteredListViewItem yEDVSItem = this.PELMETRAGetFirstSelectedListViewItem<PELMETRANotificationRegisteredListViewItem>();
            if ((yEDVSItem != null)&&(e.ClickedItem.Tag is PELMETRANotificationSoundType))
            {
                yEDVSItem.MSG.PlaySound = (PELMETRANotificationSoundType)e.ClickedItem.Tag;
                // Refreshing the row makes its sound column show the new value. The chosen sound
                // is then played, and the value change is reported.
                this.PELMETRARefreshItem(yEDVSItem, true, false);
                E2KGUIManager.Notifications.PlaySound(yEDVSItem.MSG.PlaySound);
                PELMETRANotifyEventControlValueChanged();
            }
        }
     
        protected override void OnPELMETRAListViewItemsCheckStateChanged(PELMETRAListViewItemsEventArgs e)
        {
            base.OnPELMETRAListViewItemsCheckStateChanged(e);

            // Check changes are reported only while ListUIEvents is enabled. Changes made while it
            // is disabled raise no value-changed notification.
            if (this.ListUIEvents.Enabled)
            {
                PELMETRANotifyEventControlValueChanged();
            }
        }
    }
}
