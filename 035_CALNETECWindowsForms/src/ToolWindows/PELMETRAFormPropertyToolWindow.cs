/*
 * Shows an arbitrary object in a PropertyGrid inside a tool window and keeps the displayed values
 * current. The static Show passes the object, caption, image key and topmost flag to the forms
 * watchdog, and SetObject applies the same values to a window. Once the form is shown, a
 * one-second timer repeatedly refreshes the grid so that changes made elsewhere to the object
 * appear, and closing the form stops that timer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.ToolWindows
{
  public class PELMETRAFormPropertyToolWindow : PELMETRAFormToolWindow
  {
    private System.Windows.Forms.PropertyGrid ctlPropertyGrid;
    private System.Windows.Forms.Timer timerRefresh;

    /// <summary>
    /// The argument array lists the values in the same order as the parameters of the four-argument
    /// constructor and of SetObject.
    /// </summary>
    public static void Show(Form yParent, object yObject, string yCaption, string yImageKeyName = "", bool yTopMost = true)
    {
      E2KGUIManager.FormsWatchDog.PELMETRAShowOrActivateWithArgsIn<PELMETRAFormPropertyToolWindow>(
        yParent, new object[] { yObject, yCaption, yImageKeyName, yTopMost });
    }

    /// <summary>
    /// Can be called again on an open window to switch the grid to another object and caption.
    /// </summary>
    public void SetObject(object yObject, string yCaption, string yImageKeyName = "", bool yTopMost = true)
    {
      PELMETRASetCaptionAndIcon(yCaption, yImageKeyName);
      ctlPropertyGrid.SelectedObject = yObject;
      TopMost = yTopMost;
    }

    /// <summary>
    /// Chaining to this() runs InitializeComponent first, so ctlPropertyGrid exists before
    /// SetObject assigns SelectedObject.
    /// </summary>
    public PELMETRAFormPropertyToolWindow(object yObject, string yCaption, string yImageKeyName = "", bool yTopMost = true)
      : this()
    {
      SetObject(yObject, yCaption, yImageKeyName, yTopMost);
    }

    public PELMETRAFormPropertyToolWindow()
    {
      InitializeComponent();

      bool runmode = CALNETECRunMode.Active;
    }

    #region Component Designer generated code
    /// <summary>
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      ctlPropertyGrid = new System.Windows.Forms.PropertyGrid();
      timerRefresh = new System.Windows.Forms.Timer(components);
      SuspendLayout();
      //
      // ctlPropertyGrid
      //
      ctlPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      ctlPropertyGrid.HelpVisible = false;
      ctlPropertyGrid.Location = new System.Drawing.Point(4, 23);
      ctlPropertyGrid.Name = "ctlPropertyGrid";
      ctlPropertyGrid.Size = new System.Drawing.Size(404, 188);
      ctlPropertyGrid.TabIndex = 2;
      ctlPropertyGrid.ToolbarVisible = false;
      // 
      // timerRefresh
      // 
      this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
      //
      // PELMETRAFormPropertyToolWindow
      //
      AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      ClientSize = new System.Drawing.Size(412, 215);
      Controls.Add(ctlPropertyGrid);
      PELMETRACaption = "PELMETRAPropertyToolWindow";
      Name = "PELMETRAPropertyToolWindow";
      Controls.SetChildIndex(ctlPropertyGrid, 0);
      ResumeLayout(false);
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);

      // The refresh loop starts only once the form is visible, and each tick then comes about 1000
      // ms after the previous one.
      this.timerRefresh.Interval = 1000;
      this.timerRefresh.Start();
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      base.OnFormClosed(e);
      // Stopping here keeps ticks from refreshing the grid after the form has closed.
      this.timerRefresh.Stop();
    }

    private void timerRefresh_Tick(object sender, EventArgs e)
    {
      // Stopping before the refresh and restarting after it means the next tick is counted from
      // the end of this refresh, so a slow refresh cannot queue up further ticks.
      this.timerRefresh.Stop();

      this.ctlPropertyGrid.Refresh();

      this.timerRefresh.Start();
    }
  }
}
