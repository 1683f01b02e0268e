using System;
using System.IO;
using System.Collections;
using System.Globalization;

namespace CALNETEC.Common
{
	/// <summary>
	/// Zeilenorientierter CSV-Reader.
	/// 
	/// Dies ist auch ein guter Boden für einen MarshalByRefObject-Proxy für CSV-Dateien. In 
	/// MarshalByRefWithLifetimeManagement ist eine korrekte Lifetime-Verwaltung integriert.
	/// 
	/// Allgemeine Formatierungsregeln: Zeilenweise ausgelesen, fortsetzung eines Strings über
	/// Zeilen hinweg, falls textDelimiter in der Zeile ungerade vorkommt.
	/// </summary>
	[Serializable]
	public class CSVParser : MarshalByRefWithLifetimeManagement
	{
        #region Attiribute/Konstruktoren
        private TextReader _reader;
		/// <summary>
		/// When true, Close releases the reader; set it to false when the caller owns the reader or
		/// stream and closes it itself.
		/// </summary>
		private bool _autoClose = true;

		private bool _firstLineColumnNames;
		private bool _columnNamesRead = false;
		/// <summary>
		/// Both maps are filled together so a name and its index always point at each other; the
		/// lookup map is keyed by trimmed, lower-case names.
		/// </summary>
		private HashtableEx<int, string> _htexColumnNameByIndex = new HashtableEx<int,string>();
		private HashtableEx<string, int> _htexColumnIndexByLowerName = new HashtableEx<string,int>();
		private int _columnCount = 0;

		/// <summary>
		/// Starts at -1, so after the first successful ReadLine the index is 0; the header line and
		/// skipped leading lines are never counted.
		/// </summary>
		private int _lineIndex = -1;
		/// <summary>
		/// Keys are column indexes of the current line only; ParseLine clears it, so values never
		/// carry over from the previous line.
		/// </summary>
		private Hashtable _htCurrentLineDataByIndex = new Hashtable();


		private char _columnSeparationChar = ';';
		private char _textDelimiterChar = '"';
		private char _escapeChar = '\\';
		private bool _autoTrim = true;

		private int _leadingIgnoreLines = 0;
		private bool _leadingIgnoreLinesSkipped = false;

