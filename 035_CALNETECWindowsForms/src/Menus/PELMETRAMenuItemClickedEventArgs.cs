#region Imports

using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms;
using System;
#endregion

#region Type: PELMETRAMenuItemClickedEventArgs

namespace CALNETEC.Windows.Forms.Menus
{
/// <summary>
/// Beschreibt den Mausklickereignisse, dieausgelöst werden,
/// wenn ein Element im Menü angeklickt wird.
/// </summary>
[Serializable]
public class PELMETRAMenuItemClickedEventArgs : HandledEventArgs
{
    #region Private Felder

    /// <summary>
    /// Set by every constructor; the class never checks it for null, so handlers cannot rely on it
    /// being present.
    /// </summary>
    private PELMETRAMenuItem _clickedItem;


    /// <summary>
    /// Set only by the context-menu constructor and stays null otherwise; the setter lets a handler
    /// attach it later.
    /// </summary>
    private PELMETRAContextMenuStrip _contextMenu;


    /// <summary>
    /// Set only by the menu-strip constructor and stays null otherwise, and it has no setter. At
    /// most one of this and the context menu is set at construction.
    /// </summary>
    private PELMETRAMenuStrip _menuStrip;


    /// <summary>
    /// Always starts false; no constructor takes it, so only a handler can set it through the
    /// property.
    /// </summary>
    private Boolean _rethrowFromContextMenu;


    private Object _tag;


    private MouseButtons _mouseButtons;

    #endregion

    #region Public Konstruktor

    /// <summary>
    /// Konstruktor.
    /// </summary>
    /// <param name="yClickedItem">Angeklicktes Element.</param>
    /// <param name="yMouseButtons">Gedrückte Maustasten.</param>
    /// <param name="yTag">Benutzerdefiniertes Zusatzdaten.</param>
    public
      PELMETRAMenuItemClickedEventArgs(
        PELMETRAMenuItem yClickedItem,
        MouseButtons yMouseButtons,
        object yTag = null)
    {
        _clickedItem = yClickedItem;
        _tag = yTag;
        _mouseButtons = yMouseButtons;
    } // PELMETRAMenuItemClickedEventArgs
    /// <summary>
    /// Konstruktor.
    /// </summary>
    /// <param name="yClickedItem">Angeklicktes Element.</param>
    /// <param name="yContextMenu">
    /// <see cref="PELMETRAContextMenuStrip"/>, in dem das Element angeklickt wurde.
    /// </param>
    /// <param name="yMouseButtons">Gedrückte Maustasten.</param>
    /// <param name="yTag">Benutzerdefiniertes Zusatzdaten.</param>
    public
      PELMETRAMenuItemClickedEventArgs(
        PELMETRAMenuItem yClickedItem,
        PELMETRAContextMenuStrip yContextMenu,
        MouseButtons yMouseButtons,
        object yTag = null)
    {
        _clickedItem = yClickedItem;
        // The menu strip stays null here, so handlers can tell the click's origin by which of the
        // two is non-null.
        _contextMenu = yContextMenu;
        _mouseButtons = yMouseButtons;
        _tag = yTag;
    } // PELMETRAMenuItemClickedEventArgs
    /// <summary>
    /// Konstruktor.
    /// </summary>
    /// <param name="yClickedItem">Angeklicktes Element.</param>
    /// <param name="yMenuStrip">
    /// <see cref="PELMETRAMenuStrip"/>, in dem das Element angeklickt wurde.
    /// </param>
    /// <param name="yMouseButtons">Gedrückte Maustasten.</param>
    /// <param name="yTag">Benutzerdefiniertes Zusatzdaten.</param>
    public
      PELMETRAMenuItemClickedEventArgs(
        PELMETRAMenuItem yClickedItem,
        PELMETRAMenuStrip yMenuStrip,
        MouseButtons yMouseButtons,
        object yTag = null)
    {
        _clickedItem = yClickedItem;
        // The context menu stays null here, though a handler can still assign one later through
        // the ContextMenu setter.
        _menuStrip = yMenuStrip;
        _mouseButtons = yMouseButtons;
        _tag = yTag;
    } // PELMETRAMenuItemClickedEventArgs

    #endregion

    #region Public Schnittstellen

    /// <summary>
    /// Liest das Menüelement aus, welches den Klick empfangen hat.
    /// </summary>
    public
      PELMETRAMenuItem ClickedItem { get { return _clickedItem; } }
    /// <summary>
    /// Liest das <see cref="PELMETRAContextMenuStrip"/> aus, aus dem das Element angeklickt wurde.
    /// </summary>
    public
      PELMETRAContextMenuStrip ContextMenu
    {
        get { return _contextMenu; }
        set { _contextMenu = value; }
    } // ContextMenu
    /// <summary>
    /// Liest die <see cref="PELMETRAMenuStrip"/> aus, aus dem das Element angeklickt wurde.
    /// </summary>
    public PELMETRAMenuStrip MenuStrip { get { return _menuStrip; } }
    /// <summary>
    /// Prüft oder setzt, ob die Ereignisauslösung im <see cref="PELMETRAContextMenuStrip"/>
    /// fortgesetzt werden soll. 
    /// </summary>
    public
      Boolean RethrowFromContextMenu
    {
        get { return _rethrowFromContextMenu; }
        set { _rethrowFromContextMenu = value; }
    } // RethrowFromContextMenu
    /// <summary>
    /// Liest oder setzt das Benutzerdefinierte Zusatzdaten.
    /// </summary>
    public Object Tag
    {
        get { return _tag; }
        set { _tag = value; }
    } // PELMETRAMenuItemCLickedEventArgs.Tag
    /// <summary>
    /// Liest die Zusatzdaten unter Berücksichtigung des Typs aus.
    /// </summary>
    /// <typeparam name="T">
    /// Typ, wie der Inhalt gelesen werden soll.
    /// </typeparam>
    /// <returns>
    /// Inhalt der Zusatzdaten.
    /// </returns>
    public
      T GetTagAs<T>()
    {
        T result;

        result = default;

        // A null tag, or a tag of another type, makes the pattern match fail. For a value type T
        // that gives its default value, for example 0 for int, which looks the same as a stored 0.
        if (_tag is T value)
        {
            result = value;
        } // if (_tag is T value)

        return result;
    } // GetTagAs

    /// <summary>
    /// Liest die Gedrückten Maustasten aus.
    /// </summary>
    public
      MouseButtons MouseButtons { get { return _mouseButtons; } }
    #endregion
} // PELMETRAMenuItemClickedEventArgs
} // namespace CALNETEC.Windows.Forms.Menus
#endregion
