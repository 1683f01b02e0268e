/*
 * Builds a context menu with four docking placement items, each added under a name constant. The
 * properties fetch items back through the menu's indexer by those same names, so a name must be
 * the same when the item is added and when it is looked up.
 */
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Controls.Docking
{
  public class PELMETRADockingPositionMenu : PELMETRAContextMenuStrip
  {
    public const string NAME_UNDOCK = "UNDOCK";
    public const string NAME_TOPMOST = "TOPMOST";
    public const string NAME_SIDEBAR_LEFT = "SIDEBAR_LEFT";
    public const string NAME_SIDEBAR_RIGHT = "SIDEBAR_RIGHT";

    public PELMETRADockingPositionMenu(IContainer yContainer)
      : base(yContainer)
    {
      PELMETRAAddItem(NAME_UNDOCK, "Verankerung aufheben", Shortcut.None, PELMETRAImageNames.VIEW.Float, PELMETRASeparator.No, "Dieses Werkzeug als eigenes Fenster darstellen");
      // The top-most item has no image and no tooltip, and it is followed by a separator that sets
      // it apart from the sidebar choices.
      PELMETRAAddItem(NAME_TOPMOST, "Automatisch im Vordergrund", Shortcut.None, "", PELMETRASeparator.Yes, "");
      PELMETRAAddItem(NAME_SIDEBAR_LEFT, "Linke Werkzeugliste", Shortcut.None, PELMETRAImageNames.DOCKING.SideBarLeft, PELMETRASeparator.Yes, "Dieses Werkzeug auf der linken Werkzeugliste verankern");
      PELMETRAAddItem(NAME_SIDEBAR_RIGHT, "Rechte Werkzeugliste", Shortcut.None, PELMETRAImageNames.DOCKING.SideBarRight, PELMETRASeparator.No, "Dieses Werkzeug auf der rechten Werkzeugliste verankern");
    }

    /// <summary>
    /// Looks up the item by its NAME_ constant; each property here works the same way.
    /// </summary>
    public PELMETRAMenuItem biUnDock
    {
      get
      {
        return this[NAME_UNDOCK];
      }
    }

    public PELMETRAMenuItem biTopMost
    {
      get
      {
        return this[NAME_TOPMOST];
      }
    }

    public PELMETRAMenuItem biSidebarLeft
    {
      get
      {
        return this[NAME_SIDEBAR_LEFT];
      }
    }

    public PELMETRAMenuItem biSidebarRight
    {
      get
      {
        return this[NAME_SIDEBAR_RIGHT];
      }
    }
  }
}
