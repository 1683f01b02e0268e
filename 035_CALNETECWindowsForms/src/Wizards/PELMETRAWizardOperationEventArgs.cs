/*
 * Event data for a wizard operation. It carries the operation type, the object that raised it and
 * the wizard control active at that moment, and, as CancelEventArgs, lets handlers set Cancel.
 * IsPreviewButtonClick groups the four preview button types so handlers can tell a button preview
 * apart from other operations.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Wizards
{
    public class PELMETRAWizardOperationEventArgs : CancelEventArgs
    {
        private PELMETRAWizardOperationEventType _operationType;
        private Object _sender;
        private Control _activeWizardControl;

        public PELMETRAWizardOperationEventArgs(PELMETRAWizardOperationEventType yOperationType, Object ySender, Control yActiveWizardControl)
        {
            this._operationType = yOperationType;
            _sender = ySender;
            _activeWizardControl = yActiveWizardControl;
        }

        public PELMETRAWizardOperationEventType OperationType
        {
            get
            {
                return this._operationType;
            }
        }

        public Object Sender
        {
            get
            {
                return _sender;
            }
        }

        public Object SenderControl
        {
            get
            {
                // Null when the sender is not a Control; Sender still returns the original object.
                return _sender as Control;
            }
        }

        public Control ActiveWizardControl
        {
            get
            {
                return _activeWizardControl;
            }
        }

        public bool IsPreviewButtonClick
        {
            get
            {
                // True only for the Back, Next, Finish and Cancel preview types; every other
                // operation type gives false.
                return _operationType == PELMETRAWizardOperationEventType.PreviewBackButtonClick || _operationType == PELMETRAWizardOperationEventType.PreviewNextButtonClick || _operationType == PELMETRAWizardOperationEventType.PreviewFinishButtonClick || _operationType == PELMETRAWizardOperationEventType.PreviewCancelButtonClick;
            }
        }
    }
}
