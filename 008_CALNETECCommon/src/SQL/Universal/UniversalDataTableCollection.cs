/*
 * Holds tables in the order they were added. The name indexer scans every table, compares names
 * upper-cased invariantly, returns the first match, or returns null if none matches.
 */
using System.Collections;

namespace CALNETEC.Common.SQL.Universal
{
	[System.Serializable]
	public class UniversalDataTableCollection : CollectionBase
	{
		public void Add(UniversalDataTable yTable)
			{
			List.Add(yTable);
			}

		public UniversalDataTable this[string yTableName] 
			{
			get 
				{
				UniversalDataTable result = null;

				foreach (UniversalDataTable tbl in List)
					{
					if (tbl.Name.ToUpperInvariant() == yTableName.ToUpperInvariant())
						{
						result = tbl;
						break;
						}
					}

				return result;
				}
			}
		}
	}
