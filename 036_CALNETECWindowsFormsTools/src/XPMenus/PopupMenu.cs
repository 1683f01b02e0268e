using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Data of the BeforePopup event of a PopupMenu; setting Cancel keeps the menu closed.
	/// </summary>
	public class CancelMouseEventArgs : CancelEventArgs
	{
		public CancelMouseEventArgs()
		{
		}
	}

	public delegate void CancelMouseEventHandler(object sender, CancelMouseEventArgs e);

	/// <summary>
	/// A context menu showing the items of its ParentBarItem. Show raises BeforePopup (which can
	/// cancel), then the ParentBarItem's BeforePopup and Popup, and builds the menu; the
	/// ParentBarItem's PopupClosed follows when the menu closes. With SynchronousPopup, Show
	/// returns only after the menu closed.
	/// </summary>
	[ToolboxItem(true)]
	public class PopupMenu : Component
	{
		private ParentBarItem parentBarItem = null;
		private bool synchronousPopup = false;
		private ContextMenuStrip menuStrip = null;

		public event CancelMouseEventHandler BeforePopup;

		public PopupMenu()
		{
		}

		public PopupMenu(IContainer container) : this()
		{
			if(container != null)
				container.Add(this);
		}

		[DefaultValue(null)]
		public ParentBarItem ParentBarItem
		{
			get { return parentBarItem; }
			set { parentBarItem = value; }
		}

		[DefaultValue(false)]
		public bool SynchronousPopup
		{
			get { return synchronousPopup; }
			set { synchronousPopup = value; }
		}

		/// <summary>
		/// Shows the menu at a point given in the control's client coordinates.
		/// </summary>
		public void Show(Control control, Point pos)
		{
			CancelMouseEventArgs args = new CancelMouseEventArgs();
			OnBeforePopup(args);
			if(args.Cancel || parentBarItem == null)
				return;
			if(!parentBarItem.OnOpening())
				return;

			CloseMenuStrip();
			menuStrip = new ContextMenuStrip();
			BarStripBuilder.AddItems(menuStrip.Items, parentBarItem, null, true, false, null);
			BarStripBuilder.ApplyStyle(menuStrip, parentBarItem.Style);
			menuStrip.Closed += new ToolStripDropDownClosedEventHandler(MenuStripClosed);
			ContextMenuStrip shown = menuStrip;
			shown.Show(control, pos);

			if(synchronousPopup)
			{
				while(shown.Visible)
				{
					Application.DoEvents();
					Thread.Sleep(10);
				}
			}
		}

		/// <summary>
		/// True while the menu shown by Show is open.
		/// </summary>
		public bool IsShowing()
		{
			return menuStrip != null && menuStrip.Visible;
		}

		protected virtual void OnBeforePopup(CancelMouseEventArgs args)
		{
			if(BeforePopup != null)
				BeforePopup(this, args);
		}

		private void MenuStripClosed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			if(parentBarItem != null)
				parentBarItem.OnClosed();
		}

		private void CloseMenuStrip()
		{
			if(menuStrip != null)
			{
				menuStrip.Closed -= new ToolStripDropDownClosedEventHandler(MenuStripClosed);
				menuStrip.Dispose();
				menuStrip = null;
			}
		}

		/// <summary>
		/// Clicks the first enabled and shown item of the menu (submenus included) whose shortcut
		/// is the key; true when an item took the key.
		/// </summary>
		public bool ProcessShortcut(Keys keyData, Control control)
		{
			if(parentBarItem == null || keyData == Keys.None)
				return false;
			BarItem item = FindShortcutItem(parentBarItem, keyData);
			if(item == null)
				return false;
			item.PerformClick();
			return true;
		}

		private static BarItem FindShortcutItem(ParentBarItem parent, Keys keyData)
		{
			foreach(BarItem item in parent.Items)
			{
				if(!item.Visible || !item.Enabled)
					continue;
				if(item.Shortcut != Shortcut.None && (Keys)item.Shortcut == keyData)
					return item;
				ParentBarItem subMenu = item as ParentBarItem;
				if(subMenu != null)
				{
					BarItem found = FindShortcutItem(subMenu, keyData);
					if(found != null)
						return found;
				}
			}
			return null;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
				CloseMenuStrip();
			base.Dispose(disposing);
		}
	}
}
