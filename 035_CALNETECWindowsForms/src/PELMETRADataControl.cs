using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Errors;
using CALNETEC.Windows.Forms.GroupControls;
using CALNETEC.Windows.Forms.GUIEvents;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Base control for editing data: it tracks unsaved changes reported by the controls set on
    /// its cmEventNotifier, marshals clear, read, write, save and validate calls to the UI thread,
    /// shows errors and warnings through its error provider and can validate immediately or after
    /// a delay whenever the user changes something.
    /// </summary>
    public class PELMETRADataControl : PELMETRABorderedControl, IE2KDataControl, IE2KDataControlFullImplementation, IE2KErrorProvider, IE2KGUIEventAwareControl
    {
        private System.ComponentModel.IContainer components;
        protected PELMETRAErrorProvider errorProvider;
        protected PELMETRAEventNotificationController cmEventNotifier;

        #region Events

        private object _eventKeyPELMETRAContentValidated = new object();
        [Category("PELMETRADataControl")]
        public event PELMETRAUserDataControlValidationEventHandler PELMETRAContentValidated
        {
            add { Events.AddHandler(_eventKeyPELMETRAContentValidated, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAContentValidated, value); }
        }

        protected bool IsHookedPELMETRAContentValidated()
        {
            return (Events[_eventKeyPELMETRAContentValidated] != null);
        }

        private void RaisePELMETRAContentValidated(object ySender, PELMETRAUserDataControlValidationEventArgs yArgs)
        {
            if (Events[_eventKeyPELMETRAContentValidated] is PELMETRAUserDataControlValidationEventHandler eventDelegate) eventDelegate(ySender, yArgs);
        }

        #endregion

        #region properties

        private bool _isDataChanged = false;
        private PELMETRAAutoValidateMode _autoValidateChanges;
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

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRABaseForm PELMETRAParentForm { get => this.ParentForm as PELMETRABaseForm; }

        #endregion

        #region ctor

        public PELMETRADataControl()
            : base()
        {
            InitializeComponent();

            // Notifier and application-wide event hooks are only set up in run mode, which keeps
            // them out of the designer.
            if (CALNETECRunMode.Active)
            {
                cmEventNotifier.SetParentForDebug(this, PELMETRANotificationStartFromType.Immediately);
                cmEventNotifier.PELMETRAEventOccurred += new PELMETRANotificationEventHandler(cmEventNotifier_PELMETRAEventOccurred);
                E2KGUIManager.Events.GUIEventOccurred += new E2KGUIEventHandler(Events_GUIEventOccurred);
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.errorProvider = new CALNETEC.Windows.Forms.Errors.PELMETRAErrorProvider(this.components);
            this.cmEventNotifier = new CALNETEC.Windows.Forms.PELMETRAEventNotificationController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // PELMETRADataControl
            // 
            this.Name = "PELMETRADataControl";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (CALNETECRunMode.Active)
            {
                E2KGUIManager.Events.GUIEventOccurred -= Events_GUIEventOccurred;
            }
            if (disposing && (components != null))
            {
                // The notifier lives in components, so no data-change notifications reach this
                // control after this point.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Changes raised while the child controls were filled before loading are discarded,
            // so a freshly loaded control starts as unchanged.
            if (CALNETECRunMode.Active)
            {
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
        /// Commands queued through the multi-purpose timer are executed here. Unknown commands fall
        /// through to the base class.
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
        /// Global GUI events may arrive from any thread. They are re-posted asynchronously to the
        /// UI thread, and ignored altogether while the GUI is closing. Exceptions from handlers are
        /// logged and swallowed.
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

        protected virtual void OnE2KGUIEventOccurred(E2KGUIEventArgs e)
        {
        }

        #endregion

        #region UI-Event Handling

        /// <summary>
        /// Only user-driven changes count, since notifications are ignored while UI events are
        /// suppressed (clear and read). Delayed mode restarts the timer on every change.
        /// </summary>
        private void cmEventNotifier_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
        {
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

        #region Data and Changed-State handling

        /// <summary>
        /// Any notification marks the data as changed. Validation runs right away only for
        /// notifications flagged as forcing validation.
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
        /// By default the data is valid when the listener holds no error.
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

        public void PELMETRASetDataChanged()
        {
            OnPELMETRADataChangedNotification(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ForcedNotification, String.Empty));
        }

        public void PELMETRASetDataChanged(string yOperationName)
        {
            OnPELMETRADataChangedNotification(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ForcedNotification, yOperationName));
        }

        public void PELMETRASetDataChanged(string yOperationName, params PELMETRANameObjectPair[] yNops)
        {
            PELMETRANotificationEventArgs args = new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ForcedNotification, yOperationName);
            foreach (PELMETRANameObjectPair nop in yNops)
            {
                args.HTXContext[nop.Name] = nop.Value;
            }
            OnPELMETRADataChangedNotification(args);
        }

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

        public void PELMETRAClearData()
        {
            if (this.IsDisposed || this.Disposing) return;

            if (base.InvokeRequired)
            {
                base.Invoke(new MethodInvoker(PELMETRAClearData));
                return;
            }

            // UI events are suppressed while the content is cleared, so programmatic changes do
            // not mark the data as changed. Read works the same way.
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

            OnPELMETRAWriteData();
        }

        public void PELMETRASaveData()
        {
            if (this.IsDisposed || this.Disposing) return;

            if (base.InvokeRequired)
            {
                base.Invoke(new MethodInvoker(PELMETRASaveData));
                return;
            }

            OnPELMETRASaveData();
        }

        /// <summary>
        /// Validates on the UI thread and raises PELMETRAContentValidated with the listener, even
        /// when the data is valid. A disposed control reports false.
        /// </summary>
        public bool PELMETRAValidateData()
        {
            if (this.IsDisposed || this.Disposing) return false;

            if (base.InvokeRequired)
            {
                return (bool)base.Invoke(new BoolGetterDelegate(PELMETRAValidateData));
            }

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
        /// Validates into a caller's listener without raising PELMETRAContentValidated.
        /// </summary>
        public bool PELMETRAValidateData(CheckErrorListener yListener)
        {
            return OnPELMETRAValidateData(yListener);
        }

        public void PELMETRASetErrorOrWarning(CheckErrorTyp yTyp, CheckErrorListener yListener, Control yControl, string yFormat, params string[] yParams)
        {
            if (yTyp == CheckErrorTyp.Error)
                PELMETRASetError(yListener, yControl, yFormat, yParams);
            else if (yTyp == CheckErrorTyp.Warning)
                PELMETRASetWarning(yListener, yControl, yFormat, yParams);
        }

        public void PELMETRASetError(CheckErrorListener yListener, Control yControl, string yFormat, params string[] yParams)
        {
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

        public void PELMETRAClearErrors()
        {
            errorProvider.Clear();
        }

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
    }
}
