using System;

namespace CALNETEC.Windows.Forms.Grid
{
	public delegate void GridRowColCountEventHandler(object sender, GridRowColCountEventArgs e);
	public delegate void GridQueryCellInfoEventHandler(object sender, GridQueryCellInfoEventArgs e);
	public delegate void GridSaveCellInfoEventHandler(object sender, GridSaveCellInfoEventArgs e);

	/// <summary>
	/// Asks for the number of rows or columns of a virtual grid; a handler sets Count and Handled.
	/// </summary>
	public class GridRowColCountEventArgs : EventArgs
	{
		private int _count;
		private bool _handled;

		public GridRowColCountEventArgs(int yCount)
		{
			_count = yCount;
		}

		public int Count
		{
			get { return _count; }
			set { _count = value; }
		}

		public bool Handled
		{
			get { return _handled; }
			set { _handled = value; }
		}
	}

	/// <summary>
	/// Row, column and style of one cell. Row 0 is the column header row, column 0 the row header
	/// column.
	/// </summary>
	public class GridCellInfoEventArgs : EventArgs
	{
		private int _rowIndex;
		private int _colIndex;
		private GridStyleInfo _style;
		private bool _handled;

		public GridCellInfoEventArgs(int yRowIndex, int yColIndex, GridStyleInfo yStyle)
		{
			_rowIndex = yRowIndex;
			_colIndex = yColIndex;
			_style = yStyle;
		}

		public int RowIndex
		{
			get { return _rowIndex; }
		}

		public int ColIndex
		{
			get { return _colIndex; }
		}

		public GridStyleInfo Style
		{
			get { return _style; }
		}

		public bool Handled
		{
			get { return _handled; }
			set { _handled = value; }
		}
	}

	/// <summary>
	/// Asks for the content and look of a cell of a virtual grid; a handler fills Style.
	/// </summary>
	public class GridQueryCellInfoEventArgs : GridCellInfoEventArgs
	{
		public GridQueryCellInfoEventArgs(int yRowIndex, int yColIndex, GridStyleInfo yStyle) : base(yRowIndex, yColIndex, yStyle)
		{
		}
	}

	/// <summary>
	/// Hands over the edited content of a cell of a virtual grid, to be stored by a handler.
	/// </summary>
	public class GridSaveCellInfoEventArgs : GridCellInfoEventArgs
	{
		public GridSaveCellInfoEventArgs(int yRowIndex, int yColIndex, GridStyleInfo yStyle) : base(yRowIndex, yColIndex, yStyle)
		{
		}
	}
}
