/*
 * Shows a cell value as a name taken from an AnnotatedList and turns edited name text back into a
 * value through the same list, using a hosted drop-down while editing. For display,
 * GetFormattedValue passes the value to GetName. On commit, the editing control reports its
 * selection as name text, and ParseFormattedValue turns that text back into a value with GetTag.
 * When editing starts, InitializeEditingControl copies the owning column's list and placeholder
 * settings into the control and preselects the current value. ValueType and DefaultNewRowValue
 * come from the type of the first list item's Tag. Without a DataSource, the base text-box
 * behaviour applies.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DataGridViews {
    public class PELMETRAListViewDropDownCell : DataGridViewTextBoxCell {

        /// <summary>
        /// Clone copies this reference, so cloned cells share one list instance rather than copies
        /// of it.
        /// </summary>
        private AnnotatedList _dataSource;
        /// <summary>
        /// When true, a value whose name is empty is shown as _nothingSelectedText, and that text
        /// parses back to DefaultNewRowValue.
        /// </summary>
        private bool _nothingSelectedItemVisible;
        private string _nothingSelectedText = "";
        /// <summary>
        /// Hidden from the designer and not serialized, so the list has to be assigned in code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AnnotatedList DataSource {
            get {
                return _dataSource;}
            set {
                _dataSource = value;}
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool NothingSelectedItemVisible {
            get { return _nothingSelectedItemVisible; }
            set { _nothingSelectedItemVisible = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string NothingSelectedText {
            get { return _nothingSelectedText; }
            set { _nothingSelectedText = value; }
        }
 
        public PELMETRAListViewDropDownCell() {
        }

        protected override object GetFormattedValue(object value, int rowIndex, 
            ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter,
            TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context) {

            if (DataSource != null) {
                // Example: with the flag on and the text "(none)", a value for which GetName
                // returns "" is shown as "(none)". With the flag off, it is shown as an empty
                // string.
                string text = DataSource.GetName(value);
                if (text == "" && NothingSelectedItemVisible) {
                    text = NothingSelectedText;
                }
                return text;
            } else {
                return base.GetFormattedValue(value, rowIndex,
                                    ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
            }
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
            TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter) {

            if (DataSource != null) {
                // Starts at the default, so any formatted value that is not a string parses to
                // DefaultNewRowValue.
                object value = DefaultNewRowValue;
                if (formattedValue is string) {
                    if (_nothingSelectedItemVisible) {
                        // With the flag on, only the placeholder text maps to the default. An
                        // empty string is not special-cased here and goes to GetTag like any other
                        // name.
                        if ((string)formattedValue == _nothingSelectedText) {
                            value = DefaultNewRowValue;
                        } else {
                            // Whatever GetTag returns for the name becomes the cell value
                            // unchanged.
                            value = _dataSource.GetTag((string)formattedValue);
                        }
                    } else {
                        if ((string)formattedValue == "") {
                            value = DefaultNewRowValue;
                        } else {
                            value = _dataSource.GetTag((string)formattedValue);
                        }
                    }
                }
                return value;
            } else {
                return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
            }
        }

        public override object Clone() {
            // Only the three fields below are copied onto the clone.
            PELMETRAListViewDropDownCell cell = base.Clone() as PELMETRAListViewDropDownCell;
            cell._dataSource = _dataSource;
            cell._nothingSelectedItemVisible = _nothingSelectedItemVisible;
            cell._nothingSelectedText = _nothingSelectedText;
            // The clone starts at the default derived from the shared list, not at this cell's
            // current value.
            cell.Value = DefaultNewRowValue;
            return cell;  
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, 
            DataGridViewCellStyle dataGridViewCellStyle){

            // The base call runs first, so the grid's editing control already exists and holds the
            // initial text before the list settings and selection are applied.
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            PELMETRAListviewDropDownGridTextBox control = DataGridView.EditingControl as PELMETRAListviewDropDownGridTextBox;
            
            // The list and placeholder settings come from the column, not from this cell. Under
            // any other column type the control gets no list and no selection.
            if (OwningColumn is PELMETRAListViewDropDownColumn) {
                PELMETRAListViewDropDownColumn column = OwningColumn as PELMETRAListViewDropDownColumn;
                control.NothingSelectedItemVisible = column.NothingSelectedItemVisible;
                control.NothingSelectedText = column.NothingSelectedText;
                control.DataSource = column.DataSource;

                // Non-string values such as Guid, enum or int go straight to SetSelectedTag. A
                // string equal to the placeholder, or empty when the placeholder is off, clears
                // the selection. These comparisons use this cell's own flag and text, not the
                // column's.
                if (Value is string) {
                    if (NothingSelectedItemVisible) { 
                        if ((string)Value == NothingSelectedText) {
                            control.ClearSelection();
                        } else {
                            control.SetSelectedTag(Value);
                        }
                    } else {
                        if ((string)Value == "") {
                            control.ClearSelection();
                        } else {
                            control.SetSelectedTag(Value);
                        }
                    }
                } else {
                    control.SetSelectedTag(Value);
                }

            }

        }

        public override Type EditType {
            get {
                return typeof(PELMETRAListviewDropDownGridTextBox);
            }
        }

        /// <summary>
        /// Only the first item's Tag decides the type. Example: a list whose first tag is a Guid
        /// gives Guid. A null or empty list gives object.
        /// </summary>
        public override Type ValueType {
            get {
                if (DataSource != null && DataSource.Count > 0) {
                    return DataSource[0].Tag.GetType();
                } else {
                    return typeof(object);
                }
            }
        }

        /// <summary>
        /// Example: first tag string gives "", Guid gives Guid.Empty, int gives 0. An enum gives
        /// the first member in GetValues order whose numeric value is 0. Any other type, an enum
        /// with no zero member, or a null or empty list gives null.
        /// </summary>
        public override object DefaultNewRowValue {
            get {
                if (DataSource != null && DataSource.Count > 0) {
                    if (DataSource[0].Tag.GetType() == typeof(string)) {
                        return "";
                    } else if (DataSource[0].Tag.GetType() == typeof(Guid)) {
                        return Guid.Empty;
                    } else if (DataSource[0].Tag.GetType().BaseType == typeof(Enum)) {
                        foreach(Enum value in Enum.GetValues(DataSource[0].Tag.GetType())) {
                            if (Convert.ToInt32(value) == 0) {
                                return value;
                            }
                        }
                    } else if (DataSource[0].Tag.GetType() == typeof(int)) {
                        return 0;
                    }
                } 
                return null;
            }
        }

        /// <summary>
        /// Drop-down editor that the grid hosts while a PELMETRAListViewDropDownCell is being
        /// edited.
        /// </summary>
        public class PELMETRAListviewDropDownGridTextBox : Windows.Forms.DropDowns.PELMETRAListDropDown, IDataGridViewEditingControl {
            
            /// <summary>
            /// Set by the grid through EditingControlDataGridView; it stays null until the control
            /// is hosted.
            /// </summary>
            private System.Windows.Forms.DataGridView dataGridView;
            /// <summary>
            /// Raised on a committed selection and read or reset by the grid through
            /// EditingControlValueChanged.
            /// </summary>
            private bool valueChanged = false;
            private int rowIndex;

            // Implements the IDataGridViewEditingControl interface. 
            public PELMETRAListviewDropDownGridTextBox() {
            }

            protected override void OnSelectionChangeCommitted(EventArgs e) {
                base.OnSelectionChangeCommitted(e);
                // The null check makes a committed selection do nothing to the grid while the
                // control is not hosted.
                if (EditingControlDataGridView != null) {
                    valueChanged = true;
                    EditingControlDataGridView.NotifyCurrentCellDirty(true);
                }
            }
            
            // Implements the IDataGridViewEditingControl
            //    .EditingControlFormattedValue property.
            public object EditingControlFormattedValue {
                get {
                    // Mirrors the cell's GetFormattedValue, so ParseFormattedValue can turn the
                    // text back into the tag through GetTag. Without a list, the result is "".
                    if (DataSource != null) {
                        string text = DataSource.GetName(GetSelectedItemTag());
                        if (text == "" && NothingSelectedItemVisible) {
                            text = NothingSelectedText;
                        }
                        return text;
                    } else {
                        return "";
                    }

                }
                // Assignments are ignored. The selection is set instead by the cell's
                // InitializeEditingControl through SetSelectedTag or ClearSelection.
                set {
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
                // Let the drop-down handle the keys listed.
                switch (key & Keys.KeyCode) {
                    // Arrow, Home/End and paging keys stay with the drop-down, and every other key
                    // is left to the grid.
                    case Keys.Left:
                    case Keys.Up:
                    case Keys.Down:
                    case Keys.Right:
                    case Keys.Home:
                    case Keys.End:
                    case Keys.PageDown:
                    case Keys.PageUp:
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
                    // The editing panel shows the same cursor as the control.
                    return base.Cursor;
                }
            }


        }
    }

}
