/*
 * Serves as the base for child windows shown in a tabbed MDI host. It builds ribbon tab bars and
 * tool strips on first use from virtual factory hooks, merges them into a ribbon band or tool
 * strip panel when asked, and shows or hides them when the form is activated. When the form loses
 * its MDI parent or is disposed, it removes and disposes them; it can also do this on close if the
 * static flags allow. The two lists `_listTabBars` and `_listToolStrips` are the shared state: the
 * attach calls fill them through the `...ToMerge` getters, activation reads them, and detach
 * clears and nulls them so the next getter call rebuilds them. The class also raises a one-shot
 * delayed load after the first OnLoad, forwards tab context menu events to virtual hooks, and logs
 * lifecycle events through E2KGUIManager.DebugLog.
 */
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Ribbons;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.ToolTips;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TabbedMDI;

public class E2KMDIChildForm : PELMETRABaseForm, IE2KJITToolTipProvider
{
    /// <summary>
    /// Timer interval in milliseconds between the first OnLoad and OnPELMETRADelayedOnLoad. It is
    /// read only when the timer starts, so changing it after the first load has no effect.
    /// </summary>
    private int _onLoadDelayedInterval = 250;

    /// <summary>
    /// Static, so one value is shared by every child form. When true, OnFormClosed clears MdiParent
    /// before the base close handling runs.
    /// </summary>
    private static bool _unlinkMDInOnClosed = false;

    /// <summary>
    /// Static, shared by every child form. When true, OnFormClosed detaches ribbon tab bars and
    /// disposes tool strips instead of leaving that to Dispose.
    /// </summary>
    private static bool _unlinkRibbonOnClosed = false;

    private string _tabDescriptionText = "";

    private Color _tabDescriptionColor = Color.DimGray;

    private IContainer components = null;

    private PELMETRATabbedMDIContextMenu _tabContextMenu = null;

    private List<PELMETRAToolStrip> _listToolStrips = null;

    private List<PELMETRARibbonTabBar> _listTabBars = null;

    private PELMETRAToolStripPanel _toolStripPanel = null;

    private System.Windows.Forms.Timer timerOnLoadDelayed;

    /// <summary>
    /// Number of OnLoad calls so far. Only the call that sees 0 starts the delayed-load timer, so
    /// the delayed hook is raised once per instance.
    /// </summary>
    private int _countLoadPerformed = 0;

    private int _countShownPerformed = 0;

    private bool _delayedLoadPerformed = false;

    /// <summary>
    /// Last non-null MdiParent, kept so OnHandleCreated can tell a handle recreated after
    /// un-tabbing or re-tabbing from the very first handle creation.
    /// </summary>
    private Form _lastMDIParent = null;

    private object _activationArgs;

