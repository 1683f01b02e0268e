/*
 * Context menu for a tabbed MDI group panel with eight fixed items plus a "Wechseln zu" submenu
 * listing the panel's tabs. Before it opens, it finds the tab under the mouse, either from a
 * parent tab label or from the panel. It stores that tab's name and looks up the child form
 * through the panel's controller. It then enables or hides items to fit that form and rebuilds the
 * submenu. On a click, it dispatches by item name to the controller, always passing the name
 * stored at popup time. `AttachToMDIGroupPanel` must be called before any menu operation, because
 * the controller is reached through the attached panel.
 */
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace CALNETEC.Windows.Forms.TabbedMDI
{
	public class PELMETRATabbedMDIContextMenu : PELMETRAContextMenuStrip
	{
		#region Private Fields

		private PELMETRATabbedMDIGroupPanel mGroupPanel;
		/// <summary>
		/// Captured at popup time and reused on click, since the mouse may be over another tab or
		/// none by then.
		/// </summary>
		protected string mBeforePopupMouseOverTabName;
		#endregion Private Fields

		#region Public Fields

		/// <summary>
		/// These names serve both for indexer lookup of the items and for click dispatch. Any other
		/// clicked name is treated as a tab name from the submenu.
		/// </summary>
		public const string NAME_CLOSE_MDI = "CLOSE_MDI";
		public const string NAME_CLOSE_EXCEPT_THIS_MDI = "CLOSE_EXCEPT_THIS_MDI";
		public const string NAME_UNTAB_MDI = "UNTAB_MDI";
		public const string NAME_CHANGE_TO_MDI = "CHANGE_TO_MDI";
		public const string NAME_NEW_HORIZONTAL_TAB = "NEW_HORIZONTAL_TAB";
		public const string NAME_NEW_VERTICAL_TAB = "NEW_VERTICAL_TAB";
		public const string NAME_MOVETO_PREVIOUS_TAB = "MOVETO_PREVIOUS_TAB";
		public const string NAME_MOVETO_NEXT_TAB = "MOVETO_NEXT_TAB";
		#endregion Public Fields

		#region Protected Properties

		protected PELMETRATabbedMDIGroupPanel MDITabGroupPanel
		{
			get
			{
				return mGroupPanel;
			}
		}

		/// <summary>
		/// Reads through the attached panel, so it throws `NullReferenceException` before
		/// `AttachToMDIGroupPanel` or after `Dispose`, including in the null check of
		/// `OnPELMETRAHandleMenuOperation`.
		/// </summary>
		protected PELMETRATabbedMDIController MDITabController
		{
			get
			{
				return mGroupPanel.MDITabController;
			}
		}
		#endregion Protected Properties

		#region Public Methods

		/// <summary>
		/// The panel is referenced but not owned; `Dispose` only drops the reference.
		/// </summary>
		public void AttachToMDIGroupPanel(PELMETRATabbedMDIGroupPanel yGroupPanel)
		{
			mGroupPanel = yGroupPanel;
		}
		#endregion Public Methods

		#region Public Constructors

		public PELMETRATabbedMDIContextMenu(IContainer container) : base(container)
		{
			// The order of these calls is the order of the items in the menu.
			this.PELMETRAAddItem(NAME_CLOSE_MDI, "Schließen", Shortcut.None, "", PELMETRASeparator.Yes, "");
			this.PELMETRAAddItem(NAME_CLOSE_EXCEPT_THIS_MDI, "Alle außer diesem schließen", Shortcut.None, "", PELMETRASeparator.No, "");
			this.PELMETRAAddItem(NAME_UNTAB_MDI, "In eigenem Fenster öffnen", Shortcut.None, PELMETRAImageNames.VIEW.Float, PELMETRASeparator.Yes, "Wenn Sie die Umschalttaste" + Environment.NewLine + "beim Schließen gedrückt halte" + Environment.NewLine + "wird das Fenster wieder" + Environment.NewLine + "in die Registerkartengruppe aufgenommen");
			this.PELMETRAAddItem(NAME_CHANGE_TO_MDI, "Wechseln zu", Shortcut.None, "", PELMETRASeparator.Yes, "");
			this.PELMETRAAddItem(NAME_NEW_HORIZONTAL_TAB, "Neue horizontale Gruppe", Shortcut.None, PELMETRAImageNames.VIEW.Horizontal, PELMETRASeparator.Yes, "Eine neue horizontale Registerkartengruppe erstellen");
			this.PELMETRAAddItem(NAME_NEW_VERTICAL_TAB, "Neue vertikale Gruppe", Shortcut.None, PELMETRAImageNames.VIEW.Vertical, PELMETRASeparator.No, "Eine neue vertikale Registerkartengruppe erstellen");
			this.PELMETRAAddItem(NAME_MOVETO_PREVIOUS_TAB, "zur vorherigen Gruppe wechseln", Shortcut.None, "", PELMETRASeparator.Yes, "zur vorherigen Registerkartengruppe wechseln");
			this.PELMETRAAddItem(NAME_MOVETO_NEXT_TAB, "zur nächsten Gruppe wechseln", Shortcut.None, "", PELMETRASeparator.No, "zur nächsten Registerkartengruppe wechseln");

			this.AutoSize = true;
		}
		#endregion Public Constructors

		#region Protected Methods

		/// <summary>
		/// Only the reference is released; disposing the panel is left to its owner.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if(mGroupPanel != null)
			{
				mGroupPanel = null;
				//  do nothing with groupPanel !!
				//  because we do not own the group panel
			}

		}
		#endregion Protected Methods

		#region Public Properties

		public PELMETRAMenuItem biUnTabMDI
		{
			get
			{
				return this[NAME_UNTAB_MDI];
			}
		}

		public PELMETRAMenuItem biCloseMDI
		{
			get
			{
				return this[NAME_CLOSE_MDI];
			}
		}

		public PELMETRAMenuItem pbiChangeTo
		{
			get
			{
				return this[NAME_CHANGE_TO_MDI];
			}
		}

		public PELMETRAMenuItem biCloseExceptThisMDI
		{
			get
			{
				return this[NAME_CLOSE_EXCEPT_THIS_MDI];
			}
		}

		public PELMETRAMenuItem biNewHorizontalTab
		{
			get
			{
				return this[NAME_NEW_HORIZONTAL_TAB];
			}
		}

		public PELMETRAMenuItem biNewVerticalTab
		{
			get
			{
				return this[NAME_NEW_VERTICAL_TAB];
			}
		}

		public PELMETRAMenuItem biMovePreviousTab
		{
			get
			{
				return this[NAME_MOVETO_PREVIOUS_TAB];
			}
		}

		public PELMETRAMenuItem biMoveNextTab
		{
			get
			{
				return this[NAME_MOVETO_NEXT_TAB];
			}
		}
		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// The base class handles the operation first; nothing further happens without a
		/// controller.
		/// </summary>
		public override void OnPELMETRAHandleMenuOperation(PELMETRAContextMenuHandleOperationEventArgs e)
		{
			base.OnPELMETRAHandleMenuOperation(e);

			if(this.MDITabController != null)
			{
				switch(e.OperationTyp)
				{
					case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.BeforePopup:
						PELMETRATabbedMDIContextMenu cm = e.ContextMenu as PELMETRATabbedMDIContextMenu;
						// Only recomputed when the menu is not already showing, so a repeated
						// `BeforePopup` keeps the stored tab name.
						if(!cm.Visible)
						{
							// A tab label hosting the menu takes precedence over the panel's
							// mouse-over tab.
							if(e.ContextMenu.Parent as PELMETRATabLabel != null)
							{
								this.mBeforePopupMouseOverTabName = (e.ContextMenu.Parent as PELMETRATabLabel).Name;
							}
							else
							{
								this.mBeforePopupMouseOverTabName = this.MDITabGroupPanel.TabNameMouseOver;
							}
							Form mdiChildForm = null;
							// An empty name means no tab is targeted. The form stays null, so the
							// close items are disabled and the untab, group and move items are
							// hidden.
							if(this.mBeforePopupMouseOverTabName != "")
							{
								mdiChildForm = this.MDITabController.GetMDIChildFormByID(this.mBeforePopupMouseOverTabName);
							}
							cm.biCloseMDI.Enabled = (mdiChildForm != null);
							// "Alle außer diesem schließen" needs at least two child forms across
							// the whole controller.
							cm.biCloseExceptThisMDI.Enabled = (mdiChildForm != null) && (this.MDITabController.MDIChildFormCount > 1);
							E2KMDIChildForm e2kmdiChildForm = mdiChildForm as E2KMDIChildForm;
							// Untab is offered only for `E2KMDIChildForm` instances that approve
							// it themselves.
							cm.biUnTabMDI.Visible = (e2kmdiChildForm != null) && e2kmdiChildForm.OnE2KMDICanUnTab();
							// The refresh sets the submenu's `Visible` from its item count.
							// `Available` is set afterwards and is final, so the submenu is hidden
							// when this panel holds only one form even if it has items.
							this.RefreshMDIChildFormPopupMenuListe();
							cm.pbiChangeTo.Available = (this.MDITabGroupPanel.MDIChildFormCount > 1);
							cm.biNewHorizontalTab.Visible = (mdiChildForm != null) && this.MDITabController.CanCreateNewMDITabGroup(PELMETRATabbedMDIPanelAlignment.Horizontal);
							cm.biNewVerticalTab.Visible = (mdiChildForm != null) && this.MDITabController.CanCreateNewMDITabGroup(PELMETRATabbedMDIPanelAlignment.Vertical);
							cm.biMovePreviousTab.Visible = (mdiChildForm != null) && this.MDITabController.CanMoveMDIChildFormPrevious(mdiChildForm);
							cm.biMoveNextTab.Visible = (mdiChildForm != null) && this.MDITabController.CanMoveMDIChildFormNext(mdiChildForm);
						}
						break;
					// Every action uses the name captured before the popup, not the tab currently
					// under the mouse.
					case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick:
						switch(e.ClickedMenuItem.Name)
						{
							case NAME_UNTAB_MDI:
								this.MDITabController.OnUnTabMDIChildform(this.mBeforePopupMouseOverTabName);
								break;
							case NAME_CLOSE_MDI:
								this.MDITabController.OnCloseMDIChildform(this.mBeforePopupMouseOverTabName);
								break;
							case NAME_CLOSE_EXCEPT_THIS_MDI:
								this.MDITabController.OnCloseExceptThisMDIChildform(this.mBeforePopupMouseOverTabName);
								break;
							case NAME_NEW_HORIZONTAL_TAB:
								this.MDITabController.OnNewHorizontalTab(this.mBeforePopupMouseOverTabName);
								break;
							case NAME_NEW_VERTICAL_TAB:
								this.MDITabController.OnNewVerticalTab(this.mBeforePopupMouseOverTabName);
								break;
							case NAME_MOVETO_PREVIOUS_TAB:
								this.MDITabController.OnMoveToPreviousTab(this.mBeforePopupMouseOverTabName);
								break;
							case NAME_MOVETO_NEXT_TAB:
								this.MDITabController.OnMoveToNextTab(this.mBeforePopupMouseOverTabName);
								break;
							default:
								// Entries built by `RefreshMDIChildFormPopupMenuListe` carry tab
								// names, so selecting by the clicked item's name switches to that
								// tab.
								this.MDITabGroupPanel.PELMETRASelectTabByName(e.ClickedMenuItem.Name, true);
								break;
						}
						break;
				}
			}
		}
		#endregion Public Methods

		#region Internal Methods

		/// <summary>
		/// Old submenu entries are cleared and disposed before the panel's current tabs are added.
		/// The submenu is hidden when the panel returns no entries.
		/// </summary>
		internal void RefreshMDIChildFormPopupMenuListe()
		{
			this.pbiChangeTo.PELMETRAClearAllItemsAndDispose();
			foreach(PELMETRAMenuItem menuItem in this.MDITabGroupPanel.PELMETRAGetMenuOfContainedTabs())
			{
				this.pbiChangeTo.PELMETRAAddItem(menuItem);
			}
			this.pbiChangeTo.Visible = (this.pbiChangeTo.DropDownItems.Count > 0);
		}
		#endregion Internal Methods
	}
}
