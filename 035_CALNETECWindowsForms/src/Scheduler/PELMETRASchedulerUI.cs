using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Helpers;

namespace CALNETEC.Windows.Forms.Scheduler
{
    #region [===[ Public: PELMETRAScheduler ]===]

    /// <summary>
    /// Provides a work queue where work can be <see cref="AddJob">added</see> and is processed with a 
    /// (per <see cref="SetTimerActive(bool)"/> defined) interval.
    /// </summary>
    public class PELMETRASchedulerUI : IDisposable, IE2KSchedulerJobQueue
    {
        #region [===[ Events ]===]

        /// <summary>
        /// Will be raised after a job has been performed.<br/>
        /// The <see cref="PELMETRASchedulerJobNamesEventArgs.Jobs"/> collection will contain those jobs.
        /// </summary>
        public event PELMETRASchedulerJobNamesEventHandler NotifyJobHasChanged
        {
            add { Events.AddHandler(_eventKeyNotifyJobHasChanged, value); }
            remove { Events.RemoveHandler(_eventKeyNotifyJobHasChanged, value); }
        }
        /// <summary>
        /// Gets a value indicating whether the <see cref="NotifyJobHasChanged"/> has at least one event receiver.
        /// </summary>
        protected bool IsHookedNotifyJobHasChanged()
        {
            return Events[_eventKeyNotifyJobHasChanged] != null;
        }
        /// <summary>
        /// Raises the <see cref="NotifyJobHasChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="PELMETRASchedulerJobNamesEventHandler"/> containing the event data.</param>
        private void RaiseNotifyJobHasChanged(object ySender, PELMETRASchedulerJobNamesEventArgs e)
        {
            // EventHandlerList keeps one combined delegate per key, so a single call reaches every
            // subscriber. The result is null when none is subscribed.
            if (Events[_eventKeyNotifyJobHasChanged] is PELMETRASchedulerJobNamesEventHandler lEventHandler)
                lEventHandler(ySender, e);
        }
        /// <summary>
        /// Will be raised when a job is pending.<br/>
        /// Consumers <b>must</b> set the <see cref="PELMETRASchedulerJobEventArgs.Handled"/> to true or
        /// the job will be skipped.
        /// </summary>
        public event PELMETRASchedulerJobEventHandler NotifyJobIsPending
        {
            add { Events.AddHandler(_eventKeyNotifyJobIsPending, value); }
            remove { Events.RemoveHandler(_eventKeyNotifyJobIsPending, value); }
        }
        /// <summary>
        /// Gets a value indicating whether the <see cref="NotifyJobIsPending"/> has at least one event receiver.
        /// </summary>
        protected bool IsHookedNotifyJobIsPending()
        {
            return Events[_eventKeyNotifyJobIsPending] != null;
        }
        /// <summary>
        /// Raises the <see cref="NotifyJobIsPending"/> event.
        /// </summary>
        /// <param name="e">An <see cref="PELMETRASchedulerJobEventHandler"/> containing the event data.</param>
        private void RaiseNotifyJobIsPending(object ySender, PELMETRASchedulerJobEventArgs e)
        {
            // Handlers run on the caller's thread and in subscription order. A handler that sets
            // Handled decides whether the queue runs the job itself.
            if (Events[_eventKeyNotifyJobIsPending] is PELMETRASchedulerJobEventHandler lEventHandler)
                lEventHandler(ySender, e);
        }

        #endregion


        #region [===[ Properties ]===]

        /// <summary>
        /// Gets the GUI managers job queue instance.
        /// </summary>
        public PELMETRASchedulerJobQueue JobQueue => _jobQueue;

        #endregion


        #region [===[ Public Methods ]===]
        /// <summary>
        /// Clears the list without invoking any events.
        /// </summary>
        public void ClearJobQueue() { JobQueue.ClearList(); }

        /// <summary>Deactivates the timer and clears the list without invoking any events.</summary>
        public void ClearJobQueueDisableEvents() { JobQueue.ClearAndDeactivate(); }

        /// <summary>true if the managers job queue timer is active</summary>
        public bool TimerActive => JobQueue.TimerActive;

        /// <summary>
        /// Activates or de-activates the managers timer instance.
        /// </summary>
        public void SetTimerActive(bool yTimerActive) { JobQueue.SetTimerActive(yTimerActive); }


        /// <summary>
        /// Shows a monitoring form which lists queued work and job states.
        /// </summary>
        public void ShowFormMonitor()
        {
            // Only one monitor form exists at a time. A later call shows the existing form again.
            if (_monitorForm == null)
            {
                _monitorForm = FormBase.CreateFormForRunAsNewApplication<PELMETRAFormSchedulerMonitor>();
                // When the user closes the form, the handler clears the reference, so the next
                // ShowFormMonitor creates a fresh form.
                _monitorForm.FormClosed += PELMETRAFormSchedulerMonitor_FormClosed;
            }
            _monitorForm.Show();
        }
        /// <summary>
        /// Needed informing the UI that the form closed by itself.
        /// </summary>
        private void PELMETRAFormSchedulerMonitor_FormClosed(object sender, FormClosedEventArgs e)
        {
            // After CloseFormMonitor has already set the field to null, the unsubscribe is skipped
            // and only the null assignment runs.
            if (_monitorForm != null)
                _monitorForm.FormClosed -= PELMETRAFormSchedulerMonitor_FormClosed;
            _monitorForm = null;
        }

        /// <summary>Closes/Destroys the monitor form.</summary>
        public void CloseFormMonitor()
        {
            if (_monitorForm != null)
            {
                _monitorForm.PELMETRACloseThreadSafe();
                // The reference is dropped at once, without waiting for FormClosed.
                _monitorForm = null;
            }
        }
        #endregion

        #region [===[ Implementation ]===]
        private object              _eventKeyNotifyJobIsPending = new object();
        private object              _eventKeyNotifyJobHasChanged = new object();
        /// <summary>
        /// Event storage keyed by the two objects above. Each event uses its own key object.
        /// </summary>
        private EventHandlerList    Events = new EventHandlerList();

        private PELMETRASchedulerJobQueue        _jobQueue = new PELMETRASchedulerJobQueue();         // the managed job queue
        private PELMETRAFormSchedulerMonitor     _monitorForm = null;

