/*
 * Builds the desktop context menu once, in its constructor, registering each entry under one of
 * the NAME_ constants. Every property then fetches its entry again through the indexer with the
 * same constant, so construction and lookup share one set of keys. The view entry is a parent: its
 * tile and list children are attached to it by name with PELMETRAAddItemTo. Callers attach their
 * handlers to the items these properties return.
 */
using CALNETEC.Windows.Forms.Menus;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    /// <summary>
    /// Kontextmenu für das Desktopcontrol
    /// </summary>
    public class PELMETRADesktopTileItemContextMenu : PELMETRAContextMenuStrip
    {
        #region constants

        /// <summary>
        /// Item keys. Each one is used both in the constructor and in the indexer call of its
        /// property, so a value must stay unique and identical in both places.
        /// </summary>
        public const string NAME_NEW_FOLDER = "NEW_FOLDER";
        public const string NAME_PASTE = "PASTE";
        public const string NAME_SNAP_TO_GRID = "SNAP_TO_GRID";
        public const string NAME_SHOW_GRID = "SHOW_GRID";
        public const string NAME_ALIGN_TOP_DOWN = "ALIGN_TOP_DOWN";
        public const string NAME_ALIGN_LEFT_TO_RIGHT = "ALIGN_LEFT_TO_RIGHT";
        public const string NAME_CHANGEVIEW = "CHANGEVIEW";
        public const string NAME_TILEVIEW = "TILEVIEW";
        public const string NAME_LISTVIEW = "LISTVIEW";

        #endregion


        public PELMETRADesktopTileItemContextMenu(IContainer yContainer)
            : base(yContainer)
        {
            // PELMETRASeparator.Yes is passed only for paste, top-down alignment, show grid and
            // view; every other entry passes No.
            PELMETRAAddItem(NAME_NEW_FOLDER, "Neuer Ordner", Shortcut.CtrlN, PELMETRAImageNames.WINDOWS.FolderNew7, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_PASTE, "Einfügen", Shortcut.CtrlV, PELMETRAImageNames.EDIT.Paste, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_ALIGN_TOP_DOWN, "Von oben nach unten", Shortcut.None, PELMETRAImageNames.VIEW.TopDown, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_ALIGN_LEFT_TO_RIGHT, "Von links nach rechts", Shortcut.None, PELMETRAImageNames.VIEW.LeftToRight, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_SHOW_GRID, "Raster anzeigen", Shortcut.None, PELMETRAImageNames.VIEW.Grid, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_SNAP_TO_GRID, "Am Raster ausrichten", Shortcut.None, PELMETRAImageNames.VIEW.SnapToGrid, PELMETRASeparator.No, "");

            // The view entry has an empty image key. It is added before the two PELMETRAAddItemTo
            // calls so that they can refer to it as the parent by NAME_CHANGEVIEW.
            PELMETRAAddItem(NAME_CHANGEVIEW, "Ansicht", Shortcut.None, "", PELMETRASeparator.Yes, "");
            PELMETRAAddItemTo(NAME_CHANGEVIEW, NAME_TILEVIEW, "Kacheln", Shortcut.None, PELMETRAImageNames.VIEW.Tiled, PELMETRASeparator.No, "");
            PELMETRAAddItemTo(NAME_CHANGEVIEW, NAME_LISTVIEW, "Liste", Shortcut.None, PELMETRAImageNames.VIEW.ListView, PELMETRASeparator.No, "");
        }

        #region properties
        /// <summary>
        /// None of these properties caches its item. Each one reads it through the indexer on every
        /// access, so it returns whatever item is stored under its key at that moment.
        /// </summary>
        public PELMETRAMenuItem pbiChangeView
        {
            get
            {
                return this[NAME_CHANGEVIEW];
            }
        }
        /// <summary>
        /// The child entries are fetched with the same indexer as the top-level ones, by their own
        /// key only; the parent key is not part of the lookup.
        /// </summary>
        public PELMETRAMenuItem biTileView
        {
            get
            {
                return this[NAME_TILEVIEW];
            }
        }
        public PELMETRAMenuItem biListView
        {
            get
            {
                return this[NAME_LISTVIEW];
            }
        }
        public PELMETRAMenuItem biNewFolder
        {
            get
            {
                return this[NAME_NEW_FOLDER];
            }
        }
        public PELMETRAMenuItem biPaste
        {
            get
            {
                return this[NAME_PASTE];
            }
        }

        public PELMETRAMenuItem biSnapToGrid
        {
            get
            {
                return this[NAME_SNAP_TO_GRID];
            }
        }

        public PELMETRAMenuItem biAlignTopDown
        {
            get
            {
                return this[NAME_ALIGN_TOP_DOWN];
            }
        }

        public PELMETRAMenuItem biAlignLeftToRight
        {
            get
            {
                return this[NAME_ALIGN_LEFT_TO_RIGHT];
            }
        }

        public PELMETRAMenuItem biShowGrid
        {
            get
            {
                return this[NAME_SHOW_GRID];
            }
        }

        #endregion

    }
}
