/*
 * Shows a label with the control's Name until a list is needed, then swaps in a list built by the
 * subclass. PELMETRAEnsureListControl runs on the UI thread. It removes the placeholder and raises
 * the before-create event, then calls the abstract factory and customizes its result. After the
 * after-create event it sizes, docks, scales and adds the list. The filter tree and menu interface
 * members forward to protected virtual hooks that subclasses override. Events are kept in the
 * component's Events list, under private key objects.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.TreeViews;

namespace CALNETEC.Windows.Forms.ListControls
{
  /// <summary>
  /// Hosts a placeholder label until the real list is needed; the list is built by the subclass on
  /// the first call to PELMETRAEnsureListControl, then docked to fill this control.
  /// </summary>
  public abstract class PELMETRAListControlJIT : PELMETRAUserControl, IE2KFilterTreeViewEnabledControl, IE2KMenuItemProvider
  {
    /// <summary>
    /// Stays null until the factory returns a list, and is set back to null in Dispose.
    /// </summary>
    private PELMETRAListControl _listControl = null;
    private Label labelName;

    /// <summary>
    /// Only the identity of each key object matters; each one selects its own handler chain in
    /// Events.
    /// </summary>
    private object _eventKeyPELMETRAAfterCreateListControl = new object();
    private object _eventKeyPELMETRAOnCreateListControl = new object();
    private object _eventKeyPELMETRABeforeCreateListControl = new object();

    // ********************************************* PELMETRAEvents *********************************************
    
    [Category("PELMETRAListControlJIT")]
    public event EventHandler PELMETRABeforeCreateListControl
    {      
      // AddHandler combines this delegate with any already stored under the same key.
      add { Events.AddHandler(_eventKeyPELMETRABeforeCreateListControl, value); }
      remove { Events.RemoveHandler(_eventKeyPELMETRABeforeCreateListControl, value); }
    }    
    protected bool IsHookedPELMETRABeforeCreateListControl()
    {     
      // True when at least one handler is registered under the key, so subclasses can skip
      // preparing work that nobody would receive.
      return Events[_eventKeyPELMETRABeforeCreateListControl] != null;
    }    
    private void RaisePELMETRABeforeCreateListControl(object ySender, EventArgs yArgs)
    {      
      // The lookup yields null when nothing is subscribed, hence the check before invoking.
      EventHandler handler = (EventHandler)Events[_eventKeyPELMETRABeforeCreateListControl];
      if (handler != null)
      {
        handler(ySender, yArgs);  
      }
    }

    [Category("PELMETRAListControlJIT")]
    public event EventHandler PELMETRAOnCreateListControl
    {
      add { Events.AddHandler(_eventKeyPELMETRAOnCreateListControl, value); }
      remove { Events.RemoveHandler(_eventKeyPELMETRAOnCreateListControl, value); }
    }
    protected bool IsHookedPELMETRAOnCreateListControl()
    {     
      return Events[_eventKeyPELMETRAOnCreateListControl] != null;
    }    
    private void RaisePELMETRAOnCreateListControl(object ySender, EventArgs yArgs)
    {      
      EventHandler handler = (EventHandler)Events[_eventKeyPELMETRAOnCreateListControl];
      if (handler != null)
      {
        handler(ySender, yArgs);  
      }
    }

    [Category("PELMETRAListControlJIT")]
    public event EventHandler PELMETRAAfterCreateListControl
    {
      add { Events.AddHandler(_eventKeyPELMETRAAfterCreateListControl, value); }
      remove { Events.RemoveHandler(_eventKeyPELMETRAAfterCreateListControl, value); }
    }
    protected bool IsHookedPELMETRAAfterCreateListControl()
    {     
      return Events[_eventKeyPELMETRAAfterCreateListControl] != null;
    }    
    private void RaisePELMETRAAfterCreateListControl(object ySender, EventArgs yArgs)
    {      
      EventHandler handler = (EventHandler)Events[_eventKeyPELMETRAAfterCreateListControl];
      if (handler != null)
      {
        handler(ySender, yArgs);  
      }
    }

    //*************************************** Properties ***************************************    

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRAListControl ListControl
    {
      get { return _listControl; }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRAListControl ListControlEnsured
    {
      get
      {
        // Builds the list on first read. The result can still be null when the factory returned
        // null, and a later read will then try again.
        if (this._listControl == null)
        {
          PELMETRAEnsureListControl();
        }
        return this._listControl == null ? this.ListControl : this._listControl;        
      }
    }

    //*************************************** Constructor ***************************************

    public PELMETRAListControlJIT()
    {
      // Starts with only the placeholder label inside; the real list is not created here.
      InitializeComponent();
    }

    // ********************************************* Methods *********************************************


    protected abstract PELMETRAListControl OnPELMETRACreateListControl();
    /// <summary>
    /// Runs after the placeholder is removed and before the factory is called. Overrides should
    /// call base so the event is still raised.
    /// </summary>
    protected virtual void OnPELMETRABeforeCreateListControl(EventArgs e)
    {
      RaisePELMETRABeforeCreateListControl(this, e);
    }
    /// <summary>
    /// Runs after the list has been created and customized, but before it is sized, docked and
    /// added to Controls.
    /// </summary>
    protected virtual void OnPELMETRAAfterCreateListControl(EventArgs e)
    {
      RaisePELMETRAAfterCreateListControl(this, e);
    }

    //*************************************** Methods ***************************************

    private void InitializeComponent()
    {      
      this.labelName = new Label();      
      this.SuspendLayout();      
      // 
      // labelName
      // 
      this.labelName.Dock = DockStyle.Fill;
      this.labelName.Location = new Point(0, 0);
      this.labelName.Name = "labelName";
      this.labelName.Text = this.Name;
      this.Controls.Add(this.labelName);            
      this.ResumeLayout(false);      
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);      
      // InitializeComponent copied Name only once, at construction. This refresh shows a later
      // Name whenever CALNETECRunMode.Active is false. The label is null once the list exists,
      // hence the guard.
      if (!CALNETECRunMode.Active)
      {
        if (this.labelName != null)
        {
          this.labelName.Text = this.Name;                
        }
      }
    }

    public void PELMETRAEnsureListControl()
    {
      // Invoke is synchronous, so a caller on another thread waits until the list has been built
      // on the UI thread.
      if (this.InvokeRequired)
      {
        this.Invoke(new MethodInvoker(this.PELMETRAEnsureListControl));
        return;
      }

      if (this._listControl == null)
      {
        // The placeholder label is removed and disposed here, so this block runs once; later
        // calls find _listControl set and do nothing, unless the creation hook returned null.
        this.Controls.Clear();
        if (this.labelName != null)
        {
          this.labelName.Dispose();
        }
        this.labelName = null;
        // Subscribers to the before event find Controls already empty.
        this.OnPELMETRABeforeCreateListControl(EventArgs.Empty);
        this._listControl = this.OnPELMETRACreateListControl();        
        if (this._listControl != null)
        {
          // Customizing happens before the after event, so its handlers see the configured list.
          this._listControl.OnPELMETRACustomizeListControl();
        }
        OnPELMETRAAfterCreateListControl(EventArgs.Empty);        
        if (this._listControl != null)
        {
          // The size is copied before docking, and EnsureScaled uses the factor already applied to
          // this control, so the new list starts at matching size and scale.
          this._listControl.Size = this.Size;
          this._listControl.Dock = DockStyle.Fill;
          this._listControl.EnsureScaled(this.LastAppliedScaleFactor);
          this.Controls.Add(this._listControl);
        }                
      }
    }    

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Disposes the created list and clears the field, so ListControl returns null afterwards.
        if (this._listControl != null)
        {
          this._listControl.Dispose();
        }
        this._listControl = null;                
      }

      base.Dispose(disposing);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // With CALNETECRunMode.Active false, the control's Name is painted over its area.
      if (!CALNETECRunMode.Active)
      {
        TextRenderer.DrawText(e.Graphics, this.Name, this.Font, this.Bounds, this.ForeColor);
      }
    }

    /// <summary>
    /// Returns null by default, meaning no menu item for the URL; subclasses override this.
    /// </summary>
    protected virtual PELMETRAMenuItem OnPELMETRAGetMenuItem(string yURL)
    {
      return null;      
    }

    protected virtual bool OnPELMETRAIsResponsibleForTreeNode(PELMETRATreeNodeDescriptor yTreeNodeDescriptor)
    {
      return false;
    }

    protected virtual void OnPELMETRAProcessCurrentTreeNode(PELMETRATreeNodeDescriptor yTreeNodeDescriptor)
    {      
    }

    /// <summary>
    /// Returns an empty array rather than null by default.
    /// </summary>
    protected virtual TreeNode[] OnPELMETRACreateFilterTreeViewNodes()
    {      
      return new TreeNode[0];
    }

    /// <summary>
    /// The interface members are explicit, so they are reached only through the interface; each one
    /// forwards to its overridable hook.
    /// </summary>
    TreeNode[] IE2KFilterTreeViewEnabledControl.CreateFilterTreeViewNodes()
    {
      return this.OnPELMETRACreateFilterTreeViewNodes();
    }

    bool IE2KFilterTreeViewEnabledControl.IsResponsibleForTreeNode(PELMETRATreeNodeDescriptor yTreeNodeDescriptor)
    {
      return this.OnPELMETRAIsResponsibleForTreeNode(yTreeNodeDescriptor);
    }

    void IE2KFilterTreeViewEnabledControl.ProcessCurrentTreeNode(PELMETRATreeNodeDescriptor yTreeNodeDescriptor)
    {
      this.OnPELMETRAProcessCurrentTreeNode(yTreeNodeDescriptor);
    }

    PELMETRAMenuItem IE2KMenuItemProvider.GetPELMETRAMenuItem(string yURL)
    {
      return this.OnPELMETRAGetMenuItem(yURL);      
    }
  }  
}
