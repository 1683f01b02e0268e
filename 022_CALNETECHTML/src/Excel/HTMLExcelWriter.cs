/*
 * Streams a table as HTML that Excel can open, marking cells as text or number with x:str and
 * x:num attributes and styling dates and times through mso-number-format classes. Output is
 * produced lazily: the first write emits the head and opens the table, and the first cell of a row
 * opens a <tr>. Starting a new row or writing headers closes the open row. Flush, Close and
 * Dispose all end the document with the closing tags, so every cell must be written before any of
 * them is called. Numeric values use CultureInfoZahlen, while the visible date text uses
 * CultureInfoDatum.
 */
using System;
using System.Text;
using System.Data.OleDb;
using System.Globalization;
using CALNETEC.Common;

namespace CALNETEC.HTML.Excel
{
	public class HTMLExcelWriter:IDisposable
	{
		/// <summary>
		/// Left null until needed; the Encoding property then falls back to code page 1252. It
		/// matters only when a StreamWriter is created over _stream.
		/// </summary>
		private Encoding _encoding;
		private CultureInfo _cultureInfoZahlen;
		private CultureInfo _cultureInfoDatum;
		private System.IO.Stream _stream;
		private System.IO.TextWriter _textWriter;
		private bool _initialized = false;
		private bool _ended = false;

		/// <summary>
		/// Counts the cells in the open row; zero means no &lt;tr&gt; is open.
		/// </summary>
		private int _cellsWritten = 0;
		/// <summary>
		/// When false, Close only flushes and leaves the writer and the stream open for the caller.
		/// </summary>
		private bool _autoClose = true;


		public HTMLExcelWriter(string yFilePath)
		{
			_stream = System.IO.File.Create(yFilePath);
		}

		public HTMLExcelWriter(System.IO.Stream yStream, Encoding yEncoding)
		{
			_stream = yStream;
			_encoding = yEncoding;
		}

		public HTMLExcelWriter(System.IO.Stream yStream)
		{
			_stream = yStream;
		}

		/// <summary>
		/// With a TextWriter given, _stream stays null, so Encoding is never used and Flush and
		/// Close act only on the writer.
		/// </summary>
		public HTMLExcelWriter(System.IO.TextWriter yWriter)
		{
			_textWriter = yWriter;
		}



		public Encoding Encoding
		{
			get
			{
				if (_encoding == null)
				{
					_encoding = Encoding.GetEncoding(1252);
				}
				return _encoding;
			}
			set { _encoding = value; }
		}

		public CultureInfo CultureInfoZahlen
		{
			get
			{
				if (_cultureInfoZahlen == null)
				{
					_cultureInfoZahlen = new CultureInfo("en-US");
				}
				return _cultureInfoZahlen;
			}
			set { _cultureInfoZahlen = value; }
		}

		public CultureInfo CultureInfoDatum
		{
			get
			{
				if (_cultureInfoDatum == null)
				{
					_cultureInfoDatum = new CultureInfo("de-AT");
				}
				return _cultureInfoDatum;
			}
			set { _cultureInfoDatum = value; }
		}

		public bool AutoClose
		{
			get { return _autoClose; }
			set { _autoClose = value; }
		}




		private void EnsureInitialized()
		{
			if (_initialized)
			{
				return;
			}

			if (_textWriter == null)
			{
				// The StreamWriter is created only at the first write, so Encoding can still be
				// changed after construction.
				_textWriter = new System.IO.StreamWriter(_stream, Encoding);
			}

			_textWriter.WriteLine("<html xmlns:x=\"urn:schemas-microsoft-com:office:excel\">");
			_textWriter.WriteLine("<head>");
			_textWriter.WriteLine("<style>");
			_textWriter.WriteLine("<!--table");
			_textWriter.WriteLine(".shortDate");
			_textWriter.WriteLine("{mso-number-format:\"Short Date\";}");
			_textWriter.WriteLine(".shortTime");
			_textWriter.WriteLine("{mso-number-format:\"hh\\:mm\\:ss\";}");
			_textWriter.WriteLine(".generalDateTime");
			_textWriter.WriteLine("{mso-number-format:\"dd\\/mm\\/yyyy\\\\ hh\\:mm\\:ss\";}");
			_textWriter.WriteLine("-->");
			_textWriter.WriteLine("</style>");
			_textWriter.WriteLine("</head>");
			_textWriter.WriteLine("<body>");
			_textWriter.WriteLine("<table>");

			_initialized = true;
		}

		private void EnsureEnded()
		{
			if (_ended)
			{
				return;
			}

			EnsureInitialized();
			EnsureRowEnded();

			_textWriter.WriteLine("</table></body></html>");
			_ended = true;
		}

		private void EnsureRowEnded()
		{
			if (_cellsWritten > 0)
			{
				_textWriter.WriteLine("</tr>");
				_cellsWritten = 0;
			}
		}

		private void InternWriteCell(string yContent, string yExcelClass)
		{
			EnsureInitialized();

			if (_cellsWritten <= 0)
			{
				_textWriter.Write("<tr>");
			}

			// yExcelClass goes into the tag unencoded while the content is HTML-encoded; for
			// example, WriteWert(5) writes <td x:num>5</td>.
			_textWriter.Write("<td {0}>{1}</td>", yExcelClass, HTMLDocument.EncodeHTMLText(yContent));

			_cellsWritten++;
		}





