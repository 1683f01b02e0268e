using System;
using System.Collections;

namespace CALNETEC.Common.PDF
{
	/// <summary>
	/// Die Schriften eines PDFDocument. Jede Schrift steht einmal darin (nach PDFFont.Key) und
	/// heißt im Dokument F1, F2, ... in der Reihenfolge, in der sie hinzukam.
	/// </summary>
	[Serializable]
	public class PDFFontTable
	{
		private readonly PDFDocument _document;
		private readonly ArrayList _fonts = new ArrayList();

		public PDFFontTable(PDFDocument yDocument)
		{
			_document = yDocument;
		}

		public PDFDocument Document{get{return _document;}}

		public int Count{get{return _fonts.Count;}}

		/// <summary>
		/// Ergibt die Schrift der Tabelle mit demselben Key: die schon vorhandene oder die
		/// übergebene, die dann hinzukommt.
		/// </summary>
		public PDFFont Add(PDFFont yFont)
		{
			PDFFont existing = this.Find(yFont.Key);
			if(existing != null)
			{
				return existing;
			}
			_fonts.Add(yFont);
			return yFont;
		}

		/// <summary>
		/// null, wenn keine Schrift mit dem Key in der Tabelle steht.
		/// </summary>
		public PDFFont Find(string yKey)
		{
			foreach(PDFFont curFont in _fonts)
			{
				if(curFont.Key == yKey)
				{
					return curFont;
				}
			}
			return null;
		}

		/// <summary>
		/// Der Ressourcenname der Schrift ("F1", "F2", ...); eine Schrift, die noch nicht in der
		/// Tabelle steht, kommt dazu.
		/// </summary>
		public string GetFontNameInDocument(PDFFont yFont)
		{
			PDFFont font = this.Add(yFont);
			return "F" + (_fonts.IndexOf(font) + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		internal void EnsureIncreasingNumbers(PDFWriteContext yContext)
		{
			foreach(PDFFont curFont in _fonts)
			{
				yContext.GetNumericID(curFont.ID);
			}
		}

		internal void Write(PDFWriteContext yContext)
		{
			foreach(PDFFont curFont in _fonts)
			{
				curFont.WriteToContext(yContext);
			}
		}
	}
}