		/// <summary>
		/// 
		/// </summary>
		/// <param name="yFilePath">Zu öffnende CSV-Datei</param>
		/// <param name="yEncoding">Kodierung. null -> automatisch.</param>
		public CSVParser(string yFilePath, System.Text.Encoding yEncoding = null)
		{
			// Without an explicit encoding the reader starts from StringHelpers.UnserEncoding but
			// may switch if the file starts with a byte order mark.
			if(yEncoding != null)            
				_reader = new StreamReader(yFilePath, yEncoding);
			else
                _reader = new StreamReader(yFilePath, StringHelpers.UnserEncoding, true); // "Gemutmaßteste" kodierung nehmen
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="yStream">Zu verwendender Stream</param>
        /// <param name="yEncoding">Kodierung. null -> unbekannt.</param>
        public CSVParser(Stream yStream, System.Text.Encoding yEncoding = null)
        {
            if (yEncoding != null)
                _reader = new StreamReader(yStream, yEncoding);
            else
                _reader = new StreamReader(yStream, StringHelpers.UnserEncoding, true); // "Gemutmaßteste" kodierung nehmen
        }

        /// <summary>
        /// Konstruktor mit vorinitialisiertem TextReader.
        /// </summary>
        /// <param name="yReader">Zu verwendender TextReader</param>
        public CSVParser(TextReader yReader)
		{
			_reader = yReader;
		}
        #endregion

        public TextReader Reader { get {  return _reader; } }

		public bool AutoClose
		{
			get { return _autoClose; }
			set { _autoClose = value; }
		}

		/// <summary>
		/// 1. Zeile enthält Spaltennamen
		/// </summary>
		public bool FirstLineColumnNames
		{
			get { return _firstLineColumnNames; }
			set { _firstLineColumnNames = value; }
		}

        #region Parser-Optionen
        public char ColumnSeparationChar
		{
			get { return _columnSeparationChar; }
			set { _columnSeparationChar = value; }
		}
		public char TextDelimiterChar
		{
			get { return _textDelimiterChar; }
			set { _textDelimiterChar = value; }
		}
		public char EscapeChar
		{
			get { return _escapeChar; }
			set { _escapeChar = value;	}
		}
		public bool AutoTrim
		{
			get { return _autoTrim; }
			set { _autoTrim = value; }
		}
		/// <summary>
		/// Anzahl der Zeilen am Anfang.
		/// Diese Zeilen werden vor der Erkennung der Spalten übersprungen.
		/// </summary>
		public int LeadingIgnoreLines
		{
			get { return _leadingIgnoreLines; }
			set { _leadingIgnoreLines = value; }
		}
		#endregion

        /// <summary>
        /// Zugriff auf die Daten der momentanen Zeile
        /// </summary>
        public string this[int yIndex]
		{ 
			get 
			{				
				return _htCurrentLineDataByIndex[yIndex] as string;
			}
		}
		public string this[string yColumnName]
		{
			get 
			{ 
				// Reading names first matters when this is the first access: it consumes the
				// skipped lines and the header before any lookup.
				EnsureReadColumnNames();
				int nIndex = GetColumnIndex(yColumnName);
				if(nIndex >= 0)
					return this[nIndex];
				else
					return null;
			}
		}
		public string this[params string[] yColumnNames]
		{
			get 
			{ 
				if(yColumnNames == null || yColumnNames.Length < 1)
					return null;

				// A single name takes the same path as the string indexer; several names are tried
				// in order and the first known one wins.
				if(yColumnNames.Length == 1)
				{
					int nIndex = GetColumnIndex(yColumnNames[0]);
					if(nIndex >= 0)
						return this[nIndex];
                    else
						return null;
				}

				// mehrere spaltennamen
				int nIndex2 = GetColumnIndex(yColumnNames);
				if(nIndex2 >= 0)
					return this[nIndex2];
				else
					return null;
			}
		}

		/// <summary>
		/// Nummer der Momentanen Zeile
		/// </summary>
		public int LineIndex { get { return _lineIndex; } }

		/// <summary>
		/// Anzahl Spalten
		/// </summary>
		public int ColumnCount
		{
			get { EnsureReadColumnNames(); return _columnCount; }
		}
	

		/// <summary>
		/// Ermitteln der Spalten-Namen
		/// </summary>
		/// <returns>Spaltennamen</returns>
		public string[] GetColumnNames()
		{
			EnsureReadColumnNames();

            ArrayList arrList = new ArrayList();
            int nMaxIndex = -1;
			// Column indexes need not be contiguous, so the highest key sets the length and
			// EnsureColumnName fills each gap with a generated name.
			foreach(int nIndex in _htexColumnNameByIndex.Keys)
			{
				if(nIndex > nMaxIndex)
					nMaxIndex = nIndex;			
			}
			for(int nIndex = 0; nIndex <= nMaxIndex; nIndex++)
			{				
				EnsureColumnName(nIndex);
                string columnName = _htexColumnNameByIndex[nIndex];
                arrList.Add(columnName);
			}

			return arrList.ToArray(typeof(string)) as string[];
		}

		/// <summary>
		/// Ermitteln des Index einer Spalte anhand deren Namens
		/// </summary>
		/// <param name="yColumnName">Name der Spalte</param>
		/// <returns>Index oder -1</returns>
		public int GetColumnIndex(string yColumnName)
		{
			EnsureReadColumnNames();

			// Names are matched ignoring case and surrounding spaces, because keys are stored
			// trimmed and lower-case. A null name throws here.
			return _htexColumnIndexByLowerName[yColumnName.Trim().ToLowerInvariant(), -1];
		}

		/// <summary>
		/// Ermitteln des Index einer Spalte anhand der verschiedenen möglichen Namen
		/// </summary>
		/// <param name="yColumnNames">mögliche Namen der Spalte</param>
		/// <returns>Index oder -1</returns>
		public int GetColumnIndex(string[] yColumnNames)
		{
			EnsureReadColumnNames();

			foreach (var cn in yColumnNames)
			{
                // A null entry in the list throws; an unknown name only moves on to the next one.
                string cnLow = cn.Trim().ToLowerInvariant();
				var ind = _htexColumnIndexByLowerName[cnLow, -1];
				if (ind >= 0)
					return ind;
			}

			return -1;
		}

		/// <summary>
		/// Ermitteln des Spaltennamens zu einem Index.
		/// Die von dieser Klasse verwendete Standard-Implementierung 
		/// verwendet die im CSV-Code verwendeten Spalten-Namen.
		/// Ist keine Spalte mit diesem Index bekannt, wird ein Leerstring
		/// zurückgegeben.
		/// </summary>
		/// <param name="yIndex">Spaltenindex</param>
		/// <returns>Spaltenname oder Leerstring</returns>
		public virtual string GetColumnName(int yIndex)
		{
            return _htexColumnNameByIndex[yIndex, ""];
		}

		/// <summary>
		/// Liefert den Wert einer Spalte als String zurück.
		/// Verschiedene mögliche Namen für so einen werte sind erlaubt. Der neweils erste in der liste, der in den
		/// Spaltenheadern der CSV-Datei existiert, wird verwendet.
		/// </summary>
		/// <param name="yColumnNames">Verschiedene mögliche Namen der Spalte</param>
		public string GetString(params string[] yColumnNames)
		{
			return StringHelpers.IfNullEmpty(this[yColumnNames]);
		}

		/// <summary>
		/// Liefert den Wert einer Spalte als Int32 zurück. Bei einem Ungültigen Wert wird -1 zurückgegeben.
		/// Verschiedene mögliche Namen für so einen werte sind erlaubt. Der neweils erste in der liste, der in den
		/// Spaltenheadern der CSV-Datei existiert, wird verwendet.
		/// </summary>
		/// <param name="yColumnNames">Verschiedene mögliche Namen der Spalte</param>
		public int GetInt32(params string[] yColumnNames)
		{
			var value = this[yColumnNames];
			if(value != null)
			{
				int nTheValue;
				// NumberStyles.Any with the invariant culture accepts thousands separators, signs
				// and parentheses, e.g. "1,234" gives 1234. Missing columns, unparsable text and a
				// real value of -1 all return -1 and cannot be told apart.
				if(int.TryParse(value.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out nTheValue))
					return nTheValue;
				else
					return -1;
			}
			else
				return -1;
		}

		/// <summary>
		/// Liefert den Wert einer Spalte als Int64 zurück. Bei einem Ungültigen Wert wird -1 zurückgegeben.
		/// Verschiedene mögliche Namen für so einen werte sind erlaubt. Der neweils erste in der liste, der in den
		/// Spaltenheadern der CSV-Datei existiert, wird verwendet.
		/// </summary>
		/// <param name="yColumnNames">Verschiedene mögliche Namen der Spalte</param>
		public long GetInt64(params string[] yColumnNames)
		{
			var value = this[yColumnNames];
			if(value != null)
			{
				long nTheValue;
				if(long.TryParse(value.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out nTheValue))
					return nTheValue;
				else
					return -1;
			}
			else
				return -1;
		}

		/// <summary>
		/// Liefert den Wert einer Spalte als Guid zurück. Bei einem Ungültigen Wert wird Guid.Empty zurückgegeben.
		/// Verschiedene mögliche Namen für so einen werte sind erlaubt. Der neweils erste in der liste, der in den
		/// Spaltenheadern der CSV-Datei existiert, wird verwendet.
		/// </summary>
		/// <param name="yColumnNames">Verschiedene mögliche Namen der Spalte</param>
		public Guid GetGuid(params string[] yColumnNames)
		{
			var value = this[yColumnNames];
			// An empty value is handled like a missing column, so both give Guid.Empty.
			if(!StringHelpers.IsNullOrEmpty(value))
			{
				Guid theValue;
				if(Guid.TryParse(value.Trim(), out theValue))
					return theValue;
				else
					return Guid.Empty;
			}
			else
				return Guid.Empty;
		}

		/// <summary>
		/// Ermittelt die Werte der Spalten des momentanen Datensatzes
		/// </summary>
		/// <returns>Wertespalten</returns>
		public string[] GetValues()
		{
			ArrayList alValues = new ArrayList();
			// ColumnCount reflects the last parsed line, so the array length follows the number of
			// values in the current line, not the header.
			int nColumnCount = ColumnCount;
			for (int nIndex = 0; nIndex < nColumnCount; nIndex++)
			{
				alValues.Add(this[nIndex]);
			}

			return alValues.ToArray(typeof (string)) as string[];
		}

		/// <summary>
		/// Zeile einlesen. 
		/// </summary>
		/// <returns>false, falls keine Zeile mehr vorhanden.</returns>
		public bool ReadLine()
		{
			// Header and leading lines must be consumed before the first data line, otherwise they
			// would be returned as data.
			EnsureReadColumnNames();
			
			// tatsächlich eine Zeile lesen
			string csvLine = _reader.ReadLine();			
			if(csvLine != null)
			{
				// Zeile parsen.
				ParseLine(csvLine);
				// internen Index hochzählen
				_lineIndex++;				
			}

			// Returns false at end of input; the previous line's values stay readable because
			// ParseLine is not called again.
			return csvLine != null;
		}

		/// <summary>
		/// Schließen
		/// </summary>
		public void Close()
		{
			if(_autoClose)
			{
				if(_reader != null)
					_reader.Close();
			}

            CloseSponsoring(); // Sponsering bei Remoting MashalByRef aufraeumen ggf.
		}

		protected override void Dispose(bool yInDispose)
		{
			base.Dispose(yInDispose);

			// Close runs after the base dispose, so sponsoring cleanup happens through both paths;
			// Close itself has no guard against a second call.
			Close();
		}

        #region Hilfsroutinen und privates

        private void EnsureReadColumnNames()
		{			
			// führende Zeilen einmalig überspringen
			if(_leadingIgnoreLines > 0 && !_leadingIgnoreLinesSkipped)
			{
				for (int nIndex = 0; nIndex < _leadingIgnoreLines; nIndex++)
				{
					_reader.ReadLine();
				}
				_leadingIgnoreLinesSkipped = true;
			}

			// Keine Spalten lesen, falls nicht erwünscht
			if(_firstLineColumnNames && !_columnNamesRead)
			{
				// Empty lines before the header are skipped; at end of input the loop leaves
				// without names, and later calls try again.
				while(!_columnNamesRead) // solange versuchen, bis eine nicht leere Zeile gefunden wurde, die die Spalten enthält.
				{
					string csvLine = _reader.ReadLine();
					// überhaupt noch eine Zeile da?
					if( csvLine == null)
						break;

					// nur parsen, falls zeile nicht leer
					if(!StringHelpers.IsNullOrEmpty(csvLine))
					{
						// komplette Zeile auslesen. Spalten-Werte != Spaltennamen, da Namen evtl. noch verdoppelt.
						ParseLine(csvLine);							

						for (int nIndex=0; nIndex < _columnCount; nIndex++)
						{
							string columnName = _htCurrentLineDataByIndex[nIndex] as string;

							string originalColumName = columnName;
							// noch zuvor verdoppelter Spaltenname?
							bool blRenamed = true;
							int nRenamedIndex = 0;
							while(blRenamed)
							{
                                string lowerColumnName = columnName.Trim().ToLowerInvariant();
								// A name taken by another index gets a numbered suffix until it is
								// unique, e.g. a second "Name" becomes "Name(1)", a third
								// "Name(2)". Matching its own index ends the loop so a column
								// never renames against itself.
								blRenamed = _htexColumnIndexByLowerName.ContainsKey(lowerColumnName) && !(_htexColumnIndexByLowerName[lowerColumnName, -1] == nIndex); // gleicher Index.

								if(blRenamed)
								{
									nRenamedIndex++;
									columnName = string.Format("{0}({1})", originalColumName, nRenamedIndex);
								}
							}

							SetColumnName(nIndex, columnName);
						}
						// Set only after all columns are named, so an empty line before the header
						// keeps the loop going.
						_columnNamesRead = true;					
					}
				}
			}
		}

		/// <summary>
		/// Spalten-Name darf nicht null sein. gibt es für _htexColumnNameByIndex noch keinen eintrag, wird dameinE
        /// Automatisch erzeugt.
		/// </summary>
		/// <param name="yIndex">Index hinter dem nach der Spalte gesucht wird</param>
		private void EnsureColumnName(int yIndex)
		{
			if(!_htexColumnNameByIndex.ContainsKey(yIndex))
			{
				// Generated names such as "Spalte3" are also registered for lookup, so they can be
				// found by name later.
				string name = string.Format("Spalte{0}", yIndex);
				_htexColumnNameByIndex[yIndex] = name;
                _htexColumnIndexByLowerName[name.ToLowerInvariant()] = yIndex;
			}
			// Keeps _columnCount at least one past the highest index that has a name.
			if(yIndex+1 >  _columnCount)
				_columnCount = yIndex+1;
		}
		/// <summary>
		/// Falls der Name einer Spalte im nachhinein verändert werden soll, z.B. wenn mehrere
		/// Spalten den selben Namen haben.
		/// </summary>
		/// <param name="yIndex">Spaltenindex</param>
		/// <param name="yColumnName">Spaltenname</param>
		protected internal void SetColumnName(int yIndex, string yColumnName)
		{
			// An empty header cell gets a generated name instead of an empty key, so every index
			// has a non-empty name.
			if(StringHelpers.IsNullOrEmpty(yColumnName))
			{
				EnsureColumnName(yIndex); // gibt einen auf jeden Fall
				return;
			}

			_htexColumnNameByIndex[yIndex] = yColumnName.Trim();
			// A later column with the same lower-case name overwrites the lookup entry;
			// EnsureReadColumnNames adds suffixes first to avoid this.
			_htexColumnIndexByLowerName[yColumnName.Trim().ToLowerInvariant()] = yIndex;

			if(yIndex+1 >  _columnCount)
				_columnCount = yIndex+1;
		}

		private void ParseLine(string yReaderLine)
		{
			_htCurrentLineDataByIndex.Clear();

			string currentReaderLine = yReaderLine;
			int nColumnIndex = 0;
			int nCharIndex = 0;

			System.Text.StringBuilder currentColumnValue = new System.Text.StringBuilder();
			bool blInString = false;
			// Set just after a closing delimiter; a delimiter directly after it means a doubled
			// delimiter, which keeps one literal delimiter and reopens the string.
			bool blInStringDirectlyBefore = false;
			bool blIsMaskingChar = false;
			// The count is rebuilt for every line, so it equals the number of values in this line,
			// header included.
			_columnCount = 0;

			// Ausnahme behandeln, CSV-Value endet in neuer zeile, siehe auch gleiches
			// Konstrukt, einige zeilen unten
			bool blReadAgain = true; // Erster schleifendurchgang
			while(blReadAgain)
			{
				blReadAgain = false;
				// The index is not reset when the next line is appended, so parsing resumes at the
				// first unread character, which is the inserted newline.
				for(; currentReaderLine != null && nCharIndex < currentReaderLine.Length; nCharIndex++)
				{
					char currentChar = currentReaderLine[nCharIndex];


					// The character after the escape char is always taken literally, even a
					// separator or delimiter. An escape char as the last character of the input is
					// dropped.
					if(blIsMaskingChar)
					{
						if(currentColumnValue == null)
							currentColumnValue = new System.Text.StringBuilder();
						currentColumnValue.Append(currentChar);
						blIsMaskingChar = false;
					}
					else
					{
						// immer zu Begin machen, muss nachher wieder zurückgesetzt sein
						bool blDontResetDirectlyBefore = false;

						// Ausnahme behandeln: "" in String bedeutet ein " im String
						if (currentChar == _textDelimiterChar && _textDelimiterChar != '\0' && !blInString	&& blInStringDirectlyBefore)
						{
							blInString = true;
							if (currentColumnValue == null)
								currentColumnValue = new System.Text.StringBuilder();
							currentColumnValue.Append(currentChar);

							blDontResetDirectlyBefore = true;
						}

						blInStringDirectlyBefore = false;
						// einen Textdelimiter normal behandeln (CSV-Standard)							

						// die beiden blOnStringDirectlyBefore sind für die Ausnahmebehandlung CSV-Value endet in neuer Zeile
						// (dabei können Sonderzeichen auftreten, die sonst als Escape-char behandelt werden würden
						if (!blDontResetDirectlyBefore)
							if (currentChar == _escapeChar)
							{
							blIsMaskingChar = true;
							}
							else if (currentChar == _textDelimiterChar && _textDelimiterChar != '\0')
							{
								if (blInString)
								{
									string columnValue;
									if(currentColumnValue != null)
									{
										columnValue = currentColumnValue.ToString();
										if(_autoTrim)
											columnValue = columnValue.Trim();
									}
									else
										columnValue = "";

									// The quoted value is stored when the delimiter closes, but
									// the builder is kept; text after the closing delimiter is
									// added, and the separator or end of line stores it again
									// under the same index.
									_htCurrentLineDataByIndex[nColumnIndex] = columnValue;
									blInString = false;
									blInStringDirectlyBefore = true;
								}
								else
									blInString = true;
							}
							else if (currentChar == _columnSeparationChar)
							{
								// in string
								if (blInString)
								{
									if (currentColumnValue == null)
										currentColumnValue = new System.Text.StringBuilder();
									currentColumnValue.Append(currentChar);
								}
								else
								{
									// eine Spalte weiter
									string columnValue;
									if(currentColumnValue != null)
									{
										columnValue = currentColumnValue.ToString();

										if(_autoTrim)
											columnValue = columnValue.Trim();
									}
									else
										columnValue = "";

									_htCurrentLineDataByIndex[nColumnIndex] = columnValue;
									nColumnIndex++;
									// Counts only completed columns; an empty trailing value after
									// the last separator is not counted, e.g. "a;b;" gives 2
									// columns.
									_columnCount++;
									currentColumnValue = null;
								}
							}
							else
							{
								// Zeichen normal hinzufügen.
								if (currentColumnValue == null)
									currentColumnValue = new System.Text.StringBuilder();
								currentColumnValue.Append(currentChar);
							}
					}
				}
				// in text ohne Zeilenumbruch entspricht dem Text, der in mehreren Zeichen weitergeht.
				if(blInString)
				{
					// if that happens we will parse the next line until
					// we find the text delimiter again.
					// if there is no further line, the loop ends now.
					string nextLine = _reader.ReadLine();
					if(nextLine != null)
					{
						if(currentReaderLine != null)
							currentReaderLine += Environment.NewLine + nextLine;
						else
							currentReaderLine = Environment.NewLine + nextLine;

						blReadAgain = true;
					}
				}	
			} // while blReadAgain

			// A line ending right after a separator leaves the builder null, so no empty last
			// column is added.
			if (currentColumnValue != null || _htCurrentLineDataByIndex.ContainsKey(nColumnIndex))
			{
				// der letzte Wert wird noch nicht per delimiter abgeschlossen und kommt so hierher
				string columnValue = currentColumnValue != null ? currentColumnValue.ToString() : "";
				if(_autoTrim)
					columnValue = columnValue.Trim();
				_htCurrentLineDataByIndex[nColumnIndex] = columnValue;
				_columnCount++;
			}		
		}	
        #endregion
    }

