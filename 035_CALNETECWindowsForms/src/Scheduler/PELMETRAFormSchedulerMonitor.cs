/*
 * Shows a window that lists the scheduler's jobs and keeps that list current. A header strip holds
 * a timer toggle, refresh and filter-reset buttons, and two editable combo boxes for filtering by
 * name and by class name. Typing in either combo writes its text into the list control's filter
 * and refreshes the list. OnShown fills the list, loads the combo choices from it and then
 * subscribes to the scheduler's pending and changed events, which also refresh the list; Dispose
 * removes those subscriptions. A bottom check box mirrors the scheduler's own timer flag and
 * writes back to it.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.GroupBoxes;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.TreeViews;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Scheduler;
using static CALNETEC.Common.CALNETECRunMode;

namespace CALNETEC.Windows.Forms.Scheduler
{
    public class PELMETRAFormSchedulerMonitor : PELMETRADialogWithCloseBox
    {
        /// <summary>
        /// State label in the header; its Checked value sets PELMETRAConfig.RefreshTimer.Active in
        /// OnShown and on each TIMER click.
        /// </summary>
        PELMETRAStateLabel slblTimer;
        PELMETRAComboBox cmbClassName;
        PELMETRAComboBox cmbName;
        System.ComponentModel.IContainer components;
        System.Windows.Forms.Panel panelBase;
        PELMETRASchedulerJobListControl ctlListe;
        PELMETRALabelStrip lsHeader;
        System.Windows.Forms.Panel panelBottom;
        System.Windows.Forms.CheckBox chkTimerActive;
        readonly PELMETRASchedulerJobFilter _filter = new();

        public PELMETRAFormSchedulerMonitor()
        {
            this.InitializeComponent();

            // The header is built only when Active is set. The names given here (TIMER,
            // REFRESH_LIST, CLEAR_FILTER) are the keys matched in lsHeader_PELMETRALabelClicked.
            if (Active)
            {
                this.PELMETRASetCaptionAndIcon("Zeitplaner-Monitor", PELMETRAImageNames.JOBS.Series);
                ctlListe.PELMETRAShowGridlines(true, false);
                lsHeader.PELMETRAAddLabelTopMost(true, "TOPMOST");
                slblTimer = lsHeader.PELMETRAAddStateLabel("TIMER", "Pausiert!", "Aktiv...", true, PELMETRAImageNames.TIMER.StopWatchPause, PELMETRAImageNames.TIMER.StopWatchRefresh, "Automatisch aktualisieren", "", true, PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
                lsHeader.PELMETRAAddLabel("REFRESH_LIST", "Aktualisieren", PELMETRAImageNames.VIEW.Refresh, "Jetzt aktualisieren", "", true, PELMETRALabelStripAlignment.Right, PELMETRALabelStripDisplayStyle.ImageAndText);
                lsHeader.PELMETRAAddLabel("CLEAR_FILTER", "Zurücksetzen", PELMETRAImageNames.FILTER.FilterDelete, "Filter zurücksetzen", "", true, PELMETRALabelStripAlignment.Right, PELMETRALabelStripDisplayStyle.ImageAndText);

                lsHeader.PELMETRAAddFlatLabel("lblName", "Name:", "", "Filtern nach Name", "", PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
                cmbName = lsHeader.PELMETRAAddControl<PELMETRAComboBox>(new(), "cmbName", 150, "", PELMETRALabelStripAlignment.Left);
                // DropDown style lets the user type free text as well as pick an entry, and every
                // change of Text raises cmbName_TextChanged.
                cmbName.DropDownStyle = ComboBoxStyle.DropDown;
                cmbName.DropDownWidth = 300;
                cmbName.TextChanged += cmbName_TextChanged;

                lsHeader.PELMETRAAddFlatLabel("lblClassName", "Klassenname:", "", "Filtern nach Klassennamen", "", PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
                cmbClassName = lsHeader.PELMETRAAddControl<PELMETRAComboBox>(new(), "cmbClassName", 150, "", PELMETRALabelStripAlignment.Left);
                cmbClassName.DropDownStyle = ComboBoxStyle.DropDown;
                cmbClassName.DropDownWidth = 300;
                cmbClassName.TextChanged += cmbClassName_TextChanged;

                lsHeader.PELMETRALabelClicked += new PELMETRALabelStripEventHandler(lsHeader_PELMETRALabelClicked);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the handlers added in OnShown before anything else is disposed. Removing a
            // handler that was never added has no effect, so this also holds for a form that was
            // never shown.
            E2KGUIManager.Scheduler.NotifyJobIsPending -= Scheduler_NotifyJobIsPending;
            E2KGUIManager.Scheduler.NotifyJobHasChanged -= Scheduler_NotifyJobHasChanged;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnPELMETRARefreshTimerElapsed()
        {
            ctlListe.PELMETRARefreshList("OnPELMETRARefreshTimerElapsed");
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            chkTimerActive.Checked = E2KGUIManager.Scheduler.TimerActive;
            // The list is filled before the combos are loaded, because the combo choices below are
            // read from the rows it now holds.
            ctlListe.PELMETRARefreshList("OnShown");

            // Distinct values come from the rows present right now, so with a filter already set
            // only matching jobs supply choices.
            cmbClassName.SetItemsJITCollection(ctlListe.PELMETRAGetDistinctValues(PELMETRASchedulerJobListViewItem.CH_CLASSNAME, false));
            cmbName.SetItemsJITCollection(ctlListe.PELMETRAGetDistinctValues(PELMETRASchedulerJobListViewItem.CH_NAME, false));

            // Subscribed only after the first fill; from here on, each scheduler notification
            // reloads the list.
            E2KGUIManager.Scheduler.NotifyJobIsPending += Scheduler_NotifyJobIsPending;
            E2KGUIManager.Scheduler.NotifyJobHasChanged += Scheduler_NotifyJobHasChanged;

            PELMETRAConfig.RefreshTimer.Active = slblTimer.Checked;
        }

        void Scheduler_NotifyJobIsPending(object sender, PELMETRASchedulerJobEventArgs e)
        {
            ctlListe.PELMETRARefreshList("Scheduler_NotifyJobPending");
        }

        void Scheduler_NotifyJobHasChanged(object sender, PELMETRASchedulerJobNamesEventArgs e)
        {
            // The changed event's Operation text is passed on as the refresh reason.
            ctlListe.PELMETRARefreshList(e.Operation);
        }

        void cmbClassName_TextChanged(object? sender, EventArgs e)
        {
            // While _uiEvents is not Enabled, text changes are ignored, so setting Text from code
            // does not filter or refresh.
            if (_uiEvents.Enabled)
            {
                // The filter's search list is replaced by one entry holding the current text, so
                // each edit overwrites the previous name filter instead of adding to it.
                ctlListe.Filter.Classes.SearchTextList.SetRange(new[] { cmbClassName.Text });
                RefreshList();
            }
        }

        void cmbName_TextChanged(object? sender, EventArgs e)
        {
            if (_uiEvents.Enabled)
            {
                ctlListe.Filter.Names.SearchTextList.SetRange(new[] { cmbName.Text });
                RefreshList();
            }
        }

        void lsHeader_PELMETRALabelClicked(object sender, PELMETRALabelStripEventArgs e)
        {
            switch (e.Name)
            {
                case "TIMER":
                    if (slblTimer.Checked)
                    {
                        PELMETRAConfig.RefreshTimer.Active = true;
                    }
                    else
                    {
                        PELMETRAConfig.RefreshTimer.Active = false;
                    }
                    break;

                case "REFRESH_LIST":
                    RefreshList();
                    break;

                case "CLEAR_FILTER":
                    // The filter and both combo texts are reset inside a _uiEvents section, and a
                    // single RefreshList follows after the section ends.
                    using (_uiEvents.PushPopSection())
                    {
                        ctlListe.Filter.Clear();
                        cmbClassName.Text = "";
                        cmbName.Text = "";
                    }
                    RefreshList();
                    break;
            }
        }

        /// <summary>
        /// Refreshes the list and then re-reads TimerActive from the scheduler, so the check box
        /// matches the scheduler's actual state.
        /// </summary>
        void RefreshList()
        {
            ctlListe.PELMETRARefreshList("RefreshList");
            chkTimerActive.Checked = E2KGUIManager.Scheduler.TimerActive;
        }

        void chkTimerActive_Click(object sender, EventArgs e)
        {
            // The new check state goes to the scheduler first; the RefreshList that follows reads
            // it back into the check box.
            E2KGUIManager.Scheduler.SetTimerActive(chkTimerActive.Checked);
            RefreshList();
        }

        void InitializeComponent()
        {
            this.panelBase = new System.Windows.Forms.Panel();
            this.ctlListe = new CALNETEC.Windows.Forms.Scheduler.PELMETRASchedulerJobListControl();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.chkTimerActive = new System.Windows.Forms.CheckBox();
            this.lsHeader = new CALNETEC.Windows.Forms.Labels.PELMETRALabelStrip();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelBase.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.ctlListe);
            this.panelBase.Controls.Add(this.panelBottom);
            this.panelBase.Controls.Add(this.lsHeader);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Size = new System.Drawing.Size(784, 409);
            this.panelBase.TabIndex = 1;
            // 
            // ctlListe
            // 
            this.ctlListe.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlListe.Location = new System.Drawing.Point(0, 24);
            this.ctlListe.Name = "ctlListe";
            this.ctlListe.Size = new System.Drawing.Size(784, 355);
            this.ctlListe.TabIndex = 2;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.chkTimerActive);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 379);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(784, 30);
            this.panelBottom.TabIndex = 4;
            // 
            // chkTimerActive
            // 
            this.chkTimerActive.AutoSize = true;
            this.chkTimerActive.Location = new System.Drawing.Point(12, 8);
            this.chkTimerActive.Name = "chkTimerActive";
            this.chkTimerActive.Size = new System.Drawing.Size(137, 17);
            this.chkTimerActive.TabIndex = 0;
            this.chkTimerActive.Text = "Zeitplaner(Timer)  aktiv";
            this.chkTimerActive.UseVisualStyleBackColor = true;
            this.chkTimerActive.Click += new System.EventHandler(this.chkTimerActive_Click);
            // 
            // lsHeader
            // 
            this.lsHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.lsHeader.Borders = PELMETRABorderStyle.Top;
            this.lsHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lsHeader.ForeColor = System.Drawing.Color.Black;
            this.lsHeader.Location = new System.Drawing.Point(0, 0);
            this.lsHeader.Name = "lsHeader";
            this.lsHeader.Size = new System.Drawing.Size(784, 24);
            this.lsHeader.TabIndex = 3;
            // 
            // PELMETRAFormSchedulerMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(784, 441);
            this.Controls.Add(this.panelBase);
            this.MinimumSize = new System.Drawing.Size(800, 480);
            this.Name = "PELMETRAFormSchedulerMonitor";
            this.Text = "PELMETRAFormSchedulerMonitor";
            this.Controls.SetChildIndex(this.panelBase, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelBase.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
