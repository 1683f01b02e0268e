using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using CALNETEC.Collections;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Holds the bars, items, categories and image lists of a form and shows the bars on the
	/// form: each bar as a strip docked at the top, the first bar uppermost, a main menu bar
	/// (BarStyle.IsMainMenu) as the form's menu strip. Strips are built when the initialization
	/// ends (EndInit) and follow later changes of the bars and their items.
	/// </summary>
	[ToolboxItem(false)]
	public class BarManager : Component, IBarItemsRepository, ISupportInitialize
	{
		private static Hashtable managersByForm = new Hashtable();

		private Bars bars = new Bars();
		private BarItems items = new BarItems();
		private ArrayList categories = new ArrayList();
		private IntList categoriesToIgnoreInCustDialog = new IntList();
		private ImageList imageList = null;
		private ImageList largeImageList = null;
		private VisualStyle style = VisualStyle.IDE;
		private Form form = null;
		private bool initializing = false;
		private BarStripsHost stripsHost = null;

		public BarManager(IContainer container, Form form)
		{
			bars.manager = this;
			items.manager = this;
			if(container != null)
				container.Add(this);
			Form = form;
		}

		/// <summary>
		/// The manager shown on a form, or null.
		/// </summary>
		public static BarManager GetManagerFromForm(Form form)
		{
			if(form == null)
				return null;
			lock(managersByForm)
				return managersByForm[form] as BarManager;
		}

		/// <summary>
		/// The form whose bars this manager shows; setting null takes the bars off the form.
		/// </summary>
		[Browsable(false)]
		public Form Form
		{
			get { return form; }
			set
			{
				if(form == value)
					return;
				if(form != null)
				{
					if(stripsHost != null)
						stripsHost.Dispose();
					stripsHost = null;
					lock(managersByForm)
						if(managersByForm[form] == this)
							managersByForm.Remove(form);
				}
				form = value;
				if(form != null)
				{
					lock(managersByForm)
						managersByForm[form] = this;
					stripsHost = new BarStripsHost(this, form);
					if(!initializing)
						stripsHost.Rebuild();
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Bars Bars
		{
			get { return bars; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BarItems Items
		{
			get { return items; }
		}

		/// <summary>
		/// The category names; BarItem.CategoryIndex points into this list.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ArrayList Categories
		{
			get { return categories; }
		}

		[Browsable(false)]
		public IntList CategoriesToIgnoreInCustDialog
		{
			get { return categoriesToIgnoreInCustDialog; }
		}

		[DefaultValue(null)]
		public ImageList ImageList
		{
			get { return imageList; }
			set { imageList = value; }
		}

		[DefaultValue(null)]
		public ImageList LargeImageList
		{
			get { return largeImageList; }
			set { largeImageList = value; }
		}

		/// <summary>
		/// The look of the bars: Office2003 draws them shaded, IDE plain.
		/// </summary>
		[DefaultValue(VisualStyle.IDE)]
		public VisualStyle Style
		{
			get { return style; }
			set
			{
				if(style != value)
				{
					style = value;
					if(stripsHost != null && !initializing)
						stripsHost.Rebuild();
				}
			}
		}

		/// <summary>
		/// The designer of this manager while it is edited in a designer, else null.
		/// </summary>
		[Browsable(false)]
		public IBarManagerDesigner Designer
		{
			get
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				if(host == null)
					return null;
				return host.GetDesigner(this) as IBarManagerDesigner;
			}
		}

		/// <summary>
		/// This manager when it is the main frame manager of its form, else null.
		/// </summary>
		[Browsable(false)]
		public MainFrameBarManager MainFrameBarManager
		{
			get { return this as MainFrameBarManager; }
		}

		public void BeginInit()
		{
			initializing = true;
		}

		public void EndInit()
		{
			initializing = false;
			if(stripsHost != null)
				stripsHost.Rebuild();
		}

		internal bool Initializing
		{
			get { return initializing; }
		}

		/// <summary>
		/// Clicks the first enabled and visible item whose shortcut is the key; true when an item
		/// took the key.
		/// </summary>
		public bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if(keyData == Keys.None)
				return false;
			foreach(BarItem item in items)
			{
				if(item.Shortcut != Shortcut.None && (Keys)item.Shortcut == keyData && item.Enabled && item.Visible)
				{
					item.PerformClick();
					return true;
				}
			}
			return false;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
				Form = null;
			base.Dispose(disposing);
		}
	}
}