        /// <summary>
        /// Used by the queue when it logs through E2KGUIManager.Scheduler.
        /// </summary>
        internal CALNETEC.Common.DebugLog.LogChannel LogChannel = CALNETEC.Common.DebugLog.LogChannel.GetLogChannel("PELMETRASchedulerUI");

        private bool _isDisposed = false;   // to detect redundant calls

        /// <summary>
        /// PELMETRA Scheduler. 
        ///     PELMETRA1000 used a real multithreaded approach, but latest finds did prove that this is asking for trouble: Concurrency issues.<p></p>
        ///     besides that, the 'old-fashioned' polling timer approach proved to be widely customizable and so we turned back to it.
        /// </summary>
        public PELMETRASchedulerUI()
        {
            // The queue's events are re-raised with this instance as sender, so subscribers see
            // the UI manager, not the inner queue.
            JobQueue.NotifyJobIsPending += JobQueue_NotifyJobIsPending;
            JobQueue.NotifyJobHasChanged += JobQueue_NotifyJobHasChanged;
        }
        /// <summary>Forwards the event to this class</summary>
        private void JobQueue_NotifyJobIsPending(object sender, PELMETRASchedulerJobEventArgs e) { RaiseNotifyJobIsPending(this, e); }
        /// <summary>Forwards the event to this class</summary>
        private void JobQueue_NotifyJobHasChanged(object sender, PELMETRASchedulerJobNamesEventArgs e) { RaiseNotifyJobHasChanged(this, e); }

        /// <summary>
        /// The finalizer runs Dispose only if it has not already run.
        /// </summary>
        ~PELMETRASchedulerUI() { if (!_isDisposed) Dispose(); }

        /// <summary>Releases the memory- or bounded resources like FileStreams or uninitialized objects.</summary>
        public void Dispose()
        {
            // The monitor form is closed first, while the queue still exists.
            CloseFormMonitor();
            if (Events != null)
                Events.Dispose();
            Events = null;

            // Disposing the queue stops its timer, so no tick runs after this manager is disposed.
            JobQueue.Dispose();

            _isDisposed = true;
        }
        #endregion

        #region [===[ Forwards ]===]

        /// <summary>Adds many jobs to the queue in an Transaction safe way, scheduling the first execution for every job.
        ///     <br/>
        ///     Duplicate <see cref="Name"/>S are <b>not</b> allowed.
        /// </summary>
        /// <param name="yJobs">One or many <see cref="PELMETRASchedulerJob"/>.</param>
        /// <returns><c>True</c> on success.</returns>
        public bool AddJobs(params PELMETRASchedulerJob[] yJobs) { return JobQueue.AddJobs(yJobs); }   

        /// <summary>Adds an job to the queue in an Transaction safe way, scheduling the first execution for this job.
        ///     Duplicate <see cref="Name"/>S are not allowed.
        /// </summary>
        /// <param name="yJob">An <see cref="PELMETRASchedulerJob"/>.</param>
        /// <returns><c>True</c> on success, otherwise <c>False</c></returns>
        public bool AddJob(PELMETRASchedulerJob yJob) { return JobQueue.AddJob(yJob); }   

        /// <summary>Replaces an existing job in an Transaction save way, the first execution will be scheduled.
        /// </summary>
        /// <param name="yJob">An <see cref="PELMETRASchedulerJob"/>.</param>
        /// <returns><c>True</c> on success, otherwise <c>False</c></returns>
        public bool ReplaceJob(PELMETRASchedulerJob yJob) { return JobQueue.ReplaceJob(yJob); }   

        /// <summary>Replaces an existing job or adds a new one in an Transaction save way.
        /// </summary>
        /// <param name="yJob">An <see cref="PELMETRASchedulerJob"/>.</param>
        /// <returns><c>True</c> on success, otherwise <c>False</c></returns>
        public bool EnsureJob(PELMETRASchedulerJob yJob) { return JobQueue.EnsureJob(yJob); }   

        /// <summary>Returns an array of <see cref="PELMETRASchedulerJob"/>s if they match the provided
        /// <see cref="PELMETRASchedulerJobFilter"/> <c>rule</c>.
        /// </summary>
        /// <returns>All monitored jobs that match the <see cref="PELMETRASchedulerJobFilter"/>'s criteria.
        /// </returns>
        public PELMETRASchedulerJob[] GetJobsFiltered(PELMETRASchedulerJobFilter yFilter) 
        { return JobQueue.GetJobsFiltered(yFilter); }  

        /// <summary>Changes the <see cref="PELMETRASchedulerJob.Active"/> state of the selected job.
        /// </summary>
        /// <param name="yJob">One of the active <see cref="PELMETRASchedulerJob" />s or an exact copy.</param>
        /// <param name="yActive">Active state of the selected job.</param>
        /// <returns><c>True</c> if activation succeeds, otherwise <c>False</c></returns>
        public bool SetJobActive(PELMETRASchedulerJob yJob, bool yActive) { return JobQueue.SetJobActive(yJob, yActive); }   

        /// <summary>Changes the <see cref="PELMETRASchedulerJob.Active"/> state of the selected job.
        /// </summary>
        /// <param name="yName">Unique Key of the selected job.</param>
        /// <param name="yActive">New Active state of the selected job.</param>
        /// <returns><c>True</c> if activation succeeds, otherwise <c>False</c>.</returns>
        public bool SetJobActive(string yName, bool yActive) { return JobQueue.SetJobActive(yName, yActive); }   

        /// <summary>Changes the <see cref="PELMETRASchedulerJob.Active"/> state of the selected job.
        /// </summary>
        /// <param name="yJobID">Unique Key of the selected job.</param>
        /// <param name="yActive">New Active state of the selected job.</param>
        /// <returns><c>True</c> if activation succeeds, otherwise <c>False</c>.</returns>
        public bool SetJobActive(Guid yJobID, bool yActive) { return JobQueue.SetJobActive(yJobID, yActive); }   

        /// <summary>Sets the State of the selected job.
        /// </summary>
        /// <param name="yName">Unique Key of the selected job.</param>
        /// <param name="yState">New Status.</param>
        /// <returns><c>True</c> if operation was successful, otherwise <c>False</c>.</returns>
        public bool RefreshJobState(string yName, PELMETRASchedulerJobState yState) { return JobQueue.RefreshJobState(yName, yState); }   

