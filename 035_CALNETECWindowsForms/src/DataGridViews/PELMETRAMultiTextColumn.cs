using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;

namespace CALNETEC.Windows.Forms.DataGridViews {
    /// <summary>
    /// Column whose template is a PELMETRAMultiTextCell. MaxInputLength defaults to 32767, which is
    /// Int16.MaxValue.
    /// </summary>
    public class PELMETRAMultiTextColumn : DataGridViewColumn {

        private int _maxInputLength = 32767;

        [DefaultValue(Int16.MaxValue)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int MaxInputLength {
            get { return _maxInputLength; }
            set { _maxInputLength = value; }
        }

        public PELMETRAMultiTextColumn()
            : base(new PELMETRAMultiTextCell()) {
        }

        /// <summary>
        /// DataGridViewColumn.Clone does not know this property, so it is copied here.
        /// </summary>
        public override object Clone() {
            PELMETRAMultiTextColumn cell = base.Clone() as PELMETRAMultiTextColumn;
            cell.MaxInputLength = MaxInputLength;
            return cell;
        }

        public override DataGridViewCell CellTemplate {
            get {
                return base.CellTemplate;
            }
            set {
                // Null is allowed. Any other template must be a type that PELMETRAMultiTextCell can
                // be assigned to.
                if (value != null &&
                    !value.GetType().IsAssignableFrom(typeof(PELMETRAMultiTextCell))) {
                    throw new InvalidCastException("Must be a PELMETRAMultiTextCell");
                }
                base.CellTemplate = value;
            }

        }

    }

}
