/*
 * Holds a decimal that is shown with three decimals and optionally a trailing percent sign, and is
 * edited through a nested percent text box. When editing starts, InitializeEditingControl strips
 * "%" from the shown text, converts it to a decimal, and passes that decimal's plain text to the
 * base. The base hands the text to the control's EditingControlFormattedValue setter. Each
 * DecimalValue change in the control marks the cell dirty, and the control's getter returns
 * DecimalValue as plain text for the base cell to parse into the decimal ValueType.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.DataGridViews {
    public class PELMETRAZinsenCell : DataGridViewTextBoxCell {

        /// <summary>
        /// Starts true, so new cells append the percent sign.
        /// </summary>
        private bool _showZinsenSymbol = true;

        [DefaultValue(false)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowZinsenSymbol {
            get { return _showZinsenSymbol; }
            set { _showZinsenSymbol = value; }
        }

        /// <summary>
        /// Copied into the editing control when editing starts, if the column is a
        /// PELMETRAZinsenColumn.
        /// </summary>
        private HorizontalAlignment _textAlign = HorizontalAlignment.Left;

        [DefaultValue(typeof(HorizontalAlignment), "Left")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public HorizontalAlignment TextAlign {
            get { return _textAlign; }
            set { _textAlign = value; }
        }

        public PELMETRAZinsenCell()
            : base() {
        }

        /// <summary>
        /// Copies both display options onto the clone, so clones such as row templates keep them
        /// instead of reverting to the field initial values.
        /// </summary>
        public override object Clone() {
            PELMETRAZinsenCell cell = base.Clone() as PELMETRAZinsenCell;
            cell.ShowZinsenSymbol = ShowZinsenSymbol;
            cell.TextAlign = TextAlign;
            return cell;
        }

        protected override object GetFormattedValue(object value, int rowIndex,
            ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter,
            TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context) {
            
            // Example: 5.25m with the symbol gives "5.250%" and 0.5m without it gives "0.500".
            // There are always three decimals, at least one integer digit and the current
            // culture's separator. Non-decimal values such as null go to the base formatting.
            if (value is Decimal) {
                if (ShowZinsenSymbol) {
                    return (string.Format("{0:##0.000}", (decimal)value)) + "%";
                } else {
                    return (string.Format("{0:##0.000}", (decimal)value));
                }
            } else {
                return base.GetFormattedValue(value, rowIndex,
                                    ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
            }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle) {
            
            // Stays 0 for a null formatted value or a string that is blank once "%" is removed.
            decimal decimalValue = 0;

            if (initialFormattedValue == null) {
                decimalValue = 0;
            } else if (initialFormattedValue is decimal) {
                // Here the cell's stored Value is used, not the formatted argument.
                decimalValue = (decimal)Value;
            } else if (initialFormattedValue is string && ((string)initialFormattedValue).Replace("%", "").Trim().Length > 0) {
                // Example: "5.250%" becomes "5.250", then 5.250m under a culture that uses "." as
                // the separator. Text that is not a number makes Convert.ToDecimal throw a
                // FormatException.
                decimalValue = Convert.ToDecimal(((string)initialFormattedValue).Replace("%", "").Trim());
            }
            
            // The grid has already created this control from EditType before this method runs.
            PELMETRAZinsenGridTextBox gridControl = DataGridView.EditingControl as PELMETRAZinsenGridTextBox;
            
            // The alignment is set only when the owning column is a PELMETRAZinsenColumn. The value
            // comes from this cell, not from the column.
            if (OwningColumn is PELMETRAZinsenColumn) {
                gridControl.TextAlign = TextAlign;
            }
   
            // The base receives the plain decimal text, without "%" or fixed decimals, and passes
            // it on to the control's setter.
            base.InitializeEditingControl(rowIndex, decimalValue.ToString(), dataGridViewCellStyle);
        }
        
        public override Type EditType {
            get {
                return typeof(PELMETRAZinsenGridTextBox);
            }
        }

        /// <summary>
        /// The base cell parses the editor's text into this type on commit.
        /// </summary>
        public override Type ValueType {
            get {
                return typeof(decimal);
            }
        }

        /// <summary>
        /// New rows start at zero.
        /// </summary>
        public override object DefaultNewRowValue {
            get {
                return 0m;
            }
        }

        #region PELMETRAZinsenGridTextBox Class

        /// <summary>
        /// Percent text box that the grid hosts while a PELMETRAZinsenCell is being edited.
        /// </summary>
        public class PELMETRAZinsenGridTextBox : PELMETRAPercentTextBox, IDataGridViewEditingControl {
            
            private System.Windows.Forms.DataGridView dataGridView;
            private bool valueChanged = false;
            /// <summary>
            /// Row being edited, stored only for the grid to read back.
            /// </summary>
            private int rowIndex;

            // Implements the IDataGridViewEditingControl interface. 
            public PELMETRAZinsenGridTextBox() {
            }

            // Implements the IDataGridViewEditingControl
            //    .EditingControlFormattedValue property.
            public object EditingControlFormattedValue {
                get {
                    // Plain ToString with no percent sign or fixed decimals. Example: 5.25m gives
                    // "5.25", which the base cell parses back to a decimal.
                    return DecimalValue.ToString();
                }
                set {
                    // Null becomes 0 and a decimal is taken as is. A string has to parse as a
                    // double in the current culture before it is converted to decimal. Values of
                    // any other type leave DecimalValue unchanged.
                    if (value == null) {
                        DecimalValue = 0.0m;
                    } else if (value is Decimal) {
                        DecimalValue = (decimal)value;
                    } else if ( value is String) {
                        DecimalValue = Convert.ToDecimal(Convert.ToDouble((string)value));
                    }
                }
            }

            // Implements the 
            // IDataGridViewEditingControl.GetEditingControlFormattedValue method.
            public object GetEditingControlFormattedValue(
                DataGridViewDataErrorContexts context) {
                return EditingControlFormattedValue;
            }

            // Implements the 
            // IDataGridViewEditingControl.ApplyCellStyleToEditingControl method.
            public void ApplyCellStyleToEditingControl(
                DataGridViewCellStyle dataGridViewCellStyle) {
                // Font and colours follow the cell style. Alignment does not come from the style;
                // it is set from the cell's TextAlign in InitializeEditingControl.
                this.Font = dataGridViewCellStyle.Font;
                this.ForeColor = dataGridViewCellStyle.ForeColor;
                this.BackColor = dataGridViewCellStyle.BackColor;
            }

            // Implements the IDataGridViewEditingControl.EditingControlRowIndex 
            // property.
            public int EditingControlRowIndex {
                get {
                    return rowIndex;
                }
                set {
                    rowIndex = value;
                }
            }

            // Implements the IDataGridViewEditingControl
            // .EditingControlWantsInputKey method.
            public bool EditingControlWantsInputKey(
                Keys key, bool dataGridViewWantsInputKey) {
                // Let the text box handle the keys listed.
                switch (key & Keys.KeyCode) {
                    // Only Home, End, Left and Right stay with the text box; Up, Down and every
                    // other key are left to the grid.
                    case Keys.Home:
                    case Keys.End:
                    case Keys.Left:
                    case Keys.Right:
                        return true;
                    default:
                        return false;
                }
            }

            // Implements the 
            // IDataGridViewEditingControl.PrepareEditingControlForEdit method.
            public void PrepareEditingControlForEdit(bool selectAll) {
                // No preparation needs to be done.
            }

            // Implements the IDataGridViewEditingControl
            // .RepositionEditingControlOnValueChange property.
            public bool RepositionEditingControlOnValueChange {
                get {
                    // The editing control keeps its position when the value changes.
                    return false;
                }
            }

 

            // Implements the IDataGridViewEditingControl
            // .EditingControlDataGridView property.
            public DataGridView EditingControlDataGridView {
                get {
                    return dataGridView;
                }
                set {
                    dataGridView = value;
                }
            }

            // Implements the IDataGridViewEditingControl
            // .EditingControlValueChanged property.
            public bool EditingControlValueChanged {
                get {
                    return valueChanged;
                }
                set {
                    valueChanged = value;
                }
            }

            // Implements the IDataGridViewEditingControl
            // .EditingPanelCursor property.
            public Cursor EditingPanelCursor {
                get {
                    return base.Cursor;
                }
            }

            /// <summary>
            /// Every change in value marks the cell dirty; the grid stores the value when the edit is
            /// committed. The call assumes the control is hosted in a grid.
            /// </summary>
            protected override void OnDecimalValueChanged(PELMETRADecimalTextBoxEventArgs e) {
                // The grid reads and resets this flag through EditingControlValueChanged.
                valueChanged = true;
                // Notify the DataGridView that the contents of the cell have changed.
                EditingControlDataGridView.NotifyCurrentCellDirty(true);
                base.OnDecimalValueChanged(e);
            }
        }

        #endregion //PELMETRAZinsenGridTextBox Class


    }

}
