/*
 * Builds the filter layout panel's context menu in a fixed order. A hidden marker item comes
 * first, then ten commands in five pairs; the first item of each pair is added with
 * PELMETRASeparator.Yes. Each item's name is one of the NAME_ constants, which serve both as the
 * lookup key for the indexer and as the name the layout panel matches when an item is clicked. The
 * labels shown to the user are German.
 */
namespace CALNETEC.Windows.Forms.FilterControls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    using CALNETEC.Windows.Forms.Menus;

    /// <summary>
    /// Context menu of the filter layout panel: one item per filter panel (inserted before the
    /// hidden item DUMMYFORPANELS), followed by the commands that the layout panel handles by name.
    /// </summary>
    public class PELMETRAFilterPanelContextMenu : PELMETRAContextMenuStrip
    {
        /// <summary>
        /// These names are the keys for this[...] lookups. Changing one changes the name of the
        /// item as well, so any code matching on the old string stops finding it.
        /// </summary>
        public const string NAME_DUMMYFORPANELS = "DUMMYFORPANELS";
        public const string NAME_STARTFETCH = "STARTFETCH";
        public const string NAME_AUTOREFRESH = "AUTOREFRESH";
        public const string NAME_SAVEFILTER = "SAVEFILTER";
        public const string NAME_CLOSEFILTER = "CLOSEFILTER";
        public const string NAME_EXPANDALL = "EXPANDALL";
        public const string NAME_COLLAPSEALL = "COLLAPSEALL";
        public const string NAME_SHOWALL = "SHOWALL";
        public const string NAME_HIDEALL = "HIDEALL";
        public const string NAME_USECAPTION = "USECAPTION";
        public const string NAME_RESETTODEFAULTS = "RESETTODEFAULTS";

        /// <summary>
        /// Items are added in this order, and the menu keeps that order, so the panel items
        /// inserted before DUMMYFORPANELS end up ahead of every command.
        /// </summary>
        public PELMETRAFilterPanelContextMenu(IContainer yContainer)
            : base(yContainer)
        {
            // The panel items are inserted before this item, so it only marks the end of them.
            this.PELMETRAAddItem(NAME_DUMMYFORPANELS, "", Shortcut.None, "", PELMETRASeparator.No, "").Available = false;
            this.PELMETRAAddItem(NAME_STARTFETCH, "Suche starten", Shortcut.None, "", PELMETRASeparator.Yes, "");
            this.PELMETRAAddItem(NAME_AUTOREFRESH, "Autom. Suche beim Ändern der Filter-Felder", Shortcut.None, "", PELMETRASeparator.No, "");
            this.PELMETRAAddItem(NAME_SAVEFILTER, "Filter speichern", Shortcut.None, "", PELMETRASeparator.Yes, "");
            this.PELMETRAAddItem(NAME_CLOSEFILTER, "Filter schließen", Shortcut.None, "", PELMETRASeparator.No, "");
            this.PELMETRAAddItem(NAME_EXPANDALL, "Alle Filter aufklappen", Shortcut.None, "", PELMETRASeparator.Yes, "");
            this.PELMETRAAddItem(NAME_COLLAPSEALL, "Alle Filter zuklappen", Shortcut.None, "", PELMETRASeparator.No, "");
            this.PELMETRAAddItem(NAME_SHOWALL, "Alle Filter anzeigen", Shortcut.None, "", PELMETRASeparator.Yes, "");
            this.PELMETRAAddItem(NAME_HIDEALL, "Alle Filter ausblenden", Shortcut.None, "", PELMETRASeparator.No, "");
            this.PELMETRAAddItem(NAME_USECAPTION, "Filter-Beschriftungen anzeigen", Shortcut.None, "", PELMETRASeparator.Yes, "");
            this.PELMETRAAddItem(NAME_RESETTODEFAULTS, "Standard-Layout wiederherstellen", Shortcut.None, "", PELMETRASeparator.No, "");
        }

        #region Items

        /// <summary>
        /// Both properties look their item up by name through the indexer on each access rather
        /// than caching it.
        /// </summary>
        public PELMETRAMenuItem biAutoRefresh
        {
            get
            {
                return this[NAME_AUTOREFRESH];
            }
        }

        public PELMETRAMenuItem biUseCaption
        {
            get
            {
                return this[NAME_USECAPTION];
            }
        }

        #endregion
    }
}
