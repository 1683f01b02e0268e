using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.ComponentModel;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Builds the Windows Forms tool strip items that show bar items. A ParentBarItem gets a
	/// drop-down whose entries are built anew each time it opens, after its BeforePopup and Popup
	/// events; PopupClosed follows when it closes. A click on an entry clicks the bar item. Until
	/// a submenu is built, a hidden place holder stands in it, so that its entry can open it.
	/// </summary>
	internal class BarStripBuilder
	{
		private BarStripBuilder()
		{
		}

		/// <summary>
		/// Adds the entries for the items of a container, with a separator in front of each group
		/// that begins at a shown item (never in front of the first shown entry). bar is the bar
		/// shown, or null for a menu; withShortcuts gives menu entries their shortcut keys.
		/// </summary>
		internal static void AddItems(ToolStripItemCollection target, IBarItemContainer container, Bar bar, bool inMenu, bool withShortcuts, Hashtable entriesByItem)
		{
			bool anyShown = false;
			foreach(BarItem item in container.Items)
			{
				bool shown = IsShown(item, bar);
				if(shown && anyShown && container.IsGroupBeginning(item))
					target.Add(new ToolStripSeparator());
				ToolStripItem entry = CreateEntry(item, inMenu, withShortcuts);
				Apply(entry, item, shown, inMenu, withShortcuts);
				target.Add(entry);
				if(entriesByItem != null)
					entriesByItem[item] = entry;
				if(shown)
					anyShown = true;
			}
		}

		/// <summary>
		/// Whether an item shows in a bar: a user's choice kept by the main frame manager wins
		/// over the item's Visible.
		/// </summary>
		internal static bool IsShown(BarItem item, Bar bar)
		{
			if(bar == null)
				return item.Visible;
			BarManager manager = item.Manager != null ? item.Manager : bar.Manager;
			if(manager != null && manager.MainFrameBarManager != null)
				return manager.MainFrameBarManager.ShouldDrawVisibleInBar(item, bar);
			return item.Visible;
		}

		internal static ToolStripItem CreateEntry(BarItem item, bool inMenu, bool withShortcuts)
		{
			ParentBarItem parent = item as ParentBarItem;
			if(parent != null)
			{
				ToolStripDropDownItem dropDownItem;
				if(inMenu)
				{
					dropDownItem = new ToolStripMenuItem();
					dropDownItem.Click += new EventHandler(EntryClicked);
				}
				else if(parent.ParentStyle == ParentBarItemStyle.DropDown)
				{
					ToolStripSplitButton splitButton = new ToolStripSplitButton();
					splitButton.ButtonClick += new EventHandler(EntryClicked);
					dropDownItem = splitButton;
				}
				else
				{
					ToolStripDropDownButton button = new ToolStripDropDownButton();
					button.ShowDropDownArrow = false;
					button.Click += new EventHandler(EntryClicked);
					dropDownItem = button;
				}
				dropDownItem.Tag = parent;
				AddPlaceHolder(dropDownItem);
				dropDownItem.DropDown.Tag = withShortcuts;
				dropDownItem.DropDown.Opening += new CancelEventHandler(DropDownOpeningCancelable);
				dropDownItem.DropDownClosed += new EventHandler(DropDownClosed);
				return dropDownItem;
			}

			ToolStripItem entry;
			if(item is StaticBarItem)
				entry = new ToolStripLabel();
			else if(inMenu)
				entry = new ToolStripMenuItem();
			else
				entry = new ToolStripButton();
			entry.Tag = item;
			if(!(item is StaticBarItem))
				entry.Click += new EventHandler(EntryClicked);
			return entry;
		}

		/// <summary>
		/// Copies text, image, state and shortcut of the item onto its entry.
		/// </summary>
		internal static void Apply(ToolStripItem entry, BarItem item, bool shown, bool inMenu, bool withShortcuts)
		{
			entry.Text = item.Text;
			entry.Enabled = item.Enabled;
			entry.Visible = shown;
			entry.Image = GetImage(item);
			entry.ToolTipText = item.Text.Replace("&", string.Empty);

			// In menus the image stands beside the text unless the item is to show text only
			// there; on bars an item with an image shows the image alone unless its style asks
			// for text.
			if(inMenu)
				entry.DisplayStyle = item.PaintStyle == PaintStyle.TextOnly || item.PaintStyle == PaintStyle.TextOnlyInMenus ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText;
			else if(entry.Image == null || item.PaintStyle == PaintStyle.TextOnly)
				entry.DisplayStyle = ToolStripItemDisplayStyle.Text;
			else if(item.PaintStyle == PaintStyle.ImageAndText)
				entry.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			else
				entry.DisplayStyle = ToolStripItemDisplayStyle.Image;

			ToolStripMenuItem menuEntry = entry as ToolStripMenuItem;
			if(menuEntry != null)
			{
				menuEntry.Checked = item.Checked;
				Keys keys = (Keys)item.Shortcut;
				menuEntry.ShortcutKeyDisplayString = item.Shortcut == Shortcut.None ? null : TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString(keys);
				if(withShortcuts && item.Shortcut != Shortcut.None && ToolStripManager.IsValidShortcut(keys))
					menuEntry.ShortcutKeys = keys;
				else
					menuEntry.ShortcutKeys = Keys.None;
			}
			ToolStripButton button = entry as ToolStripButton;
			if(button != null)
				button.Checked = item.Checked;
		}

		private static Image GetImage(BarItem item)
		{
			ImageList images = item.ImageList;
			if(images == null || item.ImageIndex < 0 || item.ImageIndex >= images.Images.Count)
				return null;
			return images.Images[item.ImageIndex];
		}

		/// <summary>
		/// An entry with a hidden place holder shows its submenu arrow before the submenu was
		/// built.
		/// </summary>
		private static void AddPlaceHolder(ToolStripDropDownItem dropDownItem)
		{
			ToolStripMenuItem placeHolder = new ToolStripMenuItem();
			placeHolder.Visible = false;
			dropDownItem.DropDownItems.Add(placeHolder);
		}

		internal static void ClearEntries(ToolStripItemCollection entries)
		{
			ToolStripItem[] old = new ToolStripItem[entries.Count];
			entries.CopyTo(old, 0);
			entries.Clear();
			foreach(ToolStripItem entry in old)
				entry.Dispose();
		}

		private static void EntryClicked(object sender, EventArgs e)
		{
			BarItem item = ((ToolStripItem)sender).Tag as BarItem;
			if(item != null)
				item.PerformClick();
		}

		/// <summary>
		/// Builds the submenu as it opens; a BeforePopup handler that cancels keeps it closed.
		/// </summary>
		private static void DropDownOpeningCancelable(object sender, CancelEventArgs e)
		{
			ToolStripDropDown dropDown = (ToolStripDropDown)sender;
			ToolStripDropDownItem dropDownItem = (ToolStripDropDownItem)dropDown.OwnerItem;
			ParentBarItem parent = (ParentBarItem)dropDownItem.Tag;
			bool withShortcuts = dropDown.Tag is bool && (bool)dropDown.Tag;
			ClearEntries(dropDownItem.DropDownItems);
			AddPlaceHolder(dropDownItem);
			if(!parent.OnOpening())
			{
				e.Cancel = true;
				return;
			}
			AddItems(dropDownItem.DropDownItems, parent, null, true, withShortcuts, null);
			ApplyStyle(dropDown, parent.Style);
		}

		private static void DropDownClosed(object sender, EventArgs e)
		{
			ParentBarItem parent = (ParentBarItem)((ToolStripDropDownItem)sender).Tag;
			parent.OnClosed();
		}

		internal static void ApplyStyle(ToolStrip strip, VisualStyle style)
		{
			strip.RenderMode = style == VisualStyle.Office2003 ? ToolStripRenderMode.Professional : ToolStripRenderMode.System;
		}
	}

	/// <summary>
	/// The strip showing one bar on the form. It is built anew when the bar's items change, and
	/// the entry of an item follows the item's property changes.
	/// </summary>
	internal class BarStrip : IDisposable
	{
		private BarManager manager;
		private Bar bar;
		private ToolStrip strip;
		private Hashtable entriesByItem = new Hashtable();

		public BarStrip(BarManager manager, Bar bar)
		{
			this.manager = manager;
			this.bar = bar;
			if((bar.BarStyle & BarStyle.IsMainMenu) > 0)
				strip = new MenuStrip();
			else
				strip = new ToolStrip();
			strip.Dock = DockStyle.Top;
			strip.Name = bar.BarName;
			strip.Text = bar.BarName;
			strip.Tag = bar;
			Fill();
			bar.Items.ListChanged += new EventHandler(ItemsChanged);
			bar.Items.ItemPropertyChanged += new CALNETECPropertyChangedEventHandler(ItemPropertyChanged);
		}

		public ToolStrip Strip
		{
			get { return strip; }
		}

		public Bar Bar
		{
			get { return bar; }
		}

		private void Fill()
		{
			strip.SuspendLayout();
			BarStripBuilder.ClearEntries(strip.Items);
			entriesByItem.Clear();
			bool inMenu = strip is MenuStrip;
			BarStripBuilder.AddItems(strip.Items, bar, bar, inMenu, true, entriesByItem);
			BarStripBuilder.ApplyStyle(strip, manager.Style);
			bool anyShown = false;
			foreach(BarItem item in bar.Items)
				if(BarStripBuilder.IsShown(item, bar))
					anyShown = true;
			strip.Visible = anyShown;
			strip.ResumeLayout();
		}

		private void ItemsChanged(object sender, EventArgs e)
		{
			Fill();
		}

		private void ItemPropertyChanged(object sender, CALNETECPropertyChangedEventArgs e)
		{
			ToolStripItem entry = entriesByItem[sender] as ToolStripItem;
			// Showing or hiding an item can add or drop a separator, so the strip is built anew.
			if(entry == null || e.PropertyName == "Visible")
			{
				Fill();
				return;
			}
			BarItem item = (BarItem)sender;
			BarStripBuilder.Apply(entry, item, BarStripBuilder.IsShown(item, bar), strip is MenuStrip, true);
		}

		public void Dispose()
		{
			bar.Items.ListChanged -= new EventHandler(ItemsChanged);
			bar.Items.ItemPropertyChanged -= new CALNETECPropertyChangedEventHandler(ItemPropertyChanged);
			if(strip.Parent != null)
				strip.Parent.Controls.Remove(strip);
			strip.Dispose();
		}
	}

	/// <summary>
	/// The strips of a manager's bars on its form. The strips are kept behind the form's other
	/// controls, so that they are docked first and stand above them, the first bar uppermost.
	/// </summary>
	internal class BarStripsHost : IDisposable
	{
		private BarManager manager;
		private Form form;
		private ArrayList strips = new ArrayList();
		private bool arranging = false;

		public BarStripsHost(BarManager manager, Form form)
		{
			this.manager = manager;
			this.form = form;
			manager.Bars.ListChanged += new EventHandler(BarsChanged);
			form.ControlAdded += new ControlEventHandler(FormControlAdded);
		}

		public void Rebuild()
		{
			RemoveStrips();
			form.SuspendLayout();
			foreach(Bar bar in manager.Bars)
			{
				BarStrip barStrip = new BarStrip(manager, bar);
				strips.Add(barStrip);
				arranging = true;
				form.Controls.Add(barStrip.Strip);
				arranging = false;
				if(barStrip.Strip is MenuStrip && form.MainMenuStrip == null)
					form.MainMenuStrip = (MenuStrip)barStrip.Strip;
			}
			Arrange();
			form.ResumeLayout();
		}

		private void Arrange()
		{
			arranging = true;
			for(int i = strips.Count - 1; i >= 0; i--)
				((BarStrip)strips[i]).Strip.SendToBack();
			arranging = false;
		}

		private void BarsChanged(object sender, EventArgs e)
		{
			if(!manager.Initializing)
				Rebuild();
		}

		private void FormControlAdded(object sender, ControlEventArgs e)
		{
			if(!arranging)
				Arrange();
		}

		private void RemoveStrips()
		{
			foreach(BarStrip barStrip in strips)
			{
				if(form.MainMenuStrip == barStrip.Strip)
					form.MainMenuStrip = null;
				barStrip.Dispose();
			}
			strips.Clear();
		}

		public void Dispose()
		{
			manager.Bars.ListChanged -= new EventHandler(BarsChanged);
			form.ControlAdded -= new ControlEventHandler(FormControlAdded);
			RemoveStrips();
		}
	}
}
