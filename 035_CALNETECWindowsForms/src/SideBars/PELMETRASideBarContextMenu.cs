/*
 * A context menu for one side bar with fixed items to customize it, add a tool window, undock,
 * toggle auto grouping, move a group, or hide a group. Before it opens, it remembers the group
 * under the mouse, highlights that group and enables only the actions that fit it, and rebuilds
 * the add submenu from the idle tool window definitions. On a click it clears the highlight and
 * applies the action to that remembered group. After moving or hiding a group it writes the group
 * settings; after toggling auto grouping it writes the side bar settings.
 */
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ToolWindows;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Common;
namespace CALNETEC.Windows.Forms.SideBars
{
	public class PELMETRASideBarContextMenu : PELMETRAContextMenuStrip
	{
		public const string NAME_PROPERTIES = "PROPERTIES";		
		public const string NAME_MOVEUP = "MOVEUP";
		public const string NAME_MOVEDOWN = "MOVEDOWN";
		public const string NAME_REMOVE = "REMOVE";
		public const string NAME_ADDSIDEBAR = "ADDSIDEBAR";
		public const string NAME_UNDOCK = "UNDOCK";
        public const string NAME_AUTO_GROUPING = "AUTO_GROUPING";

		/// <summary>
		/// The side bar this menu acts on; it is set to null in Dispose.
		/// </summary>
		private PELMETRASideBar _sideBar;
		/// <summary>
		/// The group that was under the mouse when the menu last opened, or null if the menu opened
		/// over empty space; the click handler acts on this group.
		/// </summary>
		private PELMETRASideBarGroupPanel _sideBarGroupMouseOver;

		public PELMETRASideBarContextMenu(PELMETRASideBar ySideBar)
			: base()
		{
			_sideBar = ySideBar;
			// The properties at the end of the class find each item by these name constants, so
			// every item needs its own name.
			this.PELMETRAAddItem(NAME_PROPERTIES, "Anpassen", Shortcut.None, PELMETRAImageNames.TOOLS.Properties, PELMETRASeparator.No, "");
			this.PELMETRAAddItem(NAME_ADDSIDEBAR, "Werkzeug hinzufügen", Shortcut.None, PELMETRAImageNames.TOOLS.New, PELMETRASeparator.Yes, "");
			this.PELMETRAAddItem(NAME_UNDOCK, "Unverankert", Shortcut.None, PELMETRAImageNames.VIEW.Float, PELMETRASeparator.Yes, "Werkzeugfenster aus der Werkzeugleiste entfernen\r\nund als eigenes Fenster am Desktop anzeigen");
            this.PELMETRAAddItem(NAME_AUTO_GROUPING, "Automatisch Gruppieren", Shortcut.None, "", PELMETRASeparator.Yes, "");
			this.PELMETRAAddItem(NAME_MOVEUP, "Nach oben", Shortcut.None, PELMETRAImageNames.ARROWS.MoveUp, PELMETRASeparator.Yes, "");
			this.PELMETRAAddItem(NAME_MOVEDOWN, "Nach unten", Shortcut.None, PELMETRAImageNames.ARROWS.MoveDown, PELMETRASeparator.No, "");
			this.PELMETRAAddItem(NAME_REMOVE, "Ausblenden", Shortcut.None, PELMETRAImageNames.TOOLS.Remove, PELMETRASeparator.Yes, "");
		}		

		protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
		{
			base.OnClosed(e);
			// The highlight is cleared only if opening the menu set one.
			if (_sideBarGroupMouseOver != null)
			{
				_sideBar.HighLightGroup("");
			}
		}

		public override void OnPELMETRABeforePopup(CancelEventArgs e)
		{
			base.OnPELMETRABeforePopup(e);
			// If the menu is already showing, it keeps the group and item states from when it
			// first opened instead of recomputing them.
			if (this.Visible)
			{
				return;
			}
			// A missing side bar, or one that suppresses its context menu, cancels the popup;
			// after Dispose, _sideBar is null, so every later popup is cancelled here.
			if (_sideBar == null || _sideBar.SuppressContextMenu)
			{
				e.Cancel = true;
				return;
			}
			_sideBarGroupMouseOver = _sideBar.PELMETRAGetGroupMouseOver();
			if (_sideBarGroupMouseOver != null)
			{
				_sideBar.HighLightGroup(_sideBarGroupMouseOver.Name);
				biUnDock.Enabled = true;
				// The first group cannot move up and the last cannot move down; when there is only
				// one group it is both, so both items are disabled.
				biMoveUp.Enabled = _sideBarGroupMouseOver != _sideBar.FirstGroup;
				biMoveDown.Enabled = _sideBarGroupMouseOver != _sideBar.LastGroup;
				biRemove.Enabled = true;

			}
			else
			{
				biUnDock.Enabled = false;
				biMoveUp.Enabled = false;
				biMoveDown.Enabled = false;
				biRemove.Enabled = false;
			}
			// The submenu is rebuilt each time the menu opens so it lists only the definitions
			// that are idle right now; each item's Tag carries its definition for the default case
			// of the click handler.
			pbiAddSideBar.PELMETRAClearAllItemsAndDispose();
			foreach (var yDefinition in _sideBar.GroupDefinitions.GetDefinitionsIdle())
			{
				pbiAddSideBar.PELMETRAAddItem(yDefinition.ClassName, yDefinition.Caption, Shortcut.None, yDefinition.ImageKeyName, PELMETRASeparator.No, yDefinition.ToolTipText).Tag = yDefinition;
			}
			// With no idle definitions, the submenu is disabled instead of showing empty.
			pbiAddSideBar.Enabled = pbiAddSideBar.ItemsCount > 0;
            // Auto grouping can only be toggled while the side bar is expanded; the click handler
            // checks this again.
            biAutoGrouping.Enabled = _sideBar.IsExpanded;
            biAutoGrouping.Checked = _sideBar.UseAutoGrouping;
		}

