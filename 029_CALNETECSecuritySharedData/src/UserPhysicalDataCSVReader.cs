/*
 * Reads users from CSV files whose first line holds the column names, with cell values trimmed. A
 * MappingTable translates file column names into the seven destination names listed by
 * GetDestinationColumnNamesList, and CreateDefaultMapping can guess such a table by scanning the
 * file once. For each row the reader creates a UserPhysicalDataCSVDataLine, which passes every
 * mapped cell to FillUserPhysicalDataPiece. The MappingTable must therefore be assigned before
 * rows are read.
 */
using System;
using System.Collections;
using System.IO;
using CALNETEC.Common;
using CALNETEC.Common.Mapping;


namespace CALNETEC.Security.Shared.Data
{
	
	/// <summary>
	/// Klasse zum einlesen von UserPhysicalData-Daten aus CSV-Quellen
	/// </summary>
	[Serializable]
	public class UserPhysicalDataCSVReader : CSVZeilenReader
	{
		/// <summary>
		/// These destination names are used by the mapping, the field switch and the heuristics;
		/// the SID check compares uppercased headers against ColumnNameSID, so it relies on that
		/// value being all capitals.
		/// </summary>
		public const string ColumnNameID				= "ID";
		public const string ColumnNameName				= "Name";
		public const string ColumnNamePasswordHash		= "PasswordHash";
		public const string ColumnNameDescription		= "Description";
		public const string ColumnNameFullName			= "FullName";
		public const string ColumnNameSID				= "SID";
		public const string ColumnNameDefaultMandantID	= "DefaultMandantID";
		
		
		public static AnnotatedList GetDestinationColumnNamesList()
		{
			// Lists the seven destination names, each with a German description and itself as the
			// value; the first three are for creating users, the other four for maintaining them.
			AnnotatedList lAnnotatedList = new AnnotatedList();

			// Anlegen
			lAnnotatedList.Add(new AnnotatedListItem(ColumnNameName, "Der Name(Login) des Users", ColumnNameName));
			lAnnotatedList.Add(new AnnotatedListItem(ColumnNameFullName, "Voller Name des Users", ColumnNameFullName));
			lAnnotatedList.Add(new AnnotatedListItem(ColumnNamePasswordHash, "Der Passwort-Hash (SHA1) des Users", ColumnNamePasswordHash));

			// Pflege
			lAnnotatedList.Add(new AnnotatedListItem(ColumnNameID, "ID (GUID) des Users", ColumnNameID));
			lAnnotatedList.Add(new AnnotatedListItem(ColumnNameDescription, "Beschreibung des Users", ColumnNameDescription));
			lAnnotatedList.Add(new AnnotatedListItem(ColumnNameSID, "Windows-SID Security Identifier des Windows-Benutzers", ColumnNameSID));
			lAnnotatedList.Add(new AnnotatedListItem(ColumnNameDefaultMandantID, "ID(GUID) des Default-Mandanten", ColumnNameDefaultMandantID));

			return lAnnotatedList;
		}

