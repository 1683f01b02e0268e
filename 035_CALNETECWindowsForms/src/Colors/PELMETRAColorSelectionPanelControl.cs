/*
 * Lists colors from PELMETRAColorHelpers.GetKnownColors as clickable swatch labels in a scrolling
 * flow panel. Above the list is a strip with layout-direction buttons, a sort-order menu, and
 * Transparent and Empty buttons. XReadColors rebuilds the whole list whenever the sort order,
 * SelectionFlags or the selection mode changes, and keeps only colors the flags allow. A left
 * click on a swatch, Transparent or Empty raises ForeColorSelected. Any other button raises
 * BackColorSelected, but only once SetColorPair has put the control into ColorPair mode.
 * PELMETRAColorPickLabel, the swatch type, fills itself with its color and highlights while
 * pressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Panels;

namespace CALNETEC.Windows.Forms.Colors;
public class PELMETRAColorSelectionPanelControl : PELMETRABorderedControl
{
    #region events
    /// <summary>
    /// Raised for a left click on a swatch, Transparent or Empty, in either selection mode.
    /// </summary>
    [System.ComponentModel.Category("PELMETRAKnownColorSelectionControl")]
    public event PELMETRAColorSelectedEventHandler ForeColorSelected
    {
        add { base.Events.AddHandler(_eventKeyForeColorSelected, value); }
        remove { base.Events.RemoveHandler(_eventKeyForeColorSelected, value); }
    }

    protected bool IsHookedForeColorSelected()
    {
        return base.Events[_eventKeyForeColorSelected] != null;
    }

    private void RaiseForeColorSelected(object ySender, PELMETRAColorSelectedEventArgs yArgs)
    {
        if (base.Events[_eventKeyForeColorSelected] is PELMETRAColorSelectedEventHandler handler)
        {
            handler(ySender, yArgs);
        }
    }

    /// <summary>
    /// Raised for a non-left click only when SelectionMode is ColorPair. In SingleColor mode such
    /// clicks raise nothing.
    /// </summary>
    [System.ComponentModel.Category("PELMETRAKnownColorSelectionControl")]
    public event PELMETRAColorSelectedEventHandler BackColorSelected
    {
        add { base.Events.AddHandler(_eventKeyBackColorSelected, value); }
        remove { base.Events.RemoveHandler(_eventKeyBackColorSelected, value); }
    }

    protected bool IsHookedBackColorSelected()
    {
        return base.Events[_eventKeyBackColorSelected] != null;
    }

    private void RaiseBackColorSelected(object ySender, PELMETRAColorSelectedEventArgs yArgs)
    {
        if (base.Events[_eventKeyBackColorSelected] is PELMETRAColorSelectedEventHandler handler)
        {
            handler(ySender, yArgs);
        }
    }
    #endregion

    #region public members
    /// <summary>
    /// Set only by SetColor and SetColorPair. It decides whether non-left clicks produce
    /// BackColorSelected.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRAColorSelectionMode SelectionMode
    {
        get { return _selectionMode; }
    }

    /// <summary>
    /// Updated by SetColor, SetColorPair and swatch clicks. Clicks on Transparent or Empty leave it
    /// unchanged.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color LastSelectedColor
    {
        get { return _lastSelectedColor; }
    }


    public void SetColor(Color yColor)
    {
        _selectionMode = PELMETRAColorSelectionMode.SingleColor;
        _lastSelectedColor = yColor;
        XReadColors();
    }

    /// <summary>
    /// Only the pair's ForeColor is kept as LastSelectedColor. The switch to ColorPair mode is what
    /// enables back-color clicks.
    /// </summary>
    public void SetColorPair(PELMETRAColorPair yColorPair)
    {
        _selectionMode = PELMETRAColorSelectionMode.ColorPair;
        _lastSelectedColor = yColorPair.ForeColor;
        XReadColors();
    }


    #endregion

    #region  private members
    private object _eventKeyBackColorSelected = new object();
    private object _eventKeyForeColorSelected = new object();
    #endregion


    /// <summary>
    /// Starts as All, so every filter test in XReadColors passes until the flags are narrowed.
    /// </summary>
    private PELMETRAColorSelectionFlags _selectionFlags = PELMETRAColorSelectionFlags.All;
    /// <summary>
    /// Initial sort order. The constructor marks the sort menu's default item from it, and
    /// XReadColors passes it to GetKnownColors.
    /// </summary>
    private PELMETRAColorSortOrder _sortOrder = PELMETRAColorSortOrder.VS;
    private System.ComponentModel.IContainer components;
    private FlowLayoutPanel flpColors;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabelWithMenu lbmSort;
    private Color _lastSelectedColor = Color.Empty;
    private ToolTip toolTip1;
    private PELMETRALabelStrip lsTop;
    private PELMETRALabel lblEmpty;
    private PELMETRALabel lblTransparent;
    private PELMETRAPanel panelTop;
    private Color _frameColor = Color.Gainsboro;
    private PELMETRAColorSelectionMode _selectionMode;

    /// <summary>
    /// Setting the flags rebuilds the list at once, including when the popup form's
    /// InitializeComponent sets them.
    /// </summary>
    public PELMETRAColorSelectionFlags SelectionFlags
    {
        get
        {
            return _selectionFlags;
        }
        set
        {
            _selectionFlags = value;
            XReadColors();
        }
    }

    /// <summary>
    /// The designer-built parts are created first. The strip buttons, sort menu, handlers and the
    /// first list fill are added only when CALNETECRunMode.Active is true.
    /// </summary>
    public PELMETRAColorSelectionPanelControl()
    {
        InitializeComponent();
        if (CALNETECRunMode.Active)
        {
            //Add Buttons for SortOrderMenu
            lsTop.PELMETRAAddLabel("ALIGNLEFTRIGHT", "", PELMETRAImageNames.VIEW.AlignLeftToRight, "Von links nach rechts", "", true, PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
            lsTop.PELMETRAAddLabel("ALIGNTOPDOWN", "", PELMETRAImageNames.VIEW.AlignTopDown, "Von oben nach unten", "", true, PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
            lbmSort = lsTop.PELMETRAAddLabelWithMenu("SORTORDER", "", "", "", "", true, PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
            lbmSort.AutoWidthRespectImage = false;
            lbmSort.Width = 100;
            lbmSort.E2XPaddingAdd(4, 0, 0, 0, 0);
            lbmSort.DropDownOnButtonClick = true;
            lbmSort.SetDefaultItemOnMenuClick = true;
            foreach (PELMETRAColorSortOrder item in Enum.GetValues(typeof(PELMETRAColorSortOrder)))
            {
                // Adds one item per enum value, named with the upper-cased value and tagged with
                // the value itself. The click handler reads the value back from the tag.
                lbmSort.PELMETRAAddItem(item.ToString().ToUpper(), item.ToString(), Shortcut.None, "", PELMETRASeparator.No, "").Tag = item;
            }
            // Marks the item whose tag equals the current sort order as the default shown on the
            // label.
            lbmSort.PELMETRASetDefaultItemByTag(_sortOrder);
            lbmSort.PELMETRAContextMenuItemClicked += lbmSort_PELMETRAContextMenuItemClicked;
            lblTransparent = lsTop.PELMETRAAddLabel("TRANSPARENT", "Transparent", "", "", "", true, PELMETRALabelStripAlignment.Right, PELMETRALabelStripDisplayStyle.ImageAndText);
            lblTransparent.MouseClick += lblTransparent_MouseClick;
            lblEmpty = lsTop.PELMETRAAddLabel("EMPTY", "Empty", "", "", "", true, PELMETRALabelStripAlignment.Right, PELMETRALabelStripDisplayStyle.ImageAndText);
            lblEmpty.MouseClick += lblEmpty_MouseClick;
            lsTop.PELMETRALabelClicked += lsTop_PELMETRALabelClicked;
            // The list starts top-down. XShowAligment runs after this so the ALIGNTOPDOWN button
            // shows as selected.
            flpColors.FlowDirection = FlowDirection.TopDown;
            XShowAligment();
            XReadColors();
        }

    }
    /// <summary>
    /// Re-runs on the UI thread when needed, then marks the strip button that matches the current
    /// flow direction as selected.
    /// </summary>
    private void XShowAligment()
    {
        if (InvokeRequired)
        {
            Invoke(new MethodInvoker(XShowAligment));

        }
        else
        {
            lsTop["ALIGNLEFTRIGHT"].Selected = (flpColors.FlowDirection == FlowDirection.LeftToRight);
            lsTop["ALIGNTOPDOWN"].Selected = (flpColors.FlowDirection == FlowDirection.TopDown);
        }
    }

    /// <summary>
    /// When called from another thread, it re-runs itself on the UI thread through Invoke and
    /// returns, so the body touches controls only on their own thread.
    /// </summary>
    private void XReadColors()
    {
        if (InvokeRequired)
        {
            Invoke(new MethodInvoker(XReadColors));
            return;
        }
        try
        {
            SuspendLayout();
            flpColors.SuspendLayout();
            // Old swatches are disposed, not only removed, before the new set is added.
            flpColors.E2XClearAndDisposeContainedControls();
            foreach (Color knownColor in PELMETRAColorHelpers.GetKnownColors(_sortOrder))
            {
                HSBColor hsbColor = new HSBColor(knownColor);
                // A color is kept only if every property it has is allowed. SystemColors.Control
                // is both a known and a system color, so it needs KnownColors and SystemColors.
                // Transparent needs KnownColors and Transparent. Color.Empty is not a known color,
                // so it needs only Empty.
                if ((!knownColor.IsKnownColor || SelectionFlags.HasFlag(PELMETRAColorSelectionFlags.KnownColors)) &&
                    (!knownColor.IsSystemColor || SelectionFlags.HasFlag(PELMETRAColorSelectionFlags.SystemColors)) &&
                    (!knownColor.IsEmpty || SelectionFlags.HasFlag(PELMETRAColorSelectionFlags.Empty)) &&
                    (knownColor != Color.Transparent || SelectionFlags.HasFlag(PELMETRAColorSelectionFlags.Transparent)))
                {
                    Label item = new PELMETRAColorPickLabel(knownColor);
                    toolTip1.SetToolTip(item, (item as PELMETRAColorPickLabel).GetToolTip());
                    // Every swatch shares this handler, which reads the color back from the
                    // sender.
                    item.MouseClick += new MouseEventHandler(l_MouseClick);
                    flpColors.Controls.Add(item);
                }
            }
        }
        catch (Exception exception)
        {
            // If building fails, the failure is logged and the partly filled list stays as it is.
            DebugLogE.WriteLine(new ExceptionInfo(exception));
        }
        finally
        {
            // Runs even after a failure, so neither layout is left suspended.
            flpColors.ResumeLayout();
            ResumeLayout();
        }
    }

    private void l_MouseClick(object sender, MouseEventArgs e)
    {
        // Only PELMETRAColorPickLabel instances get this handler, so the cast does not yield null
        // here.
        PELMETRAColorPickLabel l = sender as PELMETRAColorPickLabel;
        // Stored before raising, so handlers that read LastSelectedColor already see the new
        // color.
        _lastSelectedColor = l.PickColor;
        // The left button means fore color; right, middle or any other button asks for back color.
        OnRaiseOnColorSelected(l.PickColor, e.Button == MouseButtons.Left);
    }

    /// <summary>
    /// Fore-color picks are always raised. Back-color picks are dropped unless the control is in
    /// ColorPair mode.
    /// </summary>
    private void OnRaiseOnColorSelected(Color yColor, bool yIsForeColor)
    {
        if (yIsForeColor)
        {
            RaiseForeColorSelected(this, new PELMETRAColorSelectedEventArgs(yColor));
        }
        else if (_selectionMode == PELMETRAColorSelectionMode.ColorPair)
        {
            RaiseBackColorSelected(this, new PELMETRAColorSelectedEventArgs(yColor));
        }

    }

    /// <summary>
    /// Each alignment button only switches away from the other direction, so clicking the button
    /// already in effect changes nothing. The selection marks are refreshed either way.
    /// </summary>
    private void lsTop_PELMETRALabelClicked(object sender, PELMETRALabelStripEventArgs e)
    {
        switch (e.Name)
        {
            case "ALIGNLEFTRIGHT":
                if (flpColors.FlowDirection == FlowDirection.TopDown)
                {
                    flpColors.FlowDirection = FlowDirection.LeftToRight;
                }
                break;
            case "ALIGNTOPDOWN":
                if (flpColors.FlowDirection == FlowDirection.LeftToRight)
                {
                    flpColors.FlowDirection = FlowDirection.TopDown;
                }
                break;
        }
        XShowAligment();
    }

    /// <summary>
    /// Follows the same button rule as swatches, but does not update LastSelectedColor.
    /// </summary>
    private void lblEmpty_MouseClick(object sender, MouseEventArgs e)
    {
        OnRaiseOnColorSelected(Color.Empty, e.Button == MouseButtons.Left);
    }

    private void lblTransparent_MouseClick(object sender, MouseEventArgs e)
    {
        OnRaiseOnColorSelected(Color.Transparent, e.Button == MouseButtons.Left);

    }
    private void lbmSort_PELMETRAContextMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
    {
        _ = e.ClickedItem.Name;
        // Reads the sort order from the clicked item's tag, then rebuilds the list in that order.
        _sortOrder = e.ClickedItem.GetTagAs<PELMETRAColorSortOrder>();
        XReadColors();
    }


    /// <summary>
    /// Disposes the designer container, which owns toolTip1, before the base dispose.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Layout: panelTop holds the strip docked at the top, and flpColors fills the rest and
    /// scrolls.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        flpColors = new FlowLayoutPanel();
        toolTip1 = new ToolTip(components);
        lsTop = new PELMETRALabelStrip();
        panelTop = new PELMETRAPanel();
        panelTop.SuspendLayout();
        SuspendLayout();
        // 
        // flpColors
        // 
        flpColors.AutoScroll = true;
        flpColors.BackColor = Color.White;
        flpColors.Dock = DockStyle.Fill;
        flpColors.Location = new Point(0, 25);
        flpColors.Name = "flpColors";
        flpColors.Padding = new Padding(3);
        flpColors.Size = new Size(540, 515);
        flpColors.TabIndex = 0;
        // 
        // toolTip1
        // 
        toolTip1.AutoPopDelay = 10000;
        toolTip1.InitialDelay = 500;
        toolTip1.ReshowDelay = 100;
        // 
        // lsTop
        // 
        lsTop.BackColor = Color.White;
        lsTop.Dock = DockStyle.Top;
        lsTop.ForeColor = Color.Black;
        lsTop.Location = new Point(0, 0);
        lsTop.Margin = new Padding(1);
        lsTop.Name = "lsTop";
        lsTop.Padding = new Padding(1);
        lsTop.Size = new Size(540, 24);
        lsTop.TabIndex = 4;
        // 
        // panelTop
        // 
        panelTop.AutoSize = true;
        panelTop.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        panelTop.Borders = PELMETRABorderStyle.Bottom;
        panelTop.Controls.Add(lsTop);
        panelTop.Dock = DockStyle.Top;
        panelTop.Location = new Point(0, 0);
        panelTop.Name = "panelTop";
        panelTop.Padding = new Padding(0, 0, 0, 1);
        panelTop.Size = new Size(540, 25);
        panelTop.TabIndex = 5;
        // 
        // PELMETRAColorSelectionPanelControl
        // 
        Controls.Add(flpColors);
        Controls.Add(panelTop);
        Name = "PELMETRAColorSelectionPanelControl";
        Size = new Size(540, 540);
        panelTop.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }
}

/// <summary>
/// Swatch for one color, 100 by 16 pixels. Its text is the color name and its background is the
/// color; when lightness is 45 percent or less, the text turns white.
/// </summary>
public class PELMETRAColorPickLabel : Label
{
    private Color _pickColor = Color.Empty;
    private bool _selected;

    /// <summary>
    /// Uses the same name, ARGB and HSB format as the presentation label's tooltip.
    /// </summary>
    public string GetToolTip()
    {
        return PELMETRAColorHelpers.FmtName_ARGB_HSB(_pickColor);
    }

    public PELMETRAColorPickLabel(Color yPickColor, bool ySelected = false)
    {
        PickColor = yPickColor;
        Selected = ySelected;
        Padding = new Padding(3, 0, 0, 0);
        Margin = new Padding(1);
        base.TextAlign = ContentAlignment.MiddleLeft;
        base.Cursor = Cursors.Hand;
        base.Size = new Size(100, 16);
        AutoSize = false;
        Text = _pickColor.Name;
        BackColor = _pickColor;
        // For example, DarkRed (139,0,0) has lightness (139/255)/2 ≈ 0.27, which is 27 ≤ 45, so
        // its name is drawn in white.
        if (_pickColor.GetBrightness() * 100f <= 45f)
        {
            ForeColor = Color.White;
        }
    }

    /// <summary>
    /// When Selected, draws a two-pixel black frame: the client rectangle, then the same rectangle
    /// inset by one pixel on each side.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        if (_selected)
        {
            Rectangle rectangle = base.ClientRectangle;
            PELMETRAGraphics.DrawRectangle(e.Graphics, Color.Black, rectangle);
            rectangle.Inflate(-1, -1);
            PELMETRAGraphics.DrawRectangle(e.Graphics, Color.Black, rectangle);
        }
    }

    /// <summary>
    /// Puts the swatch color back after the pressed highlight set in OnMouseDown.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        BackColor = PickColor;
    }

    /// <summary>
    /// Shows the system highlight color while a button is held down.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        BackColor = SystemColors.Highlight;
    }

    /// <summary>
    /// Changing PickColor later does not update Text. BackColor takes the new value only on the
    /// next mouse up.
    /// </summary>
    public Color PickColor
    {
        get { return _pickColor; }
        set
        {
            _pickColor = value;
        }
    }

    public bool Selected
    {
        get { return _selected; }
        set
        {
            _selected = value;
            // Triggers a repaint, so OnPaint adds or removes the frame.
            Invalidate();
        }
    }
}