		public override void OnPELMETRAMenuItemClicked(PELMETRAMenuItemClickedEventArgs e)
		{
			base.OnPELMETRAMenuItemClicked(e);
			// The highlight is cleared before any action runs, because the action may remove or
			// move the highlighted group.
			if (_sideBarGroupMouseOver != null)
			{
				_sideBar.HighLightGroup("");
			}
			switch (e.ClickedItem.Name)
			{
				case (NAME_PROPERTIES):
					if (_sideBar.IsSystemSideBar)
					{
						E2KGUIManager.SideBars.ShowDialogSystemSidebarProperties(this);
					}
					else
					{
						E2KGUIManager.SideBars.ShowDialogSideBarProperties(this, _sideBar);
					}
					break;
				case (NAME_UNDOCK):
					// Undocking applies only to system side bars and needs a group under the
					// mouse.
					if (_sideBar.IsSystemSideBar	&& _sideBarGroupMouseOver != null)
					{
						// The name is read before the transfer because the group is then removed
						// from the side bar by this name.
						string yClassName = _sideBarGroupMouseOver.Name;
						var ctlToDockingManager = _sideBar.PELMETRATransferGroupToDockingManager(_sideBarGroupMouseOver);
						E2KGUIManager.Docking.PELMETRAAddAndShowNewDockingForm(ctlToDockingManager);
						_sideBar.PELMETRARemoveGroup(yClassName);
					}
                    break;
                case (NAME_AUTO_GROUPING):
                    if (_sideBar.IsExpanded)
                    {
                        // After the flag flips, the side bar settings are written first and the
                        // group settings are then applied again under the new mode.
                        _sideBar.UseAutoGrouping = !_sideBar.UseAutoGrouping;
                        _sideBar.WriteSideBarSettings();
                        _sideBar.ReApplyGroupSettings();
                    }
                    break;
				case (NAME_MOVEUP):
					if (_sideBarGroupMouseOver != null)
					{
						_sideBar.PELMETRAMoveGroupUp(_sideBarGroupMouseOver);
						// After the move, the panel state is updated and all group settings are
						// written so the new order is kept.
						_sideBar.HandlePanelStateChanged();
						_sideBar.WriteAllSideBarGroupSettings();
					}
					break;
				case (NAME_MOVEDOWN):
					if (_sideBarGroupMouseOver != null)
					{
						_sideBar.PELMETRAMoveGroupDown(_sideBarGroupMouseOver);
						_sideBar.HandlePanelStateChanged();
						_sideBar.WriteAllSideBarGroupSettings();
					}
					break;
				case (NAME_REMOVE):
					if (_sideBarGroupMouseOver != null)
					{
						// Hiding a group follows the same update and write steps as moving one.
						_sideBar.PELMETRARemoveGroup(_sideBarGroupMouseOver);
						_sideBar.HandlePanelStateChanged();
						_sideBar.WriteAllSideBarGroupSettings();
					}
					break;
				default:
					// Any other item is a submenu entry whose Tag holds the tool window definition
					// set in OnPELMETRABeforePopup.
					if (e.ClickedItem.Tag is PELMETRAToolWindowDefinition)
					{
						var yDefinition = e.ClickedItem.Tag as PELMETRAToolWindowDefinition;
						_sideBar.PELMETRAAddGroupByDefinition(yDefinition, true);
					}
					break;
			}
		}
		protected override void Dispose(bool disposing)
		{
			_sideBar = null;
			_sideBarGroupMouseOver = null;
			base.Dispose(disposing);
		}
		#region Properties 
		/// <summary>
		/// Each property returns the item stored under its name constant.
		/// </summary>
		public PELMETRAMenuItem biProperties
		{
			get
			{
				return this[NAME_PROPERTIES];
			}
		}

		public PELMETRAMenuItem pbiAddSideBar
		{
			get
			{
				return this[NAME_ADDSIDEBAR];
			}
		}

		public PELMETRAMenuItem biUnDock
		{
			get
			{
				return this[NAME_UNDOCK];
			}
		}

        public PELMETRAMenuItem biAutoGrouping
        {
            get
            {
                return this[NAME_AUTO_GROUPING];
            }
        }

		public PELMETRAMenuItem biMoveUp
		{
			get
			{
				return this[NAME_MOVEUP];
			}
		}

		public PELMETRAMenuItem biMoveDown
		{
			get
			{
				return this[NAME_MOVEDOWN];
			}
		}

		public PELMETRAMenuItem biRemove
		{
			get
			{
				return this[NAME_REMOVE];
			}
		}	
		#endregion
	}
}
