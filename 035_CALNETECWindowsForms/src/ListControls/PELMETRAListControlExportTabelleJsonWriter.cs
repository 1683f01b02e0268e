/*
 * Writes a list-control table as a JSON object holding the table name and a "tabelle" array with
 * one object per data line, keyed by column header text. Integer and Decimal cells that parse are
 * written as bare numbers, and every other value becomes an escaped JSON string. Exceptions are
 * collected and forwarded to the caller's listener rather than thrown.
 */
using System;
using System.IO;
using System.Text;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.ListControls
{
	internal class PELMETRAListControlExportTabelleJsonWriter : PELMETRAListControlExportTabelleWriterBase
	{
		public PELMETRAListControlExportTabelleJsonWriter() { }
		public override string InternalName => "TEXTFILE_JSON";
		public override string FileTypeName => "JSON-Datei";
		public override string FileTypeExtensionNonDotted => "json";
		public override void WriteToFile(PELMETRAListControlExportTabelle yTabelle, FileStream yFS, PELMETRAListControlExportTabelleWriteParameters yParameters, ExceptionListener yListener)
		{
			ExceptionListener el = new ExceptionListener(nameof(WriteToFile));
			try
			{
				// Disposing the StreamWriter also closes the caller's FileStream.
				using (TextWriter tw = new StreamWriter(yFS, Encoding.UTF8))
				{
					tw.WriteLine(@"{");
					tw.WriteLine("\t" + @"""name"": """ + yTabelle.TabellenName + @""",");
					tw.WriteLine("\t" + @"""tabelle"": [");
					// A separator is written before every row except the first, so no trailing
					// comma appears; the fields inside a row use the same pattern.
					bool isF = true;
					foreach (var yZeile in yTabelle.GetZeilen())
					{
						if (isF) isF = false;
						else tw.WriteLine(",");

						tw.WriteLine("\t\t" + @"{");
						try
						{
							bool isF2 = true;
							for (int i = 0; i < yZeile.Data.Length; i++)
							{
								if (isF2) isF2 = false;
								else tw.WriteLine(",");

								string colData = yZeile.Data[i];
								tw.Write("\t\t\t" + @"""" + yTabelle.ColumnsToExport[i].Text + @""": ");
								string outstr = colData;
								bool isAnf = true;
								switch (yTabelle.ColumnsToExport[i].ColumnDataTyp)
								{
									case PELMETRAListViewColumnDataType.Integer:
										if (PELMETRAFormatHelpers.TryParseIntegerFormatted(colData, out long lVal))
										{
											outstr = XmlHelper.ConvertToString(lVal);
											isAnf = false;
										}
										break;
									case PELMETRAListViewColumnDataType.Decimal:
										if (PELMETRAFormatHelpers.TryParseDecimalFormatted(colData, out decimal daVal))
										{
											outstr = XmlHelper.ConvertToString(daVal);
											isAnf = false;
										}
										break;
								}
								if (isAnf)
								{
									// Backslashes are doubled before quotes are escaped; otherwise
									// the backslash added for each quote would be doubled as well.
									outstr = outstr.Replace(@"\", @"\\");
									outstr = outstr.Replace(@"""", @"\""");
									outstr = EscapeControlChars(outstr);
									outstr = @"""" + outstr + @"""";
								}
								tw.Write(outstr);
							}
						}
						finally
						{
							// Closes the row object even when writing a field throws, before the
							// exception reaches the outer handler.
							tw.WriteLine();
							tw.Write("\t\t" + @"}");
						}
						yParameters.Progress.IncrementCount();
					}
					tw.WriteLine();
					tw.WriteLine("\t" + @"]");
					tw.WriteLine(@"}");
				}
			}
			catch (Exception ex)
			{
				el.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				el.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
		}

		private static string EscapeControlChars(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			foreach (char c in s)
			{
				if (c < 0x20) sb.Append(@"\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
