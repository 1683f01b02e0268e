/*
 * Draws the list's owner-drawn cells and column headers and offers typed access to its items.
 * OnDrawSubItem routes each cell: column 0 goes to DrawItemText, columns listed in
 * _htxSpecialColumns go to the image, category, colour or preserve-colour painters, and the rest
 * to DrawSubItemText, with colours coming from GetItemColor or GetSubItemColor. A painter that
 * fails logs the exception and hands the cell back to default drawing. The sort-arrow,
 * header-apply and non-virtual bulk-add methods marshal to the UI thread through Invoke when
 * needed, and the visibility and bulk-add paths run inside the _uiEvents and _uiUpdating sections.
 * The remaining getters filter base.Items, SelectedItems or the checked items by type, tag, ID or
 * check state, and the generic ones give default or empty results on a type mismatch.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
namespace CALNETEC.Windows.Forms.ListViews;
public partial class PELMETRAListView : ListViewEx, IE2KGUILayoutSetAwareControl, IE2KListViewBase
{
    /// <summary>
    /// Marks one column as sorted with ySortOrder and shows its arrow. yColumnIndex indexes
    /// PELMETRAColumnHeaders, and the header's name is then turned into the effective index, which
    /// is what SetColumnSortOrderAnListView and ShowSortArrow receive. A null, hidden or unsortable
    /// header changes nothing apart from the optional clear.
    /// </summary>
    public void PELMETRAShowSortArrowByIndex(int yColumnIndex, SortOrder ySortOrder, bool yClearSort)
    {
        if (this.InvokeRequired)
        {
            // Reruns the whole call on the control's thread with the same three arguments and
            // blocks until it finishes; the return keeps the calling thread from touching the
            // control.
            this.Invoke(new ShowSortArrowDelegateByIndex(this.PELMETRAShowSortArrowByIndex), new object[3] { yColumnIndex, ySortOrder, yClearSort });
            return;
        }
        // Clearing happens before the target header is checked, so a clear aimed at an unsortable
        // column still removes the previous arrow.
        if (yClearSort)
        {
            this.PELMETRAClearSort();
        }
        PELMETRAListViewColumnHeader columnHeader = this.PELMETRAColumnHeaders[yColumnIndex];
        if (columnHeader != null && columnHeader.Visible && columnHeader.Sortable)
        {
            columnHeader.SetSortOrder(ySortOrder);
            int columnIndex = this.PELMETRAColumnHeaders.GetIndexEffective(columnHeader.Name);
            this.SetColumnSortOrderAnListView(columnIndex, ySortOrder);
            this.ShowSortArrow(columnIndex, ySortOrder);
        }
    }

    protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
    {
        // Setting DrawDefault before base.OnDrawColumnHeader lets the system paint the headers,
        // while handlers of the DrawColumnHeader event raised by base can still change the flag.
        e.DrawDefault = true;
        base.OnDrawColumnHeader(e);
    }

    /// <summary>
    /// Routes each cell to one painter by column. Column 0 always uses DrawItemText, columns found
    /// in _htxSpecialColumns use the painter for their type, and any other column is painted as
    /// plain text. An exception is logged and the cell is handed back to default drawing.
    /// </summary>
    protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
    {
        try
        {
            if (e.ColumnIndex == 0)
            {
                DrawItemText(e);
                return;
            }
            // A column type stored in the table that none of the cases names reaches default and
            // returns with nothing drawn and DrawDefault unchanged.
            if (this._htxSpecialColumns.ContainsKey(e.ColumnIndex))
            {
                switch (this._htxSpecialColumns[e.ColumnIndex])
                {
                    case PELMETRAListViewColumnType.StateImage:
                    case PELMETRAListViewColumnType.CheckBox:
                    case PELMETRAListViewColumnType.ImageKeyPath:
                    case PELMETRAListViewColumnType.FlagImage:
                    case PELMETRAListViewColumnType.MouseOverImage:
                        DrawImageColumn(e);
                        return;
                    case PELMETRAListViewColumnType.Category:
                        DrawCategoryColumn(e);
                        return;
                    case PELMETRAListViewColumnType.Color:
                        DrawColorColumn(e);
                        return;
                    case PELMETRAListViewColumnType.PreserveColor:
                        DrawPreserveColorColumn(e);
                        return;
                    default:
                        return;
                }
            }
            // DrawSubItemText fills and writes the cell itself; base.OnDrawSubItem then raises the
            // DrawSubItem event for any handlers.
            DrawSubItemText(e);
            base.OnDrawSubItem(e);
        }
        catch (Exception ex)
        {
            global::CALNETEC.Common.DebugLogE.WriteLine(new ExceptionInfo(ex));
            // DrawDefault set before calling base makes the system draw the cell, over anything
            // partly painted before the exception.
            e.DrawDefault = true;
            base.OnDrawSubItem(e);
        }
    }

    /// <summary>
    /// Moves the left edge right by w and the top edge down by h while the right and bottom edges
    /// stay fixed. Example: X 10, Width 100 with w 4 gives X 14, Width 96. Negative values grow the
    /// rectangle to the left or upwards.
    /// </summary>
    private void OffsetWidth(ref Rectangle r, int w, int h)
    {
        r.X += w;
        r.Width -= w;
        r.Y += h;
        r.Height -= h;
    }

    /// <summary>
    /// Chooses the colour pair for a cell. When enabled and selected it uses _selectedFocusedColor
    /// or _selectedNoFocusColor depending on whether the control has focus; when enabled and not
    /// selected it uses the subitem's own colours; when disabled it uses the item's fore colour on
    /// SystemColors.Control, whatever the selection.
    /// </summary>
    private PELMETRAColorPair GetItemColor(DrawListViewSubItemEventArgs e)
    {
        PELMETRAColorPair empty = PELMETRAColorPair.Empty;
        if (base.Enabled)
        {
            if (base.Focused)
            {
                empty.ForeColor = (e.Item.Selected ? this._selectedFocusedColor.ForeColor : e.SubItem.ForeColor);
                empty.BackColor = (e.Item.Selected ? this._selectedFocusedColor.BackColor : e.SubItem.BackColor);
            }
            else
            {
                empty.ForeColor = (e.Item.Selected ? this._selectedNoFocusColor.ForeColor : e.SubItem.ForeColor);
                empty.BackColor = (e.Item.Selected ? this._selectedNoFocusColor.BackColor : e.SubItem.BackColor);
            }
        }
        else
        {
            empty.ForeColor = e.Item.ForeColor;
            empty.BackColor = SystemColors.Control;
        }
        return empty;
    }

    /// <summary>
    /// Applies the same rules to the same colour sources as GetItemColor, so both return equal
    /// pairs for the same cell; this one feeds DrawSubItemText.
    /// </summary>
    private PELMETRAColorPair GetSubItemColor(DrawListViewSubItemEventArgs e)
    {
        PELMETRAColorPair empty = PELMETRAColorPair.Empty;
        if (base.Enabled)
        {
            if (base.Focused)
            {
                empty.ForeColor = (e.Item.Selected ? this._selectedFocusedColor.ForeColor : e.SubItem.ForeColor);
                empty.BackColor = (e.Item.Selected ? this._selectedFocusedColor.BackColor : e.SubItem.BackColor);
            }
            else
            {
                empty.ForeColor = (e.Item.Selected ? this._selectedNoFocusColor.ForeColor : e.SubItem.ForeColor);
                empty.BackColor = (e.Item.Selected ? this._selectedNoFocusColor.BackColor : e.SubItem.BackColor);
            }
        }
        else
        {
            empty.ForeColor = e.Item.ForeColor;
            empty.BackColor = SystemColors.Control;
        }
        return empty;
    }

    private void DrawSubItemText(DrawListViewSubItemEventArgs e)
    {
        PELMETRAColorPair subItemColor = GetSubItemColor(e);
        DrawSubItemText(e, subItemColor);
    }

    private void DrawSubItemText(DrawListViewSubItemEventArgs e, PELMETRAColorPair cs)
    {
        // The whole cell is filled first, so text shorter than the cell leaves no old pixels
        // behind.
        using (SolidBrush brush = new SolidBrush(cs.BackColor))
        {
            e.Graphics.FillRectangle(brush, e.Bounds);
        }
        // The text rectangle gets a small inset per alignment: right text moves one pixel left,
        // centred text one pixel right, left text three pixels right, and all move two pixels
        // down, with the width reduced by the horizontal shift. Example: a Left cell at X 50,
        // Width 80 gives text at X 53, Width 77.
        Rectangle rectangle = new Rectangle(e.Bounds.Location, e.Bounds.Size);
        // NoPrefix keeps '&' as a literal character instead of an underline marker; WordEllipsis
        // cuts text that does not fit and adds an ellipsis.
        TextFormatFlags tff = TextFormatFlags.NoPrefix | TextFormatFlags.WordEllipsis;
        switch (base.Columns[e.ColumnIndex].TextAlign)
        {
            case HorizontalAlignment.Right:
                tff |= TextFormatFlags.Right;
                rectangle.Offset(-1, 2);
                rectangle.Width -= 1;
                break;
            case HorizontalAlignment.Center:
                tff |= TextFormatFlags.HorizontalCenter;
                rectangle.Offset(1, 2);
                rectangle.Width -= 1;
                break;
            case HorizontalAlignment.Left:
                tff |= TextFormatFlags.Default;
                rectangle.Offset(3, 2);
                rectangle.Width -= 3;
                break;
        }
        // Text is drawn with the item's font, not e.SubItem.Font.
        TextRenderer.DrawText(e.Graphics, e.SubItem.Text, e.Item.Font, rectangle, cs.ForeColor, cs.BackColor, tff);
    }

    /// <summary>
    /// Paints the first column. From the left it reserves 4 pixels, then IndentCount icon widths,
    /// then a state image slot plus a 3-pixel gap, then a small image, and it fills the background
    /// and writes the item text in what remains. Only that text area is filled here; the margin,
    /// indent and icon area get no background fill from this method.
    /// </summary>
    private void DrawItemText(DrawListViewSubItemEventArgs e)
    {
        PELMETRAColorPair itemColor = GetItemColor(e);
        Rectangle rectangle = new Rectangle(e.Bounds.Location, e.Bounds.Size);
        OffsetWidth(ref rectangle, 4, 0);
        OffsetWidth(ref rectangle, e.Item.IndentCount * PELMETRAListView.SMALL_ICON_WIDTH, 0);
        // When a StateImageList exists the slot is reserved even for items whose StateImageIndex
        // is below 0, so text lines up across rows with and without a state image.
        if (base.StateImageList != null)
        {
            if (e.Item.StateImageIndex >= 0)
            {
                int x = rectangle.X;
                // Icons are centred vertically by taking SMALL_ICON_WIDTH as their height, with
                // half the spare height placed above.
                int y = rectangle.Y + (rectangle.Height - PELMETRAListView.SMALL_ICON_WIDTH) / 2;
                e.Graphics.DrawImageUnscaled(base.StateImageList.Images[e.Item.StateImageIndex], x, y);
            }
            OffsetWidth(ref rectangle, PELMETRAListView.SMALL_ICON_WIDTH + 3, 0);
        }
        // Unlike the state image, the small image slot is only reserved when an image is drawn, so
        // rows without one start their text further left.
        if (e.Item.ImageIndex >= 0 && base.SmallImageList != null)
        {
            int x2 = rectangle.X;
            int y2 = rectangle.Y + (rectangle.Height - PELMETRAListView.SMALL_ICON_WIDTH) / 2;
            e.Graphics.DrawImageUnscaled(base.SmallImageList.Images[e.Item.ImageIndex], x2, y2);
            OffsetWidth(ref rectangle, PELMETRAListView.SMALL_ICON_WIDTH, 0);
        }
        // Net effect of the three vertical moves: the fill covers the rectangle at its original
        // top with full height, and the text rectangle ends two pixels below that top with its
        // height unchanged.
        rectangle.Y++;
        using (SolidBrush brush = new SolidBrush(itemColor.BackColor))
        {
            rectangle.Offset(0, -1);
            e.Graphics.FillRectangle(brush, rectangle);
            rectangle.Offset(0, 2);
        }
        // Alignment only sets flags here; unlike DrawSubItemText there is no inset per alignment.
        TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.WordEllipsis;
        switch (base.Columns[e.ColumnIndex].TextAlign)
        {
            case HorizontalAlignment.Right:
                flags |= TextFormatFlags.Right;
                break;
            case HorizontalAlignment.Center:
                flags |= TextFormatFlags.HorizontalCenter;
                break;
            case HorizontalAlignment.Left:
                flags |= TextFormatFlags.Default;
                break;
        }
        // The text box starts one pixel left of the filled area and is three pixels wider, so its
        // right edge lies two pixels past the remaining area.
        rectangle.X--;
        rectangle.Width += 3;
        TextRenderer.DrawText(e.Graphics, e.Item.Text, e.Item.Font, rectangle, itemColor.ForeColor, itemColor.BackColor, flags);
    }

    /// <summary>
    /// Draws one icon per cell, named by the subitem Tag string. Items that are not
    /// PELMETRAListViewItem fall back to default drawing. A Tag that is not a string makes the cast
    /// throw, and the catch then falls back to default drawing.
    /// </summary>
    private void DrawImageColumn(DrawListViewSubItemEventArgs e)
    {
        try
        {
            if (e.Item is PELMETRAListViewItem)
            {
                using (SolidBrush brush = new SolidBrush(this.GetItemColor(e).BackColor))
                {
                    e.Graphics.FillRectangle(brush, e.Bounds);
                }
                // The icon's left edge follows the column alignment: Right puts the icon's right
                // edge on the cell's right edge, Center splits the spare width evenly, and
                // anything else uses the cell's left edge. Example: a cell at X 100, Width 60 with
                // icon width w gives 100 + (60 − w) / 2 for Center.
                int x;
                switch (base.Columns[e.ColumnIndex].TextAlign)
                {
                    case HorizontalAlignment.Right:
                        x = e.Bounds.X + e.Bounds.Width - PELMETRAListView.SMALL_ICON_WIDTH;
                        break;
                    case HorizontalAlignment.Center:
                        x = e.Bounds.X + (e.Bounds.Width - PELMETRAListView.SMALL_ICON_WIDTH) / 2;
                        break;
                    default:
                        x = e.Bounds.X;
                        break;
                }
                int y = e.Bounds.Y + (e.Bounds.Height - PELMETRAListView.SMALL_ICON_WIDTH) / 2;
                string ii = (string)e.SubItem.Tag;
                if (!StringHelpers.IsNullOrEmptyTrimmed(ii))
                {
                    Image img;
                    // Images are cached by tag name in _htxImagesByName; the result of
                    // ImageListStatifier.GetEnsuredImage is stored whether or not it is null, so
                    // later cells with the same name read the cache.
                    if (this._htxImagesByName.ContainsKey(ii))
                    {
                        img = this._htxImagesByName[ii];
                    }
                    else
                    {
                        img = ImageListStatifier.GetEnsuredImage(ii);
                        this._htxImagesByName[ii] = img;
                    }
                    if (img != null)
                    {
                        e.Graphics.DrawImage(img, new Point(x, y));
                    }
                }
            }
            else
            {
                e.DrawDefault = true;
            }
        }
        catch (Exception ex)
        {
            global::CALNETEC.Common.DebugLogE.WriteLine(new ExceptionInfo(ex));
            e.DrawDefault = true;
        }
    }

    /// <summary>
    /// Draws one coloured tile per category of the item for this column, followed by text. The
    /// header is found by effective column index, and its CategoryColumn settings give the tile
    /// width, the clip inflation, the text style and whether an empty category list shows a
    /// placeholder tile. A missing header, a non-PELMETRA item or a null category array falls back
    /// to default drawing.
    /// </summary>
    private void DrawCategoryColumn(DrawListViewSubItemEventArgs e)
    {
        try
        {
            PELMETRAListViewColumnHeader eh = this.PELMETRAColumnHeaders.GetPELMETRAHeaderByEffectiveColumnIndex(e.ColumnIndex);
            PELMETRAListViewItem pe = e.Item as PELMETRAListViewItem;
            if (eh != null && pe != null)
            {
                PELMETRAColorPair itemColor = this.GetItemColor(e);
                using (SolidBrush brush = new SolidBrush(itemColor.BackColor))
                {
                    e.Graphics.FillRectangle(brush, e.Bounds);
                }
                int itemCounter = 0;
                string categoryNames = "";
                Rectangle r = e.Bounds;
                int cw = eh.CategoryColumn.ItemWidth;
                PELMETRAListViewItemCategory[] cs = pe.GetCategories(eh.Name);
                if (cs == null)
                {
                    e.DrawDefault = true;
                }
                else
                {
                    // Inflate changes the bounds on both sides by ClipInflate, so a negative size
                    // insets the tiles from the cell edges.
                    r.Inflate(eh.CategoryColumn.ClipInflate);
                    // A tile width below 1 means the row is shared evenly. Example: an inflated
                    // width of 90 with 3 categories gives cw 30, tiles at Left, Left+30 and
                    // Left+60, and a text rectangle at Left+90 with width 0. Math.Max stops an
                    // empty array from dividing by zero and gives a single full-width slot.
                    if (cw < 1)
                    {
                        cw = r.Width / Math.Max(cs.Length, 1);
                    }
                    if (cs.Length == 0)
                    {
                        if (eh.CategoryColumn.ShowNoCategory)
                        {
                            // itemCounter is still 0, so the placeholder tile starts at the left
                            // edge; it is a new category with an empty name and the White colour.
                            Rectangle dr = new Rectangle(r.Left + cw * itemCounter, r.Top, cw, r.Height);
                            PELMETRAListViewItemCategory noCategory = new PELMETRAListViewItemCategory("", PELMETRAListViewItemCategory.White);
                            PELMETRAGraphics.FillRectangle(e.Graphics, noCategory.TileColor, noCategory.FrameColor, dr);
                        }
                        else
                        {
                            e.DrawDefault = true;
                        }
                    }
                    else
                    {
                        foreach (PELMETRAListViewItemCategory c in cs)
                        {
                            // categoryNames collects every name through StringHelpers.Concat with
                            // ';', including the names whose tiles are skipped below.
                            categoryNames = StringHelpers.Concat(categoryNames, c.Name, ";");
                            Rectangle tr = new Rectangle(r.Left + cw * itemCounter, r.Top, cw, r.Height);
                            // Tiles that would cross the right edge are skipped but still counted,
                            // so itemCounter, and with it the start of the text, keeps advancing
                            // past the visible area.
                            if (tr.Right <= r.Right)
                            {
                                PELMETRAGraphics.FillRectangle(e.Graphics, c.TileColor, c.FrameColor, tr);
                            }
                            itemCounter++;
                        }
                        // Text starts after the last counted tile, so when the tiles fill or
                        // overflow the row its width is zero or negative. Any TextStyle other than
                        // these two cases draws no text.
                        switch (eh.CategoryColumn.TextStyle)
                        {
                            case PELMETRAListViewCategoryColumnInfo.ItemTextStyle.SubItemText:
                                {
                                    // SubItemText mode shows the subitem's own text and drops the
                                    // collected names.
                                    categoryNames = e.SubItem.Text;
                                    Rectangle itr = new Rectangle(r.Left + cw * itemCounter, r.Top, r.Width - cw * itemCounter, r.Height);
                                    TextRenderer.DrawText(e.Graphics, categoryNames, e.SubItem.Font, itr, itemColor.ForeColor, TextFormatFlags.EndEllipsis);
                                    break;
                                }
                            case PELMETRAListViewCategoryColumnInfo.ItemTextStyle.CategoryList:
                                {
                                    Rectangle ctr = new Rectangle(r.Left + cw * itemCounter, r.Top, r.Width - cw * itemCounter, r.Height);
                                    TextRenderer.DrawText(e.Graphics, categoryNames, e.SubItem.Font, ctr, itemColor.ForeColor, TextFormatFlags.EndEllipsis);
                                    break;
                                }
                        }
                    }
                }
            }
            else
            {
                e.DrawDefault = true;
            }
        }
        catch (Exception ex)
        {
            global::CALNETEC.Common.DebugLogE.WriteLine(new ExceptionInfo(ex));
            e.DrawDefault = true;
        }
    }

    private void DrawColorColumn(DrawListViewSubItemEventArgs e)
    {
        try
        {
            // Draws a colour swatch when the subitem Tag holds a Color; any other tag, or an item
            // that is not a PELMETRAListViewItem, falls back to default drawing.
            if (e.Item is PELMETRAListViewItem && e.SubItem.Tag is Color)
            {
                using (SolidBrush brush = new SolidBrush(this.GetItemColor(e).BackColor))
                {
                    e.Graphics.FillRectangle(brush, e.Bounds);
                }
                int x;
                switch (base.Columns[e.ColumnIndex].TextAlign)
                {
                    case HorizontalAlignment.Right:
                        x = e.Bounds.X + e.Bounds.Width - PELMETRAListView.SMALL_ICON_WIDTH;
                        break;
                    case HorizontalAlignment.Center:
                        x = e.Bounds.X + (e.Bounds.Width - PELMETRAListView.SMALL_ICON_WIDTH) / 2;
                        break;
                    default:
                        x = e.Bounds.X;
                        break;
                }
                int y = e.Bounds.Y + (e.Bounds.Height - PELMETRAListView.SMALL_ICON_WIDTH) / 2;
                Color c = (Color)e.SubItem.Tag;
                // The swatch is a fixed 12 by 12 square inset 2 pixels from the icon position,
                // filled with the tag colour and outlined in Gainsboro; its size does not follow
                // SMALL_ICON_WIDTH.
                PELMETRAGraphics.FillRectangle(e.Graphics, c, new Rectangle(x + 2, y + 2, 12, 12));
                PELMETRAGraphics.DrawRectangle(e.Graphics, Color.Gainsboro, new Rectangle(x + 2, y + 2, 12, 12));
            }
            else
            {
                e.DrawDefault = true;
            }
        }
        catch (Exception ex)
        {
            global::CALNETEC.Common.DebugLogE.WriteLine(new ExceptionInfo(ex));
            e.DrawDefault = true;
        }
    }

    /// <summary>
    /// When the item asks to preserve colour, or is not a PELMETRAListViewItem, the subitem's own
    /// colours are used even while selected. Otherwise the column is drawn like normal text.
    /// </summary>
    private void DrawPreserveColorColumn(DrawListViewSubItemEventArgs e)
    {
        if (e.Item is PELMETRAListViewItem eLVI && !eLVI.PreserveColor)
        {
            this.DrawSubItemText(e);
            base.OnDrawSubItem(e);
            return;
        }
        // On this path selection and enabled state are ignored and the cell always shows the
        // subitem's stored colours; unlike the other branch, base.OnDrawSubItem is not called
        // afterwards.
        PELMETRAColorPair cs = new PELMETRAColorPair(e.SubItem.ForeColor, e.SubItem.BackColor);
        this.DrawSubItemText(e, cs);
    }

    /// <summary>
    /// Returns the control font in the requested style. Regular returns base.Font itself; each
    /// other style is built once and kept in _htFonts, which is created lazily under
    /// _lockObjectFonts so concurrent callers share one instance. A cached style keeps the family
    /// and size base.Font had when that style was first requested. A null base.Font returns null.
    /// </summary>
    public Font GetCachedFont(FontStyle yFontStyle)
    {
        Font result;
        if (base.Font != null)
        {
            if (yFontStyle == FontStyle.Regular)
            {
                result = base.Font;
            }
            else
            {
                lock (this._lockObjectFonts)
                {
                    if (this._htFonts == null)
                    {
                        this._htFonts = new HashtableEx<FontStyle, Font>();
                    }
                    if (!this._htFonts.ContainsKey(yFontStyle))
                    {
                        this._htFonts[yFontStyle] = new Font(base.Font, yFontStyle);
                    }
                    result = this._htFonts[yFontStyle];
                }
            }
        }
        else
        {
            result = null;
        }
        return result;
    }

    public ListViewItem GetItemAt(Point p)
    {
        return this.GetItemAt(p.X, p.Y);
    }

    public T GetItemAt<T>(Point p)
    {
        return this.GetItemAt<T>(p.X, p.Y);
    }

    /// <summary>
    /// A failed cast is swallowed and default(T) returned; for a value type this also covers a
    /// point with no item, since unboxing null throws and is caught.
    /// </summary>
    public T GetItemAt<T>(int x, int y)
    {
        object lviObj = this.GetItemAt(x, y);
        try
        {
            return (T)lviObj;
        }
        catch
        {
        }
        return default(T);
    }

    /// <summary>
    /// Same swallowed-cast rule as GetItemAt&lt;T&gt;, applied to whatever base.GetItem finds for
    /// yID.
    /// </summary>
    public T GetItem<T>(Guid yID)
    {
        object lviObj = base.GetItem(yID);
        try
        {
            return (T)lviObj;
        }
        catch
        {
        }
        return default(T);
    }

    /// <summary>
    /// yItem is disposed right after its headers are applied, so callers must not use it
    /// afterwards; an exception in ApplyColumnHeaders skips the Dispose.
    /// </summary>
    public void PELMETRAApplyColumnHeadersFrom(PELMETRAListViewItem yItem)
    {
        yItem.ApplyColumnHeaders(this);
        yItem.Dispose();
    }

    public void PELMETRAApplyColumnHeadersToListView()
    {
        if (this.InvokeRequired)
        {
            // Marshals to the UI thread and waits; the return keeps the calling thread away from
            // the column headers.
            this.Invoke(new MethodInvoker(this.PELMETRAApplyColumnHeadersToListView));
            return;
        }
        this.PELMETRAColumnHeaders.PELMETRAApplyToListView();
    }

    /// <summary>
    /// Calls ListViewItem's non-public SetItemIndex(ListView, int) through reflection. The Type and
    /// MethodInfo are looked up once and kept in fields; a null item returns at once, and if the
    /// method is not found the call does nothing.
    /// </summary>
    private void CallSetItemIndexByReflection(ListViewItem yLVI, ListView yListView, int yIndex)
    {
        if (yLVI == null)
        {
            return;
        }
        if (this._reflectedTypeListViewItem == null)
        {
            this._reflectedTypeListViewItem = typeof(ListViewItem);
        }
        if (this._reflectedMISetItemIndex == null)
        {
            this._reflectedMISetItemIndex = this._reflectedTypeListViewItem.GetMethod("SetItemIndex", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[2]
            {
                typeof(ListView),
                typeof(int)
            }, null);
        }
        if (this._reflectedMISetItemIndex != null)
        {
            this._reflectedMISetItemIndex.Invoke(yLVI, new object[2] { yListView, yIndex });
        }
    }

    /// <summary>
    /// Rebuilds the item collection after a column is shown or hidden. Each item is replaced by its
    /// GetEffective form for the current headers and refreshed, the list is cleared, the headers
    /// are applied and the new items are added back. Auto-size columns are then resized and both
    /// notifications are raised, all while the _uiEvents and _uiUpdating sections are still open.
    /// </summary>
    public void PELMETRAColumnVisibilityChanged(PELMETRAListViewColumnHeader yHeader)
    {
        using (this._uiEvents.PushPopSection())
        {
            using (this._uiUpdating.PushPopSection())
            {
                List<ListViewItem> xsLVI = new List<ListViewItem>();
                // The foreach cast means every item must be a PELMETRAListViewItem, or an
                // InvalidCastException is thrown.
                foreach (PELMETRAListViewItem eLVI in base.Items)
                {
                    PELMETRAListViewItem eLVIe = eLVI.GetEffective(this.PELMETRAColumnHeaders);
                    this.RefreshItemImageAndFont(eLVIe);
                    if (base.VirtualMode)
                    {
                        // In virtual mode the original item, not the effective one, gets null and
                        // -1 through SetItemIndex before the collection is cleared.
                        this.CallSetItemIndexByReflection(eLVI, null, -1);
                    }
                    xsLVI.Add(eLVIe);
                }
                base.Items.Clear();
                // Headers are applied while the list is empty, between Clear and AddRange, so the
                // re-added items meet the new column set.
                this.PELMETRAColumnHeaders.PELMETRAApplyToListView();
                base.Items.AddRange(xsLVI.ToArray());
                this.PELMETRAUpdateSizeOfAutoSizeColumns();
                this.OnPELMETRAAfterColumnVisibilityChanged(yHeader);
                this.RaisePELMETRAColumnHeadersInteractiveChanged(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Resizes the auto-size columns and then raises the after-resize notification;
    /// PELMETRAUpdateSizeOfAutoSizeColumns below does the same resize without the event. The debug
    /// line is skipped for diagnostic lists.
    /// </summary>
    private void PELMETRAUpdateSizeOfAutoSizeColumnsAndFireEvent()
    {
        if (!this.IsDiagnosticList)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViews", "PELMETRAUpdateSizeOfAutoSizeColumnsAndFireEvent: {0} UIEvents: {1}", new object[2] { base.Name, this._uiEvents.Enabled });
        }
        this.PELMETRAColumnHeaders.PELMETRAUpdateSizeOfAutoSizeColumns();
        this.RaisePELMETRAColumnHeadersAfterUpdateByResize(this, EventArgs.Empty);
    }

    public void PELMETRAUpdateSizeOfAutoSizeColumns()
    {
        if (!this.IsDiagnosticList)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViews", "PELMETRAUpdateSizeOfAutoSizeColumns: {0} UIEvents: {1}", new object[2] { base.Name, this._uiEvents.Enabled });
        }
        this.PELMETRAColumnHeaders.PELMETRAUpdateSizeOfAutoSizeColumns();
    }

    /// <summary>
    /// Returns the PELMETRA - List View Item by ID.
    /// </summary>
    /// <param name="yID">ID of Item</param>
    /// <returns></returns>
    public PELMETRAListViewItem PELMETRAGetItem(Guid yID)
    {
        return base.GetItem(yID) as PELMETRAListViewItem;
    }

    /// <summary>
    /// Returns the PELMETRA - List View Item by ID.
    /// </summary>
    /// <param name="yID">ID of Item</param>
    /// <returns></returns>
    public T PELMETRAGetItem<T>(Guid yID)
    {
        // No item, or an item of another type, gives default(T) without throwing, because the is
        // test guards the cast.
        object fi2o = base.GetItem(yID);
        T io = default(T);
        if (fi2o is T)
        {
            io = (T)fi2o;
        }
        return io;
    }

    /// <summary>
    /// Gets a List Item by Tag. The Tags are compared with
    /// the 'Equals' Method of the Item's Tag.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="yTag"></param>
    /// <returns></returns>
    public T PELMETRAGetItemByTag<T>(object yTag) where T : PELMETRAListViewItem
    {
        // Scans every item from index 0 and stops at the first whose non-null Tag equals yTag. The
        // match is returned as T, so a first match of another PELMETRAListViewItem type yields
        // null without later items being checked.
        PELMETRAListViewItem[] ea = this.PELMETRAGetItems(0);
        foreach (PELMETRAListViewItem item in ea)
        {
            if (item.Tag != null && item.Tag.Equals(yTag))
            {
                return item as T;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the items by index.
    /// </summary>
    /// <param name="yStartIndex">Start of enumeration.</param>
    /// <returns></returns>
    public PELMETRAListViewItem[] PELMETRAGetItems(int yStartIndex = 0)
    {
        List<PELMETRAListViewItem> items = new List<PELMETRAListViewItem>();
        // Indexes from yStartIndex up to ItemCount and skips entries that are not
        // PELMETRAListViewItem, so the result can be shorter than ItemCount − yStartIndex and its
        // positions need not match list indexes.
        for (int i = yStartIndex; i < this.ItemCount; i++)
        {
            if (base.Items[i] is PELMETRAListViewItem)
            {
                items.Add(base.Items[i] as PELMETRAListViewItem);
            }
        }
        return items.ToArray();
    }

    /// <summary>
    /// Returns the Items of the given Type.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T[] PELMETRAGetItems<T>()
    {
        List<T> items = new List<T>();
        // Enumerates base.Items as objects, so items of other types are skipped rather than
        // failing a cast.
        foreach (object obj in base.Items)
        {
            if (obj is T)
            {
                items.Add((T)obj);
            }
        }
        return items.ToArray();
    }

    /// <summary>
    /// Get all selectedItems as IEnuermable.
    /// </summary>
    public IEnumerable<PELMETRAListViewItemBase> PELMETRAGetSelectedItemBases()
    {
        // Cast throws if any selected item is not a PELMETRAListViewItemBase.
        return base.SelectedItems.Cast<PELMETRAListViewItemBase>();
    }

    /// <summary>
    /// Returns the first Selected Item.
    /// </summary>
    /// <typeparam name="T">Type of Item.</typeparam>
    public T PELMETRAGetFirstSelectedListViewItem<T>()
    {
        // A null result and an item of another type both give default(T).
        object wltt = this.PELMETRAGetFirstSelectedListViewItem();
        T ttt = default(T);
        if (wltt is T)
        {
            ttt = (T)wltt;
        }
        return ttt;
    }

    /// <summary>
    /// Returns the Selected Items.
    /// </summary>
    /// <typeparam name="T">Type of Item.</typeparam>
    public T[] PELMETRAGetSelectedItems<T>()
    {
        List<T> tt = new List<T>();
        foreach (object iSLVI in base.SelectedItems)
        {
            if (iSLVI is T)
            {
                tt.Add((T)iSLVI);
            }
        }
        return tt.ToArray();
    }
    /// <summary>
    /// Returns the IDs of the Selected Items.
    /// </summary>
    public Guid[] PELMETRAGetSelectedItemIDs()
    {
        List<Guid> ttt = new List<Guid>();
        foreach (object iSLVI in base.SelectedItems)
        {
            // Only selected items implementing IIDTaintedObject contribute an ID, so the array can
            // be shorter than the selection.
            if (iSLVI is IIDTaintedObject)
            {
                ttt.Add(((IIDTaintedObject)iSLVI).ID);
            }
        }
        return ttt.ToArray();
    }

    /// <summary>
    /// Returns the Tags of all Items.
    /// </summary>
    /// <typeparam name="T">Type of Tag.</typeparam>
    public T[] PELMETRAGetItemTags<T>()
    {
        List<T> tt = new List<T>();
        foreach (ListViewItem ilvi in base.Items)
        {
            // A null Tag fails the is test and is skipped.
            if (ilvi.Tag is T)
            {
                tt.Add((T)ilvi.Tag);
            }
        }
        return tt.ToArray();
    }

    /// <summary>
    /// Returns the Tag of the first Selected Item.
    /// </summary>
    /// <typeparam name="T">Type of Tag.</typeparam>
    public T PELMETRAGetFirstSelectedListViewItemTag<T>()
    {
        // No selection, a null Tag or a Tag of another type all give default(T).
        ListViewItem lvi = this.GetFirstSelectedItem();
        T tt = default(T);
        if (lvi != null && lvi.Tag is T)
        {
            tt = (T)lvi.Tag;
        }
        return tt;
    }

    /// <summary>
    /// Returns the Tags of the Selected Items.
    /// </summary>
    /// <typeparam name="T">Type of Tag.</typeparam>
    public T[] PELMETRAGetSelectedItemTags<T>()
    {
        List<T> tt = new List<T>();
        foreach (ListViewItem iSLVI in base.SelectedItems)
        {
            if (iSLVI.Tag is T)
            {
                tt.Add((T)iSLVI.Tag);
            }
        }
        return tt.ToArray();
    }

    /// <summary>
    /// Counts all Items that are checked.
    /// </summary>
    public int CheckedCount
    {
        get
        {
            // Builds the full checked-item array on each read, so the cost grows with the number
            // of items.
            return this.PELMETRAGetCheckedListViewItems().Length;
        }
    }

    /// <summary>
    /// Gets all Checked Items
    /// </summary>
    public PELMETRAListViewItem[] PELMETRAGetCheckedListViewItems()
    {
        // Equivalent to passing true to the overload below.
        return this.PELMETRAGetCheckedListViewItems(true);
    }

    /// <summary>
    /// Every item yielded by PELMETRAItemsEnumerable must be a PELMETRAListViewItem because of the
    /// foreach cast. Passing false returns the unchecked items.
    /// </summary>
    public PELMETRAListViewItem[] PELMETRAGetCheckedListViewItems(bool yChecked = true)
    {
        List<PELMETRAListViewItem> items = new List<PELMETRAListViewItem>();
        foreach (PELMETRAListViewItem item in PELMETRAItemsEnumerable)
        {
            // ItemChecked is compared exactly, so false selects every unchecked item.
            if (item.ItemChecked == yChecked)
            {
                items.Add(item);
            }
        }
        return items.ToArray();
    }

    public PELMETRAListViewItem[] PELMETRAGetCheckedListViewItems(CheckState yCheckState)
    {
        List<PELMETRAListViewItem> items = new List<PELMETRAListViewItem>();
        foreach (PELMETRAListViewItem item in PELMETRAItemsEnumerable)
        {
            // The exact CheckState is matched, so Indeterminate items are found only when
            // Indeterminate is asked for.
            if (item.ItemCheckState == yCheckState)
            {
                items.Add(item);
            }
        }
        return items.ToArray();
    }

    public T[] PELMETRAGetCheckedItems<T>(CheckState yCheckState = CheckState.Checked)
    {
        List<T> tt = new List<T>();
        // Takes the items in the given check state and keeps only those of type T.
        foreach (object iLVI in this.PELMETRAGetCheckedListViewItems(yCheckState))
        {
            if (iLVI is T)
            {
                tt.Add((T)iLVI);
            }
        }
        return tt.ToArray();
    }

    public T[] PELMETRAGetCheckedItemTags<T>(CheckState yCheckState = CheckState.Checked)
    {
        List<T> tt = new List<T>();
        // Selects items by check state, then keeps those whose Tag is a T; null tags are skipped.
        foreach (ListViewItem iLVI in this.PELMETRAGetCheckedListViewItems(yCheckState))
        {
            if (iLVI.Tag is T)
            {
                tt.Add((T)iLVI.Tag);
            }
        }
        return tt.ToArray();
    }

    /// <summary>
    /// Builds an item through the OnPELMETRACreateListViewItem hook. A null result adds nothing and
    /// returns null.
    /// </summary>
    public PELMETRAListViewItemBase PELMETRAAddListViewItemFrom(object yObject)
    {
        // Unlike the Invoked variant, the add runs on the calling thread without marshaling.
        PELMETRAListViewItemBase item = this.OnPELMETRACreateListViewItem(yObject);
        if (item != null)
        {
            this.PELMETRAAddListViewItem(item);
        }
        return item;
    }

    /// <summary>
    /// The item is built on the calling thread; only the add is marshaled to the UI thread.
    /// </summary>
    public PELMETRAListViewItemBase PELMETRAAddListViewItemFromInvoked(object yObject)
    {
        PELMETRAListViewItemBase item = this.OnPELMETRACreateListViewItem(yObject);
        if (item != null)
        {
            this.PELMETRAAddListViewItemInvoked(item);
        }
        return item;
    }

    public PELMETRAListViewItemBase PELMETRAAddListViewItemInvoked(PELMETRAListViewItemBase yItem)
    {
        if (this.InvokeRequired)
        {
            // Invoke runs the same method on the UI thread with yItem, blocks, and returns its
            // result cast back with as.
            return this.Invoke(new PELMETRAListViewItemTellerDelegate(this.PELMETRAAddListViewItemInvoked), new object[1] { yItem }) as PELMETRAListViewItemBase;
        }
        return this.PELMETRAAddListViewItem(yItem);
    }

    /// <summary>
    /// Adds the items one by one. Outside virtual mode the call is marshaled to the UI thread and
    /// runs inside the _uiEvents and _uiUpdating sections, and the count event carries the final
    /// ItemCount once the updating section has closed but while events are still suspended. In
    /// virtual mode it adds on the calling thread with no sections and no count event.
    /// </summary>
    public void PELMETRABulkAddItems(IEnumerable<PELMETRAListViewItemBase> yItems)
    {
        if (!base.VirtualMode)
        {
            if (this.InvokeRequired)
            {
                // After marshaling, yItems is enumerated on the UI thread, so a lazy sequence runs
                // its code there.
                this.Invoke(new PELMETRAListViewItemsGetterDelegate(this.PELMETRABulkAddItems), new object[1] { yItems });
                return;
            }
            using (this._uiEvents.PushPopSection())
            {
                using (this._uiUpdating.PushPopSection())
                {
                    foreach (PELMETRAListViewItemBase item in yItems)
                    {
                        this.PELMETRAAddListViewItem(item);
                    }
                }
                this.RaisePELMETRAListCountChanged(this, new PELMETRAIntSelectedEventArgs(this.ItemCount));
            }
        }
        else
        {
            foreach (PELMETRAListViewItemBase item in yItems)
            {
                this.PELMETRAAddListViewItem(item);
            }
        }
    }

    /// <summary>
    /// Like PELMETRABulkAddItems, but it can clear the list first. Its foreach requires every
    /// element to be a PELMETRAListViewItem, otherwise an InvalidCastException is thrown.
    /// </summary>
    public void PELMETRABulkAddItemsFast(IEnumerable<PELMETRAListViewItemBase> yItems, bool yClearList = true)
    {
        if (!base.VirtualMode)
        {
            // When InvokeOnlyIfRequired returns true this call ends at once; the lambda repeats it
            // with the same arguments.
            if (this.InvokeOnlyIfRequired(delegate
            {
                this.PELMETRABulkAddItemsFast(yItems, yClearList);
            }))
            {
                return;
            }
            using (this._uiEvents.PushPopSection())
            {
                using (this._uiUpdating.PushPopSection())
                {
                    // With yClearList true the old items are removed inside the same sections, so
                    // a single count event follows both the clear and the add.
                    if (yClearList)
                    {
                        base.Items.Clear();
                    }
                    foreach (PELMETRAListViewItem item in yItems)
                    {
                        this.PELMETRAAddListViewItem(item);
                    }
                }
                this.RaisePELMETRAListCountChanged(this, new PELMETRAIntSelectedEventArgs(this.ItemCount));
            }
        }
        else
        {
            // In virtual mode clearing and adding happen on the calling thread without sections or
            // a count event.
            if (yClearList)
            {
                base.Items.Clear();
            }
            foreach (PELMETRAListViewItem item in yItems)
            {
                this.PELMETRAAddListViewItem(item);
            }
        }
    }
}