        /// <summary>Sets the State of the selected job.
        /// </summary>
        /// <param name="yJobID">Unique Key of the selected job.</param>
        /// <param name="yState">New Status.</param>
        /// <returns><c>True</c> if operation was successful, otherwise <c>False</c>.</returns>
        public bool RefreshJobState(Guid yJobID, PELMETRASchedulerJobState yState) { return JobQueue.RefreshJobState(yJobID, yState); }   

        /// <summary>Removes a single job from the queue.
        /// </summary>
        /// <param name="yJob">An <see cref="PELMETRASchedulerJob"/>.</param>
        /// <returns><c>True</c> on success.</returns>
        public bool RemoveJob(PELMETRASchedulerJob yJob) { return JobQueue.RemoveJob(yJob); }   

        /// <summary>Removes a single job from the queue.
        /// </summary>
        /// <param name="yName">An <see cref="PELMETRASchedulerJob"/>'s Name.</param>
        /// <returns><c>True</c> on success.</returns>
        public bool RemoveJob(string yName) { return JobQueue.RemoveJob(yName); }   

        /// <summary>Removes a single job from the queue.
        /// </summary>
        /// <param name="yJobID">An <see cref="PELMETRASchedulerJob"/>'s ID.</param>
        /// <returns><c>True</c> on success.</returns>
        public bool RemoveJob(Guid yJobID) { return JobQueue.RemoveJob(yJobID); }   

        /// <summary>Removes all jobs that match the provided filter.
        /// </summary>
        public bool RemoveJobsByFilter(PELMETRASchedulerJobFilter yFilter) { return JobQueue.RemoveJobsByFilter(yFilter); }   

        public bool RemoveJobs(PELMETRASchedulerJob[] yJob) { return JobQueue.RemoveJobs(yJob); }   

        public bool RemoveJobs(string[] yNames) { return JobQueue.RemoveJobs(yNames); }   

        public bool RemoveJobs(Guid[] yJobIDs) { return JobQueue.RemoveJobs(yJobIDs); }   


        /// <summary>Quees a job for execution at an exact time.
        /// </summary>
        /// <param name="yJob">An <see cref="PELMETRASchedulerJob"/>.</param>
        /// <returns><c>True</c> on success.</returns>
        public bool QueueJobForExecution(PELMETRASchedulerJob yJob, DateTime yStartTime) 
        { return JobQueue.QueueJobForExecution(yJob, yStartTime); }   

        /// <summary>Quees a job for execution at an exact time.
        /// </summary>
        /// <param name="yName">An <see cref="PELMETRASchedulerJob"/>'s name.</param>
        /// <returns><c>True</c> on success.</returns>
        public bool QueueJobForExecution(string yName, DateTime yStartTime) 
        { return JobQueue.QueueJobForExecution(yName, yStartTime); }   
        #endregion
    }
    #endregion
}

#region [===[ Public: PELMETRASchedulerJobQueue ]===]
namespace CALNETEC.Windows.Forms.Scheduler
{
    /// <summary>
    /// Provides a work queue where work can be <see cref="AddJob">added</see> and is processed with a 
    /// (per <see cref="SetTimerActive(bool)"/> defined) interval.
    /// </summary>
    [Serializable]
    public class PELMETRASchedulerJobQueue : IDisposable, IE2KSchedulerJobQueue
    {
        #region [===[ Events ]===]

        /// <summary>
        /// Will be raised after a job has been performed.<br/>
        /// The <see cref="PELMETRASchedulerJobNamesEventArgs.Jobs"/> collection will contain those jobs.
        /// </summary>
        public event PELMETRASchedulerJobNamesEventHandler NotifyJobHasChanged
        {
            add { Events.AddHandler(_eventKeyNotifyJobHasChanged, value); }
            remove { Events.RemoveHandler(_eventKeyNotifyJobHasChanged, value); }
        }
        /// <summary>
        /// Gets a value indicating whether the <see cref="NotifyJobHasChanged"/> has at least one event receiver.
        /// </summary>
        protected bool IsHookedNotifyJobHasChanged()
        {
            return Events[_eventKeyNotifyJobHasChanged] != null;
        }
        /// <summary>
        /// Raises the <see cref="NotifyJobHasChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="PELMETRASchedulerJobNamesEventHandler"/> containing the event data.</param>
        private void RaiseNotifyJobHasChanged(object ySender, PELMETRASchedulerJobNamesEventArgs e)
        {
            if (Events[_eventKeyNotifyJobHasChanged] is PELMETRASchedulerJobNamesEventHandler lEventHandler)
                lEventHandler(ySender, e);
        }
        /// <summary>
        /// Will be raised when a job is pending.<br/>
        /// Consumers <b>must</b> set the <see cref="PELMETRASchedulerJobEventArgs.Handled"/> to true or
        /// the job will be skipped.
        /// </summary>
        public event PELMETRASchedulerJobEventHandler NotifyJobIsPending
        {
            add { Events.AddHandler(_eventKeyNotifyJobIsPending, value); }
            remove { Events.RemoveHandler(_eventKeyNotifyJobIsPending, value); }
        }
        /// <summary>
        /// Gets a value indicating whether the <see cref="NotifyJobIsPending"/> has at least one event receiver.
        /// </summary>
        protected bool IsHookedNotifyJobIsPending()
        {
            return Events[_eventKeyNotifyJobIsPending] != null;
        }
        /// <summary>
        /// Raises the <see cref="NotifyJobIsPending"/> event.
        /// </summary>
        /// <param name="e">An <see cref="PELMETRASchedulerJobEventHandler"/> containing the event data.</param>
        private void RaiseNotifyJobIsPending(object ySender, PELMETRASchedulerJobEventArgs e)
        {
            if (Events[_eventKeyNotifyJobIsPending] is PELMETRASchedulerJobEventHandler lEventHandler)
                lEventHandler(ySender, e);
        }

        private object _eventKeyNotifyJobIsPending = new object();
        private object _eventKeyNotifyJobHasChanged = new object();
        private EventHandlerList Events = new EventHandlerList();
        #endregion


        #region [===[ Implementation ]===]
        private IDTaintedList<PELMETRASchedulerJob>      _innerList = new IDTaintedList<PELMETRASchedulerJob>();
        /// <summary>
        /// Created lazily by TimerCheckJobQueue. Access it through that property, except in
        /// Dispose.
        /// </summary>
        private System.Windows.Forms.Timer          timerCheckJobQueue;