		/// <summary>
		/// Information auf Grundlage des ColumnNameName-Schemas in yUser eintragen
		/// </summary>
		/// <param name="yUser">akutelles auszufüllendes Goal</param>
		/// <param name="yColumnName"></param>
		/// <param name="yValue"></param>
		internal static void FillUserPhysicalDataPiece(UserPhysicalData yUser, string yColumnName, string yValue)
		{
			string lValue = yValue;
			// Null becomes "" and other values are trimmed; e.g. "  jdoe " is stored as "jdoe".
			if(lValue == null)
				lValue = "";
			else
				lValue = lValue.Trim();
			
			// Names not matched by any case are ignored, so an unknown mapped name changes
			// nothing.
			switch(yColumnName)
			{
					// ----------------------------------
					// Anlegen
					// ----------------------------------
				case ColumnNameName:
				{
					yUser.dfName = lValue;
					break;
				}

				case ColumnNameFullName:
				{
					yUser.dfFullName = lValue;
					break;
				}

				case ColumnNamePasswordHash:
				{
					yUser.dfPasswordHash = lValue;
					break;
				}

					// ----------------------------------
					// Pflege
					// ----------------------------------
				case ColumnNameID:
				{
					try
					{
						// An empty or malformed value makes the Guid constructor throw; the
						// exception is swallowed and dfID keeps its previous value, which is
						// Guid.Empty on a fresh record.
						yUser.dfID = new Guid(lValue);
					}
					catch
					{}
					break;
				}

				case ColumnNameDescription:
				{
					yUser.dfDescription = lValue;
					break;
				}
			
				case ColumnNameSID:
				{
					yUser.dfSID = lValue;
					break;
				}

				case ColumnNameDefaultMandantID:
				{
					try
					{
						// Uses the same swallowing parse as the ID case.
						yUser.dfDefaultMandantID = new Guid(lValue);
					}
					catch
					{}
					break;
				}
			}
		}

