/*
 * Stores Int32 values and edits them through a nested integer text box that takes the grid's
 * editing-control role. InitializeEditingControl turns the cell's value or formatted text into an
 * int, hands it to the box, and passes the same number as text to the base. While editing, each
 * change of the box's integer marks the cell dirty and writes the value straight into the current
 * cell, so the grid sees it before the edit ends.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DataGridViews {
	/// <summary>
	/// Cell holding an Int32 value, edited with a PELMETRAIntegerTextBox.
	/// </summary>
	public class PELMETRAIntegerCell : DataGridViewTextBoxCell {
		//-- constructors -----------------------------------------------------------------------------------
		public PELMETRAIntegerCell()
			: base() {
		}

		public override void InitializeEditingControl(int rowIndex, Object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle) {
			PELMETRAIntegerCell.PELMETRAIntegerGridTextBox aTextBox = DataGridView.EditingControl as PELMETRAIntegerCell.PELMETRAIntegerGridTextBox;

			//CellValue an TextBox setzen:
			int aValue;
			// A null formatted value wins over a stored int: Value 5 with a null formatted value
			// still starts the edit at 0.
			if (initialFormattedValue == null) {
				aValue = 0;
			} else if (Value is int) {
				// A stored int wins over the formatted text: Value 7 shown as "12" starts the edit
				// at 7.
				aValue = (int)Value;
			} else if (initialFormattedValue is string) {
				// Text that cannot be converted falls back to zero.
				aValue = DataHelpers.ConvertToInt((string)initialFormattedValue, 0);
			} else {
				aValue = 0;
			}
			aTextBox.IntegerValue = aValue;
			// The base gets the chosen number as text, so unconvertible text such as "abc" arrives
			// as "0".
			base.InitializeEditingControl(rowIndex, aValue.ToString(), dataGridViewCellStyle);
		}

		#region DataGridviewCell overrides

		/// <summary>
		/// Liefert den Typ des Editiersteuerelementes.
		/// </summary>
		public override Type EditType {
			get {
				return typeof(PELMETRAIntegerCell.PELMETRAIntegerGridTextBox);
			}
		}

		/// <summary>
		/// Liefert den Typ der Zellenwertes.
		/// </summary>
		public override Type ValueType {
			get {
				return typeof(Int32);
			}
		}

		/// <summary>
		/// Liefert den Standard-Neuwert der Zelle.
		/// </summary>
		public override object DefaultNewRowValue {
			get {
				// New rows start at 0, the same fallback used for null and unconvertible text.
				return 0;
			}
		}

		#endregion

		#region nested class : PELMETRAIntegerGridTextBox
		public class PELMETRAIntegerGridTextBox : PELMETRAIntegerTextBox, IDataGridViewEditingControl {
			//-- members ---------------------------------------------------------------------------------
			private DataGridView dataGridView;
			private bool valueChanged;
			private int rowIndex;

			//-- properties ------------------------------------------------------------------------------

			/// <summary>
			/// Liefert und setzt den aktuellen Wert des Editiersteuerelementes.
			/// </summary>
			public Object EditingControlFormattedValue {
				get {
					return this.IntegerValue.ToString();
				}
				set {
					// Null becomes 0; values of any other type leave the current IntegerValue
					// unchanged.
					if (value == null) {
						this.IntegerValue = 0;
					} else if (value is int) {
						this.IntegerValue = (int)value;
					} else if (value is string) {
						this.IntegerValue = DataHelpers.ConvertToInt((string)value, 0);
					}
				}
			}

			public Object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) {
				return this.EditingControlFormattedValue;
			}

			public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) {
				this.Font = dataGridViewCellStyle.Font;
				this.ForeColor = dataGridViewCellStyle.ForeColor;
				this.BackColor = dataGridViewCellStyle.BackColor;
				// The whole text is selected, so typing replaces the old number.
				this.SelectAll();
			}

			public int EditingControlRowIndex {
				get { return this.rowIndex; }
				set { this.rowIndex = value; }
			}

			/// <summary>
			/// Only the caret keys stay in the box; the others go to the grid.
			/// </summary>
			public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey) {
				// Masking with KeyCode drops the modifiers, so Shift+Left also stays in the box.
				switch (key & Keys.KeyCode) {
					case Keys.Home:
					case Keys.End:
					case Keys.Left:
					case Keys.Right:
						return true;
					default:
						return false;
				}
			}

			public void PrepareEditingControlForEdit(bool selectAll) {
				// No preparation needs to be performed.
			}

			public bool RepositionEditingControlOnValueChange {
				get { return false; }
			}

			public DataGridView EditingControlDataGridView {
				get { return this.dataGridView; }
				set { this.dataGridView = value; }
			}

			public bool EditingControlValueChanged {
				get { return this.valueChanged; }
				set { this.valueChanged = value; }
			}

			public Cursor EditingPanelCursor {
				get {
					return base.Cursor;
				}
			}

			//-- methods ---------------------------------------------------------------------------------

			protected override void OnIntegerValueChanged(PELMETRAIntegerTextBoxEventArgs e) {
				// The cell is marked dirty before its value is set, so the grid treats the row as
				// edited; the base event runs last, when the cell already holds e.Value.
				valueChanged = true;
				this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
				this.EditingControlDataGridView.CurrentCell.Value = e.Value;
				base.OnIntegerValueChanged(e);
			}
		}
		#endregion
	}
}
