/*
 * Implements a collapsible side bar that stacks group panels inside panelContent. When expanded,
 * the groups are shown with their headers; when collapsed, they are reduced to a rotating label
 * strip, and clicking a label opens that group in an overlay host. Group panels come from
 * tool-window controls, from E2KGUIManager.ToolWindows for the two system bars, or from
 * subscribers to PELMETRAGetSideBarGroupControl for any other bar. Add, move, expand and remove
 * run inside _layoutStack sections. _uiLayout sections switch off the auto-grouping reactions of
 * the state handlers while settings are being applied. Group order, states and widths are
 * persisted through a settings holder that only exists after the handle is created inside a form,
 * and calls from other threads are marshalled to the UI thread with Invoke.
 */
namespace CALNETEC.Windows.Forms.SideBars
{
  using System;
  using System.Windows.Forms;
  using System.ComponentModel;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Data;

  using CALNETEC.Common;
  using CALNETEC.Common.Exceptions;
  using CALNETEC.Windows.Forms;
  using CALNETEC.Windows.Forms.ToolWindows;  
  using CALNETEC.Windows.Forms.Images;
  using CALNETEC.Windows.Forms.Collapsibles;
  using CALNETEC.Windows.Forms.Splitters;
  using CALNETEC.Windows.Forms.Labels;
  using CALNETEC.Windows.Forms.Settings;
  using CALNETEC.Windows.Forms.Panels;
  using CALNETEC.Windows.Forms.Controls;
  using CALNETEC.Windows.Forms.Notifications;
  using CALNETEC.Windows.Forms.Dialogs;


  /// <summary>
  /// Handlers hand a group panel back to the bar by assigning GroupPanel on the args. If no handler
  /// sets it, GroupPanel stays null and the caller adds no group.
  /// </summary>
  public delegate void PELMETRASideBarGroupEventHandler(Object ySender, PELMETRASideBarGroupEventArgs yArgs);


  /// <summary>
  /// PELMETRASideBar
  /// </summary>
  public class PELMETRASideBar : E2KHCollapsibleSideBarPanel, IE2KGUILayoutSetAwareControl
  {
    /// <summary>
    /// IsSystemSideBar compares the control Name with these two values. A bar with either name uses
    /// the global tool-window collection as its group definitions and builds its own group panels
    /// instead of raising the event.
    /// </summary>
    public const String NAME_SIDEBAR_SYSTEM_LEFT = "SideBarSystemLeft";
    public const String NAME_SIDEBAR_SYSTEM_RIGHT = "SideBarSystemRight";

    /// <summary>
    /// Private identity key for the event in the Component.Events list. Each instance has its own
    /// object, so handlers of different bars never mix.
    /// </summary>
    private Object _eventKeyPELMETRAGetSideBarGroupControl = new Object();

    /// <summary>
    /// Stays null until EnsureSettingsHolder runs in OnHandleCreated with a containing form. The
    /// Settings property and WriteToSettingsStore dereference it, so settings calls made earlier
    /// fail unless they check for null first.
    /// </summary>
    private PELMETRASettingsHolderObject _settingsHolder;
    private PELMETRASideBarContextMenu ctxMenu;
    /// <summary>
    /// Created only in OnHandleCreated, so it is null before the handle exists.
    /// HandlePanelStateChanged and OnPELMETRAApplyGUILayoutSet test for null for that reason.
    /// </summary>
    private PELMETRASideBarGroupLabelStrip lsCollapsed;
    private System.Windows.Forms.Panel panelContent;
    private PELMETRALayoutStack _layoutStack;
    private PELMETRABlinkProvider blinkProvider;
    private IContainer components;
    /// <summary>
    /// The overlay that shows a single group while the bar is collapsed. At most one exists at a
    /// time: OpenGroupHost closes the previous one, and _groupHost_HandleDestroyed clears the field
    /// when the host goes away on its own.
    /// </summary>
    private PELMETRASideBarToolWindowGroupHost _groupHost;
    private Boolean _useAutoGrouping;
    private Boolean _suppressContextMenu;
    /// <summary>
    /// Disabled while a PushPopSection is open. Handlers that check _uiLayout.Enabled then skip
    /// their auto-grouping work, such as expanding or collapsing sibling groups.
    /// </summary>
    private StatusStack _uiLayout = new StatusStack();
    /// <summary>
    /// Placeholder until InitializeSideBar replaces it with a collection named after this bar.
    /// System bars never read it, because GroupDefinitions returns the global collection for them.
    /// </summary>
    private PELMETRAToolWindowDefinitionCollection _groupDefinitions = new PELMETRAToolWindowDefinitionCollection("");
    private Boolean _notificationAlwaysBlink = true;
    /// <summary>
    /// Name of the layout set applied most recently. It is compared with
    /// E2KGUILayout.CurrentSetName so that repeated apply calls for an unchanged set do no work.
    /// </summary>
    private String _lastAppliedGUILayoutSet = "";
    /// <summary>
    /// Size seen at the previous OnSizeChanged. Groups are only refitted when the height differs
    /// from this value.
    /// </summary>
    private Size _lastSize = Size.Empty;


    #region Events

