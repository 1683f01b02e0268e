using System;
using System.IO;
using System.Text;

namespace CALNETEC.Common
{
	/// <summary>
	/// Dataline für vollkommen generische CSV-Datei-Unterstützung.
	/// </summary>
	[Serializable]
	public class CSVGenericDataLine : ICSVParserFillable
	{
		CSVGenericZeilenReader _parent;

		string[] _data;

		public CSVGenericDataLine(CSVGenericZeilenReader yParent)
		{
			_parent = yParent;
		}

		public void FillFromParser(CSVParser yParser)
		{
			// The length follows the column count of this line, so short lines give shorter arrays
			// and longer lines keep their extra values.
			_data = new string[yParser.ColumnCount];
			for (int nIndex = 0; nIndex < yParser.ColumnCount; nIndex++)
			{
				_data[nIndex] = yParser[nIndex];
			}
		}

		public string this[string yColumnName]
		{
			get 
			{ 
				// An unknown name gives -1, which the index indexer turns into an empty string.
				int nIndex = _parent.GetColumnIndex(yColumnName);
				return this[nIndex]; 
			}
		}

		public string this[int yColumnIndex]
		{
			get
			{
				string ret = "";
				// Indexes outside the stored line give an empty string instead of throwing; a line
				// that was never filled throws here because _data is null.
				if(yColumnIndex >=0 && yColumnIndex < _data.Length)
				{
					ret = _data[yColumnIndex];
				}
				return ret;
			}
		}
	}

	/// <summary>
	/// Ein Universal-Reader für CSV-Dateien, mit vollkommen generischer Datenzeile.
	/// Verwendbar ohne erstmals einen Ableitung erzeugen zu müssen, wenn das Datenformat
	/// nicht vorhersehbar ist.
	/// </summary>
	[Serializable]
	public class CSVGenericZeilenReader : CSVZeilenReader
	{
		public CSVGenericZeilenReader(string yFilePath, System.Text.Encoding yEncoding) : base(yFilePath,yEncoding)
		{
		}

		public CSVGenericZeilenReader(Stream yStream, System.Text.Encoding yEncoding) : base(yStream,yEncoding)		
		{
		}

        /// <summary>
        /// Konstruktor mit vorinitialisiertem TextReader.
        /// </summary>
        /// <param name="yReader">Zu verwendender TextReader</param>
        public CSVGenericZeilenReader(TextReader yReader) : base(yReader)
        {
        }


        /// <summary>
        /// Wenn nicht versucht wird einen Spaltennamen zu holen, der nicht existiert wird
        /// ein Spaltenname nach dem schema "Spalte #0" o.ä. automatisch generiert.
        /// </summary>
        /// <param name="yIndex"></param>
        /// <returns></returns>
        public override string GetColumnName(int yIndex)
		{
			string ret = base.GetColumnName(yIndex);
			// The base returns an empty string for unknown indexes, not null, so this branch is
			// only reached if a null name has been stored.
			if(ret == null)
			{
				ret = string.Format("Spalte #{0}", yIndex);
				SetColumnName(yIndex, ret); 
			}
			return ret;
		}

		protected override ICSVParserFillable CreateDataLine()
		{
			return new CSVGenericDataLine(this);
		}
	}
}
