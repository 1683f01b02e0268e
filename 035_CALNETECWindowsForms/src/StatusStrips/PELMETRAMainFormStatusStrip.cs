/*
 * A main-form status strip that, in active run mode, builds a text label and system labels for GDI
 * handles, user objects, date and time. It also reads the Windows quotas for both resources and
 * creates a blink provider for notification icons. Public methods show or hide status text and
 * start or clear blinking on labels, first moving the call to the UI thread when needed. Each call
 * of OnPELMETRARefreshLabels advances a counter, and on every tenth call it samples resource use
 * and refreshes the tooltips. When free headroom crosses a limit, that resource's over-limit flag
 * flips, its label is highlighted or cleared, and the usage-changed event fires.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Notifications;
using CALNETEC.Windows.Forms.StatusStrips;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Helpers;
using System.ComponentModel;
using System.Drawing;
using CALNETEC.Common.Delegates;

namespace CALNETEC.Windows.Forms.StatusStrips
{
    public class PELMETRAMainFormStatusStrip : PELMETRAStatusStrip, IE2KGUILayoutSetAwareControl
    {
        public const string NAME_CURRENT_USER = "CURRENT_USER";
        public const string NAME_CURRENT_CULTURE = "CURRENT_CULTURE";
        /// <summary>
        /// A private per-instance key under which handlers are stored in the component's Events
        /// list.
        /// </summary>
        private object _eventKeyE2KGDIOrUserObjectsUsageChanged = new object();
        [Category("PELMETRAMainFormStatusStrip")]
        [Description("Dieses Event kommt nur, wenn die Grenzen über- oder wieder unterschritten werden!")]
        public event E2KGDIOrUserObjectsUsageEventHandler E2KGDIOrUserObjectsUsageChanged
        {
            add { this.Events.AddHandler(_eventKeyE2KGDIOrUserObjectsUsageChanged, value); }
            remove { this.Events.RemoveHandler(_eventKeyE2KGDIOrUserObjectsUsageChanged, value); }
        }

        /// <summary>
        /// Lets derived classes test for subscribers before doing any work to build event
        /// arguments.
        /// </summary>
        protected bool IsHookedE2KGDIOrUserObjectsUsageChanged()
        {
            return this.Events[_eventKeyE2KGDIOrUserObjectsUsageChanged] != null;
        }

        /// <summary>
        /// Reads the combined delegate once and calls it synchronously on the current thread. With
        /// no subscribers nothing happens.
        /// </summary>
        private void RaiseE2KGDIOrUserObjectsUsageChanged(object ySender, E2KGDIOrObjectsUsageEventArgs yArgs)
        {
            E2KGDIOrUserObjectsUsageEventHandler yHandler = this.Events[_eventKeyE2KGDIOrUserObjectsUsageChanged] as E2KGDIOrUserObjectsUsageEventHandler;
            if (yHandler != null)
            {
                yHandler(ySender, yArgs);
            }
        }

        /// <summary>
        /// With no layout set passed in, falls back to the current main-form status strip set. Only
        /// the normal foreground and background colours are applied.
        /// </summary>
        protected override void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType, PELMETRALabelStripLayoutSet yCS)
        {
            if (yCS == null)
            {
                yCS = E2KGUILayout.CurrentSet.MainForm.StatusStrips;
            }
            this.ForeColor = yCS.Strip.Normal.ForeColor;
            this.BackColor = yCS.Strip.Normal.BackColor;
        }

        /// <summary>
        /// Counts calls to OnPELMETRARefreshLabels, not time. A check runs when _checkCount is 0,
        /// so on the 1st, 11th, 21st call and so on.
        /// </summary>
        public const int CHECK_INTERVAL_SECONDS = 10;
        private int _checkCount;
        /// <summary>
        /// Quotas come from the registry once, in InitializeComponents. They stay 0 outside active
        /// run mode, which turns off both threshold checks.
        /// </summary>
        private int _gdiHandlesMaximum;
        private int _userObjectsMaximum;
        /// <summary>
        /// Remember the last state so that the event fires only on a transition, not on every
        /// check.
        /// </summary>
        private bool _gdiHandlesOverLimit;
        private bool _userObjectsOverLimit;
        private CALNETEC.Windows.Forms.Notifications.PELMETRABlinkProvider blinkProvider;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Minimum free headroom before GDI handles count as over limit. A setter change applies
        /// from the next check. Example: maximum 10000, current 9200 leaves 800 free, which is
        /// below 1000, so the state is over limit.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(1000)]
        [Category("PELMETRAMainFormStatusStrip")]
        public int GDIHandlesLimit
        {
            get { return _gdiHandlesLimit; }
            set { _gdiHandlesLimit = value; }
        }
        private int _gdiHandlesLimit = 1000;

        /// <summary>
        /// Same headroom rule as GDIHandlesLimit, applied to user objects.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(1000)]
        [Category("PELMETRAMainFormStatusStrip")]
        public int UserObjectsLimit
        {
            get { return _userObjectsLimit; }
            set { _userObjectsLimit = value; }
        }
        private int _userObjectsLimit = 1000;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Category("PELMETRAMainFormStatusStrip")]
        public bool NotificationAlwaysBlink
        {
            get { return _notificationAlwaysBlink; }
            set { _notificationAlwaysBlink = value; }
        }
        private bool _notificationAlwaysBlink = true;
        /// <summary>
        /// Registers with the container before building, so the container disposes this strip along
        /// with itself.
        /// </summary>
        public PELMETRAMainFormStatusStrip(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponents();
        }
        public PELMETRAMainFormStatusStrip()
        {
            InitializeComponents();
        }
        private void InitializeComponents()
        {
            // Labels, quotas and the blink provider are created only when CALNETECRunMode.Active
            // is set. Otherwise blinkProvider and components stay null, and the notification
            // methods would fail on blinkProvider.
            if (CALNETECRunMode.Active)
            {
                Padding = new Padding(
                    3,
                    1,
                    8,
                    1);

                // The NAME_TEXT label is the one PELMETRAShowText and PELMETRAHideText write to.
                // If it is missing, both do nothing.
                AddLabel(
                    NAME_TEXT,
                    "",
                    0,
                    "",
                    "",
                    "",
                    PELMETRAStatusStripAlignment.Spring,
                    PELMETRABorderStyle.None);


                // The refresh check looks these labels up by NAME_GDI_HANDLES and
                // NAME_USER_OBJECTS and skips all work unless both are found.
                AddSystemLabel(PELMETRAStatusStripLabelType.GDIHandles, PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);
                AddSystemLabel(PELMETRAStatusStripLabelType.UserObjects, PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);
                AddSystemLabel(PELMETRAStatusStripLabelType.Date, PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);
                AddSystemLabel(PELMETRAStatusStripLabelType.Time, PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);

                _gdiHandlesMaximum = PELMETRARegistry.GetCurrentWindowsQuotaGDIHandles();
                _userObjectsMaximum = PELMETRARegistry.GetCurrentWindowsQuotaUserObjects();

                // The blink provider is created inside components so that Dispose releases it.
                components = new System.ComponentModel.Container();
                blinkProvider = new CALNETEC.Windows.Forms.Notifications.PELMETRABlinkProvider(this.components);
                blinkProvider.DefaultAlignment = ContentAlignment.MiddleRight;
                blinkProvider.DefaultPadding = new Point(2, 0);

            }
        }
        protected override void Dispose(bool disposing)
        {
            // components is null when run mode was not active at construction, hence the check.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Uses Invoke rather than BeginInvoke, so the label has been added or removed by the time
        /// a background caller returns. A repeated true adds nothing because an existing exceptions
        /// label is left alone. On false, blinking stops before the label is removed.
        /// </summary>
        public void PELMETRAShowExceptionsOccurred(bool yVisible)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new BoolTellerDelegate(PELMETRAShowExceptionsOccurred), yVisible);
                return;
            }
            if (yVisible)
            {
                if (this[NAME_EXCEPTIONS] == null)
                {
                    AddSystemLabel(PELMETRAStatusStripLabelType.Exceptions, PELMETRAStatusStripAlignment.Left, PELMETRABorderStyle.Right);
                    PELMETRASetNotificationIcon(NAME_EXCEPTIONS, "Unerwartetes ist aufgetreten!");
                }
            }
            else
            {
                PELMETRAResetNotificationIcon(NAME_EXCEPTIONS);
                RemoveLabel(NAME_EXCEPTIONS, true);
            }
        }
        /// <summary>
        /// Formats first and passes the result to the single-argument overload, which handles
        /// thread marshalling.
        /// </summary>
        public void PELMETRAShowText(string yText, params object[] args)
        {
            var yTextFormatet = PELMETRAStringHelpers.Format(yText, args);
            PELMETRAShowText(yTextFormatet);
        }
        public void PELMETRAShowText(string yText)
        {
            // BeginInvoke queues the update and returns at once, so a background caller does not
            // wait for the label to change.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringTellerDelegate(PELMETRAShowText), yText);
                return;
            }
            PELMETRAStatusStripLabel yLabel = this[NAME_TEXT] as PELMETRAStatusStripLabel;
            if (yLabel != null)
            {
                yLabel.PELMETRASetText(yText);
                yLabel.Update();
            }
        }
        public void PELMETRAHideText()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(PELMETRAHideText));
                return;
            }
            // Clears the text to empty and keeps the label in place.
            PELMETRAStatusStripLabel yLabel = this[NAME_TEXT] as PELMETRAStatusStripLabel;
            if (yLabel != null)
            {
                yLabel.PELMETRASetText("");
                yLabel.Update();
            }
        }
        /// <summary>
        /// Resolves the label by name, and an unknown name is ignored. Thread marshalling happens
        /// in the label overload.
        /// </summary>
        public void PELMETRASetNotificationIcon(string yName, string yMessage, string yImageKeyName = "")
        {
            PELMETRAStatusStripLabel yLabel = this[yName] as PELMETRAStatusStripLabel;
            if (yLabel != null)
            {
                PELMETRASetNotificationIcon(yLabel, yMessage, yImageKeyName);
            }
        }
        public void PELMETRASetNotificationIcon(PELMETRAStatusStripLabel yLabel, string yMessage, string yImageKeyName = "")
        {
            // When this reports that it passed the lambda to the UI thread, this call returns, and
            // the rerun does the work there.
            if (this.InvokeOnlyIfRequired(() => { PELMETRASetNotificationIcon(yLabel, yMessage, yImageKeyName); })) { return; }
            if (yLabel != null)
            {
                blinkProvider.StartBlink(yLabel, yMessage, yImageKeyName);
            }
        }
        public void PELMETRAResetNotificationIcon(string yName)
        {
            PELMETRAStatusStripLabel yLabel = this[yName] as PELMETRAStatusStripLabel;
            if (yLabel != null)
            {
                PELMETRAResetNotificationIcon(yLabel);
            }
        }
        public void PELMETRAResetNotificationIcon(PELMETRAStatusStripLabel yLabel)
        {
            // Same marshalling pattern as in PELMETRASetNotificationIcon.
            if (this.InvokeOnlyIfRequired(() => { PELMETRAResetNotificationIcon(yLabel); })) { return; }
            if (yLabel != null)
            {
                blinkProvider.ClearBlink(yLabel);
            }
        }
        protected override void OnNotifyMessage(Message m)
        {
            base.OnNotifyMessage(m);
        }
        protected override void OnPELMETRARefreshLabels()
        {
            // The base refresh runs on every call, and only the resource check below is limited to
            // every tenth call.
            base.OnPELMETRARefreshLabels();
            if (_checkCount == 0)
            {
                int yGdiHandles = E2KGUIManager.GetGUIResourcesGDIHandles();
                int yUserObjects = E2KGUIManager.GetGUIResourcesUserCount();
                PELMETRALabel yGDIHandlesLabel = this[NAME_GDI_HANDLES];
                PELMETRALabel yUserObjectsLabel = this[NAME_USER_OBJECTS];
                if ((yGDIHandlesLabel != null) && (yUserObjectsLabel != null))
                {
                    // Tooltips show current/maximum, for example 9200/10000, and are refreshed on
                    // each check even when no state changes.
                    toolTip.SetToolTipHeaderAndText(yGDIHandlesLabel, "System", string.Format("Aktueller Verbrauch von GDI-Handles: {0}/{1}", yGdiHandles, _gdiHandlesMaximum));
                    toolTip.SetToolTipHeaderAndText(yUserObjectsLabel, "System", string.Format("Aktueller Verbrauch von Benutzer-Objekten: {0}/{1}", yUserObjects, _userObjectsMaximum));
                    // Null means no transition on this check; True or False records which way the
                    // state flipped.
                    XMLBoolean yGDIHandlesChanged = XMLBoolean.Null;
                    XMLBoolean yUserObjectsChanged = XMLBoolean.Null;
                    // A maximum of 0 (quota unknown or not read) skips evaluation, so the flag and
                    // highlight keep their last values.
                    if (_gdiHandlesMaximum > 0)
                    {
                        // Headroom below the limit flags the resource. Label selection and the
                        // change marker are set only on the first check that crosses the
                        // threshold.
                        if (_gdiHandlesMaximum - yGdiHandles < _gdiHandlesLimit)
                        {
                            if (!_gdiHandlesOverLimit)
                            {
                                _gdiHandlesOverLimit = true;
                                yGDIHandlesLabel.Selected = true;
                                yGDIHandlesChanged = XMLBoolean.True;
                            }
                        }
                        else
                        {
                            // The state clears as soon as headroom is back at or above the limit,
                            // using the same threshold in both directions.
                            if (_gdiHandlesOverLimit)
                            {
                                _gdiHandlesOverLimit = false;
                                yGDIHandlesLabel.Selected = false;
                                yGDIHandlesChanged = XMLBoolean.False;
                            }
                        }
                    }
                    if (_userObjectsMaximum > 0)
                    {
                        if (_userObjectsMaximum - yUserObjects < _userObjectsLimit)
                        {
                            if (!_userObjectsOverLimit)
                            {
                                _userObjectsOverLimit = true;
                                yUserObjectsLabel.Selected = true;
                                yUserObjectsChanged = XMLBoolean.True;
                            }
                        }
                        else
                        {
                            if (_userObjectsOverLimit)
                            {
                                _userObjectsOverLimit = false;
                                yUserObjectsLabel.Selected = false;
                                yUserObjectsChanged = XMLBoolean.False;
                            }
                        }
                    }
                    // A single event covers both resources, even when both changed. It carries
                    // both current flags and the sampled counts.
                    if ((yGDIHandlesChanged != XMLBoolean.Null) || (yUserObjectsChanged != XMLBoolean.Null))
                    {
                        RaiseE2KGDIOrUserObjectsUsageChanged(this, new E2KGDIOrObjectsUsageEventArgs(_gdiHandlesOverLimit, _gdiHandlesMaximum, _gdiHandlesLimit, yGdiHandles, _userObjectsOverLimit, _userObjectsMaximum, _userObjectsLimit, yUserObjects));
                    }
                }
            }
            // Wraps modulo CHECK_INTERVAL_SECONDS, so the counter cycles 0 to 9, and the check
            // runs again on the next call that sees 0.
            _checkCount++;
            _checkCount %= CHECK_INTERVAL_SECONDS;
        }
    }
}
