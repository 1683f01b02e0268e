using System;
using System.Collections;
using System.ComponentModel;
using CALNETEC.Collections;
using CALNETEC.ComponentModel;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// An item that opens a submenu of further items. A group (shown with a separator line in
	/// front) begins at each item whose index is in SeparatorIndices. BeforePopup (which can
	/// cancel), Popup and PopupClosed accompany each opening of the submenu.
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class ParentBarItem : BarItem, IBarItemContainer, IParentBarItem
	{
		private BarItems items = new BarItems();
		private IntList separatorIndices = new IntList();
		private ParentBarItemStyle parentStyle = ParentBarItemStyle.Default;
		private VisualStyle style = VisualStyle.IDE;

		public event CancelEventHandler BeforePopup;

		public event EventHandler Popup;

		public event EventHandler PopupClosed;

		public ParentBarItem()
		{
		}

		public ParentBarItem(string text) : base(text)
		{
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BarItems Items
		{
			get { return items; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public IntList SeparatorIndices
		{
			get { return separatorIndices; }
		}

		/// <summary>
		/// Default opens the submenu on any click; DropDown gives the item a button part that
		/// clicks it and an arrow part that opens the submenu.
		/// </summary>
		[DefaultValue(ParentBarItemStyle.Default)]
		public ParentBarItemStyle ParentStyle
		{
			get { return parentStyle; }
			set
			{
				if(parentStyle != value)
				{
					ParentBarItemStyle oldValue = parentStyle;
					parentStyle = value;
					OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Presentation, "ParentStyle", oldValue, parentStyle));
				}
			}
		}

		/// <summary>
		/// The look of the submenu.
		/// </summary>
		[DefaultValue(VisualStyle.IDE)]
		public VisualStyle Style
		{
			get { return style; }
			set { style = value; }
		}

		public void BeginGroupAt(BarItem barItem)
		{
			int index = items.IndexOf(barItem);
			if(index >= 0 && !separatorIndices.Contains(index))
				separatorIndices.Add(index);
		}

		public void RemoveGroupAt(BarItem barItem)
		{
			int index = items.IndexOf(barItem);
			if(index >= 0)
				separatorIndices.Remove(index);
		}

		public bool IsGroupBeginning(BarItem barItem)
		{
			int index = items.IndexOf(barItem);
			return index >= 0 && separatorIndices.Contains(index);
		}

		/// <summary>
		/// Appends each item of the other menu that this one does not hold yet, keeping its group beginnings.
		/// </summary>
		public void MergeItems(ParentBarItem parentBarItem)
		{
			foreach(BarItem item in parentBarItem.Items)
			{
				if(items.Contains(item))
					continue;
				items.Add(item);
				if(parentBarItem.IsGroupBeginning(item))
					BeginGroupAt(item);
			}
		}

		public void RemoveItem(BarItem item)
		{
			items.Remove(item);
		}

		/// <summary>
		/// Raises BeforePopup and, unless a handler cancelled, Popup; true when the submenu may
		/// open.
		/// </summary>
		internal bool OnOpening()
		{
			CancelEventArgs args = new CancelEventArgs();
			if(BeforePopup != null)
				BeforePopup(this, args);
			if(args.Cancel)
				return false;
			if(Popup != null)
				Popup(this, EventArgs.Empty);
			return true;
		}

		internal void OnClosed()
		{
			if(PopupClosed != null)
				PopupClosed(this, EventArgs.Empty);
		}

		/// <summary>
		/// The copy holds the same child items and groups.
		/// </summary>
		public override object Clone()
		{
			ParentBarItem item = (ParentBarItem)base.Clone();
			item.items.AddRange(items);
			item.separatorIndices.AddRange((int[])new ArrayList(separatorIndices).ToArray(typeof(int)));
			item.parentStyle = parentStyle;
			item.style = style;
			return item;
		}
	}
}
