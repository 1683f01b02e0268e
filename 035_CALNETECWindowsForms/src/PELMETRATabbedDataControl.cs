/*
 * Hosts data-editing content in tab pages and runs a shared clear/read/write/validate cycle, which
 * subclasses fill in through the virtual On* methods. The public PELMETRA* entry points skip
 * disposed controls and move themselves onto the UI thread before calling those hooks. Data-change
 * notifications from cmEventNotifier and GUI events from E2KGUIManager are only wired up while
 * CALNETECRunMode.Active is true. Changes that reach the control raise PELMETRAEventOccurred and
 * can trigger validation, which raises ContentValidated. Size, parent and child-control changes
 * all end in the OnPELMETRAResizeStrip hook, some directly and some through a 100 ms timer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms
{
    public class PELMETRATabbedDataControl : TabControls.PELMETRATabPageControl, IE2KDataControl, IE2KEventNotifier,
      GUIEvents.IE2KGUIEventAwareControl, IReadOnlyControllable
    {

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Timer timerResize;
        protected System.Windows.Forms.ToolTip toolTip;
        protected PELMETRAEventNotificationController cmEventNotifier;

        /// <summary>
        /// Private key object under which ContentValidated handlers are stored in the inherited
        /// Events list; each instance has its own key, so handlers of different controls never mix.
        /// </summary>
        private object _eventKeyContentValidated = new object();

        [Category("PELMETRATabbedDataControl")]
        public event PELMETRAUserDataControlValidationEventHandler ContentValidated
        {
            add
            {
                Events.AddHandler(_eventKeyContentValidated, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyContentValidated, value);
            }
        }

        /// <summary>
        /// True when at least one ContentValidated handler is attached, letting subclasses skip
        /// work whose only purpose is to feed that event.
        /// </summary>
        protected bool IsHookedContentValidated()
        {
            return (Events[_eventKeyContentValidated] != null);
        }

        private void RaiseContentValidated(
          object ySender,
          PELMETRAUserDataControlValidationEventArgs yArgs)
        {
            // The stored delegate is read from the list at raise time, so handlers added or
            // removed earlier are reflected; with no handler the lookup yields null and nothing is
            // called.
            PELMETRAUserDataControlValidationEventHandler e2kr =
              Events[_eventKeyContentValidated] as
                PELMETRAUserDataControlValidationEventHandler;

            if (e2kr != null)
                e2kr(ySender, yArgs);
        }




        // ----------------------------------------------------------------------------
        // PELMETRA Events Defintion 
        // ----------------------------------------------------------------------------
        private object _eventKeyPELMETRAReadOnlyChanged = new object();

        [Category("PELMETRADataControl")]
        public event EventHandler PELMETRAReadOnlyChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRAReadOnlyChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAReadOnlyChanged, value); }
        }

        protected bool IsHookedPELMETRAReadOnlyChanged()
        {
            return (Events[_eventKeyPELMETRAReadOnlyChanged] != null);
        }

        private void RaisePELMETRAReadOnlyChanged(object ySender, EventArgs yArgs)
        {
            EventHandler e2kr = Events[_eventKeyPELMETRAReadOnlyChanged] as EventHandler;

            if (e2kr != null)
                e2kr(ySender, yArgs);
        }


        private object _eventKeyPELMETRAEventOccurred = new object();

        [Category("PELMETRATabbedDataControl")]
        public event PELMETRANotificationEventHandler PELMETRAEventOccurred
        {
            add { Events.AddHandler(_eventKeyPELMETRAEventOccurred, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAEventOccurred, value); }
        }

        protected bool IsHookedPELMETRAEventOccurred()
        {
            return (Events[_eventKeyPELMETRAEventOccurred] != null);
        }

        private void RaisePELMETRAEventOccurred(object ySender, PELMETRANotificationEventArgs yArgs)
        {
            PELMETRANotificationEventHandler e2kr =
              Events[_eventKeyPELMETRAEventOccurred] as PELMETRANotificationEventHandler;

            if (e2kr != null)
                e2kr(ySender, yArgs);
        }



        // ----------------------------------------------------------------------------
        public void SetTabPageVisibility(TabPage yTabPage, bool yVisible)
        {
            // Only the tab page's Name is passed on, so the page is identified by name, not by
            // reference.
            PELMETRASetTabPageVisible(yTabPage.Name, yVisible);
        }

        // ----------------------------------------------------------------------------
        // Restricts the number of Resize-Calls by Timer to avoid flackering
        // ----------------------------------------------------------------------------
        protected void StartResizeStrip()
        {
            // Marshals to the UI thread because the WinForms Timer must be created and started
            // there.
            if (InvokeRequired) { Invoke(new MethodInvoker(StartResizeStrip)); return; }

            // The timer is created lazily on first use and is not added to components, which is
            // why Dispose releases it separately.
            if (timerResize == null)
            {
                timerResize = new System.Windows.Forms.Timer();
                timerResize.Tick += new EventHandler(timerResize_Tick);
            }

            // Stopping before restarting makes the 100 ms count begin again on every call; for
            // example, three child controls added 30 ms apart cause a single tick 100 ms after the
            // last one, so OnPELMETRAResizeStrip runs once.
            timerResize.Stop();
            timerResize.Interval = 100;
            timerResize.Start();
        }

        // ----------------------------------------------------------------------------
        private void timerResize_Tick(object sender, EventArgs e)
        {
            // Stopped before the hook runs so one burst of calls yields exactly one resize pass.
            timerResize.Stop();
            OnPELMETRAResizeStrip();
        }

        // ----------------------------------------------------------------------------
        protected virtual void OnPELMETRAResizeStrip() { }

        // ----------------------------------------------------------------------------
        // Actions to do when data has been changed !
        // Used by cmEventNotifier.
        // ----------------------------------------------------------------------------
        protected virtual void OnPELMETRADataChangedNotification(PELMETRANotificationEventArgs e)
        {
            // Listeners are told about the change before any validation, so they see the change
            // even when validation is not forced.
            RaisePELMETRAEventOccurred(this, e);

            if (e.IsForceValidationEvent)
                PELMETRAValidateData();
        }

        // ----------------------------------------------------------------------------
        // Defines if this control meets all requirements to be saved !
        // ----------------------------------------------------------------------------
        protected virtual bool OnPELMETRAValidateData(CheckErrorListener yListener)
        {
            return (yListener.LastError == null);
        }
        // ----------------------------------------------------------------------------
        protected virtual void OnPELMETRAClearData() { }
        protected virtual void OnPELMETRAReadData() { }
        protected virtual void OnPELMETRAWriteData() { }

        // ----------------------------------------------------------------------------
        public void PELMETRASetDataChanged()
        {
            // All three overloads funnel into OnPELMETRADataChangedNotification; the parameterless
            // one passes an empty operation name.
            OnPELMETRADataChangedNotification(new PELMETRANotificationEventArgs(this, 
              PELMETRANotificationEventType.ForcedNotification, ""));
        }
        public void PELMETRASetDataChanged(string yOperationName)
        {
            OnPELMETRADataChangedNotification(new PELMETRANotificationEventArgs(this,
              PELMETRANotificationEventType.ForcedNotification, yOperationName));
        }
        public void PELMETRASetDataChanged(PELMETRANotificationEventArgs e)
        {
            OnPELMETRADataChangedNotification(e);
        }

        // ------------------------------------------------------------------
        // PELMETRA Methods
        // ------------------------------------------------------------------
        public void PELMETRAClearData()
        {
            // Calls that arrive during or after disposal are dropped instead of touching released
            // controls.
            if (IsDisposed || Disposing)
                return;

            if (InvokeRequired) 
              { Invoke(new MethodInvoker(PELMETRAClearData)); return; }

            // Clearing runs inside a PushPopSection so notifier events raised by the cleared
            // controls are ignored by cmEventNotifier_PELMETRAEventOccurred.
            using (_uiEvents.PushPopSection())
            {
              OnPELMETRAClearData(); 
            }
        }
        public void PELMETRAReadData()
        {
            if (IsDisposed || Disposing)
                return;

            if (InvokeRequired) 
              { Invoke(new MethodInvoker(PELMETRAReadData)); return; }

            using (_uiEvents.PushPopSection())
            {
                OnPELMETRAReadData(); 
            }
        }
        public void PELMETRAWriteData()
        {
            if (IsDisposed || Disposing)
                return;

            if (InvokeRequired) 
              { Invoke(new MethodInvoker(PELMETRAWriteData)); return; }

            // Unlike clearing and reading, writing is not wrapped in a PushPopSection here, so
            // notifier events raised while writing are not suppressed by this method.
            OnPELMETRAWriteData();
        }
        public bool PELMETRAValidateData()
        {
            if (IsDisposed || Disposing)
                return false;

            // The cross-thread call blocks until validation finishes on the UI thread and returns
            // its result unboxed.
            if (InvokeRequired)
            { return (bool)Invoke(new Common.Delegates.BoolGetterDelegate(PELMETRAValidateData)); }

            // A fresh listener per call means errors from earlier validations do not carry over
            // into this result.
            CheckErrorListener cl = new CheckErrorListener();
            bool b = OnPELMETRAValidateData(cl);

            // ----------
            RaiseContentValidated(this, new PELMETRAUserDataControlValidationEventArgs(cl));
            // ----------

            return b;

        }

        /// <summary>
        /// This overload calls the hook directly: it neither checks disposal nor marshals threads,
        /// and it raises no ContentValidated event, so errors accumulate in the caller's listener.
        /// </summary>
        public bool PELMETRAValidateData(CheckErrorListener yListener)
        {
            return OnPELMETRAValidateData(yListener);
        }

        public void PELMETRASetTextAndImage(TabPage yTabPage, string yText, string yImageKeyPath)
        {
            yTabPage.Text = yText;
            PELMETRASetImage(yTabPage, yImageKeyPath);
        }
        /// <summary>
        /// Only the empty string clears the image; any other key is looked up and added to
        /// imageList on first use.
        /// </summary>
        public void PELMETRASetImage(TabPage yTabPage, string yImageKeyPath)
        {
            // nothing in path
            if (yImageKeyPath == "")
            {
                yTabPage.ImageIndex = -1;
            }
            else
            {
                if (!imageList.Images.ContainsKey(yImageKeyPath))
                {
                    Image cm = ImageListStatifier.GetEnsuredImage(yImageKeyPath);
                    // If no image can be obtained for the key, nothing is added and IndexOfKey
                    // returns -1, which leaves the tab without an image.
                    if (cm != null)
                        imageList.Images.Add(yImageKeyPath, cm);
                }
                yTabPage.ImageIndex = imageList.Images.IndexOfKey(yImageKeyPath);
            }

            // The resize hook is called directly here rather than through the debounce timer.
            OnPELMETRAResizeStrip();
        }
        public void PELMETRAReArrangeToolStrip()
        {
            OnPELMETRAResizeStrip();
        }

        // ------------------------------------------------------------------
        // ReadOnly-Property
        // ------------------------------------------------------------------
        protected virtual bool GetDefaultReadOnly()
        {
            return false;
        }

        /// <summary>
        /// Backing field; stays false until ReadOnly is set, independent of what GetDefaultReadOnly
        /// returns.
        /// </summary>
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
                // The change notification fires on every assignment, including when the new value
                // equals the old one.
                _readOnly = value;
                OnPELMETRAReadOnlyChanged();
            }
        }
        /// <summary>
        /// ShouldSerializeReadOnly and ResetReadOnly follow the designer naming convention and
        /// compare against GetDefaultReadOnly, so a subclass changing that default also changes
        /// what counts as the reset value.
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

        // ------------------------------------------------------------------
        void GUIEvents.IE2KGUIEventAwareControl.OnE2KGUIEventOccurred(GUIEvents.E2KGUIEventArgs e)
        { InternRaiseOnE2KGUIEventOccurred(e); }

        /// <summary>
        /// Handler for the global E2KGUIManager event, subscribed in the constructor and removed in
        /// Dispose.
        /// </summary>
        private void Events_GUIEventOccurred(GUIEvents.E2KGUIEventArgs e)
        { InternRaiseOnE2KGUIEventOccurred(e); }

        private delegate void InternRaiseOnE2KGUIEventOccurredHandler(GUIEvents.E2KGUIEventArgs e);

        private void InternRaiseOnE2KGUIEventOccurred(GUIEvents.E2KGUIEventArgs e)
        {
            // Events are ignored once the GUI is closing; a marshalled call re-enters this method,
            // so the check runs again on the UI thread.
            if (E2KGUIManager.GUIIsClosing)
                return;

            if (InvokeRequired)
            {
                // BeginInvoke queues the call without waiting, so the raising thread continues
                // before the subclass handles the event.
                BeginInvoke(new InternRaiseOnE2KGUIEventOccurredHandler(
                  InternRaiseOnE2KGUIEventOccurred), new object[] { e });
                return;
            }

            try
            {
                OnE2KGUIEventOccurred(e);
            }
            catch (Exception ex)
            {
                // Exceptions from subclass handlers are logged and swallowed, so one failing
                // control does not break delivery of the event.
                Common.DebugLogE.WriteLine("PELMETRADataControl.OnE2KGUIEventOccurred\r\n{0}", new ExceptionInfo(ex));
            }
        }
        protected virtual void OnE2KGUIEventOccurred(GUIEvents.E2KGUIEventArgs e) { }
        public Form GetParentForm()
        {
            // Lookup of the hosting form is delegated to PELMETRABaseForm.
            return PELMETRABaseForm.PELMETRAGetParentForm(this);
        }


        /// <summary>
        /// Section counter: PushPopSection opens a scope for clearing and reading, and its Enabled
        /// flag decides whether notifier events are forwarded.
        /// </summary>
        protected StatusStack _uiEvents = new StatusStack();

        public PELMETRATabbedDataControl()
      : base()
        {
            InitializeComponent();

            // When the run mode is not active none of these subscriptions exist, so data-change
            // notifications and GUI events never reach this control.
            if (Common.CALNETECRunMode.Active)
            {
                // The notifier is attached to this control for immediate notification before its
                // event is hooked.
                cmEventNotifier.SetParentForDebug(this, PELMETRANotificationStartFromType.Immediately);

                cmEventNotifier.PELMETRAEventOccurred += new PELMETRANotificationEventHandler(cmEventNotifier_PELMETRAEventOccurred);

                E2KGUIManager.Events.GUIEventOccurred += new GUIEvents.E2KGUIEventHandler(Events_GUIEventOccurred);
            }

        }

        // ----------------------------------------------------------------------------------
        // Data changed via GUI
        // ----------------------------------------------------------------------------------
        private void cmEventNotifier_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
        {
            // Events arriving while _uiEvents is not enabled are dropped entirely, including any
            // validation they would have forced.
            if (_uiEvents.Enabled)
                OnPELMETRADataChangedNotification(e);
        }


        #region Windows Form Designer generated code
        // ------------------------------------------------------------------------------
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.cmEventNotifier = new CALNETEC.Windows.Forms.PELMETRAEventNotificationController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageList = this.imageList;
            // 
            // PELMETRATabbedDataControl
            // 
            this.Name = "PELMETRATabbedDataControl";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
        // ------------------------------------------------------------------------------
        #region major
        protected override void Dispose(bool disposing)
        {
            // Favor code speed over Designer stability !
            // Designer can/will go ape shit with events, causing exceptions @ design time
            // if GUIManager is still referenced ....
            E2KGUIManager.Events.GUIEventOccurred -= new GUIEvents.E2KGUIEventHandler(Events_GUIEventOccurred);

            // The resize timer is released whether or not disposing is true, and it is set to null
            // so any later check sees no timer.
            if (timerResize != null)
            {
                timerResize.Dispose();
                timerResize = null;
            }

            if (disposing)
            {
                if (components != null)
                {
                    // Disposing components also releases cmEventNotifier, toolTip and imageList,
                    // which were all created with this container.
                    components.Dispose();          // disconnect PELMETRAEventNotifier first !
                }
            }

            base.Dispose(disposing);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // Parent, handle, size and scale changes call the resize hook at once, while child
            // control additions and removals go through the debounced StartResizeStrip.
            if (Common.CALNETECRunMode.Active)
                OnPELMETRAResizeStrip();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (Common.CALNETECRunMode.Active)
                OnPELMETRAResizeStrip();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (Common.CALNETECRunMode.Active)
                OnPELMETRAResizeStrip();
        }
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            if (Common.CALNETECRunMode.Active)
                OnPELMETRAResizeStrip();
        }



        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Adding several tab pages in a row results in one delayed resize pass instead of one
            // pass per page.
            if (Common.CALNETECRunMode.Active)
              StartResizeStrip();
        }
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            if (Common.CALNETECRunMode.Active)
              StartResizeStrip();
        }

        #endregion
        // ------------------------------------------------------------------------------
        #endregion

    }
}
