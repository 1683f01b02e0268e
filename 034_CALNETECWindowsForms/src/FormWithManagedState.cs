/*
 * Base form that gives subclasses two hooks, one to restore saved form state and one to save it.
 * OnLoad calls the restore hook after the base load handling, and OnClosed calls the save hook
 * before the base close handling. Each runs only when its Allow flag is true and the form has no
 * MdiParent. Both hooks are empty here. ApplyFormStateNow and CollectFormStateNow call them
 * directly and ignore the flags and the MDI check.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace CALNETEC.Windows.Forms

{
  /// <summary>
  /// Summary description for FormWithManagedState.
  /// </summary>
  public class FormWithManagedState : FormBase, IGUIStateTagged
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    private bool _allowApplyFormState = true;
    private bool _allowCollectFormState = true;
    public FormWithManagedState()
    {
      InitializeComponent();
    }
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.ClientSize = new System.Drawing.Size(220, 98);
      this.Name = "FormWithManagedState";
      this.Text = "FormWithManagedState";
      this.ResumeLayout(false);
    }
    [Category("Behaviour")]
    [DefaultValue(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Browsable(true)]
    public virtual bool AllowApplyFormState
    {
      get
      {
        return this._allowApplyFormState;
      }
      set
      {
        this._allowApplyFormState = value;
      }
    }
    [Category("Behaviour")]
    [DefaultValue(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Browsable(true)]
    public virtual bool AllowCollectFormState
    {
      get
      {
        return this._allowCollectFormState;
      }
      set
      {
        this._allowCollectFormState = value;
      }
    }
    /// <summary>
    /// Returns the control's Name. MDIFormState and MDIFormStateCollection use this value as the
    /// key for forms of this type, so overriding it changes which saved entry a form matches.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public virtual string GUIStateName
    {
      get
      {
        return this.Name;
      }
    }


    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // MDI children are skipped here, so this class never restores their state automatically.
      if (this.AllowApplyFormState && this.MdiParent == null)
      {
        this.OnApplyFormState(EventArgs.Empty);
      }
    }
    protected override void OnClosed(EventArgs e)
    {
      if (this.AllowCollectFormState && this.MdiParent == null)
      {
        this.OnCollectFormState(EventArgs.Empty);
      }
      base.OnClosed(e);
    }
    protected virtual void OnApplyFormState(EventArgs e)
    {
    }
    protected virtual void OnCollectFormState(EventArgs e)
    {
    }
    public void ApplyFormStateNow()
    {
      OnApplyFormState(EventArgs.Empty);
    }
    public void CollectFormStateNow()
    {
      OnCollectFormState(EventArgs.Empty);
    }
  }
}