        private int         _timerTickCount = 0;    // incremented to identify each single event raise counts.
        /// <summary>
        /// Guards _innerList. It is taken again by the name indexer, so nested locking on the same
        /// thread is expected.
        /// </summary>
        private object      _syncRoot = new object();
        private bool        _timerActive = false;
        private bool        _isDisposed = false;    // to detect redundant calls

        /// <summary>
        /// Signature used for BeginInvoke of the local wrapper in StartHandlePendingJob.
        /// </summary>
        private delegate void HullForTrapExceptionsDelegate(PELMETRASchedulerJob yJob);

        /// <summary>
        /// PELMETRA Scheduler. 
        ///     PELMETRA1000 used a real multithreaded approach, but latest finds did prove that this is asking for trouble: Concurrency issues.<p></p>
        ///     besides that, the 'old-fashioned' polling timer approach proved to be widely customizable and so we turned back to it.
        /// </summary>
        public PELMETRASchedulerJobQueue()
        {
        }

        /// <summary>
        /// The finalizer runs Dispose only if it has not already run.
        /// </summary>
        ~PELMETRASchedulerJobQueue() { if (!_isDisposed) Dispose(); }

        /// <summary>Releases the memory- or bounded resources like FileStreams or uninitialized objects.</summary>
        public void Dispose()
        {
            // Every error during disposal is swallowed, so _isDisposed stays false if an earlier
            // step throws.
            try
            {
                // Events is set to null here. Raising an event after Dispose hits a null list.
                if (Events != null) Events.Dispose(); Events = null;
                // The handler is detached before disposal so that a queued tick cannot reach this
                // instance afterwards.
                if (timerCheckJobQueue != null) { timerCheckJobQueue.Stop(); timerCheckJobQueue.Tick -= timerCheckJobQueue_Tick; }
                if (timerCheckJobQueue != null) { timerCheckJobQueue.Dispose(); }
                timerCheckJobQueue = null;

                _isDisposed = true;
            }
            catch { /* suppress any error */ }
        }


        /// <summary>
        /// true if the managers job queue timer is active
        /// </summary>
        public bool TimerActive
        {
            get { return _timerActive; }
        }
        /// <summary>
        /// Activates or de-activates the managers timer instance.
        /// </summary>
        public void SetTimerActive(bool yTimerActive)
        {
            // Starting or stopping happens only on a real change. Calling with the current value
            // does nothing, so it does not reset a running interval.
            bool _c = (_timerActive != yTimerActive);
            _timerActive = yTimerActive;
            if (_c) 
            {
                if (_timerActive) {  StartTimer(); } else { StopTimer(); }
            }
        }

        /// <summary>
        /// Stop then Start restarts the interval, so the next tick comes a full 1000 ms later.
        /// </summary>
        private void StartTimer() { TimerCheckJobQueue.Stop(); TimerCheckJobQueue.Start(); }
        private void StopTimer() { TimerCheckJobQueue.Stop(); }

        /// <summary>Returns an initialized timer instance, associated with its Tick event.</summary>
        /// <returns>A timer object</returns>
        private System.Windows.Forms.Timer TimerCheckJobQueue
        {
            get
            {
                // The timer is created lazily on first use. A Windows Forms timer raises Tick only
                // through the message loop of the creating thread, so it must first be touched on
                // the UI thread.
                if ((timerCheckJobQueue == null))
                {
                    timerCheckJobQueue = new System.Windows.Forms.Timer();
                    // Interval in milliseconds: one poll per second.
                    timerCheckJobQueue.Interval = 1000;
                    timerCheckJobQueue.Tick += timerCheckJobQueue_Tick;
                }
                return timerCheckJobQueue;
            }
        }
        /// <summary>The timer event.</summary>
        /// <param name="sender">The object where the event was raised</param>
        /// <param name="e">Event arguments</param>
        private void timerCheckJobQueue_Tick(object sender, EventArgs e)
        {
            // The timer is stopped before any work so a slow tick cannot overlap the next one. It
            // is restarted only at the end of the active branch, so while the GUI is closing, or
            // once TimerActive is false, the timer stays stopped after this tick.
            StopTimer();
            // No restart happens on this path, so a closing GUI ends polling for good on this
            // instance.
            if (E2KGUIManager.GUIIsClosing)
                return;

            if (this.TimerActive)
            {
                try
                {
                // Counts active ticks. The value is passed into each job's event args so that jobs
                // from the same tick can be grouped.
                _timerTickCount++;

                PELMETRASchedulerJob[] lJobsPending = GetPendingJobs(DateTime.Now);
                // The names list is built even when no job is pending; it is only used for
                // logging.
                string lJobsPendingNames = PELMETRASchedulerJob.GetNamesList(lJobsPending);
                if (lJobsPending.Length > 0)
                {
                    E2KGUIManager.DebugLog.AddIfActive(
                        E2KGUIManager.Scheduler.LogChannel, 
                        "PELMETRAScheduler", 
                        $"timerCheckJobQueue_Tick[{_timerTickCount}] Jobs Elapsed: {lJobsPending.Length} '{lJobsPendingNames}'");
                }
                foreach (PELMETRASchedulerJob lJob in lJobsPending)
                {
                    StartHandlePendingJob(new PELMETRASchedulerJobEventArgs(lJob, _timerTickCount));
                }

                }
                finally
                {
                // This restart is the only thing that keeps polling alive. It runs in a finally
                // block, so an exception in this branch does not leave the queue unpolled.
                StartTimer();   // CALL ME always!
                }
            }
        }
        /// <summary>
        /// Raises <see cref="NotifyJobIsPending"/>; jobs not handled by a consumer are executed asynchronously here.
        /// </summary>
        private void StartHandlePendingJob(PELMETRASchedulerJobEventArgs e)
        {
            // Wraps the job body so that no exception escapes onto the pool thread. The outcome
            // travels to EndHandlePendingJobAsync only through the "RESULT" context value.
            void localHullForTrapExceptions(PELMETRASchedulerJob yJob)
            {
                try
                {
                    yJob.ExecuteASync();
                    yJob.CTX.HTValues["RESULT"] = PELMETRASchedulerJobResult.Success;
                }
                catch (Exception Error)
                {
                    yJob.CTX.HTValues["RESULT"] = PELMETRASchedulerJobResult.Error;
                    CALNETEC.Common.DebugLogE.WriteLine(new ExceptionInfo(Error));
                }
            }
            // Any exception from a consumer handler is logged and swallowed, so one failing job
            // cannot stop the remaining jobs of the same tick.
            try
            {
                // Consumers get the first chance to handle the job. Only when none sets Handled
                // does the queue run ExecuteASync itself.
                RaiseNotifyJobIsPending(this, e);

                if (!e.Handled)
                {
                    // Marking the args handled keeps later readers of the same args from running
                    // the job a second time.
                    e.Handled = true;

                    // A job with no ExecuteASync delegate is recorded as Skipped at once. This
                    // goes straight on the job, so no NotifyJobHasChanged is raised for it.
                    if (e.Job.ExecuteASync == null)
                    {
                        e.Job.ApplyExecutionResult(DateTime.Now, PELMETRASchedulerJobResult.Skipped);
                        return;
                    }

                    E2KGUIManager.DebugLog.AddIfActive(
                        E2KGUIManager.Scheduler.LogChannel, 
                        "PELMETRAScheduler", 
                        "StartHandlePendingJob Job: " + e.Job.ToString()
                    );
                    // asynchronous invocation does not wait for the job to have been finished.
                    new HullForTrapExceptionsDelegate(localHullForTrapExceptions).BeginInvoke(
                        e.Job, 
                        new AsyncCallback(EndHandlePendingJobAsync), 
                        e.Job
                    );
                }
            }
            catch (Exception Error)
            {
                CALNETEC.Common.DebugLogE.WriteLine(new ExceptionInfo(Error));
            }
        }
        /// <summary>
        /// Completion callback of BeginInvoke. It runs on a thread pool thread, not the UI thread,
        /// so listeners of NotifyJobHasChanged raised from here are called off the UI thread.
        /// </summary>
        private void EndHandlePendingJobAsync(IAsyncResult yResult)
        {
            PELMETRASchedulerJob lJob = yResult.AsyncState as PELMETRASchedulerJob;
            if (lJob != null)
            {
                // The local wrapper stored Success or Error in the job context. Completed is used
                // only when no RESULT entry is present.
                PELMETRASchedulerJobResult lResult = lJob.CTX.ValueAs("RESULT", PELMETRASchedulerJobResult.Completed);
                // The result is applied by name through the global scheduler's queue. If the job
                // was already removed, for example a single job or a RemoveElapsed job taken out
                // in GetPendingJobs, no job is found. Nothing is applied and no
                // NotifyJobHasChanged is raised.
                E2KGUIManager.Scheduler.JobQueue.ApplyExecutionResult(lJob.Name, lResult);

                E2KGUIManager.DebugLog.AddIfActive(
                    E2KGUIManager.Scheduler.LogChannel, 
                    "PELMETRAScheduler", 
                    "EndHandlePendingJobAsync Job: " + lJob.ToString()
                );
            }
        }
        #endregion

