/*
 * Keeps the child forms of an MDI host in one or more tab-group panels laid over the host's
 * MdiClient, instead of as overlapping windows. The constructor hooks the MdiClient, so each form
 * added to it is handed to the active group. Each such form's activation, text and closing events
 * are hooked to keep its tab in step. Shared maps hold the bookkeeping: ID to form, form to group,
 * plus an ordered group list that sets layout order and what previous and next mean.
 * ReArrangeMDITabGroups splits VirtualBounds among the groups, and MdiClient redraw is switched
 * off while forms and groups change.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
  /// <summary>
  /// A form counts as tabbed exactly when its saved state holds an ID (see ContainsMDIChildForm).
  /// Any code that moves a form in or out of a group must keep the ID map, the form-to-group map
  /// and the group list consistent with each other.
  /// </summary>
  public class PELMETRATabbedMDIController : MarshalByRefObject, IDisposable
  {
    /// <summary>
    /// Sent with wParam 0 to stop the MdiClient from repainting and with 1 to let it repaint again;
    /// in this class only LockMdiClient and UnLockMdiClient send it.
    /// </summary>
    internal const Int32 WM_SETREDRAW = 0x000B;
    private const Int32 RDW_INVALIDATE = 0x0001;  //RDW_INVALIDATE 0x0001 Invalides the current region.
    private const Int32 RDW_INTERNALPAINT = 0x0002;    //RDW_INTERNALPAINT 0x0002 Causes a WM_PAINT message to be posted to the window regardless of whether the windows contains invalid regeion.
    private const Int32 RDW_ERASE = 0x0004;           //RDW_ERASE 0x0004 Causes the window to receive a WM_ERASEBKGND message when the windows is redrawn.		
    private const Int32 RDW_ALLCHILDREN = 0x0080;     //RDW_ALLCHILDREN 0x0080 Includes child window in repainting operation.
    private const Int32 RDW_ERASENOW = 0x0200;        // RDW_ERASENOW 0x0200 Causes the window to receive a WM_ERASEBKGND and WM_PAINT messages before the function returns. If this flag is not set, these messages are posted to the window and sometimes do not return.
    /// <summary>
    /// Adds the window's non-client frame to the repaint; UnLockMdiClient combines all six RDW
    /// flags in one call.
    /// </summary>
    private const Int32 RDW_FRAME = 0x0400;

    /// <summary>
    /// Plain Win32 SendMessage, used here only to toggle redraw on the MdiClient handle.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// Forces the repaint that was held back while redraw was off; called right after redraw is
    /// turned back on.
    /// </summary>
    [DllImport("user32.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    internal static extern Boolean RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, UInt32 flags);

    #region MDIChildFormEvents

    /// <summary>
    /// EventHandlerList compares keys by reference, so each event needs its own key instance. The
    /// Added and Removed keys are declared in each other's region, but each event uses its matching
    /// key.
    /// </summary>
    private Object _eventKeyMDIChildFormRemoved = new Object(); //_eventKeyMDIChildFormRemoved
    /// <summary>
    /// Raised for every form the MdiClient gains while tabbing is not suspended, after the form has
    /// been offered to a group.
    /// </summary>
    public event E2KMDIChildFormEventHandler MDIChildFormAdded
    {
      add
      {
        Events.AddHandler(_eventKeyMDIChildFormAdded, value);
      }
      remove
      {
        Events.RemoveHandler(_eventKeyMDIChildFormAdded, value);
      }
    }
    /// <summary>
    /// True when at least one handler is attached, so derived classes can skip building event data
    /// otherwise.
    /// </summary>
    protected Boolean IsHookedMDIChildFormAdded()
    {
      return (Events[_eventKeyMDIChildFormAdded] != null);
    }
    /// <summary>
    /// Reads the combined delegate stored under the key at call time, so a handler added during a
    /// raise runs only on the next raise.
    /// </summary>
    private void RaiseMDIChildFormAdded(Object ySender, E2KMDIChildFormEventArgs yArgs)
    {
        E2KMDIChildFormEventHandler yHandlers = (E2KMDIChildFormEventHandler)Events[_eventKeyMDIChildFormAdded];
        // Event will be null if there are no Listeners  
        if (yHandlers != null)
        {
          yHandlers(ySender, yArgs);
        }
    }
    #endregion

    #region MDIChildFormRemoved

    private Object _eventKeyMDIChildFormAdded = new Object(); //_eventKeyMDIChildFormAdded
    /// <summary>
    /// Raised from the MdiClient's ControlRemoved, that is whenever a form leaves the MdiClient,
    /// whether it was tabbed or not.
    /// </summary>
    public event E2KMDIChildFormEventHandler MDIChildFormRemoved
    {
      add
      {
        Events.AddHandler(_eventKeyMDIChildFormRemoved, value);
      }
      remove
      {
        Events.RemoveHandler(_eventKeyMDIChildFormRemoved, value);
      }
    }
    protected Boolean IsHookedMDIChildFormRemoved()
    {
      return (Events[_eventKeyMDIChildFormRemoved] != null);
    }
    private void RaiseMDIChildFormRemoved(Object ySender, E2KMDIChildFormEventArgs yArgs)
    {
      E2KMDIChildFormEventHandler yHandlers = (E2KMDIChildFormEventHandler)Events[_eventKeyMDIChildFormRemoved];
      // Event will be null if there are no Listeners  
      if (yHandlers != null)
      {
        yHandlers(ySender, yArgs);
      }
    }
    #endregion

    #region ActiveMDITabGroupChanged
    /// <summary>
    /// Raised by SetActiveMDITabGroupIntern every time it runs, also when the new active group is
    /// null or unchanged.
    /// </summary>
    private Object _eventKeyActiveMDITabGroupChanged = new Object();
    [Category("PELMETRATabbedMDIController")]
    public event E2KMDITabGroupEventHandler ActiveMDITabGroupChanged
    {
      add
      {
        Events.AddHandler(_eventKeyActiveMDITabGroupChanged, value);
      }
      remove
      {
        Events.RemoveHandler(_eventKeyActiveMDITabGroupChanged, value);
      }
    }

    protected Boolean IsHookedActiveMDITabGroupChanged()
    {
      return (Events[_eventKeyActiveMDITabGroupChanged] != null);
    }
    private void RaiseActiveMDITabGroupChanged(Object ySender, E2KMDITabGroupEventArgs yArgs)
    {
      E2KMDITabGroupEventHandler yHandlers = (E2KMDITabGroupEventHandler)Events[_eventKeyActiveMDITabGroupChanged];
      // Event will be null if there are no Listeners  
      if (yHandlers != null)
      {
        yHandlers(ySender, yArgs);
      }
    }
    #endregion ActiveMDITabGroupChanged

    #region TabbedMDIMenu
    /// <summary>
    /// Key for TabbedMDIMenuCreating; its raiser is protected virtual, so subclasses can change how
    /// the event is raised.
    /// </summary>
    private Object _eventKeyTabbedMDIMenuCreating = new Object();

    [Category("PELMETRATabbedMDIController")]
    public event System.EventHandler TabbedMDIMenuCreating
    {
      add
      {
        Events.AddHandler(_eventKeyTabbedMDIMenuCreating, value);
      }
      remove
      {
        Events.RemoveHandler(_eventKeyTabbedMDIMenuCreating, value);
      }
    }
    protected Boolean IsHookedTabbedMDIMenuCreating()
    {
      return (Events[_eventKeyTabbedMDIMenuCreating] != null);
    }
    protected virtual void OnTabbedMDIMenuCreating(Object ySender, System.EventArgs yArgs)
    {
      System.EventHandler yHandlers = (System.EventHandler)Events[_eventKeyTabbedMDIMenuCreating];
      // Event will be null if there are no Listeners  
      if (yHandlers != null)
      {
        yHandlers(ySender, yArgs);
      }
    }
    #endregion TabbedMDIMenu


    #region Fields
    /// <summary>
    /// Single store for all four events; it is disposed at the end of Dispose.
    /// </summary>
    private EventHandlerList _events = new EventHandlerList();
    /// <summary>
    /// Undefined until a second group is created, then fixed to Horizontal or Vertical, and reset
    /// to Undefined when at most one group remains.
    /// </summary>
    private PELMETRATabbedMDIPanelAlignment _alignment = PELMETRATabbedMDIPanelAlignment.Undefined;
    /// <summary>
    /// While true, MDIClientChildForm_Added ignores new forms entirely.
    /// </summary>
    private Boolean _tabbingSuspended = false;
    /// <summary>
    /// Group that receives new forms; null when no groups exist.
    /// </summary>
    private PELMETRATabbedMDIGroupPanel _activeMDITabGroup = null;
    private Form _activeMDIChildForm = null;
    /// <summary>
    /// Used as a set, with values left null: forms added to the MdiClient that have not been
    /// activated yet. While a form is in it, the MdiClient lock taken when it was added is pending.
    /// The lock is released when the form is activated or removed.
    /// </summary>
    private CALNETEC.Common.HashtableEx<Form, Object> _htxFormsNeverActivated =
      new CALNETEC.Common.HashtableEx<Form, Object>();
    /// <summary>
    /// Per-form saved window styles and IDs; the ID held here is what makes a form count as tabbed.
    /// </summary>
    private PELMETRATabbedMDIChildStates _MDIChildStates = new PELMETRATabbedMDIChildStates();

    private PELMETRAFormBase _MDIHostForm = null;
    private MdiClient _MDIClient = null;
    /// <summary>
    /// A plain flag, not a counter: one UnLockMdiClient releases any number of earlier
    /// LockMdiClient calls.
    /// </summary>
    private Boolean _mdiClientLocked = false;
    /// <summary>
    /// Set while a form moves between groups, and the next field is set while a form is added
    /// programmatically. ParentForm_MdiChildActivate returns early while either is true, so these
    /// transient activations do not touch menus or ribbon.
    /// </summary>
    private Boolean _inMovingBetweenPanels = false;
    private Boolean _inManagingProgrammatically = false;

    /// <summary>
    /// Form last seen as the active child by ParentForm_MdiChildActivate; the next activation
    /// compares the new active child against it.
    /// </summary>
    private Form _lastSelectedPELMETRAChildForm = null;

    /// <summary>
    /// Static, so it applies to every controller; when true, a closed form is also taken out of the
    /// MdiClient's controls in yMDIChildForm_FormClosed.
    /// </summary>
    private static Boolean _removeFromMDIClient = true;

    #region Collections
    /// <summary>
    /// Maps each tabbed form's ID (a GUID string) to the form. MDIChildForms and MDIChildFormCount
    /// read from it, and tab labels carry the same ID as their Name.
    /// </summary>
    private CALNETEC.Common.HashtableEx<string, Form> _htxMDIChildFormByIDString = new HashtableEx<String, Form>();
    /// <summary>
    /// Used as a set, key and value being the same form, of forms taken out of their tab and shown
    /// as top-level windows.
    /// </summary>
    private CALNETEC.Common.HashtableEx<Form, Form> _htxMDIUnTabbedChildForms = 
      new CALNETEC.Common.HashtableEx<Form, Form>();

    /// <summary>
    /// Several keys can point to one group, so iterating Values visits a group once for each form
    /// it holds.
    /// </summary>
    private CALNETEC.Common.HashtableEx<Form, PELMETRATabbedMDIGroupPanel> _htxMDITabGroupsByChildForm = 
      new CALNETEC.Common.HashtableEx<Form, PELMETRATabbedMDIGroupPanel>(); 
    //keys: MDIChildForms, values: TabGroupControls

    private List<PELMETRATabbedMDIGroupPanel> _listeTabGroups = new List<PELMETRATabbedMDIGroupPanel>(); 
    #endregion Collections

    /// <summary>
    /// Area the groups share, normally the MdiClient bounds.
    /// </summary>
    private Rectangle _virtualBounds = Rectangle.Empty;
    /// <summary>
    /// Passed as the insert position whenever a form is added to a group without an explicit
    /// position; -1 unless changed through DefaultTabAddAtPosition.
    /// </summary>
    private Int32 _defaultTabAddAtPosition = -1;
    /// <summary>
    /// Number handed to each new group. It is incremented per group and never decreased here, so
    /// numbers are not reused after a group is removed.
    /// </summary>
    private Int32 _tabGroupsCount = 1;

    /// <summary>
    /// Set of forms whose Activated, Deactivate, FormClosing, FormClosed and TextChanged events are
    /// hooked; it prevents hooking a form twice.
    /// </summary>
    private CALNETEC.Common.HashtableEx<Form, Form> _htxLinkedForms =
      new CALNETEC.Common.HashtableEx<Form, Form>();

    #endregion Fields

    #region Ctor/Dtor
    /// <summary>
    /// Used for having MDI form all windows tabbed instead of cascaded.
    /// </summary>
    public PELMETRATabbedMDIController(CALNETEC.Common.PELMETRAFormBase yParentForm)
    {
      #region set host form
      // Stored first because MDIParentForm, used just below, reads this field.
      this._MDIHostForm = yParentForm;
      if (MDIParentForm != null)
      {
        if (MDIParentForm.IsMdiContainer)
        {
          // MdiChildActivate drives the menu and ribbon updates in ParentForm_MdiChildActivate.
          MDIParentForm.MdiChildActivate += new EventHandler(ParentForm_MdiChildActivate);
        }
      }
      #endregion set host form

      #region set MDIClient
      // An MDI container keeps its MdiClient among its controls; only the first one found is
      // hooked.
      foreach (Control c in MDIParentForm.Controls)
      {
        if (c is MdiClient)
        {
          _MDIClient = c as MdiClient;

          // ControlAdded is the entry point for tabbing: every form that becomes an MDI child
          // passes through MDIClientChildForm_Added.
          _MDIClient.ControlAdded += new ControlEventHandler(MDIClientChildForm_Added);
          _MDIClient.ControlRemoved += new ControlEventHandler(MDIClientChildForm_Removed);
          _MDIClient.SizeChanged += new EventHandler(MDIClient_SizeChanged);
          _MDIClient.Layout += new LayoutEventHandler(_MDIClient_Layout);

          // Assigning through the property also runs ReArrangeMDITabGroups. With no groups yet,
          // that call only takes and releases the redraw lock.
          this.VirtualBounds = _MDIClient.Bounds;

          break;
        }
      }
      #endregion set MDIClient
    }
    /// <summary>
    /// Dispose also runs on finalization. Dispose sets each released field to null, so a repeated
    /// run mostly meets null checks.
    /// </summary>
    ~PELMETRATabbedMDIController()
    {
      this.Dispose();
    }
    /// <summary>
    /// Unhooks the MdiClient events added in the constructor and disposes the saved states (with
    /// their icons) and every group panel. It then clears all maps and drops references. Each part
    /// checks for null before releasing and sets the field to null afterwards.
    /// </summary>
    public virtual void Dispose()
    {
      #region _MDIClient
      if (_MDIClient != null)
      {
        // Removal works with a new delegate because delegate equality compares target and method.
        _MDIClient.ControlAdded -= new ControlEventHandler(MDIClientChildForm_Added);
        _MDIClient.ControlRemoved -= new ControlEventHandler(MDIClientChildForm_Removed);
        _MDIClient.SizeChanged -= new EventHandler(MDIClient_SizeChanged);
        _MDIClient.Layout -= new LayoutEventHandler(_MDIClient_Layout);
      }
      _MDIClient = null;
      #endregion _MDIClient

      #region _MDIChildStates
      if (_MDIChildStates != null) _MDIChildStates.Dispose();
      _MDIChildStates = null;
      #endregion _MDIChildStates

      #region _htxFormsNeverActivated
      if (_htxFormsNeverActivated != null) _htxFormsNeverActivated.Clear();
      _htxFormsNeverActivated = null;
      #endregion _htxFormsNeverActivated

      #region Collections
      #region _htxMDIChildFormByIDString
      if (_htxMDIChildFormByIDString != null) _htxMDIChildFormByIDString.Clear();
      _htxMDIChildFormByIDString = null;
      #endregion _htxMDIChildFormByIDString
      #region _htxMDIUnTabbedChildForms
      if (_htxMDIUnTabbedChildForms != null) _htxMDIUnTabbedChildForms.Clear();
      _htxMDIUnTabbedChildForms = null;
      #endregion _htxMDIUnTabbedChildForms
      #region _htxMDITabGroupsByChildForm
      if (_htxMDITabGroupsByChildForm != null) _htxMDITabGroupsByChildForm.Clear();
      _htxMDITabGroupsByChildForm = null;
      #endregion _htxMDITabGroupsByChildForm
      #region _htxLinkedForms
      if (_htxLinkedForms != null) _htxLinkedForms.Clear();
      _htxLinkedForms = null;
      #endregion _htxLinkedForms
      #region _listeTabGroups
      if (_listeTabGroups != null)
      {
        foreach (PELMETRATabbedMDIGroupPanel item in _listeTabGroups)
        {
          item.Dispose();
        }

        _listeTabGroups.Clear();
      }
      _listeTabGroups = null;
      #endregion _listeTabGroups
      #endregion Collections

      _activeMDITabGroup = null;
      _activeMDIChildForm = null;

      _MDIHostForm = null;

      Events.Dispose();
    }
    #endregion

    /// <summary>
    /// Unhooks the events of every hooked form that still exists but has no window handle. Keys are
    /// copied into a list first because unhooking removes entries from _htxLinkedForms. Any
    /// exception is swallowed, so a caller never sees one.
    /// </summary>
    internal void CheckAndUnlinkAllLinkedForms()
    {
      try
      {
        if (this._htxLinkedForms.Count > 0)
        {
          List<Form> yFormsToUnLink = new List<Form>(this._htxLinkedForms.Keys);
          foreach (var item in yFormsToUnLink)
          {
            if (!item.IsDisposed && !item.Disposing)
            {
              if (!item.IsHandleCreated)
              {
                RemoveLocalAndEntlinkeMDIChildFormEvents(item);
              }
            }
          }
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Asks OnPELMETRACloseMDIForms for a veto, then closes each tabbed form if none came. Returns
    /// false when a form vetoed, and true when the forms were asked to close or the ID map is
    /// already null. An exception while closing ends the loop; it is logged and true is still
    /// returned.
    /// </summary>
    public Boolean PELMETRACloseMDIFormsAndCleanup()
    {
      #region FormClosing
      if (this._htxMDIChildFormByIDString != null)
      {
        System.ComponentModel.CancelEventArgs yEventForms = new System.ComponentModel.CancelEventArgs();

        this.OnPELMETRACloseMDIForms(yEventForms);

        // Holds the negated Cancel flag: true means no form vetoed, so the forms are closed below
        // and true is returned.
        Boolean yClosingCanceled = !yEventForms.Cancel;

        if (yClosingCanceled)
        {
          try
          {

            foreach (Form item in this._htxMDIChildFormByIDString.Values)
            {
              item.Close();
            }
          }
          catch (Exception ex)
          {
            DebugLogE.WriteLine(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
          }
        }

        return yClosingCanceled;
      }
      #endregion FormClosing

      return true;
    }

    /// <summary>
    /// Sets Cancel at the first E2KMDIChildForm whose PELMETRACanCloseForm is false and stops
    /// looking; forms of other types never veto. Overrides can add their own checks.
    /// </summary>
    protected virtual void OnPELMETRACloseMDIForms(System.ComponentModel.CancelEventArgs e)
    {
      foreach (Form item in this._htxMDIChildFormByIDString.Values)
      {
        E2KMDIChildForm yE2KMDIChildForm = item as E2KMDIChildForm;

        if (yE2KMDIChildForm != null)
        {
          if (!yE2KMDIChildForm.PELMETRACanCloseForm)
          {
            e.Cancel = true;
            break; ;
          }
        }
      }
    }

    /// <summary>
    /// True only while MoveMDIChildFormToMDITabGroupWithPosition runs.
    /// </summary>
    public Boolean InMovingBetweenPanels
    {
      get { return _inMovingBetweenPanels; }
    }
    /// <summary>
    /// Use to get or set the bounds rectangle for the PELMETRATabbedMDIController.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Rectangle VirtualBounds
    {
      get { return _virtualBounds; }
      // Setting always re-lays out the groups, even when the value is unchanged;
      // MDIClient_SizeChanged compares first to avoid that.
      set
      {
        _virtualBounds = value;
        this.HandleSizeChanged();
      }
    }
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Int32 MDITabCount
    {
      // Counts group panels, not forms; 0 means the next added form creates a first group.
      get { return this._listeTabGroups.Count; }
    }
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRATabbedMDIPanelAlignment MDITabAlignment
    {
      get { return this._alignment; }
    }
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRATabbedMDIGroupPanel ActiveMDITabGroup
    {
      get { return this._activeMDITabGroup; }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Form ActiveMDIChildForm
    {
      // Changed only by SetActiveMDITabGroupIntern, which sets it to the selected form of the
      // newly active group.
      get { return this.ActiveMDIChildFormInternal; }
    }
    private Form ActiveMDIChildFormInternal
    {
      get { return this._activeMDIChildForm; }
      set { this._activeMDIChildForm = value; }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Form[] MDIChildForms { get { return this._htxMDIChildFormByIDString.ValuesToArray(); } }
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Int32 MDIChildFormCount { get { return this._htxMDIChildFormByIDString.Values.Count; } }
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Form[] MDIChildFormsUntabbed { get { return this._htxMDIUnTabbedChildForms.ValuesToArray(); } }
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Int32 MDIChildFormUnTabbedCount { get { return this._htxMDIUnTabbedChildForms.Values.Count; } }
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Boolean ContainsMDIChildFormUntabbed(Form yForm) { return this._htxMDIUnTabbedChildForms.ContainsKey(yForm); }

    /// <summary>
    /// Backs the custom add and remove accessors of all four events.
    /// </summary>
    private EventHandlerList Events { get { return this._events; } }

    internal Int32 DefaultTabAddAtPosition
    {
      get { return _defaultTabAddAtPosition; }
      set { _defaultTabAddAtPosition = value; }
    }
    public PELMETRAFormBase MDIParentForm
    {
      get { return this._MDIHostForm; }
    }

    #region MDIClient MDITabEvents

    /// <summary>
    /// A plain flag, not nested: one ResumeTabbing ends any number of SuspendTabbing calls. Forms
    /// added while tabbing is suspended stay untabbed, and resuming does not pick them up.
    /// </summary>
    public void SuspendTabbing() { _tabbingSuspended = true; }
    public void ResumeTabbing() { _tabbingSuspended = false; }

    private void _MDIClient_Layout(object sender, LayoutEventArgs e)
    {
    }

    #region MDIClient
    /// <summary>
    /// Tells if the tab manager is suspended.  If so, don't add the new form
    /// to a tab, as the form should be added later. 
    /// </summary>
    private void MDIClientChildForm_Added(Object sender, ControlEventArgs e)
    {
      if (_tabbingSuspended == false)
      {
        Form newForm = e.Control as Form;
        if (newForm != null)
        {
          this._htxFormsNeverActivated[newForm] = null; // damit wird die automatische Aktivierung der aktuellen Form unterbunden.
          // Redraw stays off until the new form is activated (OnMdiChildActivated) or leaves the
          // MdiClient again. A ReArrangeMDITabGroups run in between releases the lock earlier,
          // because the lock is a single flag.
          LockMdiClient();

          #region MDIChildFormUnTabbed
          // A form coming back from untabbed state, for example one re-tabbed by Shift-close in
          // yMDIChildForm_FormClosing, leaves the untabbed set here.
          if (_htxMDIUnTabbedChildForms.ContainsKey(newForm))
          {
            _htxMDIUnTabbedChildForms.Remove(newForm);
          }
          #endregion MDIChildFormUnTabbed

          // A form that already has an ID is not added a second time.
          if (!this.ContainsMDIChildForm(newForm))
          {
            this.AddMDIChildToActiveTabGroup(newForm);
          }

          // Raised also for forms that were already tabbed and therefore not re-added.
          RaiseMDIChildFormAdded(this, new E2KMDIChildFormEventArgs(newForm));
        }
      }
    }

    /// <summary>
    /// removes MDIChildforms from E2KMDIController if closed
    /// </summary>
    private void MDIClientChildForm_Removed(Object sender, ControlEventArgs e)
    {
      // works for MDIChildFormUntabbed and normal MDIChildForms
      Form RemovedForm = e.Control as Form;

      // If the form was never activated, its pending lock is released here, so removing a form
      // that was never shown does not leave the MdiClient without redraw.
      if (RemovedForm != null)
      {
        if (_htxFormsNeverActivated.ContainsKey(RemovedForm))
        {
          _htxFormsNeverActivated.Remove(RemovedForm);

          UnLockMdiClient();
        }

        RaiseMDIChildFormRemoved(this, new E2KMDIChildFormEventArgs(RemovedForm));
      }
    }

    /// <summary>
    /// Compares first, so an unchanged size does not trigger a relayout.
    /// </summary>
    private void MDIClient_SizeChanged(Object sender, EventArgs e)
    {
      Rectangle yVirtualBounds = (((sender as Control).Bounds));

      if (yVirtualBounds != this._virtualBounds)
      {
        this.VirtualBounds = yVirtualBounds;
      }
    }
    #endregion MDIClient
    #endregion MDIClient MDITabEvents

    #region MDIChildForm events
    /// <summary>
    /// Called from each hooked form's Activated handler: the form stops counting as never
    /// activated, and any MdiClient lock is released.
    /// </summary>
    internal void OnMdiChildActivated(object sender, EventArgs e)
    {
      Form yMDIChildForm = sender as Form;
      if (yMDIChildForm != null)
      {
        this._htxFormsNeverActivated.Remove(yMDIChildForm);
      }

      this.UnLockMdiClient();
    }
    /// <summary>
    /// Updates menus and ribbon when the host's active MDI child changes. Two forms are handled in
    /// turn: the previously selected form (if it still has a handle and is no longer active), then
    /// the new active form. An E2KMDIChildForm gets PELMETRAShowMenuAndRibbonElements; for any
    /// other form the ribbon band's tab bars are unselected. Skipped entirely during moves and
    /// programmatic adds.
    /// </summary>
    private void ParentForm_MdiChildActivate(Object sender, EventArgs e)
    {
      if (_inMovingBetweenPanels || _inManagingProgrammatically)
      {
        return;
      }

      // Null when no child is active; then only the previously selected form is handled.
      Form yActiveMDIChildForm = MDIParentForm.ActiveMdiChild;

      if (_lastSelectedPELMETRAChildForm != null)
      {
        if (_lastSelectedPELMETRAChildForm.IsHandleCreated)
        {
          if (_lastSelectedPELMETRAChildForm != yActiveMDIChildForm)
          {
            E2KMDIChildForm yE2KMDIChildForm = _lastSelectedPELMETRAChildForm as E2KMDIChildForm;
            if (yE2KMDIChildForm != null)
            {
              yE2KMDIChildForm.PELMETRAShowMenuAndRibbonElements();
            }
            else
            {
              if (E2KGUIManager.Ribbons.Band != null)
              {
                CALNETEC.Windows.Forms.E2KGUIManager.Ribbons.Band.PELMETRAUnselectAllRibbonTabBars();
              }
            }
          }
        }
      }

      if (yActiveMDIChildForm != null)
      {
        if (yActiveMDIChildForm.IsHandleCreated)
        {
          E2KMDIChildForm yE2KMDIChildForm = yActiveMDIChildForm as E2KMDIChildForm;
          if (yE2KMDIChildForm != null)
          {
            yE2KMDIChildForm.PELMETRAShowMenuAndRibbonElements();
          }
          else
          {
            if (E2KGUIManager.Ribbons.Band != null)
            {
              CALNETEC.Windows.Forms.E2KGUIManager.Ribbons.Band.PELMETRAUnselectAllRibbonTabBars();
            }
          }
        }
      }

      // Remembered even when null, so the next activation has no previous form to handle.
      this._lastSelectedPELMETRAChildForm = yActiveMDIChildForm;
    }

    /// <summary>
    /// Handles Ctrl+F4 (close) and Ctrl+Tab / Ctrl+Shift+Tab (next / previous tab).
    /// </summary>
    /// <param name="yKeyDataGesamt"></param>
    /// <returns>true if the key was handled</returns>
    public Boolean ProcessCommandKeyHook(Keys yKeyDataGesamt)
    {
      // Splits the key data. For example, Ctrl+Shift+Tab gives modifiers Control|Shift and key
      // code Tab, which selects the previous tab. Only the Control bit is tested, so an extra
      // modifier such as Alt does not stop the match.
      Keys yModifierKey = yKeyDataGesamt & Keys.Modifiers;
      Keys yKeyKeyCode = yKeyDataGesamt & Keys.KeyCode;

      Boolean yKeyHandled = false;

      if ((yModifierKey & Keys.Control) == Keys.Control)
      {
        if (yKeyKeyCode == Keys.F4)
        {
          PELMETRATabbedMDIGroupPanel yATG = this._activeMDITabGroup;
          // Without an active group nothing is handled, and false lets the caller process the key.
          if (yATG != null)
          {
            Form yAF = yATG.PELMETRAGetSelectedMDIChildFormByTabSelected();

            // Ctrl+F4 counts as handled only when the active group has a selected form to close.
            if (yAF != null)
            {
              yKeyHandled = true;
              E2KGUIManager.DebugLog.AddIfActive("E2KMDITabManager", "ParentForm_KeyDown: F4 Close: {0}", yAF.Text);
              yAF.Close();
            }
          }
        }
        else if (yKeyKeyCode == Keys.Tab)
        {
          PELMETRATabbedMDIGroupPanel yATG = this._activeMDITabGroup;
          if (yATG != null)
          {
            if ((yModifierKey & Keys.Shift) == Keys.Shift)
            {
              E2KGUIManager.DebugLog.AddIfActive("E2KMDITabManager", "ParentForm_KeyDown: Strg+Shift-Tab -> Previous");
              yKeyHandled = true;
              yATG.PELMETRASelectPreviousTab();
            }
            else
            {
              E2KGUIManager.DebugLog.AddIfActive("E2KMDITabManager", "ParentForm_KeyDown: Strg-Tab -> Next");
              yKeyHandled = true;
              yATG.PELMETRASelectNextTab();
            }
          }
        }
      }

      return yKeyHandled;
    }
    #endregion MDIChildForm events

    /// <summary>
    /// Asks every tabbed form that is a PELMETRABaseForm to resize itself; forms of other types are
    /// skipped.
    /// </summary>
    public void PELMETRAHandleSizeChanged()
    {
      foreach (var item in this.MDIChildForms)
      {
        if (item is CALNETEC.Windows.Forms.PELMETRABaseForm)
        {
          (item as CALNETEC.Windows.Forms.PELMETRABaseForm).DoReSize();
        }
      }
    }



    /// <summary>
    /// Runs whenever VirtualBounds is set.
    /// </summary>
    private void HandleSizeChanged()
    {
      this.ReArrangeMDITabGroups();
    }

    #region DecisionMethods
    /// <summary>
    /// Does nothing for null, untabbed or unknown forms; otherwise the form's own group selects its
    /// tab.
    /// </summary>
    public void ActivateMDIChildForm(Form yMDIChildForm)
    {
      if (yMDIChildForm != null)
      {
        // ist die MDIChildForm in einer der Tabs enthalten (kann auch toten Verweis enthalten)?
        PELMETRATabbedMDIGroupPanel yTGByChild = GetMDITabGroupByChildForm(yMDIChildForm);

        if (yTGByChild != null)
        {
          // jetzt den Tab in der Tabgroup aktivieren
          yTGByChild.PELMETRAActivateMDIChildForm(yMDIChildForm);
        }
      }
    }

    /// <summary>
    /// does MDIChildForm exist in any TabGroup?
    /// </summary>
    public bool ContainsMDIChildForm(Form yMDIChildForm)
    {
      // A form counts as contained exactly when its saved state has an ID.
      // RemoveMDIChildFromMDICache removes the state, so untabbed and closed forms return false.
      if (yMDIChildForm != null)
      {
        return GetMDIChildFormID(yMDIChildForm) != "";
      }
      return false;
    }

    /// <summary>
    /// yName is the form's ID string, the same value that tab labels use as their Name.
    /// </summary>
    internal void OnMoveToPreviousTab(String yName)
    {
      Form yMDICF = this.GetMDIChildFormByID(yName);

      if (yMDICF != null)
      {
        this.MoveMDIChildFormToPreviousTabGroup(yMDICF);
      }
    }
    internal void OnMoveToNextTab(String yName)
    {
      Form yMDICF = this.GetMDIChildFormByID(yName);

      if (yMDICF != null)
      {
        this.MoveMDIChildFormToNextTabGroup(yMDICF);
      }
    }
    internal void OnNewHorizontalTab(String yName)
    {
      Form yMDICF = this.GetMDIChildFormByID(yName);

      if (yMDICF != null)
      {
        this.AddMDITabGroupAndMoveMDIChildform(PELMETRATabbedMDIPanelAlignment.Horizontal, yMDICF);
      }
    }
    internal void OnNewVerticalTab(String yName)
    {
      Form yMDICF = this.GetMDIChildFormByID(yName);

      if (yMDICF != null)
      {
        this.AddMDITabGroupAndMoveMDIChildform(PELMETRATabbedMDIPanelAlignment.Vertical, yMDICF);
      }
    }
    internal void OnCloseMDIChildform(String yName)
    {
      Form yMDICF = this.GetMDIChildFormByID(yName);

      if (yMDICF != null)
      {
        yMDICF.Close();
      }
    }
    internal void OnCloseExceptThisMDIChildform(String yName)
    {


      // Closes every tabbed form in all groups except the named one; the group lookup only checks
      // that the named form is tabbed.
      Form yMDICF = this.GetMDIChildFormByID(yName);
      var yMDITabGroup = this.GetMDITabGroupByChildForm(yMDICF);

      if (yMDICF != null && yMDITabGroup != null)
      {
        // Copied first because each close can remove a form from the ID map through FormClosed.
        foreach (var item in new List<Form>(this.MDIChildForms))
        {
          if (item != yMDICF)
          {
            item.Close();
          }
        }
      }
    }
    /// <summary>
    /// Untabs only an E2KMDIChildForm that allows it, calling its hooks before and after taking it
    /// out of the group.
    /// </summary>
    internal void OnUnTabMDIChildform(String yName)
    {
      Form yMDICF = this.GetMDIChildFormByID(yName);

      if (yMDICF != null)
      {
        E2KMDIChildForm yPelmetraCF = yMDICF as E2KMDIChildForm;
        if (yPelmetraCF != null)
        {
          if (yPelmetraCF.OnE2KMDICanUnTab())
          {
            yPelmetraCF.OnE2KMDIBeforeReTabbing();
            this.UnTabMDIChildFromMDITabGroupIntern(yMDICF);
            yPelmetraCF.OnE2KMDIUnTabbed();
          }
        }
      }
    }

    internal void AddMDIChildToActiveTabGroup(Form yMDIChildForm)
    {
      this.AddMDIChildToActiveTabGroupIntern(yMDIChildForm);
    }
    /// <summary>
    /// Redraws the tab of a form, for example after its caption changed; untabbed forms are
    /// ignored.
    /// </summary>
    internal void RefreshTabButtonByMDIChildForm(Form yMDIChildForm)
    {
        PELMETRATabbedMDIGroupPanel yGroup = this.GetMDITabGroupByChildForm(yMDIChildForm);

        if (yGroup != null)
        {
          yGroup.PELMETRARefreshTabByMDIChild(yMDIChildForm);
        }
    }
    #endregion DecisionMethods

    #region CRUD

    #region CRUD MDIChildForm
    /// <summary>
    /// Creates the first group on demand, so with zero groups the new form lands in a fresh group
    /// that becomes the active one.
    /// </summary>
    internal void AddMDIChildToActiveTabGroupIntern(Form yMDIChildForm)
    {
      if (MDITabCount == 0)
      {
        this._activeMDITabGroup = this.AddMDITabGroup();
      }
      this.AddMDIChildToMDITabGroupIntern(this._activeMDITabGroup, yMDIChildForm, E2KMDIAddOptions.NewChildForm, this.DefaultTabAddAtPosition);
    }

    internal void AddMDIChildToMDITabGroupIntern(PELMETRATabbedMDIGroupPanel yMDITabGroup, Form yMDIChildForm)
    {
      AddMDIChildToMDITabGroupIntern(yMDITabGroup, yMDIChildForm, E2KMDIAddOptions.NewChildForm, this.DefaultTabAddAtPosition);
    }
    /// <summary>
    /// The group panel decides whether it accepts the form; only then is the form mapped to the
    /// group and its events hooked. _inManagingProgrammatically stays set during the add and is
    /// cleared in finally, even if the panel throws.
    /// </summary>
    private void AddMDIChildToMDITabGroupIntern(PELMETRATabbedMDIGroupPanel yMDITabGroup, Form yMDIChildForm, E2KMDIAddOptions yOptions, Int32 yPosition)
    {
      try
      {
        this._inManagingProgrammatically = true;
        bool yAdd = false;

        if (yMDITabGroup != null)
        {
          yAdd = yMDITabGroup.PELMETRAAddMDIChildForm(yMDIChildForm, yOptions, yPosition);

          if (yAdd)
          {
            _htxMDITabGroupsByChildForm[yMDIChildForm] = yMDITabGroup;
            AddLocalAndVerlinkeMDIChildFormEvents(yMDIChildForm);
          }
        }
      }
      finally
      {
        this._inManagingProgrammatically = false;
      }
    }
    /// <summary>
    /// Takes a tabbed form out of its group and shows it as a top-level window. It removes the tab,
    /// records the form as untabbed, detaches it from the MDI parent, restores its saved styles and
    /// drops its ID and state. Its event hooks stay, which lets Shift-close in
    /// yMDIChildForm_FormClosing re-tab it. An emptied group is removed. Errors are logged, not
    /// thrown.
    /// </summary>
    internal void UnTabMDIChildFromMDITabGroupIntern(Form yMDIChildForm)
    {
      try
      {
        PELMETRATabbedMDIGroupPanel yMDITabGroup = this._htxMDITabGroupsByChildForm[yMDIChildForm];

        if (yMDITabGroup != null)
        {
          yMDITabGroup.PELMETRARemoveTabByMDIChildForm(yMDIChildForm, false);
          _htxMDIUnTabbedChildForms[yMDIChildForm] = yMDIChildForm;

          // Clearing MdiParent takes the form out of the MdiClient, which raises
          // MDIClientChildForm_Removed.
          yMDIChildForm.MdiParent = null;
          yMDIChildForm.BringToFront();
          yMDIChildForm.ShowInTaskbar = true;

          // RestoreFormStyle brings back the borders, buttons and bounds saved when the form was
          // first tabbed.
          RemoveMDIChildFromMDICache(yMDIChildForm, E2KMDIRemoveStyleOptions.RestoreFormStyle);

          if (yMDITabGroup.MDIChildFormCount == 0)
          {
            this.RemoveMDITabGroup(yMDITabGroup);

            // The removed group may have been the active one, so the host's active child is
            // selected again in whichever group holds it.
            if (((Form)this._MDIHostForm).ActiveMdiChild != null)
            {
              this.ActivateMDIChildForm(((Form)this._MDIHostForm).ActiveMdiChild);
            }
          }
        }
      }
      catch (Exception ex)
      {
        DebugLogE.WriteLine(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
      }
    }

    /// <summary>
    /// Full cleanup for a closed form: it drops the tab, the cache entries and the event hooks and
    /// forgets the form as untabbed. Then the active group's last selected form is activated.
    /// </summary>
    internal void RemoveMDIChildFrom(Form yMDIChildForm)
    {
      this.RemoveMDIChildFormAndUnlinkIntern(yMDIChildForm, E2KMDIRemoveOptions.RemoveFromCache);

      #region _htxMDIUnTabbedChildForms

      if (this.ContainsMDIChildFormUntabbed(yMDIChildForm))
      {
        this._htxMDIUnTabbedChildForms.Remove(yMDIChildForm);
      }
      #endregion _htxMDIUnTabbedChildForms
      if (this.ActiveMDITabGroup != null)
      {
        this.ActivateMDIChildForm(this.ActiveMDITabGroup.PELMETRAGetLastSelectedMDIChildForm());
      }
    }
    /// <summary>
    /// With RemoveFromCache the form also loses its ID, state and event hooks. With
    /// DontRemoveFromCache, used while moving, all of these stay, so the form can join another
    /// group as the same form. A group left empty is removed.
    /// </summary>
    internal void RemoveMDIChildFormAndUnlinkIntern(Form yMDIChildForm, E2KMDIRemoveOptions yOptions)
    {
      PELMETRATabbedMDIGroupPanel yMITabGroup = this._htxMDITabGroupsByChildForm[yMDIChildForm];

      if (yMITabGroup != null)
      {
        yMITabGroup.PELMETRARemoveTabByMDIChildForm(yMDIChildForm, false);

        if (yOptions == E2KMDIRemoveOptions.RemoveFromCache)
        {
          // The saved styles are dropped here without being applied back to the form.
          RemoveMDIChildFromMDICache(yMDIChildForm, E2KMDIRemoveStyleOptions.DontRestoreFormStyle);
          RemoveLocalAndEntlinkeMDIChildFormEvents(yMDIChildForm);
        }

        if (yMITabGroup.MDIChildFormCount == 0)
        {
          this.RemoveMDITabGroup(yMITabGroup);
        }
      }
    }

    #region SetActiveMDITabGroup
    /// <summary>
    /// Makes a group active, sets the active form to that group's selected tab and lets each group
    /// update its active look. The look update needs the group to still have its MDITabController.
    /// The change event is raised in every case, a null group included; exceptions are logged.
    /// </summary>
    internal void SetActiveMDITabGroupIntern(PELMETRATabbedMDIGroupPanel yMDITabGroupToActivate)
    {
      try
      {
      this._activeMDITabGroup = yMDITabGroupToActivate;

      if (yMDITabGroupToActivate != null)
      {
        if (yMDITabGroupToActivate.MDITabController != null)
        {
          this.ActiveMDIChildFormInternal = yMDITabGroupToActivate.PELMETRAGetSelectedMDIChildFormByTabSelected();

          // Values repeats a group once per form it holds, so a group with three forms is asked
          // three times.
          foreach (PELMETRATabbedMDIGroupPanel item in this._htxMDITabGroupsByChildForm.Values)
          {
            item.PELMETRAShowTabbedMDIPanelActiveIfContainsActiveChildForm();
          }
        }
      }


      this.RaiseActiveMDITabGroupChanged(this, new E2KMDITabGroupEventArgs(this._activeMDITabGroup));
      }
      catch (Exception ex)
      {
        DebugLogE.WriteLine(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
      }
    }

    /// <summary>
    /// A null form throws inside the try and is caught here, so callers never see the exception; it
    /// is only logged.
    /// </summary>
    internal void SetActiveMDITabGroupByFormAfterSelect(Form yMDIChildForm)
    {
      try
      {
        if (yMDIChildForm == null)
        {
          throw new ArgumentNullException("MDIChildForm");
        }

        SetActiveMDITabGroupIntern(this._htxMDITabGroupsByChildForm[yMDIChildForm]);
      }
      catch (Exception ex)
      {
        DebugLogE.WriteLine(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
      }
    }
    #endregion SetActiveMDITabGroup

    /// <summary>
    /// Returns the GUID string created when the form's state was first saved, or an empty string
    /// for a form without state.
    /// </summary>
    public String GetMDIChildFormID(Form yMDIChildForm)
    {
      return _MDIChildStates.GetIDByMDIChildForm(yMDIChildForm);
    }

    public Form GetMDIChildFormByID(String yID)
    {
      return this._htxMDIChildFormByIDString[yID, null];
    }

    /// <summary>
    /// An empty ID means the form is not tabbed, and no label lookup is made.
    /// </summary>
    public PELMETRATabLabel GetTabLabelByChildForm(Form yMDIChildForm)
    {
      var yID = this.GetMDIChildFormID(yMDIChildForm);

      return yID != "" ? this.GetTabLabelByChildFormID(yID) : null;
    }

    /// <summary>
    /// Finds the label by scanning the group's tabs for the one whose Name equals the ID; null when
    /// none matches.
    /// </summary>
    public PELMETRATabLabel GetTabLabelByChildFormID(String yID)
    {
      var yTGP = this.GetMDITabGroupByChildFormID(yID);

      if (yTGP != null)
      {
        foreach (var item in yTGP.PELMETRAGetContainedTabs())
        {
          if (item.Name == yID)
          {
            return item;
          }
        }
      }

      return null;
    }

    internal PELMETRATabbedMDIGroupPanel GetMDITabGroupByChildForm(Form yMDIChildForm)
    {
      return this._htxMDITabGroupsByChildForm[yMDIChildForm, null];
    }
    internal PELMETRATabbedMDIGroupPanel GetMDITabGroupByChildFormID(String yID)
    {
      Form yMDIChildForm = this.GetMDIChildFormByID(yID);
      if (yMDIChildForm != null)
      {
        return this._htxMDITabGroupsByChildForm[yMDIChildForm, null];
      }
      return null;
    }
    #endregion CRUD MDIChildForm

    #region CRUD TabGroups

    /// <summary>
    /// A new group needs an active group with at least two forms, so the moved form leaves the old
    /// group non-empty. The alignment must also still be Undefined or equal the request. Example:
    /// after a Vertical split, a Horizontal request returns false until only one group is left.
    /// </summary>
    internal Boolean CanCreateNewMDITabGroup(PELMETRATabbedMDIPanelAlignment yAlignment)
    {
      return this._activeMDITabGroup != null 
        && this._activeMDITabGroup.MDIChildFormCount > 1
        && (this._alignment == PELMETRATabbedMDIPanelAlignment.Undefined
        || this._alignment == yAlignment);
    }
    /// <summary>
    /// Previous exists for any index of 1 or more; with groups [A, B, C], a form in A returns
    /// false.
    /// </summary>
    internal Boolean CanMoveMDIChildFormPrevious(Form yMDIChildForm)
    {
      if (yMDIChildForm != null)
      {
        PELMETRATabbedMDIGroupPanel yTG = _htxMDITabGroupsByChildForm[yMDIChildForm];
        if (yTG != null)
        {
          return _listeTabGroups.IndexOf(yTG) >= 1;
        }
      }

      return false;
    }
    /// <summary>
    /// With groups [A, B, C], a form in B (index 1) passes 1 &lt; 2 and returns true; a form in C
    /// (index 2) returns false.
    /// </summary>
    internal Boolean CanMoveMDIChildFormNext(Form yMDIChildForm)
    {
      if (yMDIChildForm != null)
      {
        PELMETRATabbedMDIGroupPanel yTG = _htxMDITabGroupsByChildForm[yMDIChildForm];
        if (yTG != null)
        {
          Int32 yI = _listeTabGroups.IndexOf(yTG);

          return yI >= 0 && yI < _listeTabGroups.Count - 1;
        }
      }

      return false;
    }

    /// <summary>
    /// Moves the form to the group just before its own in _listeTabGroups; does nothing for the
    /// first group or an untabbed form.
    /// </summary>
    internal void MoveMDIChildFormToPreviousTabGroup(Form yMDIChildForm)
    {
      if (yMDIChildForm != null)
      {
        PELMETRATabbedMDIGroupPanel yTG = _htxMDITabGroupsByChildForm[yMDIChildForm];
        if (yTG != null)
        {
          Int32 yI = _listeTabGroups.IndexOf(yTG);

          if (yI >= 1)
          {
            PELMETRATabbedMDIGroupPanel yNewTG = _listeTabGroups[yI - 1];
            this.MoveMDIChildFormToTabGroup(yMDIChildForm, yNewTG);
          }
        }
      }
    }
    internal void MoveMDIChildFormToNextTabGroup(Form yMDIChildForm)
    {
      if (yMDIChildForm != null)
      {
        PELMETRATabbedMDIGroupPanel yTG = _htxMDITabGroupsByChildForm[yMDIChildForm];
        if (yTG != null)
        {
          Int32 yI = _listeTabGroups.IndexOf(yTG);

          if (yI >= 0 && yI < _listeTabGroups.Count - 1)
          {
            PELMETRATabbedMDIGroupPanel yNewTG = _listeTabGroups[yI + 1];
            this.MoveMDIChildFormToTabGroup(yMDIChildForm, yNewTG);
          }
        }
      }
    }
    internal void MoveMDIChildFormToTabGroup(Form yMDIChildForm, PELMETRATabbedMDIGroupPanel yNewTabGroup)
    {
      if (yMDIChildForm == null)
      {
        return;
      }

      this.MoveMDIChildFormToMDITabGroupWithPosition(yMDIChildForm, yNewTabGroup, DefaultTabAddAtPosition);
    }
    /// <summary>
    /// Moves a form between groups while keeping its ID, state and event hooks: it is unlinked from
    /// the old group without cache removal and added to the new one as an existing form.
    /// _inMovingBetweenPanels keeps ParentForm_MdiChildActivate quiet in between and is cleared
    /// even on exceptions.
    /// </summary>
    internal void MoveMDIChildFormToMDITabGroupWithPosition(Form yMDIChildForm, PELMETRATabbedMDIGroupPanel yNewTabGroup, Int32 yPosition)
    {
      try
      {
        this._inMovingBetweenPanels = true;
        this.RemoveMDIChildFormAndUnlinkIntern(yMDIChildForm, E2KMDIRemoveOptions.DontRemoveFromCache);
        this.AddMDIChildToMDITabGroupIntern(yNewTabGroup, yMDIChildForm, E2KMDIAddOptions.MoveExistingChildForm, yPosition);
        this.ActivateMDIChildForm(yMDIChildForm); // aktiviert auch die MDITabGroup
      }
      finally
      {
        this._inMovingBetweenPanels = false;
      }
    }

    /// <summary>
    /// Records a form as tabbed in a group and returns its ID, or an empty string for null. Styles
    /// are changed before the ID is read because ChangeFormStylesToTabbedMDI creates the state that
    /// holds the ID on first use. Reading it earlier would give an empty string for a new form.
    /// </summary>
    internal String AddMDIChildToMDICache(Form yMDIChildForm, PELMETRATabbedMDIGroupPanel yMITabGroup)
    {
      if (yMDIChildForm != null)
      {
        this._htxMDITabGroupsByChildForm[yMDIChildForm] = yMITabGroup;

        ChangeFormStylesToTabbedMDI(yMDIChildForm);

        String yID = GetMDIChildFormID(yMDIChildForm);
        this._htxMDIChildFormByIDString[yID] = yMDIChildForm;

        return yID;
      }

      return "";
    }
    /// <summary>
    /// The ID map entry is removed before the state, because the ID is read from the state. In the
    /// other order the lookup would return an empty string and leave the ID entry behind.
    /// </summary>
    internal void RemoveMDIChildFromMDICache(Form yMDIChildForm, E2KMDIRemoveStyleOptions yOptions)
    {
      if (yMDIChildForm != null)
      {
        if (yOptions == E2KMDIRemoveStyleOptions.RestoreFormStyle)
        {
          this._MDIChildStates.RestoreFormStylesForNonMDIDisplay(yMDIChildForm);
        }
        this._htxMDIChildFormByIDString.Remove(GetMDIChildFormID(yMDIChildForm));
        this._htxMDITabGroupsByChildForm.Remove(yMDIChildForm);
        this._MDIChildStates.RemoveStatusForMDIChild(yMDIChildForm);
      }
    }

    /// <summary>
    /// AddMDITabGroup returns null when CanCreateNewMDITabGroup refuses, and then the form stays
    /// where it is.
    /// </summary>
    internal void AddMDITabGroupAndMoveMDIChildform(PELMETRATabbedMDIPanelAlignment yAlignment, Form yMDIChildForm)
    {
      if (yMDIChildForm != null)
      {
        PELMETRATabbedMDIGroupPanel yTG = _htxMDITabGroupsByChildForm[yMDIChildForm];

        if (yTG != null)
        {
          PELMETRATabbedMDIGroupPanel yNewTG = this.AddMDITabGroup(yAlignment);

          if (yNewTG != null)
          {
            this.MoveMDIChildFormToTabGroup(yMDIChildForm, yNewTG);
          }
        }
      }
    }

    private void ChangeFormStylesToTabbedMDI(Form yMDIChildForm)
    {
      this._MDIChildStates.ChangeFormStylesToTabbedMDI(yMDIChildForm);
    }
    private void RestoreFormStylesForNonMDIDisplay(Form yMDIChildForm)
    {
      this._MDIChildStates.RestoreFormStylesForNonMDIDisplay(yMDIChildForm);
    }
    #region AddMDITabGroup
    /// <summary>
    /// The controller-wide alignment is fixed only when the new group is allowed, so a refused
    /// request leaves the layout alone.
    /// </summary>
    private PELMETRATabbedMDIGroupPanel AddMDITabGroup(PELMETRATabbedMDIPanelAlignment yAlignment)
    {
      PELMETRATabbedMDIGroupPanel yNewTabGroup = null;

      if (this.CanCreateNewMDITabGroup(yAlignment))
      {
        this._alignment = yAlignment;
        yNewTabGroup = this.AddMDITabGroup();
      }

      return yNewTabGroup;
    }
    /// <summary>
    /// Creates a group, appends it, adds it to the host's controls, scales it to the host's last
    /// scale factor and re-lays out all groups. The new group is not made active here.
    /// </summary>
    private PELMETRATabbedMDIGroupPanel AddMDITabGroup()
    {
      PELMETRATabbedMDIGroupPanel yMDITabGroup = new PELMETRATabbedMDIGroupPanel(this, _tabGroupsCount++);
      this._listeTabGroups.Add(yMDITabGroup);

      MDIParentForm.Controls.Add(yMDITabGroup);
      yMDITabGroup.EnsureScaled(MDIParentForm.LastAppliedScaleFactor);

      this.ReArrangeMDITabGroups();

      return yMDITabGroup;
    }

    /// <summary>
    /// Unregisters the group and re-lays out the rest. It raises the active-group event and
    /// disposes the panel last, after it is out of every list.
    /// </summary>
    private void RemoveMDITabGroup(PELMETRATabbedMDIGroupPanel yMDITabGroupToRemove)
    {
      this._listeTabGroups.Remove(yMDITabGroupToRemove);
      MDIParentForm.Controls.Remove(yMDITabGroupToRemove);

      // Change if the Active Group was Removed
      if (yMDITabGroupToRemove == this._activeMDITabGroup)
      {
        if (this._listeTabGroups.Count > 0)
        {
          // The fallback is always the first remaining group, not a neighbour of the removed one.
          this._activeMDITabGroup = this._listeTabGroups[0];
        }
        else
        {
          this._activeMDITabGroup = null;
        }
      }

      // With one group or none left there is no split, so the next split may choose either
      // alignment.
      if (this._listeTabGroups.Count <= 1)
      {
        this._alignment = PELMETRATabbedMDIPanelAlignment.Undefined;
      }
      this.ReArrangeMDITabGroups();

      this.SetActiveMDITabGroupIntern(this._activeMDITabGroup);

      yMDITabGroupToRemove.Dispose();
    }

    /// <summary>
    /// Splits VirtualBounds evenly among the groups in list order. Horizontal or Undefined stacks
    /// full-width strips: height 600 with 3 groups gives strips of 200 at tops 0, 200 and 400.
    /// Vertical places full-height columns: width 900 with 2 groups gives 450 at lefts 0 and 450.
    /// Integer division drops the remainder, so height 601 still gives 200-pixel strips.
    /// </summary>
    private void ReArrangeMDITabGroups()
    {
      // The lock here and the unlock in finally bracket the changes. Since the lock is one flag,
      // this also releases a lock left pending by MDIClientChildForm_Added.
      LockMdiClient();
      try
      {

      Int32 yC = this._listeTabGroups.Count;

      if (yC > 0)
      {
        #region Teilt den Platz und ordnet die TabGroups neu an
        Int32 yH;
        Int32 yV;
        Rectangle yVBoundsME;

        if (this._alignment == PELMETRATabbedMDIPanelAlignment.Horizontal ||
          this._alignment == PELMETRATabbedMDIPanelAlignment.Undefined)
        {
          // Erzeugt horizontale Tabs
          yVBoundsME = this.VirtualBounds;
          yH = yVBoundsME.Height / yC;
          yV = 0;

          foreach (PELMETRATabbedMDIGroupPanel p in this._listeTabGroups)
          {
            yVBoundsME = this.VirtualBounds;

            var yNewBounds = new Rectangle(
              yVBoundsME.Left,
              yVBoundsME.Top + yV,
              yVBoundsME.Width,
              yH);

            // Only changed bounds are assigned, so panels that keep their place are not laid out
            // again.
            if (p.VirtualBounds != yNewBounds)
            {
              p.VirtualBounds = yNewBounds;
            }

            yV += yH;
          }
        }
        else if (this._alignment == PELMETRATabbedMDIPanelAlignment.Vertical)
        {
          // Erzeugt vertikale Tabs
          yVBoundsME = this.VirtualBounds;
          Int32 yW = yVBoundsME.Width / yC;
          Int32 yH2 = 0;

          foreach (PELMETRATabbedMDIGroupPanel p in this._listeTabGroups)
          {
            yVBoundsME = this.VirtualBounds;

            var yNewBounds = new Rectangle(
              yVBoundsME.Left + yH2,
              yVBoundsME.Top,
              yW,
              yVBoundsME.Height);

            if (p.VirtualBounds != yNewBounds)
            {
              p.VirtualBounds = yNewBounds;
            }

            yH2 += yW;
          }
        }
        #endregion
      }
      }
      catch (Exception ex)
      {
        // Exceptions are only logged; the finally block still turns redraw back on.
        DebugLogE.WriteLine(ex.ToString());
      }
      finally
      {
        UnLockMdiClient();
      }
    }
    #endregion AddMDITabGroup
    #endregion CRUD TabGroups
    #endregion CRUD


    internal Boolean MdiClientLocked
    {
      get
      {
        return _mdiClientLocked;
      }
    }

    /// <summary>
    /// Does nothing when already locked or when the MdiClient is missing or disposed.
    /// </summary>
    internal void LockMdiClient()
    {
      if (this._MDIClient != null && !this._MDIClient.IsDisposed)
      {
        if (!_mdiClientLocked)
        {
          _mdiClientLocked = true;
          SendMessage(this._MDIClient.Handle, WM_SETREDRAW, (IntPtr)0, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// Turning redraw back on does not repaint by itself. RedrawWindow then invalidates, erases and
    /// repaints the MdiClient, its frame and all child windows before returning.
    /// </summary>
    internal void UnLockMdiClient()
    {
      if (this._MDIClient != null && !this._MDIClient.IsDisposed)
      {
        if (_mdiClientLocked)
        {
          SendMessage(this._MDIClient.Handle, WM_SETREDRAW, (IntPtr)1, IntPtr.Zero);
          RedrawWindow(this._MDIClient.Handle, IntPtr.Zero, IntPtr.Zero, RDW_ERASE | RDW_INVALIDATE | RDW_INTERNALPAINT | RDW_ALLCHILDREN | RDW_ERASENOW | RDW_FRAME);

          _mdiClientLocked = false;
        }
      }
    }

    /// <summary>
    /// Factory method to return a custom context.
    /// </summary>
    public virtual PELMETRATabbedMDIContextMenu OnPELMETRACreateNewTabButtonPopupMenu(IContainer components)
    {
      return new PELMETRATabbedMDIContextMenu(components);
    }

    /// <summary>
    /// Hooks the form's events only once: the form is recorded in _htxLinkedForms, so repeated
    /// adds, such as moves between groups, do not add handlers twice.
    /// </summary>
    private void AddLocalAndVerlinkeMDIChildFormEvents(Form yMDIChildForm)
    {
      if (!_htxLinkedForms.ContainsKey(yMDIChildForm))
      {
        _htxLinkedForms[yMDIChildForm] = yMDIChildForm;
        yMDIChildForm.Activated += new EventHandler(yMDIChildForm_Activated);
        yMDIChildForm.Deactivate += new EventHandler(yMDIChildForm_Deactivate);
        yMDIChildForm.FormClosing += new FormClosingEventHandler(yMDIChildForm_FormClosing);
        yMDIChildForm.FormClosed += new FormClosedEventHandler(yMDIChildForm_FormClosed);
        yMDIChildForm.TextChanged += new EventHandler(yMDIChildForm_TextChanged);
      }
    }
    private void RemoveLocalButStayLinkedToMDIChildFormEvents(Form yMDIChildForm)
    {
    }
    /// <summary>
    /// Unhooks only forms recorded as linked and then forgets them; any other form is left
    /// untouched.
    /// </summary>
    private void RemoveLocalAndEntlinkeMDIChildFormEvents(Form yMDIChildForm)
    {
      if (_htxLinkedForms.ContainsKey(yMDIChildForm))
      {
        yMDIChildForm.Activated -= new EventHandler(yMDIChildForm_Activated);
        yMDIChildForm.Deactivate -= new EventHandler(yMDIChildForm_Deactivate);
        yMDIChildForm.FormClosing -= new FormClosingEventHandler(yMDIChildForm_FormClosing);
        yMDIChildForm.FormClosed -= new FormClosedEventHandler(yMDIChildForm_FormClosed);
        yMDIChildForm.TextChanged -= new EventHandler(yMDIChildForm_TextChanged);

        _htxLinkedForms.Remove(yMDIChildForm);
      }
    }
    /// <summary>
    /// Releases a pending MdiClient lock via OnMdiChildActivated, selects the form's tab in its
    /// group and notifies ITabbedMDIChildForm implementers.
    /// </summary>
    private void yMDIChildForm_Activated(object sender, EventArgs e)
    {
      Form yMDIChildForm = sender as Form;

      if (yMDIChildForm != null)
      {
        E2KGUIManager.DebugLog.AddIfActive("E2KMDITabManager", "this.yMDIChildForm_Activated({0})", yMDIChildForm);

        this.OnMdiChildActivated(sender, e);

        if (this.ContainsMDIChildForm(yMDIChildForm))
        {
          PELMETRATabbedMDIGroupPanel yMDITabGroup = this._htxMDITabGroupsByChildForm[yMDIChildForm];
          // The ID doubles as the tab's name, which is how the group finds the tab to select.
          String yMDIChildFormID = GetMDIChildFormID(yMDIChildForm);
          yMDITabGroup.PELMETRASelectTabByName(yMDIChildFormID, false);
        }
        if (yMDIChildForm is ITabbedMDIChildForm)
        {
          ((ITabbedMDIChildForm)yMDIChildForm).OnTabbedMDIActivated(this, EventArgs.Empty);
        }
      }
    }
    private void yMDIChildForm_Deactivate(object sender, EventArgs e)
    {
      Form yMDIChildForm = sender as Form;

      if (yMDIChildForm != null)
      {
        E2KGUIManager.DebugLog.AddIfActive("E2KMDITabManager", "this.yMDIChildForm_Deactivated({0})", yMDIChildForm);

        if (yMDIChildForm is ITabbedMDIChildForm)
        {
          ((ITabbedMDIChildForm)yMDIChildForm).OnTabbedMDIDeactivate(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Keeps the tab caption in step with the form's Text; untabbed forms are ignored.
    /// </summary>
    private void yMDIChildForm_TextChanged(object sender, EventArgs e)
    {
      Form yMDIChildForm = sender as Form;
      if (yMDIChildForm != null)
      {
        if (ContainsMDIChildForm(yMDIChildForm))
        {
          this.GetMDITabGroupByChildForm(yMDIChildForm).PELMETRARefreshTabByMDIChild(yMDIChildForm);
        }
      }
    }
    /// <summary>
    /// After full cleanup, the host's active child is read before the closed form leaves the
    /// MdiClient, and afterwards it is selected again in its group if it is a different form. The
    /// closed form is disposed here only when the MDI parent itself is closing.
    /// </summary>
    private void yMDIChildForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      Form yMDIChildForm = sender as Form;

      if (yMDIChildForm != null)
      {
        this.RemoveMDIChildFrom(yMDIChildForm);

        if (_removeFromMDIClient)
        {
          Form yActiveMDIChildForm = _MDIHostForm.ActiveMdiChild;
          // When the form is still a child of the MdiClient, this raises ControlRemoved and so
          // MDIClientChildForm_Removed.
          _MDIClient.Controls.Remove(yMDIChildForm);
          if (e.CloseReason == CloseReason.MdiFormClosing)
          {
            yMDIChildForm.Dispose();
          }

          if (yActiveMDIChildForm != yMDIChildForm)
          {
            this.ActivateMDIChildForm(yActiveMDIChildForm);
          }
        }
      }
    }
    /// <summary>
    /// Shift-close of an untabbed E2KMDIChildForm re-tabs it instead of closing it. Its hooks are
    /// removed, it is set back to Normal and given the host as MDI parent. That sends it through
    /// MDIClientChildForm_Added into the active group, which hooks it again, and the close is
    /// cancelled. Tabbed forms and other close reasons close normally.
    /// </summary>
    private void yMDIChildForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      if (!e.Cancel)
      {
        Form yMDIChildForm = sender as Form;
        if (yMDIChildForm != null)
        {
          if (!ContainsMDIChildForm(yMDIChildForm))
          {
            if (e.CloseReason == CloseReason.UserClosing
              && Control.ModifierKeys == Keys.Shift)
            {
              E2KMDIChildForm yE2KMDICF = yMDIChildForm as E2KMDIChildForm;
              if (yE2KMDICF != null)
              {
                if (yE2KMDICF.OnE2KMDICanUnTab())
                {
                  yE2KMDICF.OnE2KMDIBeforeReTabbing();
                  // Unhooking first lets the re-add hook the events afresh, since
                  // AddLocalAndVerlinkeMDIChildFormEvents skips forms still marked as linked.
                  this.RemoveLocalAndEntlinkeMDIChildFormEvents(yMDIChildForm);
                  yMDIChildForm.WindowState = FormWindowState.Normal;
                  yMDIChildForm.MdiParent = MDIParentForm;
                  yE2KMDICF.OnE2KMDIReTabbed();
                  e.Cancel = true;
                  return;
                }
              }
            }
          }
        }
      }
    }

    #region CLASS PELMETRATabbedMDIChildStates
    /// <summary>
    /// Public class representing the collection of TabbedMDIChildStates
    /// managed by a TabbedMDIManager.
    /// </summary>
    [Serializable]
    public class PELMETRATabbedMDIChildStates : IDisposable
    {
      /// <summary>
      /// A form has an entry from its first tabbing until RemoveStatusForMDIChild removes it.
      /// </summary>
      private CALNETEC.Common.HashtableEx<Form, TabbedMDIChildState> _htxMDIChildStates = 
        new CALNETEC.Common.HashtableEx<Form, TabbedMDIChildState>();

      /// <summary>
      /// Empty string when the form has no state; ContainsMDIChildForm relies on this.
      /// </summary>
      public String GetIDByMDIChildForm(Form yMDIChildForm)
      {
        if (_htxMDIChildStates.Keys.Contains(yMDIChildForm))
        {
          return _htxMDIChildStates[yMDIChildForm].ID;
        }
        return "";
      }

      public void RemoveStatusForMDIChild(Form yMDIChildForm)
      {
        if (_htxMDIChildStates.ContainsKey(yMDIChildForm))
        {
          _htxMDIChildStates.Remove(yMDIChildForm); //Remove TabbedMDIChildState
        }
      }
      /// <summary>
      /// The first call for a form saves its current styles and creates its ID; later calls reuse
      /// that state, so already-stripped styles never overwrite the saved ones. The form is then
      /// made borderless, without caption buttons or size grip, in Normal state with manual
      /// placement, for display inside a tab.
      /// </summary>
      public void ChangeFormStylesToTabbedMDI(Form yMDIChildForm)
      {
        TabbedMDIChildState ySaveState = _htxMDIChildStates[yMDIChildForm];

        if (ySaveState == null)
        {
          ySaveState = new TabbedMDIChildState(yMDIChildForm);
          ySaveState.Bounds = yMDIChildForm.Bounds;
          _htxMDIChildStates[yMDIChildForm] = ySaveState; //Add TabbedMDIChildState
        }

        ySaveState.IsTabbed = true;

        yMDIChildForm.WindowState = FormWindowState.Normal;
        yMDIChildForm.Location = new Point(0, 0); // to work around anchored problems of child
        yMDIChildForm.StartPosition = FormStartPosition.Manual;
        yMDIChildForm.FormBorderStyle = FormBorderStyle.None;
        yMDIChildForm.ControlBox = false;
        yMDIChildForm.HelpButton = false;
        yMDIChildForm.MaximizeBox = false;
        yMDIChildForm.MinimizeBox = false;
        yMDIChildForm.SizeGripStyle = SizeGripStyle.Hide;
      }

      /// <summary>
      /// Does nothing for a form that was never tabbed. Location and size are restored only for a
      /// Normal window state. The form's current icon is replaced by the saved copy,
      /// which the state still owns.
      /// </summary>
      public void RestoreFormStylesForNonMDIDisplay(Form yMDIChildForm)
      {
        TabbedMDIChildState ySaveState = _htxMDIChildStates[yMDIChildForm];

        if (ySaveState == null) //keine Tabs für diese MDIChildform
        {
          return;
        }

        ySaveState.IsTabbed = false;

        yMDIChildForm.StartPosition = ySaveState.StartPosition;
        yMDIChildForm.FormBorderStyle = ySaveState.formBorderStyle;
        yMDIChildForm.ControlBox = ySaveState.ControlBox;

        if (yMDIChildForm.Icon != null)
        {
          yMDIChildForm.Icon = null;
        }
        yMDIChildForm.Icon = ySaveState.Icon;

        yMDIChildForm.HelpButton = ySaveState.HelpButton;
        yMDIChildForm.MaximizeBox = ySaveState.MaximizeBox;
        yMDIChildForm.MinimizeBox = ySaveState.MinimizeBox;
        yMDIChildForm.SizeGripStyle = ySaveState.SizeGripStyle;
        yMDIChildForm.WindowState = ySaveState.WindowState;
        if (ySaveState.WindowState == FormWindowState.Normal)
        {
          yMDIChildForm.Location = ySaveState.Bounds.Location;
          yMDIChildForm.Size = ySaveState.Bounds.Size;
        }
      }

      /// <summary>
      /// Releases unmanaged and - optionally - managed resources
      /// </summary>
      public void Dispose()
      {
        {
          #region Multi Code
          if (_htxMDIChildStates != null)
          {
            // Each state owns its icon clone, so disposing the states releases those icons.
            foreach (TabbedMDIChildState value in _htxMDIChildStates.Values)
            {
              value.Dispose(); 
            }
            _htxMDIChildStates.Clear();
          }
          #endregion

          _htxMDIChildStates = null;
        }
      }
      #region CLASS TabbedMDIChildState
      /// <summary>
      /// Snapshot of a form's window styles and bounds taken when it is first tabbed, plus the GUID
      /// string that marks the form as tabbed.
      /// </summary>
      public class TabbedMDIChildState : IDisposable 
      {
        internal Boolean IsTabbed;
        internal String ID = "";
        internal FormBorderStyle formBorderStyle;
        internal Boolean ControlBox;
        internal Boolean HelpButton;
        internal Boolean MaximizeBox;
        internal Boolean MinimizeBox;
        internal Boolean ShowInTaskBar;
        internal SizeGripStyle SizeGripStyle;
        internal FormStartPosition StartPosition;
        internal Rectangle Bounds;
        internal FormWindowState WindowState;
        internal Icon Icon;

        public TabbedMDIChildState(Form yMDIChild)
        {
          // A new GUID per state, so a form tabbed again after untabbing (which removes its state)
          // gets a new ID.
          ID = System.Guid.NewGuid().ToString();
          Bounds = yMDIChild.Bounds;
          StartPosition = yMDIChild.StartPosition;
          formBorderStyle = yMDIChild.FormBorderStyle;

          if (Icon != null)
          {
            Icon.Dispose();
            Icon = null;
          }

          // A clone, so the saved icon stays independent of later changes to the form's own Icon;
          // this state owns it and disposes it in Dispose.
          Icon = yMDIChild.Icon.Clone() as Icon;

          ControlBox = yMDIChild.ControlBox;
          HelpButton = yMDIChild.HelpButton;
          MaximizeBox = yMDIChild.MaximizeBox;
          MinimizeBox = yMDIChild.MinimizeBox;
          ShowInTaskBar = yMDIChild.ShowInTaskbar;
          SizeGripStyle = yMDIChild.SizeGripStyle;
          WindowState = yMDIChild.WindowState;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
          {
            if (this.Icon != null)
            {
              this.Icon.Dispose();
              this.Icon = null;
            }
          }
        }
      } 
      #endregion CLASS TabbedMDIChildState
    } 
    #endregion CLASS PELMETRATabbedMDIChildStates
  }
}
