/*
 * Holds a grid of text cells that can be filled from a DataTable, a SqlDataReader or delimited
 * text, and written back out as delimited text. Columns and rows are kept in two private lists,
 * and each column, row and cell is pointed back to this table through SetParent. Cells are matched
 * to columns purely by position, so columns must be in place before rows are filled. Every import
 * clears the whole table first, and any exception is logged and swallowed, so a failed import can
 * leave the table partly filled.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Builder;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CALNETEC.Windows.Forms.DataTables
{
    [Serializable]
    public class PELMETRADataTable
    {
        #region  Helpers

        /// <summary>
        /// Builds the header line by passing the delimiter and each column name, in column order,
        /// to the builder's Concat.
        /// </summary>
        public string GetColumnNamesList(string yDelimiter = ",")
        {
            PELMETRAStringBuilder result = new PELMETRAStringBuilder();

            foreach (var col in this.Columns)
            {
                result.Concat(yDelimiter, col.Name);
            }

            return result.ToString();
        }

        /// <summary>
        /// Emits one value per column, not per cell. With 3 columns and a row of 2 cells the values
        /// are cell 0, cell 1 and yMissing; cells beyond the column count are ignored.
        /// </summary>
        public string GetRowValueList(PELMETRADataTableRow yRow, string yDelimiter = ",", string yMissing = "???")
        {
            PELMETRAStringBuilder result = new PELMETRAStringBuilder();

            for (int i = 0; i < this.Columns.Count; i++)
            {
                if (i < yRow.Cells.Count)
                    result.Concat(yDelimiter, yRow.Cells[i].Text);
                else
                    result.Concat(yDelimiter, yMissing);
            }

            return result.ToString();
        }

        /// <summary>
        /// Same names as GetColumnNamesList, but as an array instead of one joined string.
        /// </summary>
        public string[] GetColumnNames()
        {
            List<string> result = new List<string>();
            foreach (var col in this.Columns)
            {
                result.Add(col.Name);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Writes a header line, then one line per row until yMaxRows rows are written. With 5 rows
        /// and yMaxRows 2 the result has 3 lines. The count is raised before the check, so a
        /// yMaxRows of 0 or less still writes the first row.
        /// </summary>
        public PELMETRAStringBuilder WriteToStringBuilder(string yDelimiter = ",", Int32 yMaxRows = Int32.MaxValue)
        {
            PELMETRAStringBuilder result = new PELMETRAStringBuilder();
            try
            {
                result.AddLine(GetColumnNamesList(yDelimiter));
                int rowcount = 0;
                foreach (var row in this.Rows)
                {
                    rowcount += 1;
                    result.AddLine(GetRowValueList(row, yDelimiter, "???"));
                    if (rowcount >= yMaxRows)
                        break;
                }
            }
            catch (Exception e)
            {
                // The lines added before the failure stay in the builder that is returned.
                DebugLogE.WriteLine(new ExceptionInfo(e));
            }
            return result;
        }

        /// <summary>
        /// Copies the columns first, then the rows, so each new cell finds its column at the same
        /// position.
        /// </summary>
        public void ImportFromDataTable(DataTable yDataTable)
        {
            ClearTable();
            try
            {
                foreach (DataColumn col in yDataTable.Columns)
                {
                    // The column name becomes both the name and the caption source; the
                    // description is left empty.
                    AddColumn(col.ColumnName, col.Caption, "", null);
                }

                foreach (DataRow dataRow in yDataTable.Rows)
                {
                    // Each ItemArray entry becomes one cell through the value constructor of the
                    // row.
                    AddNewRowFrom(dataRow.ItemArray, "???");
                }
            }
            catch (Exception e)
            {
                DebugLogE.WriteLine(new ExceptionInfo(e));
            }
        }

        public void ImportFromSqlDataReader(SqlDataReader yReader)
        {
            ImportFromSqlDataReader(yReader, Int32.MaxValue);
        }

        /// <summary>
        /// Filling is delegated to the helper, which receives this table and the row limit.
        /// </summary>
        public void ImportFromSqlDataReader(SqlDataReader yReader, int yMaxRows)
        {
            ClearTable();
            try
            {
                PELMETRADataTableHelper.PELMETRAFillDataTableFromSQLDataReader(this, yReader, yMaxRows);
            }
            catch (Exception e)
            {
                DebugLogE.WriteLine(new ExceptionInfo(e));
            }
        }

        /// <summary>
        /// The delimiter defaults to Char.MinValue, and the first line is treated as data unless
        /// yFirstLineColumnNames is set.
        /// </summary>
        public void ImportFromPlainText(string yPlainText, char yColumnSeparatorChar, Char yTextDelimiterChar = Char.MinValue, bool yFirstLineColumnNames = false)
        {
            ClearTable();
            try
            {
                PELMETRADataTableHelper.PELMETRAFillDataTableFromPlainText(this, yPlainText, yColumnSeparatorChar, yTextDelimiterChar, yFirstLineColumnNames);
            }
            catch (Exception e)
            {
                DebugLogE.WriteLine(new ExceptionInfo(e));
            }
        }

        /// <summary>
        /// If the file cannot be read, ReadTextFile returns false and the table stays empty after
        /// the clear.
        /// </summary>
        public void ImportFromTextFile(string yFilePath, char yColumnSeparatorChar, Char yTextDelimiterChar = Char.MinValue, bool yFirstLineColumnNames = false)
        {
            ClearTable();
            try
            {
                string text = "";
                if (FileHelper.ReadTextFile(yFilePath, ref text))
                {
                    PELMETRADataTableHelper.PELMETRAFillDataTableFromPlainText(this, text, yColumnSeparatorChar, yTextDelimiterChar, yFirstLineColumnNames);
                }
            }
            catch (Exception e)
            {
                DebugLogE.WriteLine(new ExceptionInfo(e));
            }
        }

        /// <summary>
        /// Rows must go first, because ClearColumns does nothing while any row remains.
        /// </summary>
        public void ClearTable()
        {
            ClearRows();
            ClearColumns();
        }

        public void ClearRows()
        {
            _rows.Clear();
        }

        /// <summary>
        /// Columns are only removed when there are no rows, so existing cells never lose the column
        /// they were bound to.
        /// </summary>
        public void ClearColumns()
        {
            if (Rows.Count == 0)
            {
                _columns.Clear();
            }
        }
        #endregion

        /// <summary>
        /// A row's position in this list is what AddRow stores as its RowIndex.
        /// </summary>
        List<PELMETRADataTableRow> _rows = new List<PELMETRADataTableRow>();
        /// <summary>
        /// The order of this list defines the column indexes used by every cell lookup.
        /// </summary>
        INamedObjectList<PELMETRADataTableColumn> _columns = new INamedObjectList<PELMETRADataTableColumn>();

        public PELMETRADataTable()
        {

        }

        #region getters

        /// <summary>
        /// Returns -1 when the row is not in this table, which is how List.IndexOf reports a miss.
        /// </summary>
        public Int32 GetRowIndex(PELMETRADataTableRow r)
        {
            return _rows.IndexOf(r);
        }

        public Int32 GetColumnIndex(PELMETRADataTableColumn c)
        {
            return _columns.IndexOf(c);
        }

        /// <summary>
        /// Matches the name exactly and case-sensitively; the first match wins, and -1 means no
        /// column has that name.
        /// </summary>
        public Int32 GetColumnIndex(string yColumnName)
        {
            foreach (PELMETRADataTableColumn col in _columns)
            {
                if (col.Name == yColumnName)
                    return col.ColumnIndex;
            }

            return -1;
        }

        /// <summary>
        /// Returns null instead of throwing when the name is unknown.
        /// </summary>
        public PELMETRADataTableColumn GetColumnByName(string yColumnName)
        {
            var col = GetColumnIndex(yColumnName);
            if (col != -1)
            {
                return Columns[col];
            }
            else
                return null;
        }

        /// <summary>
        /// Note the argument order: column first, then row. An index out of range makes the List
        /// indexer throw.
        /// </summary>
        public PELMETRADataTableCell GetCell(Int32 yColumnIndex, Int32 yRowIndex)
        {
            return Rows[yRowIndex].Cells[yColumnIndex];
        }

        public PELMETRADataTableCell this[int yColumnIndex, int yRowIndex]
        {
            get
            {
                return Rows[yRowIndex].Cells[yColumnIndex];
            }
        }
        #endregion

        #region Columns

        public INamedObjectList<PELMETRADataTableColumn> Columns
        {
            get
            {
                return _columns;
            }
        }

        public PELMETRADataTableColumn AddColumn(string yName, string yCaption, string yDescription, object yTag = null)
        {
            var col = new PELMETRADataTableColumn(yName, yCaption, yDescription, yTag);
            return AddColumn(col);
        }

        /// <summary>
        /// The parent is set before the column is added, so ColumnIndex can already resolve through
        /// the table.
        /// </summary>
        public PELMETRADataTableColumn AddColumn(PELMETRADataTableColumn yColumn)
        {
            yColumn.SetParent(this);
            this._columns.Add(yColumn);
            return yColumn;
        }
        #endregion

        #region rows

        public IReadOnlyList<PELMETRADataTableRow> Rows
        {
            get
            {
                return _rows;
            }
        }

        public PELMETRADataTableRow AddNewRow()
        {
            var r = new PELMETRADataTableRow();
            return AddRow(r);
        }

        public PELMETRADataTableRow AddNewEmptyRow(string yDefaultValueForAllColumns = "")
        {
            return AddNewRow(GetEmptyValuesForRow(yDefaultValueForAllColumns));
        }


        /// <summary>
        /// Creates one cell per value with no padding, so a short array leaves the row with fewer
        /// cells than there are columns.
        /// </summary>
        public PELMETRADataTableRow AddNewRow(string[] yValues)
        {
            var r = new PELMETRADataTableRow(this, yValues);
            return AddRow(r);
        }

        /// <summary>
        /// Pads to the column count. With 3 columns, ["a"] and a default of "-", the cells are "a",
        /// "-", "-".
        /// </summary>
        public PELMETRADataTableRow AddNewRow(string[] yValues, string yEnsureFilledWithDefaultValue = "")
        {
            var r = new PELMETRADataTableRow(this);
            FillRow(r, yValues, yEnsureFilledWithDefaultValue);
            return AddRow(r);
        }

        public PELMETRADataTableRow AddNewRowFrom(object[] yValues)
        {
            var r = new PELMETRADataTableRow(this, yValues);
            return AddRow(r);
        }


        public PELMETRADataTableRow AddNewRowFrom(object[] yValues, string yEnsureFilledWithDefaultValue = "")
        {
            var r = new PELMETRADataTableRow(this, yValues);
            return AddRow(r);
        }

        /// <summary>
        /// The index is taken from the list count right after the add, so it is only correct for
        /// rows appended at the end.
        /// </summary>
        public PELMETRADataTableRow AddRow(PELMETRADataTableRow yRow)
        {
            _rows.Add(yRow);
            yRow.SetParent(this);
            yRow.SetRowIndex(_rows.Count - 1);
            return yRow;
        }

        /// <summary>
        /// Values beyond the column count are dropped, and missing ones are simply not added.
        /// </summary>
        public void FillRow(PELMETRADataTableRow yRow, string[] yValues)
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                if (i < yValues.Length)
                    yRow.AddCellByText(yValues[i]);
            }
        }

        /// <summary>
        /// Like the overload above, but it fills every column that has no value with the default
        /// text.
        /// </summary>
        public void FillRow(PELMETRADataTableRow yRow, string[] yValues, string yEnsureFilledWithDefaultValue = "")
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                if (i < yValues.Length)
                    yRow.AddCellByText(yValues[i]);
                else
                    yRow.AddCellByText(yEnsureFilledWithDefaultValue);
            }
        }

        public void FillRowFrom(PELMETRADataTableRow yRow, object[] yValues)
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                if (i < yValues.Length)
                {
                    yRow.AddCellByValue(yValues[i]);
                }
            }
        }

        /// <summary>
        /// Given values go through AddCellByValue, so null becomes an empty cell; missing columns
        /// get the default text.
        /// </summary>
        public void FillRowFrom(PELMETRADataTableRow yRow, object[] yValues, string yEnsureFilledWithDefaultValue = "")
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                if (i < yValues.Length)
                {
                    yRow.AddCellByValue(yValues[i]);
                }
                else
                {
                    yRow.AddCellByText(yEnsureFilledWithDefaultValue);
                }
            }
        }

        /// <summary>
        /// Returns one copy of the default per column, for example ["", "", ""] for 3 columns.
        /// </summary>
        public string[] GetEmptyValuesForRow(string yDefaultValueForAllColumns = "")
        {
            List<string> result = new List<string>();
            for (int i = 0; i < Columns.Count; i++)
            {
                result.Add(yDefaultValueForAllColumns);
            }
            return result.ToArray();
        }


        #endregion
    }
}
