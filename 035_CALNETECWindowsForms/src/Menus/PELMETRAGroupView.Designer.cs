using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Menus
{
  partial class PELMETRAGroupView
  {
    /// <summary> 
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private object _eventKeyItemClicked = new object();

    /// <summary>
    /// Item wurde geklickt.
    /// </summary>
    [Category("PELMETRAGroupView")]
    public event ToolStripItemClickedEventHandler ItemClicked
      {
      add
        {
        this.Events.AddHandler(_eventKeyItemClicked, value);
        }
      remove
        {
        this.Events.RemoveHandler(_eventKeyItemClicked, value);
        }
      }

    /// <summary>
    /// Abfrage, ob spezielles Event benutzt wird.
    /// </summary>
    protected bool IsHookedItemClicked()
      {
      return Events[_eventKeyItemClicked] != null;
      }

    /// <summary>
    /// Auslöser für spezielles Event
    /// </summary>
    /// <param name="ySender">Objekt, welches das Event ausgelöst hat.</param>
    /// <param name="yArgs">Argumente.</param>
    private void RaiseItemClicked(object ySender, ToolStripItemClickedEventArgs yArgs)
      {
      ToolStripItemClickedEventHandler aHandler = Events[_eventKeyItemClicked] as ToolStripItemClickedEventHandler;
      if (aHandler != null)
        {
        aHandler(ySender, yArgs);
        }
      }

    /// <summary> 
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code

    /// <summary> 
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      this.grpToolStrip = new System.Windows.Forms.GroupBox();
      this.tsGroupView = new System.Windows.Forms.ToolStrip();
      this.grpToolStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // grpToolStrip
      // 
      this.grpToolStrip.Controls.Add(this.tsGroupView);
      this.grpToolStrip.Dock = System.Windows.Forms.DockStyle.Fill;
      this.grpToolStrip.Location = new System.Drawing.Point(0, 0);
      this.grpToolStrip.Name = "grpToolStrip";
      this.grpToolStrip.Size = new System.Drawing.Size(150, 150);
      this.grpToolStrip.TabIndex = 5;
      this.grpToolStrip.TabStop = false;
      // 
      // tsGroupView
      // 
      this.tsGroupView.BackColor = System.Drawing.SystemColors.Window;
      this.tsGroupView.CanOverflow = false;
      this.tsGroupView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tsGroupView.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Table;
      this.tsGroupView.Location = new System.Drawing.Point(3, 16);
      this.tsGroupView.Name = "tsGroupView";
      this.tsGroupView.Padding = new System.Windows.Forms.Padding(4, 0, 1, 0);
      this.tsGroupView.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
      this.tsGroupView.Size = new System.Drawing.Size(144, 131);
      this.tsGroupView.TabIndex = 3;
      this.tsGroupView.Text = "GroupView";
      this.tsGroupView.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tsGroupView_ItemClicked);
      // 
      // PELMETRAGroupView
      // 
      this.Controls.Add(this.grpToolStrip);
      this.Name = "PELMETRAGroupView";
      this.grpToolStrip.ResumeLayout(false);
      this.grpToolStrip.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.GroupBox grpToolStrip;
    private System.Windows.Forms.ToolStrip tsGroupView;

  }
}
