/*
 * Base list control for diagnose log entries, configured as a diagnostic list with a docked header
 * strip, a details preview and a reduced context menu. Entries may come from any thread:
 * AddLogEntries appends them to a locked buffer and requests a delayed refresh. The refresh
 * handler drains that buffer into list items on the list's refresh path. Selecting a single entry
 * that carries an exception enables Open, which shows the exception text in a plain-text viewer.
 * Subclasses can change how items and the preview control are created through two virtual factory
 * methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Colors;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.Diagnostics
{
    public class PELMETRADiagnoseLogListControlBase : PELMETRAListControl
    {
        /// <summary>
        /// Shared between producer threads and the refresh handler; every access goes through lock
        /// (_buffer).
        /// </summary>
        private List<PELMETRADiagnoseLogEntry> _buffer = new List<PELMETRADiagnoseLogEntry>();
        private PELMETRADiagnoseLogColorPairs	_colorPairs = new PELMETRADiagnoseLogColorPairs();
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRADiagnoseLogColorPairs ColorPairs
        {
            get { return _colorPairs; }
        }

        private PELMETRALabelStrip	lsHeader;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabelStrip HEADER
        {
            get { return lsHeader; }
        }

        public PELMETRADiagnoseLogListControlBase()
        {
            this.Name = "PELMETRADiagnoseLogListControlBase";

            if (CALNETECRunMode.Active)
            {
                IsDiagnosticList = true;
                UseImageCache = true;
                ListView.ShowItemToolTips = true;
                // A template item built with a null entry supplies the column headers.
                PELMETRAApplyColumnHeadersFrom(OnPELMETRAGetDiagnoseLogListViewItem(null), true);

                PELMETRAConfig.UseSettingsInfoStorage = true;
                PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Standard;
                PELMETRAListContextMenu.biAddNew.Possible = false;
                PELMETRAListContextMenu.biOpen.Possible = true;
                PELMETRAConfig.LogListEvents = false;
                PELMETRAConfig.UsePreviewTimer = true;
                PELMETRAConfig.CustomizePossible = true;
                PELMETRAConfig.Details.Possible = true;

                lsHeader = new PELMETRADiagnoseLogHeaderLabelStrip(this, "HEADER");
                // The header strip is docked to the top of panelHeader with a height of 23.
                CALNETEC.Windows.Forms.Controls.PELMETRAControlExtensions.E2XControlAddDocked(panelHeader, lsHeader, DockStyle.Top, 23, PELMETRAControlZOrder.NoChange, null);

                PELMETRAAddDetailsPreviewControl(OnPELMETRAGetListPreviewControl());
            }
        }

        public void AddLogEntries(IEnumerable<PELMETRADiagnoseLogEntry> yArgs)
        {
            lock (_buffer)
            {
                _buffer.AddRange(yArgs);
            }

            // Requests a refresh after TIMER_INTERVALL_MS; entries keep collecting in the buffer
            // until that refresh drains it.
            PELMETRARefreshListDelayed(PELMETRADiagnoseLogListControl.TIMER_INTERVALL_MS, "Buffer_AddLogEntries");
        }

        protected override void OnPELMETRAHandleRefreshList(PELMETRAListViewRefreshListEventArgs e)
        {
            base.OnPELMETRAHandleRefreshList(e);

            List<PELMETRADiagnoseLogListViewItem> items = new List<PELMETRADiagnoseLogListViewItem>();

            lock (_buffer)
            {
                // Items are built through the virtual factory, which passes a null previous date,
                // unlike the timer path in the derived control.
                foreach (var m in _buffer)
                {
                    items.Add(OnPELMETRAGetDiagnoseLogListViewItem(m));
                }
                // Clearing inside the same lock as the copy means no entry appended between
                // copying and clearing is lost.
                _buffer.Clear();
            }

            PELMETRABulkAddItems(items);
        }

        protected virtual PELMETRADiagnoseLogListViewItem OnPELMETRAGetDiagnoseLogListViewItem(PELMETRADiagnoseLogEntry yEntry)
        {
            return new PELMETRADiagnoseLogListViewItem(yEntry, _colorPairs, null);
        }

        protected virtual PELMETRADiagnoseLogPreviewControl	OnPELMETRAGetListPreviewControl()
        {
            return new PELMETRADiagnoseLogPreviewControl();
        }

        public override void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
        {
            base.OnPELMETRAContextMenuBeforePopup(e);

            var entry = this.PELMETRAGetFirstSelectedListViewItemTag<PELMETRADiagnoseLogEntry>();
            // Open is offered only when exactly one row is selected and its tagged entry is an
            // exception; the count test runs first, so entry is not read when nothing or several
            // rows are selected.
            PELMETRAListContextMenu.biOpen.Available = SelectedCount == 1 && entry.IsException;
        }

        protected override void OnPELMETRAListViewOpenSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {
            base.OnPELMETRAListViewOpenSelectedItems(e);

            // Opening several rows at once does nothing here; with one selected exception entry,
            // the exception listener's ToString text is shown.
            if (SelectedCount == 1)
            {
                var entry = this.PELMETRAGetFirstSelectedListViewItemTag<PELMETRADiagnoseLogEntry>();
                if (entry.IsException)
                    E2KGUIManager.Viewers.PlainText.ShowText("Eine Exception ist aufgetreten...", entry.GetTagAs<ExceptionListener>().ToString());
            }
        }
    }
}
