/*
 * Window that lists the data-object editors in a PELMETRADataObjectEditorListControl and refreshes
 * that list after PELMETRADataObjectMonitor.Objects changes. A change only starts a 200 ms
 * one-shot timer; the tick stops the timer and refreshes once, so a burst of changes within that
 * window yields a single refresh. The toolbar's TIMER button toggles whether ticks refresh at all,
 * and REFRESHLIST refreshes immediately. The form subscribes to CollectionChanged in the
 * constructor, in run mode only, and unsubscribes in Dispose.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Dialogs;

namespace CALNETEC.Windows.Forms.DataObjects
{
  public class PELMETRAFormDataObjectMonitor : PELMETRAFormWithManagedState
  {
    private PELMETRAToolStrip tsMain;
    private PELMETRAToolStripTopMostButton tsbTopMost;
    private PELMETRAToolStripButton tsbTimerActive;
    private PELMETRAToolStripButton tsbRefreshList;
    private System.ComponentModel.IContainer components;

    private PELMETRADataObjectEditorListControl ctlListe;
    private System.Windows.Forms.Timer timerRefresh;
    private void timerRefresh_Tick(object sender, EventArgs e)
    {
      // Stopping first makes the timer one-shot: it runs again only after the next StartTimer
      // call. When auto-refresh is off, the pending change is dropped rather than kept for later.
      this.StopTimer();
      if (_timerActive == true)
      {
        RefreshList();
      }
    }

    /// <summary>
    /// When called from another thread, for example by a CollectionChanged raiser, the call is
    /// re-run on the form's thread through Invoke, which waits for it to finish.
    /// </summary>
    private void StartTimer()
    {
      if (this.InvokeRequired == true)
      {
        this.Invoke(new MethodInvoker(this.StartTimer));
        return;
      }

      // Starting a Windows Forms timer that is already running does not reset its interval, so
      // repeated changes do not postpone the tick.
      this.timerRefresh.Start();
    }
    private void StopTimer()
    {
      if (this.InvokeRequired == true)
      {
        this.Invoke(new MethodInvoker(this.StopTimer));
        return;
      }

      this.timerRefresh.Stop();
    }


    protected override bool OnPELMETRASettingsUseInfoStorage() { return true; }

    /// <summary>
    /// While false, timer ticks skip the refresh. The TIMER button flips it, and REFRESHLIST sets
    /// it briefly during its own refresh.
    /// </summary>
    private bool _timerActive = true;

    public PELMETRAFormDataObjectMonitor()
    {
      //
      // Erforderlich für die Windows Form-Designerunterstützung
      //
      InitializeComponent();

      if (CALNETECRunMode.Active == true)
      {
        this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.DATAOBJECT.DataObject);

        tsMain = new PELMETRAToolStrip();
        tsMain.AutoFocusOnMouseEnter = E2KGUIManager.GUISettings.EditForms.ActivateFormOnFirstTSBClick;
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.MinimumSize = new System.Drawing.Size(24, 24);
        tsMain.Dock = DockStyle.Top;

        // Immer da
        tsbTopMost = new PELMETRAToolStripTopMostButton(this);
        tsbTopMost.Alignment = ToolStripItemAlignment.Right;

        tsbTimerActive = new PELMETRAToolStripButton("TIMER", "Auto-Refresh", ToolStripItemDisplayStyle.ImageAndText, PELMETRAImageNames.TIMER.StopWatchRefresh, "alle 2 sek");
        tsMain.PELMETRAAddItem(this.tsbTimerActive);
        tsbRefreshList = new PELMETRAToolStripButton("REFRESHLIST", "Aktualisieren", ToolStripItemDisplayStyle.ImageAndText, PELMETRAImageNames.VIEW.Refresh, "");
        tsMain.PELMETRAAddItem(this.tsbRefreshList);

        tsMain.PELMETRAAddSeparator("S1");

        tsMain.PELMETRAAddItem(this.tsbTopMost);

        this.tsMain.PELMETRAItemClicked += new ToolStripItemClickedEventHandler(this.tsMain_PELMETRAItemClicked);

        this.Controls.Add(this.tsMain);

        // Dispose removes this handler in every mode; removing a handler that was never added has
        // no effect.
        PELMETRADataObjectMonitor.Objects.CollectionChanged += new EventHandler(Objects_CollectionChanged);
      }
    }

    #region Overrides
    protected override void Dispose(bool disposing)
    {
      // Unregister Events
      PELMETRADataObjectMonitor.Objects.CollectionChanged -= new EventHandler(Objects_CollectionChanged); ;

      if (disposing == true)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    private void Objects_CollectionChanged(object sender, EventArgs e)
    {
      this.StartTimer();
    }
    #endregion

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);

      // The list is first filled on the first tick, 200 ms after the form appears.
      this.StartTimer();
    }


    private void tsMain_PELMETRAItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      switch (e.ClickedItem.Name)
      {
        case "REFRESHLIST":
          {
            // _timerActive is held false during the manual refresh and then restored, so the
            // auto-refresh setting is the same afterwards.
            bool bTimer = _timerActive;
            _timerActive = false;
            RefreshList();
            _timerActive = bTimer;
          }
          break;

        case "TIMER":
          // Only the button icon reflects the state; the button text stays the same.
          _timerActive = !_timerActive;
          if (_timerActive == true)
            tsbTimerActive.Image = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.TIMER.StopWatchRefresh);
          else
            tsbTimerActive.Image = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.TIMER.StopWatchPause);
          break;
      }
    }

    public void RefreshList()
    {
      this.ctlListe.PELMETRARefreshList("REFRESH");
    }

    #region Vom Windows Form-Designer generierter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.timerRefresh = new System.Windows.Forms.Timer(this.components);
      this.ctlListe = new PELMETRADataObjectEditorListControl();
      this.SuspendLayout();
      // 
      // timerRefresh
      // 
      this.timerRefresh.Interval = 200;
      this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
      // 
      // ctlListe
      // 
      this.ctlListe.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ctlListe.Location = new System.Drawing.Point(0, 0);
      this.ctlListe.Name = "ctlListe";
      this.ctlListe.Size = new System.Drawing.Size(472, 374);
      this.ctlListe.TabIndex = 0;
      // 
      // PELMETRAFormDataObjectMonitor
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.ClientSize = new System.Drawing.Size(472, 374);
      this.Controls.Add(this.ctlListe);
      this.Name = "PELMETRAFormDataObjectMonitor";
      this.Text = "CALNETEC Data-Objects-Monitor";
      this.ResumeLayout(false);

    }
    #endregion

  }
}
