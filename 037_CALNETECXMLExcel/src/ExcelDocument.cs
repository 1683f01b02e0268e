/*
 * Owns the XmlDocument behind a spreadsheet workbook and hands out an ExcelWorkbook wrapper for
 * its Workbook element. The document starts from a template stream from RMan and is replaced by
 * whatever a Load call reads. Each load drops the cached wrapper so it is rebuilt from the new
 * XML. Saving first lets an existing wrapper run CleanUpBeforeSave, so index attributes are
 * settled before the XML is written.
 */
using CALNETEC.Common;
using CALNETEC.XML.Excel.Resources;
using CALNETEC.XML.Office;
using System.IO;
using System.Xml;

namespace CALNETEC.XML.Excel
{
	public class ExcelDocument
	{

		/// <summary>
		/// If the template cannot be read, the error is logged and an empty XmlDocument is
		/// returned; the stream is closed either way.
		/// </summary>
		private static XmlDocument LoadInitialExcelDocumentFromResource()
		{
			XmlDocument d = new XmlDocument();
			Stream s = RMan.GetExcelDocumentLeerStream();
			try
			{
				d.Load(s);
			}
			catch (System.Exception e)
			{
				DebugLog.WriteLine("Fehler:{0}", new Common.Exceptions.ExceptionInfo(e));
			}
			finally
			{
				s.Close();
			}
			return d;
		}

		public ExcelDocument()
		{
		}

		private XmlDocument _document = null;

		private XmlDocument XmlDoc
		{
			get
			{
				// Created on first use; the cached workbook wrapper is cleared first so it cannot
				// refer to nodes of another document.
				if (_document == null)
				{
					MakeAllDirty();
					_document = LoadInitialExcelDocumentFromResource();
				}
				return _document;
			}
		}

		private ExcelWorkbook _workBook = null;
		public ExcelWorkbook WorkBook
		{
			get
			{
				if (_workBook == null)
				{
					// Finds or creates the Workbook element under the document and adds the
					// namespace declarations before wrapping it.
					XmlNode xnWorkbook = XmlHelper.EnsureSubNodeWithNamespace(
						"Workbook",
						"urn:schemas-microsoft-com:office:spreadsheet",
						XmlDoc,
						XmlDoc);
					EnsureNamespaces(xnWorkbook);
					_workBook = new ExcelWorkbook(xnWorkbook);
				}
				return _workBook;
			}
		}

		#region Load + Save

		public void Load(XmlReader yReader)
		{
			// XmlDoc loads the template on first use before its content is replaced; MakeAllDirty
			// then drops the wrapper bound to the old nodes.
			XmlDoc.Load(yReader);
			MakeAllDirty();
		}
		public void Load(TextReader yReader)
		{
			XmlDoc.Load(yReader);
			MakeAllDirty();
		}
		public void Load(Stream yStream)
		{
			XmlDoc.Load(yStream);
			MakeAllDirty();
		}
		public void Load(string yFilePath)
		{
			XmlDoc.Load(yFilePath);
			MakeAllDirty();
		}

		public void LoadFromXml(string yXML)
		{
			XmlDoc.LoadXml(yXML);
			MakeAllDirty();
		}

		public void Save(XmlWriter yWriter)
		{
			// Cleanup runs only if WorkBook has been accessed since the last load.
			if (_workBook != null)
			{
				_workBook.CleanUpBeforeSave();
			}
			XmlDoc.Save(yWriter);
			yWriter.Flush();
		}
		public void Save(TextWriter yWriter)
		{
			if (_workBook != null)
			{
				_workBook.CleanUpBeforeSave();
			}
			XmlDoc.Save(yWriter);
			yWriter.Flush();
		}
		public void Save(Stream yStream)
		{
			if (_workBook != null)
			{
				_workBook.CleanUpBeforeSave();
			}
			XmlDoc.Save(yStream);
			yStream.Flush();
		}
		public void Save(string yFilePath)
		{
			if (_workBook != null)
			{
				_workBook.CleanUpBeforeSave();
			}
			XmlDoc.Save(yFilePath);
		}

		#endregion

		private void MakeAllDirty()
		{
			_workBook = null;
		}

		private void EnsureNamespaces(XmlNode yNode)
		{
			foreach (string nsPrefix in OfficeNS.NSManager)
			{
				// Skips the empty, xml and xmlns prefixes; the others are declared as xmlns:
				// attributes on the node.
				if ((nsPrefix != "") && (nsPrefix != "xml") && (nsPrefix != "xmlns"))
				{
					string nsUri = OfficeNS.NSManager.LookupNamespace(nsPrefix);
					if (yNode.GetNamespaceOfPrefix(nsUri) != nsUri)
					{
						XmlHelper.SetAttributeValue("xmlns:" + nsPrefix, nsUri, yNode, yNode.OwnerDocument);
					}
				}
			}
		}
	}
}
