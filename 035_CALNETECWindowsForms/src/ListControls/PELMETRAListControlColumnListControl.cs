/*
 * Lists the column headers of another list control as editable rows, one per column, so the user
 * can change visibility, auto-size, and position before anything reaches that control.
 * SetPELMETRAListControl must name the target before OnLoad, which copies its headers as clones
 * into _header and shows one row per clone. Checkbox clicks and context-menu commands change only
 * those clones and set IsDirty. ApplyModificationsToPELMETRAListControl then copies the clone
 * values back onto the target's headers and saves its settings. ResetColumnHeadersToDefaults
 * refills the rows from the target's default headers instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ListControls;


namespace CALNETEC.Windows.Forms.ListControls
{
  /// <summary>
  /// Checked list whose rows are PELMETRAColumnListViewItem objects tagged with cloned column
  /// headers; the column with Index 0 is kept visible throughout.
  /// </summary>
  public class PELMETRAListControlColumnListControl : PELMETRAListControl
  {
    #region MEMBERS / PROPERTIES

     /// <summary>
     /// Set to true by each edit path in this class (reset, check all or none, move, Visible or
     /// AutoSize click); nothing here sets it back to false.
     /// </summary>
     bool _isDirty = false;

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool IsDirty 
    { 
      get { return _isDirty; }
      set { _isDirty = value; }
    }

    /// <summary>
    /// Clones of the target's headers; these, not the target's headers, are what the user edits.
    /// </summary>
    List<PELMETRAListViewColumnHeader> _header = new List<PELMETRAListViewColumnHeader>();

    /// <summary>
    /// Target control; stays null until SetPELMETRAListControl runs, and OnLoad then reads no
    /// headers.
    /// </summary>
    PELMETRAListControl _listControl;

    #endregion
    #region CONSTRUCTOR / DESTRUCTOR / INIT
    public PELMETRAListControlColumnListControl() 
    {
      // Runtime setup is skipped outside CALNETECRunMode.Active, so the designer gets a bare
      // control.
      if (CALNETECRunMode.Active)
      {
        this.ListStyle = PELMETRAListViewStyle.CheckedListView;
        this.UseImageCache = true;

        // The item with a null tag exists only to call ApplyColumnHeaders, which defines this
        // control's own columns.
        PELMETRAColumnListViewItem tmp = new PELMETRAColumnListViewItem(null);
        tmp.ApplyColumnHeaders(this);

        // The simple menu is used with add and delete turned off, since rows map one-to-one to the
        // target's columns and can only be edited or moved.
        PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Simple;
        PELMETRAConfig.Details.Possible = false;
        PELMETRAConfig.CustomizePossible = false;
        PELMETRAConfig.SimpleToolstripVisible = true;
        PELMETRASimpleListContextMenu.biAddNew.Possible = false;
        PELMETRASimpleListContextMenu.biDelete.Possible = false;

        PELMETRAConfig.SelectOnCheckboxClick = true;

        PELMETRASettings.Gridlines = true;

        // Both bulk-visibility items are inserted before the MOVEUP entry and handled by name in
        // OnPELMETRAContextMenuItemClicked.
        PELMETRASimpleListContextMenu.PELMETRAAddBefore("MOVEUP", "CheckAll", "Alle Spalten einblenden", Shortcut.None, "CHECKBOX.Checked", PELMETRASeparator.Yes, "").PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
        PELMETRASimpleListContextMenu.PELMETRAAddBefore("MOVEUP", "CheckNone", "Alle Spalten ausblenden", Shortcut.None, "CHECKBOX.UnChecked", PELMETRASeparator.No, "").PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
      }
    }

    /// <summary>
    /// Must be called before the control loads; only the provider's ListControl is kept.
    /// </summary>
    public void SetPELMETRAListControl(IE2KListControlProvider yLCP)
    {
      this._listControl = yLCP.ListControl;
    }

    /// <summary>
    /// Matches each clone to the target header with the same Index, so the order of _header does
    /// not matter. Requires SetPELMETRAListControl to have been called.
    /// </summary>
    public void ApplyModificationsToPELMETRAListControl() 
    {
      foreach (PELMETRAListViewColumnHeader h in this._header)
      {
        PELMETRAListViewColumnHeader hh = this._listControl.ListView.PELMETRAColumnHeaders[h.Index];

        hh.DisplayIndex = h.DisplayIndex;
        hh.Visible = h.Visible;
        hh.Width = h.Width;
        hh.SetAutoSize(h.AutoSize);
      }

      // Settings are saved after the header values are copied, so the stored layout includes the
      // edits.
      this._listControl.PELMETRASettingsManagerSaveSettings();

      // An empty target has its headers re-applied and auto-size widths recomputed directly; a
      // filled one is only told that column visibility changed.
      if (this._listControl.ListView.ItemCount == 0)
      {
        this._listControl.ListView.PELMETRAApplyColumnHeadersToListView();
        this._listControl.ListView.PELMETRAUpdateSizeOfAutoSizeColumns();
      }
      else
      {
        this._listControl.ListView.PELMETRAColumnVisibilityChanged(null);
      }
    }
    /// <summary>
    /// Headers are read only when SetPELMETRAListControl was called before the control loads.
    /// Otherwise the list stays empty.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      if (CALNETECRunMode.Active)
      {
        base.OnLoad(e);

        if (this._listControl != null)
        {
          ReadHeadersFromListControl();
        }
      }
    }

    /// <summary>
    /// Headers are taken in display order, so row position starts out equal to each header's
    /// DisplayIndex.
    /// </summary>
    private void ReadHeadersFromListControl()
    {
      this.PELMETRAClearList();

      // Null entries from GetHeadersByDisplayIndex are skipped.
      foreach (PELMETRAListViewColumnHeader h in this._listControl.ListView.PELMETRAColumnHeaders.GetHeadersByDisplayIndex())
      {
        if (h != null)
        {
          // Clones are edited so the target stays unchanged until
          // ApplyModificationsToPELMETRAListControl runs.
          PELMETRAListViewColumnHeader hh = h.GetClone();
          this._header.Add(hh);
          this.PELMETRAAddListViewItem(hh);
        }
      }
    }
    /// <summary>
    /// Same as ReadHeadersFromListControl, but the source is the target's default headers and no
    /// null check is made.
    /// </summary>
    private void ResetHeadersFromListControl()
    {
      PELMETRAClearList();

      foreach (PELMETRAListViewColumnHeader h in this._listControl.PELMETRAGetDefaultColumnHeaders())
      {
        PELMETRAListViewColumnHeader hh = h.GetClone();
        this._header.Add(hh);
        this.PELMETRAAddListViewItem(hh);
      }
    }
    /// <summary>
    /// Public entry point for the reset; it marks the control dirty because the defaults differ
    /// from what the target holds until applied.
    /// </summary>
    public void ResetColumnHeadersToDefaults()
    {
      ResetHeadersFromListControl();
      IsDirty = true;
    }

    #endregion

    #region CREATE ----------------------------------------------
    /// <summary>
    /// Row type whose Tag is the column header it shows.
    /// </summary>
    public class PELMETRAColumnListViewItem : PELMETRAListViewItem
    {
    
      public PELMETRAColumnListViewItem(PELMETRAListViewColumnHeader yTag) : base()
      {
        this.Tag = yTag;
      }

      /// <summary>
      /// Returns null when Tag is not a column header, as with the item built in the constructor.
      /// </summary>
      public PELMETRAListViewColumnHeader ColumnHeader
      {
        get { return this.Tag as PELMETRAListViewColumnHeader; }
      }

      #region INHERITED 
      /// <summary>
      /// Builds sub-items in the same order as the columns from ApplyColumnHeaders: Index, text,
      /// DisplayIndex, auto-size checkbox, sort image, width, tooltip; the Visible column is shown
      /// through ItemCheckState. A non-header tag adds no sub-items but still returns true.
      /// </summary>
      public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
      {
        PELMETRAListViewColumnHeader h = yTag as PELMETRAListViewColumnHeader;
        if (h != null)
        {
          this.Tag = h;
          this.ImageKeyPath = h.GetColumnDataTypeImageKeyPath();

          // Column 0 shows an indeterminate checkbox because it cannot be hidden here.
          if (h.Index == 0)
          {
            this.ItemCheckState = CheckState.Indeterminate;
          }
          else
          {
            this.ItemCheckState = h.Visible ? CheckState.Checked : CheckState.Unchecked;
          }

          // Each Add call fills the next column, so changing this order would shift values under
          // the wrong headings.
          this.AddInteger(h.Index);
          this.Add(h.Text);
          this.AddInteger(h.DisplayIndex);
          this.AddImageCheckBox(h.AutoSize == PELMETRAListAutoSizeType.ListView);
          // The sort order's numeric value selects one of the state images registered for keys 0
          // to 2; non-sortable columns use key 3.
          if (h.Sortable)
          {
            this.AddImageStateImage((int)h.SortOrder);
          }
          else
          {
            this.AddImageStateImage(3);
          }
          this.AddInteger(h.Width);
          this.Add(h.ToolTipText);
        }

        // Asks the base to drop its internal sub-items after this refresh.
        yClearInternalSubItemsAfterwards = true;

        return true;
      }
      /// <summary>
      /// Defines the eight columns of this control; their order must match the sub-items added in
      /// OnRefreshEffectiveFromTag.
      /// </summary>
      public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
      {
        yLCB.PELMETRAAddColumnHeader("Visible", "", 40, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 25, 0, PELMETRAListSortType.None, "Soll die Spalte sichtbar sein?", "");
        yLCB.PELMETRAAddColumnHeader("Index", "Nr", 30, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Spaltennummer", "");
        yLCB.PELMETRAAddColumnHeader("Column", "Name", 100, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 40, 0, PELMETRAListSortType.None, "Spaltenname", "");
        yLCB.PELMETRAAddColumnHeader("DisplayIndex", "Pos", 30, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "angezeigt an Position", "");
        yLCB.PELMETRAAddColumnHeader("AutoSize", "auto.", 50, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 25, 0, PELMETRAListSortType.None, "Spaltenbreite an Liste anpassen", "Die Spaltenbreite aller Automatischen Spalten wird so gewählt,\r\ndass der restlich verbleibende Platz gleichmäßig auf diese Spalten aufgeteilt wird.").ColumnTyp = PELMETRAListViewColumnType.CheckBox;

        // State image keys 0 to 3 registered here are the values chosen by
        // OnRefreshEffectiveFromTag for the sort column.
        PELMETRAListViewColumnHeader h = yLCB.PELMETRAAddColumnHeader("SortOrder", "Sortierung", 60, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 25, 0, PELMETRAListSortType.None, "Sortierung", "");
        h.ColumnTyp = PELMETRAListViewColumnType.StateImage;
        h.AddStateImageKey(0, PELMETRAImageNames.LISTVIEW.ColumnSortNoneMargin);
        h.AddStateImageKey(1, PELMETRAImageNames.LISTVIEW.ColumnSortUpMargin);
        h.AddStateImageKey(2, PELMETRAImageNames.LISTVIEW.ColumnSortDownMargin);
        h.AddStateImageKey(3, PELMETRAImageNames.LISTVIEW.ColumnSortNotSortableMargin);


        yLCB.PELMETRAAddColumnHeader("CurrentWidth", "Wid", 50, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Aktuelle Breite", "");
        yLCB.PELMETRAAddColumnHeader("Tooltip", "Hilfetext", 100, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.None, "Hiltetext bei Maus über Spaltenkopf", "");
      }
      #endregion
    }

    #endregion

    #region INHERITED 
    /// <summary>
    /// Every row is created as a PELMETRAColumnListViewItem; a non-header tag becomes a null Tag.
    /// </summary>
    public override PELMETRAListViewItemBase OnPELMETRACreateListViewItem(object yTag)
    {
      return new PELMETRAColumnListViewItem(yTag as PELMETRAListViewColumnHeader);
    }

    /// <summary>
    /// Narrows the base enabling of move commands for the first selected row.
    /// </summary>
    public override void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e)
    {
      base.OnE2KXAbleMenuItems(e);

      PELMETRAColumnListViewItem helpItem = this.PELMETRAGetFirstSelectedListViewItem() as PELMETRAColumnListViewItem;
      if (helpItem != null)
      {
        // Index is the row position used by OnMoveUp and OnMoveDown: row 1 cannot move up, so
        // nothing is moved into row 0, and row 0 cannot move down.
        PELMETRASimpleListContextMenu.biMoveUp.Enabled = PELMETRASimpleListContextMenu.biMoveUp.Enabled && helpItem.Index > 1;
        PELMETRASimpleListContextMenu.biMoveDown.Enabled = PELMETRASimpleListContextMenu.biMoveDown.Enabled && helpItem.Index > 0;
      }
    }

    /// <summary>
    /// Base handling runs first; the named commands then edit the clones and mark the control
    /// dirty.
    /// </summary>
    public override void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
    {
      base.OnPELMETRAContextMenuItemClicked(e);

      switch (e.ClickedItem.Name)
      {
        case "CheckAll":
          foreach (PELMETRAListViewColumnHeader h in this._header) h.Visible = true;
          PELMETRARefreshList("OnPELMETRAContextMenuItemClicked('CheckAll')", new PELMETRANameObjectPair[] { });
          IsDirty = true;
          break;
        case "CheckNone":
          // For CheckNone, every column is hidden except the one with Index 0.
          foreach (PELMETRAListViewColumnHeader h in this._header) h.Visible = (h.Index == 0);
          PELMETRARefreshList("OnPELMETRAContextMenuItemClicked('CheckNone')", new PELMETRANameObjectPair[] { });
          IsDirty = true;
          break;
        case "MOVEDOWN":
          OnMoveDown();
          IsDirty = true;
          break;
        case "MOVEUP":
          OnMoveUp();
          IsDirty = true;
          break;
      }
    }

    /// <summary>
    /// Clicks on the Visible and AutoSize cells toggle the tagged clone and refresh only that row.
    /// </summary>
    protected override void OnPELMETRAListViewMouseClick(PELMETRAListViewClickEventArgs e)
    {
      base.OnPELMETRAListViewMouseClick(e);

      if (e.ColumnHeader.Name == "Visible")
      {
        PELMETRAListViewColumnHeader h = e.Item.Tag as PELMETRAListViewColumnHeader;
        if (h != null)
        {
          // Column 0 is forced back to visible instead of toggled.
          if (h.Index != 0)
          {
            h.Visible = !h.Visible;
          }
          else
          {
            h.Visible = true;
          }
        }

        this.ListView.PELMETRARefreshItem(e.Item, false);
        IsDirty = true;
      }
      else if (e.ColumnHeader.Name == "AutoSize")
      {
        PELMETRAListViewColumnHeader h = e.Item.Tag as PELMETRAListViewColumnHeader;
        if (h != null)
        {
          // ToggleAutoSize changes the AutoSize value that the auto-size checkbox image is drawn
          // from.
          h.ToggleAutoSize();
        }
        this.ListView.PELMETRARefreshItem(e.Item, false);
        IsDirty = true;
      }

    }
    /// <summary>
    /// Only passes the event to the base.
    /// </summary>
    protected override void OnPELMETRAListViewMouseDoubleClick(PELMETRAListViewClickEventArgs e)
    {
      base.OnPELMETRAListViewMouseDoubleClick(e);

    }

    #endregion

    #region INTERN - upd ow insert
    /// <summary>
    /// Writes each row's position into its header's DisplayIndex. For example, rows A, B, C with B
    /// moved down become A, C, B, giving A 0, C 1, B 2.
    /// </summary>
    private void CorrectAllDisplayIndeBeforeRefresh()
    {
      //correction in ListView
      foreach (object arg in this.ListView.Items)
      {
        PELMETRAColumnListViewItem item = arg as PELMETRAColumnListViewItem;
        if (item != null)
        {
          // Without this, DisplayIndex would keep its old value and
          // ApplyModificationsToPELMETRAListControl would copy the old order.
          item.ColumnHeader.DisplayIndex = item.Index; // für das Array
        }
      }
    }
    /// <summary>
    /// Moves the first selected row down one place inside a BeginUpdate/EndUpdate pair; the finally
    /// block always ends the update.
    /// </summary>
    private void OnMoveDown()
    {
      try
      {
        this.ListView.BeginUpdate();
        PELMETRAColumnListViewItem item = this.PELMETRAGetFirstSelectedListViewItem() as PELMETRAColumnListViewItem;

        if (item != null)
        {
          int idx = item.Index; // zwischenspeichern
          this.ListView.Items.Remove(item);
          // The position is saved before Remove because removing the item changes its Index.
          this.ListView.Items.Insert(idx + 1, item);
          CorrectAllDisplayIndeBeforeRefresh();
          this.PELMETRARefreshList("PELMETRAListControlColumnListControl.OnMoveDown", new PELMETRANameObjectPair[] { });
        }
      }
      finally
      {
        this.ListView.EndUpdate();
      }
    }

    /// <summary>
    /// Same pattern as OnMoveDown, but inserts the row one place higher.
    /// </summary>
    private void OnMoveUp()
    {
      try
      {
        this.ListView.BeginUpdate();
        PELMETRAColumnListViewItem item = this.PELMETRAGetFirstSelectedListViewItem() as PELMETRAColumnListViewItem;

        if (item != null)
        {
          int idx = item.Index; // zwischenspeichern
          this.ListView.Items.Remove(item);
          // For example, the row at 3 is removed and put back at 2, and the row that was at 2
          // moves to 3.
          this.ListView.Items.Insert(idx - 1, item);
          CorrectAllDisplayIndeBeforeRefresh();
          this.PELMETRARefreshList("PELMETRAListControlColumnListControl.OnMoveUp", new PELMETRANameObjectPair[] { });
        }
      }
      finally
      {
        this.ListView.EndUpdate();
      }
    }

    #endregion
 }
}
