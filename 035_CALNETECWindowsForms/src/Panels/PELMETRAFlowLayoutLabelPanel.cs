/*
 * Hosts a list of selectable label controls in a FlowLayoutPanel. Labels are added through
 * overridable factory hooks with the same setup each time, and their clicks, double-clicks and
 * selection changes become panel-level events that carry the label. Bulk selection changes run
 * inside a counted suppression section, which raises one combined selection event when the
 * outermost section ends. Left-button dragging on the empty panel grows a rubber-band rectangle
 * that selects every label it touches, and the background paint draws that rectangle and the
 * configured borders. When enabled, a layout set pushes panel colors and per-kind label styles
 * down to the children; in run mode a subclass can also supply a drag-and-drop configuration,
 * which the constructor registers and wires to overridable hooks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ToolTips;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.UIEditors;
using System.Drawing.Design;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.DragDrop;
using CALNETEC.Windows.Forms.Panels;

namespace CALNETEC.Windows.Forms.Panels
{
  public class PELMETRAFlowLayoutLabelPanel : FlowLayoutPanel, IE2KBorderedControl, IE2KGUILayoutSetAwareControl
  {
    /// <summary>
    /// Each event's delegate is stored in the inherited Events list under its own key object. A
    /// fresh object per instance means the keys are compared by reference and cannot match any
    /// other key in that list.
    /// </summary>
    object _eventKeyPELMETRALabelClick = new object();
    object _eventKeyPELMETRALabelMouseClick = new object();
    object _eventKeyPELMETRALabelDoubleClick = new object();
    object _eventKeyPELMETRALabelMouseDoubleClick = new object();
    object _eventKeyPELMETRALabelSelectionChanged = new object();

    #region Area: Events

    /// <summary>
    /// Raised with the panel as sender after a left-button double-click on an added label; the
    /// label travels in the event arguments.
    /// </summary>
    [Category("PELMETRAFlowLayoutLabelPanel")]
    public event PELMETRALabelEventHandler PELMETRALabelDoubleClick
    {
      add { Events.AddHandler(_eventKeyPELMETRALabelDoubleClick, value); }
      remove { Events.RemoveHandler(_eventKeyPELMETRALabelDoubleClick, value); }
    }

    /// <summary>
    /// Lets subclasses skip building arguments when nobody listens; true while at least one handler
    /// is attached under the double-click key.
    /// </summary>
    protected bool IsHookedPELMETRALabelDoubleClick()
    {
      return Events[_eventKeyPELMETRALabelDoubleClick] != null;
    }

    /// <summary>
    /// Fetches the combined delegate stored under the key. The as-cast yields null when no handler
    /// is attached, so raising with no subscribers does nothing.
    /// </summary>
    private void RaisePELMETRALabelDoubleClick(object ySender, PELMETRALabelEventArgs yArgs)
    {
      PELMETRALabelEventHandler h = Events[_eventKeyPELMETRALabelDoubleClick] as PELMETRALabelEventHandler;
      if (h != null) h(ySender, yArgs);
    }

    /// <summary>
    /// Raised for a double-click with any mouse button, before the left-only
    /// PELMETRALabelDoubleClick, with the mouse data wrapped together with the label.
    /// </summary>
    [Category("PELMETRAFlowLayoutLabelPanel")]
    public event PELMETRALabelMouseEventHandler PELMETRALabelMouseDoubleClick
    {
      add { Events.AddHandler(_eventKeyPELMETRALabelMouseDoubleClick, value); }
      remove { Events.RemoveHandler(_eventKeyPELMETRALabelMouseDoubleClick, value); }
    }

    protected bool IsHookedPELMETRALabelMouseDoubleClick()
    {
      return Events[_eventKeyPELMETRALabelMouseDoubleClick] != null;
    }

    private void RaisePELMETRALabelMouseDoubleClick(object ySender, PELMETRALabelMouseEventArgs yArgs)
    {
      PELMETRALabelMouseEventHandler h = Events[_eventKeyPELMETRALabelMouseDoubleClick] as PELMETRALabelMouseEventHandler;
      if (h != null) h(ySender, yArgs);
    }

    /// <summary>
    /// Raised for left-button clicks on labels, and also by PELMETRAPerformLabelClick, which needs
    /// no mouse at all.
    /// </summary>
    [Category("PELMETRAFlowLayoutLabelPanel")]
    public event PELMETRALabelEventHandler PELMETRALabelClick
    {
      add { Events.AddHandler(_eventKeyPELMETRALabelClick, value); }
      remove { Events.RemoveHandler(_eventKeyPELMETRALabelClick, value); }
    }

    protected bool IsHookedPELMETRALabelClick()
    {
      return Events[_eventKeyPELMETRALabelClick] != null;
    }

    private void RaisePELMETRALabelClick(object ySender, PELMETRALabelEventArgs yArgs)
    {
      PELMETRALabelEventHandler h = Events[_eventKeyPELMETRALabelClick] as PELMETRALabelEventHandler;
      if (h != null) h(ySender, yArgs);
    }

    /// <summary>
    /// Raised for a click with any mouse button; a left click raises this first and
    /// PELMETRALabelClick second.
    /// </summary>
    [Category("PELMETRAFlowLayoutLabelPanel")]
    public event PELMETRALabelMouseEventHandler PELMETRALabelMouseClick
    {
      add { Events.AddHandler(_eventKeyPELMETRALabelMouseClick, value); }
      remove { Events.RemoveHandler(_eventKeyPELMETRALabelMouseClick, value); }
    }

    protected bool IsHookedPELMETRALabelMouseClick()
    {
      return Events[_eventKeyPELMETRALabelMouseClick] != null;
    }

    private void RaisePELMETRALabelMouseClick(object ySender, PELMETRALabelMouseEventArgs yArgs)
    {
      PELMETRALabelMouseEventHandler h = Events[_eventKeyPELMETRALabelMouseClick] as PELMETRALabelMouseEventHandler;
      if (h != null) h(ySender, yArgs);
    }

    /// <summary>
    /// Outside a suppression section the sender is the label whose selection changed. Changes made
    /// inside a section are counted and replayed as one raise with the panel as sender and empty
    /// arguments. The removal methods also raise it with the panel as sender.
    /// </summary>
    public event EventHandler PELMETRALabelSelectionChanged
    {
      add { Events.AddHandler(_eventKeyPELMETRALabelSelectionChanged, value); }
      remove { Events.RemoveHandler(_eventKeyPELMETRALabelSelectionChanged, value); }
    }

    protected bool IsHookedPELMETRALabelSelectionChanged()
    {
      return Events[_eventKeyPELMETRALabelSelectionChanged] != null;
    }

    /// <summary>
    /// Called only from OnPELMETRALabelSelectionChanged, which decides whether to raise now or just
    /// count the change.
    /// </summary>
    private void RaisePELMETRALabelSelectionChanged(object ySender, EventArgs yArgs)
    {
      EventHandler h = Events[_eventKeyPELMETRALabelSelectionChanged] as EventHandler;
      if (h != null) h(ySender, yArgs);
    }


    #endregion

    #region Area: E2KGUILayout

    /// <summary>
    /// Backing flag. While it is false, both the public apply method and the responsible-set lookup
    /// ignore the layout set.
    /// </summary>
    private bool _GUILayoutSetEnabled;
    [Category("E2KGUILayout")]
    [Description("Soll das GUILayout verwenden!")]
    [DefaultValue(false)]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public bool E2KGUILayoutSetEnabled
    {
      get { return _GUILayoutSetEnabled; }
      // Only switching the flag on reapplies the set. Switching it off leaves the colors and label
      // styles already applied in place.
      set
      {
        _GUILayoutSetEnabled = value;
        if (value)
          PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.LayoutEnabledChanged);
      }
    }

    /// <summary>
    /// Public entry that checks the flag. The protected method below does not check it when a set
    /// is passed in directly.
    /// </summary>
    public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
    {
      if (E2KGUILayoutSetEnabled)
        this.OnPELMETRAApplyGUILayoutSet(yRefreshType);
    }

    /// <summary>
    /// Supplies the set used by the panel itself and handed to each label as it is added. It is
    /// null while the flag is off, so labels added then receive null. Subclasses can override it to
    /// return a different set.
    /// </summary>
    protected virtual PELMETRALabelFlowLayoutSet OnE2KGUILayoutGetResposibleLayoutSet()
    {
      if (E2KGUILayoutSetEnabled)
        return E2KGUILayout.CurrentSet.CommonColors.LabelFlowPanels;
      else
        return null;
    }

    /// <summary>
    /// Applies the panel part of the set to the panel and keeps the spacer color, then walks the
    /// array from E2XGetControlsArray and gives each kind of child its own sub-set. The casts are
    /// tried in order and the first match wins, so a child that matches several kinds only gets the
    /// earlier branch. A child of none of the four kinds that implements
    /// IE2KGUILayoutSetAwareControl is asked to apply with only the refresh type. Nothing happens
    /// when no set is found.
    /// </summary>
    protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType, PELMETRALabelFlowLayoutSet yCS = null)
    {
      // A null argument means "use the panel's responsible set", which is itself null while the
      // feature is off.
      if (yCS == null)
        yCS = OnE2KGUILayoutGetResposibleLayoutSet();
      if (yCS != null)
      {
        yCS.Panel.ApplyToControl(this);
        // Kept in the field so that spacer lines added later by PELMETRAAddSpacerLine also get the
        // themed color.
        _spacerLineColor = yCS.SpacerLine;
        foreach (Control c in this.E2XGetControlsArray())
        {
          PELMETRAFlowLayoutSpacerLine sl = c as PELMETRAFlowLayoutSpacerLine;
          if (sl != null)
            sl.SpacerLineColor = _spacerLineColor;
          else
          {
            PELMETRAFlowLayoutLabel llb = c as PELMETRAFlowLayoutLabel;
            if (llb != null)
              llb.PELMETRAApplyGUILayoutSet(yRefreshType, yCS.Labels);
            else
            {
              PELMETRAFlowLayoutLinkLabel ll = c as PELMETRAFlowLayoutLinkLabel;
              if (ll != null)
                ll.PELMETRAApplyGUILayoutSet(yRefreshType, yCS.LinkLabels);
              else
              {

                PELMETRAFlowLayoutSectionLabel sl2 = c as PELMETRAFlowLayoutSectionLabel;
                if (sl2 != null)
                  sl2.PELMETRAApplyGUILayoutSet(yRefreshType, yCS.SectionLabels);
                else
                {

                  IE2KGUILayoutSetAwareControl gsc = c as IE2KGUILayoutSetAwareControl;
                  if (gsc != null)
                    gsc.PELMETRAApplyGUILayoutSet(yRefreshType);
                }
              }
            }
          }
        }
      }
    }

    #endregion

    #region Area: UseColorSet Section

    /// <summary>
    /// The three defaults are virtual, so a subclass changes the designer default and the reset
    /// value together; the ShouldSerialize methods compare against them.
    /// </summary>
    protected virtual Color GetDefaultForeColor()
    {
      return SystemColors.WindowText;
    }

    protected virtual Color GetDefaultBackColor()
    {
      return SystemColors.Window;
    }

    /// <summary>
    /// Drives only ShouldSerializeLabelAutoSize and ResetLabelAutoSize. The field itself starts as
    /// false whatever a subclass returns here.
    /// </summary>
    protected virtual bool GetDefaultLabelAutoSize()
    {
      return false;
    }

    #endregion

    #region Area: Padding and Extra Padding

    /// <summary>
    /// Public wrapper so code outside the class hierarchy can recompute the padding; yResetPadding
    /// is passed to the renderer unchanged.
    /// </summary>
    public void PELMETRAApplyPadding(bool yResetPadding)
    {
      OnPELMETRAApplyPadding(yResetPadding);
    }

    protected virtual void OnPELMETRAApplyPadding(bool yResetPadding)
    {
      // The renderer computes the padding from this control. The property setters below always
      // pass false.
      this.Padding = PELMETRABorderedControlRenderer.PELMETRAGetPadding(this, yResetPadding);
      this.Invalidate();
    }

    private Padding _borderPadding = new Padding(0);
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Padding BorderExtraPadding
    {
      get { return _borderPadding; }
      set { _borderPadding = value; }
    }

    #endregion

    #region Area: ForeColor Overrides

    /// <summary>
    /// The getter and setter pass straight through. The designer pairs this property with
    /// ShouldSerializeForeColor and ResetForeColor by naming convention.
    /// </summary>
    public override Color ForeColor
    {
      get { return base.ForeColor; }
      set
      {
        base.ForeColor = value;
      }
    }

    /// <summary>
    /// True whenever the color differs from the virtual default, so a panel left at
    /// SystemColors.WindowText writes nothing to designer code.
    /// </summary>
    private bool ShouldSerializeForeColor()
    {
      return this.ForeColor != GetDefaultForeColor();
    }

    private void ResetForeColor()
    {
      this.ForeColor = GetDefaultForeColor();
    }

    #endregion

    #region Area: BackColor Overrides

    /// <summary>
    /// Pass-through like ForeColor; it exists so that ShouldSerializeBackColor and ResetBackColor
    /// can compare against GetDefaultBackColor.
    /// </summary>
    public override Color BackColor
    {
      get { return base.BackColor; }
      set
      {
        base.BackColor = value;
      }
    }

    private bool ShouldSerializeBackColor()
    {
      return this.BackColor != GetDefaultBackColor();
    }

    private void ResetBackColor()
    {
      this.BackColor = GetDefaultBackColor();
    }

    #endregion

    #region Area: Properties

    /// <summary>
    /// A flags combination chosen through the flag-enum editor. The setter recomputes the padding
    /// and repaints, and OnPaintBackground draws the chosen sides in _borderColor.
    /// </summary>
    private PELMETRABorderStyle _borders;
    private Color _borderColor = Color.Gray;
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(PELMETRABorderStyle.None)]
    [Category("PELMETRAFlowLayoutLabelPanel")]
    [Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(UITypeEditor))]
    public PELMETRABorderStyle Borders
    {
      get { return _borders; }
      set
      {
        _borders = value;
        OnPELMETRAApplyPadding(false);
        this.Invalidate();
      }
    }

    /// <summary>
    /// Takes effect on the next paint, when OnPaintBackground draws the borders with this color.
    /// </summary>
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAFlowLayoutLabelPanel")]
    [DefaultValue(typeof(Color), "Gray")]
    public Color BorderColor
    {
      get { return _borderColor; }
      set
      {
        _borderColor = value;
        OnPELMETRAApplyPadding(false);
        this.Invalidate();
      }
    }

    /// <summary>
    /// The setter recomputes the padding, which also repaints. ShouldSerializeBorderMargin compares
    /// with Padding.Empty, so an all-zero margin writes nothing.
    /// </summary>
    private Padding _borderMargin = new Padding(0);
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAFlowLayoutLabelPanel")]
    public Padding BorderMargin
    {
      get { return _borderMargin; }
      set
      {
        _borderMargin = value;
        OnPELMETRAApplyPadding(false);
      }
    }

    private bool ShouldSerializeBorderMargin()
    {
      return this.BorderMargin != Padding.Empty;
    }

    private void ResetBorderMargin()
    {
      this.BorderMargin = Padding.Empty;
    }

    /// <summary>
    /// Read only at add time by the label add methods and PELMETRAAddSpacerLine, so changing it
    /// does not resize labels already in the panel. When LabelAutoSize is on and the flow is
    /// TopDown, this width is replaced by the panel's usable width.
    /// </summary>
    private int _labelWidth = 300;
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(300)]
    [Category("PELMETRAFlowLayoutLabelPanel")]
    public int LabelWidth
    {
      get { return _labelWidth; }
      set { _labelWidth = value; }
    }

    /// <summary>
    /// Used by PELMETRAAddLabel(object) and the name-based add methods. Spacer lines and section
    /// labels take their height from a parameter instead.
    /// </summary>
    private int _labelHeight = 34;
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(34)]
    [Category("PELMETRAFlowLayoutLabelPanel")]
    public int LabelHeight
    {
      get { return _labelHeight; }
      set { _labelHeight = value; }
    }

    /// <summary>
    /// Only the name-based label and link-label add methods copy this. An all-zero Padding is the
    /// default and is not serialized.
    /// </summary>
    private Padding _labelPadding;
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAFlowLayoutLabelPanel")]
    public Padding LabelPadding
    {
      get { return _labelPadding; }
      set { _labelPadding = value; }
    }

    private bool ShouldSerializeLabelPadding()
    {
      return _labelPadding != new Padding();
    }

    private void ResetLabelPadding()
    {
      _labelPadding = new Padding();
    }

    /// <summary>
    /// When true, each added control is stretched across the panel, and so is every child on each
    /// run-mode resize. TopDown flow sets the width, RightToLeft sets the height, and the other
    /// directions change nothing.
    /// </summary>
    private bool _labelAutoSize;
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAFlowLayoutLabelPanel")]
    public bool LabelAutoSize
    {
      get { return _labelAutoSize; }
      set { _labelAutoSize = value; }
    }

    private bool ShouldSerializeLabelAutoSize()
    {
      return !(_labelAutoSize == this.GetDefaultLabelAutoSize());
    }

    private void ResetLabelAutoSize()
    {
      _labelAutoSize = this.GetDefaultLabelAutoSize();
    }

    /// <summary>
    /// Combined with SectionLabelBackColor into the section label's NormalColor when the label is
    /// added, so later changes do not recolor existing section labels. A layout set applied at add
    /// time comes after these colors.
    /// </summary>
    private Color _sectionLabelForeColor = Color.Black;
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAFlowLayoutLabelPanel")]
    [DefaultValue(typeof(Color), "Black")]
    public Color SectionLabelForeColor
    {
      get { return _sectionLabelForeColor; }
      set { _sectionLabelForeColor = value; }
    }

    private Color _sectionLabelBackColor = Color.Gainsboro;
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAFlowLayoutLabelPanel")]
    [DefaultValue(typeof(Color), "Gainsboro")]
    public Color SectionLabelBackColor
    {
      get { return _sectionLabelBackColor; }
      set { _sectionLabelBackColor = value; }
    }

    /// <summary>
    /// Copied into each new section label; an all-zero Padding is not serialized.
    /// </summary>
    private Padding _sectionPadding;
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAFlowLayoutLabelPanel")]
    public Padding SectionPadding
    {
      get { return _sectionPadding; }
      set { _sectionPadding = value; }
    }

    private bool ShouldSerializeSectionPadding()
    {
      return _sectionPadding != new Padding();
    }

    private void ResetSectionPadding()
    {
      _sectionPadding = new Padding();
    }

    /// <summary>
    /// Not a public property. It changes only through an applied layout set and is copied into
    /// spacer lines as they are created.
    /// </summary>
    private Color _spacerLineColor = Color.Gray;

    /// <summary>
    /// Copied into labels created by the two name-based add methods only.
    /// </summary>
    private bool _preferLargeImage;
    [Browsable(true)]
    [DefaultValue(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAFlowLayoutLabelPanel")]
    public bool PreferLargeImage
    {
      get { return _preferLargeImage; }
      set { _preferLargeImage = value; }
    }

    /// <summary>
    /// Filled once in the constructor from OnPELMETRAAddSupportedDragDropTypes and exposed as an
    /// IEnumerable through DragDropSupportedTypeNames. It stays empty when drag and drop is off.
    /// </summary>
    private List<string> _dragDropSupportedTypeNames = new List<string>();

    #endregion

    #region Area: DragDrop Support

    /// <summary>
    /// Set only by the constructor, in run mode, from OnPELMETRACreateDragDropConfig.
    /// </summary>
    private PELMETRADragDropConfig _dragDropConfig;
    PELMETRADragDropHandler dragDropHandler;
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected internal PELMETRADragDropHandler PELMETRADragDropHandler
    {
      // Creating the handler here does not link its events or register the panel.
      // PELMETRADragDropAvailable also stays false while no config exists.
      get
      {
        if (dragDropHandler == null)
          dragDropHandler = new PELMETRADragDropHandler(components);
        return dragDropHandler;
      }
    }

    protected internal PELMETRADragDropConfig DragDropConfig
    {
      get { return _dragDropConfig; }
    }

    /// <summary>
    /// Both a handler and a config must exist. The removal methods check this before unregistering
    /// labels from the handler.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool PELMETRADragDropAvailable
    {
      get { return (dragDropHandler != null) && (_dragDropConfig != null); }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IEnumerable<string> DragDropSupportedTypeNames
    {
      get { return _dragDropSupportedTypeNames; }
    }

    #endregion

    #region Area: Labels Section

    public PELMETRALabel this[string yName]
    {
      get
      {
        return GetLabelByName(yName);
      }
    }

    /// <summary>
    /// Scans the direct children in collection order with exact, case-sensitive string equality.
    /// With duplicate names the first one wins, and null is returned when no PELMETRALabel child
    /// matches.
    /// </summary>
    public PELMETRALabel GetLabelByName(string yName)
    {
      foreach (Control c in this.Controls)
      {
        PELMETRALabel l = c as PELMETRALabel;
        if (l != null)
          if (l.Name == yName)
            return l;
      }
      return null;
    }

    /// <summary>
    /// Unselects the labels which name doen't match to yName and selects the other one.
    /// </summary>
    /// <param name="yName">Name of the label to select</param>
    public void PELMETRASingleSelectLabel(string yName)
    {
      // An unknown name changes nothing, unlike the overload taking a null label, which clears
      // every selection.
      PELMETRALabel l = this[yName];
      if (l != null)
        PELMETRASingleSelectLabel(l);
    }

    /// <summary>
    /// Factory hooks: a subclass returns derived label types here, and the add methods then set
    /// them up the same way.
    /// </summary>
    protected virtual PELMETRAFlowLayoutSpacerLine OnPELMETRACreateFlowSpacerLine()
    {
      return new PELMETRAFlowLayoutSpacerLine();
    }

    /// <summary>
    /// The tag passed in becomes the label's Tag, which GetLabelTags and GetSelectedLabelTags later
    /// filter by type.
    /// </summary>
    protected virtual PELMETRAFlowLayoutLabel OnPELMETRACreateFlowLabel(object yTag)
    {
      return new PELMETRAFlowLayoutLabel { Tag = yTag };
    }

    protected virtual PELMETRAFlowLayoutLinkLabel OnPELMETRACreateFlowLinkLabel(object yTag)
    {
      return new PELMETRAFlowLayoutLinkLabel { Tag = yTag };
    }

    protected virtual PELMETRAFlowLayoutSectionLabel OnPELMETRACreateFlowSectionLabel()
    {
      return new PELMETRAFlowLayoutSectionLabel();
    }

    protected virtual void OnPELMETRACustomizeLabel(PELMETRALabel yLabel)
    {
      // This sets the defaults for labels made through PELMETRAAddLabel(object). The Name-based add
      // methods set these fields themselves.
      yLabel.Size = new Size(this._labelWidth, this._labelHeight);
      yLabel.Borders = PELMETRABorderStyle.All;
      yLabel.EnableMouseHighLighting = true;
    }

    /// <summary>
    /// Adds any control, with no click, selection or context-menu wiring and no auto sizing. Unlike
    /// the label add methods, the layout set is applied after the control has joined the panel, and
    /// only if it implements IE2KFlowLayoutLabelBase.
    /// </summary>
    public Control PELMETRAAddControl(Control yControl)
    {
      this.Controls.Add(yControl);
      // An index past the end puts the control last in the collection and so last in the flow;
      // every add method below does the same.
      this.Controls.SetChildIndex(yControl, 1000);
      IE2KFlowLayoutLabelBase ysc = yControl as IE2KFlowLayoutLabelBase;
      if (ysc != null)
        ysc.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.BeforeAddToControl, OnE2KGUILayoutGetResposibleLayoutSet());
      return yControl;
    }

    /// <summary>
    /// Creates a spacer line LabelWidth wide at the given height, in the current spacer color. It
    /// gets no mouse or selection wiring and no layout set at add time; it is recolored only when
    /// the whole set is applied again.
    /// </summary>
    public PELMETRAFlowLayoutSpacerLine PELMETRAAddSpacerLine(string yName, int yHeight)
    {
      PELMETRAFlowLayoutSpacerLine fsl = OnPELMETRACreateFlowSpacerLine();
      fsl.Name = yName;
      fsl.Size = new Size(this._labelWidth, yHeight);
      fsl.SpacerLineColor = this._spacerLineColor;
      this.Controls.Add(fsl);
      this.Controls.SetChildIndex(fsl, 1000);

      AdjustLabelAutoSizeIfSpecified(fsl);
      return fsl;
    }

    /// <summary>
    /// Example: a panel 400 wide with Padding 5 and Margin 3 on each side, under TopDown flow,
    /// gives a child width of 400 - 10 - 6 = 384. The panel's own Margin is subtracted, not the
    /// child's.
    /// </summary>
    void AdjustLabelAutoSizeIfSpecified(Control c)
    {
      if (_labelAutoSize)
        if (this.FlowDirection == FlowDirection.TopDown)
          c.Width = this.Width - this.Padding.Horizontal - this.Margin.Horizontal;
        else if (this.FlowDirection == FlowDirection.RightToLeft)
          c.Height = this.Height - this.Padding.Vertical - this.Margin.Vertical;
    }

    /// <summary>
    /// Walks every child, not only labels, so spacer lines, section labels and plain controls are
    /// stretched too.
    /// </summary>
    void AdjustLabelsAutoSizeIfSpecified()
    {
      if (_labelAutoSize)
        foreach (Control c in this.E2XGetControlsArray())
          AdjustLabelAutoSizeIfSpecified(c);
    }

    /// <summary>
    /// Sets up a label the caller has built. It first joins the panel, then gets the layout set,
    /// auto sizing and the three hooks that feed the panel events. Labels that opt into
    /// just-in-time tooltips get a placeholder entry in the shared tooltip. An existing context
    /// menu is kept; only a label without one inherits the panel's.
    /// </summary>
    public PELMETRALabel PELMETRAAddLabel(PELMETRALabel yLabel)
    {
      this.Controls.Add(yLabel);
      this.Controls.SetChildIndex(yLabel, 1000);
      IE2KFlowLayoutLabelBase ysc = yLabel as IE2KFlowLayoutLabelBase;
      if (ysc != null)
        ysc.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.BeforeAddToControl, OnE2KGUILayoutGetResposibleLayoutSet());
      AdjustLabelAutoSizeIfSpecified(yLabel);
      yLabel.MouseClick += new MouseEventHandler(PELMETRALabel_MouseClick);
      yLabel.MouseDoubleClick += new MouseEventHandler(PELMETRALabel_MouseDoubleClick);
      yLabel.SelectionChanged += new PELMETRABoolSelectedEventHandler(PELMETRALabel_SelectionChanged);
      if (yLabel is IE2KJITToolTipProvider && (yLabel as IE2KJITToolTipProvider).UseJITToolTipText)
        toolTip.SetToolTipHeaderAndTextJITDummy(yLabel);
      if (yLabel.ContextMenuStrip == null)
        yLabel.ContextMenuStrip = this.ContextMenuStrip;
      return yLabel;
    }

    /// <summary>
    /// Creates a tagged label through the factory hook and gives it the panel's Margin, the layout
    /// set and the OnPELMETRACustomizeLabel defaults before adding it. PELMETRARefreshImageAndText
    /// runs after auto sizing. Apart from the just-in-time placeholder, no tooltip is set.
    /// </summary>
    public PELMETRAFlowLayoutLabel PELMETRAAddLabel(object yTag)
    {
      PELMETRAFlowLayoutLabel fl = OnPELMETRACreateFlowLabel(yTag);
      fl.Margin = this.Margin;
      // The theme is applied before OnPELMETRACustomizeLabel, so the size, borders and highlighting
      // set there take precedence over the theme.
      IE2KFlowLayoutLabelBase ysc = fl;
      if (ysc != null)
        ysc.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.BeforeAddToControl, OnE2KGUILayoutGetResposibleLayoutSet());
      OnPELMETRACustomizeLabel(fl);
      this.Controls.Add(fl);
      this.Controls.SetChildIndex(fl, 1000);
      AdjustLabelAutoSizeIfSpecified(fl);
      fl.PELMETRARefreshImageAndText();
      fl.MouseClick += new MouseEventHandler(PELMETRALabel_MouseClick);
      fl.MouseDoubleClick += new MouseEventHandler(PELMETRALabel_MouseDoubleClick);
      fl.SelectionChanged += new PELMETRABoolSelectedEventHandler(PELMETRALabel_SelectionChanged);
      if (fl is IE2KJITToolTipProvider && (fl as IE2KJITToolTipProvider).UseJITToolTipText)
        toolTip.SetToolTipHeaderAndTextJITDummy(fl);
      if (fl.ContextMenuStrip == null)
        fl.ContextMenuStrip = this.ContextMenuStrip;
      return fl;
    }

    /// <summary>
    /// Builds a named label with text, image and tooltip. Here the layout set is applied after
    /// size, borders and highlighting, so anything the set assigns to those wins. The Tag stays
    /// null, and because null is never of type T, these labels never appear in GetLabelTags
    /// results.
    /// </summary>
    public PELMETRAFlowLayoutLabel PELMETRAAddFlowLayoutLabel(string yName, string yText, string yImageKeyPath, string yToolTipHeader, string yToolTipText)
    {
      PELMETRAFlowLayoutLabel fl = OnPELMETRACreateFlowLabel(null);
      fl.Name = yName;
      fl.Size = new Size(this._labelWidth, this._labelHeight);
      fl.PreferLargeImage = this.PreferLargeImage;
      fl.Padding = this._labelPadding;
      fl.Borders = PELMETRABorderStyle.All;
      fl.Margin = this.Margin;
      fl.EnableMouseHighLighting = true;
      fl.PELMETRASetImageAndText(yImageKeyPath, yText, ContentAlignment.MiddleLeft);
      IE2KFlowLayoutLabelBase ysc = fl;
      if (ysc != null)
        ysc.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.BeforeAddToControl, OnE2KGUILayoutGetResposibleLayoutSet());
      this.Controls.Add(fl);
      this.Controls.SetChildIndex(fl, 1000);
      AdjustLabelAutoSizeIfSpecified(fl);
      // Called again after the label has its final size from auto sizing.
      fl.PELMETRARefreshImageAndText();
      // This always overwrites any context menu, unlike the PELMETRAAddLabel overloads.
      fl.ContextMenuStrip = this.ContextMenuStrip;
      fl.MouseClick += new MouseEventHandler(PELMETRALabel_MouseClick);
      fl.MouseDoubleClick += new MouseEventHandler(PELMETRALabel_MouseDoubleClick);
      fl.SelectionChanged += new PELMETRABoolSelectedEventHandler(PELMETRALabel_SelectionChanged);
      // Registered even when header and text are empty.
      toolTip.SetToolTipHeaderAndText(fl, yToolTipHeader, yToolTipText);
      return fl;
    }

    /// <summary>
    /// Same steps and order as PELMETRAAddFlowLayoutLabel, but created through the link-label
    /// factory hook.
    /// </summary>
    public PELMETRAFlowLayoutLinkLabel PELMETRAAddFlowLayoutLinkLabel(string yName, string yText, string yImageKeyPath, string yToolTipHeader, string yToolTipText)
    {
      PELMETRAFlowLayoutLinkLabel fl = OnPELMETRACreateFlowLinkLabel(null);
      fl.Name = yName;
      fl.Size = new Size(this._labelWidth, this._labelHeight);
      fl.PreferLargeImage = this.PreferLargeImage;
      fl.Padding = this._labelPadding;
      fl.Borders = PELMETRABorderStyle.All;
      fl.Margin = this.Margin;
      fl.EnableMouseHighLighting = true;
      fl.PELMETRASetImageAndText(yImageKeyPath, yText, ContentAlignment.MiddleLeft);
      IE2KFlowLayoutLabelBase ysc = fl;
      if (ysc != null)
        ysc.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.BeforeAddToControl, OnE2KGUILayoutGetResposibleLayoutSet());
      this.Controls.Add(fl);
      this.Controls.SetChildIndex(fl, 1000);
      AdjustLabelAutoSizeIfSpecified(fl);
      fl.PELMETRARefreshImageAndText();
      fl.ContextMenuStrip = this.ContextMenuStrip;
      fl.MouseClick += new MouseEventHandler(PELMETRALabel_MouseClick);
      fl.MouseDoubleClick += new MouseEventHandler(PELMETRALabel_MouseDoubleClick);
      fl.SelectionChanged += new PELMETRABoolSelectedEventHandler(PELMETRALabel_SelectionChanged);
      toolTip.SetToolTipHeaderAndText(fl, yToolTipHeader, yToolTipText);
      return fl;
    }

    /// <summary>
    /// A section label spans the panel's width minus its Padding, for example 708 - 10 = 698 with
    /// padding 5 left and right. It has no margin and takes its colors from SectionLabelForeColor
    /// and SectionLabelBackColor. It ignores LabelWidth and LabelHeight and always takes the
    /// panel's context menu.
    /// </summary>
    public PELMETRAFlowLayoutSectionLabel PELMETRAAddFlowLayoutSectionLabel(string yName, string yText, ContentAlignment yTextAlign, int yHeight, string yToolTipHeader = "", string yToolTipText = "")
    {
      PELMETRAFlowLayoutSectionLabel ls = OnPELMETRACreateFlowSectionLabel();
      ls.Name = yName;
      ls.Size = new Size(this.Width - Padding.Horizontal, yHeight);
      ls.Padding = this.SectionPadding;
      ls.Margin = new Padding();
      ls.TextAlign = yTextAlign;
      ls.Text = yText;
      ls.NormalColor = new PELMETRAColorPair(this.SectionLabelForeColor, this.SectionLabelBackColor);
      IE2KFlowLayoutLabelBase ysc = ls;
      if (ysc != null)
        ysc.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.BeforeAddToControl, OnE2KGUILayoutGetResposibleLayoutSet());
      this.Controls.Add(ls);
      this.Controls.SetChildIndex(ls, 1000);
      AdjustLabelAutoSizeIfSpecified(ls);
      ls.ContextMenuStrip = this.ContextMenuStrip;
      ls.MouseClick += new MouseEventHandler(PELMETRALabel_MouseClick);
      ls.SelectionChanged += new PELMETRABoolSelectedEventHandler(PELMETRALabel_SelectionChanged);
      ls.MouseDoubleClick += new MouseEventHandler(PELMETRALabel_MouseDoubleClick);
      // An empty tooltip text skips registration entirely, even when a header is given.
      if (yToolTipText != "")
        toolTip.SetToolTipHeaderAndText(ls, yToolTipHeader, yToolTipText);
      return ls;
    }

    /// <summary>
    /// Mouse double-click is raised for every button. The plain PELMETRALabelDoubleClick event is
    /// raised only for the left button.
    /// </summary>
    private void PELMETRALabel_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      // The sender is cast with as, so a sender of another type gives a null label in the
      // arguments.
      OnPELMETRALabelMouseDoubleClick(new PELMETRALabelMouseEventArgs(sender as PELMETRALabel, e));
      if (e.Button == MouseButtons.Left)
        OnPELMETRALabelDoubleClick(new PELMETRALabelEventArgs(sender as PELMETRALabel));
    }

    /// <summary>
    /// Mouse click is raised for every button. The plain PELMETRALabelClick event is raised only for
    /// the left button.
    /// </summary>
    private void PELMETRALabel_MouseClick(object sender, MouseEventArgs e)
    {
      OnPELMETRALabelMouseClick(new PELMETRALabelMouseEventArgs(sender as PELMETRALabel, e));
      if (e.Button == MouseButtons.Left)
        OnPELMETRALabelClick(new PELMETRALabelEventArgs(sender as PELMETRALabel));
    }

    /// <summary>
    /// Passes the label on as sender, so selection events raised outside a section name the label
    /// that changed.
    /// </summary>
    void PELMETRALabel_SelectionChanged(object sender, PELMETRABoolSelectedEventArgs e)
    {
      OnPELMETRALabelSelectionChanged(sender, e);
    }

    /// <summary>
    /// Depth of open suppression sections; while it is above zero, selection changes are only
    /// counted.
    /// </summary>
    int _suppressPELMETRALabelSelectionChanged;
    /// <summary>
    /// Changes seen while suppressed. Only whether it is above zero matters, since any number of
    /// them leads to a single raise.
    /// </summary>
    int _PELMETRALabelSelectionChangedSuppressedCount;

    /// <summary>
    /// Example: selecting three labels inside one section leaves the count at 3 and raises nothing
    /// here; the end of the section raises once.
    /// </summary>
    protected virtual void OnPELMETRALabelSelectionChanged(object ySender, EventArgs yArgs)
    {
      if (_suppressPELMETRALabelSelectionChanged <= 0)
        RaisePELMETRALabelSelectionChanged(ySender, yArgs);
      else
        _PELMETRALabelSelectionChangedSuppressedCount++;
    }

    /// <summary>
    /// To prevent execution of RaisePELMETRALabelSelectionChanged for PELMETRALabelSelectionChanged changes.
    /// </summary>
    public IDisposable SuppressPELMETRALabelSelectionChangedSection()
    {
      // The push callback raises the depth and the pop callback lowers it. The using blocks in
      // this class rely on the pop running when the returned object is disposed.
      return PushPopSectionWithCallback.Section(() => { _suppressPELMETRALabelSelectionChanged++; },
        () => PopSuppressPELMETRALabelSelectionChangedSection());
    }

    /// <summary>
    /// Only the outermost pop raises: with two nested sections, the inner pop leaves depth 1 and
    /// raises nothing. The count is cleared even when it was zero, so no old count carries into the
    /// next section.
    /// </summary>
    private void PopSuppressPELMETRALabelSelectionChangedSection()
    {
      _suppressPELMETRALabelSelectionChanged--;
      if (_suppressPELMETRALabelSelectionChanged <= 0)
      {
        if (_PELMETRALabelSelectionChangedSuppressedCount > 0)
          OnPELMETRALabelSelectionChanged(this, EventArgs.Empty);
        _PELMETRALabelSelectionChangedSuppressedCount = 0;
      }
    }

    /// <summary>
    /// Raises the click event directly, without a mouse event and without changing the label's
    /// selection; a null label is passed through unchecked.
    /// </summary>
    public void PELMETRAPerformLabelClick(PELMETRALabel yLabel)
    {
      OnPELMETRALabelClick(new PELMETRALabelEventArgs(yLabel));
    }

    /// <summary>
    /// Children are resized only in run mode; during design none is resized.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      if (CALNETECRunMode.Active)
        AdjustLabelsAutoSizeIfSpecified();
    }

    /// <summary>
    /// The four On methods are virtual, so subclasses can intercept before the panel raises; each
    /// raises with the panel as sender.
    /// </summary>
    protected virtual void OnPELMETRALabelClick(PELMETRALabelEventArgs e) { RaisePELMETRALabelClick(this, e); }
    protected virtual void OnPELMETRALabelDoubleClick(PELMETRALabelEventArgs e) { RaisePELMETRALabelDoubleClick(this, e); }
    protected virtual void OnPELMETRALabelMouseClick(PELMETRALabelMouseEventArgs e) { RaisePELMETRALabelMouseClick(this, e); }
    protected virtual void OnPELMETRALabelMouseDoubleClick(PELMETRALabelMouseEventArgs e) { RaisePELMETRALabelMouseDoubleClick(this, e); }

    /// <summary>
    /// Called once by the constructor, and only when a drag-drop config exists; names added here
    /// are copied into DragDropSupportedTypeNames.
    /// </summary>
    protected virtual void OnPELMETRAAddSupportedDragDropTypes(List<string> ySupportedTypeNames)
    {
    }

    /// <summary>
    /// Returning null, as the default does, keeps drag and drop off entirely. The base constructor
    /// calls this before any derived constructor body runs, so an override cannot rely on state
    /// that body sets.
    /// </summary>
    protected virtual PELMETRADragDropConfig OnPELMETRACreateDragDropConfig()
    {
      return null;
    }

    /// <summary>
    /// Order follows the Controls collection. Example: tags 5, "a" and null with T as int yield
    /// [5]; null and mismatched tags are skipped.
    /// </summary>
    public T[] GetLabelTags<T>()
    {
      List<T> res = new List<T>();
      foreach (PELMETRALabel l in Labels)
      {
        if (l.Tag is T)
          res.Add((T)l.Tag);
      }
      return res.ToArray();
    }

    /// <summary>
    /// Same filter, applied to the selected labels only.
    /// </summary>
    public T[] GetSelectedLabelTags<T>()
    {
      List<T> res = new List<T>();
      foreach (PELMETRALabel l in SelectedLabels)
      {
        if (l.Tag is T)
          res.Add((T)l.Tag);
      }
      return res.ToArray();
    }

    /// <summary>
    /// Builds a new array on each call, so callers, including the removal loops, can change the
    /// Controls collection while iterating the result.
    /// </summary>
    public PELMETRALabel[] Labels
    {
      get
      {
        List<PELMETRALabel> res = new List<PELMETRALabel>();
        foreach (Control c in this.Controls)
        {
          PELMETRALabel l = c as PELMETRALabel;
          if (l != null)
            res.Add(l);
        }
        return res.ToArray();
      }
    }

    /// <summary>
    /// Collection order reversed, again as a fresh array on each call.
    /// </summary>
    public PELMETRALabel[] LabelsReverse
    {
      get
      {
        List<PELMETRALabel> res = new List<PELMETRALabel>();
        foreach (Control c in this.Controls)
        {
          PELMETRALabel l = c as PELMETRALabel;
          if (l != null)
            res.Add(l);
        }
        res.Reverse();
        return res.ToArray();
      }
    }

    /// <summary>
    /// Counts the labels without building an array.
    /// </summary>
    public int LabelsCount
    {
      get
      {
        int cnt = 0;
        foreach (Control c in this.Controls)
          if (c is PELMETRALabel)
            cnt++;
        return cnt;
      }
    }

    /// <summary>
    /// Row-major order, sorted by Y and then X: labels at (0,0), (100,0) and (0,40) come out as
    /// (0,0), (100,0), (0,40).
    /// </summary>
    public IEnumerable<PELMETRALabel> LabelsByPositionX
    {
      get
      {
        List<PELMETRALabel> res = new List<PELMETRALabel>();
        foreach (Control c in this.Controls)
        {
          PELMETRALabel l = c as PELMETRALabel;
          if (l != null)
            res.Add(l);
        }
        res.Sort(CompareLabelsByPositionX);
        return res.ToArray();
      }
    }

    /// <summary>
    /// Column-major order, sorted by X and then Y: the same three labels come out as (0,0), (0,40),
    /// (100,0). PELMETRAMultiSelectLabel walks this order.
    /// </summary>
    public IEnumerable<PELMETRALabel> LabelsByPositionY
    {
      get
      {
        List<PELMETRALabel> res = new List<PELMETRALabel>();
        foreach (Control c in this.Controls)
        {
          PELMETRALabel l = c as PELMETRALabel;
          if (l != null)
            res.Add(l);
        }
        res.Sort(CompareLabelsByPositionY);
        return res.ToArray();
      }
    }

    /// <summary>
    /// Compares rows first, and equal Y values fall back to X. Locations are current layout
    /// positions, so the order can change after a reflow.
    /// </summary>
    static int CompareLabelsByPositionX(PELMETRALabel x, PELMETRALabel y)
    {
      int res = 0;
      res = x.Location.Y.CompareTo(y.Location.Y);
      if (res == 0)
        res = x.Location.X.CompareTo(y.Location.X);
      return res;
    }

    static int CompareLabelsByPositionY(PELMETRALabel x, PELMETRALabel y)
    {
      int res = 0;
      res = x.Location.X.CompareTo(y.Location.X);
      if (res == 0)
        res = x.Location.Y.CompareTo(y.Location.Y);
      return res;
    }

    /// <summary>
    /// Same sort as LabelsByPositionX, limited to selected labels.
    /// </summary>
    private IEnumerable<PELMETRALabel> SelectedLabelsByPositionX
    {
      get
      {
        List<PELMETRALabel> res = new List<PELMETRALabel>();
        foreach (Control c in this.Controls)
        {
          PELMETRALabel l = c as PELMETRALabel;
          if (l != null)
          {
            if (l.Selected)
              res.Add(l);
          }
        }
        res.Sort(CompareLabelsByPositionX);
        return res.ToArray();
      }
    }

    private IEnumerable<PELMETRALabel> SelectedLabelsByPositionY
    {
      get
      {
        List<PELMETRALabel> res = new List<PELMETRALabel>();
        foreach (Control c in this.Controls)
        {
          PELMETRALabel l = c as PELMETRALabel;
          if (l != null)
          {
            if (l.Selected)
              res.Add(l);
          }
        }
        res.Sort(CompareLabelsByPositionY);
        return res.ToArray();
      }
    }

    /// <summary>
    /// The first selected label in collection order, not by position; null when nothing is
    /// selected.
    /// </summary>
    public PELMETRALabel FirstSelectedLabel
    {
      get
      {
        foreach (Control c in this.Controls)
        {
          PELMETRALabel l = c as PELMETRALabel;
          if (l != null)
          {
            if (l.Selected)
              return l;
          }
        }
        return null;
      }
    }

    /// <summary>
    /// Selected labels in collection order, as a fresh array.
    /// </summary>
    public PELMETRALabel[] SelectedLabels
    {
      get
      {
        List<PELMETRALabel> res = new List<PELMETRALabel>();
        foreach (Control c in this.Controls)
        {
          PELMETRALabel l = c as PELMETRALabel;
          if (l != null)
          {
            if (l.Selected)
              res.Add(l);
          }
        }
        return res.ToArray();
      }
    }

    public PELMETRALabel[] SelectedLabelsReverse
    {
      get
      {
        List<PELMETRALabel> res = new List<PELMETRALabel>();
        foreach (Control c in this.Controls)
        {
          PELMETRALabel l = c as PELMETRALabel;
          if (l != null)
          {
            if (l.Selected)
              res.Add(l);
          }
        }
        res.Reverse();
        return res.ToArray();
      }
    }

    public int SelectedLabelsCount
    {
      get
      {
        int cnt = 0;
        foreach (Control c in this.Controls)
        {
          PELMETRALabel l = c as PELMETRALabel;
          if (l != null)
          {
            if (l.Selected)
              cnt++;
          }
        }
        return cnt;
      }
    }

    /// <summary>
    /// Matches by Name, so every label sharing that name flips; a null label changes nothing.
    /// Selection events raised by the flips collapse into one when the section ends.
    /// </summary>
    public void PELMETRAToggleLabelSelection(PELMETRALabel yLabel)
    {
      using (SuppressPELMETRALabelSelectionChangedSection())
      {
        foreach (Control c in this.Controls)
        {
          PELMETRALabel l = c as PELMETRALabel;
          if (l != null)
            if (yLabel != null)
              if (l.Name == yLabel.Name)
                l.Selected = !l.Selected;
        }
      }
    }
    /// <summary>
    /// Unselects all the labels and selects the given one only.
    /// </summary>
    /// <param name="yLabel">Label to select</param>
    public void PELMETRASingleSelectLabel(PELMETRALabel yLabel)
    {
      // A null label clears every selection. Matching by Name means two labels with the same name
      // are both selected.
      using (SuppressPELMETRALabelSelectionChangedSection())
      {
        foreach (Control c in this.Controls)
        {
          PELMETRALabel l = c as PELMETRALabel;
          if (l != null)
          {
            if (yLabel == null)
              l.Selected = false;
            else
              l.Selected = (l.Name == yLabel.Name);
          }
        }
      }
    }

    public bool PELMETRARemoveLabel(PELMETRALabel yLabel)
    {
      // This overload always disposes the removed label.
      return PELMETRARemoveLabel(yLabel, true);
    }

    /// <summary>
    /// Looks for a child with the same Name. On the first match it unregisters yLabel from drag and
    /// drop, unhooks the three panel handlers and removes yLabel from Controls. Returns false with
    /// no event when yLabel is null or no name matches. If the matched child was selected,
    /// OnPELMETRALabelSelectionChanged runs once after the loop with the panel as sender.
    /// </summary>
    public bool PELMETRARemoveLabel(PELMETRALabel yLabel, bool yDispose)
    {
      bool res = false;
      bool fireSelChange = false;
      if (yLabel != null)
      {
        foreach (PELMETRALabel l in this.E2XGetControlsArray<PELMETRALabel>())
        {
          if (l.Name == yLabel.Name)
          {
            if (l.Selected)
              fireSelChange = true;
            if (PELMETRADragDropAvailable)
              PELMETRADragDropHandler.PELMETRARemoveControl(yLabel);
            // Removing with a new delegate works because delegates compare by target and method,
            // so this detaches the handler the add methods attached.
            yLabel.MouseClick -= new MouseEventHandler(PELMETRALabel_MouseClick);
            yLabel.MouseDoubleClick -= new MouseEventHandler(PELMETRALabel_MouseDoubleClick);
            yLabel.SelectionChanged -= new PELMETRABoolSelectedEventHandler(PELMETRALabel_SelectionChanged);
            this.Controls.Remove(yLabel);
            if (yDispose)
              yLabel.Dispose();
            res = true;
            break;
          }
        }
      }
      if (fireSelChange)
        OnPELMETRALabelSelectionChanged(this, EventArgs.Empty);
      return res;
    }

    public void PELMETRARemoveSelectedLabels()
    {
      PELMETRARemoveSelectedLabels(true);
    }

    /// <summary>
    /// Removes every selected label in one pass over the Labels snapshot. Each loses its drag-drop
    /// registration, the panel handlers and its context menu, so it no longer refers to the panel's
    /// menu. At most one selection event follows, and only if something was removed.
    /// </summary>
    public void PELMETRARemoveSelectedLabels(bool yDispose)
    {
      bool fireSelChange = false;
      foreach (PELMETRALabel l in this.Labels)
      {
        if (l.Selected)
        {
          fireSelChange = true;
          if (PELMETRADragDropAvailable)
            PELMETRADragDropHandler.PELMETRARemoveControl(l);
          l.MouseClick -= new MouseEventHandler(PELMETRALabel_MouseClick);
          l.MouseDoubleClick -= new MouseEventHandler(PELMETRALabel_MouseDoubleClick);
          l.SelectionChanged -= new PELMETRABoolSelectedEventHandler(PELMETRALabel_SelectionChanged);
          l.ContextMenuStrip = null;
          this.Controls.Remove(l);
          if (yDispose)
            l.Dispose();
        }
      }
      if (fireSelChange)
        OnPELMETRALabelSelectionChanged(this, EventArgs.Empty);
    }

    public void PELMETRARemoveAllLabels()
    {
      PELMETRARemoveAllLabels(true);
    }

    /// <summary>
    /// Like removing the selected labels, but for every label. The final selection event fires only
    /// when at least one removed label was selected, and children that are not PELMETRALabel stay.
    /// </summary>
    public void PELMETRARemoveAllLabels(bool yDispose)
    {
      bool fireSelChange = false;
      foreach (PELMETRALabel l in this.Labels)
      {
        if (PELMETRADragDropAvailable)
          PELMETRADragDropHandler.PELMETRARemoveControl(l);
        if (l.Selected)
          fireSelChange = true;
        l.ContextMenuStrip = null;
        l.MouseClick -= new MouseEventHandler(PELMETRALabel_MouseClick);
        l.MouseDoubleClick -= new MouseEventHandler(PELMETRALabel_MouseDoubleClick);
        l.SelectionChanged -= new PELMETRABoolSelectedEventHandler(PELMETRALabel_SelectionChanged);
        this.Controls.Remove(l);
        if (yDispose)
          l.Dispose();
      }
      if (fireSelChange)
        OnPELMETRALabelSelectionChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// The all labels between the last selected one and the given one are selected too.
    /// </summary>
    /// <param name="yLabel">Label to select.</param>
    public void PELMETRAMultiSelectLabel(PELMETRALabel yLabel)
    {
      // Example: labels A, B, C, D in column-major order, B selected, D passed in. D is selected
      // first, A is skipped, B starts the run, C is selected, and the loop stops at D, leaving B,
      // C and D selected. If nothing before yLabel is selected, the run starts at yLabel itself
      // and nothing else is added. yLabel must not be null, because it is used at once.
      using (SuppressPELMETRALabelSelectionChangedSection())
      {
        bool fldSelected = false;
        yLabel.Selected = true;
        foreach (PELMETRALabel l in this.LabelsByPositionY)
        {
          if (l.Selected)
            fldSelected = true;
          if (fldSelected)
          {
            if (l.Name == yLabel.Name)
              break;
            else
              l.Selected = true;
          }
        }
      }
    }

    /// <summary>
    /// Selects all labels of the list.
    /// </summary>
    public void PELMETRASelectAllLabels()
    {
      // All changes fall inside one section, so at most one selection event follows.
      using (SuppressPELMETRALabelSelectionChangedSection())
      {
        foreach (Control c in this.Controls)
        {
          PELMETRALabel l = c as PELMETRALabel;
          if (l != null)
            l.Selected = true;
        }
      }
    }

    /// <summary>
    /// UnSelects all labels of the list.
    /// </summary>
    public void PELMETRAUnSelectAllLabels()
    {
      using (SuppressPELMETRALabelSelectionChangedSection())
      {
        foreach (Control c in this.Controls)
        {
          PELMETRALabel l = c as PELMETRALabel;
          if (l != null)
            l.Selected = false;
        }
      }
    }

    #endregion

    #region Area: MouseHandling Section

    /// <summary>
    /// Anchor of a left-button press on the panel's own area, in client coordinates; Point.Empty
    /// means no anchor. PELMETRAIsCurrentlySelecting reads it.
    /// </summary>
    Point _mouseDownAt = Point.Empty;
    protected bool PELMETRAIsCurrentlySelecting
    {
      get { return _mouseDownAt != Point.Empty; }
    }

    protected override void OnMouseClick(MouseEventArgs e)
    {
      base.OnMouseClick(e);
      // Focusing on a left click lets the panel take keyboard input after a click on its
      // background.
      if (e.Button == MouseButtons.Left)
        this.Focus();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (e.Button == MouseButtons.Left)
      {
        // Records the anchor and starts the rectangle with zero size at that point; OnMouseMove
        // grows it from there.
        _mouseDownAt = new Point(e.X, e.Y);
        _selectArea = new Rectangle(e.X, e.Y, 0, 0);
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (e.Button == MouseButtons.Left)
      {
        // Clears all selections when the button is released where it was pressed (a plain click on
        // the background), when no anchor exists, or when _multipleMove is set. After a real drag,
        // the selection built during OnMouseMove is kept. The rectangle is then dropped and the
        // panel repainted to erase it.
        if (_mouseDownAt == new Point(e.X, e.Y) || _mouseDownAt == Point.Empty || this._multipleMove)
          PELMETRAUnSelectAllLabels();
        _multipleMove = false;
        _selectArea = Rectangle.Empty;
        this.Invalidate();
      }
    }

    /// <summary>
    /// Same reset as the _multipleMove branch of OnMouseUp, but it also clears the anchor, so
    /// PELMETRAIsCurrentlySelecting becomes false.
    /// </summary>
    void tile_MouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
        if (_multipleMove)
        {
          PELMETRAUnSelectAllLabels();
          _multipleMove = false;
          _selectArea = Rectangle.Empty;
          this.Invalidate();
        }
      _mouseDownAt = Point.Empty;
    }

    bool _multipleMove = false;
    /// <summary>
    /// The rubber-band rectangle in client coordinates, painted by OnPaintBackground;
    /// Rectangle.Empty means there is none.
    /// </summary>
    Rectangle _selectArea = Rectangle.Empty;
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      if ( (_mouseDownAt != Point.Empty) && (e.Button == MouseButtons.Left) )
      {
        // Normalizes the rectangle so its width and height stay non-negative whichever way the
        // mouse moves. Example: press at (50,40), move to (20,70). X is left of the anchor, so
        // Width is 30 and X is 20; Y is below it, so Y is 40 and Height is 30, giving
        // (20,40,30,30).
        if (e.X >= this._mouseDownAt.X)
        {
          _selectArea.X = this._mouseDownAt.X;
          _selectArea.Width = e.X - _selectArea.X;
        }
        else if (e.X < this._mouseDownAt.X)
        {
          _selectArea.Width = this._mouseDownAt.X - e.X;
          _selectArea.X = e.X;
        }
        if (e.Y >= this._mouseDownAt.Y)
        {
          _selectArea.Y = this._mouseDownAt.Y;
          _selectArea.Height = e.Y - _selectArea.Y;
        }
        else if (e.Y < this._mouseDownAt.Y)
        {
          _selectArea.Height = this._mouseDownAt.Y - e.Y;
          _selectArea.Y = e.Y;
        }
        using (SuppressPELMETRALabelSelectionChangedSection())
        {
          // The OR-assignment only ever adds selections: a label touched once stays selected even
          // if the rectangle later shrinks away from it. All changes in one move raise at most one
          // selection event.
          foreach (PELMETRALabel l in this.E2XGetControlsArray<PELMETRALabel>())
            l.Selected |= _selectArea.IntersectsWith(l.Bounds);
        }
        Invalidate();
      }
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
      base.OnPaintBackground(e);
      // Drawn after the base background, so the background does not paint over the rectangle.
      if (_selectArea != Rectangle.Empty)
        PELMETRAGraphics.DrawRectangle(e.Graphics, Color.PeachPuff, _selectArea);
      // Borders are drawn whenever the repainted area touches the client area; drawing is
      // clipped to the invalidated region, so partial repaints restore them too.
      if (this.ClientRectangle.IntersectsWith(e.ClipRectangle))
        PELMETRAGraphics.PELMETRADrawBorders(e.Graphics, ClientRectangle, this._borders, this._borderColor);
    }

    #endregion

    #region Area: DragDrop Eventhandling

    /// <summary>
    /// Unlinking first means calling this twice never doubles the subscriptions. It does nothing
    /// when no handler has been created.
    /// </summary>
    void LinkDragDropHandler()
    {
      if (dragDropHandler != null)
      {
        UnlinkDragDropHandler();
        dragDropHandler.PELMETRADragDropPreserveData += new PELMETRADragDropPreserveDataEventHandler(dragDropHandler_PELMETRADragDropPreserveData);
        dragDropHandler.PELMETRADragDropAcceptData += new PELMETRADragDropAcceptDataEventHandler(dragDropHandler_PELMETRADragDropAcceptData);
        dragDropHandler.PELMETRADragDropHandleDropOrPaste += new PELMETRADragDropHandleDropOrPasteEventHandler(dragDropHandler_PELMETRADragDropHandleDropOrPaste);
        dragDropHandler.PELMETRADragDropExternalItemsAcceptedData += new PELMETRADragDropExternalItemsAcceptedDropEventHandler(dragDropHandler_PELMETRADragDropExternalItemsAcceptedData);
        dragDropHandler.PELMETRADragDropHandleExternalDropOrPaste += new PELMETRADragDropHandleExternalDropOrPasteEventHandler(dragDropHandler_PELMETRADragDropHandleExternalDropOrPaste);
        dragDropHandler.PELMETRADragDropOperationEnded += new PELMETRADragDropAcceptDataEventHandler(dragDropHandler_PELMETRADragDropOperationEnded);
        dragDropHandler.PELMETRADragDropSetHighLight += new PELMETRADragDropHighLightDataEventHandler(dragDropHandler_PELMETRADragDropSetHighLight);
        dragDropHandler.PELMETRADragDropResetHighLight += new PELMETRADragDropHighLightDataEventHandler(dragDropHandler_PELMETRADragDropResetHighLight);
        dragDropHandler.PELMETRADragDropGetDraggingHintText += new PELMETRAStringSelectedEventHandler(dragDropHandler_PELMETRADragDropGetDraggingHintText);
      }
    }

    /// <summary>
    /// Each removal uses a new delegate equal to the one added, so it detaches what
    /// LinkDragDropHandler attached.
    /// </summary>
    void UnlinkDragDropHandler()
    {
      if (dragDropHandler != null)
      {
        dragDropHandler.PELMETRADragDropPreserveData -= new PELMETRADragDropPreserveDataEventHandler(dragDropHandler_PELMETRADragDropPreserveData);
        dragDropHandler.PELMETRADragDropAcceptData -= new PELMETRADragDropAcceptDataEventHandler(dragDropHandler_PELMETRADragDropAcceptData);
        dragDropHandler.PELMETRADragDropHandleDropOrPaste -= new PELMETRADragDropHandleDropOrPasteEventHandler(dragDropHandler_PELMETRADragDropHandleDropOrPaste);
        dragDropHandler.PELMETRADragDropExternalItemsAcceptedData -= new PELMETRADragDropExternalItemsAcceptedDropEventHandler(dragDropHandler_PELMETRADragDropExternalItemsAcceptedData);
        dragDropHandler.PELMETRADragDropHandleExternalDropOrPaste -= new PELMETRADragDropHandleExternalDropOrPasteEventHandler(dragDropHandler_PELMETRADragDropHandleExternalDropOrPaste);
        dragDropHandler.PELMETRADragDropOperationEnded -= new PELMETRADragDropAcceptDataEventHandler(dragDropHandler_PELMETRADragDropOperationEnded);
        dragDropHandler.PELMETRADragDropSetHighLight -= new PELMETRADragDropHighLightDataEventHandler(dragDropHandler_PELMETRADragDropSetHighLight);
        dragDropHandler.PELMETRADragDropResetHighLight -= new PELMETRADragDropHighLightDataEventHandler(dragDropHandler_PELMETRADragDropResetHighLight);
        dragDropHandler.PELMETRADragDropGetDraggingHintText -= new PELMETRAStringSelectedEventHandler(dragDropHandler_PELMETRADragDropGetDraggingHintText);
      }
    }

    /// <summary>
    /// The nine hooks do nothing by default; a subclass overrides the ones it needs to take part in
    /// a drag-drop operation.
    /// </summary>
    protected virtual void OnPELMETRADragDropPreserveData(Control sender, PELMETRADragDropPreserveDataEventArgs e)
    {
    }

    protected virtual void OnPELMETRADragDropAcceptData(Control sender, PELMETRADragDropAcceptDataEventArgs e)
    {
    }

    protected virtual void OnPELMETRADragDropHandleDropOrPaste(Control sender, PELMETRADragDropHandleDropOrPasteEventArgs e)
    {
    }

    protected virtual void OnPELMETRADragDropExternalItemsAcceptData(Control sender, PELMETRADragDropExternalItemsAcceptedDropEventArgs e)
    {
    }

    protected virtual void OnPELMETRADragDropHandleExternalDropOrPaste(Control sender, PELMETRADragDropHandleExternalDropOrPasteEventArgs e)
    {
    }

    protected virtual void OnPELMETRADragDropOperationEnded(Control sender, PELMETRADragDropAcceptDataEventArgs e)
    {
    }

    protected virtual void OnPELMETRADragDropSetHighLight(Control sender, PELMETRADragDropHighLightDataEventArgs e)
    {
    }

    protected virtual void OnPELMETRADragDropResetHighLight(Control sender, PELMETRADragDropHighLightDataEventArgs e)
    {
    }

    protected virtual void OnPELMETRADragDropGetDraggingHintText(Control sender, PELMETRAStringSelectedEventArgs e)
    {
    }

    /// <summary>
    /// Each forwarder passes to its virtual hook, casting the sender to Control; a sender that is
    /// not a Control arrives as null.
    /// </summary>
    void dragDropHandler_PELMETRADragDropGetDraggingHintText(object sender, PELMETRAStringSelectedEventArgs e)
    {
      OnPELMETRADragDropGetDraggingHintText(sender as Control, e);
    }

    void dragDropHandler_PELMETRADragDropResetHighLight(object sender, PELMETRADragDropHighLightDataEventArgs e)
    {
      OnPELMETRADragDropResetHighLight(sender as Control, e);
    }

    void dragDropHandler_PELMETRADragDropSetHighLight(object sender, PELMETRADragDropHighLightDataEventArgs e)
    {
      OnPELMETRADragDropSetHighLight(sender as Control, e);
    }

    void dragDropHandler_PELMETRADragDropAcceptData(object sender, PELMETRADragDropAcceptDataEventArgs e)
    {
      OnPELMETRADragDropAcceptData(sender as Control, e);
    }

    void dragDropHandler_PELMETRADragDropPreserveData(object sender, PELMETRADragDropPreserveDataEventArgs e)
    {
      OnPELMETRADragDropPreserveData(sender as Control, e);
    }

    void dragDropHandler_PELMETRADragDropHandleDropOrPaste(object sender, PELMETRADragDropHandleDropOrPasteEventArgs e)
    {
      OnPELMETRADragDropHandleDropOrPaste(sender as Control, e);
    }

    void dragDropHandler_PELMETRADragDropExternalItemsAcceptedData(object sender, PELMETRADragDropExternalItemsAcceptedDropEventArgs e)
    {
      OnPELMETRADragDropExternalItemsAcceptData(sender as Control, e);
    }

    void dragDropHandler_PELMETRADragDropHandleExternalDropOrPaste(object sender, PELMETRADragDropHandleExternalDropOrPasteEventArgs e)
    {
      OnPELMETRADragDropHandleExternalDropOrPaste(sender as Control, e);
    }

    void dragDropHandler_PELMETRADragDropOperationEnded(object sender, PELMETRADragDropAcceptDataEventArgs e)
    {
      OnPELMETRADragDropOperationEnded(sender as Control, e);
    }

    #endregion

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// Created in InitializeComponent with the components container. The add methods register label
    /// tooltips on it, so it exists once the constructor's first call has run.
    /// </summary>
    private PELMETRAToolTip toolTip;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.toolTip = new PELMETRAToolTip(this.components);
      this.SuspendLayout();
      //
      // PELMETRAFlowLayoutLabelPanel
      //
      this.BackColor = System.Drawing.SystemColors.Window;
      this.ForeColor = System.Drawing.SystemColors.WindowText;
      this.Size = new System.Drawing.Size(708, 516);
      this.ResumeLayout(false);

    }

    protected override void Dispose(bool disposing)
    {
      // Drag-drop events are unlinked whether or not disposing is true. After that, the components
      // container is disposed, and both the tooltip and the drag-drop handler were given that
      // container when they were created.
      UnlinkDragDropHandler();
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    public PELMETRAFlowLayoutLabelPanel()
    {
      // Must run first, because the drag-drop handler below is built with the components container
      // it creates.
      InitializeComponent();

      // Only in run mode can a non-null config from OnPELMETRACreateDragDropConfig create the
      // handler, collect the supported type names, register the panel and link the events;
      // otherwise drag and drop stays off.
      if (CALNETECRunMode.Active)
      {
        this._dragDropConfig = OnPELMETRACreateDragDropConfig();
        if (this._dragDropConfig != null)
        {
          dragDropHandler = new PELMETRADragDropHandler(components);
          List<string> supportedTypeNames = new List<string>();
          OnPELMETRAAddSupportedDragDropTypes(supportedTypeNames);
          if (supportedTypeNames.Count > 0)
            this._dragDropSupportedTypeNames.AddRange(supportedTypeNames);
          dragDropHandler.PELMETRAAddControl(this, this._dragDropConfig);
          LinkDragDropHandler();
        }
      }
    }

    }
  }