        #region [===[ Methods: Usage ]===]

        /// <summary>
        /// Returns all elapsed jobs and prepares them for execution.
        /// </summary>
        /// <param name="yNow">The current date and time when looking for jobs.</param>
        /// <returns>The elapsed jobs in time or maybe none.</returns>
        private PELMETRASchedulerJob[] GetPendingJobs(DateTime yNow)
        {
            List<PELMETRASchedulerJob>   lResults = new List<PELMETRASchedulerJob>();
            lock (_syncRoot)
            {
                // The walk below only runs when at least one active job has a NextExecution
                // strictly before yNow. The walk itself also accepts a job whose NextExecution
                // equals yNow.
                if (GetActiveElapsedJobCountNoLock(yNow) > 0)
                {
                    // GetActiveJobsNoLock returns a sorted array copy, so removing a job inside
                    // this loop does not disturb the enumeration. Jobs are handed out in that sort
                    // order.
                    foreach (PELMETRASchedulerJob lJob in GetActiveJobsNoLock())
                    {
                        if ((!lJob.NextExecution.IsEmpty()) && (lJob.NextExecution <= yNow))
                        {
                            lResults.Add(lJob);

                            // A job is prepared before a possible removal, so a removed single job
                            // still carries its prepared state into StartHandlePendingJob.
                            lJob.PrepareForExecution(yNow);

                            // RemoveJob takes _syncRoot again. Monitor locks are reentrant for the
                            // same thread, so this nests. It also raises NotifyJobHasChanged while
                            // the outer lock is still held, so handlers run under _syncRoot here.
                            if (lJob.IsSingle || lJob.Flags.HasFlag(PELMETRASchedulerJobFlags.RemoveElapsed))
                                RemoveJob(lJob);
                        }
                    }
                }
            }
            return lResults.ToArray();
        }
        #endregion


        /// <summary>
        /// The indexer takes the lock, so this check is a snapshot; the job can change right after
        /// it returns.
        /// </summary>
        public bool ContainsJob(string yJobName) { return this[yJobName] != null; }

        public void ExtendOrAddSingleJob(string yJobName, int yDelayMS)
        {
            lock (_syncRoot)
            {
                // Under the lock, a lookup and a possible add form one step, so two callers cannot
                // both create the same name.
                PELMETRASchedulerJob lJob = _innerList.FirstOrDefault(x => x.Name == yJobName);
                if (lJob != null)
                {
                    // An existing job only gets a new StartInitial and is reactivated. No event is
                    // raised on this path. For example, yDelayMS 500 sets StartInitial half a
                    // second from now.
                    lJob.StartInitial = DateTime.Now.AddMilliseconds(yDelayMS);
                    lJob.Active = true;
                    return;
                }

                // A new single execution job is created with no execution delegate, so unless a
                // consumer handles NotifyJobIsPending it is recorded as Skipped.
                lJob = PELMETRASchedulerJob.CreateSingleExecutionJob("", yJobName, DateTime.Now.AddMilliseconds(yDelayMS), null, true);
                // AddJob takes _syncRoot again (reentrant) and raises NotifyJobHasChanged while
                // this outer lock is still held.
                AddJob(lJob);
            }
        }
        public void ExtendOrAddSingleJob(string yJobName, DateTime yStartTime)
        {
            lock (_syncRoot)
            {
                PELMETRASchedulerJob lJob = _innerList.FirstOrDefault(x => x.Name == yJobName);
                if (lJob != null)
                {
                    // Same rule as the delay overload, with an absolute start time.
                    lJob.StartInitial = yStartTime;
                    lJob.Active = true;
                    return;
                }

                lJob = PELMETRASchedulerJob.CreateSingleExecutionJob("", yJobName, yStartTime, null, true);
                AddJob(lJob);
            }
        }

