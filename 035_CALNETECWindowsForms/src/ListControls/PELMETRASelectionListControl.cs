namespace CALNETEC.Windows.Forms.ListControls
{
    using CALNETEC.Common;
    using CALNETEC.Windows.Forms.Images;
    using CALNETEC.Windows.Forms.ListViews;
    using CALNETEC.Windows.Forms.Menus;
    using CALNETEC.Windows.Forms.Previews;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// ListControls
    /// </summary>
    public class PELMETRASelectionListControl : PELMETRAListControl
    {
        /// <summary>
        /// Holds the description preview; it is only created when CALNETECRunMode.Active is true,
        /// so it stays null in the designer and the size and preview handlers must tolerate that.
        /// </summary>
        private PELMETRASelectionListPreviewControl ctlPreview;

        /// <summary>
        /// Referenz auf die aktuelle PELMETRAListDataSource
        /// </summary>
        private PELMETRAListDataSource _dataSource;

        /// <summary>
        /// Wird die erste Spalte mit der ImageKeyPath gerendert?
        /// </summary>
        private bool _useIconColumn;

        /// <summary>
        /// Wird eine zusätzliche Spalte für die Description berücksichtigt?
        /// </summary>
        private bool _useDescriptionColumn;

        private string _defaultImageKeyName = "";

        private string _columnHeaderName = "Name";

        private string _columnHeaderDescription = "Beschreibung";

        private int _columnHeaderNameWidth = 150;

        private int _columnHeaderDescriptionWidth = 150;

        private int _columnHeaderImageWidth = 30;

        /// <summary>
        /// Wird die erste Spalte mit der ImageKeyPath gerendert?
        /// </summary>
        [Category("PELMETRASelectionListControl"), Browsable(true), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool UseIconColumn
        {
            get { return _useIconColumn; }
            set { _useIconColumn = value; }
        }

        /// <summary>
        /// Wird eine zusätzliche Spalte für die Description berücksichtigt?
        /// </summary>
        [Category("PELMETRASelectionListControl"), Browsable(true), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool UseDescriptionColumn
        {
            get { return _useDescriptionColumn; }
            set { _useDescriptionColumn = value; }
        }

        [Category("PELMETRASelectionListControl"), Browsable(true), DefaultValue(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string DefaultImageKeyName
        {
            get { return _defaultImageKeyName; }
            set { _defaultImageKeyName = value; }
        }

        [Category("PELMETRASelectionListControl"), Browsable(true), DefaultValue("Name"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ColumnHeaderName
        {
            get { return _columnHeaderName; }
            set { _columnHeaderName = value; }
        }

        [Category("PELMETRASelectionListControl"), Browsable(true), DefaultValue("Beschreibung"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ColumnHeaderDescription
        {
            get { return _columnHeaderDescription; }
            set { _columnHeaderDescription = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListViewColumnHeader PELMETRAColumnHeaderIcon
        {
            get { return base.PELMETRAColumnHeaders["ICON"]; }
        }

        /// <summary>
        /// 1. Sichtbare Column-Header für die Anzeige evt. Tree-Struktur 
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListViewColumnHeader PELMETRAColumnHeaderName
        {
            get { return base.PELMETRAColumnHeaders["NAME"]; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListViewColumnHeader PELMETRAColumnHeaderDescription
        {
            get { return base.PELMETRAColumnHeaders["DESCRIPTION"]; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ColumnHeaderNameWidth
        {
            get { return _columnHeaderNameWidth; }
            set { _columnHeaderNameWidth = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ColumnHeaderDescriptionWidth
        {
            get { return _columnHeaderDescriptionWidth; }
            set { _columnHeaderDescriptionWidth = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ColumnHeaderImageWidth
        {
            get { return _columnHeaderImageWidth; }
            set { _columnHeaderImageWidth = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListDataSource DataSource
        {
            get { return _dataSource; }
        }

        /// <summary>
        /// Konfiguration und Datensätze getrennt setzen und erst z.B. mit yApplyColumnHeadersNow dann anwenden.
        /// Z.B. wenn die Datensätze später nachgeladen werden
        /// </summary>
        /// <param name="yDataSource"></param>
        /// <param name="yApplyColumnHeadersNow"></param>
        public void PELMETRASetDataSourceOnly(PELMETRAListDataSource yDataSource, bool yApplyColumnHeadersNow = false)
        {
            // The data source may be null; both column flags then end up false, no config is read
            // and the list later renders empty.
            _dataSource = yDataSource;

            // Standard-Einstellungen für ICON-Column und Description-Column
            UseIconColumn = _dataSource != null && _dataSource.HasAnyImageKeyNames;
            // The defaults follow the data: a column is only offered when at least one entry
            // carries an image key or a description.
            UseDescriptionColumn = _dataSource != null && _dataSource.HasAnyDescriptions;

            // Konfiguration anwenden, wenn vorhanden
            if (_dataSource != null)
            {
                // The config can only switch a column off, never on, because of the &= below. For
                // example, data without descriptions plus a config with UseDescriptionColumn true
                // still gives false.
                if (_dataSource.HasConfig == true)
                {
                    // Die Settings der internen Config überschreiben die Beispieldaten
                    // Die Settings können von Anwender zu Anwender unterschiedlich definiert sein
                    UseIconColumn &= _dataSource.ConfigJIT.UseImageColumn;
                    UseDescriptionColumn &= _dataSource.ConfigJIT.UseDescriptionColumn;
                    // These widths replace the designer values only when a config exists; without
                    // a config the fields keep 150, 150 and 30.
                    ColumnHeaderNameWidth = _dataSource.ConfigJIT.ColumnNameDefaultWidth;
                    ColumnHeaderDescriptionWidth = _dataSource.ConfigJIT.ColumnDescriptionDefaultWidth;
                    ColumnHeaderImageWidth = _dataSource.ConfigJIT.ColumnImageDefaultWidth;
                    this.PELMETRASettings.Gridlines = _dataSource.ConfigJIT.GridLines;
                }
            }

            if (yApplyColumnHeadersNow)
            {
                // Headers are built from the flags set above, so the flags must be final before
                // this call; the refresh handler applies headers only when none were applied yet.
                PELMETRAColumnHeadersEnsureHeaders(true);
            }
        }

        /// <summary>
        /// Header keys must match the CH_ constants of PELMETRASelectionListViewItem, because the
        /// view item fills its sub items in the same column order: ICON, NAME, DESCRIPTION.
        /// </summary>
        protected override void OnPELMETRAColumnHeadersCreateHeaders()
        {
            if (UseIconColumn)
            {
                PELMETRAAddColumnHeader("ICON", "", ColumnHeaderImageWidth, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.None, "", "");
            }

            // Die Sortierung der Spalten ist vorberechnet
            if (UseDescriptionColumn)
            {
                // With a description column, NAME keeps its fixed width and DESCRIPTION, as the
                // last column, takes the ListView auto-size.
                PELMETRAAddColumnHeader("NAME", ColumnHeaderName, ColumnHeaderNameWidth, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "", "");
                PELMETRAAddColumnHeader("DESCRIPTION", ColumnHeaderDescription, ColumnHeaderDescriptionWidth, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.None, "", "");
            }
            else
            {
                // Without a description column, NAME is the last column and gets the auto-size in
                // its place.
                PELMETRAAddColumnHeader("NAME", ColumnHeaderName, ColumnHeaderNameWidth, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.None, "", "");
            }
        }

        /// <summary>
        /// A delay greater than zero defers the rebuild; zero or a negative value rebuilds at once.
        /// </summary>
        public void PELMETRASetDataSourceAndRefreshList(PELMETRAListDataSource yDataSource, int yUseDelayMS = 0)
        {
            PELMETRASetDataSourceOnly(yDataSource, true);

            if (yUseDelayMS > 0)
            {
                PELMETRARefreshListDelayed(yUseDelayMS, "PELMETRASetDataSourceAndRefreshList");
            }
            else
            {
                PELMETRARefreshList("PELMETRASetDataSourceAndRefreshList");
            }
        }

        /// <summary>
        /// Rebuilds every row from the data source. It runs again after data changes, which is why
        /// the list is cleared first and never appended to.
        /// </summary>
        protected override void OnPELMETRAHandleRefreshList(PELMETRAListViewRefreshListEventArgs e)
        {
            base.OnPELMETRAHandleRefreshList(e);

            // Besonders wichtig für automatischen Aufruf z.B. nach Veränderung der Daten!
            PELMETRAClearList();

            // Liste wie gewünscht aufbauen lassen
            if (_dataSource != null)
            {
                // Falls keine Header angegeben sind, versuchen wir hier das implizit zu lösen.
                // Wir setzen nur simple einfache Suchvorgaben und Default-Spaltengröße
                if (PELMETRAColumnHeaders.HeadersAppliedOnce == false)
                {
                    // Covers callers that set the data source without applying headers, so a first
                    // refresh still gets columns.
                    PELMETRAColumnHeadersEnsureHeaders(true);
                }

                // Die ListSelectionItemSettings sorgen für synchrone Settings mit dem LCB zum SDI 
                PELMETRASelectionListViewItemSettings yItemSettings = new PELMETRASelectionListViewItemSettings(this);

                // Liste der Items erstellen
                List<PELMETRAListViewItem> yItems = new List<PELMETRAListViewItem>();
                // Every entry must implement IE2KSelectionListDataItem; the cast throws an
                // InvalidCastException for any other item.
                foreach (PELMETRAListDataItem eItem in _dataSource)
                {
                    // All items share one settings snapshot. Changing UseIconColumn or
                    // UseDescriptionColumn afterwards has no effect on rows until the next
                    // refresh.
                    PELMETRASelectionListViewItem lvItem = new PELMETRASelectionListViewItem(eItem, yItemSettings);

                    yItems.Add(lvItem);
                }

                // Items in die ListView übertragen. Jetzt wird gerendert, also SubItems gefüllt etc.
                PELMETRABulkAddItems(yItems);
            }
        }

        /// <summary>
        /// The configuration is skipped when not in run mode, so the designer gets a bare list
        /// without a preview.
        /// </summary>
        public PELMETRASelectionListControl()
        {
            if (CALNETECRunMode.Active)
            {
                this.VirtualMode = false;
                this.MultiSelect = false;
                // The image cache must be on, because ImageKeyName of each entry is resolved while
                // the list is filled.
                this.UseImageCache = true; // SDI.ImageKeyName wird beim Befüllen verwendet

                // Bearbeitung zulassen
                this.PELMETRAConfig.CustomizePossible = true;

                // A double click selects the entry instead of opening it.
                this.PELMETRAConfig.DoubleClickBehaviour = PELMETRAListControlDoubleClickBehaviour.SingleSelect;

                this.ctlPreview = new PELMETRASelectionListPreviewControl();
                this.PELMETRAAddDetailsPreviewControl(this.ctlPreview);
            }
        }

        protected override void OnPELMETRAListViewOpenSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {
            base.OnPELMETRAListViewOpenSelectedItems(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (this.ctlPreview != null)
            {
                // Reserves a third of the control height for the preview panel, for example 150 px
                // on a 450 px control.
                this.panelDetails.MinimumSize = new Size(0, this.Height / 3);
            }
        }

        protected override void OnPELMETRADetailsBeforeShowPreview(System.ComponentModel.CancelEventArgs e)
        {
            base.OnPELMETRADetailsBeforeShowPreview(e);

            // Bei Mehrfachauswahl zeigen wir alle Description in einer Übersicht an.
            if (this.MultiSelect == true && this.SelectedCount > 1)
            {
                // With several rows selected, the preview control collects all selected
                // descriptions itself, so the first item only serves as an anchor.
                this.ctlPreview.PELMETRAShowPreview(this.PELMETRAGetFirstSelectedListViewItem(), new PELMETRAPreviewContext());

                // diesen Aufruf canceln
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Wählt ein Dataitem aus. Dazu wird das Tag verwendet welches dem PELMETRASelectionListDataItem entsprechen muss.
        /// </summary>
        /// <param name="yDataItemTag"></param>
        /// <param name="yFocus"></param>
        /// <param name="yClearSelection"></param>
        public void PELMETRASelectItemByDataItemTag(Object yDataItemTag, bool yFocus = false, bool yClearSelection = true)
        {
            // When the selection is not cleared, the match is added to the existing selection.
            if (yClearSelection == true)
            {
                ((ListViewBasis)this.ListView).SelectedItems.Clear();
            }

            foreach (PELMETRASelectionListViewItem eItem in this.PELMETRAGetItems<PELMETRASelectionListViewItem>())
            {
                // Comparison uses Equals of the data item, so the tag must equal an SDI and not a
                // view item. Only the first match is selected; without a match nothing is
                // selected.
                if (eItem.SDI.Equals(yDataItemTag) == true)
                {
                    this.PELMETRASelectItem(eItem, yFocus);
                    return;
                }
            }
        }
    }
}
