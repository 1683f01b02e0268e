/*
 * Grid text-box cell renderer that keeps a cell's value as normalized short-date text. SetValue
 * turns the cell's style value into a string, parses it into a date held in _dateValue, and writes
 * back either the short date string or an empty string. It runs when the cell is initialized,
 * after the cell is deactivated, and on every read of DateValue.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Grid;
using System;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Summary description for GridDateTextBoxCellRenderer.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class GridDateTextBoxCellRenderer : GridTextBoxCellRenderer
	{
		/// <summary>
		/// Guards SetValue against re-entry; a nested call returns at once and changes nothing.
		/// </summary>
		private bool _working;
		private DateParser _dateParser = new DateParser();
		private DateTime _dateValue = DateTime.MinValue;
		public GridDateTextBoxCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
			: base(grid, cellModel)
		{
		}
		internal DateTime DateValue
		{
			get
			{
				SetValue(this.Grid.Model[this.RowIndex, this.ColIndex]);
				return this._dateValue;
			}
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateParser DateParser
		{
			get
			{
				return _dateParser;
			}
		}
		protected virtual void SetValue(GridStyleInfo style)
		{
			if(this._working)
			{
				return;
			}
			this._working = true;
			string s = string.Empty;
			if(style.CellValue == null)
			{
				style.CellValue = string.Empty;
			}
			if(style.CellValue is DateTime)
			{
				DateTime t = (DateTime)style.CellValue;
				s = t.ToShortDateString();
			}
			else
			{
				s = Convert.ToString(style.CellValue);
			}
			if(s != string.Empty)
			{
				// Only the date part of the parsed result is kept, so any time of day is
				// discarded.
				this._dateValue = _dateParser.Parse(s).Date;
			}
			else
			{
				this._dateValue = DateTime.MinValue;
			}
			// MinValue serves as the "no date" marker. An empty value and a parse that yields
			// MinValue both leave the cell empty.
			if(this._dateValue != DateTime.MinValue)
			{
				style.CellValue = this._dateValue.ToShortDateString();
			}
			else
			{
				style.CellValue = string.Empty;
			}

			this._working = false;
		}
		protected override void OnInitialize(int rowIndex, int colIndex)
		{
			GridStyleInfo style = this.Grid.Model[rowIndex, colIndex];
			SetValue(style);
			base.OnInitialize(rowIndex, colIndex);
		}
		protected override void OnDeactived(int rowIndex, int colIndex)
		{
			base.OnDeactived(rowIndex, colIndex);
			GridStyleInfo style = this.Grid.Model[rowIndex, colIndex];
			SetValue(style);
		}
	}
}
