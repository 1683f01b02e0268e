using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.ComponentModel;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// A command of a menu or toolbar. The same item can stand in several bars and menus at once;
	/// each of them shows its text, image, shortcut and state, and a click on any of them raises
	/// Click. Every property change is reported through PropertyChanged, so the places showing the
	/// item can follow it.
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class BarItem : Component, IChangeNotifyingItem, ICloneable
	{
		private string id = string.Empty;
		private string text = string.Empty;
		private bool enabled = true;
		private bool visible = true;
		private bool isChecked = false;
		private int imageIndex = -1;
		private ImageList imageList = null;
		private ImageList largeImageList = null;
		private Shortcut shortcut = Shortcut.None;
		private PaintStyle paintStyle = PaintStyle.Default;
		private int categoryIndex = -1;
		private object tag = null;
		private BarManager manager = null;

		public event EventHandler Click;

		public event CALNETECPropertyChangedEventHandler PropertyChanged;

		public BarItem()
		{
		}

		public BarItem(string text)
		{
			this.text = text;
		}

		/// <summary>
		/// The name under which the item is found in its manager and menus.
		/// </summary>
		[DefaultValue("")]
		public string ID
		{
			get { return id; }
			set
			{
				if(id != value)
				{
					string oldValue = id;
					id = value;
					OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Cosmetic, "ID", oldValue, id));
				}
			}
		}

		[DefaultValue("")]
		public virtual string Text
		{
			get { return text; }
			set
			{
				if(text != value)
				{
					string oldValue = text;
					text = value;
					OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Presentation, "Text", oldValue, text));
				}
			}
		}

		[DefaultValue(true)]
		public bool Enabled
		{
			get { return enabled; }
			set
			{
				if(enabled != value)
				{
					enabled = value;
					OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Cosmetic, "Enabled", !value, value));
				}
			}
		}

		[DefaultValue(true)]
		public bool Visible
		{
			get { return visible; }
			set
			{
				if(visible != value)
				{
					visible = value;
					OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Presentation, "Visible", !value, value));
				}
			}
		}

		[DefaultValue(false)]
		public virtual bool Checked
		{
			get { return isChecked; }
			set
			{
				if(isChecked != value)
				{
					isChecked = value;
					OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Cosmetic, "Checked", !value, value));
				}
			}
		}

		[DefaultValue(-1)]
		public virtual int ImageIndex
		{
			get { return imageIndex; }
			set
			{
				if(imageIndex != value)
				{
					int oldValue = imageIndex;
					imageIndex = value;
					OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Cosmetic, "ImageIndex", oldValue, imageIndex));
				}
			}
		}

		/// <summary>
		/// The item's own image list; an item without one uses the image list of its manager.
		/// </summary>
		[DefaultValue(null)]
		public virtual ImageList ImageList
		{
			get
			{
				if(imageList == null && manager != null)
					return manager.ImageList;
				return imageList;
			}
			set
			{
				if(imageList != value)
				{
					ImageList oldValue = imageList;
					imageList = value;
					OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Cosmetic, "ImageList", oldValue, imageList));
				}
			}
		}

		/// <summary>
		/// The item's own list of large images; an item without one uses the large image list of
		/// its manager.
		/// </summary>
		[DefaultValue(null)]
		public ImageList LargeImageList
		{
			get
			{
				if(largeImageList == null && manager != null)
					return manager.LargeImageList;
				return largeImageList;
			}
			set
			{
				if(largeImageList != value)
				{
					ImageList oldValue = largeImageList;
					largeImageList = value;
					OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Cosmetic, "LargeImageList", oldValue, largeImageList));
				}
			}
		}

		[DefaultValue(Shortcut.None)]
		public virtual Shortcut Shortcut
		{
			get { return shortcut; }
			set
			{
				if(shortcut != value)
				{
					Shortcut oldValue = shortcut;
					shortcut = value;
					OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Presentation, "Shortcut", oldValue, shortcut));
				}
			}
		}

		[DefaultValue(PaintStyle.Default)]
		public PaintStyle PaintStyle
		{
			get { return paintStyle; }
			set
			{
				if(paintStyle != value)
				{
					PaintStyle oldValue = paintStyle;
					paintStyle = value;
					OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Presentation, "PaintStyle", oldValue, paintStyle));
				}
			}
		}

		/// <summary>
		/// Index into the manager's Categories; -1 for no category.
		/// </summary>
		[DefaultValue(-1)]
		public int CategoryIndex
		{
			get { return categoryIndex; }
			set { categoryIndex = value; }
		}

		[DefaultValue(null), Browsable(false)]
		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BarManager Manager
		{
			get { return manager; }
			set { manager = value; }
		}

		/// <summary>
		/// Raises Click, as a click on the item does; a disabled item ignores it.
		/// </summary>
		public void PerformClick()
		{
			if(Enabled)
				OnItemClicked(EventArgs.Empty);
		}

		protected virtual void OnItemClicked(EventArgs args)
		{
			if(Click != null)
				Click(this, args);
		}

		protected internal virtual void OnPropertyChanged(CALNETECPropertyChangedEventArgs args)
		{
			if(PropertyChanged != null)
				PropertyChanged(this, args);
		}

		/// <summary>
		/// A new item of the same type with the same properties; the event handlers and the
		/// manager are not taken over.
		/// </summary>
		public virtual object Clone()
		{
			BarItem item = (BarItem)Activator.CreateInstance(GetType());
			item.id = id;
			item.text = text;
			item.enabled = enabled;
			item.visible = visible;
			item.isChecked = isChecked;
			item.imageIndex = imageIndex;
			item.imageList = imageList;
			item.largeImageList = largeImageList;
			item.shortcut = shortcut;
			item.paintStyle = paintStyle;
			item.categoryIndex = categoryIndex;
			item.tag = tag;
			return item;
		}
	}
}
