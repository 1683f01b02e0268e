using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DataGridViews {
	public class PELMETRACurrencyCell : DataGridViewTextBoxCell {
		//-- members ------------------------------------------------------------------------------------
		bool _allowNegative;
		bool _showCurrencySymbol;
		HorizontalAlignment _textAlign;
		/// <summary>
		/// Used for display and for the edit box; with the default format, 1234.5 shows as
		/// 1,234.50.
		/// </summary>
		private string _formatString = "#,##0.00";

		//-- properties -------------------------------------------------------------------------------------

		[DefaultValue(false)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool AllowNegative {
			get { return _allowNegative; }
			set { _allowNegative = value; }
		}

		[DefaultValue(false)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool ShowCurrencySymbol {
			get { return _showCurrencySymbol; }
			set { _showCurrencySymbol = value; }
		}

		[DefaultValue(HorizontalAlignment.Left)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public HorizontalAlignment TextAlign {
			get { return _textAlign; }
			set { _textAlign = value; }
		}

		[DefaultValue("#,##0.00")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string FormatString {
			get { return _formatString; }
			set { _formatString = value; }
		}

		//-- constructors -----------------------------------------------------------------------------------
		public PELMETRACurrencyCell()
			: base() {
		}

		public override object Clone() {
			PELMETRACurrencyCell aClone = base.Clone() as PELMETRACurrencyCell;
			aClone.ShowCurrencySymbol = ShowCurrencySymbol;
			aClone.TextAlign = TextAlign;
			aClone.AllowNegative = AllowNegative;
			aClone.FormatString = FormatString;
			return aClone;
		}

		protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context) {
			if (value is decimal) {
				// Only decimal values get currency formatting; anything else, including DBNull,
				// goes through the standard formatting.
				return PELMETRADecimalTextBoxBase.GetTextFormatted((decimal)value, PELMETRANumericType.Currency, _formatString, PELMETRADecimalTextBoxBase.GetCurrencySymbol(), false,ShowCurrencySymbol);
			} else {
				return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
			}
		}

		public override void InitializeEditingControl(int rowIndex, Object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle) {
			// The settings are applied before the value is set, so the value is formatted with
			// this cell's options.
			PELMETRACurrencyCell.PELMETRACurrencyGridTextBox aTextBox = DataGridView.EditingControl as PELMETRACurrencyCell.PELMETRACurrencyGridTextBox;
			aTextBox.ShowSymbol = ShowCurrencySymbol;
			aTextBox.TextAlign = TextAlign;
			aTextBox.AllowNegative = AllowNegative;
			aTextBox.SetFormatString(FormatString);

			//CellValue an TextBox setzen:
			decimal aValue;
			if (initialFormattedValue == null) {
				aValue = 0;
			} else if (initialFormattedValue is decimal) {
				// The value is read from Value, not from initialFormattedValue; the check only
				// tests the formatted value's type.
				aValue = (decimal)Value;
			} else if (initialFormattedValue is string) {
				// Text that cannot be converted falls back to zero.
				aValue = StringHelpers.ConvertToDecimal((string)initialFormattedValue, 0);
			} else {
				aValue = 0;
			}
			aTextBox.DecimalValue = aValue;
			// The base receives the plain decimal string, not the currency-formatted text.
			base.InitializeEditingControl(rowIndex, aValue.ToString(), dataGridViewCellStyle);
		}

		#region DataGridviewCell overrides

		/// <summary>
		/// Liefert den Typ des Editiersteuerelementes.
		/// </summary>
		public override Type EditType {
			get {
				return typeof(PELMETRACurrencyCell.PELMETRACurrencyGridTextBox);
			}
		}

		/// <summary>
		/// Liefert den Typ der Zellenwertes.
		/// </summary>
		public override Type ValueType {
			get {
				return typeof(Decimal);
			}
		}

		/// <summary>
		/// Liefert den Standard-Neuwert der Zelle.
		/// </summary>
		public override object DefaultNewRowValue {
			get {
				// A new row starts at zero, not null, so the currency formatting applies to it.
				return 0M;
			}
		}

		#endregion

		#region nested class : PELMETRACurrencyGridTextBox
		public class PELMETRACurrencyGridTextBox : PELMETRACurrencyTextBox, IDataGridViewEditingControl {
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
					// Returns the plain decimal text without grouping or symbol, so the cell
					// parses back a number and not the display format.
					return this.DecimalValue.ToString();
				}
				set {
					if (value == null) {
						this.DecimalValue = 0M;
					} else if (value is decimal) {
						this.DecimalValue = (decimal)value;
					} else if (value is string) {
						// Text that cannot be converted becomes zero; values of any other type
						// leave the current value unchanged.
						this.DecimalValue = StringHelpers.ConvertToDecimal((string)value, 0M);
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
			/// Wendet eine Stilinformation auf das Editiersteuerelement an.
			/// Hierbei wird Hintergrundfarbe und Schrift angepasst.
			/// </summary>
			public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) {
				this.Font = dataGridViewCellStyle.Font;
				this.ForeColor = dataGridViewCellStyle.ForeColor;
				this.BackColor = dataGridViewCellStyle.BackColor;
				// Selecting all when styled means typing replaces the old amount.
				this.SelectAll();
			}

			/// <summary>
			/// Liefert den Zeilenindex der Zelle, welches das Editiersteuerelement enthält.
			/// </summary>
			public int EditingControlRowIndex {
				get { return this.rowIndex; }
				set { this.rowIndex = value; }
			}

			/// <summary>
			/// Prüft Tastendruck.
			/// </summary>
			public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey) {
				switch (key & Keys.KeyCode) {
					case Keys.Home:
					case Keys.End:
					case Keys.Left:
					case Keys.Right:
						// Only the caret keys stay in the box; up, down and paging keys go to the
						// grid, which moves between rows.
						return true;
					default:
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
				get { return false; }
			}

			/// <summary>
			/// Liefert pder setzt den parenden DataGridView an, welcher das Editiersteuerelement benutzt.
			/// </summary>
			public DataGridView EditingControlDataGridView {
				get { return this.dataGridView; }
				set { this.dataGridView = value; }
			}

			public bool EditingControlValueChanged {
				get { return this.valueChanged; }
				set { this.valueChanged = value; }
			}

			/// <summary>
			/// Liefert den Mauscursor der über dem Editiersteuerelement angezeigt wird.
			/// </summary>
			public Cursor EditingPanelCursor {
				get {
					return base.Cursor;
				}
			}

			//-- methods ---------------------------------------------------------------------------------

			protected override void OnKeyDown(KeyEventArgs e) {
				// A minus pressed while the whole text is selected only drops the selection, so
				// the existing amount is kept and does not become just a minus sign.
				if ((e.KeyCode == Keys.OemMinus || e.KeyCode == Keys.Subtract) && this.SelectionStart == 0
					&& this.SelectionLength == this.Text.Length) {
					//Markierung löschen
					this.SelectionLength = 0;
				} else {
					base.OnKeyDown(e);
				}
			}

			protected override void OnDecimalValueChanged(PELMETRADecimalTextBoxEventArgs e) {
				valueChanged = true;
				this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
				// The cell value is written on every change, not only when editing ends, so the
				// row sees the new amount at once.
				this.EditingControlDataGridView.CurrentCell.Value = e.DecimalValue;
				base.OnDecimalValueChanged(e);
			}

		}
		#endregion
	}
}
