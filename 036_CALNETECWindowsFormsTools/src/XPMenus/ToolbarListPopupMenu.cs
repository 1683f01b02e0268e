namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	using System.ComponentModel;
	using CALNETEC.Documentation;

	/// <summary>
	/// Represents a popup menu which pops up a listing of all hidden toolbars in the current
	/// object model.
	/// </summary>
	[DocumentationExclude]
	[ToolboxItem(false)]
	public class ToolbarListPopupMenu : PopupMenu
	{
		/// <summary>
		/// The <see cref="CommandBarManager"/> object to return the listing from.
		/// </summary>
		private CommandBarManager cbm;

		/// <summary>
		/// Initializes a new instance of the <see cref="ToolbarListPopupMenu"/> class.
		/// </summary>
		/// <param name="cbm">A reference to the <see cref="CommandBarManager"/> to return the listing from.</param>
		public ToolbarListPopupMenu(CommandBarManager cbm)
		{
			this.cbm = cbm;
			//============================================================
			// Create the parent bar item, manager and then the bar items
			//============================================================

			ParentBarItem pbi = new ParentBarItem();
			// This menu owns its own BarManager, and Dispose frees it.
			pbi.Manager = new BarManager();
			ParentBarItem = pbi;
		}

		/// <summary>
		/// Disposes the <see cref="ToolbarListPopupMenu"/> properly.
		/// </summary>
		/// <param name="disposing">A value indicating whether the <see cref="ToolbarListPopupMenu"/>'s Dispose method was called.</param>
		protected override void Dispose(bool disposing)
		{
			//===============================================================
			// If disposing is true, then the user has disposed this instance
			//===============================================================
			if(disposing)
			{
				// The null check and the reset below let a second Dispose call skip freeing the
				// manager and item again.
				if(ParentBarItem != null)
				{
					//====================================================
					// Free the resources allocated for this.
					//====================================================
					ParentBarItem.Manager.Dispose();
					ParentBarItem.Dispose();
					ParentBarItem = null;
				}
			}
			//==========================
			// Call the base dispose ()
			//==========================
			base.Dispose (disposing);
		}

		/// <summary>
		/// Displays the children of a popup object.
		/// </summary>
		/// <param name="pos">The position where the child UI will be shown.</param>
		/// <param name="parentUI">The parent object of the child to show.</param>
		/// <returns>Always <c>null</c>.</returns>
		public override IPopupChild ShowChildrenUI(System.Drawing.Point pos, IPopupParent parentUI)
		{
			// While the toolbars are being customized nothing is shown, and null is returned
			// either way.
			if(!cbm.Customizing)
			{
				//============================================================
				// Clear the items for the purpose of removing any duplicates
				//============================================================
				ParentBarItem.Items.Clear();
				ParentBarItem.SeparatorIndices.Clear();

				// The manager fills the parent item with the current list of toolbar entries.
				cbm.PrepareToolbarListItem(ParentBarItem);
				
				//==============================================================
				// If the ParentBarItem has some items, show the children of it
				//==============================================================
				if(ParentBarItem.Items.Count > 0)
					base.ShowChildrenUI (pos, parentUI);
			}
			// The base result is discarded, so callers always get null even when children were
			// shown.
			return null;
		}
	}
}
