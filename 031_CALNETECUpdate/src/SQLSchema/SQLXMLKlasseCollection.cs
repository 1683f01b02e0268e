using System;
using System.Collections;

namespace CALNETEC.Update.SQLSchema
{
	/// <summary>
	/// SQLXMLKlasseCollection.
	/// </summary>
	public class SQLXMLKlasseCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Initializes a new instance of SQLXMLKlasseCollection.
		/// </summary>
		public SQLXMLKlasseCollection()
		{
		}

		/// <summary>
		/// Hinzufügen einer SQLXMLKlasse.
		/// </summary>
		/// <param name="value">SQLXMLKlasse</param>
		/// <returns>CollectionIndex</returns>
		public int Add(SQLXMLKlasse value)
		{
			// Returns the index the item was added at; since only SQLXMLKlasse values are added
			// here, the cast in Item does not fail for items added through this class.
			return List.Add(value);
		}

		/// <summary>
		/// Entfernen einer SQLXMLKlasse.
		/// </summary>
		/// <param name="value">SQLXMLKlasse</param>
		public void Remove(SQLXMLKlasse value)
		{
			// Removes only the first match, and nothing happens if the value is absent.
			List.Remove(value);
		}

		/// <summary>
		/// Einfügen einer SQLXMLKlasse.
		/// </summary>
		/// <param name="index">Index</param>
		/// <param name="value">SQLXMLKlasse</param>
		public void Insert(int index, SQLXMLKlasse value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Indexer
		/// </summary>
		public SQLXMLKlasse Item(int index)
		{
			// Throws ArgumentOutOfRangeException when index is outside 0 to Count - 1.
			return (SQLXMLKlasse)List[index];
		}
	}
}
