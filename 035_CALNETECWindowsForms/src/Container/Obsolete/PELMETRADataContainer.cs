/*
 * Provides a base panel for data-editing containers: it tracks a dirty flag, a read-only flag and
 * validation behind a common set of entry points. Change notifications come from the
 * cmEventNotifier component. While _uiEvents is enabled, each one marks the data as changed, is
 * re-raised as PELMETRAEventOccurred and, for force-validation notifications, triggers validation.
 * Clear, read, write, save and validate calls are moved onto the UI thread and forward to
 * protected virtual hooks that subclasses override, with clear and read run inside a
 * _uiEvents.PushPopSection scope. Application-wide GUI events from E2KGUIManager are marshalled
 * with BeginInvoke to OnE2KGUIEventOccurred. Errors and warnings go both to a CheckErrorListener
 * and to errorProvider.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Debug = System.Diagnostics.Debug;

using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using Color = System.Drawing.Color;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC;
using CALNETEC.Windows.Forms.Errors;
using CALNETEC.Windows.Forms;


using CALNETEC.Windows.Forms.GUIEvents;


namespace CALNETEC.Windows.Forms.Container.Obsolete
{
    /// <summary>
    /// Subclasses fill in the On... hooks; the public PELMETRA... methods handle the thread,
    /// disposal and event plumbing around them.
    /// </summary>
    public class PELMETRADataContainer : PELMETRABorderedContainer, IE2KDataControl, IE2KEventNotifier, IE2KErrorProvider, IE2KGUIEventAwareControl, IReadOnlyControllable
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Shared by PELMETRASetError, PELMETRASetWarning, PELMETRAClearErrors and the
        /// IE2KErrorProvider member, so all of them mark the same controls.
        /// </summary>
        protected PELMETRAErrorProvider errorProvider;
        protected PELMETRAToolTip toolTip;
        /// <summary>
        /// Derived panels register their own child controls with this notifier, as the checked
        /// container does with its header.
        /// </summary>
        protected PELMETRAEventNotificationController cmEventNotifier;

        #region VarsAndEvents

        private object _eventKeyPELMETRAContentValidated = new object();
        [Category("PELMETRADataControl")]
        public event PELMETRAUserDataControlValidationEventHandler PELMETRAContentValidated
        {
            add { Events.AddHandler(_eventKeyPELMETRAContentValidated, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAContentValidated, value); }
        }

        protected bool IsHookedPELMETRAContentValidated()
        {
            return Events[_eventKeyPELMETRAContentValidated] != null;
        }

        private void RaisePELMETRAContentValidated(object ySender, PELMETRAUserDataControlValidationEventArgs yArgs)
        {
            if (Events[_eventKeyPELMETRAContentValidated] is PELMETRAUserDataControlValidationEventHandler h)
                h(ySender, yArgs);
        }

        private object _eventKeyPELMETRAReadOnlyChanged = new object();
        [Category("PELMETRADataControl")]
        public event EventHandler PELMETRAReadOnlyChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRAReadOnlyChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAReadOnlyChanged, value); }
        }

        protected bool IsHookedPELMETRAReadOnlyChanged()
        {
            return Events[_eventKeyPELMETRAReadOnlyChanged] != null;
        }

        private void RaisePELMETRAReadOnlyChanged(object ySender, EventArgs yArgs)
        {
            if (Events[_eventKeyPELMETRAReadOnlyChanged] is EventHandler h)
                h(ySender, yArgs);
        }

        private object _eventKeyPELMETRAEventOccurred = new object();
        public event PELMETRANotificationEventHandler PELMETRAEventOccurred
        {
            add { Events.AddHandler(_eventKeyPELMETRAEventOccurred, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAEventOccurred, value); }
        }

        protected bool IsHookedPELMETRAEventOccurred()
        {
            return Events[_eventKeyPELMETRAEventOccurred] != null;
        }

        private void RaisePELMETRAEventOccurred(object ySender, PELMETRANotificationEventArgs yArgs)
        {
            if (Events[_eventKeyPELMETRAEventOccurred] is PELMETRANotificationEventHandler h)
                h(ySender, yArgs);
        }
        #endregion

        #region Properties


        /// <summary>
        /// Set to true on every data-change notification and cleared only by
        /// PELMETRAResetDataChanged.
        /// </summary>
        private bool _isDataChanged = false;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDataChanged
        {
            get { return _isDataChanged; }
        }

        /// <summary>
        /// Subclasses override this to change the default that the designer compares ReadOnly
        /// against.
        /// </summary>
        protected virtual bool GetDefaultReadOnly()
        {
            return false;
        }

        private bool _readOnly = false;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                // The event fires on every assignment, even when the value is the same.
                _readOnly = value;
                OnPELMETRAReadOnlyChanged();
            }
        }

        /// <summary>
        /// Follows the WinForms designer's ShouldSerialize and Reset naming pattern, so ReadOnly is
        /// written to designer code only when it differs from GetDefaultReadOnly.
        /// </summary>
        private bool ShouldSerializeReadOnly()
        {
            return ReadOnly != GetDefaultReadOnly();
        }

        private void ResetReadOnly()
        {
            ReadOnly = GetDefaultReadOnly();
        }

        protected virtual void OnPELMETRAReadOnlyChanged()
        {
            RaisePELMETRAReadOnlyChanged(this, EventArgs.Empty);
        }


        #endregion

        #region IE2KErrorProvider Members

        /// <summary>
        /// Lets other code set an error text on any control through this panel's provider.
        /// </summary>
        void IE2KErrorProvider.PELMETRASetErrorText(Control yControl, string yErrorText)
        {
            this.errorProvider.SetError(yControl, yErrorText);
        }
        #endregion

        #region IE2KGUIEventAwareControl Members

        void IE2KGUIEventAwareControl.OnE2KGUIEventOccurred(E2KGUIEventArgs e)
        {
            this.InternRaiseOnE2KGUIEventOccurred(e);
        }

        /// <summary>
        /// Subscribed to E2KGUIManager.Events in the constructor, so it may be called from any
        /// thread.
        /// </summary>
        private void Events_GUIEventOccurred(E2KGUIEventArgs e)
        {
            InternRaiseOnE2KGUIEventOccurred(e);
        }

        private delegate void InternRaiseOnE2KGUIEventOccurredHandler(E2KGUIEventArgs e);
        /// <summary>
        /// Ignores events while the GUI is closing. Calls from other threads are queued with
        /// BeginInvoke, so the raising thread does not wait, and exceptions from the subclass hook
        /// are logged and do not propagate to the raiser.
        /// </summary>
        private void InternRaiseOnE2KGUIEventOccurred(E2KGUIEventArgs e)
        {
            if (E2KGUIManager.GUIIsClosing)
                return;
            if (this.InvokeRequired)
            {
                BeginInvoke(new InternRaiseOnE2KGUIEventOccurredHandler(InternRaiseOnE2KGUIEventOccurred), e);
                return;
            }
            try
            {
                OnE2KGUIEventOccurred(e);
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("PELMETRADataControl.OnE2KGUIEventOccurred\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
            }
        }

        protected virtual void OnE2KGUIEventOccurred(E2KGUIEventArgs e)
        {

        }
        #endregion

        #region IE2KDataControl Members

        /// <summary>
        /// Each overload feeds a ForcedNotification through the same path as notifier events: it
        /// marks the data as dirty, raises PELMETRAEventOccurred and validates if the args request
        /// it.
        /// </summary>
        public void PELMETRASetDataChanged()
        {
            OnPELMETRADataChangedNotification(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ForcedNotification, ""));
        }

        public void PELMETRASetDataChanged(string yOperationName)
        {
            OnPELMETRADataChangedNotification(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ForcedNotification, yOperationName));
        }

        public void PELMETRASetDataChanged(PELMETRANotificationEventArgs e)
        {
            OnPELMETRADataChangedNotification(e);
        }

        /// <summary>
        /// With yCallValidate true, the forced notification sets _isDataChanged back to true
        /// straight after the reset, so IsDataChanged ends up true.
        /// </summary>
        public void PELMETRAResetDataChanged(bool yCallValidate = false)
        {
            _isDataChanged = false;
            if (yCallValidate)
                OnPELMETRADataChangedNotification(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ForcedNotification, ""));
        }

        /// <summary>
        /// The disposal check comes first so that no Invoke is tried on a destroyed handle; a call
        /// from another thread blocks until the UI thread has run it.
        /// </summary>
        public void PELMETRAClearData()
        {
            if (this.IsDisposed || this.Disposing)
                return;

            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(PELMETRAClearData));
                return;
            }

            // Clearing runs inside the _uiEvents section opened here, which the notifier handler's
            // _uiEvents.Enabled check also consults.
            using (_uiEvents.PushPopSection())
            {
                OnPELMETRAClearData();
            }
        }

        public void PELMETRAReadData()
        {
            if (this.IsDisposed || this.Disposing)
                return;

            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(PELMETRAReadData));
                return;
            }

            using (_uiEvents.PushPopSection())
            {
                OnPELMETRAReadData();
            }
        }

        /// <summary>
        /// Unlike clear and read, writing and saving are not wrapped in a _uiEvents section.
        /// </summary>
        public void PELMETRAWriteData()
        {
            if (this.IsDisposed || this.Disposing)
                return;

            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(PELMETRAWriteData));
                return;
            }
            OnPELMETRAWriteData();
        }

        public void PELMETRASaveData()
        {
            if (this.IsDisposed || this.Disposing)
                return;

            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(PELMETRASaveData));
                return;
            }
            OnPELMETRASaveData();
        }

        /// <summary>
        /// Returns false on a disposed panel. Uses a fresh listener and raises PELMETRAContentValidated
        /// with it, while the listener overload neither raises the event nor is marshalled.
        /// </summary>
        public bool PELMETRAValidateData()
        {
            if (this.IsDisposed || this.Disposing)
                return false;

            // Invoke returns object, so the result of the UI-thread call is unboxed back to bool.
            if (this.InvokeRequired)
                return (bool)this.Invoke(new Common.Delegates.BoolGetterDelegate(PELMETRAValidateData));

            // A new listener per call keeps earlier results from piling up in the event args.
            CheckErrorListener _errors = new CheckErrorListener();
            bool iResult = OnPELMETRAValidateData(_errors);
            // Raised whether validation passed or not, so subscribers always receive the collected
            // errors and warnings.
            this.RaisePELMETRAContentValidated(this, new PELMETRAUserDataControlValidationEventArgs(_errors));
            return iResult;
        }

        public bool PELMETRAValidateData(CheckErrorListener yListener)
        {
            // The caller's listener collects the results across several controls; thread checks
            // and the event are left to the caller.
            return OnPELMETRAValidateData(yListener);
        }

        public void PELMETRASetErrorOrWarning(CheckErrorTyp yTyp, CheckErrorListener yListener, Control yControl, string yFormat, params string[] yParams)
        {
            // Only Error and Warning are dispatched; any other value of yTyp does nothing.
            switch (yTyp)
            {
                case CheckErrorTyp.Error:
                    this.PELMETRASetError(yListener, yControl, yFormat, yParams);
                    break;
                case CheckErrorTyp.Warning:
                    this.PELMETRASetWarning(yListener, yControl, yFormat, yParams);
                    break;
            }
        }

        public void PELMETRASetError(CheckErrorListener yListener, Control yControl, string yFormat, params string[] yParams)
        {
            // The string array binds to Format's params object array, so each element is one
            // argument. Example: "{0} missing" with "Name" gives "Name missing".
            string _errorText = string.Format(yFormat, yParams);
            yListener.AddError(_errorText);
            // The same text goes to the listener and to the icon beside yControl.
            errorProvider.SetError(yControl, _errorText);
        }

        public void PELMETRASetWarning(CheckErrorListener yListener, Control yControl, string yFormat, params string[] yParams)
        {
            string _warnungText = string.Format(yFormat, yParams);
            yListener.AddWarning(_warnungText);
            errorProvider.SetWarning(yControl, _warnungText);
        }

        public void PELMETRAClearErrors()
        {
            // Clears the provider's marks only; listeners already filled keep their entries.
            errorProvider.Clear();
        }
        #endregion

        #region Protected virtual CallBacks

        /// <summary>
        /// Event-Raiser - wird aufgerufen wenn sich in einem der internen Objekt-Instanzen etwas änder bzw. einen User-Event auslöst
        /// </summary>
        protected virtual void OnPELMETRADataChangedNotification(PELMETRANotificationEventArgs e)
        {
            // The flag is set before the event so that handlers already see IsDataChanged as true.
            this._isDataChanged = true;
            this.RaisePELMETRAEventOccurred(this, e);
            if (e.IsForceValidationEvent)
            {
                // Uses the parameterless overload, so the validation also raises
                // PELMETRAContentValidated.
                PELMETRAValidateData();
            }
        }
        protected virtual bool OnPELMETRAValidateData(CheckErrorListener yListener)
        {
            // The base result depends only on the listener's LastError, so an override that adds
            // errors to the listener before deferring here gets false.
            return yListener.LastError == null;
        }
        protected virtual void OnPELMETRAClearData()
        {

        }

        protected virtual void OnPELMETRAReadData()
        {
        }

        protected virtual void OnPELMETRAWriteData()
        {
        }

        protected virtual void OnPELMETRASaveData()
        {
        }
        #endregion

        #region Konstruktoren
        /// <summary>
        /// The notifier and GUI-event subscriptions are made only at runtime; the GUI-event source
        /// outlives this panel, which is why Dispose detaches it.
        /// </summary>
        public PELMETRADataContainer()
        {
            InitializeComponent();
            if (CALNETECRunMode.Active)
            {
                cmEventNotifier.SetParentForDebug(this, PELMETRANotificationStartFromType.Immediately);
                cmEventNotifier.PELMETRAEventOccurred += new PELMETRANotificationEventHandler(cmEventNotifier_PELMETRAEventOccurred);
                E2KGUIManager.Events.GUIEventOccurred += new E2KGUIEventHandler(Events_GUIEventOccurred);
            }
        }

        /// <summary>
        /// Creates the notifier, tool tip and error provider before any derived InitializeComponent
        /// runs, since derived panels use cmEventNotifier and errorProvider there.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmEventNotifier = new PELMETRAEventNotificationController(this.components);
            this.toolTip = new PELMETRAToolTip(this.components);
            this.errorProvider = new PELMETRAErrorProvider(this.components);
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // PELMETRADataContainer
            // 
            this.Name = "PELMETRADataContainer";
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Notifications arriving while _uiEvents is disabled are dropped, so they neither mark the
        /// data as dirty nor raise events.
        /// </summary>
        private void cmEventNotifier_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
        {
            if (_uiEvents.Enabled)
                OnPELMETRADataChangedNotification(e);
        }
        #endregion

        /// <summary>
        /// Both handlers are removed before the disposing check; a new delegate of the same method
        /// and target matches the one added, so removal works.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            E2KGUIManager.Events.GUIEventOccurred -= new E2KGUIEventHandler(Events_GUIEventOccurred);
            this.cmEventNotifier.PELMETRAEventOccurred -= new PELMETRANotificationEventHandler(cmEventNotifier_PELMETRAEventOccurred);
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
