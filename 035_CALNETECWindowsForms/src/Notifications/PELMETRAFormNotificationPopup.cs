/*
 * Runs a borderless, topmost notification popup that counts down to auto-hide, can fade out, and
 * can be pinned open. DoShow fills the list, sizes and places the form, and starts the one-second
 * countdown. _timerHistory_Tick lowers _secondsCurrent and calls DoHide at zero, which either
 * hides at once or starts the 50 ms timer that DoBlur steps down to zero opacity. Hovering the
 * header pauses the countdown, and leaving restarts it from the full interval. Close requests are
 * cancelled unless CleanUpAndClose set _cleanup, so a hidden popup stays alive to be shown again.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.Diagnostics;

using System.Drawing;

using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Common.Security;

using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.XmlHelpers;

#endregion

namespace CALNETEC.Windows.Forms.Notifications
{
#pragma warning disable 1591


    public partial class PELMETRAFormNotificationPopup : Form, IE2KNotificationViewer
    {
        #region Constructors & Basics

        public PELMETRAFormNotificationPopup()
        {
            InitializeComponent();

            #region Design-Time I

            // Outside the application's run mode the constructor stops after InitializeComponent,
            // so both timers stay null; Dispose tolerates that through its null checks.
            if (!CALNETEC.Common.CALNETECRunMode.Active) { return; }

            #endregion

            // Collapses the form to the header alone: the 20 px header plus 2 px of panelBase
            // padding gives 22 px. DoResizeAndReposition later adds the list height to
            // MinimumSize.Height, and MaximumSize caps how tall the list can make the form.
            Height = panelHeader.Height + panelBase.Padding.Vertical;
            MinimumSize = Size.Add(Size, new Size(4, 4));
            MaximumSize = Size.Add(Size, new Size(4, 484));

            // _timerHistory ticks once a second to count auto-hide seconds; _timerBlur ticks every
            // 50 ms to step the fade.
            _timerHistory = new Timer();
            _timerHistory.Interval = 1000;
            _timerHistory.Tick += _timerHistory_Tick;

            _timerBlur = new Timer();
            _timerBlur.Interval = 50;
            _timerBlur.Tick += _timerBlur_Tick;

            // Starts pinned when auto-hide is off, so the popup stays until it is closed.
            _pinned = !Config.AutoHide;

        }

        public void CleanUpAndClose()
        {
            if (InvokeRequired) { Invoke(new MethodInvoker(CleanUpAndClose)); return; }
            // _cleanup must be set before Close, because it is what makes OnFormClosing let the
            // close through instead of cancelling it.
            _cleanup = true;
            Close();
            Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            // The timers are created by hand rather than added to components, so they are stopped
            // and disposed here explicitly.
            if (_timerHistory != null) { _timerHistory.Stop(); _timerHistory.Dispose(); }
            if (_timerBlur != null) { _timerBlur.Stop(); _timerBlur.Dispose(); }

            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }

        #region IE2KNotificationViewer

        void IE2KNotificationViewer.DoShow(string yReason)
        {
            DoShow(yReason);
        }

        void IE2KNotificationViewer.DoHide()
        {
            // Hides without fading.
            DoHide(false);
        }

        void IE2KNotificationViewer.CleanUpAndClose()
        {
            CleanUpAndClose();
        }

        #endregion IE2KNotificationViewer

        #endregion Constructors & Basics

        #region Properties

        /// <summary>
        /// Read from the manager on every access, so changed user settings apply to the next show,
        /// tick or hide without recreating the popup.
        /// </summary>
        private PELMETRANotificationUserSettings Config
        {
            get
            {
                return E2KGUIManager.Notifications.UserSettings;
            }
        }

        private bool PinnedOrAutoHideOff
        {
            get { return _pinned || !Config.AutoHide; }
        }

        #endregion Properties

        #region Variables

        /// <summary>
        /// While true, DoHide does nothing and the countdown does not run.
        /// </summary>
        private bool _pinned;

        /// <summary>
        /// Fade length in 50 ms steps; _currentStepsBlur counts down from this value during a fade.
        /// </summary>
        private int _countStepsBlur = 12;
        private int _currentStepsBlur = 0;

        private int _secondsCurrent;
        /// <summary>
        /// Whether ticks actually count down. It is false while pinned, while auto-hide is off, or
        /// while the mouse is over the header.
        /// </summary>
        private bool _timerActive;

        private Timer _timerHistory;
        private Timer _timerBlur;

        /// <summary>
        /// Set only by CleanUpAndClose; while it is false, OnFormClosing cancels every close.
        /// </summary>
        private bool _cleanup;

        #endregion

        #region Internal Form-Management

        #region DoShow

        internal void DoShow(string yReason)
        {

            // Re-enters itself on the UI thread when called from another thread.
            if (this.InvokeOnlyIfRequired(delegate { DoShow(yReason); })) { return; }

            // Debug
            E2KGUIManager.DebugLog.AddIfActive("E2KGUINotifications", "Popup.DoShow("+ yReason + ")");

            // Stopping the fade and restoring full opacity revives a popup that was still fading
            // out when new notifications arrived.
            _timerBlur.Stop();

            Opacity = 1;

            ctlNotifications.FillFromQueuedNotification();

            PELMETRABaseForm.PELMETRAShowInactiveTopmost(this);
               
            // Sizing must come after the list is filled, because the height depends on
            // ctlNotifications.GetHeight().
            this.DoResizeAndReposition();
            SetAutoHideTimerActive(true);

        }


        #endregion DoShow

        #region DoResizeAndReposition

        internal void DoResizeAndReposition()
        {
            if (InvokeRequired) { Invoke(new MethodInvoker(DoResizeAndReposition)); return; }

            Height = MinimumSize.Height + ctlNotifications.GetHeight();

            // ApplicationMainForm leaves Left and Top untouched. Any other value places the popup
            // 20 px from the right and 30 px from the bottom of the main form's screen working
            // area. Example: a working area with right 1920 and bottom 1040 and a 304×126 form
            // gives Left 1596, Top 884.
            switch (Config.Position)
            {
                case PELMETRANotificationPosition.ApplicationMainForm:
                    {
                        break;
                    }
                case PELMETRANotificationPosition.ApplicationScreen:
                default:
                    {
                        var screenArea = E2KGUIManager.GetMainFormScreenWorkingArea();

                        this.Left = screenArea.Right - this.Width - 20;
                        this.Top = screenArea.Bottom - this.Height - 30;

                        break;
                    }
            }

        }

        #endregion DoResizeAndReposition

        #region SetAutoHideTimerActive, TimerHistoryStart, TimerHistoryStop, ShowTimer

        internal void SetAutoHideTimerActive(bool yActive)
        {

            // While pinned or with auto-hide off, the countdown never runs, although the
            // one-second timer still starts and only refreshes the label.
            if (PinnedOrAutoHideOff) { _timerActive = false; }
            else { _timerActive = yActive; }


            // Each activation resets to the full AutoHideInterval, so leaving the header restarts
            // the countdown instead of resuming it.
            if (yActive)
            {
                _secondsCurrent = Config.AutoHideInterval;
                TimerHistoryStart();
            }
            else { TimerHistoryStop(); }

            ShowTimer();
        }

        private void TimerHistoryStart()
        {
            if (InvokeRequired) { Invoke(new MethodInvoker(TimerHistoryStart)); return; }
            _timerHistory.Start();
        }

        private void TimerHistoryStop()
        {
            if (InvokeRequired) { Invoke(new MethodInvoker(TimerHistoryStop)); return; }
            _timerHistory.Stop();
        }

        private void ShowTimer()
        {
            if (InvokeRequired) { Invoke(new MethodInvoker(ShowTimer)); return; }

            // Shows a value such as "[5]" while counting; the label is blank in every other state.
            if (_timerActive) { lblTimer.Text = String.Format("[{0}]", _secondsCurrent); }
            else if (_pinned) { lblTimer.Text = ""; }
            else { lblTimer.Text = ""; }
        }

        #endregion SetAutoHideTimerActive, TimerHistoryStart, TimerHistoryStop, ShowTimer

        #region _timerHistory_Tick

        private void _timerHistory_Tick(object sender, EventArgs e)
        {
            if (_timerActive)
            {
                // With AutoHideInterval 5 the label reads [5], [4], [3], [2], [1], and the fifth
                // tick hides the popup; an interval of zero or less hides on the first tick.
                _secondsCurrent--;
                if (_secondsCurrent <= 0)
                {
                    TimerHistoryStop();
                    // Passing BlurOnHide means an expired countdown fades out when that setting is
                    // on.
                    DoHide(E2KGUIManager.Notifications.UserSettings.BlurOnHide);
                    return;
                }
            }
            ShowTimer();
        }

        #endregion _timerHistory_Tick

        #region Control_MouseEnter

        private void Control_MouseEnter(object sender, EventArgs e)
        {
            // Hover handling is skipped while the list's context menu is open, so entering or
            // leaving during the menu neither pauses nor restarts the countdown.
            if (!ctlNotifications.IsContextMenuShowing)
            {
                SetAutoHideTimerActive(false);
                ctlNotifications.Focus();
            }
        }

        #endregion Control_MouseEnter

        #region Control_MouseLeave

        private void Control_MouseLeave(object sender, EventArgs e)
        {
            if (!ctlNotifications.IsContextMenuShowing) { SetAutoHideTimerActive(true); }
        }

        #endregion Control_MouseLeave

        #region OnFormClosing

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            // Unless CleanUpAndClose is running, the close is cancelled and the countdown stopped.
            // As a result, the Close calls in DoHide and DoBlur leave the hidden form alive for
            // the next DoShow.
            if (!_cleanup)
            {
                _timerHistory.Stop();
                SetAutoHideTimerActive(false);
                e.Cancel = true;
            }
        }

        #endregion OnFormClosing

        #region lblClose_Click

        private void lblClose_Click(object sender, EventArgs e)
        {
            // Unpins first, because DoHide does nothing while pinned.
            SetPinned(false);
            DoHide(false);
        }

        #endregion lblClose_Click

        private void lblProperties_Click(object sender, EventArgs e)
        {
            E2KGUIManager.Notifications.ShowDialogNotificationConfig(this);
        }

        #endregion Internal Form-Management

        #region Sound Support

        internal void DoPlaySound(string yMessageTypeName)
        {
            if ((Config.PlaySound))
            {
                E2KGUIManager.Notifications.PlaySound(yMessageTypeName);
            }
        }

        #endregion Sound Support

        #region DoHide & _timerBlurStart, _timerBlurStop, _timerBlur_Tick

        internal void DoHide(bool yBlur)
        {
            if (InvokeRequired) { Invoke(new BoolTellerDelegate(DoHide), yBlur); return; }

            // A pinned popup ignores every hide request, whether it comes from the countdown or
            // from a caller.
            if (!_pinned)
            {
                TimerHistoryStop();

                // Fading needs both the caller's flag and the BlurOnHide setting; otherwise the
                // form hides at once.
                if (yBlur && (Config.BlurOnHide))
                {
                    _currentStepsBlur = _countStepsBlur;
                    TimerBlurStart();
                }
                else
                {
                    TimerBlurStop();
                    Hide();
                    // Opacity is reset after hiding so the next show starts fully opaque.
                    Opacity = 1;
                    Close();
                    // With AutoConfirm on, the list's auto-confirm runs once the popup is hidden.
                    if (Config.AutoConfirm) { AutoConfirmAll(); }
                }
            }

        }

        private void TimerBlurStart()
        {
            if (InvokeRequired) { Invoke(new MethodInvoker(TimerBlurStart)); return; }
            _timerBlur.Start();
        }

        private void TimerBlurStop()
        {
            if (InvokeRequired) { Invoke(new MethodInvoker(TimerBlurStop)); return; }
            _timerBlur.Stop();
        }

        private void _timerBlur_Tick(object sender, EventArgs e)
        {
            DoBlur();
        }

        private void DoBlur()
        {
            if (InvokeRequired) { Invoke(new MethodInvoker(DoBlur)); return; }

            // Each 50 ms tick lowers opacity by one twelfth. Tick 1 sets 11/12 ≈ 0.92 and tick 12
            // sets 0; tick 13 finds zero steps left and hides, so a fade lasts about 650 ms.
            if (_currentStepsBlur <= 0)
            {
                _timerBlur.Stop();
                Hide();
                Opacity = 1;
                Close();
                if (Config.AutoConfirm) { AutoConfirmAll(); }
            }
            else
            {
                _currentStepsBlur--;
                double cMax = (double)_countStepsBlur * 1.0;
                double cActual = (double)_currentStepsBlur * 1.0;
                double cOpac = cActual / cMax;
                Opacity = cOpac;
            }


        }

        #endregion DoHide & _timerBlurStart, _timerBlurStop, _timerBlur_Tick

        #region AutoConfirmAll

        internal void AutoConfirmAll()
        {
            if (InvokeRequired) { Invoke(new MethodInvoker(AutoConfirmAll)); return; }
            ctlNotifications.PELMETRAAutoConfirmAllMessages();
        }

        #endregion AutoConfirmAll

        #region Pinned

        private void lblPin_Click(object sender, EventArgs e)
        {
            SetPinned(!_pinned);
        }

        private void SetPinned(bool yPinned)
        {
            if (InvokeRequired) { Invoke(new BoolTellerDelegate(SetPinned), yPinned); return; }

            _pinned = yPinned;

            // Pinning pauses the countdown. Unpinning hides at once if the list is empty and
            // otherwise restarts the full countdown, which still will not count while auto-hide is
            // off.
            if (_pinned) { SetAutoHideTimerActive(false); }
            else
            {
                if (ctlNotifications.Count == 0) { DoHide(false); }
                else { SetAutoHideTimerActive(true); }
            }

        }

        #endregion Pinned
    }

#pragma warning restore 1591

}
