/*
 * A user control that stacks a caption line, a message line and a bordered progress bar, with
 * optional count and time labels right-aligned over the first two rows. Progress producers on any
 * thread drive it through the sink interfaces or the public setters. Each public setter first
 * checks InvokeRequired and re-posts itself to the UI thread, then hands off to an Intern* method
 * that writes the labels. The SetProgress overloads chain from count/max to a fraction, then to an
 * integer percent, and finally to InternSetProgress. Along the way, _progressCountInfo, the
 * start/stop times and _marquee are carried between calls so that count, duration and bar style
 * stay consistent.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Panels;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ProgressBars
{
    public partial class PELMETRAProgressPanel : PELMETRABorderedControl, IE2KProgressBarSink, IE2KProgressSink, IE2KProgressPanelParameters
    {
        #region (IE2KProgressSink) Implementierung
        /// <summary>
        /// The panel always reports itself active, never asks the producer to cancel, and requests
        /// no refresh interval.
        /// </summary>
        bool IE2KProgressSink.IsActive => true;

        bool IE2KProgressSink.SignalCancel => false;

        int IE2KProgressSink.RefreshIntervall => 0;

        /// <summary>
        /// Captions and messages are passed on as format strings with an empty argument list, so
        /// literal braces in the text must be doubled.
        /// </summary>
        void IE2KProgressBarSink.SetCaption(string yCaption) { SetCaption(yCaption); }
        void IE2KProgressBarSink.SetMessage(string yMessage) { SetMessage(yMessage); }
        void IE2KProgressBarSink.SetCaptionMessage(string yCaption, string yMessage) { SetCaptionMessage(yCaption, yMessage); }

        /// <summary>
        /// The message is queued before the style switch; the marquee bar does not need a
        /// percentage.
        /// </summary>
        void IE2KProgressBarSink.ShowMarquee(string yMessage = "")
        {
            SetMessage(yMessage);
            SetProgressStyle(ProgressBarStyle.Marquee);
        }

        /// <summary>
        /// The bar style is left unchanged, and the int percent goes straight to the int
        /// SetProgress overload.
        /// </summary>
        void IE2KProgressBarSink.ShowProgress(string yMessage, int yPercent)
        {
            SetMessage(yMessage);
            SetProgress(yPercent);
        }

        /// <summary>
        /// The bar is forced back to Continuous on every call, and SetProgressStyle sets it to 0
        /// before the count is applied. For example, 3 of 12 gives 0.25, which becomes 25 %.
        /// </summary>
        void IE2KProgressBarSink.ShowProgress(string yMessage, int yCount, int yMaxCount)
        {
            SetProgressStyle(ProgressBarStyle.Continuous);
            SetMessage(yMessage);
            SetProgress(yCount, yMaxCount);
        }

        void IE2KProgressBarSink.ResetProgress(string yMessage)
        {
            ResetProgress(yMessage);
        }

        void IE2KProgressBarSink.EndProgress(string yMessage)
        {
            ResetProgress(yMessage);
        }
        /// <summary>
        /// The style is switched only when it differs from _marquee, because each switch restarts
        /// the bar. SetProgressStyle runs synchronously via Invoke, so _marquee already holds the
        /// new state when it is checked below.
        /// </summary>
        public void ShowProgress(IE2KProgress yProgress)
        {
            SetCaptionMessage(yProgress.Caption, yProgress.Message);
            if (yProgress.Marquee && !_marquee)
                SetProgressStyle(ProgressBarStyle.Marquee);
            else if (!yProgress.Marquee && _marquee)
                SetProgressStyle(ProgressBarStyle.Continuous);
            // In marquee mode Count and MaxCount are ignored, so neither the bar nor the count
            // text moves.
            if (!_marquee)
                SetProgress(yProgress.Count, yProgress.MaxCount);
        }
        #endregion
        #region (IE2KProgressPanelParameters)
        /// <summary>
        /// Legt fest, ob bei jeder ..."Progress"-Aktualisierung der Bildschirm aktualisiert werden soll.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseRefresh { get => _useRefresh; set => _useRefresh = value; }
        /// <summary>
        /// Legt fest, ob im Marquee-Equivalent (negativ) mit "weißem Keil" gearbeitet werden soll.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRAProgressPanel")]
        public bool ShowProgressAlive { get => _showProgressAlive; set => _showProgressAlive = value; }
        /// <summary>
        /// Legt fest, wie von anderen Threads aus auf das PELMETRAProgressPanel zugegriffen wird (BeginInvoke, Invoke, direct)
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAProgressPanel")]
        [DefaultValue(PELMETRAInvokeStyle.BeginInvoke)]
        public PELMETRAInvokeStyle InvokeStyle { get => _invokeStyle; set => _invokeStyle = value; }
        /// <summary>
        /// Legt fest, ob zusätzlich zur Prozentangabe auch Count und MaxCount angezeigt werden soll
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRAProgressPanel")]
        public bool CountVisible { get => _countVisible; set { _countVisible = value; XShowVisible(); } }
        /// <summary>
        /// _useRefresh forces an immediate Refresh of each updated label, so text shows even while
        /// the UI thread is busy between messages.
        /// </summary>
        private bool _useRefresh;
        private PELMETRAInvokeStyle _invokeStyle = PELMETRAInvokeStyle.BeginInvoke;
        /// <summary>
        /// The defaults match the designer layout: the caption is shown, and the count and time
        /// labels are hidden.
        /// </summary>
        private bool _captionVisible = true;
        private bool _countVisible = false;
        private bool _timeVisible = false;
        private bool _showProgressAlive;
        /// <summary>
        /// Mirrors the last style applied by SetProgressStyle. ShowProgress(IE2KProgress) relies on
        /// it to avoid redundant style changes.
        /// </summary>
        private bool _marquee = false;

        /// <summary>
        /// Legt fest, ob die Uhrzeit-Information angezeigt wird
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRAProgressPanel")]
        public bool TimeVisible { get => _timeVisible; set { _timeVisible = value; XShowVisible(); } }

        /// <summary>
        /// Legt fest, ob die Überschrift angezeigt wird
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Category("PELMETRAProgressPanel")]
        public bool CaptionVisible { get => _captionVisible; set { _captionVisible = value; XShowVisible(); } }

        /// <summary>
        /// Only the count/max SetProgress overload writes this text, so later percent-only updates
        /// keep showing the previous "count/max".
        /// </summary>
        private string _progressCountInfo = "";
        private string _progressTimeInfo = "";
        /// <summary>
        /// MinValue in _progressStart means no timing is active. MinValue in _progressEnd means the
        /// duration is still running.
        /// </summary>
        private DateTime _progressStart = DateTime.MinValue;
        private DateTime _progressEnd = DateTime.MinValue;

        /// <summary>
        /// Applies the three visibility flags and recalculates the control height. It runs
        /// synchronously on the UI thread via Invoke.
        /// </summary>
        private void XShowVisible()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)XShowVisible);
                return;
            }
            
            lblCaption.Visible = _captionVisible;
            
            // The time label sits on the caption row (Y 4), so it can only appear together with
            // the caption.
            lblTimeInfo.Visible = _timeVisible && _captionVisible;
            
            // The count label sits on the message row (Y 25), so it does not depend on the
            // caption.
            lblCountInfo.Visible = _countVisible;

            // With the designer sizes 21 + 21 + 17 and no padding, the height is 59, or 38 with
            // the caption hidden.
            Height = (_captionVisible ? lblCaption.Height : 0) +
                     lblMessage.Height +
                     panelPGB.Height +
                     Padding.Vertical;
        }

        /// <summary>
        /// The fields are copied directly, bypassing the property setters. XShowVisible therefore
        /// does not run, and label visibility and height stay unchanged until one of the visibility
        /// properties is set.
        /// </summary>
        public void ImportParametersFrom(IE2KProgressPanelParameters other)
        {
            _invokeStyle = other.InvokeStyle;
            _useRefresh = other.UseRefresh;
            _captionVisible = other.CaptionVisible;
            _countVisible = other.CountVisible;
            _timeVisible = other.TimeVisible;
            _showProgressAlive = other.ShowProgressAlive;
        }

        #endregion
        public PELMETRAProgressPanel()
        {
            InitializeComponent();

            // Only when CALNETECRunMode.Active is set are the designer placeholder texts replaced
            // by empty strings.
            if (CALNETECRunMode.Active)
            {
                lblCountInfo.Text = "";
                lblTimeInfo.Text = "";

                SetCaptionMessage("", "");
            }
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Invalidate();
           
            // Keeps both info labels right-aligned with a 4-pixel margin. For example, Width 200
            // and a 42-pixel label give Left 154.
            lblTimeInfo.Left = Width - lblTimeInfo.Width - 4;
            lblCountInfo.Left = Width - lblCountInfo.Width - 4;
        }

        #region (delegates)
        /// <summary>
        /// These delegates mirror the method signatures so that Invoke and BeginInvoke can re-enter
        /// the same methods on the UI thread.
        /// </summary>
        private delegate void FormatArgsTellerDelegate(string yFormat, params Object[] yArgs);
        private delegate void ProgressTellerDelegate(ProgressBarStyle yProgress);
        private delegate void SetProgressDelegate(int yPercent, string yMessage = "");
        private delegate void StringsTellerDelegate(string yCaption, string yMessage);
        #endregion
        #region (Methods)
        /// <summary>
        /// Zurücksetzen der Anzeigen
        /// <param name="yMessage">Anzeigemeldung nach Reset</param>
        /// </summary>
        public void ResetProgress(string yMessage = "")
        {
            // The stored texts and times are cleared before SetProgress(0, ""), so
            // InternSetProgress writes empty count and time text to any visible label. With
            // BeginInvoke, the message update is queued after the reset.
            _progressCountInfo = "";
            _progressTimeInfo = "";
            _progressStart = DateTime.MinValue;
            _progressEnd = DateTime.MinValue;
            SetProgress(0, "");
            SetMessage(yMessage);
        }

        /// <summary>
        /// Überschrift setzen
        /// </summary>
        /// <param name="yCaption">Text</param>
        /// <param name="yArgs">Argumentenliste (...für Formatierung)</param>
        public void SetCaption(string yCaption, params Object[] yArgs)
        {
            // SetCaption always posts asynchronously via BeginInvoke, whatever InvokeStyle is set
            // to.
            if (InvokeRequired)
            {
                BeginInvoke(new FormatArgsTellerDelegate(SetCaption), yCaption, yArgs);
                return;
            }
            InternSetCaption(yCaption, yArgs);
        }

        /// <summary>
        /// Meldung setzen
        /// </summary>
        /// <param name="yMessage">Text</param>
        /// <param name="yArgs">Argumentenliste (...für Formatierung)</param>
        public void SetMessage(string yMessage, params Object[] yArgs)
        {
            if (InvokeRequired)
            {
                // Any InvokeStyle other than BeginInvoke or Invoke falls through the switch, and
                // the label is then written directly on the calling thread.
                switch (InvokeStyle)
                {
                    case PELMETRAInvokeStyle.BeginInvoke:
                        BeginInvoke(new FormatArgsTellerDelegate(SetMessage), yMessage, yArgs);
                        return;
                    case PELMETRAInvokeStyle.Invoke:
                        Invoke(new FormatArgsTellerDelegate(SetMessage), yMessage, yArgs);
                        return;
                }
            }
            InternSetMessage(yMessage, yArgs);
        }
        /// <summary>
        /// Überschrift und Meldung setzen
        /// </summary>
        /// <param name="yCaption">Text</param>
        /// <param name="yMessage">Text</param>
        public void SetCaptionMessage(string yCaption, string yMessage)
        {
            if (InvokeRequired)
            {
                switch (InvokeStyle)
                {
                    // Caption and message are queued as a single call, so they are updated
                    // together.
                    case PELMETRAInvokeStyle.BeginInvoke:
                        BeginInvoke(new StringsTellerDelegate(SetCaptionMessage), yCaption, yMessage);
                        return;
                    case PELMETRAInvokeStyle.Invoke:
                        Invoke(new StringsTellerDelegate(SetCaptionMessage), yCaption, yMessage);
                        return;
                }
            }
            InternSetCaption(yCaption);
            InternSetMessage(yMessage);
        }
        /// <summary>
        /// Progressbar-Style ändern
        /// </summary>
        public void SetProgressStyle(ProgressBarStyle yStyle)
        {
            if (InvokeRequired)
            {
                // The call is always synchronous here, so _marquee and the bar are updated before
                // the caller continues.
                Invoke(new ProgressTellerDelegate(SetProgressStyle), yStyle);
                return;
            }

            if (yStyle == ProgressBarStyle.Marquee)
            {
                _marquee = true;
                pgbProgress.PELMETRAShowMarquee();
            }
            else
            {
                _marquee = false;
                // Switching to Continuous restarts the bar at 0 %. This is the only place where
                // _showProgressAlive reaches the bar.
                pgbProgress.PELMETRAShowProgress(0, _showProgressAlive);
            }
        }

        /// <summary>
        /// Start-Zeit setzen
        /// </summary>
        public void SetProgressStartTime()
        {
            // Clearing the end time makes the displayed duration run live from now on.
            _progressStart = DateTime.Now;
            _progressEnd = DateTime.MinValue;
        }

        public void SetProgressStopTime()
        {
            // Freezes the displayed duration at end minus start. ResetProgress or
            // SetProgressStartTime clear it again.
            _progressEnd = DateTime.Now;
        }

        /// <summary>
        /// Progress in Zahlen ausdrücken (yMessage: Fortschritts-Meldung)
        /// </summary>
        public void SetProgress(int yCount, int yMax, string yMessage = "")
        {
            double XPercent = 0;
            // When the max is zero or the count exceeds it, the result is 0 %. For example, 5/0
            // gives 0, and 12/10 also gives 0 rather than 100, while the text still reads "12/10".
            if (yMax > 0 && yMax >= yCount)
            {
                XPercent = (1.0 * yCount) / yMax;
            }
            _progressCountInfo = $"{yCount}/{yMax}";
            SetProgress(XPercent, yMessage);
        }

        /// <summary>
        /// Progress in Prozentwerten ausdrücken (yMessage: Fortschritts-Meldung)
        /// </summary>
        public void SetProgress(double yPercent, string yMessage = "")
        {
            // The fraction is clamped to [0, 1] and scaled to percent. Convert.ToInt32 rounds half
            // to even, so 0.125 becomes 12, and 1/3 becomes 33.
            var xPercent = Convert.ToInt32(Math.Max(0, Math.Min(1, yPercent)) * 100);
            SetProgress(xPercent, yMessage);
        }

        /// <summary>
        /// Progress in Prozentwerten ausdrücken (yMessage: Fortschritts-Meldung)
        /// </summary>
        public void SetProgress(int yPercent, string yMessage = "")
        {
            // Integer percentages are passed on without clamping; only the double overload limits
            // the range.
            if (InvokeRequired)
            {
                switch (InvokeStyle)
                {
                    case PELMETRAInvokeStyle.BeginInvoke:
                        BeginInvoke(new SetProgressDelegate(SetProgress), yPercent, yMessage);
                        return;
                    case PELMETRAInvokeStyle.Invoke:
                        Invoke(new SetProgressDelegate(SetProgress), yPercent, yMessage);
                        return;
                }
            }
            InternSetProgress(yPercent, yMessage);
        }

        private void InternSetCaption(string yCaption, params Object[] yArgs)
        {
            lblCaption.Text = string.Format(yCaption, yArgs);

            if (_useRefresh)
                lblCaption.Refresh();
        }
        private void InternSetMessage(string yMessage, params Object[] yArgs)
        {
            lblMessage.Text = String.Format(yMessage, yArgs);

            if (_useRefresh)
                lblMessage.Refresh();
        }

        private void InternSetProgress(int yPercent, string yMessage = "")
        {
            // Time text is built only after SetProgressStartTime. Without a stop time the duration
            // is measured up to now; with one, it is fixed.
            if (_progressStart != DateTime.MinValue)
            {
                if (_progressEnd == DateTime.MinValue)
                {
                    _progressTimeInfo = $"Start: {PELMETRAFormatHelpers.TimeFormatted(_progressStart, true)} Dauer: {PELMETRAFormatHelpers.TimeFormatted(DateTime.Now.Subtract(_progressStart), true)}";
                }
                else
                {
                    _progressTimeInfo = $"Start: {PELMETRAFormatHelpers.TimeFormatted(_progressStart, true)} Dauer: {PELMETRAFormatHelpers.TimeFormatted(_progressEnd.Subtract(_progressStart), true)}";
                }
            }

            // Hidden labels are not touched, but the stored texts are kept and appear with the
            // next update after the labels become visible.
            if (_timeVisible && _captionVisible)
            {
                lblTimeInfo.Text = _progressTimeInfo;
                // Left is recalculated here because the AutoSize labels change width with their
                // new text.
                lblTimeInfo.Left = Width - lblTimeInfo.Width - 4;
                if (_useRefresh)
                    lblTimeInfo.Refresh();
            }
            if (_countVisible)
            {
                lblCountInfo.Text = _progressCountInfo;
                lblCountInfo.Left = Width - lblCountInfo.Width - 4;
                if (_useRefresh)
                    lblCountInfo.Refresh();
            }

            // The bar always receives false here; the alive flag only applies when the style is
            // switched.
            pgbProgress.PELMETRAShowProgress(yPercent, false);

            // An empty message leaves the current message in place, so SetProgress cannot clear
            // it; ResetProgress or SetMessage are needed for that.
            if (yMessage != "")
            {
                InternSetMessage(yMessage);
            }
        }
        #endregion
    }
}
