/*
 * Window that shows the entries of a PELMETRADiagnoseLogBase in a list, with a checkable list of
 * log classes on the left that decides which entries are shown. A Windows Forms timer polls the
 * log every 100 ms and appends the entries it reports since its watermark, and every tenth tick it
 * updates the watermark and clock labels. Each class's ShowEntries flag is written from its check
 * box and read whenever entries are added, so unchecking a class hides its future entries, and
 * with the quick filter on, a check change also rebuilds the whole list from the log. The toolbar
 * toggles auto-refresh and quick filter, clears the list or rebuilds it; selecting two or more
 * entries shows the time between them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading;

namespace CALNETEC.Windows.Forms.Diagnostics
{
    /// <summary>
    /// Usagelog-Formular. <br />
    /// </summary>
    /// <seealso cref="PELMETRADiagnoseLogBase" />
    public class PELMETRAFormUsageLog : CALNETEC.Windows.Forms.Forms.PELMETRAFormWithManagedState
    {
        /// <summary>
        /// Source of entries and classes; set by the public constructor and set back to null in
        /// Dispose.
        /// </summary>
        private PELMETRADiagnoseLogBase _parentLog = null;
        private CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStrip tsMain;
        private CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStripTopMostButton tsbTopMost;
        private CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStripButton tsbTimerActive;
        private CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStripButton tsbClearList;
        private CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStripButton tsbRefreshList;
        private CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStripButton tsbQuickFilter;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timerWriteMessages;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblCurrentTime;
        private CALNETEC.Windows.Forms.ListControls.PELMETRAListControl ctlListe;
        private System.Windows.Forms.Panel panelBottom;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblWatermark;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblTimeBeetween;
        private CALNETEC.Windows.Forms.ListControls.PELMETRAListControl ctlClasses;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel panelLeft;
        /// <summary>
        /// Timer-Refreshintervall.
        /// </summary>
        public const int TIMER_INTERVALL_MS = 100;
        /// <summary>
        /// Timer starten.
        /// </summary>
        private void StartTimer()
        {
            // Timer calls can come from another thread, so they are marshalled to the UI thread
            // with Invoke first.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(this.StartTimer));
                return;
            }
            this.timerWriteMessages.Interval = TIMER_INTERVALL_MS;
            this.timerWriteMessages.Start();
        }
        /// <summary>
        /// Timer stoppen.
        /// </summary>
        private void StopTimer()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(this.StopTimer));
                return;
            }
            this.timerWriteMessages.Stop();
        }
        /// <summary>
        /// Timer Tick-Eventhandler.
        /// </summary>
        private void timerWriteMessages_Tick(object sender, EventArgs e)
        {
            // Stopping at the start and restarting at the end makes the 100 ms interval count from
            // the end of the work, so a slow batch is not directly followed by the next tick.
            StopTimer();
            // _counter cycles 0..9, so the status labels refresh on every tenth tick, roughly once
            // a second plus the processing time.
            _counter = (_counter + 1) % 10;
            if (_counter == 0)
            {
                DisyplayStatus();
            }
            // With auto-refresh off the timer keeps running, but no new entries are fetched; only
            // the status labels keep updating.
            if (_timerActive && _parentLog != null)
            {
                if (_parentLog.AnyEntriesSinceWaterMark)
                {
                    // Only when the log reports entries since its watermark are the entries from
                    // GetListByLastWaterMark added.
                    AddUsageEntries(_parentLog.GetListByLastWaterMark());
                }
            }
            StartTimer();
        }
        /// <summary>
        /// Aktuellen Status anzeigen.
        /// </summary>
        private void DisyplayStatus()
        {
            // Also reached from the timer, so it is marshalled to the UI thread like StartTimer
            // and StopTimer.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(this.DisyplayStatus));
                return;
            }
            if (this._parentLog != null)
            {
                this.lblWatermark.Text = "Last Watermark: " + this._parentLog.Watermark.ToString("HH:mm:ss");
            }
            this.lblCurrentTime.Text = DateTime.Now.ToString("HH:mm:ss");
        }
        /// <summary>
        /// Neuen Usageeintrag anzeigen
        /// </summary>
        /// <param name="yEntry"></param>
        private void AddUsageEntry(PELMETRADiagnoseLogEntry yEntry)
        {
            // The class lookup receives a freshly built "DUMMY" class as its second argument; the
            // entry is shown only if the class found has ShowEntries set.
            var lc = this._parentLog.HTClasses[yEntry.Class, new PELMETRADiagnoseLogClass("DUMMY", "", true)];
            if (lc.ShowEntries)
            {
                CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItem li = new PELMETRADiagnoseLogListViewItem(yEntry);
                this.ctlListe.PELMETRAAddListViewItem(li);
                this.ctlListe.PELMETRASelectLastItem(false);
            }
        }
        /// <summary>
        /// Neue Usageeintraege anzeigen.
        /// </summary>
        /// <param name="yEntries"></param>
        private void AddUsageEntries(IEnumerable<PELMETRADiagnoseLogEntry> yEntries)
        {
            // First phase: entries whose class has ShowEntries set are collected and bulk-added,
            // then the last item is selected so the list follows new output.
            List<CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItem> li_list = new List<CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItem>();
            foreach (var yEntry in yEntries)
            {
                var lc = this._parentLog.HTClasses[yEntry.Class, new PELMETRADiagnoseLogClass("DUMMY", "", true)];
                if (lc.ShowEntries)
                {
                    CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItem li = new PELMETRADiagnoseLogListViewItem(yEntry);
                    // The entry is kept as Tag because
                    // ctlListe_PELMETRAListViewSelectedIndexChangedTimerTick reads the selected
                    // entries back through PELMETRAGetSelectedItemTags.
                    li.Tag = yEntry;
                    li_list.Add(li);
                }
            }
            if (li_list.Count > 0)
            {
                this.ctlListe.PELMETRABulkAddItems(li_list.ToArray());
                this.ctlListe.PELMETRASelectLastItem(false);
            }
            // The list is reused for the second phase; the array handed to PELMETRABulkAddItems is
            // a separate copy, so clearing does not affect the items already added.
            li_list.Clear();
            // Second phase: any class not yet flagged IsInDisplayList is flagged and added to the
            // class list, so each class appears there once, even across many ticks.
            var ugcs = _parentLog.HTClasses.ValuesToArray();
            foreach (var ugc in ugcs)
            {
                if (ugc.IsInDisplayList == false)
                {
                    ugc.IsInDisplayList = true;
                    CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItem li = new PELMETRAUsageClassListViewItem(ugc);
                    li_list.Add(li);
                }
            }
            if (li_list.Count > 0)
            {
                this.ctlClasses.PELMETRABulkAddItems(li_list.ToArray());
            }
            // The class list is refreshed on every call, also when no class was added.
            this.ctlClasses.PELMETRARefreshList("REFRESHLIST");
        }
        /// <summary>
        /// Auto-refresh starts on, matching the StopWatchRefresh image the TIMER button is created
        /// with.
        /// </summary>
        private bool _timerActive = true;
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="yParentLog"></param>
        public PELMETRAFormUsageLog(PELMETRADiagnoseLogBase yParentLog)
            : this()
        {
            // yParentLog must not be null, as ClearClassesDisplayInfo is called on it right away,
            // before the first tick adds any classes.
            this._parentLog = yParentLog;
            this._parentLog.ClearClassesDisplayInfo();
        }
        /// <summary>
        /// Konstruktor.
        /// </summary>
        private PELMETRAFormUsageLog()
        {
            this.InitializeComponent();
            // The list setup, event wiring and the code-built toolbar run only when
            // CALNETECRunMode.Active is set; otherwise only the designer layout exists.
            if (CALNETEC.Common.CALNETECRunMode.Active)
            {
                this.Icon = ImageListStatifier.GetEnsuredIcon(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.DIAGNOSTICS.DebugLogBlue);
                this.Text = "CALNETEC - Usagelog";
                this.ctlClasses.ListStyle = CALNETEC.Windows.Forms.ListViews.PELMETRAListViewStyle.CheckedListView;
                this.ctlClasses.PELMETRAApplyColumnHeadersFrom(new PELMETRAUsageClassListViewItem(null), true);
                this.ctlClasses.PELMETRAListViewItemsCheckStateChanged += new CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemsEventHandler(ctlClasses_PELMETRAListViewItemsCheckStateChanged);
                this.ctlClasses.PELMETRAListViewAfterSetAllItemsCheckState += new EventHandler(ctlClasses_PELMETRAListViewAfterSetAllItemsCheckState);
                this.ctlClasses.PELMETRAListViewMouseDoubleClick += new CALNETEC.Windows.Forms.ListViews.PELMETRAListViewClickEventHandler(ctlClasses_PELMETRAListViewMouseDoubleClick);
                this.ctlClasses.PELMETRAConfig.ContextMenuStyle = CALNETEC.Windows.Forms.ListControls.PELMETRAListControlMenuStyle.Standard;
                this.ctlClasses.PELMETRAConfig.CustomizePossible = true;
                this.ctlClasses.PELMETRAConfig.Details.Possible = false;
                this.ctlListe.PELMETRAApplyColumnHeadersFrom(new PELMETRADiagnoseLogListViewItem(null), true);
                this.ctlListe.PELMETRAConfig.ContextMenuStyle = CALNETEC.Windows.Forms.ListControls.PELMETRAListControlMenuStyle.Simple;
                this.ctlListe.PELMETRAConfig.SimpleToolstripVisible = false;
                this.ctlListe.PELMETRAConfig.UsePreviewTimer = true;
                this.ctlListe.PELMETRAConfig.CustomizePossible = true;
                this.ctlListe.PELMETRAConfig.Details.Possible = false;
                this.ctlListe.ListView.UseImageCache = true;
                this.ctlListe.ListView.ShowItemToolTips = true;
                this.ctlListe.PELMETRAListViewSelectedIndexChangedTimerTick += new EventHandler(ctlListe_PELMETRAListViewSelectedIndexChangedTimerTick);
                this.tsMain = new CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStrip();
                this.tsMain.AutoFocusOnMouseEnter = E2KGUIManager.GUISettings.EditForms.ActivateFormOnFirstTSBClick;
                this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
                this.tsMain.MinimumSize = new Size(0x18, 0x18);
                this.tsMain.Dock = DockStyle.Top;
                this.tsbTopMost = new CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStripTopMostButton(this, true);
                this.tsbTopMost.Alignment = ToolStripItemAlignment.Right;
                //
                // tsbTimerActive
                //
                this.tsbTimerActive = new CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStripButton("TIMER", "Auto-Refresh", ToolStripItemDisplayStyle.ImageAndText, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.TIMER.StopWatchRefresh, "");
                // The names "TIMER", "CLEARLIST", "REFRESHLIST" and "QUICKFILTER" match the names
                // switched on in tsMain_PELMETRAItemClicked; renaming one means changing both
                // places.
                this.tsMain.PELMETRAAddItem(this.tsbTimerActive);
                //
                // tsbClearList
                //
                this.tsbClearList = new CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStripButton("CLEARLIST", "Alles löschen", ToolStripItemDisplayStyle.ImageAndText, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.LISTVIEW.ClearList, "");
                this.tsMain.PELMETRAAddItem(this.tsbClearList);
                //
                // tsbRefreshList
                //
                this.tsbRefreshList = new CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStripButton("REFRESHLIST", "Aktualisieren", ToolStripItemDisplayStyle.ImageAndText, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.VIEW.Refresh, "");
                this.tsMain.PELMETRAAddItem(this.tsbRefreshList);
                this.tsMain.PELMETRAAddSeparator("S1");
                //
                // tsbQuickFilter
                //
                this.tsbQuickFilter = new CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStripButton("QUICKFILTER", "Auto-Filter", ToolStripItemDisplayStyle.ImageAndText, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.FILTER.FilterSmall, "");
                this.tsMain.PELMETRAAddItem(this.tsbQuickFilter);
                this.tsMain.PELMETRAAddSeparator("S2");
                //
                // tsbTopMost
                //
                this.tsMain.PELMETRAAddItem(this.tsbTopMost);

                this.tsMain.PELMETRAItemClicked += new ToolStripItemClickedEventHandler(tsMain_PELMETRAItemClicked);
                this.Controls.Add((Control)this.tsMain);
            }
        }

        void ctlClasses_PELMETRAListViewMouseDoubleClick(object sender, CALNETEC.Windows.Forms.ListViews.PELMETRAListViewClickEventArgs e)
        {
            // All classes are unchecked inside a ListUIEvents push/pop section, and only
            // afterwards is the double-clicked class checked.
            using (ctlClasses.ListUIEvents.PushPopSection())
            {
                ctlClasses.PELMETRASetAllItemsCheckState(CheckState.Unchecked);
            }
            // Quick filter is switched on before the class is checked, so if that check raises the
            // check-state handlers they find _filterActive set and rebuild the list showing only
            // this class.
            this.SetQuickFilter(true);
            var li = e.Item;
            ctlClasses.PELMETRASetItemCheckState(li, CheckState.Checked, false);
        }

        void ctlClasses_PELMETRAListViewAfterSetAllItemsCheckState(object sender, EventArgs e)
        {
            // Called after all items were set at once; every class item copies its check state
            // into the class's ShowEntries.
            var lis = this.ctlClasses.PELMETRAGetItems<PELMETRAUsageClassListViewItem>();
            foreach (var li in lis)
            {
                li.Class.ShowEntries = li.ItemChecked;
            }
            this.ctlClasses.PELMETRARefreshList("CHECKCHANGED");
            // With quick filter on, the whole list is rebuilt so hidden classes drop out and newly
            // checked ones reappear; without it, only entries added later are affected.
            if (_filterActive)
            {
                this.RefreshList();
            }
        }

        void ctlClasses_PELMETRAListViewItemsCheckStateChanged(object sender, CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemsEventArgs e)
        {
            // Only the items named in the event arguments have their check state copied into
            // ShowEntries.
            var lis = e.GetItems<PELMETRAUsageClassListViewItem>();
            foreach (var li in lis)
            {
                li.Class.ShowEntries = li.ItemChecked;
            }
            this.ctlClasses.PELMETRARefreshList("CHECKCHANGED");
            if (_filterActive)
            {
                this.RefreshList();
            }
        }

        void ctlListe_PELMETRAListViewSelectedIndexChangedTimerTick(object sender, EventArgs e)
        {
            // With at least two selected entries, the label shows the span from the first entry's
            // time to the end of the last one (its Date plus Duration); which entry counts as
            // first or last follows the order PELMETRAGetSelectedItemTags returns.
            if (this.ctlListe.SelectedCount >= 2)
            {
                var eff = this.ctlListe.PELMETRAGetSelectedItemTags<PELMETRADiagnoseLogEntry>();
                var eff0 = eff.First();
                var eff1 = eff.Last();
                this.lblTimeBeetween.Text = string.Format("[{0} - {1}] = {2}", eff0.TimeFormattedLong, eff1.TimeFormattedLong, eff0.TillTimeFormattedLong(eff1.Date + eff1.Duration));
            }
            else
            {
                // With fewer than two selected entries the label shows "-".
                this.lblTimeBeetween.Text = "-";
            }
        }
        /// <summary>
        /// Resourcen aufräumen.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Dropping the reference keeps the form from holding on to the log after disposal.
            this._parentLog = null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// OnShown.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Polling starts only once the form is shown; the first interval is the timer's own
            // setting until StartTimer sets TIMER_INTERVALL_MS.
            this.timerWriteMessages.Start();
        }

        private void RefreshList()
        {
            // The auto-refresh flag is saved, turned off for the rebuild and restored, so the
            // rebuild leaves the toggle as it was.
            bool r = _timerActive;
            _timerActive = false;
            this.ctlListe.PELMETRAClearList();
            // Rebuilds from the complete log list, filtered by each class's ShowEntries in
            // AddUsageEntries.
            this.AddUsageEntries(this._parentLog.GetList());
            _timerActive = r;
        }
        void tsMain_PELMETRAItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            var tsb = e.ClickedItem;
            switch (tsb.Name)
            {
                case "REFRESHLIST":
                    this.RefreshList();
                    break;
                case "CLEARLIST":
                    this.ctlListe.PELMETRAClearList();
                    break;
                case "TIMER":
                    this.SetRefreshTimer(!this._timerActive);
                    break;
                case "QUICKFILTER":
                    this.SetQuickFilter(!this._filterActive);
                    break;
            }
        }

        /// <summary>
        /// Only the flag and the button image change; the timer itself keeps running.
        /// </summary>
        private void SetRefreshTimer(bool yActive)
        {
            this._timerActive = yActive;
            if (this._timerActive)
            {
                this.tsbTimerActive.Image = ImageListStatifier.GetEnsuredImage(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.TIMER.StopWatchRefresh);
            }
            else
            {
                this.tsbTimerActive.Image = ImageListStatifier.GetEnsuredImage(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.TIMER.StopWatchPause);
            }
        }
        private bool _filterActive = false;
        private void SetQuickFilter(bool yActive)
        {
            // Turning the filter on only changes the image; the checked classes already decide
            // which entries are added.
            this._filterActive = yActive;
            if (this._filterActive)
            {
                this.tsbQuickFilter.Image = ImageListStatifier.GetEnsuredImage(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.FILTER.FilterSetDefault);
            }
            else
            {
                this.tsbQuickFilter.Image = ImageListStatifier.GetEnsuredImage(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.FILTER.FilterSmall);
                // Turning it off checks every class and rebuilds the list, so all entries in the
                // log are shown again.
                this.ctlClasses.PELMETRASetAllItemsCheckState(CheckState.Checked);
                this.RefreshList();
            }
        }
        /// <summary>
        /// Tick counter for timerWriteMessages_Tick, kept in the range 0..9.
        /// </summary>
        private int _counter = 0;
        #region Vom Windows Form Designer generierter Code

        /// <summary>
        /// Von Windows Form-Designer generierter Code. Ändern Sie die Methode nicht.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerWriteMessages = new System.Windows.Forms.Timer(this.components);
            this.lblCurrentTime = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.ctlListe = new CALNETEC.Windows.Forms.ListControls.PELMETRAListControl();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.lblTimeBeetween = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblWatermark = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.ctlClasses = new CALNETEC.Windows.Forms.ListControls.PELMETRAListControl();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.panelBottom.SuspendLayout();
            this.panelLeft.SuspendLayout();
            this.SuspendLayout();
            // 
            // timerWriteMessages
            // 
            this.timerWriteMessages.Tick += new System.EventHandler(this.timerWriteMessages_Tick);
            // 
            // lblCurrentTime
            // 
            this.lblCurrentTime.Borders = PELMETRABorderStyle.Left;
            this.lblCurrentTime.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblCurrentTime.Location = new System.Drawing.Point(662, 0);
            this.lblCurrentTime.Name = "lblCurrentTime";
            this.lblCurrentTime.Size = new System.Drawing.Size(100, 22);
            this.lblCurrentTime.TabIndex = 1;
            this.lblCurrentTime.Text = "Current";
            this.lblCurrentTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ctlListe
            // 
            this.ctlListe.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlListe.Location = new System.Drawing.Point(203, 0);
            this.ctlListe.Name = "ctlListe";
            this.ctlListe.Size = new System.Drawing.Size(559, 567);
            this.ctlListe.TabIndex = 2;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.lblTimeBeetween);
            this.panelBottom.Controls.Add(this.lblCurrentTime);
            this.panelBottom.Controls.Add(this.lblWatermark);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 567);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(762, 22);
            this.panelBottom.TabIndex = 3;
            // 
            // lblTimeBeetween
            // 
            this.lblTimeBeetween.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTimeBeetween.Location = new System.Drawing.Point(150, 0);
            this.lblTimeBeetween.Name = "lblTimeBeetween";
            this.lblTimeBeetween.Size = new System.Drawing.Size(512, 22);
            this.lblTimeBeetween.TabIndex = 3;
            this.lblTimeBeetween.Text = "Between";
            this.lblTimeBeetween.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblWatermark
            // 
            this.lblWatermark.Borders = PELMETRABorderStyle.Right;
            this.lblWatermark.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblWatermark.Location = new System.Drawing.Point(0, 0);
            this.lblWatermark.Name = "lblWatermark";
            this.lblWatermark.Size = new System.Drawing.Size(150, 22);
            this.lblWatermark.TabIndex = 2;
            this.lblWatermark.Text = "Watermark";
            this.lblWatermark.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ctlClasses
            // 
            this.ctlClasses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlClasses.Location = new System.Drawing.Point(0, 0);
            this.ctlClasses.Name = "ctlClasses";
            this.ctlClasses.Size = new System.Drawing.Size(200, 567);
            this.ctlClasses.TabIndex = 4;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(200, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 567);
            this.splitter1.TabIndex = 5;
            this.splitter1.TabStop = false;
            // 
            // panelLeft
            // 
            this.panelLeft.Controls.Add(this.ctlClasses);
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeft.Location = new System.Drawing.Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new System.Drawing.Size(200, 567);
            this.panelLeft.TabIndex = 6;
            // 
            // PELMETRAFormUsageLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(762, 589);
            this.Controls.Add(this.ctlListe);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panelLeft);
            this.Controls.Add(this.panelBottom);
            this.Name = "PELMETRAFormUsageLog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "CALNETEC Debugging Messages";
            this.panelBottom.ResumeLayout(false);
            this.panelLeft.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
