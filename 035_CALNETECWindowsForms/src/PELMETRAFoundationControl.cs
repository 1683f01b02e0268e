/*
 * Base user control that adds several features: one reusable command timer, a read-only switch,
 * data-change notifications, tooltip forwarding, a lazily created drag-and-drop handler and an
 * anchoring helper. Its three events are kept in the control's Events list under private key
 * objects, and each event has an IsHooked check and a Raise helper called by an overridable On
 * method. PELMETRAStartMultiPurposeTimer stores the command, interval and name/object pairs in the
 * timer's Tag. Each tick stops the timer, raises PELMETRAMultiPurposeTimerElapsed and, when
 * AutoReset is set, starts it again with the same values. Data-change notifications are raised
 * only while _uiEvents is enabled, unless they are forced.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ToolTips;
using CALNETEC.Windows.Forms.DragDrop;
using CALNETEC.Windows.Forms.Splitters;
using System.Collections.Generic;
using System.Windows.Forms.Layout;
using System.Drawing;

namespace CALNETEC.Windows.Forms
{
    public partial class PELMETRAFoundationControl : PELMETRAFoundationControlBase, IReadOnlyControllable, IE2KDragDropHandler, IE2KEventNotifier, IE2KToolTipProvider
    {
        #region Members
        /// <summary>
        /// Matches the signature of PELMETRAStartMultiPurposeTimer so the call can be marshalled to
        /// the UI thread.
        /// </summary>
        private delegate void StartMultiPurposeTimerDelegate(String yCommand, int yIntervall, params PELMETRANameObjectPair[] yNOPs);

        /// <summary>
        /// Each instance creates its own key objects, so handlers added to one control are stored
        /// separately from another's.
        /// </summary>
        private object _eventKeyPELMETRAMultiPurposeTimerElapsed = new object();
        [Category("PELMETRAFoundationControl")]
        public event PELMETRATimerWithCommandEventHandler PELMETRAMultiPurposeTimerElapsed
        {
            add { Events.AddHandler(_eventKeyPELMETRAMultiPurposeTimerElapsed, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAMultiPurposeTimerElapsed, value); }
        }
        /// <summary>
        /// True only while at least one handler is attached.
        /// </summary>
        protected bool IsHookedPELMETRAMultiPurposeTimerElapsed()
        {
            return (Events[_eventKeyPELMETRAMultiPurposeTimerElapsed] != null);
        }
        private void RaisePELMETRAMultiPurposeTimerElapsed(Object ySender, PELMETRATimerWithCommandEventArgs yArgs)
        {
            // The cast yields null when no handler is attached, so raising with no listener does
            // nothing.
            PELMETRATimerWithCommandEventHandler handler = Events[_eventKeyPELMETRAMultiPurposeTimerElapsed] as PELMETRATimerWithCommandEventHandler;
            if (handler != null)
                handler(ySender, yArgs);
        }

        private object _eventKeyPELMETRAReadOnlyChanged = new object();
        [Category("PELMETRAFoundationControl")]
        public event EventHandler PELMETRAReadOnlyChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRAReadOnlyChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAReadOnlyChanged, value); }
        }
        protected bool IsHookedPELMETRAReadOnlyChanged()
        {
            return (Events[_eventKeyPELMETRAReadOnlyChanged] != null);
        }
        private void RaisePELMETRAReadOnlyChanged(Object ySender, EventArgs yArgs)
        {
            EventHandler handler = Events[_eventKeyPELMETRAReadOnlyChanged] as EventHandler;
            if (handler != null)
                handler(ySender, yArgs);
        }

        private object _eventKeyPELMETRAEventOccurred = new object();
        public event PELMETRANotificationEventHandler PELMETRAEventOccurred
        {
            add { Events.AddHandler(_eventKeyPELMETRAEventOccurred, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAEventOccurred, value); }
        }
        protected bool IsHookedPELMETRAEventOccurred()
        {
            return (Events[_eventKeyPELMETRAEventOccurred] != null);
        }
        private void RaisePELMETRAEventOccurred(Object ySender, PELMETRANotificationEventArgs yArgs)
        {
            PELMETRANotificationEventHandler handler = Events[_eventKeyPELMETRAEventOccurred] as PELMETRANotificationEventHandler;
            if (handler != null)
                handler(ySender, yArgs);
        }

        /// <summary>
        /// Its Enabled value decides whether unforced data-change notifications are raised.
        /// </summary>
        protected StatusStack _uiEvents = new StatusStack();

        // this flag indicated wherter this control has been processed in the OnLoad event
        bool _onLoadPerformed = false;

        protected PELMETRAToolTip toolTip;

        void IE2KToolTipProvider.SetToolTipTextAndHeader(Control yControl, string yToolTipText, string yToolTipHeader)
        {
            // Forwards the interface call to this control's own PELMETRAToolTip.
            toolTip.SetToolTipTextAndHeader(yControl, yToolTipText, yToolTipHeader);
        }

        protected virtual void OnPELMETRANativeToolTipPopup(PopupEventArgs e)
        {
            // Writes only to the debug log; overrides can react to the popup.
            E2KGUIManager.DebugLog.AddIfActive("PELMETRABaseControls", "{0}: PELMETRAFoundationControl.OnPELMETRANativeToolTipPopup({1})", Name, e.ToString());
        }
        #endregion

        #region Fields
        private Timer timerMultiPurpose;
        bool _avaliable = true;
        string _initFontInfo = "";
        /// <summary>
        /// Static, so switching it affects every instance; OnFontChanged checks it only at run
        /// time.
        /// </summary>
        public static bool ServeBoldFontConsumer = true;

        #endregion

        #region Constructor / Destructor

        public PELMETRAFoundationControl()
        {
            InitializeComponent();
            // The text form of the construction font is kept so OnFontChanged can tell whether the
            // font later differs; the result only changes the log message.
            _initFontInfo = Font.ToString();
        }
        #endregion

        #region Events
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Set after base.OnLoad, so Load event handlers still see OnLoadPerformed as false.
            _onLoadPerformed = true;
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Override Font Changed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            // Change font if already visible and parent is BoldFontConsumer
            if (CALNETECRunMode.Active)
            {
                bool tChanged = (_initFontInfo != Font.ToString());
                E2KGUIManager.DebugLog.AddIfActive("PELMETRABaseControls", "{0}: {1} PELMETRAFoundationControl.OnFontChanged({2})", Name, (tChanged ? "Changed!" : ""), Font.ToString());
                // In the designer, font changes go only to the base handler.
                if (ServeBoldFontConsumer)
                {
                    PELMETRAControlHelpers.ServeBoldFontConsumer(this);
                }
            }
        }

        public void PELMETRAStartMultiPurposeTimer(String yCommand, int yIntervallMS, params PELMETRANameObjectPair[] yNOPs)
        {
            // Calls from other threads are re-sent through Invoke with the same arguments; yNOPs
            // goes in as one element, so the params array reaches the method unchanged.
            if (InvokeRequired)
            {
                Invoke(new StartMultiPurposeTimerDelegate(PELMETRAStartMultiPurposeTimer), new object[] { yCommand, yIntervallMS, yNOPs });
                return;
            }

            if (timerMultiPurpose == null)
            {
                // Created on first start and added to the base's _components; the Tick handler is
                // attached only here, so repeated starts never add handlers.
                timerMultiPurpose = new Timer(base._components);
                this.timerMultiPurpose.Tick += new EventHandler(this.timerMultiPurpose_Tick);
            }
            else
            {
                // One timer serves every command, so a new start replaces the pending one; for
                // example, starting "A" at 500 ms and "B" at 200 ms 100 ms later gives a single
                // tick, for "B", 200 ms after the second call.
                timerMultiPurpose.Stop();
            }
            timerMultiPurpose.Tag = new PELMETRATimerWithCommandEventArgs(yCommand, yIntervallMS, yNOPs);
            // The Windows Forms Timer rejects intervals below 1, so a zero or negative
            // yIntervallMS throws here.
            timerMultiPurpose.Interval = yIntervallMS;
            timerMultiPurpose.Start();
        }

        private void timerMultiPurpose_Tick(Object sender, EventArgs e)
        {
            OnMultiPurposeTick();
        }

        private void OnMultiPurposeTick()
        {
            if (InvokeRequired)
            {
                // A tick handler that is not on the UI thread re-enters itself there before
                // touching the timer.
                Invoke(new MethodInvoker(OnMultiPurposeTick));
                return;
            }

            // Stopping first makes each start yield one tick unless the code below restarts it.
            this.timerMultiPurpose.Stop();
            // The arguments come from the Tag stored by the most recent start.
            PELMETRATimerWithCommandEventArgs e = timerMultiPurpose.Tag as PELMETRATimerWithCommandEventArgs;
            OnPELMETRAMultiPurposeTimerElapsed(e);
            // A restart re-enters PELMETRAStartMultiPurposeTimer, which stores new event arguments,
            // so handlers should not keep the old instance across ticks.
            if (e.AutoReset)
            {
                // The restart goes through the start method, which stops the timer, stores new
                // arguments and starts it again with the same command and interval.
                PELMETRAStartMultiPurposeTimer(e.Command, e.IntervallMS, e.NOPs.ToArray());
            }
        }

        protected virtual void OnPELMETRAMultiPurposeTimerElapsed(PELMETRATimerWithCommandEventArgs e)
        {
            RaisePELMETRAMultiPurposeTimerElapsed(this, e);
        }

        public void PELMETRAStopMultiPurposeTimer()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRAStopMultiPurposeTimer));
                return;
            }

            // Before the first start there is no timer, so stopping does nothing.
            if (timerMultiPurpose != null)
                timerMultiPurpose.Stop();
        }

        protected virtual bool GetDefaultReadOnly()
        {
            return false;
        }

        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public virtual bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                // The event is raised on every assignment, even when the value does not change.
                _readOnly = value;
                OnPELMETRAReadOnlyChanged();
            }
        }
        bool _readOnly = false;

        private bool ShouldSerializeReadOnly()
        {
            // Compares against the virtual default, so subclasses with another default serialize
            // correctly.
            return (ReadOnly != GetDefaultReadOnly());
        }

        private void ResetReadOnly()
        {
            ReadOnly = GetDefaultReadOnly();
        }

        protected virtual void OnPELMETRAReadOnlyChanged()
        {
            RaisePELMETRAReadOnlyChanged(this, EventArgs.Empty);
        }
        /// <summary>
        /// Meldet eine Datenänderung, sofern die UI Events aktiv sind oder die Meldung erzwungen wird
        /// </summary>
        /// <param name="yNotification"></param>
        public void PELMETRADataChangedNotification(PELMETRANotificationEventType yNotification)
        {
            if (yNotification != PELMETRANotificationEventType.None)
            {
                // ForcedNotification passes even while UI events are disabled; None is never
                // raised.
                if (_uiEvents.Enabled || yNotification == PELMETRANotificationEventType.ForcedNotification)
                {
                    // The control itself is the source and the text is left empty.
                    OnPELMETRADataChangedNotification(new PELMETRANotificationEventArgs(this, yNotification, ""));
                }
            }
        }

        protected virtual void OnPELMETRADataChangedNotification(PELMETRANotificationEventArgs e)
        {
            RaisePELMETRAEventOccurred(this, e);
        }
        /// <summary>
        /// Parent Form als Typ T
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T ParentFormAs<T>() where T : PELMETRABaseForm
        {
            // Returns null when the control has no parent form or the form is not a T.
            return ParentForm as T;
        }
        /// <summary>
        /// Ersten Parent vom Typ T suchen
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T FindParent<T>()
        {
            return PELMETRAControlHelpers.FindParent<T>(this);
        }
        #endregion

        #region Drag & Drop
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public PELMETRADragDropHandler PELMETRADragDropHandler
        {
            get
            {
                if (dragDropHandler == null)
                {
                    // Created on first access inside this control's designer container.
                    dragDropHandler = new PELMETRADragDropHandler(components);
                }
                return this.dragDropHandler;
            }
        }

        private PELMETRADragDropHandler dragDropHandler;
        /// <summary>
        /// 
        /// </summary>
        /// <returns>Type Names</returns>
        public virtual IEnumerable<String> OnPELMETRADragDropSupportedTypeNames()
        {
            // Empty by default; subclasses return the type names they accept.
            return new String[] { };
        }
        #endregion

        #region AnchorMan
        /// <summary>
        /// Apply Colorset
        /// </summary>
        /// <param name="yCS"></param>
        public void PELMETRAApplyColorSet(PELMETRAPanelColorSet yCS)
        {
            // A null colour set throws NullReferenceException here.
            yCS.ApplyToControl(this);
        }
        /// <summary>
        /// Returns the padding to apply to a child. Parameters: element - position of the child (Top, Left...)
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public PELMETRAAnchorMan AnchorMan
        {
            // The instance is created once in InitializeComponent with the designer container.
            get { return anchorman; }
        }
        PELMETRAAnchorMan anchorman;
        #endregion

        #region IE2KWaitingControl Members

        /// <summary>
        /// Specifies wheter the control has already been loaded
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public bool OnLoadPerformed
        {
            get { return _onLoadPerformed; }
        }



        #endregion

        #region IE2KKonfigurierbares Element Members
        /// <summary>
        /// Gets a value indicating whether the object is Avaliable.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public bool Avaliable
        {
            get { return _avaliable; }
            set 
            { 
                _avaliable = value; 
                // base.Visible follows the flag, so setting Avaliable to false hides the control;
                // the flag is stored first.
                this.InvokeIfRequired(() => { return base.Visible = value; });
            }
        }
        #endregion
    }
}
