/*
 * A WinForms MDI main form base that logs its window lifecycle events through
 * E2KGUIManager.DebugLog and offers two virtual hooks, which run a set delay after the first Load
 * and the first Shown. OnLoad and OnShown each start a one-shot timer only on their first call,
 * tracked by counters. Each timer's Tick stops the timer and calls OnPELMETRADelayedOnLoad or
 * OnPELMETRADelayedOnShown, which subclasses override. InitializeComponent creates both timers in
 * the components container, so they exist before OnLoad or OnShown use them, and Dispose releases
 * them with it.
 */
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
  public class E2KMDIMainForm : PELMETRAFormWithManagedState
  {
    /// <summary>
    /// Delay in milliseconds before OnPELMETRADelayedOnLoad runs. It is read only when the first
    /// Load starts the timer, so changing it afterwards has no effect.
    /// </summary>
    [Browsable(true), DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible), Category("E2KMDIMainForm"), Description("Wieviel später soll das OnPELMETRADelayedOnload nach dem OnLoad kommen (Default = 250ms)"), DefaultValue(250)]
    public int OnLoadDelayedInterval
    {
      get { return _onLoadDelayedInterval; }
      set { _onLoadDelayedInterval = value; }
    }
    int _onLoadDelayedInterval = 250;


    /// <summary>
    /// Delay in milliseconds before OnPELMETRADelayedOnShown runs after the first Shown. Its
    /// Description text is the same as OnLoadDelayedInterval's.
    /// </summary>
    [Browsable(true), DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible), Category("E2KMDIMainForm"), Description("Wieviel später soll das OnPELMETRADelayedOnload nach dem OnLoad kommen (Default = 250ms)"), DefaultValue(250)]
    public int OnShownDelayedIntervall
    {
      get { return _onShownDelayedInterval; }
      set { _onShownDelayedInterval = value; }
    }
    int _onShownDelayedInterval = 250;

    /// <summary>
    /// Both timers are created in InitializeComponent and belong to components.
    /// </summary>
    private Timer timerOnLoadDelayed;
    private Timer timerOnShownDelayed;

    public E2KMDIMainForm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Disposing components also disposes both timers, because they were created in that container.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    protected override void OnMdiChildActivate(EventArgs e)
    {
      base.OnMdiChildActivate(e);
      // Logs after the base call, so the name is of the child that is now active, or
      // "<NoMDIChild>" when none is active.
      E2KGUIManager.DebugLog.AddIfActive("E2KMDIMainForm", "OnMdiChildActivate {0}", ActiveMdiChild != null ? ActiveMdiChild.Name : "<NoMDIChild>");
    }


    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      E2KGUIManager.DebugLog.AddIfActive("E2KMDIMainForm", "OnSizeChanged {0} {1}", WindowState, Bounds);
    }


    protected override void OnLocationChanged(EventArgs e)
    {
      base.OnLocationChanged(e);
      E2KGUIManager.DebugLog.AddIfActive("E2KMDIMainForm", "OnLocationChanged {0} {1}", WindowState, Bounds);
    }

    /// <summary>
    /// Only the zero value of these counters matters: it marks the first Load or Shown, and every
    /// later call just increments the counter.
    /// </summary>
    private int _countLoadPerformed = 0;
    private int _countShownPerformed = 0;


    /// <summary>
    /// Empty by default. A subclass overrides it to run work once, after the delay. It is called
    /// from a WinForms timer Tick, so it runs on the UI thread.
    /// </summary>
    protected virtual void OnPELMETRADelayedOnLoad()
    {
    }

    protected virtual void OnPELMETRADelayedOnShown()
    {
    }

    /// <summary>
    /// Overrides the base hook with an empty body and does not call base, so this form does nothing
    /// at that point.
    /// </summary>
    protected override void OnPELMETRAEnsureVisibleOnCurrentScreens()
    {
    }


    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if (_countLoadPerformed == 0)
      {
        // With the default of 250, the hook runs about 250 ms after the first Load. A value of
        // zero or less makes this assignment throw.
        timerOnLoadDelayed.Interval = OnLoadDelayedInterval;
        timerOnLoadDelayed.Start();
      }
      _countLoadPerformed++;
    }


    void timerOnLoadDelayed_Tick(object sender, EventArgs e)
    {
      // Stopping the timer before calling the hook makes it fire once per start; without this, a
      // WinForms Timer would call OnPELMETRADelayedOnLoad every interval until stopped.
      timerOnLoadDelayed.Stop();
      OnPELMETRADelayedOnLoad();
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      // Same one-shot rule as OnLoad: only the first Shown schedules OnPELMETRADelayedOnShown,
      // using OnShownDelayedIntervall as read at that moment.
      if (_countShownPerformed == 0)
      {
        timerOnShownDelayed.Interval = OnShownDelayedIntervall;
        timerOnShownDelayed.Start();
      }
      _countShownPerformed++;
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);
      E2KGUIManager.DebugLog.AddIfActive("E2KMDIMainForm", "PELMETRAMainForm.OnHandleCreated {0} - {1}", Name, Text);
    }

    protected override void OnHandleDestroyed(EventArgs e)
    {
      base.OnHandleDestroyed(e);
      E2KGUIManager.DebugLog.AddIfActive("E2KMDIMainForm", "PELMETRAMainForm.OnHandleDestroyed {0} - {1}", Name, Text);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      base.OnFormClosed(e);
      E2KGUIManager.DebugLog.AddIfActive("E2KMDIMainForm", "PELMETRAMainForm.OnFormClosed {0} - {1} e.Reason={2}", Name, Text, e.CloseReason);
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      base.OnFormClosing(e);
      E2KGUIManager.DebugLog.AddIfActive("E2KMDIMainForm", "PELMETRAMainForm.OnFormClosing {0} - {1} e.Cancel={2} e.Reason={3}", Name, Text, e.Cancel, e.CloseReason);
    }

    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
      E2KGUIManager.DebugLog.AddIfActive("E2KMDIMainForm", "PELMETRAMainForm.OnClosed {0} - {1} - Deprecated, hier nix implementieren!", Name, Text);
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      base.OnClosing(e);
      E2KGUIManager.DebugLog.AddIfActive("E2KMDIMainForm", "PELMETRAMainForm.OnClosing {0} - {1} - Deprecated, hier nix implementieren! e.Cancel={2}", Name, Text, e.Cancel);
    }

    protected override void OnActivated(EventArgs e)
    {
      base.OnActivated(e);
      E2KGUIManager.DebugLog.AddIfActive("E2KMDIMainForm", "PELMETRAMainForm.OnActivated {0} - {1}", Name, Text);
    }

    protected override void OnDeactivate(EventArgs e)
    {
      base.OnDeactivate(e);
      E2KGUIManager.DebugLog.AddIfActive("E2KMDIMainForm", "PELMETRAMainForm.OnDeactivate {0} - {1}", Name, Text);
    }


    void timerOnShownDelayed_Tick(object sender, EventArgs e)
    {
      timerOnShownDelayed.Stop();
      // Logs before the hook runs, so the log shows when the delayed Shown work begins.
      E2KGUIManager.DebugLog.AddIfActive("E2KMDIMainForm", "PELMETRAMainForm.timerOnShownDelayed_Tick {0} - {1}", Name, Text);
      OnPELMETRADelayedOnShown();
    }

    private System.ComponentModel.IContainer components;


    /// <summary>
    /// The container has to exist before the timers, because each timer is created with it. The
    /// Tick wiring here is the only link between the timers and the delayed hooks.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.timerOnShownDelayed = new Timer(this.components);
      this.timerOnLoadDelayed = new Timer(this.components);
      this.SuspendLayout();
      //timerOnShownDelayed
      this.timerOnShownDelayed.Tick += new EventHandler(timerOnShownDelayed_Tick);
      //timerOnLoadDelayed
      this.timerOnLoadDelayed.Tick += new EventHandler(timerOnLoadDelayed_Tick);
      //E2KMDIMainForm
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.ClientSize = new System.Drawing.Size(292, 266);
      this.Name = "E2KMDIMainForm";
      this.Text = "E2KMDIMainForm";
      this.ResumeLayout(false);
    }
  }
}
