/*
 * Event data for the check-box group boxes. PELMETRACheckChangeEventArgs reports the state after a
 * change, while PELMETRACheckChangingEventArgs adds Cancel so a handler can veto a proposed state.
 */
using System;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.GroupBoxes
{
    public class PELMETRACheckChangeEventArgs : EventArgs
    {
        private bool _checked;

        public PELMETRACheckChangeEventArgs(bool yChecked)
        {
            _checked = yChecked;
        }

        public bool Checked
        {
            get { return _checked; }
            set { _checked = value; }
        }
    }

    public class PELMETRACheckChangingEventArgs : CancelEventArgs
    {
        private bool _checked;

        public PELMETRACheckChangingEventArgs(bool yChecked)
        {
            _checked = yChecked;
        }

        /// <summary>
        /// PELMETRACheckedGroupBoxPanel reads only Cancel back from these args.
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set { _checked = value; }
        }
    }
}
