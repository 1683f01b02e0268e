/*
 * Builds PELMETRADataTable instances from a SQL reader, delimited plain text, a CSV parser, a
 * DataGridView or a UniversalDataTable. Each Get method creates an empty table and hands it to the
 * matching Fill method. The Fill method adds all columns first and then one row per record, with
 * cells in column order. Failures are handled per source. The SQL and plain-text fills log and
 * swallow exceptions, leaving partial content, and the plain-text fill returns -1. The CSV fill
 * reports through an ExceptionListener and returns false. The grid and universal fills catch
 * nothing.
 */
using System.Data.SqlClient;
using CALNETEC.Windows.Forms.DataImport;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Common;
using System;
using System.Data;
using CALNETEC.Common.Document;
using System.Collections.Generic;
using CALNETEC.Common.Exceptions;
using System.Windows.Forms;
using CALNETEC.Common.SQL.Universal;

namespace CALNETEC.Windows.Forms.DataTables
{
	public static class PELMETRADataTableHelper
	{
		public static PELMETRADataTable PELMETRAGetDataTableFromSQLDataReader(SqlDataReader yReader, int yMaxRows = int.MaxValue)
		{
			PELMETRADataTable result = new PELMETRADataTable();
			PELMETRAFillDataTableFromSQLDataReader(result, yReader, yMaxRows);
			return result;
		}

