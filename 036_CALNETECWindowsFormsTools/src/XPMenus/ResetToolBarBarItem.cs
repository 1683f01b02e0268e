/*
 * A menu entry that resets the toolbar held in CurrentBar, which must be set before a click. A
 * click hides that bar's popup menu. Then, if a MainFrameBarManager is attached, it resets the
 * bar's container and shows a confirmation message.
 */
using System;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	internal class ResetToolBarBarItem: BarItem
	{
        private CommandBarExt curBar;
        private BarManager manager;
        public ResetToolBarBarItem(BarManager manager)
		{
            this.manager = manager;
		}

        public CommandBarExt CurrentBar
        {
            get { return curBar;}
            set {curBar = value;}
        }

        protected override void OnItemClicked(EventArgs args)
        {
            this.curBar.PopupMenu.Hide();
            // Without a main frame manager, the click only closes the popup.
            if (manager.MainFrameBarManager == null)
                return;
            manager.MainFrameBarManager.ResetContainer(this.curBar.Bar);
            System.Windows.Forms.MessageBox.Show(SR.GetString("SuccesfulToolbarResetMessage"), SR.GetString("SuccesfulResetMessageBoxTitle"));
        }
	}
}
