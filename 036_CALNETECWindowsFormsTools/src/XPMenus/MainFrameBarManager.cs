using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// The bar manager of a main (frame) form. Besides the bars it keeps the user's choice of
	/// which items a bar shows: such a choice wins over the item's own Visible.
	/// </summary>
	[ToolboxItem(true)]
	public class MainFrameBarManager : BarManager
	{
		private bool themesEnabled = false;
		private bool autoLoadToolBarPositions = true;
		private bool autoPersistCustomization = true;
		private bool resetCustomization = false;
		private MemoryStream barPositionInfo = null;
		private string currentBaseFormType = string.Empty;
		// bar -> (item -> bool)
		private Hashtable visibilityPreferences = new Hashtable();

		public MainFrameBarManager(IContainer container, Form form) : base(container, form)
		{
		}

		/// <summary>
		/// Draw the bars with the themes of the operating system.
		/// </summary>
		[DefaultValue(false)]
		public bool ThemesEnabled
		{
			get { return themesEnabled; }
			set { themesEnabled = value; }
		}

		/// <summary>
		/// Whether stored toolbar positions are to be read when the form loads.
		/// </summary>
		[DefaultValue(true)]
		public bool AutoLoadToolBarPositions
		{
			get { return autoLoadToolBarPositions; }
			set { autoLoadToolBarPositions = value; }
		}

		/// <summary>
		/// Whether the user's customization is to be stored when the form closes.
		/// </summary>
		[DefaultValue(true)]
		public bool AutoPersistCustomization
		{
			get { return autoPersistCustomization; }
			set { autoPersistCustomization = value; }
		}

		/// <summary>
		/// Whether a stored customization is to be dropped in favour of the designed bars.
		/// </summary>
		[DefaultValue(false)]
		public bool ResetCustomization
		{
			get { return resetCustomization; }
			set { resetCustomization = value; }
		}

		/// <summary>
		/// The stored positions of the bars, as saved by the designer.
		/// </summary>
		[Browsable(false)]
		public MemoryStream BarPositionInfo
		{
			get { return barPositionInfo; }
			set { barPositionInfo = value; }
		}

		/// <summary>
		/// The full name of the base form type the bars were designed on.
		/// </summary>
		[Browsable(false)]
		public string CurrentBaseFormType
		{
			get { return currentBaseFormType; }
			set { currentBaseFormType = value; }
		}

		/// <summary>
		/// Whether the user chose whether the item shows in the bar.
		/// </summary>
		public bool IsBarItemVisibilityPrefAvailable(BarItem item, Bar bar)
		{
			Hashtable preferences = visibilityPreferences[bar] as Hashtable;
			return preferences != null && preferences.ContainsKey(item);
		}

		/// <summary>
		/// The user's choice for the item in the bar where there is one, else the item's Visible.
		/// </summary>
		public bool ShouldDrawVisibleInBar(BarItem item, Bar bar)
		{
			Hashtable preferences = visibilityPreferences[bar] as Hashtable;
			if(preferences != null && preferences.ContainsKey(item))
				return (bool)preferences[item];
			return item.Visible;
		}

		public void SetUserVisibilityPreferenceInBar(BarItem item, Bar bar, bool visible)
		{
			Hashtable preferences = visibilityPreferences[bar] as Hashtable;
			if(preferences == null)
			{
				preferences = new Hashtable();
				visibilityPreferences[bar] = preferences;
			}
			preferences[item] = visible;
		}
	}
}
