using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;

namespace CALNETEC.Windows.Forms.DataGridViews {
    /// <summary>
    /// Column for interest rates that uses PELMETRAZinsenCell as its template and holds the display
    /// options for the percent sign and the text alignment.
    /// </summary>
    public class PELMETRAZinsenColumn : DataGridViewColumn {

        private bool _showZinsenSymbol = true;

        [DefaultValue(true)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowZinsenSymbol {
            get { return _showZinsenSymbol; }
            set { _showZinsenSymbol = value; }
        }

        private HorizontalAlignment _textAlign = HorizontalAlignment.Left;

        [DefaultValue(typeof(HorizontalAlignment), "Left")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public HorizontalAlignment TextAlign {
            get { return _textAlign; }
            set { _textAlign = value; }
        }

        public PELMETRAZinsenColumn()
            : base( new PELMETRAZinsenCell()) {
        }

        /// <summary>
        /// Both properties are copied by hand because the base Clone does not copy them.
        /// </summary>
        public override object Clone() {
            PELMETRAZinsenColumn cell = base.Clone() as PELMETRAZinsenColumn;
            cell.ShowZinsenSymbol = ShowZinsenSymbol;
            cell.TextAlign = TextAlign;
            return cell;
        }

        public override DataGridViewCell CellTemplate {
            get {
                return base.CellTemplate;
            }
            set {
                // Null is allowed. Any other template must be a type that PELMETRAZinsenCell can be
                // assigned to.
                if (value != null && 
                    !value.GetType().IsAssignableFrom(typeof(PELMETRAZinsenCell))) {
                    throw new InvalidCastException("Must be a DGVZinsenCell");
                }
                base.CellTemplate = value;
            }

        }
    }

}
