using System;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DataGridViews {
	public class PELMETRADateDropDownCell : DataGridViewTextBoxCell {
		//-- nested classes -------------------------------------------------------------------------------------------

		/// <summary>
		/// DateDropDownTextBox an DateTextBox anpassen
		/// </summary>
		public class DateDropdownTextBox : PELMETRADateDropDown {
			public DateDropdownTextBox()
				: base() {
				this.ShowDayOfWeek = false;
			}
		}
	
		//-- constructors -----------------------------------------------------------------------------------
		public PELMETRADateDropDownCell()
			: base() {
		}

		public override object Clone() {
			PELMETRADateDropDownCell aClone = base.Clone() as PELMETRADateDropDownCell;
			// A cloned cell is reset to the default value and does not take over the source cell's
			// date.
			aClone.Value = this.DefaultNewRowValue;
			return aClone;
		}

		public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter) {
			if (formattedValue is string) {
				DateParser aDateParser = new DateParser();
				// String input goes through DateParser and not the cell style's format provider.
				return aDateParser.Parse((string)formattedValue);
			}
			return base.ParseFormattedValue(formattedValue,
								cellStyle, formattedValueTypeConverter,
								valueTypeConverter);
		}

		public override void InitializeEditingControl(int rowIndex, Object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle) {
			// The base sets the text first, and the date value is then set without raising events,
			// so opening the editor does not mark the cell dirty.
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			PELMETRADateDropDownCell.PELMETRADateDropDownGridTextBox aMaskedDateDropDownTextBox = this.DataGridView.EditingControl as PELMETRADateDropDownCell.PELMETRADateDropDownGridTextBox;
			DateTime aDate;
			if (this.Value is String) {
				DateParser aDateParser = new DateParser();
				aDate = aDateParser.Parse(this.Value.ToString());
				aMaskedDateDropDownTextBox.SetDateValue(aDate);
			} else if (this.Value is DateTime) {
				aDate = (DateTime)this.Value;
				aMaskedDateDropDownTextBox.SetDateValue(aDate);
			}
		}

		#region DataGridviewCell overrides

		/// <summary>
		/// Liefert den Typ des Editiersteuerelementes.
		/// </summary>
		public override Type EditType {
			get {
				return typeof(PELMETRADateDropDownCell.PELMETRADateDropDownGridTextBox);
			}
		}

		/// <summary>
		/// Liefert den Typ der Zellenwertes.
		/// </summary>
		public override Type ValueType {
			get {
				return typeof(DateTime);
			}
		}

		/// <summary>
		/// Liefert den Standard-Neuwert der Zelle.
		/// </summary>
		public override object DefaultNewRowValue {
			get {
				// DateTime.MinValue stands for no date, since the value type is not nullable.
				return DateTime.MinValue;
			}
		}

		#endregion
	
		#region Nested class : PELMETRADateDropDownGridTextBox
		public class PELMETRADateDropDownGridTextBox : PELMETRADateDropDownCell.DateDropdownTextBox, IDataGridViewEditingControl {
			//-- members ---------------------------------------------------------------------------------
			private DataGridView dataGridView;
			private bool valueChanged;
			private int rowIndex;

			//-- methods ---------------------------------------------------------------------------------

			/// <summary>
			/// Setzt den aktuellen Datumswert ohne Events auszulösen.
			/// </summary>
			/// <param name="yDateValue"></param>
			public void SetDateValue(DateTime yDateValue) {
				// Inside the section, change events are suppressed, so OnDateValueChanged does not
				// write back to the cell.
				using (_uiEvents.PushPopSection()) {
					this.DateValue = yDateValue;
				}
			}

			protected override void OnDateValueChanged(DateValueEventArgs e) {
				base.OnDateValueChanged(e);
				// The grid check avoids a null reference when the control is not yet attached to a
				// grid.
				if (_uiEvents.Enabled && !(this.EditingControlDataGridView == null)) {
					this.valueChanged = true;
					this.EditingControlDataGridView.CurrentCell.Value = e.DateValue;
					this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
				}
			}
			#region IDataGridViewEditingControl Members

			/// <summary>
			/// Liefert und setzt den aktuellen Wert des Editiersteuerelementes.
			/// </summary>
			public Object EditingControlFormattedValue {
				get {
					DateTime aDate = this.DateValue;
					// Dates that DataHelpers.IsNeutralBisDatum accepts show as empty text.
					if (DataHelpers.IsNeutralBisDatum(aDate)) {
						return "";
					} else {
						return aDate.ToShortDateString();
					}
				}
				set {
					if (value is String) {
						DateParser aDateParser = new DateParser();
						this.DateValue = aDateParser.Parse(((string)value).ToString());
					} else if (value is DateTime) {
						this.DateValue = (DateTime)value;
					}
				}
			}

			/// <summary>
			/// Liefert den aktuellen formatierten Wert.
			/// </summary>
			public Object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) {
				return this.EditingControlFormattedValue;
			}

			/// <summary>
			/// Implementiert Methode für Schnittstelle, ohne Wirkung.
			/// </summary>
			public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) {
			}

			/// <summary>
			/// Liefert den Zeilenindex der Zelle, welches das Editiersteuerelement enthält.
			/// </summary>
			public int EditingControlRowIndex {
				get {
					return this.rowIndex;
				}
				set {
					this.rowIndex = value;
				}
			}

			/// <summary>
			/// Prüft Tastendruck.
			/// </summary>
			public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey) {
				// Let the editing control process cursor keys.
				if (Convert.ToInt32(key) == (int)Keys.OemPeriod) {
					// The period is compared against the whole key value with modifiers included,
					// so only an unmodified period is kept as a date separator.
					return true;
				}
				switch (key & Keys.KeyCode) {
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
						// All other keys go to the grid, unlike in the combo cell, regardless of
						// what the grid wants.
						return false;
				}
			}

			/// <summary>
			/// Implementiert abstrakte Methode für Schnittstelle, ohne Wirkung.
			/// </summary>
			public void PrepareEditingControlForEdit(bool selectAll) {
				// No preparation needs to be performed.
			}

			/// <summary>
			/// Liefert das das Editiersteuerelement mit einem änderblaren Wert versehen ist.
			/// Hier kann es eine Auswirkung auf die Größe und Lage des Editiersteuerelementes haben, falls den Wert 
			/// geändert wird.
			/// </summary>
			public bool RepositionEditingControlOnValueChange {
				get {
					return false;
				}
			}

			/// <summary>
			/// Liefert pder setzt den parenden DataGridView an, welcher das Editiersteuerelement benutzt.
			/// </summary>
			public DataGridView EditingControlDataGridView {
				get {
					return this.dataGridView;
				}
				set {
					this.dataGridView = value;
				}
			}

			public bool EditingControlValueChanged {
				get {
					return this.valueChanged;
				}
				set {
					this.valueChanged = value;
				}
			}

			/// <summary>
			/// Liefert den Mauscursor der über dem Editiersteuerelement angezeigt wird.
			/// </summary>
			public Cursor EditingPanelCursor {
				get {
					return base.Cursor;
				}
			}

			#endregion
		}

		#endregion

	}
}