    [Browsable(true)]
    [DefaultValue(250)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Description("Wieviel später soll das OnPELMETRADelayedOnload nach dem OnLoad kommen (Default = 250ms)")]
    [Category("E2KMDIChildForm")]
    public int OnLoadDelayedInterval
    {
        get
        {
            return _onLoadDelayedInterval;
        }
        set
        {
            _onLoadDelayedInterval = value;
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int CountLoadPerformed => _countLoadPerformed;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int CountShownPerformed => _countShownPerformed;

    public bool DelayedLoadPerformed => _delayedLoadPerformed;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRATabbedMDIContextMenu TabContextMenu
    {
        get
        {
            // The menu is created on first read only. If the factory returns null, the field stays
            // null and the factory is asked again on every read.
            if (_tabContextMenu == null)
            {
                _tabContextMenu = OnE2KMDICreateTabContextMenu();
                if (_tabContextMenu != null)
                {
                    // Handlers are attached only to the instance created here, so they are wired
                    // exactly once per menu.
                    _tabContextMenu.PELMETRABeforePopup += _tabContextMenu_PELMETRABeforePopup;
                    _tabContextMenu.PELMETRAMenuItemClicked += _tabContextMenu_PELMETRAMenuItemClicked;
                }
            }
            return _tabContextMenu;
        }
    }

    protected virtual PELMETRATabbedMDIContextMenu OnE2KMDICreateTabContextMenu()
    {
        return null;
    }

    private void _tabContextMenu_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
    {
        OnE2KMDITabContextMenuBeforePopup(e);
    }

    protected virtual void OnE2KMDITabContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
    {
    }

    private void _tabContextMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
    {
        OnE2KMDITabContextMenuItemClicked(e);
    }

    protected virtual void OnE2KMDITabContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
    {
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public E2KMDIChildFormTabLabelMetaData TabLabelMetaData => OnPELMETRAGetMDITabLabelMetaData();

    protected virtual E2KMDIChildFormTabLabelMetaData OnPELMETRAGetMDITabLabelMetaData()
    {
        return null;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRARibbonTabBar[] PELMETRARibbonTabBarsToMerge
    {
        get
        {
            // The list is built on first read and reused until
            // OnPELMETRADetachFromRibbonAndDisposeTabBars nulls it; the next read then calls the
            // factory again for fresh bars.
            if (_listTabBars == null)
            {
                _listTabBars = new List<PELMETRARibbonTabBar>();
                _listTabBars.AddRange(OnPELMETRACreateRibbonTabBarsToMerge());

                foreach (PELMETRARibbonTabBar tabBar in _listTabBars)
                {
                    // The form ID suffix makes bar names unique per form, because
                    // OnPELMETRAAttachToRibbon skips any bar whose name the band already holds.
                    // For example, "Edit" on form 7 becomes "Edit_7", so a second form's "Edit_9"
                    // is still added.
                    tabBar.Name += "_" + PELMETRAFormID;
                    // Bars built later pick up the stored description text and colour here; the
                    // setters only update bars that already exist.
                    tabBar.DescriptionText = TabDescriptionText;
                    tabBar.DescriptionColor = TabDescriptionColor;
                }
            }
            // Returns a new array, so callers cannot change the cached list.
            return _listTabBars.ToArray();
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRAToolStrip[] PELMETRAToolStripsToMerge
    {
        get
        {
            if (_listToolStrips == null)
            {
                _listToolStrips = new List<PELMETRAToolStrip>();
                // Same lazy pattern as the tab bars, but names and descriptions are left as the
                // factory made them.
                _listToolStrips.AddRange(OnPELMETRACreateToolStripsToMerge());
            }
            return _listToolStrips.ToArray();
        }
    }

    protected virtual bool OnPELMETRAUseTextAsTabDescription()
    {
        return false;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string TabDescriptionText
    {
        get
        {
            return _tabDescriptionText;
        }
        set
        {
            _tabDescriptionText = value;
            // Each existing bar is invalidated so the new text is redrawn at once.
            if (_listTabBars != null)
            {
                foreach (PELMETRARibbonTabBar tabBar in _listTabBars)
                {
                    tabBar.DescriptionText = value;
                    tabBar.Invalidate();
                }
            }
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color TabDescriptionColor
    {
        get
        {
            return _tabDescriptionColor;
        }
        set
        {
            _tabDescriptionColor = value;
            if (_listTabBars != null)
            {
                foreach (PELMETRARibbonTabBar tabBar in _listTabBars)
                {
                    tabBar.DescriptionColor = value;
                    tabBar.Invalidate();
                }
            }
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object ActivationArgs
    {
        get
        {
            return _activationArgs;
        }
        set
        {
            _activationArgs = value;
        }
    }

    /// <summary>
    /// Explicit interface member, so it is visible only through IE2KJITToolTipProvider.
    /// </summary>
    bool IE2KJITToolTipProvider.UseJITToolTipText => true;

    public E2KMDIChildForm()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        timerOnLoadDelayed = new System.Windows.Forms.Timer(components);
        SuspendLayout();
        timerOnLoadDelayed.Tick += timerOnLoadDelayed_Tick;
        base.AutoScaleDimensions = new SizeF(96f, 96f);
        base.ClientSize = new System.Drawing.Size(293, 266);
        base.Name = "E2KMDIChildForm";
        ResumeLayout(performLayout: false);
    }

    protected override void Dispose(bool disposing)
    {
        // `components` owns the delayed-load timer, so disposing it also stops any pending tick.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        // Runs on every Dispose call, whatever the `disposing` value. If OnFormClosed already
        // detached, the lists are null and these calls do nothing.
        OnPELMETRADetachFromRibbonAndDisposeTabBars();
        OnPELMETRADetachFromToolStrips(yDisposing: true);
        base.Dispose(disposing);
        // Cleared after base disposal so the form no longer holds a reference to its former
        // parent.
        _lastMDIParent = null;
        E2KGUIManager.DebugLog.AddIfActive("E2KMDIChildForm", "MDIChildForm.Disposed {0} - {1}", Name, Text);
    }

    public virtual string GetJITToolTipText()
    {
        return Text;
    }

    public virtual string GetJITToolTipHeader()
    {
        return "";
    }

    public PELMETRATabLabel GetMDITabLabel()
    {
        if (base.InvokeRequired)
        {
            // Invoke blocks until the UI thread has run the lookup, which is needed because the
            // label is returned to the caller.
            return Invoke(new GetMDITabLabelDelegate(GetMDITabLabel)) as PELMETRATabLabel;
        }
        if (E2KGUIManager.TabbedMDI != null)
        {
            // Returns null when no tabbed MDI manager exists; otherwise the result is whatever the
            // manager finds for this form.
            return E2KGUIManager.TabbedMDI.GetTabLabelByChildForm(this);
        }
        return null;
    }

    public void PELMETRASetTabLabelDirty(bool yDirty)
    {
        PELMETRASetTabLabelDirty(yDirty, "");
    }

    public void PELMETRASetTabLabelDirty(bool yDirty, string yImageKeyPath)
    {
        if (base.InvokeRequired)
        {
            // BeginInvoke queues the call on the UI thread and returns immediately, so the label
            // may not be updated yet when this method returns.
            BeginInvoke(new SetTabLabelDirtyDelegate(PELMETRASetTabLabelDirty), yDirty, yImageKeyPath);
            return;
        }
        PELMETRATabLabel label = GetMDITabLabel();
        // The null-conditional skips the update when the form has no tab label.
        label?.PELMETRASetTabDirty(yDirty, yImageKeyPath);
    }

    public void PELMETRASetActivationArgsBeforeActivation(object yPELMETRAActivationArgs)
    {
        // The field is set before the hook runs, so overrides can read ActivationArgs as well as
        // the parameter.
        _activationArgs = yPELMETRAActivationArgs;
        OnPELMETRASetActivationArgsBeforeActivation(yPELMETRAActivationArgs);
    }

    protected virtual void OnPELMETRASetActivationArgsBeforeActivation(object yPELMETRAActivationArgs)
    {
    }

    public void PELMETRASetActivationArgsAfterActivation(object yPELMETRAActivationArgs)
    {
        // Same order as the before-activation variant: store the arguments first, then call the
        // hook.
        _activationArgs = yPELMETRAActivationArgs;
        OnPELMETRASetActivationArgsAfterActivation(yPELMETRAActivationArgs);
    }

    protected virtual void OnPELMETRASetActivationArgsAfterActivation(object yPELMETRAActivationArgs)
    {
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        if (_countLoadPerformed == 0)
        {
            // Only the first load configures and starts the timer; later OnLoad calls just
            // increase the counter.
            timerOnLoadDelayed.Interval = OnLoadDelayedInterval;
            timerOnLoadDelayed.Start();
        }
        _countLoadPerformed++;
    }

    private void timerOnLoadDelayed_Tick(object sender, EventArgs e)
    {
        // The flag is set and the timer stopped before the hook runs, so an override that takes
        // longer than the interval is not re-entered by another tick.
        _delayedLoadPerformed = true;
        timerOnLoadDelayed.Stop();
        OnPELMETRADelayedOnLoad();
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        _countShownPerformed++;
    }

    protected override void OnClosed(EventArgs e)
    {
        base.OnClosed(e);
        E2KGUIManager.DebugLog.AddIfActive("E2KMDIChildForm", "MDIChildForm.OnClosed {0} - {1}", Name, Text);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        if (_unlinkMDInOnClosed)
        {
            // Unlinks the form from its MDI parent before the base handlers and FormClosed
            // subscribers run.
            base.MdiParent = null;
        }
        if (_unlinkRibbonOnClosed)
        {
            OnPELMETRADetachFromRibbonAndDisposeTabBars();
            OnPELMETRADetachFromToolStrips(yDisposing: true);
        }
        base.OnFormClosed(e);
        E2KGUIManager.DebugLog.AddIfActive("E2KMDIChildForm", "MDIChildForm.OnFormClosed {0} - {1} e.Reason={2}", Name, Text, e.CloseReason);
    }

    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);
        // When the handle is recreated after the form once had a parent, a null MdiParent means it
        // was un-tabbed and a non-null one means it was re-tabbed. Both cases call
        // OnE2KMDIParentChanged. On the first creation `_lastMDIParent` is null, so neither branch
        // runs.
        if (_lastMDIParent != null && base.MdiParent == null)
        {
            E2KGUIManager.DebugLog.AddIfActive("E2KMDIChildForm", "MDIChildForm.Un-Tab from MDIManager {0} - {1}", Name, Text);
            OnE2KMDIParentChanged();
        }
        else if (_lastMDIParent != null && base.MdiParent != null)
        {
            E2KGUIManager.DebugLog.AddIfActive("E2KMDIChildForm", "MDIChildForm.Re-Tab from MDIManager {0} - {1}", Name, Text);
            OnE2KMDIParentChanged();
        }
        if (base.MdiParent != null)
        {
            // Updated only when a parent exists. After un-tabbing, the old parent is kept, so the
            // later re-tab is still recognised.
            _lastMDIParent = base.MdiParent;
        }
    }

    protected override void OnHandleDestroyed(EventArgs e)
    {
        base.OnHandleDestroyed(e);
        E2KGUIManager.DebugLog.AddIfActive("E2KMDIChildForm", "MDIChildForm.OnHandleDestroyed {0} - {1}", Name, Text);
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        base.OnFormClosing(e);
        E2KGUIManager.DebugLog.AddIfActive("E2KMDIChildForm", "MDIChildForm.OnFormClosing {0} - {1} e.Cancel={2} e.Reason={3}", Name, Text, e.Cancel, e.CloseReason);
    }

    protected override void OnClosing(CancelEventArgs e)
    {
        base.OnClosing(e);
        E2KGUIManager.DebugLog.AddIfActive("E2KMDIChildForm", "MDIChildForm.OnClosing {0} - {1} e.Cancel={2}", Name, Text, e.Cancel);
    }

    protected override void OnActivated(EventArgs e)
    {
        base.OnActivated(e);
        E2KGUIManager.DebugLog.AddIfActive("E2KMDIChildForm", "MDIChildForm.OnActivated {0} - {1}", Name, Text);
        // Each activation re-evaluates which ribbon tab bars and tool strips are shown for this
        // form.
        PELMETRAShowMenuAndRibbonElements();
    }

    protected override void OnDeactivate(EventArgs e)
    {
        base.OnDeactivate(e);
        E2KGUIManager.DebugLog.AddIfActive("E2KMDIChildForm", "MDIChildForm.OnDeactivate {0} - {1}", Name, Text);
    }

    protected override void OnTextChanged(EventArgs e)
    {
        base.OnTextChanged(e);
        if (OnPELMETRAUseTextAsTabDescription())
        {
            // Goes through the TabDescriptionText setter, so existing tab bars are updated and
            // redrawn.
            TabDescriptionText = Text;
        }
    }

    public void PELMETRAAttachToRibbon(PELMETRARibbonBand yRibbonBand)
    {
        OnPELMETRAAttachToRibbon(yRibbonBand);
    }

    public void PELMETRAAttachToToolStrip(PELMETRAToolStripPanel yPELMETRAToolStripPanel, PELMETRAToolStrip yAfter)
    {
        OnPELMETRAAttachToToolStrip(yPELMETRAToolStripPanel, yAfter);
    }

    public void PELMETRAShowMenuAndRibbonElements()
    {
        // A subclass can set Cancel in the before hook to skip all showing logic, including the
        // after hook.
        CancelEventArgs e = new CancelEventArgs();
        OnPELMETRABeforeShowMenuAndRibbonElements(e);
        if (!e.Cancel)
        {
            // A null list means the tab bars were never requested or were detached, so the ribbon
            // is left alone.
            if (_listTabBars != null)
            {
                if (_listTabBars.Count == 0)
                {
                    // An empty list, such as from the default factory, deselects every ribbon tab
                    // bar, so no other form's bar stays selected for this form.
                    E2KGUIManager.Ribbons.Band.PELMETRAUnselectAllRibbonTabBars();
                }
                else
                {
                    foreach (PELMETRARibbonTabBar ribbonTabBar in _listTabBars)
                    {
                        // Tab bars are touched only while focus is inside the form. Without focus
                        // the loop changes nothing, whereas tool strips below are hidden.
                        if (base.ContainsFocus)
                        {
                            // A Start-class bar is selected; every other bar only gets its tab
                            // head shown and is not selected.
                            if (ribbonTabBar.Class == PELMETRARibbonTabBarClass.Start)
                            {
                                ribbonTabBar.PELMETRASelectTabBar();
                            }
                            else
                            {
                                ribbonTabBar.PELMETRAShowTabHead();
                            }
                        }
                    }
                }
            }
            if (_listToolStrips != null)
            {
                foreach (PELMETRAToolStrip tabBar in _listToolStrips)
                {
                    // Each tool strip is visible exactly while this form contains focus.
                    tabBar.Visible = base.ContainsFocus;
                }
            }
            OnPELMETRAAfterShowMenuAndRibbonElements();
        }
    }

    protected virtual void OnPELMETRABeforeShowMenuAndRibbonElements(CancelEventArgs e)
    {
    }

    protected virtual void OnPELMETRAAfterShowMenuAndRibbonElements()
    {
    }

    protected virtual void OnPELMETRADelayedOnLoad()
    {
    }

    protected virtual void OnE2KMDIParentChanged()
    {
        // The base version reacts only to losing the parent. Re-tabbing does not re-attach; that
        // is left to the attach methods.
        if (base.MdiParent == null)
        {
            OnPELMETRADetachFromRibbonAndDisposeTabBars();
            OnPELMETRADetachFromToolStrips(yDisposing: false);
        }
    }

    protected virtual void OnPELMETRAAttachToRibbon(PELMETRARibbonBand yRibbonBand)
    {
        if (yRibbonBand != null)
        {
            foreach (PELMETRARibbonTabBar tabBar in PELMETRARibbonTabBarsToMerge)
            {
                // Checked by the suffixed name, so attaching the same form twice does not add its
                // bars again.
                if (!yRibbonBand.PELMETRAContainsTabBar(tabBar.Name))
                {
                    yRibbonBand.PELMETRAAddRibbonTabBar(this, tabBar, tabBar.SelectOnCreation());
                }
            }
        }
    }

    protected virtual void OnPELMETRADetachFromRibbonAndDisposeTabBars()
    {
        if (_listTabBars != null)
        {
            foreach (PELMETRARibbonTabBar tabBar in _listTabBars)
            {
                // Null or already disposed bars are skipped, but the list is still cleared below.
                if (tabBar != null && !tabBar.IsDisposed)
                {
                    tabBar.PELMETRARemoveTabBar(true);
                }
            }
            _listTabBars.Clear();
            // Nulling, not just clearing, makes PELMETRARibbonTabBarsToMerge rebuild through the
            // factory on next use.
            _listTabBars = null;
        }
    }

    protected virtual void OnPELMETRAAttachToToolStrip(PELMETRAToolStripPanel yPELMETRAToolStripPanel, PELMETRAToolStrip yAfter)
    {
        if (yPELMETRAToolStripPanel != null)
        {
            foreach (PELMETRAToolStrip toolStrip in PELMETRAToolStripsToMerge)
            {
                // Each strip is inserted after `yAfter`, in factory order.
                yPELMETRAToolStripPanel.PELMETRAAddToHostPanelAfter(toolStrip, yAfter);
            }
        }
        // Stored even when null, replacing any earlier panel.
        _toolStripPanel = yPELMETRAToolStripPanel;
    }

    /// <summary>
    /// The base version does not read `yDisposing`; it disposes every strip and nulls the list in
    /// both cases.
    /// </summary>
    protected virtual void OnPELMETRADetachFromToolStrips(bool yDisposing)
    {
        if (_listToolStrips != null)
        {
            foreach (PELMETRAToolStrip toolStrip in _listToolStrips)
            {
                toolStrip.Dispose();
            }
            _listToolStrips.Clear();
            _listToolStrips = null;
        }
    }

    /// <summary>
    /// The default empty array gives an empty, non-null list, so activation hides no strips.
    /// </summary>
    protected virtual PELMETRAToolStrip[] OnPELMETRACreateToolStripsToMerge()
    {
        return new PELMETRAToolStrip[0];
    }

    protected virtual PELMETRARibbonTabBar[] OnPELMETRACreateRibbonTabBarsToMerge()
    {
        // An empty default leads ShowMenuAndRibbonElements to deselect all ribbon tab bars on
        // activation.
        return new PELMETRARibbonTabBar[0];
    }

    public virtual bool PELMETRACanCloseForm => true;

    protected internal virtual bool OnE2KMDICanUnTab()
    {
        // Defaults to false; overrides opt in to being un-tabbed.
        return false;
    }

    protected internal virtual void OnE2KMDIBeforeUnTabbing()
    {
    }

    protected internal virtual void OnE2KMDIUnTabbed()
    {
    }

    protected internal virtual void OnE2KMDIBeforeReTabbing()
    {
    }

    protected internal virtual void OnE2KMDIReTabbed()
    {
    }

    /// <summary>
    /// Signature for marshalling GetMDITabLabel through Invoke.
    /// </summary>
    private delegate PELMETRATabLabel GetMDITabLabelDelegate();

    /// <summary>
    /// Signature for marshalling the two-argument PELMETRASetTabLabelDirty through BeginInvoke.
    /// </summary>
    private delegate void SetTabLabelDirtyDelegate(bool yDirty, string yImageKeyPath);
}
