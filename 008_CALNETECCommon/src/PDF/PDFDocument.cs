/*
 * Builds a PDF in memory from a catalog, a page tree, a font table, an info dictionary and a list
 * of pages, then serialises them to a stream. AddNewPage registers each new page with the page
 * tree and appends it to the page array, which is then walked when saving. Save drives a
 * PDFWriteContext through a fixed sequence: it reserves object numbers, writes the header, writes
 * every indirect object, then writes the cross-reference table and the trailer. The
 * cross-reference table and the trailer read back the offsets that the context recorded while the
 * objects were written. Author, Creator and Title are forwarded to the info dictionary.
 */
using System;
using System.Collections;
using CALNETEC.Common.Document;
using System.Globalization;
using System.Text;
using System.IO;

namespace CALNETEC.Common.PDF
{
	/// <summary>
	/// Summary description for PDFDocument.
	/// </summary>
	[Serializable]
	public class PDFDocument : PELMETRAConvertedDocument
	{
		private PDFCatalogDict _catalogDict;
		private PDFPageTreeDict _pageTreeDict;
		private PDFInfoDict _infoDict;
		private PDFFontTable _fontTable;
		/// <summary>
		/// Starts empty rather than null, so PageCount is 0 and the save loop writes no page
		/// objects until AddNewPage has been called.
		/// </summary>
		private PDFPage[] _pages = new PDFPage[0];

