/*
 * Carries a row control of type IE2KSimpleListPanelRow and its integer position to the handlers of
 * row events. Both values are set by the constructor and stay writable, so a handler can replace
 * them after the event is raised.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Panels {
    /// <summary>
    /// Defines the data of the events
    /// </summary>
    // ----------------------------------------------------------------------------------------

    public class PELMETRASimpleListPanelRowEventArgs : EventArgs {
        #region private members

        private IE2KSimpleListPanelRow _control = null;
        private int _index = 0;

        #endregion
        #region public members

        /// <summary>
        /// Stores both arguments unchecked, so a null control or a negative index passes through as
        /// given.
        /// </summary>
        public PELMETRASimpleListPanelRowEventArgs(IE2KSimpleListPanelRow yControl, int yIndex) {
            _control = yControl;
            _index = yIndex;
        }

        #endregion
        #region properties

        public IE2KSimpleListPanelRow Control {
            get {
                return _control;
            }
            set {
                _control = value;
            }
        }
        public int Index {
            get {
                return _index;
            }
            set {
                _index = value;
            }
        }
        #endregion
    }
    // ----------------------------------------------------------------------------------------

}