    #region CSV-Reader Typsicher
    /// <summary>
    /// ABstrakter Zeilen-reader zu Leichterer Ableitungsbildung der Zeilen-Klasse.
    /// Der Reader erlaubt den gezielten Zugriff auf Werte der Zeilen-KLasse.
    /// 
    /// Mit einer entsprechenden implementierung der abstrakten methode createDataLine() kann Ableitungsbildung
    /// für concretetypen automatisiert werden.
    /// </summary>    
    [Serializable]
    public abstract class CSVZeilenReader : CSVParser
    {
        /// <summary>
        /// Erstellen einer DataLine-Klasse. Ableitungen von CSVReader werden meist die
        /// GetNext-Methode mit einer unterklasse der konkreten CSVZeilenReader überschreiben.
        /// In einer derartigen Überschreibung kann diese Methode dann dazu verwendet werden,
        /// um eine Datenzeilen-Instanz des richtigen Typs zurückzugeben.
        /// </summary>
        /// <returns></returns>
        protected abstract ICSVParserFillable CreateDataLine();

        public CSVZeilenReader(string yFilePath, System.Text.Encoding yEncoding = null) : base(yFilePath, yEncoding)
		{
		}

        public CSVZeilenReader(System.IO.Stream yStream, System.Text.Encoding yEncoding = null) : base(yStream, yEncoding)
		{
		}

