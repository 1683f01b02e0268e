/*
 * Gives forms a base class that can build a form on its own STA thread and run it in a separate
 * message loop there. A factory method hands the type, constructor arguments or a creation
 * delegate to a private holder, starts the thread and blocks until the form exists. The thread
 * then waits until the form is shown or closed, and only then calls Application.Run. Two static
 * registries, both keyed by the form's instance GUID, track the holders and the open forms, and a
 * second map also keys the open forms by thread ID. The class also offers cross-thread closing
 * with cancellation, a counted busy cursor, an option to hide the close box, and window state
 * cached for other threads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms
{
    public class FormBase : PELMETRAFormBase
    {

        /// <summary>
        /// Signature a creation callback must match when it takes arguments; the holder calls it
        /// through DynamicInvoke with the stored argument array.
        /// </summary>
        [Serializable]
        public delegate FormBase CreateFormDelegate(object[] yParameters);

        [Serializable]
        public delegate FormBase SimpleCreateFormDelegate();

        /// <summary>
        /// Lets PerformClose re-enter itself through Control.Invoke on the form's own thread.
        /// </summary>
        private delegate void PerformCloseDelegate(CancelEventArgs yArgs);

        protected FontStatifier fontStyleStatifier;
        private System.ComponentModel.IContainer components;


        /// <summary>
        /// Number of seconds CreateFormInstance blocks while waiting for the worker thread to
        /// finish constructing the form; it can be changed at runtime.
        /// </summary>
        public static double TIMEOUT_WAIT_CONSTRUCTOR_COMPLETION_SECONDS = 100;


        #region Formlist for Threads
        /// <summary>
        /// Registry entry for one open form: it holds the form only through a WeakReference, so the
        /// static maps never keep a closed or unreachable form alive. It also keeps the GUID and
        /// thread ID so the entry can be found and logged after the form is gone.
        /// </summary>
        private class OpenFormHolder : IDisposable
        {
            private WeakReference _weakRef;
            private int _managedThreadID;
            private Guid _id = Guid.Empty;

            public OpenFormHolder(FormBase yForm, int yManagedThreadId)
            {
                _id = yForm._instanceID;
                _weakRef = new WeakReference(yForm);
                _managedThreadID = yManagedThreadId;
            }
            /// <summary>
            /// Returns null once the form has been collected or the holder has been disposed, so
            /// every caller below checks for null before use.
            /// </summary>
            public FormBase Form
            {
                get
                {
                    FormBase form = null;
                    try
                    {
                        if (_weakRef != null)
                        {
                            if (_weakRef.IsAlive)
                            {
                                form = _weakRef.Target as FormBase;
                            }
                        }
                    }
                    catch (Exception) { }
                    return form;
                }
            }
            private delegate void InternCloseFormDelegate(CancelEventArgs yArgs);
            /// <summary>
            /// Marshals the close to the thread that owns the form's handle when needed. Invoke
            /// blocks until PerformClose has run there, so any Cancel it writes into yArgs is
            /// visible to the caller on return.
            /// </summary>
            public void CloseForm(CancelEventArgs yArgs)
            {
                try
                {
                    if (this.Form != null)
                    {
                        if ((this.Form != null) && (!this.Form.IsDisposed) && this.Form.IsHandleCreated && this.Form.InvokeRequired)
                        {
                            this.Form.Invoke(new InternCloseFormDelegate(InternCloseForm), yArgs);
                        }
                        else
                        {
                            InternCloseForm(yArgs);
                        }
                    }
                }
                catch (Exception exc)
                {
                    DebugLog.WriteLine("Fehler beim Schließen von Form-Instanz {0}:\r\n{1}", _id, new ExceptionInfo(exc));
                }
            }
            /// <summary>
            /// Errors are only logged, so one failing form cannot stop CloseAllOpenForms from
            /// reaching the remaining forms.
            /// </summary>
            private void InternCloseForm(CancelEventArgs yArgs)
            {
                try
                {
                    if (this.Form != null)
                    {
                        this.Form.PerformClose(yArgs);
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.WriteLine("Interner Fehler beim Schließen von Form-Instanz {0}:\r\n{1}", _id, new ExceptionInfo(ex));
                }
            }

            /// <summary>
            /// A collected form counts as not visible, because the null-conditional yields null and
            /// null == true is false.
            /// </summary>
            public bool FormIsVisible => this.Form?.Visible == true;
            public Guid ID => _id;
            public int ManagedThreadID => _managedThreadID;

            /// <summary>
            /// Only drops the weak reference; after this call Form returns null and FormIsVisible
            /// returns false.
            /// </summary>
            public void Dispose()
            {
                _weakRef = null;
            }
        }

        /// <summary>
        /// Both maps are guarded by _syncRoot. The thread map keeps only the first form registered
        /// for each thread.
        /// </summary>
        private static HashtableEx<Guid, OpenFormHolder> _htexOpenFormHoldersByInstanceID = new HashtableEx<Guid, OpenFormHolder>();
        private static HashtableEx<int, OpenFormHolder> _htexOpenFormHoldersByManagedThreadID = new HashtableEx<int, OpenFormHolder>();

        internal static void RegisterOpenForm(FormBase yForm, int yManagedThreadID)
        {
            if (yForm == null) return;
            lock (_syncRoot)
            {
                OpenFormHolder holder = new OpenFormHolder(yForm, yManagedThreadID);
                // A second registration with the same instance GUID leaves the existing holder in
                // place.
                if (!_htexOpenFormHoldersByInstanceID.ContainsKey(yForm._instanceID)) _htexOpenFormHoldersByInstanceID[yForm._instanceID] = holder;
                // If the thread already has a form, the new holder goes only into the GUID map,
                // and FromThreadManagedID keeps returning the first form.
                if (!_htexOpenFormHoldersByManagedThreadID.ContainsKey(yManagedThreadID)) _htexOpenFormHoldersByManagedThreadID[holder.ManagedThreadID] = holder;
            }
        }
        internal static void UnRegisterOpenForm(FormBase yForm)
        {
            if (yForm == null) return;
            lock (_syncRoot)
            {
                if (_htexOpenFormHoldersByInstanceID.ContainsKey(yForm._instanceID))
                {
                    OpenFormHolder h = _htexOpenFormHoldersByInstanceID[yForm._instanceID];
                    _htexOpenFormHoldersByInstanceID.Remove(h.ID);
                    // The thread map entry is removed only when it points to this same holder, so
                    // unregistering a second form on the thread leaves the first form's entry
                    // alone.
                    if (_htexOpenFormHoldersByManagedThreadID[h.ManagedThreadID] == h) _htexOpenFormHoldersByManagedThreadID.Remove(h.ManagedThreadID);
                    h.Dispose();
                }
            }
        }
        /// <summary>
        /// Only a visible form counts as open; forms that are registered but hidden, not yet shown
        /// or already collected do not.
        /// </summary>
        public static bool IsAnyFormOpen()
        {
            lock (_syncRoot)
            {
                foreach (var h in _htexOpenFormHoldersByInstanceID)
                {
                    if (h.Value.FormIsVisible) return true;
                }
            }
            return false;
        }
        public static void CloseAllOpenForms(CancelEventArgs yArgs)
        {
            if (yArgs.Cancel) return;
            // The holders are copied while the lock is held and closed after it is released.
            // CloseForm can Invoke onto another thread, whose Closed handler calls
            // UnRegisterOpenForm and needs _syncRoot, so closing under the lock would deadlock.
            List<OpenFormHolder> listDerHolder = new List<OpenFormHolder>();
            lock (_syncRoot)
            {
                foreach (var h in _htexOpenFormHoldersByInstanceID) { listDerHolder.Add(h.Value); }
            }
            foreach (var h in listDerHolder)
            {
                h.CloseForm(yArgs);
                // Stops at the first form that cancels its closing, leaving any later forms in the
                // snapshot open, and the caller sees Cancel = true.
                if (yArgs.Cancel) return;
            }
        }

        /// <summary>
        /// Raised on the form's own thread just before its Application.Run; sender is the form that
        /// is about to become visible.
        /// </summary>
        public static event EventHandler BeforeShowForm;
        #endregion

        /// <summary>
        /// Pumps pending messages of the given window with DoEvents for at most 30 seconds, until a
        /// non-removing peek finds the queue empty. Returns whether anything was pending at the
        /// first check, not whether the queue was emptied in time.
        /// </summary>
        public static bool WaitForCompletionOfAnyMessagesInLoop(IWin32Window yForm)
        {
            bool anyMessageInQueue = false;
            if (IsAnyMessageInQueue(yForm))
            {
                DebugLogI.WriteLine("WaitForCompletionOfAnyMessagesInLoop: Es stehen noch Messages an, arbeite diese vorher ab!");
                anyMessageInQueue = true;
                double maxWaitSeconds = 30;
                DateTime dtmEnd = DateTime.Now.AddSeconds(maxWaitSeconds);
                while (DateTime.Now < dtmEnd)
                {
                    // First peek message before starting then DoEvents. Otherwise DoEvents immediately returns with 0 and possibly we will continue asynchronously.
                    try { Application.DoEvents(); } catch { }
                    int messageCode;
                    // The queue is checked again after each DoEvents, so a message source that
                    // keeps posting keeps the loop going until the 30-second limit.
                    if (!IsAnyMessageInQueue(yForm, out messageCode))
                    {
                        DebugLogI.WriteLine("WaitForCompletionOfAnyMessagesInLoop: Es stehen keine Messages mehr an, beende aktuelle MessageLoop!");
                        break;
                    }
                    else
                    {
                        DebugLogI.WriteLine("WaitForCompletionOfAnyMessagesInLoop: Es stehen noch immer Messages (Message={0}) an, arbeite diese vorher ab!", messageCode);
                    }
                }
                DebugLogI.WriteLine("WaitForCompletionOfAnyMessagesInLoop: Messageabarbeitung abgeschlossen.");
            }
            return anyMessageInQueue;
        }
        public static bool IsAnyMessageInQueue(IWin32Window yForm)
        {
            int messageCode;
            return IsAnyMessageInQueue(yForm, out messageCode);
        }
        /// <summary>
        /// Peeks without removing (NOREMOVE), filtered to this window's handle with a message range
        /// of 0 to 0, so any message type matches. yMessageCode stays -1 when the window is null or
        /// has no handle, or when the peek call throws.
        /// </summary>
        public static bool IsAnyMessageInQueue(IWin32Window yForm, out int yMessageCode)
        {
            yMessageCode = -1;
            if (yForm == null) return false;
            IntPtr handle = yForm.Handle;
            if (handle == IntPtr.Zero) return false;
            bool anyMessageInQueue = false;
            try
            {
                APIsStructs.MSG messageHold;
                messageHold = new APIsStructs.MSG();
                // First peek message before starting then DoEvents. Otherwise DoEvents immediately returns with 0 and possibly we will continue asynchronously.
                anyMessageInQueue = APIsUser32.PeekMessage(ref messageHold,
                                                           handle,
                                                           0,
                                                           0,
                                                           APIsEnums.PeekMessageFlags.NOREMOVE);
                // The code is read even when the peek found nothing, so it then comes from the
                // zero-initialised MSG.
                yMessageCode = messageHold.message;
                // A pending message with code 275 (WM_TIMER) or 280 is reported as an empty queue;
                // timer messages are reposted by the system, and the drain loop above would
                // otherwise never end.
                if (yMessageCode == WM_TIMER || yMessageCode == 280)
                { //  Timer würden auf ewig ignoriert.
                    anyMessageInQueue = false;
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("IsAnyMessageInQueue: Fehler:\r\n{0}", new ExceptionInfo(ex));
            }
            return anyMessageInQueue;
        }

        internal const int WM_TIMER = 275;

        /// <summary>
        /// Liefert die Form, die im App-Thread mit der angegebenen ManagedThreadID läuft.
        /// </summary>
        public static FormBase FromThreadManagedID(int yManagedThreadId)
        {
            // The lookup runs under the lock, and the liveness checks run after it, on the
            // holder's weak reference. A form that is collected, disposed or has no handle yields
            // null.
            OpenFormHolder h = null;
            lock (_syncRoot)
            {
                h = _htexOpenFormHoldersByManagedThreadID[yManagedThreadId];
            }
            if (h != null && h.Form != null && !h.Form.IsDisposed && h.Form.IsHandleCreated)
            {
                return h.Form;
            }
            return null;
        }



        /// <summary>
        /// Read by CreateParams; false makes the window class drop the close command.
        /// </summary>
        private bool _closeBox = true;

        #region Properties
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HandleExists
        {
            get { return _handleExists; }
        }
        /// <summary>
        /// True only while a window handle exists; derived forms can override this to change when
        /// InvokeIfHandleExists marshals.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShouldInvoke
        {
            get { return this.HandleExists; }
        }
        [DefaultValue(true)]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public virtual bool CloseBox
        {
            get { return _closeBox; }
            set { _closeBox = value; Invalidate(); }
        }

        /// <summary>
        /// True from the start of OnClosing until a closing is cancelled. While closing handlers
        /// run, it already reports false once one of them has set Cancel.
        /// </summary>
        public virtual bool FormIsClosingSoon
        {
            get
            {
                bool closingSoon = _closingSoon;
                try
                {
                    if (_currentClosingArgs != null && _currentClosingArgs.Cancel == true)
                    {
                        closingSoon = false;
                    }
                }
                catch
                {
                }
                return closingSoon;
            }
        }

        public static Font CALNETECDefaultFont
        {
            get { return _defaultFont; }
            set { _defaultFont = value; }
        }

        public static Font CALNETECDefaultScaledFont
        {
            get { return _defaultScaledFont; }
            set { _defaultScaledFont = value; }
        }

        /// <summary>
        /// Set by the worker thread once a form was created there through the factory methods; a
        /// form built with a plain constructor keeps it false.
        /// </summary>
        public bool RunningInAppThread
        {
            get { return _runningInAppThread; }
        }

        public EngineThread RunningInAppThreadThread
        {
            get
            {
                if (_runningInAppThread && _parHolder != null)
                {
                    return _parHolder.RunningThread;
                }
                return null;
            }
        }

        public int RunningInAppThreadThreadID
        {
            get
            {
                if (_runningInAppThread && _parHolder != null && _parHolder.RunningThread != null)
                {
                    return (_parHolder.RunningThread).ManagedThreadId;
                }
                return -1;
            }
        }
        /// <summary>
        /// Returns an empty string when the form is not running on its own thread.
        /// </summary>
        public string GetCurrentStackTrace()
        {
            EngineThread t = this.RunningInAppThreadThread;
            if (t != null)
            {
                return EngineThreadInfo.GetCurrentStacktrace(t);
            }
            return "";
        }

        /// <summary>
        /// Snapshot of window state that the form writes on its own thread in the handle and focus
        /// overrides, so other threads can read it without touching the control.
        /// </summary>
        public class PropertiesThreadSafe
        {
            private int _hwnd;
            private bool _containsFocus = false;
            public int HWnd
            {
                get { return _hwnd; }
                internal set { _hwnd = value; }
            }
            public bool ContainsFocus
            {
                get { return _containsFocus; }
                internal set { _containsFocus = value; }
            }
        }

        /// <summary>
        /// Written by OnHandleCreated, OnHandleDestroyed, OnEnter and OnLeave.
        /// </summary>
        private PropertiesThreadSafe _threadSafe = new PropertiesThreadSafe();
        public PropertiesThreadSafe ThreadSafe
        {
            get { return _threadSafe; }
        }

        /// <summary>
        /// Identity key in both static registries; it is fixed when the instance is built.
        /// </summary>
        internal Guid _instanceID = Guid.NewGuid();
        private bool _handleExists;
        /// <summary>
        /// Re-entry counter for SetVisibleCore: while it is above zero, visibility changes go
        /// directly to the base class instead of being redirected to the worker thread.
        /// </summary>
        internal int _dontOverrideShow = 0;
        private bool _runningInAppThread;
        #endregion
        public FormBase()
        {
            // The shared default font is applied before InitializeComponent, so the designer's
            // AutoScaleDimensions scaling starts from it.
            this.Font = CALNETECDefaultFont;
            InitializeComponent();
        }

        /// <summary>
        /// The holder is disposed in the finally block, so it is released, its Closed/Disposed
        /// handlers are unhooked and its registry entry is removed even when the base Dispose
        /// throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            try
            {
                base.Dispose(disposing);
            }
            finally
            {
                if (_parHolder != null)
                {
                    try
                    {
                        _parHolder.Dispose();
                    }
                    catch
                    {
                    }
                    _parHolder = null;
                }
            }
        }

        /// <summary>
        /// Blocks until the new thread has run the constructor or the timeout expires, and returns
        /// null if no FormBase came out of it. The form is not visible yet; Show or
        /// ShowInNewApplication starts its message loop.
        /// </summary>
        public static FormBase CreateFormForRunAsNewApplication(Type yType, params object[] yKonstruktorParameters)
        {
            FormBaseConstructorParHolder h = new FormBaseConstructorParHolder(yType, yKonstruktorParameters, null, null, null, null);
            if (h.CreateFormInstance())
            {
                return h.CreatedForm;
            }
            return null;
        }

        /// <summary>
        /// Passes no arguments, so GetBestConstructor can only pick a constructor without
        /// parameters.
        /// </summary>
        public static T CreateFormForRunAsNewApplication<T>() where T : FormBase, new()
        {
            return CreateFormForRunAsNewApplication(typeof(T)) as T;
        }
        public static T CreateFormForRunAsNewApplication<T>(object[] yKonstruktorParameters) where T : FormBase
        {
            FormBaseConstructorParHolder h = new FormBaseConstructorParHolder(typeof(T), yKonstruktorParameters, null, null, null, null);
            if (h.CreateFormInstance())
            {
                return h.CreatedForm as T;
            }
            return null;
        }

        /// <summary>
        /// The after-create callback runs on the new thread right after construction and before the
        /// caller is released; its exceptions are logged and do not stop creation.
        /// </summary>
        public static FormBase CreateFormForRunAsNewApplicationWithAfterCreateCallBack(Type yType, object[] yKonstruktorParameters, Delegate yAfterCreateCallBack, object[] yAfterCreateParameters)
        {
            FormBaseConstructorParHolder h = new FormBaseConstructorParHolder(yType, yKonstruktorParameters, yAfterCreateCallBack, yAfterCreateParameters, null, null);
            if (h.CreateFormInstance())
            {
                return h.CreatedForm;
            }
            return null;
        }

        #region CreateForm-Functions, DO NOT REPEAT adding functions through inheritance!!!
        /// <summary>
        /// The callback runs on the new thread, and its result counts only if it is a FormBase; any
        /// other result makes the method return null.
        /// </summary>
        public static FormBase CreateFormForRunAsNewApplicationWithCreateCallBack(Delegate yCreateFormCallBack, params object[] yCreateFormParameters)
        {
            FormBaseConstructorParHolder h = new FormBaseConstructorParHolder(null, null, null, null, yCreateFormCallBack, yCreateFormParameters);
            if (h.CreateFormInstance())
            {
                return h.CreatedForm;
            }
            return null;
        }

        public static FormBase CreateFormForRunAsNewApplicationWithCreateAndAfterCreateCallBack(Delegate yCreateFormCallBack, object[] yCreateFormParameters, Delegate yAfterCreateCallBack, object[] yAfterCreateParameters)
        {
            FormBaseConstructorParHolder h = new FormBaseConstructorParHolder(null, null, yAfterCreateCallBack, yAfterCreateParameters, yCreateFormCallBack, yCreateFormParameters);
            if (h.CreateFormInstance())
            {
                return h.CreatedForm;
            }
            return null;
        }

        public static FormBase CreateFormForRunAsNewApplicationWithCreateDelegate(CreateFormDelegate yCreateFormDelegate, params object[] yCreateFormParameters)
        {
            FormBaseConstructorParHolder h = new FormBaseConstructorParHolder(null, null, null, null, yCreateFormDelegate, yCreateFormParameters);
            if (h.CreateFormInstance())
            {
                return h.CreatedForm;
            }
            return null;
        }

        /// <summary>
        /// The holder replaces the null argument list with an empty array, which suits a delegate
        /// without parameters.
        /// </summary>
        public static FormBase CreateFormForRunAsNewApplicationWithSimpleCreateDelegate(SimpleCreateFormDelegate yCreateFormDelegate)
        {
            FormBaseConstructorParHolder h = new FormBaseConstructorParHolder(null, null, null, null, yCreateFormDelegate, null);
            if (h.CreateFormInstance())
            {
                return h.CreatedForm;
            }
            return null;
        }

        /// <summary>
        /// Show is called on the caller's thread, but SetVisibleCore turns it into a signal, so the
        /// form appears on its own thread.
        /// </summary>
        public static FormBase CreateAndShowFormForRunAsNewApplicationWithSimpleCreateDelegate(SimpleCreateFormDelegate yCreateFormDelegate)
        {
            FormBaseConstructorParHolder h = new FormBaseConstructorParHolder(null, null, null, null, yCreateFormDelegate, null);
            if (h.CreateFormInstance())
            {
                h.CreatedForm.Show();
                return h.CreatedForm;
            }
            return null;
        }

        /// <summary>
        /// Returns at once; creation and Show run on a separate thread started by asynchronous
        /// delegate invocation, and the caller gets no form or error back.
        /// </summary>
        public static void StartCreateFormForRunAsNewApplicationWithLambdaAndShow<T>(Func<T> yF) where T : FormBase
        {
            MethodInvoker worker = new MethodInvoker(() =>
            {
                CreateFormForRunAsNewApplicationWithLambdaAndShow(yF);
                return;
            });
            worker.BeginInvoke(null, null);
        }

        /// <summary>
        /// The type test also covers the null returned when creation fails, so Show is skipped in
        /// that case.
        /// </summary>
        public static T CreateFormForRunAsNewApplicationWithLambdaAndShow<T>(Func<T> yF) where T : FormBase
        {
            T form = CreateFormForRunAsNewApplicationWithLambda(yF);
            if (form is Form formAsForm)
            {
                formAsForm.Show();
            }
            return form;
        }

        public static T CreateFormForRunAsNewApplicationWithLambda<T>(Func<T> yF) where T : FormBase
        {
            FormBaseConstructorParHolder h = new FormBaseConstructorParHolder(null, null, null, null, yF, null);
            if (h.CreateFormInstance())
            {
                return h.CreatedForm as T;
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Looks the form up in the holder registry; this is false once the worker thread has
        /// finished, because the holder clears its thread reference then.
        /// </summary>
        public static bool FormHasRunningThread(FormBase yForm)
        {
            if (yForm == null) return false;
            Guid formInstanceID = yForm._instanceID;
            FormBaseConstructorParHolder h2 = null;
            lock (_htexParHoldersByInstanceID.SyncRoot)
            {
                if (formInstanceID != Guid.Empty)
                {
                    h2 = _htexParHoldersByInstanceID[formInstanceID];
                }
            }
            return h2 != null && h2.HasRunningThread;
        }

        /// <summary>
        /// Returns 0 for null, for an unknown form and for a form whose worker thread has already
        /// ended.
        /// </summary>
        public static int GetManagedThreadID(FormBase yForm)
        {
            if (yForm == null) return 0;
            Guid formInstanceID = yForm._instanceID;
            FormBaseConstructorParHolder h2 = null;
            lock (_htexParHoldersByInstanceID.SyncRoot)
            {
                if (formInstanceID != Guid.Empty)
                {
                    h2 = _htexParHoldersByInstanceID[formInstanceID];
                }
            }
            if (h2 != null)
            {
                return h2.ManagedThreadID;
            }
            return 0;
        }

        /// <summary>
        /// Shared default for every new FormBase. The setters replace the instance without
        /// disposing the old one.
        /// </summary>
        private static Font _defaultFont = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
        private static Font _defaultScaledFont = null;

        #region These classes are used to run the actual form inside it's own thread and bring it alive
        /// <summary>
        /// Carries one creation request from the calling thread to a new STA thread. It builds the
        /// form there, signals the caller through _mevFormCreated, then waits on
        /// _mevFormShouldRunApplication before running the message loop. It is registered under the
        /// form's GUID and disposes itself when the form closes or is disposed.
        /// </summary>
        private class FormBaseConstructorParHolder : IDisposable
        {
            private Type _formType;
            private object[] _parameters;
            private FormBase _createdForm;
            private EngineThread _threadRunApplication;
            private bool _formClosed;
            /// <summary>
            /// Set by the worker once creation has ended, whether it succeeded or failed;
            /// CreateFormInstance waits on it.
            /// </summary>
            ManualResetEvent _mevFormCreated = new ManualResetEvent(false);
            /// <summary>
            /// Set by Show or ShowInNewApplication to start the message loop, or by the close
            /// handler to let the waiting worker end without running it.
            /// </summary>
            ManualResetEvent _mevFormShouldRunApplication = new ManualResetEvent(false);
            private Delegate _afterCreateCallBack;
            private object[] _afterCreateCallBackParameters;
            private Delegate _createFormCallback;
            private object[] _createFormParameters;
            Guid _formInstanceID = Guid.Empty;
            string _threadName;
            /// <summary>
            /// Die Form kann jetzt in der ThreadRunApplication erstellt werden.
            /// </summary>
            public FormBaseConstructorParHolder(Type yFormtype, object[] yPars, Delegate yAfterCreateCallback, object[] yAfterCreateParameters, Delegate yCreateFormDelegate, object[] yCreateFormParameters)
            {
                _formType = yFormtype;
                _parameters = yPars;
                // Null argument arrays become empty arrays, so GetBestConstructor and
                // DynamicInvoke always get an array.
                if (_parameters == null) _parameters = new object[] { };
                _afterCreateCallBack = yAfterCreateCallback;
                _afterCreateCallBackParameters = yAfterCreateParameters;
                if (_afterCreateCallBackParameters == null) _afterCreateCallBackParameters = new object[] { };
                _createFormCallback = yCreateFormDelegate;
                _createFormParameters = yCreateFormParameters;
                if (_createFormParameters == null) _createFormParameters = new object[] { };
                this.RecalcThreadName();
            }
            /// <summary>
            /// The name is computed only in the constructor, before any form exists. A
            /// callback-based creation therefore names the thread "AppRun" plus this holder's class
            /// name, and a type-based one uses the form type's name.
            /// </summary>
            private void RecalcThreadName()
            {
                if (_formType == null)
                {
                    string name = this.GetType().Name;
                    if (_createdForm != null)
                    {
                        name = _createdForm.GetType().Name;
                    }
                    _threadName = string.Format("AppRun{0}", name);
                }
                else
                {
                    _threadName = string.Format("AppRun{0}", _formType.Name);
                }
            }
            /// <summary>
            /// Starts the worker and blocks for up to the timeout; the result depends only on
            /// whether _createdForm was set by then.
            /// </summary>
            public bool CreateFormInstance()
            {
                ThreadStart starter = new ThreadStart(WorkerMethodCreateInstanceAndRunForm);
                _threadRunApplication = new EngineThread(starter);
                _threadRunApplication.Name = _threadName;
                // STA apartment is required for a Windows Forms message loop and for OLE features
                // such as the clipboard and drag and drop.
                _threadRunApplication.SetApartmentState(ApartmentState.STA);
                // The new thread takes on the creating thread's priority.
                _threadRunApplication.Priority = Thread.CurrentThread.Priority;
                _threadRunApplication.Start();
                _mevFormCreated.WaitOne(TimeSpan.FromSeconds(TIMEOUT_WAIT_CONSTRUCTOR_COMPLETION_SECONDS), false);
                _mevFormCreated.Close();
                _mevFormCreated = null;
                if (_createdForm != null) return true;
                return false;
            }
            /// <summary>
            /// Exceptions are logged instead of thrown, so a Show call never fails when the event
            /// is already closed.
            /// </summary>
            public void SendSignalFormRunApplication()
            {
                try
                {
                    if (_mevFormShouldRunApplication != null)
                    {
                        _mevFormShouldRunApplication.Set();
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
                }
            }
            /// <summary>
            /// Scores each constructor whose parameter count equals the argument count by the
            /// fraction of arguments that fit, and picks the highest fraction. For ("a", null),
            /// ctor(string, int) scores 0.5 because null cannot go to a value type, while
            /// ctor(string, object) scores 1.0 and wins.
            /// </summary>
            private ConstructorInfo GetBestConstructor()
            {
                ConstructorInfo bestConstructor = null;
                List<Type> listOfParameterTypes = new List<Type>();
                // A null argument has no runtime type, so it is recorded as null and matched by
                // reference type only.
                foreach (var x in _parameters)
                {
                    if (x != null)
                    {
                        listOfParameterTypes.Add(x.GetType());
                    }
                    else
                    {
                        listOfParameterTypes.Add(null);
                    }
                }
                // Keyed by score, so when two constructors score the same, the one enumerated
                // later replaces the earlier one.
                var htConstructorsByImplementsProcent = new Dictionary<double, ConstructorInfo>();
                foreach (var c in _formType.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var constructorParInfo = c.GetParameters();
                    if (constructorParInfo.Length == listOfParameterTypes.Count)
                    {
                        var numberOfImplements = 0;
                        for (int i = 0; i < listOfParameterTypes.Count; i++)
                        {
                            var constructorPar = constructorParInfo[i];
                            var givenType = listOfParameterTypes[i];
                            if (givenType == null)
                            {
                                if (!constructorPar.ParameterType.IsValueType)
                                {
                                    numberOfImplements++;
                                }
                            }
                            else
                            {
                                // An exact type or a base class counts, but a parameter typed as
                                // an interface does not, because IsSubclassOf is false for
                                // interfaces.
                                if (constructorPar.ParameterType == givenType || givenType.IsSubclassOf(constructorPar.ParameterType))
                                {
                                    numberOfImplements++;
                                }
                            }

                        }
                        // With no arguments only a parameterless constructor passes the count
                        // check; its score 0/0 is NaN, the dictionary's only key, so it is still
                        // chosen.
                        var procentualImplements = 1.0 * numberOfImplements / constructorParInfo.Length;
                        htConstructorsByImplementsProcent[procentualImplements] = c;
                    }
                }
                var keys = new System.Collections.ArrayList(htConstructorsByImplementsProcent.Keys);
                // Sorted in ascending order, so the last key is the best score; that score does
                // not have to be 1.0.
                keys.Sort();
                if (keys.Count > 0)
                {
                    var rightKey = (double)keys[keys.Count - 1];
                    bestConstructor = htConstructorsByImplementsProcent[rightKey];
                }
                return bestConstructor;
            }
            /// <summary>
            /// Body of the worker thread. It constructs the form, registers it and signals the
            /// waiting caller. Then it blocks until a show or close request arrives and runs the
            /// message loop until the form exits. Finally it cleans up per-thread resources and the
            /// registry entry.
            /// </summary>
            private void WorkerMethodCreateInstanceAndRunForm()
            {
                Guid formInstanceID = Guid.Empty;
                ExceptionListener catchList = new ExceptionListener("WorkerMethodCreateInstanceAndRunForm");
                try
                {
                    SessionCallContext.Ensure();
                    try
                    {
                        // A creation callback takes precedence, and the form type and constructor
                        // arguments are then ignored.
                        if (_createFormCallback != null)
                        {
                            _createdForm = _createFormCallback.DynamicInvoke(_createFormParameters) as FormBase;
                        }
                        else
                        {
                            var formTypeBestConstructor = GetBestConstructor();
                            if (formTypeBestConstructor != null)
                            {
                                _formClosed = false;
                                var obj = formTypeBestConstructor.Invoke(_parameters);
                                if (obj is FormBase)
                                {
                                    _createdForm = (FormBase)obj;
                                }
                            }
                        }
                        if (_createdForm != null)
                        {
                            _formInstanceID = _createdForm._instanceID;
                            formInstanceID = _createdForm._instanceID;
                            // The holder is registered before the caller is released, so
                            // FormHasRunningThread and GetManagedThreadID already find it when the
                            // factory returns.
                            lock (_htexParHoldersByInstanceID.SyncRoot)
                            {
                                _htexParHoldersByInstanceID[_formInstanceID] = this;
                            }
                            _createdForm._runningInAppThread = true;
                            _createdForm._parHolder = this;
                            // Both events go to one handler, so the holder is released whether the
                            // form is closed or only disposed.
                            _createdForm.Closed += new EventHandler(_createdForm_ClosedOrDisposed);
                            _createdForm.Disposed += new EventHandler(_createdForm_ClosedOrDisposed);
                            FormBase.RegisterOpenForm(_createdForm, Thread.CurrentThread.ManagedThreadId);
                        }
                        if (_afterCreateCallBack != null)
                        {
                            try
                            {
                                _afterCreateCallBack.DynamicInvoke(_afterCreateCallBackParameters);
                            }
                            catch (Exception ex)
                            {
                                DebugLog.WriteLine("Fehler beim Aufruf des AfterCreateCallBack:\r\n{0}", new ExceptionInfo(ex));
                            }
                        }
                    }
                    finally
                    {
                        // Signalled in finally, so a constructor that throws releases the caller
                        // immediately instead of making it wait for the full timeout.
                        _mevFormCreated.Set();
                    }
                    if (_createdForm != null)
                    {
                        // Blocks without a timeout; only a show request or a close or dispose of
                        // the form releases the thread.
                        bool runappl = _mevFormShouldRunApplication.WaitOne();
                        // A form closed or disposed before it was shown sets _formClosed, and the
                        // thread then skips Application.Run and ends.
                        if (runappl && !_formClosed)
                        {
                            try
                            {
                                Application.EnableVisualStyles();
                                Application.DoEvents();
                            }
                            catch { };
                            // Never decremented, so from here on every SetVisibleCore call goes to
                            // the base class, including the one Application.Run makes for the main
                            // form.
                            _createdForm._dontOverrideShow++;
                            if (BeforeShowForm != null)
                            {
                                BeforeShowForm(_createdForm, EventArgs.Empty);
                            }
                            // Handles unhandled exceptions in this thread's message loop, which
                            // are logged so they do not bring up the default error dialog.
                            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                            Application.OleRequired();
                            // With the form as MainForm, Application.Run shows it and the loop
                            // ends when the form closes.
                            var ctx = new ApplicationContext();
                            ctx.MainForm = _createdForm;
                            ctx.ThreadExit += new EventHandler(ctx_ThreadExit);
                            Application.Run(ctx); // Jetzt wird die Form sichtbar gemacht.
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are recorded in catchList and not rethrown, so the thread always
                    // reaches the cleanup in finally.
                    catchList.AddExceptionInfo(new ExceptionInfo(ex));
                }
                finally
                {
                    try
                    {
                        CALNETEC.Windows.Forms.Tools.FontDisposer.CleanUpDisposerForCurrentThread();
                    }
                    catch { }
                    // Cleared so HasRunningThread and ManagedThreadID report no thread once the
                    // loop has ended.
                    _threadRunApplication = null;
                    if (_mevFormShouldRunApplication != null)
                    {
                        try
                        {
                            _mevFormShouldRunApplication.Close();
                        }
                        catch { }
                        _mevFormShouldRunApplication = null;
                    }
                    // Uses the local copy of the GUID, which survives even if the close handler
                    // has already disposed the holder and cleared its fields.
                    if (formInstanceID != Guid.Empty)
                    {
                        lock (_htexParHoldersByInstanceID.SyncRoot)
                        {
                            _htexParHoldersByInstanceID.Remove(formInstanceID);
                        }
                    }
                    catchList.DebugLogIfCatchedExceptions();
                }
            }
            /// <summary>
            /// Runs when the message loop ends and drains messages still queued for the main form
            /// for up to 30 seconds.
            /// </summary>
            void ctx_ThreadExit(object sender, EventArgs e)
            {
                ApplicationContext ctx = sender as ApplicationContext;
                if (ctx == null || ctx.MainForm == null) return;
                 FormBase.WaitForCompletionOfAnyMessagesInLoop(ctx.MainForm);
            }
            private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
            {
                DebugLog.WriteLine("Fehler in Erstellungs- / Running-Threads eines Forms:\r\n{0}", new ExceptionInfo(e.Exception));
            }
            /// <summary>
            /// Runs on the form's thread. It unregisters the form, lets a worker that is still
            /// waiting exit without a message loop, and disposes the holder, which unhooks both
            /// events so the second of Closed and Disposed does not arrive here.
            /// </summary>
            private void _createdForm_ClosedOrDisposed(object sender, EventArgs e)
            {
                try
                {
                    FormBase.UnRegisterOpenForm(_createdForm);
                    _formClosed = true;
                    if (_mevFormShouldRunApplication != null)
                    {
                        _mevFormShouldRunApplication.Set();
                    }
                    this.Dispose();
                }
                catch (Exception ex)
                {
                    DebugLog.WriteLine("FormBase._createdForm_Closed Error:\r\n{0}", new ExceptionInfo(ex));
                }
            }

            public FormBase CreatedForm
            {
                get { return _createdForm; }
            }
            public bool HasRunningThread
            {
                get { return _threadRunApplication != null; }
            }
            public EngineThread RunningThread
            {
                get { return _threadRunApplication; }
            }
            public int ManagedThreadID
            {
                get
                {
                    if (_threadRunApplication != null)
                    {
                        return _threadRunApplication.ManagedThreadId;
                    }
                    return 0;
                }
            }
            /// <summary>
            /// Closes both events, unhooks the form's handlers and removes the registry entry.
            /// Clearing _createdForm here also makes later CreatedForm reads return null.
            /// </summary>
            public void Dispose()
            {
                if (_mevFormCreated != null)
                {
                    try
                    {
                        _mevFormCreated.Close();
                    }
                    catch (Exception ex)
                    {
                        DebugLog.WriteLine("FormBaseConstructorParHolder, Fehler:\r\n{0}", new ExceptionInfo(ex));
                    }
                }
                if (_mevFormShouldRunApplication != null)
                {
                    try
                    {
                        _mevFormShouldRunApplication.Close();
                    }
                    catch (Exception ex)
                    {
                        DebugLog.WriteLine("FormBaseConstructorParHolder, Fehler beim Schließen _mevFormShouldRunApplication:\r\n{0}", new ExceptionInfo(ex));
                    }
                }
                _parameters = null;
                _threadRunApplication = null;
                _formType = null;
                if (_createdForm != null)
                {
                    try
                    {
                        _createdForm.Closed -= new EventHandler(_createdForm_ClosedOrDisposed);
                        _createdForm.Disposed -= new EventHandler(_createdForm_ClosedOrDisposed);
                    }
                    catch (Exception ex)
                    {
                        DebugLog.WriteLine("FormBaseConstructorParHolder, Fehler beim Runterhängen:\r\n{0}", new ExceptionInfo(ex));
                    }
                }
                if (_formInstanceID != Guid.Empty)
                {
                    lock (_htexParHoldersByInstanceID.SyncRoot)
                    {
                        _htexParHoldersByInstanceID.Remove(_formInstanceID);
                    }
                }
                _createdForm = null;
            }
        }
        /// <summary>
        /// Guards the two open-form maps; the holder registry uses its own SyncRoot instead.
        /// </summary>
        private static object _syncRoot = new object();
        private static HashtableEx<Guid, FormBaseConstructorParHolder> _htexParHoldersByInstanceID = new HashtableEx<Guid, FormBaseConstructorParHolder>();
        #endregion
        #region For PushPopBusyCursorSection-Routines

        /// <summary>
        /// Nested calls are counted, so the wait cursor stays on until every push has a matching
        /// pop. Calls from other threads are marshalled to the form's thread first.
        /// </summary>
        private void PushBusyCursor()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(PushBusyCursor));
                    return;
                }
                _busyCursorCount++;
                Application.UseWaitCursor = true;
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                }
                catch { }
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                }
                catch { }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
            }
        }
        /// <summary>
        /// Extra pops beyond zero are ignored, so the count never goes negative. The default cursor
        /// comes back only when the count reaches zero again.
        /// </summary>
        private void PopBusyCursor()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(PopBusyCursor));
                    return;
                }
                if (_busyCursorCount > 0)
                {
                    _busyCursorCount--;
                    if (_busyCursorCount <= 0)
                    {
                        Application.UseWaitCursor = false;
                        try
                        {
                            this.Cursor = Cursors.Default;
                        }
                        catch { }
                        try
                        {
                            Cursor.Current = Cursors.Default;
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
            }
        }
        /// <summary>
        /// Pushes on construction and pops exactly once: _parent is cleared before the pop, so a
        /// second Dispose or the finalizer does nothing more.
        /// </summary>
        private class MyOwnBusyPushPopper : IDisposable
        {
            FormBase _parent;
            public MyOwnBusyPushPopper(FormBase yParent)
            {
                _parent = yParent;
                _parent.PushBusyCursor();
            }
            /// <summary>
            /// Pops the cursor even if a caller forgot Dispose, though only later, when the
            /// finalizer runs.
            /// </summary>
            ~MyOwnBusyPushPopper()
            {
                this.Dispose(false);
            }
            protected virtual void Dispose(bool yInDispose)
            {
                if (_parent != null)
                {
                    FormBase f = _parent;
                    _parent = null;
                    f.PopBusyCursor();
                }
                _parent = null;
            }
            public void Dispose()
            {
                this.Dispose(true);
            }
        }
        /// <summary>
        /// Meant for a using block: the wait cursor is shown until the returned object is disposed.
        /// </summary>
        public IDisposable PushPopBusyCursorSection()
        {
            return new MyOwnBusyPushPopper(this);
        }
        #endregion
        private FormBaseConstructorParHolder _parHolder;
        private int _busyCursorCount;
        private bool _closingSoon;
        private CancelEventArgs _currentClosingArgs;
        private CancelEventArgs _lastCloseEventArgs;
        /// <summary>
        /// Keeps the arguments in _lastCloseEventArgs so PerformClose can read the handlers' final
        /// Cancel decision after Close returns.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            _closingSoon = true;
            _currentClosingArgs = e;
            _lastCloseEventArgs = e;
            try
            {
                base.OnClosing(e);
            }
            finally
            {
                // The closing-soon flag is reset only when a handler cancelled the closing;
                // otherwise it stays true while the form goes away.
                if (e.Cancel) { _closingSoon = false; }
                _currentClosingArgs = null;
            }
        }
        /// <summary>
        /// Does nothing if the request is already cancelled; otherwise it closes the form on its
        /// own thread and copies Cancel back into yArgs. The copy lets CloseAllOpenForms stop at a
        /// form that refused to close. Exceptions are swallowed.
        /// </summary>
        public void PerformClose(CancelEventArgs yArgs)
        {
            try
            {
                if (yArgs.Cancel) return;
                if (this.InvokeRequired)
                {
                    this.Invoke(new PerformCloseDelegate(PerformClose), yArgs);
                    return;
                }
                // Cleared first so a value left over from an earlier closing cannot be taken as
                // this call's result; if Close raises no closing event, yArgs stays as it was.
                _lastCloseEventArgs = null;
                Close();
                if (_lastCloseEventArgs != null)
                {
                    yArgs.Cancel = _lastCloseEventArgs.Cancel;
                }
            }
            catch
            {
            }
        }
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            _handleExists = true;
            // The handle is stored as an int so other threads can read it through ThreadSafe
            // without touching the control.
            _threadSafe.HWnd = this.Handle.ToInt32();
        }
        protected override void OnHandleDestroyed(EventArgs e)
        {
            _handleExists = false;
            _threadSafe.HWnd = 0;
            _threadSafe.ContainsFocus = false;
            base.OnHandleDestroyed(e);
        }
        #region INVOKER & Co.
        /// <summary>
        /// With a handle, Invoke marshals to the form's thread, blocks and passes on exceptions.
        /// Without one, the delegate runs on the current thread and any exception turns into a null
        /// result.
        /// </summary>
        public object InvokeIfHandleExists(Delegate yDelegate, object[] yParameters)
        {
            if (this.ShouldInvoke)
            {
                return Invoke(yDelegate, yParameters);
            }
            try
            {
                return yDelegate.DynamicInvoke(yParameters);
            }
            catch
            {
                return null;
            }
        }
        public object InvokeIfHandleExists(Delegate yDelegate)
        {
            return InvokeIfHandleExists(yDelegate, new object[] { });
        }
        #endregion
        /// <summary>
        /// Starts the message loop of a form created through the factory methods; for any other
        /// form it does nothing.
        /// </summary>
        public void ShowInNewApplication()
        {
            if (_parHolder == null) return;
            _parHolder.SendSignalFormRunApplication();
        }
        protected override void OnEnter(EventArgs e)
        {
            _threadSafe.ContainsFocus = this.ContainsFocus;
            base.OnEnter(e);
        }
        protected override void OnLeave(EventArgs e)
        {
            _threadSafe.ContainsFocus = false;
            base.OnLeave(e);
        }
        /// <summary>
        /// Without a close box the class style becomes exactly CS_DBLCLKS | CS_NOCLOSE: the base
        /// style bits are replaced, not combined, and only double-click messages are kept.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                if (!_closeBox)
                {
                    const int CS_NOCLOSE = 0x0200;
                    const int CS_DBLCLKS = 0x0008;
                    CreateParams param = base.CreateParams;
                    param.ClassStyle = CS_DBLCLKS | CS_NOCLOSE;
                    return param;
                }
                return base.CreateParams;
            }
        }
        /// <summary>
        /// Showing a form that has a holder does not make it visible on the calling thread. It only
        /// signals the worker, which then shows it through Application.Run. Hiding, and forms
        /// without a holder, go to the base class.
        /// </summary>
        protected override void SetVisibleCore(bool yValue)
        {
            // Re-entrant calls and all calls after the worker's own increment skip the redirect.
            if (_dontOverrideShow > 0)
            {
                base.SetVisibleCore(yValue);
                return;
            }
            _dontOverrideShow++;
            try
            {
                if (yValue)
                {
                    if (_parHolder != null)
                    {
                        _parHolder.SendSignalFormRunApplication();
                        return;
                    }
                    else
                    {
                        base.SetVisibleCore(yValue);
                        return;
                    }
                }
                else
                {
                    base.SetVisibleCore(yValue);
                }
            }
            finally
            {
                // Undoes only this method's increment, and the check keeps the counter from going
                // below zero.
                if (_dontOverrideShow > 0)
                {
                    _dontOverrideShow--;
                }
            }
        }
        /// <summary>
        /// Designer-style setup: the FontStatifier is owned by components and is disposed with it
        /// in Dispose(true), and AutoScaleDimensions expresses the design-time size for 96 DPI.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.fontStyleStatifier = new CALNETEC.Windows.Forms.FontStatifier(this.components);
            this.SuspendLayout();
            // 
            // FormBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = "FormBase";
            this.ResumeLayout(false);
        }
    }
}