		//-----------------------------------
		public PDFDocument() : base()
		{
			// Each part receives this document so that it can reach shared parts such as the page
			// tree and the font table.
			_catalogDict = new PDFCatalogDict(this);
			_pageTreeDict = new PDFPageTreeDict(this);
			_fontTable = new PDFFontTable(this);
			_infoDict = new PDFInfoDict(this);
		}
		//-----------------------------------
		internal PDFFontTable FontTable
		{
			get
			{
				return _fontTable;
			}
		}
		//-----------------------------------
		internal PDFPageTreeDict PageTreeDict
		{
			get
			{
				return _pageTreeDict;
			}
		}
		//-----------------------------------
		public override IE2KConvertedDocumentPage[] ConvertedPages
		{
			get
			{
				// Array covariance lets the PDFPage array be returned as the base interface array;
				// it is the same array object, not a copy.
				IE2KConvertedDocumentPage[] pages = Pages;
				return pages;
			}
		}
		//-----------------------------------
		public PDFPage[] Pages
		{
			get
			{
				return _pages;
			}
		}
		//-----------------------------------
		public PDFInfoDict InfoDict
		{
			get
			{
				return _infoDict;
			}
		}
		//-----------------------------------
		public override PELMETRADocumentConvertType ConvertType
		{
			get
			{
				return PELMETRADocumentConvertType.PDF;
			}
		}
		//-----------------------------------
		public override string FileExtension
		{
			get
			{
				return "pdf";
			}
		}
		//-----------------------------------
		public override string FileExtensionDescription
		{
			get
			{
				return "PDF-Dateien";
			}
		}
		//-----------------------------------
		public override int PageCount
		{
			get
			{
				return _pages.Length;
			}
		}
		//-----------------------------------
		public override string Author
		{
			get
			{
				return InfoDict.Author;
			}
			set
			{
				InfoDict.Author = value;
			}
		}
		//-----------------------------------
		public override string Creator
		{
			get
			{
				return InfoDict.Creator;
			}
			set
			{
				InfoDict.Creator = value;
			}
		}
		//-----------------------------------
		public override string Title
		{
			get
			{
				return InfoDict.Title;
			}
			set
			{
				InfoDict.Title = value;
			}
		}
		//-----------------------------------
		public override IE2KConvertedDocumentPage AddNewConvertedPage()
		{
			return AddNewPage();
		}
		//-----------------------------------
		public PDFPage AddNewPage()
		{
			// Page numbers are 1-based: on an empty document the first page gets 1, the next 2,
			// and so on. Each page is tied to the page tree through the tree's ID.
			PDFPage newPage = new PDFPage(_pageTreeDict.ID, this, _pages.Length + 1);
			_pageTreeDict.AddPage(newPage);

			// The array is rebuilt on every add, copying all existing pages, because ToArray
			// returns a new array. Callers that kept the old Pages array will not see the added
			// page.
			ArrayList list = new ArrayList(_pages);
			list.Add(newPage);
			_pages = list.ToArray(typeof(PDFPage)) as PDFPage[];
			return newPage;
		}
		//-----------------------------------
		public override void Save(Stream yStream)
		{
			PDFWriteContext context = new PDFWriteContext(yStream);
			this.Save(context);
		}
		//-----------------------------------
		public void Save(PDFWriteContext yContext)
		{
			// Numeric IDs for the catalog, the page tree and the fonts are requested before
			// anything is written. The cross-reference table must come after the objects because
			// it lists the offsets recorded while they were written. The trailer comes last
			// because it points back to the table.
			this.EnsureIncreasingNumbers(yContext);
			this.WriteHeader(yContext);
			this.WriteIndirectObjects(yContext);
			this.WriteXRefTable(yContext);
			this.WriteTrailer(yContext);
		}
		//-----------------------------------
		private void EnsureIncreasingNumbers(PDFWriteContext yContext)
		{
			yContext.GetNumericID(_catalogDict.ID);
			yContext.GetNumericID(_pageTreeDict.ID);
			_fontTable.EnsureIncreasingNumbers(yContext);
		}
		//-----------------------------------
		private void WriteXRefTable(PDFWriteContext yContext)
		{
			// The main cross-reference offset is recorded before the table text goes to the
			// stream.
			yContext.SetXRefMainOffset();
			PDFObjectListItem[] list = yContext.GetOffsetList();
			StringBuilder sb = new StringBuilder();
			// Standard PDF xref layout: one subsection starting at object 0 with list.Length
			// entries, then the fixed free entry for object 0, which has generation 65535.
			sb.AppendFormat("xref\r\n{0} {1}\r\n0000000000 65535 f\r\n", 0, list.Length);
			// Starts at 1 because entry 0 is the free entry already written. Each offset is padded
			// to 10 digits, so offset 1234 becomes "0000001234 00000 n".
			for (int i = 1; i < list.Length; i++)
			{
				PDFObjectListItem item = list[i];
				sb.Append(item.Offset.ToString(CultureInfo.InvariantCulture).PadLeft(10, '0'));
				sb.Append(" 00000 n\r\n");
			}
			yContext.WriteToStream(sb.ToString());
		}
		//-----------------------------------
		private void WriteIndirectObjects(PDFWriteContext yContext)
		{
			foreach (PDFPage page in _pages)
			{
				page.WriteToContext(yContext);
			}
			_catalogDict.WriteToContext(yContext);
			_pageTreeDict.WriteToContext(yContext);
			_fontTable.Write(yContext);
			_infoDict.WriteToContext(yContext);
		}
		//-----------------------------------
		private void WriteHeader(PDFWriteContext yContext)
		{
			// Header
			yContext.WriteToStream("%PDF-1.4\r%\u0082\u0082\r\n");
		}
		//-----------------------------------
		private void WriteTrailer(PDFWriteContext yContext)
		{
			string trailer = "";
			// The info dictionary is referenced by the numeric ID that the context gives for its
			// ID.
			string info = string.Format(CultureInfo.InvariantCulture, "/Info {0} 0 R", yContext.GetNumericID(_infoDict.ID));
			PDFObjectListItem[] list = yContext.GetOffsetList();
			PDFObjectListItem docInfo = list[0];
			// /Size is the number of entries in the offset list and /Root points to the catalog.
			// The same /ID value is written twice, and the value after startxref is the Offset of
			// entry 0 of the offset list.
			trailer = string.Format(CultureInfo.InvariantCulture, "trailer\n<</Size {0}/Root {1} 0 R {2}/ID[<{3}><{3}>]>>\r\nstartxref\r\n{4}\r\n%%EOF\r\n", list.Length, yContext.GetNumericID(_catalogDict.ID), info, "5181383ede94727bcb32ac27ded71c68", docInfo.Offset);
			yContext.WriteToStream(trailer);
		}
		//-----------------------------------
		protected override void Dispose(bool yInDispose)
		{
		}
		//-----------------------------------
	}
}
