/*
 * Provides a tab label that keeps a reference to a tool window control and takes its name and text
 * from that control's definition.
 */
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.ToolWindows;

namespace CALNETEC.Windows.Forms.Controls.Docking
{
  public class PELMETRADockingTabLabel : PELMETRALabel
  {
    private PELMETRAToolWindowBaseControl _tabbedControl;

    /// <summary>
    /// Name and Text are copied once in the constructor; setting TabbedControl afterwards does not
    /// update them.
    /// </summary>
    public PELMETRADockingTabLabel(PELMETRAToolWindowBaseControl yTabbedControl)
    {
      _tabbedControl = yTabbedControl;
      this.Name = yTabbedControl.ToolWindowDefinition.ClassName;
      this.Text = yTabbedControl.ToolWindowDefinition.Caption;
    }

    public PELMETRAToolWindowBaseControl TabbedControl
    {
      get { return _tabbedControl; }
      set { _tabbedControl = value; }
    }
  }
}
