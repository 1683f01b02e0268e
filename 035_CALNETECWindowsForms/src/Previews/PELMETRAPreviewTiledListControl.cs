/*
 * Shows caption/value rows as owner-drawn tiles in an inner ListView. Each tile holds an optional
 * checkbox and icon, a caption column CaptionWidth pixels wide, and a value area that may carry
 * clickable icons. The AddItem family trims and formats the text and can wrap it into linked
 * continuation rows; the Show methods clear the list first and then add one row per source field.
 * lvwInfos_DrawItem paints each tile and records icon bounds and hover state, which the mouse
 * handlers read back. Tile size lives in _columnWidth and _rowHeight and reaches the list only
 * through AdjustTileSize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ClipBoard;
using CALNETEC.Common;
using CALNETEC.XML;
using CALNETEC.Windows.Forms.Settings;

namespace CALNETEC.Windows.Forms.Previews
{
  public class PELMETRAPreviewTiledListControl : CALNETEC.Windows.Forms.Previews.PELMETRAPreviewControlBase
  {
    /// <summary>
    /// Each event below is stored in base.Events under one of these private key objects. The
    /// matching Raise method looks the delegate up by its key and calls it only when at least one
    /// handler is attached, and IsHooked reports whether any handler exists.
    /// </summary>
    private object _eventKeyPELMETRAHandleOpenItem = new object();
    private object _eventKeyPELMETRAHandleIconClick = new object();
    private object _eventKeyPELMETRAHandleCheckBoxColumnClick = new object();
    private object _eventKeyHandleItemExpandedChanged = new object();
    /// <summary>
    /// Tile width in pixels, covering both caption and value; it is the width handed to
    /// lvwInfos.TileSize, and RedrawList overwrites it when AutoSizeColumns is positive.
    /// </summary>
    private int _columnWidth = 200;
    /// <summary>
    /// Tile height in pixels; DrawItem also uses it to center the check image, the caption image
    /// and the value icons vertically inside a row.
    /// </summary>
    private int _rowHeight = 18;
    /// <summary>
    /// Pixels from the tile's left edge to where the value and its icons begin; the check image and
    /// the caption icon are carved out of this width, not added to it.
    /// </summary>
    private int _captionWidth = 80;
    /// <summary>
    /// Width reserved for the caption image; DrawItem widens it to the widest image it has drawn,
    /// and that growth stays for all later tiles.
    /// </summary>
    private int _captionIconWidth = 22;
    private ContentAlignment _captionIconAlignment = ContentAlignment.MiddleCenter;
    private bool _gridlines = true;
    /// <summary>
    /// Supplies non-regular font variants of the item font to DrawItem; disposed and cleared in
    /// Dispose.
    /// </summary>
    private PELMETRAFontCache _fontCache = new CALNETEC.Windows.Forms.PELMETRAFontCache();
    private int _tabsToBlanksWidth = 2;
    private string _emtptyText = "";
    /// <summary>
    /// Number of tile columns to fit across the list width; zero or less means the fixed
    /// ColumnWidth is used instead.
    /// </summary>
    private int _autoSizeColumns = 0;
    private bool _captionIconAligned = false;
    private CALNETEC.Windows.Forms.Previews.PELMETRAPreviewListViewStyle _listStyle;
    /// <summary>
    /// Set once in lvwInfos_SizeChanged when the control first finds a parent form, so that form's
    /// ResizeBegin/ResizeEnd can be hooked and later unhooked in Dispose.
    /// </summary>
    private Form _parentForm = null;
    /// <summary>
    /// True between the parent form's ResizeBegin and ResizeEnd; while it is set, SizeChanged skips
    /// RedrawList, so the width math runs once when the drag ends.
    /// </summary>
    private bool _inParentFormResize = false;
    private bool _useExpandStates = false;
    protected System.Windows.Forms.ListView lvwInfos;
    protected System.Windows.Forms.Label lblEmptyText;
    /// <summary>
    /// Guards ScaleControl so the pixel fields are multiplied by a scale factor only on the first
    /// call.
    /// </summary>
    private bool _alReadyScaled;
    private System.ComponentModel.IContainer components;

    [Category("PELMETRAPreviewTiledListControl")]
    public event PELMETRAPreviewListItemEventHandler HandleItemExpandedChanged
    {
      add { base.Events.AddHandler(_eventKeyHandleItemExpandedChanged, value); }
      remove { base.Events.RemoveHandler(_eventKeyHandleItemExpandedChanged, value); }
    }

    protected bool IsHookedHandleItemExpandedChanged()
    {
      return base.Events[_eventKeyHandleItemExpandedChanged] != null;
    }

    private void RaiseHandleItemExpandedChanged(object ySender, PELMETRAPreviewListItemEventArgs yArgs)
    {
      PELMETRAPreviewListItemEventHandler eventDelegate = base.Events[_eventKeyHandleItemExpandedChanged] as PELMETRAPreviewListItemEventHandler;
      if (eventDelegate != null)
        eventDelegate(ySender, yArgs);
    }

    [Category("PELMETRAPreviewTiledListControl")]
    public event PELMETRAPreviewListItemEventHandler PELMETRAHandleCheckBoxColumnClick
    {
      add { base.Events.AddHandler(_eventKeyPELMETRAHandleCheckBoxColumnClick, value); }
      remove { base.Events.RemoveHandler(_eventKeyPELMETRAHandleCheckBoxColumnClick, value); }
    }

    protected bool IsHookedPELMETRAHandleCheckBoxColumnClick()
    {
      return base.Events[_eventKeyPELMETRAHandleCheckBoxColumnClick] != null;
    }

    private void RaisePELMETRAHandleCheckBoxColumnClick(object ySender, PELMETRAPreviewListItemEventArgs yArgs)
    {
      PELMETRAPreviewListItemEventHandler eventDelegate = base.Events[_eventKeyPELMETRAHandleCheckBoxColumnClick] as PELMETRAPreviewListItemEventHandler;
      if (eventDelegate != null)
        eventDelegate(ySender, yArgs);
    }

    /// <summary>
    /// Raised when a left click lands on an item icon whose IsMouseOver flag was set during the
    /// last paint.
    /// </summary>
    [Category("PELMETRAPreviewTiledListControl")]
    public event PELMETRAPreviewIconListItemEventHandler PELMETRAHandleIconClick
    {
      add { base.Events.AddHandler(_eventKeyPELMETRAHandleIconClick, value); }
      remove { base.Events.RemoveHandler(_eventKeyPELMETRAHandleIconClick, value); }
    }

    protected bool IsHookedPELMETRAHandleIconClick()
    {
      return base.Events[_eventKeyPELMETRAHandleIconClick] != null;
    }

    private void RaisePELMETRAHandleIconClick(object ySender, PELMETRAPreviewIconListItemEventArgs yArgs)
    {
      PELMETRAPreviewIconListItemEventHandler eventDelegate = base.Events[_eventKeyPELMETRAHandleIconClick] as PELMETRAPreviewIconListItemEventHandler;
      if (eventDelegate != null)
        eventDelegate(ySender, yArgs);
    }

    /// <summary>
    /// Raised with the item's DefaultOperation on a double click or on the OPEN menu entry, and
    /// with the tagged operation when one of the additional operation menu items is clicked.
    /// </summary>
    [Category("PELMETRAPreviewTiledListControl")]
    public event PELMETRAPreviewOperationItemEventHandler PELMETRAHandleOpenItem
    {
      add { base.Events.AddHandler(_eventKeyPELMETRAHandleOpenItem, value); }
      remove { base.Events.RemoveHandler(_eventKeyPELMETRAHandleOpenItem, value); }
    }

    protected bool IsHookedPELMETRAHandleOpenItem()
    {
      return base.Events[_eventKeyPELMETRAHandleOpenItem] != null;
    }

    private void RaisePELMETRAHandleOpenItem(object ySender, PELMETRAPreviewOperationItemEventArgs yArgs)
    {
      PELMETRAPreviewOperationItemEventHandler eventDelegate = base.Events[_eventKeyPELMETRAHandleOpenItem] as PELMETRAPreviewOperationItemEventHandler;
      if (eventDelegate != null)
        eventDelegate(ySender, yArgs);
    }

    /// <summary>
    /// Zwei kontrollübergreifende Einträge mit einem Item-Eintrag prüfen, sind Captions / Instance gleich
    /// </summary>
    /// <param name="yLVI"></param>
    /// <param name="yLCB"></param>
    /// <returns></returns>
    public static bool FindItemInListControl(PELMETRAPreviewListViewItem yLVI, PELMETRAPreviewTiledListControl yLCB)
    {
      // Only the first item whose Caption and Instance both match decides the result: true when
      // its Value also matches, false when it differs. Later duplicates are never looked at, and
      // no match at all gives false. Every item of yLCB must be a PELMETRAPreviewListViewItem,
      // since the foreach casts each one.
      foreach (PELMETRAPreviewListViewItem vLVI in yLCB.NativeListView.Items)
      {
        if (vLVI.Caption == yLVI.Caption && vLVI.Instance == yLVI.Instance)
        {
          if (vLVI.Value != yLVI.Value)
            return false;
          else
            return true;
        }
      }

      return false;
    }

    /// <summary>
    /// The Get/ShouldSerialize/Reset trio after each designer property follows the WinForms naming
    /// pattern: the designer writes a value into generated code only when ShouldSerialize returns
    /// true, and calls Reset for the property grid's reset command.
    /// </summary>
    [Category("PELMETRAPreview")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Int32 AutoSizeColumns
    {
      get { return _autoSizeColumns; }
      set
      {
        // Zero or less restores the default column width through the ColumnWidth setter, which
        // scales it. A positive count leaves the width to RedrawList, which divides the current
        // list width by the count.
        _autoSizeColumns = value;
        if (_autoSizeColumns <= 0)
          ColumnWidth = this.GetDefaultColumnWidth();
        this.RedrawList();
      }
    }

    protected virtual Int32 GetDefaultAutoSizeColumns()
    {
      return 0;
    }

    private Boolean ShouldSerializeAutoSizeColumns()
    {
      return !(this.AutoSizeColumns == this.GetDefaultAutoSizeColumns());
    }

    private void ResetAutoSizeColumns()
    {
      this.AutoSizeColumns = this.GetDefaultAutoSizeColumns();
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public BorderStyle BorderStyle
    {
      get
      {
        return this.lvwInfos.BorderStyle;
      }
      set
      {
        // The outer control's own border is always switched off, so only the inner list draws one.
        // The getter reads lvwInfos directly and so needs InitializeComponent to have run.
        base.BorderStyle = BorderStyle.None;
        if (this.lvwInfos != null)
          this.lvwInfos.BorderStyle = value;
      }
    }

    protected virtual BorderStyle GetDefaultBorderStyle()
    {
      return BorderStyle.Fixed3D;
    }

    private Boolean ShouldSerializeBorderStyle()
    {
      return !(this.BorderStyle == this.GetDefaultBorderStyle());
    }

    private void ResetBorderStyle()
    {
      this.BorderStyle = this.GetDefaultBorderStyle();
    }

    [Category("PELMETRAPreview")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(ListViewAlignment.Left)]
    public ListViewAlignment ItemAlignment
    {
      get { return this.lvwInfos.Alignment; }
      // Refresh repaints at once, so the new tile arrangement shows without waiting for the next
      // invalidation.
      set { this.lvwInfos.Alignment = value; this.lvwInfos.Refresh(); }
    }

    protected virtual ListViewAlignment GetDefaultItemAlignment()
    {
      return ListViewAlignment.Left;
    }

    private Boolean ShouldSerializeItemAlignment()
    {
      return !(this.ItemAlignment == this.GetDefaultItemAlignment());
    }

    private void ResetItemAlignment()
    {
      this.ItemAlignment = this.GetDefaultItemAlignment();
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAPreview")]
    [Description("Sollen alle Einträge mit der Icon-Spalte beaufschlagt werden ?")]
    public Boolean CaptionIconAligned
    {
      get { return _captionIconAligned; }
      // Invalidate(true) also repaints the child list; while this is true, DrawItem reserves the
      // icon width even for items without an image.
      set { _captionIconAligned = value; Invalidate(true); }
    }

    protected virtual Boolean GetDefaultCaptionIconAligned()
    {
      return false;
    }

    private Boolean ShouldSerializeCaptionIconAligned()
    {
      return !(this.CaptionIconAligned == this.GetDefaultCaptionIconAligned());
    }

    private void ResetCaptionIconAligned()
    {
      this.CaptionIconAligned = this.GetDefaultCaptionIconAligned();
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAPreview")]
    public ContentAlignment CaptionIconAlignment
    {
      get
      {
        return _captionIconAlignment;
      }
      set
      {
        _captionIconAlignment = value;
      }
    }

    protected virtual ContentAlignment GetDefaultCaptionIconAlignment()
    {
      return ContentAlignment.MiddleCenter;
    }

    private Boolean ShouldSerializeCaptionIconAlignment()
    {
      return !(this.CaptionIconAlignment == this.GetDefaultCaptionIconAlignment());
    }

    private void ResetCaptionIconAlignment()
    {
      this.CaptionIconAlignment = this.GetDefaultCaptionIconAlignment();
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(200)]
    [Category("PELMETRAPreview")]
    public Int32 ColumnWidth
    {
      get
      {
        return this._columnWidth;
      }
      set
      {
        // The incoming value is multiplied by the base class's last applied scale factor before it
        // is stored, e.g. 200 at factor 1.5 becomes 300. Reading it back returns the scaled
        // number, and AdjustTileSize pushes it to the list at once.
        this._columnWidth = Convert.ToInt32(value * base.LastAppliedScaleFactor.Width);
        AdjustTileSize();
      }
    }

    protected virtual Int32 GetDefaultColumnWidth()
    {
      return 200;
    }

    private Boolean ShouldSerializeColumnWidth()
    {
      return !(this.ColumnWidth == this.GetDefaultColumnWidth());
    }

    private void ResetColumnWidth()
    {
      this.ColumnWidth = this.GetDefaultColumnWidth();
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAPreview")]
    [Description("das Image wird hier drinnen zentriert")]
    public Int32 CaptionIconWidth
    {
      get
      {
        return _captionIconWidth;
      }
      set
      {
        // Scaled the same way as ColumnWidth; DrawItem may still raise the stored value later to
        // fit a wider image.
        _captionIconWidth = Convert.ToInt32(value * base.LastAppliedScaleFactor.Width);
        AdjustTileSize();
      }
    }

    protected virtual Int32 GetDefaultCaptionIconWidth()
    {
      return 22;
    }

    private Boolean ShouldSerializeCaptionIconWidth()
    {
      return !(this.CaptionIconWidth == this.GetDefaultCaptionIconWidth());
    }

    private void ResetCaptionIconWidth()
    {
      this.CaptionIconWidth = this.GetDefaultCaptionIconWidth();
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAPreview")]
    public Int32 RowHeight
    {
      get
      {
        return this._rowHeight;
      }
      set
      {
        // Uses the height factor, e.g. 18 at factor 1.25 gives 22.5, which Convert.ToInt32 rounds
        // to the even value 22.
        this._rowHeight = Convert.ToInt32(value * base.LastAppliedScaleFactor.Height);
        AdjustTileSize();
      }
    }

    protected virtual Int32 GetDefaultRowHeight()
    {
      return 18;
    }

    private Boolean ShouldSerializeRowHeight()
    {
      return !(this.RowHeight == this.GetDefaultRowHeight());
    }

    private void ResetRowHeight()
    {
      this.RowHeight = this.GetDefaultRowHeight();
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAPreview")]
    public Int32 CaptionWidth
    {
      get
      {
        return this._captionWidth;
      }
      set
      {
        // Scaled by the width factor, but nothing is re-tiled here; the new width shows on the
        // next paint, since DrawItem reads _captionWidth for every tile.
        this._captionWidth = Convert.ToInt32(value * base.LastAppliedScaleFactor.Width);
      }
    }

    protected virtual Int32 GetDefaultCaptionWidth()
    {
      return 80;
    }

    private Boolean ShouldSerializeCaptionWidth()
    {
      return !(this.CaptionWidth == this.GetDefaultCaptionWidth());
    }

    private void ResetCaptionWidth()
    {
      this.CaptionWidth = this.GetDefaultCaptionWidth();
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAPreview")]
    public Boolean GridLines
    {
      get
      {
        return this._gridlines;
      }
      set
      {
        // Only stored and repainted; DrawItem checks this flag for each tile. The GRIDLINES menu
        // entry toggles the field without going through this setter.
        this._gridlines = value;
        Invalidate(true);
      }
    }

    protected virtual Boolean GetDefaultGridLines()
    {
      return true;
    }

    private Boolean ShouldSerializeGridLines()
    {
      return !(this.GridLines == this.GetDefaultGridLines());
    }

    private void ResetGridLines()
    {
      this.GridLines = this.GetDefaultGridLines();
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAPreview")]
    [Description("Wieviele Blanks ensprechen einem Tab")]
    public Int32 TabsToBlanksWidth
    {
      get
      {
        return this._tabsToBlanksWidth;
      }
      set
      {
        // Read by AddItem when the TabsToBlanks style is set: each tab becomes this many spaces,
        // so with 2 the text "a\tb" becomes "a  b".
        this._tabsToBlanksWidth = value;
      }
    }

    protected virtual Int32 GetDefaultTabsToBlanksWidth()
    {
      return 2;
    }

    private Boolean ShouldSerializeTabsToBlanksWidth()
    {
      return !(this.TabsToBlanksWidth == this.GetDefaultTabsToBlanksWidth());
    }

    private void ResetTabsToBlanksWidth()
    {
      this.TabsToBlanksWidth = this.GetDefaultTabsToBlanksWidth();
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAPreview")]
    [Description("Dieser Text kann angezeigt werden, wenn keine Previewzeile verfügbar ist")]
    public String EmtptyText
    {
      get
      {
        return this._emtptyText;
      }
      set
      {
        // lvwInfos_Invalidated shows this text in lblEmptyText whenever the list has no items and
        // the text is not empty.
        this._emtptyText = value;
      }
    }

    protected virtual String GetDefaultEmtptyText()
    {
      return "";
    }

    private Boolean ShouldSerializeEmtptyText()
    {
      return this.EmtptyText != this.GetDefaultEmtptyText();
    }

    private void ResetEmtptyText()
    {
      this.EmtptyText = this.GetDefaultEmtptyText();
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAPreview")]
    [Description("Hier kann nun CheckedListView kommen")]
    public PELMETRAPreviewListViewStyle ListStyle
    {
      get
      {
        return this._listStyle;
      }
      set
      {
        // CheckedListView makes DrawItem paint each item's checked image at the tile's left edge.
        // It also makes a click in the first small-icon-width pixels toggle the check instead of
        // the expand state.
        this._listStyle = value;
      }
    }

    protected virtual PELMETRAPreviewListViewStyle GetDefaultListStyle()
    {
      return CALNETEC.Windows.Forms.Previews.PELMETRAPreviewListViewStyle.ListView;
    }

    private Boolean ShouldSerializeListStyle()
    {
      return !(this.ListStyle == this.GetDefaultListStyle());
    }

    private void ResetListStyle()
    {
      this.ListStyle = this.GetDefaultListStyle();
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAPreview")]
    [DefaultValue(false)]
    public Boolean UseExpandStates
    {
      get
      {
        return _useExpandStates;
      }
      set
      {
        // Besides storing the flag, this registers a new PELMETRANameValuePairCollection under
        // "EXPANDSTATES" in PELMETRASettings. ExpandStates reads the "EXPANDSTATES" entry of
        // PELMETRASettings.HTSettings, and OnPELMETRAHandleItemExpandedChanged writes into it.
        _useExpandStates = value;
        PELMETRASettings.RegisterObject("EXPANDSTATES", new PELMETRANameValuePairCollection());
      }
    }

    public void PELMETRAShowDataTableRow(CALNETEC.Windows.Forms.DataTables.PELMETRADataTableRow yRow)
    {
      // Clearing first means the preview shows only this row. Each cell becomes one entry, with
      // its column caption plus a colon as the caption and the cell text as the value.
      this.PELMETRAClearPreview();
      foreach (CALNETEC.Windows.Forms.DataTables.PELMETRADataTableCell vCell in yRow.Cells)
      {
        this.AddItem(vCell.Column.Caption + ":", vCell.Text);
      }
    }

    public void PELMETRAShowDataHolder(CALNETEC.Common.SQL.Universal.UniversalDataHolderBase yHolder)
    {
      this.PELMETRAClearPreview();
      // Only names whose value is not null are listed, so null fields leave no row at all.
      foreach (String vName in yHolder.GetNamesWithValueNotNull())
      {
        this.AddItem(vName + ":", yHolder[vName].ToString());
      }
    }

    public void PELMETRAShowListViewItem(CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItem yItem, CALNETEC.Windows.Forms.ListViews.PELMETRAListViewColumnHeaderCollection yColumnHeaders)
    {
      this.PELMETRAClearPreview();
      // Walks the headers that GetHeadersEffective returns and reads the sub-item at each header's
      // Index, so the rows follow that header list and not the item's own sub-item order.
      foreach (ColumnHeader vHeader in yColumnHeaders.GetHeadersEffective())
      {
        this.AddItem(vHeader.Text + ":", yItem.SubItems[vHeader.Index].Text);
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public CALNETEC.Common.PELMETRANameValuePairCollection ExpandStates
    {
      get
      {
        // The "as" cast yields null when the stored entry is of another type.
        return PELMETRASettings.HTSettings["EXPANDSTATES"] as CALNETEC.Common.PELMETRANameValuePairCollection;
      }
    }

    protected virtual void OnPELMETRAHandleOpenItem(PELMETRAPreviewOperationItemEventArgs e)
    {
      RaisePELMETRAHandleOpenItem(this, e);
    }

    public void PELMETRAHandleOpenSelectedItem()
    {
      // Opening needs exactly one selected item. Nothing is raised when none or several items are
      // selected, or when the selected item has no DefaultOperation.
      if (this.lvwInfos.SelectedItems.Count == 1)
      {
        PELMETRAPreviewListViewItem vLVI = this.lvwInfos.SelectedItems[0] as PELMETRAPreviewListViewItem;
        if (vLVI.DefaultOperation != null)
          this.OnPELMETRAHandleOpenItem(new PELMETRAPreviewOperationItemEventArgs(vLVI.DefaultOperation));
      }
    }

    protected virtual void OnPELMETRAHandleIconClick(PELMETRAPreviewIconListItemEventArgs e)
    {
      RaisePELMETRAHandleIconClick(this, e);
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ListView NativeListView
    {
      get
      {
        return this.lvwInfos;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Int32 SelectedCount
    {
      get
      {
        return this.lvwInfos.SelectedItems.Count;
      }
    }

    public PELMETRAPreviewListViewItem PELMETRAGetFirstSelectedItem()
    {
      // Returns the first entry of SelectedItems, or null when nothing is selected or when that
      // entry is not a PELMETRAPreviewListViewItem.
      if (this.lvwInfos.SelectedItems.Count > 0)
        return this.lvwInfos.SelectedItems[0] as PELMETRAPreviewListViewItem;
      else
        return null;
    }

    public PELMETRAPreviewListViewItem[] PELMETRAGetSelectedItems()
    {
      List<PELMETRAPreviewListViewItem> vLVIs = new List<PELMETRAPreviewListViewItem>();
      // Collects the selection into a new array, so callers can keep or change the result without
      // touching the list's selection.
      foreach (PELMETRAPreviewListViewItem vLVI in this.lvwInfos.SelectedItems)
      {
        vLVIs.Add(vLVI);
      }
      return vLVIs.ToArray();
    }

    public PELMETRAPreviewListViewItem[] PELMETRAGetItems()
    {
      List<PELMETRAPreviewListViewItem> vLVIs = new List<PELMETRAPreviewListViewItem>();
      foreach (PELMETRAPreviewListViewItem vLVI in this.lvwInfos.Items)
      {
        vLVIs.Add(vLVI);
      }
      return vLVIs.ToArray();
    }

    public PELMETRAPreviewTiledListControl()
    {
      // InitializeComponent must run first, because it creates lvwInfos, which the ItemAlignment
      // setter below writes to. The fields are then set straight from the Get-default methods,
      // bypassing the setters, so the defaults are stored unscaled and no re-tiling happens here.
      InitializeComponent();
      this._autoSizeColumns = this.GetDefaultAutoSizeColumns();
      this._columnWidth = GetDefaultColumnWidth();
      this._rowHeight = GetDefaultRowHeight();
      this._captionWidth = GetDefaultCaptionWidth();
      this._captionIconWidth = GetDefaultCaptionIconWidth();
      this._captionIconAligned = GetDefaultCaptionIconAligned();
      this._captionIconAlignment = GetDefaultCaptionIconAlignment();
      this._gridlines = GetDefaultGridLines();
      this._tabsToBlanksWidth = GetDefaultTabsToBlanksWidth();
      this._emtptyText = GetDefaultEmtptyText();
      _listStyle = GetDefaultListStyle();
      this.ItemAlignment = this.GetDefaultItemAlignment();

      // The context menu and the mouse, drawing, size and invalidation handlers are attached only
      // when CALNETECRunMode.Active is true; otherwise the list keeps only what
      // InitializeComponent configured.
      if (CALNETECRunMode.Active)
      {
        this._previewContextMenu.biGridlines.Possible = true;
        this._previewContextMenu.biOpen.Possible = true;
        lblEmptyText.ContextMenuStrip = this._previewContextMenu;
        lvwInfos.ContextMenuStrip = this._previewContextMenu;

        lvwInfos.MouseClick += new MouseEventHandler(lvwInfos_MouseClick);
        lvwInfos.MouseDoubleClick += new MouseEventHandler(lvwInfos_MouseDoubleClick);
        lvwInfos.MouseMove += new MouseEventHandler(lvwInfos_MouseMove);
        lvwInfos.MouseLeave += new EventHandler(lvwInfos_MouseLeave);

        lvwInfos.DrawItem += new DrawListViewItemEventHandler(lvwInfos_DrawItem);
        lvwInfos.SizeChanged += new EventHandler(lvwInfos_SizeChanged);
        lvwInfos.MouseMove += new MouseEventHandler(lvwInfos_MouseMove);
        lvwInfos.Invalidated += new InvalidateEventHandler(lvwInfos_Invalidated);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      // Detaching the context menu from both children and unhooking the parent form's resize
      // handlers, which were added in lvwInfos_SizeChanged, happen whether or not disposing is
      // true.
      if (lblEmptyText != null)
      {
        lblEmptyText.ContextMenuStrip = null;
      }
      if (lvwInfos != null)
        lvwInfos.ContextMenuStrip = null;

      if (_fontCache != null)
      {
        _fontCache.Dispose();
        _fontCache = null;
      }
      if (_parentForm != null)
      {
        _parentForm.ResizeBegin -= new EventHandler(_parentForm_ResizeBegin);
        _parentForm.ResizeEnd -= new EventHandler(_parentForm_ResizeEnd);
        _parentForm = null;
      }

      base.Dispose(disposing);
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      base.ScaleControl(factor, specified);

      // Multiplies the three pixel fields only on the first scaling call and leaves them alone on
      // later calls. Example at factor 1.25: column 200 becomes 250, caption 80 becomes 100, and
      // row 18 becomes 22 because Convert.ToInt32 rounds 22.5 to even. CaptionIconWidth is not
      // scaled here.
      if (!_alReadyScaled)
      {
        this._columnWidth = Convert.ToInt32(this._columnWidth * factor.Width);
        this._captionWidth = Convert.ToInt32(this._captionWidth * factor.Width);
        this._rowHeight = Convert.ToInt32(this._rowHeight * factor.Height);

        AdjustTileSize();
        _alReadyScaled = true;
      }
    }

    /// <summary>
    /// BeginUpdate and EndUpdate pass straight through to the inner list and are meant to be
    /// paired; the parent-form resize handlers use them around a drag.
    /// </summary>
    public void BeginUpdate()
    {
      lvwInfos.BeginUpdate();
    }

    public void EndUpdate()
    {
      lvwInfos.EndUpdate();
    }

    private void AdjustTileSize()
    {
      // Marshals onto the thread that created the control when called from another thread, since
      // WinForms controls must be changed on their own UI thread.
      if (this.InvokeRequired)
      {
        Invoke(new MethodInvoker(this.AdjustTileSize));
        return;
      }
      if (lvwInfos != null)
      {
        // Switching to List and back to Tile around setting TileSize lets the tiles be laid out
        // again with the new size; DrawItem returns early while the view is not Tile. Math.Max
        // keeps both sides at least 1 pixel, so a zero or negative width from RedrawList on a very
        // narrow list still gives a valid size.
        lvwInfos.View = View.List;
        lvwInfos.TileSize = new Size(Math.Max(1, _columnWidth), Math.Max(1, _rowHeight));
        lvwInfos.View = View.Tile;
        lvwInfos.Invalidate();
      }
    }

    void lvwInfos_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      // Any double click opens the selected item, wherever in the list it lands.
      this.PELMETRAHandleOpenSelectedItem();
    }

    void lvwInfos_MouseClick(object sender, MouseEventArgs e)
    {
      // Only left clicks act. The first SmallIconSize.Width pixels of a tile are the checkbox or
      // expand zone: in CheckedListView style a click there toggles the check; otherwise it
      // toggles expansion, but only for items that have sub-items.
      if (e.Button == MouseButtons.Left)
      {
        PELMETRAPreviewListViewItem vLVI = lvwInfos.GetItemAt(e.X, e.Y) as PELMETRAPreviewListViewItem;
        if (vLVI != null)
        {
          if (ListStyle == PELMETRAPreviewListViewStyle.CheckedListView)
          {
            //----- Toggle ItemChecked
            if (e.X - vLVI.Bounds.X < SystemInformation.SmallIconSize.Width)
            {
              OnPELMETRAHandleCheckBoxColumnClick(new PELMETRAPreviewListItemEventArgs(vLVI));
            }
          }
          else
          {
            if (vLVI.HasItems)
            {
              //----- Toggle ItemExpanded
              if (e.X - vLVI.Bounds.X < SystemInformation.SmallIconSize.Width)
              {
                OnPELMETRAToggleItemExpandedState(new PELMETRAPreviewListItemEventArgs(vLVI));
              }
            }
          }
          //----- kein Else, weil wenn wir in die erste Spalte geklickt haben, können wir nicht in das Icon geklickt haben
          if (vLVI.Icons.Count > 0)
          {
            //----- auf welchem Icon in welcher Reihenfolge auch immer die Maus gerade steht
            foreach (PELMETRAPreviewIconListItem vIcon in vLVI.Icons)
            {
              // IsMouseOver was set by lvwInfos_DrawItem from the cursor position at the last
              // paint, so the click hits the icon shown as hovered; the first such icon wins and
              // the handler stops there.
              if (vIcon.IsMouseOver)
              {
                OnPELMETRAHandleIconClick(new PELMETRAPreviewIconListItemEventArgs(vLVI, vIcon));
                return;
              }
            }
          }
        }
      }
    }

    protected virtual void OnPELMETRAHandleCheckBoxColumnClick(PELMETRAPreviewListItemEventArgs e)
    {
      // Subscribers see the event first and can set Handled to keep the default toggle from
      // happening; otherwise the check flips and only that one item is redrawn.
      this.RaisePELMETRAHandleCheckBoxColumnClick(this, e);
      if (!e.Handled)
      {
        e.Item.ItemChecked = !e.Item.ItemChecked;
        lvwInfos.RedrawItems(e.Item.Index, e.Item.Index, false);
      }
    }

    protected virtual void OnPELMETRAToggleItemExpandedState(PELMETRAPreviewListItemEventArgs e)
    {
      // Flips expansion through the item's own SetExpandedAndShow before reporting it, so the
      // event and the saved state both see the new Expanded value.
      e.Item.SetExpandedAndShow(!e.Item.Expanded);
      OnPELMETRAHandleItemExpandedChanged(e);
    }

    protected virtual void OnPELMETRAHandleItemExpandedChanged(PELMETRAPreviewListItemEventArgs e)
    {
      RaiseHandleItemExpandedChanged(this, e);

      // When expand states are used and the item has a Name, the state is saved under that name as
      // "X" for expanded and "" for collapsed; items without a name are never saved.
      if (this.UseExpandStates)
      {
        if (e.Item.Name != "")
          this.ExpandStates[e.Item.Name].Value = e.Item.Expanded ? "X" : "";
      }
    }

    protected override void OnPELMETRAHandleMenuOperation(PELMETRAContextMenuHandleOperationEventArgs e)
    {
      base.OnPELMETRAHandleMenuOperation(e);

      switch (e.OperationTyp)
      {
        case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.BeforePopup:
          {
            // Copy, mark-all and show are offered only when the list has items, and the gridline
            // entry mirrors the current flag.
            this._previewContextMenu.biCopy.Available = this.lvwInfos.Items.Count > 0;
            this._previewContextMenu.biMarkAll.Available = this.lvwInfos.Items.Count > 0;
            this._previewContextMenu.biShow.Available = this.lvwInfos.Items.Count > 0;
            this._previewContextMenu.biGridlines.Checked = this._gridlines;

            // biOpen is reset to hidden with the caption "Öffnen" on every popup, so a previous
            // item's operation caption, image and tooltip never carry over.
            this._previewContextMenu.biOpen.Available = false;
            this._previewContextMenu.biOpen.Text = "Öffnen";
            this._previewContextMenu.biOpen.ImageKeyPath = "";
            this._previewContextMenu.biOpen.ToolTipText = "";


            // This loop removes the menu items added for the previous popup, which are recognised
            // by a PELMETRAPreviewOperationItem in their Tag. vLastSeparator holds a separator
            // only while it directly precedes the current item, because any menu item clears it.
            // So a removed item with HasSeparator takes the separator right before it along.
            ToolStripSeparator vLastSeparator = null;

            foreach (ToolStripItem vItem in this._previewContextMenu.GetItemsArray())
            {
              ToolStripSeparator vSeparator = vItem as ToolStripSeparator;
              if (vSeparator != null)
                vLastSeparator = vSeparator;

              PELMETRAMenuItem vMenuItem = vItem as PELMETRAMenuItem;
              if (vMenuItem != null && vMenuItem.Tag is PELMETRAPreviewOperationItem)
              {
                if (vMenuItem.HasSeparator && vLastSeparator != null)
                  this._previewContextMenu.Items.Remove(vLastSeparator);

                this._previewContextMenu.Items.Remove(vMenuItem);
              }

              if (vMenuItem != null)
                vLastSeparator = null;
            }

            // With exactly one selected item, biOpen shows that item's DefaultOperation and keeps
            // "Öffnen" when the operation caption is empty.
            if (this.lvwInfos.SelectedItems.Count == 1)
            {
              PELMETRAPreviewListViewItem vLVI = this.lvwInfos.SelectedItems[0] as PELMETRAPreviewListViewItem;
              if (vLVI.DefaultOperation != null)
              {
                this._previewContextMenu.biOpen.Available = true;
                this._previewContextMenu.biOpen.Enabled = vLVI.DefaultOperation.Enabled;
                if (vLVI.DefaultOperation.Caption != "")
                  this._previewContextMenu.biOpen.Text = vLVI.DefaultOperation.Caption;
                this._previewContextMenu.biOpen.ImageKeyPath = vLVI.DefaultOperation.ImageKeyName;
                this._previewContextMenu.biOpen.ToolTipText = vLVI.DefaultOperation.ToolTipText;
              }

              if (vLVI.AdditionalOperations.Count > 0)
              {
                // Each additional operation is inserted directly after biOpen, so adding them in
                // reverse keeps their list order: A, B, C are inserted as C, B, A and end up as
                // biOpen, A, B, C.
                foreach (PELMETRAPreviewOperationItem vOperation in Enumerable.Reverse(vLVI.AdditionalOperations))
                {
                  PELMETRAMenuItem vMenuItem = new PELMETRAMenuItem(vOperation.TypeName, vOperation.Caption, Shortcut.None, vOperation.ImageKeyName, vOperation.Separator, vOperation.ToolTipText);
                  vMenuItem.Tag = vOperation;
                  this._previewContextMenu.PELMETRAAddAfter(this._previewContextMenu.biOpen.Name, vMenuItem);
                  vMenuItem.Available = vOperation.Available;
                  vMenuItem.Enabled = vOperation.Enabled;
                }
              }
            }
          }
          break;
        case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick:
          // Clicked entries are told apart by Name. Show and Copy reach break instead of returning
          // when the produced text is empty.
          switch (e.ClickedMenuItem.Name)
          {
            case "OPEN":
              this.PELMETRAHandleOpenSelectedItem();
              return;
            case "GRIDLINES":
              // Toggles the field directly rather than through GridLines; Refresh repaints the
              // list at once.
              this._gridlines = !this._gridlines;
              this.lvwInfos.Refresh();
              return;
            case "MARKALL":
              foreach (ListViewItem vLVI in this.lvwInfos.Items)
              {
                vLVI.Selected = true;
              }
              return;
            case "SHOW":
              {
                StringBuilder vText = this.GetText(true);

                if (vText.Length > 0)
                {
                  this.PELMETRAShowEditor(vText.ToString());
                  return;
                }
              }
              break;
            case "COPY":
              {
                StringBuilder vText = this.GetText(false);

                if (vText.Length > 0)
                {
                  PELMETRAClipBoard.SetText(vText.ToString());
                  return;
                }
              }
              break;
            case "REFRESH":
              // Asks the base class to rebuild the preview with a null source and a fresh context.
              this.PELMETRAShowPreview(null, new PELMETRAPreviewContext());
              return;
            default:
              // Any other entry that carries an operation in its Tag is one of the items added on
              // popup, and it is reported through PELMETRAHandleOpenItem.
              if (e.ClickedMenuItem.Tag is PELMETRAPreviewOperationItem)
              {
                this.OnPELMETRAHandleOpenItem(new PELMETRAPreviewOperationItemEventArgs((PELMETRAPreviewOperationItem)e.ClickedMenuItem.Tag));
                return;
              }
              break;
          }
          break;
      }
    }

    #region PELMETRA - Internal-Functions
    private StringBuilder GetText(Boolean yAllLines)
    {

      // With yAllLines false and exactly one row selected, only that row's raw value is produced,
      // without caption, tab or line break.
      Boolean autoCRLF = this.lvwInfos.SelectedIndices.Count == 1 && !yAllLines;

      StringBuilder vText = new StringBuilder();
      foreach (PELMETRAPreviewListViewItem vLVI in this.lvwInfos.Items)
      {
        //----- Es wird immer Alles übergeben, wenn wenn yAllLines = true, oder nicht selektiert wurde an irgend einer Zeile 
        //      oder wenn yAllLines = false ist und eine oder mehrere Zeilen selektiert sind, dann entsprechend der Selektion
        if (yAllLines ||
                    this.lvwInfos.SelectedItems.Count == 0 ||
                    vLVI.Selected)
        {
          String vCaption = vLVI.Caption;

          String vValue = vLVI.Value;

          if (autoCRLF)
          {
            vText.AppendFormat("{0}", vValue);
          }
          else
          {
            //----- Bei CRLF noch die Caption einfügen
            vValue = vValue.Replace("\r\n", "\r\n\t");
            // Otherwise each row becomes caption, tab, value and CRLF, and every line break inside
            // the value is followed by a tab. For example, "Street" with "A\r\nB" gives
            // "Street\tA\r\n\tB\r\n", so continuation lines stay in the value column.
            vText.AppendFormat("{0}\t{1}\r\n", vCaption, vValue);
          }
        }
      }
      return vText;
    }
    #endregion

    #region PELMETRA - Auto-Size-Control
    public Int32 GetResultingTextHeight()
    {
      // Marshals to the UI thread and returns the result there.
      if (this.InvokeRequired)
        return (Int32)this.Invoke(new CALNETEC.Common.Delegates.IntGetterDelegate(this.GetResultingTextHeight));

      // Returns -1 when the list does not exist, 0 when it is empty, and otherwise the bottom edge
      // of the last item in list client coordinates; e.g. a last item at Y 342 that is 18 high
      // gives 360.
      Int32 vHeight = -1;

      if (lvwInfos != null)
      {
        vHeight = 0;
        if (lvwInfos.Items.Count > 0)
        {
          vHeight = lvwInfos.Items[lvwInfos.Items.Count - 1].Bounds.Bottom;
        }
      }

      return vHeight;
    }
    #endregion





    protected override void OnPELMETRAClearPreview()
    {
      base.OnPELMETRAClearPreview();
      // Clearing and invalidating raises lvwInfos_Invalidated, which shows the empty text when one
      // is set.
      this.lvwInfos.Items.Clear();
      this.lvwInfos.Invalidate();
    }

    protected override void OnPELMETRAParentDockChanged(DockStyle yNewDock)
    {
      base.OnPELMETRAParentDockChanged(yNewDock);
      // A dock change can change the list width, so RedrawList recomputes the auto-sized column
      // width.
      this.RedrawList();
    }


    #region PELMETRA - Interface-Functions
    public void ClearSelection()
    {
      // Marshals to the UI thread like AdjustTileSize before touching the selection.
      if (this.InvokeRequired)
      {
        Invoke(new MethodInvoker(this.ClearSelection));
        return;
      }
      this.lvwInfos.SelectedItems.Clear();
      this.lvwInfos.Invalidate();
    }

    private delegate PELMETRAPreviewListViewItem AddItemDelegate(PELMETRAPreviewListViewItem yItem);
    public PELMETRAPreviewListViewItem AddItem(PELMETRAPreviewListViewItem yItem)
    {
      // Only items carrying the Invoke row style are marshalled to the UI thread; other items are
      // added on the calling thread as they are.
      if (yItem.IsStyle(PELMETRAPreviewRowStyle.Invoke))
        if (this.InvokeRequired)
          return Invoke(new AddItemDelegate(this.AddItem), yItem) as PELMETRAPreviewListViewItem;
      this.lvwInfos.Items.Add(yItem);
      return yItem;
    }
    public PELMETRAPreviewListViewItem AddValue(String yCaption, Object yValue)
    {
      // A null value shows as "<NULL>"; any other value is added via ToString with no row styles.
      if (yValue == null)
        return AddItem(yCaption, "<NULL>", "", "", FontStyle.Regular, Color.Empty, PELMETRAPreviewRowStyle.None);
      else
        return AddItem(yCaption, yValue.ToString(), "", "", FontStyle.Regular, Color.Empty, PELMETRAPreviewRowStyle.None);
    }
    public PELMETRAPreviewListViewItem AddItem(String yCaption, String yText)
    {
      return AddItem(yCaption, yText, "", "", FontStyle.Regular, Color.Empty, PELMETRAPreviewRowStyle.None);
    }
    public PELMETRAPreviewListViewItem AddItem(String yCaption, String yText, PELMETRAPreviewRowStyle yStyles)
    {
      return AddItem(yCaption, yText, "", "", FontStyle.Regular, Color.Empty, yStyles);
    }
    public PELMETRAPreviewListViewItem AddItem(String yCaption, String yText, Color yForeColor, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      return AddItem(yCaption, yText, "", "", FontStyle.Regular, yForeColor, yStyles);
    }
    public PELMETRAPreviewListViewItem AddItem(String yCaption, String yText, String yImageKeyPath, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      return AddItem(yCaption, yText, yImageKeyPath, "", FontStyle.Regular, Color.Empty, yStyles);
    }
    public PELMETRAPreviewListViewItem AddItemBC(String yCaption, String yText, Color yBackgroundColor, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      return AddItemBC(yCaption, yText, "", yBackgroundColor, yStyles);
    }
    public PELMETRAPreviewListViewItem AddItemBC(String yCaption, String yText, String yImageKeyPath, Color yBackgroundColor, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      return AddItem(yCaption, yText, yImageKeyPath, "", FontStyle.Regular, Color.Empty, yBackgroundColor, yStyles);
    }
    public PELMETRAPreviewListViewItem AddItem(String yCaption, String yText, String yImageKeyPath, String yToolTipText, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      return AddItem(yCaption, yText, yImageKeyPath, yToolTipText, FontStyle.Regular, Color.Empty, yStyles);
    }
    public PELMETRAPreviewListViewItem AddItem(String yCaption, String yText, String yImageKeyPath, String yToolTipText, FontStyle yFontStyle, Color yForeColor, PELMETRAPreviewRowStyle yStyles)
    {
      return AddItem(yCaption, yText, yImageKeyPath, yToolTipText, yFontStyle, yForeColor, Color.Empty, yStyles);
    }
    public PELMETRAPreviewListViewItem AddItem(String yCaption, String yText, String yImageKeyPath, String yToolTipText, FontStyle yFontStyle, Color yForeColor, Color yBackColor, PELMETRAPreviewRowStyle yStyles)
    {
      PELMETRAPreviewListViewItem vLVI = null;

      Boolean vSuppressEmpty = !((yStyles & PELMETRAPreviewRowStyle.SuppressEmpty) == PELMETRAPreviewRowStyle.SuppressEmpty);
      Boolean vSplitToLines = ((yStyles & PELMETRAPreviewRowStyle.SplitToLines) == PELMETRAPreviewRowStyle.SplitToLines);
      Boolean vPreserveEmptyLine = ((yStyles & PELMETRAPreviewRowStyle.PreserveOneEmptyLine) == PELMETRAPreviewRowStyle.PreserveOneEmptyLine);
      Boolean vTabsToBlanks = ((yStyles & PELMETRAPreviewRowStyle.TabsToBlanks) == PELMETRAPreviewRowStyle.TabsToBlanks);
      Boolean vNotifyEmpty = ((yStyles & PELMETRAPreviewRowStyle.NotifyEmpty) == PELMETRAPreviewRowStyle.NotifyEmpty);

      // A row is added unless the SuppressEmpty style is set, NotifyEmpty is not set and the
      // trimmed text is empty; when nothing is added, the method returns null.
      if (vSuppressEmpty | vNotifyEmpty | yText.Trim() != "")
      {
        String vValue = yText.Trim();

        // With NotifyEmpty and blank text, the value reads "<leer>" and is drawn in the control's
        // CaptionColor instead of yForeColor.
        if (vValue == String.Empty & vNotifyEmpty)
        {
          vLVI = new PELMETRAPreviewListViewItem(yCaption, "<leer>", yImageKeyPath, yToolTipText, yFontStyle, this.CaptionColor, yBackColor, yStyles);
          this.AddItem(vLVI);
        }
        else
        {
          if (vTabsToBlanks)
            vValue = yText.Replace("\t", "".PadLeft(this._tabsToBlanksWidth));

          //----- Wenn ySplittToLines = true, YWidth im YFont Zeilenweise auftrennen
          if (vSplitToLines)
          {
            //---- 8 Pixel für die beiden Cell-Border abziehen
            Int32 vWidth = this.ColumnWidth - this.CaptionWidth - 8;
            // The wrap width is what remains of the tile after the caption column, measured in the
            // list's font, e.g. 200 - 80 - 8 = 112 pixels.
            String[] vLines = this.SplitTextToLines(vValue, vWidth, this.lvwInfos.Font, vPreserveEmptyLine);

            // Zero or one wrapped line gives a single ordinary item holding the whole value.
            if (vLines.Length <= 1)
            {
              vLVI = new PELMETRAPreviewListViewItem(yCaption, vValue, yImageKeyPath, yToolTipText, yFontStyle, yForeColor, yBackColor, yStyles);
              this.AddItem(vLVI);
            }
            else if (vLines.Length > 1)
            {
              List<PELMETRAPreviewListViewItem> vLVIs = new List<PELMETRAPreviewListViewItem>();

              PELMETRAPreviewListViewItem vLastItemInLoop = null;
              Boolean vLastLineInLoopHasValue = true;
              foreach (String vLine in vLines)
              {
                // With PreserveOneEmptyLine, a blank line is kept only right after a line with
                // text, so a run of blanks shrinks to one: "a", "", "", "b" yields rows "a", "",
                // "b". The first line is always kept, blank or not.
                Boolean vNowSuppressEmptyPreserveOneEmptyLine = false;
                Boolean vNowLineInLoopHasValue = (vLine.Trim() != "");

                if (vPreserveEmptyLine && !vNowLineInLoopHasValue && vLastLineInLoopHasValue)
                  vNowSuppressEmptyPreserveOneEmptyLine = true;

                if ((vLastItemInLoop == null || vNowLineInLoopHasValue) || vNowSuppressEmptyPreserveOneEmptyLine)
                {
                  // Every row of the block hides its bottom gridline so the block reads as one
                  // entry. The first row becomes the master item returned to the caller, and the
                  // later rows are linked to it.
                  vLastItemInLoop = new PELMETRAPreviewListViewItem(yCaption, vLine, yImageKeyPath, yToolTipText, yFontStyle, yForeColor, yBackColor, yStyles);
                  vLastItemInLoop.SuppressGridLine = true;
                  vLVIs.Add(vLastItemInLoop);

                  if (vLVI == null)  // first item (Master-Item)
                  {
                    vLVI = vLastItemInLoop;
                  }
                  else
                  {
                    vLastItemInLoop.LinkMasterItem(vLVI);
                  }
                }
                // Only the first row carries the caption and image; continuation rows show an
                // empty caption column.
                yCaption = "";
                yImageKeyPath = "";
                vLastLineInLoopHasValue = vNowLineInLoopHasValue;
              }

              // The last row draws its gridline again, which closes the block.
              vLVIs[vLVIs.Count - 1].SuppressGridLine = false;


              // The whole block is added in one call directly to lvwInfos.Items.
              lvwInfos.Items.AddRange(vLVIs.ToArray());
            }
          }
          else
          {
            vLVI = new PELMETRAPreviewListViewItem(yCaption, vValue, yImageKeyPath, yToolTipText, yFontStyle, yForeColor, yBackColor, yStyles);
            this.AddItem(vLVI);
          }
        }
      }
      return vLVI;
    }

    public PELMETRAPreviewListViewItem AddSection(String yCaption, String yText, String yImageKeyPath, String yToolTipText, Color yBackgroundColor, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      // Same as the full AddItem with regular font, default fore color and the given background
      // color.
      return AddItem(yCaption, yText, yImageKeyPath, yToolTipText, FontStyle.Regular, Color.Empty, yBackgroundColor, yStyles);
    }

    public PELMETRAPreviewListViewItem AddIf(String yCaption, Boolean yExpression, String yValueYes, String yValueNo, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      if (yExpression)
        return this.AddItem(yCaption, yValueYes, yStyles);
      else
        return this.AddItem(yCaption, yValueNo, yStyles);
    }

    public PELMETRAPreviewListViewItem AddGuid(String yCaption, Guid yValue, String yFormat = "", PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      // An empty Guid is passed on as "", so whether a row appears follows AddItem's empty-text
      // rules. yFormat goes to Guid.ToString, where "" gives the default hyphenated form.
      if (yValue == Guid.Empty)
        return this.AddItem(yCaption, "", yStyles);
      else
        return this.AddItem(yCaption, yValue.ToString(yFormat), yStyles);
    }

    public PELMETRAPreviewListViewItem AddGuidZ(String yCaption, Guid yValue, String yEmpty = "", String yFormat = "", PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      // Like AddGuid, but an empty Guid shows yEmpty instead.
      if (yValue == Guid.Empty)
        return this.AddItem(yCaption, yEmpty, yStyles);
      else
        return this.AddItem(yCaption, yValue.ToString(yFormat), yStyles);
    }

    public PELMETRAPreviewListViewItem AddDecimal(String yCaption, Decimal yValue)
    {
      return AddItem(yCaption, PELMETRAFormatHelpers.DecimalFormatted(yValue));
    }
    public PELMETRAPreviewListViewItem AddDecimal(String yCaption, Decimal yValue, PELMETRAPreviewRowStyle yStyles)
    {
      // With NegativValuesInRed set, values below zero get Maroon text; otherwise Color.Empty lets
      // DrawItem fall back to the control's ForeColor.
      Color vFore = yValue < 0 && yStyles.HasFlag(PELMETRAPreviewRowStyle.NegativValuesInRed) ? Color.Maroon : Color.Empty;
      return AddItem(yCaption, PELMETRAFormatHelpers.DecimalFormatted(yValue), vFore, yStyles);
    }
    public PELMETRAPreviewListViewItem AddDecimal(String yCaption, Decimal yValue, FontStyle yFontStyle = FontStyle.Regular, String yImageKeyPath = "", String yToolTipText = "", PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      Color vFore = yValue < 0 && yStyles.HasFlag(PELMETRAPreviewRowStyle.NegativValuesInRed) ? Color.Maroon : Color.Empty;
      return AddItem(yCaption, PELMETRAFormatHelpers.DecimalFormatted(yValue), yImageKeyPath, yToolTipText, yFontStyle, vFore, yStyles);
    }

    public PELMETRAPreviewListViewItem AddDecimalZ(String yCaption, Decimal yValue, String yNullValue)
    {
      return AddItem(yCaption, PELMETRAFormatHelpers.DecimalFormattedZ(yValue, yNullValue));
    }
    public PELMETRAPreviewListViewItem AddDecimalZ(String yCaption, Decimal yValue, String yNullValue, PELMETRAPreviewRowStyle yStyles)
    {
      // Same negative-value color rule as AddDecimal; the value is formatted through
      // DecimalFormattedZ with yNullValue.
      Color vFore = yValue < 0 && yStyles.HasFlag(PELMETRAPreviewRowStyle.NegativValuesInRed) ? Color.Maroon : Color.Empty;
      return AddItem(yCaption, PELMETRAFormatHelpers.DecimalFormattedZ(yValue, yNullValue), vFore, yStyles);
    }
    public PELMETRAPreviewListViewItem AddDecimalZ(String yCaption, Decimal yValue, String yNullValue = "", FontStyle yFontStyle = FontStyle.Regular, String yImageKeyPath = "", String yToolTipText = "", PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      Color vFore = yValue < 0 && yStyles.HasFlag(PELMETRAPreviewRowStyle.NegativValuesInRed) ? Color.Maroon : Color.Empty;
      return AddItem(yCaption, PELMETRAFormatHelpers.DecimalFormattedZ(yValue, yNullValue), yImageKeyPath, yToolTipText, yFontStyle, vFore, yStyles);
    }

    public PELMETRAPreviewListViewItem AddInteger(String yCaption, Int32 yValue, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      // Same negative-value color rule, applied to integers.
      Color vFore = yValue < 0 && yStyles.HasFlag(PELMETRAPreviewRowStyle.NegativValuesInRed) ? Color.Maroon : Color.Empty;
      return AddItem(yCaption, PELMETRAFormatHelpers.IntegerFormatted(yValue), vFore, yStyles);
    }
    public PELMETRAPreviewListViewItem AddIntegerZ(String yCaption, Int32 yValue, String yNullValue = "", PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      Color vFore = yValue < 0 && yStyles.HasFlag(PELMETRAPreviewRowStyle.NegativValuesInRed) ? Color.Maroon : Color.Empty;
      return AddItem(yCaption, PELMETRAFormatHelpers.IntegerFormattedZ(yValue, yNullValue), vFore, yStyles);
    }

    public PELMETRAPreviewListViewItem AddDate(String yCaption, DateTime yValue, Boolean yDayOfWeek, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      return AddItem(yCaption, PELMETRAFormatHelpers.DateFormatted(yValue, yDayOfWeek), yStyles);
    }

    public PELMETRAPreviewListViewItem AddDateZ(String yCaption, DateTime yValue, Boolean yDayOfWeek, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      return AddItem(yCaption, PELMETRAFormatHelpers.DateFormattedZ(yValue, yDayOfWeek), yStyles);
    }

    public PELMETRAPreviewListViewItem AddDateTime(String yCaption, DateTime yValue, Boolean yDayOfWeek, Boolean yShowSeconds, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      return AddItem(yCaption, PELMETRAFormatHelpers.DateTimeFormatted(yValue, yDayOfWeek, yShowSeconds), yStyles);
    }

    public PELMETRAPreviewListViewItem AddDateTimeZ(String yCaption, DateTime yValue, Boolean yDayOfWeek, Boolean yShowSeconds, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      return AddItem(yCaption, PELMETRAFormatHelpers.DateTimeFormattedZ(yValue, yDayOfWeek, yShowSeconds), yStyles);
    }

    public PELMETRAPreviewListViewItem AddTime(String yCaption, DateTime yValue, Boolean yShowSeconds, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      return AddItem(yCaption, PELMETRAFormatHelpers.TimeFormatted(yValue, yShowSeconds), yStyles);
    }

    public PELMETRAPreviewListViewItem AddTimeZ(String yCaption, DateTime yValue, Boolean yShowSeconds, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      return AddItem(yCaption, PELMETRAFormatHelpers.TimeFormattedZ(yValue, yShowSeconds), yStyles);
    }

    public PELMETRAPreviewListViewItem AddTime(String yCaption, TimeSpan yValue, Boolean yShowSeconds, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      return AddItem(yCaption, PELMETRAFormatHelpers.TimeFormatted(yValue, yShowSeconds), yStyles);
    }

    public PELMETRAPreviewListViewItem AddTimeZ(String yCaption, TimeSpan yValue, Boolean yShowSeconds, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      return AddItem(yCaption, PELMETRAFormatHelpers.TimeFormattedZ(yValue, yShowSeconds), yStyles);
    }

    public PELMETRAPreviewListViewItem AddChangedInfo(String yCaption, DateTime yChangedDate, String yChangedBy, PELMETRAPreviewRowStyle yStyles = PELMETRAPreviewRowStyle.None)
    {
      // The change date is formatted with an empty fallback. Only when that yields text is it
      // extended by E2XConcat with yChangedBy and ",", so a missing date also hides the changed-by
      // part.
      String vValue = PELMETRAFormatHelpers.DateTimeFormattedZ(yChangedDate, false, false, "");
      if (vValue != "")
      {
        vValue = vValue.E2XConcat(yChangedBy, ",");
      }
      return AddItem(yCaption, vValue, yStyles);
    }
    #endregion

    #region PELMETRA-Privates   
    private String[] SplitTextToLines(String yText, Int32 yWidth, Font yFont, Boolean yPreserveEmptyLines)
    {
      List<String> vLines = new List<string>();
      // Normalises CRLF to LF, splits on LF and wraps each source line on its own, so hard line
      // breaks always stay as line boundaries.
      foreach (String vLine in yText.Replace("\r\n", "\n").Split('\n'))
      {
        vLines.AddRange(this.SplitSingleLineToLines(vLine, yWidth, yFont, yPreserveEmptyLines));
      }
      return vLines.ToArray();
    }

    private String[] SplitSingleLineToLines(String yText, Int32 yWidth, Font yFont, Boolean yPreserveEmptyLine)
    {
      // With yPreserveEmptyLine, a blank or whitespace-only source line yields one empty line;
      // without it, such a line yields none, because the final check below drops blank text.
      if (yPreserveEmptyLine)
      {
        if (yText == String.Empty || yText.Trim() == String.Empty)
        {
          return new string[] { string.Empty };
        }
      }

      // Greedy wrap on single spaces: a word joins the current line while the measured text still
      // fits yWidth; otherwise the current line is closed and the word starts a new one. A word
      // wider than yWidth still gets a line of its own, so lines can exceed the width.
      String[] vWords = yText.Split(' ');

      List<String> vLines = new List<string>();
      String vLine = "";
      Boolean vFirst = true;

      foreach (String vWord in vWords)
      {
        // The measured text includes the joining space, so for the first word it starts with a
        // space; vFirst keeps the empty starting line out of the result when that first word is
        // already too wide.
        if (TextRenderer.MeasureText(vLine + " " + vWord, yFont).Width > yWidth)
        {
          if (!vFirst)
            vLines.Add(vLine.Trim());
          vLine = vWord;
        }
        else
          vLine = vLine + " " + vWord;
        vFirst = false;
      }
      if (vLine.Trim() != "")
      {
        vLines.Add(vLine.Trim());
      }

      return vLines.ToArray();
    }
    #endregion

    #region PELMETRA - Events des Controls
    void lvwInfos_SizeChanged(object sender, EventArgs e)
    {
      // The parent form is hooked only once, the first time the list resizes while a form is
      // present.
      if (this.ParentForm != null && this._parentForm == null)
      {
        this._parentForm = this.ParentForm;
        this._parentForm.ResizeBegin += new EventHandler(_parentForm_ResizeBegin);
        this._parentForm.ResizeEnd += new EventHandler(_parentForm_ResizeEnd);
      }

      // During a form drag resize the redraw is postponed, and _parentForm_ResizeEnd does it once.
      if (!this._inParentFormResize)
        RedrawList();
    }

    void _parentForm_ResizeEnd(object sender, EventArgs e)
    {
      // Clears the flag, recomputes the width and ends the update started in
      // _parentForm_ResizeBegin, so the BeginUpdate/EndUpdate pair stays balanced.
      _inParentFormResize = false;
      RedrawList();
      EndUpdate();
    }

    void _parentForm_ResizeBegin(object sender, EventArgs e)
    {
      _inParentFormResize = true;
      BeginUpdate();
    }



    internal void RedrawList()
    {
      if (this.InvokeRequired)
      {
        Invoke(new MethodInvoker(RedrawList));
        return;
      }

      if (this._autoSizeColumns > 0)
      {
        // Divides the list width minus a vertical scrollbar by the column count and subtracts 4
        // pixels per tile, e.g. (617 - 17) / 3 - 4 = 196 with a 17-pixel scrollbar. The field is
        // set directly, bypassing the ColumnWidth scaling, and AdjustTileSize runs only when the
        // width actually changed.
        Int32 colWidth = (lvwInfos.Width - SystemInformation.VerticalScrollBarWidth) / this._autoSizeColumns - 4;

        if (this._columnWidth != colWidth)
        {
          this._columnWidth = colWidth;
          this.AdjustTileSize();
        }
      }
      lvwInfos.Invalidate();
    }

    void lvwInfos_Invalidated(object sender, InvalidateEventArgs e)
    {
      // The label is hidden on every invalidation and shown again only for an empty list with a
      // non-empty EmtptyText, in the caption color on the control's background.
      this.lblEmptyText.Visible = false;
      if (lvwInfos != null && lvwInfos.Items.Count == 0 && this._emtptyText != "")
      {
        lblEmptyText.ForeColor = this.CaptionColor;
        lblEmptyText.BackColor = this.BackColor;
        lblEmptyText.Text = this._emtptyText;
        lblEmptyText.Visible = true;
      }
    }

    void lvwInfos_DrawItem(object sender, DrawListViewItemEventArgs e)
    {
      //----------------------------------------
      if (lvwInfos.View != View.Tile)
        return;

      // Every item must be a PELMETRAPreviewListViewItem. Item colors override the control's when
      // they are not Empty, and the CaptionSameColor and CaptionSameFont styles make the caption
      // follow the value's color or font.
      PELMETRAPreviewListViewItem vLVI = e.Item as PELMETRAPreviewListViewItem;
      Color vCaptionColor = vLVI.CaptionColor == Color.Empty ? this.CaptionColor : vLVI.CaptionColor;
      Color vValueColor = vLVI.ForeColor == Color.Empty ? this.ForeColor : vLVI.ForeColor;
      if (vLVI.IsStyle(PELMETRAPreviewRowStyle.CaptionSameColor))
        vCaptionColor = vValueColor;

      Font vCaptionFont = vLVI.Font;
      // Non-regular font styles are fetched from _fontCache with the item font and style; regular
      // text uses the item font as is.
      Font vValueFont = vLVI.FontStyle != FontStyle.Regular ? this._fontCache.GetFont(vLVI.Font, vLVI.FontStyle) : vLVI.Font;
      if (vLVI.IsStyle(PELMETRAPreviewRowStyle.CaptionSameFont))
        vCaptionFont = vValueFont;

      // The highlight uses system colors only while the list has focus; a selected item in an
      // unfocused list is drawn with its normal background.
      if (vLVI.Selected && vLVI.ListView.Focused)
      {
        vCaptionColor = SystemColors.HighlightText;
        vValueColor = SystemColors.HighlightText;

        using (SolidBrush vBrush = new SolidBrush(SystemColors.Highlight))
        {
          e.Graphics.FillRectangle(vBrush, e.Bounds);
        }
      }
      else
      {
        e.DrawBackground();
      }

      // The bottom line is skipped for wrapped rows except the last one of a block, so the block
      // reads as one cell; the right edge line is always drawn to separate tiles side by side.
      if (this._gridlines)
      {
        using (Pen vPen = new Pen(this.GridlineColor))
        {
          if (!vLVI.SuppressGridLine)
            e.Graphics.DrawLine(vPen, e.Bounds.Left, e.Bounds.Bottom, e.Bounds.Right, e.Bounds.Bottom);

          e.Graphics.DrawLine(vPen, e.Bounds.Right, e.Bounds.Top, e.Bounds.Right, e.Bounds.Bottom);
        }
      }

      TextFormatFlags vFlags = TextFormatFlags.GlyphOverhangPadding | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;

      Int32 vLeftOffset = 0;

      // vLeftOffset collects the space used left of the caption: first the check image width, then
      // the caption icon width.
      if (_listStyle == PELMETRAPreviewListViewStyle.CheckedListView)
      {
        Image vImage = CALNETEC.Windows.Forms.ImageListStatifier.GetEnsuredImage(vLVI.ItemCheckedImageKey);
        if (vImage != null)
        {
          // The check image is centered vertically in _rowHeight and lifted by one pixel.
          e.Graphics.DrawImage(vImage, e.Bounds.X, e.Bounds.Y - 1 + ((_rowHeight - vImage.Height) / 2));
          vLeftOffset = vImage.Width;
        }
      }

      Boolean ImageSeen = false;
      if (vLVI.ImageKey != "")
      {
        Image vImage = CALNETEC.Windows.Forms.ImageListStatifier.GetEnsuredImage(vLVI.ImageKey);
        if (vImage != null)
        {
          // The caption icon width grows to the widest image drawn and stays there, and the image
          // is centered inside it; e.g. a 16-pixel image in a 22-pixel slot is drawn 3 pixels in.
          this._captionIconWidth = Math.Max(this._captionIconWidth, vImage.Width);
          e.Graphics.DrawImage(vImage, e.Bounds.X + vLeftOffset + ((this._captionIconWidth - vImage.Width) / 2), e.Bounds.Y + ((_rowHeight - vImage.Height) / 2));

          vLeftOffset += this._captionIconWidth;
          ImageSeen = true;
        }
      }

      // With CaptionIconAligned, items without an image still skip the icon width, so all captions
      // start at the same x position.
      if (this._captionIconAligned && !ImageSeen)
        vLeftOffset += this._captionIconWidth;

      // The caption gets what is left of the caption column, e.g. 80 - (16 + 22) = 42 pixels with
      // a check image and an icon; longer text ends in an ellipsis.
      Rectangle vCaptionBounds = new Rectangle(e.Bounds.X + vLeftOffset, e.Bounds.Y + 1, this._captionWidth - vLeftOffset, e.Bounds.Height - 1);

      TextRenderer.DrawText(e.Graphics, vLVI.Caption, vCaptionFont, vCaptionBounds, vCaptionColor, vFlags);

      // The value area starts at the caption column edge, whatever the offsets above consumed.
      Int32 vLeftValuePosition = e.Bounds.X + this._captionWidth;
      Int32 vTop = e.Bounds.Y;

      foreach (PELMETRAPreviewIconListItem vIcon in vLVI.Icons)
      {
        if (vIcon.ImageKeyPath != "")
        {
          Image vImage = CALNETEC.Windows.Forms.ImageListStatifier.GetEnsuredImage(vIcon.ImageKeyPath);
          Image vImageMouseOver = CALNETEC.Windows.Forms.ImageListStatifier.GetEnsuredImage(vIcon.ImageKeyPathMouseOver);
          if (vImage != null)
          {
            Point vPos = vIcon.GetImagePosition(vImage, vLVI.IconAlignment, new Rectangle(0, 0, vIcon.ImageWidth, this._rowHeight));
            // Icon bounds are stored relative to the item, with x measured from the tile's left
            // edge and y at 0; MouseClick and MouseMove use the same frame when they subtract the
            // item's Bounds or Position.
            vIcon.Bounds = new Rectangle(vLeftValuePosition - e.Bounds.X, 0, vIcon.ImageWidth, this._rowHeight);

            this.Cursor = Cursors.Default;
            // Hover is decided here at paint time from the current mouse position: IsMouseOver and
            // the switch to the hover image take effect on this paint, and the control's cursor
            // becomes a hand over an icon.
            Point vCursor = (lvwInfos.PointToClient(Control.MousePosition));
            Point vRel = new Point(vCursor.X - vLVI.Bounds.X, vCursor.Y - vLVI.Bounds.Y);

            if (vIcon.Bounds.Contains(vRel))
            {
              if (vImageMouseOver != null)
                vImage = vImageMouseOver;
              Cursor = Cursors.Hand;
              vIcon.IsMouseOver = true;
            }
            else
            {
              vIcon.IsMouseOver = false;
            }

            e.Graphics.DrawImage(vImage, vLeftValuePosition + vPos.X, vTop + vPos.Y);
            // Each icon pushes the value text to the right by its ImageWidth.
            vLeftValuePosition += vIcon.ImageWidth;
          }
        }
      }


      Rectangle vValueBounds = new Rectangle(vLeftValuePosition, e.Bounds.Y + 1, e.Bounds.Right - vLeftValuePosition, e.Bounds.Height - 1);
      // Line breaks in the value are flattened to spaces because a tile shows one line; GetText
      // still produces the full value.
      TextRenderer.DrawText(e.Graphics, vLVI.Value.Replace("\r\n", " "), vValueFont, vValueBounds, vValueColor, vFlags);

      // Set to false so the list does not draw its own item content over this painting.
      e.DrawDefault = false;
    }

    void lvwInfos_MouseMove(object sender, MouseEventArgs e)
    {
      Point vCursor = lvwInfos.PointToClient(Control.MousePosition);

      // Only icons that have a hover image, and whose hover state differs from where the cursor
      // now is, get invalidated; DrawItem then repaints just that rectangle and updates
      // IsMouseOver.
      foreach (PELMETRAPreviewListViewItem vLVI in lvwInfos.Items)
      {
        if (vLVI.Icons.Count > 0)
        {
          foreach (PELMETRAPreviewIconListItem vIcon in vLVI.Icons)
          {
            Rectangle vBounds = new Rectangle(vIcon.Bounds.Location, vIcon.Bounds.Size);
            vBounds.Offset(vLVI.Position);

            if (vIcon.ImageKeyPathMouseOver != "" && vBounds.Contains(vCursor) != vIcon.IsMouseOver)
            {
              lvwInfos.Invalidate(vBounds);
            }
          }
        }
      }

      // Over an icon with tooltip text, the item's tooltip is swapped to that text; anywhere else
      // on the item it is restored from OrigToolTipText. The text is written only when it actually
      // differs.
      PELMETRAPreviewListViewItem vLVI2 = lvwInfos.GetItemAt(vCursor.X, vCursor.Y) as PELMETRAPreviewListViewItem;
      if (vLVI2 != null && vLVI2.Icons.Count > 0)
      {
        Point vRel = new Point(vCursor.X - vLVI2.Bounds.X, vCursor.Y - vLVI2.Bounds.Y);

        foreach (PELMETRAPreviewIconListItem vIcon in vLVI2.Icons)
        {
          if (vIcon.ToolTipText != "")
          {
            if (vIcon.Bounds.Contains(vRel))
            {
              if (vLVI2.ToolTipText != vIcon.ToolTipText)
              {
                vLVI2.ToolTipText = vIcon.ToolTipText;
              }
              return;
            }
          }
        }

        if (vLVI2.ToolTipText != vLVI2.OrigToolTipText)
        {
          vLVI2.ToolTipText = vLVI2.OrigToolTipText;
        }
      }


    }

    void lvwInfos_MouseLeave(object sender, EventArgs e)
    {
      // On leaving, every icon rectangle is repainted, so DrawItem runs with the cursor outside
      // and clears hover images and IsMouseOver.
      foreach (PELMETRAPreviewListViewItem vLVI in lvwInfos.Items)
      {
        if (vLVI.Icons.Count > 0)
        {
          foreach (PELMETRAPreviewIconListItem vIcon in vLVI.Icons)
          {
            Rectangle vBounds = new Rectangle(vIcon.Bounds.Location, vIcon.Bounds.Size);
            vBounds.Offset(vLVI.Position);

            lvwInfos.Invalidate(vBounds);
          }
        }
      }
    }

    #endregion

    /// <summary>
    /// Builds the list in Tile view with OwnerDraw and 200x18 tiles matching the default fields,
    /// filling the control. The empty-text label is added to Controls before the list, so it sits
    /// above the list in z-order and can overlay an empty list.
    /// </summary>
    private void InitializeComponent()
    {
        lvwInfos = new System.Windows.Forms.ListView();
        lblEmptyText = new System.Windows.Forms.Label();
        SuspendLayout();
        // 
        // lvwInfos
        // 
        lvwInfos.Alignment = System.Windows.Forms.ListViewAlignment.Left;
        lvwInfos.Dock = System.Windows.Forms.DockStyle.Fill;
        lvwInfos.Location = new System.Drawing.Point(0, 0);
        lvwInfos.Name = "lvwInfos";
        lvwInfos.OwnerDraw = true;
        lvwInfos.ShowItemToolTips = true;
        lvwInfos.Size = new System.Drawing.Size(150, 150);
        lvwInfos.TabIndex = 4;
        lvwInfos.TileSize = new System.Drawing.Size(200, 18);
        lvwInfos.UseCompatibleStateImageBehavior = false;
        lvwInfos.View = System.Windows.Forms.View.Tile;
        // 
        // lblEmptyText
        // 
        lblEmptyText.AutoSize = true;
        lblEmptyText.BackColor = System.Drawing.Color.White;
        lblEmptyText.Location = new System.Drawing.Point(8, 8);
        lblEmptyText.Name = "lblEmptyText";
        lblEmptyText.Size = new System.Drawing.Size(57, 13);
        lblEmptyText.TabIndex = 5;
        lblEmptyText.Text = "EmptyText";
        lblEmptyText.Visible = false;
        // 
        // PELMETRAPreviewTiledListControl
        // 
        Controls.Add(lblEmptyText);
        Controls.Add(lvwInfos);
        Name = "PELMETRAPreviewTiledListControl";
        ResumeLayout(false);
        PerformLayout();

    }
  }
}