		/// <summary>
		/// Both the name and the caption of each column come from the reader schema. yMaxRows caps
		/// the number of rows added, and 0 adds none.
		/// </summary>
		public static void PELMETRAFillDataTableFromSQLDataReader(PELMETRADataTable yDataTable, SqlDataReader yReader, int yMaxRows = int.MaxValue)
		{
			try
			{
				using (DataTable xSchemaTable = yReader.GetSchemaTable())
				{
					int xi = 0;
					int xCount = xSchemaTable.Rows.Count;
					foreach (DataRow xRow in xSchemaTable.Rows)
					{
						// Column 0 of a SqlDataReader schema table is ColumnName.
						string xFieldName = xRow[0].ToString();
						yDataTable.AddColumn(xFieldName, xFieldName, "", null);
					}
					while (yReader.Read())
					{
						// The counter is incremented before the test. With yMaxRows = 2, records
						// one and two become rows, and the third record is read and then dropped.
						if (++xi > yMaxRows) { break; }

						PELMETRADataTableRow xRow = yDataTable.AddNewRow();

						for (int xj = 0; xj < xCount; xj++)
						{
							// One cell is added per schema column, in reader ordinal order, so
							// cells line up with the columns added above.
							xRow.AddCellByValue(yReader.GetValue(xj), "");
						}
					}
				}
            }
            catch (Exception ex)
            {
                // The caller is not told about the failure, and whatever columns and rows were
                // added before it remain in the table.
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
        }

        public static PELMETRADataTable PELMETRAGetDataTableFromPlainText(string yPlainText, E2KCSVDescriptor yCSVDescriptor)
		{
            var xResult = new PELMETRADataTable();

            PELMETRAFillDataTableFromPlainText(xResult, yPlainText, yCSVDescriptor.ColumnSeparatorChar, yCSVDescriptor.TextDelimiterChar, yCSVDescriptor.FirstLineColumnNames);

            return xResult;
        }

        public static PELMETRADataTable PELMETRAGetDataTableFromPlainText(string yPlainText, char yColumnSeparatorChar, char yTextDelimiterChar = '\0', bool yFirstLineColumnNames = false)
        {
            var xResult = new PELMETRADataTable();

			PELMETRAFillDataTableFromPlainText(xResult, yPlainText, yColumnSeparatorChar, yTextDelimiterChar, yFirstLineColumnNames);

			return xResult;
        }

		/// <summary>
		/// Column count and names come from the first line only. Every later non-blank line becomes
		/// a row whose field count is passed through unchanged. Returns the table's total row
		/// count, including rows it already held, or -1 after an exception.
		/// </summary>
		public static int PELMETRAFillDataTableFromPlainText(PELMETRADataTable yDataTable, string yPlainText, char yColumnSeparatorChar, char yTextDelimiterChar = '\0', bool yFirstLineColumnNames = false)
        {
            int xResult = 0;

            try
            {
                string xPlainText = yPlainText;

                // Empty text adds nothing and returns the existing row count, which is 0 for a
                // fresh table.
                if (xPlainText != "")
                {
					var xFirstLine = yPlainText.E2XFirstLine(false);
					string[] xLabels = xFirstLine.Split(yColumnSeparatorChar);
                    int xi = 1;
                    foreach (string xLabel in xLabels)
                    {
                        // {000} is just argument index 0, so a first line "a;b;c" split on ';'
                        // yields names Col[1], Col[2] and Col[3], numbered from one.
                        string xDefLabel = string.Format("Col[{000}]", xi++);
                        string xCaption = xDefLabel;
                        if (yFirstLineColumnNames)
                        {
                            xCaption = xLabel;
                        }
                        // The generated label is always the column name. With
                        // yFirstLineColumnNames the header text becomes both caption and
                        // description.
                        yDataTable.AddColumn(xDefLabel, xCaption, xCaption, null);
                    }

					int xCount = 0;
					foreach (var xLine in StringHelpers.SplitToLines(xPlainText))
					{
						++xCount;
						// The header line is counted and skipped here, since SplitToLines starts
						// again from the first line.
						if (yFirstLineColumnNames && xCount == 1) { continue; }
						// Lines are trimmed before splitting, so whitespace-only lines produce no
						// row.
						string xFilteredLine = xLine.Trim();
						if (xFilteredLine != "")
						{
							string[] xColumnValues = xFilteredLine.Split(yColumnSeparatorChar);
							yDataTable.AddNewRow(xColumnValues, "");
						}
					}
				}

                xResult = yDataTable.Rows.Count;
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
                xResult = -1;
            }

			return xResult;
		}

		public static PELMETRADataTable PELMETRAGetDataTableFromDataGridView(DataGridView yDataGrid, bool yFirstLineColumnNames = false, bool yDefinedColumnsOnly = false)
		{
			PELMETRADataTable xResult = new PELMETRADataTable();

			E2FillDataTableFromDataGridView(xResult, yDataGrid, yFirstLineColumnNames, yDefinedColumnsOnly);

			return xResult;
		}

		/// <summary>
		/// Grid columns whose Tag is a PELMETRADataImportFieldDefinition take the definition's
		/// ColumnName and carry the definition. Other grid columns are added under their grid Name
		/// only when yDefinedColumnsOnly is false.
		/// </summary>
		public static void E2FillDataTableFromDataGridView(PELMETRADataTable yDataTable, DataGridView yDataGrid, bool yFirstLineColumnNames = false, bool yDefinedColumnsOnly = false)
        {
            foreach (DataGridViewColumn xColumn in yDataGrid.Columns)
            {
                PELMETRADataImportFieldDefinition xDef = xColumn.Tag as PELMETRADataImportFieldDefinition;
                if (xDef != null)
                {
                    yDataTable.AddColumn(xDef.ColumnName, xColumn.HeaderText, "", xDef);
                }
                else if (!yDefinedColumnsOnly)
                {
                    yDataTable.AddColumn(xColumn.Name, xColumn.HeaderText, null, null);
                }
            }
            foreach (DataGridViewRow xRow in yDataGrid.Rows)
            {
                // The first grid row is only dropped; its values are not used as captions.
                if (yFirstLineColumnNames && xRow.Index == 0) { continue; }

                // The grid's placeholder row for new entries is never copied.
                if (!xRow.IsNewRow)
                {
                    var xPELMETRADataTableRow = yDataTable.AddNewRow();
                    if (!yDefinedColumnsOnly)
                    {
                        foreach (DataGridViewCell xCell in xRow.Cells)
                        {
                            // Convert.ToString turns a null cell value into an empty string.
                            xPELMETRADataTableRow.AddCellByText(Convert.ToString(xCell.Value));
                        }
                    }
                    else
                    {
                        foreach (DataGridViewCell xCell in xRow.Cells)
                        {
                            // Only cells of defined grid columns are copied, in grid column order,
                            // matching the columns added above.
                            if (!(xCell.OwningColumn.Tag is PELMETRADataImportFieldDefinition)) { continue; }
                            xPELMETRADataTableRow.AddCellByText(Convert.ToString(xCell.Value));
                        }
                    }
                }
            }
        }

        public static PELMETRADataTable PELMETRAGetDataTableFromUniversalDataTable(UniversalDataTable yUniversalDataTable, bool ySortColumnHeaders = false)
		{
			PELMETRADataTable xResult = new PELMETRADataTable();

			PELMETRAFillDataTableFromUniversalDataTable(xResult, yUniversalDataTable, ySortColumnHeaders);

            return xResult;
        }
        /// <summary>
        /// An empty UniversalDataTable adds no columns as well as no rows. Column names come from
        /// the CurrentDataHolder, optionally sorted with the default string comparer.
        /// </summary>
        public static void PELMETRAFillDataTableFromUniversalDataTable(PELMETRADataTable yDataTable, UniversalDataTable yUniversalDataTable, bool ySortColumnHeaders = false)
        {
            if (yUniversalDataTable.Count > 0)
            {
                List<string> xColumnNames = new List<string>(yUniversalDataTable.CurrentDataHolder.GetNames());
                if (ySortColumnHeaders)
                {
                    xColumnNames.Sort();
                }
                foreach (string xName in xColumnNames)
                {
                    yDataTable.AddColumn(xName, xName, "", null);
                }
                foreach (UniversalDataHolderBase xHolder in yUniversalDataTable)
                {
                    var xRow = yDataTable.AddNewRow();
                    // The source holder is kept in the row's Tag, so consumers can reach the
                    // original record.
                    xRow.Tag = xHolder;
                    // Cells are built by walking the row table's columns, so each cell lines up
                    // with its column by name lookup.
                    foreach (PELMETRADataTableColumn xColumn in xRow.Table.Columns)
                    {
                        object xValue = xHolder[xColumn.Name];
                        if (xValue != null)
                        {
                            // Document values are shown as their XML text, and nulls as the
                            // literal "<NULL>".
                            PELMETRADocument xDoc = xValue as PELMETRADocument;
                            if (xDoc != null)
                            {
                                xRow.AddCellByText(xDoc.ToXMLText());
                            }
                            else
                            {
                                xRow.AddCellByText(xValue.ToString());
                            }
                        }
                        else
                        {
                            xRow.AddCellByText("<NULL>");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The parser is disposed once reading ends, and the table built by the parser overload
        /// replaces the initial empty one.
        /// </summary>
        public static PELMETRADataTable PELMETRAGetDataTableFromCSVFileDescriptor(E2KCSVFileDescriptor yDescriptor, ExceptionListener yListener = null)
		{
			PELMETRADataTable xResult = new PELMETRADataTable();

			using (var xParser = new E2KCSVParser(yDescriptor))
			{
				xResult = PELMETRAGetDataTableFromCSVParser(xParser, yListener);
			}
			return xResult;
		}

		public static PELMETRADataTable PELMETRAGetDataTableFromCSVParser(E2KCSVParser yParser, ExceptionListener yListener = null)
		{
			PELMETRADataTable xResult = new PELMETRADataTable();

			PELMETRAFillDataTableFromCSVParser(xResult, yParser, yListener);
			return xResult;
		}

		/// <summary>
		/// The first parsed line fixes the columns, named Col[0], Col[1] and so on, counted from
		/// zero unlike the plain-text loader. With FirstLineColumnNames that line only supplies
		/// captions and is not added as a row. Returns true once the parser is exhausted, or false
		/// after an exception, keeping any partial content.
		/// </summary>
		public static bool PELMETRAFillDataTableFromCSVParser(PELMETRADataTable yDataTable, E2KCSVParser yParser, ExceptionListener yListener = null)
		{
			bool xResult = false;
			ExceptionListener xListener = new ExceptionListener("PELMETRAGetDataTableFromCSVParser");
			try
			{
				int xRow = 0;
				while (yParser.ReadLine())
				{
					string[] xValues = yParser.GetValues();
					if (xRow++ == 0)
					{
						int xColumnCount = xValues.Length;
						for (int xi = 0; xi < xColumnCount; xi++)
						{
							string xDefLabel = string.Format("Col[{000}]", xi);
							string xCaption = xDefLabel;
							PELMETRADataTableColumn xPELMETRAColumn = yDataTable.AddColumn(xDefLabel, xCaption, xCaption, null);
							if (yParser.Descriptor.FirstLineColumnNames)
							{
								// Only the caption changes. Name and description keep the
								// generated label.
								xPELMETRAColumn.Caption = xValues[xi];
							}
                        }
						if (yParser.Descriptor.FirstLineColumnNames)
						{
							continue;
						}
					}
					yDataTable.AddNewRow(xValues, "");
                }

                xResult = true;
			}
			catch (Exception ex)
			{
				xResult = false;
				xListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				// The parser is closed in every case, so it cannot be read further after this
				// call.
				yParser.Close();
				// Without a caller listener, captured exceptions go to the debug log. Otherwise
				// they are forwarded to yListener.
				if (yListener == null)
				{
					xListener.DebugLogIfCatchedExceptions();
				}
				else
				{
					xListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
				}
			}

			return xResult;
		}
	}
}