		public void WriteColumnHeaders(params string[] yColumnNames)
		{
			EnsureInitialized();
			// Closes any row begun by single cells, so the header row never merges into it.
			EnsureRowEnded();

			_textWriter.Write("<tr>");

			foreach (string aColumnName in yColumnNames)
			{
				_textWriter.Write("<td x:str>{0}</td>", HTMLDocument.EncodeHTMLText(aColumnName));
			}

			_textWriter.WriteLine("</tr>");
			// Reset so the next cell opens a fresh <tr> instead of appending to the header row.
			_cellsWritten = 0;
		}


		public void WriteText(string yText)
		{
			InternWriteCell(yText, "x:str");
		}

		public void WriteWert(decimal yWert)
		{
			string zahl = StringHelpers.FormatValueToNeededFractionDigits(CultureInfoZahlen, yWert);
			InternWriteCell(zahl, "x:num");
		}

		public void WriteWert(double yWert)
		{
			string zahl = StringHelpers.FormatValueToNeededFractionDigits(CultureInfoZahlen, yWert);
			InternWriteCell(zahl, "x:num");
		}

		public void WriteWert(float yWert)
		{
			string zahl = StringHelpers.FormatValueToNeededFractionDigits(CultureInfoZahlen, yWert);
			InternWriteCell(zahl, "x:num");
		}

		public void WriteWert(int yWert)
		{
			InternWriteCell(yWert.ToString(), "x:num");
		}

		public void WriteWert(long yWert)
		{
			InternWriteCell(yWert.ToString(), "x:num");
		}

		public void WriteWert(short yWert)
		{
			InternWriteCell(yWert.ToString(), "x:num");
		}

		/// <summary>
		/// The time part is dropped, so the numeric value is Excel's whole day number (day 1 is
		/// 1900-01-01, counted with Excel's 29.02.1900), for example 2000-01-01 gives 36526.
		/// </summary>
		public void WriteDate(DateTime yDateTime)
		{
			TimeSpan span = yDateTime.Date.Subtract(new DateTime(1899, 12, 30));
			double totalDays = span.TotalDays;

			string cssClass = string.Format("class=shortDate x:num=\"{0}\"", StringHelpers.FormatValueToNeededFractionDigits(CultureInfoZahlen, totalDays));
			string zeitAsText = yDateTime.ToString("d", CultureInfoDatum);

			InternWriteCell(zeitAsText, cssClass);
		}

		public void WriteDateTime(DateTime yDateTime)
		{
			// Unlike WriteDate, the time of day stays in the value as a fraction, so 18:00 adds
			// 0.75 to the day number.
			TimeSpan span = yDateTime.Subtract(new DateTime(1899, 12, 30));
			double totalDays = span.TotalDays;

			string cssClass = string.Format("class=generalDateTime x:num=\"{0}\"", StringHelpers.FormatValueToNeededFractionDigits(CultureInfoZahlen, totalDays));
			string zeitAsText = yDateTime.ToString("G", CultureInfoDatum);

			InternWriteCell(zeitAsText, cssClass);
		}

		public void WriteTime(DateTime yDateTime)
		{
			// The value still includes the day count; the shortTime class makes Excel show only
			// hours, minutes and seconds.
			TimeSpan span = yDateTime.Subtract(new DateTime(1899, 12, 30));
			double totalDays = span.TotalDays;

			string cssClass = string.Format("class=shortTime x:num=\"{0}\"", StringHelpers.FormatValueToNeededFractionDigits(CultureInfoZahlen, totalDays));
			string zeitAsText = yDateTime.ToString("T", CultureInfoDatum);

			InternWriteCell(zeitAsText, cssClass);
		}


		public void WriteRow(params object[] yValues)
		{
			// Closes the previous row so these values start a row of their own.
			StartNewRow();
			foreach (object aValue in yValues)
			{
				if (aValue is long)
				{
					WriteWert((long)aValue);
				}
				else if (aValue is int)
				{
					WriteWert((int)aValue);
				}
				else if (aValue is short)
				{
					WriteWert((short)aValue);
				}
				else if (aValue is decimal)
				{
					WriteWert((decimal)aValue);
				}
				else if (aValue is double)
				{
					WriteWert((double)aValue);
				}
				else if (aValue is float)
				{
					WriteWert((float)aValue);
				}
				else if (aValue is DateTime)
				{
					// DateTime values always go through WriteDateTime, never through WriteDate or
					// WriteTime.
					WriteDateTime((DateTime)aValue);
				}
				else if (aValue is IFormattable)
				{
					// Other formattable values, such as a byte or an enum, are written as text
					// using CultureInfoDatum, not as numbers.
					string value = ((IFormattable)aValue).ToString(null, CultureInfoDatum);
					WriteText(value);
				}
				else if (aValue != null)
				{
					WriteText(aValue.ToString());
				}
			}
		}


		public void StartNewRow()
		{
			if (_cellsWritten > 0)
			{
				EnsureRowEnded();
			}
		}



		public void Flush()
		{
			EnsureEnded();

			if (_textWriter != null)
			{
				_textWriter.Flush();
			}
			if (_stream != null)
			{
				_stream.Flush();
			}
		}

		public void Close()
		{
			Flush();

			// Flush has already ended the document, so with AutoClose false the output is complete
			// but stays open.
			if ((_textWriter != null) && (AutoClose))
			{
				_textWriter.Close();
			}
			if ((_stream != null) && (AutoClose))
			{
				_stream.Close();
			}
		}



		public void Dispose()
		{
			Close();
		}
	}
}
