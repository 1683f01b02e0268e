using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Grid
{
	/// <summary>
	/// Virtual grid: it stores no cells but asks for counts (QueryColCount, QueryRowCount) and for
	/// the content and style of each cell (QueryCellInfo), and hands edited text back through
	/// SaveCellInfo. Grid row 0 is the column header row and grid column 0 the row header column,
	/// so data cells start at row 1, column 1. Cell styles are resolved through BaseStylesMap.
	/// </summary>
	public class GridControl : DataGridView
	{
		private const string StandardStyleName = "Standard";

		private GridBaseStylesMap _baseStylesMap = new GridBaseStylesMap();
		private GridModelRowColSizeIndexer _colWidths = new GridModelRowColSizeIndexer();
		private int _colCount;
		private bool _themesEnabled;

		private object _eventKeyQueryColCount = new object();
		private object _eventKeyQueryRowCount = new object();
		private object _eventKeyQueryCellInfo = new object();
		private object _eventKeySaveCellInfo = new object();

		public GridControl()
		{
			this.VirtualMode = true;
			this.AutoGenerateColumns = false;
			this.AllowUserToAddRows = false;
			this.AllowUserToDeleteRows = false;
			this.SelectionMode = DataGridViewSelectionMode.CellSelect;
			this.EditMode = DataGridViewEditMode.EditOnEnter;
			this.RowHeadersWidth = 24;
		}

		#region Properties

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GridBaseStylesMap BaseStylesMap
		{
			get { return _baseStylesMap; }
		}

		/// <summary>
		/// Number of data columns, used when QueryColCount is not handled.
		/// </summary>
		public int ColCount
		{
			get { return _colCount; }
			set
			{
				_colCount = value;
				ResetVolatileData();
			}
		}

		public GridModelRowColSizeIndexer ColWidths
		{
			get { return _colWidths; }
			set
			{
				_colWidths = value ?? new GridModelRowColSizeIndexer();
				ApplyColWidths();
			}
		}

		/// <summary>
		/// Draws the headers in the visual style of the system.
		/// </summary>
		public bool ThemesEnabled
		{
			get { return _themesEnabled; }
			set
			{
				_themesEnabled = value;
				this.EnableHeadersVisualStyles = value;
			}
		}

		#endregion

		#region Events

		public event GridRowColCountEventHandler QueryColCount
		{
			add { Events.AddHandler(_eventKeyQueryColCount, value); }
			remove { Events.RemoveHandler(_eventKeyQueryColCount, value); }
		}

		public event GridRowColCountEventHandler QueryRowCount
		{
			add { Events.AddHandler(_eventKeyQueryRowCount, value); }
			remove { Events.RemoveHandler(_eventKeyQueryRowCount, value); }
		}

		public event GridQueryCellInfoEventHandler QueryCellInfo
		{
			add { Events.AddHandler(_eventKeyQueryCellInfo, value); }
			remove { Events.RemoveHandler(_eventKeyQueryCellInfo, value); }
		}

		public event GridSaveCellInfoEventHandler SaveCellInfo
		{
			add { Events.AddHandler(_eventKeySaveCellInfo, value); }
			remove { Events.RemoveHandler(_eventKeySaveCellInfo, value); }
		}

		private int QueryCount(object yEventKey, int yDefault)
		{
			GridRowColCountEventArgs args = new GridRowColCountEventArgs(yDefault);
			GridRowColCountEventHandler handler = Events[yEventKey] as GridRowColCountEventHandler;
			if (handler != null)
			{
				handler(this, args);
			}
			return args.Handled ? args.Count : yDefault;
		}

		#endregion

		#region Styles

		/// <summary>
		/// The style of a grid cell as QueryCellInfo gives it, completed from its base styles and the
		/// "Standard" style. The header row and column fall back on "Column Header" and "Row Header".
		/// </summary>
		internal GridStyleInfo GetResolvedStyle(int yRowIndex, int yColIndex)
		{
			GridStyleInfo style = new GridStyleInfo();
			if (yRowIndex == 0 && yColIndex > 0)
			{
				style.BaseStyle = "Column Header";
			}
			else if (yColIndex == 0 && yRowIndex > 0)
			{
				style.BaseStyle = "Row Header";
			}
			GridQueryCellInfoEventHandler handler = Events[_eventKeyQueryCellInfo] as GridQueryCellInfoEventHandler;
			if (handler != null)
			{
				handler(this, new GridQueryCellInfoEventArgs(yRowIndex, yColIndex, style));
			}
			// Each base style is merged once, so a style naming itself cannot loop.
			ArrayList merged = new ArrayList();
			string baseName = style.BaseStyle;
			while (baseName != null && !merged.Contains(baseName))
			{
				merged.Add(baseName);
				GridBaseStyle baseStyle = _baseStylesMap[baseName];
				if (baseStyle == null)
				{
					break;
				}
				style.Inherit(baseStyle.StyleInfo);
				baseName = baseStyle.StyleInfo.BaseStyle;
			}
			if (!merged.Contains(StandardStyleName) && _baseStylesMap[StandardStyleName] != null)
			{
				style.Inherit(_baseStylesMap[StandardStyleName].StyleInfo);
			}
			return style;
		}

		#endregion

		/// <summary>
		/// Asks again for the counts and rebuilds the columns; the cells are asked for their content
		/// again when they are drawn next.
		/// </summary>
		public void ResetVolatileData()
		{
			if (this.IsCurrentCellInEditMode)
			{
				this.CancelEdit();
			}
			int colCount = Math.Max(0, QueryCount(_eventKeyQueryColCount, _colCount));
			int rowCount = Math.Max(0, QueryCount(_eventKeyQueryRowCount, 0));
			this.RowCount = 0;
			this.Columns.Clear();
			for (int col = 1; col <= colCount; col++)
			{
				// Row 1 tells the cell type of the column.
				GridStyleInfo style = GetResolvedStyle(rowCount > 0 ? 1 : 0, col);
				DataGridViewColumn column = style.CellType == "ComboBox" ? new GridComboBoxColumn() : new DataGridViewTextBoxColumn();
				column.HeaderText = GetResolvedStyle(0, col).Text;
				column.SortMode = DataGridViewColumnSortMode.NotSortable;
				this.Columns.Add(column);
			}
			ApplyColWidths();
			this.RowCount = rowCount;
			this.Invalidate();
		}

		private void ApplyColWidths()
		{
			if (_colWidths.Contains(0))
			{
				this.RowHeadersWidth = Math.Max(4, _colWidths[0]);
			}
			for (int col = 1; col <= this.Columns.Count; col++)
			{
				if (_colWidths.Contains(col))
				{
					this.Columns[col - 1].Width = Math.Max(2, _colWidths[col]);
				}
			}
		}

		protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
		{
			e.Value = GetResolvedStyle(e.RowIndex + 1, e.ColumnIndex + 1).Text;
			base.OnCellValueNeeded(e);
		}

		/// <summary>
		/// Edited text goes out through SaveCellInfo.
		/// </summary>
		protected override void OnCellValuePushed(DataGridViewCellValueEventArgs e)
		{
			GridStyleInfo style = new GridStyleInfo();
			style.Text = Convert.ToString(e.Value);
			GridSaveCellInfoEventHandler handler = Events[_eventKeySaveCellInfo] as GridSaveCellInfoEventHandler;
			if (handler != null)
			{
				handler(this, new GridSaveCellInfoEventArgs(e.RowIndex + 1, e.ColumnIndex + 1, style));
			}
			base.OnCellValuePushed(e);
		}

		protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
		{
			if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && GetResolvedStyle(e.RowIndex + 1, e.ColumnIndex + 1).ReadOnly)
			{
				e.Cancel = true;
			}
			base.OnCellBeginEdit(e);
		}

		/// <summary>
		/// Gives each data cell the font, fill and alignment of its style.
		/// </summary>
		protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
		{
			if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
			{
				GridStyleInfo style = GetResolvedStyle(e.RowIndex + 1, e.ColumnIndex + 1);
				Font baseFont = e.CellStyle.Font ?? this.Font;
				string facename = style.Font.Facename ?? baseFont.FontFamily.Name;
				FontStyle fontStyle = style.Font.Bold ? FontStyle.Bold : FontStyle.Regular;
				if (facename != baseFont.FontFamily.Name || fontStyle != baseFont.Style)
				{
					e.CellStyle.Font = new Font(facename, baseFont.Size, fontStyle);
				}
				if (style.Interior != null)
				{
					e.CellStyle.BackColor = style.Interior.BackColor;
				}
				e.CellStyle.Alignment = ToContentAlignment(style.VerticalAlignment, style.HorizontalAlignment);
				e.CellStyle.WrapMode = style.Trimming == StringTrimming.None ? DataGridViewTriState.NotSet : DataGridViewTriState.False;
			}
			base.OnCellFormatting(e);
		}

		private static DataGridViewContentAlignment ToContentAlignment(GridVerticalAlignment yVertical, GridHorizontalAlignment yHorizontal)
		{
			int row = yVertical == GridVerticalAlignment.Top ? 0 : (yVertical == GridVerticalAlignment.Middle ? 1 : 2);
			int col = yHorizontal == GridHorizontalAlignment.Left ? 0 : (yHorizontal == GridHorizontalAlignment.Center ? 1 : 2);
			DataGridViewContentAlignment[] alignments = new DataGridViewContentAlignment[] {
				DataGridViewContentAlignment.TopLeft, DataGridViewContentAlignment.TopCenter, DataGridViewContentAlignment.TopRight,
				DataGridViewContentAlignment.MiddleLeft, DataGridViewContentAlignment.MiddleCenter, DataGridViewContentAlignment.MiddleRight,
				DataGridViewContentAlignment.BottomLeft, DataGridViewContentAlignment.BottomCenter, DataGridViewContentAlignment.BottomRight };
			return alignments[row * 3 + col];
		}
	}
}
