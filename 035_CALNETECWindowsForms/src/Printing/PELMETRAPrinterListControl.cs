/*
 * Lists the printers that WMI reports, one PELMETRAPrinterListViewItem per printer, with a details
 * preview that shows the raw WMI properties of the selected row. A refresh reloads all printer
 * infos, optionally sorts them, marks and selects the default printer and then triggers the
 * preview. A context menu entry added in the constructor hands the selected printer to the
 * default-printer call and refreshes the list so that icons and flags reflect the change.
 * SetDefaultPrinterVisible controls that entry and is applied on load and again before every
 * popup.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Printing
{
    public class PELMETRAPrinterListControl : PELMETRAListControl
    {
        public const string NAME_SET_DEFAULT_PRINTER = "SET_DEFAULT_PRINTER";

        /// <summary>
        /// Created with the list and registered in the constructor; ShowNullValues and
        /// ShowDifferences below forward to it and keep no value of their own.
        /// </summary>
        private PELMETRAPrinterPreviewControl preview = new();
        private List<PELMETRAPrinterInfo> _printerInfos = new();
        /// <summary>
        /// Assigned only when a refresh finds a printer flagged as default; a refresh without one
        /// leaves the earlier value in place.
        /// </summary>
        private PELMETRAPrinterInfo _defaultPrinter;
        private PELMETRAPrinterInfo _selectedPrinter;
        private bool _setDefaultPrinterVisible = true;
        /// <summary>
        /// When true, a refresh sorts with PELMETRAPrinterInfo's comparison, which uses
        /// DisplayName, not PrinterName.
        /// </summary>
        private bool _sortByPrinterName = true;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Category(nameof(PELMETRAPrinterListControl))]
        public bool SortByPrinterName
        {
            get => _sortByPrinterName;
            set => _sortByPrinterName = value;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Category(nameof(PELMETRAPrinterListControl))]
        public bool SetDefaultPrinterVisible
        {
            get => _setDefaultPrinterVisible;
            set => _setDefaultPrinterVisible = value;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category(nameof(PELMETRAPrinterPreviewControl))]
        public bool ShowNullValues
        {
            get => preview.ShowNullValues;
            set => preview.ShowNullValues = value;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category(nameof(PELMETRAPrinterPreviewControl))]
        public bool ShowDifferences
        {
            get => preview.ShowDifferences;
            set => preview.ShowDifferences = value;
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the control's own list.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAPrinterInfo[] PrinterInfos => _printerInfos.ToArray();

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAPrinterInfo DefaultPrinter => _defaultPrinter;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAPrinterInfo SelectedPrinter => _selectedPrinter;

        /// <summary>
        /// Looked up by name in the context menu on each access; the entry exists only after the
        /// run-mode branch of the constructor has added it.
        /// </summary>
        private PELMETRAMenuItem biSetDefaultPrinter => PELMETRAListContextMenu[NAME_SET_DEFAULT_PRINTER];

        protected override void OnPELMETRAListViewSelectedIndexChanged()
        {
            base.OnPELMETRAListViewSelectedIndexChanged();
            // Caches the tag of the first selected row so SelectedPrinter can be read without
            // touching the list view.
            _selectedPrinter = this.PELMETRAGetFirstSelectedListViewItemTag<PELMETRAPrinterInfo>();
        }

        public void EnsurePrinterListe(bool ySortByName = true, bool yFeedToList = true)
        {
            // With yFeedToList false nothing happens; otherwise a refresh is requested under this
            // method's name.
            if (yFeedToList)
            {
                PELMETRARefreshList(nameof(EnsurePrinterListe));
            }
        }

        protected override void OnPELMETRAHandleRefreshList(PELMETRAListViewRefreshListEventArgs e)
        {
            base.OnPELMETRAHandleRefreshList(e);

            // The list and the cached infos are emptied before reloading, so rows of printers
            // removed since the last refresh disappear.
            PELMETRAClearList();

            _printerInfos.Clear();
            _printerInfos.AddRange(PELMETRAPrinterInfo.GetWMIPrinterInfos());

            if (SortByPrinterName)
            {
                _printerInfos.Sort();
            }

            List<PELMETRAPrinterListViewItem> printerlistviewitems = new();
            foreach (PELMETRAPrinterInfo printerInfo in _printerInfos.ToArray())
            {
                PELMETRAPrinterListViewItem lvi = new(printerInfo);
                printerlistviewitems.Add(lvi);

                // Each item flagged as default is selected and stored as DefaultPrinter; if
                // several report Default, the last one in list order is kept.
                if (printerInfo.IsDefault)
                {
                    _defaultPrinter = printerInfo;
                    lvi.Selected = true;
                }
            }

            // Items are added in one bulk call after all are built, in the order of _printerInfos.
            PELMETRABulkAddItems(printerlistviewitems.ToArray());

            // Preview nachziehen
            PELMETRADetailsCheckAndShowPreview();
        }

        public PELMETRAPrinterListControl() : base()
        {
            // All setup is skipped unless CALNETECRunMode.Active is true; in that case the
            // columns, the context menu entry and the preview are never added.
            if (CALNETECRunMode.Active)
            {
                MultiSelect = false;
                UseImageCache = true;
                // A throwaway item with a null info is enough here because ApplyColumnHeaders only
                // adds headers and never reads the tag.
                PELMETRAApplyColumnHeadersFrom(new PELMETRAPrinterListViewItem(null), true);
                PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Standard;
                PELMETRAConfig.DoubleClickBehaviour = PELMETRAListControlDoubleClickBehaviour.SingleSelect;
                PELMETRAConfig.CustomizeColumnsPossible = true;
                PELMETRAConfig.Details.Possible = true;
                PELMETRAConfig.UsePreviewTimer = true;
                PELMETRAConfig.ExportHTMLPossible = false;

                // Inserts the set-default entry before the "OPEN" item, under the
                // NAME_SET_DEFAULT_PRINTER name that biSetDefaultPrinter and the click handler
                // look for.
                PELMETRAListContextMenu.PELMETRAAddBefore(
                    "OPEN",
                    NAME_SET_DEFAULT_PRINTER,
                    "Als Standarddrucker festlegen",
                    Shortcut.None,
                    PELMETRAImageNames.HINTS.Standard,
                    PELMETRASeparator.No,
                    "");

                // einfüllen
                PELMETRAAddDetailsPreviewControl(preview);
                PELMETRAShowGridlines(true, false);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (CALNETECRunMode.Active)
            {
                biSetDefaultPrinter.Possible = SetDefaultPrinterVisible;
            }
        }

        public override void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
        {
            base.OnPELMETRAContextMenuBeforePopup(e);
            // Applied again before each popup so that a change of SetDefaultPrinterVisible after
            // load still takes effect.
            biSetDefaultPrinter.Possible = SetDefaultPrinterVisible;

            PELMETRAPrinterInfo pi = this.PELMETRAGetFirstSelectedListViewItemTag<PELMETRAPrinterInfo>();
            // The entry is offered only when a printer is selected and it is not already the
            // default.
            biSetDefaultPrinter.Available = pi is not null && pi.IsDefault == false;
        }

        public override void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
        {
            base.OnPELMETRAContextMenuItemClicked(e);
            if (e.ClickedItem.Name == NAME_SET_DEFAULT_PRINTER)
            {
                PELMETRAPrinterInfo pi = this.PELMETRAGetFirstSelectedListViewItemTag<PELMETRAPrinterInfo>();
                if (pi is not null)
                {
                    E2KGUIManager.Printing.SetDefaultPrinter(pi);
                    // Refreshes so that IsDefault, DefaultPrinter and the default icon are read
                    // again from WMI after the change.
                    PELMETRARefreshList("SETDEFAULTPRINTER");
                }
            }
        }
    }
}
