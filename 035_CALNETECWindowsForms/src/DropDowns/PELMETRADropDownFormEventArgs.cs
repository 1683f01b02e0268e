using System.ComponentModel;

namespace CALNETEC.Windows.Forms.DropDowns
{
    /// <summary>
    /// represents event data for the PELMETRA DropDown
    /// </summary>
    public class PELMETRADropDownFormEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Cancel is inherited from CancelEventArgs; setting it during the closing notification
        /// stops the popup from closing.
        /// </summary>
        private PELMETRADropDownPopupFormBase _popupForm;

        /// <summary>
        ///  Register a new event with the specified popupForm.
        /// </summary>
        public PELMETRADropDownFormEventArgs(PELMETRADropDownPopupFormBase yPopupForm)
        {
            _popupForm = yPopupForm;
        }

        /// <summary>
        /// Returns the popupForm object associated with this event.
        /// </summary>
        public PELMETRADropDownPopupFormBase PopupForm
        {
            get { return _popupForm; }
        }
    }

}
