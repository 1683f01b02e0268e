/*
 * Base user control for tool windows, made of a header panel docked along the top and a body below
 * it. Clicks on the header's topmost and close labels, and notifications raised by the event
 * notifier, are passed to virtual hooks that do nothing here, so derived controls decide what
 * happens. That wiring is set up only when CALNETECRunMode.Active is true. Layout sets color the
 * header and the body, using either the active or the inactive set depending on whether the window
 * has focus.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.ToolWindows
{
  /// <summary>
  /// Summary description for PELMETRAToolWindowControl.
  /// </summary>
  public class PELMETRAToolWindowControl : PELMETRAToolWindowBaseControl, IE2KGUILayoutSetAwareControl
  {
    private System.ComponentModel.IContainer components;
    private PELMETRAToolWindowHeaderControl panelHeader;

    #region IE2KGUILayoutSetAwareControl

    protected override void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
    {
      // A call made from a non-UI thread is re-run synchronously on the control's own thread
      // through Invoke, and the original call then returns.
      if (InvokeRequired)
      {
        Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), new object[] { yRefreshType });
        return;
      }
    }

    /// <summary>
    /// If there is no header, nothing is applied at all. Otherwise focus chooses between ActiveSet
    /// and InActiveSet; the header takes that set's Header part, the control's body takes its Body
    /// part, and both branches use the same SplitterColor.
    /// </summary>
    protected virtual void OnApplyLayoutSet(PELMETRAToolWindowLayoutSet cs, Boolean yFocused)
    {
      if (PanelHeader != null)
      {
        if (yFocused)
        {
          panelHeader.OnApplyLayoutSet(cs.ActiveSet.Header);
          PELMETRAApplyColorSet(cs.ActiveSet.Body);
          this.SplitterColor = cs.SplitterColor;
        }
        else
        {
          panelHeader.OnApplyLayoutSet(cs.InActiveSet.Header);
          PELMETRAApplyColorSet(cs.InActiveSet.Body);
          this.SplitterColor = cs.SplitterColor;
        }
      }
    }
    #endregion

    #region PELMETRAEventNotification

    protected PELMETRAEventNotificationController cmEventNotifier;

    #endregion

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRAToolWindowHeaderControl PanelHeader { get { return panelHeader; } }


    public PELMETRAToolWindowControl()
    {
      InitializeComponent();
      bool run = CALNETECRunMode.Active;
      // Outside run mode, no click handlers or notifier subscription are attached.
      if (run)
      {
        PanelHeader.LabelTopMost.Click += new EventHandler(LabelTopMost_Click);
        PanelHeader.LabelClose.Click += new EventHandler(LabelClose_Click);
        cmEventNotifier.SetParentForDebug(this, PELMETRANotificationStartFromType.Immediately);
        cmEventNotifier.PELMETRAEventOccurred += new PELMETRANotificationEventHandler(cmEventNotifier_PELMETRAEventOccurred);
      }
    }

    /// <summary>
    /// Each click passes a new CancelEventArgs, and this class never reads its Cancel flag
    /// afterwards.
    /// </summary>
    protected virtual void OnLabelCloseClicked(CancelEventArgs e)
    {
    }

    protected virtual void OnLabelTopMostClicked(EventArgs e)
    {
    }

    private void LabelClose_Click(object sender, EventArgs e)
    {
      OnLabelCloseClicked(new CancelEventArgs());
    }

    private void LabelTopMost_Click(object sender, EventArgs e)
    {
      OnLabelTopMostClicked(EventArgs.Empty);
    }

    protected override void OnControlAdded(ControlEventArgs e)
    {
      base.OnControlAdded(e);
      // WinForms docks controls starting from the back of the z-order, so sending the header to
      // the back whenever another control is added lets it claim the top edge first. Other docked
      // controls then fill the space below it.
      if (e.Control != panelHeader)
        panelHeader.SendToBack();
    }

    public void PELMETRAEventNotificationCallValidate()
    {
      // Passes a Validate notification directly to the hook, so it skips the _uiEvents.Enabled
      // check applied to notifier events.
      OnPELMETRAEventNotification(PELMETRANotificationEventArgs.Validate(this));
    }

    protected virtual void OnPELMETRAEventNotification(PELMETRANotificationEventArgs e)
    {
    }


    private void cmEventNotifier_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
    {
      // Notifications from cmEventNotifier are dropped while _uiEvents.Enabled is false.
      if (this._uiEvents.Enabled == true)
      {
        OnPELMETRAEventNotification(e);
      }
    }


    #region Dispose
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region GUI Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.cmEventNotifier = new PELMETRAEventNotificationController(this.components);
      this.panelHeader = new PELMETRAToolWindowHeaderControl();
      this.SuspendLayout();
      //
      // panelHeader
      //
      this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelHeader.Location = new System.Drawing.Point(4, 4);
      this.panelHeader.Name = "panelHeader";
      this.panelHeader.Size = new System.Drawing.Size(402, 19);
      this.panelHeader.TabIndex = 0;
      this.Controls.Add(this.panelHeader);
      //
      // PELMETRAToolWindowControl
      //
      this.Name = "PELMETRAToolWindowControl";
      this.Size = new System.Drawing.Size(410, 162);
      SplitterActive = true;
      this.ResumeLayout(false);
    }
    #endregion
  }
}
