using System;
using System.ComponentModel;
using CALNETEC.Collections;
using CALNETEC.ComponentModel;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// A menu bar or toolbar of a BarManager: its name, style and the items it shows. A group
	/// (shown with a separator in front) begins at each item whose index is in SeparatorIndices.
	/// Name and style changes are reported through PropertyChanged, so the manager's Bars can
	/// check them.
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class Bar : Component, IBarItemContainer, IChangeNotifyingItem
	{
		private string barName = string.Empty;
		private BarStyle barStyle = BarStyle.None;
		private BarItems items = new BarItems();
		private IntList separatorIndices = new IntList();
		private BarManager manager = null;

		public event CALNETECPropertyChangedEventHandler PropertyChanged;

		public Bar()
		{
		}

		public Bar(BarManager manager, string barName)
		{
			this.manager = manager;
			this.barName = barName;
		}

		[DefaultValue("")]
		public string BarName
		{
			get { return barName; }
			set
			{
				if(barName != value)
				{
					string oldValue = barName;
					barName = value;
					OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Presentation, "BarName", oldValue, barName));
				}
			}
		}

		[DefaultValue(BarStyle.None)]
		public BarStyle BarStyle
		{
			get { return barStyle; }
			set
			{
				if(barStyle != value)
				{
					BarStyle oldValue = barStyle;
					barStyle = value;
					OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Presentation, "BarStyle", oldValue, barStyle));
				}
			}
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

		public BarManager Manager
		{
			get { return manager; }
			set { manager = value; }
		}

		/// <summary>
		/// Whether the bar is being edited in a designer.
		/// </summary>
		[Browsable(false)]
		public new bool DesignMode
		{
			get { return base.DesignMode; }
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

		public void RemoveItem(BarItem item)
		{
			items.Remove(item);
		}

		/// <summary>
		/// Appends the items of another bar that this bar does not hold yet, each keeping a group
		/// that begins at it there.
		/// </summary>
		public void MergeItems(Bar bar)
		{
			foreach(BarItem item in bar.Items)
			{
				if(items.Contains(item))
					continue;
				items.Add(item);
				if(bar.IsGroupBeginning(item))
					BeginGroupAt(item);
			}
		}

		protected virtual void OnPropertyChanged(CALNETECPropertyChangedEventArgs args)
		{
			if(PropertyChanged != null)
				PropertyChanged(this, args);
		}
	}
}
