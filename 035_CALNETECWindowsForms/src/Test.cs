/*
 * Adapts a plain Control to IE2KControlBase: each interface member is implemented explicitly and
 * forwards to the Control member of the same name, adding no state or logic of its own.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
  class Test:Control, IE2KControlBase
  {
    public Test()
    {
    }

    /// <summary>
    /// These explicit members can only be reached through an IE2KControlBase reference. Inside
    /// them, this.X binds to the inherited public Control member, so the getters, setters and the
    /// BringToFront and SendToBack calls do not recurse.
    /// </summary>
    bool IE2KControlBase.ContainsFocus
    {
      get { return this.ContainsFocus; }
    }

    Control.ControlCollection IE2KControlBase.Controls
    {
      get { return this.Controls; }
    }

    bool IE2KControlBase.Enabled
    {
      get { return this.Enabled; }
      set { this.Enabled = value; }
    }

    bool IE2KControlBase.IsHandleCreated
    {
      get { return this.IsHandleCreated; }
    }

    Point IE2KControlBase.Location
    {
      get { return this.Location; }
      set { this.Location = value; }
    }

    string IE2KControlBase.Name
    {
      get { return this.Name; }
      set { this.Name = value; }
    }

    Control IE2KControlBase.Parent
    {
      get { return this.Parent; }
      set { this.Parent = value; }
    }

    Size IE2KControlBase.Size
    {
      get { return this.Size; }
      set { this.Size = value; }
    }

    int IE2KControlBase.TabIndex
    {
      get { return this.TabIndex; }
      set { this.TabIndex = value; }
    }

    bool IE2KControlBase.Visible
    {
      get { return this.Visible; }
      set { this.Visible = value; }
    }

    void IE2KControlBase.BringToFront()
    {
      this.BringToFront();
    }

    void IE2KControlBase.SendToBack()
    {
      this.SendToBack();
    }


  }
}
