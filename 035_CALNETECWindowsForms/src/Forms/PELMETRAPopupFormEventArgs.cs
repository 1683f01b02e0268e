/*
 * Event data that carries a popup form, with the Handled flag inherited from HandledEventArgs so a
 * handler can mark the event as dealt with.
 */
using CALNETEC.Common;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Forms
{
    public class PELMETRAPopupFormEventArgs : HandledEventArgs
    {
        private PELMETRAPopupFormBase _popupForm;
        public PELMETRAPopupFormEventArgs()
        {

        }

        /// <summary>
        /// Stores the popup form the event refers to; the parameterless constructor leaves it null
        /// until PopupForm is set.
        /// </summary>
        public PELMETRAPopupFormEventArgs(PELMETRAPopupFormBase yPopupForm)
        {
            _popupForm = yPopupForm;
        }

        public PELMETRAPopupFormBase PopupForm
        {
            get { return _popupForm; }
            set { _popupForm = value; }
        }
    }
}
