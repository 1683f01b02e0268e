using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.DataGridViews {
    /// <summary>
    /// Text cell whose text wraps, so that it is shown and edited over several lines.
    /// </summary>
    public class PELMETRAMultiTextCell : DataGridViewTextBoxCell {

        public PELMETRAMultiTextCell()
            : base() {
            // With WrapMode True the editing text box becomes multi-line.
            Style.WrapMode = DataGridViewTriState.True;
        }

        public override Type ValueType {
            get { return typeof(string); }
        }
    }
}
