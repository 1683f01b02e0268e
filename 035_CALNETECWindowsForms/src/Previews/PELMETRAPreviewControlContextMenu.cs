/*
 * Builds the standard context menu for preview controls, which the preview control base class
 * creates with its component container and whose events it forwards to its virtual handlers. The
 * constructor adds nine items, each keyed by one of the NAME_ constants. It then makes Open the
 * default item and marks six items as not possible, leaving Copy, Show and Mark All as set up by
 * PELMETRAAddItem. Each bi property fetches its item again through the indexer with the same
 * constant, so later code can adjust items such as Possible by name.
 */
#region Using Directives

using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.ListControls;

#endregion

namespace CALNETEC.Windows.Forms.Previews
{
/// <summary>
/// Provides a context menu for preview controls.
/// </summary>
public class PELMETRAPreviewControlContextMenu : PELMETRAContextMenuStrip
{
#region Fields
/// <summary>
/// Each constant is both the key passed to PELMETRAAddItem and the key the matching bi property
/// looks up, so a value must never be shared by two items or changed on only one side.
/// </summary>
public const string NAME_OPEN        = "OPEN";
public const string NAME_COPY        = "COPY";
public const string NAME_SHOW        = "SHOW";
public const string NAME_MARKALL     = "MARKALL";
public const string NAME_GRIDLINES   = "GRIDLINES";
public const string NAME_SETTINGS    = "SETTINGS";
public const string NAME_DELETE      = "DELETE";
public const string NAME_RENAME      = "RENAME";
public const string NAME_REFRESH     = "REFRESH";
#endregion

#region Constructor

/// <summary>
/// Items must be added before SetDefaultItem and the Possible adjustments below, because those
/// reach the items through the bi properties, which read them back from the menu by name.
/// </summary>
public PELMETRAPreviewControlContextMenu( System.ComponentModel.IContainer container )
    :base( container, "PREVIEWMENU", "PrevieMenu" )
{
    // Arguments are key, label, shortcut, image name, separator flag and tooltip; Open is the only
    // item added with PELMETRASeparator.No, all eight others with Yes.
    PELMETRAAddItem( PELMETRAPreviewControlContextMenu.NAME_OPEN,     "Öffnen",                               Shortcut.None,              ""                                  , PELMETRASeparator.No,  ""                                      );
    PELMETRAAddItem( PELMETRAPreviewControlContextMenu.NAME_RENAME,   "Umbenennen",                           Shortcut.F2,                ""                                  , PELMETRASeparator.Yes, ""                                      );
    PELMETRAAddItem( PELMETRAPreviewControlContextMenu.NAME_COPY,     "Kopieren",                             Shortcut.CtrlC,             PELMETRAImageNames.EDIT.Copy             , PELMETRASeparator.Yes, "Inhalt der markierten Zeilen kopieren" );
    PELMETRAAddItem( PELMETRAPreviewControlContextMenu.NAME_SHOW,     "Als Text Anzeigen",                    Shortcut.None,              PELMETRAImageNames.DOCUMENT.Draft        , PELMETRASeparator.Yes, "Zeigt die enthaltenen Daten\r\nin einer Textbox an" );
    PELMETRAAddItem( PELMETRAPreviewControlContextMenu.NAME_REFRESH,  "Aktualisieren",                        Shortcut.F5,                PELMETRAImageNames.VIEW.Refresh          , PELMETRASeparator.Yes, ""                                      );
    PELMETRAAddItem( PELMETRAPreviewControlContextMenu.NAME_MARKALL,  "Alle auswählen",                       Shortcut.CtrlA,             ""                                  , PELMETRASeparator.Yes, ""                                      );
    PELMETRAAddItem( PELMETRAPreviewControlContextMenu.NAME_GRIDLINES,"Rasterlinien anzeigen",                Shortcut.None,              ""                                  , PELMETRASeparator.Yes, ""                                      );
    PELMETRAAddItem( PELMETRAPreviewControlContextMenu.NAME_SETTINGS, "Einstellungen...",                     Shortcut.None,              ""                                  , PELMETRASeparator.Yes, "Zeigt ein Fenster mit den Einstellungen an." );
    PELMETRAAddItem( PELMETRAPreviewControlContextMenu.NAME_DELETE,   "Löschen",                              Shortcut.Del,               PELMETRAImageNames.EDIT.Delete           , PELMETRASeparator.Yes, ""                                      );

    // the default item
    SetDefaultItem( biOpen );

    // adjustments
    biOpen.Possible     = false;
    // Possible is public on each item, so code holding this menu can enable these items again when
    // a derived preview supports the operation.
    biGridlines.Possible= false;
    biSettings.Possible = false;
    biRename.Possible   = false;
    biDelete.Possible   = false;
    biRefresh.Possible  = false;
}
#endregion

#region Properties
/// <summary>
/// No item is cached in a field; each get repeats the indexer lookup with the NAME_ constant.
/// </summary>
public PELMETRAMenuItem biOpen
{
    get
    {
        return this[ PELMETRAPreviewControlContextMenu.NAME_OPEN ];
    }
}

public PELMETRAMenuItem biCopy
{
    get
    {
        return this[ PELMETRAPreviewControlContextMenu.NAME_COPY ];
    }
}

public PELMETRAMenuItem biShow
{
    get
    {
        return this[ PELMETRAPreviewControlContextMenu.NAME_SHOW ];
    }
}

public PELMETRAMenuItem biMarkAll
{
    get
    {
        return this[ PELMETRAPreviewControlContextMenu.NAME_MARKALL ];
    }
}

public PELMETRAMenuItem biGridlines
{
    get
    {
        return this[ PELMETRAPreviewControlContextMenu.NAME_GRIDLINES ];
    }
}

public PELMETRAMenuItem biSettings
{
    get
    {
        return this[ PELMETRAPreviewControlContextMenu.NAME_SETTINGS ];
    }
}

public PELMETRAMenuItem biRename
{
    get
    {
        return this[ PELMETRAPreviewControlContextMenu.NAME_RENAME ];
    }
}
public PELMETRAMenuItem biDelete
{
    get
    {
        return this[ PELMETRAPreviewControlContextMenu.NAME_DELETE ];
    }
}

public PELMETRAMenuItem biRefresh
{
    get
    {
        return this[ PELMETRAPreviewControlContextMenu.NAME_REFRESH ];
    }
}
#endregion
}
}