    /// <summary>
    /// Der PELMETRAGetSideBarGroupControl-Event tritt auf wenn die SideBar die Sidebargroup-Panel mit ihrem Content anzeigen möchte aber kein Panel gefunden hat was angezeigt werden könnte.
    /// </summary>
    [Category("PELMETRASideBar")]
    public event PELMETRASideBarGroupEventHandler PELMETRAGetSideBarGroupControl
    {
      add
      {
        // Handlers are kept in the inherited Events list under the private key rather than in a
        // delegate field. Several subscribers combine into one multicast delegate.
        Events.AddHandler(_eventKeyPELMETRAGetSideBarGroupControl, value);
      }
      remove
      {
        Events.RemoveHandler(_eventKeyPELMETRAGetSideBarGroupControl, value);
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    protected Boolean IsHookedPELMETRAGetSideBarGroupControl()
    {
      // True when at least one handler is attached. OnPELMETRAGetSideBarGroupControl can only
      // obtain panels for non-system bars in that case.
      return (Events[_eventKeyPELMETRAGetSideBarGroupControl] != null);
    }


    private void RaisePELMETRAGetSideBarGroupControl(Object ySender, PELMETRASideBarGroupEventArgs yArgs)
    {
      // The stored delegate is read back and cast. With no subscriber the cast yields null and
      // nothing is called, which leaves yArgs.GroupPanel untouched.
      PELMETRASideBarGroupEventHandler handler = Events[_eventKeyPELMETRAGetSideBarGroupControl] as PELMETRASideBarGroupEventHandler;
      if (handler != null) handler(ySender, yArgs);
    }


    #endregion


    /// <summary>
    /// 
    /// </summary>
    /// <param name="c"></param>
    /// <returns></returns>
    public static PELMETRASideBar FindSideBar(Control c)
    {
      // Walks up the Parent chain recursively and returns the first ancestor, or c itself, that is
      // a PELMETRASideBar. It returns null once a control without a parent is reached. c itself
      // must not be null.
      PELMETRASideBar obj = c as PELMETRASideBar;
      if (obj!= null) {return obj;}
      if (c.Parent != null) {return FindSideBar(c.Parent);}
      return null;
    }


    #region Methoden: IE2KGUILayoutSetAwareControl für GUI-Updates

    // Extern: für E2KGUIMamanger.PELMETRAApplyGUILayoutSet
    /// <summary>
    /// 
    /// </summary>
    /// <param name="yRefreshType"></param>
    public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
    {
      OnPELMETRAApplyGUILayoutSet(yRefreshType);
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yRefreshType"></param>
    protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
    {
      // Layout updates may arrive from another thread through E2KGUIManager. In that case the same
      // method is re-invoked synchronously on the UI thread with the same refresh type.
      if (InvokeRequired)
      {
        Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), yRefreshType);
      }
      else
      {
        // Work is skipped when the current set has already been applied. The exception is a
        // LayoutChangedEvent refresh, which always reapplies because the set's colors may have
        // changed under the same name.
        if (_lastAppliedGUILayoutSet != E2KGUILayout.CurrentSetName || yRefreshType == E2KGUILayoutSetAwareType.LayoutChangedEvent)
        {
          _lastAppliedGUILayoutSet = E2KGUILayout.CurrentSetName;

          // All colors below come from the side-bar part of the current set: the expanded strip
          // panel, the content area and the header caption.
          PELMETRASideBarLayoutSet layoutSet = E2KGUILayout.CurrentSet.SideBars;

          // das eigene Backcolor auf das gleiche Backcolor wie der Header setzen
          BackColor = layoutSet.StripExpanded.Panel.Normal.BackColor;
          BorderColor = layoutSet.StripExpanded.Panel.Borders;

          // ... panelContent !!!
          panelContent.BackColor = layoutSet.StripExpanded.Content.Normal.BackColor;

          if (LabelCaption != null) { LabelCaption.PELMETRAApplyColorSet(layoutSet.StripExpanded.Header.LabelCaption); }
          // The collapsed strip gets the refresh type passed on, so it applies its own part of the
          // layout set.
          if (lsCollapsed != null) { LabelStripCollapsed.PELMETRAApplyGUILayoutSet(yRefreshType); }

          // ... und alle Childs durch Durchreichung behandeln
          foreach (PELMETRASideBarGroupPanel child in panelContent.Controls)
          {
            // The enclosing foreach casts every child of panelContent to
            // PELMETRASideBarGroupPanel, so panelContent must hold only group panels. Each group
            // receives the same refresh type that reached the bar.
            child.PELMETRAApplyGUILayoutSet(yRefreshType);
          }
          Invalidate();
        }
      }
    }

    #endregion


    /// <summary>
    /// Zugriff auf GroupDefinitions
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRAToolWindowDefinitionCollection GroupDefinitions
    {
      get
      {
        // System bars share E2KGUIManager.ToolWindows.Collection, so state changes made through
        // GroupDefinitions in ControlAdded and ControlRemoved are visible to the whole
        // application. For those bars the value given to the setter is stored but never returned.
        if (IsSystemSideBar)
        {
          return E2KGUIManager.ToolWindows.Collection;
        } else
        {
          return _groupDefinitions;
        }
      }
      set
      {
        _groupDefinitions = value;
      }
    }


    /// <summary>
    /// 
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Boolean IsSystemSideBar
    {
      get
      {
        // Membership is decided purely by the control Name. Renaming a bar to or from one of the
        // two constants switches where definitions and group panels come from.
        return (Name == NAME_SIDEBAR_SYSTEM_LEFT || Name == NAME_SIDEBAR_SYSTEM_RIGHT);
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    internal void OnPELMETRAGetSideBarGroupControl(PELMETRASideBarGroupEventArgs e)
    {
      // System bars build their group panel themselves from E2KGUIManager.ToolWindows. Other bars
      // depend on a subscriber to PELMETRAGetSideBarGroupControl. If there is none, e.GroupPanel
      // stays null and no group is added.
      if (IsSystemSideBar)
      {
        // GroupPanel aus E2KGUIManager.ToolWindows anfordern!
        PELMETRAToolWindowBaseControl ctrl = E2KGUIManager.ToolWindows.PELMETRAGetToolWindowControlByClassName(e.ClassName);

        // A class name that the tool-window manager does not know yields null. e.GroupPanel then
        // stays null and the caller adds nothing.
        if (ctrl != null)
        {
          // The new panel wraps the tool-window control with header text aligned middle-left. Its
          // two Boolean flags are both false, the same as in PELMETRAAddGroupByControl.
          e.GroupPanel = new PELMETRASideBarGroupPanel(ctrl, false, false, System.Drawing.ContentAlignment.MiddleLeft);
        }
      }
      else
      {
        // Non-system bars pass the request on to subscribers, with this bar as sender.
        RaisePELMETRAGetSideBarGroupControl(this, e);
      }
    }


    #region SideBarGroup-Zugriff

    /// <summary>
    /// Zugriff auf PELMETRAGetGroup()!
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRASideBarGroupPanel this[String yName]
    {
      get
      {
        // Looks up a group by its Name. It returns null when no group matches, and every caller
        // below checks for that.
        return PELMETRAGetGroup(yName);
      }
    }

    
    /// <summary>
    /// 
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRASideBarGroupPanel[] Groups
    {
      get
      {
        // Returns a fresh array in display order, which is the reverse of panelContent's child
        // order. Adding or removing groups afterwards does not change an array already returned.
        return GetGroups(true);
      }
    }


    /// <summary>
    /// 
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Int32 GroupCount
    {
      get
      {
        // Only counts, so the cheaper non-reversed list is used. The length is the same either
        // way.
        return GetGroups(false).Length;
      }
    }


    /// <summary>
    /// 
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRASideBarGroupPanel FirstGroup
    {
      get
      {
        // The first entry of the reversed list, which is the control with the highest child index.
        // An empty bar yields null rather than throwing.
        PELMETRASideBarGroupPanel[] groups = GetGroups(true);

        if (groups.Length > 0)
        {
          return groups[0];
        }

        return null;
      }
    }


    /// <summary>
    /// 
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRASideBarGroupPanel LastGroup
    {
      get
      {
        // The group added most recently by PELMETRAAddGroup ends up here, because that method
        // moves new groups to child index 0, which is the last position of the reversed list.
        PELMETRASideBarGroupPanel[] groups = GetGroups(true);

        if (groups.Length > 0)
        {
          return groups[groups.Length - 1];
        }

        return null;
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yName"></param>
    public void PELMETRAExpandGroup(String yName)
    {
      // An unknown name is ignored silently. No group changes state and nothing is reported.
      PELMETRASideBarGroupPanel grp = this[yName];

      if (grp != null)
      {
        PELMETRAExpandGroup(grp);
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yGroup"></param>
    public void PELMETRAExpandGroup(PELMETRASideBarGroupPanel yGroup)
    {
      // The whole change runs in one layout section, so the collapses and the final expand are
      // laid out together instead of one at a time.
      using (_layoutStack.PushPopSection())
      {
        // Only with auto grouping on are the other groups collapsed; yGroup is expanded either way.
        if (UseAutoGrouping)
        {
          // Collapsing the siblings inside a _uiLayout section keeps group_PanelStateChanged and
          // similar handlers from reacting to each of these intermediate state changes.
          using (_uiLayout.PushPopSection())
          {
            foreach (PELMETRASideBarGroupPanel grp in GetGroups(false))
            {
              if (grp != yGroup)
              {
                grp.PELMETRAShowPanel(PELMETRACollapsibleState.Collapsed);
              }
            }
          }
        }

        // This runs after the _uiLayout section has been popped, so handlers that check
        // _uiLayout.Enabled react to this expand. For example, group_PanelStateChanged sizes the
        // group to the remaining height.
        yGroup.PELMETRAShowPanel(PELMETRACollapsibleState.Expanded);
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yName"></param>
    public void PELMETRACollapseGroup(String yName)
    {
      PELMETRASideBarGroupPanel grp = this[yName];

      if (grp != null)
      {
        PELMETRACollapseGroup(grp);
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yGroup"></param>
    public void PELMETRACollapseGroup(PELMETRASideBarGroupPanel yGroup)
    {
      // Collapsing touches only this group. Even with auto grouping on, no other group is expanded
      // in its place here.
      using (_layoutStack.PushPopSection())
      {
        yGroup.PELMETRAShowPanel(PELMETRACollapsibleState.Collapsed);
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yControl"></param>
    /// <param name="yHandleRefresh"></param>
    /// <returns></returns>
    public PELMETRASideBarGroupPanel PELMETRAAddGroupByControl(PELMETRAToolWindowBaseControl yControl, Boolean yHandleRefresh = false)
    {
      // yControl must carry a ToolWindowDefinition. Its ClassName is the key under which the
      // group's settings are found or created.
      PELMETRAToolWindowDefinition def = yControl.ToolWindowDefinition;
      PELMETRASideBarGroupPanel res = null;
      // EnsureSettings returns the existing entry or creates one. Settings requires the settings
      // holder, so this method needs the handle to have been created inside a form.
      PELMETRASideBarGroupSettings settings = Settings.EnsureSettings(def.ClassName);

      // Width precedence: the stored ExpandedWidth wins; otherwise the definition's
      // PreferredSize.Width is used. For example, stored 0 and preferred 250 gives 250, while
      // stored 180 keeps 180 whatever the definition says.
      if (settings.ExpandedWidth == 0)
      {
        // wenn das neue Fenster keine Breite hat, diejenige aus der PELMETRAToolWindowDefinition nehmen;
        // ist die auch 0, bekommt die neue Gruppe die Panelbreite der PELMETRASideBar zugewiesen
        if (def.PreferredSize.Width != 0)
        {
          settings.ExpandedWidth = def.PreferredSize.Width;
        }
      }

      // The panel is built directly around the given control, so the
      // PELMETRAGetSideBarGroupControl event is not involved on this path.
      res = new PELMETRASideBarGroupPanel(yControl, false, false, System.Drawing.ContentAlignment.MiddleLeft);
      // Settings are applied before the panel is added, so its initial expanded or collapsed state
      // and width are in place when ControlAdded hooks its events.
      res.ReadFromSettings(settings);
      PELMETRAAddGroup(res);

      // A group restored as expanded goes through PELMETRAExpandGroup, so with auto grouping on
      // every other group is collapsed.
      if (res != null && res.IsExpanded)
      {
        PELMETRAExpandGroup(res);
      }

      // With yHandleRefresh set, the strip or header is rebuilt, the bar settings are saved and
      // the group states are reapplied. Callers that add several groups can pass false and refresh
      // once at the end.
      if (yHandleRefresh)
      {
        HandlePanelStateChanged();
        WriteSideBarSettings();
        ReApplyGroupSettings();
      }

      return res;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yDefinition"></param>
    /// <param name="yHandleRefresh"></param>
    /// <returns></returns>
    public PELMETRASideBarGroupPanel PELMETRAAddGroupByDefinition(PELMETRAToolWindowDefinition yDefinition, Boolean yHandleRefresh = false)
    {
      PELMETRASideBarGroupPanel res = null;
      // Settings are keyed by the definition's ClassName, and the event args below are created
      // with that settings entry's Name.
      PELMETRASideBarGroupSettings settings = Settings.EnsureSettings(yDefinition.ClassName);
      PELMETRASideBarGroupEventArgs e;

      if (settings.ExpandedWidth == 0)
      {
        // wenn das neue Fenster keine Breite hat, diejenige aus der PELMETRAToolWindowDefinition nehmen;
        // ist die auch 0, bekommt die neue Gruppe die Panelbreite der PELMETRASideBar zugewiesen
        if (yDefinition.PreferredSize.Width != 0)
        {
          settings.ExpandedWidth = yDefinition.PreferredSize.Width;
        }
      }

      // The args carry only the name. The panel itself has to come from the tool-window manager
      // for system bars or from a subscriber for other bars.
      e = new PELMETRASideBarGroupEventArgs(settings.Name);
      OnPELMETRAGetSideBarGroupControl(e);

      // Without a panel nothing is added and res stays null. The expand step is then skipped, but
      // a requested refresh still runs.
      if (e.GroupPanel != null)
      {
        e.GroupPanel.ReadFromSettings(settings);
        res = PELMETRAAddGroup(e.GroupPanel);
      }

      if (res != null && res.IsExpanded)
      {
        PELMETRAExpandGroup(res);
      }

      if (yHandleRefresh)
      {
        HandlePanelStateChanged();
        WriteSideBarSettings();
        ReApplyGroupSettings();
      }

      return res;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yGroup"></param>
    public PELMETRASideBarGroupPanel PELMETRAAddGroup(PELMETRASideBarGroupPanel yGroup)
    {
      // The layout set is applied with BeforeAddToControl before Controls.Add, so the group
      // arrives already styled. Controls.Add also raises panelContent_ControlAdded, which wires up
      // the group's events.
      using (_layoutStack.PushPopSection())
      {
        // Das Child-Panel soll die aktuell gewünschte LayoutSet-Konfiguration mitbekommen, bevor es in diesen Container-Control kommt
        yGroup.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.BeforeAddToControl);
        panelContent.Controls.Add(yGroup);
        // Controls.Add appends at the highest index, and this moves the group to index 0 instead.
        // Example: children [C,B,A] display as A,B,C; after adding D the children are [D,C,B,A],
        // which display as A,B,C,D, so the new group appears last.
        panelContent.Controls.SetChildIndex(yGroup, 0);
        // PELMETRAEndInit is called only after the group is a child of panelContent and placed at
        // its final index.
        yGroup.PELMETRAEndInit();
      }

      return yGroup;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yBeforeGroup"></param>
    /// <param name="yGroup"></param>
    /// <returns></returns>
    public PELMETRASideBarGroupPanel PELMETRAInsertGroup(PELMETRASideBarGroupPanel yBeforeGroup, PELMETRASideBarGroupPanel yGroup)
    {
      using (_layoutStack.PushPopSection())
      {
        // Das Child-Panel soll die aktuell gewünschte LayoutSet-Konfiguration mitbekommen, bevor es in diesen Container-Control kommt
        yGroup.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.BeforeAddToControl);
        // The index is taken before the add. Example: children [D,C,B,A] with yBeforeGroup B at
        // index 2 gives idx 3. The add appends X at index 4, and SetChildIndex moves it to 3,
        // giving [D,C,B,X,A]. That displays as A,X,B,C,D, with X directly before B.
        Int32 idx = panelContent.Controls.GetChildIndex(yBeforeGroup) + 1;
        panelContent.Controls.Add(yGroup);
        panelContent.Controls.SetChildIndex(yGroup, idx);
        yGroup.PELMETRAEndInit();
      }

      return yGroup;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yName"></param>
    /// <returns></returns>
    public Boolean PELMETRAContainsGroup(String yName)
    {
      // Linear search over a fresh display-order array, comparing names case-sensitively with ==.
      // If two groups share a name, only the first in display order is found.
      foreach (PELMETRASideBarGroupPanel grp in Groups)
      {
        if (grp.Name == yName) return true;
      }

      return false;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yName"></param>
    /// <returns></returns>
    public PELMETRASideBarGroupPanel PELMETRAGetGroup(String yName)
    {
      foreach (PELMETRASideBarGroupPanel grp in Groups)
      {
        if (grp.Name == yName) return grp;
      }

      return null;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yName"></param>
    /// <returns></returns>
    public Boolean PELMETRAMoveGroupUp(String yName)
    {
      // The group is looked up again inside the call. The outcome is the same as passing grp, and
      // a missing name returns false without touching settings.
      Boolean res = false;
      PELMETRASideBarGroupPanel grp = PELMETRAGetGroup(yName);

      if (grp != null)
      {
        res = PELMETRAMoveGroupUp(PELMETRAGetGroup(yName));
      }

      return res;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yGroup"></param>
    /// <returns></returns>
    public Boolean PELMETRAMoveGroupUp(PELMETRASideBarGroupPanel yGroup)
    {
      Boolean res = false;

      using (_layoutStack.PushPopSection())
      {
        if (yGroup != null)
        {
          // The neighbouring group comes from the group itself. Without one, for example when the
          // group is already at the edge, nothing moves and the result stays false.
          PELMETRASideBarGroupPanel upperGroup = yGroup.GetUpperSideBarGroup();

          if (upperGroup != null)
          {
            yGroup.E2XMoveInParentToChildIndexOfControl(upperGroup);
            res = true;
          }

          // Settings are written and the strip rebuilt even when nothing moved, so a call with a
          // valid group always persists the current order.
          WriteAllSideBarGroupSettings();
          HandlePanelStateChanged();
        }
      }

      return res;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yName"></param>
    /// <returns></returns>
    public Boolean PELMETRAMoveGroupDown(String yName)
    {
      Boolean res = false;
      PELMETRASideBarGroupPanel grp = PELMETRAGetGroup(yName);

      if (grp != null)
      {
        res = PELMETRAMoveGroupDown(PELMETRAGetGroup(yName));
      }

      return res;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yGroup"></param>
    /// <returns></returns>
    public Boolean PELMETRAMoveGroupDown(PELMETRASideBarGroupPanel yGroup)
    {
      Boolean res = false;

      using (_layoutStack.PushPopSection())
      {
        if (yGroup != null)
        {
          // Mirrors PELMETRAMoveGroupUp, using the neighbour in the other direction.
          PELMETRASideBarGroupPanel lowerGroup = yGroup.GetLowerSideBarGroup();

          if (lowerGroup != null)
          {
            yGroup.E2XMoveInParentToChildIndexOfControl(lowerGroup);
            res = true;
          }

          WriteAllSideBarGroupSettings();
          HandlePanelStateChanged();
        }
      }

      return res;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yBeforeGroup"></param>
    /// <param name="yGroup"></param>
    /// <returns></returns>
    public Boolean PELMETRAMoveGroupBefore(PELMETRASideBarGroupPanel yBeforeGroup, PELMETRASideBarGroupPanel yGroup)
    {
      Boolean res = false;

      using (_layoutStack.PushPopSection())
      {
        // A null group does nothing and returns false. A null target still causes the current
        // order to be saved, but the result stays false.
        if (yGroup != null)
        {
          if (yBeforeGroup != null)
          {
            yGroup.E2XMoveInParentToChildIndexOfControl(yBeforeGroup);
            res = true;
          }

          WriteAllSideBarGroupSettings();
          HandlePanelStateChanged();
        }
      }

      return res;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yAfterGroup"></param>
    /// <param name="yGroup"></param>
    /// <returns></returns>
    public Boolean PELMETRAMoveGroupAfter(PELMETRASideBarGroupPanel yAfterGroup, PELMETRASideBarGroupPanel yGroup)
    {
      Boolean res = false;

      using (_layoutStack.PushPopSection())
      {
        if (yGroup != null)
        {
          if (yAfterGroup != null)
          {
            // The group is moved to the child position of yAfterGroup. With panelContent_DragDrop
            // passing LastGroup, this puts the dragged group at the end of the display order.
            yGroup.E2XMoveInParentToChildIndexOfControl(yAfterGroup);
            res = true;
          }

          WriteAllSideBarGroupSettings();
          HandlePanelStateChanged();
        }
      }

      return res;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yName"></param>
    /// <returns></returns>
    public Boolean PELMETRARemoveGroup(String yName)
    {
      Boolean res = false;
      PELMETRASideBarGroupPanel grp = PELMETRAGetGroup(yName);
      if (grp != null)
      {
        res = PELMETRARemoveGroup(PELMETRAGetGroup(yName));
      }
      return res;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yGroup"></param>
    /// <returns></returns>
    public Boolean PELMETRARemoveGroup(PELMETRASideBarGroupPanel yGroup)
    {
      Boolean res = false;

      using (_layoutStack.PushPopSection())
      {
        if (yGroup != null)
        {
          // group_PanelClosed is hooked to PanelClosed for every group in panelContent, and that
          // handler removes the group from panelContent and disposes it. The settings written next
          // therefore no longer list it.
          yGroup.PELMETRAClosePanel();
          WriteAllSideBarGroupSettings();
          // Wenn auf der SideBar diese Gruppe als Einklappsymbol angezeigt wird und sie als letzte entfernt wird, soll die ganze Sidebar geschlossen werden; analog OnPanelClosed
          if (IsCollapsed)
            OnPanelStateChanged(new PELMETRACollapsibleStateEventArgs(PELMETRACollapsibleState.Collapsed, false));
          // The result is true for any non-null group, whether or not the panel actually closed.
          res = true;
        }
      }

      return res;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yGroup"></param>
    /// <returns></returns>
    public PELMETRAToolWindowBaseControl PELMETRATransferGroupToDockingManager(PELMETRASideBarGroupPanel yGroup)
    {
      // Wenn eines der Fenster als OverLay geöffnet ist, dies zusätzlich hier direkt schließen
      if (_groupHost != null && _groupHost.ContentControl != null)
      {
        _groupHost.PELMETRAClose("TRANSFER2DOCKINGMANAGER");
      }

      // The group stays in this bar. Only its content control is handed to the caller, and an
      // overlay opened from the collapsed strip is closed first.
      return yGroup.ContentControl;
    }


    /// <summary>
    /// 
    /// </summary>
    public void PELMETRACloseGroupHostIfActive()
    {
      if (InvokeRequired)
      {
        Invoke(new MethodInvoker(PELMETRACloseGroupHostIfActive));
      }
      else
      {
        // Overlays are only opened while the bar is collapsed, from the label strip or from
        // PELMETRAActivateGroup, so there is nothing to close on an expanded bar.
        if (IsCollapsed)
        {
          CloseGroupHost();
        }
      }
    }


    /// <summary>
    /// Aktiviert die Gruppe, unabhängig davon ob die Bar eingeklappt ist oder nicht
    /// </summary>
    /// <param name="yGroup"></param>
    public void PELMETRAActivateGroup(PELMETRASideBarGroupPanel yGroup)
    {
      if (InvokeRequired)
      {
        Invoke(new ActivateGroupDelegate(PELMETRAActivateGroup), yGroup);
      }
      else
      {
        // On a collapsed bar the group cannot be expanded in place, so it is shown in the overlay
        // host, replacing any overlay already open.
        if (IsCollapsed)
        {
          CloseGroupHost();

          // A null group on a collapsed bar still closes the current overlay, which makes this
          // call usable as a plain close.
          if (yGroup != null)
          {
            OpenGroupHost(yGroup);
          }
        }
        else
        {
          // On an expanded bar the normal expand path is used, including collapsing the siblings
          // when auto grouping is on.
          if (yGroup != null)
          {
            PELMETRAExpandGroup(yGroup);
          }
        }

        // Saved after every activation, including one with a null group, so group states and order
        // on disk follow the visible state.
        WriteAllSideBarGroupSettings();
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yName"></param>
    public void PELMETRAActivateGroup(String yName)
    {
      PELMETRASideBarGroupPanel grp = PELMETRAGetGroup(yName);

      if (grp != null)
      {
        PELMETRAActivateGroup(grp);
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yMousePosition"></param>
    public void PELMETRAActivateGroup(Point yMousePosition)
    {
      // The group is determined from Control.MousePosition at the moment of the call. When the
      // cursor is over no group, only the strip refresh and the settings write happen.
      PELMETRASideBarGroupPanel grp = PELMETRAGetGroupMouseOver();
      if (grp != null)
      {
        PELMETRAExpandGroup(grp);
      }

      HandlePanelStateChanged();
      WriteAllSideBarGroupSettings();
    }


    /// <summary>
    /// Liefert die aktuell per Mausposition ermittelte PELMETRASideBarGroupPanel-Instanz.
    /// </summary>
    /// <returns></returns>
    public PELMETRASideBarGroupPanel PELMETRAGetGroupMouseOver()
    {
      // Screen coordinates of the cursor. Each candidate converts them into its own client
      // coordinates, so controls are hit-tested correctly whatever their position.
      Point MousePosition = Control.MousePosition;

      if (IsCollapsed)
      {
        // In the collapsed state the strip labels are tested. Labels are named after their groups,
        // so the indexer maps a hit label back to the group, and a hit on the expand label yields
        // null.
        foreach (System.Windows.Forms.Control ctrl in lsCollapsed.Controls)
        {
          if (ctrl.ClientRectangle.Contains(ctrl.PointToClient(MousePosition)))
          {
            return this[ctrl.Name];
          }
        }
      } else
      {
        // In the expanded state the group panels themselves are tested. The first hit is returned
        // even if its name does not resolve to a group.
        foreach (System.Windows.Forms.Control ctrl in panelContent.Controls)
        {
          if (ctrl.ClientRectangle.Contains(ctrl.PointToClient(MousePosition)))
          {
            return this[ctrl.Name];
          }
        }
      }

      return null;
    }

    #endregion


    #region Methods die für die Klasse PELMETRASideBarGroupPanel zugreifbar sein sollen

    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    private void ClearAllGroupNotificationIcons()
    {
      // Called from OnPanelStateChanged. Blinks are attached either to strip labels or to group
      // headers, so switching state would leave them on controls that are no longer shown.
      if (InvokeRequired)
      {
        Invoke(new MethodInvoker(ClearAllGroupNotificationIcons));
      }
      else
      {
        blinkProvider.ClearAll();
      }
    }


    /// <summary>
    /// Setzt das Notification-Symbol auf Empty
    /// </summary>
    /// <param name="yName"></param>
    public void PELMETRAResetGroupNotificationIcon(String yName)
    {
      // Passes an empty message, which takes the clear branch in PELMETRASetGroupNotificationIcon.
      PELMETRASetGroupNotificationIcon(yName, "", "");
    }


    /// <summary>
    /// Setzt das Notification-Symbol und den Text auf die übergebenen Werte
    /// </summary>
    /// <param name="yName"></param>
    /// <param name="yMessage"></param>
    /// <param name="yImageKeyName"></param>
    public void PELMETRASetGroupNotificationIcon(String yName, String yMessage, String yImageKeyName = "")
    {
      // Notifications may be raised from worker threads. The call is forwarded to the UI thread
      // with all three arguments.
      if (InvokeRequired)
      {
        Invoke(new SetGroupNotificationIconDelegate(PELMETRASetGroupNotificationIcon), yName, yMessage, yImageKeyName);
      }
      else
      {
        PELMETRASideBarGroupPanel grp = PELMETRAGetGroup(yName);

        if (grp != null)
        {
          Control control;

          // The blink target depends on the bar state. When collapsed it is the strip label with
          // the group's name, and when expanded it is the group's header panel.
          if (IsCollapsed)
          {
            // The collection's string indexer returns null for a missing key, for example before
            // the strip has been rebuilt. The null check below then skips the call.
            control = lsCollapsed.Controls[yName];
          }
          else
          {
            control = grp.panelHeader;
          }

          if (control != null)
          {
            // An empty message clears the blink. This is what PELMETRAResetGroupNotificationIcon
            // relies on.
            if (yMessage == "")
            {
              blinkProvider.ClearBlink(control);
            } else
            {
              blinkProvider.StartBlink(control, yMessage, yImageKeyName, ContentAlignment.TopCenter, Point.Empty);
            }
          }
        }
      }
    }


    /// <summary>
    /// 
    /// </summary>
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(true)]
    [Category("PELMETRASideBar")]
    public Boolean NotificationAlwaysBlink
    {
      get
      {
        return _notificationAlwaysBlink;
      }
      set
      {
        _notificationAlwaysBlink = value;
      }
    }

    /// <summary>
    /// 
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRASideBarGroupLabelStrip LabelStripCollapsed
    {
      get
      {
        return lsCollapsed;
      }
    }


    /// <summary>
    /// 
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRASideBarContextMenu PELMETRAHeaderContextMenu
    {
      get
      {
        return ctxMenu;
      }
    }



    /// <summary>
    /// 
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRASideBarSettings Settings
    {
      get
      {
        // Reads the typed settings from the holder. Before EnsureSettingsHolder has run,
        // _settingsHolder is null, so this property cannot be used then.
        return _settingsHolder.GetSettingsAs<PELMETRASideBarSettings>();
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    public PELMETRASettingsHolderObject GetSettingsHolder()
    {
      return _settingsHolder;
    }


    /// <summary>
    /// 
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Boolean UseAutoGrouping
    {
      get
      {
        return _useAutoGrouping;
      }
      set
      {
        _useAutoGrouping = value;
      }
    }

    /// <summary>
    /// 
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Boolean SuppressContextMenu
    {
      get
      {
        return _suppressContextMenu;
      }
      set
      {
        _suppressContextMenu = value;
      }
    }

    #endregion


    #region Fensterverwaltung

    /// <summary>
    /// 
    /// </summary>
    private void InitializeSideBar()
    {
      // The layout stack and the definitions must exist before the first PushPopSection and before
      // any group is added. Both are created here, before the controls below.
      _layoutStack = new PELMETRALayoutStack(this);
      // The collection takes the bar's Name at this moment. The internal constructor sets Name
      // before calling this method.
      _groupDefinitions = new PELMETRAToolWindowDefinitionCollection(this.Name);

      using (_layoutStack.PushPopSection())
      {
        // panelContent
        panelContent = new Panel();
        panelContent.Name = "panelContent";
        panelContent.Dock = DockStyle.Fill;
        panelContent.TabIndex = 0;
        panelContent.AutoScroll = true;

        // These handlers attach and detach each group's events and update its definition state.
        // Every way a group enters or leaves panelContent goes through them.
        panelContent.ControlAdded += new ControlEventHandler(panelContent_ControlAdded);
        panelContent.ControlRemoved += new ControlEventHandler(panelContent_ControlRemoved);

        Controls.Add(panelContent);

        ctxMenu = new PELMETRASideBarContextMenu(this);

        // The same context menu serves the bar header, the content area, the strip and each group
        // caption, as set in ControlAdded.
        panelHeader.SetCaptionContextMenu(ctxMenu);
        panelContent.ContextMenuStrip = ctxMenu;

        // Einführung für dragdrop von SidebarGruppen
        panelContent.AllowDrop = true;
        // Drag over and drop handle moving groups within this bar and between bars that share a
        // group set. See the drag-drop region below.
        panelContent.DragOver += new DragEventHandler(panelContent_DragOver);
        panelContent.DragDrop += new DragEventHandler(panelContent_DragDrop);

        // Komponente für den Umgang mit Notification-Icons und ToolTips bei TaggedControls 
        components = new System.ComponentModel.Container();
        // The provider is registered with components, so Dispose releases it together with the
        // container.
        blinkProvider = new PELMETRABlinkProvider(components);
        blinkProvider.DefaultAlignment = ContentAlignment.TopCenter;
        blinkProvider.DefaultPadding = new Point(0, 0);
      }

      // LayoutChanged is static, so it keeps a reference to this bar until Dispose detaches the
      // handler.
      E2KGUILayout.LayoutChanged += new EventHandler(E2KGUILayout_LayoutChanged);
    }


    private void E2KGUILayout_LayoutChanged(object sender, EventArgs e)
    {
      PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.LayoutChangedEvent);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="yName"></param>
    /// <param name="yState"></param>
    /// <param name="yExpandedWidth"></param>
    internal PELMETRASideBar(string yName, PELMETRACollapsibleState yState, int yExpandedWidth)
      : base(yState, new Size(yExpandedWidth, 0))
    {
      // Name is set before InitializeSideBar, because the group-definition collection is named
      // after it.
      Name = yName;
      // Initialization only runs when CALNETECRunMode.Active is set, which keeps the designer from
      // creating panels and event handlers.
      if (CALNETECRunMode.Active)
      {
        InitializeSideBar();
      }
    }

    /// <summary>
    /// 
    /// </summary>
    public PELMETRASideBar()
    {
      if (CALNETECRunMode.Active)
      {
        InitializeSideBar();

        // Only the public constructor applies the layout set right away. Bars built with the
        // internal constructor get their first apply in OnHandleCreated.
        PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);
      }
    }


    /// <summary>
    /// 
    /// </summary>
    private void InitializeToolStripInHandleCreated()
    {
      using (_layoutStack.PushPopSection())
      {
        // CollapsePanel
        lsCollapsed = new PELMETRASideBarGroupLabelStrip(this);
        // The strip is 26 pixels across and takes the bar's current Dock, so it sits along the
        // same edge as the bar.
        lsCollapsed.DockDimensions = new Size(26, 26);
        lsCollapsed.Dock = Dock;
        Controls.Add(lsCollapsed);

        // Anfangszustand ist immer geöffnet
        lsCollapsed.Visible = false;

        // Label clicks either expand the bar or open a group overlay.
        // lsCollapsed_PELMETRALabelClicked decides which.
        lsCollapsed.PELMETRALabelClicked += new PELMETRARotatingLabelStripEventHandler(lsCollapsed_PELMETRALabelClicked);
        lsCollapsed.ContextMenuStrip = ctxMenu;
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }

      // Detaching from the static layout event happens whether disposing is true or false, so the
      // global event no longer reaches this bar.
      E2KGUILayout.LayoutChanged -= new EventHandler(E2KGUILayout_LayoutChanged);

      if (lsCollapsed != null)
      {
        lsCollapsed.Dispose();
        lsCollapsed = null;
      }
      if (ctxMenu != null)
      {
        ctxMenu.Dispose();
        ctxMenu = null;
      }

      base.Dispose(disposing);
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);

      if (CALNETECRunMode.Active)
      {
        // The strip must exist before the layout set is applied, because
        // OnPELMETRAApplyGUILayoutSet passes the refresh on to it.
        InitializeToolStripInHandleCreated();
        PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.OnHandleCreated);
        // The settings holder is created only now, because it needs the containing form's name.
        EnsureSettingsHolder();

        // The form only sees key events of its child controls when KeyPreview is on, so KeyUp is
        // hooked only in that case.
        if (ParentForm != null && ParentForm.KeyPreview)
        {
          ParentForm.KeyUp += new KeyEventHandler(ParentForm_KeyUp);
        }
      }
    }


    /// <summary>
    /// 
    /// </summary>
    private void EnsureSettingsHolder()
    {
      Form frm = FindForm();

      // Runs once per bar. After the first holder exists, later handle creations reuse it.
      if (_settingsHolder == null && frm != null)
      {
        // The holder is identified by the form name together with the bar name, so equally named
        // bars on different forms keep separate settings.
        _settingsHolder = PELMETRASideBarSettings.GetSettingsHolderObject(frm.Name, this.Name);
        _settingsHolder.ReadFromSettingsStore();
        E2KGUIManager.Settings.RegisterSettingsHolder(_settingsHolder, Name);
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    protected override void OnHandleDestroyed(EventArgs e)
    {
      base.OnHandleDestroyed(e);

      if (ParentForm != null)
      {
        // Detached whether or not KeyPreview was set at attach time. Removing a handler that was
        // never added has no effect.
        ParentForm.KeyUp -= new KeyEventHandler(ParentForm_KeyUp);
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void ParentForm_KeyUp(object sender, KeyEventArgs e)
    {
      // Keys are forwarded only while focus is inside this expanded bar.
      if (this.ContainsFocus && IsExpanded)
      {
        foreach (PELMETRASideBarGroupPanel grp in GetGroups(false))
        {
          if (grp.ContainsFocus)
          {
            // Only content that implements the tabbed-content interface and itself contains the
            // focus receives the key. The search ends at the first group that contains the focus.
            if (grp.ContentControl is IE2KSideBarGroupContentTabbedControl && grp.ContentControl.ContainsFocus)
            {
              (grp.ContentControl as IE2KSideBarGroupContentTabbedControl).HandleKeyUpEvent(e);
              return;
            }

            break;
          }
        }
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);

      // Refitting happens only on height changes of an expanded bar with auto grouping, and not
      // while a _uiLayout section is open.
      if (_uiLayout.Enabled && State == PELMETRACollapsibleState.Expanded && UseAutoGrouping)
      {
        if (_lastSize.Height != this.Size.Height)
        {
          using (_layoutStack.PushPopSection())
          {
            foreach (PELMETRASideBarGroupPanel grp in GetGroups(true))
            {
              if (grp.State == PELMETRACollapsibleState.Expanded)
              {
                // Only the first expanded group, in visible order, is re-expanded.
                // PELMETRAExpandGroup collapses all the others.
                PELMETRAExpandGroup(grp); // Wenn mehr als eine Gruppe bzw. Menü sichtbar ist, soll dies auf eine Gruppe eingestellt werden
                break;
              }
            }
          }
        }
      }

      // Updated on every size change, including skipped ones, so the next comparison is always
      // against the latest size.
      _lastSize = this.Size;
    }

    #endregion


    #region Event-Handler

    private void panelContent_ControlAdded(object sender, ControlEventArgs e)
    {
      if (e.Control is PELMETRASideBarGroupPanel)
      {
        PELMETRASideBarGroupPanel grp = e.Control as PELMETRASideBarGroupPanel;

        // New groups take the bar's splitter color, so every group looks alike whichever way it
        // was added.
        grp.SplitterBackColor = SplitterBackColor;
        grp.PanelClosed += new EventHandler(group_PanelClosed);
        grp.PanelStateChanged += new PELMETRACollapsibleStateEventHandler(group_PanelStateChanged);
        grp.PanelInteractiveChange += new EventHandler(group_PanelInteractiveChange);
        grp.SetCaptionContextMenu(ctxMenu);

        // The group's ContentControl must not be null at this point. Its definition is marked
        // InSideBar under its class name.
        GroupDefinitions.SetState(grp.ContentControl.ClassName, PELMETRAToolWindowState.InSideBar);
      }
    }


    private void panelContent_ControlRemoved(object sender, ControlEventArgs e)
    {
      if (e.Control is PELMETRASideBarGroupPanel)
      {
        PELMETRASideBarGroupPanel grp = e.Control as PELMETRASideBarGroupPanel;

        grp.PanelClosed -= new EventHandler(group_PanelClosed);
        grp.PanelStateChanged -= new PELMETRACollapsibleStateEventHandler(group_PanelStateChanged);
        grp.PanelInteractiveChange -= new EventHandler(group_PanelInteractiveChange);
        grp.SetCaptionContextMenu(null);

        // On removal the definition is set back to Idle, but only when a content control is still
        // attached.
        if (grp.ContentControl != null)
        {
          GroupDefinitions.SetState(grp.ContentControl.ClassName, PELMETRAToolWindowState.Idle);
        }
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    protected override void OnSplitterMoved(PELMETRASplitterEventArgs e)
    {
      base.OnSplitterMoved(e);
      // Moving the bar splitter counts as an interactive change, so the new width is saved through
      // OnPanelInteractiveChange.
      OnPanelInteractiveChange(EventArgs.Empty);
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    protected override void OnPanelInteractiveChange(EventArgs e)
    {
      base.OnPanelInteractiveChange(e);
      // Saves width, expanded state and auto grouping after every interactive change of the bar.
      WriteSideBarSettings();
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    protected override void OnPanelStateChanged(PELMETRACollapsibleStateEventArgs e)
    {
      base.OnPanelStateChanged(e);
      HandlePanelStateChanged();
      // Notification blinks are removed on every state change of the bar.
      ClearAllGroupNotificationIcons();
    }


    /// <summary>
    /// 
    /// </summary>
    internal void HandlePanelStateChanged()
    {
      if (InvokeRequired)
      {
        Invoke(new MethodInvoker(HandlePanelStateChanged));
      }
      else
      {
        // Does nothing until the strip exists, which is before the handle is created.
        if (lsCollapsed != null)
        {
          if (State == PELMETRACollapsibleState.Expanded)
          {
            panelHeader.SetCaptionText(Caption);

            lsCollapsed.Visible = false;
            panelHeader.Visible = true;

            // While _uiLayout is suppressed, for example during PELMETRAReadAndApplySettings, no
            // group is expanded here.
            if (_uiLayout.Enabled && UseAutoGrouping)
            {
              // falls die bar expandiert wird und bisher noch keine menü-gruppe expandiert ist, soll eine expandiert sein
              foreach (PELMETRASideBarGroupPanel grp in GetGroups(true))
              {
                if (grp.State == PELMETRACollapsibleState.Expanded)
                {
                  PELMETRAExpandGroup(grp);
                  return;
                }
              }
            }
          }
          else
          {
            // The strip is rebuilt from scratch each time the bar collapses, so its labels always
            // match the current groups and their order.
            lsCollapsed.Controls.Clear();
            // The first label expands the bar again. Its icon points away from the docked edge: a
            // bar docked Left shows the DockRight image.
            lsCollapsed.PELMETRAAddLabel("EXPAND_THIS_SIDEBAR", "", (this.Dock == DockStyle.Left ? PELMETRAImageNames.DOCKING.DockRight : PELMETRAImageNames.DOCKING.DockLeft), "");

            // One label per group in display order, so the strip lists groups in the same order as
            // the expanded bar.
            foreach (PELMETRASideBarGroupPanel grp in GetGroups(true))
            {
              lsCollapsed.PELMETRAAddLabel(new PELMETRASideBarGroupLabel(this, grp));
            }

            lsCollapsed.Visible = true;
            // The collapsed bar shrinks to the strip's width. That is why WriteSideBarSettings
            // saves Width only while expanded.
            Width = lsCollapsed.Width;
            panelHeader.Visible = false;
            Focus();
          }
        }
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void lsCollapsed_PELMETRALabelClicked(object sender, PELMETRARotatingLabelStripEventArgs e)
    {
      using (_layoutStack.PushPopSection())
      {
        // The reserved label name expands the whole bar and saves its state. Any other label name
        // is looked up as a group.
        if (e.Name == "EXPAND_THIS_SIDEBAR")
        {
          PELMETRAShowPanel(PELMETRACollapsibleState.Expanded);
          WriteSideBarSettings();
        }
        else
        {
          PELMETRASideBarGroupPanel grp = this[e.Name];
          // No overlay is opened for a group without content or for one already open in its own
          // window.
          if (grp != null && grp.ContentControl != null && !grp.CurrentlyOpenedInWindow)
          {
            OpenGroupHost(grp);
          }
        }
      }
    }


    private IE2KSideBarGroupHostHost HostForm
    {
      get
      {
        // The containing form must implement IE2KSideBarGroupHostHost to host overlays. Otherwise
        // this property returns null.
        return FindForm() as IE2KSideBarGroupHostHost;
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yGroup"></param>
    private void OpenGroupHost(PELMETRASideBarGroupPanel yGroup)
    {
      // Without a suitable host form an informational message is shown and no overlay is created.
      if (HostForm == null)
      {
        Form frm = this.FindForm();

        System.Windows.Forms.MessageBox.Show(frm,
                              "ParentForm: " + ((frm == null) ? "NULL" : frm.Name) + " ist kein IE2KSideBarGroupHostHost!",
                              PELMETRADialogBase.DialogHeader + " - Info an den Programmierer!", 
                              MessageBoxButtons.OK, MessageBoxIcon.Information);

        return;
      }

      // Any previous overlay is closed first, so only one group is shown at a time.
      if (_groupHost != null)
      {
        CloseGroupHost("OpenGroupHost && Host!=null");
      }

      _groupHost = new PELMETRASideBarToolWindowGroupHost(this, yGroup);
      // Lets the field clear itself when the host closes by other means, for example by the user.
      _groupHost.HandleDestroyed += new EventHandler(_groupHost_HandleDestroyed);

      // Errors while opening are logged, not thrown. _groupHost keeps the new instance even if
      // opening failed.
      try
      {
        _groupHost.PELMETRAOpen(HostForm);
      }
      catch (Exception ex)
      {
        DebugLogE.WriteLine("FEHLER:\r\n", new ExceptionInfo(ex));
      }
    }

    private void _groupHost_HandleDestroyed(object sender, EventArgs e)
    {
      // Unhooks first and then drops the reference, so a host that closes itself leaves no stale
      // field behind.
      _groupHost.HandleDestroyed -= new EventHandler(_groupHost_HandleDestroyed);
      _groupHost = null;
    }


    /// <summary>
    /// 
    /// </summary>
    private void CloseGroupHost(string yReason = "CloseGroupHost")
    {
      try
      {
        if (_groupHost != null)
        {
          // The handler is detached before closing, so _groupHost_HandleDestroyed does not also
          // clear the field while PELMETRAClose runs.
          _groupHost.HandleDestroyed -= new EventHandler(_groupHost_HandleDestroyed);
          _groupHost.PELMETRAClose(yReason);
          _groupHost = null;
        }
      }
      catch (Exception ex)
      {
        DebugLogE.WriteLine("FEHLER\r\n", new ExceptionInfo(ex));
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void group_PanelInteractiveChange(object sender, EventArgs e)
    {
      // Any interactive change inside a group saves the whole group list, including order and
      // states.
      WriteAllSideBarGroupSettings();
    }

    
    /// <summary>
    /// 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void group_PanelStateChanged(object sender, PELMETRACollapsibleStateEventArgs e)
    {
      using (_layoutStack.PushPopSection())
      {
        // Only with auto grouping and outside _uiLayout sections does an expanding group force the
        // others closed.
        if (UseAutoGrouping && _uiLayout.Enabled)
        {
          PELMETRASideBarGroupPanel grp = sender as PELMETRASideBarGroupPanel;
          if (grp != null && e.State == PELMETRACollapsibleState.Expanded)
          {
            // wenn die Gruppe aufgeklappt ist, sollen die anderen Gruppen als eingeklappte Gruppen dargestellt werden
            foreach (PELMETRASideBarGroupPanel g in GetGroups(false))
            {
              if (grp != g)
              {
                // Only groups that are currently expanded are changed, which avoids state events
                // for groups already collapsed.
                if (g.State == PELMETRACollapsibleState.Expanded)
                  g.State = PELMETRACollapsibleState.Collapsed;
              }
            }

            // The expanded group fills what the other visible children leave over. Example:
            // GetRestHeight 574 minus headers of 100 and 120 gives 354.
            grp.Height = GetRestHeight(grp);
          }
        }
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void group_PanelClosed(object sender, EventArgs e)
    {
      using (_layoutStack.PushPopSection())
      {
        PELMETRASideBarGroupPanel grp = sender as PELMETRASideBarGroupPanel;

        if (grp != null)
        {
          // Removal raises panelContent_ControlRemoved, which detaches this handler and resets the
          // definition state before the group is disposed.
          panelContent.Controls.Remove(grp);

          if (UseAutoGrouping && _uiLayout.Enabled)
          {
            // falls die gelöschte Gruppe aufgeklappt ist, soll die erste andere gruppe expandiert werden
            if (grp.State == PELMETRACollapsibleState.Expanded)
            {
              // The group has already been removed, so the first remaining group in display order
              // is expanded. An empty bar runs zero iterations.
              foreach (PELMETRASideBarGroupPanel g in GetGroups(true))
              {
                g.State = PELMETRACollapsibleState.Expanded;
                break;
              }
            }
          }

          // The closed group is disposed here. It must not be used afterwards.
          grp.Dispose();
        }
      }
    }

    #endregion


    #region Settings

    /// <summary>
    /// 
    /// </summary>
    public void PELMETRAReadAndApplySettings()
    {
      // Nothing is restored until the settings holder exists, which is after the handle is
      // created.
      if (_settingsHolder != null)
      {
        try
        {
          SuspendLayout();

          using (_uiLayout.PushPopSection())
          {
            // Groups are restored in saved order. Because PELMETRAAddGroup inserts at child index
            // 0, a saved list [A,B] gives children [B,A], which display as A,B, the same order
            // again.
            foreach (PELMETRASideBarGroupSettings grpSettings in Settings.ListGroups)
            {
              // Saved entries whose definition is unknown to this bar are skipped rather than
              // producing empty groups.
              if (GroupDefinitions.GetDefinition(grpSettings.Name) != null)
              {
                PELMETRASideBarGroupEventArgs e = new PELMETRASideBarGroupEventArgs(grpSettings.Name);
                OnPELMETRAGetSideBarGroupControl(e);

                if (e.GroupPanel != null)
                {
                  e.GroupPanel.ReadFromSettings(grpSettings);
                  // Added inside the _uiLayout section, so each restored expanded state is kept as
                  // saved and does not collapse the siblings.
                  PELMETRAAddGroup(e.GroupPanel);
                }
              }
            }

            // Width, auto grouping and bar state come last, after all groups exist.
            ReadSideBarSettings();
          }

          // Aufruf darf nicht in using (_uiLayout.PushPopSection()) sein, ansonsten wird die Gruppen Expanded
          if (UseAutoGrouping)
          {
            // schon mal sicherstellen das eine der Gruppen expandiert ist
            foreach (PELMETRASideBarGroupPanel grp in GetGroups(true))
            {
              if (grp.State == PELMETRACollapsibleState.Expanded)
              {
                PELMETRAExpandGroup(grp);
                break;
              }
            }
          }
        }
        finally
        {
          ResumeLayout();
        }
      }
    }


    /// <summary>
    /// 
    /// </summary>
    internal void ReApplyGroupSettings()
    {
      if (_settingsHolder != null)
      {
        using (_layoutStack.PushPopSection())
        {
          // With auto grouping, the first expanded group in display order is re-expanded so that
          // siblings collapse. Without it, each group gets its saved state back.
          if (UseAutoGrouping)
          {
            // schon mal sicherstellen das eine der Gruppen expandiert ist
            foreach (PELMETRASideBarGroupPanel grp in GetGroups(true))
            {
              if (grp.State == PELMETRACollapsibleState.Expanded)
              {
                PELMETRAExpandGroup(grp);
                break;
              }
            }
          }
          else
          {
            // alle Gruppen auf die in den Settings stehenden Expanded/Collapsed-Stati setzen
            foreach (PELMETRASideBarGroupPanel grp in GetGroups(false))
            {
              // Groups without a saved entry keep their current state.
              PELMETRASideBarGroupSettings grpSettings = Settings[grp.Name];

              if (grpSettings != null)
              {
                grp.ReadFromSettings(grpSettings);
              }
            }
          }
        }
      }
    }


    /// <summary>
    /// 
    /// </summary>
    internal void ReadSideBarSettings()
    {
      // The saved width sets both the expanded size used for later expands and the current Width.
      ExpandedSize = new System.Drawing.Size(Settings.ExpandedWidth, 0);
      Width = Settings.ExpandedWidth;
      UseAutoGrouping = Settings.UseAutoGrouping;
      State = Settings.Expanded ? PELMETRACollapsibleState.Expanded : PELMETRACollapsibleState.Collapsed;
    }


    /// <summary>
    /// 
    /// </summary>
    internal void WriteSideBarSettings()
    {
      // The width is saved only while expanded. A collapsed bar has the strip's width, which must
      // not overwrite the stored expanded width.
      if (IsExpanded)
      {
        Settings.ExpandedWidth = Width;
      }
      Settings.Expanded = (State == PELMETRACollapsibleState.Expanded);
      Settings.UseAutoGrouping = UseAutoGrouping;
      WriteToSettingsStore();
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yGroup"></param>
    internal void WriteSideBarGroupSettings(PELMETRASideBarGroupPanel yGroup)
    {
      if (_settingsHolder != null)
      {
        PELMETRASideBarGroupSettings settings = Settings[yGroup.Name];

        if (settings == null)
        {
          // A new entry starts with the group's last expanded width before the group writes its
          // own values into it.
          settings = Settings.AddGroupSetting(yGroup.Name);
          settings.ExpandedWidth = yGroup._lastExpandedWidth;
        }

        // The group writes its state along with the bar's auto-grouping flag.
        yGroup.WriteToSettings(settings, UseAutoGrouping);
      }
    }


    /// <summary>
    /// 
    /// </summary>
    internal void WriteAllSideBarGroupSettings()
    {
      if (_settingsHolder != null)
      {
        // The list is rebuilt in display order, so the stored order follows the visible order.
        // Entries for groups no longer present drop out of ListGroups.
        List<PELMETRASideBarGroupSettings> list = new List<PELMETRASideBarGroupSettings>();

        foreach (PELMETRASideBarGroupPanel grp in GetGroups(true))
        {
          WriteSideBarGroupSettings(grp);
          list.Add(Settings[grp.Name]);
        }

        // The old list is replaced only after every current group has an entry, so a saved order
        // like [A,B,C] becomes [A,C] once B is gone.
        Settings.ListGroups.Clear();
        Settings.ListGroups.AddRange(list);
        WriteToSettingsStore();
      }
    }


    /// <summary>
    /// 
    /// </summary>
    internal void WriteToSettingsStore()
    {
      // Writes the whole holder. _settingsHolder must already exist.
      _settingsHolder.WriteToSettingsStore();
    }

    #endregion


    #region Helpers

    /// <summary>
    /// 
    /// </summary>
    /// <param name="yRevert"></param>
    /// <returns></returns>
    private PELMETRASideBarGroupPanel[] GetGroups(Boolean yRevert)
    {
      if (InvokeRequired)
      {
        // Called from worker threads too, for example by the count and lookup properties, so it
        // runs synchronously on the UI thread and returns that array.
        return (PELMETRASideBarGroupPanel[]) Invoke (new GetGroupsDelegate(GetGroups), yRevert);
      }
      else
      {
        List<PELMETRASideBarGroupPanel> grps = new List<PELMETRASideBarGroupPanel>();

        foreach (System.Windows.Forms.Control ctrl in panelContent.Controls)
        {
          if (ctrl is PELMETRASideBarGroupPanel)
          {
            // Inserting at the front reverses the child order. For example, children [D,C,B,A]
            // give [A,B,C,D], which callers treat as display order.
            if (yRevert)
            {
              grps.Insert(0, ctrl as PELMETRASideBarGroupPanel);
            }
            else
            {
              grps.Add(ctrl as PELMETRASideBarGroupPanel);
            }
          }
        }

        return grps.ToArray();
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="yForControl"></param>
    /// <returns></returns>
    internal int GetRestHeight(Control yForControl)
    {
      Int32 used = 0;
      foreach (Control c in panelContent.Controls)
      {
        if (c != yForControl && c.Visible)
        {
          E2KGUIManager.DebugLog.AddIfActive("PELMETRASidebars", "GetRestHeight: {0} {1}", c.Name, c.Height);
          used += c.Height;
        }
      }

      // Available height for one group: bar height minus the content padding, the bar header and 2
      // further pixels. For example, Height 600, padding 0 and header 24 give 600-24-2 = 574.
      Int32 total = this.Height
                    - panelContent.Padding.Top
                    - panelContent.Padding.Bottom
                    - panelHeader.Height
                    - panelContent.Padding.Top
                    - panelContent.Padding.Bottom
                    - 2;
      E2KGUIManager.DebugLog.AddIfActive("PELMETRASidebars", "GetRestHeight: {0}-{1}", total, used);

      // The result can be negative when the other children together are taller than the space
      // available.
      return total - used;
    }

    #endregion


    #region Add and Moving Groupelement via DragDrop

    /// <summary>
    /// 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void panelContent_DragOver(object sender, DragEventArgs e)
    {
      // Dropping is refused unless the data carries a side-bar drag descriptor that passes the
      // checks below.
      e.Effect = DragDropEffects.None;
      if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRASideBarDragDropDescriptor)))
      {
        PELMETRASideBarDragDropDescriptor dragDesc = e.Data.GetData(typeof(PELMETRASideBarDragDropDescriptor)) as PELMETRASideBarDragDropDescriptor;
        if (dragDesc != null)
        {
          if (this == dragDesc.SideBar)
          {
            // Within the same bar a move is allowed only with at least two groups and when the
            // dragged group is not already last, because a drop always moves it to the end.
            if ((this.GroupCount > 1) && (dragDesc.SideBarGroup != this.LastGroup))
            {
              e.Effect = e.AllowedEffect & DragDropEffects.Move;
            }
          }
          else
          {
            // Groups may move between bars only when both bars' definitions share a GroupSetName.
            if (GroupDefinitions.GroupSetName == dragDesc.SideBar.GroupDefinitions.GroupSetName)
            {
              e.Effect = e.AllowedEffect & DragDropEffects.Move;
            }
          }
        }
      }
    }

    /// <summary>
    /// dropping componentes into panelContent
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void panelContent_DragDrop(object sender, DragEventArgs e)
    {
      if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRASideBarDragDropDescriptor)))
      {
        PELMETRASideBarDragDropDescriptor dragDesc = e.Data.GetData(typeof(PELMETRASideBarDragDropDescriptor)) as PELMETRASideBarDragDropDescriptor;
        if (dragDesc != null)
        {
          if (this == dragDesc.SideBar)
          {
            if ((this.GroupCount > 1) && (dragDesc.SideBarGroup != this.LastGroup))
            {
              // PELMETRAMoveGroupAfter already saves the settings and updates the panel state. The
              // two calls below repeat that.
              this.PELMETRAMoveGroupAfter(this.LastGroup, dragDesc.SideBarGroup);
              HandlePanelStateChanged();
              WriteAllSideBarGroupSettings();
            }
          }
          else
          {
            if (GroupDefinitions.GroupSetName == dragDesc.SideBar.GroupDefinitions.GroupSetName)
            {
              // The dragged panel object itself is re-parented into this bar. Adding it to
              // panelContent takes it out of the source bar's collection.
              this.PELMETRAAddGroup(dragDesc.SideBarGroup);
              HandlePanelStateChanged();
              WriteAllSideBarGroupSettings();

              // By this point the group lives in this bar. The source bar's lookup by name then
              // finds nothing, so its PELMETRARemoveGroup returns false and the group is not
              // closed.
              dragDesc.SideBar.PELMETRARemoveGroup(dragDesc.SideBarGroup.Name);
              dragDesc.SideBar.HandlePanelStateChanged();
              dragDesc.SideBar.WriteAllSideBarGroupSettings();
            }
          }
        }
      }
    }

    #endregion


    #region HelpMethode um zu diesen aufzurufen

    /// <summary>
    /// 
    /// </summary>
    /// <param name="yName"></param>
    internal void HighLightGroup(string yName)
    {
      // Highlighting only applies to the collapsed label strip. The loop casts every label to
      // PELMETRARotatingLabel.
      if (IsCollapsed)
      {
        // Exactly one label, the one with the matching name, ends up selected. The expand label is
        // also cleared when its name differs.
        foreach( PELMETRARotatingLabel ctrl in lsCollapsed.Controls )
        {
          if (ctrl.Name == yName)
          {
            ctrl.Selected = true;
          } else 
          {
            ctrl.Selected = false;
          }
        }
      }
    }

    #endregion

    #region Delegates

    /// <summary>
    /// Delegate types used to re-invoke the matching public methods on the UI thread through
    /// Control.Invoke.
    /// </summary>
    private delegate void ActivateGroupDelegate(PELMETRASideBarGroupPanel yGroup);
    private delegate PELMETRASideBarGroupPanel[] GetGroupsDelegate(Boolean yRevert);
    private delegate void SetGroupNotificationIconDelegate(String yName, String yMessage, String yImageKeyName = "");

    #endregion
  } 
}
