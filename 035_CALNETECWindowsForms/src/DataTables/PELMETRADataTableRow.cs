/*
 * Holds the ordered cells of one table row. Each cell added through AddCell is bound to the table
 * column at the same position, and the row keeps the index that the table gave it when it was
 * added. Import copies cells from another row, either sharing them or cloning them through
 * serialization.
 */
using CALNETEC.Common;
using System;
using System.Collections.Generic;

namespace CALNETEC.Windows.Forms.DataTables
{
    [Serializable]
    public class PELMETRADataTableRow : PELMETRADataTableChildObject
    {
        /// <summary>
        /// Stored rather than computed; it is -1 until AddRow sets it, and RefreshRowIndex resyncs
        /// it with the table.
        /// </summary>
        public Int32 RowIndex
        {
            get
            {
                return _rowIndex;
            }
        }
        internal void SetRowIndex(int yRowIndex)
        {
            _rowIndex = yRowIndex;
        }
        /// <summary>
        /// Looks the row up in its table again, giving -1 if the row is no longer there.
        /// </summary>
        internal void RefreshRowIndex()
        {
            _rowIndex = Table.GetRowIndex(this);
        }

        List<PELMETRADataTableCell> _cells = new List<PELMETRADataTableCell>();
        Int32 _rowIndex = -1;

        public PELMETRADataTableRow()
        {

        }

        public PELMETRADataTableRow(PELMETRADataTable yTable)
        {
            SetParent(yTable);
        }

        /// <summary>
        /// Sets no parent table, so AddCell and CellByName cannot be used until one is set.
        /// </summary>
        public PELMETRADataTableRow(PELMETRADataTableRow yRow, Boolean yCloneCells)
        {
            Import(yRow, yCloneCells);
        }

        public PELMETRADataTableRow(PELMETRADataTable yTable, string[] yValues)
        {
            SetParent(yTable);
            foreach (var item in yValues)
            {
                AddCellByText(item);
            }
        }

        public PELMETRADataTableRow(PELMETRADataTable yTable, object[] yValues)
        {
            SetParent(yTable);
            foreach (var item in yValues)
            {
                AddCellByValue(item);
            }
        }

        public List<PELMETRADataTableCell> Cells
        {
            get
            {
                return _cells;
            }
        }

        /// <summary>
        /// Resolves the name to a column index and takes the cell at that position; null means the
        /// name is unknown.
        /// </summary>
        public PELMETRADataTableCell CellByName(string yColumnName)
        {
            var col = Table.GetColumnIndex(yColumnName);
            if (col != -1)
            {
                return Cells[col];
            }
            else
                return null;
        }

        /// <summary>
        /// The new cell's column is the one whose index equals the current cell count. For example,
        /// the third cell added binds to Columns[2].
        /// </summary>
        public PELMETRADataTableCell AddCell(PELMETRADataTableCell yCell)
        {
            var ColumnIndex = _cells.Count;
            yCell.SetParent(Table, Table.Columns[ColumnIndex], this);
            _cells.Add(yCell);
            return yCell;
        }

        public PELMETRADataTableCell AddCellByText(string yText = "")
        {
            var cell = new PELMETRADataTableCell(yText);
            return AddCell(cell);
        }


        /// <summary>
        /// A null value is stored as yNullValue; any other value is stored as its ToString text.
        /// </summary>
        public PELMETRADataTableCell AddCellByValue(object yValue, string yNullValue = "")
        {
            if (yValue == null)
            {
                var cell = new PELMETRADataTableCell(yNullValue);
                return AddCell(cell);
            }
            else
            {
                var cell = new PELMETRADataTableCell(yValue.ToString());
                return AddCell(cell);
            }
        }

        /// <summary>
        /// Cells are appended to the list directly, without AddCell, so their parent, row and
        /// column links are not changed. Without cloning, the same cell objects end up shared by
        /// both rows.
        /// </summary>
        public void Import(PELMETRADataTableRow yRow, Boolean yCloneCells)
        {
            foreach (var cell in yRow.Cells)
            {
                if (yCloneCells)
                {
                    this.Cells.Add(DeepCloner.CloneWithSerialize(cell));
                }
                else
                    this.Cells.Add(cell);
            }
        }
    }
}
