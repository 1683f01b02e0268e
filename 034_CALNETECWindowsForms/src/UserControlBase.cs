/*
 * User control that tracks whether its window handle exists. InvokeIfHandleExists marshals a
 * delegate through Control.Invoke when the handle exists and runs it directly otherwise.
 * OnHandleCreated sets the handle flag and OnHandleDestroyed clears it, and ShouldInvoke exposes
 * the flag so subclasses can override it. A per-instance counter limits nesting, so most nested
 * calls return null instead of running the delegate.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	public class UserControlBase : CALNETEC.Common.PELMETRAUserControl
	{
    private bool _handleExists = false;
    public UserControlBase()
    {
		}
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool HandleExists
    {
      get
      {
        return this._handleExists;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool ShouldInvoke
		{
			get
			{
				return this.HandleExists;
			}
		}

    private int _dontMakeStackOverFlow;
    public object InvokeIfHandleExists(Delegate yDelegate, object[] yParameters)
    {
      if (this.ShouldInvoke == true)
      {
        if (this._dontMakeStackOverFlow <= 0)
        {
          this._dontMakeStackOverFlow++;
          try
          {
            return base.Invoke(yDelegate, yParameters);
          }
          finally
          {
            this._dontMakeStackOverFlow--;
          }
        }
        else
        {
          Exception exc = new Exception("StackOverflow verhindert!!!");
          CALNETEC.Common.DebugLog.WriteLine("Fehler:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(exc));
          return null;
        }
      }
      else
      {
				// A nested call with no handle first asks the parent form to create this control's
				// handle on the form's thread. If a handle now exists, the delegate is invoked
				// through it. Errors are logged, and control falls through to the checks below.
				if (_dontMakeStackOverFlow > 0)
				{
					try
					{
            Form nnAncestor;
						if ((nnAncestor = this.FindForm()) != null)
						{
							nnAncestor.Invoke(new MethodInvoker(this.CreateHandle));
						}
						if (this.ShouldInvoke == true)
						{
							this._dontMakeStackOverFlow++;
							try
							{
								return base.Invoke(yDelegate, yParameters);
							}
							finally
							{
								this._dontMakeStackOverFlow--;
							}
						}
					}
					catch(Exception exc)
					{
						CALNETEC.Common.DebugLog.WriteLine("Fehler beim künstlichen Erzwingen des Handles!!!\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(exc));
					}
				}

				// A top-level call with no handle runs the delegate on the calling thread. Any
				// exception it throws is swallowed and null is returned.
				if (this._dontMakeStackOverFlow <= 0)
				{
					this._dontMakeStackOverFlow++;
					try
					{
						return yDelegate.DynamicInvoke(yParameters);
					}
					catch
					{
            return null;
					}
					finally
					{
						this._dontMakeStackOverFlow--;
					}
				}
				else
				{
					return null;
				}
      }
    }
    public object InvokeIfHandleExists(Delegate yDelegate)
    {
      return this.InvokeIfHandleExists(yDelegate, new object[] { });
    }


    protected override void OnHandleCreated(EventArgs e)
    {
      this._handleExists = true;
      base.OnHandleCreated(e);
    }
    protected override void OnHandleDestroyed(EventArgs e)
    {
      this._handleExists = false;
      base.OnHandleDestroyed(e);
    }
    private void InitializeComponent()
    {
      this.Name = "UserControlBase";
    }
  }
}
