/*
 * Shows a list of role changes, one row per role with the sex and number it is changed to.
 * SetRoleChangeList copies the given changes into _changes and asks for a refresh, and
 * OnPELMETRAHandleRefreshList rebuilds every row from that list. A left click in the sex or number
 * column opens a small menu. The chosen value is written into the selected row's
 * PELMETRARoleChange and only that row is redrawn. Menus and columns are built only when
 * CALNETECRunMode.Active is true.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Gendering
	{
	public class PELMETRARoleChangeListControl : PELMETRAListControl
		{
		/// <summary>
		/// Row items wrap the same PELMETRARoleChange references held here, so menu edits change
		/// these objects and the ones the caller passed in.
		/// </summary>
		private List<PELMETRARoleChange> _changes = new List<PELMETRARoleChange>();
		private PELMETRAContextMenuStrip ctxSex;
		private PELMETRAContextMenuStrip ctxNumber;
		/// <summary>
		/// Owns both context menus; Dispose releases them through this container.
		/// </summary>
		private IContainer components;

		public PELMETRARoleChangeListControl()
			{
			this.InitializeComponent();
			// Outside active run mode no columns are set up and ctxSex and ctxNumber stay null.
			if ( CALNETECRunMode.Active )
				{
				// A row built around a null change is used only to obtain the column definitions,
				// since ApplyColumnHeaders reads no RoleChange.
				this.PELMETRAApplyColumnHeadersFrom(new PELMETRARoleChangeListViewItem(null), true);
				this.VirtualMode = false;
				// With single selection, the first selected item that the menu handlers edit is
				// the only selected item.
				this.MultiSelect = false;
				this.ListView.UseImageCache = true;

				this.PELMETRAConfig.DoubleClickBehaviour = PELMETRAListControlDoubleClickBehaviour.Open;

				// Only Open is offered, so rows can't be added or deleted from the list menu; they
				// come only from SetRoleChangeList.
				this.PELMETRAListContextMenu.biOpen.Possible = true;
				this.PELMETRAListContextMenu.biAddNew.Possible = false;
				this.PELMETRAListContextMenu.biDelete.Possible = false;

				this.ctxSex = new PELMETRAContextMenuStrip(this.components);
				// Each item's Tag carries the enum value that ctxSex_PELMETRAMenuItemClicked casts
				// back and assigns.
				this.ctxSex.PELMETRAAddItem("M", PELMETRATermSexed.FormattedLong(PELMETRATermSex.Male), Shortcut.None, "", PELMETRASeparator.No, "").Tag = PELMETRATermSex.Male;
				this.ctxSex.PELMETRAAddItem("W", PELMETRATermSexed.FormattedLong(PELMETRATermSex.Female), Shortcut.None, "", PELMETRASeparator.No, "").Tag = PELMETRATermSex.Female;
				this.ctxSex.PELMETRAAddItem("S", PELMETRATermSexed.FormattedLong(PELMETRATermSex.UniSex), Shortcut.None, "", PELMETRASeparator.No, "").Tag = PELMETRATermSex.UniSex;
				this.ctxSex.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(this.ctxSex_PELMETRAMenuItemClicked);

				this.ctxNumber = new PELMETRAContextMenuStrip(this.components);
				this.ctxNumber.PELMETRAAddItem("S", "Singular", Shortcut.None, "", PELMETRASeparator.No, "").Tag = PELMETRATermNumber.Singular;
				this.ctxNumber.PELMETRAAddItem("P", "Plural", Shortcut.None, "", PELMETRASeparator.No, "").Tag = PELMETRATermNumber.Plural;
				this.ctxNumber.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(this.ctxNumber_PELMETRAMenuItemClicked);
				}
			}

		public void SetRoleChangeList(IEnumerable<PELMETRARoleChange> yChanges)
			{
			// Copying decouples the rows from later changes to the caller's sequence; an empty
			// sequence gives an empty list, and a null one makes the List constructor throw.
			this._changes = new List<PELMETRARoleChange>(yChanges);
			this.PELMETRARefreshList("SETROLECHANGELIST", Array.Empty<PELMETRANameObjectPair>());
			}

		private void ctxNumber_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
			{
			// With nothing selected, the click is ignored.
			var LCLVIT = this.PELMETRAGetFirstSelectedListViewItem<PELMETRARoleChangeListViewItem>();
			if ( LCLVIT != null )
				{
				// Each item of ctxNumber carries a PELMETRATermNumber in Tag; an item added without
				// one would make this cast throw.
				LCLVIT.RoleChange.ChangeTo.Number = (PELMETRATermNumber)e.ClickedItem.Tag;
				// Refreshes only this row instead of rebuilding the whole list.
				this.PELMETRARefreshItem(LCLVIT, false, false);
				}
			}

		private void ctxSex_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
			{
			var LCLVIT = this.PELMETRAGetFirstSelectedListViewItem<PELMETRARoleChangeListViewItem>();
			if ( LCLVIT != null )
				{
				// Same pattern as the number handler: the Tag must hold a PELMETRATermSex or the
				// cast throws.
				LCLVIT.RoleChange.ChangeTo.Sex = (PELMETRATermSex)e.ClickedItem.Tag;
				this.PELMETRARefreshItem(LCLVIT, false, false);
				}
			}


		protected override void OnPELMETRAHandleRefreshList(PELMETRAListViewRefreshListEventArgs e)
			{
			base.OnPELMETRAHandleRefreshList(e);
			// Records the current selection before the list is cleared, so
			// PELMETRASelectAutoSelectItem can select it again after the rows are rebuilt.
			this.PELMETRASetAutoSelectItemIDToFirstSelected();
			this.PELMETRAClearList();
			var LR = new List<PELMETRARoleChangeListViewItem>();
			foreach ( var lrc in this._changes )
				LR.Add(new PELMETRARoleChangeListViewItem(lrc));
			this.PELMETRABulkAddItems(LR);
			this.PELMETRASelectAutoSelectItem(false);
			}

		protected override void OnPELMETRAListViewMouseClick(PELMETRAListViewClickEventArgs e)
			{
			base.OnPELMETRAListViewMouseClick(e);
			// Column names are compared as literals and must match CH_CHANGESEX and
			// CH_CHANGENUMBER. MousePosition is in screen coordinates, so the menu opens at the
			// cursor. Clicks in other columns open nothing.
			if ( e.MouseArgs.Button == MouseButtons.Left )
				if ( e.ColumnHeader.Name == "CHANGESEX" )
					this.ctxSex.Show(MousePosition);
				else if ( e.ColumnHeader.Name == "CHANGENUMBER" )
					this.ctxNumber.Show(MousePosition);
			}

		protected override void Dispose(bool disposing)
			{
			if ( disposing && this.components != null )
				this.components.Dispose();
			base.Dispose(disposing);
			}

		private void InitializeComponent()
			{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = AutoScaleMode.Font;
			}

		public class PELMETRARoleChangeListViewItem : PELMETRAListViewItem
			{
			/// <summary>
			/// These names identify the columns; the click handler in the outer class tests two of
			/// them.
			/// </summary>
			public const string CH_ICON = "ICON";
			public const string CH_SCOPE = "SCOPE";
			public const string CH_COLOR = "COLOR";
			public const string CH_ROLENAME = "ROLENAME";
			public const string CH_ROLECLASS = "ROLECLASS";
			public const string CH_CHANGESEX = "CHANGESEX";
			public const string CH_CHANGENUMBER = "CHANGENUMBER";

			/// <summary>
			/// This is null when Tag holds no PELMETRARoleChange.
			/// </summary>
			public PELMETRARoleChange RoleChange => this.Tag as PELMETRARoleChange;

			public PELMETRARoleChangeListViewItem(PELMETRARoleChange yRoleChange)
				{
				this.Tag = yRoleChange;
				}

			public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
				{
				base.ApplyColumnHeaders(yLCB);
				yLCB.PELMETRAAddColumnHeader(CH_ICON, "", 30, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.None, "", "");
				// The scope column chooses its image from the number given to AddImageStateImage.
				// For example, a ScopeType cast to 4 shows the Published image.
				var LCH = yLCB.PELMETRAAddColumnHeader(CH_SCOPE, "", 30, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.None, "Sichtbarkeit(Scope)", "");
				LCH.ColumnTyp = PELMETRAListViewColumnType.StateImage;
				LCH.AddStateImageKey(1, PELMETRAImageNames.SCOPES.Local);
				LCH.AddStateImageKey(2, PELMETRAImageNames.SCOPES.Inherited);
				LCH.AddStateImageKey(4, PELMETRAImageNames.SCOPES.Published);
				LCH.AddStateImageKey(8, PELMETRAImageNames.SCOPES.Public);
				var LE = yLCB.PELMETRAAddColumnHeader(CH_COLOR, "", 30, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Rollen-Farbe", "\r\nDie dieser Rolle zugeordnete\r\nHintergrundfarbe im Text.");
				LE.ColumnTyp = PELMETRAListViewColumnType.Color;
				yLCB.PELMETRAAddColumnHeader(CH_ROLENAME, "Name", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.None, "Name", "");
				yLCB.PELMETRAAddColumnHeader(CH_ROLECLASS, "Klasse", 80, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Klasse", "");
				yLCB.PELMETRAAddColumnHeader(CH_CHANGESEX, "Geschlecht", 80, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "", "");
				yLCB.PELMETRAAddColumnHeader(CH_CHANGENUMBER, "Anzahl", 80, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Anzahl", "");
				}

			/// <summary>
			/// Values are added in column order after the icon column: scope, color, name, class,
			/// sex, number. RoleChange must be non-null. A null Role yields scope 0 and empty name
			/// and class texts.
			/// </summary>
			public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
				{
				this.Text = "";
				this.ImageKeyPath = PELMETRARoleDefinition.GetImageKeyPath(RoleChange.Role);
				this.AddImageStateImage(this.RoleChange.Role != null ? (int)this.RoleChange.Role.ScopeType : 0);
				this.AddColor(this.RoleChange.RoleColor);
				this.Add(this.RoleChange.Role?.Name ?? "");
				this.Add(this.RoleChange.Role?.TermClassTypeName ?? "");
				this.Add(PELMETRATermSexed.FormattedLong(this.RoleChange.ChangeTo.Sex));
				// The enum's ToString gives its member name, for example "Plural".
				this.Add(this.RoleChange.ChangeTo.Number.ToString());
				yClearInternalSubItemsAfterwards = true;
				return true;
				}
			}
		}
	}
