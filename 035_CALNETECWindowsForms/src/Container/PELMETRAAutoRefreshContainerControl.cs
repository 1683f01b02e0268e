/*
 * A bordered container with a header strip holding a caption, last-refresh time, interval, a
 * running indicator and a config drop-down, which refreshes its child controls on demand or on a
 * timer. Setting TimerActive at run time starts or stops the base class's multi-purpose timer
 * under the "REFRESH" command. Each elapsed tick toggles the running image, runs
 * OnPELMETRAAutoRefreshControls, and tells the timer whether to repeat and at which interval. A
 * refresh pass stamps LastRefresh, updates the header labels according to the ControlStyle flags,
 * and asks each non-header child that implements IE2KAutoRefreshControl to refresh itself. Such
 * children are handed this container as their parent when they are added.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.UIEditors;

namespace CALNETEC.Windows.Forms.Container
{
    /// <summary>
    /// Makes PerformAutoRefresh the event the designer wires on double-click.
    /// </summary>
    [DefaultEvent("PerformAutoRefresh")]
    public class PELMETRAAutoRefreshContainerControl : PELMETRABorderedControl
    {
        #region Constructor/Destructor

        public PELMETRAAutoRefreshContainerControl()
        {
            InitializeComponent();

            // Images and click handlers are wired only when CALNETECRunMode.Active is true, so in
            // the designer the header keeps its InitializeComponent defaults.
            if (CALNETECRunMode.Active == true)
            {
                lblddConfig.PELMETRASetImage(PELMETRAImageNames.VIEW.RefreshSmall);

                lblCaption.Click += lblCaption_Click;
                lblddConfig.Click += lblddConfig_Click;
                lblddConfig.PELMETRAGetDropDownForm += lblddConfig_PELMETRAGetDropDownForm;

                // Uses the style as it stands during construction; later ControlStyle assignments
                // re-evaluate visibility through XShowControlStyle.
                lblLastRefresh.Visible = _controlStyle.HasFlag(E2KARCStyle.ShowLastRefresh);
            }
        }

        private void lblddConfig_PELMETRAGetDropDownForm(object sender, PELMETRAPopupFormEventArgs e)
        {
            // Builds a new config popup bound to this container on every drop-down request, and
            // sets Handled to report that a form was supplied.
            e.PopupForm = new PELMETRAAutoRefreshConfigPopupForm(this);
            e.Handled = true;
        }

        private void lblddConfig_Click(object sender, EventArgs e)
        {
            // A click refreshes immediately, before RefreshClick subscribers are notified, so they
            // already see the new LastRefresh.
            OnPELMETRAAutoRefreshControls();

            RaiseRefreshClick(this, e);
        }

        private void lblCaption_Click(object sender, EventArgs e)
        {
            // Re-raised with this container as sender and empty args rather than the label's.
            RaiseCaptionClick(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            // The header is sent to the back after every add so that WinForms, which docks from
            // the back of the z-order first, keeps it as the top strip while later children fill
            // the remaining space.
            base.OnControlAdded(e);

            // Guards against controls added before InitializeComponent has created panelHeader.
            if (panelHeader != null)
            {
                panelHeader.SendToBack();
            }

            if (e.Control is IE2KAutoRefreshControl newControl)
            {
                newControl.HandleAssignParent(this);
            }
        }

        #endregion Constructor/Destructor


        #region Events hook and raise

        /// <summary>
        /// Each event is stored in the component's Events list under its own private key object,
        /// and only the key's identity matters.
        /// </summary>
        private object _eventKeyRefreshClick = new object();

        [Category("PELMETRAAutoRefreshContainerControl")]
        public event EventHandler RefreshClick
        {
            add
            {
                Events.AddHandler(_eventKeyRefreshClick, value);
            }

            remove
            {
                Events.RemoveHandler(_eventKeyRefreshClick, value);
            }
        }

        /// <summary>
        /// True while at least one handler is registered under the key.
        /// </summary>
        protected bool IsHookedRefreshClick()
        {
            return Events[_eventKeyRefreshClick] != null;
        }

        // This method will raise the event to the delegate
        private void RaiseRefreshClick(object ySender, EventArgs yArgs)
        {
            // Check if there are any Subscribers
            if (Events[_eventKeyRefreshClick] is EventHandler handler)
            {
                // Call the Event
                handler(ySender, yArgs);
            }
        }

        private object _eventKeyCaptionClick = new object();

        [Category("PELMETRAAutoRefreshContainerControl")]
        public event EventHandler CaptionClick
        {
            add
            {
                Events.AddHandler(_eventKeyCaptionClick, value);
            }

            remove
            {
                Events.RemoveHandler(_eventKeyCaptionClick, value);
            }
        }

        protected bool IsHookedCaptionClick()
        {
            return Events[_eventKeyCaptionClick] != null;
        }

        // This method will raise the event to the delegate
        private void RaiseCaptionClick(object ySender, EventArgs yArgs)
        {
            // Check if there are any Subscribers
            if (Events[_eventKeyCaptionClick] is EventHandler handler)
            {
                // Call the Event
                handler(ySender, yArgs);
            }
        }

        private object _eventKeyPerformAutoRefresh = new object();

        [Category("PELMETRAAutoRefreshContainerControl")]
        public event ControlEventHandler PerformAutoRefresh
        {
            add
            {
                Events.AddHandler(_eventKeyPerformAutoRefresh, value);
            }

            remove
            {
                Events.RemoveHandler(_eventKeyPerformAutoRefresh, value);
            }
        }

        protected bool IsHookedPerformAutoRefresh()
        {
            return Events[_eventKeyPerformAutoRefresh] != null;
        }

        // This method will raise the event to the delegate
        private void RaisePerformAutoRefresh(object ySender, ControlEventArgs yArgs)
        {
            // Check if there are any Subscribers
            if (Events[_eventKeyRefreshClick] is EventHandler handler)
            {
                // Call the Event
                handler(ySender, yArgs);
            }
        }

        #endregion Events hook and raise


        #region Public Props

        /// <summary>
        /// Flag set choosing which header extras (last refresh time, interval) may be shown.
        /// </summary>
        private E2KARCStyle _controlStyle = E2KARCStyle.Plain;
        [
        Category("PELMETRAAutoRefreshControl"),
        DefaultValue(E2KARCStyle.Plain),
        Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(UITypeEditor))
        ]
        public E2KARCStyle ControlStyle
        {
            get => _controlStyle;
            set
            {
                _controlStyle = value;
                XShowControlStyle();
            }
        }

        private void XShowControlStyle()
        {
            // The last-refresh label needs at least one refresh, with MinValue meaning none yet,
            // plus the flag. The interval label needs an active timer plus the flag, and its text
            // is rewritten each time, e.g. 1000 gives "1000 ms".
            lblLastRefresh.Visible = _lastRefresh != DateTime.MinValue && _controlStyle.HasFlag(E2KARCStyle.ShowLastRefresh);

            lblInterval.Visible = TimerActive == true && _controlStyle.HasFlag(E2KARCStyle.ShowInterval);
            lblInterval.PELMETRASetTextAndImage($"{_intervallMS} ms", PELMETRAImageNames.COMMON.Time);
        }

        /// <summary>
        /// Stays DateTime.MinValue until the first refresh pass.
        /// </summary>
        private DateTime _lastRefresh = DateTime.MinValue;
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public DateTime LastRefresh => _lastRefresh;

        /// <summary>
        /// _timerActive is the requested state and _isRunning whether the timer was actually
        /// started. Repeated true assignments therefore do not restart the timer, and false while
        /// not running does nothing.
        /// </summary>
        private bool _timerActive = false;
        private bool _isRunning = false;
        [
        Category("PELMETRAAutoRefreshControl"),
        DefaultValue(false)
        ]
        public bool TimerActive
        {
            get => _timerActive;
            set
            {
                _timerActive = value;

                // Outside run mode only the flag is stored and no timer starts.
                if (CALNETECRunMode.Active == true)
                {
                    if (_timerActive == true)
                    {
                        if (_isRunning == false)
                        {
                            this.lblddConfig.PELMETRASetImage(PELMETRAImageNames.VIEW.RefreshTimer);
                            this.lblRunning.PELMETRASetImage(PELMETRAImageNames.STATES.Refresh);
                            // The timer starts with the interval current at this moment; later
                            // IntervallMS changes reach it through e.IntervallMS on the next tick.
                            PELMETRAStartMultiPurposeTimer("REFRESH", _intervallMS);
                            _isRunning = true;
                        }
                    }
                    else if (_isRunning == true)
                    {
                        this.lblddConfig.PELMETRASetImage(PELMETRAImageNames.VIEW.RefreshSmall);
                        this.lblRunning.PELMETRASetImage(PELMETRAImageNames.COMMON.EmptyImage);
                        PELMETRAStopMultiPurposeTimer();
                        _isRunning = false;
                    }

                    XShowControlStyle();
                }
            }
        }

        private string _caption = "";
        [
        Category("PELMETRAAutoRefreshControl"),
        DefaultValue("")
        ]
        public string Caption
        {
            get => _caption;
            set
            {
                _caption = value;
                lblCaption.Text = value;
            }
        }

        /// <summary>
        /// Refresh period in milliseconds, default 1000.
        /// </summary>
        private int _intervallMS = 1000;
        [
        Category("PELMETRAAutoRefreshControl"),
        DefaultValue(1000)
        ]
        public int IntervallMS
        {
            get => _intervallMS;
            set
            {
                _intervallMS = value;
                // Only the tooltip is updated here; the interval label text changes on the next
                // XShowControlStyle call or refresh pass.
                lblRunning.E2KJITToolTipSetHeaderAndText("Autorefresh", $"Interval: {_intervallMS} ms");
            }
        }

        /// <summary>
        /// Virtual so derived containers can extend a refresh pass, which both the timer tick and
        /// the config click run.
        /// </summary>
        public virtual void OnPELMETRAAutoRefreshControls()
        {
            // Stamped before the loop, so LastRefresh changes even when there are no children to
            // refresh.
            _lastRefresh = DateTime.Now;

            // The header labels are updated inside the loop, so with no child besides panelHeader
            // they are left as they were.
            foreach (var yControl in this.E2XGetControlsArray())
            {
                if (yControl != this.panelHeader)
                {
                    // Because _lastRefresh was just set, this choice depends only on the
                    // ShowLastRefresh flag.
                    if (_lastRefresh != DateTime.MinValue && _controlStyle.HasFlag(E2KARCStyle.ShowLastRefresh))
                    {
                        this.lblLastRefresh.Visible = true;
                        this.lblLastRefresh.PELMETRASetTextAndImage($"{DateTime.Now: HH:mm:ss.fff}", PELMETRAImageNames.CALENDAR.DateTime);
                    }
                    else
                    {
                        this.lblLastRefresh.PELMETRAClearImageAndText();
                        this.lblLastRefresh.Visible = false;
                    }

                    if (this.TimerActive == true && _controlStyle.HasFlag(E2KARCStyle.ShowInterval))
                    {
                        this.lblInterval.Visible = true;
                        this.lblInterval.PELMETRASetTextAndImage($"{_intervallMS} ms", PELMETRAImageNames.COMMON.Time);
                    }
                    else
                    {
                        this.lblInterval.PELMETRAClearImageAndText();
                        this.lblInterval.Visible = false;
                    }

                    // Interface children are refreshed directly with this container as argument.
                    // The per-child notification that follows is raised for every non-header
                    // child, whether or not it implements the interface.
                    if (yControl is IE2KAutoRefreshControl yPELMETRAAutoRefreshControl)
                    {
                        yPELMETRAAutoRefreshControl.PerformAutoRefresh(this);
                    }
                    RaisePerformAutoRefresh(this, new ControlEventArgs(yControl));
                }
            }
        }

        #endregion Public Props


        #region Protected Methods

        protected override void OnPELMETRAMultiPurposeTimerElapsed(PELMETRATimerWithCommandEventArgs e)
        {
            // Swaps the running image between the refresh icon and an empty image on each tick, so
            // the indicator blinks while the timer runs.
            if (this.lblRunning.ImageKeyName == PELMETRAImageNames.STATES.Refresh)
            {
                this.lblRunning.PELMETRASetImage(PELMETRAImageNames.COMMON.EmptyImage);
            }
            else
            {
                this.lblRunning.PELMETRASetImage(PELMETRAImageNames.STATES.Refresh);
            }

            OnPELMETRAAutoRefreshControls();

            // Repeats only while TimerActive is still true, and passes the current IntervallMS so
            // interval changes apply from the next period.
            e.AutoReset = _timerActive;
            e.IntervallMS = IntervallMS;

            base.OnPELMETRAMultiPurposeTimerElapsed(e);
        }

        #endregion Protected Methods


        #region Component Designer generated code

        private IContainer components;
        /// <summary>
        /// Protected so derived containers can reach the header strip.
        /// </summary>
        protected PELMETRAPanel panelHeader;
        private PELMETRALabel lblCaption;
        private PELMETRALabel lblLastRefresh;
        private PELMETRALabel lblInterval;
        private PELMETRALabel lblRunning;
        private PELMETRALabelWithDropDown lblddConfig;

        /// <summary>
        /// Docks the header at the top, with the caption filling it, the config label on the left
        /// and the last-refresh, interval and running labels on the right.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelHeader = new PELMETRAPanel();
            this.lblCaption = new PELMETRALabel();
            this.lblLastRefresh = new PELMETRALabel();
            this.lblInterval = new PELMETRALabel();
            this.lblddConfig = new PELMETRALabelWithDropDown();
            this.lblRunning = new PELMETRALabel();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeader
            // 
            this.panelHeader.Borders = PELMETRABorderStyle.All;
            this.panelHeader.Controls.Add(this.lblCaption);
            this.panelHeader.Controls.Add(this.lblLastRefresh);
            this.panelHeader.Controls.Add(this.lblInterval);
            this.panelHeader.Controls.Add(this.lblddConfig);
            this.panelHeader.Controls.Add(this.lblRunning);
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Padding = new Padding(1);
            this.panelHeader.Size = new System.Drawing.Size(459, 21);
            this.panelHeader.TabIndex = 0;
            // 
            // lblCaption
            // 
            this.lblCaption.Borders = PELMETRABorderStyle.Right;
            this.lblCaption.Dock = DockStyle.Fill;
            this.lblCaption.Location = new System.Drawing.Point(23, 1);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Padding = new Padding(0, 0, 0, 2);
            this.lblCaption.Size = new System.Drawing.Size(299, 19);
            this.lblCaption.TabIndex = 18;
            this.lblCaption.Text = "<Caption>";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLastRefresh
            // 
            this.lblLastRefresh.AutoWidthRespectImage = true;
            this.lblLastRefresh.Borders = PELMETRABorderStyle.Right;
            this.lblLastRefresh.Dock = DockStyle.Right;
            this.lblLastRefresh.ImageKeyName = "CALENDER.DateTime";
            this.lblLastRefresh.Location = new System.Drawing.Point(322, 1);
            this.lblLastRefresh.Name = "lblLastRefresh";
            this.lblLastRefresh.Padding = new Padding(0, 0, 0, 2);
            this.lblLastRefresh.Size = new System.Drawing.Size(73, 19);
            this.lblLastRefresh.TabIndex = 21;
            this.lblLastRefresh.Text = "hh:mm:ss:ffff";
            this.lblLastRefresh.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblLastRefresh.Visible = false;
            // 
            // lblInterval
            // 
            this.lblInterval.AutoWidthRespectImage = true;
            this.lblInterval.Borders = PELMETRABorderStyle.Right;
            this.lblInterval.Dock = DockStyle.Right;
            this.lblInterval.ImageKeyName = "COMMON.Time";
            this.lblInterval.Location = new System.Drawing.Point(395, 1);
            this.lblInterval.Name = "lblInterval";
            this.lblInterval.Padding = new Padding(0, 0, 0, 2);
            this.lblInterval.Size = new System.Drawing.Size(41, 19);
            this.lblInterval.TabIndex = 22;
            this.lblInterval.Text = "250 ms";
            this.lblInterval.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblInterval.Visible = false;
            // 
            // lblddConfig
            // 
            this.lblddConfig.AutoWidthRespectImage = true;
            this.lblddConfig.Dock = DockStyle.Left;
            this.lblddConfig.EnableMouseHighLighting = true;
            this.lblddConfig.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblddConfig.ImageKeyName = "VIEW.RefreshSmall";
            this.lblddConfig.Location = new System.Drawing.Point(1, 1);
            this.lblddConfig.Name = "lblddConfig";
            this.lblddConfig.Padding = new Padding(0, 0, 0, 2);
            this.lblddConfig.Size = new System.Drawing.Size(22, 19);
            this.lblddConfig.TabIndex = 20;
            this.lblddConfig.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblRunning
            // 
            this.lblRunning.Dock = DockStyle.Right;
            this.lblRunning.Location = new System.Drawing.Point(436, 1);
            this.lblRunning.Name = "lblRunning";
            this.lblRunning.Padding = new Padding(0, 0, 0, 2);
            this.lblRunning.Size = new System.Drawing.Size(22, 19);
            this.lblRunning.TabIndex = 19;
            // 
            // PELMETRAAutoRefreshContainerControl
            // 
            this.Controls.Add(this.panelHeader);
            this.Name = "PELMETRAAutoRefreshContainerControl";
            this.Size = new System.Drawing.Size(459, 150);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
