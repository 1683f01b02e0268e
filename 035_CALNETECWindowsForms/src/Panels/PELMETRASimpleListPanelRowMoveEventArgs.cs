/*
 * Extends the row event data with the position a row moves to, while the starting position stays
 * in the inherited Index. NewIndex can be changed by a handler, just like the base values.
 */
using System;

namespace CALNETEC.Windows.Forms.Panels {
    // ----------------------------------------------------------------------------------------

    [Serializable]
    public class PELMETRASimpleListPanelRowMoveEventArgs : PELMETRASimpleListPanelRowEventArgs {
        #region private members

        private int _newIndex;

        #endregion
        #region public members

        /// <summary>
        /// yIndex becomes the base Index and yNewIndex is stored separately; nothing ties the two
        /// values together.
        /// </summary>
        public PELMETRASimpleListPanelRowMoveEventArgs(IE2KSimpleListPanelRow yControl, int yIndex, int yNewIndex)
            : base(yControl, yIndex) {
            _newIndex = yNewIndex;
        }

        #endregion
        #region properties

        public int NewIndex {
            get {
                return _newIndex;
            }
            set {
                _newIndex = value;
            }
        }
        #endregion
    }
    // ----------------------------------------------------------------------------------------

}
