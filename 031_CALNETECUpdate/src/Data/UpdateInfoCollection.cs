using System;
using System.Collections;

namespace CALNETEC.Update.Data
{
	/// <summary>
	/// kapselt eine ArrayList (Gruppierung muss noch Ertellt werden, ansonsten ist diese Klasse alles gleiche wie
	/// die zu latent verwendete ArrayList), welche jedoch nur UpdateInfo-Objekte enthalten kann.
	/// 
	/// Hintergrund ist, dass man kein typisjertes Array verwenden kann, da es keine generics o. ä. in .NET
	/// gibt, man jedoch die ArrayList-Absicherung haben möchte, dass es sich auch tatsächlich
	/// um UpdateInfo-Objekte handelt...
	/// </summary>
	[Serializable]
	public class UpdateInfoCollection : IEnumerable
	{
		#region Ansammlung einzelner Infos

		/// <summary>
		/// The id table keeps the last info for an id, while the list keeps every added one, so
		/// duplicate ids leave the list longer than the table.
		/// </summary>
		public int Add(UpdateInfo yInfo)
		{
			_uniqueList[yInfo.UpdateId] = yInfo;
			return _list.Add(yInfo);
		}

		/// <summary>
		/// fügt alle UpdateInfo-Objekte der übergebenen Menge hinzu, andere Objekte werden übergangen
		/// </summary>
		/// <param name="yCollection"></param>
		public void AddRange(ICollection yCollection)
		{
			// statt eigene Liste anzusprechen, hinzufügen, damit diese Elemente alle auch in der uniqueListe enthalten sind
			foreach(object obj in yCollection)
				if (obj is UpdateInfo)
					Add((UpdateInfo)obj);
		}

		/// <summary>
		/// Hinzufügen, wenn unique vorhanden, zurückgabe der position -1
		/// </summary>
		/// <param name="yInfo"></param>
		/// <returns></returns>
		public int AddUnique(UpdateInfo yInfo)
		{
			// Returns -1 and adds nothing when the id is already present.
			if(!this._uniqueList.ContainsKey(yInfo.UpdateId))
				return this.Add(yInfo);
			return -1;
		}

		/// <summary>
		/// Liste löschen
		/// </summary>
		public void Clear()
		{
			// Both stores are cleared together so the list and the id table stay in step.
			_list.Clear();
			_uniqueList.Clear();
		}

		#endregion

		#region Indexer

		/// <summary>
		/// Indexer auf die Liste; Rückgabetyp: UpdateInfo
		/// </summary>
		public UpdateInfo this[int yIndex]
		{
			get { return (UpdateInfo) _list[yIndex]; }
			// Replacing by position does not update the id table, so lookup by id may still return
			// the old info.
			set { _list[yIndex] = value; }
		}

		/// <summary>
		/// Indexer auf die Liste; Rückgabetyp: UpdateInfo
		/// </summary>
		public UpdateInfo this[Guid yUpdateId]
		{
			// Returns null for an unknown id, as Hashtable does.
			get { return (UpdateInfo) _uniqueList[yUpdateId]; }
		}

		/// <summary>
		/// Anzahl der vorhandenen Info
		/// </summary>
		public int Count
		{
			get { return _list.Count; }
		}

		#endregion

		#region Rückgabe der Info als einfache Arrays

		/// <summary>
		/// gibt die gruppierte UpdateInfo als Array zurück
		/// </summary>
		public UpdateInfo[] GetAsArray()
		{
			UpdateInfo[] ret = new UpdateInfo[0];
			if (Count > 0)
			{
				ret = new UpdateInfo[Count];
				for (int i = 0; i < Count; i++)
					ret[i] = this[i];
			}
			return ret;
		}

		/// <summary>
		/// gibt die UpdateInfo-Objekte zurück, die erstens zur selben Modul gehören
		/// 
		/// dabei wird jedoch immer auch die Ausführungsnummer zur Absicherung überprüft
		/// </summary>
		/// <param name="yModulId">Modul, dessen Updates gesucht werden</param>
		/// <param name="yMaxFolgeNr">höchste zu berücksichtigende Ausführungsnummer</param>
		/// <returns>Rückgabe</returns>
		public UpdateInfo[] GetUpdatesByModulId(Guid yModulId, int yMaxFolgeNr)
		{
			UpdateInfo[] ret = new UpdateInfo[0];
			if(Count > 0)
			{
				ArrayList tmp = new ArrayList();
				foreach(UpdateInfo info in _list)
				{
					// Only updates of the module with a FolgeNr of yMaxFolgeNr or below are kept;
					// yMaxFolgeNr is inclusive.
					if(info.ModulId==yModulId && yMaxFolgeNr>=info.FolgeNr)
						tmp.Add(info);
				}

				// The comparer gets the filtered list itself, so the order it produces may depend
				// on that list.
				tmp.Sort(new UpdateInfoKeepModulIdOrderAndSortByFolgeNrComparer(tmp));

				ret = new UpdateInfo[tmp.Count];
				tmp.CopyTo(ret);
			}

			// An empty collection gives an empty array, never null.
			return ret;
		}

		#endregion

		#region IEnumerable Members

		/// <summary>
		/// Um folgenden Code zu gestatten (auch ohne GetEnumerator-Methode)
		/// foreach(UpdateInfo info in _infos) {  }
		/// </summary>
		/// <returns>Rückgabe</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator(); // mit Zugriff auf private elements in Klasse ArrayList
		}

		#endregion

		#region Member

		private ArrayList _list = new ArrayList();
		private Hashtable _uniqueList = new Hashtable();

		#endregion
	}
}