        public PELMETRASchedulerJob this[string yJobName] { get { lock (_syncRoot) { return _innerList.FirstOrDefault(x => x.Name == yJobName); } } }
        public PELMETRASchedulerJob[] AllJobs 
        { 
            get 
            {
                List<PELMETRASchedulerJob> lResult = null;
                // A snapshot is copied under the lock. Callers get an array that later queue
                // changes do not affect; the job objects inside are still shared.
                lock (_syncRoot) {  lResult = new List<PELMETRASchedulerJob>(_innerList); }
                return lResult.ToArray(); 
            } 
        }
        public PELMETRASchedulerJob[] ActiveJobs 
        { 
            get 
            {
                List<PELMETRASchedulerJob> lResults = null;
                // Only the filtering runs under the lock. The reverse below works on the private
                // copy.
                lock (_syncRoot) { lResults = _innerList.Where(x => x.Active).ToList(); }
                // ActiveJobs returns list order reversed, so the most recently added active job
                // comes first.
                lResults.Reverse(); 
                return lResults.ToArray();
            } 
        }
        private PELMETRASchedulerJob[] GetActiveJobsNoLock()
        {
            // Callers must hold _syncRoot. Sort uses the job's default comparer and throws if
            // PELMETRASchedulerJob is not comparable.
            List<PELMETRASchedulerJob> lResults = _innerList.Where(x => (x.Active && !x.NextExecution.IsEmpty())).ToList();
            lResults.Sort();
            return lResults.ToArray();
        }
        private int GetActiveJobCountNoLock()
        {
            // Callers must hold _syncRoot. The count uses the same rule as GetActiveJobsNoLock.
            return _innerList.Count(x => (x.Active && !x.NextExecution.IsEmpty()));
        }
        private int GetActiveElapsedJobCountNoLock(DateTime yNow)
        {
            // Callers must hold _syncRoot.
            return _innerList.Count(x => (x.Active && !x.NextExecution.IsEmpty() && (x.NextExecution < yNow)));
        }

        public PELMETRASchedulerJob[] GetJobsFiltered(PELMETRASchedulerJobFilter yFilter) 
        { lock (_syncRoot) { return GetJobsFilteredNoLock(yFilter); } }

        /// <summary>
        /// Callers must hold _syncRoot. A null filter throws on the first job, but not when the
        /// list is empty.
        /// </summary>
        private PELMETRASchedulerJob[] GetJobsFilteredNoLock(PELMETRASchedulerJobFilter yFilter)
        {
            List<PELMETRASchedulerJob> EResults = new List<PELMETRASchedulerJob>();
            foreach (PELMETRASchedulerJob lJob in _innerList)
            {
                if (yFilter.Matches(lJob))
                    EResults.Add(lJob);
            }
            return EResults.ToArray();
        }

        //--[ removal of objects - single or many ]-------------------------------------------------------
        public void ClearAndDeactivate()
        {
            // The timer stops first, so no tick can run against the list while it is being
            // cleared.
            SetTimerActive(false);
            ClearList();
        }
        public void ClearList()
        {
            // No NotifyJobHasChanged is raised for cleared jobs.
            lock (_syncRoot) {  _innerList.Clear();  }
        }

        #region [+++++ Add, Remove, Activate Queue +++++]
        /// <summary>Adds many jobs to the queue Transaction save, scheduling the first execution for every job.
        ///     <br/>
        ///     Duplicate <see cref="Name"/>S are <b>not</b> allowed.
        /// </summary>
        /// <param name="yJobs">One or many <see cref="PELMETRASchedulerJob"/>.</param>
        /// <returns><c>True</c> on success.</returns>
        public bool AddJobs(params PELMETRASchedulerJob[] yJobs)
        {
            bool retval = false;
            // An empty array adds nothing, returns false and raises no event.
            if (yJobs.Length > 0)
            {
                PELMETRASchedulerJobNamesEventArgs CTX = new PELMETRASchedulerJobNamesEventArgs("AddJobs");
                lock (_syncRoot)
                {
                    // All names are checked against the list before anything is added, so a clash
                    // leaves the queue unchanged and returns false. Either all jobs are added or
                    // none.
                    foreach (PELMETRASchedulerJob EJob in yJobs)
                    {
                        if (this[EJob.Name] != null)
                            return false; // already existing job
                    }
                    foreach (PELMETRASchedulerJob EJob in yJobs)
                    {
                        // Each job gets its first execution computed from the same moment it is
                        // added, under the lock.
                        EJob.QueueFirstExecution(DateTime.Now);
                        _innerList.Add(EJob);
                        CTX.Jobs.Add(EJob);
                    }
                    retval = true;
                }
                // The event is raised outside the lock, so handlers may call back into the queue
                // without holding _syncRoot.
                if (retval)
                    RaiseNotifyJobHasChanged(this, CTX);
            }
            return retval;
        }
        /// <summary>Adds an job to the queue Transaction save, scheduling the first execution for this job.
        ///     Duplicate <see cref="Name"/>S are not allowed.
        /// </summary>
        /// <param name="yJob">An <see cref="PELMETRASchedulerJob"/>.</param>
        /// <returns><c>True</c> on success.</returns>
        public bool AddJob(PELMETRASchedulerJob yJob)
        {
            bool retval = false;
            PELMETRASchedulerJobNamesEventArgs CTX = new PELMETRASchedulerJobNamesEventArgs("AddJob", yJob);
            lock (_syncRoot)
            {
                // The name lookup takes _syncRoot again (reentrant). Names are compared with ==,
                // so the check is ordinal and case-sensitive.
                if (this[yJob.Name] == null)
                {
                    yJob.QueueFirstExecution(DateTime.Now);
                    _innerList.Add(yJob);
                    retval = true;
                }
                else
                {
                    retval = false;
                }
            }
            // The event is raised only when the job was actually added. A duplicate name returns
            // false silently.
            if (retval)
                RaiseNotifyJobHasChanged(this, CTX);
            return retval;
        }

