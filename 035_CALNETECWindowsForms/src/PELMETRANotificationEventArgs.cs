using System;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// What kind of change a control reports through PELMETRAEventOccurred.
    /// </summary>
    public enum PELMETRANotificationEventType
    {
        None,
        Unknown,
        ControlTextChange,
        ControlValueChange,
        ControlCheckChange,
        ControlClick,
        ControlValidate,
        SelectedValueChange,
        SelectionChangeCommitted,
        TimerTextChange,
        ForcedNotification,
        SuppressNotification
    }

    /// <summary>
    /// From when on a PELMETRAEventNotificationController forwards the events of its controls.
    /// </summary>
    public enum PELMETRANotificationStartFromType
    {
        Immediately,
        ParentHandleCreated,
        Manually
    }

    public delegate void PELMETRANotificationEventHandler(object sender, PELMETRANotificationEventArgs e);

    /// <summary>
    /// A change reported by a control: the control, the kind of change and an optional operation
    /// name.
    /// </summary>
    public class PELMETRANotificationEventArgs : EventArgs
    {
        private object _control;
        private PELMETRANotificationEventType _eventType;
        private string _operationName;
        private PELMETRAHashTableContext _htxContext = new PELMETRAHashTableContext();

        /// <summary>
        /// A forced notification of the control, which makes the receiver validate.
        /// </summary>
        public static PELMETRANotificationEventArgs Validate(object yControl)
        {
            return new PELMETRANotificationEventArgs(yControl, PELMETRANotificationEventType.ForcedNotification, "");
        }

        /// <summary>
        /// True for the kinds that report a changed value (and for a forced notification); clicks,
        /// validation requests, suppressed and unknown events are no value change.
        /// </summary>
        public static bool IsValueChange(PELMETRANotificationEventType yEventType)
        {
            switch (yEventType)
            {
                case PELMETRANotificationEventType.ControlTextChange:
                case PELMETRANotificationEventType.ControlValueChange:
                case PELMETRANotificationEventType.ControlCheckChange:
                case PELMETRANotificationEventType.SelectedValueChange:
                case PELMETRANotificationEventType.SelectionChangeCommitted:
                case PELMETRANotificationEventType.TimerTextChange:
                case PELMETRANotificationEventType.ForcedNotification:
                    return true;
                default:
                    return false;
            }
        }

        public PELMETRANotificationEventArgs(object yControl, PELMETRANotificationEventType yEventType, string yOperationName = "")
        {
            _control = yControl;
            _eventType = yEventType;
            _operationName = yOperationName ?? "";
        }

        public object Control
        {
            get { return _control; }
        }

        /// <summary>
        /// Further named values the sender passes along with the notification.
        /// </summary>
        public PELMETRAHashTableContext HTXContext
        {
            get { return _htxContext; }
        }

        public PELMETRANotificationEventType EventType
        {
            get { return _eventType; }
        }

        public string OperationName
        {
            get { return _operationName; }
        }

        /// <summary>
        /// A forced notification asks the receiving data control to validate at once.
        /// </summary>
        public bool IsForceValidationEvent
        {
            get { return _eventType == PELMETRANotificationEventType.ForcedNotification; }
        }
    }
}
