/*
 * Represents one panel as a list row. It defines the column keys, adds the column headers (icon,
 * name, caption and five checkbox columns) and fills the row's cells from the panel properties
 * held in Tag. The list control compares clicked column names with these constants, so both sides
 * must use the same keys. Cells are appended by position, so the fill order must follow the header
 * order.
 */
using System;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.Navigation
{
    [Serializable]
    public class PELMETRABottomNavigationPanelSettingsListViewItem : PELMETRAListViewItem
    {
        #region Column Header

        /// <summary>
        /// Column keys, used both as header names and as click-dispatch values in the list control.
        /// Changing one alters which toggle a click runs.
        /// </summary>
        public const string CH_ICON = "ICON";
        public const string CH_NAME = "NAME";
        public const string CH_CAPTION = "CAPTION";
        public const string CH_SHOWLABEL = "SHOWLABEL";
        public const string CH_SHOWACTIVE = "SHOWACTIVE";
        public const string CH_AUTO_OPEN = "AUTO_OPEN";
        public const string CH_HOVER_FORM = "HOVER_FORM";
        public const string CH_AUTO_FOCUS = "AUTO_FOCUS";
        #endregion Column Header

        #region Properties

        /// <summary>
        /// Returns null when Tag is not a panel properties object, as in the template item built
        /// with null.
        /// </summary>
        public PELMETRABottomNavigationPanelProperties Panel
        {
            get { return Tag as PELMETRABottomNavigationPanelProperties; }
        }
        #endregion Properties

        #region Construktor
        public PELMETRABottomNavigationPanelSettingsListViewItem(PELMETRABottomNavigationPanelProperties yPanel)
        {
            // The reference itself is stored, so toggles made through Panel change the caller's
            // object.
            Tag = yPanel;
        }
        #endregion Construktor

        #region Interne Methoden

        /// <summary>
        /// The base headers are added first, then the eight headers in display order. Panel is
        /// never read here, so a null-panel item can serve as the header template. Only the caption
        /// column auto-sizes to the list view; the icon column has empty header text and a width of
        /// 30.
        /// </summary>
        public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
        {
            base.ApplyColumnHeaders(yLCB);
            yLCB.PELMETRAAddColumnHeader(
                      CH_ICON
                    , ""
                    , 30
                    , System.Windows.Forms.HorizontalAlignment.Left
                    , true
                    , PELMETRAListAutoSizeType.None
                    , 30
                    , 0
                    , PELMETRAListSortType.None
                    , "Typ"
                    , ""
                    );

            yLCB.PELMETRAAddColumnHeader(
                      CH_NAME
                    , "Name"
                    , 100
                    , System.Windows.Forms.HorizontalAlignment.Left
                    , false
                    , PELMETRAListAutoSizeType.None
                    , 30
                    , 0
                    , PELMETRAListSortType.None
                    , "Name"
                    , ""
                    );

            yLCB.PELMETRAAddColumnHeader(
                      CH_CAPTION
                    , "Text"
                    , 100
                    , System.Windows.Forms.HorizontalAlignment.Left
                    , true
                    , PELMETRAListAutoSizeType.ListView
                    , 30
                    , 0
                    , PELMETRAListSortType.None
                    , "Text"
                    , ""
                    );

            // ColumnTyp is set on the returned header to make it a checkbox column. Five columns
            // are marked this way.
            yLCB.PELMETRAAddColumnHeader(
                      CH_SHOWLABEL
                    , "Beschriftung"
                    , 80
                    , System.Windows.Forms.HorizontalAlignment.Center
                    , true
                    , PELMETRAListAutoSizeType.None
                    , 30
                    , 0
                    , PELMETRAListSortType.None
                    , "Beschriftung anzeigen"
                    , ""
                    ).ColumnTyp = PELMETRAListViewColumnType.CheckBox;

            // Checked means the panel is shown on the bar rather than under "Weitere", which is
            // why the row renders the negated ShowInOverflow.
            yLCB.PELMETRAAddColumnHeader(
                    CH_SHOWACTIVE
                    , "Aktiv"
                    , 60
                    , System.Windows.Forms.HorizontalAlignment.Center
                    , true
                    , PELMETRAListAutoSizeType.None
                    , 30
                    , 0
                    , PELMETRAListSortType.None
                    , "Anzeige in Navigationsleiste(aktiv)/Weitere(inaktiv)"
                    , "\r\nAuf der Navigationsleiste anzeigen oder -\r\nwenn nicht markiert - im Bereich 'Weitere' anzeigen"
                    ).ColumnTyp = PELMETRAListViewColumnType.CheckBox;

            yLCB.PELMETRAAddColumnHeader(
                      CH_AUTO_OPEN
                    , "Autostart"
                    , 60
                    , System.Windows.Forms.HorizontalAlignment.Center
                    , true
                    , PELMETRAListAutoSizeType.None
                    , 30
                    , 0
                    , PELMETRAListSortType.None
                    , "Automatisch öffnen beim Programmstart"
                    , ""
                    ).ColumnTyp = PELMETRAListViewColumnType.CheckBox;

            yLCB.PELMETRAAddColumnHeader(
                    CH_AUTO_FOCUS
                    , "Aktivieren"
                    , 80
                    , System.Windows.Forms.HorizontalAlignment.Center
                    , true
                    , PELMETRAListAutoSizeType.None
                    , 30
                    , 0
                    , PELMETRAListSortType.None
                    , "Dieses Fenster Aktivieren"
                    , "Wenn es mehrere Fenster mit Autostart gibt,\r\ndann dieses aktivieren."
                    ).ColumnTyp = PELMETRAListViewColumnType.CheckBox;

            yLCB.PELMETRAAddColumnHeader(
                      CH_HOVER_FORM
                    , "MouseOver"
                    , 60
                    , System.Windows.Forms.HorizontalAlignment.Center
                    , true
                    , PELMETRAListAutoSizeType.None
                    , 30
                    , 0
                    , PELMETRAListSortType.None
                    , "Wenn vorhanden, Mouse-Over-Fenster anzeigen"
                    , ""
                    ).ColumnTyp = PELMETRAListViewColumnType.CheckBox;
        }

        /// <summary>
        /// Builds the cells. Text stays empty because the icon column uses ImageKeyPath. Next come
        /// name and caption, then five image checkboxes in header order: label, active, autostart,
        /// focus, hover. Panel is dereferenced without a check, so a row must hold a non-null panel
        /// before refresh.
        /// </summary>
        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            Text = "";
            ImageKeyPath = Panel.ImageKeyName;
            Add(Panel.Name);
            Add(Panel.Caption);
            AddImageCheckBox(Panel.ShowCaption);
            // Negated: ShowInOverflow false displays a checked "Aktiv" cell.
            AddImageCheckBox(!Panel.ShowInOverflow);
            AddImageCheckBox(Panel.AutoOpenOnStartup);
            AddImageCheckBox(Panel.AutoFocus);
            AddImageCheckBox(Panel.ShowHoverForm);
            yClearInternalSubItemsAfterwards = true;
            return true;
        }
        #endregion Interne Methoden
    }
}
