#region Imports

using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms;
#endregion

#region Type: E2MenuItemEventArgs

namespace CALNETEC.Windows.Forms.Menus
{
/// <summary>
/// Beschreibt die Ereignisdaten, die übergeben werden,
/// wenn ein Ereignis durch den <see cref="PELMETRAMenuItem"/>-Control ausgelöst wird.
/// </summary>
[Serializable]
public
  class PELMETRAMenuItemEventArgs : CancelEventArgs
{
    #region Private Felder

    /// <summary>
    /// This is set from the menu's Visible flag only when a context menu is passed in; the other
    /// constructors leave it false or take it from the caller.
    /// </summary>
    Boolean _isAlreadyOpen;


    PELMETRAContextMenuStrip     _contextMenu;


    Object                  _tag;
    #endregion

    #region Public Eigenschaften

    /// <summary>
    /// Liefert die Standardwert.
    /// </summary>
    public
      static PELMETRAMenuItemEventArgs Empty { get { return new PELMETRAMenuItemEventArgs(); } }
    #endregion

    #region Public Konstruktor

    /// <summary>
    /// Konstruktor.
    /// </summary>
    public
      PELMETRAMenuItemEventArgs()
    {
    } // PELMETRAMenuItemEventArgs
    /// <summary>
    /// Konstruktor.
    /// </summary>
    /// <param name="yIsAlreadyOpen">
    /// Wert gibt an, ob das ContextMenu schon geöffnet war.
    /// </param>
    public
      PELMETRAMenuItemEventArgs(Boolean yIsAlreadyOpen)
    {
        _isAlreadyOpen = yIsAlreadyOpen;
    } // PELMETRAMenuItemEventArgs
    /// <summary>
    /// Konstruktor.
    /// </summary>
    /// <param name="yContextMenu">ContextMenu, welches geöffnet wird.</param>
    /// <param name="yTag">Benutzerdefinierte Zusatzdaten.</param>
    public
      PELMETRAMenuItemEventArgs(
        PELMETRAContextMenuStrip yContextMenu,
        Object yTag = null)
    {
        // This reads the menu's visibility once, at construction, so later opening or closing is
        // not reflected here. A null context menu throws at this line.
        _isAlreadyOpen = yContextMenu.Visible;
        _contextMenu = yContextMenu;
        _tag = yTag;
    } // PELMETRAMenuItemEventArgs
    #endregion

    #region Public Schnittstellen

    /// <summary>
    /// Gibt an, ob das ContextMenu schon geöffnet war.
    /// </summary>
    public
      Boolean IsAlreadyOpen
    {
        get { return _isAlreadyOpen; }
        set { _isAlreadyOpen = value; }
    } // IsAlreadyOpen

    /// <summary>
    /// Liest das <see cref="PELMETRAContextMenuStrip"/> aus.
    /// </summary>
    public PELMETRAContextMenuStrip ContextMenu { get { return _contextMenu; } }

    /// <summary>
    /// Liest die Benutzerdefinierten Zusatzdaten aus oder 
    /// setzt sie auf einen neuen Wert.
    /// </summary>
    public Object Tag
    {
        get { return _tag; }
        set { _tag = value; }
    } // Tag
    /// <summary>
    /// Liest die Benutzerdefinierte Zusatzdaten aus.
    /// Wenn die Daten nicht dem von <typeparamref name="T"/> bestimmten
    /// Typ passen, wird der Standardwert des Typen zurückgegeben.
    /// </summary>
    /// <typeparam name="T">Typ der Zusatzdaten.</typeparam>
    /// <returns>
    /// Typsichere Zusatzdaten oder Standardwert wenn sie nicht zum 
    /// Typen passen.
    /// </returns>
    public
      T GetTagAs<T>()
    {
        T result;

        result = default;

        // If the tag is null or not a T, this returns default(T). A caller cannot tell that case
        // apart from a stored default value.
        if (_tag is T value)
        {
            result = value;
        } // if (_tag is T value)

        return result;
    } // GetTagAs

    #endregion
} // PELMETRAMenuItemEventArgs
} // namespace CALNETEC.Windows.Forms.Menus
#endregion
