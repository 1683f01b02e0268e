/*
 * Fixed sizes for the tabbed MDI; a selected tab is 2 taller than an unselected one.
 */
using System;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
  [Serializable()]
  public class PELMETRATabbedMDIConfig
  {
    public const int TAB_HEIGHT_UNSELECTED = 22;
    public const int TAB_HEIGHT_SELECTED = 24;
    public const int TAB_REGISTER_HEIGHT = 30;
  }
}