		/// <summary>
		/// Mapping anlegen, bei der die interne Sicht-Name-Tabelle der Namen der Datenspalten
		/// mit den inhaltlichen Standard-Namen abgeglichen werden. Die Interpretation des Inhalts der Datenspalten
		/// bzw. die Einschätzung, welche Felder zusammen gehören, übernimmt dieser Algorithmus
		/// </summary>
		/// <param name="yFilePath"></param>
		/// <param name="yEncoding"></param>
		/// <returns></returns>
		public static MappingTable CreateDefaultMapping(string yFilePath, System.Text.Encoding yEncoding)
		{
			MappingTable lMapping = new MappingTable();

			#region Dateianalyse durchführen; alle Spalten mit der maximalen Werte-Länge ermitteln
			// *************************************************
			// Dateianalyse durchführen; alle Spalten mit der maximalen Werte-Länge ermitteln
			// *************************************************
			Hashtable lColumnMaxLength = new Hashtable();
			// First pass: a separate generic reader over the same file records the longest trimmed
			// value per column, which the heuristics below use to tell short login columns from
			// long text columns.
			CSVGenericZeilenReader lReaderWithGenericFields = new CSVGenericZeilenReader(yFilePath, yEncoding);
			lReaderWithGenericFields.FirstLineColumnNames = true;
			lReaderWithGenericFields.AutoTrim = true;

			try
			{
				// Mapping-Tabelle aufbauen
				ArrayList lFoundColumnNamesUnsorted = new ArrayList(lReaderWithGenericFields.GetColumnNames());
				ArrayList lFoundColumnNamesSorted = (ArrayList)lFoundColumnNamesUnsorted.Clone();
				// Entries are added in sorted header order, so where the heuristics tie or take
				// the first match, the alphabetically earlier column wins.
				lFoundColumnNamesSorted.Sort();

				foreach (string lColumnNameInFile in lFoundColumnNamesSorted)
				{
					MappingEntry lMapEntry = new MappingEntry();
					lMapEntry.OriginalName = lColumnNameInFile;
					lMapping.Add(lMapEntry);
					lColumnMaxLength[lColumnNameInFile] = 0;
				}

				// Columnweise längster Wert 
				CSVGenericDataLine lDataLine = null;
				while((lDataLine = lReaderWithGenericFields.GetNextFilledDataLine() as CSVGenericDataLine) != null)
				{
					foreach (string lColumnNameInFile in lFoundColumnNamesSorted)
					{
						int lCurrentMaximumLength = 0;
						object lStoredMaximumLengthO = lColumnMaxLength[lColumnNameInFile];
						if(lStoredMaximumLengthO != null)
						{
							lCurrentMaximumLength = (int) lStoredMaximumLengthO;
						}
											
						// Keeps a running maximum per column; e.g. the values "ab", "abcd" and "a"
						// leave 4 for that column.
						int lNewMaximumLength = lDataLine[lColumnNameInFile].Length;
						if(lNewMaximumLength > lCurrentMaximumLength)
						{
							lCurrentMaximumLength = lNewMaximumLength;
						}

						lColumnMaxLength[lColumnNameInFile] = lCurrentMaximumLength;
					}
				}
			}
			finally
			{
				// Closing in finally releases the file even if reading a line throws.
				lReaderWithGenericFields.Close();
			}
			#endregion

			#region Spalte " Name" in "Name" übertragen
			// --------------------------------
			// Spalte " Name" in "Name" übertragen
			// --------------------------------
			string lHighestNameColumnName = "";
			string lHighestFullNameColumnName = "";
			string lHighestDescriptionColumnName = "";
			string lHighestSIDColumnName = "";
			string lHighestHashName = "";
			int lMinimumLength = int.MaxValue;

			// Each stage considers only entries whose MappedName is still empty, so the order
			// Name, FullName, Description, SID, PasswordHash decides which stage claims a column.
			foreach (MappingEntry lMapEntry in lMapping)
			{
				if(lMapEntry.MappedName == "" && lMapEntry.OriginalName.Trim().ToUpper().IndexOf("NAME") >= 0)
				{
					// Das erste Mal steht der Name im Vordergrund
					// und weniger die Länge
					int lColLength = (int) lColumnMaxLength[lMapEntry.OriginalName];
					// Name takes the header containing NAME with the shortest longest-value; e.g.
					// "User Name" (max 8) beats "Full Name" (max 25), which then falls to the
					// FullName stage. The strict < keeps the earlier column on ties.
					if(lColLength < lMinimumLength)
					{
						lHighestNameColumnName = lMapEntry.OriginalName;
						lMinimumLength = lColLength;
					}
				}
			}
			// If no header contains NAME, the Name field stays unmapped.
			if(lHighestNameColumnName != "")
			{
				lMapping.GetByOriginalName(lHighestNameColumnName).MappedName = ColumnNameName;
			}
			#endregion

			#region Spalte " FULL" in " FullName" übertragen
			// --------------------------------
			// Spalte " FULL" in " FullName" übertragen
			// --------------------------------
			int lMaxLength = 0;
			foreach (MappingEntry lMapEntry in lMapping)
			{
				if(lMapEntry.MappedName == "")
				{
					if(lMapEntry.OriginalName.Trim().ToUpper().IndexOf("NAME") >= 0 
						||
						lMapEntry.OriginalName.Trim().ToUpper().IndexOf("FULL") >= 0)
					{
						int lColLength = (int) lColumnMaxLength[lMapEntry.OriginalName];
						// The longest column containing NAME or FULL wins; because the search
						// starts from 0 with a strict >, a column whose values are all empty is
						// never chosen.
						if(lColLength > lMaxLength)
						{
							lHighestFullNameColumnName = lMapEntry.OriginalName;
							lMaxLength = lColLength;
						}
					}
				}
			}
			if(lHighestFullNameColumnName != "")
			{
				lMapping.GetByOriginalName(lHighestFullNameColumnName).MappedName = ColumnNameFullName;
			}
			#endregion

			#region Spalte " BESCHREIBUNG"|" TEXT"|" DESCRIPTION" in " Description" übertragen
			// --------------------------------
			// Spalte " BESCHREIBUNG"|" TEXT"|" DESCRIPTION" in " Description" übertragen
			// --------------------------------
			lMaxLength = 0;
			foreach (MappingEntry lMapEntry in lMapping)
			{
				if(lMapEntry.MappedName == "")
				{
					// Applies the same longest-wins rule to headers containing BESCHREIBUNG, TEXT
					// or DESCRIPTION.
					if(lMapEntry.OriginalName.Trim().ToUpper().IndexOf("BESCHREIBUNG") >= 0 
						||
						lMapEntry.OriginalName.Trim().ToUpper().IndexOf("TEXT") >= 0 
						||
						lMapEntry.OriginalName.Trim().ToUpper().IndexOf("DESCRIPTION") >= 0)
					{
						int lColLength = (int) lColumnMaxLength[lMapEntry.OriginalName];
						if(lColLength > lMaxLength)
						{
							lHighestDescriptionColumnName = lMapEntry.OriginalName;
							lMaxLength = lColLength;
						}
					}
				}
			}
			if(lHighestDescriptionColumnName != "")
			{
				lMapping.GetByOriginalName(lHighestDescriptionColumnName).MappedName = ColumnNameDescription;
			}
			#endregion

			#region Spalte " SID" in "SID" übertragen
			// --------------------------------
			// Spalte " SID" in "SID" übertragen
			// --------------------------------
			foreach (MappingEntry lMapEntry in lMapping)
			{
				if(lMapEntry.MappedName == "")
				{
					// Because && binds tighter than ||, a header matches if it contains SID, or if
					// it contains both SECURITY and IDENTIFIER; any header containing those three
					// letters, such as RESIDENCE, also matches. The first match in sorted order is
					// taken and lengths are ignored.
					if(lMapEntry.OriginalName.Trim().ToUpper().IndexOf(ColumnNameSID) >= 0 
						||
						lMapEntry.OriginalName.Trim().ToUpper().IndexOf("SECURITY") >= 0 
						&& lMapEntry.OriginalName.Trim().ToUpper().IndexOf("IDENTIFIER") >= 0)
					{
						lHighestSIDColumnName = lMapEntry.OriginalName;
						break;
					}
				}
			}
			if(lHighestSIDColumnName != "")
			{
				lMapping.GetByOriginalName(lHighestSIDColumnName).MappedName = ColumnNameSID;
			}

			#endregion

			#region Spalte " PASSWORT" in "PasswordHash" übertragen
			// --------------------------------
			// Spalte " PASSWORT" in "PasswordHash" übertragen
			// --------------------------------
			foreach (MappingEntry lMapEntry in lMapping)
			{
				if(lMapEntry.MappedName == "")
				{
					// The first unmapped header containing PASSWORT or PASSWORD becomes
					// PasswordHash; ID and DefaultMandantID are never mapped automatically.
					if(lMapEntry.OriginalName.Trim().ToUpper().IndexOf("PASSWORT") >= 0 
						||
						lMapEntry.OriginalName.Trim().ToUpper().IndexOf("PASSWORD") >= 0) 
					{
						lHighestHashName = lMapEntry.OriginalName;
						break;
					}
				}
			}
			if(lHighestHashName != "")
			{
				lMapping.GetByOriginalName(lHighestHashName).MappedName = ColumnNamePasswordHash;
			}

			#endregion

			return lMapping;
		}


