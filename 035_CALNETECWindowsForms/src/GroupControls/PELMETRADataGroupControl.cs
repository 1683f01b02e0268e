/*
 * Base group control for data-editing panels. It tracks whether data changed, validates through an
 * error provider, and offers clear, read, write and save entry points that run on the UI thread
 * and call virtual hooks for derived classes. UI notifications from children mark the data as
 * changed and, as PELMETRAAutoValidateChanges selects, validate at once or after a delay through
 * the multipurpose timer, whose command strings lead back into the same entry points. In run mode
 * it subscribes to the global GUI events of E2KGUIManager, passes them to OnE2KGUIEventOccurred on
 * the UI thread, and unsubscribes on Dispose. It also has paired recursive layout suspension and a
 * helper that runs a delegate off the UI thread and then calls an end hook on it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Errors;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Controls;
using System.Drawing;
using CALNETEC.Windows.Forms.Collapsibles;
using System.Reflection;

namespace CALNETEC.Windows.Forms.GroupControls
{
    public class PELMETRADataGroupControl : PELMETRACollapsibleGroupControl, IE2KDataControl, IE2KDataControlFullImplementation, IE2KErrorProvider, IE2KGUIEventAwareControl
    {
        /// <summary>
        /// Owns the error provider, which is disposed together with it in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Shared by PELMETRASetError, PELMETRASetWarning, PELMETRAClearErrors and the
        /// IE2KErrorProvider method, so all of them mark errors on the same provider.
        /// </summary>
        protected PELMETRAErrorProvider errorProvider;

        #region Events

        private object _eventKeyPELMETRAContentValidated = new object();
        [Category("PELMETRADataControl")]
        public event PELMETRAUserDataControlValidationEventHandler PELMETRAContentValidated
        {
            add { Events.AddHandler(_eventKeyPELMETRAContentValidated, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAContentValidated, value); }
        }

        /// <summary>
        /// Lets derived classes skip building a listener's event args when nobody listens.
        /// </summary>
        protected bool IsHookedPELMETRAContentValidated()
        {
            return (Events[_eventKeyPELMETRAContentValidated] != null);
        }

        private void RaisePELMETRAContentValidated(object ySender, PELMETRAUserDataControlValidationEventArgs yArgs)
        {
            if (Events[_eventKeyPELMETRAContentValidated] is PELMETRAUserDataControlValidationEventHandler eventDelegate) eventDelegate(ySender, yArgs);
        }

        #region Override Events

        /// <summary>
        /// Defaults for a plain data group: no collapsing, collapse label hidden, light header with
        /// only a bottom border and no caption highlighting. Subclasses override these.
        /// </summary>
        protected override PELMETRACollapseDirection GetDefaultCollapseDirection()
        {
            return PELMETRACollapseDirection.None;
        }

        protected override bool GetDefaultLabelCollapseVisible()
        {
            return false;
        }

        protected override Color GetDefaultHeaderBackColor()
        {
            return System.Drawing.SystemColors.ControlLight;
        }

        protected override Color GetDefaultHeaderBorderColor()
        {
            return System.Drawing.SystemColors.ControlDark;
        }

        protected override PELMETRABorderStyle GetDefaultHeaderBorders()
        {
            return PELMETRABorderStyle.Bottom;
        }

        protected override PELMETRAExpandMethodStyle GetDefaultExpandMethodStyle()
        {
            return PELMETRAExpandMethodStyle.RestoreLastExpandedSize;
        }

        protected override bool GetDefaultCaptionMouseHighlighting()
        {
            return false;
        }

        #endregion
        #endregion

        #region properties

        /// <summary>
        /// Set to true by every data-changed notification; cleared on Load in run mode and by
        /// PELMETRAResetDataChanged.
        /// </summary>
        private bool _isDataChanged = false;
        /// <summary>
        /// Read in OnPELMETRAEventNotification to decide whether a UI change triggers validation.
        /// </summary>
        private PELMETRAAutoValidateMode _autoValidateChanges;
        /// <summary>
        /// Delay for Delayed mode; with 500, validation starts half a second after the notification
        /// through the timer.
        /// </summary>
        private int _autoValidateDelayMS = 500;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRAAutoValidateMode.None)]
        [Category("PELMETRADataControl")]
        public PELMETRAAutoValidateMode PELMETRAAutoValidateChanges
        {
            get { return _autoValidateChanges; }
            set { _autoValidateChanges = value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(500)]
        [Category("PELMETRADataControl")]
        public int PELMETRAAutoValidateDelayMS
        {
            get { return _autoValidateDelayMS; }
            set { _autoValidateDelayMS = value; }
        }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDataChanged
        {
            get { return _isDataChanged; }
        }

        /// <summary>
        /// Null when there is no parent form or when the parent form is not a PELMETRABaseForm.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRABaseForm PELMETRAParentForm { get => this.ParentForm as PELMETRABaseForm; }

        #endregion

        #region ctor
        public PELMETRADataGroupControl()
            : base()
        {
            InitializeComponent();

            // E2KGUIManager.Events is reached through the type, so this subscription keeps the
            // control referenced until Dispose removes the handler.
            if (CALNETECRunMode.Active)
            {
                E2KGUIManager.Events.GUIEventOccurred += new E2KGUIEventHandler(Events_GUIEventOccurred);
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.errorProvider = new CALNETEC.Windows.Forms.Errors.PELMETRAErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            // 
            // errorProvider
            // 
            this.SuspendLayout();
            // 
            // PELMETRADataGroupControlBase
            // 
            this.Name = "PELMETRADataGroupControlBase";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // The handler is removed whatever the disposing flag is, matching the run-mode check
            // used when subscribing.
            if (CALNETECRunMode.Active)
            {
                E2KGUIManager.Events.GUIEventOccurred -= Events_GUIEventOccurred;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (CALNETECRunMode.Active)
            {
                // Values assigned during construction and initialization have already raised
                // notifications; clearing here means only changes after loading count.
                _isDataChanged = false;
            }
        }

        #endregion

        #region IE2KErrorProvider Members

        void IE2KErrorProvider.PELMETRASetErrorText(Control yControl, string yErrorText)
        {
            errorProvider.SetError(yControl, yErrorText);
        }

        #endregion

        #region DelayedTimer Events

        /// <summary>
        /// Maps each timer command to its data operation. Unknown commands reach only the base
        /// handler, and base is called after every command.
        /// </summary>
        protected override void OnPELMETRAMultiPurposeTimerElapsed(PELMETRATimerWithCommandEventArgs e)
        {
            switch (e.Command)
            {
                case "E2KDATACONTROL_CLEAR_DATA":
                    PELMETRAClearData();
                    break;
                case "E2KDATACONTROL_READ_DATA":
                    PELMETRAReadData();
                    break;
                case "E2KDATACONTROL_WRITE_DATA":
                    PELMETRAWriteData();
                    break;
                case "E2KDATACONTROL_VALIDATE_DATA":
                    PELMETRAValidateData();
                    break;
                case "E2KDATACONTROL_SAVE_DATA":
                    PELMETRASaveData();
                    break;
            }
            base.OnPELMETRAMultiPurposeTimerElapsed(e);
        }

        /// <summary>
        /// Schedules a read through the multipurpose timer; with the default, PELMETRAReadData runs
        /// about 100 ms later on the timer's elapsed path.
        /// </summary>
        public void PELMETRAStartDelayedReadData(int yIntervallMS = 100)
        {
            PELMETRAStartMultiPurposeTimer("E2KDATACONTROL_READ_DATA", yIntervallMS);
        }

        #endregion

        #region GUI-EventArg Events

        void IE2KGUIEventAwareControl.OnE2KGUIEventOccurred(E2KGUIEventArgs e)
        {
            this.InternRaiseOnE2KGUIEventOccurred(e);
        }

        void Events_GUIEventOccurred(E2KGUIEventArgs e)
        {
            this.InternRaiseOnE2KGUIEventOccurred(e);
        }

        private delegate void InternRaiseOnE2KGUIEventOccurredHandler(E2KGUIEventArgs e);
        /// <summary>
        /// Both the interface call and the global event end here. Events are dropped while the GUI
        /// is closing. Calls from other threads are posted to the UI thread with BeginInvoke, so
        /// the raising thread does not wait. Exceptions from the handler are logged and not passed
        /// back to the event source.
        /// </summary>
        private void InternRaiseOnE2KGUIEventOccurred(E2KGUIEventArgs e)
        {
            if (E2KGUIManager.GUIIsClosing) return;

            if (base.InvokeRequired)
            {
                this.BeginInvoke(new InternRaiseOnE2KGUIEventOccurredHandler(InternRaiseOnE2KGUIEventOccurred), e);
                return;
            }
            try
            {
                OnE2KGUIEventOccurred(e);
            }
            catch (Exception xe)
            {
                DebugLogE.WriteLine("PELMETRADataControl.OnE2KGUIEventOccurred\r\n{0}", new ExceptionInfo(xe));
            }
        }

        /// <summary>
        /// Empty hook for derived classes; it always runs on the UI thread.
        /// </summary>
        protected virtual void OnE2KGUIEventOccurred(E2KGUIEventArgs e)
        {

        }

        #endregion

        #region Data and Changed-State handling

        /// <summary>
        /// Every notification marks the data as changed before the base handler runs; validation
        /// follows only when the args ask for it through IsForceValidationEvent.
        /// </summary>
        protected override void OnPELMETRADataChangedNotification(PELMETRANotificationEventArgs e)
        {
            _isDataChanged = true;
            base.OnPELMETRADataChangedNotification(e);

            if (e.IsForceValidationEvent)
            {
                PELMETRAValidateData();
            }
        }

        /// <summary>
        /// By default the data is valid when the listener holds no error. Overrides add their
        /// checks and set errors through PELMETRASetError.
        /// </summary>
        protected virtual bool OnPELMETRAValidateData(CheckErrorListener yListener)
        {
            return (yListener.LastError == null);
        }
        protected virtual void OnPELMETRAClearData()
        { }
        protected virtual void OnPELMETRAReadData()
        { }
        protected virtual void OnPELMETRAWriteData()
        { }
        protected virtual void OnPELMETRASaveData()
        { }

        /// <summary>
        /// forces a notification
        /// </summary>
        public void PELMETRASetDataChanged()
        {
            OnPELMETRADataChangedNotification(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ForcedNotification, String.Empty));
        }

        /// <summary>
        /// forces a notification
        /// </summary>
        /// <param name="yOperationName"></param>
        public void PELMETRASetDataChanged(string yOperationName)
        {
            OnPELMETRADataChangedNotification(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ForcedNotification, yOperationName));
        }

        /// <summary>
        /// forces a notification
        /// </summary>
        /// <param name="yOperationName"></param>
        public void PELMETRASetDataChanged(string yOperationName, params PELMETRANameObjectPair[] yNops)
        {
            PELMETRANotificationEventArgs args = new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ForcedNotification, yOperationName);
            // Each name/value pair is copied into the args' HTXContext before the notification is
            // sent, so handlers can read it from there.
            foreach (PELMETRANameObjectPair nop in yNops)
            {
                args.HTXContext[nop.Name] = nop.Value;
            }
            OnPELMETRADataChangedNotification(args);
        }

        /// <summary>
        /// forces a notification
        /// </summary>
        public void PELMETRASetDataChanged(PELMETRANotificationEventArgs e)
        {
            OnPELMETRADataChangedNotification(e);
        }

        public void PELMETRAResetDataChanged(bool yCallValidate = false)
        {
            _isDataChanged = false;

            if (yCallValidate)
                OnPELMETRADataChangedNotification(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ForcedNotification, String.Empty));
        }

        /// <summary>
        /// Returns silently once the control is disposed or disposing. Calls from other threads go
        /// to the UI thread with Invoke, so the caller waits until the hook has finished. The hook
        /// runs inside a _uiEvents.PushPopSection scope; OnPELMETRAEventNotification checks the
        /// Enabled flag of the same _uiEvents before treating UI notifications as data changes.
        /// </summary>
        public void PELMETRAClearData()
        {
            if (this.IsDisposed || this.Disposing) return;

            if (base.InvokeRequired)
            {
                base.Invoke(new MethodInvoker(PELMETRAClearData));
                return;
            }

            using (_uiEvents.PushPopSection())
            {
                OnPELMETRAClearData();
            }
        }

        public void PELMETRAReadData()
        {
            if (this.IsDisposed || this.Disposing) return;

            if (base.InvokeRequired)
            {
                base.Invoke(new MethodInvoker(PELMETRAReadData));
                return;
            }

            using (_uiEvents.PushPopSection())
            {
                OnPELMETRAReadData();
            }
        }

        public void PELMETRAWriteData()
        {
            if (this.IsDisposed || this.Disposing) return;

            if (base.InvokeRequired)
            {
                base.Invoke(new MethodInvoker(PELMETRAWriteData));
                return;
            }

            // Write uses the _uiEvents section only when OnPELMETRADisableUIEventsInWriteData
            // returns true; the default is false, so write hooks run without it.
            if (OnPELMETRADisableUIEventsInWriteData())
            {
                using (_uiEvents.PushPopSection())
                {
                    OnPELMETRAWriteData();
                }
            }
            else
            {
                OnPELMETRAWriteData();
            }
        }

        protected virtual bool OnPELMETRADisableUIEventsInWriteData()
        {
            return false;
        }

        public void PELMETRASaveData()
        {
            if (this.IsDisposed || this.Disposing) return;

            if (base.InvokeRequired)
            {
                base.Invoke(new MethodInvoker(PELMETRASaveData));
                return;
            }

            // Save calls its hook without a _uiEvents section, unlike clear and read.
            OnPELMETRASaveData();
        }

        /// <summary>
        /// this invoker will be called by the UI and keyboard handler
        /// it only calls the symmetrical control methods PELMETRAValidateData(CheckErrorListener yListener)
        /// </summary>
        /// <returns></returns>
        public bool PELMETRAValidateData()
        {
            // A disposed control reports invalid. From another thread the result is returned
            // through Invoke.
            if (this.IsDisposed || this.Disposing) return false;

            if (base.InvokeRequired)
            {
                return (bool)base.Invoke(new BoolGetterDelegate(PELMETRAValidateData));
            }

            // Each call gets a fresh listener, so errors from earlier runs never count.
            // PELMETRAContentValidated is raised with that listener whether or not the data is
            // valid.
            CheckErrorListener listener = new CheckErrorListener();
            bool isValid = OnPELMETRAValidateData(listener);
            PELMETRARaiseContentValidated(listener);
            return isValid;
        }

        public void PELMETRARaiseContentValidated(CheckErrorListener yListener)
        {
            RaisePELMETRAContentValidated(this, new PELMETRAUserDataControlValidationEventArgs(yListener));
        }

        /// <summary>
        /// Fills the caller's listener and raises no event, so a caller can collect results from
        /// several controls in one listener.
        /// </summary>
        public bool PELMETRAValidateData(CheckErrorListener yListener)
        {
            return OnPELMETRAValidateData(yListener);
        }

        /// <summary>
        /// Any CheckErrorTyp other than Error or Warning is ignored.
        /// </summary>
        public void PELMETRASetErrorOrWarning(CheckErrorTyp yTyp, CheckErrorListener yListener, Control yControl, string yFormat, params string[] yParams)
        {
            if (yTyp == CheckErrorTyp.Error)
                PELMETRASetError(yListener, yControl, yFormat, yParams);
            else if (yTyp == CheckErrorTyp.Warning)
                PELMETRASetWarning(yListener, yControl, yFormat, yParams);
        }

        public void PELMETRASetError(CheckErrorListener yListener, Control yControl, string yFormat, params string[] yParams)
        {
            // For example, the format "Value {0} is too big" with "12" gives "Value 12 is too
            // big", which goes both into the listener and onto yControl in the error provider.
            String yError = String.Format(yFormat, yParams);
            yListener.AddError(yError);
            errorProvider.SetError(yControl, yError);
        }

        public void PELMETRASetWarning(CheckErrorListener yListener, Control yControl, string yFormat, params string[] yParams)
        {
            String yWarning = String.Format(yFormat, yParams);
            yListener.AddWarning(yWarning);
            errorProvider.SetWarning(yControl, yWarning);
        }

        /// <summary>
        /// Clears only the marks in the error provider; listeners handed out earlier keep their
        /// entries.
        /// </summary>
        public void PELMETRAClearErrors()
        {
            errorProvider.Clear();
        }

        /// <summary>
        /// Returns false when there is no parent form or when reading its focus state throws; any
        /// exception is logged.
        /// </summary>
        public bool IsParentFormActive()
        {
            try
            {
                if (this.ParentForm != null) return this.ParentForm.ContainsFocus;
            }
            catch (Exception xe)
            {
                DebugLogE.WriteLine(new ExceptionInfo(xe));
            }

            return false;
        }

        #endregion

        #region Layout suspension

        /// <summary>
        /// Suspends layout on this control and every parent up to the top-level control.
        /// PELMETRAResumeLayoutRecursive must be called afterwards to balance each suspend.
        /// </summary>
        protected void PELMETRASuspendLayoutRecursive()
        {
            for (Control control = this; control != null; control = control.Parent)
            {
                control.SuspendLayout();
                continue;
            }
        }

        /// <summary>
        /// Resumes the same chain without performing layout. Then the parent form resumes with
        /// layout performed, so the whole tree is laid out in one pass from the top.
        /// </summary>
        protected void PELMETRAResumeLayoutRecursive()
        {
            for (Control control = this; control != null; control = control.Parent)
            {
                control.ResumeLayout(false);
                continue;
            }

            if (this.ParentForm != null)
                this.ParentForm.ResumeLayout(true);
        }

        #endregion

        #region Async read context

        /// <summary>
        /// Hash table context for derived classes to pass data between their async work and the end
        /// hook; nothing in this class clears it.
        /// </summary>
        private PELMETRAHashTableContext _asyncContext = new PELMETRAHashTableContext();
        protected PELMETRAHashTableContext E2KASyncContext
        {
            get { return _asyncContext; }
        }

        protected virtual void OnPELMETRAStartASyncThread()
        {
        }

        protected virtual void OnPELMETRAEndASyncThread()
        {
        }

        private MethodInvoker _delegateASyncThread;
        /// <summary>
        /// OnPELMETRAStartASyncThread runs first on the caller's thread. The delegate is then
        /// started with BeginInvoke on a thread pool thread, and EndASyncThread is its completion
        /// callback. Exceptions at this stage are logged and not rethrown.
        /// </summary>
        public void PELMETRAStartAsyncThread(MethodInvoker yDelegate)
        {
            try
            {
                OnPELMETRAStartASyncThread();
                _delegateASyncThread = yDelegate;
                _delegateASyncThread.BeginInvoke(EndASyncThread, null);
            }
            catch (Exception xe)
            {
                DebugLogE.WriteLine("Fehler\r\n{0}", new ExceptionInfo(xe));
            }
        }

        /// <summary>
        /// Runs on the pool thread. EndInvoke rethrows any exception from the delegate, which is
        /// then logged, and in that case OnPELMETRAEndASyncThread is not called.
        /// </summary>
        private void EndASyncThread(IAsyncResult yResult)
        {
            try
            {
                _delegateASyncThread.EndInvoke(yResult);
                _delegateASyncThread = null;
                EndThreadSync();
            }
            catch (Exception xe)
            {
                DebugLogE.WriteLine("Fehler\r\n{0}", new ExceptionInfo(xe));
            }
        }

        /// <summary>
        /// Switches to the UI thread with Invoke, so OnPELMETRAEndASyncThread can work with
        /// controls and the pool thread waits until it returns; exceptions from the hook are
        /// logged.
        /// </summary>
        private void EndThreadSync()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(EndThreadSync));
                return;
            }
            try
            {
                OnPELMETRAEndASyncThread();
            }
            catch (Exception xe)
            {
                DebugLogE.WriteLine("Fehler\r\n{0}", new ExceptionInfo(xe));
            }
        }
        #endregion

        #region UI-Event Handling

        /// <summary>
        /// Base runs first. Only while _uiEvents.Enabled is set does the notification mark data as
        /// changed and start validation by mode: Immediate validates now, Delayed starts the timer
        /// command that OnPELMETRAMultiPurposeTimerElapsed turns into PELMETRAValidateData, and any
        /// other mode skips validation.
        /// </summary>
        protected override void OnPELMETRAEventNotification(PELMETRANotificationEventArgs e)
        {
            base.OnPELMETRAEventNotification(e);

            if (_uiEvents.Enabled)
            {
                OnPELMETRADataChangedNotification(e);

                if (_autoValidateChanges == PELMETRAAutoValidateMode.Immediate)
                {
                    PELMETRAValidateData();
                }
                else if (_autoValidateChanges == PELMETRAAutoValidateMode.Delayed)
                {
                    PELMETRAStartMultiPurposeTimer("E2KDATACONTROL_VALIDATE_DATA", _autoValidateDelayMS);
                }
            }
        }

        #endregion
    }
}
