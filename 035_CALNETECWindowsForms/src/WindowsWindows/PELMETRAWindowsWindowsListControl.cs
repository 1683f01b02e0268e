using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.WindowsWindows;

namespace CALNETEC.Windows.Forms.WindowsWindows
{
    /// <summary>
    /// Zeigt alle offenen Windowswindows an
    /// </summary>
    /// <remarks></remarks>
    public class PELMETRAWindowsWindowsListControl : PELMETRAListControl
    {
        /// <summary>
        /// Konstruktor.
        /// 
        /// Im Laufzeitmodus werden einige Einstellungen am PELMETRAConfig vorgenommen,
        /// die Spalten übernommen und der Öffnen-Menüeintrag auf "In den Vordergrund..." umgestellt.
        /// </summary>
        /// <remarks></remarks>
        public PELMETRAWindowsWindowsListControl() : base()
        {
            // All setup happens only in run mode; at design time the control keeps the base
            // defaults and gets no columns.
            if (CALNETEC.Common.CALNETECRunMode.Active)
            {
                this.UseImageCache = true;

                // Single selection matches the open action, which only brings the first selected
                // window to the front.
                this.MultiSelect = false;

                // die einzelnen ListControl-Einstellungen vornehmen
                this.PELMETRAConfig.UseSettingsInfoStorage = true;
                this.PELMETRAConfig.DoubleClickBehaviour = PELMETRAListControlDoubleClickBehaviour.SingleSelect;
                this.PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Standard;
                this.PELMETRAConfig.CustomizePossible = true;
                this.PELMETRAConfig.Details.Possible = false;
                // A window-less item is enough here, because only the column definitions are taken
                // from it.
                PELMETRAApplyColumnHeadersFrom(new PELMETRAWindowsWindowsListViewItem(null), true);

                // Öffnen-Menüeintrag als "In den Vordergrund..." anbieten
                this.PELMETRAListContextMenu.biOpen.Possible = true;
                // The standard open entry is relabelled, and opening is handled by
                // OnPELMETRAListViewOpenSelectedItems below.
                this.PELMETRAListContextMenu.biOpen.Text = "In den Vordergrund...";
            }
        }


        /// <summary>
        /// Behandelt das Öffnen der ausgewählten Einträge,
        /// indem das erste ausgewählte Fenster in den Vordergrund geholt wird.
        /// </summary>
        /// <remarks></remarks>
        protected override void OnPELMETRAListViewOpenSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {
            // The base handling runs first; after that, only the first selected window is brought
            // to the front and any others are ignored.
            base.OnPELMETRAListViewOpenSelectedItems(e);
            PELMETRAWindowsWindow ww1 = e.PELMETRAGetFirstSelectedItemTag<PELMETRAWindowsWindow>();
            if (ww1 != null)
            {
                ww1.BringToFront();
            }
        }


        /// <summary>
        /// Fügt geöffnete Fenster als ListViewItems zur Liste hinzu.
        /// </summary>
        /// <param name="ySituationChangedOnly">Wenn True, wird die Liste nur bei einer Änderung der Fenstersituation neu gefüllt.</param>
        /// <param name="yFilter">Optionaler Filter (Klassenamen-, Titel- oder IDs-Filter).</param>
        /// <param name="yRestoreSelection">Wenn True, wird die Auswahl wieder wiederhergestellt (so gut's halt geht).</param>
        /// <param name="yRestoreSortOrder">Wenn True, wird die letzte Sortier-Reihenfolge wieder hergestellt.</param>
        /// <returns>True wenn erfolgreich.</returns>
        /// <remarks></remarks>
        public Boolean PELMETRAReadOpenWindowsList(Boolean ySituationChangedOnly, PELMETRAWindowsWindowsFilter yFilter = null, Boolean yRestoreSelection = false, Boolean yRestoreSortOrder = false)
        {
            PELMETRAWindowsWindow[] ww2;

            // This call always runs, even when ySituationChangedOnly is false, because it replaces
            // the manager's stored snapshot and supplies the window list used below.
            Boolean changed = CALNETEC.Windows.Forms.E2KGUIManager.Forms.WindowsWindows.PELMETRACheckWindowsSituationChanged(out ww2);


            Boolean foundTemp = false;

            // A forced refresh ignores the change check; otherwise an unchanged window set leaves
            // the list alone and the method returns false.
            if (!ySituationChangedOnly || changed)
            {

                try
                {
                    List<PELMETRAWindowsWindowsListViewItem> items = new List<PELMETRAWindowsWindowsListViewItem>();

                    PELMETRAListViewColumnHeader lvch = null;
                    SortOrder sortOrder = SortOrder.Ascending;

                    // The selection is remembered by handle, because the items are rebuilt from
                    // new snapshots and the old item objects do not survive the clear.
                    List<int> selectedHashes = new List<int>();

                    if (yRestoreSortOrder && lvch != null)
                    {
                        sortOrder = lvch.SortOrder;
                    }

                    if (yRestoreSelection)
                    {
                        foreach (PELMETRAWindowsWindowsListViewItem xxTemp in this.PELMETRAGetSelectedItems<PELMETRAWindowsWindowsListViewItem>())
                        {
                            selectedHashes.Add(((Int32)xxTemp.WW.HWnd));
                        }
                    }




                    // The list is cleared only after the selected handles have been read from it.
                    this.PELMETRAClearList();
                    // The filter is applied to the snapshot taken above, so what is shown is
                    // exactly the set the change check compared.
                    foreach (PELMETRAWindowsWindow WW in Windows.Forms.E2KGUIManager.Forms.WindowsWindows.PELMETRAGetFilteredWindows(ww2, yFilter))
                    {
                        PELMETRAWindowsWindowsListViewItem lvi = new PELMETRAWindowsWindowsListViewItem(WW);
                        if (yRestoreSelection)
                        {
                            lvi.Selected = selectedHashes.Contains((Int32)WW.HWnd);
                        }

                        items.Add(lvi);
                    }
                    // All rows are added in one bulk call instead of one at a time.
                    this.PELMETRABulkAddItems(items);

                    if (yRestoreSortOrder && lvch != null)
                    {
                        this.PELMETRASortList(lvch, sortOrder);
                    }
                    else
                    {
                        // Without a restored column, the list is sorted by class name in ascending
                        // order, and ties fall back to the title.
                        this.PELMETRASortList(PELMETRAWindowsWindowsListViewItem.CH_CLASSSNAME, SortOrder.Ascending);
                    }

                    // True means the list was rebuilt; false means either nothing changed or an
                    // exception was logged.
                    foundTemp = true;
                }
                catch (Exception xxx)
                {
                    DebugLogE.WriteLine("Fehler in ReadWindowsList:\r\n", new object[] { new CALNETEC.Common.Exceptions.ExceptionInfo(xxx) });
                }
            }
            return foundTemp;
        }
    }
}
