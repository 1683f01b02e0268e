using System;
using System.Drawing;
using CALNETEC.Drawing;

namespace CALNETEC.Windows.Forms.Grid
{
	/// <summary>
	/// A border line of a grid cell.
	/// </summary>
	[Serializable]
	public class GridBorder
	{
		private GridBorderStyle _style;

		public GridBorder(GridBorderStyle yStyle)
		{
			_style = yStyle;
		}

		public GridBorderStyle Style
		{
			get { return _style; }
		}
	}

	/// <summary>
	/// The four border lines of a grid cell; a null line is not set.
	/// </summary>
	[Serializable]
	public class GridBordersInfo
	{
		public GridBorder Top;
		public GridBorder Bottom;
		public GridBorder Left;
		public GridBorder Right;
	}

	/// <summary>
	/// Font settings of a grid cell; an unset value is taken from the base style.
	/// </summary>
	[Serializable]
	public class GridFontInfo
	{
		private bool? _bold;
		private string _facename;

		public bool Bold
		{
			get { return _bold ?? false; }
			set { _bold = value; }
		}

		public string Facename
		{
			get { return _facename; }
			set { _facename = value; }
		}

		internal void Inherit(GridFontInfo yBase)
		{
			if (_bold == null) _bold = yBase._bold;
			if (_facename == null) _facename = yBase._facename;
		}
	}

	/// <summary>
	/// Appearance and content of a grid cell. Every value that is not set is taken from the style
	/// named by BaseStyle, then from the "Standard" style.
	/// </summary>
	[Serializable]
	public class GridStyleInfo
	{
		private string _baseStyle;
		private Type _cellValueType;
		private bool? _readOnly;
		private StringTrimming? _trimming;
		private GridBordersInfo _borders = new GridBordersInfo();
		private string _cellType;
		private GridFontInfo _font = new GridFontInfo();
		private BrushInfo _interior;
		private GridVerticalAlignment? _verticalAlignment;
		private GridHorizontalAlignment? _horizontalAlignment;
		private GridDropDownStyle? _dropDownStyle;
		private string _text;
		private object _dataSource;

		public string BaseStyle
		{
			get { return _baseStyle; }
			set { _baseStyle = value; }
		}

		public Type CellValueType
		{
			get { return _cellValueType; }
			set { _cellValueType = value; }
		}

		public bool ReadOnly
		{
			get { return _readOnly ?? false; }
			set { _readOnly = value; }
		}

		public StringTrimming Trimming
		{
			get { return _trimming ?? StringTrimming.None; }
			set { _trimming = value; }
		}

		public GridBordersInfo Borders
		{
			get { return _borders; }
		}

		/// <summary>
		/// "ComboBox" edits the cell with a drop-down of DataSource; anything else is a text cell.
		/// </summary>
		public string CellType
		{
			get { return _cellType; }
			set { _cellType = value; }
		}

		public GridFontInfo Font
		{
			get { return _font; }
		}

		public BrushInfo Interior
		{
			get { return _interior; }
			set { _interior = value; }
		}

		public GridVerticalAlignment VerticalAlignment
		{
			get { return _verticalAlignment ?? GridVerticalAlignment.Top; }
			set { _verticalAlignment = value; }
		}

		public GridHorizontalAlignment HorizontalAlignment
		{
			get { return _horizontalAlignment ?? GridHorizontalAlignment.Left; }
			set { _horizontalAlignment = value; }
		}

		public GridDropDownStyle DropDownStyle
		{
			get { return _dropDownStyle ?? GridDropDownStyle.Exclusive; }
			set { _dropDownStyle = value; }
		}

		public string Text
		{
			get { return _text ?? ""; }
			set { _text = value; }
		}

		/// <summary>
		/// The entries of a combo box cell.
		/// </summary>
		public object DataSource
		{
			get { return _dataSource; }
			set { _dataSource = value; }
		}

		/// <summary>
		/// Fills every unset value from yBase.
		/// </summary>
		internal void Inherit(GridStyleInfo yBase)
		{
			if (_cellValueType == null) _cellValueType = yBase._cellValueType;
			if (_readOnly == null) _readOnly = yBase._readOnly;
			if (_trimming == null) _trimming = yBase._trimming;
			if (_borders.Top == null) _borders.Top = yBase._borders.Top;
			if (_borders.Bottom == null) _borders.Bottom = yBase._borders.Bottom;
			if (_borders.Left == null) _borders.Left = yBase._borders.Left;
			if (_borders.Right == null) _borders.Right = yBase._borders.Right;
			if (_cellType == null) _cellType = yBase._cellType;
			_font.Inherit(yBase._font);
			if (_interior == null) _interior = yBase._interior;
			if (_verticalAlignment == null) _verticalAlignment = yBase._verticalAlignment;
			if (_horizontalAlignment == null) _horizontalAlignment = yBase._horizontalAlignment;
			if (_dropDownStyle == null) _dropDownStyle = yBase._dropDownStyle;
			if (_text == null) _text = yBase._text;
			if (_dataSource == null) _dataSource = yBase._dataSource;
		}
	}
}