        /// <summary>Replaces an existing job with the first execution being scheduled.
        /// </summary>
        /// <param name="yJob">An <see cref="PELMETRASchedulerJob"/>.</param>
        /// <returns><c>True</c> on success.</returns>
        public bool ReplaceJob(PELMETRASchedulerJob yJob)
        {
            bool retval = false;
            PELMETRASchedulerJobNamesEventArgs CTX = new PELMETRASchedulerJobNamesEventArgs("ReplaceJob", yJob);
            lock (_syncRoot)
            {
                PELMETRASchedulerJob EExists = this[yJob.Name];
                // Replace needs an existing job with the same name. Otherwise nothing changes and
                // false is returned.
                if (EExists != null)
                {
                    // The old instance is dropped and the new one appended at the end, so the
                    // replacement's position in the list changes.
                    _innerList.Remove(EExists);
                    yJob.QueueFirstExecution(DateTime.Now);
                    _innerList.Add(yJob);
                    retval = true;
                }
                else
                {
                    retval = false;
                }
            }
            if (retval)
                RaiseNotifyJobHasChanged(this, CTX);
            return retval;
        }

        /// <summary>Replaces an existing job or adds a new one</summary>
        /// <param name="yJob">An <see cref="PELMETRASchedulerJob"/>.</param>
        /// <returns><c>True</c> on success.</returns>
        public bool EnsureJob(PELMETRASchedulerJob yJob)
        {
            bool retval = false;
            PELMETRASchedulerJobNamesEventArgs CTX = new PELMETRASchedulerJobNamesEventArgs("EnsureJob", yJob);
            lock (_syncRoot)
            {
                // The first execution is queued whether or not a job with this name already
                // exists. EnsureJob therefore always returns true and always raises the event.
                yJob.QueueFirstExecution(DateTime.Now);

                PELMETRASchedulerJob EExists = this[yJob.Name];
                if (EExists != null)
                    _innerList.Remove(EExists);
                _innerList.Add(yJob);
                retval = true;
            }
            if (retval)
                RaiseNotifyJobHasChanged(this, CTX);
            return retval;
        }

        /// <summary>Removes all jobs that match the provided filter.
        /// </summary>
        public bool RemoveJobsByFilter(PELMETRASchedulerJobFilter yFilter)
        {
            bool retval = false;
            PELMETRASchedulerJobNamesEventArgs CTX = new PELMETRASchedulerJobNamesEventArgs("RemoveJobsByFilter");
            lock (_syncRoot)
            {
                // Matches are collected into an array first, so removal does not modify the list
                // being enumerated.
                PELMETRASchedulerJob[] EFilteredResults = GetJobsFilteredNoLock(yFilter);
                foreach (PELMETRASchedulerJob EJob in EFilteredResults)
                {
                    _innerList.Remove(EJob);
                    CTX.Jobs.Add(EJob);
                    retval = true;
                }
            }
            if (retval)
                RaiseNotifyJobHasChanged(this, CTX);
            return retval;
        }
        /// <summary>
        /// Jobs are removed by name, not by instance, so a different object with the same name
        /// removes the queued one.
        /// </summary>
        public bool RemoveJobs(PELMETRASchedulerJob[] yJob) { return RemoveJobs(PELMETRASchedulerJob.GetNamesArray(yJob)); }
        public bool RemoveJobs(string[] yNames)
        {
            bool retval = false;
            PELMETRASchedulerJobNamesEventArgs CTX = new PELMETRASchedulerJobNamesEventArgs("RemoveJobs");
            lock (_syncRoot)
            {
                // The loop runs over a copy made by ToList, because jobs are removed from
                // _innerList inside it.
                foreach (PELMETRASchedulerJob lJob in _innerList.ToList())
                {
                    // Names not present in the queue are ignored. If nothing matches, the result
                    // is false and no event is raised.
                    if (yNames.Contains(lJob.Name))
                    {
                        _innerList.Remove(lJob);
                        CTX.Jobs.Add(lJob);
                        retval = true;
                    }
                }
            }
            if (retval)
                RaiseNotifyJobHasChanged(this, CTX);
            return retval;
        }
        public bool RemoveJobs(Guid[] yJobIDs)
        {
            bool retval = false;
            PELMETRASchedulerJobNamesEventArgs CTX = new PELMETRASchedulerJobNamesEventArgs("RemoveJobs");
            lock (_syncRoot)
            {
                foreach (PELMETRASchedulerJob lJob in _innerList.ToList())
                {
                    // Same copy-then-remove pattern as the name overload, matched by job ID.
                    if (yJobIDs.Contains(lJob.ID))
                    {
                        _innerList.Remove(lJob);
                        CTX.Jobs.Add(lJob);
                        retval = true;
                    }
                }
            }
            if (retval)
                RaiseNotifyJobHasChanged(this, CTX);
            return retval;
        }
        /// <summary>Removes a single job from the queue.
        /// </summary>
        /// <param name="yJob">An <see cref="PELMETRASchedulerJob"/>.</param>
        /// <returns><c>True</c> on success.</returns>
        public bool RemoveJob(PELMETRASchedulerJob yJob) { return RemoveJob(yJob.Name); }

        /// <summary>Removes a single job from the queue.
        /// </summary>
        /// <param name="yName">Key</param>
        /// <returns><c>True</c> on success.</returns>
        public bool RemoveJob(string yName)
        {
            bool retval = false;
            PELMETRASchedulerJob EResult = null;
            lock (_syncRoot)
            {
                EResult = this[yName];
                if (EResult != null)
                {
                    _innerList.Remove(EResult);
                    retval = true;
                }
            }
            // The event is raised outside the lock, and only when a job was found.
            if (EResult != null)
                RaiseNotifyJobHasChanged(this, new PELMETRASchedulerJobNamesEventArgs("RemoveJob", EResult));
            return retval;
        }

        /// <summary>Removes a single job from the queue.
        /// </summary>
        /// <param name="yJobID">Key</param>
        /// <returns><c>True</c> on success.</returns>
        public bool RemoveJob(Guid yJobID)
        {
            bool retval = false;
            PELMETRASchedulerJob EResult = null;
            lock (_syncRoot)
            {
                // Lookup by ID through the list's indexer; the event rule matches the name
                // overload.
                EResult = _innerList[yJobID];
                if (EResult != null)
                {
                    _innerList.Remove(EResult);
                    retval = true;
                }
            }
            if (EResult != null)
                RaiseNotifyJobHasChanged(this, new PELMETRASchedulerJobNamesEventArgs("RemoveJob", EResult));
            return retval;
        }