		/// <summary>
		/// Shared by every data line this reader creates; replacing it affects the rows read
		/// afterwards.
		/// </summary>
		private MappingTable _mappingTable = new MappingTable();

		#region Konstruktoren
		public UserPhysicalDataCSVReader(string yFilePath, System.Text.Encoding yEncoding) : base(yFilePath, yEncoding)
		{
			Initialize();
		}


		public UserPhysicalDataCSVReader(TextReader yReader) : base(yReader)
		{
			Initialize();
		}

		
		public UserPhysicalDataCSVReader(Stream yStream, System.Text.Encoding yEncoding) : base(yStream,yEncoding)
		{
			Initialize ();
		}

		private void Initialize()
		{
			// Every constructor applies these settings: the header line names the columns and cell
			// values are trimmed.
			FirstLineColumnNames = true;
			AutoTrim = true;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Liste der Stringbasierten Mapping-Strukturen übergeben
		/// </summary>
		public MappingTable MappingTable
		{
			get
			{
				return _mappingTable;
			}

			set
			{
				_mappingTable = value;
			}
		}
		#endregion
		

		#region Overrides von CSVZeilenReader
		protected override ICSVParserFillable CreateDataLine()
		{
			// Binds each new line to this reader so that it reads this reader's MappingTable.
			return new UserPhysicalDataCSVDataLine(this);
		}
		#endregion
	}
}
