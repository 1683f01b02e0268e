namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// All MDI child forms that need to tab need to derive from this interface
	/// </summary>
	public interface ITabbedMDIChildForm
	{
		/// <summary>
		/// This is called when the MDI Child form is attached to a TabbedMDIManager. Usually
		/// when it is about to show.
		/// </summary>
		void OnAttachTabbedMDI(TabbedMDIManager manager);
		/// <summary>
		/// This is called when the MDI Child form is detached from TabbedMDIManager
		/// usually when it is about to close.
		/// </summary>
		void OnDetachTabbedMDI(TabbedMDIManager manager);

		/// <summary>
		/// Called when the tab is about to show the context menu
		/// </summary>
		void OnTabContextMenuPopup(XPMenus.ParentBarItem contextMenuParentItem);

		/// <summary>
		/// Called when the context menu is closed.
		/// </summary>
		void OnTabContextMenuClosed(XPMenus.ParentBarItem contextMenuParentItem);
		/// <summary>
		/// Read by the tab host to decide whether the user may drag this child's tab.
		/// </summary>
		bool AllowUserDrag { get; }

		void OnMdiChildAddedToTabHost(TabHost tabHost, int tabIndex);
		/// <summary>
		/// validValueReturned is false when the form has no custom text and the default tab text
		/// should be used.
		/// </summary>
		string GetCustomTabText(out bool validValueReturned);
    }
}
