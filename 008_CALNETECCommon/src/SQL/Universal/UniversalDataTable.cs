using System;
using System.Collections;

namespace CALNETEC.Common.SQL.Universal
{
	/// <summary>
	/// Eine benannte Tabelle von DataHoldern gleicher Art. Gelesen werden nur die DataHolder, die auf
	/// <see cref="FilterMatchPairs"/> passen; ohne Filterpaare sind das alle.
	/// </summary>
	[Serializable]
	public class UniversalDataTable : IList
	{
		private string _name = "";
		private UniversalDataHolderBase _template;
		private ArrayList _dataHolders = new ArrayList();
		private UniversalManagerSqlMatchPairCollection _filterMatchPairs = new UniversalManagerSqlMatchPairCollection();
		private int _currentIndex;

		protected UniversalDataTable()
		{
		}

		/// <param name="yName">Name der Tabelle</param>
		/// <param name="yTemplate">Vorlage, von der neue DataHolder erzeugt werden</param>
		public UniversalDataTable(string yName, UniversalDataHolderBase yTemplate)
		{
			_name = yName;
			_template = yTemplate;
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Die ungefilterte Liste der DataHolder
		/// </summary>
		protected virtual IList InternalArrayList => _dataHolders;

		/// <summary>
		/// Feld/Wert-Paare, auf die die gelesenen DataHolder passen müssen
		/// </summary>
		public UniversalManagerSqlMatchPairCollection FilterMatchPairs
		{
			get { return _filterMatchPairs; }
		}

		/// <summary>
		/// Erzeugt einen neuen, leeren DataHolder der Art dieser Tabelle, ohne ihn aufzunehmen.
		/// </summary>
		public virtual UniversalDataHolderBase NewUniversalDataHolder()
		{
			return _template.NewHolderBase();
		}

		/// <summary>
		/// Der DataHolder an der aktuellen Position, null bei leerer Tabelle
		/// </summary>
		public UniversalDataHolderBase CurrentDataHolder
		{
			get
			{
				IList items = GetVisibleItems();
				if (_currentIndex < 0 || _currentIndex >= items.Count)
					return null;
				return (UniversalDataHolderBase)items[_currentIndex];
			}
			set
			{
				_currentIndex = GetVisibleItems().IndexOf(value);
			}
		}

		public UniversalDataHolderBase this[int yIndex]
		{
			get { return (UniversalDataHolderBase)GetVisibleItems()[yIndex]; }
		}

		public int Count
		{
			get { return GetVisibleItems().Count; }
		}

		public int Add(UniversalDataHolderBase yDataHolder)
		{
			return InternalArrayList.Add(yDataHolder);
		}

		public IEnumerator GetEnumerator()
		{
			return GetVisibleItems().GetEnumerator();
		}

		private IList GetVisibleItems()
		{
			if (_filterMatchPairs.Count == 0)
				return InternalArrayList;
			ArrayList visible = new ArrayList();
			foreach (UniversalDataHolderBase dataHolder in InternalArrayList)
			{
				if (_filterMatchPairs.MatchesDataHolder(dataHolder))
					visible.Add(dataHolder);
			}
			return visible;
		}

		#region IList
		object IList.this[int yIndex]
		{
			get { return this[yIndex]; }
			set { InternalArrayList[InternalArrayList.IndexOf(this[yIndex])] = value; }
		}

		bool IList.IsReadOnly
		{
			get { return InternalArrayList.IsReadOnly; }
		}

		bool IList.IsFixedSize
		{
			get { return InternalArrayList.IsFixedSize; }
		}

		int IList.Add(object value)
		{
			return Add((UniversalDataHolderBase)value);
		}

		void IList.Clear()
		{
			InternalArrayList.Clear();
		}

		bool IList.Contains(object value)
		{
			return GetVisibleItems().Contains(value);
		}

		int IList.IndexOf(object value)
		{
			return GetVisibleItems().IndexOf(value);
		}

		void IList.Insert(int yIndex, object value)
		{
			InternalArrayList.Insert(yIndex, value);
		}

		void IList.Remove(object value)
		{
			InternalArrayList.Remove(value);
		}

		void IList.RemoveAt(int yIndex)
		{
			InternalArrayList.Remove(this[yIndex]);
		}

		void ICollection.CopyTo(Array array, int yIndex)
		{
			GetVisibleItems().CopyTo(array, yIndex);
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return InternalArrayList.SyncRoot; }
		}
		#endregion
	}
}
