/*
 * A window that polls a PELMETRADiagnoseLogBase with a Windows Forms timer and appends new log
 * entries to a list. Only entries whose class has ShowEntries set are appended. The left panel
 * holds two checkable lists. Checks in the class list change ShowEntries, and checks in the
 * optional list also push the setting to the global debug log. Each class seen in the log is added
 * to the class list once, tracked through its IsInDisplayList flag. The _timerActive flag gates
 * polling, and _filterActive decides whether class check changes rebuild the whole entry list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Threading;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Exceptions;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.ToolStrips;

namespace CALNETEC.Windows.Forms.Diagnostics
{
	public class PELMETRAFormDebugLog : PELMETRAFormWithManagedState
	{
		#region Const.
		/// <summary>
		/// Also used as the pixel width of lblCurrentTime in InitializeComponent. With 100 ms ticks
		/// and a status update every tenth tick, the status labels refresh about once a second.
		/// </summary>
		public const int TIMER_INTERVALL_MS = 100;
		#endregion


		#region Variable Declarations
		/// <summary>
		/// Set by the public constructor and cleared in Dispose; the tick handler checks it for
		/// null, but AddDebugLogEntries and RefreshList use it unchecked.
		/// </summary>
		private PELMETRADiagnoseLogBase _parentLog;

		private PELMETRAToolStrip tsMain;
		private PELMETRAToolStripTopMostButton tsbTopMost;
        private PELMETRAToolStripButton tsbTimerActive;
        private PELMETRAToolStripButton tsbClearList;
        private PELMETRAToolStripButton tsbRefreshList;
        private PELMETRAToolStripButton tsbQuickFilter;
        private PELMETRAToolStripCheckBox tscbKeepActive;
        private PELMETRAToolStripButton tsbLogFile;
        /// <summary>
        /// While true, every class check change clears the entry list and rebuilds it from the full
        /// log.
        /// </summary>
        private bool _filterActive;
        /// <summary>
        /// Cycles 0..9 in timerWriteMessages_Tick to throttle status updates.
        /// </summary>
        private int _counter;
		#endregion


		#region Functions
		/// <summary>
		/// Invoke marshals the call to the UI thread when it comes from another thread. The
		/// interval is reset on every start.
		/// </summary>
		private void StartTimer()
		{
			if (this.InvokeRequired)
            {
				this.Invoke(new MethodInvoker(this.StartTimer));
			}
			else
            {
				this.timerWriteMessages.Interval = TIMER_INTERVALL_MS;
				this.timerWriteMessages.Start();
			}
		}
		private void StopTimer()
		{
			if (this.InvokeRequired)
            {
				this.Invoke(new MethodInvoker(this.StopTimer));
			}
			else
            {
				this.timerWriteMessages.Stop();
			}
		}
		/// <summary>
		/// The timer is stopped for the duration of the work and restarted at the end, so the next
		/// interval counts from when this tick's work finishes.
		/// </summary>
		private void timerWriteMessages_Tick(object sender, EventArgs e)
		{
			this.StopTimer();
			// Trace: starting at 0, ticks one to nine give 1..9 and skip; the tenth gives 0 and
			// updates the status labels.
			_counter = ((_counter + 1) % 10);
			if (_counter == 0)
				DisyplayStatus();

			// Polling is skipped while auto-refresh is paused or RefreshList is running, after
			// Dispose, and when the log reports nothing new since its watermark.
			if (_timerActive && _parentLog != null && _parentLog.AnyEntriesSinceWaterMark)
				this.AddDebugLogEntries(_parentLog.GetListByLastWaterMark());

			this.StartTimer();
		}
		private void DisyplayStatus()
		{
			if (this.InvokeRequired)
            {
				this.Invoke(new MethodInvoker(this.DisyplayStatus));
			}
			else
            {
				if (_parentLog != null)
					this.lblWatermark.Text = "Last Watermark: " + _parentLog.Watermark.ToString("HH:mm:ss");
				this.lblCurrentTime.Text = DateTime.Now.ToString("HH:mm:ss");
			}
		}
		private void AddDebugLogEntry(PELMETRADiagnoseLogEntry yEntry)
		{
			// The lookup is given a freshly built DUMMY class whose ShowEntries is true, so if
			// that supplied class is returned, the entry is shown.
			if (_parentLog.HTClasses[yEntry.Class, new PELMETRADiagnoseLogClass("DUMMY", "", true, false)].ShowEntries)
			{
				PELMETRAListViewItem tmpLVI = new PELMETRADiagnoseLogListViewItem(yEntry, null, null);
                ctlListe.PELMETRAAddListViewItem(tmpLVI);
                ctlListe.PELMETRASelectLastItem(false);
			}
		}
		/// <summary>
		/// Works in two passes. First, entries whose class has ShowEntries set are bulk-added and
		/// the last row is selected. Second, every class not yet flagged IsInDisplayList is flagged
		/// and appended to ctlClasses, so each class gets exactly one row. The class list is then
		/// refreshed on every call, not only when rows were added, because the count in each row
		/// caption may have changed.
		/// </summary>
		private void AddDebugLogEntries(IEnumerable<PELMETRADiagnoseLogEntry> yEntries)
		{
			List<PELMETRAListViewItem> tmpItemsToAdd = new List<PELMETRAListViewItem>();

			foreach (PELMETRADiagnoseLogEntry tmpEntry in yEntries)
			{
				if (_parentLog.HTClasses[tmpEntry.Class, new PELMETRADiagnoseLogClass("DUMMY", "", true, false)].ShowEntries)
				{
					PELMETRAListViewItem tmpLVI = new PELMETRADiagnoseLogListViewItem(tmpEntry, null, null);
					// The selection handler reads these tags back as PELMETRADiagnoseLogEntry to
					// compute time spans.
					tmpLVI.Tag = tmpEntry;
					tmpItemsToAdd.Add(tmpLVI);
				}
			}

			if (tmpItemsToAdd.Count > 0)
			{
                ctlListe.PELMETRABulkAddItems(tmpItemsToAdd.ToArray());
                ctlListe.PELMETRASelectLastItem(false);
			}

			// The same list is reused for the new class rows.
			tmpItemsToAdd.Clear();
			foreach (PELMETRADiagnoseLogClass tmpClass in _parentLog.HTClasses.ValuesToArray())
				if (tmpClass.IsInDisplayList == false)
				{
					tmpClass.IsInDisplayList = true;
					PELMETRAListViewItem tmpLVI = new PELMETRADebugClassListViewItem(tmpClass);
				tmpItemsToAdd.Add(tmpLVI);
				}

			if (tmpItemsToAdd.Count > 0)
			{
			    ctlClasses.PELMETRABulkAddItems(tmpItemsToAdd.ToArray());
			}
			ctlClasses.PELMETRARefreshList("REFRESHLIST");
		}
		#endregion


		#region Constructors and Destructor
		/// <summary>
		/// The only public way to build the form. The private constructor lays out and configures
		/// the controls first, then the parent log is attached.
		/// </summary>
		public PELMETRAFormDebugLog(PELMETRADiagnoseLogBase yParentLog)
			: this()
		{
			_parentLog = yParentLog;

			// GGf. verändern sich welche Einträge angezeigt weden
			//  => Auch hier Item-Referenzen killen
			_parentLog.ClearClassesDisplayInfo();
        }


        #region 'Designer'
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Auto-refresh starts on.
        /// </summary>
        private bool _timerActive = true;
        private System.Windows.Forms.Timer timerWriteMessages;
        private PELMETRALabel lblCurrentTime;
        private PELMETRAListControl ctlListe;
        private System.Windows.Forms.Panel panelBottom;
        private PELMETRALabel lblWatermark;
        private PELMETRALabel lblTimeBeetween;
        private PELMETRAListControl ctlClasses;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel panelLeft;
        private PELMETRAListControl ctlOptional;
        private System.Windows.Forms.Splitter splitter2;

        /// <summary>
        /// Controls are configured and wired only when CALNETECRunMode.Active is set; otherwise
        /// only the designer layout from InitializeComponent exists.
        /// </summary>
        private PELMETRAFormDebugLog()
        {
            InitializeComponent();

            // Defaults
            if (CALNETECRunMode.Active)
            {
                this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.DIAGNOSTICS.DebugLogGray);
                this.Text = "CALNETEC - Debuglog";

                this.ctlClasses.IsDiagnosticList = true;
                this.ctlClasses.ListStyle = PELMETRAListViewStyle.CheckedListView;
                // The null argument binds to the one-argument constructor, so this row carries no
                // class and serves only to supply column headers.
                this.ctlClasses.PELMETRAApplyColumnHeadersFrom(new PELMETRADebugClassListViewItem(null), true);
                this.ctlClasses.PELMETRAListViewItemsCheckStateChanged += new PELMETRAListViewItemsEventHandler(this.ctlClasses_PELMETRAListViewItemsCheckStateChanged);
                this.ctlClasses.PELMETRAListViewAfterSetAllItemsCheckState += new EventHandler(this.ctlClasses_PELMETRAListViewAfterSetAllItemsCheckState);
                this.ctlClasses.PELMETRAListViewMouseDoubleClick += new PELMETRAListViewClickEventHandler(this.ctlClasses_PELMETRAListViewMouseDoubleClick);
                this.ctlClasses.PELMETRAConfig.LogListEvents = false;
                this.ctlClasses.PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Standard;
                this.ctlClasses.PELMETRAConfig.CustomizePossible = true;
                this.ctlClasses.PELMETRAConfig.Details.Possible = false;

                this.ctlOptional.IsDiagnosticList = true;
                this.ctlOptional.ListStyle = PELMETRAListViewStyle.CheckedListView;
                this.ctlOptional.PELMETRAApplyColumnHeadersFrom(new PELMETRADebugOptionalClassListViewItem(null), true);
                this.ctlOptional.PELMETRAListViewItemsCheckStateChanged += new PELMETRAListViewItemsEventHandler(this.ctlOptional_PELMETRAListViewItemsCheckStateChanged);
                this.ctlOptional.PELMETRAListViewAfterSetAllItemsCheckState += new EventHandler(this.ctlOptional_PELMETRAListViewAfterSetAllItemsCheckState);
                this.ctlOptional.PELMETRAConfig.LogListEvents = false;
                this.ctlOptional.PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Standard;
                this.ctlOptional.PELMETRAConfig.CustomizePossible = true;
                this.ctlOptional.PELMETRAConfig.Details.Possible = false;

                this.ctlListe.IsDiagnosticList = true;
                this.ctlListe.PELMETRAApplyColumnHeadersFrom(new PELMETRADiagnoseLogListViewItem(null, null, null), true);
                this.ctlListe.PELMETRAConfig.LogListEvents = false;
                this.ctlListe.PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Simple;
                this.ctlListe.PELMETRAConfig.SimpleToolstripVisible = false;
                this.ctlListe.PELMETRAConfig.UseSettingsInfoStorage = true;
                this.ctlListe.PELMETRAConfig.UsePreviewTimer = true;
                this.ctlListe.PELMETRAConfig.CustomizePossible = true;
                this.ctlListe.PELMETRAConfig.Details.Possible = true;
                this.ctlListe.ListView.UseImageCache = true;
                this.ctlListe.ListView.ShowItemToolTips = true;
                this.ctlListe.PELMETRAListViewSelectedIndexChangedTimerTick += new EventHandler(this.ctlListe_PELMETRAListViewSelectedIndexChangedTimerTick);
                this.ctlListe.PELMETRAAddDetailsPreviewControl(new PELMETRADiagnoseLogPreviewControl());

                this.tsMain = new PELMETRAToolStrip();
                this.tsMain.AutoFocusOnMouseEnter = E2KGUIManager.GUISettings.EditForms.ActivateFormOnFirstTSBClick;
                this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
                this.tsMain.MinimumSize = new System.Drawing.Size(24, 24);
                this.tsMain.Dock = DockStyle.Top;
                // Each button's name string is also the key the toolbar click switch matches on,
                // so renaming one requires changing the matching case.
                this.tsbTopMost = new PELMETRAToolStripTopMostButton(this, true);
                this.tsbTopMost.Alignment = ToolStripItemAlignment.Right;
                this.tsMain.PELMETRAAddItem(this.tsbTopMost);
                this.tsbLogFile = new PELMETRAToolStripButton("LOGFILE", "Log-File", ToolStripItemDisplayStyle.ImageAndText, PELMETRAImageNames.DIAGNOSTICS.DebugLogGray, "Öffne das Logfile");
                this.tsbLogFile.Alignment = ToolStripItemAlignment.Right;
                this.tsMain.PELMETRAAddItem(this.tsbLogFile);
                this.tsbTimerActive = new PELMETRAToolStripButton("TIMER", "Auto-Refresh", ToolStripItemDisplayStyle.ImageAndText, PELMETRAImageNames.TIMER.StopWatchRefresh, "");
                this.tsMain.PELMETRAAddItem(this.tsbTimerActive);
                this.tsbClearList = new PELMETRAToolStripButton("CLEARLIST", "Alles löschen", ToolStripItemDisplayStyle.ImageAndText, PELMETRAImageNames.LISTVIEW.ClearList, "");
                this.tsMain.PELMETRAAddItem(this.tsbClearList);
                this.tsbRefreshList = new PELMETRAToolStripButton("REFRESHLIST", "Aktualisieren", ToolStripItemDisplayStyle.ImageAndText, PELMETRAImageNames.VIEW.Refresh, "");
                this.tsMain.PELMETRAAddItem(this.tsbRefreshList);
                this.tsMain.PELMETRAAddSeparator("S1");
                this.tsbQuickFilter = new PELMETRAToolStripButton("QUICKFILTER", "Auto-Filter", ToolStripItemDisplayStyle.ImageAndText, PELMETRAImageNames.FILTER.FilterSmall, "");
                this.tsMain.PELMETRAAddItem(this.tsbQuickFilter);
                this.tsMain.PELMETRAAddSeparator("S2");
                this.tscbKeepActive = new PELMETRAToolStripCheckBox("KEEPACTIVE", "Aktiv nach Schließen", true, ToolStripItemDisplayStyle.ImageAndText, "DebugLog.IsActive = this._wasActive || this._keepActive");
                this.tsMain.PELMETRAAddItem(this.tscbKeepActive);
                // Checked is set before the handler is attached, so this initial value is not
                // written back to the global setting.
                this.tscbKeepActive.Checked = E2KGUIManager.DebugLog.KeepActive;
                this.tscbKeepActive.CheckedChanged += new EventHandler(this.tscbKeepActive_CheckedChanged);

                this.tsMain.PELMETRAItemClicked += new ToolStripItemClickedEventHandler(this.tsMain_PELMETRAItemClicked);
                this.Controls.Add(this.tsMain);

                // Optional Classes
                foreach (PELMETRADebugClass tmpClass in E2KGUIManager.DebugLog.Classes.ToArray())
                    this.ctlOptional.PELMETRAAddListViewItem(new PELMETRADebugOptionalClassListViewItem(tmpClass.Name, tmpClass.Name, tmpClass.Active));
            }
        }

        private void tscbKeepActive_CheckedChanged(object sender, EventArgs e)
        {
            E2KGUIManager.DebugLog.KeepActive = this.tscbKeepActive.Checked;
        }

        /// <summary>
        /// Unchecks every class, turns the quick filter on, and then checks the double-clicked
        /// item. The filter is switched on before that check so the check handler sees
        /// _filterActive and rebuilds the list. Example: classes A, B and C with B double-clicked
        /// leaves only B checked and only B's entries listed.
        /// </summary>
        private void ctlClasses_PELMETRAListViewMouseDoubleClick(object sender, PELMETRAListViewClickEventArgs e)
        {
            using (this.ctlClasses.ListUIEvents.PushPopSection())
                this.ctlClasses.PELMETRASetAllItemsCheckState(CheckState.Unchecked);
            this.SetQuickFilter(true);
            this.ctlClasses.PELMETRASetItemCheckState(e.Item, CheckState.Checked, false);
        }

        /// <summary>
        /// Handles setting all checks at once by walking every row, whereas the handler below only
        /// walks the rows passed in the event.
        /// </summary>
        private void ctlOptional_PELMETRAListViewAfterSetAllItemsCheckState(object sender, EventArgs e)
        {
            foreach (PELMETRADebugOptionalClassListViewItem tmpDebugClassLVI in this.ctlOptional.PELMETRAGetItems<PELMETRADebugOptionalClassListViewItem>())
            {
                tmpDebugClassLVI.Class.ShowEntries = tmpDebugClassLVI.ItemChecked;
                E2KGUIManager.DebugLog.SetDebugLogOption(tmpDebugClassLVI.Class.Name, tmpDebugClassLVI.Class.ShowEntries);
            }
        }
        private void ctlOptional_PELMETRAListViewItemsCheckStateChanged(object sender, PELMETRAListViewItemsEventArgs e)
        {
            foreach (PELMETRADebugOptionalClassListViewItem tmpDebugClassLVI in e.GetItems<PELMETRADebugOptionalClassListViewItem>())
            {
                tmpDebugClassLVI.Class.ShowEntries = tmpDebugClassLVI.ItemChecked;
                E2KGUIManager.DebugLog.SetDebugLogOption(tmpDebugClassLVI.Class.Name, tmpDebugClassLVI.Class.ShowEntries);
            }
        }

        /// <summary>
        /// The entry filter is applied only when rows are added. Without the quick filter, a check
        /// change therefore affects only entries appended later, and rows already listed stay.
        /// </summary>
        private void ctlClasses_PELMETRAListViewAfterSetAllItemsCheckState(object sender, EventArgs e)
        {
            foreach (PELMETRADebugClassListViewItem tmpDebugClassLVI in this.ctlClasses.PELMETRAGetItems<PELMETRADebugClassListViewItem>())
            {
                tmpDebugClassLVI.Class.ShowEntries = tmpDebugClassLVI.ItemChecked;
            }
            this.ctlClasses.PELMETRARefreshList("CHECKCHANGED");
            if (this._filterActive)
                this.RefreshList();

        }
        private void ctlClasses_PELMETRAListViewItemsCheckStateChanged(object sender, PELMETRAListViewItemsEventArgs e)
        {
            foreach (PELMETRADebugClassListViewItem tmpDebugClassLVI in e.GetItems<PELMETRADebugClassListViewItem>())
            {
                tmpDebugClassLVI.Class.ShowEntries = tmpDebugClassLVI.ItemChecked;
            }
            this.ctlClasses.PELMETRARefreshList("CHECKCHANGED");
            if (this._filterActive)
                this.RefreshList();
        }

        /// <summary>
        /// Needs at least two selected rows. The span runs from the first selected entry to the end
        /// of the last one, that is, its Date plus Duration. Example: a first entry at 10:00:00 and
        /// a last one at 10:00:01 lasting 0.5 s give a span ending at 10:00:01.5.
        /// </summary>
        private void ctlListe_PELMETRAListViewSelectedIndexChangedTimerTick(object sender, EventArgs e)
        {
            if (this.ctlListe.SelectedCount >= 2)
            {
                var tmpTags = this.ctlListe.PELMETRAGetSelectedItemTags<PELMETRADiagnoseLogEntry>();
                var tmpFirst = tmpTags[0];
                var tmpLast = tmpTags[tmpTags.Length - 1];
                this.lblTimeBeetween.Text = string.Format("[{0} - {1}] = {2}", tmpFirst.TimeFormattedLong, tmpLast.TimeFormattedLong, tmpFirst.TillTimeFormattedLong(tmpLast.Date.Add(tmpLast.Duration)));
            }
            else
                this.lblTimeBeetween.Text = "-";
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Clearing the log reference makes any later tick skip polling.
            _parentLog = null;
            base.Dispose(disposing);
        }

        #region Beim ersten Anzeigen...
        /// <summary>
        /// Starts the timer directly with its current interval; StartTimer applies
        /// TIMER_INTERVALL_MS from the first tick onward.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // ggf. ersten Log-Eintrag anzeigen
            this.timerWriteMessages.Start();
        }
        #endregion

        /// <summary>
        /// Rebuilds the entry list from the full log through the same class filter. _timerActive is
        /// saved and restored, so polling is off during the rebuild and a paused timer stays paused
        /// afterwards.
        /// </summary>
        private void RefreshList()
        {
            var tmpT = this._timerActive;
            this._timerActive = false;
            this.ctlListe.PELMETRAClearList();
            this.AddDebugLogEntries(_parentLog.GetList());
            this._timerActive = tmpT;
        }

        private void tsMain_PELMETRAItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            switch (e.ClickedItem.Name)
            {
                case "REFRESHLIST":
                    this.RefreshList();
                    break;
                case "CLEARLIST":
                    // Clears only the displayed rows, not the log; REFRESHLIST brings them back.
                    this.ctlListe.PELMETRAClearList();
                    break;
                case "TIMER":
                    this.SetRefreshTimer(!this._timerActive);
                    break;
                case "QUICKFILTER":
                    this.SetQuickFilter(!this._filterActive);
                    break;
                case "LOGFILE":
                    // Does nothing when the log file does not exist. Holding Shift opens it in the
                    // internal text viewer; otherwise the path is passed to PELMETRAStartProcess.
                    String tmpFile = E2KGUIManager.DebugLog.LogChannelPath;
                    if (File.Exists(tmpFile))
                    {
                        if (E2KGUIManager.IsShiftPressed)
                            E2KGUIManager.Viewers.Files.ShowTextFile("PELMETRADebugLog: " + tmpFile, tmpFile);
                        else
                            E2KGUIManager.Processes.PELMETRAStartProcess(tmpFile);
                    }
                    break;
            }
        }

        /// <summary>
        /// Only sets the flag and swaps the icon; the timer keeps ticking, and each tick skips
        /// polling while the flag is false.
        /// </summary>
        private void SetRefreshTimer(bool yActive)
        {
            this._timerActive = yActive;
            if (this._timerActive)
                this.tsbTimerActive.Image = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.TIMER.StopWatchRefresh);
            else
                this.tsbTimerActive.Image = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.TIMER.StopWatchPause);
        }

        /// <summary>
        /// Turning the filter on only changes the icon. Turning it off checks every class and
        /// rebuilds the list. _filterActive is set first, so any check handler fired by checking
        /// all classes does not rebuild a second time.
        /// </summary>
        private void SetQuickFilter(bool yActive)
        {
            this._filterActive = yActive;
            // Daten neu zeichnen
            if (this._filterActive)
                this.tsbQuickFilter.Image = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.FILTER.FilterSetDefault);
            else
            {
                this.tsbQuickFilter.Image = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.FILTER.FilterSmall);
                this.ctlClasses.PELMETRASetAllItemsCheckState(CheckState.Checked);
                this.RefreshList();
            }
        }

        /// <summary>
        /// Designer layout. Controls are added with the fill list first and the bottom panel last.
        /// Docking is laid out from the last added control backwards: bottom panel, left panel,
        /// splitter, and finally the list filling the remaining space, so this add order must be
        /// kept.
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
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.ctlOptional = new CALNETEC.Windows.Forms.ListControls.PELMETRAListControl();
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
            this.lblCurrentTime.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Left;
            this.lblCurrentTime.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblCurrentTime.Location = new System.Drawing.Point(662, 0);
            this.lblCurrentTime.Name = "lblCurrentTime";
            this.lblCurrentTime.Size = new System.Drawing.Size(PELMETRAFormDebugLog.TIMER_INTERVALL_MS, 22);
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
            this.lblWatermark.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Right;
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
            this.ctlClasses.Dock = System.Windows.Forms.DockStyle.Top;
            this.ctlClasses.Location = new System.Drawing.Point(0, 0);
            this.ctlClasses.Name = "ctlClasses";
            this.ctlClasses.Size = new System.Drawing.Size(200, 158);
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
            this.panelLeft.Controls.Add(this.splitter2);
            this.panelLeft.Controls.Add(this.ctlOptional);
            this.panelLeft.Controls.Add(this.ctlClasses);
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeft.Location = new System.Drawing.Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new System.Drawing.Size(200, 567);
            this.panelLeft.TabIndex = 6;
            // 
            // splitter2
            // 
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter2.Location = new System.Drawing.Point(0, 158);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(200, 3);
            this.splitter2.TabIndex = 6;
            this.splitter2.TabStop = false;
            // 
            // ctlOptional
            // 
            this.ctlOptional.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlOptional.Location = new System.Drawing.Point(0, 158);
            this.ctlOptional.Name = "ctlOptional";
            this.ctlOptional.Size = new System.Drawing.Size(200, 409);
            this.ctlOptional.TabIndex = 5;
            // 
            // PELMETRAFormDebugLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(762, 589);
            this.Controls.Add(this.ctlListe);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panelLeft);
            this.Controls.Add(this.panelBottom);
            this.Name = "PELMETRAFormDebugLog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "CALNETEC Debugging Messages";
            this.panelBottom.ResumeLayout(false);
            this.panelLeft.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
