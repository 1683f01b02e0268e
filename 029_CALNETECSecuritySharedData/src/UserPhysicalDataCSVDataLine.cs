/*
 * Fills one UserPhysicalData from a parsed CSV row, using the owning reader's column mapping to
 * decide which file column feeds which field.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.Mapping;


namespace CALNETEC.Security.Shared.Data
{
	/// <summary>
	/// Summary description for UserPhysicalDataCSVDataLine.
	/// </summary>
	[Serializable]
	public class UserPhysicalDataCSVDataLine : ICSVParserFillable
	{
		private UserPhysicalDataCSVReader	_parentReader;
		private UserPhysicalData	_userPhysicalData = new UserPhysicalData();
		

		public UserPhysicalDataCSVDataLine(UserPhysicalDataCSVReader yParentReader)
		{
			_parentReader = yParentReader;
		}

		public UserPhysicalData UserPhysicalData
		{
			get
			{
				return _userPhysicalData;
			}
		}

		public MappingTable ParentMapping
		{
			get
			{
				// Read on every access, so the mapping assigned to the reader at parse time is the
				// one that is used.
				return _parentReader.MappingTable;
			}
		}

		public void FillFromParser(CSVParser yParser)
		{
			// Columns einlesen
			string[] lColumnNamesInFile = yParser.GetColumnNames();

			foreach (string lColumnName in lColumnNamesInFile)	
			{
				// Mappinginformationen suchen und verwenden, falls vorhanden
				MappingEntry lMappingEntry = ParentMapping.GetByOriginalName(lColumnName);
				// Columns with no mapping entry or an empty mapped name are skipped, which leaves
				// that field at its default.
				if(lMappingEntry != null && lMappingEntry.MappedName != "")
				{
					UserPhysicalDataCSVReader.FillUserPhysicalDataPiece(UserPhysicalData, lMappingEntry.MappedName, yParser[lColumnName]);
				}

			}
		}
	}
}
