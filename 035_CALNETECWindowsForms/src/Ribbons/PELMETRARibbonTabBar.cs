/*
 * A flow-layout panel that hosts ribbon tab groups, passes the current GUI layout set on to them
 * and manages their width. Button events from child groups arrive through the internal
 * OnPELMETRAButton… methods. They are raised again through the Events list with this bar as
 * sender. A size change first hands every group a fresh size info and then restarts a short timer.
 * When the timer fires, HandleResize collapses groups into overflow starting from the last one if
 * the bar narrowed, and expands them starting from the first one if it widened. Removing,
 * selecting and showing or hiding the tab head are delegated to the nearest PELMETRARibbonBand
 * ancestor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.Ribbons {
  public class PELMETRARibbonTabBar : FlowLayoutPanel, IE2KGUILayoutSetAwareControl {

    #region Private Delegates

    private delegate Control[] GetControlsArrayDelegate();

    #endregion

    #region Private Fields

    /// <summary>
    /// Owns the resize timer once it exists, so that disposing this container in Dispose also
    /// disposes the timer.
    /// </summary>
    protected IContainer PELMETRAComponents;
    private Timer timerResize;

    /// <summary>
    /// Each event keeps its delegates in Control.Events under one of these distinct key objects, so
    /// the three events never share a list.
    /// </summary>
    private object _eventKeyPELMETRAButtonDropDownItemClick = new object();
    private object _eventKeyPELMETRAButtonShowDropDown = new object();
    private object _eventKeyPELMETRAButtonClick = new object();

    /// <summary>
    /// Delay in milliseconds before a resize is handled. Every size change restarts this count.
    /// </summary>
    private int _resizeTimerDelay = 100;

    PELMETRARibbonTabBarClass _class;

    private string _caption = "";

    /// <summary>
    /// Stays -1 until HandleResize first runs. That first run only records the width and neither
    /// collapses nor expands any group.
    /// </summary>
    private int _lastWidthApplied = -1;
    private Common.TypedState _typedDictionary = new CALNETEC.Common.TypedState();

    private Color _backColor = SystemColors.Control;
    private Color _descriptionColor = Color.SteelBlue;
    private string _descriptionText = "";

    private string _lastAppliedGUILayoutSet = "<none>";

    #endregion

    #region Construction and Deconstruction

    /// <summary>
    /// The frame padding is 1 on each side, so GetWorkSpaceWidth subtracts 2 from Width.
    /// </summary>
    public PELMETRARibbonTabBar() {
      this.Name = "PELMETRARibbonTabBar";
      this.Padding = PELMETRARibbonRenderer.TAB_GROUP_PADDING_FRAME;
      this.Margin = new Padding(0);
      PELMETRAComponents = new System.ComponentModel.Container();
    }

    /// <summary>
    /// Chains to the default constructor first, so padding and the components container exist
    /// before the name, caption and class are set.
    /// </summary>
    public PELMETRARibbonTabBar(string yName, string yCaption, PELMETRARibbonTabBarClass yClass)
      : this() {
      this.Name = yName;
      Caption = yCaption;
      Class = yClass;
    }

    #endregion

    #region Public Events

    [Category("PELMETRARibbonTabBar")]
    public event PELMETRARibbonButtonEventHandler PELMETRAButtonClick {
      add {
        Events.AddHandler(_eventKeyPELMETRAButtonClick, value);
      }
      remove {
        Events.RemoveHandler(_eventKeyPELMETRAButtonClick, value);
      }
    }

    protected bool IsHookedPELMETRAButtonClick() {
      return Events[_eventKeyPELMETRAButtonClick] != null;
    }

    private void RaisePELMETRAButtonClick(object ySender, PELMETRARibbonButtonEventArgs yArgs) {
      PELMETRARibbonButtonEventHandler handler = Events[_eventKeyPELMETRAButtonClick] as PELMETRARibbonButtonEventHandler;
      if (handler != null) {
        handler(ySender, yArgs);
      }
    }

    [Category("PELMETRARibbonTabBar")]
    public event PELMETRARibbonButtonHandledEventHandler PELMETRAButtonShowDropDown {
      add {
        Events.AddHandler(_eventKeyPELMETRAButtonShowDropDown, value);
      }
      remove {
        Events.RemoveHandler(_eventKeyPELMETRAButtonShowDropDown, value);
      }
    }

    protected bool IsHookedPELMETRAButtonShowDropDown() {
      return Events[_eventKeyPELMETRAButtonShowDropDown] != null;
    }

    private void RaisePELMETRAButtonShowDropDown(object ySender, PELMETRARibbonButtonHandledEventArgs yArgs) {
      PELMETRARibbonButtonHandledEventHandler handler = Events[_eventKeyPELMETRAButtonShowDropDown] as PELMETRARibbonButtonHandledEventHandler;
      if (handler != null) {
        handler(ySender, yArgs);
      }
    }

    [Category("PELMETRARibbonTabBar")]
    public event PELMETRARibbonButtonMenuItemClickedEventHandler PELMETRAButtonDropDownItemClick {
      add {
        Events.AddHandler(_eventKeyPELMETRAButtonDropDownItemClick, value);
      }
      remove {
        Events.RemoveHandler(_eventKeyPELMETRAButtonDropDownItemClick, value);
      }
    }

    protected bool IsHookedPELMETRAButtonDropDownItemClick() {
      return Events[_eventKeyPELMETRAButtonDropDownItemClick] != null;
    }

    private void RaisePELMETRAButtonDropDownItemClick(object ySender, PELMETRARibbonButtonMenuItemClickedEventArgs yArgs) {
      PELMETRARibbonButtonMenuItemClickedEventHandler handler = Events[_eventKeyPELMETRAButtonDropDownItemClick] as PELMETRARibbonButtonMenuItemClickedEventHandler;
      if (handler != null) {
        handler(ySender, yArgs);
      }
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Goes through the default constructor, as the three-argument constructor does, but also docks
    /// the bar to the top.
    /// </summary>
    public static PELMETRARibbonTabBar PELMETRACreateTabBar(string yName, string yCaption, PELMETRARibbonTabBarClass yClass) {
      return new PELMETRARibbonTabBar() {
        Name = yName,
        Caption = yCaption,
        Class = yClass,
        Dock = DockStyle.Top,
      };
    }

    /// <summary>
    /// Walks up the parents until it reaches a PELMETRARibbonBand; returns null for a tab bar that
    /// is not yet inside a band.
    /// </summary>
    public static PELMETRARibbonBand PELMETRAFindParentRibbonBand(Control c) {
      // Checks the control itself before its parents, so a band passed in is returned as it is. c
      // must not be null, because a null argument reaches c.Parent.
      PELMETRARibbonBand band = c as PELMETRARibbonBand;
      if (band != null) {
        return band;
      }
      else if (c.Parent != null) {
        return PELMETRAFindParentRibbonBand(c.Parent);
      }
      else {
        return null;
      }
    }
    #endregion

    #region Public Methods

    public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType) {
      OnPELMETRAApplyGUILayoutSet(yRefreshType);
    }

    protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType) {
      // Invoke runs the same method synchronously on the UI thread with the same refresh type.
      if (InvokeRequired) {
        this.Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), new object[] { yRefreshType });
      }
      else {
        E2KGUIManager.DebugLog.AddIfActive("E2KGUILayout", "TabBar[{0}].OnPELMETRAApplyGUILayoutSet({1})", this.Name, yRefreshType.ToString());
        // Skips all work when this set name was already applied. LayoutChangedEvent forces a
        // reapply even when the name is unchanged.
        if (_lastAppliedGUILayoutSet != E2KGUILayout.CurrentSetName || 
            yRefreshType == E2KGUILayoutSetAwareType.LayoutChangedEvent) {
          // The name is recorded before the colors and children are updated, so repeated calls for
          // the same set return at the check above.
          _lastAppliedGUILayoutSet = E2KGUILayout.CurrentSetName;
          E2KGUILayoutSet.PELMETRARibbonLayoutSet layoutSet = E2KGUILayout.CurrentSet.Ribbon;

          _backColor = layoutSet.TabBar.Normal.BackColor;
          this.BackColor = _backColor;

          // Only PELMETRARibbonTabGroup children receive the layout set; other child controls keep
          // their look.
          foreach (Control ctrl in this.Controls) {
            if (ctrl as PELMETRARibbonTabGroup != null) {
              (ctrl as PELMETRARibbonTabGroup).PELMETRAApplyGUILayoutSet(yRefreshType);
            }
          }
        }
      }
    }
    #endregion

    #region Public Properties

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string DescriptionText {
      get {
        return _descriptionText;
      }
      set {
        _descriptionText = value;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color DescriptionColor {
      get {
        return _descriptionColor;
      }
      set {
        _descriptionColor = value;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public CALNETEC.Common.TypedState TypedDictionary {
      get {
        return _typedDictionary;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Control ParentControl {
      get {
        return _parentControl;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Form ParentControlAsForm {
      get {
        return _parentControl as Form;
      }
    }

    private Control _parentControl;

    /// <summary>
    /// TabHeadVisibleWhenParentFocused and ParentControlAsForm read this reference, and Dispose
    /// clears it.
    /// </summary>
    internal void AssignParentControl(Control yControl) {
      _parentControl = yControl;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRARibbonTabGroup[] TabGroups {
      get {
        // Builds a new array on each access, in Controls order. Unlike PELMETRAGetTabGroups, it
        // reads Controls without marshaling to the UI thread.
        List<PELMETRARibbonTabGroup> retVal = new List<PELMETRARibbonTabGroup>();
        foreach (Control ctrl in this.Controls) {
          if (ctrl is PELMETRARibbonTabGroup) {
            retVal.Add(ctrl as PELMETRARibbonTabGroup);
          }
        }
        return retVal.ToArray();
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRARibbonTabGroup this[string yName] {
      get {
        // Returns null when no group has that name. With duplicate names, the first group in
        // control order wins.
        return PELMETRAGetTabGroupByName(yName);
      }
    }

    #endregion

    #region Public Methods

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool TabHeadVisibleWhenParentFocused() {
      // Without a parent the result is false. The Userdefined class shows its head regardless of
      // focus; every other class shows it only while the parent or one of its children has focus.
      if (_parentControl != null) {
        if (_class == PELMETRARibbonTabBarClass.Userdefined) {
          return true;
        }
        else {
          return _parentControl.ContainsFocus;
        }
      }
      else {
        return false;
      }
    }

    #endregion

    #region Public Properties

    [Category("PELMETRARibbonTabBar")]
    [DefaultValue("")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public string Caption {
      get {
        return _caption;
      }
      set {
        _caption = value;
      }
    }

    [Category("PELMETRARibbonTabBar")]
    [DefaultValue(PELMETRARibbonTabBarClass.Start)]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public PELMETRARibbonTabBarClass Class {
      get {
        return _class;
      }
      set {
        _class = value;
      }
    }

    #endregion

    #region Public Functions

    public PELMETRARibbonTabGroup PELMETRAAddRibbonTabGroup(string yName, string yCaption, bool yShowHotSpot) {
      // Uses an empty string as the overflow image key path.
      return PELMETRAAddRibbonTabGroup(yName, yCaption, yShowHotSpot, "");
    }

    public PELMETRARibbonTabGroup PELMETRAAddRibbonTabGroup(string yName, string yCaption, bool yShowHotSpot, string yOverFlowImageKeyPath) {
      PELMETRARibbonTabGroup panel = new PELMETRARibbonTabGroup(yName, yCaption, yShowHotSpot, yOverFlowImageKeyPath);
      return PELMETRAAddRibbonTabGroup(panel);
    }

    public PELMETRARibbonTabGroup PELMETRAAddRibbonTabGroup(PELMETRARibbonTabGroup yPanel) {
      // FlowLayoutPanel places a newly added group after the existing ones. From then on it takes
      // part in TabGroups, layout-set updates and resize handling.
      this.Controls.Add(yPanel);
      return yPanel;
    }

    public PELMETRARibbonTabGroup PELMETRAGetTabGroupByName(string yName) {
      foreach (PELMETRARibbonTabGroup group in TabGroups) {
        if (group.Name == yName) {
          return group;
        }
      }
      return null;
    }

    public void PELMETRASingleSelectButton(string yName) {
      // Passes the same name to every group; each group decides on its own which of its buttons to
      // select.
      foreach (PELMETRARibbonTabGroup group in TabGroups) {
        group.PELMETRASingleSelectButton(yName);
      }
    }

    public void PELMETRARemoveTabBar(bool yDisposeAfterwards) {
      // Does nothing while the bar is not inside a band.
      PELMETRARibbonBand band = PELMETRAFindParentRibbonBand(this);
      if (band != null) {
        band.PELMETRARemoveRibbonTabBar(this, yDisposeAfterwards);
      }
    }

    public void PELMETRASelectTabBar() {
      PELMETRARibbonBand band = PELMETRAFindParentRibbonBand(this);
      if (band != null) {
        band.PELMETRASelectRibbonTabBar(this.Name);
      }
    }


    public void PELMETRAShowTabHead() {
      PELMETRARibbonBand band = PELMETRAFindParentRibbonBand(this);
      if (band != null) {
        PELMETRARibbonTabHeadLabel head = band.PELMETRAGetTabHead(this.Name);
        if (head != null) {
          // Showing can still leave the head hidden when TabHeadVisibleWhenParentFocused returns
          // false, for example when a non-Userdefined bar's parent lacks focus.
          head.Visible = TabHeadVisibleWhenParentFocused();
        }
      }
    }

    public void PELMETRAHideTabHead() {
      PELMETRARibbonBand band = PELMETRAFindParentRibbonBand(this);
      if (band != null) {
        PELMETRARibbonTabHeadLabel head = band.PELMETRAGetTabHead(this.Name);
        if (head != null) {
          head.Visible = false;
        }
      }
    }

    private Control[] GetControlsArray() {
      if (this.InvokeRequired) {
        // When called from another thread, the copy is taken on the UI thread. The returned
        // snapshot can be iterated while Controls changes.
        return this.Invoke(new GetControlsArrayDelegate(GetControlsArray)) as Control[];
      }
      List<Control> list = new List<Control>();
      foreach (Control ctrl in this.Controls) {
        list.Add(ctrl);
      }
      return list.ToArray();
    }

    public PELMETRARibbonTabGroup[] PELMETRAGetTabGroups() {
      List<PELMETRARibbonTabGroup> list = new List<PELMETRARibbonTabGroup>();
      foreach (Control ctrl in GetControlsArray()) {
        PELMETRARibbonTabGroup group = ctrl as PELMETRARibbonTabGroup;
        if (group != null) {
          list.Add(group);
        }
      }
      return list.ToArray();
    }

    public int TabGroupsCount {
      get {
        return PELMETRAGetTabGroups().Length;
      }
    }

    public PELMETRARibbonTabGroup PELMETRAFirstTabGroup() {
      // Returns null when the bar has no tab group.
      PELMETRARibbonTabGroup[] groups = PELMETRAGetTabGroups();
      if (groups.Length != 0) {
        return groups[0];
      }
      else {
        return null;
      }
    }

    public PELMETRARibbonTabGroup PELMETRALastTabGroup() {
      PELMETRARibbonTabGroup[] groups = PELMETRAGetTabGroups();
      if (groups.Length != 0) {
        return groups[groups.Length - 1];
      }
      else {
        return null;
      }
    }

    public bool ContainsMouse() {
      // Control.MousePosition is in screen coordinates, so it is converted to client coordinates
      // before the containment test.
      return ClientRectangle.Contains(PointToClient(Control.MousePosition));
    }

    public bool SelectOnCreation() {
      // Only the Start and Tools classes are selected on creation.
      return _class == PELMETRARibbonTabBarClass.Start || _class == PELMETRARibbonTabBarClass.Tools;
    }
    #endregion

    #region Internal Methods (for children)

    /// <summary>
    /// Child groups call these three methods to bubble button events up. The sender becomes this
    /// tab bar, and the button travels in the args.
    /// </summary>
    internal protected virtual void OnPELMETRAButtonClick(PELMETRARibbonButtonEventArgs e) {
      RaisePELMETRAButtonClick(this, e);
    }

    internal protected void OnPELMETRAButtonShowDropDown(PELMETRARibbonButtonHandledEventArgs e) {
      RaisePELMETRAButtonShowDropDown(this, e);
    }

    internal protected void OnPELMETRAButtonDropDownItemClick(PELMETRARibbonButtonMenuItemClickedEventArgs e) {
      RaisePELMETRAButtonDropDownItemClick(this, e);
    }
    #endregion

    #region Private Methods

    private void StartResizeTimer() {
      if (this.InvokeRequired) {
        this.Invoke(new MethodInvoker(StartResizeTimer));
      }
      else {
        // The timer is created on first use, and its Tick handler is attached only once.
        if (timerResize == null) {
          // The timer is created on first use and added to PELMETRAComponents, so it is disposed
          // together with this bar.
          timerResize = new Timer(PELMETRAComponents);
          timerResize.Tick += timerResize_Tick;
        }
        // Stopping and restarting on every call debounces resizing. Only a change followed by 100
        // ms without another change leads to a tick.
        timerResize.Stop();
        timerResize.Interval = _resizeTimerDelay;
        timerResize.Start();
      }
    }

    private void timerResize_Tick(object sender, EventArgs e) {
      // Stopping first makes each burst of size changes produce a single HandleResize.
      StopResizeTimer();
      HandleResize();
    }

    private void HandleResize() {
      // Collapsing and expanding are compared against the width from the previous run, so the
      // first run only records the width.
      if (_lastWidthApplied != -1) {
        List<PELMETRARibbonTabGroup> list = new List<PELMETRARibbonTabGroup>(PELMETRAGetTabGroups());
        if (this.Width < _lastWidthApplied) {
          // When narrowing, the order is reversed so the last group collapses first. Used width is
          // checked again before each group, so collapsing stops once everything fits. Example:
          // Width 600 gives a workspace of 598 and a threshold of 594. If the groups use 650, the
          // last group collapses; if that brings the total to 580, the earlier groups stay
          // expanded.
          list.Reverse();
          foreach (PELMETRARibbonTabGroup group in list) {
            if (GetCurrentUsedWidth() > GetWorkSpaceWidth() - 4) {
              group.PELMETRAShowOverFlowAndCollapse();
            }
          }
        }
        else if (this.Width > _lastWidthApplied) {
          foreach (PELMETRARibbonTabGroup group in list) {
            // When widening, groups are checked in order, and an overflowed group expands only if
            // the space left by the other groups exceeds its expanded width. Example: a workspace
            // of 798 with 500 used elsewhere leaves 298, so a group needing 250 expands.
            if (group.IsOverFlow && GetWorkSpaceWidth() - GetCurrentUsedWidthExcept(group) > group.OverFlowExpandedWidth) {
              group.PELMETRAHideOverFlowAndExpand();
            }
          }
        }
      }
      // Repaints on any width change so the description text is placed again for the new width.
      if (_lastWidthApplied != this.Width) {
        this.Invalidate();
      }
      _lastWidthApplied = this.Width;
    }

    private void StopResizeTimer() {
      if (this.InvokeRequired) {
        this.Invoke(new MethodInvoker(StopResizeTimer));
      }
      else {
        if (timerResize != null) {
          timerResize.Stop();
        }
      }
    }
    #endregion

    #region Override

    protected override void Dispose(bool disposing) {
      // The parent reference and the typed state are released even when disposing is false. The
      // components, and with them the timer, are disposed only when disposing is true.
      _parentControl = null;

      if (_typedDictionary != null) {
        _typedDictionary.Dispose();
      }
      _typedDictionary = null;

      if (disposing && PELMETRAComponents != null) {
        PELMETRAComponents.Dispose();
      }
      base.Dispose(disposing);
    }

    protected override void OnClick(EventArgs e) {
      base.OnClick(e);
      this.Invalidate();
    }

    protected override void OnSizeChanged(EventArgs e) {
      base.OnSizeChanged(e);

      // Before the handle exists, size changes neither notify groups nor start the timer. The
      // group list is copied before the loop.
      if (this.IsHandleCreated) {
        E2KGUIManager.DebugLog.AddIfActive("PELMETRARibbons", "TabBar[{0}].OnSizeChanged({1})", this.Name, this.ClientRectangle);

        foreach (PELMETRARibbonTabGroup group in new List<PELMETRARibbonTabGroup>(PELMETRAGetTabGroups())) {
          // Each group receives its own size info, computed from this bar's font.
          group.PELMETRAHandleTabBarSizeChanged(new PELMETRARibbonSizeInfo(this.Font));
        }

        StartResizeTimer();
      }
    }

    private int GetCurrentUsedWidth() {
      int retVal = 0;
      foreach (PELMETRARibbonTabGroup group in this.PELMETRAGetTabGroups()) {
        // Sums each group's width plus its left and right margins. The bar's own padding is not
        // included.
        retVal += group.Width + group.Margin.Left + group.Margin.Right;
      }
      return retVal;
    }

    private int GetCurrentUsedWidthExcept(PELMETRARibbonTabGroup yTabGroup) {
      int retVal = 0;
      foreach (PELMETRARibbonTabGroup group in this.PELMETRAGetTabGroups()) {
        if (group != yTabGroup) {
          retVal += group.Width + group.Margin.Left + group.Margin.Right;
        }
      }
      return retVal;

    }

    private int GetWorkSpaceWidth() {
      // The width left for groups after subtracting the bar's horizontal padding.
      return this.Width - this.Padding.Left - this.Padding.Right;
    }

    protected override void OnPaintBackground(PaintEventArgs e) {
      base.OnPaintBackground(e);

      E2KGUIManager.DebugLog.AddIfActive("PELMETRARibbons", "TabBar[{0}].OnPaintBackground({1} {2})", this.Name, e.ClipRectangle, this.ClientRectangle);

      // Draws only when the ribbon setting is on and the text is not empty. It uses a 16-point
      // bold font of the bar's font family, right-aligned 20 px from the right edge. Example: with
      // a right edge at 800 and a text width of 200, startX is 580, and the text is drawn only if
      // the groups use less than 580.
      if (E2KGUIManager.GUISettings.Ribbons.ShowTabDescriptions && DescriptionText != "") {
        using (Font headFont = new Font(this.Font.Name, 16, FontStyle.Bold)) {
          int width = TextRenderer.MeasureText(this.DescriptionText, headFont).Width;
          int startX = this.ClientRectangle.Right - width - 20;
          if (startX > this.GetCurrentUsedWidth()) {
            Rectangle descRect = new Rectangle(startX, 0, width, this.ClientRectangle.Height);
            TextRenderer.DrawText(e.Graphics, this.DescriptionText, headFont, descRect, this.DescriptionColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
          }
        }
      }
    }

    #endregion

  }

  /// <summary>
  /// Carries the ribbon button that caused a click event.
  /// </summary>
  [Serializable]
  public class PELMETRARibbonButtonEventArgs : EventArgs {
    private PELMETRARibbonButton _button;

    public PELMETRARibbonButtonEventArgs(PELMETRARibbonButton yButton) : base() {
      _button = yButton;
    }

    public PELMETRARibbonButton Button {
      get {
        return _button;
      }
    }
  }

  [Serializable]
  public class PELMETRARibbonButtonHandledEventArgs : HandledEventArgs {
    private PELMETRARibbonButton _button;

    public PELMETRARibbonButtonHandledEventArgs(PELMETRARibbonButton yButton) : base() {
      _button = yButton;
    }

    public PELMETRARibbonButton Button {
      get {
        return _button;
      }
    }
  }

  [Serializable]
  public class PELMETRARibbonButtonMenuItemClickedEventArgs : PELMETRAContextMenuItemClickedEventArgs {
    private PELMETRARibbonButton _button;

    public PELMETRARibbonButtonMenuItemClickedEventArgs(PELMETRARibbonButton yButton, PELMETRAContextMenuStrip yContextMenu, PELMETRAMenuItem yClickedItem, MouseButtons yMouseButtons)
      : base(yContextMenu, yClickedItem, yMouseButtons, null) {
      _button = yButton;
    }
    
    public PELMETRARibbonButton Button {
      get {
        return _button;
      }
    }
  }

  /// <summary>
  /// Carries the tab bar that an event refers to.
  /// </summary>
  [Serializable]
  public class PELMETRARibbonTabBarEventArgs : EventArgs {
    private PELMETRARibbonTabBar _tabBar;
    public PELMETRARibbonTabBarEventArgs(PELMETRARibbonTabBar yTabBar)
      : base() {
      _tabBar = yTabBar;
    }

    public PELMETRARibbonTabBar TabBar {
      get {
        return _tabBar;
      }
    }
  }

}
