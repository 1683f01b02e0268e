/*
 * Saves a RichTextBox's selection start and length when created and restores them on Dispose, so
 * code inside a using block can move the selection freely.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    public class PELMETRARichTextSelectionStack : IDisposable
    {
        #region Construction

        public PELMETRARichTextSelectionStack(RichTextBox yRTFBox)
        {
            _rtfBox = yRTFBox;
            _selectionStart = _rtfBox.SelectionStart;
            _selectionLenght = _rtfBox.SelectionLength;
        }
        #endregion

        #region events
        /// <summary>
        /// Factory meant for a using statement around selection-changing code. Nested blocks are
        /// disposed innermost first, so their saved selections come back in reverse order, like a
        /// stack.
        /// </summary>
        public static PELMETRARichTextSelectionStack PushPopSection(RichTextBox yRTFBox)
        {
            return new PELMETRARichTextSelectionStack(yRTFBox);
        }
        /// <summary>
        /// The start is restored before the length. The box reference is then cleared, so call
        /// Dispose only once per instance.
        /// </summary>
        public void Dispose()
        {
            _rtfBox.SelectionStart = _selectionStart;
            _rtfBox.SelectionLength = _selectionLenght;
            _rtfBox = null;
        }

        #endregion

        #region data members
        private RichTextBox _rtfBox;
        private int _selectionStart;
        private int _selectionLenght;

        #endregion
    }

}
