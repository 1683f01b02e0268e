/*
 * Tests that PopupMenusManager attaches a PopupMenu to a control through a placeholder
 * ContextMenu. Setting the same menu again keeps that placeholder, and setting null removes it.
 * While the control has the menu, a matching shortcut key in the control's key preprocessing
 * clicks the enabled menu item.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Tools.XPMenus;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsTools
{
	public class PopupMenusManagerTests
	{
		/// <summary>
		/// Builds a PopupMenu whose ParentBarItem holds just the given item.
		/// </summary>
		private static PopupMenu CreateMenu(BarItem item)
		{
			PopupMenu menu = new PopupMenu();
			menu.ParentBarItem = new ParentBarItem();
			menu.ParentBarItem.Items.Add(item);
			return menu;
		}

		[Fact]
		public void MenuIsAttachedThroughAPlaceHolderUntilDetached()
		{
			using(PopupMenusManager manager = new PopupMenusManager())
			using(Control control = new Control())
			{
				PopupMenu first = CreateMenu(new BarItem("A"));
				PopupMenu second = CreateMenu(new BarItem("B"));

				manager.SetXPContextMenu(control, first);
				ContextMenu placeHolder = control.ContextMenu;
				Assert.NotNull(placeHolder);
				Assert.Same(first, manager.GetXPContextMenu(control));

				// Setting the menu the control already has leaves the same placeholder object in
				// place.
				manager.SetXPContextMenu(control, first);
				Assert.Same(placeHolder, control.ContextMenu);

				manager.SetXPContextMenu(control, second);
				Assert.Same(second, manager.GetXPContextMenu(control));
				Assert.NotNull(control.ContextMenu);

				manager.SetXPContextMenu(control, null);
				Assert.Null(manager.GetXPContextMenu(control));
				Assert.Null(control.ContextMenu);
			}
		}

		[Fact]
		public void ShortcutKeyOfTheControlClicksTheEnabledMenuItem()
		{
			using(PopupMenusManager manager = new PopupMenusManager())
			using(Control control = new Control())
			{
				BarItem refresh = new BarItem("Refresh");
				refresh.Shortcut = Shortcut.F5;
				int clicks = 0;
				refresh.Click += delegate { clicks++; };
				manager.SetXPContextMenu(control, CreateMenu(refresh));

				// 0x100 is the Windows WM_KEYDOWN message, and its wParam carries the virtual key,
				// here F5, which matches the item's Shortcut.
				Message key = Message.Create(IntPtr.Zero, 0x100, (IntPtr)(int)Keys.F5, IntPtr.Zero);
				Assert.True(control.PreProcessMessage(ref key));
				Assert.Equal(1, clicks);

				refresh.Enabled = false;
				// Once the item is disabled, PreProcessMessage reports the key as unhandled and
				// the click count stays at one.
				Assert.False(control.PreProcessMessage(ref key));
				Assert.Equal(1, clicks);
			}
		}
	}
}
