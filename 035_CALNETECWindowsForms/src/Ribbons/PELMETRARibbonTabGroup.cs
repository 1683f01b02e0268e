/*
 * Implements a ribbon group as a top-down flow panel that holds ribbon buttons and fixed-width
 * content panels. It paints its background, a right border line and a caption strip along the
 * bottom, plus an optional hot-spot image in the bottom-right corner. Mouse handlers track the
 * pointer over the hot spot, repaint just that square straight to the window handle, switch the
 * tooltip between caption and hot-spot text, and raise HotSpotClicked on a left release there.
 * Button events are forwarded to the parent tab bar, and clicks or check-box changes drive the
 * group filter. Layout-set changes, tab-bar resizes and overflow collapse are passed down to the
 * children.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.Ribbons;

namespace CALNETEC.Windows.Forms.Ribbons;

/// <summary>
/// Represents a group on a <see cref="PELMETRARibbonTabBar"/>.
/// </summary>
public class PELMETRARibbonTabGroup : FlowLayoutPanel, IE2KRibbonButtonContainer, IE2KGUILayoutSetAwareControl
{
  /// <summary>
  /// Each event has its own key object into the inherited Events list, so handlers are stored only
  /// while someone subscribes.
  /// </summary>
  private object _eventKeyHotSpotClicked = new object();
  private object _eventKeyTabBarSizeChanged = new object();
  private object _eventKeyTabGroupFilterChanged = new object();

  #region Events

  /// <summary>
  /// Occurs when a left-mouse click is released over the rendered HotSpot.
  /// </summary>
  [Category("PELMETRARibbonTabGroup")]
  public event PELMETRARibbonTabGroupEventHandler HotSpotClicked
  {
    add { Events.AddHandler(_eventKeyHotSpotClicked, value); }
    remove { Events.RemoveHandler(_eventKeyHotSpotClicked, value); }
  }

  protected bool IsHookedHotSpotClicked()
  {
    return (Events[_eventKeyHotSpotClicked] != null);
  }

  private void RaiseHotSpotClicked(object ySender, PELMETRARibbonTabGroupEventArgs yArgs)
  {
    // The list entry is null when no handler was added, which is why the invoke is guarded.
    var lSender = (PELMETRARibbonTabGroupEventHandler)Events[_eventKeyHotSpotClicked];
    if (lSender != null)
    {
      lSender(ySender, yArgs);
    }
  }

  /// <summary>
  /// Occurs when the size of the parent tab bar has changed.
  /// </summary> 
  [Category("PELMETRARibbonTabGroup")]
  public event PELMETRARibbonSizeInfoEventHandler TabBarSizeChanged
  {
    add { Events.AddHandler(_eventKeyTabBarSizeChanged, value); }
    remove { Events.RemoveHandler(_eventKeyTabBarSizeChanged, value); }
  }

  protected bool IsHookedTabBarSizeChanged()
  {
    return (Events[_eventKeyTabBarSizeChanged] != null);
  }

  private void RaiseTabBarSizeChanged(object ySender, PELMETRARibbonSizeInfoEventArgs yArgs)
  {
    var lSender = (PELMETRARibbonSizeInfoEventHandler)Events[_eventKeyTabBarSizeChanged];
    if (lSender != null)
    {
      lSender(ySender, yArgs);
    }
  }

  /// <summary>
  /// Occurs when the <see cref="Filter"/> has changed.
  /// </summary> 
  [Category("PELMETRARibbonTabGroup")]
  public event PELMETRARibbonTabGroupEventHandler TabGroupFilterChanged
  {
    add { Events.AddHandler(_eventKeyTabGroupFilterChanged, value); }
    remove { Events.RemoveHandler(_eventKeyTabGroupFilterChanged, value); }
  }

  protected bool IsHookedTabGroupFilterChanged()
  {
    return (Events[_eventKeyTabGroupFilterChanged] != null);
  }

  /// <summary>
  /// Internal rather than private, so other code in the assembly can raise the filter notification
  /// as well.
  /// </summary>
  internal void RaiseTabGroupFilterChanged(object ySender, PELMETRARibbonTabGroupEventArgs yArgs)
  {
    var lSender = (PELMETRARibbonTabGroupEventHandler)Events[_eventKeyTabGroupFilterChanged];
    if (lSender != null)
    {
      lSender(ySender, yArgs);
    }
  }

  #endregion

  #region IE2KRibbonButtonContainer Members

  /// <summary>
  /// Explicit interface member that only forwards to the public single-select routine.
  /// </summary>
  void IE2KRibbonButtonContainer.SingleSelectButton(string yName)
  {
    PELMETRASingleSelectButton(yName);
  }

  #endregion IE2KRibbonButtonContainer Members

  #region IE2KGUILayoutSetAwareControl Members

  /// <summary>
  /// Applies the GUI layout of the active layout set.
  /// </summary>
  /// <param name="yRefreshType">The type of refresh.</param>
  public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
  {
    OnPELMETRAApplyGUILayoutSet(yRefreshType);
  }
  /// <summary>
  /// Applying a layout set calls back into itself on the UI thread when needed, because it sets
  /// Font, BackColor and child properties.
  /// </summary>
  protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
  {
    // When called from another thread, the same method is re-run through Invoke and the rest is
    // skipped on this call.
    if (InvokeRequired)
    {
      Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), yRefreshType);
      return;
    }
    //
    E2KGUIManager.DebugLog.AddIfActive("E2KGUILayout", "TabGroup[{0}].OnPELMETRAApplyGUILayoutSet({1})", Name, yRefreshType.ToString());
    //
    if ((_lastAppliedGUILayoutSet != E2KGUILayout.CurrentSetName) || (yRefreshType == E2KGUILayoutSetAwareType.LayoutChangedEvent))
    {
      _lastAppliedGUILayoutSet = E2KGUILayout.CurrentSetName;
      var lLayoutSet = E2KGUILayout.CurrentSet.Ribbon;
      //
      Font = lLayoutSet.FontOnDemandCached;
      BackColor = lLayoutSet.TabGroup.Normal.BackColor;
      _captionColor = lLayoutSet.TabGroup.Caption;
      _borderColor = lLayoutSet.TabGroup.Borders;
      //
      foreach (Control lControl in Controls)
      {
        // Ribbon buttons are checked first. Any other layout-aware child, such as a content panel
        // that implements the interface, gets the same refresh type.
        if (lControl is PELMETRARibbonButton lButton)
        {
          lButton.PELMETRAApplyGUILayoutSet(yRefreshType);
        }
        else if (lControl is IE2KGUILayoutSetAwareControl lAware) 
        { 
          lAware.PELMETRAApplyGUILayoutSet(yRefreshType);
        }
      }
    }
  }

  #endregion

  #region Internal Properties

  /// <summary>
  /// Starts with a placeholder so that the first call normally applies the current set.
  /// </summary>
  private string _lastAppliedGUILayoutSet = "<none>";

  #endregion

  #region Public Properties
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public PELMETRARibbonButtonLayoutStyle ButtonLayoutStyle
  {
    get { return _buttonLayout; }
  }

  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public PELMETRARibbonButtonCheckBoxLayoutStyle CheckBoxStyle
  {
    get { return _checkBoxStyle; }
  }

  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public bool EnsureCheckBox
  {
    get { return _ensureCheckBox; }
  }

  /// <summary>
  /// Switching to check-box style also turns the filter on, so a filter must exist, and it is only
  /// created in run mode.
  /// </summary>
  public void ApplyButtonCheckBoxStyle(PELMETRARibbonButtonCheckBoxLayoutStyle yCheckBoxStyle, bool yEnsureCheckBox)
  {
    _filter.Active = true;
    //
    _checkBoxStyle = yCheckBoxStyle;
    _ensureCheckBox = yEnsureCheckBox;
    //
    foreach (PELMETRARibbonButton lButton in this.Buttons)
    {
      // Buttons get the style if they already have a check box, or all of them when a check box is
      // to be ensured.
      if (yEnsureCheckBox || lButton.HasCheckBox)
      {
        lButton.CheckBoxJIT.ApplyFrom(_checkBoxStyle);
        // Removing before adding keeps each button subscribed at most once when this is called
        // repeatedly.
        lButton.PELMETRAButtonCheckBoxChanged -= rib_PELMETRAButtonCheckBoxChanged;
        lButton.PELMETRAButtonCheckBoxChanged += rib_PELMETRAButtonCheckBoxChanged;
      }
    }
  }

  public void ApplyButtonStyle(PELMETRARibbonButtonLayoutStyle yButtonStyle)
  {
    // Copies into the existing layout object rather than replacing it, so ButtonLayoutStyle keeps
    // returning the same instance.
    _buttonLayout.ApplyFrom(yButtonStyle);
    foreach (PELMETRARibbonButton lButton in this.Buttons)
    {
      lButton.ApplyButtonStyleFrom(_buttonLayout);
    }
  }   

  public void ApplyButtonStyle( bool yAutoWidth = true, int yAutoWidthPadding = 0, int yMinimumWidth = 0)
  {
    ApplyButtonStyle(new PELMETRARibbonButtonLayoutStyle(yAutoWidth, yAutoWidthPadding, yMinimumWidth));
  }

  public void ApplyTabGroupFilterStyle(PELMETRARibbonTabGroupFilterLayoutStyle yFilterStyle)
  {
    _filter.ApplyFrom(yFilterStyle);
  }

  /// <summary>
  /// With all defaults this turns the filter off, because yActive defaults to false.
  /// </summary>
  public void ApplyTabGroupFilterStyle(bool yActive = false, bool yMultiSelect = false, bool yUseModifiers = false)
  {
    ApplyTabGroupFilterStyle(new PELMETRARibbonTabGroupFilterLayoutStyle(yActive, yMultiSelect, yUseModifiers));
  }

  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public PELMETRARibbonTabGroupFilter Filter
  {
    get { return _filter; }
  }

  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public bool FontAssigned
  {
    get { return _fontAssigned; }
  }

  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public override Font Font
  {
    get { return base.Font; }
    // Setting the font marks it as assigned. In run mode, OnApplyGroupStyle does nothing until
    // this has happened.
    set
    {
      base.Font = value;
      _fontAssigned = true;
      OnApplyGroupStyle("Font.Set");
    }
  }

  protected override void OnFontChanged(EventArgs e)
  {
    base.OnFontChanged(e);
  }

  /// <summary>
  /// Called with the tab bar's new sizes. It resizes every direct content panel to the content
  /// height, then raises TabBarSizeChanged.
  /// </summary>
  public void PELMETRAHandleTabBarSizeChanged(PELMETRARibbonSizeInfo yRibbonSizeInfo)
  {
    E2KGUIManager.DebugLog.AddIfActive("PELMETRARibbons", "TabGroup[{0}].PELMETRAHandleTabBarSizeChanged: {1}", Name, yRibbonSizeInfo);
    // Only direct PELMETRAPanel children are resized; buttons keep their own height.
    foreach (var lContent in this.E2XGetControlsArray<PELMETRAPanel>())
    {
      lContent.Height = yRibbonSizeInfo.TabGroupContentPanelHeight;
    }
    OnPELMETRATabBarSizeChanged(yRibbonSizeInfo);
  }

  public virtual void OnPELMETRATabBarSizeChanged(PELMETRARibbonSizeInfo yRibbonSizeInfo)
  {
    RaiseTabBarSizeChanged(this, new PELMETRARibbonSizeInfoEventArgs(yRibbonSizeInfo));
  }

  #endregion Public Properties

  protected override void OnSizeChanged(EventArgs e)
  {
    base.OnSizeChanged(e);
    E2KGUIManager.DebugLog.AddIfActive("PELMETRARibbons", "TabGroup[{0}].OnSizeChanged: {1}", Name, ClientRectangle);
  }

  PELMETRARibbonButtonCheckBoxLayoutStyle _checkBoxStyle;
  bool _ensureCheckBox = false;
  PELMETRARibbonTabGroupFilter _filter;

  /// <summary>
  /// Recomputes spacing from the current font: a 2-pixel right margin, plus padding whose bottom
  /// holds the caption height and the frame padding.
  /// </summary>
  protected virtual void OnApplyGroupStyle(string yRefreshType)
  {
    // In run mode, styling waits for the first explicit font assignment, so the default font is
    // never used to size the caption.
    if (CALNETEC.Common.CALNETECRunMode.Active && !_fontAssigned)
    {
      return;
    }
    //
    if (E2KGUIManager.DebugLog.AddIfActive("PELMETRARibbons", "TabGroup[{0}].OnApplyGroupStyle({1}),Font:{2} Handle:{3}",
       Name, yRefreshType, Font, IsHandleCreated) != "")
    {
      var s = new PELMETRARibbonSizeInfo(Font);
    }
    //
    this.Margin = new Padding(0, 0, 2, 0);
    //
    this.Padding = new Padding(0, 0, 1, PELMETRARibbonRenderer.GetTabGroupCaptionHeight(Font)) +
      PELMETRARibbonRenderer.TAB_GROUP_PADDING_FRAME;
  }

  #region Other Public Properties

  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public PELMETRARibbonTabBar ParentTabBar
  {
    // Null when the group is not hosted directly in a tab bar; the event helpers check for that
    // before forwarding.
    get { return Parent as PELMETRARibbonTabBar; }
  }

  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public int OverFlowExpandedWidth
  {
    get { return _overFlowExpandedWidth; }
  }

  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public bool IsOverFlow
  {
    get { return _isOverFlow; }
  }

  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public PELMETRARibbonButton[] Buttons
  {
    get
    {
      // Builds a new array on every read in Controls order. Buttons moved into an overflow button
      // are listed at that button's position.
      List<PELMETRARibbonButton> lButtons = new List<PELMETRARibbonButton>();
      //
      foreach (var lControl in Controls)
      {
        if (lControl is PELMETRAOverflowRibbonButton)
        {
          lButtons.AddRange((lControl as PELMETRAOverflowRibbonButton).Buttons);
        }
        //
        if (lControl is PELMETRARibbonButton)
        {
          lButtons.Add((lControl as PELMETRARibbonButton));
        }
      }
      return lButtons.ToArray();
    }
  }

  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public PELMETRARibbonButton this[string yName]
  {
    get { return PELMETRAGetButtonByName(yName); }
  }

  public PELMETRARibbonButton PELMETRAGetButtonByName(string yName)
  {
    // Returns the first button whose name matches exactly, or null when none does.
    return new List<PELMETRARibbonButton>(Buttons).FirstOrDefault(x => x.Name == yName);
  }

  #endregion Other Public Properties

  #region Serialized Public Properties

  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  [DefaultValue("")]
  [Category("PELMETRARibbonTabGroup")]
  [Editor(typeof(MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
  public string Caption
  {
    get { return _caption; }
    // Invalidate repaints the caption at once; the tooltip setters below do not repaint because
    // tooltips are read on hover.
    set { _caption = value; Invalidate(); }
  }

  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  [DefaultValue(false)]
  [Category("PELMETRARibbonTabGroup")]
  public bool ShowHotSpot
  {
    get { return _showHotSpot; }
    set { _showHotSpot = value; Invalidate(); }
  }

  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  [DefaultValue("")]
  [Category("PELMETRARibbonTabGroup")]
  [Editor(typeof(MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
  public string ToolTipCaptionTitle
  {
    get { return _toolTipCaptionTitle; }
    set { _toolTipCaptionTitle = value; }
  }

  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  [DefaultValue("")]
  [Category("PELMETRARibbonTabGroup")]
  [Editor(typeof(MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
  public string ToolTipCaptionText
  {
    get { return _toolTipCaptionText; }
    set { _toolTipCaptionText = value; }
  }

  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  [DefaultValue("")]
  [Category("PELMETRARibbonTabGroup")]
  [Editor(typeof(MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
  public string ToolTipHotSpotTitle
  {
    get { return _toolTipHotSpotTitle; }
    set { _toolTipHotSpotTitle = value; }
  }

  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  [DefaultValue("")]
  [Category("PELMETRARibbonTabGroup")]
  [Editor(typeof(MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
  public string ToolTipHotSpotText
  {
    get { return _toolTipHotSpotText; }
    set { _toolTipHotSpotText = value; }
  }

  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  [DefaultValue("")]
  [Category("PELMETRARibbonTabGroup")]
  public string OverFlowImageKeyPath
  {
    get { return _overFlowImageKeyPath; }
    set { _overFlowImageKeyPath = value; }
  }

  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  [DefaultValue(true)]
  [Category("PELMETRARibbonTabGroup")]
  public bool CanOverFlow
  {
    get { return _canOverFlow; }
    set { _canOverFlow = value; }
  }

  #endregion Serialized Public Properties

  #region Event Handling Helpers

  protected internal virtual void OnPELMETRAButtonClick(PELMETRARibbonButtonEventArgs e)
  {
    // Each helper forwards only when the parent is a tab bar, so a group outside a tab bar
    // swallows these events silently.
    if (ParentTabBar != null)
    {
      ParentTabBar.OnPELMETRAButtonClick(e);
    }
  }

  protected internal virtual void OnPELMETRAButtonCheck(PELMETRARibbonButtonEventArgs e)
  {
    if (ParentTabBar != null)
    {
      ParentTabBar.OnPELMETRAButtonClick(e);
    }
  }

  protected internal void OnPELMETRAButtonShowDropDown(
      PELMETRARibbonButtonHandledEventArgs e)
  {
    if (ParentTabBar != null)
    {
      ParentTabBar.OnPELMETRAButtonShowDropDown(e);
    }
  }

  protected internal void OnPELMETRAButtonDropDownItemClick(
    PELMETRARibbonButtonMenuItemClickedEventArgs e)
  {
    if (ParentTabBar != null)
    {
      ParentTabBar.OnPELMETRAButtonDropDownItemClick(e);
    }
  }

  #endregion Event Handling Helpers

  #region Other Public Methods

  /// <summary>
  /// Collapses the group behind a single overflow button. It does nothing when overflow is
  /// disabled, the group is empty, or it is already collapsed.
  /// </summary>
  public void PELMETRAShowOverFlowAndCollapse()
  {
    if (_canOverFlow && (Controls.Count > 0))
    {
      if (!IsOverFlow)
      {
        _isOverFlow = true;
        //
        _overFlowExpandedWidth = Width;
        //
        ribOverflow = new PELMETRAOverflowRibbonButton(this);
      }
    }
  }

  /// <summary>
  /// Reverses the collapse: it clears the remembered width, lets the overflow button restore its
  /// contents, then drops it. It has the same guards as the collapse.
  /// </summary>
  public void PELMETRAHideOverFlowAndExpand()
  {
    if (_canOverFlow && (Controls.Count > 0))
    {
      if (IsOverFlow)
      {
        _overFlowExpandedWidth = 0;
        ribOverflow.ExpandAndHide();
        ribOverflow = null;
        _isOverFlow = false;
      }
    }
  }

  /// <summary>
  /// Selects the button with the given name and deselects every other one, including buttons held
  /// inside an overflow button. With no match, all are deselected.
  /// </summary>
  public void PELMETRASingleSelectButton(string yName)
  {
    foreach (var lButton in Buttons)
    {
      lButton.Selected = (lButton.Name == yName);
    }
  }

  /// <summary>
  /// Adds a new Button.
  /// </summary>
  /// <param name="yButton">The button to add.</param>
  /// <returns>The added button.</returns>
  public PELMETRARibbonButton PELMETRAAddButton(PELMETRARibbonButton yButton)
  {
    // The group's layout style and click handler are attached before the button is added to
    // Controls.
    var button = yButton;
    //
    button.ApplyButtonStyleFrom(ButtonLayoutStyle);
    button.PELMETRAButtonClick += new EventHandler(rib_PELMETRAButtonClick);
    //
    if (_ensureCheckBox && (_checkBoxStyle != null))
    {
      button.CheckBoxJIT.ApplyFrom(_checkBoxStyle);
      button.PELMETRAButtonCheckBoxChanged += rib_PELMETRAButtonCheckBoxChanged;
    }
    Controls.Add(button);
    button.Invalidate();
    return button;
  }
  /// <summary>
  /// Click handlers only feed the filter. They update it and raise TabGroupFilterChanged only while
  /// the filter is active.
  /// </summary>
  private void rib_PELMETRAButtonClick(object sender, EventArgs e)
  {
    if (Filter.Active)
    {
      Filter.HandleButtonClick(sender as PELMETRARibbonButton);
      RaiseTabGroupFilterChanged(this, new PELMETRARibbonTabGroupEventArgs(this));
    }
  }
  private void rib_PELMETRAButtonCheckBoxChanged(object sender, CALNETEC.Windows.Forms.CheckBoxes.PELMETRACheckBoxChangeEventArgs e)
  {
    if (Filter.Active)
    {
      Filter.HandleButtonCheckBoxChanged(sender as PELMETRARibbonButton);
      RaiseTabGroupFilterChanged(this, new PELMETRARibbonTabGroupEventArgs(this));
    }
  }


  /// <summary>
  /// Builds a button from its parts, then adds it through the overload above so it gets the same
  /// styling and handlers.
  /// </summary>
  public PELMETRARibbonButton PELMETRAAddButton(string yName, string yCaption,
     string yImageKeyPath, PELMETRARibbonButtonStyle yButtonStyle,
     PELMETRARibbonDropDownStyle yDropDownStyle,
     string yToolTipTitleButton, string yToolTipTextButton,
     object yTag = null)
  {
    var button = new PELMETRARibbonButton();
    button.Name = yName;
    button.Caption = yCaption;
    button.DropDownStyle = yDropDownStyle;
    button.ImageKeyPath = yImageKeyPath;
    button.ButtonStyle = yButtonStyle;
    button.ToolTipTitleButton = yToolTipTitleButton;
    button.ToolTipTextButton = yToolTipTextButton;
    //
    button.Tag = yTag;
    //
    PELMETRAAddButton(button);
    return button;
  }

  public PELMETRARibbonButton PELMETRAAddLargeButton(string yName, string yCaption,
    string yImageKeyPath, PELMETRARibbonDropDownStyle yDropDownStyle,
    string yToolTipTitleButton, string yToolTipTextButton, object yTag = null)
  {
    return PELMETRAAddButton(yName, yCaption, yImageKeyPath,
      PELMETRARibbonButtonStyle.LargeButton, yDropDownStyle,
       yToolTipTitleButton, yToolTipTextButton, yTag);
  }

  public PELMETRARibbonButton PELMETRAAddLargeButton(string yName, string yCaption,
      string yImageKeyPath, PELMETRARibbonDropDownStyle yDropDownStyle,
      PELMETRARibbonDropDownAlignment yDropDownAlignment,
      string yToolTipTitleButton, string yToolTipTextButton, string yToolTipTitleDropDown,
         string yToolTipTextDropDown, object yTag = null)
  {
    var button = PELMETRAAddLargeButton(yName, yCaption, yImageKeyPath, yDropDownStyle,
       yToolTipTitleButton, yToolTipTextButton, yTag);
    button.DropDownAlignment = yDropDownAlignment;
    // An empty drop-down tooltip falls back to the button tooltip. A null one does not equal ""
    // and is stored as null.
    button.ToolTipTitleDropDown = (yToolTipTitleDropDown == "") ? button.ToolTipTitleButton : yToolTipTitleDropDown;
    button.ToolTipTextDropDown = (yToolTipTextDropDown == "") ? button.ToolTipTextButton : yToolTipTextDropDown;
    return button;
  }

  public PELMETRARibbonButton PELMETRAAddSmallButton(string yName, string yCaption,
      string yImageKeyPath, PELMETRARibbonDropDownStyle yDropDownStyle,
      string yToolTipTitleButton, string yToolTipTextButton, object yTag = null)
  {
    return PELMETRAAddButton(yName, yCaption, yImageKeyPath,
      PELMETRARibbonButtonStyle.SmallButton, yDropDownStyle,
      yToolTipTitleButton, yToolTipTextButton, yTag);
  }

  /// <summary>
  /// Adds a named panel of fixed width with no margin, or returns null if any control with that key
  /// already exists. The check ignores letter case.
  /// </summary>
  public PELMETRAPanel PELMETRAAddContentPanel(string yName, 
    int yWidth, Action<PELMETRAPanel> yCustomizeDelegate = null)
  {
    if (Controls.ContainsKey(yName))
    {
      return null;
    }
    var lPanel = new PELMETRAPanel();
    lPanel.Name = yName;
    lPanel.Margin = new Padding(0);
    lPanel.Width = yWidth;
    // The optional delegate runs before the panel is added, so it can set properties before layout
    // sees the panel.
    if (yCustomizeDelegate != null)
    {
      yCustomizeDelegate(lPanel);
    }
    Controls.Add(lPanel);
    return lPanel;
  }  
  #endregion Other Public Methods

  /// <summary>
  /// Convenience overload that passes an empty overflow image path.
  /// </summary>
  public PELMETRARibbonTabGroup(string yName, string yCaption, bool yShowHotSpot)
    : this(yName, yCaption, yShowHotSpot, "")
  {
  }

  public PELMETRARibbonTabGroup(string yName, string yCaption, bool yShowHotSpot, string yOverFlowImageKeyPath)
    : this()
  {
    Name = yName;
    Caption = yCaption;
    ShowHotSpot = yShowHotSpot;
    OverFlowImageKeyPath = yOverFlowImageKeyPath;
  }

  #region Private Implementation

  private string _caption = "";
  private string _toolTipCaptionTitle = "";
  private string _toolTipCaptionText = "";
  private string _toolTipHotSpotTitle = "";
  private string _toolTipHotSpotText = "";
  private string _overFlowImageKeyPath = "";
  private bool _canOverFlow = true;
  /// <summary>
  /// Defaults to auto width with no extra padding and no minimum width, which matches the
  /// parameterless ApplyButtonStyle call.
  /// </summary>
  private PELMETRARibbonButtonLayoutStyle _buttonLayout = new PELMETRARibbonButtonLayoutStyle(true, 0, 0);

  PELMETRAColorPair _captionColor = PELMETRAColorPair.Transparent;
  Color _borderColor = Color.Gainsboro;

  /// <summary>
  /// Hot-spot mouse state: Checked means left-pressed over the spot, Indeterminate means hovering,
  /// Unchecked means away. It starts as Indeterminate.
  /// </summary>
  CheckState _hotSpotMouseState = CheckState.Indeterminate;

  bool _fontAssigned;

  /// <summary>
  /// Sets up auto size and top-down flow. The hot-spot image and filter may stay null, depending on
  /// the environment.
  /// </summary>
  public PELMETRARibbonTabGroup()
  {
    InitializeComponent();
    AutoSize = true;
    FlowDirection = FlowDirection.TopDown;
    //
    if (ImageListStatifier.HasRegisteredImageListStores)
    {
      _hotSpotImage = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.MENUS.RibbonHotSpotIcon);
    }
    //
    if (CALNETEC.Common.CALNETECRunMode.Active)
    {
      toolTip.Tag = "";
      _filter = new PELMETRARibbonTabGroupFilter(this);
    }
  }

  protected override void Dispose(bool disposing)
  {
    base.Dispose(disposing);
  }

  ToolTip toolTip;
  IContainer components;

  private void InitializeComponent()
  {
    components = new System.ComponentModel.Container();
    toolTip = new System.Windows.Forms.ToolTip(components);
    SuspendLayout();
    // 
    // tabGroup
    // 
    Size = new Size(564, 86);
    ResumeLayout(false);
  }

  /// <summary>
  /// Exists only while the group is collapsed into overflow, and is set back to null on expand.
  /// </summary>
  PELMETRAOverflowRibbonButton ribOverflow;

  int _overFlowExpandedWidth;
  bool _isOverFlow;


  #region HotSpot

  Image _hotSpotImage;
  bool _showHotSpot;

  public Image GetHotSpotImage()
  {
    return _hotSpotImage;
  }

  protected override void OnPaint(PaintEventArgs e)
  {
    base.OnPaint(e);
    // Full repaint after the base panel paints. The hot-spot highlight drawn directly by
    // DrawHotSpotOrClear is replaced by the plain image here.
    RenderTabGroup(this, e.Graphics);
  }

  private void RenderTabGroup(PELMETRARibbonTabGroup yTabGroup, Graphics yGraphics)
  {
    PELMETRAGraphics.FillRectangle(yGraphics,
      yTabGroup.BackColor, yTabGroup.ClientRectangle);
    //
    // Draw right border
    //
    Point lFrom = new Point(yTabGroup.ClientRectangle.Right - 1,
      PELMETRARibbonRenderer.TAB_GROUP_PADDING_FRAME.Top + 1);
    Point lTo = new Point(yTabGroup.ClientRectangle.Right - 1,
      yTabGroup.ClientRectangle.Height - PELMETRARibbonRenderer.TAB_GROUP_PADDING_FRAME.Bottom - 1);
    //
    PELMETRAGraphics.DrawLine(yGraphics, _borderColor, lFrom, lTo);
    //
    // Draw Caption
    //
    Rectangle lCaptionRectangle = new Rectangle();
    lCaptionRectangle.X = PELMETRARibbonRenderer.TAB_GROUP_PADDING_FRAME.Left;
    // The caption strip sits above the bottom frame padding and is Padding.Bottom tall. For
    // example, a height of 86, a frame bottom of 3 and Padding.Bottom of 20 give Y = 86 - 3 - 20 =
    // 63.
    lCaptionRectangle.Y = (yTabGroup.Height - PELMETRARibbonRenderer.TAB_GROUP_PADDING_FRAME.Bottom) -
      yTabGroup.Padding.Bottom;
    lCaptionRectangle.Width = yTabGroup.Width - (
      PELMETRARibbonRenderer.TAB_GROUP_PADDING_FRAME.Left + PELMETRARibbonRenderer.TAB_GROUP_PADDING_FRAME.Right);
    lCaptionRectangle.Height = yTabGroup.Padding.Bottom;
    //
    PELMETRAGraphics.FillRectangle(yGraphics, _captionColor.BackColor, lCaptionRectangle);
    //
    TextFormatFlags lCaptionFlags =
      TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
    //
    TextRenderer.DrawText(yGraphics, yTabGroup.Caption,
      Font, lCaptionRectangle, _captionColor.ForeColor, lCaptionFlags);
    //
    // Paint HotSpot
    //
    if (yTabGroup.ShowHotSpot && !IsOverFlow && yTabGroup.GetHotSpotImage() != null)
    {
      PELMETRAGraphics.DrawImageUnscaledAligned(yGraphics,
        yTabGroup.GetHotSpotImage(), yTabGroup.GetHotSpotRectangle(),
        ContentAlignment.BottomRight);
    }
  }

  protected override void OnMouseMove(MouseEventArgs e)
  {
    base.OnMouseMove(e);
    DrawHotSpot();
    SetToolTip();
  }

  protected override void OnMouseDown(MouseEventArgs e)
  {
    base.OnMouseDown(e);
    DrawHotSpot();
  }

  protected override void OnMouseUp(MouseEventArgs e)
  {
    base.OnMouseUp(e);
    // The state comes from the last move or mouse-down, so a click counts only if the left button
    // was pressed over the spot.
    var lHotSpot = (_hotSpotMouseState == CheckState.Checked);
    //
    if (ShowHotSpot)
    {
      if (lHotSpot)
      {
        // The highlight is cleared before handlers run, so a handler that opens a dialog leaves no
        // pressed look behind.
        ClearHotSpot();
        RaiseHotSpotClicked(this,
          new PELMETRARibbonTabGroupEventArgs(this));
      }
      else
      {
        DrawHotSpot();
      }
    }
  }

  protected override void OnMouseLeave(EventArgs e)
  {
    base.OnMouseLeave(e);
    ClearHotSpot();
    SetToolTip();
  }

  /// <summary>
  /// A square as tall as the bottom padding, placed inside the frame at the bottom-right. For
  /// example, a width of 200, a height of 86, Padding.Bottom of 20 and a frame of 3 give (177, 63,
  /// 20, 20).
  /// </summary>
  public Rectangle GetHotSpotRectangle()
  {
    var lRect = new Rectangle();
    int lSize = Padding.Bottom;
    //
    lRect.X = Width - PELMETRARibbonRenderer.TAB_GROUP_PADDING_FRAME.Left - lSize;
    lRect.Y = Height - PELMETRARibbonRenderer.TAB_GROUP_PADDING_FRAME.Bottom - lSize;
    lRect.Width = lSize;
    lRect.Height = lSize;
    return lRect;
  }

  private void ClearHotSpot()
  {
    if (ShowHotSpot)
    {
      DrawHotSpotOrClear(true);
    }
  }

  private void DrawHotSpot()
  {
    if (ShowHotSpot && !IsOverFlow)
    {
      DrawHotSpotOrClear(false);
    }
  }

  /// <summary>
  /// Works out the hot-spot state from the pointer position and left button. It repaints only when
  /// that state changes or a clear is forced, then stores the new state.
  /// </summary>
  private void DrawHotSpotOrClear(bool yClear)
  {
    if (ShowHotSpot && !IsOverFlow)
    {
      Rectangle lHotSpotRectangle = GetHotSpotRectangle();
      CheckState lState = CheckState.Unchecked;
      //
      if (!yClear)
      {
        // Outside the square, or when clearing, the state stays Unchecked and the square is
        // painted in the normal back colour.
        if (lHotSpotRectangle.Contains(CurrentMousePosition))
        {
          if (MouseButtons == System.Windows.Forms.MouseButtons.Left)
          {
            lState = CheckState.Checked;
          }
          else
          {
            lState = CheckState.Indeterminate;
          }
        }
      }
      //
      if ((_hotSpotMouseState != lState) || yClear)
      {
        var mouseOver = E2KGUILayout.Current.Ribbon.Button.MouseOver;
        var mouseDown = E2KGUILayout.Current.Ribbon.Button.MouseDown;
        var normal = BackColor;
        //
        using (Graphics lGraph = Graphics.FromHwnd(Handle))
        {
          switch (lState)
          {
            case CheckState.Checked:
              PELMETRAGraphics.FillRectangle(lGraph, mouseDown.BackColor, lHotSpotRectangle);
              break;

            case CheckState.Indeterminate:
              PELMETRAGraphics.FillRectangle(lGraph, mouseOver.BackColor, lHotSpotRectangle);
              break;

            default:
              PELMETRAGraphics.FillRectangle(lGraph, normal, lHotSpotRectangle);
              break;
          }
          //
          if (_hotSpotImage != null)
          {
            PELMETRAGraphics.DrawImageUnscaledAligned(lGraph, _hotSpotImage,
              lHotSpotRectangle, ContentAlignment.BottomRight);
          }
        }
      }
      // The state is stored even when nothing was redrawn, so SetToolTip and OnMouseUp always see
      // the latest state.
      _hotSpotMouseState = lState;
    }
  }

  private Point CurrentMousePosition
  {
    get
    {
      // Reads the global cursor position at call time rather than the event's coordinates,
      // converted to client space.
      return this.PointToClient(Control.MousePosition);
    }
  }
  #endregion HotSpot

  #region ToolTip

  /// <summary>
  /// The tooltip Tag records which text is shown, so the tooltip is only reset when the pointer
  /// moves between caption and hot spot.
  /// </summary>
  private void SetToolTip()
  {
    if (_hotSpotMouseState != CheckState.Unchecked)
    {
      // Hovering or pressing over the spot shows the hot-spot text, but only when the hot spot is
      // enabled; otherwise the current text stays.
      if (ShowHotSpot && ((string)toolTip.Tag != "HOTSPOT"))
      {
        toolTip.ToolTipTitle = _toolTipHotSpotTitle;
        toolTip.SetToolTip(this, _toolTipHotSpotText);
        toolTip.Tag = "HOTSPOT";
      }
    }
    else
    {
      // Any Unchecked state shows the caption tooltip. A null Tag at design time also differs from
      // "CAPTION" and triggers the first assignment.
      if ((string)toolTip.Tag != "CAPTION")
      {
        toolTip.ToolTipTitle = _toolTipCaptionTitle;
        toolTip.SetToolTip(this, _toolTipCaptionText);
        toolTip.Tag = "CAPTION";
      }
    }
  }
  #endregion ToolTip

  #endregion Private Implementation
}
