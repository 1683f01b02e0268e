using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Collects the change events of the controls it is set on (designer property
    /// EventNotification) and reports each of them as one PELMETRAEventOccurred, so a data control
    /// or form learns that its data changed. It reports only once it is active (see
    /// SetParentForDebug).
    /// </summary>
    [ProvideProperty("EventNotification", typeof(Control))]
    public class PELMETRAEventNotificationController : Component, IExtenderProvider
    {
        private Dictionary<Control, bool> _controls = new Dictionary<Control, bool>();
        private Control _parent;
        private PELMETRANotificationStartFromType _startFrom = PELMETRANotificationStartFromType.Immediately;
        private bool _active = true;

        #region Events

        private object _eventKeyPELMETRAEventOccurred = new object();

        [Category("PELMETRAEventNotificationController")]
        public event PELMETRANotificationEventHandler PELMETRAEventOccurred
        {
            add { Events.AddHandler(_eventKeyPELMETRAEventOccurred, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAEventOccurred, value); }
        }

        private void RaisePELMETRAEventOccurred(object ySender, PELMETRANotificationEventArgs yArgs)
        {
            if (!_active || DesignMode)
                return;
            if (Events[_eventKeyPELMETRAEventOccurred] is PELMETRANotificationEventHandler eventDelegate)
                eventDelegate(ySender, yArgs);
        }

        #endregion

        public PELMETRAEventNotificationController()
        {
        }

        public PELMETRAEventNotificationController(IContainer yContainer)
            : this()
        {
            yContainer.Add(this);
        }

        /// <summary>
        /// Sets the control the notifications belong to and from when on they are reported:
        /// immediately, once the parent's handle exists, or after
        /// PELMETRASetActiveIfNotificationStartUpWasManually.
        /// </summary>
        public void SetParentForDebug(Control yParent, PELMETRANotificationStartFromType yStartFrom = PELMETRANotificationStartFromType.Immediately)
        {
            if (_parent != null)
                _parent.HandleCreated -= new EventHandler(Parent_HandleCreated);

            _parent = yParent;
            _startFrom = yStartFrom;

            switch (yStartFrom)
            {
                case PELMETRANotificationStartFromType.Immediately:
                    _active = true;
                    break;
                case PELMETRANotificationStartFromType.ParentHandleCreated:
                    _active = yParent != null && yParent.IsHandleCreated;
                    if (!_active && yParent != null)
                        yParent.HandleCreated += new EventHandler(Parent_HandleCreated);
                    break;
                default:
                    _active = false;
                    break;
            }
        }

        private void Parent_HandleCreated(object sender, EventArgs e)
        {
            _parent.HandleCreated -= new EventHandler(Parent_HandleCreated);
            _active = true;
        }

        public void PELMETRASetActiveIfNotificationStartUpWasManually()
        {
            if (_startFrom == PELMETRANotificationStartFromType.Manually)
                _active = true;
        }

        #region IExtenderProvider

        public bool CanExtend(object extendee)
        {
            return extendee is Control && extendee != _parent;
        }

        [DefaultValue(false)]
        [Category("PELMETRAEventNotificationController")]
        public bool GetEventNotification(Control yControl)
        {
            return _controls.ContainsKey(yControl);
        }

        public void SetEventNotification(Control yControl, bool yNotify)
        {
            if (yNotify)
            {
                if (!_controls.ContainsKey(yControl))
                {
                    _controls[yControl] = true;
                    HookControl(yControl, true);
                }
            }
            else if (_controls.ContainsKey(yControl))
            {
                _controls.Remove(yControl);
                HookControl(yControl, false);
            }
        }

        #endregion

        /// <summary>
        /// A control that notifies by itself is forwarded as it is; the standard controls are
        /// hooked on the event that tells their value changed.
        /// </summary>
        private void HookControl(Control yControl, bool yHook)
        {
            if (yControl is IE2KEventNotifier notifier)
            {
                if (yHook) notifier.PELMETRAEventOccurred += Notifier_PELMETRAEventOccurred;
                else notifier.PELMETRAEventOccurred -= Notifier_PELMETRAEventOccurred;
            }
            else if (yControl is CheckBox checkBox)
            {
                if (yHook) checkBox.CheckedChanged += Control_CheckChanged;
                else checkBox.CheckedChanged -= Control_CheckChanged;
            }
            else if (yControl is RadioButton radioButton)
            {
                if (yHook) radioButton.CheckedChanged += Control_CheckChanged;
                else radioButton.CheckedChanged -= Control_CheckChanged;
            }
            else if (yControl is NumericUpDown numericUpDown)
            {
                if (yHook) numericUpDown.ValueChanged += Control_ValueChanged;
                else numericUpDown.ValueChanged -= Control_ValueChanged;
            }
            else if (yControl is DateTimePicker dateTimePicker)
            {
                if (yHook) dateTimePicker.ValueChanged += Control_ValueChanged;
                else dateTimePicker.ValueChanged -= Control_ValueChanged;
            }
            else if (yControl is ListControl listControl)
            {
                if (yHook) listControl.SelectedValueChanged += Control_SelectedValueChanged;
                else listControl.SelectedValueChanged -= Control_SelectedValueChanged;
                if (yControl is ComboBox comboBox && comboBox.DropDownStyle != ComboBoxStyle.DropDownList)
                {
                    if (yHook) comboBox.TextChanged += Control_TextChanged;
                    else comboBox.TextChanged -= Control_TextChanged;
                }
            }
            else
            {
                if (yHook) yControl.TextChanged += Control_TextChanged;
                else yControl.TextChanged -= Control_TextChanged;
            }
        }

        private void Notifier_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
        {
            RaisePELMETRAEventOccurred(sender, e);
        }

        private void Control_CheckChanged(object sender, EventArgs e)
        {
            RaisePELMETRAEventOccurred(sender, new PELMETRANotificationEventArgs(sender, PELMETRANotificationEventType.ControlCheckChange, ""));
        }

        private void Control_ValueChanged(object sender, EventArgs e)
        {
            RaisePELMETRAEventOccurred(sender, new PELMETRANotificationEventArgs(sender, PELMETRANotificationEventType.ControlValueChange, ""));
        }

        private void Control_SelectedValueChanged(object sender, EventArgs e)
        {
            RaisePELMETRAEventOccurred(sender, new PELMETRANotificationEventArgs(sender, PELMETRANotificationEventType.SelectedValueChange, ""));
        }

        private void Control_TextChanged(object sender, EventArgs e)
        {
            RaisePELMETRAEventOccurred(sender, new PELMETRANotificationEventArgs(sender, PELMETRANotificationEventType.ControlTextChange, ""));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (Control control in new List<Control>(_controls.Keys))
                {
                    HookControl(control, false);
                }
                _controls.Clear();
                if (_parent != null)
                    _parent.HandleCreated -= new EventHandler(Parent_HandleCreated);
                _parent = null;
            }
            base.Dispose(disposing);
        }
    }
}
