#region Imports

using System;
using System.Windows.Forms;
using System.ComponentModel;
#endregion

#region Type: E2MenuItemHandledEventArgs

namespace CALNETEC.Windows.Forms.Menus
{
/// <summary>
/// Ermöglicht beschreibt die Ereignisdaten eines <see cref="T:PELMETRAMenuItem"/>, die benutzt 
/// werden, wenn das Element angeklickt wird.
/// </summary>
[Serializable]
public
  class PELMETRAMenuItemHandledEventArgs : HandledEventArgs
{
    #region Private Felder

    /// <summary>
    /// Mutable through Item, so a handler may replace the reported item. Handled starts false, as
    /// in the base class.
    /// </summary>
    private PELMETRAMenuItem _item;
    #endregion

    #region Public Konstruktor

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public
      PELMETRAMenuItemHandledEventArgs(PELMETRAMenuItem yItem)
    {
        // No null check is made here; a null item is passed through to handlers as is.
        _item = yItem;
    } // E2MenuItemHandledEventArgs
    #endregion

    #region Public Schnittstellen

    /// <summary>
    /// Liest oder setzt das <see cref="PELMETRAMenuItem"/>, welches das Ereignis implementiert hat.
    /// </summary>
    public
      PELMETRAMenuItem Item
    {
        get { return _item; }
        set { _item = value; }
    } // Item
    #endregion
} // PELMETRAMenuItemHandledEventArgs
} // namespace CALNETEC.Windows.Forms.Menus
#endregion
