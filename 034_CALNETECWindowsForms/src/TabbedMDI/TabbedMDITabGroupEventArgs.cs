/*
 * Two event-argument classes that carry either a tab group control or a tab button popup menu to
 * event handlers. Each value can be replaced through its property and stays null until it is set.
 */
using System;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
	/// <summary> 
	/// Argumente
	/// </summary>
	[Serializable]
	public class TabbedMDITabGroupEventArgs : System.EventArgs
	{
		private TabbedMDITabGroupControl _tabGroup;

		public TabbedMDITabGroupEventArgs(TabbedMDITabGroupControl yTabGroup)
		{
			_tabGroup = yTabGroup;
		}

		/// <summary>
		/// Leaves TabGroup null until the property is assigned.
		/// </summary>
		public TabbedMDITabGroupEventArgs()
		{
		}

		public TabbedMDITabGroupControl TabGroup
		{
			set { _tabGroup = value; }
			get { return _tabGroup; }
		}
	}

	/// <summary>
	/// Argumente
	/// </summary>
	[Serializable]
	public class TabbedMDIControllerPopupMenuEventArgs : System.EventArgs
	{
		private TabbedMDITabButtonMenuBase _popupMenu;

		public TabbedMDIControllerPopupMenuEventArgs()
		{
		}

		public TabbedMDITabButtonMenuBase PopupMenu
		{
			set { _popupMenu = value; }
			get { return _popupMenu; }
		}
	}
}
