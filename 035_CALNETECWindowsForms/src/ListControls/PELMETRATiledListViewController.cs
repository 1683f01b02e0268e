/*
 * Turns a PELMETRAListView into an owner-drawn tile list and can refit the tiles and the parent's
 * height. ApplyToListView attaches it, and only when CALNETECRunMode.Active is true; otherwise
 * listView stays null and every later call does nothing. Each layout setter stores its value and
 * calls RedrawList. RedrawList derives the row count, the parent height and the column width, then
 * calls AdjustTileSize to apply TileSize. Pixel settings are multiplied by LastScaleFactor.
 * Redraws are gated by the _uiEvents stack, which also blocks re-entry while the parent is
 * resized.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Reflection;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.ListControls
{
  /// <summary>
  /// Lays out a PELMETRAListView as owner-drawn tiles and can resize the tiles and the parent
  /// control to fit a given number of columns or rows.
  /// </summary>
  [Serializable()]
  public class PELMETRATiledListViewController : Component
  {
    #region " Members "
    /// <summary>
    /// Its Height is changed when AutoHeightRows is positive; RedrawList then reads it without a
    /// null check.
    /// </summary>
    private Control _parentForAutoSize = null;
    private PELMETRAListView listView = null;

    /// <summary>
    /// RedrawList does its work only while this reports Enabled.
    /// </summary>
    private StatusStack _uiEvents = new StatusStack();
    /// <summary>
    /// Zero or less turns off automatic parent height.
    /// </summary>
    private int _autoHeightRows = 0;
    /// <summary>
    /// Zero or less keeps a fixed ColumnWidth, instead of dividing the list width into this many
    /// columns.
    /// </summary>
    private int _autoWidthColumns = 0;
    private int _columnWidth = 200;
    private int _rowHeight = 18;
    private bool _iconAligned = false;
    private int _iconWidth = 0;
    private bool _gridLines = false;
    private PELMETRAFontCache _fontCache = new PELMETRAFontCache();
    private Color _gridColor = Color.Gray;
    private Padding _gridPadding = Padding.Empty;
    private Color _itemForeColor = Color.Empty;
    private Color _itemBackColor = Color.Empty;
    private SizeF _lastScaleFactor = new SizeF(1, 1);
    #endregion

    public void ApplyToListView(PELMETRAListView yListView, Control yParentForAutoSize)
    {
      if (CALNETECRunMode.Active)
      {
        // Item add, insert and remove events reset _heightApplied, and size changes call
        // RedrawList; DrawItem paints every tile.
        this._parentForAutoSize = yParentForAutoSize;
        this.listView = yListView;
        this.listView.Clear();
        this.listView.BorderStyle = BorderStyle.None;
        this.listView.VirtualMode = false;
        this.listView.View = View.Tile;
        this.listView.UseOwnerDraw = true;
        this.listView.ShowItemToolTips = true;
        this.listView.DrawItem += new DrawListViewItemEventHandler(this.listView_DrawItem);
        this.listView.SizeChanged += new EventHandler(this.listView_SizeChanged);        
        this.listView.Items.ItemAdded += new ListViewExEventHandler(this.Items_ItemAdded);        
        this.listView.Items.ItemInserted += new ListViewExEventHandler(this.Items_ItemInserted);        
        this.listView.Items.ItemRemoved += new ListViewExEventHandler(this.Items_ItemRemoved);        
      }
    }

    public PELMETRATiledListViewController() : base()
    {
    }

    public PELMETRATiledListViewController(IContainer components) : this()
    {
      // Adding itself to the container lets the container's disposal dispose this controller.
      components.Add(this);
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);

      if (this.listView != null)
      {
        this.listView = null;
      }
      if (_fontCache != null)
      {
        // The font cache owns the styled fonts handed out in DrawItem, so they stay valid until
        // the controller is disposed.
        this._fontCache.Dispose();
        this._fontCache = null;
      }      
    }

    public void PELMETRASuspendRedraw()
    {      
      // Pair each call with PELMETRAResumeRedraw.
      this._uiEvents.PushDisable();
    }

    public void PELMETRAResumeRedraw()
    {      
      this._uiEvents.PopDisable();
      // RedrawList after the pop does its work only if _uiEvents now reports Enabled.
      this.RedrawList();
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(0)]
    public int AutoWidthColumns
    {
      get
      {
        return this._autoWidthColumns;
      }
      set
      {
        this._autoWidthColumns = value;
        if (this._autoWidthColumns <= 0)
        {
          // Resets through the ColumnWidth setter, so the 200 is scaled: at a factor of 1.5 it
          // stores 300.
          this.ColumnWidth = 200;
        }        
        this.RedrawList();
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(0)]
    public int AutoHeightRows
    {
      get
      {
        return this._autoHeightRows;
      }
      set
      {
        this._autoHeightRows = value;
        this.RedrawList();
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(200)]
    public int ColumnWidth
    {
      get
      {
        return this._columnWidth;
      }
      set
      {
        // Stores the scaled value and the getter returns it, so writing back a value that was read
        // scales it again: 200 at 1.25 stores 250, and setting 250 then stores 312, because 312.5
        // rounds to even.
        this._columnWidth = Convert.ToInt32(value * this.LastScaleFactor.Width);
        this.RedrawList();
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(18)]
    public int RowHeight
    {
      get
      {
        return this._rowHeight;
      }
      set
      {
        // Scaled the same way: 18 at a height factor of 1.5 stores 27.
        this._rowHeight = Convert.ToInt32(value * this.LastScaleFactor.Height);
        this.RedrawList();
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(false)]
    public bool GridLines
    {
      get
      {
        return this._gridLines;
      }
      set
      {
        this._gridLines = value;
        this.RedrawList();
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(typeof(Color), "Color.Gray")]
    public Color GridColor
    {
      get
      {
        return this._gridColor;
      }
      set
      {
        this._gridColor = value;
        this.RedrawList();
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(typeof(Padding), "Padding.Empty")]
    public Padding GridPadding
    {
      get
      {
        return this._gridPadding;
      }
      set
      {
        this._gridPadding = value;
        this.RedrawList();
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(false)]
    public bool IconAligned
    {
      get
      {
        return this._iconAligned;
      }
      set
      {
        this._iconAligned = value;
        this.RedrawList();
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(0)]
    public int IconWidth
    {
      get
      {
        return this._iconWidth;
      }
      set
      {
        this._iconWidth = Convert.ToInt32(value * this.LastScaleFactor.Width);
        this.RedrawList();
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(typeof(Color), "Color.Empty")]
    public Color ItemForeColor
    {
      get
      {
        return this._itemForeColor;
      }
      set
      {
        this._itemForeColor = value;
        this.RedrawList();
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(typeof(Color), "Color.Empty")]
    public Color ItemBackColor
    {
      get
      {
        return this._itemBackColor;
      }
      set
      {
        this._itemBackColor = value;
        this.RedrawList();
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public SizeF LastScaleFactor
    {
      get
      {
        return this._lastScaleFactor;
      }
      set
      {
        // Only a real change rescales. The stored pixel values are multiplied by the new factor
        // itself: a column width of 200 becomes 300 at 1.5.
        var yChanged = this._lastScaleFactor != value;
        this._lastScaleFactor = value;
        if (yChanged)
        {
          // If a new scale factor has been applied rescale the members which may be relevant for drawing.
          this._columnWidth = Convert.ToInt32(this._columnWidth * this.LastScaleFactor.Width);
          this._rowHeight = Convert.ToInt32(this._rowHeight * this.LastScaleFactor.Height);
          this._iconWidth = Convert.ToInt32(this._iconWidth * this.LastScaleFactor.Height);          
        }
      }
    }

    public void Invalidate()
    {      
      // Does nothing before ApplyToListView has attached a list.
      if (this.listView != null)
      {
        this.listView.Invalidate();
      }
    }

    private void listView_DrawItem(object sender, DrawListViewItemEventArgs e)
    {      
      // Items are only painted here in tile view.
      if (this.listView.View != System.Windows.Forms.View.Tile)
      {        
        return;
      }

      // Assumes every item is a PELMETRAListViewItem.
      var yItem = e.Item as PELMETRAListViewItem;
      // Text color precedence: ItemForeColor, then the item's ForeColor, then the list's
      // ForeColor. Selection can override all of these below.
      var yTextColor = yItem.ForeColor == Color.Empty ? this.listView.ForeColor : yItem.ForeColor;      
      if (this._itemForeColor != Color.Empty)
      {
        yTextColor = this._itemForeColor;
      }
      // Regular style uses the item's own font; other styles come from the shared cache rather
      // than being created on each paint.
      var yFont = yItem.FontStyle == System.Drawing.FontStyle.Regular ? yItem.Font : this._fontCache.GetFont(yItem.Font, yItem.FontStyle);
      // The inset bounds are used for the item background and the grid rectangle; the selection
      // fill covers the full e.Bounds.
      var yBounds = PELMETRAGraphics.Shrink(e.Bounds, this.GridPadding);

      if (yItem.Selected)
      {
        // Focused selection uses the system highlight. Unfocused selection is painted in the
        // control color only when HideSelection is false; otherwise no background is painted.
        if (yItem.ListView.Focused)
        {
          yTextColor = SystemColors.HighlightText;
          using (var yBrush = new SolidBrush(SystemColors.Highlight))
          {
            e.Graphics.FillRectangle(yBrush, e.Bounds);            
          }
        }
        else if (!yItem.ListView.HideSelection)
        {
          yTextColor = SystemColors.WindowText;
          using (var yBrush = new SolidBrush(SystemColors.Control))
          {
            e.Graphics.FillRectangle(yBrush, e.Bounds);            
          }
        }
      }
      else
      {
        e.DrawBackground();  
        if (this._itemBackColor != Color.Empty)
        {
          PELMETRAGraphics.FillRectangle(e.Graphics, this._itemBackColor, yBounds);          
        }
      }

      if (this._gridLines)
      {
        PELMETRAGraphics.DrawRectangle(e.Graphics, this._gridColor, yBounds);
      }
      
      var yFormat = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter;
      // Text starts one pixel past the left grid padding.
      var yLeftPadding = this.GridPadding.Left + 1;

      if (yItem.ImageKey != "")
      {            
        var yImage = ImageListStatifier.GetEnsuredImage(yItem.ImageKey);
        if (yImage != null)
        {
          // _iconWidth only grows, to the widest image drawn so far, and keeps that width for
          // later items. Each image is centered in that width and in the row height: a 16 pixel
          // icon in a width of 20 sits 2 pixels in.
          this._iconWidth = Math.Max(this._iconWidth, yImage.Width);
          e.Graphics.DrawImage(yImage, yLeftPadding + e.Bounds.X + (this._iconWidth - yImage.Width) / 2, e.Bounds.Y + (this._rowHeight - yImage.Height) / 2);                          
          yLeftPadding += this._iconWidth;            
        }        
      }

      if (this._iconAligned)
      {
        // With IconAligned, text starts at _iconWidth whether or not this item has an image, so
        // text lines up in a column; the grid padding is then ignored.
        yLeftPadding = this._iconWidth;
      }            
      var yTextX = e.Bounds.X + yLeftPadding;              
      
      // Spans from the text start to the tile's right edge, one pixel below the top.
      var yTextArea = new Rectangle(yTextX, e.Bounds.Y + 1, e.Bounds.Right - yTextX, e.Bounds.Height - 1);

      // Line breaks become spaces so the text stays on one line and ends in an ellipsis when it is
      // too long.
      TextRenderer.DrawText(e.Graphics, yItem.Text.Replace("\r\n", " "), yFont, yTextArea, yTextColor, yFormat);
      
      // Prevents the default item drawing from painting over this output.
      e.DrawDefault = false;      
    }

    private void Items_ItemRemoved(object sender, ListViewExEventArgs e)
    {
      // Clearing the flag lets the next redraw set the parent height again, including shrinking
      // it.
      this._heightApplied = false;
      this.RedrawList();
    }

    private void Items_ItemInserted(object sender, ListViewExEventArgs e)
    {
      this._heightApplied = false;
      this.RedrawList();
    }

    private void Items_ItemAdded(object sender, ListViewExEventArgs e)
    {
      this._heightApplied = false;
      this.RedrawList();
    }

    protected void AdjustTileSize()
    {
      if (this.listView != null)
      {
        // Do not try to adjust tiles in non tiled mode.
        if (this.listView.View != System.Windows.Forms.View.Tile)
        {
          return;
        }

        if (this.listView.InvokeRequired)
        {
          this.listView.Invoke(new System.Windows.Forms.MethodInvoker(this.AdjustTileSize));
          return;
        }

        try
        {
          this.listView.BeginUpdate();          
          this.listView.View = System.Windows.Forms.View.List;  // We must switch between List and Tile, that the list adjust the tile-size!
          // Math.Max keeps both dimensions at least 1 even when the computed column width is zero
          // or negative.
          this.listView.TileSize = new Size(Math.Max(1, this._columnWidth), Math.Max(1, this._rowHeight));
          this.listView.View = System.Windows.Forms.View.Tile;
        }
        finally
        {
          this.listView.EndUpdate();
        }

        this.Invalidate();
      }
    }

    /// <summary>
    /// While true, the parent height is only raised (when the list is too short), never lowered,
    /// until an item change clears it.
    /// </summary>
    private bool _heightApplied;

    public void RedrawList()
    {      
      if (this._uiEvents.Enabled && this.listView != null)
      {
        // Do not try to adjust tiles in non tiled mode.
        if (this.listView.View != System.Windows.Forms.View.Tile)
        {
          return;
        }

        if (this.listView.InvokeRequired)
        {
          this.listView.Invoke(new System.Windows.Forms.MethodInvoker(this.RedrawList));
          return;
        }
        
        // Calculate new column width and new parent height if needed
        var yTileAdjustmentRequired = false;
        if (this._autoHeightRows > 0)
        {
          int yRows;
          if (this._autoWidthColumns > 0)
          {
            // Rounds up: 7 items in 3 columns gives 2 + 1 = 3 rows.
            yRows = this.listView.Items.Count / this._autoWidthColumns;
            yRows += this.listView.Items.Count % this._autoWidthColumns == 0 ? 0 : 1;                  
          }
          else
          {
            // Usable width is the list width less the scroll arrow width and 4 pixels. At 650 wide
            // with a 17 pixel arrow, 629 / 200 gives 3 tiles per row; 10 items then need 3 + 1 = 4
            // rows. When only one tile fits per row, one extra row is added.
            var yWidthOfItems = this.listView.Width - SystemInformation.HorizontalScrollBarArrowWidth - 4;            
            var yItemsPerRow = Math.Max(1, yWidthOfItems / this._columnWidth);
            yRows = this.listView.Items.Count / yItemsPerRow + (yItemsPerRow == 1 ? 1 : 0);

            yRows += this.listView.Items.Count % yItemsPerRow == 0 ? 0 : 1;
          }

          // The row count is clamped to 1..AutoHeightRows. The height adds 4 pixels to rows times
          // _rowHeight: 4 rows of 18 give 76.
          yRows = Math.Max(1, yRows);
          yRows = Math.Min(yRows, this._autoHeightRows);
          var yNewHeight = yRows * this._rowHeight;            
          yNewHeight += 4;
          if (!this._heightApplied || this.listView.Height < yNewHeight)
          {
            // The section disables _uiEvents while the parent is resized, so the list's resulting
            // SizeChanged does not re-enter RedrawList. The using block restores it.
            using (var yCheckpoint = this._uiEvents.PushPopSection())
            {              
              var yPreviousHeight = this._parentForAutoSize.Height;
              // Changes the parent by the list's height difference, keeping the rest of the
              // parent's layout: parent 300, list 250 and target 76 give 126.
              this._parentForAutoSize.Height = yPreviousHeight - this.listView.Height + yNewHeight;              
            }
            yTileAdjustmentRequired = true;
          }
          this._heightApplied = true;
        }        

        if (this._autoWidthColumns > 0)
        {
          // Written straight to the field without scaling: (650 - 17) / 3 - 4 = 207.
          var yNewColumnWidth = (this.listView.Width - SystemInformation.HorizontalScrollBarArrowWidth) / this._autoWidthColumns - 4;
          if (this._columnWidth != yNewColumnWidth)
          {
            this._columnWidth = yNewColumnWidth;            
            yTileAdjustmentRequired = true;
          }          
        }

        // Only adjust tiling if necessary
        if (yTileAdjustmentRequired)
        {
          AdjustTileSize();
        }        
      }      
    }

    private void listView_SizeChanged(object sender, EventArgs e)
    {
      // No refit while the left button is down; a later size change or property change performs
      // it.
      if (Control.MouseButtons == MouseButtons.Left)
      {
        return;
      }
      this.RedrawList();      
    }
  }
}