        /// <summary>Changes the <see cref="PELMETRASchedulerJob.Active"/> state of the selected job.
        /// </summary>
        /// <param name="yJob">One of the active <see cref="PELMETRASchedulerJob" />s or an exact copy.</param>
        /// <param name="yActive">Active state of the selected job.</param>
        /// <returns><c>True</c> if activation succeeds, otherwise <c>False</c></returns>
        public bool SetJobActive(PELMETRASchedulerJob yJob, bool yActive)
        {
            // Lookup is by name, so an exact copy of a queued job works as well as the instance
            // itself.
            return SetJobActive(yJob.Name, yActive);
        }

        /// <summary>Changes the <see cref="PELMETRASchedulerJob.Active"/> state of the selected job.
        /// </summary>
        /// <param name="yName">Unique Key of the selected job.</param>
        /// <param name="yActive">New Active state of the selected job.</param>
        /// <returns><c>True</c> if activation succeeds, otherwise <c>False</c>.</returns>
        public bool SetJobActive(string yName, bool yActive)
        {
            bool retval = false;
            PELMETRASchedulerJob EResult = null;
            lock (_syncRoot)
            {
                EResult = this[yName];
                if (EResult != null)
                {
                    EResult.Active = yActive;
                    retval = true;
                }
            }
            if (EResult != null)
                RaiseNotifyJobHasChanged(this, new PELMETRASchedulerJobNamesEventArgs("SetJobActive(" + yActive.ToString() + ")", EResult));
            return retval;
        }

        /// <summary>Changes the <see cref="PELMETRASchedulerJob.Active"/> state of the selected job.
        /// </summary>
        /// <param name="yJobID">Unique Key of the selected job.</param>
        /// <param name="yActive">New Active state of the selected job.</param>
        /// <returns><c>True</c> if activation succeeds, otherwise <c>False</c>.</returns>
        public bool SetJobActive(Guid yJobID, bool yActive)
        {
            bool retval = false;
            PELMETRASchedulerJob EResult = null;
            lock (_syncRoot)
            {
                // Lookup by ID through the list's indexer; otherwise the same as the name
                // overload.
                EResult = _innerList[yJobID];
                if (EResult != null)
                {
                    EResult.Active = yActive;
                    retval = true;
                }
            }
            if (EResult != null)
                RaiseNotifyJobHasChanged(this, new PELMETRASchedulerJobNamesEventArgs("SetJobActive(" + yActive.ToString() + ")", EResult));
            return retval;
        }

        /// <summary>Sets the State of the selected job.
        /// </summary>
        /// <param name="yName">Unique Key of the selected job.</param>
        /// <param name="yState">New Status.</param>
        /// <returns><c>True</c> if operation was successful, otherwise <c>False</c>.</returns>
        public bool RefreshJobState(string yName, PELMETRASchedulerJobState yState)
        {
            bool retval = false;
            PELMETRASchedulerJob EResult = null;
            lock (_syncRoot)
            {
                EResult = this[yName];
                if (EResult != null)
                {
                    EResult.State = yState;
                    retval = true;
                }
            }
            if (EResult != null)
                RaiseNotifyJobHasChanged(this, new PELMETRASchedulerJobNamesEventArgs("RefreshJobState(" + yState.ToString() + ")", EResult));
            return retval;
        }

        /// <summary>Sets the State of the selected job.
        /// </summary>
        /// <param name="yJobID">Unique Key of the selected job.</param>
        /// <param name="yState">New Status.</param>
        /// <returns><c>True</c> if operation was successful, otherwise <c>False</c>.</returns>
        public bool RefreshJobState(Guid yJobID, PELMETRASchedulerJobState yState)
        {
            bool retval = false;
            PELMETRASchedulerJob EResult = null;
            lock (_syncRoot)
            {
                // Lookup by ID; otherwise the same as the name overload.
                EResult = _innerList[yJobID];
                if (EResult != null)
                {
                    EResult.State = yState;
                    retval = true;
                }
            }
            if (EResult != null)
                RaiseNotifyJobHasChanged(this, new PELMETRASchedulerJobNamesEventArgs("RefreshJobState(" + yState.ToString() + ")", EResult));
            return retval;
        }

        public bool ApplyExecutionResult(string yName, PELMETRASchedulerJobResult yResult)
        {
            bool retval = false;
            PELMETRASchedulerJob EResult = null;
            lock (_syncRoot)
            {
                EResult = this[yName];
                if (EResult != null)
                {
                    // DateTime.Now is taken under the lock, after the job finished, not at its
                    // start.
                    EResult.ApplyExecutionResult(DateTime.Now, yResult);
                    retval = true;
                }
            }
            if (EResult != null)
                RaiseNotifyJobHasChanged(this, new PELMETRASchedulerJobNamesEventArgs("ApplyExecutionResult(" + yResult.ToString() + ")", EResult));
            return retval;
        }

        /// <summary>Quees a job for execution at an exact time.
        /// </summary>
        /// <param name="yJob">An <see cref="PELMETRASchedulerJob"/>.</param>
        /// <returns><c>True</c> on success.</returns>
        public bool QueueJobForExecution(PELMETRASchedulerJob yJob, DateTime yStartTime)
        {
            // Forwards by name; see the name overload.
            return QueueJobForExecution(yJob.Name, yStartTime);
        }

        /// <summary>Quees a job for execution at an exact time.
        /// </summary>
        /// <param name="yName">An <see cref="PELMETRASchedulerJob"/>'s name.</param>
        /// <returns><c>True</c> on success.</returns>
        public bool QueueJobForExecution(string yName, DateTime yStartTime)
        {
            bool retval = false;
            PELMETRASchedulerJob EResult = null;
            lock (_syncRoot)
            {
                EResult = this[yName];
                if (EResult != null)
                {
                    // This overrides the job's schedule with yStartTime. The job's Active flag is
                    // left as it is, so an inactive job stays out of GetPendingJobs.
                    EResult.ForceNextExecution(yStartTime);
                    retval = true;
                }
            }
            if (EResult != null)
                RaiseNotifyJobHasChanged(this, new PELMETRASchedulerJobNamesEventArgs("QueueJobForExecution(" + yStartTime.ToString() + ")", EResult));
            return retval;
        }
        #endregion
    }
    #endregion
}
