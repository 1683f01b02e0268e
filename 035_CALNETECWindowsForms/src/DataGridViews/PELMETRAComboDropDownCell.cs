using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DataGridViews
{
    public class PELMETRAComboDropDownCell : DataGridViewTextBoxCell {
		//-- members -------------------------------------------------------------------------------------------
		private AutoCompleteMode _autoCompleteMode;
		private AutoCompleteSource _autoCompleteSource = AutoCompleteSource.None;
		private AutoCompleteStringCollection _autoCompleteCustomSource = new AutoCompleteStringCollection();
		private List<object> _items = new List<object>();

		//-- constructors -------------------------------------------------------------------------------------------
		public PELMETRAComboDropDownCell()
			: base() {
		}

		/// <summary>
		/// The cell fields are not copied by the base clone, so a cloned row would lose its items
		/// and its autocomplete settings without this.
		/// </summary>
		public override object Clone() {
			PELMETRAComboDropDownCell aCell = base.Clone() as PELMETRAComboDropDownCell;
			if (aCell != null) {
				foreach (string aString in _autoCompleteCustomSource) {
					aCell._autoCompleteCustomSource.Add(aString);
				}
				aCell._autoCompleteMode = _autoCompleteMode;
				aCell._autoCompleteSource = _autoCompleteSource;
				// The clone's list is a new list that holds the same item objects, so adding or
				// removing items later does not touch the original list.
				aCell._items.AddRange(_items);
			}
			return aCell;
		}

		/// <summary>
		/// Prepares the current cell for editing.
		/// </summary>
		/// <param name="rowIndex"></param>
		/// <param name="initialFormattedValue"></param>
		/// <param name="dataGridViewCellStyle"></param>
		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle) {
			// Set the value of the editing control to the current cell value.
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			// The grid reuses one editing control for every cell of this type, so the list is
			// cleared and filled again each time editing starts.
			PELMETRAComboDropDownCell.DropDownComboEditingControl aComboDropDownCell = DataGridView.EditingControl as PELMETRAComboDropDownCell.DropDownComboEditingControl;
			aComboDropDownCell.DropDownStyle = ComboBoxStyle.DropDown;
			aComboDropDownCell.Items.Clear();
			aComboDropDownCell.Items.AddRange(this.Items.ToArray());
			// The text is set from Value and not from initialFormattedValue, and a null value
			// shows as empty.
			aComboDropDownCell.Text = this.Value == null ? "" : this.Value.ToString();
			aComboDropDownCell.AutoCompleteSource = this.AutoCompleteSource;
			aComboDropDownCell.AutoCompleteMode = this.AutoCompleteMode;
			// This assigns the cell's collection object itself, so changes made through the
			// control reach the cell's custom source.
			aComboDropDownCell.AutoCompleteCustomSource = this.AutoCompleteCustomSource;
		}

		/// <summary>
		/// Liefert den Typ des Editiersteuerelementes.
		/// </summary>
		public override Type EditType {
			get {
				// Return the type of the editing contol that PELMETRAComboDropDownCell uses.
				return typeof(PELMETRAComboDropDownCell.DropDownComboEditingControl);
			}
		}

		/// <summary>
		/// Liefert den Typ der Zellenwertes.
		/// </summary>
		public override Type ValueType {
			get {
				// Return the type of the value that PELMETRAComboDropDownCell contains.
				return typeof(string);
			}
		}

		/// <summary>
		/// Liefert den Standardneuwert.
		/// </summary>
		public override object DefaultNewRowValue {
			// A new row starts as an empty string, not null, which matches the string value type.
			get {
				return "";
			}
		}

		public List<Object> Items {
			get { return _items; }
		}

		public AutoCompleteSource AutoCompleteSource {
			get { return _autoCompleteSource; }
			set { _autoCompleteSource = value; }
		}

		public AutoCompleteMode AutoCompleteMode {
			get { return _autoCompleteMode; }
			set { _autoCompleteMode = value; }
		}

		public AutoCompleteStringCollection AutoCompleteCustomSource {
			get { return _autoCompleteCustomSource; }
			set { _autoCompleteCustomSource = value; }
		}

		//-- nested classes -------------------------------------------------------------------------------------------
		/// <summary>
		/// Eine private Klasse, welche ein Editiersteuerelement für die PELMETRAComboDropDownCell-Klasse darstellt.
		/// </summary>
		class DropDownComboEditingControl : ComboBox, IDataGridViewEditingControl {
			//-- members ---------------------------------------------------------------------------------------
			private DataGridView dataGridView;
			private bool valueChanged;
			private int rowIndex;

			//-- properties -------------------------------------------------------------------------------------------

			/// <summary>
			/// Liefert und setzt den aktuellen Wert des Editiersteuerelementes.
			/// </summary>
			public object EditingControlFormattedValue {
				get {
					// Return the current value of the editing control.
					return Text;
				}
				set {
					// Set the current value of the editing control.
					Text = value == null ? "" : value.ToString();
				}
			}

			/// <summary>
			/// Liefert den aktuellen formatierten Wert.
			/// </summary>
			/// <param name="context"></param>
			/// <returns></returns>
			public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) {
				// Return the current value of the editing control.
				return EditingControlFormattedValue;
			}

			/// <summary>
			/// Wendet eine Stilinformation auf das Editiersteuerelement an.
			/// Hierbei wird die Schrift angepasst.
			/// </summary>
			/// <param name="dataGridViewCellStyle"></param>
			public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) {
				// Set the font of the editing control to the font of the cell.
				Font = dataGridViewCellStyle.Font;
			}

			/// <summary>
			/// Liefert den Zeilenindex der aktivierten Zeile.
			/// </summary>
			public int EditingControlRowIndex {
				get { return rowIndex; }
				set {
					// Set the index of the row that contains the editing control.
					rowIndex = value;
				}
			}

			/// <summary>
			/// Prüft den Tastendruck.
			/// </summary>
			/// <param name="key"></param>
			/// <param name="dataGridViewWantsInputKey"></param>
			/// <returns></returns>
			public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey) {
				// Let the editing control process cursor keys.
				switch (key & Keys.KeyCode) {
					case Keys.Left:
					case Keys.Up:
					case Keys.Down:
					case Keys.Right:
					case Keys.Home:
					case Keys.End:
					case Keys.PageDown:
					case Keys.PageUp:
						// The control keeps the cursor and paging keys, so the grid does not move
						// to another cell while the list is being navigated.
						return true;
					default:
						// For any other key, the control handles the key only when the grid does
						// not want it.
						return !dataGridViewWantsInputKey;
				}
			}

			/// <summary>
			/// Implementiert abstrakte Methode für Schnittstelle, ohne Wirkung.
			/// </summary>
			/// <param name="selectAll"></param>
			public void PrepareEditingControlForEdit(bool selectAll) {
				// No preparation needs to be performed.
			}

			/// <summary>
			/// Liefert das das Editiersteuerelement mit einem änderblaren Wert versehen ist.
			/// Hier kann es eine Auswirkung auf die Größe und Lage des Editiersteuerelementes haben, falls der Wert 
			/// geändert wird.
			/// </summary>
			public bool RepositionEditingControlOnValueChange {
				get { return false; }
			}

			/// <summary>
			/// Liefert pder setzt den parenden DataGridView an, welcher das Editiersteuerelement benutzt.
			/// </summary>
			public DataGridView EditingControlDataGridView {
				get { return dataGridView; }
				set { dataGridView = value; }
			}

			/// <summary>
			/// Liefert bzw. setzt das EditingControlValueChanged-Property, es zeigt an ob der Wert geändert wurde.
			/// </summary>
			public bool EditingControlValueChanged {
				get { return valueChanged; }
				set { valueChanged = value; }
			}

			/// <summary>
			/// Liefert den Mauscursor der über dem Editiersteuerelement angezeigt wird.
			/// </summary>
			public Cursor EditingPanelCursor {
				get {
					return base.Cursor;
				}
			}

			//-- methods -------------------------------------------------------------------------------------------
			/// <summary>
			/// Tritt bei Änderung des Wertes ein.
			/// </summary>
			protected override void OnSelectedValueChanged(EventArgs e) {
				// Notify the DataGridView that the contents have changed.
				base.OnSelectedValueChanged(e);
				// Every selection change marks the cell dirty, so a value chosen from the list is
				// committed even if no key was typed.
				valueChanged = true;
				EditingControlDataGridView.NotifyCurrentCellDirty(true);
			}

			/// <summary>
			/// Tritt bei Änderung des Wertes ein.
			/// </summary>
			protected override void OnTextChanged(EventArgs e) {
				// Notify the DataGridView that the contents have changed.
				base.OnTextChanged(e);
				// Fires when text is set during initialization too, so the cell can be marked
				// dirty before the user edits anything.
				valueChanged = true;
				EditingControlDataGridView.NotifyCurrentCellDirty(true);
			}

			/// <summary>
			/// Tritt bei Änderung des Wertes ein.
			/// </summary>
			/// <param name="e"></param>
			protected override void OnValidated(EventArgs e) {
				// Notify the DataGridView that the contents have changed.
				base.OnValidated(e);
				// Validation also marks the cell dirty, so leaving the control always counts as a
				// change.
				valueChanged = true;
				EditingControlDataGridView.NotifyCurrentCellDirty(true);
			}
		}


	}
}