        /// <summary>
        /// Konstruktor mit vorinitialisiertem TextReader.
        /// </summary>
        /// <param name="yReader">Zu verwendender TextReader</param>
        public CSVZeilenReader(TextReader yReader) : base(yReader)
		{
		}

        /// <summary>
		/// Gibt die nächste Datenzeile zurück, die bereits mit den ausgelesenen CSV-Werten gefüllt ist.
		/// Liefert null, falls keine Datenzeile mehr erzeugt werden kann (falls der CSV-Stream
		/// Zuende ist)
		/// </summary>
		/// <returns></returns>
		public virtual ICSVParserFillable GetNextFilledDataLine()
		{
			ICSVParserFillable ret = null;

			if(ReadLine())
			{
				 // CreateDataLine must not return null; a null result would throw on
				 // FillFromParser.
				 ret = CreateDataLine();
				ret.FillFromParser(this);
			}
			return ret;
		}
	}

    /// <summary>
    /// Typsichere Ableitung vom uralten CSV-Reader. Mit dieser Klasse ist es möglich
    /// MarshalByRef-typsicher für bestimmte Dateninstanzen zu arbeiten.
    /// 
    /// abstrakte Methode CreateDataLine ist gedacht bzw im Compiler her erzwungen (da abstrakt),
    /// dass konkrete Ableitungen hier auch den richtigen Typ zurückgeben.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public abstract class CSVZeilenReaderTypeSafe<T> : CSVParser where T : class, ICSVParserFillable
    {
        /// <summary>
        /// Erstellen einer DataLine-Klasse. Ableitungen von CSVReader werden meist die
        /// GetNext-Methode mit einer Unterklasse der konkreten CSVZeilenReader überschreiben.
        /// In einer derartigen Überschreibung kann diese Methode dann dazu verwendet werden,
        /// um eine Datenzeilen-Instanz des richtigen Typs zurückzugeben.
        /// </summary>
        /// <returns></returns>
        protected abstract T CreateDataLine();
       
        public CSVZeilenReaderTypeSafe(string yFilePath, System.Text.Encoding yEncoding = null) : base(yFilePath, yEncoding)
        {
        }

        public CSVZeilenReaderTypeSafe(System.IO.Stream yStream, System.Text.Encoding yEncoding = null) : base(yStream, yEncoding)
        {
        }

        /// <summary>
        /// Konstruktor mit vorinitialisiertem TextReader.
        /// </summary>
        /// <param name="yReader">Zu verwendender TextReader</param>
        public CSVZeilenReaderTypeSafe(TextReader yReader) : base(yReader)
        {
        }

        /// <summary>
        /// Gibt die nächste Datenzeile zurück, die bereits mit den ausgelesenen CSV-Werten gefüllt ist.
        /// Liefert null, falls keine Datenzeile mehr erzeugt werden kann (falls der CSV-Stream
        /// Zuende ist)
        /// </summary>
        /// <returns></returns>
        public virtual T GetNextFilledDataLine()
        {
            T result = default(T);

            if (ReadLine())
            {
                // The result of CreateDataLine is not checked for null before filling.
                result = CreateDataLine();
                result.FillFromParser(this);
            }
            return result;
        }
    }
    #endregion
}
