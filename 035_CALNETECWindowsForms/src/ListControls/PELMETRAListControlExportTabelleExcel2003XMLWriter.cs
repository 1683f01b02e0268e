/*
 * Exports a list-control table to an Excel 2003 XML workbook written to the given stream. It
 * builds one document with a fixed set of shared styles and sizes each column from the table's
 * computed maximum text lengths. It then writes an optional bold header row and one row per data
 * line. Integer, Decimal and DateTime cells are converted from their formatted text when parsing
 * succeeds. Columns over the width limit get their own wrapping style, stored by column index and
 * applied to each of that column's cells. Exceptions are collected and handed to the caller's
 * listener instead of being thrown.
 */
using System;
using System.IO;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

using CALNETEC.Windows.Forms.ListViews;

using CALNETEC.XML.Excel;

namespace CALNETEC.Windows.Forms.ListControls
{
	internal class PELMETRAListControlExportTabelleExcel2003XMLWriter : PELMETRAListControlExportTabelleWriterBase
	{
		public override string InternalName => "EXCEL2003XML";
		public override string FileTypeName => "Excel 2003 XML-Datei";
		public override string FileTypeExtensionNonDotted => "xls";
		public override void WriteToFile(PELMETRAListControlExportTabelle yTabelle, FileStream yFS, PELMETRAListControlExportTabelleWriteParameters yParameters, ExceptionListener yListener)
		{
			ExceptionListener el = new ExceptionListener(nameof(WriteToFile));
			try
			{
				ExcelDocument doc = new ExcelDocument();
				ExcelWorkSheet ws;
				// Reuses the first existing worksheet so only one sheet receives the data; the
				// table name is applied only when a new sheet has to be added.
				if (doc.WorkBook.Worksheets.Count > 0) ws = doc.WorkBook.Worksheets[0];
				else ws = doc.WorkBook.Worksheets.AddNew(yTabelle.TabellenName);
				// Maps a zero-based column index to the wrapping style created for that column in
				// the width loop; columns without an entry fall back to the alignment styles.
				HashtableEx<int, ExcelStyle> htexColStyles = new HashtableEx<int, ExcelStyle>();
				ExcelStyle styleHead = doc.WorkBook.Styles.AddNewStyle();
				styleHead.FontDef.Bold = true;
				ExcelStyle styleData = doc.WorkBook.Styles.AddNewStyle();
				styleData.WrapText = false;
				// The left, center and right styles derive from the non-wrapping data style and
				// serve as default cell styles, chosen by each column's text alignment.
				ExcelStyle styleLeft = doc.WorkBook.Styles.AddNewStyle(styleData);
				styleLeft.HorizontalAlignment = ExcelHorizontalAlignment.Left;
				ExcelStyle styleCenter = doc.WorkBook.Styles.AddNewStyle(styleData);
				styleCenter.HorizontalAlignment = ExcelHorizontalAlignment.Center;
				ExcelStyle styleRight = doc.WorkBook.Styles.AddNewStyle(styleData);
				styleRight.HorizontalAlignment = ExcelHorizontalAlignment.Right;
				ExcelStyle styleDataDecimal = doc.WorkBook.Styles.AddNewStyle(styleData);
				{
					styleDataDecimal.HorizontalAlignment = ExcelHorizontalAlignment.Right;
					styleDataDecimal.NumberFormat = "#,##0.00;-#,##0.00";
					styleDataDecimal.WrapText = false;
				}
				ExcelStyle styleDataDateTimeD = doc.WorkBook.Styles.AddNewStyle(styleData);
				{
					styleDataDateTimeD.HorizontalAlignment = ExcelHorizontalAlignment.Left;
					styleDataDateTimeD.NumberFormat = "Short Date";
					styleDataDateTimeD.WrapText = false;
				}
				ExcelStyle styleDataDateTimeDT = doc.WorkBook.Styles.AddNewStyle(styleData);
				{
					styleDataDateTimeDT.HorizontalAlignment = ExcelHorizontalAlignment.Left;
					styleDataDateTimeDT.NumberFormat = "dd/mm/yyyy h:mm:ss"; ;
					styleDataDateTimeDT.WrapText = false;
				}
				ExcelStyle styleDataDateTimeT = doc.WorkBook.Styles.AddNewStyle(styleData);
				{
					styleDataDateTimeT.HorizontalAlignment = ExcelHorizontalAlignment.Left;
					styleDataDateTimeT.NumberFormat = "h:mm:ss";
					styleDataDateTimeT.WrapText = false;
				}

				// Must run before the width loop because ColMaxLengths is read there; passing
				// WriteColumnNames lets header texts count toward the lengths.
				yTabelle.CalculateColMaxLengths(yParameters.WriteColumnNames);
				double maxWidth = 500.0;
				// Each character is worth 500 / 80 = 6.25 width units, so a 40-character column
				// gets 250, while anything over 80 characters exceeds the cap.
				double faktor = maxWidth / 80.0;
				for (int i = 0; i < yTabelle.ColMaxLengths.Length; i++)
				{
					int colMaxLength = yTabelle.ColMaxLengths[i];
					ws.Columns[i + 1].DoWith(c =>
					{
						double cw = colMaxLength * faktor;
						c.Index = i + 1;
						c.IndexExplicite = true;
						// Example: 100 characters give 625, which is capped at 500 and switched to
						// wrapped text so the value stays readable in the narrower column.
						if (cw > maxWidth)
						{
							c.Width = maxWidth;
							ExcelStyle colstyle = doc.WorkBook.Styles.AddNewStyle(styleData);
							htexColStyles[i] = colstyle;
							colstyle.WrapText = true;
							// The wrap style copies the column's alignment, because it replaces
							// the alignment style for every cell of this column.
							switch (yTabelle.ColumnsToExport[i].TextAlign)
							{
								case System.Windows.Forms.HorizontalAlignment.Left:
									colstyle.HorizontalAlignment = ExcelHorizontalAlignment.Left;
									break;
								case System.Windows.Forms.HorizontalAlignment.Right:
									colstyle.HorizontalAlignment = ExcelHorizontalAlignment.Right;
									break;
								case System.Windows.Forms.HorizontalAlignment.Center:
									colstyle.HorizontalAlignment = ExcelHorizontalAlignment.Center;
									break;
							}
						}
						else
						{
							c.AutoFitWidth = true;
							c.Width = cw;
						}
				});
				}
				// The header row is added before any data so it becomes the sheet's top row.
				if (yParameters.WriteColumnNames)
				{
					var hRow = ws.Rows.AddNewRow();
					foreach (var colHeader in yTabelle.ColumnsToExport)
					{
						var hCell = hRow.Cells.AddNewCell();
						hCell.DataType = ExcelDataType.String;
						hCell.StyleID = styleHead.ID;
						hCell.DataValue = colHeader.Text;
					}
				}
				foreach (var yZeile in yTabelle.GetZeilen())
				{
					var wsRow = ws.Rows.AddNewRow();
					// Cells are indexed in step with ColumnsToExport, so a row's Data must not be
					// longer than the exported column list.
					for (int i = 0; i < yZeile.Data.Length; i++)
					{
						string colData = yZeile.Data[i];
						var colToExport = yTabelle.ColumnsToExport[i];
						var wsCell = wsRow.Cells.AddNewCell();

						ExcelStyle colStyle = htexColStyles[i];
						if (colStyle != null) wsCell.StyleID = colStyle.ID;
						else
						{
							switch (yTabelle.ColumnsToExport[i].TextAlign)
							{
								case System.Windows.Forms.HorizontalAlignment.Left:
									wsCell.StyleID = styleLeft.ID;
									break;
								case System.Windows.Forms.HorizontalAlignment.Right:
									wsCell.StyleID = styleRight.ID;
									break;
								case System.Windows.Forms.HorizontalAlignment.Center:
									wsCell.StyleID = styleCenter.ID;
									break;
							}
						}
						// The cell keeps the raw text unless parsing for the column's data type
						// succeeds; on a failed parse it stays a string with its alignment style.
						object o = colData;
						switch (yTabelle.ColumnsToExport[i].ColumnDataTyp)
						{
							case PELMETRAListViewColumnDataType.Integer:
								if (PELMETRAFormatHelpers.TryParseIntegerFormatted(colData, out long lVal)) o = lVal;
								break;
							case PELMETRAListViewColumnDataType.Decimal:
								if (PELMETRAFormatHelpers.TryParseDecimalFormatted(colData, out decimal daVal))
								{
									o = daVal;
									wsCell.StyleID = styleDataDecimal.ID;
								}
								break;
							case PELMETRAListViewColumnDataType.DateTime:
								if (PELMETRAFormatHelpers.TryParseDateFormatted(colData, out DateTime date, out bool hasD, out bool hasT))
								{
									o = date;
									// Picks the number format from what the text held: date and
									// time, date only, or time only; with neither flag set the
									// earlier style remains.
									if (hasD && hasT) wsCell.StyleID = styleDataDateTimeDT.ID;
									else if (hasD) wsCell.StyleID = styleDataDateTimeD.ID;
									else if (hasT) wsCell.StyleID = styleDataDateTimeT.ID;
								}
								break;
						}
						wsCell.DataValue = o;
					}
					yParameters.Progress.IncrementCount();
				}
				doc.Save(yFS);
			}
			catch (Exception ex)
			{
				// Errors are recorded rather than rethrown, so nothing is saved when a step before
				// Save fails.
				el.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				// Runs in every case and passes any collected exceptions on to the caller's
				// listener.
				el.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
		}
	}
}
