/*
 * Provides a DataGridView column whose cells are edited in a combo box filled from the cell's
 * resolved GridStyleInfo. GridComboBoxCell names GridComboBoxEditingControl as its editor. When an
 * edit starts, the cell loads the editor's items, list style and starting text through
 * GridControl.GetResolvedStyle. The editing control then reports the first change of each edit, so
 * the grid marks the current cell dirty.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Grid
{
	/// <summary>
	/// Column of a GridControl whose cells are edited with a combo box filled from the cell style's
	/// DataSource; with GridDropDownStyle.Editable any text can be typed as well.
	/// </summary>
	internal class GridComboBoxColumn : DataGridViewColumn
	{
		public GridComboBoxColumn() : base(new GridComboBoxCell())
		{
		}
	}

	internal class GridComboBoxCell : DataGridViewTextBoxCell
	{
		public override Type EditType
		{
			get { return typeof(GridComboBoxEditingControl); }
		}

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			GridComboBoxEditingControl combo = DataGridView.EditingControl as GridComboBoxEditingControl;
			GridControl grid = DataGridView as GridControl;
			if (combo == null || grid == null)
			{
				return;
			}
			// DataGridView indexes have no header offset, so 1 is added to reach GridControl's
			// numbering. For example, cell row 0, column 2 asks for grid cell (1, 3).
			GridStyleInfo style = grid.GetResolvedStyle(rowIndex + 1, ColumnIndex + 1);
			combo.Items.Clear();
			IEnumerable entries = style.DataSource as IEnumerable;
			// A string is IEnumerable too, so without this check a string DataSource would be
			// added one character per entry.
			if (entries != null && !(entries is string))
			{
				foreach (object entry in entries)
				{
					combo.Items.Add(entry);
				}
			}
			combo.DropDownStyle = style.DropDownStyle == GridDropDownStyle.Editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
			string text = Convert.ToString(initialFormattedValue);
			// Initial text that is found in the list is selected by index. Otherwise only an
			// editable combo takes it as free text, and a DropDownList combo is left with no
			// selection.
			int index = combo.Items.IndexOf(text);
			if (index >= 0)
			{
				combo.SelectedIndex = index;
			}
			else if (combo.DropDownStyle == ComboBoxStyle.DropDown)
			{
				combo.Text = text;
			}
		}
	}

	internal class GridComboBoxEditingControl : ComboBox, IDataGridViewEditingControl
	{
		private DataGridView _dataGridView;
		private int _rowIndex;
		private bool _valueChanged;

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			NotifyChanged();
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			NotifyChanged();
		}

		private void NotifyChanged()
		{
			// _valueChanged lets only the first text or selection change of an edit notify the
			// grid. PrepareEditingControlForEdit clears it when an edit starts.
			if (_dataGridView != null && !_valueChanged)
			{
				_valueChanged = true;
				_dataGridView.NotifyCurrentCellDirty(true);
			}
		}

		public DataGridView EditingControlDataGridView
		{
			get { return _dataGridView; }
			set { _dataGridView = value; }
		}

		public object EditingControlFormattedValue
		{
			get { return Text; }
			set { Text = Convert.ToString(value); }
		}

		public int EditingControlRowIndex
		{
			get { return _rowIndex; }
			set { _rowIndex = value; }
		}

		public bool EditingControlValueChanged
		{
			get { return _valueChanged; }
			set { _valueChanged = value; }
		}

		public Cursor EditingPanelCursor
		{
			get { return base.Cursor; }
		}

		public bool RepositionEditingControlOnValueChange
		{
			get { return false; }
		}

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
			Font = dataGridViewCellStyle.Font;
			ForeColor = dataGridViewCellStyle.ForeColor;
			BackColor = dataGridViewCellStyle.BackColor;
		}

		/// <summary>
		/// The combo keeps the arrow keys while its list is open and Up/Down always.
		/// </summary>
		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Home:
				case Keys.End:
				case Keys.Left:
				case Keys.Right:
					// Up and Down always stay with the combo. Home, End, Left and Right stay with
					// it while the list is open or the text is editable; otherwise they go to the
					// grid.
					return DroppedDown || (keyData & Keys.KeyCode) == Keys.Up || (keyData & Keys.KeyCode) == Keys.Down || DropDownStyle == ComboBoxStyle.DropDown;
				case Keys.F4:
					return true;
				default:
					// Other keys go to the combo only when the grid does not want them itself.
					return !dataGridViewWantsInputKey;
			}
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return EditingControlFormattedValue;
		}

		public void PrepareEditingControlForEdit(bool selectAll)
		{
			_valueChanged = false;
			if (selectAll && DropDownStyle == ComboBoxStyle.DropDown)
			{
				SelectAll();
			}
		}
	}
}
