/*
 * Shows another bar item as a checkable entry whose check mark tells whether that item is visible
 * in one particular bar, and a click flips that per-bar visibility. Text, image index, image list
 * and shortcut are read from the wrapped item, and the overridden setters throw values away. The
 * target bar is kept in Tag and cast back to Bar on each use.
 */
using System;
using CALNETEC.ComponentModel;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	internal class ButtonVisibilityToggleBarItem : BarItem
	{

        private BarItem barItem;

        public ButtonVisibilityToggleBarItem(BarItem barItem, Bar bar)
		{
            this.barItem = barItem;
            this.Tag = bar;
        }

        public override string Text
        {
            get { return barItem.Text; }
            set{}
        }

        public override int ImageIndex
        {
            get { return barItem.ImageIndex; }
            set { }
        }

        public override System.Windows.Forms.ImageList ImageList
        {
            get { return barItem.ImageList; }
        }

        public override System.Windows.Forms.Shortcut Shortcut
        {
            get { return barItem.Shortcut; }
            set { }
        }

        public override bool Checked
        {
            get
            {
                // A stored per-bar preference decides first; without one, the wrapped item's own
                // Visible flag sets the check mark.
                if (barItem.Manager.MainFrameBarManager.IsBarItemVisibilityPrefAvailable(barItem, (Bar)Tag))
                    return barItem.Manager.MainFrameBarManager.ShouldDrawVisibleInBar(barItem, (Bar)Tag);
                return barItem.Visible;
            }
            set { }
        }

        protected override void OnItemClicked(EventArgs args)
        {
            // Stores the opposite of the current check state, then raises change notices on the
            // wrapped item (Visible) and on this entry (Checked) so both are redrawn.
            barItem.Manager.MainFrameBarManager.SetUserVisibilityPreferenceInBar(barItem, (Bar)Tag, !this.Checked);
            barItem.OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Presentation, "Visible", null, null));
            this.OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Presentation, "Checked", null, null));
        }
    }
}
