/*
 * A checked list view of every scheduler job that passes the control's filter. Each refresh
 * rebuilds the rows from the scheduler's job queue. Checking a row sets that job active or
 * inactive, double-click opens a properties dialog for the job, and a context-menu entry queues
 * the selected job to run now.
 */
namespace CALNETEC.Windows.Forms.Scheduler
{
    using CALNETEC.Common;
    using CALNETEC.Windows.Forms.Controls;
    using CALNETEC.Windows.Forms.DropDowns;
    using CALNETEC.Windows.Forms.GroupBoxes;
    using CALNETEC.Windows.Forms.Images;
    using CALNETEC.Windows.Forms.ListControls;
    using CALNETEC.Windows.Forms.ListViews;
    using CALNETEC.Windows.Forms.Menus;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using static CALNETEC.Common.CALNETECRunMode;

    public class PELMETRASchedulerJobListControl : PELMETRAListControl
    {
        //Felder--------------------------------------------------------------

        public PELMETRASchedulerJobFilter Filter => _filter;
        /// <summary>
        /// Callers such as the monitor form change the filter through the Filter property; it is
        /// read on every refresh in OnPELMETRAHandleRefreshList.
        /// </summary>
        readonly PELMETRASchedulerJobFilter _filter = new();

        //Init----------------------------------------------------------------
        public PELMETRASchedulerJobListControl()
        {
            if (Active)
            {
                // Check boxes carry each job's active flag, and MultiSelect is off so the open and
                // queue actions deal with one job.
                this.ListStyle = PELMETRAListViewStyle.CheckedListView;
                this.UseImageCache = true;
                this.MultiSelect = false;
                this.PELMETRAConfig.DoubleClickBehaviour = PELMETRAListControlDoubleClickBehaviour.Open;
                this.PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Simple;
                this.PELMETRAConfig.SimpleToolstripVisible = false;
                this.PELMETRASimpleListContextMenu.biEditOrOpen.Possible = true;
                this.PELMETRASimpleListContextMenu.biEditOrOpen.Text = "Eigenschaften";
                this.PELMETRASimpleListContextMenu.biAddNew.Possible = false;
                this.PELMETRASimpleListContextMenu.biDelete.Possible = false;
                // Adds a "run now" entry named QUEUE_NOW, placed before the ADDNEW entry; both
                // context-menu handlers below look it up by this name.
                this.PELMETRASimpleListContextMenu.PELMETRAAddBefore("ADDNEW", "QUEUE_NOW", "Jetzt Ausführen", Shortcut.None, PELMETRAImageNames.MACROS.Start, PELMETRASeparator.No);
                
                this.PELMETRAConfig.CustomizePossible = true;
                this.PELMETRAConfig.CustomizeColumnsPossible = true;
                this.PELMETRAConfig.CustomizeDialogPossible = true;
                this.PELMETRAConfig.Details.Possible = false;
                this.PELMETRAConfig.UseSettingsInfoStorage = true;
                // Column headers come from a throwaway item built with a null job, which works
                // because ApplyColumnHeaders never reads the job.
                this.PELMETRAApplyColumnHeadersFrom(new PELMETRASchedulerJobListViewItem(null), true);
                
            }
        }

        protected override void OnPELMETRAHandleRefreshList(PELMETRAListViewRefreshListEventArgs e)
        {
            base.OnPELMETRAHandleRefreshList(e);

            // Every refresh clears the list and rebuilds it from AllJobs, so rows for jobs that no
            // longer pass the filter disappear.
            this.PELMETRAClearList();

            List<PELMETRASchedulerJobListViewItem> fLItems = new();
            foreach (var jb in E2KGUIManager.Scheduler.JobQueue.AllJobs)
            {
                // Only jobs accepted by _filter get a row; all matching rows are added in a single
                // bulk call.
                if (_filter.Matches(jb))
                {
                    fLItems.Add(new PELMETRASchedulerJobListViewItem(jb));
                }
            }
            PELMETRABulkAddItems(fLItems.ToArray());
        }

        #region Jump events: OnPELMETRA...

        protected override void OnPELMETRAListViewOpenSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {
            base.OnPELMETRAListViewOpenSelectedItems(e);

            // The dialog opens only when exactly one row is selected, and the list is reloaded
            // only if the dialog closes with OK.
            if (this.SelectedCount == 1)
            {
                if (e.PELMETRAFirstSelectedItem is PELMETRASchedulerJobListViewItem lvi)
                {
                    using PELMETRADialogSchedulerJobProperties fDlg = new(lvi.JOB);
                    if (fDlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        this.PELMETRARefreshList("ShowProperties");
                    }
                }
            }
        }

        public override void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
        {
            base.OnPELMETRAContextMenuBeforePopup(e);

            // The QUEUE_NOW entry is enabled only when exactly one row is selected.
            this.PELMETRASimpleListContextMenu["QUEUE_NOW"].Enabled = this.SelectedCount == 1;
        }

        public override void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
        {
            base.OnPELMETRAContextMenuItemClicked(e);

            if (e.ClickedItem.Name == "QUEUE_NOW")
            {
                var jb = this.PELMETRAGetFirstSelectedListViewItemTag<PELMETRASchedulerJob>();
                if( jb != null)
                {
                    // The selected job is queued with the current time, so it is due at once.
                    E2KGUIManager.Scheduler.QueueJobForExecution(jb, DateTime.Now);
                }
            }

        }

        protected override void OnPELMETRAListViewItemsCheckStateChanged(PELMETRAListViewItemsEventArgs e)
        {
            base.OnPELMETRAListViewItemsCheckStateChanged(e);

            // Uses the job of the first item in the event and passes its name and the new check
            // state to the scheduler.
            var jb = e.GetFirstItem<PELMETRASchedulerJobListViewItem>().JOB;

            E2KGUIManager.Scheduler.SetJobActive(jb.Name, e.FirstItem.ItemChecked);
        }

        #endregion
    }
}
