/*
 * Adds a flag menu to a list control. Right-clicking the flag column opens ctxFlag; with exactly
 * one item selected, that item's current flag is checked before the menu shows. Choosing a flag
 * raises UpdateFlagMenuItem once for each selected item, and subscribers apply the change. While
 * ctxFlag is visible, the list's own context menu is cancelled, so both menus don't open on the
 * same click.
 */
using System;
using CALNETEC.Common;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Flags;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.ListControls
{
	/// <summary>
	/// Erweitert den ContextMenü einer ListControlBase
	/// für Kennzeichnung von Einträgen ( von Flags/Markern )
	/// </summary>
	public class PELMETRAFlagMenuListControlExtender : Component
	{
		#region Components

		/// <summary>
		/// Created only in run mode, together with all event wiring.
		/// </summary>
		PELMETRAContextMenuStrip ctxFlag;
		private PELMETRAListControl _listControl;

		#endregion

		#region Events

		/// <summary>
		/// Subscribers get one call per selected item and are the ones who actually set the flag.
		/// </summary>
		public event PELMETRAFlagMenuItemEventHandler UpdateFlagMenuItem
		{
			add { Events.AddHandler(_eventKeyUpdateFlagMenuItem, value); }
			remove { Events.RemoveHandler(_eventKeyUpdateFlagMenuItem, value); }
		}
		private object _eventKeyUpdateFlagMenuItem = new object();
		protected bool IsHookedUpdateFlagMenuItem() { return Events[_eventKeyUpdateFlagMenuItem] != null; }
		private void RaiseUpdateFlagMenuItem(object ySender, PELMETRAFlagMenuItemEventArgs yArgs)
		{
			PELMETRAFlagMenuItemEventHandler EH = Events[_eventKeyUpdateFlagMenuItem] as PELMETRAFlagMenuItemEventHandler;
			if (EH != null)
				EH(ySender, yArgs);
		}

		#endregion

		#region Konstruktoren
		public PELMETRAFlagMenuListControlExtender() : base() { }

		public PELMETRAFlagMenuListControlExtender(PELMETRAListControl yListControl, IContainer container)
			: this()
		{
			// Adding to the container ties this component's disposal to it.
			container.Add(this);
			if (CALNETECRunMode.Active)
			{
				this._listControl = yListControl;
				this._listControl.PELMETRAContextMenuBeforePopup += new PELMETRAContextMenuBeforePopupEventHandler(_listControl_PELMETRAContextMenuBeforePopup);
				this._listControl.PELMETRAListViewMouseClick += new PELMETRAListViewClickEventHandler(_listControl_PELMETRAListViewMouseClick);
				this.ctxFlag = new PELMETRAContextMenuStrip(container, new PELMETRAFlagMenuItem("", PELMETRAFlagMenuStyle.Clear, true), false);
				this.ctxFlag.PELMETRABeforePopup += new PELMETRAContextMenuBeforePopupEventHandler(ctxFlag_PELMETRABeforePopup);
				this.ctxFlag.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(ctxFlag_PELMETRAMenuItemClicked);
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#endregion

		#region Event-Handler

		#region _listControl.PELMETRA...

		void _listControl_PELMETRAContextMenuBeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
		{
			// Cancels the list's regular menu while the flag menu is already open.
			if (ctxFlag?.Visible == true)
			{
				e.Cancel = true;
			}
		}

		private void _listControl_PELMETRAListViewMouseClick(object sender, PELMETRAListViewClickEventArgs e)
		{
			// Only a right click in the column named CH_FLAG_IMAGE opens the flag menu, at the
			// mouse position in the list view.
			if (e.MouseArgs.Button == MouseButtons.Right && e.ColumnHeader.Name == PELMETRAFlagMenuListViewItem.CH_FLAG_IMAGE)
			{
				this.ctxFlag.Show(_listControl.ListView, e.MouseArgs.Location);
			}
		}

		#endregion

		#region ctxFlag

		private void ctxFlag_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
		{
			// Without a selected flag item, the popup is cancelled.
			PELMETRAFlagMenuListViewItem LVItem = this._listControl.PELMETRAGetFirstSelectedListViewItem<PELMETRAFlagMenuListViewItem>();
			if (LVItem != null)
			{
				// Check marks change only for a single selection; with several items selected,
				// items keep the check state from the previous popup.
				if (this._listControl.SelectedCount == 1)
				{
					string MI = PELMETRAFlagMenuItem.PELMETRAGetMenuItemName(LVItem.GetPELMETRAFlagImage());
					foreach (PELMETRAMenuItem idx in e.ContextMenu.PELMETRAMenuItems)
					{
						// Exactly the item whose name matches the current flag is checked, and all
						// others are unchecked.
						idx.Checked = (idx.Name == MI); 
					}
				}
			}
			else
			{
				e.Cancel = true;
			}
		}

		private void ctxFlag_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
		{
			// The chosen flag comes from the clicked item's Tag; one event is raised per selected
			// item.
			foreach (PELMETRAFlagMenuListViewItem LVItem in this._listControl.PELMETRAGetSelectedItems<PELMETRAFlagMenuListViewItem>())
			{
				PELMETRAFlagImage EFI = e.ClickedItem.GetTagAs<PELMETRAFlagImage>();
				RaiseUpdateFlagMenuItem(this, new PELMETRAFlagMenuItemEventArgs(LVItem, EFI));
			}
		}
		#endregion

		#endregion
	}

	/// <summary>
	/// Hilfsklasse für Items welche durch das Interface IE2KFlagMenuItem
	/// Einträge markiert haben.
	/// </summary>
	public class PELMETRAFlagMenuListViewItem : PELMETRAListViewItem
	{
		/// <summary>
		/// The column name is used to spot right-clicks in the flag column.
		/// </summary>
		public const string CH_FLAG_IMAGE = "FLAG_IMAGE";
		/// <summary>
		/// Derived items override this to report their flag; the base always reports None.
		/// </summary>
		public virtual PELMETRAFlagImage GetPELMETRAFlagImage() { return PELMETRAFlagImage.None; }
		protected void AddColumnHeaderFlagImage(PELMETRAListControl yLCB)
		{
			// Registers the 30-pixel "M." column under CH_FLAG_IMAGE and marks it as a FlagImage
			// column, so the extender's click check finds it.
			yLCB.PELMETRAAddColumnHeader(
				CH_FLAG_IMAGE,
				"M.",
				30,
				System.Windows.Forms.HorizontalAlignment.Center,
				true,
				PELMETRAListAutoSizeType.None,
				30,
				0, PELMETRAListSortType.ListViewItem,
				"Markiert mit Farbe").ColumnTyp = PELMETRAListViewColumnType.FlagImage;
		}
	}

	/// <summary>
	/// EventArgs für Meldung einen neuen Falg zu setzen
	/// </summary>
	[Serializable]
	public class PELMETRAFlagMenuItemEventArgs : HandledEventArgs
	{
		/// <summary>
		/// Both values are set once in the constructor and exposed read-only.
		/// </summary>
		private PELMETRAFlagMenuListViewItem _item;
		private PELMETRAFlagImage _flag;
		/// <summary>
		/// Das ListeViewItem (PELMETRAFlagListViewItem)
		/// </summary>
		public PELMETRAFlagMenuListViewItem Item { get { return this._item; } }
		/// <summary>
		/// Der neue Flag
		/// </summary>
		public PELMETRAFlagImage Flag { get { return this._flag; } }

		/// <summary>
		/// (Das noch ungesetzte) Item und der (noch nicht genutzte) Flag
		/// </summary>
		public PELMETRAFlagMenuItemEventArgs(PELMETRAFlagMenuListViewItem yItem, PELMETRAFlagImage yFlag)
		{
			this._item = yItem;
			this._flag = yFlag;
		}
	}
}
