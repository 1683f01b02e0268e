/*
 * Shows diagnose log entries in a list by polling a parent log on a Windows Forms timer, instead
 * of going through the base class's buffered AddLogEntries path. SetDiagnoseLog stores the log and
 * whether polling should keep going, then starts or stops the timer. Each tick stops the timer and
 * asks the log for entries written since its last watermark. It drops entries whose class hides
 * them and bulk-adds the rest in one call. It restarts the timer only while _timerActive is set.
 * The timer is created only when CALNETECRunMode.Active is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.Colors;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.Diagnostics
{
    public class PELMETRADiagnoseLogListControl : PELMETRADiagnoseLogListControlBase
    {
        public const int TIMER_INTERVALL_MS = 100;

        private PELMETRADiagnoseLogBase	_parentLog;
        private Timer				timerWriteMessages;
        private bool				_timerActive;
        private int					_counter;

        /// <summary>
        /// Marshals to the UI thread through Invoke when needed, so SetDiagnoseLog and the tick
        /// handler can both call it; each start resets the interval to TIMER_INTERVALL_MS.
        /// </summary>
        public void StartTimer()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(StartTimer));
            }
            else
            {
                timerWriteMessages.Interval = TIMER_INTERVALL_MS;
                timerWriteMessages.Start();
            }
        }

        public void StopTimer()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(StopTimer));
            }
            else
            {
                timerWriteMessages.Stop();
            }
        }

        private void timerWriteMessages_Tick(object sender, EventArgs e)
        {
            // The timer is stopped while the work runs and restarted at the end, so the 100 ms
            // interval counts from the end of one pass; clearing _timerActive ends polling after
            // the current tick.
            StopTimer();

            // _counter cycles 0..9, so DisyplayStatus runs on every tenth tick, about once a
            // second at 100 ms.
            _counter = (_counter + 1) % 10;

            if (_counter == 0)
                DisyplayStatus();

            // New entries are fetched only when the log reports some since the watermark, so idle
            // ticks add nothing.
            if (_parentLog != null)
                if (_parentLog.AnyEntriesSinceWaterMark)
                    AddDiagnoseLogEntries(_parentLog.GetListByLastWaterMark());

            if (_timerActive)
                StartTimer();
        }

        private void DisyplayStatus()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(DisyplayStatus));
            }
        }

        // ohne Invoke, d.h. nur aus aus dem UIThread heraus zu benutzen
        private void AddDiagnoseLogEntry(PELMETRADiagnoseLogEntry yEntry)
        {
            var htC = _parentLog.HTClasses;
            // The indexer gets a fallback class named DUMMY as its second argument; a row is added
            // only when the resulting class has ShowEntries set.
            var cls = htC[yEntry.Class,
                              new PELMETRADiagnoseLogClass("DUMMY", "", true, false)];
            if (cls.ShowEntries)
            {
                DateTime? lastDate = null;
                // Each new item receives the date of the row above it; an empty list gives null.
                if (ItemCount > 0)
                    lastDate = (ListView.Items[ItemCount - 1] as PELMETRADiagnoseLogListViewItem)?.ENTRY.Date;

                var lvi = new PELMETRADiagnoseLogListViewItem(yEntry, ColorPairs, lastDate);

                PELMETRAAddListViewItem(lvi);
                PELMETRASelectLastItem(false);
            }
        }

        private void AddDiagnoseLogEntries(IEnumerable<PELMETRADiagnoseLogEntry> yEntries)
        {
            // Visible entries are collected first and added in one bulk call instead of one add
            // per entry.
            List<PELMETRAListViewItem> items = new List<PELMETRAListViewItem>();
            var htC = _parentLog.HTClasses;
            DateTime? lastDate = null;
            if (ItemCount > 0)
                lastDate = (ListView.Items[ItemCount - 1] as PELMETRADiagnoseLogListViewItem)?.ENTRY.Date;

            
            foreach(var yEntry in yEntries)
            {

                var cls = htC[yEntry.Class,
                              new PELMETRADiagnoseLogClass("DUMMY", "", true, false)];
                if (cls.ShowEntries)
                {
                    var lvi = new PELMETRADiagnoseLogListViewItem(yEntry, ColorPairs, lastDate);
                    // The entry is stored as Tag so the base class can read it back with
                    // PELMETRAGetFirstSelectedListViewItemTag<PELMETRADiagnoseLogEntry>.
                    lvi.Tag = yEntry;
                    items.Add(lvi);
                    // Only accepted entries move lastDate forward. With an existing last row at t0
                    // and visible entries at t1, t2, t3, the new items get t0, t1, t2 as their
                    // previous dates.
                    lastDate = yEntry.Date;
                }
            }
            
            // A batch with no visible entries leaves the list and its selection untouched.
            if (items.Count > 0)
            {
                PELMETRABulkAddItems(items.ToArray());
                PELMETRASelectLastItem(false);
            }
        }


        /// <summary>
        /// A true yStartTimer both sets _timerActive and starts polling; false clears it and stops
        /// the timer at once.
        /// </summary>
        public void SetDiagnoseLog(PELMETRADiagnoseLogBase  yParentLog, bool yStartTimer)
        {
            _parentLog = yParentLog;
            _timerActive = yStartTimer;

            if (yStartTimer)
                StartTimer();
            else
                StopTimer();
        }

        private DateTime _lastTimeStamp = DateTime.MinValue;

        public PELMETRADiagnoseLogListControl()
        {
            this.Name = "PELMETRADiagnoseLogListControl";
            
            if (CALNETECRunMode.Active)
            {

            timerWriteMessages = new System.Windows.Forms.Timer(_components);
            this.timerWriteMessages.Tick += new System.EventHandler(this.timerWriteMessages_Tick);
            }
        }
    }
}
