/*
 * Extender that gives other controls ShowMouseState and RedirectEvents properties and ties their
 * mouse events to a single target control. Turning either property on registers the control in
 * _htControls and hooks seven mouse handlers on it. Each handler looks up the control's
 * MouseEventActions and recolors the target through E2XShowColorsByMouseState when ShowMouseState
 * is on. When the target implements IE2KMouseEventsConsumer and the matching flag is set, the
 * handler also calls the consumer with args that carry the source control. The target's own move,
 * enter and leave handlers recolor it too but skip redirection args, and Dispose unhooks both
 * sides.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.UIEditors;

namespace CALNETEC.Windows.Forms
{
    [ProvideProperty("ShowMouseState", typeof(Control))]
    [ProvideProperty("RedirectEvents", typeof(Control))]
    [Category(@"PELMETRAMouseEvents")]
    public class PELMETRAMouseEventsProvider : Component, IExtenderProvider
    {
        /// <summary>
        /// Per-control settings stored in _htControls; a new instance starts with the default
        /// values of bool and of the enum.
        /// </summary>
        public class MouseEventActions
        {
            private bool _showMouseState;
            private PELMETRAMouseEvents _redirectEvents;

            public MouseEventActions()
            {
            }

            public bool ShowMouseState
            {
                get
                {
                    return _showMouseState;
                }

                set
                {
                    _showMouseState = value;
                }
            }

            public PELMETRAMouseEvents RedirectEvents
            {
                get
                {
                    return _redirectEvents;
                }

                set
                {
                    _redirectEvents = value;
                }
            }
        }

        #region IExtenderProvider member

        /// <summary>
        /// Assigned only through the TargetControl setter.
        /// </summary>
        private Control _targetControl;

        /// <summary>
        /// Offers the extender properties to any Control except the target itself, and to nothing
        /// while no target is set.
        /// </summary>
        public bool CanExtend(object extendee)
        {
            if (_targetControl == null || extendee == _targetControl)
            {
                return false;
            }

            if (extendee is Control)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Recolors the target, not the control that raised the event, and does nothing without a
        /// target; the Leave handler is the only caller that passes false.
        /// </summary>
        public void ShowColorsByMouseState(bool yActive = true)
        {
            if (_targetControl != null)
            {
                _targetControl.E2XShowColorsByMouseState(yActive);
            }
        }

        [DefaultValue(false)]
        [Category(@"PELMETRAMouseEvents")]
        public bool GetShowMouseState(Control yControl)
        {
            // A control that was never registered reports false, and no entry is created for it.
            return _htControls.ContainsKey(yControl) && _htControls[yControl].ShowMouseState;
        }

        [DefaultValue(false)]
        [Category(@"PELMETRAMouseEvents")]
        public void SetShowMouseState(Control yControl, bool yShowMouseState)
        {
            // true registers the control and hooks its handlers if needed; false only clears the
            // flag, so the control stays registered with its handlers attached.
            if (yShowMouseState == true)
            {
                if (!_htControls.ContainsKey(yControl))
                {
                    AddControl(yControl);
                }

                _htControls[yControl].ShowMouseState = yShowMouseState;
            }
            else
            {
                if (_htControls.ContainsKey(yControl))
                {
                    _htControls[yControl].ShowMouseState = false;
                }
            }
        }

        [DefaultValue(PELMETRAMouseEvents.None)]
        [Category(@"PELMETRAMouseEvents")]
        [Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(UITypeEditor))]
        public PELMETRAMouseEvents GetRedirectEvents(Control yControl)
        {
            // Reads None whenever the target does not implement IE2KMouseEventsConsumer, even if a
            // value is stored, matching the handlers, which forward only to a consumer.
            return _targetControl is IE2KMouseEventsConsumer
                   ? _htControls.ContainsKey(yControl)
                     ? _htControls[yControl].RedirectEvents
                     : PELMETRAMouseEvents.None
                   : PELMETRAMouseEvents.None;
        }

        [DefaultValue(PELMETRAMouseEvents.None)]
        [Category(@"PELMETRAMouseEvents")]
        [Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(UITypeEditor))]
        public void SetRedirectEvents(Control yControl, PELMETRAMouseEvents yRedirectEvents)
        {
            // Any value except None registers the control; None only clears the value on an entry
            // that already exists.
            if (yRedirectEvents != PELMETRAMouseEvents.None)
            {
                if (!_htControls.ContainsKey(yControl))
                {
                    AddControl(yControl);
                }

                // The value is stored even when the target is not a consumer; GetRedirectEvents
                // then reports None for it.
                _htControls[yControl].RedirectEvents = yRedirectEvents;
            }
            else
            {
                if (_htControls.ContainsKey(yControl))
                {
                    _htControls[yControl].RedirectEvents = PELMETRAMouseEvents.None;
                }
            }
        }

        #endregion IExtenderProvider member

        /// <summary>
        /// Creates a fresh settings entry, replacing any existing one, and subscribes the seven
        /// handlers; both setters check ContainsKey first so the handlers are not attached twice.
        /// </summary>
        private void AddControl(Control yControl)
        {
            _htControls[yControl] = new MouseEventActions();

            yControl.MouseClick += _control_MouseClick;
            yControl.MouseDoubleClick += _control_MouseDoubleClick;
            yControl.MouseMove += _control_MouseMove;

            yControl.MouseEnter += _control_MouseEnter;
            yControl.MouseLeave += _control_MouseLeave;

            yControl.MouseDown += _control_MouseDown;
            yControl.MouseUp += _control_MouseUp;
        }

        /// <summary>
        /// Reverse of AddControl: it unsubscribes the same seven handlers and drops the entry; it
        /// is called only from Dispose.
        /// </summary>
        private void RemoveControl(Control yControl)
        {
            yControl.MouseClick -= _control_MouseClick;
            yControl.MouseDoubleClick -= _control_MouseDoubleClick;
            yControl.MouseMove -= _control_MouseMove;

            yControl.MouseEnter -= _control_MouseEnter;
            yControl.MouseLeave -= _control_MouseLeave;

            yControl.MouseDown -= _control_MouseDown;
            yControl.MouseUp -= _control_MouseUp;

            _htControls.Remove(yControl);
        }

        /// <summary>
        /// Maps each registered control to its settings; it is set to null on Dispose.
        /// </summary>
        private HashtableEx<Control, MouseEventActions> _htControls =
            new HashtableEx<Control, MouseEventActions>();

        public PELMETRAMouseEventsProvider()
            : base()
        {
        }

        public PELMETRAMouseEventsProvider(IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// The finalizer calls Dispose(false), which skips all unhooking and only reaches
        /// base.Dispose.
        /// </summary>
        ~PELMETRAMouseEventsProvider()
        {
            Dispose(false);
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category(@"PELMETRAMouseEvents")]
        public Control TargetControl
        {
            get
            {
                return _targetControl;
            }

            // Hooks move, enter and leave on the new target; Dispose later unhooks them from
            // whatever control is the target at that time.
            set
            {
                _targetControl = value;
                if (_targetControl != null)
                {
                    _targetControl.MouseMove += _targetControl_MouseMove;
                    _targetControl.MouseEnter += _targetControl_MouseEnter;
                    _targetControl.MouseLeave += _targetControl_MouseLeave;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_htControls != null)
                {
                    // Iterates over a key array because RemoveControl removes entries from
                    // _htControls during the loop.
                    foreach (Control k in _htControls.KeysToArray())
                    {
                        // This clears the flag and unhooks the handlers on the child controls
                        // before the table is cleared.
                        SetShowMouseState(k, false);
                        RemoveControl(k);
                    }

                    _htControls.Clear();
                }

                _htControls = null;

                if (_targetControl != null)
                {
                    _targetControl.MouseMove -= _targetControl_MouseMove;
                    _targetControl.MouseEnter -= _targetControl_MouseEnter;
                    _targetControl.MouseLeave -= _targetControl_MouseLeave;
                }

                _targetControl = null;
            }

            base.Dispose(disposing);
        }

        private void _control_MouseClick(object sender, MouseEventArgs e)
        {
            var c = sender as Control;
            // Senders that are not Controls are ignored; the same lookup, recolor and forward
            // steps repeat in each source handler below.
            if (c != null)
            {
                // Dispose unhooks these handlers before it sets the table to null.
                var ea = _htControls[c];
                if (ea != null)
                {
                    if (ea.ShowMouseState)
                    {
                        ShowColorsByMouseState(true);
                    }

                    // The forwarded args copy the button, click count, position and wheel delta of
                    // the original event and add the source control.
                    if (_targetControl is IE2KMouseEventsConsumer consumer && ea.RedirectEvents.HasFlag(PELMETRAMouseEvents.Click))
                    {
                        consumer.PerformMouseClick(sender, new PELMETRARedirectionMouseEventArgs(c, e));
                    }

                }
            }
        }

        private void _control_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var c = sender as Control;
            if (c != null)
            {
                var ea = _htControls[c];
                if (ea != null)
                {
                    if (ea.ShowMouseState)
                    {
                        ShowColorsByMouseState(true);
                    }

                    if (_targetControl is IE2KMouseEventsConsumer consumer && ea.RedirectEvents.HasFlag(PELMETRAMouseEvents.DoubleClick))
                    {
                        consumer.PerformMouseDoubleClick(sender, new PELMETRARedirectionMouseEventArgs(c, e));
                    }

                }
            }
        }

        private void _control_MouseMove(object sender, MouseEventArgs e)
        {
            var c = sender as Control;
            if (c != null)
            {
                var ea = _htControls[c];
                if (ea != null)
                {
                    if (ea.ShowMouseState)
                    {
                        ShowColorsByMouseState(true);
                    }

                    // Move is forwarded only when its flag is present.
                    if (_targetControl is IE2KMouseEventsConsumer consumer && ea.RedirectEvents.HasFlag(PELMETRAMouseEvents.Move))
                    {
                        consumer.PerformMouseMove(sender, new PELMETRARedirectionMouseEventArgs(c, e));
                    }

                }
            }
        }

        private void _control_MouseEnter(object sender, EventArgs e)
        {
            var c = sender as Control;
            if (c != null)
            {
                var ea = _htControls[c];
                if (ea != null)
                {
                    if (ea.ShowMouseState)
                    {
                        ShowColorsByMouseState(true);
                    }

                    // Enter and Leave carry plain EventArgs, so they are wrapped in
                    // PELMETRARedirectionEventArgs instead of the mouse variant.
                    if (_targetControl is IE2KMouseEventsConsumer consumer && ea.RedirectEvents.HasFlag(PELMETRAMouseEvents.Enter))
                    {
                        consumer.PerformMouseEnter(sender, new PELMETRARedirectionEventArgs(c, e));
                    }
                }
            }
        }

        private void _control_MouseLeave(object sender, EventArgs e)
        {
            var c = sender as Control;
            if (c != null)
            {
                var ea = _htControls[c];
                if (ea != null)
                {
                    if (ea.ShowMouseState)
                    {
                        // Leave is the only source event that calls ShowColorsByMouseState with
                        // false.
                        ShowColorsByMouseState(false);
                    }

                    if (_targetControl is IE2KMouseEventsConsumer consumer && ea.RedirectEvents.HasFlag(PELMETRAMouseEvents.Leave))
                    {
                        consumer.PerformMouseLeave(sender, new PELMETRARedirectionEventArgs(c, e));
                    }
                }
            }
        }

        /// <summary>
        /// Down and Up never forward to the consumer; they only recolor the target.
        /// </summary>
        private void _control_MouseDown(object sender, MouseEventArgs e)
        {
            var c = sender as Control;
            if (c != null)
            {
                var ea = _htControls[c];
                if (ea != null)
                {
                    if (ea.ShowMouseState)
                    {
                        ShowColorsByMouseState(true);
                    }
                }
            }
        }

        private void _control_MouseUp(object sender, MouseEventArgs e)
        {
            var c = sender as Control;
            if (c != null)
            {
                var ea = _htControls[c];
                if (ea != null)
                {
                    if (ea.ShowMouseState)
                    {
                        ShowColorsByMouseState(true);
                    }
                }
            }
        }

        /// <summary>
        /// Events whose args are redirection args are skipped, so this handler recolors the target
        /// only for the target's own mouse activity.
        /// </summary>
        private void _targetControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (!(e is PELMETRARedirectionMouseEventArgs))
            {
                ShowColorsByMouseState(true);
            }
        }

        private void _targetControl_MouseEnter(object sender, EventArgs e)
        {
            if (!(e is PELMETRARedirectionEventArgs))
            {
                ShowColorsByMouseState(true);
            }
        }

        private void _targetControl_MouseLeave(object sender, EventArgs e)
        {
            if (!(e is PELMETRARedirectionEventArgs))
            {
                ShowColorsByMouseState(false);
            }
        }
    }
}
